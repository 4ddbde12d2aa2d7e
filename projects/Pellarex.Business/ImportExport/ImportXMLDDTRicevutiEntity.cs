/*
 * Document import under ImportXMLDocumentoAcquistoEntity with TipoDocumento DDTRicevuto and
 * SchemaXSD DDTRicevutiFornitore. It inherits the operation flags and SetOperazioniDocumenti, and
 * no level of its validation chain adds a message.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.ImportExport;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLDDTRicevutiEntity : ImportXMLDocumentoAcquistoEntity
    {
        public ImportXMLDDTRicevutiEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.DDTRicevuto;
            SchemaXSD = "DDTRicevutiFornitore";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
