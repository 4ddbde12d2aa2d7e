/*
 * A serializable data contract that carries a flat set of values: a list of Nota items, flags,
 * integer and short identifiers, decimal amounts, code strings, and nested values of types such as
 * Cambio, CondizionePagamento, MessageItem and NumerazioneDocumento. It holds no logic. Whoever
 * builds it fills the properties, and the serializer copies across every member marked
 * [DataMember].
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// No member sets an explicit Name, so each wire element is named after its property. Renaming
    /// a property therefore changes the contract and breaks clients built against the old name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ControparteResult : EntityDataInfoBase
    {
        /// <summary>
        /// The constructor sets nothing, so Note, CambioControparte, CondizionePagamentoEDI,
        /// MessaggioBlocco and NumerazioneDocumentoEDI stay null until a caller assigns them.
        /// </summary>
        public ControparteResult()
        {

        }

        [DataMember]
        public List<Nota> Note { get; set; }
        [DataMember]
        public bool EsplodiNoteInAutomatico { get; set; }
        [DataMember]
        public Cambio CambioControparte { get; set; }
        [DataMember]
        public bool ApplicaDefault { get; set; }
        [DataMember]
        public string Divisa { get; set; }
        [DataMember]
        public string Area { get; set; }
        [DataMember]
        public string Porto { get; set; }
        /// <summary>
        /// IdVettore1 to IdVettore3 are plain ints, so an unset one reads 0 rather than null. The
        /// same holds for IdBancaDitta, IdDichiarazione and IdCategoriaVettore.
        /// </summary>
        [DataMember]
        public int IdVettore1 { get; set; }
        [DataMember]
        public int IdVettore2 { get; set; }
        [DataMember]
        public int IdVettore3 { get; set; }
        [DataMember]
        public int IdBancaDitta { get; set; }
        [DataMember]
        public string SezionaleIva { get; set; }
        [DataMember]
        public string CondizionePagamento { get; set; }
        [DataMember]
        public CondizionePagamento CondizionePagamentoEDI { get; set; }
        /// <summary>
        /// The three SpeseVettore amounts default to 0m when never set.
        /// </summary>
        [DataMember]
        public decimal SpeseVettore1 { get; set; }
        [DataMember]
        public decimal SpeseVettore2 { get; set; }
        [DataMember]
        public decimal SpeseVettore3 { get; set; }
        [DataMember]
        public bool AddebitaSpeseIncasso { get; set; }
        [DataMember]
        public bool AddebitaBolli { get; set; }
        [DataMember]
        public bool AddebitaIvaSuOmaggi { get; set; }
        [DataMember]
        public bool IvaEsigibilitaDifferita { get; set; }
        [DataMember]
        public bool Intrastat { get; set; }
        [DataMember]
        public bool ScadenzeInFattura { get; set; }
        /// <summary>
        /// Declared as short, unlike the int ids above, so a value above 32767 cannot be held here.
        /// </summary>
        [DataMember]
        public short IdIndirizzoFattura { get; set; }
        [DataMember]
        public short IdIndirizzoMerce { get; set; }
        [DataMember]
        public string AliquotaIva { get; set; }
        [DataMember]
        public string CodiceConto { get; set; }
        [DataMember]
        public TipoPosizioneNote PosizioneNoteImportatore { get; set; }
        [DataMember]
        public MessageItem MessaggioBlocco { get; set; }
        [DataMember]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get;set;}
        [DataMember]
        public string DescrizioneClienteSchedaTrasporto { get; set; }
        [DataMember]
        public string DescrizioneVettoreSchedaTrasporto { get; set; }
        [DataMember]
        public string DescrizioneLuogoScaricoSchedaTrasporto { get; set; }
        [DataMember]
        public bool FiscalitaAgevolata { get; set; }
        [DataMember]
        public string CausaleIntrastat { get; set; }
        [DataMember]
        public string AliquotaIvaEsente { get; set; }
        [DataMember]
        public bool SoggettoDichiarazioneIntento { get; set; }
        [DataMember]
        public int IdDichiarazione { get; set; }
        [DataMember]
        public string Categoria { get; set; }
        [DataMember]
        public TipoNazione TipoNazioneControparte { get; set; }
        [DataMember]
        public bool EscludiDaElenco { get; set; }
        [DataMember]
        public bool GeneraAutofattura { get; set; }
        [DataMember]
        public string Lingua { get; set; }
        [DataMember]
        public string CodISO { get; set; }
        [DataMember]
        public bool AddebitaSpeseSpedizione { get; set; }
        [DataMember]
        public bool UsaCategorieCostoTrasporto { get; set; }
        [DataMember]
        public int IdCategoriaVettore { get; set; }
        [DataMember]
        public string TipologiaTariffario { get; set; }
        [DataMember]
        public string Network { get; set; }
    }
}
