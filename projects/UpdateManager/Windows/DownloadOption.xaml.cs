/*
 * Dialog that lets the user pick a specific fix to download. On load it takes the UpdateManager
 * from the grid's DataContext and asks a REST client for the fixes of the application's
 * major.minor version. It fills the combo when the list arrives. Ok downloads the chosen fix on a
 * worker thread to the manager's local path for that version and closes on success; Cancel or an
 * empty selection clears the specific-fix request on the entity. Background results are posted
 * back through an AsyncOperation created in the constructor, so controls are touched on the
 * window's thread.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Logica di interazione per DownloadOption.xaml
    /// </summary>
    public partial class DownloadOption : Window
    {
        public static string Server = "https://autoupdate.example/AutomaticUpdates";

        private UpdateManager mManager;
        /// <summary>
        /// Created in the constructor on the window's thread, so its Post calls run on that thread.
        /// </summary>
        private System.ComponentModel.AsyncOperation mAsyncOperation;
        /// <summary>
        /// The filtered fixes that are bound as the combo items.
        /// </summary>
        private List<FixInfoEntity> mFixInfoEntitiesFiltered = new List<FixInfoEntity>();

        public DownloadOption()
        {
            InitializeComponent();
            mAsyncOperation = System.ComponentModel.AsyncOperationManager.CreateOperation(null);
        }

        /// <summary>
        /// Gestore evento di inizializzazione della finestra di dialogo
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The manager is supplied through the grid's DataContext by whoever shows this window.
            this.mManager = this.MainGrid.DataContext as UpdateManager;

            // The combo and Ok stay disabled until the list arrives. If the fetch fails the
            // callback is not called, so they stay disabled and only the error is shown.
            this.cboFixes.IsEnabled = false;
            this.btnOk.IsEnabled = false;

            this.RefreshFixes(() =>
            {
                this.cboFixes.IsEnabled = true;
                this.btnOk.IsEnabled = true;
                this.btnCancel.IsEnabled = true;
            });
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            var selectedFix = (this.cboFixes.SelectedItem as FixInfoEntity);

            // No selection behaves like Cancel.
            if (selectedFix != null)
            {
                // Controls stay disabled during the download. They are re-enabled only on failure,
                // because success closes the window.
                this.btnCancel.IsEnabled = false;
                this.btnOk.IsEnabled = false;
                this.cboFixes.IsEnabled = false;

                // The choice is recorded on the shared entity, not returned from the dialog.
                mManager.Entity.DownloadSpecificFix = true;
                mManager.Entity.SpecificFix = selectedFix;

                this.pgrBarFix.Visibility = System.Windows.Visibility.Visible;
                mManager.Entity.SpecifFixMessage = "Download aggiornamento numero: " + selectedFix.Version + " in corso";
                this.txtFixMessage.Visibility = System.Windows.Visibility.Visible;

                // -----------------------------------------------------
                // facciamo partire lo scaricamento asincrono
                // -----------------------------------------------------

                this.DownloadFixAsync(selectedFix,
                    callback: () =>
                    {
                        Close();
                    },
                    exceptionCallback: (ex) =>
                    {
                        this.btnCancel.IsEnabled = true;
                        this.btnOk.IsEnabled = true;
                        this.cboFixes.IsEnabled = true;
                        this.ShowError(ex);
                    });
            }
            else
            {
                mManager.Entity.DownloadSpecificFix = false;
                mManager.Entity.SpecificFix = null;
                Close();
            }
        }

        #region Private Common Func

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            mManager.Entity.DownloadSpecificFix = false;
            mManager.Entity.SpecificFix = null;
            Close();
        }

        /// <summary>
        /// Aggiorna il contenuto della combo box con le versioni dei fix disponibili per la versione dell'applicazione
        /// </summary>
        private void RefreshFixes(Action callback)
        {
            // Only the first two dot-separated parts of the decoded version are kept; for example,
            // "3.2.15" gives "3.2".
            var serialVersion = global::UpdateManager.ServerURL.DecodeVersion(mManager.Entity.ApplicationVersion).Split('.');
            var version = serialVersion[0] + '.' + serialVersion[1];

            var webClientFacotry = global::UpdateManager.RestClientFactory.CreateClient();

            webClientFacotry.RefreshFixes(version, (fixInfoEntities) =>
            {
                this.mAsyncOperation.Post((x) =>
                {
                    // Keeps fixes whose Version text begins with that prefix and that are not
                    // marked InTest.
                    this.mFixInfoEntitiesFiltered = fixInfoEntities.Where(a => a.Version.StartsWith(version) && a.InTest == false).ToList();
                    this.cboFixes.ItemsSource = this.mFixInfoEntitiesFiltered;

                    // Runs after the items are bound, on the window's thread.
                    callback();

                }, null);
            },
            (ex) =>
            {
                // On error only the message is shown; the enable callback is not run.
                this.mAsyncOperation.Post(x =>
                {
                    this.ShowError(ex);
                }, null);
            });
        }

        /// <summary>
        /// Esegue il download asincrono del fix inserito
        /// </summary>
        /// <param name="fixInfoEntity">Informazione del file FIX da scaricare.</param>
        /// <param name="callback">Funzione da eseguire a download completato.</param>
        /// <param name="exceptionCallback">Funzione da eseguire quando il download fallisce.</param>
        private void DownloadFixAsync(FixInfoEntity fixInfoEntity, Action callback, Action<Exception> exceptionCallback)
        {
            // The download runs on a pool thread. Both outcomes are posted back through
            // mAsyncOperation before the caller's callbacks run.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // The manager decides the local file path for this fix version.
                string localPath = this.mManager.GetSpecificLocalFixFile(fixInfoEntity.Version);

                var fileProxy = new global::UpdateManager.UpdateManagerRestFileProxy();
                var restProxyParams = new global::UpdateManager.UpdateManagerRestFileProxyParams()
                {
                    // A GET on the content URL built from the fix's Id.
                    Url = global::UpdateManager.ServerURL.GetFixFileContentURL(fixInfoEntity.Id),
                    Action = global::UpdateManager.RestFullAction.GET
                };

                BinaryFileEntity.DownloadAsync
                (
                    fileName: localPath,
                    proxy: fileProxy,
                    proxyParams: restProxyParams,
                    callback: () =>
                    {
                        this.mAsyncOperation.Post(x =>
                        {
                            callback();
                        }, null);
                    },
                    exceptionCallback: (ex) =>
                    {
                        this.mAsyncOperation.Post(x =>
                        {
                            exceptionCallback(ex);
                        }, null);
                    }
                );
            });
        }

        /// <summary>
        /// Shows an error to users.
        /// </summary>
        private void ShowError(Exception ex)
        {
            MessageBox.Show(ExceptionHelper.ToString(ex));
        }

        #endregion
    }
}
