/*
 * Asks for the receiver of a test mail. Ok is allowed only while Receiver is non-empty, and it
 * then returns a TestSendMailResultEntity with a fixed MailType.
 */
using Pellarex.EstroAF;
using static Configurator.TestSendMailWithParamEntity;

namespace Configurator
{
    public class TestSendMailWithParamManager : UIManagerBase
    {
         

        public TestSendMailWithParamManager()
        {

        }

        public TestSendMailWithParamEntity Entity => (TestSendMailWithParamEntity)mEntity;

        protected override bool OnAllowAction(string action)
        {
            if (action == "Ok")
            {

                // Null or empty disables Ok. A receiver made only of spaces still enables it.
                if (string.IsNullOrEmpty(Entity.Receiver))
                {
                    return false;
                }

                return true;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base handler runs first for every action, before Result is set.
            base.OnAction(action);
            if (action == "Ok")
            {
                // MailType is always Normal here, so only the receiver is passed on. Any action
                // other than Ok leaves Result null.
                Entity.Result = new TestSendMailResultEntity()
                {
                    MailType = MailType.Normal,
                    Receiver = Entity.Receiver
                };
                return;
            }
            Entity.Result = null;
        }
    }
}
