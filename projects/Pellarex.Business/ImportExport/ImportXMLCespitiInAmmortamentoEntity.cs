/*
 * Import descriptor whose SchemaXSD is CespitiInAmmortamento. It leaves TipoDocumento at the base
 * default Nessuno, and its validation only calls through to the empty ImportXMLEntity check.
 */
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLCespitiInAmmortamentoEntity : ImportXMLEntity
    {
        public ImportXMLCespitiInAmmortamentoEntity() : base()
        {
            SchemaXSD = "CespitiInAmmortamento";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
