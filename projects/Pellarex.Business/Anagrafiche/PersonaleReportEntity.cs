/*
 * Holds the selection for a report as a serializable entity derived from
 * InvioMailBaseReportEntity. It has from/to ranges PersonaleDa/A, CentroLavoroDa/A and RuoloDa/A,
 * plus a TipoPersonale value. Each property keeps a private field and a setter that stores and
 * notifies only on a real change. Unlike several sibling report entities, no member declares a
 * DataParameter or StringLen, and only the code and centre bounds declare a MapInputProperty
 * source name. OnIsValid is empty and does not call the base.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe PersonaleReportEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "PersonaleReportEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class PersonaleReportEntity : Pellarex.Common.InvioMailBaseReportEntity
{
    #region public fields
    #endregion
    #region private properties
    /// <summary>
    /// All six bounds start null and mTipoPersonale starts at the enum's zero value; nothing in the
    /// class assigns other defaults.
    /// </summary>
    private string mPersonaleDa;
    private string mPersonaleA;
    private string mCentroLavoroDa;
    private string mCentroLavoroA;
    private string mRuoloDa;
    private string mRuoloA;
    private Pellarex.Enum.TipoPersonale mTipoPersonale;
    #endregion
    #region public properties

    /// <summary>
    /// Personale da
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "CodicePersonale")]
    public string PersonaleDa
    {
        get { return mPersonaleDa; }
        set
        {
            // String != compares content, so reassigning an equal code raises no notification.
            // Null and "" still count as different values.
            if (mPersonaleDa != value)
            {
                // The changing call sees the old field value and the changed call sees the new
                // one. The literal name must be kept equal to the property name.
                RaiseNotifyPropertyChanging("PersonaleDa");
                mPersonaleDa = value;
                RaiseNotifyPropertyChanged("PersonaleDa");
            }
        }
    }

    /// <summary>
    /// Personale a
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "CodicePersonale")]
    public string PersonaleA
    {
        get { return mPersonaleA; }
        set
        {
            // PersonaleA declares the same source name as PersonaleDa, "CodicePersonale".
            if (mPersonaleA != value)
            {
                RaiseNotifyPropertyChanging("PersonaleA");
                mPersonaleA = value;
                RaiseNotifyPropertyChanged("PersonaleA");
            }
        }
    }

    /// <summary>
    /// Centro di Lavoro da
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "CentroLavoro")]
    public string CentroLavoroDa
    {
        get { return mCentroLavoroDa; }
        set
        {
            // Both centre bounds declare "CentroLavoro" as their source name.
            if (mCentroLavoroDa != value)
            {
                RaiseNotifyPropertyChanging("CentroLavoroDa");
                mCentroLavoroDa = value;
                RaiseNotifyPropertyChanged("CentroLavoroDa");
            }
        }
    }

    /// <summary>
    /// Centro di Lavoro a
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "CentroLavoro")]
    public string CentroLavoroA
    {
        get { return mCentroLavoroA; }
        set
        {
            if (mCentroLavoroA != value)
            {
                RaiseNotifyPropertyChanging("CentroLavoroA");
                mCentroLavoroA = value;
                RaiseNotifyPropertyChanged("CentroLavoroA");
            }
        }
    }

    /// <summary>
    /// Personale ruolo da
    /// </summary>
    [DataMember]
    public string RuoloDa
    {
        get { return mRuoloDa; }
        set
        {
            // RuoloDa and RuoloA declare no MapInputProperty, so unlike the other bounds they
            // carry no source name.
            if (mRuoloDa != value)
            {
                RaiseNotifyPropertyChanging("RuoloDa");
                mRuoloDa = value;
                RaiseNotifyPropertyChanged("RuoloDa");
            }
        }
    }

    /// <summary>
    /// Personale ruoal a
    /// </summary>
    [DataMember]
    public string RuoloA
    {
        get { return mRuoloA; }
        set
        {
            if (mRuoloA != value)
            {
                RaiseNotifyPropertyChanging("RuoloA");
                mRuoloA = value;
                RaiseNotifyPropertyChanged("RuoloA");
            }
        }
    }

    /// <summary>
    /// TipoPersonale
    /// </summary>
    [DataMember]
    public Pellarex.Enum.TipoPersonale TipoPersonale
    {
        get { return mTipoPersonale; }
        set
        {
            // Enum != compares the underlying values, so reassigning the current type raises
            // nothing.
            if (mTipoPersonale != value)
            {
                RaiseNotifyPropertyChanging("TipoPersonale");
                mTipoPersonale = value;
                RaiseNotifyPropertyChanged("TipoPersonale");
            }
        }
    }

    #endregion
    /// <summary>
    /// Sets nothing; the fields keep their language defaults.
    /// </summary>
    public PersonaleReportEntity(){}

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
