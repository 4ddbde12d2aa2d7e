/*
 * Edits one receipt line's unit price and discounts. OnDataLoaded enables as many discount boxes
 * as NumeroSconti allows and fills the bound entity from the RigaScontrinoPV passed as
 * ClientParam, formatting each value with its configured decimals. Keys from the keypad control go
 * to the box that has focus. Enter runs ScontoIsValid, which normalises and range-checks the
 * entity. Only if that passes is a new RigaScontrinoPV built as Output and the window closed,
 * while the close button returns a null Output.
 */
namespace Pellarex.Magazzino
{
	using System;
    using System.Linq;
    using System.Windows;
	using System.Windows.Media;
    using System.Windows.Input;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.WPF;

    public partial class PuntoVenditaModificaRiga : CodeWindowBase
    {
        public PuntoVenditaModificaRiga()
        {
            this.InitializeComponent();
        }

        #region Proprieta

        /// <summary>
        /// Casts the base entity to this window's type. An explicit cast throws if the loaded
        /// entity is of another type.
        /// </summary>
        private PuntoVenditaModificaRigaEntity Entity
        {
            get
            {
                return (PuntoVenditaModificaRigaEntity)this.mEntity;
            }
        }

        #endregion Proprieta

        #region Funzioni

        /// <summary>
        /// Calls the base first so mEntity is available. It then becomes the DataContext so the
        /// XAML bindings read and write the same entity that the code below fills.
        /// </summary>
        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.DataContext = this.mEntity;

            // All four boxes are disabled first, then the first NumeroSconti are enabled. A count
            // outside 1–4 leaves all four disabled.
            tbxSconto1.IsEnabled = false;
            tbxSconto2.IsEnabled = false;
            tbxSconto3.IsEnabled = false;
            tbxSconto4.IsEnabled = false;

            switch (Entity.NumeroSconti)
            {
                case 1:
                    {
                        tbxSconto1.IsEnabled = true;
                        break;
                    }
                case 2:
                    {
                        tbxSconto1.IsEnabled = true;
                        tbxSconto2.IsEnabled = true;
                        break;
                    }
                case 3:
                    {
                        tbxSconto1.IsEnabled = true;
                        tbxSconto2.IsEnabled = true;
                        tbxSconto3.IsEnabled = true;
                        break;
                    }
                case 4:
                    {
                        tbxSconto1.IsEnabled = true;
                        tbxSconto2.IsEnabled = true;
                        tbxSconto3.IsEnabled = true;
                        tbxSconto4.IsEnabled = true;
                        break;
                    }
                default:
                    break;
            }

            // Without a ClientParam the entity keeps the values it was loaded with, and only the
            // box enabling and the focus apply.
            if (this.ClientParam != null)
            {
                // ClientParam is the receipt line being edited. Its code and description are shown
                // together as "code - description".
                var riga = this.ClientParam as RigaScontrinoPV;
                Entity.Descrizione = riga.Codice + " - " + riga.Descrizione;

                // Each field takes its decimals from its own format entry. For example, 3 decimals
                // give "0.000".
                string decimalValueUnitario = string.Empty;
                for (int i = 0; i < UserContext.Current.FormatInfoList["ValoreUnitario"].DecimalNumber; i++)
                {
                    decimalValueUnitario += "0";
                }

                string decimalPercSconto = string.Empty;
                for (int i = 0; i < UserContext.Current.FormatInfoList["PercentualeSconto"].DecimalNumber; i++)
                {
                    decimalPercSconto += "0";
                }

				string decimalImportoSconto = string.Empty;
				for (int i = 0; i < UserContext.Current.FormatInfoList["ImportoSconto"].DecimalNumber; i++)
				{
					decimalImportoSconto += "0";
				}

				string decimalScontoAValore = string.Empty;
				for (int i = 0; i < UserContext.Current.FormatInfoList["ScontoAValore"].DecimalNumber; i++)
				{
					decimalScontoAValore += "0";
				}

                // IdRiga and TipoRiga are stored on the entity only so that the Enter handler can
                // copy them into the returned line.
                Entity.TipoRiga = riga.TipoRiga;
                Entity.IdRiga = riga.IdRiga;
                // With a VAT-inclusive receipt the unit price is shown as stored. Otherwise the
                // amount returned by ScorporaImposta for the line's VAT rate is subtracted first.
                if (Entity.ScontrinoIvato)
                {
                    Entity.ValoreUnitario = riga.ValoreUnitario.ToString("0." + decimalValueUnitario);
                }
                else
                {
                    var imposta = 0.00m;
                    // For example, if the stored unit price is 122 and ScorporaImposta returns 22,
                    // the box shows 100 with the ValoreUnitario decimals.
                    imposta = Entity.CambioDocumentoEDI.ValutaBase.ScorporaImposta(riga.ValoreUnitario, riga.AliquotaIva);

                    Entity.ValoreUnitario = (riga.ValoreUnitario - imposta).ToString("0." + decimalValueUnitario);
                    // A negative stored unit price is shown as 0.
                    if (riga.ValoreUnitario < 0)
                    {
                        Entity.ValoreUnitario = 0.ToString("0." + decimalValueUnitario);
                    }
                }

                // All four percentages share the PercentualeSconto format, so with 2 decimals a
                // stored 10 shows as "10.00" even when its box is disabled.
                Entity.Sconto1 = riga.Sconto1.ToString("0." + decimalPercSconto);
                Entity.Sconto2 = riga.Sconto2.ToString("0." + decimalPercSconto);
                Entity.Sconto3 = riga.Sconto3.ToString("0." + decimalPercSconto);
                Entity.Sconto4 = riga.Sconto4.ToString("0." + decimalPercSconto);
                Entity.ImportoSconto = riga.ImportoSconto.ToString("0." + decimalImportoSconto);
				// ScontoAValore is formatted with its own ScontoAValore decimals, which can differ
				// from ImportoSconto.
				Entity.ScontoAValore = riga.ScontoAValore.ToString("0."+ decimalScontoAValore);
			}

