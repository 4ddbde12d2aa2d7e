/*
 * A descriptor for list-like controls. It stores the current item and the UI-side current item,
 * the hidden columns, the detail item name, and callbacks for position changes and for opening and
 * closing a detail. The callback properties add handlers instead of replacing them. Code that
 * holds the store or trusted-setter interfaces writes internal state by string keys, while public
 * callers only read CurrentItem.
 */
using System;
using System.Data;

namespace Pellarex.EstroAF.Core
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ListControlDescriptorBase : ControlDescriptor, IItemsControlDescriptor, ITrustedSetterDescriptor, IDetailControlDescriptor, IControlDescriptorStore
    {
        #region Public Variables

        private object mCurrentItem;
        private object mUICurrentItem;
        private string mDetailItemName;
        private Action<OpenDetailArg> mOnDetailGetEntity;
        private Action<object> mOnDetailClose;
        private DataTable mScriptSource;
        private string mScriptCurrentPositionChanged;
        private Action<CurrentPositionArg> mCurrentPositionChanged;

        private Items.ItemList<String> mHiddenColumns = new Items.ItemList<String>();

        /// <summary>
        /// Assigning a non-null action adds it to the existing ones. Setting A and then B makes one
        /// call run A first and then B. Assigning null removes every handler at once.
        /// </summary>
        public Action<CurrentPositionArg> CurrentPositionChanged
        {
            get { return mCurrentPositionChanged; }
            set
            {
                if (value != null)
                {
                    Action<CurrentPositionArg> currentDelegate = null;
                    if (mCurrentPositionChanged == null)
                    {
                        mCurrentPositionChanged = value;
                    }
                    else
                    {
                        currentDelegate = mCurrentPositionChanged;
                        mCurrentPositionChanged = new Action<CurrentPositionArg>((a) => { currentDelegate(a); value(a); });
                    }
                }
                else
                {
                    mCurrentPositionChanged = null;
                }
            }
        }

        /// <summary>
        /// Public callers can only read this. Only IControlDescriptorStore can write it.
        /// </summary>
        public object CurrentItem
        {
            get { return mCurrentItem; }
        }

        public Items.ItemList<String> HiddenColumns
        {
            get { return mHiddenColumns; }
        }
        object IItemsControlDescriptor.CurrentItem
        {
            get { return mCurrentItem; }
        }
        #endregion

        #region Properties

        public string DetailItemName
        {
            get { return mDetailItemName; }
            set
            {
                if (mDetailItemName != value)
                {
                    mDetailItemName = value;
                    RaiseNotifyPropertyChanged("DetailItemName");
                }
            }
        }

        /// <summary>
        /// Delegato per gestire l'evento di apertura del dettaglio.
        /// </summary>
        public Action<OpenDetailArg> OnDetailGetEntity
        {
            // Uses the same chaining rule as CurrentPositionChanged: a non-null value appends
            // after the current handlers, and null clears all of them.
            get { return mOnDetailGetEntity; }
            set
            {
                if (value != null)
                {
                    Action<OpenDetailArg> onDetailGetEntity = null;
                    if (mOnDetailGetEntity == null)
                    {
                        mOnDetailGetEntity = value;
                    }
                    else
                    {
                        onDetailGetEntity = mOnDetailGetEntity;
                        mOnDetailGetEntity = new Action<OpenDetailArg>((a) => { onDetailGetEntity(a); value(a); });
                    }
                }
                else
                {
                    mOnDetailGetEntity = null;
                }
            }
        }

        public Action<object> OnDetailClose
        {
            get { return mOnDetailClose; }
            set
            {
                if (value != null)
                {
                    Action<object> onDetailClose;
                    if (mOnDetailClose == null)
                    {
                        mOnDetailClose = value;
                    }
                    else
                    {
                        onDetailClose = mOnDetailClose;
                        mOnDetailClose = new Action<object>((x) => { onDetailClose(x); value(x); });
                    }
                }
                else
                {
                    mOnDetailClose = null;
                }
            }
        }

        /// <summary>
        /// Written only through the store interface or the "UICurrentItem" trusted key. Nothing
        /// here raises a notification when it changes.
        /// </summary>
        object IControlDescriptorStore.UICurrentItem
        {
            get { return mUICurrentItem; }
            set { mUICurrentItem = value; }
        }

        object IControlDescriptorStore.CurrentItem
        {
            get { return mCurrentItem; }
            set { mCurrentItem = value; }
        }


        /// <summary>
        /// Keys handled here return null. Keys not listed go to the base implementation, and its
        /// return value is passed back.
        /// </summary>
        internal override object SetTrustedProperty(string key, object par)
        {
            switch (key)
            {
                case "HiddenColumns":
                    // This replaces the list instance entirely, so references to HiddenColumns
                    // obtained earlier keep pointing to the old list.
                    mHiddenColumns = (Items.ItemList<String>)par;
                    break;
                case "CurrentItem":
                    // The current item cannot be set through this channel.
                    throw new NotSupportedException();
                case "UICurrentItem":
                    mUICurrentItem = par;
                    break;
                case "Script@Source":
                    mScriptSource = (DataTable)par;
                    // Only the script source raises a change notification. The script text for
                    // position changes is stored silently.
                    RaiseNotifyPropertyChanged("Script@Source");
                    break;
                case "Script@CurrentPositionChanged":
                    mScriptCurrentPositionChanged = (string)par;
                    break;
                default:
                    return base.SetTrustedProperty(key, par);
            }

            return null;
        }

        /// <summary>
        /// Only the two script keys are answered locally; every other key goes to the base.
        /// </summary>
        internal override object GetTrustedProperty(string key)
        {
            switch (key)
            {
                case "Script@Source":
                    return mScriptSource;
                case "Script@CurrentPositionChanged":
                    return mScriptCurrentPositionChanged;
                default:
                    return base.GetTrustedProperty(key);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets CurrentPositionChanged through its setter with null, which drops the whole chain of
        /// handlers. HiddenColumns is null afterwards.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();
            ((IDisposable)HiddenColumns).Dispose();
            mHiddenColumns = null;
            CurrentPositionChanged = null;
            mCurrentItem = null;
        }

        #endregion
    }
}
