/*
 * Drives a card form for budget criteria whose two level fields pick from the same CampiBudget
 * view. OnInit creates the card command and configures both lookups.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Statistiche
{
    public class CriteriBudgetManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public CriteriBudgetManager() { }

        #region Proprietà Bindabili

        public CriteriBudgetEntity Entity => mEntity as CriteriBudgetEntity;

        public CodeControlDescriptor IdCampoPrimoLivello { get; protected set; }

        public CodeControlDescriptor IdCampoSecondoLivello { get; protected set; }

        #endregion

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            IdCampoPrimoLivello.ViewName = "CampiBudget";
            // Both levels share one view, so any budget field can be offered at either level.
            IdCampoSecondoLivello.ViewName = "CampiBudget";
        }
    }
}
