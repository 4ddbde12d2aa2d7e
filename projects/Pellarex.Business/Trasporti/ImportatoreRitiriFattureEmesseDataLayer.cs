/*
 * Gives the FATEmesse importer its queries by specialising the shared client-importer data layer.
 * For the header and line temp tables ("Teste" and "Righe"), it takes three SQL fragments and a
 * parameter set from the base composer. It adds the ordering to the last fragment and returns
 * text, parameters and table name together in an ImportatoreTempTableParameter.
 * CreaTestaRigheImportatore links the two resulting queries into a TempTable1N of
 * TestaImportatoreFATEmesse headers and RigaImportatoreFATEmesse lines.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public class ImportatoreRitiriFattureEmesseDataLayer : ImportatoreRitiriClienteDataLayerBase
    {
        #region constructors
        protected ImportatoreRitiriFattureEmesseDataLayer(string itemName) : base(itemName)
        {
        }
        #endregion

        #region SET MEMBERS
        /// <summary>
        /// Questa funzione deve implementare lo skelatro per la creazione della TempTable1N
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // Only the row types and the fixed name "TempTableTesteRighe" are decided here;
            // queries, parameters and the header-to-line relation come from the caller.
            return CreateTempTable1N<TestaImportatoreFATEmesse, RigaImportatoreFATEmesse>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {

            System.Collections.Generic.List<System.Text.StringBuilder> Query = new System.Collections.Generic.List<System.Text.StringBuilder>();
            DataParameters par = new DataParameters();
            // The ref argument lets ComponiSQLRighe fill or replace par; whatever it holds
            // afterwards is the set returned with the query.
            Query = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref par);

            System.Text.StringBuilder sqlRighe = Query[2];
            // The ORDER BY is written into the builder held in the list, so the line query must
            // expose an alias R with an NrRiga column.
            sqlRighe.Append("ORDER BY R.NrRiga");

            ImportatoreTempTableParameter Parametri = new ImportatoreTempTableParameter();
            // Joining needs at least three fragments in the list, otherwise indexing throws
            // ArgumentOutOfRangeException; they are separated by single spaces.
            Parametri.SqlQuery = Query[0].ToString() + " " + Query[1].ToString() + " " + sqlRighe.ToString();
            Parametri.ParametriWhere = par;
            Parametri.TempTableName = "Righe";
            return Parametri;


        }
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {


            System.Collections.Generic.List<System.Text.StringBuilder> Query = new System.Collections.Generic.List<System.Text.StringBuilder>();
            DataParameters par = new DataParameters();
            Query = ComponiSQLTeste(tempTableRigheDocumento, ref par);

            System.Text.StringBuilder sqlTeste = Query[2];

            // Sorted newest date first; among headers sharing a date, the higher NumeroDocumento
            // comes first, so 12 precedes 9.
            sqlTeste.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");
            ImportatoreTempTableParameter Parametri = new ImportatoreTempTableParameter();
            Parametri.SqlQuery = Query[0].ToString() + " " + Query[1].ToString() + " " + sqlTeste.ToString();
            Parametri.ParametriWhere = par;
            Parametri.TempTableName = "Teste";

            return Parametri;
        }
        #endregion
    }
}
