/*
 * Drives the reminder generation screen. The user sets filters, refreshes to load candidate rows,
 * switches between the RateClienti and ClientiRate views, edits each row's reminder text and type,
 * and saves. Most actions are forwarded to mServerCommand together with the whole entity. This
 * class then adjusts client state: which of the two dynamic containers is hidden, the current
 * TipoVisualizzazione, and read-only flags that follow the Visualizza choices. After a save that
 * returns no messages, the user may print letters for the generated reminder. Cancel and Clean put
 * the layout back through SituazioneIniziale.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Solleciti
{
    public class GenerazioneSollecitiManager : UIManagerBase
    {
        #region Property
        public CodeControlDescriptor Filtri { get; protected set; }
        public CodeControlDescriptor PeriodoUltimoSoll { get; protected set; }
        public RadiolistControlDescriptor Visualizza { get; protected set; }
        public CodeControlDescriptor TipoSollecito { get; protected set; }
        public RadiolistControlDescriptor CliSoll { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor IdAgente { get; protected set; }
        public CodeControlDescriptor CategoriaCliente { get; protected set; }
        public CodeControlDescriptor Aree { get; protected set; }
        public ModalControlDescriptor ImportoSollecitato { get; protected set; }
        public GridControlDescriptor SollecitiDaEffettuare { get; protected set; }

        //Riferimento alla classe che rappresenta i dati
        public GenerazioneSollecitiEntity Entity
        {
            get { return (GenerazioneSollecitiEntity)mEntity; }
        }
        #endregion

        /// <summary>
        /// Created in OnInit. Every server call made by this screen goes through it, including the
        /// detail entity for the ImportoSollecitato modal and the letter report entity after a
        /// save.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        public GenerazioneSollecitiManager()
        {
        }

        public override void OnInit()
        {
            // The command has to exist before OnAction or ImportoSollecitato_BeforeOpen call it.
            mServerCommand = CreateCommand<ActionViewCommand>();

            IdAnagrafica.ViewName = StdViewNames.AnagraficaClienti;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The customer browser leaves out customers flagged NonSollecitare; see
            // IdAnagrafica_BrowserFilter.
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

            CategoriaCliente.ViewName = StdViewNames.CategorieClienti;
            Aree.ViewName = StdViewNames.Aree;
            IdAgente.ViewName = StdViewNames.AnagraficaAgenti;
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            // CliSoll starts read-only. OnDataChanged enables it only while Visualizza is
            // ClientiSollecitati.
            CliSoll.IsReadOnly = true;

            TipoSollecito.ViewName = StdViewNames.TipologieSolleciti;

            // The grid is read-only with no add or delete. Moving the current row copies its text
            // into TestoSollecitoSelezionato, where the text is edited and then copied back to the
            // row by OnDataChanged.
            SollecitiDaEffettuare.IsReadOnly = true;
            SollecitiDaEffettuare.AllowAddNew = false;
            SollecitiDaEffettuare.AllowDelete = false;
            SollecitiDaEffettuare.CurrentPositionChanged = SollecitiDaEffettuare_CurrentPositionChanged;

            // BeforeOpen supplies the modal's input entity, built from the current master row.
            ImportoSollecitato.BeforeOpen = ImportoSollecitato_BeforeOpen;
            ImportoSollecitato.ModalValidation = true;
        }

        protected override bool OnAllowAction(string action)
        {
            // Each view-switch command is enabled only when RigheSolleciti is loaded, that
            // command's own visualization set has records, and TipoVisualizzazione equals the
            // command. Otherwise the method returns false. Example: RigheSollecitiVisualizzazione
            // holds 5 records and TipoVisualizzazione is RateClienti, so RateClienti is allowed
            // and ClientiRate is refused because the mode does not match. All other actions go to
            // the base.
            switch (action)
            {
                case GenerazioneSollecitiViewCommandCommandsStrings.RateClienti:
                    if (Entity.RigheSolleciti != null &&
                         Entity.RigheSollecitiVisualizzazione != null &&
                         Entity.RigheSollecitiVisualizzazione.Master.Records != 0)
                    {
                        return Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.RateClienti;
                    }
                    break;

                case GenerazioneSollecitiViewCommandCommandsStrings.ClientiRate:
                    if (Entity.RigheSolleciti != null &&
                        Entity.RigheSollecitiVisualizzazioneRateClienti != null &&
                        Entity.RigheSollecitiVisualizzazioneRateClienti.Master.Records != 0)
                    {
                        return Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.ClientiRate;
                    }
                    break;
                default:
                    return base.OnAllowAction(action);
            }
            return false;
        }

        protected override void OnAfterAction(string action)
        {
            // After Cancel, every row set is dropped and the send date returns to the application
            // date. The containers go back to ClientiRate visible and RateClienti hidden.
            base.OnAfterAction(action);
            if(action == StdUIActionViewCommandStrings.Cancel)
            {

                Entity.RigheSolleciti = null;
                Entity.RigheSollecitiVisualizzazione = null;
                Entity.RigheSollecitiVisualizzazioneRateClienti = null;
                Entity.SollecitiDaEffettuare = null;
                Entity.DataInvioSolleciti = UserContext.Current.DataApplicazione;
                DynamicContainers.HiddenContainers.Remove(GenerazioneSollecitiViewCommandCommandsStrings.ClientiRate);
                DynamicContainers.HiddenContainers.Add(GenerazioneSollecitiViewCommandCommandsStrings.RateClienti);
            }
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            //Nascondo il contenitore
            DynamicContainers.HiddenContainers.Add(GenerazioneSollecitiViewCommandCommandsStrings.RateClienti);
            // Names the item that the ImportoSollecitato modal opens.
            ImportoSollecitato.ItemName = "GenerazioneSollecitiDettaglio";
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Refresh with a null DataRiferimento first copies ScadenzeScaduteAl into it.
            // RateClienti empties the hidden list, hides ClientiRate and shows the RateClienti
            // container. The server switch for RateClienti itself happens in OnAction.
            MessageList mList = base.OnBeforeAction(action);

            switch (action)
            {
                case StdUIActionViewCommandStrings.Refresh:
                    //Controllo se il dato è vuoto
                    if (DBHelper.IsNullDate(Entity.DataRiferimento))
                    {
                        //Autoassegno il dato per evitare di tornare indietro col Refresh
                        Entity.DataRiferimento = Entity.ScadenzeScaduteAl;
                    }
                    break;
                case GenerazioneSollecitiViewCommandCommandsStrings.RateClienti:
                    //Qui pulisco la finestra degli item hidden
                    DynamicContainers.HiddenContainers.Clear();

                    DynamicContainers.HiddenContainers.Remove(action);
                    DynamicContainers.HiddenContainers.Add(GenerazioneSollecitiViewCommandCommandsStrings.ClientiRate);
                    DynamicContainers.Show(action);
                    break;
            }
            return mList;
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Keeps the dependent filters consistent whenever Visualizza, VisualizzaCliSoll, the
            // selected text or the send date changes.
            switch (e.Property)
            {
                case GenerazioneSollecitiViewCommandColumnsStrings.Visualizza:
                    // Visualizza set to Tutti locks the last-reminder period and TipoSollecito and
                    // clears them: both dates become the null date and the type becomes 0. Any
                    // other value unlocks TipoSollecito. CliSoll is editable only for
                    // ClientiSollecitati; for any other choice VisualizzaCliSoll is reset to its
                    // default.
                    PeriodoUltimoSoll.IsReadOnly = Entity.Visualizza == TipoOperazioneSolleciti.Tutti;

                    //Aggiunto per pulire le date se clicco su tutti
                    if (Entity.Visualizza == TipoOperazioneSolleciti.Tutti)
                    {
                        Entity.DataUltimoSollecitoDal = DBHelper.NullDateValue;
                        Entity.DataUltimoSollecitoAl = DBHelper.NullDateValue;
                    }

                    if (Entity.Visualizza == TipoOperazioneSolleciti.Tutti)
                    {
                        TipoSollecito.IsReadOnly = true;
                        Entity.TipoSollecito = 0;
                    }
                    else
                    {
                        TipoSollecito.IsReadOnly = false;
                    }

                    CliSoll.IsReadOnly = !(Entity.Visualizza == TipoOperazioneSolleciti.ClientiSollecitati);

                    if (Entity.Visualizza != TipoOperazioneSolleciti.ClientiSollecitati)
                    {
                        Entity.VisualizzaCliSoll = default(TipoOperazioneClientiSollecitati);
                    }

                    break;

                case GenerazioneSollecitiViewCommandColumnsStrings.VisualizzaCliSoll:

                    // The same locking rule applies at the second level. VisualizzaCliSoll set to
                    // Tutti locks and clears the period and TipoSollecito, and any other value
                    // unlocks both.
                    PeriodoUltimoSoll.IsReadOnly = Entity.VisualizzaCliSoll == TipoOperazioneClientiSollecitati.Tutti;

                    //Aggiunto per pulire le date se clicco su tutti
                    if (Entity.VisualizzaCliSoll == TipoOperazioneClientiSollecitati.Tutti)
                    {
                        Entity.DataUltimoSollecitoDal = DBHelper.NullDateValue;
                        Entity.DataUltimoSollecitoAl = DBHelper.NullDateValue;
                    }

                    TipoSollecito.IsReadOnly = Entity.VisualizzaCliSoll == TipoOperazioneClientiSollecitati.Tutti;

                    if (Entity.VisualizzaCliSoll == TipoOperazioneClientiSollecitati.Tutti)
                    {
                        Entity.TipoSollecito = 0;
                    }

                    break;

                case GenerazioneSollecitiViewCommandColumnsStrings.TestoSollecitoSelezionato:
                    //Gestione campo memo per cambio del testo
                    RigaSollecitiImpostazioniSalvataggio tSS = SollecitiDaEffettuare.CurrentItem as RigaSollecitiImpostazioniSalvataggio;
                    if (tSS != null)
                    {
                        tSS.TestoModificato = true;
                        tSS.TestoSollecito = Entity.TestoSollecitoSelezionato;
                    }
                    break;
                case GenerazioneSollecitiViewCommandColumnsStrings.DataInvioSolleciti:
                    // The send date is mandatory. Clearing it shows a message, and the previous
                    // value is written back from e.OldValue, cast to DateTime.
                    if (DBHelper.IsNullDate(Entity.DataInvioSolleciti))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("La Data Invio Solleciti è obbligatoria", -1));
                        Entity.DataInvioSolleciti = (DateTime)e.OldValue;
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // In either visualization set, changing TipoSollecito on a row marks that row
            // Selected, so choosing a type also selects the row. Each block casts CurrentItem to
            // its own row type.
            if (e.DataSlave == GenerazioneSollecitiVisualizzazioneViewCommandDataSlavesStrings.RigheSollecitiVisualizzazioneSlave)
            {
                //Controllo se cambiato il campo Tipo Sollecito
                RigaSollecitiSlave RSSVmaster = (RigaSollecitiSlave)e.CurrentItem;

                if (e.Property == GenerazioneSollecitiVisualizzazioneViewCommandFieldNamesStrings.TipoSollecito)
                {
                    RSSVmaster.IsSelected = TempTableColumnIsSelected.Selected;
                }
            }

            if (e.DataSlave == GenerazioneSollecitiVisualizzazioneRateClientiViewCommandDataSlavesStrings.RigheSollecitiVisualizzazioneRateClientiMaster)
            {
                //Controllo se cambiato il campo Tipo Sollecito
                RigaSollecitiSlaveRC RSSVmaster = (RigaSollecitiSlaveRC)e.CurrentItem;

                if (e.Property == GenerazioneSollecitiVisualizzazioneViewCommandFieldNamesStrings.TipoSollecito)
                {
                    RSSVmaster.IsSelected = TempTableColumnIsSelected.Selected;
                }
            }
        }
 
        protected override void OnAction(string action)
        {
            switch (action)
            {
                // After the server call, TipoVisualizzazione flips to ClientiRate. This disables
                // RateClienti and enables ClientiRate in OnAllowAction.
                case GenerazioneSollecitiViewCommandCommandsStrings.RateClienti:
                    mServerCommand.ExecuteAction(action, Entity);
                    Entity.TipoVisualizzazione = TipoVisualizzazioneGenerazioneSolleciti.ClientiRate;
                    break;
                case GenerazioneSollecitiViewCommandCommandsStrings.ClientiRate:
                    // Flips back to RateClienti. It hides the RateClienti container, takes
                    // ClientiRate off the hidden list and shows it.
                    mServerCommand.ExecuteAction(action, Entity);
                    Entity.TipoVisualizzazione = TipoVisualizzazioneGenerazioneSolleciti.RateClienti;
                    DynamicContainers.HiddenContainers.Remove(action);
                    DynamicContainers.HiddenContainers.Add(GenerazioneSollecitiViewCommandCommandsStrings.RateClienti);
                    DynamicContainers.Show(action);
                    break;
                case GenerazioneSollecitiViewCommandCommandsStrings.Save:
                    // The letter prompt appears only when the save returns no messages. A Yes
                    // fills the letter report with IdSollecitoGenerato, IdAnagraficaStampa and the
                    // send date as both DataDa and DataA, so the report covers that single day. A
                    // No, or any message, ends without printing.
                    ResultEntity mList = mServerCommand.ExecuteAction(action, Entity);

                    // Se non ci sono messaggi alla salvataggio chiedo se stampare le lettere di sollecito
                    if (!mList.HasMessages && ClientCommand.ShowUserMessage(new TextItem("Si desidera stampare le lettere di sollecito?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        StampeSollecitiReportEntity lettere = mServerCommand.GetEntity<StampeSollecitiReportEntity>(StdReportNames.RptLetteraSollecito);
                        lettere.IdSollecito = Entity.IdSollecitoGenerato;
                        lettere.DataA = Entity.DataInvioSolleciti;
                        lettere.DataDa = Entity.DataInvioSolleciti;
                        lettere.IdAnagrafica = Entity.IdAnagraficaStampa;

                        ClientCommand.ShowReport(StdReportNames.RptLetteraSollecito, lettere);

                    }
                    break;

                case GenerazioneSollecitiViewCommandCommandsStrings.Cancel:
                    // The server cancel comes first, then the client layout reset.
                    mServerCommand.ExecuteAction(action, Entity);

                    SituazioneIniziale();
                    break;

                case GenerazioneSollecitiViewCommandCommandsStrings.Clean:
                    // Clean calls the server Cancel only when rows are loaded. The layout reset
                    // always runs, so Clean on an empty screen makes no server call.
                    if (Entity.RigheSolleciti != null)
                    {
                        //Cancello senza stronzate
                        mServerCommand.ExecuteAction(GenerazioneSollecitiViewCommandCommandsStrings.Cancel, Entity);
                    }

                    SituazioneIniziale();
                    break;

                case GenerazioneSollecitiViewCommandCommandsStrings.Refresh:
                // These actions are only forwarded; any resulting state arrives through the
                // entity.
                case GenerazioneSollecitiViewCommandCommandsStrings.AumentaLivello:
                case GenerazioneSollecitiViewCommandCommandsStrings.DiminuisciLivello:
                case GenerazioneSollecitiViewCommandCommandsStrings.PrepareSetAndSave:
                    mServerCommand.ExecuteAction(action, Entity);
                    break;
            }
        }

        /// <summary>
        /// Resets the send date to the application date and the mode to RateClienti. It shows the
        /// ClientiRate container and hides RateClienti, the same layout as after OnDataLoaded.
        /// </summary>
        private void SituazioneIniziale()
        {
            Entity.DataInvioSolleciti = UserContext.Current.DataApplicazione;
            Entity.TipoVisualizzazione = TipoVisualizzazioneGenerazioneSolleciti.RateClienti;
            DynamicContainers.Show(GenerazioneSollecitiViewCommandCommandsStrings.ClientiRate);
            DynamicContainers.HiddenContainers.Remove(GenerazioneSollecitiViewCommandCommandsStrings.ClientiRate);
            DynamicContainers.HiddenContainers.Add(GenerazioneSollecitiViewCommandCommandsStrings.RateClienti);
        }

        void SollecitiDaEffettuare_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Loads the new current row's reminder text into TestoSollecitoSelezionato so the memo
            // shows it. A null current item leaves the memo unchanged.
            if (arg.CurrentItem != null)
            {
                RigaSollecitiImpostazioniSalvataggio tSS = arg.CurrentItem as RigaSollecitiImpostazioniSalvataggio;
                Entity.TestoSollecitoSelezionato = tSS.TestoSollecito;
            }
        }

        /// <summary>
        /// Gestione modale sull'importo sollecitato
        /// </summary>
        /// <param name="arg"></param>
        void ImportoSollecitato_BeforeOpen(BeforeOpenArg arg)
        {
            // Passes the master row's IdAnagrafica, the slave table name and TotaleSollecitato to
            // fetch the detail entity. Because Entity.RigheSolleciti.Slave is read, rows must be
            // loaded. When the current item is not a RigaSollecitiMaster, InputEntity is left as
            // it was.
            RigaSollecitiMaster master = arg.CurrentItem as RigaSollecitiMaster;

            if (master != null)
            {
                var param = new GenerazioneSollecitiDettaglioParamEntity(master.IdAnagrafica, Entity.RigheSolleciti.Slave.TableName, master.TotaleSollecitato);
                GenerazioneSollecitiDettaglioEntity dettaglio = mServerCommand.GetEntity<GenerazioneSollecitiDettaglioEntity>(StdModalNames.GenerazioneSollecitiDettaglio, param);
                arg.InputEntity = dettaglio;
            }
        }

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds NonSollecitare != true on STDAnagraficaClienti, so customers flagged not to
            // receive reminders do not appear in the customer browser.
            arg.Filters.Add(new DataParameter(
                                        "NonSollecitare",
                                        "NonSollecitare",
                                        "STDAnagraficaClienti",
                                        DataType.Boolean,
                                        Operator.NotEqual,
                                        true));
        }
    }
}
