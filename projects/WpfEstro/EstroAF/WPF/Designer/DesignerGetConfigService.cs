/*
 * Gets the card configuration for the designer by sending a keyed command through the injected
 * command receiver.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Designer;


namespace Pellarex.EstroAF.WPF.Designer
{
    public class DesignerGetConfigService : IDesignerGetConfig
    {
        private IUICommandReceiver mCommandReceiver;

        public DesignerGetConfigService(IUICommandReceiver commandReceiver)
        {
            mCommandReceiver = commandReceiver;
        }
        public CardConfig GetCardConfig()
        {
            // The command carries no parameters, and the reply is cast to CardConfig, which throws
            // InvalidCastException if the receiver returns another type.
            return (CardConfig)mCommandReceiver.Execute(new UICommand()
            {
                Key = "Script_GetCardConfig"
            });
        }

        public void SetDesignerInput(params object[] input)
        {
        }
    }
}
