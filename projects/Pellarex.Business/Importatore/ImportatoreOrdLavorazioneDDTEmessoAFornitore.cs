/*
 * Builds the queries that select registered, not-closed work documents whose DaFatturare is false,
 * together with their lines, for an importer, and prunes the resulting temp tables. The query
 * methods take the SELECT, FROM and WHERE builders from ComponiSQLTeste or ComponiSQLRighe, append
 * bound conditions to the WHERE part, finish with ORDER BY and join the parts. The two Elimina
 * overrides first run the base cleanup. They then execute one extra DELETE that drops documents
 * that have lines but no line with TipoRiga 1, working either on the master/detail pair or on the
 * flat table.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Entity;
using System;

namespace Pellarex.Importatore
{
    public class ImportatoreOrdLavorazioneDDTEmessoAFornitore : ImportatoreDataLayerBase
    {
        protected ImportatoreOrdLavorazioneDDTEmessoAFornitore(string itemName) : base(itemName) { }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            sqlList = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // Head filter: not closed, registered and DaFatturare false, all values bound as
            // parameters. The appended text starts with AND, so the WHERE from the base must
            // already hold a condition.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, false));

            sbSqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
            sbSqlWhere.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare ");

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            // ORDER BY goes last in the WHERE builder, since conditions added after it would break
            // the SQL. Heads come earliest DataInvioMatPrime first, then newest document date and
            // number.
            sbSqlWhere.Append("ORDER BY T.DataInvioMatPrime ASC, DataDocumento DESC, NumeroDocumento DESC ");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Teste";

            return importatoreTmpTable;
        }

        /// <summary>
        /// Line query for the heads already in tempTableTeste: it adds only the delivery-date rule
        /// and the DaFatturare filter, then orders by R.NrRiga.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // A missing DataPresConsegna is replaced by the fixed early date in @DataIniziale, so
            // such a line compares as older than any later cutoff and is kept. A line dated after
            // DataPresuntaConsegna is dropped.
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                parametriWhere.Add(new DataParameter("@DataIniziale", DataType.Date, new DateTime(1900, 1, 1)));
                sbSqlWhere.Append("AND (ISNULL(R.DataPresConsegna, @DataIniziale) Is Null ");
                sbSqlWhere.Append("OR ISNULL(R.DataPresConsegna, @DataIniziale) <= @DataEvasione) ");
            }

            // Applied whether or not a date is set, so every returned line has DaFatturare false.
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, false));
            sbSqlWhere.Append("AND DaFatturare = @DaFatturare ");

            sbSqlWhere.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Righe";
            return importatoreTmpTable;
        }

        /// <summary>
        /// Writes the flat line query into the caller's paramSoloRighe. Only when mSoloStruttura is
        /// set does it also build the SoloRighe temp table from that query; otherwise it returns
        /// null.
        /// </summary>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // Repeats the head filters because this variant receives no heads table, so the lines
            // are restricted here directly.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, false));

            sbSqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
            sbSqlWhere.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare ");

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                parametriWhere.Add(new DataParameter("@DataIniziale", DataType.Date, new DateTime(1900, 1, 1)));
                sbSqlWhere.Append("AND (ISNULL(R.DataPresConsegna, @DataIniziale) Is Null ");
                sbSqlWhere.Append("OR ISNULL(R.DataPresConsegna, @DataIniziale) <= @DataEvasione) ");
            }

            // Newest document first, then lines in NrRiga order inside each document.
            sbSqlWhere.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
            sbSqlWhere.Append("R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpPerStrutturaSoloRighe = null;

            if (mSoloStruttura)
                tmpPerStrutturaSoloRighe = CreateTempTable<TestaRigaImportatoreORDLavDDTEmessoForn>("SoloRighe", sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString(), parametriWhere);

            return tmpPerStrutturaSoloRighe;
        }

        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return CreateTempTable1N<TestaImportatoreORDLavDDTEmessoForn, RigaImportatoreORDLavDDTEmessoForn>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Runs the base cleanup first, then deletes from the master table every head whose IdDoc
        /// has slave rows but none with TipoRiga 1. For example, a document whose lines are all
        /// TipoRiga 2 loses its head, while one with a single TipoRiga 1 line keeps it.
        /// </summary>
        protected override void EliminaTesteDocumentiSenzaRighe(TempTable1N testeRighe)
        {
            base.EliminaTesteDocumentiSenzaRighe(testeRighe);

            // The CTE counts, for each IdDoc in the slave table, the lines with TipoRiga 1, and
            // HAVING keeps only counts of zero. A head with no slave rows at all forms no group
            // and is not touched by this statement. The leading semicolon ends any preceding
            // statement, as T-SQL requires before WITH.
            string sqlCmd = string.Format(";WITH CTE_IDDOC(IdDoc) AS\r\n" +
                                        "(\r\n" +
	                                        "SELECT IdDoc\r\n" +
	                                        "FROM {0}\r\n" +
	                                        "GROUP BY IdDoc\r\n" +
	                                        "HAVING SUM(CASE WHEN TipoRiga = 1 THEN 1 ELSE 0 END) = 0\r\n" +
                                        ")\r\n\r\n" +

                                        "DELETE T\r\n" +
                                        "FROM {1} T\r\n" +
                                        "INNER JOIN CTE_IDDOC R ON T.IdDoc = R.IdDoc",
                    testeRighe.Slave.TableName,
                    testeRighe.Master.TableName);

            // Executed through the object returned by DataDBFactory.DBCreate(), after the base
            // call, so it acts on the rows the base left.
            DataDBFactory.DBCreate().ExecuteCommand(sqlCmd);
        }

        /// <summary>
        /// Same rule on a single table that holds heads and lines together: after the base cleanup,
        /// every row of a document with no TipoRiga 1 row is deleted, notes included.
        /// </summary>
        protected override void EliminaRigheSoloNote(TempTable testeRighe)
        {
            base.EliminaRigheSoloNote(testeRighe);

            // Both the CTE and the DELETE use {0}, so the table is grouped by its own IdDoc values
            // and then pruned by them.
            string sqlCmd = string.Format(";WITH CTE_IDDOC(IdDoc) AS\r\n" +
                                        "(\r\n" +
                                            "SELECT IdDoc\r\n" +
                                            "FROM {0}\r\n" +
                                            "GROUP BY IdDoc\r\n" +
                                            "HAVING SUM(CASE WHEN TipoRiga = 1 THEN 1 ELSE 0 END) = 0\r\n" +
                                        ")\r\n\r\n" +

                                        "DELETE T\r\n" +
                                        "FROM {0} T\r\n" +
                                        "INNER JOIN CTE_IDDOC R ON T.IdDoc = R.IdDoc",
                    testeRighe.TableName);

            DataDBFactory.DBCreate().ExecuteCommand(sqlCmd);
        }
    }
}
