/*
 * Wraps a single card window, creating it lazily through WindowFactory on the first Show and
 * reusing it on later calls. On close it unregisters the item from EstroApplication.Current.Cards
 * and closes the data list with the same name. It also edits the default-template flags in the
 * window's Config: one method marks a named template, and the other toggles the default off, or
 * back on, choosing the first shared template by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.WPF
{
    public sealed class CardItem : IItem, ICardItem
    {
        internal CardItem()
        {
        }
        WindowCardBase mWindowCard;
        public CardStatus Status
        {
            get
            {
                if (mWindowCard != null)
                    return mWindowCard.Status;
                return CardStatus.Invalid;
            }
        }
        public bool IsVisible
        {
            get
            {
                return mWindowCard != null && mWindowCard.IsVisible;
            }
        }
        public bool OpenScriptEditor { get; set; }
        public void Activate()
        {
            if (mWindowCard.WindowState == System.Windows.WindowState.Minimized)
                mWindowCard.WindowState = System.Windows.WindowState.Normal;
            mWindowCard.Activate();
        }
        public void Show()
        {
            Show(null);
        }
        /// <summary>
        /// The first call only starts asynchronous creation. Later calls reuse the window,
        /// replacing ClientParam before ShowItem so the window reads the new parameter.
        /// </summary>
        public void Show(object primaryKey, object clientParam = null)
        {
            try
            {
                if (mWindowCard == null)
                {
                    WindowFactory.CreateWindowAsync<WindowCardBase>(mItemName, w =>
                    {
                        mWindowCard = w;
                        mWindowCard.CompleteClose = WindowClosed;
                        mWindowCard.ClientParam = clientParam;
                        mWindowCard.ShowItem(primaryKey);
                    }, e =>
                    {
                        // On failure the error is shown. If no window was assigned, WindowClosed
                        // runs directly so the item still leaves Cards.
                        UserMessage.Show(e);
                        if (mWindowCard != null)
                            mWindowCard.Close();
                        else
                            WindowClosed();
                    });
                }
                else
                {
                    mWindowCard.ClientParam = clientParam;
                    mWindowCard.ShowItem(primaryKey);
                }
            }
            catch
            {
                // Cleanup for synchronous failures, then the exception is rethrown unchanged.
                if (mWindowCard != null)
                    mWindowCard.Close();
                else
                    WindowClosed();
                throw;
            }
        }
        private void RemoveFromCollection()
        {
            EstroApplication.Current.Cards.Remove(mItemName);
        }
        /// <summary>
        /// Clears the window's delegate and parameter, drops the reference, unregisters by name and
        /// closes the matching data list.
        /// </summary>
        private void WindowClosed()
        {
            if (mWindowCard != null)
            {
                mWindowCard.ClientParam = null;
                mWindowCard.CompleteClose = null;
            }
            mWindowCard = null;
            RemoveFromCollection();
            if (EstroApplication.Current.DataLists.Contains(mItemName))
                EstroApplication.Current.DataLists[mItemName].Close();
        }
        public void Close()
        {
            if (mWindowCard != null)
                mWindowCard.Close();
        }
        public void Abort()
        {
            if (mWindowCard != null)
                mWindowCard.Abort();
            // Drops the reference immediately instead of waiting for CompleteClose.
            mWindowCard = null;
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

        public void UpdateDefaultTemplateItem(string defaultTemplateName)
        {
            if (mWindowCard != null)
            {
                // All flags are cleared first, so at most one template ends up marked. If no name
                // matches, none stays marked and DefaultTemplateName keeps its previous value.
                mWindowCard.Config.Templates.ForEach(a => a.TemplateDefault = false);
                var item = mWindowCard.Config.Templates.Where(a => a.TemplateName == defaultTemplateName).FirstOrDefault();
                if (item != null)
                {
                    item.TemplateDefault = true;
                    mWindowCard.Config.DefaultTemplateName = item.TemplateName;
                }
            }
        }

        /// <summary>
        /// Acts as a toggle. If some template is currently default, every flag is cleared and the
        /// name emptied. If none is, the first template with a blank User, ordered by TemplateName,
        /// becomes default. Example: templates "Beta" and "Alpha" with blank User and none marked
        /// gives "Alpha". Calling again clears it.
        /// </summary>
        public void ClearDefaultTemplate()
        {
            if (mWindowCard != null)
            {
                var item = mWindowCard.Config.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                if (item == null)
                {
                    // Templates with a null, empty or whitespace User count as shared, and only
                    // those can be picked here.
                    var userTemplate = mWindowCard.Config.Templates.Where(a => string.IsNullOrWhiteSpace(a.User)).ToList().Count;
                    if (userTemplate > 0)
                    {
                        var elements = mWindowCard.Config.Templates.Where(a => string.IsNullOrWhiteSpace(a.User)).ToList().OrderBy(b => b.TemplateName).ToArray()[0];
                        elements.TemplateDefault = true;
                        mWindowCard.Config.DefaultTemplateName = elements.TemplateName;
                    }
                    else
                    {
                        // No template is marked and none is shared, so the flags and the name are
                        // reset to empty.
                        mWindowCard.Config.Templates.ForEach(a => a.TemplateDefault = false);
                        mWindowCard.Config.DefaultTemplateName = string.Empty;
                    }
                }
                else
                {
                    mWindowCard.Config.Templates.ForEach(a => a.TemplateDefault = false);
                    mWindowCard.Config.DefaultTemplateName = string.Empty;
                }
                // Redraws the template panel so it shows the new flags in every branch.
                mWindowCard.InvalidateTemplatePanel();
            }
        }
    }
}
