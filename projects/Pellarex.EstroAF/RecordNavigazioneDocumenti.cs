/*
 * Serializable row whose Livello, TipoDocumento and IdDoc are paired with LivelloLink,
 * TipoDocumentoLink and IdDocLink, plus text fields and a DataDocumento date; each property maps
 * to a column of its own name.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class RecordNavigazioneDocumenti
    {
        [DataMember, Column("Livello")]
        public int Livello { get; set; }

        [DataMember, Column("TipoDocumento")]
        public int TipoDocumento { get; set; }

        [DataMember, Column("IdDoc")]
        public int IdDoc { get; set; }

        [DataMember, Column("LivelloLink")]
        public int LivelloLink { get; set; }

        [DataMember, Column("TipoDocumentoLink")]
        public int TipoDocumentoLink { get; set; }

        [DataMember, Column("IdDocLink")]
        public int IdDocLink { get; set; }

        [DataMember, Column("Descrizione")]
        public string Descrizione { get; set; }

        [DataMember, Column("NumeroDocumento")]
        public string NumeroDocumento { get; set; }

        [DataMember, Column("DataDocumento")]
        public DateTime DataDocumento { get; set; }

        [DataMember, Column("Colore")]
        public string Colore { get; set; }

        [DataMember, Column("ItemName")]
        public string ItemName { get; set; }

        /// <summary>
        /// IdRigaLink has Column but no DataMember, so it maps to a column yet is left out of
        /// data-contract serialization.
        /// </summary>
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }
    }
}
