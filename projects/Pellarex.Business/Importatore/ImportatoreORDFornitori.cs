/*
 * Builds the parameterized SQL an importer uses to load open supplier orders and their lines into
 * temporary tables. Each query method takes the SELECT, FROM and WHERE builders from the base
 * ComponiSQLTeste or ComponiSQLRighe. It appends its own conditions and parameters to the WHERE
 * builder, closes it with an ORDER BY and joins the three parts with single spaces. Filters come
 * from Entity.StatoOrdine, Entity.Numerazione and Entity.DataPresuntaConsegna, and
 * Entity.OrdinaPerDocumento picks the line order.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Importatore
{
    public class ImportatoreORDFornitori : ImportatoreDataLayerBase
    {
        protected ImportatoreORDFornitori(string ItemName)
            : base(ItemName)
        {

        }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            // The base receives parametriWhere by ref and adds the parameters its own WHERE text
            // uses, so the additions below land in the same collection as the base ones.
            sqlList = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            // Every fragment appended below starts with AND and ends with a space, so it needs the
            // WHERE built by the base to already hold a condition to chain onto.
            StringBuilder sbSqlWhere = sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            sbSqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

            // Documento emesso e registrato
            sbSqlWhere.Append("AND Emesso = 1 AND Registrato = 1 ");

            // A StatoOrdine of 0 means no status filter; any other value must match T.StatoOrdine
            // exactly.
            if (Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                sbSqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // Null, empty or whitespace-only Numerazione leaves out the class filter.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdineFornitore", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdineFornitore ");
            }

            // ORDER BY is appended to the WHERE builder, so it must stay the last append; a
            // condition added after it would land inside the ORDER BY and break the statement.
            // Heads come earliest DataEvasione first, then newest document date and number.
            sbSqlWhere.Append("ORDER BY DataEvasione ASC, DataDocumento DESC, ");
            sbSqlWhere.Append("NumeroDocumento DESC");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Teste";

            return importatoreTmpTable;
        }

        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // Three fixed filters follow: the document is not closed, it is emitted and
            // registered, and a line-type rule keeps lines whose TIPORIGA is not 2. A type-2 line
            // is kept only when its TIPORIGAPARCELLA is outside 4 and 5, so a line with TIPORIGA 2
            // and TIPORIGAPARCELLA 4 is dropped. Under SQL null rules, a type-2 line with a null
            // TIPORIGAPARCELLA fails NOT IN and is dropped as well.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            sbSqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

            // Documento emesso e registrato
            sbSqlWhere.Append("AND Emesso = 1 AND Registrato = 1 ");

            // Tipo riga documento diverso da intestazione e spese
            sbSqlWhere.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");

            // When a presumed delivery date is set, a line passes if its effective date
            // (DataPresConsegna, or else DataPresConsegnaRichiesta) is missing or not later than
            // the cutoff. For example, a line with no confirmed date and a requested date two days
            // after the cutoff is excluded, while a line with neither date is kept.
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                sbSqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                sbSqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // Repeats the head query's status and class filters, since this variant receives no
            // heads table to restrict the lines.
            if (Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                sbSqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdineFornitore", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdineFornitore ");
            }

            sbSqlWhere.Append("ORDER BY ");

            // With OrdinaPerDocumento, lines are grouped newest document first and sorted by
            // delivery date within each document. Otherwise the earliest delivery date leads
            // across all documents. Both orders end with R.NrRiga.
            if (Entity.OrdinaPerDocumento)
            {
                sbSqlWhere.Append("T.DataDocumento DESC, T.NumeroDocumento DESC, ");
                sbSqlWhere.Append("DataPresConsegna ASC, ");
            }
            else
            {
                sbSqlWhere.Append("DataPresConsegna ASC, T.DataDocumento DESC, ");
                sbSqlWhere.Append("T.NumeroDocumento DESC, ");
            }
            sbSqlWhere.Append("R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpPerStrutturaSoloRighe = null;

            // Only in structure mode is the same query materialized now as a temp table typed
            // TestaRigaImportatoreORDFornitore; otherwise null is returned and the caller works
            // from paramSoloRighe alone.
            if (mSoloStruttura)
                tmpPerStrutturaSoloRighe = CreateTempTable<TestaRigaImportatoreORDFornitore>("SoloRighe", sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString(),parametriWhere);

            return tmpPerStrutturaSoloRighe;
        }

        /// <summary>
        /// Creates the master/detail temp table TempTableTesteRighe, with heads typed
        /// TestaImportatoreORDFornitore and lines typed RigaImportatoreORDFornitore, linked by
        /// propertyRelation.
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return CreateTempTable1N<TestaImportatoreORDFornitore, RigaImportatoreORDFornitore>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Line query for the heads already in tempTableTeste. It adds no closure, emission, status
        /// or class filter, only the base restrictions plus the date and line-type rules, and it
        /// orders by R.NrRiga alone.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                sbSqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                sbSqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // Tipo riga documento diverso da intestazione e spese
            sbSqlWhere.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");

            sbSqlWhere.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int)ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Righe";

            return importatoreTmpTable;
        }
    }
}
