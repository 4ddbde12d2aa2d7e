using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Listini
{
    /// <summary>
    /// Engine per ListinoAziendaleCliente
    /// </summary>
    public class ListinoAziendaleClienteEngine : ListinoEngine
    {
        #region Constructors

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="item">item</param>
        protected ListinoAziendaleClienteEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Override metodi protetti

        /// <summary>
        /// The base save runs first, so the items stamped below already reflect the rows just
        /// written. The same db object is passed on, so both steps run against it.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            //se il listino è quello parametrizzato come listino da cui tilby recupera le informazioni dei prezzi, aggiorno la data di ultima modifica
            AggiornaUltimaModificaArticoliListinoTilby(db, Entity.IdListino);
        }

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
            return base.CreateTempTable1N<RigaValiditaListinoAziendaleCliente, RigaProdottoListinoAziendaleCliente>(name, sqlQueryMaster, parametriWhereMaster, sqlQuerySlave, parametriWhereSlave, propertyRelation);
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
            return base.CreatePagedData1N<RigaValiditaListinoAziendaleCliente, RigaProdottoListinoAziendaleCliente>(name, masterSqlName, parametriWhereMaster, slaveSqlName, parametriWhereSlave, propertyRelation);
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
            return base.CreateTempTable<RigaQuantitaListinoAziendaleCliente>(name, sqlQuery, parametriWhere);
        }

        #endregion

        #region Metodi publici o protetti

        /// <summary>
        /// Stamps UltimaModifica on items only when this list is the one stored in
        /// STDParametriAziendaExt.IdListinoTilby as the point-of-sale list. For any other list the
        /// WHERE filter matches nothing and no item changes. Only rows of validity periods covering
        /// the application date are joined. Items found only in past or future periods keep their
        /// old stamp.
        /// </summary>
        protected virtual void AggiornaUltimaModificaArticoliListinoTilby(DataDB db, int idListino)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters parametri = new DataParameters();

            //parametri
            parametri.Add(new DataParameter("IdListino", DataType.Int, idListino));
            // The period is chosen by the user's application date, not by today's date. Both
            // period bounds are inclusive.
            parametri.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            // The stamp comes from the clock of the process running the engine, not from the
            // database server.
            parametri.Add(new DataParameter("LastExecution", DataType.Date, DateTime.Now));

            //query di aggiornmento
            sb.Clear();
            // AA is the item-register alias defined in the joins below, so the update touches
            // MAGAnagraficaArticoli. An item listed on several rows is still set to the single
            // @LastExecution value.
            sb.Append("UPDATE AA ");
            sb.Append("SET UltimaModifica = @LastExecution ");
            sb.Append("FROM STDParametriAziendaExt PAE ");
            sb.Append("INNER JOIN STDListinoTesta LT ON PAE.IdListinoTilby = LT.IdListino ");
            sb.Append("INNER JOIN STDListinoValidita LV ON LT.IdListino = LV.IdListino AND LV.DataInizioValidita <= @DataApplicazione AND LV.DataFineValidita >= @DataApplicazione ");
            sb.Append("INNER JOIN STDListinoRighe LR ON LV.IdListino = LR.IdListino AND LV.IdValidita = LR.IdValidita ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON LR.CodArt = AA.CodArt ");
            sb.Append("WHERE PAE.IdListinoTilby = @IdListino ");

            //eseguo
            db.ExecuteCommand(sb.ToString(), parametri);
        }

        #endregion
    }
}
