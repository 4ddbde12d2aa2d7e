namespace Pellarex.EstroAF.Online
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;

  /// <summary>
  /// Represent the Web OData Feed
  /// </summary>	
  [DataContract]
  public class WebODataFeedEntity : AbstractUpdatableEntity, ICloneable
  {
    /// <summary>
    /// Contain the Id Online
    /// </summary>
    private int mIDOnline;

    /// <summary>
    /// Contain the DB Source
    /// </summary>
    private string mDBSource;

    /// <summary>
    /// Contain the feed name
    /// </summary>
    private string mFeedName;

    /// <summary>
    /// Contain the sql query
    /// </summary>
    private string mSql;

    /// <summary>
    /// Contain a value indicating if the feed is enabled
    /// </summary>
    private bool mEnabled;

    /// <summary>
    /// Contain the last update date
    /// </summary>
    private DateTime mLastUpdate;

    /// <summary>
    /// Contain the primary key column
    /// </summary>
    private string mPrimaryKeyColumn;

    /// <summary>
    /// Contain the level
    /// </summary>
    private int mLevel;

    /// <summary>
    /// Contain a value indicating wether the feed is a custom one or not
    /// </summary>
    private bool mIsCustom;

    /// <summary>
    /// The list of the feed's security
    /// </summary>
    private ObservableList<WebODataFeedUserSecurity> mFeedSecurity;

    /// <summary>
    /// Gets or sets the Id Online
    /// </summary>
    [DataMember]
    [Column(Name = "IDOnline")]
    public int IDOnline
    {
      get
      {
        return this.mIDOnline;
      }

      set
      {
        if (this.mIDOnline != value)
        {
          // Every setter raises changing while the old value is still readable and changed after
          // the write. Neither fires when the new value equals the current one.
          this.RaiseNotifyPropertyChanging("IDOnline");
          this.mIDOnline = value;
          this.RaiseNotifyPropertyChanged("IDOnline");
        }
      }
    }

    /// <summary>
    /// Gets or sets the DB Source
    /// </summary>
    [DataMember]
    [Column(Name = "DBSource")]
    public string DBSource
    {
      get
      {
        return this.mDBSource;
      }

      set
      {
        if (this.mDBSource != value)
        {
          this.RaiseNotifyPropertyChanging("DBSource");
          this.mDBSource = value;
          this.RaiseNotifyPropertyChanged("DBSource");
        }
      }
    }

    /// <summary>
    /// Gets or sets the feed name
    /// </summary>
    [DataMember]
    [Column(Name = "FeedName")]
    public string FeedName
    {
      get
      {
        return this.mFeedName;
      }

      set
      {
        if (this.mFeedName != value)
        {
          this.RaiseNotifyPropertyChanging("FeedName");
          this.mFeedName = value;
          this.RaiseNotifyPropertyChanged("FeedName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the sql query
    /// </summary>
    [DataMember]
    [Column(Name = "Sql")]
    public string Sql
    {
      get
      {
        return this.mSql;
      }

      set
      {
        if (this.mSql != value)
        {
          this.RaiseNotifyPropertyChanging("Sql");
          this.mSql = value;
          this.RaiseNotifyPropertyChanged("Sql");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the feed is enabled
    /// </summary>
    [DataMember]
    [Column(Name = "Enabled")]
    public bool Enabled
    {
      get
      {
        return this.mEnabled;
      }

      set
      {
        if (this.mEnabled != value)
        {
          this.RaiseNotifyPropertyChanging("Enabled");
          this.mEnabled = value;
          this.RaiseNotifyPropertyChanged("Enabled");
        }
      }
    }

    /// <summary>
    /// Gets or sets the last update date
    /// </summary>
    [DataMember]
    [Column(Name = "LastUpdate")]
    public DateTime LastUpdate
    {
      get
      {
        return this.mLastUpdate;
      }

      set
      {
        // DateTime equality compares ticks only, so a value that differs only in Kind counts as
        // unchanged and is not stored.
        if (this.mLastUpdate != value)
        {
          this.RaiseNotifyPropertyChanging("LastUpdate");
          this.mLastUpdate = value;
          this.RaiseNotifyPropertyChanged("LastUpdate");
        }
      }
    }

    /// <summary>
    /// Gets or sets the primary key column
    /// </summary>
    [DataMember]
    [Column(Name = "PrimaryKeyColumn")]
    public string PrimaryKeyColumn
    {
      get
      {
        return this.mPrimaryKeyColumn;
      }

      set
      {
        if (this.mPrimaryKeyColumn != value)
        {
          this.RaiseNotifyPropertyChanging("PrimaryKeyColumn");
          this.mPrimaryKeyColumn = value;
          this.RaiseNotifyPropertyChanged("PrimaryKeyColumn");
        }
      }
    }

    /// <summary>
    /// Gets or sets the level
    /// </summary>
    [DataMember]
    public int Level
    {
      // Level and IsCustom have no Column mapping, unlike the members above.
      get
      {
        return this.mLevel;
      }

      set
      {
        if (this.mLevel != value)
        {
          this.RaiseNotifyPropertyChanging("Level");
          this.mLevel = value;
          this.RaiseNotifyPropertyChanged("Level");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the feed is a custom one or not
    /// </summary>
    [DataMember]
    public bool IsCustom
    {
      get
      {
        return this.mIsCustom;
      }

      set
      {
        if (this.mIsCustom != value)
        {
          this.RaiseNotifyPropertyChanging("IsCustom");
          this.mIsCustom = value;
          this.RaiseNotifyPropertyChanged("IsCustom");
        }
      }
    }

    /// <summary>
    /// Gets or sets the feed's security
    /// </summary>
    [DataMember]
    public ObservableList<WebODataFeedUserSecurity> FeedSecurity
    {
      // There is no constructor, so a new feed has a null list until one is assigned. Clone
      // iterates this list and needs it to be set.
      get
      {
        return this.mFeedSecurity;
      }

      set
      {
        // Comparison is by reference. Adding or removing entries does not pass through this setter
        // and raises no FeedSecurity notification.
        if (this.mFeedSecurity != value)
        {
          this.RaiseNotifyPropertyChanging("FeedSecurity");
          this.mFeedSecurity = value;
          this.RaiseNotifyPropertyChanged("FeedSecurity");
        }
      }
    }

    /// <summary>
    /// Create a clone of entity
    /// </summary>
    /// <returns>
    /// The copy of <see cref="WebODataFeedEntity" />
    /// </returns>
    public override object Clone()
    {
      // The setters in the initializer run on the new object before anyone can subscribe, so their
      // notifications reach no one. The FeedSecurity list given here is replaced below.
      var clone = new WebODataFeedEntity
                    {
                      IDOnline = this.IDOnline,
                      DBSource = this.DBSource,
                      FeedName = this.FeedName,
                      Sql = this.Sql,
                      Enabled = this.Enabled,
                      Level = this.Level,
                      IsCustom = this.IsCustom,
                      LastUpdate = this.LastUpdate,
                      PrimaryKeyColumn = this.PrimaryKeyColumn,
                      FeedSecurity = new ObservableList<WebODataFeedUserSecurity>()
                    };

      // The copy gets its own list, but the WebODataFeedUserSecurity objects in it are the same
      // instances as in the source, so a change made to an entry through either feed shows in
      // both. Throws if the source FeedSecurity is null.
      List<WebODataFeedUserSecurity> cloned = new List<WebODataFeedUserSecurity>();
      foreach (var sec in this.FeedSecurity)
      {
        cloned.Add(sec);
      }

      clone.FeedSecurity = new ObservableList<WebODataFeedUserSecurity>(cloned);

      return clone;
    }
  }
}
