/*
 * Wraps a single active-card window, creating it lazily through WindowFactory on the first Show
 * and reusing it on later calls. The window reference is stored only inside the factory's success
 * callback. WindowClosed is handed to the window as CompleteClose, so a finished close clears that
 * reference, removes this item by name from EstroApplication.Current.ActiveCards and closes the
 * data list registered under the same name. While no window exists, Status reports Invalid and
 * IsVisible reports false.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF
{
    public sealed class ActiveCardItem : IItem, ICardItem
    {
        internal ActiveCardItem()
        {
        }

        public bool OpenScriptEditor { get; set; }

        public bool IsVisible
        {
            get
            {
                return mWindowActiveCard != null && mWindowActiveCard.IsVisible;
            }
        }
        public void Activate()
        {
            // A minimized window is restored to Normal first, so activating it also brings it back
            // into view.
            if (mWindowActiveCard.WindowState == System.Windows.WindowState.Minimized)
                mWindowActiveCard.WindowState = System.Windows.WindowState.Normal;
            mWindowActiveCard.Activate();
        }
        WindowActiveCardBase mWindowActiveCard;
        public CardStatus Status
        {
            get
            {
                if (mWindowActiveCard != null)
                    return mWindowActiveCard.Status;
                return CardStatus.Invalid;
            }
        }
        public void Show()
        {
            Show(null);
        }
        /// <summary>
        /// The first call starts asynchronous creation and returns before the window exists. Later
        /// calls reuse the window, and ClientParam is replaced before ShowItem so the window reads
        /// the new parameter.
        /// </summary>
        public void Show(object primaryKey, object clientParam = null)
        {
            try
            {
                if (mWindowActiveCard == null)
                {
                    WindowFactory.CreateWindowAsync<WindowActiveCardBase>(mItemName, w =>
                    {
                        mWindowActiveCard = w;
                        // Hooking WindowClosed here lets the window's own close path clear this
                        // wrapper and unregister it.
                        mWindowActiveCard.CompleteClose = WindowClosed;
                        mWindowActiveCard.ClientParam = clientParam;
                        mWindowActiveCard.ShowItem(primaryKey);
                    }, e =>
                    {
                        // Creation failed: the error is shown and then cleaned up. When no window
                        // was ever assigned, WindowClosed is called directly so the item still
                        // leaves ActiveCards.
                        UserMessage.Show(e);
                        if (mWindowActiveCard != null)
                            mWindowActiveCard.Close();
                        else
                            WindowClosed();
                    });
                }
                else
                {
                    mWindowActiveCard.ClientParam = clientParam;
                    mWindowActiveCard.ShowItem(primaryKey);
                }
            }
            catch
            {
                // Same cleanup for exceptions thrown synchronously, then rethrown with the
                // original stack.
                if (mWindowActiveCard != null)
                    mWindowActiveCard.Close();
                else
                    WindowClosed();
                throw;
            }
        }
        public void Action(CardAction action)
        {
            // An action runs only while the card status is None. In any other status the request
            // is dropped without notice.
            if (mWindowActiveCard.Status == CardStatus.None)
                mWindowActiveCard.ExecuteActionAsync(action.ToString(), () => { });
        }
        private void RemoveFromCollection()
        {
            EstroApplication.Current.ActiveCards.Remove(mItemName);
        }
        /// <summary>
        /// Detaches ClientParam and CompleteClose so the closed window no longer references this
        /// item, then unregisters it and closes the data list with the same name.
        /// </summary>
        private void WindowClosed()
        {
            if (mWindowActiveCard != null)
            {
                mWindowActiveCard.ClientParam = null;
                mWindowActiveCard.CompleteClose = null;
            }
            mWindowActiveCard = null;
            RemoveFromCollection();
            if (EstroApplication.Current.DataLists.Contains(mItemName))
                EstroApplication.Current.DataLists[mItemName].Close();
        }
        public void Close()
        {
            if (mWindowActiveCard != null)
                mWindowActiveCard.Close();
        }
        public void Abort()
        {
            if (mWindowActiveCard != null)
                mWindowActiveCard.Abort();
            // Unlike Close, the reference is dropped at once, so Status becomes Invalid without
            // waiting for CompleteClose.
            mWindowActiveCard = null;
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
    }
}
