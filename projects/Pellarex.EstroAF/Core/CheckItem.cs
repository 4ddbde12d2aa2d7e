/*
 * Represents one checkbox entry. Its state sits in private fields and is exposed two ways: through
 * typed properties, and through the string-keyed Get and Set of IEnumItem, which EnumCollection
 * uses to read visibility and to search. Text, IsSelected, IsReadOnly, IsBrowsing and IsVisible
 * raise PropertyChanged only when the value actually differs, while Property changes silently.
 * EnumCollection subscribes to PropertyChanged and reacts to "IsSelected", so selection changes
 * made through the setters drive its single-selection behaviour. For searching, every check item
 * reports SearchValue 0 and a SearchName equal to Property with "Entity." removed.
 */
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Voce di una lista di elementi visualizzati sotto forma di checkbox.
    /// </summary>
    public class CheckItem : IEnumItem, ICloneable, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Binding path read by RealBindingName and therefore by SearchName, so it has to be set
        /// before either is used.
        /// </summary>
        private string mProperty;
        private string mText;
        /// <summary>
        /// Items start unselected, editable, not browsing and visible; the visible default means
        /// EnumCollection.GetVisibleList includes a new item straight away.
        /// </summary>
        private bool mIsSelected = false;
        private bool mIsReadOnly = false;
        private bool mIsBrowsing = false;
        private bool mIsVisible = true;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Property
        {
            get
            {
                return this.mProperty;
            }
            set
            {
                // Plain assignment with no PropertyChanged, so listeners are not told when the
                // binding path changes.
                this.mProperty = value;       
            }
        }

       
        /// <summary>
        /// Gets the name of real property used for aggregation.
        /// </summary>
        /// <value>
        /// The name of the real property.
        /// </value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string RealBindingName
        {
            get
            {
                // Removes every occurrence of "Entity.", e.g. "Entity.Customer.Name" becomes
                // "Customer.Name"; with Property never set, Replace is called on null and throws
                // NullReferenceException.
                return mProperty.Replace("Entity.", "");
            }
        }


        /// <summary>
        /// Testo della checkbox
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Text
        {
            get
            {
                return this.mText;
            }
            set
            {
                if (mText != value)
                {
                    this.mText = value;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Indica se la voce è selezionata o meno
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // Only a real change notifies, so setting true on an item that is already selected
                // does not re-run EnumCollection's uncheck-others handling.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Indica se la voce è disabilitata o meno
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
            // The setter is internal, so code outside this assembly cannot assign it directly.
            internal set
            {
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    NotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Indica se il checbox è una colonna della querybuilder
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsBrowsing
        {
            get
            {
                return mIsBrowsing;
            }
            set
            {
                if (mIsBrowsing != value)
                {
                    mIsBrowsing = value;
                    NotifyPropertyChanged("IsBrowsing");
                }
            }
        }

        /// <summary>
        /// Indica se la voce è visibile o meno
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return mIsVisible;
            }
            internal set
            {
                if (mIsVisible != value)
                {
                    mIsVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }
        #endregion

        /// <summary>
        /// Parameterless form for external callers; the text starts as an empty string rather than
        /// null.
        /// </summary>
        public CheckItem()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Writes the fields directly, so construction raises no PropertyChanged.
        /// </summary>
        internal CheckItem(string text)
        {
            this.mText = text;
            this.mIsSelected = false;
        }
                      
        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Copies text, binding path, selection, read-only and visibility state, while
            // IsBrowsing stays at its default false; the copy has no subscribers yet, so the
            // initializer's setters raise nothing.
            return new CheckItem(this.Text)
            {
                Property = this.Property,
                IsSelected = this.IsSelected,
                IsReadOnly = this.IsReadOnly,
                IsVisible = this.IsVisible
            };
        }

        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// Backing delegate for the explicitly implemented PropertyChanged; subclasses raise it
        /// through NotifyPropertyChanged.
        /// </summary>
        protected event PropertyChangedEventHandler mPropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                mPropertyChanged += value;
            }
            remove
            {
                mPropertyChanged -= value;
            }
        }

        protected void NotifyPropertyChanged(string p)
        {
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        #endregion


        #region IEnumItem
        object IEnumItem.Get(string propertyName)
        {
            switch (propertyName)
            {
                case "IsSelected":
                    return this.IsSelected;
                case "IsReadOnly":
                    return this.IsReadOnly;
                case "IsVisible":
                    return this.IsVisible;
                case "Text":
                    return this.Text;
                case "Value":
                    // Selection is exposed as a number: 1 when selected, 0 when not.
                    return this.IsSelected ? 1 : 0;
                default:
                    // Any other name, including "Id", yields null.
                    return null;
            }
        }

        void IEnumItem.Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "IsSelected":
                    // These are unboxing casts, so the value must be a boxed bool here (and a
                    // boxed int for "Value"); any other type throws InvalidCastException.
                    this.IsSelected = (bool)value;
                    break;
                case "IsReadOnly":
                    this.IsReadOnly = (bool)value;
                    break;
                case "IsVisible":
                    this.IsVisible = (bool)value;
                    break;
                case "Text":
                    // Writes the field and bypasses the Text setter, so this path raises no
                    // PropertyChanged.
                    this.mText = (string)value;
                    break;
                case "Value":
                    // Any positive number selects and zero or negatives deselect, e.g. 5 selects
                    // while 0 and -1 deselect.
                    this.IsSelected = ((int)value) > 0;
                    break;
                default:
                    // Unknown names are ignored without error.
                    break;
            }
        }

        /// <summary>
        /// Valore da analizzare
        /// </summary>
        int IEnumItem.SearchValue
        {
            get
            {
                // Constant for every check item, so EnumCollection.FindByValue(0) returns the
                // first check item and any other value finds none.
                return 0;
            }
        }

        /// <summary>
        /// Name da analizzare
        /// </summary>
        string IEnumItem.SearchName
        {
            get 
            {
                // FindByName therefore matches against the binding path with the "Entity." prefix
                // removed.
                return RealBindingName;
            }
        }
        #endregion
    }
}
