/*
 * Runs the payment step of a point-of-sale window. OnDataLoaded reads the total and register
 * settings from ClientParam, enables the allowed payment buttons, and fills every amount box with
 * a zero formatted to the currency's decimal places. Each payment button opens a child window on a
 * pool thread, writes the returned amount into its box, and records the method in one of two slots
 * (tipoPagamento1/2). CalcoloResiduo recomputes the remaining amount after each change. On
 * confirm, EseguiPagamento validates the entries, builds a ResultEntity as Output and closes the
 * window; OnDataLoaded must run first, because later parsing relies on the zero-filled boxes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.WPF.Converter;
using Pellarex.Enum;
using Pellarex.EstroAF.WPF;
using System.Threading;


namespace Pellarex.Magazzino
{
    public partial class PuntoVenditaPagamento : CodeWindowBase
    {

        #region Varibili di stato

        /// <summary>
        /// String of zeros, one per decimal digit in the "Valuta" format, appended to "0." to build
        /// every amount format string. For example, DecimalNumber 2 gives "00" and the format
        /// "0.00", so 12.5 displays as "12.50".
        /// </summary>
        string decimalPlaceValuta = string.Empty;
        /// <summary>
        /// Total owed, copied from the parameter; CalcoloResiduo subtracts every box amount from
        /// it.
        /// </summary>
        decimal daPagare;
        /// <summary>
        /// Two payment slots, filled in order by ImpostaTipoPagamento: the first method assigned
        /// takes slot 1 and the second takes slot 2. Once both are full, further methods are not
        /// recorded. Nessuno marks an empty slot.
        /// </summary>
        TipoPagamento tipoPagamento1 = TipoPagamento.Nessuno;
        TipoPagamento tipoPagamento2 = TipoPagamento.Nessuno;
        /// <summary>
        /// Amount captured when the matching slot is filled; it is reset to 0 when the slot is
        /// released.
        /// </summary>
        decimal importoTipoPagamento1;
        decimal importoTipoPagamento2;
        /// <summary>
        /// Per-voucher value and voucher count, returned as text by the meal-voucher window and
        /// passed back to it the next time it opens.
        /// </summary>
        string numeroBuoni = string.Empty;
        string importoBuono = string.Empty;
        /// <summary>
        /// Customer registry id from the parameter; btnSegueFattura is enabled outside invoice mode
        /// only when this is greater than 0.
        /// </summary>
        int idAnagrafica = 0;
        /// <summary>
        /// Tag of the amount box that last got focus, set by the GotFocus handlers with the same
        /// strings CodeWindowBase_Click uses.
        /// </summary>
        string mAzione = string.Empty;

        #endregion

        public PuntoVenditaPagamento()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Entity del codeBehind
        /// </summary>
        private PuntoVenditaPagamentoEntity Entity
        {
            // Typed view of mEntity; OnDataLoaded also sets this same object as DataContext, so
            // any changes made through this property reach the bindings.
            get { return (PuntoVenditaPagamentoEntity)mEntity; }
        }

        #region Overrides & Events

        /// <summary>
        /// Azione eseguita al termine del caricamento dei dati della window
        /// </summary>
        public override void OnDataLoaded()
        {
            // The base load runs first; the entity is then bound as DataContext, before any button
            // or entity state is set below.
            base.OnDataLoaded();
            this.DataContext = mEntity;

            // ClientParam is expected to be a PuntoVenditaPagamentoParamEntity; the as cast gives
            // null for any other type.
            if (this.ClientParam != null)
            {
                PuntoVenditaPagamentoParamEntity puntoVenditaPagamentoParam = this.ClientParam as PuntoVenditaPagamentoParamEntity;

                // When Cassa is null the buttons keep their markup state and idAnagrafica stays 0,
                // but the amount boxes and the remaining total are still initialized below.
                if (puntoVenditaPagamentoParam.Cassa != null)
                {
                    Entity.IsFattura = puntoVenditaPagamentoParam.IsFattura;

                    // Invoice mode allows only the not-collected method. NonRiscosso and
                    // SegueFattura are preset to true on the entity, and the SegueFattura button
                    // is locked so it cannot be unset.
                    if (puntoVenditaPagamentoParam.IsFattura == true)
                    {
                        btnContanti.IsEnabled = false;
                        btnCartaDiCredito.IsEnabled = false;
                        btnAssegno.IsEnabled = false;
                        btnBancomat.IsEnabled = false;
                        btnNonRiscosso.IsEnabled = true;
                        btnBuonoPasto.IsEnabled = false;
                        Entity.NonRiscosso = true;
                        btnScontrinoDiCortesia.IsEnabled = false;
                        Entity.SegueFattura = true;
                        btnSegueFattura.IsEnabled = false;
                    }
                    else
                    {
                        // Each payment button is enabled only when the register's setting for that
                        // method is not Nessuno.
                        btnContanti.IsEnabled = puntoVenditaPagamentoParam.Cassa.TipoPagamentoContanti != TipoPagamentoCassa.Nessuno;
                        btnCartaDiCredito.IsEnabled = puntoVenditaPagamentoParam.Cassa.TipoPagamentoCartaCredito != TipoPagamentoCassa.Nessuno;
                        btnAssegno.IsEnabled = puntoVenditaPagamentoParam.Cassa.TipoPagamentoAssegno != TipoPagamentoCassa.Nessuno;
                        btnBancomat.IsEnabled = puntoVenditaPagamentoParam.Cassa.TipoPagamentoPOS != TipoPagamentoCassa.Nessuno;
                        btnNonRiscosso.IsEnabled = puntoVenditaPagamentoParam.Cassa.TipoPagamentoNonRiscosso != TipoPagamentoCassa.Nessuno;
                        // The courtesy receipt needs a configured register model other than
                        // Epson_TMU230.
                        btnScontrinoDiCortesia.IsEnabled = puntoVenditaPagamentoParam.Cassa.ModelloCassa != ModelloCassa.Epson_TMU230 && puntoVenditaPagamentoParam.Cassa.ModelloCassa != ModelloCassa.Nessuno;
                        btnBuonoPasto.IsEnabled = puntoVenditaPagamentoParam.Cassa.TipoPagamentoBuonoPasto != TipoPagamentoCassa.Nessuno;
                        // Follow-up invoice needs the not-collected method configured and a
                        // registry id above 0. ImpostaTipoPagamento later disables this button and
                        // re-enables it when NonRiscosso is assigned.
                        btnSegueFattura.IsEnabled = (puntoVenditaPagamentoParam.Cassa.TipoPagamentoNonRiscosso != TipoPagamentoCassa.Nessuno) && (puntoVenditaPagamentoParam.IdAnagrafica > 0) ? true : false;
                        idAnagrafica = puntoVenditaPagamentoParam.IdAnagrafica;
                    }
                }

                // Amount boxes start disabled; their values arrive from the child windows opened
                // in EseguiImportoPagamento.
                tbxVersatoContanti.IsEnabled = false;
                tbxVersatoCartaDiCredito.IsEnabled = false;
                tbxVersatoAssegno.IsEnabled = false;
                tbxVersatoBancomat.IsEnabled = false;
                tbxVersatoNonRiscosso.IsEnabled = false;
                tbxVersatoBuonoPasto.IsEnabled = false;
                // Cleared before the loop so the zero string is rebuilt from scratch on each load
                // rather than appended to.
                decimalPlaceValuta = string.Empty;
                for (int i = 0; i < UserContext.Current.FormatInfoList["Valuta"].DecimalNumber; i++)
                {
                    decimalPlaceValuta += "0";
                }

                // tbxVersato shows the remaining amount and starts at the full total. A total of
                // 23.5 with two decimals shows "23.50".
                tbxVersato.Text = puntoVenditaPagamentoParam.TotaleDaPagare.ToString("0." + decimalPlaceValuta);
                daPagare = puntoVenditaPagamentoParam.TotaleDaPagare;
                // Every box starts at a formatted zero, so each later Convert.ToDecimal on these
                // boxes has a number to parse.
                tbxVersatoContanti.Text = decimal.Zero.ToString("0." + decimalPlaceValuta);
                tbxVersatoCartaDiCredito.Text = decimal.Zero.ToString("0." + decimalPlaceValuta);
                tbxVersatoAssegno.Text = decimal.Zero.ToString("0." + decimalPlaceValuta);
                tbxVersatoBancomat.Text = decimal.Zero.ToString("0." + decimalPlaceValuta);
                tbxVersatoNonRiscosso.Text = decimal.Zero.ToString("0." + decimalPlaceValuta);
                tbxVersatoBuonoPasto.Text = decimal.Zero.ToString("0." + decimalPlaceValuta);

                // Cash is selected by default only when the register allows cash.
                if (btnContanti.IsEnabled)
                {
                    Entity.Contanti = true;
                }

                // The lottery code stays disabled until AbilitaCodiceLotteria finds a card or POS
                // payment in slot 1.
                tbxCodiceLotteria.IsEnabled = false;
            }
        }

        /// <summary>
        /// Conferma pagamento
        /// </summary>
        private void EseguiPagamento()
        {
            // Validation order: first the count of methods with an amount, then the lottery code
            // length. Each failure shows a message and leaves the window open.
            if (ControllaPagamento())
            {
                if (ControllaCodiceLotteria())
                {

                    // The work goes to a pool thread, and every control access in it goes through
                    // Dispatcher.SafeInvoke.
                    this.SetBusyIndicator(-1);
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        // Manual-reset handle, set on the success path or in the error callback.
                        // EseguiAzioneCore runs both callbacks synchronously on this thread, so
                        // the handle is already set by the time WaitOne is reached.
                        EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

                        // An exception thrown inside this action, including one from the slot
                        // normalization, goes to the error callback below, which shows the
                        // exception window and leaves this window open.
                        this.EseguiAzioneCore("Pagamento", () =>
                        {
                            //Nasconde la rotella
                            ewh.Set();
                            // The busy indicator is hidden before the result is built, so the
                            // window is no longer marked busy while it closes.
                            this.UnsetBusyIndicator();


                            // Ritorna il risultato del comando eseguito
                            ResultEntity returnValue = new ResultEntity();


                            // Normalizes the slots before they are returned. With no slot set, the
                            // figure in tbxVersato is returned as cash: a total of 40 with nothing
                            // entered gives slot 1 = Contante, 40. If only slot 2 is set, it moves
                            // to slot 1. If slot 2 holds a zero amount, it is cleared.
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                if (tipoPagamento1 == TipoPagamento.Nessuno)
                                {
                                    if (tipoPagamento2 == TipoPagamento.Nessuno)
                                    {
                                        tipoPagamento1 = TipoPagamento.Contante;
                                        importoTipoPagamento1 = Convert.ToDecimal(tbxVersato.Text);
                                    }
                                    else
                                    {
                                        // Slot 2 moves into slot 1 and is emptied, so the result
                                        // never has slot 2 filled while slot 1 is empty.
                                        tipoPagamento1 = tipoPagamento2;
                                        importoTipoPagamento1 = importoTipoPagamento2;
                                        tipoPagamento2 = TipoPagamento.Nessuno;
                                        importoTipoPagamento2 = 0;
                                    }
                                }
                                else
                                {
                                    if (tipoPagamento2 != TipoPagamento.Nessuno)
                                    {
                                        // A second method with a zero amount is dropped; its
                                        // amount is already 0.
                                        if (importoTipoPagamento2 == 0)
                                        {
                                            tipoPagamento2 = TipoPagamento.Nessuno;
                                        }
                                    }
                                }
                            }, mCTS.Token);


                            // Result keys read by the caller. The method enums are stored as ints,
                            // and slot 2 is 0-valued Nessuno when only one method is used.
                            returnValue.Data.Add("TipoPagamento", (int)tipoPagamento1);
                            returnValue.Data.Add("TipoPagamento2", (int)tipoPagamento2);
                            returnValue.Data.Add("ImportoTipoPagamento", importoTipoPagamento1);
                            returnValue.Data.Add("ImportoTipoPagamento2", importoTipoPagamento2);
                            // These two helpers reach the controls through Dispatcher.SafeInvoke
                            // themselves, because this code runs on the pool thread.
                            returnValue.Data.Add("ScontrinoDiCortesia", this.IsScontrinoDiCortesia());
                            returnValue.Data.Add("CodiceLotteria", this.CodiceLotteria());
                            returnValue.Data.Add("SegueFattura", Entity.SegueFattura);
                            // Output is assigned before Close, so the caller finds the result when
                            // the window closes.
                            this.Output = returnValue;

                            // Closing touches the window, so it goes through the Dispatcher.
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                this.Close();
                            });


                        },
                            (ex) =>
                            {
                                //Nasconde la rotella
                                this.UnsetBusyIndicator();

                                // Mostra la finestra di errore
                                this.ShowExceptionWindow(ex);

                                // Agisce come l'annulla del comando
                                ewh.Set();

                            });

                        ewh.WaitOne();
                        ewh.Dispose();
                    }, mCTS.Token);
                }
                else
                {
                    // The message callbacks do nothing, so the window stays open with its amounts
                    // intact and the code can be corrected.
                    ClientCommand.ShowUserMessageAsync(new TextItem("Il codice lotteria deve essere di 8 caratteri."),
                        Pellarex.EstroAF.UserMessageButton.OK, (risposta) =>
                                {
                                    return;
                                },
                                (eccezione) =>
                                {
                                    return;
                                }
                    );
                }
            }
            else
            {
                // Reached when ControllaPagamento counts more than two boxes with a positive
                // amount; all amounts are left as entered.
                ClientCommand.ShowUserMessageAsync(new TextItem("Sono state impostate più di due tipologie di pagamento."),
                    Pellarex.EstroAF.UserMessageButton.OK, (risposta) =>
                            {
                                return;
                            },
                            (eccezione) =>
                            {
                                return;
                            }
                );
            }
        }

        /// <summary>
        /// Esegue l'immissione dell'importo per lo specifico tipo pagamento
        /// </summary>
        /// <param name="azione"></param>
        private void EseguiImportoPagamento(string azione)
        {
            // Opens the amount window for one method. The prefill is that method's current box if
            // it is above zero, otherwise the remaining total; with 15.00 remaining and the card
            // box at 0.00, the card window opens with "15.00". On a result the box is updated, the
            // method's slot is released and reassigned, and the remaining total and lottery state
            // are refreshed.
            this.SetBusyIndicator(-1);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // Keeps this pool thread blocked until the child window's result callback calls
                // Set, whether the user confirms or cancels.
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

                try
                {
                    PuntoVenditaImportoPagamentoParamEntity puntoVenditaImportoPagamentoParam = new PuntoVenditaImportoPagamentoParamEntity();

                    this.Dispatcher.SafeInvoke(() =>
                    {
                        // The prefill is read from the controls through the Dispatcher. Tags other
                        // than these six leave ImportoPagamento unset, but CodeWindowBase_Click
                        // passes only these six.
                        switch (azione)
                        {
                            case "Contanti":
                                // A box at zero or below proposes the remaining total instead of
                                // its own value.
                                if (Convert.ToDecimal(tbxVersatoContanti.Text) > decimal.Zero)
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersatoContanti.Text;
                                }
                                else
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersato.Text;
                                }
                                break;
                            case "CartaCredito":
                                if (Convert.ToDecimal(tbxVersatoCartaDiCredito.Text) > decimal.Zero)
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersatoCartaDiCredito.Text;
                                }
                                else
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersato.Text;
                                }
                                break;
                            case "Bancomat":
                                if (Convert.ToDecimal(tbxVersatoBancomat.Text) > decimal.Zero)
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersatoBancomat.Text;
                                }
                                else
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersato.Text;
                                }
                                break;
                            case "Assegno":
                                if (Convert.ToDecimal(tbxVersatoAssegno.Text) > decimal.Zero)
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersatoAssegno.Text;
                                }
                                else
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersato.Text;
                                }
                                break;
                            case "NonRiscosso":
                                if (Convert.ToDecimal(tbxVersatoNonRiscosso.Text) > decimal.Zero)
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersatoNonRiscosso.Text;
                                }
                                else
                                {
                                    puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersato.Text;
                                }
                                break;
                            case "BuonoPasto":
                                // Meal vouchers always prefill from their own box and also pass
                                // the previous voucher value and count.
                                puntoVenditaImportoPagamentoParam.ImportoPagamento = tbxVersatoBuonoPasto.Text;
                                puntoVenditaImportoPagamentoParam.ImportoBuono = importoBuono;
                                puntoVenditaImportoPagamentoParam.NumeroBuoni = numeroBuoni;
                                break;
                        }
                    }, mCTS.Token);

                    // Meal vouchers use a separate window that returns value and count as well as
                    // the total.
                    if (azione != "BuonoPasto")
                    {
                        this.OpenCodeModelAsync("PuntoVenditaImportoPagamento", null, puntoVenditaImportoPagamentoParam, null, (r) =>
                        {
                            // A null result means the child window was cancelled; nothing changes
                            // except releasing the wait and hiding the indicator.
                            if (r != null)
                            {
                                // Ritorna il risultato della finestra
                                ResultEntity entityResult = r as ResultEntity;


                                switch (azione)
                                {
                                    case "Contanti":
                                        {
                                            // "Versato" is the amount confirmed in the child
                                            // window; it replaces the box text as returned.
                                            tbxVersatoContanti.Text = entityResult.Data["Versato"].ToString();
                                            break;
                                        }
                                    case "CartaCredito":
                                        {
                                            tbxVersatoCartaDiCredito.Text = entityResult.Data["Versato"].ToString();
                                            break;
                                        }
                                    case "Bancomat":
                                        {
                                            tbxVersatoBancomat.Text = entityResult.Data["Versato"].ToString();
                                            break;
                                        }
                                    case "Assegno":
                                        {
                                            tbxVersatoAssegno.Text = entityResult.Data["Versato"].ToString();
                                            break;
                                        }
                                    case "NonRiscosso":
                                        {
                                            tbxVersatoNonRiscosso.Text = entityResult.Data["Versato"].ToString();
                                            break;
                                        }
                                }
                                // Release first, then reassign. Otherwise the slot already held by
                                // this method would block the update, or the method would be
                                // assigned a second time. For example, with cash 10 in slot 1,
                                // entering 12 clears slot 1 and then sets Contante 12 there. A
                                // returned amount of 0 leaves the method released.
                                ImpostaTipoPagamento(azione, false);
                                ImpostaTipoPagamento(azione, ((Convert.ToDecimal(entityResult.Data["Versato"].ToString()) > 0) ? true : false));
                                // The remaining total and the lottery state depend on the updated
                                // boxes and slots, so they are refreshed after the reassignment.
                                CalcoloResiduo();
                                AbilitaCodiceLotteria();

                                ewh.Set();
                                this.UnsetBusyIndicator();
                            }
                            ewh.Set();
                            this.UnsetBusyIndicator();
                        });
                    }
                    else
                    {
                        this.OpenCodeModelAsync("PuntoVenditaImportoPagamentoBuonoPasto", null, puntoVenditaImportoPagamentoParam, null, (r) =>
                        {
                            if (r != null)
                            {
                                // Ritorna il risultato della finestra
                                ResultEntity entityResult = r as ResultEntity;

                                // Voucher value and count are kept as text so the next opening of
                                // the voucher window starts from them.
                                tbxVersatoBuonoPasto.Text = entityResult.Data["Versato"].ToString();
                                importoBuono = entityResult.Data["ImportoBuono"].ToString();
                                numeroBuoni = entityResult.Data["NumeroBuoni"].ToString();
                                // Same release-then-assign sequence as the other methods, keyed to
                                // the BuonoPasto tag.
                                ImpostaTipoPagamento("BuonoPasto", false);
                                ImpostaTipoPagamento("BuonoPasto", ((Convert.ToDecimal(entityResult.Data["Versato"].ToString()) > 0) ? true : false));
                                CalcoloResiduo();
                                AbilitaCodiceLotteria();

                                ewh.Set();
                                this.UnsetBusyIndicator();
                            }
                            ewh.Set();
                            this.UnsetBusyIndicator();
                        });
                    }

                    // Waits here until the result callback above sets the handle.
                    ewh.Reset();
                    ewh.WaitOne();
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown on this thread arrive here; the indicator is hidden
                    // before the error is shown.
                    this.UnsetBusyIndicator();
                    this.ShowExceptionWindow(ex);
                }
            }, mCTS.Token);
        }


        /// <summary>
        /// Contiene la logica di esecuzione dell'azione
        /// </summary>
        /// <param name="azione"></param>
        /// <param name="callback"></param>
        private void EseguiAzioneCore(string azione, Action callback, Action<Exception> exceptionCallback)
        {
            // Invokes the action synchronously on the caller's thread and routes any exception to
            // exceptionCallback. An exception thrown by exceptionCallback itself propagates to the
            // caller.
            try
            {
                callback.Invoke();
            }
            catch (Exception applicationException)
            {
                exceptionCallback.Invoke(applicationException);
            }
        }

        /// <summary>
        /// Evento gestito al relativo passato della calcolatrice
        /// </summary>
        private void UCCalcolatrice_TastoPressed(object sender, CalcolatriceKeyPressedEventArg e)
        {
            // Calculator keys append to tbxVersato, the remaining-total box. With no method
            // slotted, the figure typed there is returned as cash on confirm, as shown in
            // EseguiPagamento.
            this.tbxVersato.AppendKey(e.Key);
        }

        /// <summary>
        /// Avvia l'evento per effettuare il pagamento
        /// </summary>
        private void UCCalcolatrice_InvioPressed(object sender, EventArgs e)
        {
            // Enter on the calculator confirms through the same path as the OK button.
            EseguiPagamento();
        }

        /// <summary>
        /// Controllo l'attivazione del singolo toggle button
        /// </summary>
        private void Grid_Checked(object sender, RoutedEventArgs e)
        {
            // Makes the payment toggles behave as a single choice: checking one unchecks every
            // other toggle in toggleButtonPanel. btnScontrinoDiCortesia is exempt both ways;
            // checking it unchecks nothing, and other toggles never uncheck it.
            var source = e.OriginalSource as ToggleButton;
            if (source != null)
            {
                if (((System.Windows.Controls.Primitives.ToggleButton)e.OriginalSource).Name != "btnScontrinoDiCortesia")
                {
                    foreach (var button in this.toggleButtonPanel.Children.OfType<ToggleButton>())
                    {
                        if (button != source)
                        {
                            if (button.Name != "btnScontrinoDiCortesia")
                            {
                                button.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chiude la finestra senza alcun valore di ritorno
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // A null Output tells the caller the payment was cancelled.
            this.Output = null;
            this.Close();
        }

        /// <summary>
        /// Elimina gli eventi dei controlli contenuti nella window
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The base cleanup runs first, then the close-button handler is detached.
            base.Dispose(disposing);

            btnClose.Click -= new RoutedEventHandler(BtnClose_Click);
        }
        #endregion

        #region Funzioni di supporto

        /// <summary>
        /// Verifica se lo scontrino richiede la stampa dello scontrino di cortesia
        /// </summary>
        private bool IsScontrinoDiCortesia()
        {
            // IsChecked is nullable; the indeterminate state (null) counts as no courtesy receipt.
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (btnScontrinoDiCortesia.IsChecked != null)
                {
                    return (bool)btnScontrinoDiCortesia.IsChecked;
                }
                else
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Recupera il codice lotteria
        /// </summary>
        private string CodiceLotteria()
        {
            // Read through the Dispatcher because EseguiPagamento calls this from a pool thread.
            return this.Dispatcher.SafeInvoke(() =>
            {
                return tbxCodiceLotteria.Text;
            });
        }

        /// <summary>
        /// Intercetta tramite type cast il tag di ogni singolo bottone di pagamento
        /// </summary>
        private void CodeWindowBase_Click(object sender, RoutedEventArgs e)
        {
            // Uses e.Source so one window-level handler receives clicks from every payment button.
            // The button's string Tag selects the method; a null Tag or any other tag falls to
            // default and does nothing.
            Button bottone = e.Source as Button;
            if (bottone != null)
            {
                string tag = (string)bottone.Tag;

                switch (tag)
                {
                    case "Contanti":
                    case "CartaCredito":
                    case "Bancomat":
                    case "Assegno":
                    case "NonRiscosso":
                    case "BuonoPasto":
                        EseguiImportoPagamento(tag);
                        break;
                    default:

                        break;
                }
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Same confirm path as the calculator's Enter key.
            EseguiPagamento();
        }

        /// <summary>
        /// Calcolo il resiodo di cassa
        /// </summary>
        private void CalcoloResiduo()
        {
            // Remaining total = total minus the six box amounts, clamped at zero. With 50.00 owed,
            // cash 30 and card 25, the result is -5, which is shown as "0.00"; overpayment is not
            // displayed here.
            this.Dispatcher.SafeInvoke(() =>
            {
                decimal importo = 0;
                importo = daPagare - Convert.ToDecimal(tbxVersatoContanti.Text) -
                                        Convert.ToDecimal(tbxVersatoCartaDiCredito.Text) -
                                        Convert.ToDecimal(tbxVersatoBancomat.Text) -
                                        Convert.ToDecimal(tbxVersatoAssegno.Text) -
                                        Convert.ToDecimal(tbxVersatoNonRiscosso.Text) -
                                        Convert.ToDecimal(tbxVersatoBuonoPasto.Text);
                if (importo < decimal.Zero)
                {
                    importo = decimal.Zero;
                }
                tbxVersato.Text = importo.ToString("0." + decimalPlaceValuta);
            }, mCTS.Token);
        }

        /// <summary>
        /// Imposta i valori dei tipi pagamento
        /// </summary>
        /// <param name="azione"></param>
        /// <param name="assegna">Se impostare o reimpostare reimpostare l'assegnazione</param>
        private void ImpostaTipoPagamento(string azione, bool assegna)
        {
            // Outside invoice mode any slot change clears SegueFattura and disables its button.
            // Only assigning NonRiscosso with a registry id re-enables the button, so after a
            // release-then-assign pair it stays enabled only for a not-collected payment.
            if (!Entity.IsFattura)
            {
                Entity.SegueFattura = false;
                btnSegueFattura.IsEnabled = false;
            }

            // Assigning fills the first empty slot with the method and its box amount; when both
            // slots are full, nothing is recorded. Nothing checks whether the method already holds
            // a slot, so assigning it twice can fill both slots with the same method. Releasing
            // clears whichever slot holds the method, checking slot 1 first.
            if (assegna)
            {
                //Sto impostando un pagamento
                switch (azione)
                {
                    case "Contanti":
                        {
                            if (tipoPagamento1 == TipoPagamento.Nessuno)
                            {
                                tipoPagamento1 = TipoPagamento.Contante;
                                // The amount is parsed from the method's own box at this moment;
                                // later edits to the box do not update it unless the slot is
                                // released and reassigned.
                                importoTipoPagamento1 = Convert.ToDecimal(tbxVersatoContanti.Text);
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Nessuno)
                                {
                                    tipoPagamento2 = TipoPagamento.Contante;
                                    importoTipoPagamento2 = Convert.ToDecimal(tbxVersatoContanti.Text);
                                }
                            }
                        }
                        break;
                    case "CartaCredito":
                        {
                            if (tipoPagamento1 == TipoPagamento.Nessuno)
                            {
                                tipoPagamento1 = TipoPagamento.CartaDiCredito;
                                importoTipoPagamento1 = Convert.ToDecimal(tbxVersatoCartaDiCredito.Text);
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Nessuno)
                                {
                                    tipoPagamento2 = TipoPagamento.CartaDiCredito;
                                    importoTipoPagamento2 = Convert.ToDecimal(tbxVersatoCartaDiCredito.Text);
                                }
                            }
                        }
                        break;
                    case "Bancomat":
                        {
                            if (tipoPagamento1 == TipoPagamento.Nessuno)
                            {
                                tipoPagamento1 = TipoPagamento.POS;
                                importoTipoPagamento1 = Convert.ToDecimal(tbxVersatoBancomat.Text);
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Nessuno)
                                {
                                    tipoPagamento2 = TipoPagamento.POS;
                                    importoTipoPagamento2 = Convert.ToDecimal(tbxVersatoBancomat.Text);
                                }
                            }
                        }
                        break;
                    case "Assegno":
                        {
                            if (tipoPagamento1 == TipoPagamento.Nessuno)
                            {
                                tipoPagamento1 = TipoPagamento.Assegno;
                                importoTipoPagamento1 = Convert.ToDecimal(tbxVersatoAssegno.Text);
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Nessuno)
                                {
                                    tipoPagamento2 = TipoPagamento.Assegno;
                                    importoTipoPagamento2 = Convert.ToDecimal(tbxVersatoAssegno.Text);
                                }
                            }
                        }
                        break;
                    case "NonRiscosso":
                        {
                            if (tipoPagamento1 == TipoPagamento.Nessuno)
                            {
                                tipoPagamento1 = TipoPagamento.NonRiscosso;
                                importoTipoPagamento1 = Convert.ToDecimal(tbxVersatoNonRiscosso.Text);

                                // Follow-up invoice becomes possible again only for a registry
                                // customer paying by not-collected.
                                if (!Entity.IsFattura && idAnagrafica > 0)
                                {
                                    btnSegueFattura.IsEnabled = true;
                                }
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Nessuno)
                                {
                                    tipoPagamento2 = TipoPagamento.NonRiscosso;
                                    importoTipoPagamento2 = Convert.ToDecimal(tbxVersatoNonRiscosso.Text);

                                    if (!Entity.IsFattura && idAnagrafica > 0)
                                    {
                                        btnSegueFattura.IsEnabled = true;
                                    }
                                }
                            }
                        }
                        break;
                    case "BuonoPasto":
                        {
                            if (tipoPagamento1 == TipoPagamento.Nessuno)
                            {
                                tipoPagamento1 = TipoPagamento.BuoniPasto;
                                importoTipoPagamento1 = Convert.ToDecimal(tbxVersatoBuonoPasto.Text);
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Nessuno)
                                {
                                    tipoPagamento2 = TipoPagamento.BuoniPasto;
                                    importoTipoPagamento2 = Convert.ToDecimal(tbxVersatoBuonoPasto.Text);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                //Sto reimpostando un pagamento
                switch (azione)
                {
                    // Release path: only the first slot found holding this method is cleared, and
                    // its amount is zeroed.
                    case "Contanti":
                        {
                            if (tipoPagamento1 == TipoPagamento.Contante)
                            {
                                tipoPagamento1 = TipoPagamento.Nessuno;
                                importoTipoPagamento1 = 0;
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Contante)
                                {
                                    tipoPagamento2 = TipoPagamento.Nessuno;
                                    importoTipoPagamento2 = 0;
                                }
                            }
                        }
                        break;
                    case "CartaCredito":
                        {
                            if (tipoPagamento1 == TipoPagamento.CartaDiCredito)
                            {
                                tipoPagamento1 = TipoPagamento.Nessuno;
                                importoTipoPagamento1 = 0;
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.CartaDiCredito)
                                {
                                    tipoPagamento2 = TipoPagamento.Nessuno;
                                    importoTipoPagamento2 = 0;
                                }
                            }
                        }
                        break;
                    case "Bancomat":
                        {
                            if (tipoPagamento1 == TipoPagamento.POS)
                            {
                                tipoPagamento1 = TipoPagamento.Nessuno;
                                importoTipoPagamento1 = 0;
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.POS)
                                {
                                    tipoPagamento2 = TipoPagamento.Nessuno;
                                    importoTipoPagamento2 = 0;
                                }
                            }
                        }
                        break;
                    case "Assegno":
                        {
                            if (tipoPagamento1 == TipoPagamento.Assegno)
                            {
                                tipoPagamento1 = TipoPagamento.Nessuno;
                                importoTipoPagamento1 = 0;
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.Assegno)
                                {
                                    tipoPagamento2 = TipoPagamento.Nessuno;
                                    importoTipoPagamento2 = 0;
                                }
                            }
                        }
                        break;
                    case "NonRiscosso":
                        {
                            if (tipoPagamento1 == TipoPagamento.NonRiscosso)
                            {
                                tipoPagamento1 = TipoPagamento.Nessuno;
                                importoTipoPagamento1 = 0;
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.NonRiscosso)
                                {
                                    tipoPagamento2 = TipoPagamento.Nessuno;
                                    importoTipoPagamento2 = 0;
                                }
                            }
                        }
                        break;
                    case "BuonoPasto":
                        {
                            // Slot 1 is checked first, so if both slots somehow hold BuoniPasto
                            // only slot 1 is released by this call.
                            if (tipoPagamento1 == TipoPagamento.BuoniPasto)
                            {
                                tipoPagamento1 = TipoPagamento.Nessuno;
                                importoTipoPagamento1 = 0;
                            }
                            else
                            {
                                if (tipoPagamento2 == TipoPagamento.BuoniPasto)
                                {
                                    tipoPagamento2 = TipoPagamento.Nessuno;
                                    importoTipoPagamento2 = 0;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Abilita il codice lotteria
        /// </summary>
        private void AbilitaCodiceLotteria()
        {
            // The lottery code is enabled only when slot 1 is card or POS and slot 2 is empty,
            // card or POS. Otherwise it is disabled and cleared, so no code is returned. For
            // example, card plus cash clears it, and cash in slot 1 with card in slot 2 also
            // clears it.
            if (tipoPagamento1 == TipoPagamento.CartaDiCredito || tipoPagamento1 == TipoPagamento.POS)
            {
                if (tipoPagamento2 == TipoPagamento.Nessuno || tipoPagamento2 == TipoPagamento.CartaDiCredito || tipoPagamento2 == TipoPagamento.POS)
                {
                    tbxCodiceLotteria.IsEnabled = true;
                }
                else
                {
                    tbxCodiceLotteria.IsEnabled = false;
                    tbxCodiceLotteria.Text = "";
                }
            }
            else
            {
                tbxCodiceLotteria.IsEnabled = false;
                tbxCodiceLotteria.Text = "";
            }
        }
        #endregion

        #region Eventi di LostFocus

        private void tbxVersatoContanti_LostFocus(object sender, RoutedEventArgs e)
        {
            // Skips the slot update only when cash already holds a slot and the meal-voucher box
            // is above zero; in every other case cash is assigned if its box is positive, or
            // released if it is zero. The remaining total is recalculated either way.
            bool buonoPasto = (Convert.ToDecimal(tbxVersatoBuonoPasto.Text) > 0) ? true : false;
            if (!((tipoPagamento1 == TipoPagamento.Contante || tipoPagamento2 == TipoPagamento.Contante) && buonoPasto))
            {
                ImpostaTipoPagamento("Contanti", ((Convert.ToDecimal(tbxVersatoContanti.Text) > 0) ? true : false));
            }
            CalcoloResiduo();
        }

        private void tbxVersatoCartaDiCredito_LostFocus(object sender, RoutedEventArgs e)
        {
            // Skips the update when card already holds a slot and its box is positive, so the
            // method is not added twice. A zero box releases it, and a new positive amount assigns
            // it. The slot keeps the amount from when it was assigned.
            bool importoPresente = (Convert.ToDecimal(tbxVersatoCartaDiCredito.Text) > 0) ? true : false;
            if (!((tipoPagamento1 == TipoPagamento.CartaDiCredito || tipoPagamento2 == TipoPagamento.CartaDiCredito) && importoPresente))
            {
                ImpostaTipoPagamento("CartaCredito", ((Convert.ToDecimal(tbxVersatoCartaDiCredito.Text) > 0) ? true : false));
            }
            CalcoloResiduo();
        }

        private void tbxVersatoBancomat_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same rule as the card handler, applied to POS and the bancomat box.
            bool importoPresente = (Convert.ToDecimal(tbxVersatoBancomat.Text) > 0) ? true : false;
            if (!((tipoPagamento1 == TipoPagamento.POS || tipoPagamento2 == TipoPagamento.POS) && importoPresente))
            {
                ImpostaTipoPagamento("Bancomat", ((Convert.ToDecimal(tbxVersatoBancomat.Text) > 0) ? true : false));
            }
            CalcoloResiduo();
        }

        private void tbxVersatoAssegno_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same rule as the card handler, applied to cheques.
            bool importoPresente = (Convert.ToDecimal(tbxVersatoAssegno.Text) > 0) ? true : false;
            if (!((tipoPagamento1 == TipoPagamento.Assegno || tipoPagamento2 == TipoPagamento.Assegno) && importoPresente))
            {
                ImpostaTipoPagamento("Assegno", ((Convert.ToDecimal(tbxVersatoAssegno.Text) > 0) ? true : false));
            }
            CalcoloResiduo();
        }

        private void tbxVersatoNonRiscosso_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same rule, applied to the not-collected box; assigning here can also re-enable the
            // follow-up invoice button.
            bool importoPresente = (Convert.ToDecimal(tbxVersatoNonRiscosso.Text) > 0) ? true : false;
            if (!((tipoPagamento1 == TipoPagamento.NonRiscosso || tipoPagamento2 == TipoPagamento.NonRiscosso) && importoPresente))
            {
                ImpostaTipoPagamento("NonRiscosso", ((Convert.ToDecimal(tbxVersatoNonRiscosso.Text) > 0) ? true : false));
            }
            CalcoloResiduo();
        }

        private void tbxVersatoBuonoPasto_LostFocus(object sender, RoutedEventArgs e)
        {
            bool buonoPasto = (Convert.ToDecimal(tbxVersatoBuonoPasto.Text) > 0) ? true : false;

            // Same rule, applied to meal vouchers; the local flag gives the assign-or-release
            // choice directly.
            if (!((tipoPagamento1 == TipoPagamento.BuoniPasto || tipoPagamento2 == TipoPagamento.BuoniPasto) && buonoPasto))
            {
                ImpostaTipoPagamento("BuonoPasto", buonoPasto);
            }

            CalcoloResiduo();
        }
        #endregion

        #region Validazioni
        /// <summary>
        /// Counts the boxes holding a positive amount (not the slots) and passes when there are at
        /// most two. Cash 10, card 5 and vouchers 3 give 3, so the check fails. The count is read
        /// after SafeInvoke returns.
        /// </summary>
        private bool ControllaPagamento()
        {
            int tipologiePagamentoImpostate = 0;

            this.Dispatcher.SafeInvoke(() =>
            {
                if (Convert.ToDecimal(tbxVersatoContanti.Text) > decimal.Zero)
                {
                    tipologiePagamentoImpostate++;
                }

                if (Convert.ToDecimal(tbxVersatoCartaDiCredito.Text) > decimal.Zero)
                {
                    tipologiePagamentoImpostate++;
                }

                if (Convert.ToDecimal(tbxVersatoBancomat.Text) > decimal.Zero)
                {
                    tipologiePagamentoImpostate++;
                }

                if (Convert.ToDecimal(tbxVersatoAssegno.Text) > decimal.Zero)
                {
                    tipologiePagamentoImpostate++;
                }

                if (Convert.ToDecimal(tbxVersatoNonRiscosso.Text) > decimal.Zero)
                {
                    tipologiePagamentoImpostate++;
                }

                if (Convert.ToDecimal(tbxVersatoBuonoPasto.Text) > decimal.Zero)
                {
                    tipologiePagamentoImpostate++;
                }
            }, mCTS.Token);

            if (tipologiePagamentoImpostate <= 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An empty or whitespace-only code passes; any other text must be exactly 8 characters
        /// long. "" passes, "ABC" fails.
        /// </summary>
        private bool ControllaCodiceLotteria()
        {
            bool controlloCodiceLotteria = true;

            this.Dispatcher.SafeInvoke(() =>
            {
                if (!String.IsNullOrWhiteSpace(tbxCodiceLotteria.Text) && tbxCodiceLotteria.Text.Length != 8)
                {
                    controlloCodiceLotteria = false;
                }
            }, mCTS.Token);

            return controlloCodiceLotteria;
        }


        #endregion

        #region GotFocus
        /// <summary>
        /// Each GotFocus handler records the focused box's tag in mAzione.
        /// </summary>
        private void tbxVersatoCartaDiCredito_GotFocus(object sender, RoutedEventArgs e)
        {
            mAzione = "CartaCredito";
        }

        private void tbxVersatoContanti_GotFocus(object sender, RoutedEventArgs e)
        {
            mAzione = "Contanti";
        }

        private void tbxVersatoBancomat_GotFocus(object sender, RoutedEventArgs e)
        {
            mAzione = "Bancomat";
        }

        private void tbxVersatoAssegno_GotFocus(object sender, RoutedEventArgs e)
        {
            mAzione = "Assegno";
        }

        private void tbxVersatoNonRiscosso_GotFocus(object sender, RoutedEventArgs e)
        {
            mAzione = "NonRiscosso";
        }

        private void tbxVersatoBuonoPasto_GotFocus(object sender, RoutedEventArgs e)
        {
            mAzione = "BuonoPasto";
        }


        #endregion
    }
}
