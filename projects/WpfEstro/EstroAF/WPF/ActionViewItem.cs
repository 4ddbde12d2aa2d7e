using System;


namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Each item holds at most one action window and stays in ActionViews until that window closes.
    /// </summary>
    public sealed class ActionViewItem : IItem
    {
        public Boolean OpenScriptEditor { get; set; }

        private WindowActionViewBase mWindowActionView;
        private String mItemName;

        internal ActionViewItem()
        {
        }

        /// <summary>
        /// remove this item from the collection of ActionView
        /// </summary>
        private void RemoveFromCollection()
        {
            // Items are removed by ItemName, so the name must not change while the item is in the
            // list.
            EstroApplication.Current.ActionViews.Remove(mItemName);
        }

        /// <summary>
        /// performed after the window has been closed
        /// </summary>
        private void WindowClosed()
        {
            if (mWindowActionView != null)
            {
                mWindowActionView.InputEntity = null;
                mWindowActionView.ServerParam = null;
                mWindowActionView.ClientParam = null;
                // Drops the data and the close callback from the finished window so it holds no
                // references back to this item.
                mWindowActionView.CompleteClose = null;
            }

            // With the reference cleared, the next Show builds a new window instead of reusing
            // this one.
            mWindowActionView = null;

            RemoveFromCollection();
        }

        /// <summary>
        /// show the action with the given entity. if there is already a window opened for the action
        /// then this function will keep reusing the existing window.
        /// If the window was closed previously using Close(), then this will create a new window for the action
        /// </summary>
        /// <param name="inputEntity">input data</param>
        /// <param name="clientParam">parameters from client</param>
        /// <param name="serverParam">entity to return data to requestor</param>
        public void Show(AbstractActionViewEntity inputEntity, Object clientParam, GenericParamEntity serverParam)
        {
            Show(inputEntity, clientParam, serverParam, false);
        }

        /// <summary>
        /// show the action with the given entity. if there is already a window opened for the action
        /// then this function will keep reusing the existing window.
        /// If the window was closed previously using Close(), then this will create a new window for the action
        /// </summary>
        /// <param name="inputEntity">input data</param>
        /// <param name="clientParam">parameters from client</param>
        /// <param name="serverParam">entity to return data to requestor</param>
        /// <param name="selectTemplate">select template after showing the window</param>
        public void Show(AbstractActionViewEntity inputEntity, Object clientParam, GenericParamEntity serverParam, Boolean selectTemplate)
        {
            try
            {
                if (mWindowActionView == null)
                {
                    WindowFactory.CreateWindowAsync<WindowActionViewBase>(mItemName,
                        w =>
                        {
                            mWindowActionView = w;
                            mWindowActionView.CompleteClose = WindowClosed;
                            mWindowActionView.InputEntity = inputEntity;
                            mWindowActionView.ServerParam = serverParam;
                            mWindowActionView.ClientParam = clientParam;
                            if (selectTemplate)
                            {
                                mWindowActionView.ContentRendered += RunSelectTemplate;
                            }
                            mWindowActionView.ShowItem();
                        },
                        e =>
                        {
                            UserMessage.Show(e);

                            if (mWindowActionView != null)
                            {
                                mWindowActionView.Close();
                            }
                            else
                            {
                                // No window exists yet, so there is nothing to close; cleanup runs
                                // directly to drop the item from the list.
                                WindowClosed();
                            }
                        });
                }
                else
                {
                    // On the reuse path, the open window gets the new input and parameters and is
                    // shown again.
                    mWindowActionView.InputEntity = inputEntity;
                    mWindowActionView.ServerParam = serverParam;
                    mWindowActionView.ClientParam = clientParam;
                    mWindowActionView.ShowItem();

                    if (selectTemplate)
                    {
                        mWindowActionView.ContentRendered += RunSelectTemplate;
                    }
                }
            }
            catch
            {
                if (mWindowActionView != null)
                {
                    mWindowActionView.Close();
                }
                else
                {
                    WindowClosed();
                }
                // Rethrowing after cleanup keeps the original exception and stack trace for the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// run select template action
        /// </summary>
        private void RunSelectTemplate(Object sender, EventArgs e)
        {
            if (mWindowActionView != null)
            {
                // Unsubscribes first, so the template is selected once per request and not on
                // later renders.
                mWindowActionView.ContentRendered -= RunSelectTemplate;
                mWindowActionView.Activate();
                mWindowActionView.LoadAction("SelectTemplate");
            }
        }

        /// <summary>
        /// close the opened action
        /// </summary>
        public void Close()
        {
            if (mWindowActionView != null)
            {
                mWindowActionView.Close();
            }
        }

        /// <summary>
        /// abort the action
        /// </summary>
        public void Abort()
        {
            if (mWindowActionView != null)
            {
                mWindowActionView.Abort();
            }

            // Unlike WindowClosed, this leaves the item in ActionViews; only the reference goes,
            // so the next Show opens a new window.
            mWindowActionView = null;
        }

        #region IItem Members

        public String ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        public AbstractBindableEntity SourceEntity { get; set; }

        #endregion
    }
}
