/*
 * Sets up the PrimeNoteContabili import: the PrimeNote base constructor runs first, and the
 * constructor then assigns the schema name and the PrimaNotaDefinitiva type.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLPrimeNoteContabiliEntity : ImportXMLPrimeNoteEntity
    {
        /// <summary>
        /// Shares TipologiaDocumento.PrimaNotaDefinitiva with PrimeNoteDocumenti, so only SchemaXSD tells
        /// the two imports apart.
        /// </summary>
        public ImportXMLPrimeNoteContabiliEntity() : base()
        {
            SchemaXSD = "PrimeNoteContabili";
            TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Adds no checks beyond those of the PrimeNote base.
            base.OnIsValid(messageList);
        }
    }
}
