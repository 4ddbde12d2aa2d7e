/*
 * Drives a wizard screen in three hooks: OnInit creates the WizardCommand, OnAllowAction limits
 * navigation, and OnAfterAction chooses which result panel to show once Entity.CurrentState
 * reaches Esito. The Esito check runs after every action, so the panels are set again on each step
 * taken while on that state.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class AggiornaPregressoDMSManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;
        public AggiornaPregressoDMSEntity Entity => mEntity as AggiornaPregressoDMSEntity;
        public OperationResultControlDescriptor EsitoResult { get; protected set; }

        public AggiornaPregressoDMSManager()
        {
        }

        private Esercizio mEsercizioChiusura;
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<WizardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }



        protected override bool OnAllowAction(string action)
        {

            switch (action)
            {
                case "PreviousPhase":
                    // Going back is refused only on the Esito step. Next and the template actions
                    // are refused in every state, and any other action is allowed.
                    return Entity.CurrentState != "Esito";

                case "NextPhase":
                case "ShowModel":
                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                case "MakeDefaultTemplate":
                return false;

                default:
                    return true;
            }
        }

        protected override void OnAfterAction(string action)
        {

            if (Entity.CurrentState == "Esito")
            {
                // The negative panel shows only when EsitoNegativo exists and its Master is not
                // empty. The positive flag is its inverse, so exactly one panel is visible. For
                // example, a null EsitoNegativo shows only the positive panel.
                EsitoResult.ShowNegativeResult = (Entity.EsitoNegativo != null) && !Entity.EsitoNegativo.Master.IsEmpty;
                EsitoResult.ShowPositiveResult = !EsitoResult.ShowNegativeResult;
            }
        }


        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string property = e.Property;

        }
    }
}
