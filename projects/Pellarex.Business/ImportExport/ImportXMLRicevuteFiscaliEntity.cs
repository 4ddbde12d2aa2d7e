/*
 * Document import under ImportXMLDocumentoVenditaEntity with TipoDocumento RicevutaFiscale and
 * SchemaXSD RicevuteFiscali. The operation flags come from the inherited SetOperazioniDocumenti,
 * and validation goes up the chain without adding messages.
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
    public class ImportXMLRicevuteFiscaliEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLRicevuteFiscaliEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.RicevutaFiscale;
            SchemaXSD = "RicevuteFiscali";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

        }
    }
}
