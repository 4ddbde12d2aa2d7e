using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
  /// <summary>
  /// Every DataMember sets an explicit Name from PAC01 to PAC26, each used once. The serialized
  /// names therefore do not follow the property names: a property can be renamed without touching
  /// the contract, but a Name cannot be changed. Without an Order, DataContractSerializer writes
  /// this class's members alphabetically by Name. Because the codes are zero-padded, the serialized
  /// order is PAC01, PAC02 … PAC26, not the declaration order. A new member would take PAC27. The
  /// Column names keep the Cod prefix that the property names drop, and those strings hold codes.
  /// Unlike ParametriAziendaTimesheet, all setters here are public. Unset strings are null,
  /// AliquotaFiscaleDifferita is 0, and EliminaRigheAZero is false until assigned.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ParametriAziendaConsolidati : ParametriAzienda
  {
    #region Costruttore
    public ParametriAziendaConsolidati() : base() { }
    #endregion

    #region Data Member

    /// <summary>
    /// Aliquota fiscale per il calcolo delle imposte differite.
    /// </summary>
    [DataMember(Name = "PAC01")]
    [Column(Name = "AliquotaFiscaleDifferita")]
    public decimal AliquotaFiscaleDifferita { get; set; }

    /// <summary>
    /// Azienda aggregata nella quale registrare i documenti di eliminazione; nel caso in cui ciò non 
    /// sia indicato, l'azienda aggregata é quella registrata come parametro personale dell'utente 
    /// sull'azienda corrente.
    /// </summary>
    [DataMember(Name = "PAC18")]
    [Column(Name = "CodAziendaAggregata")]
    public string AziendaAggregata { get; set; }

    /// <summary>
    /// Codice causale per la generazione dell'ammortamento da "IndirizzoAmmortamenti"
    /// </summary>
    [DataMember(Name = "PAC04")]
    [Column(Name = "CodCausaleAmmortamento")]
    public string CausaleAmmortamento { get; set; }

    /// <summary>
    /// Codice causale da usare per la generazione delle scritture da "BilancioConsolidato"
    /// </summary>
    [DataMember(Name = "PAC03")]
    [Column(Name = "CodCausaleBilancio")]
    public string CausaleBilancio { get; set; }

    /// <summary>
    /// Primo codice causale da usare per la generazione delle scritture da "BilancioConsolidato - Nota Integrativa"
    /// </summary>
    [DataMember(Name = "PAC25")]
    [Column(Name = "CodCausaleBilancioNotaIntegrativa")]
    public string CausaleBilancioNotaIntegrativa { get; set; }

    /// <summary>
    /// Codice causale per la generazione delle cancellazioni tra le partecipazioni da "EliminazionePartecipazioni" 
    /// o dal menù "Jobs" dell'applicativo Web CRM.
    /// </summary>
    [DataMember(Name = "PAC13")]
    [Column(Name = "CodCausaleCancPartecipazioni")]
    public string CausaleCancPartecipazioni { get; set; }

    /// <summary>
    /// Codice causale per la generazione delle scritture di eliminazione IC presenti nei comprensori 
    /// partecipati indotti dalla presenza degli interessi di terzi.
    /// </summary>
    [DataMember(Name = "PAC22")]
    [Column(Name = "CodCausaleEliminazioneIntercompany")]
    public string CausaleEliminazioneIntercompany { get; set; }

    /// <summary>
    /// Codice causale per la generazione delle scritture di eliminazione IC verso società con valuta esterna
    /// </summary>
    [DataMember(Name = "PAC24")]
    [Column(Name = "CodCausaleEliminazioneIntercompanyEstera")]
    public string CausaleEliminazioneIntercompanyEstera { get; set; }

    /// <summary>
    /// Codice causale per la generazione delle scritture di Intercompany Economico da "EliminazioneIntercompany" 
    /// o dal menù "Jobs" dell'applicativo Web CRM.
    /// </summary>
    [DataMember(Name = "PAC10")]
    [Column(Name = "CodCausaleIntercompany")]
    public string CausaleIntercompany { get; set; }

    /// <summary>
    /// Conto di bilancio consolidato sul quale imputare il saldo del goodwill e dei beni di primo consolidamento smobilizzabili in un anno 
    /// da "IndirizzoAmmortamenti" 
    /// </summary>
    [DataMember(Name = "PAC20")]
    [Column(Name = "CodContoAvviamento")]
    public string ContoAvviamento { get; set; }

    /// <summary>
    /// Conto di bilancio consolidato sul quale imputare i saldi di bilancio della contropartita della differenza di cambio attivi
    /// </summary>
    [DataMember(Name = "PAC16")]
    [Column(Name = "CodContoDiffCambioAttiva")]
    public string ContoDiffCambioAttiva { get; set; }

    /// <summary>
    /// Conto di bilancio consolidato sul quale imputare i saldi di bilancio della contropartita della differenza di cambio passivi
    /// </summary>
    [DataMember(Name = "PAC17")]
    [Column(Name = "CodContoDiffCambioPassiva")]
    public string ContoDiffCambioPassiva { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare la differenza di consolidamento
    /// </summary>
    [DataMember(Name = "PAC07")]
    [Column(Name = "CodContoDifferenzeConsolidamento")]
    public string ContoDifferenzeConsolidamento { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare operazioni di Intercompany Economico
    /// </summary>
    [DataMember(Name = "PAC15")]
    [Column(Name = "CodContoIntercompanyEconomico")]
    public string ContoIntercompanyEconomico { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare operazioni di Intercompany Patrimoniale
    /// </summary>
    [DataMember(Name = "PAC14")]
    [Column(Name = "CodContoIntercompanyPatrimoniale")]
    public string ContoIntercompanyPatrimoniale { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare il saldo della quota-parte degli oneri fiscali di pertinenza esterna
    /// da "EliminazioneIntercompany" 
    /// o dal menù "Jobs" dell'applicativo Web CRM.
    /// </summary>
    [DataMember(Name = "PAC12")]
    [Column(Name = "CodContoOneriFiscaliDifferiti")]
    public string ContoOneriFiscaliDifferiti { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare il saldo del fondo fiscale differito e le passività differite iscritte tra le 
    /// immobilizzazioni immateriali da "EliminazioneIntercompany" 
    /// o dal menù "Jobs" dell'applicativo Web CRM.
    /// </summary>
    [DataMember(Name = "PAC11")]
    [Column(Name = "CodContoPassivitaDifferite")]
    public string ContoPassivitaDifferite {get;set;}

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare la quota-parte degli utili riportati a nuovo e delle riserve di pertinenza esterna 
    /// da "EliminazioneIntercompany" 
    /// o dal menù "Jobs" dell'applicativo Web CRM.
    /// </summary>
    [DataMember(Name = "PAC21")]
    [Column(Name = "CodContoRiservaTraduzione")]
    public string ContoRiservaTraduzione { get; set; }
    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare il saldo di assestamento riferito alla squadratura di bilancio 
    /// associata al comprensorio
    /// </summary>
    [DataMember(Name = "PAC08")]
    [Column(Name = "CodContoSquadraturaBilancio")]
    public string ContoSquadraturaBilancio { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare il saldo di assestamento riferito alla squadratura di bilancio 
    /// associata al comprensorio - Nota Integrativa con Valori Fiscali
    /// </summary>
    [DataMember(Name = "PAC26")]
    [Column(Name = "CodContoSquadraturaBilancioNotaIntegrativa")]
    public string ContoSquadraturaBilancioNotaIntegrativa { get; set; }

    /// <summary>
    /// Codice conto di bilancio consolidato sul quale imputare il saldo di assestamento per squadrature di consolidamento.
    /// </summary>
    [DataMember(Name = "PAC09")]
    [Column(Name = "CodContoSquadraturaConsolidamento")]
    public string ContoSquadraturaConsolidamento { get; set; }

    /// <summary>
    /// Conto di bilancio consolidato sul quale imputare il saldo di chiusura dell'Utile (Perdita) d'esercizio 
    /// da "IndirizzoAmmortamenti" 
    /// </summary>
    [DataMember(Name = "PAC05")]
    [Column(Name = "CodContoUtilePerdita")]
    public string ContoUtilePerdita { get; set; }

    /// <summary>
    /// Conto di bilancio consolidato sul quale imputare il saldo di riapertura dell'Utile (Perdita) d'esercizio precedente 
    /// da "IndirizzoAmmortamenti" 
    /// </summary>
    [DataMember(Name = "PAC06")]
    [Column(Name = "CodContoUtilePerditaEsPrecedente")]
    public string ContoUtilePerditaEsPrecedente { get; set; }

    /// <summary>
    /// Se un conto figura a saldo zero esso non partecipa alla generazione della scrittura di chiusura del bilancio consolidato.
    /// </summary>
    [DataMember(Name = "PAC19")]
    [Column(Name = "EliminaRigheAZero")]
    public bool EliminaRigheAZero { get; set; }

    /// <summary>
    /// Maschera da utilizzare per le competenze dei conti di bilancio consolidato.
    /// </summary>
    [DataMember(Name = "PAC02")]
    [Column(Name = "MaskContoConsolidato")]
    public string MaskContoConsolidato {get;set;}

    /// <summary>
    /// Codice tipo scrittura da usare per la generazione delle scritture di eliminazione delle operazioni infragruppo
    /// da "EliminazioneIntercompany" 
    /// o dal menù "Jobs" dell'applicativo Web CRM.
    /// </summary>
    [DataMember(Name = "PAC23")]
    [Column(Name = "CodTipoScritturaEliminazioneIntercompany")]
    public string TipoScritturaEliminazioneIntercompany { get; set; }

    #endregion
  }
}
