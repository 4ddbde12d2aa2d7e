using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Listini
{
    /// <summary>
    /// engine di ListinoAnagraficoCliente
    /// </summary>
    public class ListinoAnagraficoClienteEngine : ListinoEngine
    {
        #region Constructors

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="item">item</param>
        protected ListinoAnagraficoClienteEngine(string item)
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
            // Pairs validity rows (master) with product rows (slave) using this engine's own row
            // types for the party-specific customer list, so the base temp-table copy maps each
            // column to the right class. The relation passed in decides which product rows belong
            // to each validity row.
            return base.CreateTempTable1N<RigaValiditaListinoAnagraficoCliente, RigaProdottoListinoAnagraficoCliente>(name, sqlQueryMaster, parametriWhereMaster, sqlQuerySlave, parametriWhereSlave, propertyRelation);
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
            // Same master/slave pairing as the temp-table version, but used while browsing. Here
            // the base reads the real tables through the named queries instead of copying them.
            return base.CreatePagedData1N<RigaValiditaListinoAnagraficoCliente, RigaProdottoListinoAnagraficoCliente>(name, masterSqlName, parametriWhereMaster, slaveSqlName, parametriWhereSlave, propertyRelation);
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
            // The quantity scale is a single flat table, not master/slave, so only one row type is
            // needed here.
            return base.CreateTempTable<RigaQuantitaListinoAnagraficoCliente>(name, sqlQuery, parametriWhere);
        }

        #endregion
    }
}
