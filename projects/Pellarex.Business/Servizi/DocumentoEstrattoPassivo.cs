/*
 * Defines the row shape for a passive document, with a Column attribute naming the source column
 * for every property except IsSelected.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class DocumentoEstrattoPassivo : AbstractUpdatableEntity
    {
        public bool IsSelected { get; set; }
        [Column("IdFile")]
        public int IdFile { get; set; }
        [Column("NomeFile")]
        public string NomeFile { get; set; }
        [Column("RagioneSociale")]
        public string RagioneSociale { get; set; }
        [Column("NumeroDocumento")]
        public string NumeroDocumento { get; set; }
        [Column("DataDocumento")]
        public DateTime DataDocumento { get; set; }
        [Column("TotDocumento")]
        public Decimal TotDocumento { get; set; }
        [Column("TipoDocumento")]
        public string TipoDocumento { get; set; }
        [Column("Contenuto")]
        public string Contenuto { get; set; }
        [Column("Identifier")]
        public string Identifier { get; set; }
        [Column("DataRicezione")]
        public DateTime DataRicezione { get; set; }
        [Column("AllegatoPresente")]
        public Boolean AllegatoPresente { get; set; }
        [Column("Attachment")]
        public string Attachment { get; set; }
        [Column("NomeFileAttachment")]
        public string NomeFileAttachment { get; set; }
        [Column("PartitaIva")]
        public string PartitaIva { get; set; }
        [Column("FornitoreAssente")]
        public bool FornitoreAssente { get; set; }
        /// <summary>
        /// Esportato is an int, not a bool like FornitoreAssente and AllegatoPresente.
        /// </summary>
        [Column("Esportato")]
        public int Esportato { get; set; }
        /// <summary>
        /// The property Registrato reads the column named Importato; a rename of the property must
        /// keep Column("Importato").
        /// </summary>
        [Column("Importato")]
        public bool Registrato { get; set; }
    }
}
