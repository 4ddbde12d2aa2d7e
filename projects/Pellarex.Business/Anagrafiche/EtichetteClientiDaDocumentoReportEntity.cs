/*
 * Reuses EtichetteClientiReportEntity unchanged under its own data contract name. It declares no
 * members of its own, and its OnIsValid only forwards to the base rules. The separate contract
 * name lets it serialize as a distinct type while sharing every property of the base.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe EtichetteClientiDaDocumentoReportEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "EtichetteClientiDaDocumentoReportEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class EtichetteClientiDaDocumentoReportEntity : EtichetteClientiReportEntity
{
    #region public fields
    #endregion
    #region private properties
    #endregion
    #region public properties
    #endregion
    /// <summary>
    /// Only runs the base's parameterless constructor.
    /// </summary>
    public EtichetteClientiDaDocumentoReportEntity(){}

    #region OnIsValid
    /// <summary>
    /// Valid entity function, manage check of rules for winform, wcf and external call
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
        // All validation comes from EtichetteClientiReportEntity. Anything placed after this call
        // runs once the base rules have added their messages to messageList.
        base.OnIsValid(messageList);
    }
    #endregion OnIsValid

#region OnCreate, OnLoad
#endregion OnCreate, OnLoad
#region BeforeRow, AfterRow

#endregion BeforeRow, AfterRow
#region OnCopyRow

#endregion OnCopyRow
#region GetDataObjectUpdate

#endregion GetDataObjectUpdate

#region OnCustomFunction

#endregion OnCustomFunction

#region OnNotifyPropertyChange

#endregion OnNotifyPropertyChange
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
