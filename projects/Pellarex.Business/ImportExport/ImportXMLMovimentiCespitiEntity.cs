/*
 * Import descriptor whose SchemaXSD is MovimentiCespiti. TipoDocumento stays Nessuno from the base
 * constructor, and validation only calls the empty ImportXMLEntity check.
 */
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLMovimentiCespitiEntity : ImportXMLEntity
    {
        public ImportXMLMovimentiCespitiEntity() : base()
        {
            SchemaXSD = "MovimentiCespiti";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
