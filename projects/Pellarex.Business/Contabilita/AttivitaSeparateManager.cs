using Pellarex.EstroAF;
using Pellarex.Common; using System;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Gestore della videata "AttivitaSeparate".
    /// </summary>
    public class AttivitaSeparateManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        #region costruttori
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        public AttivitaSeparateManager()
        {

        }

        #endregion

        /// <summary>
        /// Ottiene l'entity di tipo AttivitaSeparateEntity.
        /// </summary>
        public AttivitaSeparateEntity Entity => mEntity as AttivitaSeparateEntity;

        /// <summary>
        /// Riferimento al datagrid Griglia
        /// </summary>
        public GridControlDescriptor RigheAttivita { get; protected set; }

        #region Dichiarazioni

        /// <summary>
        /// Anno di esercizio
        /// </summary>
        public NumericControlDescriptor Anno { get; protected set; }

        #endregion

        /// <summary>
        /// Reperisce la descrizione dei controlli, imposta le proprietà e i
        /// gestori degli eventi.
        /// </summary>
        public override void OnInit()
        {
            // Base initialisation runs first so the control descriptors used below are ready. The
            // card command created next supplies the AlbeTor for every lookup in this manager.
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            RigheAttivita.BeforeDelete = RigheAttivita_BeforeDelete;
            RigheAttivita.BeforeDataEdit = RigheAttivita_BeforeDataEdit;

            // Limits the year typed in the grid. Row years are also handled as short, both when
            // reverting to the old value and in the pro-rata calculation.
            Anno.MinValue = 1900;
            Anno.MaxValue = 9999;
        }

        /// <summary>
        /// Operazioni da effettuare a termine caricamento dati (OnDataLoaded).
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Definisce nuova gestione degli eventi per assicurarsi che il valore dell'anno è valido
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Every slave change is treated as coming from a RigaAttivitaSeparate row. Its
            // activity code is set from the header before the switch, so each edited row carries
            // the current activity.
            RigaAttivitaSeparate riga = (RigaAttivitaSeparate)e.CurrentItem;
            riga.CodAttivita= Entity.CodAttivita;
            switch (e.Property)
            {
                // nameof gives the plain text "Anno", so this case matches the row's year property
                // as well as the control.
                case (nameof(Anno)):
                    LiquidazioneIva liquidazioneIvaEntity = AlbeTorContabilita.GetLiquidazioneIva(mServerCommand.AlbeTor, riga.Anno);
                    // A definitive VAT settlement already exists for this year or a later one. The
                    // message is shown and the row is put back to its previous year. This expects
                    // OldValue to hold a boxed short.
                    if (liquidazioneIvaEntity.PeriodiDefinitiviSuccessivi)
                    {
                        MessageList messageList = new MessageList();
                        messageList.Add(new MessageItem("Esiste già una liquidazione iva definitiva per l'anno indicato o un anno successivo", -1, MessageType.Info));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
                        riga.Anno = (short)e.OldValue;
                    }
                    else
                    {
                        // The VAT plafond parameters for the new year and activity are set on the
                        // entity before the pro-rata and the plafond are recalculated.
                        Entity.SetParametriIvaEDI(AlbeTorCommon.GetParametriIvaAttivitaPlafond(mServerCommand.AlbeTor,riga.Anno, Entity.CodAttivita));
                        CalcolaPercProrata(riga);
                        RicalcolaPlafond(riga);
                    }
                    break;
                case (nameof(RigaAttivitaSeparate.PlafondDisponibile)):
                    // A manual change to the available plafond only refreshes the residual. It
                    // does not recompute the plafond.
                    Entity.RicalcolaPlafondResiduo(riga);
                    break;
                default:
                    break;
            }
        }


        #region gestori eventi comandi



        /// <summary>
        /// Gestione del prima dell'evento scatenato da un comando.
        /// </summary>
        /// <param name="action">Comando da eseguire sulle proprietà dell'entità corrente</param>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();
            switch (action)
            {
                case ActionCommand.Insert:
                case ActionCommand.Modify:
                case ActionCommand.Delete:
                case ActionCommand.Save:
                case ActionCommand.Duplicate:
                case ActionCommand.SaveTemplate:
                case ActionCommand.SelectTemplate:
                    // All editing and template actions are refused while separate-activity
                    // management is off. Every other action goes ahead with an empty message list.
                    if (!Entity.GestioneAttivitaSeparate)
                    {
                        result.Add(new MessageItem($"Abilitare la Gestione delle Attività separate", -1));
                    }
                    break;
                default:
                    break;
            }
            return result;
        }


        /// <summary>
        /// Gestione dell'evento scatenato da un comando.
        /// </summary>
        /// <param name="action">Comando da eseguire sulle proprietà dell'entità corrente</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            RigaAttivitaSeparate riga = RigheAttivita.CurrentItem as RigaAttivitaSeparate;
            if (riga == null)
                return;
            switch (action)
            {
                case "CMCalcolaProRata":
                    CalcolaPercProrata(riga);
                    break;
                case "CMCalcolaPlafondAnnuale":
                    // This repeats the year-change refresh without the pro-rata step, so the row's
                    // pro-rata rate stays as it is.
                    Entity.SetParametriIvaEDI(AlbeTorCommon.GetParametriIvaAttivitaPlafond(mServerCommand.AlbeTor, riga.Anno, Entity.CodAttivita));
                    RicalcolaPlafond(riga);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Calcola la percentuale prorata dell'attivita separata in base all'anno della riga
        /// </summary>
        private void CalcolaPercProrata(RigaAttivitaSeparate riga)
        {
            // The pro-rata rate comes from the previous year's settlement for this activity. A row
            // for year N reads the settlement of year N-1.
            short annoLiquidazione = (short)(riga.Anno - 1);
            LiquidazioneIvaAttivita liq = AlbeTorContabilita.GetLiquidazioneIvaAttivita(mServerCommand.AlbeTor, annoLiquidazione, (short)14, Entity.CodAttivita);
            riga.PercProRata = liq.PercentualeProrata;
        }

        private void RicalcolaPlafond(RigaAttivitaSeparate riga)
        {
            Entity.CalcolaPlafond(riga);
            // An empty MessaggiPlafond means the calculation succeeded. The new plafond is then
            // shown in the base currency format. Otherwise the entity's own messages are shown.
            if (Entity.MessaggiPlafond.IsEmpty)
            {
                MessageList messageList = new MessageList();
                FormatInfo formatInfo = CurrentUserContext.ValutaBase(UserContext.Current);
                messageList.Add(new MessageItem("Il plafond calcolato è di {0}", -1, MessageType.Info, new string[] { ((Decimal)riga.PlafondDisponibile).ToString(formatInfo) }));
                ClientCommand.ShowUserMessage(new TextItem("Ricalcolo Plafond", -1), messageList);
            }
            else
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione!", -1), Entity.MessaggiPlafond);
            }
        }
        #endregion

        #region GESTIONE EVENTI OCCORRENZE GRID
        private void RigheAttivita_BeforeDelete(BeforeDeleteArg arg)
        {
            // A row whose used plafond is not zero cannot be deleted. Setting CancelMessage stops
            // the delete and shows the reason.
            if ((arg.CurrentItem as RigaAttivitaSeparate).PlafondUtilizzato != 0M)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare la riga perchè presente un plafond utilizzato");
            }
        }

        /// <summary>
        /// Impedisce la modifica dell'anno
        /// </summary>
        private void RigheAttivita_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaAttivitaSeparate riga = arg.CurrentItem as RigaAttivitaSeparate;
            // The year can only be entered while it is still 0, that is, on a new row. After that
            // it is locked, so the settlement check above runs only when a year is first set.
            if (arg.Property==nameof(Anno)&&riga.Anno!=0)
            {
                arg.CancelMessage=new TextItem("Impossibile modificare il campo anno");
            }
        }
        #endregion
    }
}
