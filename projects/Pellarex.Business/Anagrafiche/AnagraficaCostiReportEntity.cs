/*
 * Holds a from/to pair of cost codes, CostoDa and CostoA, as a serializable report entity derived
 * from InvioMailBaseReportEntity. Each setter stores a value only when it differs from the current
 * one, and places the store between the base's changing and changed notifications. Both bounds
 * declare the same MapInputProperty source name, "Costo", and a StringLen of 50. OnIsValid is
 * overridden with an empty body and no base call, so it leaves the message list untouched.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe AnagraficaCostiReportEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "AnagraficaCostiReportEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class AnagraficaCostiReportEntity : Pellarex.Common.InvioMailBaseReportEntity
{
    #region public fields
    #endregion
    #region private properties
    /// <summary>
    /// Both bounds start null. Nothing in this class gives them a value, so they stay null until a
    /// caller or deserialization sets them.
    /// </summary>
    private string mCostoDa;
    private string mCostoA;
    #endregion
    #region public properties

    /// <summary>
    /// CostoDa
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "Costo")]
    [StringLen(50)]
    public string CostoDa
    {
        get { return mCostoDa; }
        set
        {
            // String != compares content. Assigning an equal string raises no notification, but
            // null and an empty string count as different values and do raise one.
            if (mCostoDa != value)
            {
                // The changing call runs while the field still holds the old value, and the
                // changed call runs after the new one is stored. The name is a string literal, so
                // it must be edited whenever the property is renamed.
                RaiseNotifyPropertyChanging("CostoDa");
                mCostoDa = value;
                RaiseNotifyPropertyChanged("CostoDa");
            }
        }
    }

    /// <summary>
    /// CostoA
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "Costo")]
    [StringLen(50)]
    public string CostoA
    {
        get { return mCostoA; }
        set
        {
            // Same guard and notification order as CostoDa, with its own literal name.
            if (mCostoA != value)
            {
                RaiseNotifyPropertyChanging("CostoA");
                mCostoA = value;
                RaiseNotifyPropertyChanged("CostoA");
            }
        }
    }

    #endregion
    /// <summary>
    /// Sets nothing, so both bounds stay null.
    /// </summary>
    public AnagraficaCostiReportEntity(){}

    #region OnIsValid
    /// <summary>
    /// Valid entity function, manage check of rules for winform, wcf and external call
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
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
