/*
 * Import descriptor whose SchemaXSD is Attivita. TipoDocumento stays Nessuno from the base
 * constructor, and validation defers to ImportXMLEntity, which adds no messages.
 */
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAttivitaEntity : ImportXMLEntity
    {
        public ImportXMLAttivitaEntity() : base()
        {
            SchemaXSD = "Attivita";

        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
