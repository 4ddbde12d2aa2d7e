/*
 * Previews a temporary file as an image, as text or through a hosted preview handler, and deletes
 * the file when the preview is hidden. ShowPreview stores the path and shows the panel with a
 * message. It then queues the type-specific rendering at background priority, so the panel appears
 * first. The close button and Escape both go through HidePreview, which clears every view, raises
 * IsPreviewVisibleChanged and deletes the file on a thread-pool thread. The CancellationToken
 * property is shared by the dispatcher posts and the deletion.
 */
using C4F.DevKit.PreviewHandler;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for DMSPreviewPanel.xaml
    /// </summary>
    public partial class DMSPreviewPanel : UserControl, IDisposable
    {
        /// <summary>
        /// Path of the file being previewed; HidePreview hands it to the deletion work item and
        /// then clears it.
        /// </summary>
        private string mCurrentFile;
        private bool mIsPreviewVisible;
        private EventHandler mIsPreviewVisibleChanged;

        public bool IsPreviewVisible
        {
            get { return mIsPreviewVisible; }
            private set
            {
                // The change event fires only on an actual change, so a repeated show or hide does
                // not raise it again.
                if (mIsPreviewVisible != value)
                {
                    mIsPreviewVisible = value;
                    OnIsPreviewVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Passed to every dispatcher post here and checked before deleting the file; once it is
        /// cancelled, the temporary file is left on disk.
        /// </summary>
        internal CancellationToken CancellationToken { get; set; }

        public event EventHandler IsPreviewVisibleChanged
        {
            add
            {
                mIsPreviewVisibleChanged += value;
            }
            remove
            {
                mIsPreviewVisibleChanged -= value;
            }
        }

        public RoutedUICommand ClosePreviewCommand { get; private set; }

        public DMSPreviewPanel()
        {
            InitializeComponent();
        }

        private void OnIsPreviewVisibleChanged()
        {
            if (mIsPreviewVisibleChanged != null)
                mIsPreviewVisibleChanged(this, EventArgs.Empty);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Outside design mode the preview and its message start collapsed and the close button
            // is wired; Dispose removes that handler.
            if (!WpfUtility.IsDesignMode(this))
            {
                previewPanel.Visibility = Visibility.Collapsed;
                panelPreviewMessage.Visibility = Visibility.Collapsed;
                btnClosePreview.Click += btnClosePreview_Click;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // The busy indicator gets the window's token only when the hosting window is a
                // WindowBase; otherwise it is left unset.
                var uiContext = Window.GetWindow(this) as WindowBase;
                if (uiContext != null)
                    busyIndicator.SetCancellationToken(uiContext.CancellationToken);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Escape with no modifiers closes an open preview; marking the key handled keeps it
            // from reaching further handlers.
            if (this.IsPreviewVisible && e.Key == Key.Escape && Keyboard.Modifiers == ModifierKeys.None)
            {
                e.Handled = true;
                HidePreview();
            }
            base.OnPreviewKeyDown(e);
        }

        public void ShowPreview(string tempFileName, Action callback)
        {
            mCurrentFile = tempFileName;
            previewPanel.Visibility = Visibility.Visible;
            IsPreviewVisible = true;
            panelPreviewMessage.Visibility = Visibility.Visible;
            // Rendering is deferred at background priority so the panel and message are laid out
            // before the file is read.
            ShowPreviewPanel(() =>
            {
                // Images are checked first, then text; any other file goes to the preview handler
                // control by path.
                if (DMSHelper.IsImageFile(mCurrentFile))
                {
                    previewControlHost.Visibility = Visibility.Collapsed;
                    imagePreviewPanel.Visibility = Visibility.Visible;
                    txtPreviewPanel.Visibility = Visibility.Collapsed;
                    var bimg = DMSHelper.ReadBitmapImage(mCurrentFile);
                    imagePreview.Source = bimg;
                    // The image element takes the bitmap's pixel size, so an image 800 pixels wide
                    // is laid out 800 units wide whatever DPI it stores.
                    imagePreview.Width = bimg.PixelWidth;
                    imagePreview.Height = bimg.PixelHeight;
                }
                else if (DMSHelper.IsTextFile(mCurrentFile))
                {
                    txtPreviewPanel.Visibility = Visibility.Visible;
                    previewControlHost.Visibility = Visibility.Collapsed;
                    imagePreviewPanel.Visibility = Visibility.Collapsed;
                    txtPreview.Text = File.ReadAllText(mCurrentFile);
                }
                else
                {
                    previewControl.FilePath = mCurrentFile;
                    previewControlHost.Visibility = Visibility.Visible;
                    imagePreviewPanel.Visibility = Visibility.Collapsed;
                    txtPreviewPanel.Visibility = Visibility.Collapsed;
                }
                // Hidden rather than Collapsed keeps the message's layout space.
                panelPreviewMessage.Visibility = Visibility.Hidden;
                callback?.Invoke();
                // Focus moves to the close button at input priority, after the caller's callback
                // has run.
                Dispatcher.SafeBeginInvoke(() =>
                {
                    btnClosePreview.Focus();
                }, System.Windows.Threading.DispatcherPriority.Input, CancellationToken);
            });
        }

        private void ShowPreviewPanel(Action callback)
        {
            previewPanel.Visibility = Visibility.Visible;
            Dispatcher.SafeBeginInvoke(() =>
            {
                callback();
            }, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
        }

        void btnClosePreview_Click(object sender, RoutedEventArgs e)
        {
            HidePreview();
        }

        public void HidePreview()
        {
            busyIndicator.IsBusy = true;
            imagePreview.Source = null;
            previewControl.FilePath = null;
            previewPanel.Visibility = Visibility.Collapsed;
            previewControlHost.Visibility = Visibility.Collapsed;
            imagePreviewPanel.Visibility = Visibility.Collapsed;
            txtPreviewPanel.Visibility = Visibility.Collapsed;
            busyIndicator.IsBusy = false;
            IsPreviewVisible = false;
            // The path is passed as state because mCurrentFile is cleared right after; any
            // exception from the delete is swallowed and the file stays.
            ThreadPool.QueueUserWorkItem((ctx) =>
            {
                try
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        var fileName = (string)ctx;
                        if (!string.IsNullOrEmpty(fileName))
                            File.Delete(fileName);
                    }
                }
                catch (Exception)
                {
                }
            }, mCurrentFile);
            mCurrentFile = null;
        }

        /// <summary>
        /// Public Dispose forwards to the explicit implementation so both routes run the same
        /// cleanup.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        void IDisposable.Dispose()
        {
            btnClosePreview.Click -= btnClosePreview_Click;
            imagePreview.Source = null;
            previewControl.FilePath = null;
            // The file path is cleared before the preview control is disposed.
            previewControl.Dispose();
            Template = null;
        }

    }
}
