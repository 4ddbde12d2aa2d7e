/*
 * Describes one combobox entry with an integer value, a text and an optional image, given either
 * as ImageUri or as ImageAssembly plus ImageName. The selection, read-only and visibility flags,
 * and ImageUri, raise PropertyChanged only on a real change; EnumCollection relies on the
 * IsSelected notification to apply its selection rule. Text, Value, ImageAssembly and ImageName
 * change silently. The IEnumItem members expose the same data by string key, search by Value and
 * report an empty SearchName.
 */
using System;
using System.ComponentModel;
using System.Resources;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{    
    /// <summary>
    /// Voce di una combobox con associata una uri alle risorse o a un'immagine
    /// </summary>
    public class GraphicComboItem : IEnumItem, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// The image fields start null, so HasUri is false until a Uri is assigned.
        /// </summary>
        private Uri mImageUri = null;
        private string mText = null;
        private int mValue;
        private bool mIsSelected = false;
        private bool mIsReadOnly = false;
        private bool mIsVisible = true;

        /// <summary>
        /// The default item has value 0 and empty text.
        /// </summary>
        public GraphicComboItem() : this(0, string.Empty)
        {
        }

        /// <summary>
        /// Writes the fields directly, so nothing is notified during construction.
        /// </summary>
        internal GraphicComboItem(int value, string text)
        {
            this.mValue = value;
            this.mText = text;
        }

        /// <summary>
        /// Indirizzo dell'immagine.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Uri ImageUri
        {
            get
            {
                return mImageUri;
            }
            set
            {
                // Uri's != compares by value, so assigning an equal Uri instance raises nothing.
                if (mImageUri != value)
                {
                    mImageUri = value;
                    NotifyPropertyChanged("ImageUri");
                }
            }
        }
       
        /// <summary>
        /// Gets or sets the image assembly name.
        /// </summary>
        /// <value>
        /// The image assembly name.
        /// </value>
        public string ImageAssembly
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the image (relative path).
        /// </summary>
        /// <value>
        /// The name of the image.
        /// </value>
        public string ImageName
        {
            get;
            set;
        }

        /// <summary>
        /// Indica se il combo contiene un URI
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasUri
        {
            get
            {
                // True only for a non-null Uri whose AbsolutePath is not empty.
                return mImageUri != null && !string.IsNullOrEmpty(mImageUri.AbsolutePath);
            }
        }

        /// <summary>
        /// Testo del combobox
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
                // No notification, so bound views are not told about text changes made here; the
                // Value setter below behaves the same way.
                this.mText = value;
            }
        }

        /// <summary>
        /// Valore del combobox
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
                this.mValue = value;
            }
        }

        /// <summary>
        /// Indica se la voce è selezionata nella combobox
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // Only real changes notify, so EnumCollection's uncheck-others step does not
                // re-run for an item that is already selected.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Indica se la voce è solo visualizzabile o anche modificabile
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
            // Public setter here, unlike the internal setters of CheckItem and RadioItem.
            set
            {
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    NotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Indica se la voce è visibile o meno nella combobox
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return mIsVisible;
            }
            set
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
                // Value as a string, e.g. 42 gives "42".
                return Convert.ToString(this.mValue);
            }
        }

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
            // Copies value, text, image names and read-only/visibility state; IsSelected and
            // ImageUri are not copied, so the clone starts unselected and with no Uri.
            return new GraphicComboItem(this.Value, this.Text)
            {
                ImageAssembly = this.ImageAssembly,
                ImageName = this.ImageName,
                IsReadOnly = this.IsReadOnly,
                IsVisible = this.IsVisible
            };
        }

        #endregion

        #region IEnumItem
        object IEnumItem.Get(string propertyName)
        {
            switch (propertyName)
            {
                // "Id" returns the string form and "Value" the boxed int.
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
                    // Unknown names, including "ImageUri", yield null.
                    return null;
            }
        }

        void IEnumItem.Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "IsSelected":
                    // Unboxing casts: a non-bool value throws InvalidCastException here, as does a
                    // non-int for "Value".
                    this.IsSelected = (bool)value;
                    break;
                case "IsReadOnly":
                    this.IsReadOnly = (bool)value;
                    break;
                case "IsVisible":
                    this.IsVisible = (bool)value;
                    break;
                case "Text":
                    // Sets the field directly; the Text setter would not notify either.
                    this.mText = (string)value;
                    break;
                case "Value":
                    // Unboxing needs the exact type, so a boxed long, for example, throws.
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
                // EnumCollection.FindByValue matches combo items on this value.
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
                // Always empty, so FindByName("") returns the first item, any other name finds
                // nothing, and SelectedName is empty even when an item is selected.
                return string.Empty; 
            }
        }
        #endregion

       
    }
}
