using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Voce di una lista di elementi visualizzati in una combobox.
    /// </summary>
    public class ComboItem : IEnumItem, INotifyPropertyChanged, ICloneable
    {
        #region Member
        private int mValue;
        private string mText;
        private bool mIsSelected = false;
        private bool mIsReadOnly = false;
        private bool mIsVisible = true;
        #endregion

        public ComboItem()
            : this(0, string.Empty)
        {
        }

        internal ComboItem(int value, string text)
        {
            this.mValue = value;
            this.mText = text;
        }

        #region Properties

        /// <summary>
        /// Testo da visualizzare per la voce
        /// </summary>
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
        /// Valore della voce
        /// </summary>
        public int Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                if (mValue != value)
                {
                    this.mValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        public override string ToString()
        {
            return this.mText;
        }

        /// <summary>
        /// Indica se la voce è selezionata.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Indica se la voce è di sola lettura
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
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

        /// <summary>
        /// Il valore come testo, e.g. Value 3 gives "3": è la chiave usata da HiddenValues e ReadonlyValues.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Id
        {
            get
            {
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
            return new ComboItem(this.Value, this.Text)
            {
                IsSelected = this.IsSelected,
                IsReadOnly = this.IsReadOnly,
                IsVisible = this.IsVisible
            };
        }

        #endregion

        #region IEnumItem Members

        /// <summary>
        /// Unknown names return null.
        /// </summary>
        public object Get(string propertyName)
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
                    return null;
            }
        }

        /// <summary>
        /// Boolean and int entries unbox, so a null or a value of another type throws. Unknown
        /// names are ignored.
        /// </summary>
        public void Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "IsSelected":
                    this.IsSelected = (bool)value;
                    break;
                case "IsReadOnly":
                    this.IsReadOnly = (bool)value;
                    break;
                case "IsVisible":
                    this.IsVisible = (bool)value;
                    break;
                case "Text":
                    this.Text = (string)value;
                    break;
                case "Value":
                    this.Value = (int)value;
                    break;
                default:
                    break;
            }
        }

        int IEnumItem.SearchValue
        {
            get
            {
                return this.Value;
            }
        }

        string IEnumItem.SearchName
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
