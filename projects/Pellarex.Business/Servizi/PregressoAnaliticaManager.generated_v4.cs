/*
 * Drives a wizard that works on a chosen Esercizio. OnInit creates the WizardCommand and points
 * the Esercizio lookup at its view, OnAllowAction limits navigation, and OnAfterAction picks the
 * result panel once the Esito state is reached.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class PregressoAnaliticaManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;
        public OperationResultControlDescriptor EsitoResult { get; protected set; }

        public PregressoAnaliticaManager()
        {

        }

        public CodeControlDescriptor Esercizio { get; protected set; }
        public PregressoAnaliticaEntity Entity => mEntity as PregressoAnaliticaEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<WizardCommand>();
            // The Esercizio code control browses the Esercizi view.
            Esercizio.ViewName = "Esercizi";
        }

        protected override void OnAfterAction(string action)
        {
            if (Entity.CurrentState == "Esito")
            {
                // The negative panel shows only when EsitoNegativo exists and its Master is not
                // empty. Otherwise the positive panel shows, so exactly one of the two is visible.
                EsitoResult.ShowNegativeResult = (Entity.EsitoNegativo != null) && !Entity.EsitoNegativo.Master.IsEmpty;
                EsitoResult.ShowPositiveResult = !EsitoResult.ShowNegativeResult;
            }
        }

        protected override bool OnAllowAction(string action)
        {

            switch (action)
            {
                case "PreviousPhase":
                    // Back is refused only on Esito. Next and the template actions are refused in
                    // every state, and any other action is allowed.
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
    }
}
