/*
 * Document import under ImportXMLDocumentoVenditaEntity with TipoDocumento NotaDiCreditoEmessa and
 * SchemaXSD NoteAccreditoEmesse. It inherits the operation flags, and its validation only calls
 * base.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLNoteAccreditoEmesseEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLNoteAccreditoEmesseEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.NotaDiCreditoEmessa;
            SchemaXSD = "NoteAccreditoEmesse";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
