/*
 * Sets SchemaXSD to PrimeNoteDocumenti and then TipoDocumento to PrimaNotaDefinitiva. This
 * replaces the Nessuno that ImportXMLEntity leaves through the empty ImportXMLPrimeNoteEntity
 * constructor; validation only calls base.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLPrimeNoteDocumentiEntity : ImportXMLPrimeNoteEntity
    {
        public ImportXMLPrimeNoteDocumentiEntity() : base()
        {
            SchemaXSD = "PrimeNoteDocumenti";
            TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
