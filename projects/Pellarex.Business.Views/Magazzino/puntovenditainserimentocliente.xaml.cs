/*
 * Runs a dialog that sends the entered customer data to the server through the "InserisciCliente"
 * action and, on success, returns IdAnagrafica and RagioneSociale to the caller. The OK button
 * shows a busy indicator, issues the request from a pool thread, and handles the reply back on the
 * UI thread; server errors are shown to the user and keep the dialog open.
 */
namespace Pellarex.Magazzino
{
    using System;
    using System.Linq;
    using System.Windows;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.WPF;

    public partial class PuntoVenditaInserimentoCliente : CodeWindowBase
    {
        public PuntoVenditaInserimentoCliente()
        {
            this.InitializeComponent();
        }

        #region Proprieta

        private PuntoVenditaInserimentoClienteEntity Entity
        {
            get
            {
                return (PuntoVenditaInserimentoClienteEntity)this.mEntity;
            }
        }

        #endregion Proprieta

        #region Funzioni

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.DataContext = this.mEntity;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Annulla operazione di inserimento
            this.Output = null;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The indicator is cleared in the reply handler or in the catch below; a null reply
            // clears it but leaves the dialog open with no message.
            SetBusyIndicator(-1);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // Catches exceptions raised while the pool thread starts the request; the reply
                // handler runs later on the dispatcher, outside this try.
                try
                {
                    this.InserisciCliente(r =>
                    {
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            UnsetBusyIndicator();
                            if (r != null)
                            {
                                if (r.MessageList.HasErrors)
                                {
                                    // All error-type messages are joined, one per line, into a
                                    // single text shown in one message box.
                                    var errors = string.Empty;
                                    foreach (var item in r.MessageList.Where(a => a.Type == MessageType.Error))
                                    {
                                        errors += item.Text + Environment.NewLine;
                                    }
                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(errors, -1), UserMessageButton.OK, risposta => { }, eccezione => { });
                                    return;
                                }
                                var result = new ResultEntity();
                                // The returned values are read from the bound Entity at this
                                // point, not from the server result r.
                                result.Data.Add("IdAnagrafica", Entity.IdAnagrafica);
                                result.Data.Add("RagioneSociale", Entity.RagioneSociale);
                                this.Output = result;
                                this.Close();
                            }
                        }, this.mCTS.Token);
                    });
                }
                catch (Exception ex)
                {
                    UnsetBusyIndicator();
                    this.ShowExceptionWindow(ex);
                }
            }, this.mCTS.Token);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.btnClose.Click -= this.BtnClose_Click;
        }

        private void InserisciCliente(Action<ResultEntity> callback)
        {
            // Sends the bound entity under the action name "InserisciCliente" and passes the
            // server's ResultEntity unchanged to the callback.
            this.mServerCommand.ExecuteActionAsync(
                "InserisciCliente",
                this.Entity,
                result =>
                {
                    callback(result);
                });
        }

        #endregion Funzioni
    }
}
