/*
 * Drives the wizard that imports a balance sheet file and reclassifies it. The settings depend on
 * TipoImportazione: with a new schema the user picks a SchemaBilancio from a filtered browser, and
 * otherwise the user types a description. Picking a file loads it into a BinaryResultEntity, and
 * picking an import schema copies that schema's totals-on-title setting. Moving forward is gated
 * by the negative results of ListaControllo, and the Esito step shows negative results only when
 * there are any. Selecting a positive result row opens its reclassified balance sheet card.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Logica wizard della importazione e riclassificazione bilanci
    /// </summary>
    public class ImportazioneRiclassificazioneBilanciManager : UIManagerBase
    {
        #region Membri

        /// <summary>
        /// Riferimento per accesso al framework server.
        /// </summary>
        protected WizardCommand mServerCommand;

        #endregion Membri

        #region Proprietà

        /// <summary>
        /// Entita' associabile al manager.
        /// </summary>
        public ImportazioneRiclassificazioneBilanciEntity Entity
        {
            get { return (ImportazioneRiclassificazioneBilanciEntity)mEntity; }
        }

        public CodeControlDescriptor SchemiImportazione { get; protected set; }
        public CodeControlDescriptor SchemaBilancio { get; protected set; }
        public ControlDescriptor Descrizione { get; protected set; }
        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }

        #endregion Proprietà

        #region Metodi pubblici

        /// <summary>
        /// Consente di definire il manager, in termini di entità, controller e controlli gestiti
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The command is created here because OnDataChanged uses its AlbeTor to read
            // schemas.
            mServerCommand = CreateCommand<WizardCommand>();

            SchemiImportazione.ViewName = "SchemiImportazioneBilancio";
            // Both code browsers get a filter that adds one equality condition on an integer
            // field, so only entries of the given family or schema type are listed.
            SchemiImportazione.BrowserFilter = SchemiImportazione_BrowserFilter;

            SchemaBilancio.ViewName = "RiclassificazioneBilancio";
            SchemaBilancio.BrowserFilter = SchemaBilancio_BrowserFilter;

            // Selecting a row among the positive results opens the related card.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
        }

        #endregion Metodi pubblici

        #region Eventi Entity

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // It also empties Descrizione and TitoloBilancio, so any loaded values for them are
            // cleared here.
            AbilitaImpostazioni();
        }

        #endregion Eventi Entity

        #region Eventi Grid

        private void SchemiImportazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.SchemaBilancio));
        }

        private void SchemaBilancio_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoSchemaRiclassificato", "TipoSchemaRiclassificato", null, DataType.Int, Operator.Equal, Enum.TipoBilancioRiclassificatoSchema.Entrate));
        }

        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // Only a RigaImportazioneBilancioEsitoPositivo row opens a card, and only then is the
            // window kept open. Any other selection leaves CloseWindow untouched.
            RigaImportazioneBilancioEsitoPositivo riga = arg.CurrentItem as RigaImportazioneBilancioEsitoPositivo;
            if(riga != null)
            {
                arg.CloseWindow = false;
                ClientCommand.ShowCard("RiclassificazioneBilancio", riga.IdBilancio);
            }
        }

        #endregion Eventi Grid

        #region Eventi presenter

        protected override bool OnAllowAction(string action)
        {
            // PreviousPhase is blocked only in Esito. LastPhase is blocked in Esito; from
            // ListaControllo it is allowed only when there are no negative rows, and it is also
            // allowed when EsitoNegativo is null.
            switch (action)
            {
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";

                case "LastPhase":
                    switch (Entity.CurrentState)
                    {
                        case "Esito":
                            return false;

                        case "ListaControllo":
                            if (Entity.EsitoNegativo != null)
                            {
                                return Entity.EsitoNegativo.Master.IsEmpty;
                            }
                            break;
                    }
                    break;

                case "NextPhase":
                    if (Entity.CurrentState == "ListaControllo")
                    {
                        // Leaving ListaControllo is blocked only when WarningBloccanti is set and
                        // EsitoNegativo has rows. Without blocking warnings, NextPhase goes on
                        // even when there are negative rows, unlike LastPhase.
                        if (Entity.WarningBloccanti)
                        {
                            if (Entity.WarningBloccanti && Entity.EsitoNegativo != null)
                            {
                                return Entity.EsitoNegativo.Master.IsEmpty;
                            }
                        }
                    }

                    break;
            }
            return true;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action == "NextPhase")
            {
                // This runs only after NextPhase, so reaching a step by LastPhase or PreviousPhase
                // leaves the result panels as they were.
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":
                        {
                            // In ListaControllo the positive panel is always hidden; a clean run
                            // is reported by an info message instead.
                            ListaControlloResult.ShowPositiveResult = false;
                            if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                MessageList message = new MessageList();
                                message.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Pianificazione Attività", -1), message);
                            }
                            break;
                        }
                    case "Esito":
                        // In Esito the negative panel is shown only when EsitoNegativo exists and
                        // has rows.
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            EsitoResult.ShowNegativeResult = false;
                        }
                        else
                        {
                            EsitoResult.ShowNegativeResult = true;
                        }
                        break;
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "NomeFile":
                    if (!string.IsNullOrWhiteSpace(Entity.NomeFile))
                    {
                        // The name is kept before the try because NomeFile is cleared in the
                        // catch, and the message still needs it.
                        string nomeFile = Entity.NomeFile;
                        try
                        {
                            Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                        }
                        catch (System.Exception ex)
                        {
                            // If clearing NomeFile raises this handler again, the empty-name check
                            // ends it there.
                            Entity.NomeFile = string.Empty;

                            // GetType is compared exactly, so only a plain IOException, not a
                            // subclass of it, turns into the in-use message. Every other exception
                            // is rethrown with NomeFile already emptied.
                            if (ex.GetType() == typeof(System.IO.IOException))
                            {
                                ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, nomeFile));
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                    break;
                case "TipoImportazione":
                    AbilitaImpostazioni();
                    break;
                case "IdBilancioRiclassificato":
                    // The description comes from the last result picked in the SchemaBilancio
                    // browser, not from the entity.
                    Entity.Descrizione = SchemaBilancio.LastBrowserResult.Description;
                    break;
                case "SchemaImportazione":
                    Common.SchemaImportazioneFile schemaImportazione;
                    // This uses the command created in OnInit. An invalid schema leaves
                    // GestisciTotaliSuTitolo at its previous value.
                    schemaImportazione = Common.AlbeTorCommon.GetSchemaImportazioneFile(mServerCommand.AlbeTor, Entity.SchemaImportazione);
                    if(schemaImportazione.IsValid)
                    {
                        Entity.GestisciTotaliSuTitolo = schemaImportazione.GestisciTotaliSuTitolo;
                    }
                    break;
            }
        }

        #endregion Eventi presenter
    
        #region metodi

        private void AbilitaImpostazioni()
        {
            // With NuovoSchema the user picks a SchemaBilancio and Descrizione is read-only,
            // because it is filled from the browser pick. Otherwise Descrizione is typed by the
            // user and the reclassified balance id is reset to 0.
            if (Entity.TipoImportazione == TipoImportazioneBilancio.NuovoSchema)
            {
                Descrizione.IsReadOnly = true;
                SchemaBilancio.IsReadOnly = false;
            }
            else
            {
                Descrizione.IsReadOnly = false;
                SchemaBilancio.IsReadOnly = true;
                Entity.IdBilancioRiclassificato = 0;
            }

            // These lines run on every call, including the one from OnDataLoaded, so every switch
            // of TipoImportazione empties Descrizione and TitoloBilancio.
            Entity.Descrizione = string.Empty;
            Entity.TitoloBilancio = string.Empty;
        }

        #endregion metodi
    }
}
