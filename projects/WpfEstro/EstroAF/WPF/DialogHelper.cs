/*
 * Shows message boxes, error dialogs and arbitrary dialog controls as non-modal child windows of
 * one parent window, and drives a shared busy overlay with a reference count. Every public method
 * reaches DispatcherExt.SafeInvoke with the parent window's dispatcher and a navigator
 * cancellation token, and every dialog ends up in OpenChildWindowCore, either directly or through
 * SafeOpenChildWindow. OpenChildWindowCore raises the busy count when it starts. It lowers the
 * count once, either in the window's Closed handler or when opening throws. Close callbacks
 * receive the hosted control, so callers can read results from it.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Pellarex.EstroAF.WPF
{
    public class DialogHelper
    {
        private readonly UINavigatorManager mNavigatorManager;
        private readonly CancellationToken mCancellationToken;
        private readonly Window mParentWindow;
        private readonly IUICommandReceiver mUICommandReceiver;
        private readonly BusyIndicator mBusyIndicator;
        /// <summary>
        /// Count of outstanding ShowBusyIndicator calls; the overlay stays busy until
        /// HideBusyIndicator brings it back to zero. It is changed on the calling thread, outside
        /// the dispatched work.
        /// </summary>
        private int mBusyIndicatorCount;
        /// <summary>
        /// BusyContent saved when a caller asks to hide it, and restored by the next
        /// HideBusyIndicator; null means nothing is saved.
        /// </summary>
        private object mPreviousBusyContent;

        public DialogHelper(UINavigatorManager navigatorManager, Window parentWindow, IUICommandReceiver uiCommandReceiver, BusyIndicator busyIndicator)
        {
            mNavigatorManager = navigatorManager;
            // Cached once and used by the busy indicator methods, while the dialog methods read
            // navigatorManager.CancellationToken on each call.
            mCancellationToken = navigatorManager.CancellationToken;
            mParentWindow = parentWindow;
            mUICommandReceiver = uiCommandReceiver;
            mBusyIndicator = busyIndicator;
        }

        /// <summary>
        /// The count is raised before the work is dispatched, so it grows on every call whatever
        /// the dispatcher then does; pair each call with one HideBusyIndicator.
        /// </summary>
        public void ShowBusyIndicator(bool setWaitCursor = true, bool showBusyContent = true)
        {
            mBusyIndicatorCount++;

            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                if (!showBusyContent)
                {
                    // Only the first hide of the content saves it, so nested calls with
                    // showBusyContent false don't overwrite the saved content with null.
                    if (mPreviousBusyContent == null && mBusyIndicator.BusyContent != null)
                    {
                        mPreviousBusyContent = mBusyIndicator.BusyContent;
                    }
                    mBusyIndicator.BusyContent = null;
                }
                mBusyIndicator.IsBusy = true;

                if (setWaitCursor)
                {
                    EstroApplication.Current.SetWaitCursor();
                }
            }, mCancellationToken);
        }

        public void HideBusyIndicator(bool unsetWaitCursor = true)
        {
            // Pre-decrement, then clamp: a count of 2 becomes 1 and the overlay stays busy, while
            // a count of 0 becomes -1 and is clamped back to 0, so extra hides never go negative.
            mBusyIndicatorCount = Math.Max(--mBusyIndicatorCount, 0);

            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                // Saved content is restored by the first hide that follows, even when other shows
                // are still outstanding.
                if (mPreviousBusyContent != null)
                {
                    mBusyIndicator.BusyContent = mPreviousBusyContent;
                    mPreviousBusyContent = null;
                }
                mBusyIndicator.IsBusy = mBusyIndicatorCount != 0;
                if (unsetWaitCursor)
                {
                    EstroApplication.Current.UnsetWaitCursor();
                }
            }, mCancellationToken);
        }

        /// <summary>
        /// Informational OK box through the private ShowUserMessage; the pressed button is ignored,
        /// callback runs with no arguments after close, and errors go to ShowException.
        /// </summary>
        public void ShowMessage(TextItem text, Action callback = null)
        {
            ShowUserMessage(text, MessageBoxButton.OK, MessageBoxImage.Asterisk, (uc) =>
            {
                // launch callback on the dialog is closed
                if (callback != null)
                {
                    callback();
                }
            }, ShowException);
        }

        /// <summary>
        /// Create and show a message
        /// </summary>
        public void ShowUserMessage(TextItem message, TextItem title = null, Action<Control> callback = null, Action<Exception> exceptionCallback = null)
        {
            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                try
                {
                    var ucMessage = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.OK, MessageIcon = MessageBoxImage.Asterisk };
                    // The title falls back to the default warning caption. With exceptionCallback
                    // null, SafeOpenChildWindow reports opening errors in a plain MessageBox
                    // rather than through ShowException.
                    SafeOpenChildWindow(ucMessage, title ?? new TextItem("Attenzione"), callback, exceptionCallback);
                }
                catch (Exception ex)
                {
                    (exceptionCallback ?? ShowException)(ex);
                }
            }, mNavigatorManager.CancellationToken);
        }

        /// <summary>
        /// Create and show a message
        /// </summary>
        public void ShowMessage(TextItem text, UserMessageButton buttons, MessageBoxImage icon = MessageBoxImage.Asterisk, Action<UserMessageResult> resultCallback = null, Action<Exception> exceptionCallback = null)
        {
            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                try
                {
                    var ucMessage = new UserMessageUC() { Message = text, MessageIcon = icon };
                    // Question caption for the three multi-button layouts. The default branch
                    // swaps it for the warning caption, so any other value becomes a plain OK box.
                    TextItem title = new TextItem("Rispondi");
                    switch (buttons)
                    {
                        case UserMessageButton.OKCancel:
                            ucMessage.MessageButtons = MessageBoxButton.OKCancel;
                            break;
                        case UserMessageButton.YesNoCancel:
                            ucMessage.MessageButtons = MessageBoxButton.YesNoCancel;
                            break;
                        case UserMessageButton.YesNo:
                            ucMessage.MessageButtons = MessageBoxButton.YesNo;
                            break;
                        default:
                            ucMessage.MessageButtons = MessageBoxButton.OK;
                            title = new TextItem("Attenzione");
                            break;
                    }

                    SafeOpenChildWindow(ucMessage, title, (uc) =>
                    {
                        if (resultCallback != null)
                        {
                            // uc is the ucMessage instance passed back by the Closed handler, and
                            // its Result is read through IUserMessageControl.
                            var res = (IUserMessageControl)uc;
                            resultCallback(res.Result);
                        }
                    }, exceptionCallback ?? ShowException);
                }
                catch (Exception ex)
                {
                    (exceptionCallback ?? ShowException)(ex);
                }
            }, mNavigatorManager.CancellationToken);
        }

        /// <summary>
        /// Backs the two-argument ShowMessage with a fixed warning caption and the given buttons
        /// and icon. The callback gets ucMessage.Result, read from the captured control. Errors
        /// while building the control go to ShowException whatever exceptionHandler is.
        /// </summary>
        private void ShowUserMessage(TextItem message, MessageBoxButton btn, MessageBoxImage image, Action<UserMessageResult> callback, Action<Exception> exceptionHandler)
        {
            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                try
                {
                    var ucMessage = new UserMessageUC() { Message = message, MessageButtons = btn, MessageIcon = image };
                    SafeOpenChildWindow(ucMessage, new TextItem("Attenzione"), (uc) =>
                    {
                        if (callback != null)
                        {
                            callback(ucMessage.Result);
                        }
                    }, exceptionHandler ?? ShowException);
                }
                catch (Exception ex)
                {
                    ShowException(ex);
                }
            }, mNavigatorManager.CancellationToken);
        }

        /// <summary>
        /// Calls OpenChildWindowCore directly rather than SafeOpenChildWindow. A failure to open
        /// the error dialog therefore lands in the catch below and falls back to a standard
        /// MessageBox instead of calling ShowException again.
        /// </summary>
        public void ShowException(Exception ex)
        {
            // show the dialog in the UI thread
            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                try
                {
                    var userControl = new ExceptionDialog();
                    userControl.Init(ex);
                    OpenChildWindowCore(userControl, new TextItem("Errore"), null, null);
                }
                catch (Exception)
                {
                    // If an error occurs while showing the dialog show a simple message box.
                    MessageBox.Show(ExceptionHelper.ToString(ex));
                }
            }, mNavigatorManager.CancellationToken);
        }

        /// <summary>
        /// The caption comes from the control and topmost goes to the host window. Errors escaping
        /// SafeOpenChildWindow, such as ones thrown by exceptionCallback itself, go to
        /// ShowException.
        /// </summary>
        public void ShowDialog(IDialogControl userControl, Action<Control> callback = null, Action<Exception> exceptionCallback = null, bool topmost = false)
        {
            DispatcherExt.SafeInvoke(mParentWindow.Dispatcher, () =>
            {
                try
                {
                    SafeOpenChildWindow(userControl, userControl.Caption, callback, exceptionCallback, topmost);
                }
                catch (Exception ex)
                {
                    ShowException(ex);
                }
            }, mNavigatorManager.CancellationToken);
        }

        /// <summary>
        /// Routes opening errors to exceptionCallback, or to a plain MessageBox when there is none.
        /// Errors after the window is shown are handled inside the Closed handler instead.
        /// </summary>
        private void SafeOpenChildWindow(IDialogControl dialogControl, TextItem title, Action<Control> callback, Action<Exception> exceptionCallback, bool topmost = false)
        {
            try
            {
                OpenChildWindowCore(dialogControl, title, callback, exceptionCallback, topmost);
            }
            catch (Exception ex)
            {
                if (exceptionCallback != null)
                {
                    exceptionCallback(ex);
                }
                else
                {
                    MessageBox.Show(ExceptionHelper.ToString(ex));
                }
            }
        }

        private void OpenChildWindowCore(IDialogControl dialogControl, TextItem title, Action<Control> callback, Action<Exception> exceptionCallback, bool topmost = false)
        {
            // Busy overlay with no wait cursor and no content while the child is open. The Closed
            // handler or the catch at the end lowers it exactly once.
            ShowBusyIndicator(false, false);
            try
            {

            var userControl = dialogControl as UserControl;

            var windowHost = new ChildWindowHost()
            {
                Resources =
                {
                    MergedDictionaries =
                    {
                        new ResourceDictionary
                        {
                            // Generic styles come first, then the current theme's dictionary, so
                            // theme entries win over generic ones that share a key.
                            Source = new Uri("/WpfEstro;component/Themes/Generic.xaml",
                                System.UriKind.Relative)
                        },
                        new ResourceDictionary
                        {
                            Source = new Uri("/WpfEstro;component/Themes/" + NavigatorTheme.Instance.ThemeName + "/Theme.xaml",
                                System.UriKind.Relative)
                        }
                    }
                },
                Owner = mParentWindow,
                CommandReceiver = mUICommandReceiver,
                Content = userControl,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Title = title.Text,
                Width = Math.Max(double.IsNaN(userControl.Width) ? 0 : userControl.Width,
                    double.IsNaN(userControl.MinWidth) ? 0 : userControl.MinWidth),
                Height = Math.Max(double.IsNaN(userControl.Height) ? 0 : userControl.Height,
                    double.IsNaN(userControl.MinHeight) ? 0 : userControl.MinHeight),
                SizeToContent = SizeToContent.WidthAndHeight,
                Topmost = topmost
            };
            // The starting size becomes the window minimum. Width is the larger of the control's
            // Width and MinWidth, with NaN read as 0: Width NaN and MinWidth 300 give 300.
            // SizeToContent then fits the content, but not below this.
            windowHost.MinWidth = double.IsNaN(windowHost.Width) ? 0 : windowHost.Width;
            windowHost.MinHeight = double.IsNaN(windowHost.Height) ? 0 : windowHost.Height;

            // Clearing the control's fixed size lets it stretch to the window instead of keeping
            // the size now copied into the host's minimum.
            userControl.Width = double.NaN;
            userControl.Height = double.NaN;
            // Caps unbounded maxima to the primary screen less a margin, so large content can't
            // grow past the screen. For example, a screen 1080 high gives a MaxHeight of 1000.
            if (double.IsPositiveInfinity(windowHost.MaxHeight))
            {
                windowHost.MaxHeight = SystemParameters.PrimaryScreenHeight - 80;
            }
            if (double.IsPositiveInfinity(windowHost.MaxWidth))
            {
                windowHost.MaxWidth = SystemParameters.PrimaryScreenWidth - 40;
            }

            userControl.VerticalAlignment = VerticalAlignment.Stretch;
            userControl.HorizontalAlignment = HorizontalAlignment.Stretch;

            dialogControl.ParentContainer = windowHost;

            EventHandler closedHandler = null;
            // Detaches itself so it runs once, drops the command receiver and disposes the host
            // before the callback gets the control. Errors in any of these go to
            // exceptionCallback, or are dropped when it is null. The finally always lowers the
            // busy count.
            closedHandler = (o, e) =>
            {
                try
                {
                    windowHost.Closed -= closedHandler;
                    windowHost.CommandReceiver = null;
                    ((IDisposable)windowHost).Dispose();

                    // launch callback on the dialog is closed
                    if (callback != null)
                    {
                        callback(userControl);
                    }
                }
                catch (Exception ex)
                {
                    if (exceptionCallback != null)
                    {
                        exceptionCallback(ex);
                    }
                }
                finally
                {
                    HideBusyIndicator(false);
                }
            };
            windowHost.Closed += closedHandler;

            // Show returns at once, so results come back only through the Closed handler.
            windowHost.Show();
            }
            catch
            {
                // Undoes the busy count raised at the top, then rethrows to SafeOpenChildWindow or
                // ShowException.
                HideBusyIndicator(false);
                throw;
            }
        }
    }
}
