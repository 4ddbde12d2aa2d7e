/*
 * Contract that accepts designer input as variable arguments and returns a CardConfig.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    public interface IDesignerGetConfig
    {
        void SetDesignerInput(params object[] input);
        Pellarex.EstroAF.Core.CardConfig GetCardConfig();
    }
}
