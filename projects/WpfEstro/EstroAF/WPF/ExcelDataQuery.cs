/*
 * Keeps one Excel data query window per named item and ties it to the application's data query
 * list. Show creates the window asynchronously through WindowFactory on first use. It hooks the
 * window's row selection and close callback, then reuses the window on later calls. Selecting a
 * row opens or activates a card for that item and key. Closing the window runs WindowClosed, which
 * unhooks the window and removes the item from EstroApplication.Current.DataQueries by name.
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
    public sealed class ExcelDataQueries : ItemList<ExcelDataQueryItem>
    { internal ExcelDataQueries() : base() { } }
    public class ExcelDataQueryItem : IItem
    {
        #region Private Members
        /// <summary>
        /// Null until the factory callback delivers the window, and null again after the window
        /// closes or is aborted; Show relies on this to decide between creating and reusing.
        /// </summary>
        private WindowExcelDataQueryBase mWindowExcelDataQuery;
        private string mItemName;

        #endregion Private Members

        public bool OpenScriptEditor { get; set; }
        #region Constructors

        internal ExcelDataQueryItem() : base() { }

        #endregion Constructors

        #region IItem Members

        void RemoveFromCollection()
        {
            EstroApplication.Current.DataQueries.Remove(mItemName);
        }

        /// <summary>
        /// Runs as the window's CompleteClose callback and on creation failure; detaching both
        /// hooks stops the closed window from calling back into this item.
        /// </summary>
        void WindowClosed()
        {
            if (mWindowExcelDataQuery != null)
            {
                mWindowExcelDataQuery.OnSelectItem -= mWindowExcelDataQuery_OnSelectItem;
                mWindowExcelDataQuery.CompleteClose = null;
            }
            mWindowExcelDataQuery = null;
            RemoveFromCollection();
        }

        public void Show()
        {
            try
            {
                if (mWindowExcelDataQuery == null)
                {
                    // Creation completes later, so a second Show before the callback arrives still
                    // sees null and asks the factory again.
                    WindowFactory.CreateWindowAsync<WindowExcelDataQueryBase>(mItemName, new Action<WindowExcelDataQueryBase>(w =>
                    {
                        mWindowExcelDataQuery = w;
                        mWindowExcelDataQuery.OnSelectItem += mWindowExcelDataQuery_OnSelectItem;
                        mWindowExcelDataQuery.CompleteClose = WindowClosed;
                        mWindowExcelDataQuery.ShowItem();
                    }), new Action<Exception>(e =>
                    {
                        UserMessage.Show(e);
                        if (mWindowExcelDataQuery != null)
                            mWindowExcelDataQuery.Close();
                        else WindowClosed();
                    }));
                }
                else
                {
                    mWindowExcelDataQuery.ShowItem();
                }
            }
            catch (Exception exception)
            {
                // Failures thrown by the factory call itself are closed or cleaned up the same way
                // as asynchronous failures, then rethrown to the caller.
                if (mWindowExcelDataQuery != null)
                    mWindowExcelDataQuery.Close();
                else WindowClosed();
                throw;
            }
        }

        void mWindowExcelDataQuery_OnSelectItem(object source, ExcelDataQuerySelectedItemArg e)
        {
            try { ShowItem(e.ItemName, e.PrimaryKeyValue); }
            catch (Exception ex)
            {
                if (mWindowExcelDataQuery != null)
                    mWindowExcelDataQuery.ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
                else
                {
                    var msg = new WindowHostMessage();
                    msg.ShowException(ex);
                }
            }
        }

        void ShowItem(string itemName, object primaryKeyValue)
        {
            // Rows without an item name or key open nothing.
            if (string.IsNullOrEmpty(itemName) || primaryKeyValue == null) return;

            EstroApplication.Current.CreateCardOrActiveCardAsync(itemName, r => r.Show(primaryKeyValue), e =>
            {
                mWindowExcelDataQuery.ShowUserMessage(e, () => { }, DialogWindowMode.NestedOrExternal);
            });
        }

        public void Close()
        {
            if (mWindowExcelDataQuery != null)
                mWindowExcelDataQuery.Close();
        }

        /// <summary>
        /// Unlike Close, this drops the reference without going through WindowClosed, so the item
        /// stays in the collection here.
        /// </summary>
        public void Abort()
        {
            if (mWindowExcelDataQuery != null)
                mWindowExcelDataQuery.Abort();
            mWindowExcelDataQuery = null;
        }

        public string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        #endregion IItem Members
    }
}
