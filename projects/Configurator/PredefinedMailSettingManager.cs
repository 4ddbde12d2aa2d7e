/*
 * Collects a predefined mail setting. Ok stays disabled while Provider equals 0. Once Ok is
 * allowed, it returns MailType and Provider as a PredefinedMailSettingResult.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class PredefinedMailSettingManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public PredefinedMailSettingManager()
        {

        }

        public PredefinedMailSettingEntity Entity => (PredefinedMailSettingEntity)mEntity;
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "Ok")
            {
                return Entity.Provider != 0;
            }
            return base.OnAllowAction(action);
        }

       


        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                Entity.Result = new PredefinedMailSettingResult()
                {
                    MailType = Entity.MailType,
                    Provider = Entity.Provider
                };
                // Ok returns before base.OnAction. Every other action clears Result first and then
                // runs the base handler.
                return;
            }
            Entity.Result = null;
            base.OnAction(action);
        }
    }
}
