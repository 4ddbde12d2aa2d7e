/*
 * Document import under ImportXMLDocumentoVenditaEntity with TipoDocumento FatturaEmessa and
 * SchemaXSD FattureEmesse. The operation flags and SetOperazioniDocumenti are inherited, and
 * validation goes up the chain without adding messages.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Pellarex.ImportExport;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLFattureEmesseEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLFattureEmesseEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.FatturaEmessa;
            SchemaXSD = "FattureEmesse";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
