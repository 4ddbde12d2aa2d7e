/*
 * Holds one row of per-party figures as a flat record with no logic of its own: identifiers and
 * tax codes, a flag and two classification codes, then a block of decimal totals. Most totals come
 * in pairs, a Totale… amount followed by a matching TotaleImposta… amount, and the variation-note
 * pairs repeat under an AnnoPrec suffix. Each property carries a Column attribute whose name
 * equals the property name, plus a DataMember attribute. Every value is therefore tied by name to
 * a column and also travels through data-contract serialization. Callers fill and read the
 * properties directly.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The contract namespace becomes part of the serialized element names, so changing it breaks
    /// exchange with peers that expect the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDatiSoggettiBL : AbstractTempTableItem
    {
        /// <summary>
        /// A non-nullable int, so a row where this was never set reads as 0 rather than missing.
        /// </summary>
        [Column(Name = "IdRelazione")]
        [DataMember]
        public int IdRelazione { get; set; }

        [Column(Name = "RagioneSociale")]
        [DataMember]
        public string RagioneSociale { get; set; }

        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione { get; set; }

        [Column(Name = "PartitaIva")]
        [DataMember]
        public string PartitaIva { get; set; }

        [Column(Name = "CodiceFiscale")]
        [DataMember]
        public string CodiceFiscale { get; set; }

        [Column(Name = "IdAnagrafica")]
        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// An unset row reads as false.
        /// </summary>
        [Column(Name = "OperazionePassiva")]
        [DataMember]
        public bool OperazionePassiva { get; set; }

        /// <summary>
        /// Declared as short, so any value assigned must fit in -32768..32767.
        /// </summary>
        [Column(Name = "TipoCliFor")]
        [DataMember]
        public short TipoCliFor { get; set; }

        [Column(Name = "CodNazione")]
        [DataMember]
        public string CodNazione { get; set; }

        [Column(Name = "TipoConto")]
        [DataMember]
        public string TipoConto { get; set; }

        /// <summary>
        /// Decimal totals start at 0 when unset, so an absent amount cannot be told apart from a
        /// real zero.
        /// </summary>
        [Column(Name = "TotaleBeniImponibili")]
        [DataMember]
        public decimal TotaleBeniImponibili { get; set; }

        /// <summary>
        /// Each tax amount is a separate value from its paired total; nothing in this class
        /// computes it from the total or checks the two against each other.
        /// </summary>
        [Column(Name = "TotaleImpostaBeniImponibili")]
        [DataMember]
        public decimal TotaleImpostaBeniImponibili { get; set; }

        [Column(Name = "TotaleServiziImponibili")]
        [DataMember]
        public decimal TotaleServiziImponibili { get; set; }

        [Column(Name = "TotaleImpostaServiziImponibili")]
        [DataMember]
        public decimal TotaleImpostaServiziImponibili { get; set; }

        [Column(Name = "TotaleBeniNonImponibili")]
        [DataMember]
        public decimal TotaleBeniNonImponibili { get; set; }

        [Column(Name = "TotaleServiziNonImponibili")]
        [DataMember]
        public decimal TotaleServiziNonImponibili { get; set; }

        [Column(Name = "TotaleBeniServiziEsenti")]
        [DataMember]
        public decimal TotaleBeniServiziEsenti { get; set; }

        [Column(Name = "TotaleBeniNonSoggettiIva")]
        [DataMember]
        public decimal TotaleBeniNonSoggettiIva { get; set; }

        [Column(Name = "TotaleServiziNonSoggettiIva")]
        [DataMember]
        public decimal TotaleServiziNonSoggettiIva { get; set; }

        [Column(Name = "TotaleNoteVariazioneBeni")]
        [DataMember]
        public decimal TotaleNoteVariazioneBeni { get; set; }

        [Column(Name = "TotaleImpostaNoteVariazioneBeni")]
        [DataMember]
        public decimal TotaleImpostaNoteVariazioneBeni { get; set; }

        [Column(Name = "TotaleNoteVariazioneServizi")]
        [DataMember]
        public decimal TotaleNoteVariazioneServizi { get; set; }

        [Column(Name = "TotaleImpostaNoteVariazioneServizi")]
        [DataMember]
        public decimal TotaleImpostaNoteVariazioneServizi { get; set; }

        /// <summary>
        /// The AnnoPrec group repeats the four variation-note properties above as distinct columns
        /// rather than reusing them.
        /// </summary>
        [Column(Name = "TotaleNoteVariazioneBeniAnnoPrec")]
        [DataMember]
        public decimal TotaleNoteVariazioneBeniAnnoPrec { get; set; }

        [Column(Name = "TotaleImpostaNoteVariazioneBeniAnnoPrec")]
        [DataMember]
        public decimal TotaleImpostaNoteVariazioneBeniAnnoPrec { get; set; }

        [Column(Name = "TotaleNoteVariazioneServiziAnnoPrec")]
        [DataMember]
        public decimal TotaleNoteVariazioneServiziAnnoPrec { get; set; }

        [Column(Name = "TotaleImpostaNoteVariazioneServiziAnnoPrec")]
        [DataMember]
        public decimal TotaleImpostaNoteVariazioneServiziAnnoPrec { get; set; }

        /// <summary>
        /// Leaves every property at its type default: null strings, zero numbers and a false flag.
        /// </summary>
        public RigaDatiSoggettiBL()
        {

        }
    }

}
