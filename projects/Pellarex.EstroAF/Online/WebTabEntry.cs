namespace Pellarex.EstroAF.Online
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;

  /// <summary>
  /// Represent the web tab
  /// </summary>	
  [DataContract]
  public class WebTabEntry : AbstractUpdatableEntity, ICloneable
  { 
    /// <summary>
    /// Contain the IDOnline value
    /// </summary>
    private int mIdOnline;

    /// <summary>
    /// Contain the Title value
    /// </summary>
    private string mTitle;

    /// <summary>
    /// Contain the TabType value
    /// </summary>
    private PageTabType mTabType;

    /// <summary>
    /// Contain the Sql value
    /// </summary>
    private string mSql;

    /// <summary>
    /// Contain the value of XafTemplate
    /// </summary>
    private string mXafTemplate;

    /// <summary>
    /// Contain the value of TemplateDescription
    /// </summary>
    private string mTemplateDescription;

    /// <summary>
    /// Contain the value of TemplateId
    /// </summary>
    private int mTemplateId;

    /// <summary>
    /// Contain the TabIndex
    /// </summary>
    private int mPosition;

    /// <summary>
    /// Contain the TabOrderBy
    /// </summary>
    private string mOrderBy;

    /// <summary>
    /// Contain a value indicating whether the template control is enabled
    /// </summary>
    private bool mTemplateEnabled;

    /// <summary>
    /// Contain the value of EditingEnabled property
    /// </summary>
    private bool mEditingEnabled;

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
    /// Gets or sets the database source name
    /// </summary>
    [DataMember]
    [Column(Name = "DBSource")]
    public string DBSource { get; set; }

    /// <summary>
    /// Gets or sets the ID of the Tab
    /// </summary>
    [DataMember]
    [Column(Name = "ID")]
    public int ID { get; set; }

    /// <summary>
    /// Gets or sets the page name
    /// </summary>
    [DataMember]
    [Column(Name = "Item")]
    public string PageName { get; set; }

    /// <summary>
    /// Gets or sets the page title
    /// </summary>
    [DataMember]
    [Column(Name = "Title")]
    public string Title
    {
      get
      {
        return this.mTitle;
      }

      set
      {
        if (this.mTitle != value)
        {
          this.RaiseNotifyPropertyChanging("Title");
          this.mTitle = value;
          this.RaiseNotifyPropertyChanged("Title");
        }
      }
    }

    /// <summary>
    /// Gets or sets the Tab Type
    /// </summary>
    [DataMember]
    [Column(Name = "TabType")]
    public PageTabType TabType
    {
      get
      {
        return this.mTabType;
      }

      set
      {
        if (this.mTabType != value)
        {
          this.RaiseNotifyPropertyChanging("TabType");
          this.mTabType = value;
          // mTabType is written before the switch, so a TemplateEnabled listener already sees the
          // new type. The switch only updates the stored flag, which raises TemplateEnabled
          // notifications when it changes; the value read still comes from the getter.
          switch (this.mTabType)
          {
            case PageTabType.OneToMany:
              this.TemplateEnabled = false;
              break;

            case PageTabType.OneToOne:
              {
                this.TemplateEnabled = true;
                break;
              }

            case PageTabType.OneToManyWithTemplate:
              this.TemplateEnabled = true;
              break;

            default:
              this.TemplateEnabled = false;
              break;
          }

          this.RaiseNotifyPropertyChanged("TabType");
        }
      }
    }

    /// <summary>
    /// Gets or sets the SQL query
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
    /// Gets or sets the value of XafTemplate
    /// </summary>
    [DataMember]
    [Column(Name = "Template")]
    public string XafTemplate
    {
      get
      {
        return this.mXafTemplate;
      }

      set
      {
        if (this.mXafTemplate != value)
        {
          this.RaiseNotifyPropertyChanging("XafTemplate");
          this.mXafTemplate = value;
          this.RaiseNotifyPropertyChanged("XafTemplate");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of TemplateDescription
    /// </summary>
    [DataMember]
    public string TemplateDescription
    {
      get
      {
        return this.mTemplateDescription;
      }

      set
      {
        if (this.mTemplateDescription != value)
        {
          this.RaiseNotifyPropertyChanging("TemplateDescription");
          this.mTemplateDescription = value;
          this.RaiseNotifyPropertyChanged("TemplateDescription");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of TemplateId
    /// </summary>
    [DataMember]
    [Column(Name = "TemplateId")]
    public int TemplateId
    {
      get
      {
        return this.mTemplateId;
      }

      set
      {
        if (this.mTemplateId != value)
        {
          this.RaiseNotifyPropertyChanging("TemplateId");
          this.mTemplateId = value;
          this.RaiseNotifyPropertyChanged("TemplateId");
        }
      }
    }

    /// <summary>
    /// Gets or sets the tab index
    /// </summary>
    [DataMember]
    [Column(Name = "TabIndex")]
    public int Position
    {
      get
      {
        return this.mPosition;
      }

      set
      {
        if (this.mPosition != value)
        {
          this.RaiseNotifyPropertyChanging("Position");
          this.mPosition = value;
          this.RaiseNotifyPropertyChanged("Position");
        }
      }
    }

    /// <summary>
    /// Gets or sets the tab order by
    /// </summary>
    [DataMember]
    [Column(Name = "TabOrderBy")]
    public string OrderBy
    {
      get
      {
        return this.mOrderBy;
      }

      set
      {
        if (this.mOrderBy != value)
        {
          this.RaiseNotifyPropertyChanging("OrderBy");
          this.mOrderBy = value;
          this.RaiseNotifyPropertyChanged("OrderBy");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of TemplateEnabled
    /// </summary>
    public bool TemplateEnabled
    {
      get 
      {
        // The result depends only on EditingEnabled and TabType. With editing off it is false.
        // With editing on it is false for OneToMany and true for every other type, such as
        // OneToOne or OneToManyWithTemplate.
        if (!this.EditingEnabled)
        {
          return false;
        }

        if (this.TabType == PageTabType.OneToMany)
        {
          return false;
        }
        
        return true;
      }

      set
      {
        // The getter does not return this stored flag. Setting it only raises notifications when
        // the flag changes, so bound screens re-read the derived value.
        if (this.mTemplateEnabled != value)
        {
          this.RaiseNotifyPropertyChanging("TemplateEnabled");
          this.mTemplateEnabled = value;
          this.RaiseNotifyPropertyChanged("TemplateEnabled");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether editing is enabled
    /// </summary>
    public bool EditingEnabled
    {
      // Neither this nor TemplateEnabled is a data member. A deserialized tab therefore has
      // editing off, and TemplateEnabled reads false until this property is set.
      get
      {
        return this.mEditingEnabled;
      }

      set
      {
        // Notifies on every assignment, even with the same value. Passing the value to
        // TemplateEnabled makes that property notify as well when its stored flag changes.
        this.RaiseNotifyPropertyChanging("EditingEnabled");
        this.mEditingEnabled = value;
        this.TemplateEnabled = value;
        this.RaiseNotifyPropertyChanged("EditingEnabled");
      }
    }

    /// <summary>
    /// Create a clone of item
    /// </summary>
    /// <returns>the cloned item instance</returns>
    public override object Clone()
    {
      // Title, TabType, Sql, XafTemplate and Position are written straight to the fields, so no
      // notifications fire and the TabType switch is skipped. EditingEnabled starts false, so
      // TemplateEnabled reads false on the copy.
      return new WebTabEntry
      {
        DBSource = this.DBSource,
        PageName = this.PageName,
        mTitle = this.mTitle,
        mTabType = this.mTabType,
        mSql = this.mSql,
        mXafTemplate = this.mXafTemplate,
        mPosition = this.Position,
        mOrderBy = this.mOrderBy,
        State = base.State,
        ID = this.ID,
        TemplateDescription = this.TemplateDescription,
        TemplateId = this.TemplateId
      };
    }
  }
}
