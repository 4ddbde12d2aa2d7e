/*
 * Document import under ImportXMLDocumentoAcquistoEntity with TipoDocumento OrdineAFornitore and
 * SchemaXSD OrdiniFornitore. The operation flags come from the inherited SetOperazioniDocumenti,
 * and validation goes up the chain without adding messages.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.ImportExport;
using Pellarex.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLOrdiniFornitoreEntity : ImportXMLDocumentoAcquistoEntity
    {
        public ImportXMLOrdiniFornitoreEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.OrdineAFornitore;
            SchemaXSD = "OrdiniFornitore";

        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
