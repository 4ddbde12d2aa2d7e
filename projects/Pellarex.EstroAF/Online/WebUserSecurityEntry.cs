namespace Pellarex.EstroAF.Online
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;

  /// <summary>
  /// One user's entry for one Item in one DBSource. Every setter raises changing before and changed
  /// after the write, and nothing when the value is equal; string comparison is by value.
  /// </summary>
  [DataContract]
  public class WebUserSecurityEntry : AbstractUpdatableEntity, ICloneable
  {
    /// <summary>
    /// Contain the Is Online value
    /// </summary>
    private int mIdOnline;

    /// <summary>
    /// Contain a valure indicating if selected
    /// </summary>
    private bool mIsSelected;

    /// <summary>
    /// Contain the Item
    /// </summary>
    private string mItem;

    /// <summary>
    /// Contain the user id
    /// </summary>
    private int mIDUser;

    /// <summary>
    /// Contain the user Name
    /// </summary>
    private string mUserName;

    /// <summary>
    /// Contain the database name
    /// </summary>
    private string mDBSource;

    /// <summary>
    /// Gets or sets the unique autoincrement key 
    /// </summary>
    [DataMember]
    [Column(Name = "IDOnline")]
    public int IDOnline
    {
      get
      {
        return this.mIdOnline;
      }

      set
      {
        if (this.mIdOnline != value)
        {
          this.RaiseNotifyPropertyChanging("IDOnline");
          this.mIdOnline = value;
          this.RaiseNotifyPropertyChanged("IDOnline");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of IsSelected
    /// </summary>
    [DataMember]
    public bool IsSelected
    {
      // No Column mapping, unlike the other members. It is carried only as a data member.
      get
      {
        return this.mIsSelected;
      }

      set
      {
        if (this.mIsSelected != value)
        {
          this.RaiseNotifyPropertyChanging("IsSelected");
          this.mIsSelected = value;
          this.RaiseNotifyPropertyChanged("IsSelected");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of Item
    /// </summary>
    [DataMember]
    [Column(Name = "Item")]
    public string Item
    {
      get
      {
        return this.mItem;
      }

      set
      {
        if (this.mItem != value)
        {
          this.RaiseNotifyPropertyChanging("Item");
          this.mItem = value;
          this.RaiseNotifyPropertyChanged("Item");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of IDUser
    /// </summary>
    [DataMember]
    [Column(Name = "IDUser")]
    public int IDUser
    {
      get
      {
        return this.mIDUser;
      }

      set
      {
        if (this.mIDUser != value)
        {
          this.RaiseNotifyPropertyChanging("IDUser");
          this.mIDUser = value;
          this.RaiseNotifyPropertyChanged("IDUser");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of UserName
    /// </summary>
    [DataMember]
    [Column(Name = "UserName")]
    public string UserName
    {
      get
      {
        return this.mUserName;
      }

      set
      {
        if (this.mUserName != value)
        {
          this.RaiseNotifyPropertyChanging("UserName");
          this.mUserName = value;
          this.RaiseNotifyPropertyChanged("UserName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of DBSource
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
    /// Create a clone of entity
    /// </summary>
    /// <returns>
    /// The copy of <see cref="WebUserSecurityEntry" />
    /// </returns>
    public override object Clone()
    {
      // Every data member is copied, including IsSelected, along with State from the base class.
      // The setters' notifications fire on the new object before anyone can subscribe, so they
      // reach no one.
      return new WebUserSecurityEntry()
                 {
                   IDOnline = this.IDOnline,
                   DBSource = this.DBSource,
                   State = base.State,
                   IDUser = this.IDUser,
                   Item = this.Item,
                   IsSelected = this.IsSelected,
                   UserName = this.UserName
                 };
    }
  }
}
