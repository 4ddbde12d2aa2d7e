/*
 * Describes a fixed-asset category as a data contract whose properties bind to table columns.
 * Several property names differ from their column names, so the Column attribute is the link to
 * keep in step with the schema. No setter validates anything, so percentages, durations and codes
 * accept any value of their type.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieCespiti : EntityDataInfoBase
    {
        public CategorieCespiti() : base() { }

        #region DBColumns
        /// <summary>
        /// The property is CodiceCategoria but the column is CodCategoria; renaming the property
        /// leaves the mapping intact, while changing the Name string does not.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoria")]
        public string CodiceCategoria { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Account and cost-centre references here and below are stored as raw code strings, with
        /// no lookup or existence check in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoImmobiliz")]
        public string ContoImmobilizzazioni { get; set; }

        [DataMember]
        [Column(Name = "TipoCespite")]
        public TipologiaCespite TipoCespite { get; set; }

        /// <summary>
        /// The property name GestitoAVitaUtile differs from the column AmmCivileAVitaUtile; as a
        /// bool, it defaults to false when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmCivileAVitaUtile")]
        public bool GestitoAVitaUtile { get; set; }

        [DataMember]
        [Column(Name = "PercCivilistica")]
        public decimal PercentualeCivilistica { get; set; }

        /// <summary>
        /// PercentualeFiscale binds to the PercTabellare column, so the two names must not be read
        /// as separate fields.
        /// </summary>
        [DataMember]
        [Column(Name = "PercTabellare")]
        public decimal PercentualeFiscale { get; set; }

        /// <summary>
        /// The column DurataCivilistica is held in a short, so values are limited to -32768 through
        /// 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "DurataCivilistica")]
        public short DurataVitaUtile { get; set; }

        [DataMember]
        [Column(Name = "PercPrimoEs")]
        public decimal PercentualePrimoEsercizio { get; set; }

        [DataMember]
        [Column(Name = "PercPrimoEsBil")]
        public decimal PercentualePrimoEsercizioCivilistica { get; set; }

        [DataMember]
        [Column(Name = "PercDeducibile")]
        public decimal PercentualeDeducibile { get; set; }

        [DataMember]
        [Column(Name = "CodContoFdoAmmto")]
        public string ContoFondoAmmortamento { get; set; }

        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro { get; set; }

        [DataMember]
        [Column(Name = "CodRiparto")]
        public string ModelloRiparto { get; set; }

        [DataMember]
        [Column(Name = "CodContoANACdc")]
        public string ContoAnaliticoCdc { get; set; }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { get; set; }

        /// <summary>
        /// The blank line between the attributes and the property has no effect; both attributes
        /// still apply to Sottocommessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]

        public string Sottocommessa { get; set; }

        [DataMember]
        [Column(Name = "CodContoANACom")]

        public string ContoAnaliticoCom { get; set; }
        #endregion DBColumns
    }
}
