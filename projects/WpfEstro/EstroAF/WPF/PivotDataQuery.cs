/*
 * Keeps one pivot data query window per named item, registered in the application's
 * PivotDataQueries list. Show builds the window asynchronously through WindowFactory on first use,
 * subscribes to its row selection and sets CompleteClose. Later calls reuse the same window. A
 * selected row opens or activates the card named in the event for its primary key. When the window
 * closes, WindowClosed detaches it and removes this item from the list by name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public sealed class PivotDataQueries : ItemList<PivotDataQueryItem>
    { internal PivotDataQueries() : base() { } }
    public sealed class PivotDataQueryItem : IItem
    {
        #region Private Members
        /// <summary>
        /// Set only inside the factory success callback and cleared by WindowClosed or Abort; null
        /// means the next Show creates a new window.
        /// </summary>
        private WindowPivotDataQueryBase mWindowPivotDataQuery;
        private string mItemName;

        #endregion Private Members

        public bool OpenScriptEditor { get; set; }
        #region Constructors

        internal PivotDataQueryItem() : base() { }

        #endregion Constructors

        #region IItem Members

        void RemoveFromCollection()
        {
            EstroApplication.Current.PivotDataQueries.Remove(mItemName);
        }

        /// <summary>
        /// Shared cleanup for a normal close and for a failed creation; the handler and
        /// CompleteClose are cleared before the reference, so the window stops reaching back into
        /// this item.
        /// </summary>
        void WindowClosed()
        {
            if (mWindowPivotDataQuery != null)
            {
                mWindowPivotDataQuery.OnSelectItem -= mWindowDataQuery_OnSelectItem;
                mWindowPivotDataQuery.CompleteClose = null;
            }
            mWindowPivotDataQuery = null;
            RemoveFromCollection();
        }

        public void Show()
        {
            try
            {
                if (mWindowPivotDataQuery == null)
                {
                    WindowFactory.CreateWindowAsync<WindowPivotDataQueryBase>(mItemName, new Action<WindowPivotDataQueryBase>(w =>
                    {
                        mWindowPivotDataQuery = w;
                        mWindowPivotDataQuery.OnSelectItem += mWindowDataQuery_OnSelectItem;
                        mWindowPivotDataQuery.CompleteClose = WindowClosed;
                        mWindowPivotDataQuery.ShowItem();
                    }), new Action<Exception>(e =>
                    {
                        UserMessage.Show(e);
                        if (mWindowPivotDataQuery != null)
                            mWindowPivotDataQuery.Close();
                        else WindowClosed();
                    }));
                }
                else
                {
                    mWindowPivotDataQuery.ShowItem();
                }
            }
            catch (Exception exception)
            {
                if (mWindowPivotDataQuery != null)
                    mWindowPivotDataQuery.Close();
                else WindowClosed();
                throw;
            }
        }

        /// <summary>
        /// Errors raised while starting the card are shown as a nested or external dialog over the
        /// query window, or in a standalone host message if the window is already gone.
        /// </summary>
        void mWindowDataQuery_OnSelectItem(object source, DataQuerySelectedItemArg e)
        {
            try { ShowItem(e.ItemName, e.PrimaryKeyValue); }
            catch (Exception ex)
            {
                if (mWindowPivotDataQuery != null)
                    mWindowPivotDataQuery.ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
                else
                {
                    var msg = new WindowHostMessage();
                    msg.ShowException(ex);
                }
            }
        }

        void ShowItem(string itemName, object primaryKeyValue)
        {
            if (string.IsNullOrEmpty(itemName) || primaryKeyValue == null) return;

            // The card is opened asynchronously; its Show receives the key, and later failures are
            // reported in the query window.
            EstroApplication.Current.CreateCardOrActiveCardAsync(itemName, r => r.Show(primaryKeyValue), e =>
            {
                mWindowPivotDataQuery.ShowUserMessage(e, () => { }, DialogWindowMode.NestedOrExternal);
            });
        }

        public void Close()
        {
            if (mWindowPivotDataQuery != null)
                mWindowPivotDataQuery.Close();
        }

        /// <summary>
        /// Drops the window reference without removing the item from PivotDataQueries.
        /// </summary>
        public void Abort()
        {
            if (mWindowPivotDataQuery != null)
                mWindowPivotDataQuery.Abort();
            mWindowPivotDataQuery = null;
        }

        public string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }
        #endregion IItem Members
    }
}
