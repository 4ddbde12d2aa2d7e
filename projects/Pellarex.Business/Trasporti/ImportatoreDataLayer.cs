/*
 * Builds the SQL and parameters for the two temporary tables, heads and rows, that the
 * supplier-order pickup importer reads, and sets which head and row types fill the combined
 * head/row table. The shared base class splits each query into parts, with ComponiSQLTeste and
 * ComponiSQLRighe. GetTmpTableTeste and GetTmpTableRighe each add an ORDER BY to the third part,
 * join the parts with spaces and wrap the result, its parameters and a fixed table name in one
 * parameter object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Operativi;

namespace Pellarex.Trasporti
{
    #region ImportatoreRitiriOrdiniFornitoriDataLayer
    /// <summary>
    /// Holds a query for one temporary table: the SQL text, the table name and the parameters bound
    /// to its WHERE clause.
    /// </summary>
    public class ImportatoreTempTableParameterFornitore
    {
        public string SqlQuery { get; set; }
        public string TempTableName { get; set; }
        public DataParameters ParametriWhere { get; set; }
    }
    public class ImportatoreRitiriOrdiniFornitoriDataLayer : ImportatoreRitiriFornitoreDataLayerBase
    {
        #region Costruttori

        /// <summary>
        /// Protected, so only subclasses can create it; itemName goes to the base unchanged.
        /// </summary>
        protected ImportatoreRitiriOrdiniFornitoriDataLayer(string itemName)
                :
            base(itemName)
        { }

        #endregion

        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta,
                                                                 string sqlQueryRighe, DataParameters parametriWhereRighe,
                                                                 PropertyRelation propertyRelation)
        {
            // The type arguments fix what each head and row becomes,
            // TestaImportatoreOrdiniFornitori and RigaImportatoreOrdiniFornitori, and the table is
            // always named "TempTableTesteRighe". The head and row queries, their parameters and
            // propertyRelation, which links rows to their head, pass through unchanged.
            return this.CreateTempTable1N<TestaImportatoreOrdiniFornitori, RigaImportatoreOrdiniFornitori>("TempTableTesteRighe", 
                                                                                                            sqlQueryTesta,
                                                                                                            parametriWhereTesta,
                                                                                                            sqlQueryRighe,
                                                                                                            parametriWhereRighe,
                                                                                                            propertyRelation);
        }


        /// <summary>
        /// Ritorna i parametri per calcolare la tempTable Righe
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(Pellarex.EstroAF.TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            //Ottengo le querySql scomposte
            sqlQuery = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            //INSERISCO ORDER BY
            StringBuilder sqlOrderBy = sqlQuery[2];
            // Rows come out by line number; alias R must be defined in the FROM part that
            // ComponiSQLRighe builds. The list must hold at least three parts, or indexing part 2
            // throws ArgumentOutOfRangeException.
            sqlOrderBy.Append("ORDER BY R.NrRiga");

            ImportatoreTempTableParameter interactiveQueryParameter = new ImportatoreTempTableParameter();
            // Parts 0 and 1 and the ORDER BY part are joined with single spaces, for example
            // "SELECT …" + " " + "FROM … WHERE …" + " " + "ORDER BY R.NrRiga".
            interactiveQueryParameter.SqlQuery = sqlQuery[0].ToString() + " " + sqlQuery[1].ToString() + " " + sqlOrderBy.ToString();
            interactiveQueryParameter.ParametriWhere = parametriWhere;
            // Callers tell this query from the heads query by this fixed name.
            interactiveQueryParameter.TempTableName = "Righe";

            return interactiveQueryParameter;
        }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            //Ottengo le querySql scomposte
            sqlQuery = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            //INSERISCO ORDER BY
            StringBuilder sqlOrderBy = sqlQuery[2];
            // Newest documents come first; two documents with the same date are ordered by number,
            // highest first.
            sqlOrderBy.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter interactiveQueryParameter = new ImportatoreTempTableParameter();
            interactiveQueryParameter.SqlQuery = sqlQuery[0].ToString() + " " + sqlQuery[1].ToString() + " " + sqlOrderBy.ToString();
            interactiveQueryParameter.ParametriWhere = parametriWhere;
            // Fixed name that marks this result as the heads query.
            interactiveQueryParameter.TempTableName = "Teste";

            return interactiveQueryParameter;
        }
    }       
    #endregion
}
