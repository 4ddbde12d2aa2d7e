/*
 * Collects a test mail's type and receiver. Ok returns them as a TestSendMailResultEntity. Any
 * other action sets Result to null after the base handler has run.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class TestSendMailManager : UIManagerBase
    {
         

        public TestSendMailManager()
        {

        }

        public TestSendMailEntity Entity => (TestSendMailEntity)mEntity;

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                Entity.Result = new TestSendMailResultEntity()
                {
                    MailType = Entity.MailType,
                    Receiver = Entity.Receiver
                };
                return;
            }
            Entity.Result = null;
        }
    }
}
