/*
 * Loads metadata for a document and shows it in a list, or shows a placeholder text when there is
 * none. Show starts an asynchronous metadata request through the DMSSearch command receiver's
 * service client. It then switches the list and the placeholder on the dispatcher when the result
 * arrives. Close and Cancel only run their callbacks.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
    public partial class DMSMetadataPanel : UserControl, IDetailContainer, IUICommandReceiver, IDisposable
    {
        public DMSMetadataPanel()
        {
            InitializeComponent();
        }

        public IUICommandReceiver CommandReceiver { get; set; }

        public Action<Exception> ExceptionCallback { get; set; }

        public bool IsBrowsing { get; set; }

        public void Dispose()
        {
            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            Content = null;
            Template = null;
        }

        public object Execute(IUICommand command)
        {
            return CommandReceiver.Execute(command);
        }

        public void Show(object contextItem, object clientParam, Action callback)
        {
            DMSDocInfo docInfo = contextItem as DMSDocInfo;

            // The hard cast means CommandReceiver must be a DMSSearch before Show is called; a
            // receiver of another type throws InvalidCastException here.
            DMSSearch dmsSearch = (DMSSearch) CommandReceiver;
            dmsSearch.GetAbstractServiceClient().DMS.GetDocInfoMetadataAsync(docInfo,
                (metadataList) =>
                {
                    // Element updates are posted to the dispatcher together with the search's
                    // cancellation token, and the caller's callback runs inside that post after
                    // the elements are set.
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        // A null list and an empty list are handled alike: the placeholder shows,
                        // and the list is cleared and collapsed.
                        if (metadataList == null || metadataList.Count == 0)
                        {
                            txtNoMetadata.Visibility = Visibility.Visible;
                            docMetadata.ItemsSource = null;
                            docMetadata.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            docMetadata.ItemsSource = metadataList;
                            docMetadata.Visibility = Visibility.Visible;
                            // The list's height is capped at the panel's own MaxHeight.
                            docMetadata.MaxHeight = MaxHeight;
                            txtNoMetadata.Visibility = Visibility.Collapsed;
                        }
                        callback?.Invoke();
                    }, dmsSearch.CancellationToken);
                },
                (e) =>
                {
                    // On failure the caller's callback still runs, and only after it does the
                    // exception go to ExceptionCallback.
                    callback?.Invoke();
                    this.ExceptionCallback(e);
                });
        }

        public void Close(Action<bool, object> callback, Action<Exception> errorCallback)
        {
            try
            {
                callback?.Invoke(true, null);
            }
            catch (Exception e)
            {
                // With no errorCallback, the exception from callback is rethrown with its original
                // stack.
                if (errorCallback != null)
                    errorCallback(e);
                else
                    throw;
            }
        }

        public void Cancel(Action callback)
        {
            callback?.Invoke();
        }

    }
}
