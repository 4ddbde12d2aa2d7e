/*
 * Describes an article as a data contract that extends ProdottiOperativi with weights and packing
 * counts, classification codes, Conai and RAEE fields, deposit codes, Lotti and Matricole
 * numbering settings, variant categories, and separator and parameter slots. Each property pairs a
 * DataMember, so data contract serialization carries it, with a ColumnAttribute that gives the
 * column name it is bound to. Several of those column names differ from the property names. The
 * class has no methods and no checks, and its setters are protected, so code outside the class
 * hierarchy can read the values but not assign them.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// The contract namespace is part of the serialized identity of the type, so every peer
    /// exchanging ProdottiArticoli must use the same value. The EDICachable attribute ties the
    /// class to the AnagraficaArticoli card item name.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [Pellarex.EstroAF.EDICachableAttribute(CardItemNames = new string[] {
        "AnagraficaArticoli"})]
    public class ProdottiArticoli : ProdottiOperativi
    {
        // The weights and Cubaggio are plain decimals with no rounding of their own.
        // ProdottiBase.ArrotondaPeso rounds a weight to the current user's weight precision, and
        // callers must apply it themselves.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "PesoNetto")]
        public decimal PesoNetto { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "PesoLordo")]
        public decimal PesoLordo { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Cubaggio")]
        public decimal Cubaggio { get; protected set; }
        // NrPezziPerCollo is a decimal, so fractional values such as 2.5 can be held.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "NrPezziPerCollo")]
        public decimal NrPezziPerCollo { get; protected set; }
        // Bound to the NrColli column, not to one named after the property. Because it is an int,
        // it cannot hold the fractional values that NrPezziPerCollo can.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "NrColli")]
        public int NrColliPerPezzo { get; protected set; }
        // From here through CategoriaValorizzazione the properties hold codes whose column names
        // carry a Cod prefix that the property names leave out. None of them is checked here, and
        // an absent code is a null string.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodMerc")]
        public string CategoriaMerceologica { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodFamiglia")]
        public string Famiglia { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodClasse")]
        public string Classe { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodNatura")]
        public string Natura { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodMarca")]
        public string Marca { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodModello")]
        public string Modello { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoriaVal")]
        public string CategoriaValorizzazione { get; protected set; }
        // SoggettoConai is only a flag. The class does not tie it to CodiceMaterialeConai or
        // TipologiaConai, so a code can be set while the flag is false, and the flag can be true
        // with no code.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "FlagSoggettoConai")]
        public bool SoggettoConai { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodMaterialeConai")]
        public string CodiceMaterialeConai { get; protected set; }
        // An int bound to IdTipologiaConai, so an unset value reads as 0 rather than null.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdTipologiaConai")]
        public int TipologiaConai { get; protected set; }
        // Bound to CodDepProvenienza and CodDepTerzista; like the other codes, these are null when
        // absent.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodDepProvenienza")]
        public string DepositoProvenienza { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodDepTerzista")]
        public string DepositoTerzista { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "SoggettoContributoRAEE")]
        public bool SoggettoContributoRAEE { get; protected set; }
        // NoMagazzino and the Lotti flags below are independent bools, and the class enforces no
        // combination of them; for example, LottiAutomatici can be true while GestitoLotti is
        // false.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "NoMagazzino")]
        public bool NoMagazzino { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "GestitoLotti")]
        public bool GestitoLotti { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "LottiAutomatici")]
        public bool LottiAutomatici { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio { get; protected set; }
        // Holds the CodClasseNumerazioneLotti code. The Matricole group that follows repeats the
        // same shape of flags plus class code, and adds MatricolaEsterna and
        // MatricolaEsternaObbligatoria.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "GestitoMatricole")]
        public bool GestitoMatricole { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "MatricolaEsterna")]
        public bool MatricolaEsterna { get; protected set; }
        // Stored apart from MatricolaEsterna; nothing here makes it false when MatricolaEsterna is
        // false.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "MatricolaEsternaObbligatoria")]
        public bool MatricolaEsternaObbligatoria { get; protected set; }
        // An unset enum property holds the value 0, which need not be a named member of
        // TipoProvenienza or TipoValorizzazioneProdottoFinitoSemilavorati.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Provenienza")]
        public TipoProvenienza Provenienza { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "TipoValorizzazione")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione { get; protected set; }
        // IdRevisione and IdClasseCollaudo below are int ids, so an unset one reads as 0 rather
        // than null.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdRevisione")]
        public int IdRevisione { get; protected set; }
        // GestitoVarianti, NumeroVarianti and five fixed CategoriaVariante slots are stored side
        // by side. NumeroVarianti is a short read from NrVarianti; it is not checked against how
        // many of the five slots hold a code, and it is not limited to 5.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "GestitoVarianti")]
        public bool GestitoVarianti { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "NrVarianti")]
        public short NumeroVarianti { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoriaVariante1")]
        public string CategoriaVariante1 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoriaVariante2")]
        public string CategoriaVariante2 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoriaVariante3")]
        public string CategoriaVariante3 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoriaVariante4")]
        public string CategoriaVariante4 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodCategoriaVariante5")]
        public string CategoriaVariante5 { get; protected set; }
        // A decimal read from PercSfrido with no range check, so values below 0 or above 100 pass
        // through unchanged.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "PercSfrido")]
        public decimal PercentualeSfrido { get; protected set; }
        // ArticoloGeneratoDaBaseVariante is a flag, and ArticoloBaseVariante is a code read from
        // CodArtBaseVariante. The class does not require the code when the flag is true.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "ArticoloGeneratoDaBaseVariante")]
        public bool ArticoloGeneratoDaBaseVariante { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodArtBaseVariante")]
        public string ArticoloBaseVariante { get; protected set; }
        // The Separatore and Parametro properties are declared in alternating order, from
        // Separatore1 and Parametro1 up to Parametro5 and Separatore6, so there is one more
        // separator than there are parameters. The Parametro values are shorts limited to -32768
        // through 32767, and the class does not combine them with the separators.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Separatore1")]
        public string Separatore1 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Parametro1")]
        public short Parametro1 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Separatore2")]
        public string Separatore2 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Parametro2")]
        public short Parametro2 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Separatore3")]
        public string Separatore3 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Parametro3")]
        public short Parametro3 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Separatore4")]
        public string Separatore4 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Parametro4")]
        public short Parametro4 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Separatore5")]
        public string Separatore5 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Parametro5")]
        public short Parametro5 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Separatore6")]
        public string Separatore6 { get; protected set; }
        // Five variant parameter codes, numbered like the Parametro slots and read from
        // CodVarianteParametro1 through CodVarianteParametro5. Like the other codes, they are null
        // when absent.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodVarianteParametro1")]
        public string VarianteParametro1 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodVarianteParametro2")]
        public string VarianteParametro2 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodVarianteParametro3")]
        public string VarianteParametro3 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodVarianteParametro4")]
        public string VarianteParametro4 { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodVarianteParametro5")]
        public string VarianteParametro5 { get; protected set; }
        // Bound to the singular CodFamigliaAttributo column although the property name is plural.
        // Its DataMember attribute without parentheses means the same as the others.
        [global::System.Runtime.Serialization.DataMemberAttribute]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodFamigliaAttributo")]
        public string CodFamigliaAttributi { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdClasseCollaudo")]
        public int IdClasseCollaudo { get; protected set; }
        // A bool read from GestioneBarCodeVarianti. It is not tied to GestitoVarianti, so either
        // one can be true alone.
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "GestioneBarCodeVarianti")]
        public bool GestioneBarCodeVarianti { get; protected set; }
    }
}
