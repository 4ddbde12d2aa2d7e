/*
 * Builds the queries that select registered work documents marked DaFatturare and not fully
 * invoiced, plus their lines, for an importer. Each method takes the SELECT, FROM and WHERE
 * builders from ComponiSQLTeste or ComponiSQLRighe, appends bound filters to WHERE, ends with
 * ORDER BY and joins the parts with spaces. CreaTestaRigheImportatore binds the head and line
 * result types into one master/detail temp table.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Importatore
{
    public class ImportatoreOrdLavorazioneFATRicevute : ImportatoreDataLayerBase
    {
        protected ImportatoreOrdLavorazioneFATRicevute(string itemName) : base(itemName) { }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            sqlList = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // Here DaFatturare must be true, the reverse of the DDT importers. StatoFatturazione,
            // not StatoChiusura, is compared against the Chiuso value, so a document whose
            // invoicing state is closed is excluded.
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, true));
            parametriWhere.Add(new DataParameter("@StatoFatturazione", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));

            // The fragment begins with AND, so the base WHERE must already hold a condition.
            sbSqlWhere.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare AND StatoFatturazione <> @StatoFatturazione ");

            // The class filter applies only when Numerazione has non-whitespace text.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            // This is the last append; nothing may follow the ORDER BY.
            sbSqlWhere.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Teste";

            return importatoreTmpTable;
        }

        /// <summary>
        /// Line query for the heads in tempTableTeste. It adds only DaFatturare true, with no
        /// invoicing-state or class filter, and orders by R.NrRiga.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, true));

            sbSqlWhere.Append("AND DaFatturare = @DaFatturare ");

            sbSqlWhere.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Righe";
            return importatoreTmpTable;
        }

        /// <summary>
        /// Fills the caller's paramSoloRighe with the flat line query. The SoloRighe temp table is
        /// created only when mSoloStruttura is set; otherwise null is returned.
        /// </summary>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // Repeats the head filters because this variant has no heads table to restrict the
            // lines.
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, true));
            parametriWhere.Add(new DataParameter("@StatoFatturazione", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));

            sbSqlWhere.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare AND StatoFatturazione <> @StatoFatturazione ");

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            // Newest document first, then lines by NrRiga inside each document.
            sbSqlWhere.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
            sbSqlWhere.Append("R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpPerStrutturaSoloRighe = null;

            // Uses the same query text and parameters written into paramSoloRighe, materialized
            // with the type TestaRigaImportatoreORDLavFATRicevute.
            if (mSoloStruttura)
                tmpPerStrutturaSoloRighe = CreateTempTable<TestaRigaImportatoreORDLavFATRicevute>("SoloRighe", sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString(), parametriWhere);

            return tmpPerStrutturaSoloRighe;
        }

        /// <summary>
        /// Master/detail temp table named TempTableTesteRighe with this importer's head and line
        /// types, linked by propertyRelation.
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return CreateTempTable1N<TestaImportatoreORDLavFATRicevute, RigaImportatoreORDLavFATRicevute>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }
    }
}
