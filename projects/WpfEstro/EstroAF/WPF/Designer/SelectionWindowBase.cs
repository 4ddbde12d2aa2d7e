/*
 * Base window for the designer selection dialogs. It centers and styles the window and offers a
 * cancellation token that lives from initialization until close. On close it disposes itself,
 * which cancels that token and disposes its child controls.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class SelectionWindowBase : Window, IDisposable
    {
        #region Fields

        private CancellationTokenSource mToken = null;

        #endregion

        #region Properties

        /// <summary>
        /// Returns CancellationToken.None until OnInitialized has created the source.
        /// </summary>
        protected CancellationToken CancellationToken {
            get {
                return mToken != null ? mToken.Token : CancellationToken.None;
            }
        }
        #endregion

        #region OnInitialized

        protected override void OnInitialized(EventArgs e)
        {
            // Created before base.OnInitialized raises the Initialized event, so handlers and
            // derived code that runs after it already get a live token.
            mToken = new CancellationTokenSource();

            base.OnInitialized(e);

            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // TryFindResource returns null when the key is missing, which leaves the window
            // unstyled instead of throwing.
            Style = (Style)TryFindResource("DesignerWindowStyle");
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Each close runs the full dispose below.
            this.Dispose();
        }

        #endregion

        #region IDispose

        private bool disposedValue = false;

        /// <summary>
        /// Order: cancel the token, run the derived OnDispose hook, then dispose each descendant
        /// control that implements IDisposable. disposedValue makes any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mToken != null)
                    {
                        mToken.Cancel();
                    }

                    OnDispose();

                    foreach (var item in (this.Content as Panel).FindChildrenControls<Control>(a => a is IDisposable))
                    {
                        (item as IDisposable).Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Hook for derived windows to release their own references during Dispose.
        /// </summary>
        protected virtual void OnDispose()
        {

        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
