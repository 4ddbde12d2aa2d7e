namespace Pellarex.EstroAF.Online
{
  using System.Runtime.Serialization;

  /// <summary>
  /// Contains the XAF Template Model information
  /// </summary>
  [DataContract]
  public class WebXafTemplateModel : AbstractBindableEntity
  {
    /// <summary>
    /// Contains the Id
    /// </summary>
    private int mId;

    /// <summary>
    /// Contains the Description
    /// </summary>
    private string mDescription;

    /// <summary>
    /// Contains the ItemType
    /// </summary>
    private XafTemplateType mItemType;

    /// <summary>
    /// Contains the XafTemplate
    /// </summary>
    private string mXafTemplate;

    /// <summary>
    /// Gets or sets the Id
    /// </summary>
    [DataMember]
    [Column("Id")]
    public int Id
    {
      get
      {
        return this.mId;
      }

      set
      {
        if (this.mId != value)
        {
          // Changing fires while the old Id is still readable. An equal Id raises neither
          // notification. The class has no Clone, unlike the updatable entities.
          this.RaiseNotifyPropertyChanging("Id");
          this.mId = value;
          this.RaiseNotifyPropertyChanged("Id");
        }
      }
    }

    /// <summary>
    /// Gets or sets the Description
    /// </summary>
    [DataMember]
    [Column("ModelDescription")]
    public string Description
    {
      // Mapped to the ModelDescription column, not to a column named Description.
      get
      {
        return this.mDescription;
      }

      set
      {
        if (this.mDescription != value)
        {
          this.RaiseNotifyPropertyChanging("Description");
          this.mDescription = value;
          this.RaiseNotifyPropertyChanged("Description");
        }
      }
    }

    /// <summary>
    /// Gets or sets the ItemType
    /// </summary>
    [DataMember]
    [Column("ItemType")]
    public XafTemplateType ItemType
    {
      get
      {
        return this.mItemType;
      }

      set
      {
        if (this.mItemType != value)
        {
          this.RaiseNotifyPropertyChanging("ItemType");
          this.mItemType = value;
          this.RaiseNotifyPropertyChanged("ItemType");
        }
      }
    }

    /// <summary>
    /// Gets or sets the XafTemplate
    /// </summary>
    [DataMember]
    [Column("ModelTemplate")]
    public string XafTemplate
    {
      // Mapped to the ModelTemplate column. The same string shape is carried by
      // WebTabEntry.XafTemplate.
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
  }
}
