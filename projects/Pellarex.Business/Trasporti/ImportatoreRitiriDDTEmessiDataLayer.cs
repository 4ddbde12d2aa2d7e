/*
 * Specialises the shared client-importer data layer for the DDTEmessi importer. GetTmpTableTeste
 * and GetTmpTableRighe each ask the base class for a list of SQL fragments and a parameter set.
 * They append an ORDER BY to the third fragment and pack the joined text, the parameters and a
 * table name ("Teste" or "Righe") into an ImportatoreTempTableParameter. CreaTestaRigheImportatore
 * binds a header query and a line query into one TempTable1N typed on TestaImportatoreDDTEmessi
 * and RigaImportatoreDDTEmessi.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Carrier returned by the GetTmpTable methods: the full query text, the name of the temp table
    /// it fills, and the parameters for its WHERE clause.
    /// </summary>
    public class ImportatoreTempTableParameter
    {
        #region Public Properties
        public string SqlQuery { get; set; }
        public string TempTableName { get; set; }
        public DataParameters ParametriWhere { get; set; }
        #endregion
    }
    public class ImportatoreRitiriDDTEmessiDataLayer : ImportatoreRitiriClienteDataLayerBase
    {
        #region constructors
        protected ImportatoreRitiriDDTEmessiDataLayer(string itemName) : base(itemName)
        {

        }
        #endregion

        #region SET MEMBERS
        /// <summary>
        /// Questa funzione deve implementare lo skelatro per la creazione della TempTable1N
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // The caller supplies both query and parameter pairs and the relation; this override
            // fixes only the table name "TempTableTesteRighe" and the two row types.
            return CreateTempTable1N<TestaImportatoreDDTEmessi, RigaImportatoreDDTEmessi>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {

            List<StringBuilder> Query = new List<StringBuilder>();
            DataParameters par = new DataParameters();
            // par is passed by ref, so after the call it holds the parameter set ComponiSQLRighe
            // left in it, and that set travels with the query.
            Query = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref par);

            StringBuilder sqlRighe = Query[2];
            // Append modifies the builder stored in the list itself; rows sort by R.NrRiga, so the
            // line query must expose an alias R.
            sqlRighe.Append("ORDER BY R.NrRiga");

            ImportatoreTempTableParameter Parametri = new ImportatoreTempTableParameter();
            // Fragments 0, 1 and 2 are joined with single spaces; the list must hold at least
            // three builders or indexing throws ArgumentOutOfRangeException.
            Parametri.SqlQuery = Query[0].ToString() + " " + Query[1].ToString() + " " + sqlRighe.ToString();
            Parametri.ParametriWhere = par;
            Parametri.TempTableName = "Righe";
            return Parametri;


        }
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {


            List<StringBuilder> Query = new List<StringBuilder>();
            DataParameters par = new DataParameters();
            Query = ComponiSQLTeste(tempTableRigheDocumento, ref par);

            StringBuilder sqlTeste = Query[2];

            // Newest headers first; for two documents on the same date numbered 5 and 7, number 7
            // comes first.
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
