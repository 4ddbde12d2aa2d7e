namespace Pellarex.EstroAF.Online
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;

  /// <summary>
  /// Represent the definition of an element of a View
  /// </summary>	
  [DataContract]
  public class WebDataViewControlEntry : AbstractUpdatableEntity, ICloneable
  {
    /// <summary>
    /// Contain the table name
    /// </summary>
    private string mTableName;

    /// <summary>
    /// Contain the field name
    /// </summary>
    private string mFieldName;

    /// <summary>
    /// Contain the description
    /// </summary>
    private string mDescription;

    /// <summary>
    /// Contain the control type
    /// </summary>
    private DataViewControlType mControlType;

    /// <summary>
    /// Contain the operator
    /// </summary>
    private Operator mOperator;

    /// <summary>
    /// Contain the <see cref="IsRequired"/> value
    /// </summary>
    private bool mIsRequired;

    /// <summary>
    /// Contain the <see cref="ViewName"/> value
    /// </summary>
    private string mViewName;

    /// <summary>
    /// List of <see cref="DataViewControlType"/>
    /// </summary>
    private List<AvaliableDataViewControTypeEntry> mAvaliableDataViewControType;

    /// <summary>
    ///  List of <see cref="Operator"/>
    /// </summary>
    private List<AvaliableControlOperatorEntry> mAvaliableControlOperator;

    /// <summary>
    /// Unlike the two pick lists, this list is a data member, so it travels with the entity and
    /// Clone copies its entries.
    /// </summary>
    private List<AvaliableESCodeViewEntry> mAvaliableESCodeViews;

    private bool mEditingEnabled;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebDataViewControlEntry" /> class.
    /// </summary>
    public WebDataViewControlEntry()
    {
      // The two pick lists are not data members. They are rebuilt here and again after
      // deserialization, never read from the stream.
      this.DefineAvailableDataViewControlType();

      this.DefineAvaliableControlOperator();

			// Starts empty, so Clone and callers can add entries without a null check. A
			// deserialized instance skips this constructor and keeps the list from the stream.
			this.AvaliableESCodeViews = new List<AvaliableESCodeViewEntry>();

      // Defaults for a new control are a text field compared with equality. The setters raise
      // change notifications, which have no listeners yet.
      this.ControlType = DataViewControlType.ESText;
      this.Operator = Operator.Equal;
    }

    /// <summary>
    /// Define the avaliable operator
    /// </summary>
    private void DefineAvaliableControlOperator()
    {
      // Text is the label offered for selection, including its surrounding spaces. Value is the
      // Operator it stands for. The field is assigned directly, so rebuilding raises no
      // notification.
      this.mAvaliableControlOperator = new List<AvaliableControlOperatorEntry>();
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = "Compreso", Value = Operator.Between });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " = ", Value = Operator.Equal });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " >= ", Value = Operator.GreatEqual });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " > ", Value = Operator.Greater });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " In ", Value = Operator.In });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " < ", Value = Operator.Less });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " <= ", Value = Operator.LessEqual });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " Like ", Value = Operator.Like });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " <> ", Value = Operator.NotEqual });
      this.mAvaliableControlOperator.Add(new AvaliableControlOperatorEntry { Text = " Not Like ", Value = Operator.NotLike });
    }

    /// <summary>
    /// Define the avaliable datacontrol
    /// </summary>
    private void DefineAvailableDataViewControlType()
    {
      // Each call creates a fresh list without notifying. The entries are then added through the
      // property getter, which returns that same list.
      this.mAvaliableDataViewControType = new List<AvaliableDataViewControTypeEntry>();
      this.AvaliableDataViewControType.Add(new AvaliableDataViewControTypeEntry() { Text = "Campo testuale", Value = DataViewControlType.ESText });
      this.AvaliableDataViewControType.Add(new AvaliableDataViewControTypeEntry() { Text = "Campo numerico", Value = DataViewControlType.ESInteger });
      this.AvaliableDataViewControType.Add(new AvaliableDataViewControTypeEntry() { Text = "Campo decimale", Value = DataViewControlType.ESDecimal });
      this.AvaliableDataViewControType.Add(new AvaliableDataViewControTypeEntry() { Text = "Data", Value = DataViewControlType.ESDate });
      this.AvaliableDataViewControType.Add(new AvaliableDataViewControTypeEntry() { Text = "Browser di campo", Value = DataViewControlType.ESCode });
      this.AvaliableDataViewControType.Add(new AvaliableDataViewControTypeEntry() { Text = "Chekbox", Value = DataViewControlType.ESCheckbox });
    }

    /// <summary>
    /// Gets or sets the control unique ID into database 
    /// </summary>
    [DataMember]
    [Column(Name = "IDOnline")]
    public int IDOnline { get; set; }

    /// <summary>
    /// Gets or sets the database source name
    /// </summary>
    [DataMember]
    [Column(Name = "DBSource")]
    public string DBSource { get; set; }

    /// <summary>
    /// Gets or sets VIew Name
    /// </summary>
    [DataMember]
		[Column(Name = "DataView")]
    public string DataView { get; set; }

    /// <summary>
    /// Gets or Sets the Control unique ID 
    /// </summary>
    [DataMember]
    [Column(Name = "IDControl")]
    public int IDControl { get; set; }

    /// <summary>
    /// Gets or sets table name
    /// </summary>
    [DataMember]
    [Column(Name = "TableName")]
    public string TableName
    {
      get
      {
        return this.mTableName;
      }

      set
      {
        // String comparison is by value, so assigning equal text raises no notification.
        if (this.mTableName != value)
        {
          this.mTableName = value;
          this.RaiseNotifyPropertyChanged("TableName");
        }
      }
    }

    /// <summary>
    /// Gets or sets field name 
    /// </summary>
    [DataMember]
    [Column(Name = "FieldName")]
    public string FieldName
    {
      get
      {
        return this.mFieldName;
      }

      set
      {
        if (this.mFieldName != value)
        {
          this.mFieldName = value;
          this.RaiseNotifyPropertyChanged("FieldName");
        }
      }
    }

    /// <summary>
    /// Gets or sets Description
    /// </summary>
    [DataMember]
    [Column(Name = "Description")]
    public string Description
    {
      get
      {
        return this.mDescription;
      }

      set
      {
        if (this.mDescription != value)
        {
          this.mDescription = value;
          this.RaiseNotifyPropertyChanged("Description");
        }
      }
    }

    /// <summary>
    /// Gets or sets control type
    /// </summary>
    [DataMember]
    [Column(Name = "ControlType")]
    public DataViewControlType ControlType
    {
      get
      {
        return this.mControlType;
      }

      set
      {
        if (this.mControlType != value)
        {
          this.mControlType = value;
          this.RaiseNotifyPropertyChanged("ControlType");
        }
      }
    }

    /// <summary>
    /// Gets or sets the operator
    /// </summary>
    [DataMember]
    [Column(Name = "Operator")]
    public Operator Operator
    {
      get
      {
        return this.mOperator;
      }

      set
      {
        if (this.mOperator != value)
        {
          this.mOperator = value;
          this.RaiseNotifyPropertyChanged("Operator");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control is required
    /// </summary>
    [DataMember]
    [Column(Name = "IsRequired")]
    public bool IsRequired
    {
      get
      {
        return this.mIsRequired;
      }

      set
      {
        if (this.mIsRequired != value)
        {
          this.mIsRequired = value;
          this.RaiseNotifyPropertyChanged("IsRequired");
        }
      }
    }

    /// <summary>
    /// Gets or sets the view this control belongs
    /// </summary>
    [DataMember]
    [Column(Name = "ViewName")]
    public string ViewName
    {
      get
      {
        return this.mViewName;
      }

      set
      {
        if (this.mViewName != value)
        {
          this.mViewName = value;
          this.RaiseNotifyPropertyChanged("ViewName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the grid row where position this control
    /// </summary>
    [DataMember]
    [Column(Name = "GridRow")]
    public int GridRow { get; set; }

    /// <summary>
    /// Gets or sets the grid column where position this control
    /// </summary>
    [DataMember]
    [Column(Name = "GridColumn")]
    public int GridColumn { get; set; }

    /// <summary>
    /// Gets or sets the number of grid's column where span this control
    /// </summary>
    [DataMember]
    [Column(Name = "GridColumnSpan")]
    public int GridColumnSpan { get; set; }

    /// <summary>
    /// Gets or sets the List of <see cref="DataViewControlType"/> avaliable
    /// </summary>
    public List<AvaliableDataViewControTypeEntry> AvaliableDataViewControType
    {
      get
      {
        return this.mAvaliableDataViewControType;
      }

      set
      {
        // Comparison is by reference. A different list holding the same entries still counts as a
        // change and raises the notification.
        if (this.mAvaliableDataViewControType != value)
        {
          this.mAvaliableDataViewControType = value;
          this.RaiseNotifyPropertyChanged("AvaliableDataViewControType");
        }
      }
    }

    /// <summary>
    /// Gets or sets the List of <see cref="Operator"/> avaliable
    /// </summary>
    public List<AvaliableControlOperatorEntry> AvaliableControlOperator
    {
      get
      {
        return this.mAvaliableControlOperator;
      }

      set
      {
        if (this.mAvaliableControlOperator != value)
        {
          this.mAvaliableControlOperator = value;
          this.RaiseNotifyPropertyChanged("AvaliableControlOperator");
        }
      }
    }

    /// <summary>
    /// Gets or sets the Avaliable ESCode View Entry
    /// </summary>
    [DataMember]
    public List<AvaliableESCodeViewEntry> AvaliableESCodeViews
    {
      get
      {
        return this.mAvaliableESCodeViews;
      }

      set
      {
        if (this.mAvaliableESCodeViews != value)
        {
          this.mAvaliableESCodeViews = value;
          this.RaiseNotifyPropertyChanged("AvaliableESCodeViews");
        }
      }
    }

    [DataMember]
    public bool EditingEnabled
    {
      get
      {
        return this.mEditingEnabled;
      }

      // Unlike the other setters, this one raises changing and changed on every assignment, even
      // when the value is the same.
      set
      {
        this.RaiseNotifyPropertyChanging("EditingEnabled");
        this.mEditingEnabled = value;
        this.RaiseNotifyPropertyChanged("EditingEnabled");
      }
    }

    /// <summary>
    /// Create a clone of entity
    /// </summary>
    /// <returns>
    /// The copy of <see cref="WebDataViewControlEntry" />
    /// </returns>
    public override object Clone()
    {
      // The object initializer runs after the constructor. The clone's pick lists are therefore
      // freshly built, and its AvaliableESCodeViews starts as the empty list made there. State is
      // copied from the base class.
      var clone = new WebDataViewControlEntry()
                      {
                        IDOnline = this.IDOnline,
                        DBSource = this.DBSource,
                        Operator = this.Operator,
                        ControlType = this.ControlType,
                        DataView = this.DataView,
                        Description = this.Description,
                        FieldName = this.FieldName,
                        GridColumn = this.GridColumn,
                        GridColumnSpan = this.GridColumnSpan,
                        GridRow = this.GridRow,
                        IDControl = this.IDControl,
                        IsRequired = this.IsRequired,
                        TableName = this.TableName,
                        ViewName = this.ViewName,
                        State = base.State
                      };

      // Each entry is copied into a new object, so editing the clone's entries leaves the source
      // untouched. Throws NullReferenceException if the source list is null.
      foreach (var entry in this.AvaliableESCodeViews)
      {
        clone.AvaliableESCodeViews.Add(new AvaliableESCodeViewEntry { Value = entry.Value, Text = entry.Text });
      }

      return clone;
    }

    /// <summary>
    /// DataContractSerializer does not run constructors, so without this step the two pick lists
    /// would stay null after the entity crosses a service boundary. AvaliableESCodeViews is not
    /// rebuilt here; it holds whatever the stream carried.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
      this.DefineAvailableDataViewControlType();
      this.DefineAvaliableControlOperator();
    }
  }

  /// <summary>
  /// One choice of control type: a label plus the DataViewControlType it stands for. Its properties
  /// raise no PropertyChanged themselves.
  /// </summary>
  public class AvaliableDataViewControTypeEntry : INotifyPropertyChanged
  {
    public string Text { get; set; }

    public DataViewControlType Value { get; set; }

    /// <summary>
    /// Occurs when a properties is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies the changed property.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    private void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }

  /// <summary>
  /// One choice of operator: a label plus the Operator value. Like the control-type choice, its
  /// properties raise no notification.
  /// </summary>
  public class AvaliableControlOperatorEntry : INotifyPropertyChanged
  {
    public string Text { get; set; }

    public Operator Value { get; set; }

    /// <summary>
    /// Occurs when a properties is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies the changed property.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    private void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }

  /// <summary>
  /// One ESCode view choice. Value holds the view name, mapped to the ViewName column, and Text is
  /// a spaced, readable form of it.
  /// </summary>
  public class AvaliableESCodeViewEntry : INotifyPropertyChanged
  {
    private string mText;

    public string Text
    {
      get
      {
        // Text is always derived from Value. A space goes before an upper-case letter that follows
        // a non-upper-case character, between two capitals when the second starts a capitalised
        // word, and after a letter that is followed by a non-letter. So "ESCodeView" becomes "ES
        // Code View" and "View2" becomes "View 2". A null Value makes Regex.Replace throw
        // ArgumentNullException.
        var regex = new System.Text.RegularExpressions.Regex(
     @"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
        return regex.Replace(this.Value, " ");
      }
      
      set
      {
        this.mText = value;
      }
    }

    [Column("ViewName")]
    public string Value { get; set; }

    /// <summary>
    /// Occurs when a properties is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies the changed property.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    private void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
