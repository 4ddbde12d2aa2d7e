using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe CreditScoreAnticipayResult</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "CreditScoreAnticipayResult", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class CreditScoreAnticipayResult : ResultEntity
{
    #region public fields
    #endregion
    #region private properties
    #endregion
    #region public properties

    /// <summary>
    /// UltimoAnnoBilancio
    /// </summary>
    [DataMember]
    public int UltimoAnnoBilancio { get; set; }
    /// <summary>
    /// SeveritaRischio
    /// </summary>
    [DataMember]
    public int SeveritaRischio { get; set; }
    /// <summary>
    /// SeveritaRating
    /// </summary>
    [DataMember]
    public int SeveritaRating { get; set; }
    /// <summary>
    /// AppartieneaGruppo
    /// </summary>
    [DataMember]
    public bool AppartieneaGruppo { get; set; }
    /// <summary>
    /// Scioglimenti
    /// </summary>
    [DataMember]
    public bool Scioglimenti { get; set; }
    /// <summary>
    /// ProcedureConcorsuali
    /// </summary>
    [DataMember]
    public bool ProcedureConcorsuali { get; set; }
    /// <summary>
    /// Protesti
    /// </summary>
    [DataMember]
    public bool Protesti { get; set; }
    /// <summary>
    /// PartitaIva
    /// </summary>
    [DataMember]
    public string PartitaIva { get; set; }
    /// <summary>
    /// CodiceFiscale
    /// </summary>
    [DataMember]
    public string CodiceFiscale { get; set; }
    /// <summary>
    /// PunteggioInRevisione
    /// </summary>
    [DataMember]
    public bool PunteggioInRevisione { get; set; }
    /// <summary>
    /// DescrizioneRating
    /// </summary>
    [DataMember]
    public string DescrizioneRating { get; set; }
    /// <summary>
    /// ValoreRating
    /// </summary>
    [DataMember]
    public string ValoreRating { get; set; }
    /// <summary>
    /// UltimoAggiornamento
    /// </summary>
    [DataMember]
    public DateTime UltimoAggiornamento { get; set; }
    /// <summary>
    /// NaturaGiuridica
    /// </summary>
    [DataMember]
    public string NaturaGiuridica { get; set; }
    /// <summary>
    /// PatrimonioNetto
    /// </summary>
    [DataMember]
    public decimal PatrimonioNetto { get; set; }
    /// <summary>
    /// ProfittoNetto
    /// </summary>
    [DataMember]
    public decimal ProfittoNetto { get; set; }
    /// <summary>
    /// Fatturato
    /// </summary>
    [DataMember]
    public decimal Fatturato { get; set; }
    /// <summary>
    /// PunteggioRischio
    /// </summary>
    [DataMember]
    public string PunteggioRischio { get; set; }
    /// <summary>
    /// DescrizionePunteggioRischio
    /// </summary>
    [DataMember]
    public string DescrizionePunteggioRischio { get; set; }
    /// <summary>
    /// IndirizzoAzienda
    /// </summary>
    [DataMember]
    public string IndirizzoAzienda { get; set; }
    /// <summary>
    /// NomeAzienda
    /// </summary>
    [DataMember]
    public string NomeAzienda { get; set; }
    /// <summary>
    /// StatoAzienda
    /// </summary>
    [DataMember]
    public string StatoAzienda { get; set; }
    /// <summary>
    /// EmailPec
    /// </summary>
    [DataMember]
    public string EmailPec { get; set; }
    /// <summary>
    /// Success
    /// </summary>
    [DataMember]
    public bool Success { get; set; }
    /// <summary>
    /// Messaggio
    /// </summary>
    [DataMember]
    public string Messaggio { get; set; }
    /// <summary>
    /// DataInizioSP
    /// </summary>
    [DataMember]
    public DateTime DataInizioSP { get; set; }
    /// <summary>
    /// DenominazioneSP
    /// </summary>
    [DataMember]
    public string DenominazioneSP { get; set; }
    /// <summary>
    /// FidoCommerciale
    /// </summary>
    [DataMember]
    public decimal FidoCommerciale { get; set; }
    #endregion
    /// <summary>
    /// This is the result of a credit-score lookup, carried as a plain data contract with no logic.
    /// Value types cannot show that a value is absent. UltimoAggiornamento and DataInizioSP stay
    /// DateTime.MinValue if never set, and PatrimonioNetto, ProfittoNetto, Fatturato,
    /// FidoCommerciale, both severities and UltimoAnnoBilancio stay 0. A real zero therefore looks
    /// the same as a missing value. PunteggioRischio and ValoreRating are strings, not numbers, so
    /// they pass through unparsed. No DataMember carries a Name, so each property name is also its
    /// serialized name, and renaming any property breaks peers using the current contract.
    /// </summary>
    public CreditScoreAnticipayResult(){}
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
