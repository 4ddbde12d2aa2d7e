using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Voce di un menu contestuale, letta dalla definizione XML da ContextMenuBuilder. Una voce può
    /// contenere sottovoci.
    /// </summary>
    public class ContextItem : IEnumItem, INotifyPropertyChanged
    {
        #region Member
        private bool mIsReadOnly = true;
        private bool mIsVisible = true;
        private List<ContextItem> mSubItems = new List<ContextItem>();
        #endregion

        #region Properties

        /// <summary>
        /// Identificativo della voce, usato come nome dell'azione.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Testo della voce
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Tasto di scelta rapida della voce
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Modificatori del tasto di scelta rapida (Ctrl, Alt, Shift)
        /// </summary>
        public string Modifiers { get; set; }

        /// <summary>
        /// Immagine della voce, null se non c'è.
        /// </summary>
        public Uri Icon { get; set; }

        public MenuItemType ItemType { get; set; }

        /// <summary>
        /// Sottovoci; mai null.
        /// </summary>
        public List<ContextItem> SubItems
        {
            get
            {
                return mSubItems;
            }
            set
            {
                mSubItems = value ?? new List<ContextItem>();
            }
        }

        /// <summary>
        /// Numero delle sottovoci visibili.
        /// </summary>
        public int VisibleSubItemCount
        {
            get
            {
                return mSubItems.Count(a => a.IsVisible);
            }
        }

        /// <summary>
        /// Come nella definizione XML (attributo IsReadonly): true, il valore predefinito, rende
        /// la voce utilizzabile.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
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
        /// Indica se la voce è visibile o meno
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

        #region IEnumItem Members

        object IEnumItem.Get(string propertyName)
        {
            switch (propertyName)
            {
                case "Id":
                    return this.Id;
                case "Text":
                    return this.Text;
                case "IsReadOnly":
                    return this.IsReadOnly;
                case "IsVisible":
                    return this.IsVisible;
                default:
                    return null;
            }
        }

        void IEnumItem.Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "Text":
                    this.Text = (string)value;
                    break;
                case "IsReadOnly":
                    this.IsReadOnly = (bool)value;
                    break;
                case "IsVisible":
                    this.IsVisible = (bool)value;
                    break;
                default:
                    break;
            }
        }

        int IEnumItem.SearchValue
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Le voci si cercano per Id.
        /// </summary>
        string IEnumItem.SearchName
        {
            get
            {
                return Id;
            }
        }

        #endregion
    }
}
