/*
 * Holds the inputs and the outcome of a security import view: the PercorsoFile path, the raw
 * XmlContent, the OverrideGroupsIfExists and OverrideUsersIfExists flags, and an Errors TempTable.
 * ImportGroupErrorRow is a temp-table row type whose NodoDescr, Description and ErrorType members
 * map to columns of the same names. Each notifying setter fires only when the value actually
 * differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
  [Serializable]
  [DataContract]
  public class ImportSecurityEntity : AbstractActionViewEntity
  {
    #region Prorprietà

    /// <summary>
    /// Both fields start null, and Errors stays null until a TempTable is assigned.
    /// </summary>
    private TempTable mErrors;
    private string mPercorsoFile;

    [DataMember]
    public TempTable Errors
    {
      get => mErrors;
      set
      {
        if (mErrors != value)
        {
          RaiseNotifyPropertyChanging("Errors");
          mErrors = value;
          RaiseNotifyPropertyChanged("Errors");
        }
      }
    }

    /// <summary>
    /// Property PercorsoFile
    /// </summary>
    [DataMember]
    public string PercorsoFile
    {
      get => mPercorsoFile;
      set
      {
        if (mPercorsoFile != value)
        {
          RaiseNotifyPropertyChanging("PercorsoFile");
          mPercorsoFile = value;
          RaiseNotifyPropertyChanged("PercorsoFile");
        }
      }
    }

    /// <summary>
    /// XmlContent is an auto-property, so setting it raises none of the notifications that the
    /// other members raise.
    /// </summary>
    [DataMember]
    public string XmlContent { get; set; }

    /// <summary>
    /// Starts false until assigned; the setter notifies only when the value flips between true and
    /// false.
    /// </summary>
    private bool mOverrideGroupsIfExists;

    [DataMember]
    public bool OverrideGroupsIfExists
    {
      get => mOverrideGroupsIfExists;
      set
      {
        if (mOverrideGroupsIfExists != value)
        {
          RaiseNotifyPropertyChanging("OverrideGroupsIfExists");
          mOverrideGroupsIfExists = value;
          RaiseNotifyPropertyChanged("OverrideGroupsIfExists");
        }
      }
    }

    /// <summary>
    /// Has the same false default and the same notify-on-change rule as the groups flag.
    /// </summary>
    private bool mOverrideUsersIfExists;

    [DataMember]
    public bool OverrideUsersIfExists
    {
      get => mOverrideUsersIfExists;
      set
      {
        if (mOverrideUsersIfExists != value)
        {
          RaiseNotifyPropertyChanging("OverrideUsersIfExists");
          mOverrideUsersIfExists = value;
          RaiseNotifyPropertyChanged("OverrideUsersIfExists");
        }
      }
    }
    #endregion
  }

  public class ImportGroupErrorRow : AbstractTempTableItem
  {
    #region Prorprietà

    private string mNodoDescr;
    private string mDescription;
    /// <summary>
    /// ErrorType reuses MessageType, the same type these entities use for the severity of
    /// validation messages, such as MessageType.Error.
    /// </summary>
    private MessageType mErrorType;

    [DataMember]
    [Column(Name = "NodoDescr")]
    public string NodoDescr
    {
      get => mNodoDescr;
      set
      {
        if (mNodoDescr != value)
        {
          RaiseNotifyPropertyChanging("NodoDescr");
          mNodoDescr = value;
          RaiseNotifyPropertyChanged("NodoDescr");
        }
      }
    }

    [DataMember]
    [Column(Name = "Description")]
    public string Description
    {
      get => mDescription;
      set
      {
        if (mDescription != value)
        {
          RaiseNotifyPropertyChanging("Description");
          mDescription = value;
          RaiseNotifyPropertyChanged("Description");
        }
      }
    }

    [DataMember]
    [Column(Name = "ErrorType")]
    public MessageType ErrorType
    {
      get => mErrorType;
      set
      {
        if (mErrorType != value)
        {
          RaiseNotifyPropertyChanging("ErrorType");
          mErrorType = value;
          RaiseNotifyPropertyChanged("ErrorType");
        }
      }
    }
    #endregion
  }
}