            // Focus starts on the unit price, so the first keypad keys are appended there.
            tbxValoreUnitario.Focus();
        }

        /// <summary>
        /// Returns startObject itself when it is already a T. Otherwise it recurses through
        /// VisualTreeHelper.GetParent and returns null at the root or at a non-Visual node. A null
        /// start, such as no focused element, skips the loop and returns null.
        /// </summary>
        public static T GetVisualParent<T>(DependencyObject startObject) where T : DependencyObject
        {
            DependencyObject parent = startObject;
            while (parent != null)
            {
                if (parent is T) { break; }
                if (parent is Visual)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    return GetVisualParent<T>(parent);
                }
                else { return default(T); }
            }
            return (T)parent;
        }

        /// <summary>
        /// A null Output tells the caller that the edit was cancelled.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        /// <summary>
        /// The keypad handlers are removed here so the keypad's events no longer reference this
        /// window after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.btnClose.Click -= this.BtnClose_Click;
            this.ucCalcolatrice.TastoPressed -= UCCalcolatrice_TastoPressed;
            this.ucCalcolatrice.InvioPressed -= UCCalcolatrice_InvioPressed;
        }

        private void UCCalcolatrice_InvioPressed(object sender, EventArgs e)
        {
            // If validation fails the window stays open and the message is shown. Only valid input
            // produces an Output.
            if (ScontoIsValid())
            {
                // A new line is built that carries only the id, the type and the edited values.
                // Code and description are not copied.
                var riga = new RigaScontrinoPV();
                // Convert.ToDecimal parses with the current culture, the same culture ToString
                // used when the values were formatted in OnDataLoaded.
                riga.IdRiga = Entity.IdRiga;
                riga.TipoRiga = Entity.TipoRiga;
                // This is the displayed value, so for a receipt that is not VAT-inclusive it is
                // the amount after ScorporaImposta, not the stored price.
                riga.ValoreUnitario = Convert.ToDecimal(Entity.ValoreUnitario);
                riga.Sconto1 = Convert.ToDecimal(Entity.Sconto1);
                riga.Sconto2 = Convert.ToDecimal(Entity.Sconto2);
                riga.Sconto3 = Convert.ToDecimal(Entity.Sconto3);
                riga.Sconto4 = Convert.ToDecimal(Entity.Sconto4);
                riga.ImportoSconto = Convert.ToDecimal(Entity.ImportoSconto);
                riga.ScontoAValore = Convert.ToDecimal(Entity.ScontoAValore);

                this.Output = riga;
                this.Close();
            }
        }

        /// <summary>
        /// This method rewrites the entity as well as checking it. A blank value or a lone "-"
        /// becomes "0" before Convert.ToDecimal sees it, since those strings would throw.
        /// ScontoAValore is reset for a blank value or "-".
        /// </summary>
        private bool ScontoIsValid()
        {
            // The list is local, so each validation run reports only its own errors.
            var mMessageList = new MessageList();
            var valoreScontoDouble = 0.00m;

            // Unlike the discount fields, a lone "-" here is not replaced with "0".
            if (string.IsNullOrWhiteSpace(Entity.ValoreUnitario))
            {
                Entity.ValoreUnitario = "0";
            }

            if (string.IsNullOrWhiteSpace(Entity.Sconto1) || Entity.Sconto1 == "-")
            {
                Entity.Sconto1 = "0";
            }
            if (string.IsNullOrWhiteSpace(Entity.Sconto2) || Entity.Sconto2 == "-")
            {
                Entity.Sconto2 = "0";
            }
            if (string.IsNullOrWhiteSpace(Entity.Sconto3) || Entity.Sconto3 == "-")
            {
                Entity.Sconto3 = "0";
            }
            if (string.IsNullOrWhiteSpace(Entity.Sconto4) || Entity.Sconto4 == "-")
            {
                Entity.Sconto4 = "0";
            }

            // ScontoAValore is only normalised. The loop below range-checks the four percentage
            // discounts but not this amount.
            if (string.IsNullOrWhiteSpace(Entity.ScontoAValore) || Entity.ScontoAValore == "-")
            {
                Entity.ScontoAValore = "0";
            }

            // Each discount must lie in -100..100 inclusive. Every failure is collected so they
            // are all reported in one message.
            for (int i = 0; i < 4; i++)
            {
                // Each index reads one discount. The bounds are inclusive, so 100 and -100 pass
                // while 100.01 and -150 each add an error naming their field.
                switch (i)
                {
                    case 0:
                        {
                            valoreScontoDouble = Convert.ToDecimal(Entity.Sconto1);
                            if (!(valoreScontoDouble >= -100 && valoreScontoDouble <= 100))
                            {
                                mMessageList.Add(new MessageItem("Il valore dello Sconto1 deve essere compreso tra -100% e 100%", -1, MessageType.Error));
                            }
                            break;
                        }
                    case 1:
                        {
                            valoreScontoDouble = Convert.ToDecimal(Entity.Sconto2);
                            if (!(valoreScontoDouble >= -100 && valoreScontoDouble <= 100))
                            {
                                mMessageList.Add(new MessageItem("Il valore dello Sconto2 deve essere compreso tra -100% e 100%", -1, MessageType.Error));
                            }
                            break;
                        }
                    case 2:
                        {
                            valoreScontoDouble = Convert.ToDecimal(Entity.Sconto3);
                            if (!(valoreScontoDouble >= -100 && valoreScontoDouble <= 100))
                            {
                                mMessageList.Add(new MessageItem("Il valore dello Sconto3 deve essere compreso tra -100% e 100%", -1, MessageType.Error));
                            }
                            break;
                        }
                    case 3:
                        {
                            valoreScontoDouble = Convert.ToDecimal(Entity.Sconto4);
                            if (!(valoreScontoDouble >= -100 && valoreScontoDouble <= 100))
                            {
                                mMessageList.Add(new MessageItem("Il valore dello Sconto4 deve essere compreso tra -100% e 100%", -1, MessageType.Error));
                            }
                            break;
                        }
                }
            }

            if (mMessageList.HasErrors)
            {
                // Mostra messaggio di errore
                var aritmeticaUserMessage = string.Empty;
                // Every error text ends with a newline, so each appears on its own line.
                foreach (var item in mMessageList.Where(a => a.Type == MessageType.Error))
                {
                    aritmeticaUserMessage += item.Text + Environment.NewLine;
                }
                // The message is shown asynchronously, so false is returned without waiting for
                // the user.
                this.ClientCommand.ShowUserMessageAsync(new TextItem(aritmeticaUserMessage, -1), UserMessageButton.OK, risposta => { }, eccezione => { });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches only when the focused element is itself the box. It tries TouchTextbox, then
        /// TouchTextboxSconti, and appends every key with no name filtering.
        /// </summary>
        private void UcCalcolatrice_TastoPressed(object sender, CalcolatriceScontiKeyPressedEventArg e)
        {
            TouchTextbox ocx = FocusManager.GetFocusedElement(this) as TouchTextbox;
            if (ocx != null)
            {
                ocx.AppendKey(e.Key);
            }
            else
            {
                TouchTextboxSconti ocxSconto = FocusManager.GetFocusedElement(this) as TouchTextboxSconti;
                if (ocxSconto != null)
                {
                    ocxSconto.AppendKey(e.Key);
                }
            }
        }

        /// <summary>
        /// Climbs from Keyboard.FocusedElement to the enclosing box, so a key still arrives when
        /// focus is on an inner part of it.
        /// </summary>
        private void UCCalcolatrice_TastoPressed(object sender, CalcolatriceScontiKeyPressedEventArg e)
        {
            TouchTextbox txtBox = GetVisualParent<TouchTextbox>((DependencyObject)Keyboard.FocusedElement);
            if (txtBox != null)
            {
                // The keypad never writes into tbxImportoSconto. tbxValoreUnitario ignores "-", so
                // the unit price cannot be typed as negative.
                if (txtBox.Name != "tbxImportoSconto" && (txtBox.Name != "tbxValoreUnitario" || e.Key != "-"))
                {
                    txtBox.AppendKey(e.Key);
                }
            }
            else
            {
                // This is used only when the focus is not inside a TouchTextbox, because the
                // discount boxes are a separate control type.
                TouchTextboxSconti txtBoxSconti = GetVisualParent<TouchTextboxSconti>((DependencyObject)Keyboard.FocusedElement);
                // The name check is repeated here, so tbxImportoSconto gets no keypad input
                // whichever of the two control types it is.
                if (txtBoxSconti != null && txtBoxSconti.Name != "tbxImportoSconto")
                {
                    txtBoxSconti.AppendKey(e.Key);
                }
            }
        }

        #endregion Funzioni
    }
}
