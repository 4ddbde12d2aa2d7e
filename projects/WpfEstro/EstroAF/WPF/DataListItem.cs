/*
 * Wraps a data-list window that is created lazily and subscribed to four window events: select,
 * insert, insert-from-template and closing. Selecting or inserting opens a card, or an active card
 * when the list is flagged IsActiveCard, under the same item name, and then hides the list. A
 * close is turned into a hide while that card is still registered, so the list survives for
 * navigation. The navigation methods read CurrentList.PrimaryKeyColumn from the row the window
 * returns and pass it to the callback, giving null when there is no window or no row. WindowClosed
 * unsubscribes everything and removes the item from DataLists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public sealed class DataListItem : IItem
    {
        internal DataListItem()
        {
        }

        public bool OpenScriptEditor { get; set; }

        public void Show()
        {
            // An empty name leaves the current list unchanged.
            Show("");
        }
        public void Show(string listName)
        {
            try
            {
                if (mWindowDataList == null)
                {
                    WindowFactory.CreateWindowAsync<WindowDataList>(mItemName, w =>
                    {
                        mWindowDataList = w;
                        mWindowDataList.CompleteClose = WindowClosed;
                        mWindowDataList.OnSelectItem += mWindowDataList_OnSelectItem;
                        mWindowDataList.OnInsertItem += mWindowDataList_OnInsertItem;
                        mWindowDataList.OnInsertItemFromTemplate += mWindowDataList_OnInsertItemFromTemplate;
                        mWindowDataList.Closing += mWindowDataList_Closing;
                        // The list is selected before ShowItem so the window opens on it.
                        if (!string.IsNullOrEmpty(listName)) mWindowDataList.SetCurrentList(listName);
                        mWindowDataList.ShowItem();

                    }, e =>
                    {
                        // On creation failure the error is shown. If no window was assigned,
                        // WindowClosed unregisters the item directly.
                        UserMessage.Show(e);
                        if (mWindowDataList != null)
                            mWindowDataList.Close();
                        else
                            WindowClosed();
                    });
                }
                else
                {
                    // A reused window can be switched to another list before being shown again.
                    if (!string.IsNullOrEmpty(listName))
                        mWindowDataList.SetCurrentList(listName);
                    mWindowDataList.ShowItem();
                }

            }
            catch
            {
                // Cleanup for synchronous failures, then the exception is rethrown.
                if (mWindowDataList != null)
                    mWindowDataList.Close();
                else
                    WindowClosed();
                throw;
            }
        }
        /// <summary>
        /// lastPkValueDeleted is handed to the window, which picks the row. The callback receives
        /// that row's primary-key value, or null when no row comes back. With no window, it gets
        /// null immediately.
        /// </summary>
        public void GetFirstPrimaryKeyAsync(object lastPkValueDeleted, Action<object> callback)
        {
            object primaryKeyValue = null;
            if (mWindowDataList != null)
            {
                mWindowDataList.GetFirstItemAsync(lastPkValueDeleted, (row) =>
                {
                    if (row != null)
                        primaryKeyValue = row[mWindowDataList.CurrentList.PrimaryKeyColumn];
                    callback(primaryKeyValue);
                });
            }
            else
                callback(null);
        }
        /// <summary>
        /// Same pattern for the row before the current one.
        /// </summary>
        public void GetPreviousPrimaryKeyAsync(Action<object> callback)
        {
            object primaryKeyValue = null;
            if (mWindowDataList != null)
            {
                mWindowDataList.GetPreviousItemAsync((row) =>
                {
                    if (row != null)
                        primaryKeyValue = row[mWindowDataList.CurrentList.PrimaryKeyColumn];
                    callback(primaryKeyValue);
                });
            }
            else
                callback(null);
        }
        /// <summary>
        /// Same pattern for the row after the current one.
        /// </summary>
        public void GetNextPrimaryKeyAsync(Action<object> endCallback)
        {
            object primaryKeyValue = null;
            if (mWindowDataList != null)
            {
                mWindowDataList.GetNextItemAsync((row) =>
                {
                    if (row != null)
                        primaryKeyValue = row[mWindowDataList.CurrentList.PrimaryKeyColumn];
                    endCallback(primaryKeyValue);
                });
            }
            else
                endCallback(null);
        }
        /// <summary>
        /// Reads the key of the current row. Null comes back for no row or no window.
        /// </summary>
        public void GetCurrentPrimaryKeyAsync(Action<object> callback)
        {
            if (mWindowDataList != null)
                mWindowDataList.GetCurrentItemAsync((row) =>
                {
                    object primaryKeyValue = null;
                    if (row != null)
                        primaryKeyValue = row[mWindowDataList.CurrentList.PrimaryKeyColumn];
                    callback(primaryKeyValue);
                });
            else
                callback(null);
        }
        /// <summary>
        /// False whenever no window exists.
        /// </summary>
        public bool CanShowPrevious()
        {
            return mWindowDataList != null && mWindowDataList.CanShowPrevious();
        }
        public bool CanShowNext()
        {
            return mWindowDataList != null && mWindowDataList.CanShowNext();
        }
        /// <summary>
        /// The close is cancelled and the window hidden while a card of the matching kind is
        /// registered under this name. Example: for a list flagged IsActiveCard, an entry "Orders"
        /// in ActiveCards makes the list hide instead of close. With no such entry, the close
        /// proceeds and CompleteClose later runs WindowClosed.
        /// </summary>
        private void mWindowDataList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mWindowDataList == null)
                return;
            if (mWindowDataList.IsActiveCard)
            {
                if (EstroApplication.Current.ActiveCards.Contains(mItemName))
                {
                    e.Cancel = true;
                    Hide();
                }
            }
            else
            {
                if (EstroApplication.Current.Cards.Contains(mItemName))
                {
                    e.Cancel = true;
                    Hide();
                }
            }
        }
        /// <summary>
        /// No primary key is passed, and the template name selects the model-based insert path.
        /// </summary>
        private void mWindowDataList_OnInsertItemFromTemplate(object source, InsertItemFromTemplateEventArgs e)
        {
            var templateName = e.TemplateName;
            ShowCardOrActiveCard(null, templateName);
        }
        /// <summary>
        /// The callback runs at once when there is no window to refresh.
        /// </summary>
        public void RefreshAndRepositionAsync(object primaryKey, Action callback)
        {
            if (mWindowDataList != null)
                mWindowDataList.RefreshAndRepositionAsync(primaryKey, callback);
            else
                callback();
        }
        private void mWindowDataList_OnInsertItem(object source, EventArgs e)
        {
            ShowCardOrActiveCard(null, null);
        }
        /// <summary>
        /// A null row yields a null key, so the card is opened empty. A row missing the key column
        /// raises an error that is shown in the list window.
        /// </summary>
        private void mWindowDataList_OnSelectItem(object source, SelectedRowEventArgs e)
        {
            try
            {
                object primaryKeyValue = null;
                if (e.Row != null)
                {
                    if (!e.Row.Table.Columns.Contains(mWindowDataList.CurrentList.PrimaryKeyColumn))
                        throw new Exception(string.Format("Chiave primaria {0} non presente nell'elenco.", mWindowDataList.CurrentList.PrimaryKeyColumn));
                    primaryKeyValue = e.Row[mWindowDataList.CurrentList.PrimaryKeyColumn];
                }
                ShowCardOrActiveCard(primaryKeyValue, null);
            }
            catch (Exception ex)
            {
                if (mWindowDataList != null)
                    mWindowDataList.ShowUserMessage(ex, () => { });
                else
                {
                    WindowHostMessage w = new WindowHostMessage();
                    w.ShowException(ex);
                }

            }
        }
        /// <summary>
        /// The active-card path ignores templateName. Only a regular card can be opened from a
        /// template.
        /// </summary>
        private void ShowCardOrActiveCard(object primaryKeyValue, string templateName)
        {
            EstroApplication.Current.SetWaitCursor();
            try
            {
                if (mWindowDataList.IsActiveCard)
                {
                    EstroApplication.Current.CreateActiveCardAsync(mItemName, r =>
                    {
                        r.Show(primaryKeyValue);
                    }, ex =>
                    {
                        mWindowDataList.ShowUserMessage(ex, () =>
                        {

                        });

                    });
                }
                else
                {
                    EstroApplication.Current.CreateCardAsync(mItemName, r =>
                    {
                        if (!string.IsNullOrEmpty(templateName))
                        {
                            // Template insert: no primary key, plus a CardClientParam asking for
                            // InsertModel with the chosen template.
                            CardClientParam cardClientParam = new CardClientParam()
                            {
                                CardAction = CardAction.InsertModel,
                                TemplateName = templateName
                            };
                            r.Show(null, cardClientParam);
                        }
                        else
                        {
                            r.Show(primaryKeyValue);
                        }
                    }, ex =>
                    {
                        mWindowDataList.ShowUserMessage(ex, () =>
                        {

                        });

                    });
                }
                // The list is hidden right after card creation is started, without waiting for it
                // to finish. Closing the card later closes this list through the DataLists lookup
                // by name.
                var currentList = EstroApplication.Current.DataLists[mItemName];
                if (currentList != null)
                    currentList.Hide();
            }
            catch (Exception ex)
            {
                mWindowDataList.ShowUserMessage(ex, () =>
                {

                });
            }
        }
        /// <summary>
        /// Removes every handler and delegate added at creation, so the window no longer calls into
        /// this item, then unregisters it.
        /// </summary>
        private void WindowClosed()
        {
            if (mWindowDataList != null)
            {
                mWindowDataList.CompleteClose = null;
                mWindowDataList.OnSelectItem -= mWindowDataList_OnSelectItem;
                mWindowDataList.OnInsertItem -= mWindowDataList_OnInsertItem;
                mWindowDataList.OnInsertItemFromTemplate -= mWindowDataList_OnInsertItemFromTemplate;
                mWindowDataList.Closing -= mWindowDataList_Closing;
            }
            mWindowDataList = null;
            RemoveFromCollection();
        }
        private void RemoveFromCollection()
        {
            EstroApplication.Current.DataLists.Remove(mItemName);
        }
        public void UpdateTemplateList(List<TemplateEntity> templateList)
        {
            if (mWindowDataList != null)
            {
                mWindowDataList.Config.Templates = templateList;
                // HasTemplate is true only for a non-null list with at least one entry. Example:
                // an empty list gives false and hides the template choice.
                mWindowDataList.Config.HasTemplate = templateList != null && templateList.Count > 0;
                mWindowDataList.InvalidateTemplatePanel();
            }
        }
        public void UpdateDefaultTemplateItem(string defaultTemplateName)
        {
            if (mWindowDataList != null)
            {
                // All flags are cleared first. DefaultTemplateName changes only when the name
                // matches a template, but the panel is redrawn in either case.
                mWindowDataList.Config.Templates.ForEach(a => a.TemplateDefault = false);
                var item = mWindowDataList.Config.Templates.Where(a => a.TemplateName == defaultTemplateName).FirstOrDefault();
                if (item != null)
                {
                    item.TemplateDefault = true;
                    mWindowDataList.Config.DefaultTemplateName = defaultTemplateName;
                }
                mWindowDataList.InvalidateTemplatePanel();
            }
        }
        /// <summary>
        /// Toggle with the same rules as the card version. A marked default is cleared; otherwise
        /// the first shared template by TemplateName becomes default, or everything is reset when
        /// no template is shared.
        /// </summary>
        public void ClearDefaultTemplate()
        {
            if (mWindowDataList != null)
            {
                var item = mWindowDataList.Config.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                if (item == null)
                {
                    // Shared templates are those whose User is null, empty or whitespace.
                    var userTemplate = mWindowDataList.Config.Templates.Where(a => string.IsNullOrWhiteSpace(a.User)).ToList().Count;
                    if (userTemplate > 0)
                    {
                        var elements = mWindowDataList.Config.Templates.Where(a => string.IsNullOrWhiteSpace(a.User)).ToList().OrderBy(b => b.TemplateName).ToArray()[0];
                        elements.TemplateDefault = true;
                        mWindowDataList.Config.DefaultTemplateName = elements.TemplateName;
                    }
                    else
                    {
                        mWindowDataList.Config.Templates.ForEach(a => a.TemplateDefault = false);
                        mWindowDataList.Config.DefaultTemplateName = string.Empty;
                    }
                }
                else
                {
                    mWindowDataList.Config.Templates.ForEach(a => a.TemplateDefault = false);
                    mWindowDataList.Config.DefaultTemplateName = string.Empty;
                }
                mWindowDataList.InvalidateTemplatePanel();
            }
        }
        public void Close()
        {
            if (mWindowDataList != null)
                mWindowDataList.Close();
        }
        /// <summary>
        /// Closes the window and drops the reference at once, without waiting for CompleteClose.
        /// </summary>
        public void Abort()
        {
            if (mWindowDataList != null)
                mWindowDataList.Close();
            mWindowDataList = null;
        }
        /// <summary>
        /// Only hides the window. The window stays alive and the item stays registered in
        /// DataLists.
        /// </summary>
        public void Hide()
        {
            if (mWindowDataList != null)
                mWindowDataList.Hide();
        }
        string mItemName;
        public string ItemName
        {
            get
            {
                return mItemName;
            }
            set
            {
                mItemName = value;
            }
        }

        WindowDataList mWindowDataList;
    }
}
