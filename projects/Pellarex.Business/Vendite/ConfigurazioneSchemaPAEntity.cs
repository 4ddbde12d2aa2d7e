using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Card of the PA schema settings (ConfigurazioneSchemaPAManager). No code reads a field of
    /// its own: the card shows the fields its configuration defines, and records are only
    /// edited, never inserted or deleted.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfigurazioneSchemaPAEntity : AbstractCardEntity
    {
        /// <summary>
        /// The settings add no checks of their own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
