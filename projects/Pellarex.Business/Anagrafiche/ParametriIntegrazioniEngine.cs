/*
 * Card engine for integration settings that tracks changes to the selected price list and to the
 * time of the last sync. Read snapshots the price list id, converts the sync time into seconds
 * since midnight, and sets a flag for synced processing or service articles. PrepareUpdate puts
 * the edited time back onto the sync date before saving. After the base save, Update stamps the
 * articles of the new price list when the id differs from the snapshot.
 */
namespace Pellarex.Anagrafiche
{
    using System;
    using System.Linq;
    using System.Text;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    public class ParametriIntegrazioniEngine : CardEngineBase
    {
        #region Costruttori

        protected ParametriIntegrazioniEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Proprietà pubbliche

        protected ParametriIntegrazioniEntity Entity => mBusinessEntity as ParametriIntegrazioniEntity;

        #endregion

        #region Metodi pubblici e protetti

        protected override AbstractCardEntity Read()
        {
            mBusinessEntity = base.Read();

            return mBusinessEntity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);

            // Valorizzo l'id del listino corrente per capire se il db è stato modificato
            this.Entity.IdListinoTilbyOld = this.Entity.IdListinoTilby;
            // This is seconds since midnight, with the seconds part dropped. For example, 14:35:50
            // gives 14*3600 + 35*60 = 52500.
            this.Entity.OraUltimaSincronizzazioneFluida = this.Entity.UltimaSincronizzazioneFluida.Hour * 3600 + this.Entity.UltimaSincronizzazioneFluida.Minute * 60;

            //Valorizzo se nella base dati esistono articoli di lavorazione e servizio di fluida
            this.Entity.SincronizzaLavorazioniFluida = this.GetSincronizzaLavorazioniFluida();

            return mBusinessEntity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // Rebuilds the sync timestamp from its date part and the seconds value, which the user
            // may have edited.
            Entity.UltimaSincronizzazioneFluida = Common.UtilityGestionale.AssegnaOrario(Entity.UltimaSincronizzazioneFluida.Date, Entity.OraUltimaSincronizzazioneFluida);
        }
        protected override void Update(DataDB db)
        {
            base.Update(db);

            // The comparison uses the snapshot taken in Read, so only a change made since the card
            // was loaded triggers the article update.
            if(this.Entity.IdListinoTilbyOld != this.Entity.IdListinoTilby)
            {
                this.AggiornaUltimaModificaArticoliListinoTilby(db, this.Entity.IdListinoTilby);
            }
        }

        /// <summary>
        /// Sets UltimaModifica to the current time on every article that has a row in the list's
        /// validity period covering the application date. The list id is joined from
        /// STDParametriAziendaExt as stored, and the query runs on the caller's connection after
        /// base.Update.
        /// </summary>
        protected virtual void AggiornaUltimaModificaArticoliListinoTilby(DataDB db, int idListino)
        {
            var sqlText = new StringBuilder();
            var parametersQuery = new DataParameters();

            //Prepariamo i parametri
            parametersQuery.Add(new DataParameter("IdListino", DataType.Int, idListino));
            parametersQuery.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            parametersQuery.Add(new DataParameter("LastExecution", DataType.Date, DateTime.Now));

            //Prepariamo la query
            sqlText.Clear();
            sqlText.Append("UPDATE AA ");
            sqlText.Append("SET UltimaModifica = @LastExecution ");
            sqlText.Append("FROM STDParametriAziendaExt PAE ");
            sqlText.Append("INNER JOIN STDListinoTesta LT ON PAE.IdListinoTilby = LT.IdListino ");
            sqlText.Append("INNER JOIN STDListinoValidita LV ON LT.IdListino = LV.IdListino AND LV.DataInizioValidita <= @DataApplicazione AND LV.DataFineValidita >= @DataApplicazione ");
            sqlText.Append("INNER JOIN STDListinoRighe LR ON LV.IdListino = LR.IdListino AND LV.IdValidita = LR.IdValidita ");
            sqlText.Append("INNER JOIN MAGAnagraficaArticoli AA ON LR.CodArt = AA.CodArt ");
            sqlText.Append("WHERE PAE.IdListinoTilby = @IdListino ");

            db.ExecuteCommand(sqlText.ToString(), parametersQuery);
        }

        /// <summary>
        /// Returns true when at least one article of type 4 or 5 has FlagFluida set. The count is
        /// read on a separate connection.
        /// </summary>
        protected virtual bool GetSincronizzaLavorazioniFluida()
        {
            var db = DataDBFactory.DBCreate();
            var sqlText = new StringBuilder();

            sqlText.Clear();
            sqlText.Append("SELECT COUNT(FlagFluida) ");
            sqlText.Append("FROM MAGAnagraficaArticoli  ");
            sqlText.Append("WHERE (TipoArticolo = 4 OR TipoArticolo = 5) AND FlagFluida = 1");

            return db.ExecuteScalar<int>(sqlText.ToString()) > 0;
        }

        #endregion
    }
}
