/*
 * Drives the wizard for the temporary-year update. The Esercizi code picker is read-only, and once
 * the wizard reaches its Esito state the result panel shows either the negative or the positive
 * outcome. OnInit runs the base setup, then creates the server wizard command and configures the
 * picker. OnAllowAction stops the user going back from Esito and disables forward navigation and
 * every template action.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Servizi
{
    public class AggiornamentoEsercizioTemporaneoManager : UIManagerBase
    {
        #region Property

        protected WizardCommand mServerCommand = null;

        public CodeControlDescriptor Esercizio { get; protected set; }

        public OperationResultControlDescriptor EsitoResult { get; protected set; }


        public AggiornamentoEsercizioTemporaneoEntity Entity { get { return this.mEntity as AggiornamentoEsercizioTemporaneoEntity; } }


        #endregion Property

        #region Costruttori
        public AggiornamentoEsercizioTemporaneoManager()
            : base()
        {

        }

        #endregion Costruttori

        #region Public

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<WizardCommand>();

            this.Esercizio.ViewName = "Esercizi";
            this.Esercizio.IsReadOnly = true;
        }

        protected override void OnAfterAction(string action)
        {
            if (this.Entity.CurrentState == "Esito")
            {
                // The result counts as negative only when EsitoNegativo exists and its Master is
                // not empty. A null or empty one shows the positive panel, so exactly one of the
                // two panels is visible in Esito.
                this.EsitoResult.ShowNegativeResult = this.Entity.EsitoNegativo != null && !this.Entity.EsitoNegativo.Master.IsEmpty;
                this.EsitoResult.ShowPositiveResult = !this.EsitoResult.ShowNegativeResult;
            }
        }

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

        #endregion Public
    }
}
