/*
 * Describes a list box control: two flags that allow adding or deleting the empty row, two
 * callback chains, and the current item. Script code sees CurrentItem as read-only. The framework
 * sets it through SetTrustedProperty or through the IControlDescriptorStore members, and only the
 * trusted path raises PropertyChanged. The trusted setter and getter also store a DataTable under
 * the "Script@Source" key and pass every other key to the base class.
 */
using System;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using System.Data;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del ListBoxControl
    /// </summary>    
    public class ListBoxControlDescriptor : ControlDescriptor, ITrustedSetterDescriptor, IItemsControlDescriptor ,IControlDescriptorStore
    {
        /// <summary>
        /// Both flags start true, so adding and deleting are allowed until a script turns them off.
        /// </summary>
        private bool mAllowAddNew = true;
        private bool mAllowDelete = true;
        private object mCurrentItem;
        /// <summary>
        /// mUICurrentItem is written by the UICurrentItem trusted key and by the store interface,
        /// but is read back only through IControlDescriptorStore.
        /// </summary>
        private object mUICurrentItem;
        private DataTable mScriptSource;
        private Action<UserSelectArg> mUserSelect;
        private Action<CurrentPositionArg> mCurrentPositionChanged;

        public ListBoxControlDescriptor()
        {
        }

        /// <summary>
        /// Permette di impostare se l'utente può aggiungere una "riga vuota" se 
        /// il ReadOnly del descrittore del campo è False
        /// Default è True
        /// </summary>
        public bool AllowAddNew
        {
            get { return this.mAllowAddNew; }
            set
            {
                // This setter only raises PropertyChanged and writes nothing to
                // mScriptChangedProperties.
                if (this.mAllowAddNew != value)
                {
                    this.mAllowAddNew = value;
                    RaiseNotifyPropertyChanged("AllowAddNew");
                }
            }
        }

        /// <summary>
        /// Permette di impostare se l'utente può eliminare la "riga vuota" se 
        /// il ReadOnly del descrittore del campo è False
        /// Default è True
        /// </summary>
        public bool AllowDelete
        {
            get { return this.mAllowDelete; }
            set
            {
                if (this.mAllowDelete != value)
                {
                    this.mAllowDelete = value;
                    RaiseNotifyPropertyChanged("AllowDelete");
                }
            }
        }

        /// <summary>
        /// Evento scatenato alla selezione di un oggetto
        /// </summary>
        public Action<UserSelectArg> UserSelect
        {
            get { return mUserSelect; }
            set
            {

                // Non-null values are chained after the existing handler and null clears the
                // chain: assigning A then B makes one call run A and then B.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<UserSelectArg> currentDelegate = null;
                    if (mUserSelect == null)
                    {
                        mUserSelect = value;
                    }
                    else
                    {
                        // The old chain is captured in a local; closing over the field itself
                        // would make the wrapper call itself once the field is overwritten.
                        currentDelegate = mUserSelect;
                        mUserSelect = delegate(UserSelectArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mUserSelect = null;

            }
        }

        /// <summary>
        /// Evento sollevato dopo il cambiamento di posizione dell'item corrente
        /// </summary>
        public Action<CurrentPositionArg> CurrentPositionChanged
        {
            get { return mCurrentPositionChanged; }
            set
            {

                // Same append-or-clear rule as UserSelect; += would pass the combined chain back
                // in and repeat the earlier handlers.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<CurrentPositionArg> currentDelegate = null;
                    if (mCurrentPositionChanged == null)
                    {
                        mCurrentPositionChanged = value;
                    }
                    else
                    {
                        currentDelegate = mCurrentPositionChanged;
                        mCurrentPositionChanged = delegate(CurrentPositionArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mCurrentPositionChanged = null;

            }
        }

        /// <summary>
        /// Proprietà di sola lettura che rappresenta la riga corrente;
        /// Nel caso la riga corrente sia la riga vuota il suo valore è null
        /// </summary>
        public object CurrentItem
        {
            // Returns whatever the framework last stored; the null-for-empty-row rule depends on
            // the caller passing null.
            get { return this.mCurrentItem; }
        }

        #region ITrustedSetterDescriptor Membri di

        internal override object SetTrustedProperty(string key, object par)
        {
            switch (key)
            {
                // Moves only the logical current item and leaves the UI item untouched.
                case "CurrentItem":
                    this.mCurrentItem = par;
                    RaiseNotifyPropertyChanged("CurrentItem");
                    break;
                // Moves both the UI and the logical current item; listeners still see the change
                // as "CurrentItem".
                case "UICurrentItem":
                    mUICurrentItem = par;
                    mCurrentItem = par;
                    RaiseNotifyPropertyChanged("CurrentItem");
                    break;
                case "Script@Source":
                    // The cast throws InvalidCastException for a non-DataTable value; null passes
                    // through and clears the source.
                    mScriptSource = (DataTable)par;
                    RaiseNotifyPropertyChanged("Script@Source");
                    break;
                default:
                    // Unknown keys fall through to the base and its return value is passed back;
                    // handled keys return null.
                    return base.SetTrustedProperty(key, par);
            }
            return null;
        }

        internal override object GetTrustedProperty(string key)
        {
            // Only "Script@Source" is answered here; every other key is resolved by the base
            // class.
            if (key == "Script@Source")
            {
                return mScriptSource;
            }
            return base.GetTrustedProperty(key);

        }

        #endregion

        #region IItemsControlDescriptor Membri di

        /// <summary>
        /// The interface view returns the same field as the public CurrentItem property.
        /// </summary>
        object IItemsControlDescriptor.CurrentItem
        {
            get { return this.mCurrentItem; }
        }

        #endregion

        #region IControlDescriptorStore Membri di

        object IControlDescriptorStore.UICurrentItem
        {
            get
            {
                return mUICurrentItem;
            }
            // These store setters change the fields without raising PropertyChanged, unlike the
            // trusted keys.
            set
            {
                mUICurrentItem = value;
            }
        }

        object IControlDescriptorStore.CurrentItem
        {
            get
            {
                return mCurrentItem;
            }
            set
            {
                // Writing CurrentItem here leaves mUICurrentItem as it was.
                mCurrentItem = value;
            }
        }

        #endregion
    }
}
