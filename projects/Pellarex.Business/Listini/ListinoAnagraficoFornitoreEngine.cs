using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Listini
{
    /// <summary>
    /// engine di ListinoAnagraficoFornitore
    /// </summary>
    public class ListinoAnagraficoFornitoreEngine : ListinoEngine
    {
        #region Constructors

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="item">item</param>
        protected ListinoAnagraficoFornitoreEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Override metodi protetti

        /// <summary>
        /// Override dela creazione di una tabella temporanea allineata alla propria entità per i dati del listino
        /// </summary>
        /// <param name="name">Nome</param>
        /// <param name="sqlQueryMaster">Query per Master</param>
        /// <param name="parametriWhereMaster">Where per master</param>
        /// <param name="sqlQuerySlave">Query per figlio</param>
        /// <param name="parametriWhereSlave">Parametri per la query del figlio</param>
        /// <param name="propertyRelation">Le relazioni tra il Master e il figlio</param>
        /// <returns>TempTable1N</returns>
        protected override TempTable1N CreaTempTable1NListino(string name, string sqlQueryMaster, DataParameters parametriWhereMaster, string sqlQuerySlave, DataParameters parametriWhereSlave, PropertyRelation propertyRelation)
        {
            // Binds the party-specific supplier row types for the temp-table copy. Validity rows
            // are the master and product rows the slave, joined through the relation passed in.
            return base.CreateTempTable1N<RigaValiditaListinoAnagraficoFornitore, RigaProdottoListinoAnagraficoFornitore>(name, sqlQueryMaster, parametriWhereMaster, sqlQuerySlave, parametriWhereSlave, propertyRelation);
        }

        /// <summary>
        /// Override della creazione di una pagedcollection allineata alla propria entità per i dati del listino
        /// </summary>
        /// <param name="name">Nome</param>
        /// <param name="masterSqlName">Query per Master</param>
        /// <param name="parametriWhereMaster">Where per master</param>
        /// <param name="slaveSqlName">Query per figlio</param>
        /// <param name="parametriWhereSlave">Parametri per la query del figlio</param>
        /// <param name="propertyRelation">Le relazioni tra il Master e il figlio</param>
        /// <returns>PagedData1N</returns>
        protected override PagedData1N CreaPagedData1NListino(string name, string masterSqlName, DataParameters parametriWhereMaster, string slaveSqlName, DataParameters parametriWhereSlave, PropertyRelation propertyRelation)
        {
            // Used only while browsing. It pairs the same two row types, but over the real tables
            // reached through the named queries rather than a temp copy.
            return base.CreatePagedData1N<RigaValiditaListinoAnagraficoFornitore, RigaProdottoListinoAnagraficoFornitore>(name, masterSqlName, parametriWhereMaster, slaveSqlName, parametriWhereSlave, propertyRelation);
        }

        /// <summary>
        /// Override della creazione di una TempTable allineata alla propria entità per i dati della scala quantità
        /// </summary>
        /// <param name="name">Nome</param>
        /// <param name="sqlQuery">Query completa</param>
        /// <param name="parametriWhere">Where</param>
        /// <returns>TempTable</returns>
        protected override TempTable CreaTempTableListinoQuantita(string name, string sqlQuery, DataParameters parametriWhere)
        {
            // The quantity scale for a party-specific supplier list uses one flat row type, with
            // no master/slave relation.
            return base.CreateTempTable<RigaQuantitaListinoAnagraficoFornitore>(name, sqlQuery, parametriWhere);
        }

        #endregion
    }
}
