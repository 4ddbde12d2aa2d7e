/*
 * Runs the screen that tracks signature practices across grids for running, completed and failed
 * practices, plus a to-process set. OnInit creates the data-view command and routes the three
 * grids' detail opening to one handler. OnDataLoaded warns once for each blocking flag on the
 * entity. OnAllowAction disables every server action while any block is set, and further gates
 * actions by the grid in view. OnAction first copies DynamicVisualizzato onto the entity, then
 * forwards the action to the server command, opens the creation modal, or opens the current row's
 * URL. OnBeforeAction adds a confirmation step before deletion.
 */
namespace Pellarex.Common
{
    using System;
    using Pellarex.Enum;
    using Pellarex.Common;
	using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

	public class GestionePraticheSignBookManager : UIManagerBase
	{
        /// <summary>
        /// Public state that says which grid is in view. OnAllowAction reads it, and OnAction
        /// copies it into Entity before each server call.
        /// </summary>
        public TipoDynamicSignBook DynamicVisualizzato; 
		public GridControlDescriptor TemporaneoPraticheInEsecuzione { get; protected set; }
		public GridControlDescriptor TemporaneoPraticheCompletate { get; protected set; }
		public GridControlDescriptor TemporaneoPraticheInErrore { get; protected set; }
        private DataViewCommand mServerCommand;
        public GestionePraticheSignBookEntity Entity
        {
            get
            {
                return mEntity as GestionePraticheSignBookEntity;
            }
        }
        public GestionePraticheSignBookManager()
		{
        }
		#region OnInit
		public override void OnInit()
		{
			base.OnInit();
            mServerCommand = CreateCommand<DataViewCommand>();
			
            // All three grids share one detail handler and the same detail item, so a row from any
            // grid opens the same details view.
            TemporaneoPraticheInEsecuzione.OnDetailGetEntity = TemporaneoPratiche_OnDetailGetEntity;
            TemporaneoPraticheInEsecuzione.DetailItemName = "DettagliPraticaSignBook";
            TemporaneoPraticheCompletate.OnDetailGetEntity = TemporaneoPratiche_OnDetailGetEntity;
            TemporaneoPraticheCompletate.DetailItemName = "DettagliPraticaSignBook";
            TemporaneoPraticheInErrore.OnDetailGetEntity = TemporaneoPratiche_OnDetailGetEntity;
            TemporaneoPraticheInErrore.DetailItemName = "DettagliPraticaSignBook";
		}
        #endregion OnInit

        #region OnDataLoaded
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The four flags are checked independently; if several are set, the user sees one
            // message for each, in this order.
            if(Entity.BloccaMascheraCredenzialiErrate)
            {
                MessageList warning = new MessageList();
                warning.Add(new MessageItem("Credenziali SignBook errate: controllare in Parametri Integrazioni"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), warning);
            }
            if(Entity.BloccaMascheraLicenza)
            {
                MessageList warning = new MessageList();
                warning.Add(new MessageItem("Maschera non utilizzabile: Errore di Licenza"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), warning);
            }
            if(Entity.BloccaMascheraNoDMS)
            {
                MessageList warning = new MessageList();
                warning.Add(new MessageItem("Maschera non utilizzabile: DMS non attivo"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), warning);
            }
            if (Entity.BloccaMascheraOperatoreSignBook)
            {
                MessageList warning = new MessageList();
                warning.Add(new MessageItem("Maschera non utilizzabile: utente non abilitato alla richiesta di firma"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), warning);
            }
        }
        #endregion OnDataLoaded

