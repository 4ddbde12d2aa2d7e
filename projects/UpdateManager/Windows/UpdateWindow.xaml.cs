/*
 * Drives the first steps of an update: fetching fix information, letting the user pick database
 * sources, then handing over to ProgressWindow, or to RollbackLastFixWindow for a rollback. The
 * UpdateManager comes from MainGrid's DataContext, and its Entity.Action decides each step.
 * Restart starts the update on load, and Update fetches fix info on the first activation. After
 * DoActionAsync, the new action chooses between stopping, showing the source list, or opening the
 * progress window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using UpdateManager.Windows;
using UpdateManager;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        protected AsyncOperation mAsyncOperation;

        /// <summary>
        /// Cancelled by CancelBtn and passed to DoActionAsync; several callbacks test it before
        /// touching controls.
        /// </summary>
        CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();

        public UpdateWindow()
        {
            InitializeComponent();

            // Both handlers unsubscribe themselves on their first call, so loading starts at most
            // once and fix info is fetched only on the first activation.
            Loaded += UpdateWindow_Loaded;
            this.Activated += UpdateWindow_Activated;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                DBSourcesPanel.Visibility = Visibility.Hidden;
                WelcomePanel.Visibility = Visibility.Visible; 
            }
        }

        private void UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            NextBtn.IsEnabled = false;
            Loaded -= UpdateWindow_Loaded;
            var manager = (UpdateManager)MainGrid.DataContext;

            try
            {
                // Restart goes straight into the update without waiting for Next; otherwise Next
                // is enabled only when a fix file name is known.
                if (manager.Entity.Action == UpdateActionEnum.Restart)
                    ExecuteUpdate();
                else
                    NextBtn.IsEnabled = !String.IsNullOrEmpty(manager.Entity.FixFileName);
            }
            catch (Exception ex)
            {
                manager.Log.Write($"Ricerca dbsources fallita: {ExceptionHelper.ToString(ex)}", LogLevel.Error);
                manager.Entity.Message = "Ricerca dbsources fallita";
            }
        }

        void UpdateWindow_Activated(object sender, EventArgs e)
        {
            Activated -= UpdateWindow_Activated;
            var manager = (UpdateManager)MainGrid.DataContext;
            
            // GetFixInfo runs on a pool thread so the window stays responsive; Next stays disabled
            // until its success callback finds a fix file name.
            if (manager.Entity.Action == UpdateActionEnum.Update)
            {
                NextBtn.IsEnabled = false;
                ThreadPoolHelper.QueueUserWorkItem(()=> {
                    try
                    {
                        GetFixInfo(manager);
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.ShowErrorMessage(this, ex);
                        }));
                    }
                });

            }
        }

        private void GetFixInfo(UpdateManager manager)
        {
            manager.GetFixInfo(() =>
            {
                // Control updates are marshalled through the window's dispatcher and skipped if
                // the user has cancelled.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (!mCancellationTokenSource.Token.IsCancellationRequested)
                    {
                        NextBtn.IsEnabled = !String.IsNullOrEmpty(manager.Entity.FixFileName);
                    }
                }));
                
            }, wex =>
            {
                // Any failure turns the pending action into Noop and stores its message; for a
                // multi-tenant install with an invalid license, only the actions button is
                // disabled and no error window appears.
                manager.Entity.Action = UpdateActionEnum.Noop;
                manager.Entity.Message = wex.Message;
                if (manager.Entity.IsMultiTenant && wex is InvalidLicenseException)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (!mCancellationTokenSource.Token.IsCancellationRequested)
                        {
                            btnActions.IsEnabled = false;
                        }
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ShowErrorMessage(this, wex);
                    }));
                }

            });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            var manager = (UpdateManager)MainGrid.DataContext;

            // Both selection buttons share this handler and are told apart by comparing the sender
            // with each named button.
            if (btn == SelectAllButton)
            {
                manager.SelectAllDBSources();
            }
            if (btn == UnselectAllButton)
            {
                manager.UnselectAllDBSources();
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            mCancellationTokenSource.Cancel();
            Close();
        }

        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUpdate();
        }


        private void ExecuteUpdate()
        {
            NextBtn.IsEnabled = false;
            DBSourcesPanel.Visibility = Visibility.Hidden;
            WelcomePanel.Visibility = Visibility.Visible; 

            var manager = (UpdateManager)MainGrid.DataContext;

            manager.DoActionAsync(
                mCancellationTokenSource.Token,
                () => {
                    if (!mCancellationTokenSource.Token.IsCancellationRequested)
                    {

                        // The action left on the entity picks the next step. Noop ends with only a
                        // close button. SelectDBSources shows the list and enables Next, so the
                        // next click runs this method again. Any other value opens ProgressWindow
                        // and closes this window.
                        switch (manager.Entity.Action)
                        {
                            case UpdateActionEnum.Noop:
                                NextBtn.IsEnabled = false;
                                CancelBtn.Content = "Chiudi";
                                return;

                            case UpdateActionEnum.SelectDBSources:
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    DBSourcesPanel.Visibility = Visibility.Visible;
                                    WelcomePanel.Visibility = Visibility.Hidden;
                                    NextBtn.IsEnabled = true;
                                }));
                                return;

                        }

                        CancelBtn.Content = "Chiudi";
                        ProgressWindow progressWindow = new ProgressWindow();
                        progressWindow.Show();
                        Close();
                    }
                },
                ex=> {
                    // On failure the error is shown with no owner and the window closes.
                    this.ShowErrorMessage(null, ex);
                    Close();
                }
                );
        }

        private void OptionButtonClick(object sender, RoutedEventArgs e)
        {
            var optionsWindow = new DownloadOption()
            {
                Owner = this
            };
            optionsWindow.ShowDialog();
            var manager = (UpdateManager)MainGrid.DataContext;
            // After the options dialog closes, fix info is fetched again only when a specific fix
            // was both requested and chosen.
            if (manager.Entity.DownloadSpecificFix && manager.Entity.SpecificFix != null)
                GetFixInfo(manager);
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Lets through only top-row and keypad digits plus Cancel, Delete, Back, Left and
            // Right; any other key, for example the letter A, is marked handled and never reaches
            // the text box.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 
                || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9
                || e.Key == Key.Cancel
                || e.Key == Key.Delete
                || e.Key == Key.Back
                || e.Key == Key.Left
                || e.Key == Key.Right)
                return;
            e.Handled = true;
        }

        private void RollbackToPreviousFix_Click(object sender, RoutedEventArgs e)
        {
            var window = new RollbackLastFixWindow()
            {
                Owner = this
            };
            var ret = window.ShowDialog();
            // ShowDialog returns true only when Ok set DialogResult; closing the window any other
            // way gives false and nothing further happens.
            if (ret.HasValue && ret.Value)
            {
                var progressWindow = new ProgressWindow();
                progressWindow.Show();
                Close();
            }
        }

        private void btnActions_Checked(object sender, RoutedEventArgs e)
        {
            popupActions.IsOpen = true;
            // The Closed handler is added on each opening and removes itself when it runs, so it
            // unchecks the toggle once per opening.
            popupActions.Closed += PopupActions_Closed;
        }

        private void PopupActions_Closed(object sender, EventArgs e)
        {
            popupActions.Closed -= PopupActions_Closed;
            btnActions.IsChecked = false;
        }

        private void btnActions_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking closes the popup; the Closed handler then sets IsChecked to false again,
            // which raises no further Unchecked event because the value does not change.
            popupActions.IsOpen = false;
        }

        private void hyperlinkReleaseNote_Click(object sender, RoutedEventArgs e)
        {
            var manager = (UpdateManager)MainGrid.DataContext;
            // The release-note page is picked by the fix file name without its extension, so
            // fix.zip becomes version=fix, on the host read from the application parameters.
            var param = AppConfig.GetParameter(1);
            Core.ProcessHelper.RunProcess($"https://{param.AutomaticUpdatesServer}/releasenote/?version={System.IO.Path.GetFileNameWithoutExtension(manager.Entity.FixFileName)}");

        }
    }
}
