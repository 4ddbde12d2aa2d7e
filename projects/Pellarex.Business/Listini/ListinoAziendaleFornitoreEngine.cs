using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Listini
{
    /// <summary>
    /// engine di ListinoAziendaleFornitore
    /// </summary>
    public class ListinoAziendaleFornitoreEngine : ListinoEngine
    {
        #region Constructors

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="item">item</param>
        protected ListinoAziendaleFornitoreEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Override metodi protetti

        /// <summary>
        /// Override della creazione di una tabella temporanea allineata alla propria entità per i dati del listino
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
            // Binds the company-wide supplier row types, with validity rows as master and product
            // rows as slave, for the editable temp-table copy. The relation passed in links
            // product rows to their validity row.
            return base.CreateTempTable1N<RigaValiditaListinoAziendaleFornitore, RigaProdottoListinoAziendaleFornitore>(name, sqlQueryMaster, parametriWhereMaster, sqlQuerySlave, parametriWhereSlave, propertyRelation);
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
            // Browsing counterpart of the temp-table pairing. The named queries read the real
            // tables, so edits are not expected on this collection.
            return base.CreatePagedData1N<RigaValiditaListinoAziendaleFornitore, RigaProdottoListinoAziendaleFornitore>(name, masterSqlName, parametriWhereMaster, slaveSqlName, parametriWhereSlave, propertyRelation);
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
            // The quantity scale is a single flat table, so the company-wide supplier quantity row
            // type is the only one required.
            return base.CreateTempTable<RigaQuantitaListinoAziendaleFornitore>(name, sqlQuery, parametriWhere);
        }

        #endregion
    }
}
