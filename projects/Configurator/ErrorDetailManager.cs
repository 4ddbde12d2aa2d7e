/*
 * Shows error details. Each override only forwards to its base, so data loading, actions and
 * action availability behave as they do in UIManagerBase.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class ErrorDetailManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public ErrorDetailEntity Entity => mEntity as ErrorDetailEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
        }

        protected override bool OnAllowAction(string action)
        {
            return base.OnAllowAction(action);
        }
    }
}
