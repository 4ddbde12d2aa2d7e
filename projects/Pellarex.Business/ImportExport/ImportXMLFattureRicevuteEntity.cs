/*
 * Document import under ImportXMLDocumentoAcquistoEntity with TipoDocumento FatturaRicevuta and
 * SchemaXSD FattureRicevute. The operation flags and SetOperazioniDocumenti are inherited, and
 * validation passes through each base level, none of which adds a message.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.ImportExport;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLFattureRicevuteEntity : ImportXMLDocumentoAcquistoEntity
    {
        public ImportXMLFattureRicevuteEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.FatturaRicevuta;
            SchemaXSD = "FattureRicevute";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

        }
    }
}
