/*
 * Import descriptor whose SchemaXSD is AliquoteIva. TipoDocumento keeps the base default Nessuno,
 * and validation only defers to ImportXMLEntity, whose check adds no messages.
 */
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAliquoteIvaEntity : ImportXMLEntity
    {
        public ImportXMLAliquoteIvaEntity() : base()
        {
            SchemaXSD = "AliquoteIva";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
