/*
 * Returns a message and a request outcome string as a serializable ResultEntity. Both are plain
 * auto-properties with no checks and no notifications. It has the same two members as
 * CreditCheckReportAnticipayResult, but none of that class's file fields and no Success flag.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe InvioFileAnticipayResult</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "InvioFileAnticipayResult", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class InvioFileAnticipayResult : ResultEntity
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
    #endregion
    /// <summary>
    /// Sets nothing, so both strings stay null until the caller assigns them.
    /// </summary>
    public InvioFileAnticipayResult(){}
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
