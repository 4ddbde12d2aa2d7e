/*
 * Sets up the import of received credit notes: the purchase-document base constructor runs first,
 * and the constructor then fixes the document type and the schema name, so these two values
 * replace anything the base sets.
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
    public class ImportXMLNoteAccreditoRicevuteEntity : ImportXMLDocumentoAcquistoEntity
    {
        /// <summary>
        /// Received credit note import, typed NotaAccreditoFornitore; it pairs with
        /// NoteAccreditoEmesse on the sales side.
        /// </summary>
        public ImportXMLNoteAccreditoRicevuteEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.NotaDiCreditoRicevuta;
            SchemaXSD = "NoteAccreditoRicevute";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Adds no checks of its own, so any validation message comes from the
            // purchase-document base.
            base.OnIsValid(messageList);
        }
    }
}
