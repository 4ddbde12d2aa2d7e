/*
 * Represents one radio-button entry with an integer value and a text, plus selection, read-only
 * and visibility flags that raise PropertyChanged only when they change. An EnumCollection
 * subscribed to these items reacts to "IsSelected", which is how selecting one radio item clears
 * the others. Assignments to Value pass through the virtual ValidateValue, so a subclass can
 * adjust the stored number. The IEnumItem members expose the same data by string key and search by
 * Value.
 */
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Voce di una lista di elementi visualizzati sotto forma di radiobuttons.
    /// </summary>
    public class RadioItem : IEnumItem, INotifyPropertyChanged, ICloneable
    {
        #region Member
        private int mValue;
        private string mText;
        /// <summary>
        /// Protected, so a subclass can change selection by writing the field without raising
        /// PropertyChanged, and therefore without the collection's uncheck-others handling.
        /// </summary>
        protected bool mIsSelected = false;
        private bool mIsReadOnly = false;
        private bool mIsVisible = true;
        #endregion

        /// <summary>
        /// The default entry has value 0 and empty text.
        /// </summary>
        public RadioItem()
            : this(0, string.Empty)
        {

        }

        /// <summary>
        /// Writes mValue directly, so a value given here does not pass through ValidateValue; Clone
        /// uses this constructor and so copies the stored value as it is.
        /// </summary>
        internal RadioItem(int value, string text)
        {
            this.mValue = value;
            this.mText = text;
        }

        #region Properties

        /// <summary>
        /// Testo da visualizzare per il radiobutton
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
                // Text changes raise no PropertyChanged.
                this.mText = value;
            }
        }

        /// <summary>
        /// Valore del radiobutton
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                // Stores whatever ValidateValue returns, so a subclass can clamp or replace the
                // value; no notification is raised.
                this.mValue = ValidateValue(value);
            }
        }

        protected virtual int ValidateValue(int value)
        {
            // The base version keeps the value unchanged, e.g. 7 stays 7.
            return value;
        }

        public override string ToString()
        {
            // Returns the text, so converting the item to a string shows its label, or null when
            // the text is null.
            return this.mText;
        }

        /// <summary>
        /// Indica se il radiobutton è selezionato.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // The equality guard means assigning the same value twice raises at most one
                // event.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Indica se il radiobutton è di sola lettura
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
        /// Indica se l'oggetto è visibile o meno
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
       
               
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Id
        {
            get
            {
                // Value as a string, e.g. 3 gives "3".
                return Convert.ToString(this.mValue);
            }
        }
        #endregion
        
        #region INotifyPropertyChanged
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

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Unlike GraphicComboItem, the selection is copied too; the clone has no subscribers,
            // so the initializer raises nothing.
            return new RadioItem(this.Value, this.Text)
            {
                IsSelected = this.IsSelected,
                IsReadOnly = this.IsReadOnly,
                IsVisible = this.IsVisible
            };
        }

        #endregion

        #region IEnumItem Members

        object IEnumItem.Get(string propertyName)
        {
            switch (propertyName)
            {
                case "Id":
                    return this.Id;
                case "IsSelected":
                    return this.IsSelected;
                case "IsReadOnly":
                    return this.IsReadOnly;
                case "IsVisible":
                    return this.IsVisible;
                case "Text":
                    return this.Text;
                case "Value":
                    return this.Value;
                default:
                    // Unknown names yield null.
                    return null;
            }
        }

        void IEnumItem.Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "IsSelected":
                    // Unboxing casts throw InvalidCastException for values of any other type.
                    this.IsSelected = (bool)value;
                    break;
                case "IsReadOnly":
                    this.IsReadOnly = (bool)value;
                    break;
                case "IsVisible":
                    this.IsVisible = (bool)value;
                    break;
                case "Text":
                    this.mText = (string)value;
                    break;
                case "Value":
                    // Goes through the Value setter, so ValidateValue applies here, unlike the
                    // "Text" case, which writes the field.
                    this.Value = (int)value;
                    break;
                default:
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
                // EnumCollection.FindByValue matches radio items on this value.
                return this.Value;
            }
        }

        /// <summary>
        /// Name da analizzare
        /// </summary>
        string IEnumItem.SearchName
        {
            get 
            {
                // Always empty, so FindByName and SelectedName cannot tell radio items apart.
                return string.Empty; 
            }
        }

        #endregion

     

       
        
    }

}
