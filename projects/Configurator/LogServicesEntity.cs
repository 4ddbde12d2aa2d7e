/*
 * Backs a service log query view. LogServicesEntity holds the filter (database source, user, item
 * name, and From and To dates, each shifted by a seconds offset) together with a Log TempTable.
 * RigaLogServices describes one log row, with each column mapped by name. OnIsValid requires that,
 * when both dates are set, the end moment lies strictly after the start moment; otherwise it adds
 * an error message.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{

  [Serializable]
  [DataContract]
  public class LogServicesEntity : AbstractActionViewEntity
  {
    #region Prorprietà

    private string mDbSource;
    private string mUser;
    private string mItemName;
    /// <summary>
    /// DateTime fields default to DateTime.MinValue until set; whether that counts as null is
    /// decided by DBHelper.IsNullDate.
    /// </summary>
    private DateTime mFrom;
    private DateTime mTo;
    /// <summary>
    /// These are seconds offsets that OnIsValid adds to From and To; nothing limits them to one
    /// day, so a value of 90000 moves the moment past the next midnight.
    /// </summary>
    private int mTimeFrom;
    private int mTimeTo;
    /// <summary>
    /// Null until a TempTable is assigned; only replacing it with another instance goes through the
    /// notifying setter.
    /// </summary>
    private TempTable mLog;

    /// <summary>
    /// Adds at most one error, and none unless DBHelper.IsNullDate reports both From and To as
    /// non-null.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      if (!DBHelper.IsNullDate(From) && !DBHelper.IsNullDate(To))
      {
        // TimeFrom and TimeTo are added to their dates as seconds. Example on the same day:
        // TimeFrom 3600 and TimeTo 7200 give 3600 seconds and no message; TimeTo 3600 gives 0 and
        // the empty-interval error; TimeTo 1800 gives -1800 and the inconsistent-dates error.
        var diff = To.AddSeconds(TimeTo) - From.AddSeconds(TimeFrom);
        // The test on TotalSeconds is exact, so any positive span passes, even a fraction of a
        // second that comes from the dates' own time parts.
        if (diff.TotalSeconds == 0)
          messageList.Add(new MessageItem("Impostare un intervallo di tempo valido", -1, MessageType.Error));
        else if (diff.TotalSeconds < 0)
          messageList.Add(new MessageItem("Le date sono incongruenti", -1, MessageType.Error));
      }
    }

    [DataMember]
    public string DbSource
    {
      get => mDbSource;
      set
      {
        if (mDbSource != value)
        {
          RaiseNotifyPropertyChanging("DbSource");
          mDbSource = value;
          RaiseNotifyPropertyChanged("DbSource");
        }
      }
    }

    [DataMember]
    public string User
    {
      get => mUser;
      set
      {
        if (mUser != value)
        {
          RaiseNotifyPropertyChanging("User");
          mUser = value;
          RaiseNotifyPropertyChanged("User");
        }
      }
    }

    [DataMember]
    public string ItemName
    {
      get => mItemName;
      set
      {
        if (mItemName != value)
        {
          RaiseNotifyPropertyChanging("ItemName");
          mItemName = value;
          RaiseNotifyPropertyChanged("ItemName");
        }
      }
    }

    [DataMember]
    public DateTime From
    {
      get => mFrom;
      set
      {
        if (mFrom != value)
        {
          RaiseNotifyPropertyChanging("From");
          mFrom = value;
          RaiseNotifyPropertyChanged("From");
        }
      }
    }

    [DataMember]
    public DateTime To
    {
      get => mTo;
      set
      {
        if (mTo != value)
        {
          RaiseNotifyPropertyChanging("To");
          mTo = value;
          RaiseNotifyPropertyChanged("To");
        }
      }
    }

    [DataMember]
    public int TimeFrom
    {
      get => mTimeFrom;
      set
      {
        if (mTimeFrom != value)
        {
          RaiseNotifyPropertyChanging("TimeFrom");
          mTimeFrom = value;
          RaiseNotifyPropertyChanged("TimeFrom");
        }
      }
    }

    [DataMember]
    public int TimeTo
    {
      get => mTimeTo;
      set
      {
        if (mTimeTo != value)
        {
          RaiseNotifyPropertyChanging("TimeTo");
          mTimeTo = value;
          RaiseNotifyPropertyChanged("TimeTo");
        }
      }
    }

    [DataMember]
    public TempTable Log
    {
      get => mLog;
      set
      {
        if (mLog != value)
        {
          RaiseNotifyPropertyChanging("Log");
          mLog = value;
          RaiseNotifyPropertyChanged("Log");
        }
      }
    }
    #endregion
  }

  /// <summary>
  /// One row of the log table: each member maps through its Column attribute to a column of the
  /// same name, and each setter notifies only on a change.
  /// </summary>
  public class RigaLogServices : AbstractTempTableItem
  {
    #region Prorprietà

    private string mUserName;
    private string mDBSource;
    private DateTime mDate;
    private int mSeconds;
    private string mItemName;
    private string mPkValue;
    /// <summary>
    /// ActionType and ServiceType are kept as raw short codes; nothing in this class maps them to
    /// names.
    /// </summary>
    private short mActionType;
    private short mServiceType;

    [DataMember]
    [Column(Name = "UserName")]
    public string UserName
    {
      get => mUserName;
      set
      {
        if (mUserName != value)
        {
          RaiseNotifyPropertyChanging("UserName");
          mUserName = value;
          RaiseNotifyPropertyChanged("UserName");
        }
      }
    }

    [DataMember]
    [Column(Name = "DBSource")]
    public string DBSource
    {
      get => mDBSource;
      set
      {
        if (mDBSource != value)
        {
          RaiseNotifyPropertyChanging("DBSource");
          mDBSource = value;
          RaiseNotifyPropertyChanged("DBSource");
        }
      }
    }

    [DataMember]
    [Column(Name = "Date")]
    public DateTime Date
    {
      get => mDate;
      set
      {
        if (mDate != value)
        {
          RaiseNotifyPropertyChanging("Date");
          mDate = value;
          RaiseNotifyPropertyChanged("Date");
        }
      }
    }

    [DataMember]
    [Column(Name = "Seconds")]
    public int Seconds
    {
      get => mSeconds;
      set
      {
        if (mSeconds != value)
        {
          RaiseNotifyPropertyChanging("Seconds");
          mSeconds = value;
          RaiseNotifyPropertyChanged("Seconds");
        }
      }
    }

    [DataMember]
    [Column(Name = "ItemName")]
    public string ItemName
    {
      get => mItemName;
      set
      {
        if (mItemName != value)
        {
          RaiseNotifyPropertyChanging("ItemName");
          mItemName = value;
          RaiseNotifyPropertyChanged("ItemName");
        }
      }
    }

    [DataMember]
    [Column(Name = "PkValue")]
    public string PkValue
    {
      get => mPkValue;
      set
      {
        if (mPkValue != value)
        {
          RaiseNotifyPropertyChanging("PkValue");
          mPkValue = value;
          RaiseNotifyPropertyChanged("PkValue");
        }
      }
    }

    [DataMember]
    [Column(Name = "ActionType")]
    public short ActionType
    {
      get => mActionType;
      set
      {
        if (mActionType != value)
        {
          RaiseNotifyPropertyChanging("ActionType");
          mActionType = value;
          RaiseNotifyPropertyChanged("ActionType");
        }
      }
    }

    [DataMember]
    [Column(Name = "ServiceType")]
    public short ServiceType
    {
      get => mServiceType;
      set
      {
        if (mServiceType != value)
        {
          RaiseNotifyPropertyChanging("ServiceType");
          mServiceType = value;
          RaiseNotifyPropertyChanged("ServiceType");
        }
      }
    }
    #endregion
  }
}
