/*
 * Holds a flat set of company settings layered on ParametriAzienda, covering default codes, flags
 * and enum choices for the Cdc and Com areas and for unit value types. The class has no logic of
 * its own. Each property carries two names: a Column name for the stored field, and a short
 * DataMember name, PA01 to PA74, used when the object is serialized. The setters are protected, so
 * code outside this class and its subclasses can read these values but cannot assign them.
 */
namespace Pellarex.Common
{
  using System.Data.Linq;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using Pellarex.EstroAF;
  using Pellarex.Enum;

  /// <summary>
  /// The contract namespace is part of the serialized identity of every PA member below. Changing
  /// it stops data written under the old namespace from matching this type.
  /// </summary>
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public class ParametriAziendaAnalitica : ParametriAzienda
  {
    /// <summary>
    /// This matches the implicit default constructor. Declaring it explicitly keeps a public
    /// no-argument constructor in place if other constructors are added later.
    /// </summary>
    public ParametriAziendaAnalitica() { }

    /// <summary>
    /// No member sets an Order, so DataContractSerializer writes these members alphabetically by
    /// Name. The two-digit zero padding makes alphabetical order equal numeric order, so PA09 sorts
    /// before PA10. A name like PA100 would sort between PA10 and PA11. Renaming the property
    /// leaves the wire name PA01 unchanged.
    /// </summary>
    [DataMember(Name = "PA01")]
    [Column(Name = "MaskContoAnalitica")]
    public string MaskContoAnalitica { get; protected set; }

    /// <summary>
    /// The column name is TipoContoAnalitica, but the property is TipoPianoContiAnalitica. Anything
    /// that looks this value up by name must use the name its own layer expects.
    /// </summary>
    [DataMember(Name = "PA02")]
    [Column(Name = "TipoContoAnalitica")]
    public TipoContoAnalitico TipoPianoContiAnalitica { get; protected set; }

    [DataMember(Name = "PA03")]
    [Column(Name = "CodCommessaDefault")]
    public string CodCommessaDefault { get; protected set; }

    [DataMember(Name = "PA04")]
    [Column(Name = "CodSottoCommessaDefault")]
    public string CodSottoCommessaDefault { get; protected set; }

    /// <summary>
    /// This is the Com half of a flag pair; PA06 is the Cdc half. The column
    /// FlagQuadraturaComBloccante maps to a property with a different name.
    /// </summary>
    [DataMember(Name = "PA05")]
    [Column(Name = "FlagQuadraturaComBloccante")]
    public bool QuadraturaCommesseBloccante { get; protected set; }

    [DataMember(Name = "PA06")]
    [Column(Name = "FlagQuadraturaCdcBloccante")]
    public bool QuadraturaCdcBloccante { get; protected set; }

    /// <summary>
    /// PA07 to PA10 hold, for Com, a flag and an account code for VEN and then the same two for
    /// ACQ. The Cdc equivalents are PA22 to PA25.
    /// </summary>
    [DataMember(Name = "PA07")]
    [Column(Name = "SpeseVENInAnaCom")]
    public bool SpeseVENInAnaCom { get; protected set; }

    [DataMember(Name = "PA08")]
    [Column(Name = "CodContoAnaComSpeseVEN")]
    public string CodContoAnaComSpeseVEN { get; protected set; }

    [DataMember(Name = "PA09")]
    [Column(Name = "SpeseACQInAnaCom")]
    public bool SpeseACQInAnaCom { get; protected set; }

    [DataMember(Name = "PA10")]
    [Column(Name = "CodContoAnaComSpeseACQ")]
    public string CodContoAnaComSpeseACQ { get; protected set; }

    [DataMember(Name = "PA11")]
    [Column(Name = "GeneraCDCDocProvvisoriATT")]
    public bool GeneraCDCDocumentiProvvisoriAttivo { get; protected set; }

    [DataMember(Name = "PA12")]
    [Column(Name = "GeneraCDCDocProvvisoriPAS")]
    public bool GeneraCDCDocProvvisoriPassivo { get; protected set; }

    [DataMember(Name = "PA13")]
    [Column(Name = "AttivaDettagliAnaliticaCdC")]
    public bool AttivaDettagliAnaliticaCdC { get; protected set; }

    [DataMember(Name = "PA14")]
    [Column(Name = "ClasseDefaultMovimentiCDC")]
    public string ClasseDefaultMovimentiCDC { get; protected set; }

    [DataMember(Name = "PA15")]
    [Column(Name = "ClasseDefaultMovimentiCom")]
    public string ClasseDefaultMovimentiCom { get; protected set; }

    [DataMember(Name = "PA16")]
    [Column(Name = "CodCDCDefault")]
    public string CodCDCDefault { get; protected set; }

    [DataMember(Name = "PA17")]
    [Column(Name = "CodSottoCdcDefault")]
    public string CodSottoCdcDefault { get; protected set; }

    [DataMember(Name = "PA18")]
    [Column(Name = "CodLineaProdotto")]
    public string CodLineaProdotto { get; protected set; }

    [DataMember(Name = "PA19")]
    [Column(Name = "CodUnitaBusiness")]
    public string CodUnitaBusiness { get; protected set; }

    [DataMember(Name = "PA20")]
    [Column(Name = "ClasseDefaultNumerazioneCom")]
    public string ClasseDefaultNumerazioneCom { get; protected set; }

    [DataMember(Name = "PA21")]
    [Column(Name = "CodCausaleComDefault")]
    public string CodCausaleComDefault { get; protected set; }

    /// <summary>
    /// In the Cdc group both flags come first (PA22 VEN, PA23 ACQ) and both codes follow (PA24,
    /// PA25). This differs from the flag-then-code order used for Com in PA07 to PA10.
    /// </summary>
    [DataMember(Name = "PA22")]
    [Column(Name = "SpeseVENInAnaCdc")]
    public bool SpeseVENInAnaCdc { get; protected set; }

    [DataMember(Name = "PA23")]
    [Column(Name = "SpeseACQInAnaCdc")]
    public bool SpeseACQInAnaCdc { get; protected set; }

    [DataMember(Name = "PA24")]
    [Column(Name = "CodContoAnaCdcSpeseVEN")]
    public string CodContoAnaCdcSpeseVEN { get; protected set; }

    [DataMember(Name = "PA25")]
    [Column(Name = "CodContoAnaCdcSpeseACQ")]
    public string CodContoAnaCdcSpeseACQ { get; protected set; }

    /// <summary>
    /// PA26 to PA29 give one TipoContoSpeseAnalitica per combination: Cdc Ven, Cdc Acq, Com Ven,
    /// Com Acq.
    /// </summary>
    [DataMember(Name = "PA26")]
    [Column(Name = "TipoContoSpeseAnaCdcVen")]
    public TipoContoSpeseAnalitica TipoContoSpeseAnaCdcVen { get; protected set; }

    [DataMember(Name = "PA27")]
    [Column(Name = "TipoContoSpeseAnaCdcAcq")]
    public TipoContoSpeseAnalitica TipoContoSpeseAnaCdcAcq { get; protected set; }

    [DataMember(Name = "PA28")]
    [Column(Name = "TipoContoSpeseAnaComVen")]
    public TipoContoSpeseAnalitica TipoContoSpeseAnaComVen { get; protected set; }

    [DataMember(Name = "PA29")]
    [Column(Name = "TipoContoSpeseAnaComAcq")]
    public TipoContoSpeseAnalitica TipoContoSpeseAnaComAcq { get; protected set; }

    /// <summary>
    /// The column ForzaContoAnaliticoSeNonValorizzato has no suffix, while the property adds Cdc.
    /// The Com counterpart in PA31 carries the suffix in both names.
    /// </summary>
    [DataMember(Name = "PA30")]
    [Column(Name = "ForzaContoAnaliticoSeNonValorizzato")]
    public bool ForzaContoAnaliticoSeNonValorizzatoCdc { get; protected set; }

    [DataMember(Name = "PA31")]
    [Column(Name = "ForzaContoAnaliticoSeNonValorizzatoCom")]
    public bool ForzaContoAnaliticoSeNonValorizzatoCom { get; protected set; }

    /// <summary>
    /// The column ends in COG, but the property ends in Contabilita.
    /// </summary>
    [DataMember(Name = "PA32")]
    [Column(Name = "GeneraCDCSoloSeGeneraCOG")]
    public bool GeneraCDCSoloSeGeneraContabilita { get; protected set; }

    [DataMember(Name = "PA33")]
    [Column(Name = "LineaBusinessDaCommessa")]
    public string LineaBusinessDaCommessa { get; protected set; }

    /// <summary>
    /// This is the first of five ordered slots of type TipoDefaultContoAnalitico. The slot number
    /// steps with both names, so slot 3 is column TipoContoAnalitico3 and wire name PA36. The
    /// property names drop the Tipo prefix.
    /// </summary>
    [DataMember(Name = "PA34")]
    [Column(Name = "TipoContoAnalitico1")]
    public TipoDefaultContoAnalitico ContoAnalitico1 { get; protected set; }

    [DataMember(Name = "PA35")]
    [Column(Name = "TipoContoAnalitico2")]
    public TipoDefaultContoAnalitico ContoAnalitico2 { get; protected set; }

    [DataMember(Name = "PA36")]
    [Column(Name = "TipoContoAnalitico3")]
    public TipoDefaultContoAnalitico ContoAnalitico3 { get; protected set; }

    [DataMember(Name = "PA37")]
    [Column(Name = "TipoContoAnalitico4")]
    public TipoDefaultContoAnalitico ContoAnalitico4 { get; protected set; }

    [DataMember(Name = "PA38")]
    [Column(Name = "TipoContoAnalitico5")]
    public TipoDefaultContoAnalitico ContoAnalitico5 { get; protected set; }

    /// <summary>
    /// These are five parallel slots of TipoDefaultContoAnaliticoManLav, PA39 to PA43. They follow
    /// the same numbering as PA34 to PA38 but use a different enum.
    /// </summary>
    [DataMember(Name = "PA39")]
    [Column(Name = "TipoContoAnaliticoManLav1")]
    public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav1 { get; protected set; }

    [DataMember(Name = "PA40")]
    [Column(Name = "TipoContoAnaliticoManLav2")]
    public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav2 { get; protected set; }

    [DataMember(Name = "PA41")]
    [Column(Name = "TipoContoAnaliticoManLav3")]
    public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav3 { get; protected set; }

    [DataMember(Name = "PA42")]
    [Column(Name = "TipoContoAnaliticoManLav4")]
    public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav4 { get; protected set; }

    [DataMember(Name = "PA43")]
    [Column(Name = "TipoContoAnaliticoManLav5")]
    public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav5 { get; protected set; }

    /// <summary>
    /// This is the first of the TipoDefaultValoreUnitario properties. PA52 and PA70 use
    /// TipoPrezzoLavorazione, and PA44 and PA68 to PA73 use TipoPrezzoProdotto. In each case the
    /// column name lacks the Default part.
    /// </summary>
    [DataMember(Name = "PA44")]
    [Column(Name = "TipoValoreUnitario")]
    public TipoPrezzoProdotto TipoDefaultValoreUnitario { get; protected set; }

    /// <summary>
    /// This is a separate value from CodSottoCdcDefault (PA17), because the two map to different
    /// columns.
    /// </summary>
    [DataMember(Name = "PA45")]
    [Column(Name = "CodSottoCdc")]
    public string CodSottoCdc { get; protected set; }

    /// <summary>
    /// These are three ordered TipoDefaultCDC slots, PA46 to PA48, mapped to columns
    /// TipoCentroDiCosto1 to TipoCentroDiCosto3.
    /// </summary>
    [DataMember(Name = "PA46")]
    [Column(Name = "TipoCentroDiCosto1")]
    public TipoDefaultCDC CentroDiCosto1 { get; protected set; }

    [DataMember(Name = "PA47")]
    [Column(Name = "TipoCentroDiCosto2")]
    public TipoDefaultCDC CentroDiCosto2 { get; protected set; }

    [DataMember(Name = "PA48")]
    [Column(Name = "TipoCentroDiCosto3")]
    public TipoDefaultCDC CentroDiCosto3 { get; protected set; }

    /// <summary>
    /// The column keeps the Cod prefix (CodClassePreventivoDefault), but the property drops it.
    /// </summary>
    [DataMember(Name = "PA49")]
    [Column(Name = "CodClassePreventivoDefault")]
    public string ClassePreventivoDefault { get; protected set; }

    [DataMember(Name = "PA50")]
    [Column(Name = "CodCausaleComCostoDefault")]
    public string CodCausaleComCostoDefault { get; protected set; }

    [DataMember(Name = "PA51")]
    [Column(Name = "CodCausaleComRicavoDefault")]
    public string CodCausaleComRicavoDefault { get; protected set; }
    
    [DataMember(Name = "PA52")]
    [Column(Name = "TipoValoreUnitarioLavorazioni")]
    public TipoPrezzoLavorazione TipoDefaultValoreUnitarioLavorazioni { get; protected set; }

    [DataMember(Name = "PA53")]
    [Column(Name = "GeneraAnalitica")]
    public bool GeneraAnalitica { get; protected set; }
    
    [DataMember(Name = "PA54")]
    [Column(Name = "ContoAnaliticaDefault")]
    public string ContoAnaliticaDefault { get; protected set; }

    [DataMember(Name = "PA55")]
    [Column(Name = "PropagaCommessaRigaDocumentoInDettagli")]
    public bool PropagaCommessaRigaDocumentoInDettagli { get; protected set; }

    [DataMember(Name = "PA56")]
    [Column(Name = "AliquotaIvaDefaultPreventivi")]
    public string AliquotaIvaDefaultPreventivi { get; protected set; }

    /// <summary>
    /// PA57 and PA58 are a string pair that differ only by NonIvato and Ivato. PA59 is a separate
    /// boolean.
    /// </summary>
    [DataMember(Name = "PA57")]
    [Column(Name = "ProprietaOrdineFatturazioneNonIvato")]
    public string ProprietaOrdineFatturazioneNonIvato { get; protected set; }


    [DataMember(Name = "PA58")]
    [Column(Name = "ProprietaOrdineFatturazioneIvato")]
    public string ProprietaOrdineFatturazioneIvato { get; protected set; }

    [DataMember(Name = "PA59")]
    [Column(Name = "PreventivoIvato")]
    public bool PreventivoIvato { get; protected set; }

    /// <summary>
    /// The property drops the PPC prefix that the column name carries.
    /// </summary>
    [DataMember(Name = "PA60")]
    [Column(Name = "PPCGeneraRigaRicavoAutoDaManodopera")]
    public bool GeneraRigaRicavoAutoDaManodopera { get; protected set; }

    [DataMember(Name = "PA61")]
    [Column(Name = "DescrizioneContoAnaliticaDefault")]
    public string DescrizioneContoAnaliticaDefault { get; protected set; }

    [DataMember(Name = "PA62")]
    [Column(Name = "VisualizzaProvvisorieCruscottoOpCommessa")]
    public bool VisualizzaProvvisorieCruscottoOpCommessa { get; protected set; }

    [DataMember(Name = "PA63")]
    [Column(Name = "ANASegueCOGE")]
    public bool ANASegueCOGE { get; protected set; }

    [DataMember(Name = "PA64")]
    [Column(Name = "VerificaEsistenzaAnalitica")]
    public bool VerificaEsistenzaAnalitica { get; protected set; }

    [DataMember(Name = "PA65")]
    [Column(Name = "RecuperaAnaCdcAperture")]
    public bool RecuperaAnaCdcAperture { get; protected set; }

    [DataMember(Name = "PA66")]
    [Column(Name = "RecuperaAnaComAperture")]
    public bool RecuperaAnaComAperture { get; protected set; }

    [DataMember(Name = "PA67")]
    [Column(Name = "ContoCDCDaPianoDeiConti")]
    public bool ContoCDCDaPianoDeiConti { get; protected set; }

    [DataMember(Name = "PA68")]
    [Column(Name = "TipoValoreUnitarioServizi")]
    public TipoPrezzoProdotto TipoDefaultValoreUnitarioServizi { get; protected set; }

    [DataMember(Name = "PA69")]
    [Column(Name = "TipoValoreUnitarioRicavo")]
    public TipoPrezzoProdotto TipoDefaultValoreUnitarioRicavo { get; protected set; }

    [DataMember(Name = "PA70")]
    [Column(Name = "TipoValoreUnitarioLavorazioniRicavo")]
    public TipoPrezzoLavorazione TipoDefaultValoreUnitarioLavorazioniRicavo { get; protected set; }

    [DataMember(Name = "PA71")]
    [Column(Name = "TipoValoreUnitarioServiziRicavo")]
    public TipoPrezzoProdotto TipoDefaultValoreUnitarioServiziRicavo { get; protected set; }

    [DataMember(Name = "PA72")]
    [Column(Name = "TipoValoreUnitarioMatRilevati")]
    public TipoPrezzoProdotto TipoDefaultValoreUnitarioMatRilevati { get; protected set; }

    [DataMember(Name = "PA73")]
    [Column(Name = "TipoValoreUnitarioMatRilevatiRicavo")]
    public TipoPrezzoProdotto TipoDefaultValoreUnitarioMatRilevatiRicavo { get; protected set; }

    /// <summary>
    /// This is the highest wire name, PA74, so it is also written last under the alphabetical
    /// ordering.
    /// </summary>
    [DataMember(Name = "PA74")]
    [Column(Name = "ServizioRigaAutomaticaRicavo")]
    public string ServizioRigaAutomaticaRicavo { get; protected set; }
  }
}
