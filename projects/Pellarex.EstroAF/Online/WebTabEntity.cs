namespace Pellarex.EstroAF.Online
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Runtime.Serialization;

  /// <summary>
  /// Represent the pile of tab
  /// </summary>	
  [DataContract]
  public class WebTabEntity : WebViewEntity, ICloneable
  {
    /// <summary>
    /// Contain the property value
    /// </summary>
    private bool mIsContainer;

    /// <summary>
    /// Contain the property value
    /// </summary>
    private bool mIsCustomized;
      
    /// <summary>
    /// Contain the TableName value
    /// </summary>
    private string mTableName;

    /// <summary>
    /// Contain the TabListViews value
    /// </summary>
    private ObservableList<WebTabEntry> mTabListViews; 
		
    /// <summary>
    /// Contain the value of Item
    /// </summary>
    private string mName;

    /// <summary>
    /// Contain the primary key
    /// </summary>
    private string mPrimaryKey;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebTabEntity"/> class.
    /// </summary>
    public WebTabEntity()
    {
      // Never null after construction, so IsCustomized and Clone can read and iterate the list
      // without a check. A deserialized instance skips this constructor.
      this.mTabListViews = new ObservableList<WebTabEntry>();
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="WebTabEntity"/> is container.
    /// </summary>
    [DataMember]
    public bool IsContainer
    {
      get 
      {
        // Derived: true only when ItemType is OnlineItemType.Area. The flag stored by the setter
        // is not read here.
        return this.ItemType == OnlineItemType.Area; 
      }

      set
      {
        this.mIsContainer = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the record has tab(s) customizations.
    /// </summary>
    [DataMember]
    public bool IsCustomized
    {
      get
      {
        // Derived from the tab list: true as soon as the list holds one entry. Adding or removing
        // tabs raises no notification for this property.
        return this.TabListViews.Count > 0;
      }

      set
      {
        this.mIsCustomized = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the record can be remove from treeview
    /// </summary>
    [DataMember]
    public bool CanDelete { get; set; }

    /// <summary>
    /// Gets or sets table name
    /// </summary>
    [DataMember]
    public string TableName
    {
      get
      {
        return this.mTableName;
      }

      set
      {
        if (this.mTableName != value)
        {
          this.RaiseNotifyPropertyChanging("TableName");
          this.mTableName = value;
          this.RaiseNotifyPropertyChanged("TableName");
        }
      }
    }

    /// <summary>
    /// Gets or sets a the view's explorer tab shown when the detail is selected
    /// </summary>
    [DataMember]
    public ObservableList<WebTabEntry> TabListViews
    {
      get
      {
        return this.mTabListViews;
      }

      set
      {
        if (this.mTabListViews != value)
        {
          this.RaiseNotifyPropertyChanging("TabListViews");
          this.mTabListViews = value;
          this.RaiseNotifyPropertyChanged("TabListViews");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of Item
    /// </summary>
    [DataMember]
    [Column(Name = "Item")]
    public string Name
    {
      get
      {
        return this.mName;
      }

      set
      {
        if (this.mName != value)
        {
          this.RaiseNotifyPropertyChanging("Name");
          this.mName = value;
          this.RaiseNotifyPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Gets or sets the valure of PagePK
    /// </summary>
    [DataMember]
    [Column(Name = "PagePk")]
    public string PrimaryKey
    {
      get
      {
        return this.mPrimaryKey;
      }

      set
      {
        if (this.mPrimaryKey != value)
        {
          this.RaiseNotifyPropertyChanging("PrimaryKey");
          this.mPrimaryKey = value;
          this.RaiseNotifyPropertyChanged("PrimaryKey");
        }
      }
    }

    /// <summary>
    /// Create a clone of entity
    /// </summary>
    /// <returns>The copy of <see cref="WebTabEntity"/></returns>
    public override object Clone()
    {
      var clone = new WebTabEntity()
      {
        ItemType = this.ItemType,
        Level = this.Level,
        Name = this.Name,
        State = base.State,
        Title = this.Title,
        TabListViews = new ObservableList<WebTabEntry>(),
        ParentName = this.ParentName,
        ParentContainer = this.ParentContainer,
        PrimaryKey = this.PrimaryKey,
        TableName = this.TableName,
        CanDelete = this.CanDelete
      };

      // ToList takes a snapshot so ForEach can run over it. Each tab is copied through
      // WebTabEntry.Clone, so the clone's tabs are separate objects from these.
      this.TabListViews.ToList().ForEach(a => clone.TabListViews.Add(a.Clone() as WebTabEntry));

      return clone;
    }
  }
}