        #region OnAllowAction
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    // Refresh needs only the four block flags to be false, whichever grid is in
                    // view.
                    return !Entity.BloccaMascheraCredenzialiErrate
                        && !Entity.BloccaMascheraLicenza
                        && !Entity.BloccaMascheraNoDMS
                        && !Entity.BloccaMascheraOperatoreSignBook;
                case "AggiornaStato":
                    // Besides no blocks, a status update is allowed only while the running grid is
                    // in view.
                    return !Entity.BloccaMascheraCredenzialiErrate
                        && !Entity.BloccaMascheraLicenza
                        && !Entity.BloccaMascheraNoDMS
                        && !Entity.BloccaMascheraOperatoreSignBook
                        && this.DynamicVisualizzato == TipoDynamicSignBook.InEsecuzione;
                case "CancellaPratiche":
                    // Deletion is allowed on the running or failed grid, never on completed or
                    // to-process.
                    return !Entity.BloccaMascheraCredenzialiErrate
                        && !Entity.BloccaMascheraLicenza
                        && !Entity.BloccaMascheraNoDMS
                        && !Entity.BloccaMascheraOperatoreSignBook
                        && ( this.DynamicVisualizzato == TipoDynamicSignBook.InEsecuzione
                            || this.DynamicVisualizzato == TipoDynamicSignBook.InErrore);
                case "GeneraPratica":
                    // Generating a practice is allowed only on the to-process grid.
                    return !Entity.BloccaMascheraCredenzialiErrate
                        && !Entity.BloccaMascheraLicenza
                        && !Entity.BloccaMascheraNoDMS
                        && !Entity.BloccaMascheraOperatoreSignBook
                        && this.DynamicVisualizzato == TipoDynamicSignBook.DaProcessare;
                case "FilterAlwaysVisible":
                case "Clean":
                case "ShowModel":
                    // These actions are disabled unconditionally.
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }
        #endregion OnAllowAction

        #region OnBeforeAction
        protected override MessageList OnBeforeAction(string action)
        {
            // Returns an empty list unless the user answers No to the delete confirmation, in
            // which case the list holds a warning.
            MessageList messageList = new MessageList();
            if (action == "CancellaPratiche" &&
                this.ClientCommand.ShowUserMessage(new TextItem("Si vuole procedere con l'eliminazione delle pratiche selezionate?"),UserMessageButton.YesNo) == UserMessageResult.No)
            {
                messageList.Add(new MessageItem("Operazione interrotta dall'utente", MessageType.Warning));
            }
            return messageList;
        }
        #endregion OnBeforeAction

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			ResultEntity resultEntity = new ResultEntity();
            
            // Done before the switch so that every server call below sees the grid currently in
            // view.
            Entity.DynamicVisualizzato = this.DynamicVisualizzato;
			switch (action)
			{
                case "Refresh":
					mServerCommand.ExecuteAction(action, Entity);
					break;
                case "GeneraPratica":
                    {
                        // The server action runs first. If TemporaneoPraticheDaProcessare is still
                        // null afterwards, no row was chosen: the user is warned and the method
                        // returns without opening the dialog.
                        mServerCommand.ExecuteAction(action, Entity);
                        if(Entity.TemporaneoPraticheDaProcessare == null)
                        {
                            MessageList warning = new MessageList();
                            warning.Add(new MessageItem("Selezionare almeno una riga da allegare alla pratica"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), warning);
                            return;
                        }
                        // The grids are cleared only when the creation modal returns true. A
                        // cancel keeps the selection.
                        if (ApriCreazionePraticaSignBook())
						    mServerCommand.ExecuteAction("PulisciGriglie", Entity);
                    }
					break;
				case "AggiornaStato":
					mServerCommand.ExecuteAction(action, Entity);
					break;
				case "CancellaPratiche":
					{
                        mServerCommand.ExecuteAction(action, Entity);
					}
					break;
                case "CMGoToUrlInEsecuzione":
                    {
                        // Opens the current row's practice URL through Process.Start; nothing
                        // happens when no row is current, the row is another type, or the URL is
                        // blank.
                        RigaPraticheSignBook riga = TemporaneoPraticheInEsecuzione.CurrentItem as RigaPraticheSignBook;
                        if (riga != null && !string.IsNullOrWhiteSpace(riga.UrlPratica))
                            System.Diagnostics.Process.Start(riga.UrlPratica);
                        break;
                    }
                case "CMGoToUrlCompletate":
                    {
                        RigaPraticheSignBook riga = TemporaneoPraticheCompletate.CurrentItem as RigaPraticheSignBook;
                        if (riga != null && !string.IsNullOrWhiteSpace(riga.UrlPratica))
                            System.Diagnostics.Process.Start(riga.UrlPratica);
                        break;
                    }
                case "CMGoToUrlInErrore":
                    {
                        RigaPraticheSignBook riga = TemporaneoPraticheInErrore.CurrentItem as RigaPraticheSignBook;
                        if (riga != null && !string.IsNullOrWhiteSpace(riga.UrlPratica))
                            System.Diagnostics.Process.Start(riga.UrlPratica);
                        break;
                    }
            }
		}

        /// <summary>
        /// Passes the to-process table name as CruscottoTableName, loads the creation entity and
        /// shows it modally. A null modal result counts as false, and so does a missing table.
        /// </summary>
        private bool ApriCreazionePraticaSignBook()
        {
            bool result = false;
            if (Entity.TemporaneoPraticheDaProcessare != null)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("CruscottoTableName", DataType.String, Entity.TemporaneoPraticheDaProcessare.TableName));
                CreazionePraticaSignBookEntity entity = mServerCommand.GetEntity<CreazionePraticaSignBookEntity>("CreazionePraticaSignBook", parameters);
                bool? partialResult = ClientCommand.ShowModal<bool?>("CreazionePraticaSignBook", entity);
                result = partialResult ?? false;
            }
            return result;
        }
        /// <summary>
        /// Flips ForzaAllowAction between true and false on each call; a null entity is left alone.
        /// </summary>
        public void ForzaOnAllowAction()
        {
            if (Entity == null)
                return;
            if(Entity.ForzaAllowAction)
                Entity.ForzaAllowAction = false;
            else
                Entity.ForzaAllowAction = true;
        }

        /// <summary>
        /// Loads the detail entity for the clicked row, keyed by IdPratica. If the item is not a
        /// RigaPraticheSignBook, InputEntity is not set.
        /// </summary>
        private void TemporaneoPratiche_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaPraticheSignBook currentItem = arg.CurrentItem as RigaPraticheSignBook;
            if (currentItem != null)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdPraticaSignBook", DataType.String, currentItem.IdPratica));
                DettagliPraticaSignBookEntity detailEntity = this.mServerCommand.GetEntity<DettagliPraticaSignBookEntity>("DettagliPraticaSignBook", parameters);
                arg.InputEntity = detailEntity;
            }
        }
    }
}
