/*
 * Base for the anagrafica imports. It adds a serialized TipoAnagrafica that only subclasses can
 * set, and an empty validation override, so no messages come from this level.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheOperativeEntity : ImportXMLEntity
    {
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember()]
        public TipoAnagrafica TipoAnagrafica { get; protected set; }
    }
}
