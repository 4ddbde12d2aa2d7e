/*
 * Ok runs the server action "RemoveTwoFactorAuthentication" and passes its reply on as the result.
 * Cancel builds a local ResultEntity whose Data["Removed"] is false.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
namespace Configurator
{
    public class RemoveTwoFactorAuthenticationManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public RemoveTwoFactorAuthenticationEntity Entity => mEntity as RemoveTwoFactorAuthenticationEntity;
        

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                Entity.Result = this.mServerCommand.ExecuteAction("RemoveTwoFactorAuthentication" , Entity);
            }
            else if (action == "Cancel")
            {
                // Cancel makes no server call.
                ResultEntity result = new ResultEntity();
                result.Data["Removed"] = false;
                Entity.Result = result;
            }
        }
    }
}
