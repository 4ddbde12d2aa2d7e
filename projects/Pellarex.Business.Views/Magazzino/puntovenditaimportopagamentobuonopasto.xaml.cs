/*
 * Collects a meal-voucher payment: the window opens prefilled from a
 * PuntoVenditaImportoPagamentoParamEntity, the keypad types into the paid amount, and editing the
 * voucher count or unit value recalculates that amount. On Enter, a thread-pool worker recomputes
 * the voucher total, reads the three text boxes through the dispatcher, stores them as strings in
 * a ResultEntity Output and closes the window. The close button instead leaves Output null. Every
 * amount shown is formatted with decimalPlaceValuta, which OnDataLoaded builds, so that method has
 * to run before any recalculation.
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
    public partial class PuntoVenditaImportoPagamentoBuonoPasto : Pellarex.EstroAF.WPF.CodeWindowBase
    {
        #region Variabili di stato

        /// <summary>
        /// One "0" per currency decimal digit taken from the user's format list. It is appended to
        /// "0." to make the format string for amounts; for example, DecimalNumber 2 gives "00" and
        /// format "0.00".
        /// </summary>
        private string decimalPlaceValuta;

        #endregion

        public PuntoVenditaImportoPagamentoBuonoPasto()
        {
            InitializeComponent();
        }

        private PuntoVenditaImportoPagamentoBuonoPastoEntity Entity
        {
            get { return (PuntoVenditaImportoPagamentoBuonoPastoEntity)mEntity; }
        }

        #region Funzioni di CodeWindow

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            base.DataContext = mEntity;

            // Fields are prefilled only when a parameter was passed. A blank voucher count becomes
            // "0" and a blank voucher value becomes zero in currency format.
            if (ClientParam != null)
            {
                var param = ClientParam as PuntoVenditaImportoPagamentoParamEntity;

                // Reset before building so that a later load does not append more zeros to an
                // earlier value.
                decimalPlaceValuta = string.Empty;

                for (int i = 0; i < UserContext.Current.FormatInfoList["Valuta"].DecimalNumber; i++)
                {
                    decimalPlaceValuta += "0";
                }

                tbxVersato.Text = param.ImportoPagamento;
                
                if (!string.IsNullOrWhiteSpace(param.NumeroBuoni))
                {
                    tbxNumeroBuoni.Text = param.NumeroBuoni;
                }
                else
                {
                    tbxNumeroBuoni.Text = "0";
                }

                if (!string.IsNullOrWhiteSpace(param.ImportoBuono))
                {
                    tbxImportoBuono.Text = param.ImportoBuono;
                }
                else
                {
                    tbxImportoBuono.Text = 0m.ToString("0." + decimalPlaceValuta);
                }
            }
        }

        private void EseguiPagamento()
        {
            SetBusyIndicator();

            // Runs on a pool thread tied to mCTS, so every control access below goes through
            // Dispatcher.SafeInvoke.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // The worker blocks on this handle until the success or exception callback signals
                // it, then disposes it.
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                ewh.Reset();

                EseguiAzioneCore(
                    azione: "Pagamento",
                    callback: new Action(() =>
                    {
                        ewh.Set();

                        UnsetBusyIndicator();

                        // Overwrites tbxVersato with count × value, or zero if either field is
                        // blank. What is sent is therefore that total rather than keypad input,
                        // unless the computation throws.
                        CalcolaTotaleBuoni();

                        string versato = Dispatcher.SafeInvoke(() => tbxVersato.Text, mCTS.Token);
                        string importobuono = Dispatcher.SafeInvoke(() => tbxImportoBuono.Text, mCTS.Token);
                        string numerobuoni = Dispatcher.SafeInvoke(() => tbxNumeroBuoni.Text, mCTS.Token);

                        // Only the paid amount gets a fallback. The voucher fields are passed
                        // exactly as typed.
                        if (string.IsNullOrWhiteSpace(versato))
                            versato = "0";

                        var result = new ResultEntity();

                        result.Data.Add("Versato", versato);
                        result.Data.Add("ImportoBuono", importobuono);
                        result.Data.Add("NumeroBuoni", numerobuoni);

                        // Output is set before closing so the caller can read the Versato,
                        // ImportoBuono and NumeroBuoni strings.
                        Output = result;

                        // Close must be marshalled to the UI thread because this code runs on the
                        // worker.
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
        /// Invokes callback synchronously on the caller's thread and routes any exception to
        /// exceptionCallback. In EseguiPagamento, this means the wait handle is already set when
        /// WaitOne is reached.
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
            // Each keypad key is appended to the paid-amount box.
            tbxVersato.AppendKey(e.Key);
        }

        private void UCCalcolatrice_InvioPressed(object sender, EventArgs e)
        {
            EseguiPagamento();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // A null Output tells the caller that the window was closed without a payment.
            Output = null;

            Close();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Handlers are unhooked after the base disposal.
            ucCalcolatrice.TastoPressed -= UCCalcolatrice_TastoPressed;
            ucCalcolatrice.InvioPressed -= UCCalcolatrice_InvioPressed;

            btnClose.Click -= BtnClose_Click;
        }

        #endregion

        #region Buoni Pasto

        /// <summary>
        /// Leaving either voucher field recomputes the paid amount.
        /// </summary>
        private void tbxImportoBuono_LostFocus(object sender, RoutedEventArgs e)
        {
            CalcolaTotaleBuoni();
        }

        private void tbxNumeroBuoni_LostFocus(object sender, RoutedEventArgs e)
        {
            CalcolaTotaleBuoni();
        }

        private void CalcolaTotaleBuoni()
        {
            // Dispatched so it can also be called from the worker thread in EseguiPagamento.
            Dispatcher.SafeInvoke(new Action(delegate
            {
                if (!string.IsNullOrWhiteSpace(tbxImportoBuono.Text) && !string.IsNullOrWhiteSpace(tbxNumeroBuoni.Text))
                {
                    try
                    {
                        // For example, "7.50" and "4" with two currency decimals give 30, shown as
                        // "30.00"; parsing and the separator follow the current culture.
                        // Non-numeric text or a count outside Int32 throws. The catch shows a
                        // message and leaves tbxVersato unchanged.
                        var importo = (Convert.ToDecimal(tbxImportoBuono.Text) * Convert.ToInt32(tbxNumeroBuoni.Text));

                        tbxVersato.Text = importo.ToString("0." + decimalPlaceValuta);
                    }
                    catch (Exception)
                    {
                        ClientCommand.ShowUserMessageAsync("Dat", UserMessageButton.OK,
                                risposta => 
                                { }, eccezione => 
                                { });
                    }
                    
                }
                else
                {
                    // If either voucher field is blank, the paid amount is reset to zero.
                    tbxVersato.Text = 0m.ToString("0." + decimalPlaceValuta);
                }
            }), mCTS.Token);
        }

        #endregion
    }
}
