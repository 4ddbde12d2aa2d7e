/*
 * Wraps a modal window. Unlike the other wrappers, it does not show the window itself:
 * LoadWindowAsync creates or reuses the window and hands it to the caller's callback. The item
 * leaves EstroApplication.Current.Modals by reference rather than by name, so several modals
 * sharing a name are tracked separately. A load-completion hook opens the script editor when
 * OpenScriptEditor is set.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.WPF
{
    public sealed class ModalItem : IItem
    {
        internal ModalItem()
        {
        }

        public bool OpenScriptEditor { get; set; }

        private void RemoveFromCollection()
        {
            // The item is found by identity, so only this exact instance is removed and others
            // with the same ItemName stay.
            var item = EstroApplication.Current.Modals.FirstOrDefault(a => a == this);
            if (item != null)
                EstroApplication.Current.Modals.Remove(item);
        }
        private void WindowClosed()
        {
            // Clears every reference the window holds back to its caller and to this item before
            // unregistering it.
            if (mModalWindow != null)
            {
                mModalWindow.ClientParam = null;
                mModalWindow.SourceEntity = null;
                mModalWindow.SDKParam = null;
                mModalWindow.CompleteClose = null;
                mModalWindow.LoadOperationCompeted = null;
            }
            mModalWindow = null;
            RemoveFromCollection();
        }
        public void Close()
        {
            if (mModalWindow != null)
                mModalWindow.Close();
        }
        public void Abort()
        {
            if (mModalWindow != null)
                mModalWindow.Abort();
            // The reference is dropped at once, without waiting for CompleteClose.
            mModalWindow = null;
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
        public AbstractBindableEntity SourceEntity { get; set; }
        WindowModalBase mModalWindow;
        internal WindowModalBase ModalWindow
        {
            get { return mModalWindow; }
        }

        /// <summary>
        /// On success the callback gets the new or existing window. On failure the error is shown,
        /// cleanup unregisters the item, and the callback is not invoked.
        /// </summary>
        internal void LoadWindowAsync(Action<WindowModalBase> callback)
        {
            try
            {
                if (mModalWindow == null)
                {
                    WindowFactory.CreateWindowAsync<WindowModalBase>(mItemName, w =>
                    {
                        mModalWindow = w;
                        mModalWindow.CompleteClose = WindowClosed;
                        mModalWindow.LoadOperationCompeted = LoadOperationCompeted;
                        callback.Invoke(mModalWindow);
                    }, e =>
                    {
                        UserMessage.Show(e);
                        if (mModalWindow != null)
                            mModalWindow.Close();
                        else
                            WindowClosed();
                    });
                }
                else
                    callback.Invoke(mModalWindow);
            }
            catch
            {
                // Cleanup for synchronous failures, then the exception is rethrown.
                if (mModalWindow != null)
                    mModalWindow.Close();
                else
                    WindowClosed();
                throw;
            }
        }

        private void LoadOperationCompeted()
        {
            // The flag is read when loading finishes, so setting it before the load completes is
            // enough.
            if (OpenScriptEditor)
                mModalWindow.OpenScriptEditor();
        }

    }
}
