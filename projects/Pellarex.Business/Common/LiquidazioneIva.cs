using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
  /// <summary>
  /// Questa classe mappa la vista VW_LiquidazioneIva. Viene utilizzata per effettuare la liquidazione IVA
  /// nell'applicativo Ediliz@. 
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class LiquidazioneIva : EntityDataInfoBase
  {
    /// <summary>
    /// Each Column name must match a column of the view, and several differ from the property name
    /// (CreditoAnnoPrecUsato, IVAAcquistiArr, RiportoPrec). The DataMember attributes set no Name,
    /// so renaming a property changes its serialized member name even when the Column attribute
    /// stays the same.
    /// </summary>
    public LiquidazioneIva()
      : base()
    {
    }
    #region Generali
    [DataMember]
    [Column(Name = "Acconto")]
    public decimal Acconto { get; set; }
    [DataMember]
    [Column(Name = "AccontoAnalitico")]
    public decimal AccontoAnalitico { get; set; }
    /// <summary>
    /// Indica se l'acconto è stato calcolato col metodo analitico
    /// </summary>
    [DataMember]
    [Column(Name = "AccontoMetodoAnalitico")]
    public bool AccontoMetodoAnalitico { get; set; }
    [DataMember]
    [Column(Name = "Anno")]
    public short Anno { get; set; }
    /// <summary>
    /// E'ìl credito dell'anno precedente utilizzato nell'anno corrente
    /// </summary>
    [DataMember]
    [Column(Name = "CreditoAnnoPrecUsato")]
    public decimal CreditoAnnoPrecedenteUsato { get; protected set; }
    /// <summary>
    /// E'ìl credito dell'anno precedente disponibile
    /// </summary>
    [DataMember]
    [Column(Name = "CreditoAnnoPrec")]
    public decimal CreditoAnnoPrecedente { get; set; }
    /// <summary>
    /// IdLiquidazione, IdVersamento, CreditoAnnoPrecedenteUsato, ValoriDefinitivi and Versato have
    /// protected setters, so code outside this class hierarchy can only read them. DataContract
    /// deserialization still assigns them through the non-public setter.
    /// </summary>
    [DataMember]
    [Column(Name = "IdLiquidazione")]
    public int IdLiquidazione { get; protected set; }
    [DataMember]
    [Column(Name = "IdVersamento")]
    public int IdVersamento { get; protected set; }
    /// <summary>
    /// Importo dell'F24 compensato con altri tributi
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoCompensato")]
    public decimal ImportoCompensato { get; set; }
    [DataMember]
    [Column(Name = "ImportoRimborso")]
    public decimal ImportoRimborso { get; set; }
    [DataMember]
    [Column(Name = "ImportoTributo")]
    public decimal ImportoTributo { get; set; }
    [DataMember]
    [Column(Name = "Interessi")]
    public decimal Interessi { get; set; }
    /// <summary>
    /// Interessi calcolati con metodo analitico
    /// </summary>
    [DataMember]
    [Column(Name = "InteressiCalcolati")]
    public decimal InteressiCalcolati { get; set; }
    [DataMember]
    [Column(Name = "IVAAcquisti")]
    public decimal IVAAcquisti { get; set; }
    /// <summary>
    /// Each Arr value has its own column beside the unrounded one, and this class never derives one
    /// from the other. Both values must be loaded or set, or they will disagree.
    /// </summary>
    [DataMember]
    [Column(Name = "IVAAcquistiArr")]
    public decimal IVAAcquistiArrotondata { get; set; }
    /// <summary>
    /// IVA sui corrispettivi
    /// </summary>
    [DataMember]
    [Column(Name = "IVACorrispettivi")]
    public decimal IVACorrispettivi { get; set; }
    [DataMember]
    [Column(Name = "IVALiquidazioneArr")]
    public decimal IVALiquidazioneArrotondata { get; set; }
    [DataMember]
    [Column(Name = "IVAVendite")]
    public decimal IVAVendite { get; set; }
    [DataMember]
    [Column(Name = "IVAVenditeArr")]
    public decimal IVAVenditeArrotondata { get; set; }
    [DataMember]
    [Column(Name = "IVAVentilazione")]
    public decimal IVAVentilazione { get; set; }
    [DataMember]
    [Column(Name = "LinkAcconto")]
    public short LinkAcconto { get; set; }
    [DataMember]
    [Column(Name = "Liquidazione")]
    public decimal Liquidazione { get; set; }
    [DataMember]
    [Column(Name = "LiquidazioneAnalitico")]
    public decimal LiquidazioneAnalitico { get; set; }
    /// <summary>
    /// Iva su Acquisti indetraibile per il rapporto tra iva su acquisti comuni e su acquisti totali
    /// </summary>
    [DataMember]
    [Column(Name = "IVAProrata")]
    public decimal IVAProrata { get; set; }
    /// <summary>
    /// Rapporto tra l'iva su acquisti comuni e l'iva su acquisti totali
    /// </summary>
    [DataMember]
    [Column(Name = "PercProrata")]
    public decimal PercentualeProrata { get; set; }
    /// <summary>
    /// Percentuale di Acquisti imponibili esclusi iva sul totale per la determinazione della prorata
    /// </summary>
    [DataMember]
    [Column(Name = "PercProrataProvv")]
    public decimal PercProrataProvv { get; set; }
    [DataMember]
    [Column(Name = "SommaIVAProrataProvv")]
    public decimal SommaIVAProrataProvv { get; set; }
    [DataMember]
    [Column(Name = "ConguaglioProrata")]
    public decimal ConguaglioProrata { get; set; }
    /// <summary>
    /// This property maps to the lowercase column "periodo", while its serialized member name stays
    /// "Periodo".
    /// </summary>
    [DataMember]
    [Column(Name = "periodo")]
    public short Periodo { get; set; }
    [DataMember]
    [Column(Name = "RiportoPrec")]
    public decimal RiportoPeriodoPrecedente { get; set; }
    /// <summary>
    /// Il campo si riferisce al riporto presente sull'F24
    /// </summary>
    [DataMember]
    [Column(Name = "AltriCrediti")]
    public decimal AltriCrediti { get; set; }
    [DataMember]
    [Column(Name = "RiportoPrecAnalitico")]
    public decimal RiportoPeriodoPrecedenteAnalitico { get; set; }
    [DataMember]
    [Column(Name = "Totale")]
    public decimal Totale { get; set; }
    [DataMember]
    [Column(Name = "Trimestrale")]
    public bool Trimestrale { get; set; }
    /// <summary>
    /// Indica se i valori della liquidazione sono da considerarsi definitivi
    /// </summary>
    [DataMember]
    [Column(Name = "ValoriDefinitivi")]
    public bool ValoriDefinitivi { get; protected set; }
    [DataMember]
    [Column(Name = "Versato")]
    public bool Versato { get; protected set; }
    [DataMember]
    [Column(Name = "TotaleParzialeAnnuale")]
    public decimal TotaleParzialeAnnuale { get; set; }
    [DataMember]
    [Column(Name = "TotaleParziale")]
    public decimal TotaleParziale { get; set; }
    [DataMember]
    [Column(Name = "TotaleParzialeArr")]
    public decimal TotaleParzialeArrotondato { get; set; }
    [DataMember]
    [Column(Name = "TotaleCompensazioni")]
    public decimal TotaleCompensazioni { get; set; }
    [DataMember]
    [Column(Name = "TotaleRimborsi")]
    public decimal TotaleRimborsi { get; set; }
    [DataMember]
    [Column(Name = "TotaleVersati")]
    public decimal TotaleVersati { get; set; }
    [DataMember]
    [Column(Name = "TotaleVersamentiF24")]
    public decimal TotaleVersamentiF24 { get; set; }
    /// <summary>
    /// Indica la somma di ddt emessi ma non fatturati prima della data di chiusura della liquidazione. Utilizzati
    /// per applicare il metodo di cassa con l'analitico iva vend. tipiche
    /// </summary>
    [DataMember]
    [Column(Name = "DDTEmessiNonFatturati")]
    public decimal DDTEmessiNonFatturati { get; set; }

    [DataMember]
    [Column(Name = "CreditoMargine")]
    public decimal CreditoMargine { get; set; }
    #endregion
    #region Quadro IVA
    //Split payment
    [DataMember]
    public decimal IVASplitPayment { get; set; }

    // Mette in detrazione l'i.v.a. relativa agli acquisti in regime di split payment (rigo VJど da trasportare nel rigo VD410 (colonna 1) della dichiarazione annuale.
    [DataMember]
    public decimal IVACreditoSplitPayment { get; set; }


    /// <summary>
    /// There is no Column attribute here, as with the two split payment amounts above. The value is
    /// serialized but not read from the view, and it stays 0 until code sets it. The global margin
    /// amount below is the one mapped to a column.
    /// </summary>
    [DataMember]
    public decimal IvaAlMargineDebito { get; set; }

    [DataMember]
    [Column(Name = "IVAMargineGlobale")]
    public decimal IvaAlMargineGlobaleDebito { get; set; }

    #endregion
    #region Campi ausiliari
    /// <summary>
    /// None of the auxiliary fields has a Column attribute, so they are carried in the contract
    /// only. They stay false or 0 until code sets them.
    /// </summary>
    [DataMember]
    public bool Ricalcolato { get; set; }
    [DataMember]
    public bool PeriodoPrecedenteDefinitivo { get; set; }
    [DataMember]
    public decimal RiportoAnnoPrecedenteRicalcolato { get; set; }
    [DataMember]
    public decimal TotaleCreditoAnnoPrecUsato { get; set; }
    [DataMember]
    public bool PeriodoDefinitivo { get; set; }
    [DataMember]
    public bool PeriodiDefinitiviSuccessivi { get; set; }
    /// <summary>
    /// This array is null until assigned, and this class fixes no length for it. Code indexing it
    /// by month must check both null and length first.
    /// </summary>
    [DataMember]
    public decimal[] CreditoAnnoPrecedenteUsatoPerMese { get; set; }
    /// <summary>
    /// The Visualizzato values are kept apart from the mapped RiportoPrec and AltriCrediti columns
    /// and are not mapped themselves.
    /// </summary>
    [DataMember]
    public decimal RiportoPeriodoPrecedenteVisualizzato { get; set; }
    [DataMember]
    public decimal AltriCreditiVisualizzato { get; set; }
    [DataMember]
    public decimal RiportoPeriodoPrecedenteVisualizzatoAnalitico { get; set; }
    [DataMember]
    public bool AccontoDefinitivo { get; set; }
    [DataMember]
    public decimal DDTEmessiNonFatturatiParzialmenteChiusi { get; set; }
    #endregion
  }
}
