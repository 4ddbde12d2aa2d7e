/*
 * Runs the warehouse closing wizard, in which the user picks a closing year from a filtered list.
 * The manager loads that year's record into the entity and warns when no following year is
 * defined. OnInit creates the wizard command and wires the picker, and OnDataLoaded makes the
 * picker editable once data is loaded. OnAllowAction blocks going back from Esito and disables
 * forward and template actions, and OnAfterAction sets the result panel in Esito.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
    public class ChiusureMagazzinoManager : UIManagerBase
    {
        #region Property
        protected WizardCommand mServerCommand = null;
        
        public ChiusureMagazzinoEntity Entity { get { return this.mEntity as ChiusureMagazzinoEntity; } }
        
        public CodeControlDescriptor EsercizioCh { get; protected set; }

        /// <summary>
        /// The year record last loaded by OnDataChanged, which is also handed to the entity through
        /// SetEsercizioChiusura.
        /// </summary>
        private Esercizio mEsercizioChiusura;

        public ControlDescriptor TipoValorizzazione { get; protected set; }

        public OperationResultControlDescriptor EsitoResult { get; protected set; }

        /// <summary>
        /// Offers only years that are not closed, not temporary and with the warehouse still open.
        /// They must also start on or before the current user context's DataApplicazione, so years
        /// starting later are hidden.
        /// </summary>
        private void EsercizioCh_BrowserFilter(BrowserFilterArg par)
        {
            par.Filters.Add(new DataParameter("EsercizioChiuso", "EsercizioChiuso", null, DataType.Boolean, Operator.Equal, false));
            par.Filters.Add(new DataParameter("EsercizioTemporaneo", "EsercizioTemporaneo", null, DataType.Boolean, Operator.Equal, false));
            par.Filters.Add(new DataParameter("MagazzinoChiuso", "MagazzinoChiuso", null, DataType.Boolean, Operator.Equal, false));
            par.Filters.Add(new DataParameter("DataInizio", "DataInizio", null, DataType.Date, Operator.LessEqual, UserContext.Current.DataApplicazione));
        }
        #endregion Property

        #region Costruttore
        public ChiusureMagazzinoManager()
            : base()
        {

        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<WizardCommand>();
            this.EsercizioCh.ViewName = "Esercizi";
            this.EsercizioCh.BrowserFilter = this.EsercizioCh_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.EsercizioCh.IsReadOnly = false;
        }
        #endregion Costruttore

        #region IUIManager Implementation

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    return this.Entity.CurrentState != "Esito";
                case "NextPhase":
                case "ShowModel":
                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                case "MakeDefaultTemplate":
                    return false;
            }
            return true;
        }

        protected override void OnAfterAction(string action)
        {
            if (this.Entity.CurrentState == "Esito")
            {
                // The result is negative only when EsitoNegativo has a non-empty Master, and the
                // positive flag is always set to the opposite.
                this.EsitoResult.ShowNegativeResult = this.Entity.EsitoNegativo != null && !this.Entity.EsitoNegativo.Master.IsEmpty;
                this.EsitoResult.ShowPositiveResult = !this.EsitoResult.ShowNegativeResult;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            // A zero or negative code, as after clearing the picker, skips the lookup and leaves
            // the previously loaded record in place.
            if (e.Property == "EsercizioChiusura" && this.Entity.EsercizioChiusura > 0)
            {
                this.mEsercizioChiusura = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.EsercizioChiusura);
                this.Entity.SetEsercizioChiusura(this.mEsercizioChiusura);
                MessageList messageList = new MessageList();
                // EsercizioApertura is read only after SetEsercizioChiusura has run. A zero value
                // just shows a warning message to the user and does not stop the wizard.
                if (this.Entity.EsercizioApertura == 0)
                {
                    messageList.Add(new MessageItem("L'esercizio successivo all'esercizio di chiusura non è stato definito", -1, MessageType.Warning));
                }
                if (!messageList.IsEmpty)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione!", -1), messageList);
                }
            }
        }
            #endregion IUIManager Implementation
           
    }
}
