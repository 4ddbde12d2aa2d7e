/*
 * Import descriptor whose SchemaXSD is Opportunita. The constructor sets nothing else, so
 * TipoDocumento stays Nessuno, and validation only reaches the empty ImportXMLEntity check.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLOpportunitaEntity : ImportXMLEntity
    {
        public ImportXMLOpportunitaEntity() : base()
        {
            SchemaXSD = "Opportunita";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
