/*
 * Data contract for the Cespiti kind of product. It adds to ProdottiBase the category, class and
 * subclass codes, a progressive number, three percentages, a duration, a ManutenzioneOrdinaria
 * flag, a TipoAmmortamentoFiscaleFinanziario value, and the CentroDiCosto and Sottocentro codes.
 * Unlike the other product classes shown, its own setters are public, so any code may change these
 * values after loading, while the inherited ProdottiBase properties stay protected.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [Pellarex.EstroAF.EDICachableAttribute(CardItemNames = new string[] {
        "AnagraficaCespiti"})]
    public class ProdottiCespiti : ProdottiBase
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoria")]
        public string CategoriaCespiti { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodClasseCespite")]
        public string ClasseCespite { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodSottoClasseCespite")]
        public string SottoClasseCespite { get; set; }
        // A short, so the progressive number cannot exceed 32767.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "ProgressivoCespite")]
        public short ProgressivoCespite { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "PercCivilistica")]
        public decimal PercentualeCivilistica { get; set; }
        // Bound to the PercTabellare column, not to one named after the property. None of the
        // three percentages is range-checked.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "PercTabellare")]
        public decimal PercentualeFiscale { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "PercDeducibile")]
        public decimal PercentualeDeducibile { get; set; }
        // A short bound to the DurataCivilistica column, whose name differs from the property
        // name.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "DurataCivilistica")]
        public short DurataVitaUtile { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "ManutenzioneOrdinaria")]
        public bool ManutenzioneOrdinaria { get; set; }
        // Bound to the TipoAcquisizione column, whose name matches neither the property nor its
        // TipoAmmortamentoFiscaleFinanziario type.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "TipoAcquisizione")]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCDC")]
        public string CentroDiCosto { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodSottoCDC")]
        public string Sottocentro { get; set; }
    }
}
