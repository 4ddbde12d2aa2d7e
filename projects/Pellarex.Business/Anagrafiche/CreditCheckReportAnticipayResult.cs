/*
 * Returns the outcome of a credit check request as a serializable result derived from
 * ResultEntity. It holds a message, a request outcome string, a file name, a FileCreditCheck
 * string and a Success flag. All five are plain auto-properties with no checks and no change
 * notifications.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe CreditCheckReportAnticipayResult</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "CreditCheckReportAnticipayResult", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class CreditCheckReportAnticipayResult : ResultEntity
{
    #region public fields
    #endregion
    #region private properties
    #endregion
    #region public properties

    /// <summary>
    /// Messaggio
    /// </summary>
    [DataMember]
    public string Messaggio { get; set; }
    /// <summary>
    /// Esito della Richiesta
    /// </summary>
    [DataMember]
    public string EsitoRichiesta { get; set; }
    /// <summary>
    /// NomeFile
    /// </summary>
    [DataMember]
    public string NomeFile { get; set; }
    /// <summary>
    /// FileCreditCheck
    /// </summary>
    [DataMember]
    public string FileCreditCheck { get; set; }
    /// <summary>
    /// Success
    /// </summary>
    [DataMember]
    public bool Success { get; set; }
    #endregion
    /// <summary>
    /// Sets nothing, so Success is false and the four strings are null until the caller fills them.
    /// </summary>
    public CreditCheckReportAnticipayResult(){}
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
