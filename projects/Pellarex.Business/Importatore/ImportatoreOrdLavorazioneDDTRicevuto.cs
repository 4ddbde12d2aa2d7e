/*
 * Builds the queries that select registered, not-closed work documents whose DaFatturare is false
 * through their Lavorazione lines, and builds the queries for those lines, for an importer. Each
 * method takes SELECT, FROM and WHERE from ComponiSQLTeste or ComponiSQLRighe, appends its filters
 * and bound parameters to the WHERE builder, closes it with ORDER BY and joins the three parts
 * with spaces. CreaTestaRigheImportatore pairs the head and line result types into one
 * master/detail temp table.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Importatore
{
    public class ImportatoreOrdLavorazioneDDTRicevuto : ImportatoreDataLayerBase
    {
        protected ImportatoreOrdLavorazioneDDTRicevuto(string itemName) : base(itemName) { }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            sqlList = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, false));
            // TipoRiga is bound to the Lavorazione enum value. Because the head query tests
            // R.TipoRiga, the FROM built by ComponiSQLTeste must expose a line alias R, and a head
            // qualifies only through at least one such line.
            parametriWhere.Add(new DataParameter("@TipoRiga", DataType.Int, Enum.TipoRigaDocumento.Lavorazione));

            // Each fragment starts with AND and ends with a space, so it chains onto a condition
            // already in the base WHERE.
            sbSqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
            sbSqlWhere.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare AND R.TipoRiga = @TipoRiga ");

            // Null or blank Numerazione leaves out the class filter; otherwise T.CodClasse must
            // equal it.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            // ORDER BY must be the last thing appended; rows are ordered by newest document date,
            // then document number.
            sbSqlWhere.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC ");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Teste";

            return importatoreTmpTable;
        }

        /// <summary>
        /// Line query for the heads in tempTableTeste. It adds only DaFatturare false and the
        /// Lavorazione line type, with no closure or class filter, and orders by R.NrRiga.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, false));
            parametriWhere.Add(new DataParameter("@TipoRiga", DataType.Int, Enum.TipoRigaDocumento.Lavorazione));
            sbSqlWhere.Append("AND DaFatturare = @DaFatturare AND R.TipoRiga = @TipoRiga ");


            sbSqlWhere.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter importatoreTmpTable = new ImportatoreTempTableParameter();

            importatoreTmpTable.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            importatoreTmpTable.ParametriWhere = parametriWhere;
            importatoreTmpTable.TempTableName = "Righe";
            return importatoreTmpTable;
        }

        /// <summary>
        /// Fills the caller's paramSoloRighe with the flat line query. It builds the SoloRighe temp
        /// table only when mSoloStruttura is set; otherwise it returns null.
        /// </summary>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlList = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlList = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sbSqlWhere = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlWhere];

            // Repeats every head filter, since this variant receives no heads table to restrict
            // the lines.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, false));
            parametriWhere.Add(new DataParameter("@TipoRiga", DataType.Int, Enum.TipoRigaDocumento.Lavorazione));

            sbSqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
            sbSqlWhere.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare AND R.TipoRiga = @TipoRiga ");

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, Entity.Numerazione));
                sbSqlWhere.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            // Newest document first, then NrRiga within each document.
            sbSqlWhere.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
            sbSqlWhere.Append("R.NrRiga ASC ");

            // The query, its parameters and the name SoloRighe are written into the object the
            // caller passed by ref.
            paramSoloRighe.SqlQuery = sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpPerStrutturaSoloRighe = null;

            if (mSoloStruttura)
                tmpPerStrutturaSoloRighe = CreateTempTable<TestaRigaImportatoreORDLavDDTRicevuto>("SoloRighe", sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlSelect].ToString() + " " + sqlList[(int) ImportatoreDataLayerBase.SqlComponentType.SqlFrom].ToString() + " " + sbSqlWhere.ToString(), parametriWhere);

            return tmpPerStrutturaSoloRighe;
        }

        /// <summary>
        /// Master/detail temp table TempTableTesteRighe with heads and lines typed for this
        /// importer, related by propertyRelation.
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return CreateTempTable1N<TestaImportatoreORDLavDDTRicevuto, RigaImportatoreORDLavDDTRicevuto>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }
    }
}
