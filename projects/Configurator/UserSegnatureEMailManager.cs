/*
 * Edits a user's e-mail signature. Ok returns the text as the result, and a null signature becomes
 * an empty string.
 */
using System.Security.Policy;
using Pellarex.EstroAF;
using Configurator;

namespace Configurator
{
    public class UserSegnatureEMailManager : UIManagerBase
    {
        
        public UserSegnatureEMailEntity Entity => mEntity as UserSegnatureEMailEntity;


        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                Entity.Result = Entity.Segnature ?? string.Empty;
            }
        }

        

    }

}
