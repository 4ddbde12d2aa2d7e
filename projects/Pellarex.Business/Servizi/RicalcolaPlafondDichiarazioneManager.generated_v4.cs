/*
 * Backs a modal screen whose Ok action asks the server to recalculate plafond data for the entity
 * and stores the reply in Entity.Result, after the base action has already run.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class RicalcolaPlafondDichiarazioneManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public RicalcolaPlafondDichiarazioneManager()
        {

        }
        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }

        public RicalcolaPlafondDichiarazioneEntity Entity => mEntity as RicalcolaPlafondDichiarazioneEntity;
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                // The UI action Ok maps to the server action named RicalcolaPlafond, not to Ok.
                Entity.Result = this.mServerCommand.ExecuteAction("RicalcolaPlafond", Entity);
            }
        }
    }
}
