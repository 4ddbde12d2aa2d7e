/*
 * Runs a dialog that takes a paid amount from a keypad and hands it back to its caller.
 * OnDataLoaded binds the window to its entity and prefills the amount from the client parameter,
 * and each keypad key then appends to that text. The enter key starts EseguiPagamento, which on a
 * pool thread builds a ResultEntity holding the amount and closes the window through the
 * dispatcher, while errors go to the exception window. The close button returns a null Output
 * instead, and Dispose detaches the keypad and button handlers.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Pellarex.Magazzino
{
    public partial class PuntoVenditaImportoPagamento : Pellarex.EstroAF.WPF.CodeWindowBase
    {
        public PuntoVenditaImportoPagamento()
        {
            InitializeComponent();
        }

        private PuntoVenditaImportoPagamentoEntity Entity
        {
            get { return (PuntoVenditaImportoPagamentoEntity)mEntity; }
        }

        #region Funzioni di CodeWindow

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            base.DataContext = mEntity;

            // Without a client parameter the amount field keeps its initial text.
            if (ClientParam != null)
            {
                var param = ClientParam as PuntoVenditaImportoPagamentoParamEntity;

                tbxVersato.Text = param.ImportoPagamento;
            }
        }

        /// <summary>
        /// Shows the busy indicator, then builds the result and closes the window from a pool
        /// thread.
        /// </summary>
        private void EseguiPagamento()
        {
            SetBusyIndicator();

            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // Both the success path and the error path set this handle, so the WaitOne below
                // returns once either one has run.
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                ewh.Reset();

                EseguiAzioneCore(
                    azione: "Pagamento",
                    callback: new Action(() =>
                    {
                        ewh.Set();

                        UnsetBusyIndicator();

                        // Read through the dispatcher because this runs off the UI thread.
                        string versato = Dispatcher.SafeInvoke(() => tbxVersato.Text, mCTS.Token);

                        // A blank amount is returned as "0" rather than as empty text.
                        if (string.IsNullOrWhiteSpace(versato))
                            versato = "0";

                        var result = new ResultEntity();

                        // The raw field text is returned unparsed, under the key "Versato".
                        result.Data.Add("Versato", versato);

                        Output = result;

                        // Closing touches the window, so it is sent to the UI thread in the same
                        // way as the field read.
                        Dispatcher.SafeInvoke(new Action(() => { Close(); }));
                    }),
                    exceptionCallback: new Action<Exception>(delegate (Exception ex)
                    {
                        UnsetBusyIndicator();
                        ShowExceptionWindow(ex);
                        ewh.Set();
                    })
                );

                ewh.WaitOne();
                ewh.Dispose();
            },
            mCTS.Token);
        }

        /// <summary>
        /// Runs the callback synchronously on the calling pool thread and passes any exception it
        /// throws to exceptionCallback.
        /// </summary>
        private void EseguiAzioneCore(string azione, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        private void UCCalcolatrice_TastoPressed(object sender, CalcolatriceKeyPressedEventArg e)
        {
            // Each keypad key is appended to the paid amount.
            tbxVersato.AppendKey(e.Key);
        }

        private void UCCalcolatrice_InvioPressed(object sender, EventArgs e)
        {
            EseguiPagamento();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // A null Output means the window was closed without a payment.
            Output = null;

            Close();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Handlers are removed after the base dispose, so the keypad and button no longer call
            // into this window.
            ucCalcolatrice.TastoPressed -= UCCalcolatrice_TastoPressed;
            ucCalcolatrice.InvioPressed -= UCCalcolatrice_InvioPressed;

            btnClose.Click -= BtnClose_Click;
        }

        #endregion

    }
}
