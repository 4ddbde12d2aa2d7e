/*
 * Describes one parameter control of a report: which field and view it refers to, how it is
 * displayed, where it sits in a grid and which code views it can browse. Each instance builds its
 * own lookup lists of selectable control types and comparison operators in the constructor. Those
 * two lists are not data members, so OnDeserialized rebuilds them after deserialization, when no
 * constructor runs. The code-view list is serialized with the entry and is copied entry by entry
 * in Clone. A small item class pairs each selectable control type with its display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebReportControlEntry : AbstractUpdatableEntity, ICloneable
    {
        private string mFieldName;
        private string mDescription;
        private ReportControlType mControlType;
        private string mViewName;
        private List<AvaliableReportControTypeEntry> mAvaliableReportControType;
        private List<AvaliableControlOperatorEntry> mAvaliableControlOperator;
        private List<AvaliableESCodeViewEntry> mAvaliableESCodeViews;
        private bool mEditingEnabled;

        /// <summary>
        /// Every new instance starts with freshly built lookup lists, an empty code-view list and
        /// ESText as its control type. Clone relies on that empty code-view list being present
        /// before it adds entries.
        /// </summary>
        public WebReportControlEntry()
        {
            this.DefineAvailableReportControlType();
            this.DefineAvaliableControlOperator();
            this.AvaliableESCodeViews = new List<AvaliableESCodeViewEntry>();

            this.ControlType = ReportControlType.ESText;
        }

        /// <summary>
        /// Replaces the operator field with a new ten-entry list pairing display text with an
        /// Operator value. The list is built per instance, so changing one entry's list leaves the
        /// others untouched, and because the field is assigned directly no change notification is
        /// raised.
        /// </summary>
        private void DefineAvaliableControlOperator()
        {
            mAvaliableControlOperator = new List<AvaliableControlOperatorEntry>() {
                new AvaliableControlOperatorEntry()
                {
                    // Entries keep this fixed order; the first pairs its label with
                    // Operator.Between, the others show the operator as padded symbol or keyword
                    // text.
                    Text = "Compreso",
                    Value = Operator.Between
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " = ",
                    Value = Operator.Equal
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " >= ",
                    Value = Operator.GreatEqual
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " > ",
                    Value = Operator.Greater
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " In ",
                    Value = Operator.In
                },
                 new AvaliableControlOperatorEntry()
                 {
                     Text = " < ",
                     Value = Operator.Less
                 },
                new AvaliableControlOperatorEntry()
                {
                    Text = " <= ",
                    Value = Operator.LessEqual
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " Like ",
                    Value = Operator.Like
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " <> ",
                    Value = Operator.NotEqual
                },
                new AvaliableControlOperatorEntry()
                {
                    Text = " Not Like ",
                    Value = Operator.NotLike
                }
            };

        }

        /// <summary>
        /// Builds six selectable control types, each a display label paired with a
        /// ReportControlType value. The field is assigned directly, without notification, and the
        /// entries are then added through the property getter, which returns that same new list.
        /// </summary>
        private void DefineAvailableReportControlType()
        {
            mAvaliableReportControType = new List<AvaliableReportControTypeEntry>();
            AvaliableReportControType.Add(new AvaliableReportControTypeEntry()
            {
                Text = "Campo testuale",
                Value = ReportControlType.ESText
            });
            AvaliableReportControType.Add(new AvaliableReportControTypeEntry()
            {
                Text = "Campo numerico",
                Value = ReportControlType.ESInteger
            });
            AvaliableReportControType.Add(new AvaliableReportControTypeEntry()
            {
                Text = "Campo decimale",
                Value = ReportControlType.ESDecimal
            });
            AvaliableReportControType.Add(new AvaliableReportControTypeEntry()
            {
                Text = "Data",
                Value = ReportControlType.ESDate
            });
            AvaliableReportControType.Add(new AvaliableReportControTypeEntry()
            {
                Text = "Browser di campo",
                Value = ReportControlType.ESCode
            });            
            AvaliableReportControType.Add(new AvaliableReportControTypeEntry()
            {
                Text = "Chekbox",
                Value = ReportControlType.ESCheckbox
            });
        }

        /// <summary>
        /// IDOnline, DBSource, Report and IDControl are plain auto-properties: they have column
        /// names and serialize, but assigning them raises no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDOnline")]
        public int IDOnline { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "DBSource")]
        public string DBSource { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Report")]
        public string Report { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDControl")]
        public int IDControl { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "FieldName")]
        public string FieldName
        {
            get
            {
                return this.mFieldName;
            }
            set
            {
                // These setters raise only the changed notification, after the field is written,
                // and only when the value differs; no changing notification is sent.
                if ((this.mFieldName != value))
                {
                    this.mFieldName = value;
                    this.RaiseNotifyPropertyChanged("FieldName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Description")]
        public string Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                if ((this.mDescription != value))
                {
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Comparison is on the enum value, so the constructor's assignment of ESText notifies only
        /// if the field did not already hold ESText.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "ControlType")]
        public ReportControlType ControlType
        {
            get
            {
                return this.mControlType;
            }
            set
            {
                if ((this.mControlType != value))
                {
                    this.mControlType = value;
                    this.RaiseNotifyPropertyChanged("ControlType");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "ViewName")]
        public string ViewName
        {
            get
            {
                return this.mViewName;
            }
            set
            {
                if ((this.mViewName != value))
                {
                    this.mViewName = value;
                    this.RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }

        /// <summary>
        /// Grid row, column and span are plain auto-properties without notification; Clone copies
        /// them as they are.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GridRow")]
        public int GridRow { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GridColumn")]
        public int GridColumn { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GridColumnSpan")]
        public int GridColumnSpan { get; set; }

        /// <summary>
        /// No DataMember mark: this list is never serialized and always comes from
        /// DefineAvailableReportControlType, either in the constructor or after deserialization.
        /// </summary>
        public List<AvaliableReportControTypeEntry> AvaliableReportControType
        {
            get { return this.mAvaliableReportControType; }
            set
            {
                if ((this.mAvaliableReportControType != value))
                {
                    this.mAvaliableReportControType = value;
                    this.RaiseNotifyPropertyChanged("AvaliableReportControType");
                }
            }
        }
        /// <summary>
        /// Also not serialized; DefineAvaliableControlOperator supplies it in both paths, so its
        /// content is always the fixed ten-entry list unless a caller replaces it.
        /// </summary>
        public List<AvaliableControlOperatorEntry> AvaliableControlOperator
        {
            get { return this.mAvaliableControlOperator; }
            set
            {
                if ((this.mAvaliableControlOperator != value))
                {
                    this.mAvaliableControlOperator = value;
                    this.RaiseNotifyPropertyChanged("AvaliableControlOperator");
                }
            }
        }

        /// <summary>
        /// Serialized with the entry, unlike the two lookup lists, so its content survives
        /// deserialization and must be copied by Clone.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<AvaliableESCodeViewEntry> AvaliableESCodeViews
        {
            get { return this.mAvaliableESCodeViews; }
            set
            {
                if ((this.mAvaliableESCodeViews != value))
                {
                    this.mAvaliableESCodeViews = value;
                    this.RaiseNotifyPropertyChanged("AvaliableESCodeViews");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EditingEnabled
        {
            get
            {
                return this.mEditingEnabled;
            }
            // No equality guard here: every assignment, even of the same value, raises both
            // notifications.
            set
            {
                this.RaiseNotifyPropertyChanging("EditingEnabled");
                this.mEditingEnabled = value;
                this.RaiseNotifyPropertyChanged("EditingEnabled");
            }
        }

        public override object Clone()
        {
            // The constructor of the new entry has already built fresh lookup lists and an empty
            // code-view list; the initializer then copies the scalar values and State through the
            // setters.
            WebReportControlEntry entry = new WebReportControlEntry()
            {
                IDOnline = IDOnline,
                DBSource = DBSource,
                ControlType = ControlType,
                Report = Report,
                Description = Description,
                FieldName = FieldName,
                GridColumn = GridColumn,
                GridColumnSpan = GridColumnSpan,
                GridRow = GridRow,
                IDControl = IDControl,
                ViewName = ViewName,
                State = State
            };
            // Each code-view entry is recreated from its Value and Text, so the clone's list holds
            // new objects rather than references shared with this entry.
            foreach (AvaliableESCodeViewEntry a in AvaliableESCodeViews)
            {
                entry.AvaliableESCodeViews.Add(new AvaliableESCodeViewEntry() { Value = a.Value, Text = a.Text });
            }
            return entry;
        }

        /// <summary>
        /// Data contract deserialization creates the object without running its constructor, so the
        /// two lookup lists would otherwise stay null; this callback rebuilds them once the
        /// serialized members have been set.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializedAttribute()]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            this.DefineAvailableReportControlType();
            this.DefineAvaliableControlOperator();
        }
    }

    /// <summary>
    /// One selectable control type: a label in Text and the ReportControlType value it stands for,
    /// as listed by WebReportControlEntry.
    /// </summary>
    public class AvaliableReportControTypeEntry : INotifyPropertyChanged
    {
        public string Text { get; set; }
        public ReportControlType Value { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
