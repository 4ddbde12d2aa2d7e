/*
 * Backs a dashboard over the STDConnettoreFluidaErrori log. Read loads the filter entity and
 * purges old rows, and Action runs the named commands. Each delete command calls CancellaMessaggi
 * and then EseguiRefresh, so the grid it returns is rebuilt from the table after the delete.
 * EseguiRefresh turns the entity's sync type and date range into a SELECT ... INTO the base temp
 * table. Every database method reads the inherited mEntity through the Entity cast, so Read has to
 * run first.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
   /// <summary>
   /// Engine per la gestione del cruscotto di visualizzzazione log report
   /// </summary>
   public class CruscottoConnettoreFluidaEngine : DataViewEngineBase
   {
      /// <summary>
      /// Inizializza una nuova istanza dell'engine per la gestione del dominio
      /// </summary>
      /// <param name="itemName">Nome dell'entity</param>
      protected CruscottoConnettoreFluidaEngine(string itemName) : base(itemName)
      {
         this.mItemName = itemName;
      }

      /// <summary>
      /// Restituisce l'oggetto Entity disponibile all'interno dell'engine
      /// </summary>
      protected CruscottoConnettoreFluidaEntity Entity
      {
         // Yields null before Read sets mEntity, or when the entity is of another type; the
         // methods below dereference it directly.
         get { return this.mEntity as CruscottoConnettoreFluidaEntity; }
      }

      /// <summary>
      /// Legge l'entity a partire dai parametri dell'entity di input
      /// </summary>
      /// <param name="param">Entity di input</param>
      /// <returns>Entity che contiene i parametri letti dalla store procedure</returns>
      protected override AbstractDataViewEntity Read(GenericParamEntity param)
      {
         this.mEntity = base.Read(param);
         // Every read of the dashboard also runs the fifteen-day purge, so expired rows are gone
         // before the grid is first built.
         this.CancellaErrori();
         return this.mEntity;
      }     

      /// <summary>
      /// Override del metodo Action
      /// </summary>
      /// <param name="actionName">Nome azione da eseguire</param>
      /// <returns></returns>
      protected override ResultEntity Action(string actionName)
      {
         var result = new ResultEntity();
        
         // Any name not listed returns null without calling base.Action; the local result above is
         // never returned.
         switch (actionName)
         {
            case "Refresh":
               return this.EseguiRefresh();
            case "CMCancellaMessaggio":
               this.CancellaMessaggi("CMCancellaMessaggio");
               return this.EseguiRefresh();
            case "CMCancellaMessaggiGiornalieri":
               this.CancellaMessaggi("CMCancellaMessaggiGiornalieri");
               return this.EseguiRefresh();
            case "CMCancellaMessaggiDaFiltri":
               this.CancellaMessaggi("CMCancellaMessaggiDaFiltri");
               return this.EseguiRefresh();
            case "CMCancellaMessaggiTutti":
               this.CancellaMessaggi("CMCancellaMessaggiTutti");
               return this.EseguiRefresh();
            default:
               return null;
         }
      }

      /// <summary>
      /// Cancella messaggi figli da visualizzare
      /// </summary>
      /// <param name="actionName">Nome azione da eseguire</param>
      protected virtual void CancellaMessaggi(string actionName)
      {
         DataDB dataDB = DataDBFactory.DBCreate();
         var selectString = new System.Text.StringBuilder();
         var parameters = new DataParameters();

         // The statement starts with no WHERE, so CMCancellaMessaggiTutti, which matches none of
         // the branches below, deletes every row; action names are distinct, so at most one branch
         // appends a WHERE.
         selectString.AppendFormat("DELETE STDConnettoreFluidaErrori  ");

         if (actionName == "CMCancellaMessaggio")
         {
            // Removes the single row keyed by the sync id and row id of the entity's current
            // selection.
            parameters.Add(new DataParameter("@IdSincronizzazioneCorrente", DataType.Int, this.Entity.IdSincronizzazioneCorrente));
            parameters.Add(new DataParameter("@IdRigaCorrente", DataType.Int, this.Entity.IdRigaCorrente));
            selectString.Append("WHERE IdSincronizzazione= @IdSincronizzazioneCorrente AND IdRiga = @IdRigaCorrente  ");
         }

         if (actionName == "CMCancellaMessaggiDaFiltri")
         {
            // The window is taken from the application date rather than from the entity's date
            // filters: day D at 00:00 gives bounds D 00:00 and D 23:59:59.999, one day minus one
            // millisecond.
            parameters.Add(new DataParameter("@DataEsecuzioneDa", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@DataEsecuzioneA", DataType.Date, UserContext.Current.DataApplicazione.AddDays(1).AddMilliseconds(-1)));

            selectString.Append("WHERE DataEsecuzione >= @DataEsecuzioneDa AND DataEsecuzione <= @DataEsecuzioneA  ");

            // The entity's sync type narrows this delete only when it is not Tutti.
            if (Entity.TipoSincronizzazione != Enum.TipoSincronizzazioneConnettoreFluidaReport.Tutti)
            {
               parameters.Add(new DataParameter("@TipoSincronizzazione", DataType.Int, this.Entity.TipoSincronizzazione));
               selectString.Append("AND TipoSincronizzazione = @TipoSincronizzazione ");
            }
         }

         if (actionName == "CMCancellaMessaggiGiornalieri")
         {
            // Same one-day window with no sync-type condition, so rows of every type executed that
            // day are removed.
            parameters.Add(new DataParameter("@DataEsecuzioneDa", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@DataEsecuzioneA", DataType.Date, UserContext.Current.DataApplicazione.AddDays(1).AddMilliseconds(-1)));

            selectString.Append("WHERE DataEsecuzione >= @DataEsecuzioneDa AND DataEsecuzione <= @DataEsecuzioneA  ");
         }

         dataDB.ExecuteCommand(selectString.ToString(), parameters);
      }

      /// <summary>
      /// Metodo di aggiornamento del cruscotto configuratore gestionale
      /// </summary>
      /// <returns></returns>
      protected virtual ResultEntity EseguiRefresh()
      {
         var result = new ResultEntity();
         var selectString = new System.Text.StringBuilder();
         var parameters = new DataParameters();

         // TempTablePlaceHolder fills the INTO slot; CreateTempTable receives the finished text
         // together with the grid name.
         selectString.AppendFormat("SELECT E.IdSincronizzazione, E.IdRiga, E.NrRiga, E.TipoSincronizzazione, E.DataEsecuzione, E.OraEsecuzione, E.TipoErrore, E.Errore INTO {0} ", this.TempTablePlaceHolder);
         selectString.Append("FROM STDConnettoreFluidaErrori E ");
         // This always-true base condition lets every optional filter below begin with AND, and it
         // also drops rows whose sync id is zero or less.
         selectString.Append("WHERE E.IdSincronizzazione > 0 ");

         if (this.Entity.TipoSincronizzazione != Pellarex.Enum.TipoSincronizzazioneConnettoreFluidaReport.Tutti)
         {
            selectString.Append("AND E.TipoSincronizzazione = @TipoSincronizzazione ");
            parameters.Add(new DataParameter("@TipoSincronizzazione", DataType.Int, (int)this.Entity.TipoSincronizzazione));
         }

         // Each bound is added only when the entity date is not the framework's null date, and
         // both are inclusive; with neither set, every row is listed.
         if (!Pellarex.EstroAF.DBHelper.IsNullDate(this.Entity.DataEsecuzioneDa))
         {
            selectString.Append("AND E.DataEsecuzione >= @DataEsecuzioneDa ");
            parameters.Add(new DataParameter("@DataEsecuzioneDa", DataType.Date, this.Entity.DataEsecuzioneDa));
         }

         if (!Pellarex.EstroAF.DBHelper.IsNullDate(this.Entity.DataEsecuzioneA))
         {
            selectString.Append("AND E.DataEsecuzione <= @DataEsecuzioneA ");
            parameters.Add(new DataParameter("@DataEsecuzioneA", DataType.Date, this.Entity.DataEsecuzioneA));
         }

         // Newest execution first, then sync id and row number, so the rows of one run stay
         // together.
         selectString.Append("Order By E.DataEsecuzione DESC, E.OraEsecuzione DESC, E.IdSincronizzazione, E.NrRiga ");

         // The temp table is typed by RigaCruscottoConnettoreFluida and becomes the only data item
         // of the result.
         AbstractPagedData righeLog = CreateTempTable<RigaCruscottoConnettoreFluida>("CruscottoConnettoreFluidaErrori", selectString.ToString(), parameters);

         result.Data.Add(righeLog);

         return result;
      }

      /// <summary>
      /// Cancella I messaggi con data esecuzione maggiore dei 15 gg
      /// </summary>
      protected virtual void CancellaErrori ()
      {
         DataDB dataDB = DataDBFactory.DBCreate();
         var selectString = new System.Text.StringBuilder();
         var parameters = new DataParameters();

         selectString.AppendFormat("DELETE STDConnettoreFluidaErrori ");
         selectString.Append("WHERE DataEsecuzione < @DataCancellazione ");

         // The cutoff is the application date minus 15 days with a strict comparison: for
         // application date D, a row dated D-15 survives and one dated D-16 is deleted.
         parameters.Add(new DataParameter("@DataCancellazione", DataType.Date, UserContext.Current.DataApplicazione.AddDays(-15)));

         dataDB.ExecuteCommand(selectString.ToString(), parameters);
      }      
   }
}
