/*
 * Runs a touch point-of-sale window that builds a receipt through named server actions, then
 * prints it on a register or turns it into an invoice or delivery note. The view binds to a
 * PuntoVenditaEntity: the window copies codes, quantities and toggle states into it, calls
 * mServerCommand.ExecuteActionAsync with an action name, and reacts in the callbacks. Long
 * operations are queued on the thread pool behind a busy indicator, and most of them block that
 * worker on an EventWaitHandle until a dialog and its server round trip signal completion. The
 * register driver is chosen and opened in OnDataLoaded and reports back through its Connessione
 * event. Printing, the drawer, cancelling and closing touch the register only after that event has
 * set mCassaConnessa.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.WPF;
using Pellarex.Vendite;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVendita.xaml
    /// </summary>
    public partial class PuntoVendita : CodeWindowBase
    {
        /// <summary>
        /// Serialized snapshot of the entity, taken in OnDataLoaded before the totals and abbuono
        /// fields are reset there.
        /// </summary>
        private string mStartEntity;
        /// <summary>
        /// Register driver: an instance of Pellarex.GestioneCassaCustom when the extension DLL is
        /// present, otherwise GestioneCassaRCH. It is created and opened in OnDataLoaded and closed
        /// in OnClosing.
        /// </summary>
        protected IGestioneCasse mGestioneCassa;
        /// <summary>
        /// Becomes true only in PuntoVendita_Connessione when the driver reports a successful
        /// connection, and nothing shown here sets it back to false. Receipt printing, cancelling
        /// on the register, opening the drawer and closing the driver all check it first. While it
        /// is false those steps are skipped without any message.
        /// </summary>
        private bool mCassaConnessa;

        public PuntoVendita()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Typed view of the base class entity. The as cast gives null for any other entity type,
        /// and every member below dereferences the result without a check, so this window only
        /// works with a PuntoVenditaEntity.
        /// </summary>
        private PuntoVenditaEntity Entity
        {
            get { return this.mEntity as PuntoVenditaEntity; }
        }

        /// <summary>
        /// Runs once the base class has loaded the entity. It resets the displayed totals, hooks
        /// the input events, chooses between category browsing and barcode entry, and starts the
        /// register connection. Dispose removes the three handlers added here, so the two methods
        /// must stay paired.
        /// </summary>
        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Lets the code box take Return as a new line when the entity allows multi-line input.
            // Submission then goes through the InvioPressed event rather than a plain Return key.
            if (Entity.ConsentiMultilineaInCassaTouch)
            {
                this.tbxCodice.AcceptsReturn = true;
            }

            // The snapshot is taken before the resets below, so it holds the entity exactly as it
            // arrived from the server.
            this.mStartEntity = SerializeHelper.DataContractSerialize(this.mEntity, false);

            // Binds the view to the entity. From here on, the server actions that update the
            // entity are what the screen shows.
            this.DataContext = this.mEntity as PuntoVenditaEntity;

            // The calculator's digit keys and its Enter key, plus the code box's Enter, drive all
            // manual input. Both Enter sources end up in InvioPressed.
            this.ucCalcolatrice.TastoPressed += UcCalcolatrice_TastoPressed;
            this.ucCalcolatrice.InvioPressed += UcCalcolatrice_InvioPressed;

            this.tbxCodice.InvioPressed += tbxCodice_InvioPressed;

            // Amounts use the "ValutaBase" format entry, so the balance and change start as zero
            // written in the base currency format rather than a bare "0".
            Entity.SaldoScontrino = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
            Entity.NumeroArticoli = "0";

            // Clears both forms of the abbuono: the percentage, the amount and its formatted text.
            // The Abbuono branch of Esegui later sets all three together.
            Entity.Abbuono = 0;
            Entity.PercentualeAbbuono = 0;
            Entity.AbbuonoFormattato = ConvertHelper.ToFormattedString(0, UserContext.Current.FormatInfoList["ValutaBase"]);

            // FromBarCode is true only when the category panel is hidden, that is when the
            // operator types or scans codes. BtnRicercaArticolo_Click sets it to false when a code
            // comes from the product search.
            Entity.FromBarCode = !this.Entity.VisualizzaCategorieInPuntoVendita;

            // "Cassa Chiusa" is the placeholder operator value used throughout this window. A list
            // that holds only that entry means no real operator exists. The warning is
            // fire-and-forget: both response handlers are empty and loading carries on.
            if (Entity.Operatori.Count == 1 && Entity.Operatori[0] == "Cassa Chiusa")
            {
                String messaggio = "Attenzione, è necessario configurare almeno un operatore cassa";
                this.ClientCommand.ShowUserMessageAsync(new TextItem(messaggio), UserMessageButton.OK, risposta =>
                {
                }, eccezione =>
                {
                });

            }

            // In category mode the category grid replaces the current-article panel. In barcode
            // mode the code box gets focus so a scanner can type straight into it.
            if (this.Entity.VisualizzaCategorieInPuntoVendita)
            {
                this.ucArticoloCorrente.Visibility = System.Windows.Visibility.Collapsed;
                this.ucCategorie.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.tbxCodice.Focus();
                this.ucArticoloCorrente.Visibility = System.Windows.Visibility.Visible;
                this.ucCategorie.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Invoice and delivery-note output stay disabled until a customer is set through the
            // Cliente or NuovoCliente actions.
            this.btnFattura.IsEnabled = false;
            this.btnDDTEmesso.IsEnabled = false;

            // Leaves the quantity at "1" and the code empty, the state every completed entry
            // returns to.
            UISvuotaQuantitaECodice();

            // A custom register driver is loaded when "<ExtensionPath>\Bin\GestioneCassa.DLL"
            // exists. For example, an ExtensionPath of "C:\Ext" checks
            // "C:\Ext\Bin\GestioneCassa.DLL" and creates the type Pellarex.GestioneCassaCustom
            // from it. Any other case falls back to GestioneCassaRCH.
            string extensionPath = ((NameValueCollection)ConfigurationManager.AppSettings)["ExtensionPath"];
            string gestCassaCustomPath = System.IO.Path.Combine(extensionPath, "Bin", "GestioneCassa.DLL");
            if (File.Exists(gestCassaCustomPath))
            {
                mGestioneCassa = (IGestioneCasse)TypeHelper.Create(gestCassaCustomPath, "Pellarex.GestioneCassaCustom");
            }
            else
            {
                mGestioneCassa = new GestioneCassaRCH();
            }
            // The handler is attached before Open so that a connection result raised during Open
            // still reaches PuntoVendita_Connessione.
            this.mGestioneCassa.Connessione += this.PuntoVendita_Connessione;
            string mMessaggioConnessione = string.Empty;
            // With no register, or a model of Nessuno, Open is never called. The status turns red,
            // and mCassaConnessa stays false for the whole session, so printing and drawer steps
            // are skipped.
            if (Entity.Cassa == null || Entity.Cassa.ModelloCassa == Enum.ModelloCassa.Nessuno)
            {
                this.Entity.MessaggioCassa = "Cassa Non Connessa";
                this.txtMessaggioCassa.Background = Brushes.Red;
                this.txtMessaggioCassa.Foreground = Brushes.Black;
            }
            else
            {
                // The IP address and port are sent as extra parameters only when an IP is
                // configured. Otherwise the driver receives an empty parameter set and uses the
                // COM port and speed passed to Open.
                DataParameters dataParameters = new DataParameters();
                if (!String.IsNullOrWhiteSpace(Entity.Cassa.IndirizzoIP))
                {
                    dataParameters.Add(new DataParameter("@IndirizzoIP", DataType.String, Entity.Cassa.IndirizzoIP));
                    dataParameters.Add(new DataParameter("@Porta", DataType.String, Entity.Cassa.Porta));
                }
                // The out message is not read here. The connected or failed state is taken from
                // the Connessione event instead.
                this.mGestioneCassa.Open(this.Entity.Cassa.ModelloCassa, this.Entity.Cassa.PortaCOMCassa, this.Entity.Cassa.VelocitaCOMCassa, dataParameters, out mMessaggioConnessione);
            }
        }

        /// <summary>
        /// Receives the driver's connection outcome and may be called off the UI thread. The bound
        /// MessaggioCassa text is set directly, while the brushes of txtMessaggioCassa are changed
        /// through Dispatcher.SafeInvoke. A failure also shows the driver's message in a dialog and
        /// leaves mCassaConnessa unchanged.
        /// </summary>
        private void PuntoVendita_Connessione(bool isConnected, string messaggioConnessione)
        {
            if (!isConnected)
            {
                this.ClientCommand.ShowUserMessageAsync(new TextItem(messaggioConnessione), UserMessageButton.OK, risposta =>
                {
                }, eccezione =>
                {
                });
                this.Entity.MessaggioCassa = "Cassa Non Connessa";
                this.Dispatcher.SafeInvoke(new Action(() =>
                {
                    try
                    {
                        this.txtMessaggioCassa.Background = Brushes.Red;
                        this.txtMessaggioCassa.Foreground = Brushes.Black;
                    }
                    catch(Exception ex)
                    {
                        throw ex;
                    }
                }), mCTS.Token);
            }
            else
            {
                // On success the status text appends the driver's message to "Cassa Connessa: ",
                // for example "Cassa Connessa: " followed by whatever the driver reports.
                this.Entity.MessaggioCassa = "Cassa Connessa: " + messaggioConnessione;

                this.Dispatcher.SafeInvoke(new Action(() =>
                {
                    try
                    {
                        this.txtMessaggioCassa.Background = Brushes.Green;
                        this.txtMessaggioCassa.Foreground = Brushes.White;
                    }
                    catch(Exception ex)
                    {
                        throw ex;
                    }
                }), mCTS.Token);

                // Set last, after the colour change has been queued. Every later register call
                // checks this flag.
                this.mCassaConnessa = true;
            }
        }

        /// <summary>
        /// Removes exactly the three handlers that OnDataLoaded added. The register driver is not
        /// closed here; OnClosing does that.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.ucCalcolatrice.TastoPressed -= UcCalcolatrice_TastoPressed;
            this.ucCalcolatrice.InvioPressed -= UcCalcolatrice_InvioPressed;
            this.tbxCodice.InvioPressed -= tbxCodice_InvioPressed;
        }

        /// <summary>
        /// The calculator Enter and the code box Enter share one path, so both submit the current
        /// code and quantity in the same way.
        /// </summary>
        private void UcCalcolatrice_InvioPressed(object sender, EventArgs e)
        {
            InvioPressed();
        }

        private void tbxCodice_InvioPressed(object sender, EventArgs e)
        {
            InvioPressed();
        }

        /// <summary>
        /// Turns the code and quantity fields into a receipt line, or into a price check when the
        /// VerificaPrezzo toggle is on. It copies the input and the mode toggles into the entity
        /// and refuses to mix return and sale lines. The server call itself runs on the thread
        /// pool, and the fields are cleared only after a line has been added.
        /// </summary>
        private void InvioPressed()
        {
            // Any new entry clears the change shown from the previous payment.
            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
            // Nothing happens when either box is empty. A quantity made only of spaces passes this
            // check and is turned into "1" just below, so "  " behaves like a quantity of one.
            if (string.IsNullOrEmpty(this.tbxCodice.Text) || string.IsNullOrEmpty(this.tbxQuantita.Text))
            {
                return;
            }

            Entity.CodiceSelezionato = this.tbxCodice.Text;
            if (string.IsNullOrWhiteSpace(this.tbxQuantita.Text))
            {
                this.tbxQuantita.Text = "1";
            }
            // Convert.ToDecimal uses the current culture. Text that does not parse throws a
            // FormatException here, on the UI thread, outside the try block further down.
            Entity.QtaSelezionata = Convert.ToDecimal(this.tbxQuantita.Text);

            // The mode toggles are copied into the entity so the server action
            // AggiungiRigaScontrino can see whether the line is a return, a storno or a goods
            // discount.
            Entity.IsReso = this.IsReso();
            Entity.IsStorno = this.IsStorno();
            Entity.IsScontoMerce = this.IsScontoMerce();
            // A return line rules out invoicing, so the Fattura button is unchecked and disabled
            // as soon as a return is entered.
            if (this.IsReso())
            {
                this.btnFattura.IsEnabled = false;
                if (this.btnFattura.IsChecked == true)
                {
                    this.btnFattura.IsChecked = false;
                }
            }
            else if (this.Entity.RigheScontrino.Where(a => a.Reso).Count() > 0)
            {
                // Reached for a sale line when the receipt already holds return lines. The line is
                // rejected because one receipt cannot mix the two kinds. Together with the btnReso
                // handling after each added line, this keeps a receipt either all sales or all
                // returns.
                string message = "Non è possibile inserire uno scontrino con righe di reso e righe di vendita.";
                this.ClientCommand.ShowUserMessageAsync(new TextItem(message), UserMessageButton.OK, risposta =>
                {                    
                }, eccezione =>
                {
                });
                return;

            }

            // Read before queuing the work, so the branch follows the toggle state at the moment
            // Enter was pressed.
            bool verificaPrezzo = this.IsVerificaPrezzo();
            // CodiceSelezionato is the raw code text. A code made only of spaces gets past the
            // empty check above but stops here, so no server call is made and no busy indicator is
            // shown.
            if (!String.IsNullOrWhiteSpace(Entity.CodiceSelezionato))
            {

                // An argument of -1 is passed on every call to SetBusyIndicator in this window.
                // Each such call is matched by UnsetBusyIndicator on every completion and error
                // path.
                this.SetBusyIndicator(-1);
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    try
                    {
                        if (!verificaPrezzo)
                        {
                            // The callback runs after the server action, including when it
                            // reported errors. The dispatcher block then resets the entry state
                            // whatever the outcome was.
                            AggiungiRigaScontrino(() =>
                            {
                                this.Dispatcher.SafeInvoke(new Action(() =>
                                {
                                    this.UnsetBusyIndicator();
                                    Entity.CodiceSelezionato = String.Empty;
                                    Entity.QtaSelezionata = 0;
                                    // After a sale line the Reso button is disabled, so a return
                                    // cannot be added to that receipt. After a return line it
                                    // stays enabled so more returns can follow.
                                    if (!Entity.IsReso)
                                    {
                                        this.btnReso.IsEnabled = false;
                                    }
                                    else
                                    {
                                        this.btnReso.IsEnabled = true;
                                    }
                                    // All one-shot mode toggles are cleared, so the next line
                                    // defaults to a normal sale.
                                    this.btnReso.IsChecked = false;
                                    this.btnStorno.IsChecked = false;
                                    this.btnScontoMerce.IsChecked = false;
                                    this.ucCategorie.UnselectArticoli();
                                    // Delivery-note output needs three things: a customer
                                    // (IdAnagrafica not 0), at least one Normale row, and no
                                    // return rows. For example, a customer with two Normale rows
                                    // and no returns enables it, while any single return row
                                    // disables it.
                                    this.btnDDTEmesso.IsEnabled = Entity.IdAnagrafica != 0 && Entity.RigheScontrino.Where(a => a.TipoRiga == Enum.TipoRigaDocumento.Normale).Count() > 0 && Entity.RigheScontrino.Where(a => a.Reso).Count() == 0;
                                    this.UISvuotaQuantitaECodice();
                                }), mCTS.Token);
                            });
                        }
                        else
                        {
                            // A price check adds nothing to the receipt. In category mode its
                            // callback swaps the category grid for the current-article panel so
                            // the checked item becomes visible.
                            VerificaPrezzo(() =>
                            {
                                this.Dispatcher.SafeInvoke(new Action(() =>
                                {
                                    if (this.Entity.VisualizzaCategorieInPuntoVendita)
                                    {
                                        this.ucArticoloCorrente.Visibility = System.Windows.Visibility.Visible;
                                        this.ucCategorie.Visibility = System.Windows.Visibility.Collapsed;
                                    }
                                    this.UnsetBusyIndicator();
                                }), mCTS.Token);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception caught here releases the busy indicator and is shown in the
                        // exception window.
                        this.UnsetBusyIndicator();
                        this.ShowExceptionWindow(ex);
                    }
                }, mCTS.Token);
            }
        }

        /// <summary>
        /// Sends the entity to the server action AggiungiRigaScontrino. On errors it joins the
        /// error texts into one message. On success, when the entity reports
        /// GestitoDettagliManuali, it opens the details dialog for the row with id IdRigaDettagli
        /// and sends the edited row back through ImpostaDettagli. The callback runs in both cases.
        /// </summary>
        private void AggiungiRigaScontrino(Action callback)
        {
            mServerCommand.ExecuteActionAsync("AggiungiRigaScontrino", Entity, result =>
            {
                if (result.MessageList.HasErrors)
                {
                    string msg = string.Empty;
                    // Only Error messages are kept, one per line. Errors "A" and "B" become
                    // "A\nB\n", shown in a single dialog.
                    foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                    {
                        msg += item.Text + Environment.NewLine;
                    }

                    this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                    {
                    }, eccezione =>
                    {
                    });
                }
                else
                {
                    if (Entity.GestitoDettagliManuali)
                    {
                        // The row to complete is found by IdRigaDettagli. If no row has that id,
                        // no details dialog opens.
                        RigaScontrinoPV rigaMod = Entity.RigheScontrino.Where(a => a.IdRiga == Entity.IdRigaDettagli).FirstOrDefault();
                        if (rigaMod != null)
                        {
                            // OpenCodeModelAsync does not wait for the dialog, so the callback
                            // below runs before the details are entered. The detail update
                            // completes later on its own, and its errors are reported separately.
                            this.OpenCodeModelAsync("PuntoVenditaRigaDettagli", null, rigaMod, null, rigaDett =>
                            {
                                if (rigaDett != null)
                                {
                                    this.Entity.RigaScontrinoDettagli = rigaDett as RigaScontrinoPV;
                                    this.mServerCommand.ExecuteActionAsync("ImpostaDettagli", this.Entity, resultDettagli =>
                                    {
                                        ResultEntity dettagliResult = new ResultEntity();
                                        if (resultDettagli.MessageList.HasErrors)
                                        {
                                            string msg = string.Empty;
                                            foreach (MessageItem item in resultDettagli.MessageList.Where(a => a.Type == MessageType.Error))
                                            {
                                                msg += item.Text + Environment.NewLine;
                                            }

                                            this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                            {
                                            }, eccezione =>
                                            {
                                            });
                                        }
                                    });
                                }
                            });
                        }
                    }
                }

                // Runs after every AggiungiRigaScontrino response, success or error, so the caller
                // always clears its busy indicator and entry fields.
                callback();
            });
        }

        /// <summary>
        /// Runs the server action VerificaPrezzo on the current entity. The result is not examined,
        /// and the callback always runs.
        /// </summary>
        private void VerificaPrezzo(Action callback)
        {
            mServerCommand.ExecuteActionAsync("VerificaPrezzo", Entity, result =>
            {
                callback();
            });
        }

        /// <summary>
        /// Runs the server action AnnullaScontrino on the current entity and always calls back,
        /// whatever the result. The Annulla branch of Esegui then resets the toggles and cancels on
        /// the register.
        /// </summary>
        private void AnnullaScontrino(Action callback)
        {
            mServerCommand.ExecuteActionAsync("AnnullaScontrino", Entity, result =>
            {
                callback();
            });
        }

        /// <summary>
        /// Sends a calculator key to whichever of the two touch text box types has logical focus in
        /// this window. When focus is on any other element the key is ignored.
        /// </summary>
        private void UcCalcolatrice_TastoPressed(object sender, CalcolatriceKeyPressedEventArg e)
        {
            TouchTextbox txtbx = FocusManager.GetFocusedElement(this) as TouchTextbox;
            if (txtbx != null)
            {
                txtbx.AppendKey(e.Key);
            }

            TouchTextboxArtBarCode txtbxArt = FocusManager.GetFocusedElement(this) as TouchTextboxArtBarCode;
            if (txtbxArt != null)
            {
                txtbxArt.AppendKey(e.Key);
            }
        }

        /// <summary>
        /// The selection is read on the UI thread before queuing, because the worker must not touch
        /// the control. The server action CambiaCategoria then runs on the pool, and the entry
        /// fields are cleared on the UI thread once it returns.
        /// </summary>
        private void UcCategorie_CategoriaSelected(object sender, RoutedEventArgs e)
        {
            CategoriaArticoloPV categoriaSelezionata = this.ucCategorie.CategoriaSelezionata;
            SetBusyIndicator(-1);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    this.CambiaCategoria(categoriaSelezionata.Categoria, categoriaSelezionata.IsArticolo, () =>
                    {
                        this.Dispatcher.SafeInvoke(new Action(() =>
                        {
                            this.UISvuotaQuantitaECodice();
                            this.UnsetBusyIndicator();
                        }), mCTS.Token);
                    });
                }
                catch (Exception ex)
                {
                    this.UnsetBusyIndicator();
                    this.ShowExceptionWindow(ex);
                }
            }, mCTS.Token);
        }

        /// <summary>
        /// Restores the entry fields to their defaults: quantity "1" and an empty code.
        /// </summary>
        private void UISvuotaQuantitaECodice()
        {
            this.tbxQuantita.Text = "1";
            this.tbxCodice.Text = String.Empty;
        }

        /// <summary>
        /// Turns every input area on or off together, depending on whether a usable operator is
        /// selected. Focus returns to the code box only when enabling in barcode mode, where the
        /// scanner types into it.
        /// </summary>
        private void AbilitazioneControlli(bool abilita)
        {
            this.ucCategorie.IsEnabled = abilita;
            this.ucCalcolatrice.IsEnabled = abilita;
            this.tbxQuantita.IsEnabled = abilita;
            this.tbxCodice.IsEnabled = abilita;
            this.btnRicercaArticolo.IsEnabled = abilita;
            this.StackButton.IsEnabled = abilita;
            if (abilita && !Entity.VisualizzaCategorieInPuntoVendita)
            {
                this.tbxCodice.Focus();
            }
        }

        /// <summary>
        /// Stores the chosen category and whether the tile is itself an article, then asks the
        /// server to reload the tiles through CambiaCategoria. The change from an earlier payment
        /// is cleared first, as for any new entry.
        /// </summary>
        private void CambiaCategoria(string categoria, bool isArticolo, Action callback)
        {
            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
            Entity.CategoriaSelezionata = categoria;
            Entity.IsArticoloCategoriaSelezionata = isArticolo;
            mServerCommand.ExecuteActionAsync("CambiaCategoria", Entity, result =>
            {
                callback();
            });
        }

        /// <summary>
        /// A tapped article only fills the entry fields and does not add a line. The quantity is
        /// cleared and then set to "1" through AppendKey, and it gets focus so calculator keys edit
        /// it before Enter submits through InvioPressed.
        /// </summary>
        private void UcCategorie_ArticoloSelected(object sender, RoutedEventArgs e)
        {
            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);

            RigaArticoloPV articoloSelezionato = this.ucCategorie.ArticoloSelezionato;
            this.tbxCodice.Text = articoloSelezionato.Codice;
            this.tbxQuantita.Text = string.Empty;
            this.tbxQuantita.AppendKey("1");

            this.tbxQuantita.Focus();
        }

        /// <summary>
        /// Handles clicks that bubble up from any button in the window. The button's Tag string
        /// picks the action. Mutual exclusion of the toggles is applied first, so tags without a
        /// case here, such as "Reso", "Storno" and "ScontoMerce", only change toggle states. The
        /// quantity and code sent to Esegui are always 0 and "".
        /// </summary>
        private void CodeWindowBase_Click(object sender, RoutedEventArgs e)
        {
            ButtonBase buttonBase = e.Source as ButtonBase;
            if (buttonBase != null)
            {
                decimal quantita = 0;
                string codice = "";
                string tag = (string)buttonBase.Tag;

                ImpostaIsCheckedSuTastiOpzione(tag);

                // .Value assumes btnReso is never in the indeterminate state, where IsChecked
                // would be null.
                bool reso = this.btnReso.IsChecked.Value;
                switch (tag)
                {
                    /******* Operatore *********/
                    case "Operatore":
                        // "Operatore" has no case in Esegui, so it goes to EseguiAzioneCore. The
                        // result r read here is the one built there.
                        this.Esegui(tag, quantita, codice, reso, r =>
                        {
                            Entity.Operatore = r.Data.Get<string>("Operatore");
                        });
                        break;
                    // These tags run their whole flow, including dialogs and server calls, inside
                    // Esegui. Their callback here is empty.
                    case "Scontrino":
                    case "DDTEmesso":
                    case "Annulla":
                    case "Fattura":
                    case "Cliente":
                    case "Abbuono":
                    case "NuovoCliente":
                    case "ApriCassetto":
                    case "ModificaRiga":
                    case "Nota":
                    case "Dettagli":
                    case "UnitaMisura":
                        this.Esegui(tag, quantita, codice, reso, r =>
                        {
                        });
                        break;
                    // Turning the price check off brings back the category grid in category mode
                    // and clears the five price-check display fields. Turning it on does nothing
                    // here; the check happens on the next Enter in InvioPressed.
                    case "VerificaPrezzo":
                        if (this.btnVerificaPrezzo.IsChecked == false)
                        {
                            if (this.Entity.VisualizzaCategorieInPuntoVendita)
                            {
                                this.ucArticoloCorrente.Visibility = System.Windows.Visibility.Collapsed;
                                this.ucCategorie.Visibility = System.Windows.Visibility.Visible;
                            }

                            this.Entity.DescrizioneArticolo = String.Empty;
                            this.Entity.PrezzoFinaleVerifica = String.Empty;
                            this.Entity.QuantitaVerifica = String.Empty;
                            this.Entity.PrezzoVerifica = String.Empty;
                            this.Entity.ScontoVerifica = String.Empty;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Keeps the four line-mode toggles (Reso, Storno, ScontoMerce, VerificaPrezzo) mutually
        /// exclusive, and Fattura and DDTEmesso as an exclusive pair. For example, pressing Storno
        /// clears Reso, VerificaPrezzo and ScontoMerce, while Storno itself keeps the state the
        /// click gave it. Any other tag changes nothing.
        /// </summary>
        private void ImpostaIsCheckedSuTastiOpzione(string azione)
        {
            switch (azione)
            {
                case "Reso":
                    btnVerificaPrezzo.IsChecked = false;
                    btnScontoMerce.IsChecked = false;
                    btnStorno.IsChecked = false;
                    break;
                case "Storno":
                    btnReso.IsChecked = false;
                    btnVerificaPrezzo.IsChecked = false;
                    btnScontoMerce.IsChecked = false;
                    break;
                case "ScontoMerce":
                    btnReso.IsChecked = false;
                    btnVerificaPrezzo.IsChecked = false;
                    btnStorno.IsChecked = false;
                    break;
                case "VerificaPrezzo":
                    btnReso.IsChecked = false;
                    btnScontoMerce.IsChecked = false;
                    btnStorno.IsChecked = false;
                    break;
                case "Fattura":
                    btnDDTEmesso.IsChecked = false;
                    break;
                case "DDTEmesso":
                    btnFattura.IsChecked = false;
                    break;
            }
        }

        /// <summary>
        /// Runs one receipt-level action on the thread pool behind the busy indicator. Most
        /// branches open a dialog or call the server asynchronously and then block the worker on a
        /// manual-reset wait handle. Each path that ends a branch, whether completion, cancel or
        /// refusal, must call ewh.Set and UnsetBusyIndicator. A path that skips Set leaves the
        /// worker blocked and the indicator showing.
        /// </summary>
        private void Esegui(string azione, decimal quantita, string codice, bool reso, Action<ResultEntity> callback)
        {
            SetBusyIndicator(-1);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

                try
                {
                    switch (azione)
                    {
                        case "Abbuono":
                            // The dialog takes and returns a two-item list, [0] the percentage and
                            // [1] the amount. For example, [10, 0] in and [10, 5.00] out stores 10
                            // % and 5.00, and the formatted amount is rebuilt before the Abbuono
                            // server action runs.
                            List<decimal> abbuoni = new List<decimal>();
                            abbuoni.Add(Entity.PercentualeAbbuono);
                            abbuoni.Add(Entity.Abbuono);
                            this.OpenCodeModelAsync("PuntoVenditaAbbuono", null, abbuoni, null, r =>
                            {
                                if (r != null)
                                {
                                    abbuoni = r as List<decimal>;
                                    Entity.PercentualeAbbuono = abbuoni[0];
                                    Entity.Abbuono = abbuoni[1];
                                    Entity.AbbuonoFormattato = ConvertHelper.ToFormattedString(Entity.Abbuono, UserContext.Current.FormatInfoList["ValutaBase"]);
                                    this.mServerCommand.ExecuteActionAsync("Abbuono", Entity, result =>
                                    {
                                        ResultEntity scontrinoResult = new ResultEntity();
                                        if (result.MessageList.HasErrors)
                                        {
                                            string msg = string.Empty;
                                            foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                            {
                                                msg += item.Text + Environment.NewLine;
                                            }

                                            this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                            {
                                            }, eccezione =>
                                            {
                                            });
                                        }

                                        // The caller gets an empty ResultEntity even after a
                                        // server error, because errors have already been shown to
                                        // the user here.
                                        callback(scontrinoResult);
                                        ewh.Set();
                                        this.UnsetBusyIndicator();
                                    });
                                }
                                else
                                {
                                    // A cancelled dialog returns null. The worker is released
                                    // without any server call and the abbuono values stay as they
                                    // were.
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }
                            });
                            ewh.Reset();
                            ewh.WaitOne();
                            break;
                        case "Scontrino":
                            // Confirming the receipt takes one of two paths. With no return rows,
                            // a payment dialog leads to SalvaScontrino, then to an invoice or DDT
                            // conversion or to register printing. With return rows, a dialog asks
                            // which original receipt is being refunded.
                            PuntoVenditaPagamentoParamEntity paramPag = new PuntoVenditaPagamentoParamEntity();
                            paramPag.Cassa = Entity.Cassa;
                            paramPag.IsFattura = IsFattura();
                            paramPag.TotaleDaPagare = Entity.TotaleDaPagare;
                            paramPag.IdAnagrafica = Entity.IdAnagrafica;
                            if (Entity.RigheScontrino.Where(a => a.Reso).Count() == 0)
                            {
                                this.OpenCodeModelAsync("PuntoVenditaPagamento", null, paramPag, null, r =>
                                {
                                    if (r != null)
                                    {
                                        ResultEntity resultEntity = r as ResultEntity;
                                        // The payment dialog is modal, so the window is
                                        // reactivated through a blocking Dispatcher.Invoke before
                                        // the entity is updated.
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            ((Window)this).Activate();
                                        }));
                                        // ContanteVersato first takes the first payment amount,
                                        // and is then set to 0 when either payment type is
                                        // Contante. For example, a cash payment of 20.00 sends
                                        // ContanteVersato 0 while ImportoTipoPagamento stays
                                        // 20.00.
                                        Entity.ContanteVersato = (decimal)resultEntity.Data["ImportoTipoPagamento"];
                                        Entity.TipoPagamento = (Enum.TipoPagamento)resultEntity.Data["TipoPagamento"];
                                        Entity.TipoPagamento2 = (Enum.TipoPagamento)resultEntity.Data["TipoPagamento2"];
                                        Entity.ImportoTipoPagamento = (decimal)resultEntity.Data["ImportoTipoPagamento"];
                                        Entity.ImportoTipoPagamento2 = (decimal)resultEntity.Data["ImportoTipoPagamento2"];
                                        Entity.CodiceLotteria = resultEntity.Data["CodiceLotteria"].ToString();
                                        Entity.ScontrinoDiCortesia = Convert.ToBoolean(resultEntity.Data["ScontrinoDiCortesia"]);
                                        Entity.SegueFattura = Convert.ToBoolean(resultEntity.Data["SegueFattura"]);
                                        // The DDT toggle is read through the dispatcher helper
                                        // because this code runs off the UI thread.
                                        Entity.CreaDDTEmesso = this.IsDDTEmesso();

                                        // The row list, article count and abbuono are captured
                                        // before SalvaScontrino. The register printout then uses
                                        // these values even if the save replaces them on the
                                        // entity.
                                        List<RigaScontrinoPV> righeDaStamapare = Entity.RigheScontrino;
                                        var numeroArticoli = Entity.NumeroArticoli;
                                        var abbuono = Entity.Abbuono;
                                        if (Entity.TipoPagamento == Enum.TipoPagamento.Contante || Entity.TipoPagamento2 == Enum.TipoPagamento.Contante)
                                        {
                                            Entity.ContanteVersato = 0;
                                        }
                                        this.mServerCommand.ExecuteActionAsync("SalvaScontrino", Entity, result =>
                                        {
                                            ResultEntity scontrinoResult = new ResultEntity();
                                            if (result.MessageList.HasErrors)
                                            {
                                                string msg = string.Empty;
                                                foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                                {
                                                    msg += item.Text + Environment.NewLine;
                                                }

                                                this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                {
                                                }, eccezione =>
                                                {
                                                });
                                            }
                                            else
                                            {
                                                // The saved total decides below whether the register
                                                // prints. It is converted from the result data
                                                // returned by SalvaScontrino.
                                                decimal totaleScontrno = Convert.ToDecimal(result.Data["totaleScontrino"]);
                                                // With Fattura or DDT selected, the saved receipt is
                                                // converted into that document instead of being
                                                // printed on the register. The result data supplies
                                                // the document id, the customer, the stock flag and
                                                // whether unit values include VAT.
                                                if (IsFattura() || IsDDTEmesso())
                                                {
                                                    TrasformaScontrinoParamEntity paramEntity = new TrasformaScontrinoParamEntity();
                                                    paramEntity.IdDocumento = (int)result.Data["IdDocumentoScontrino"];
                                                    paramEntity.MagazzinoAggiornato = (bool)result.Data["MagazzinoAggiornato"];
                                                    paramEntity.IdAnagrafica = (int)result.Data["IdAnagraficaScontrino"];
                                                    paramEntity.ValoreUnitarioIvato = (bool)result.Data["ValoreUnitarioIvato"];
                                                    paramEntity.FromPuntoVendita = true;
                                                    paramEntity.IsFattura = IsFattura();

                                                    // The modal action name depends on the toggle:
                                                    // "TrasformaScontrino" for an invoice,
                                                    // "TrasformaScontrinoInDDT" for a delivery note.
                                                    this.ClientCommand.ShowModalAsync<ResultEntity>(IsFattura() ? "TrasformaScontrino" : "TrasformaScontrinoInDDT", null, null, paramEntity, resultDocumento =>
                                                    {
                                                        if (resultDocumento != null)
                                                        {
                                                            // Info messages mark a completed conversion. If
                                                            // StampaDocumento is set, the matching report entity
                                                            // is fetched and printed for a range that starts and
                                                            // ends at the one new document. Accompagnatoria is
                                                            // the inverse of MagazzinoAggiornato.
                                                            if (resultDocumento.MessageList.HasInfos)
                                                            {
                                                                if ((bool)resultDocumento.Data["StampaDocumento"])
                                                                {
                                                                    this.mServerCommand.GetEntityAsync(paramEntity.IsFattura ? "RptStampaFattureEmesse" : "RptStampaDDTEmessi", resultReport =>
                                                                    {
                                                                        FincatoDocumentiVenditaEntity entity = resultReport as FincatoDocumentiVenditaEntity;
                                                                        entity.IdDocumento = (int)resultDocumento.Data["IdDocumentoFattura"];
                                                                        entity.Accompagnatoria = !paramEntity.MagazzinoAggiornato;
                                                                        entity.DaNumeroDocumento = (string)resultDocumento.Data["NumeroDocumentoFattura"];
                                                                        entity.ANumeroDocumento = (string)resultDocumento.Data["NumeroDocumentoFattura"];
                                                                        entity.DaDataDocumento = (DateTime)resultDocumento.Data["DataDocumentoFattura"];
                                                                        entity.ADataDocumento = (DateTime)resultDocumento.Data["DataDocumentoFattura"];
                                                                        this.ClientCommand.ShowReportAsync(paramEntity.IsFattura ? "RptStampaFattureEmesse" : "RptStampaDDTEmessi", () => { }, entity, null, null, PrintAction.Print);
                                                                    });
                                                                }
                                                                else
                                                                {
                                                                    // When the document is not printed, the Info texts
                                                                    // are shown one per line instead.
                                                                    string messaggi = string.Empty;
                                                                    foreach (MessageItem item in resultDocumento.MessageList.Where(a => a.Type == MessageType.Info))
                                                                    {
                                                                        messaggi += item.Text + Environment.NewLine;
                                                                    }

                                                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(messaggi), UserMessageButton.OK, risposta =>
                                                                    {
                                                                    }, eccezione =>
                                                                    {
                                                                    });
                                                                }
                                                                // After a conversion, and also after a cancelled
                                                                // one, both output toggles are cleared and disabled,
                                                                // so the next receipt needs a customer chosen again.
                                                                this.btnFattura.IsChecked = false;
                                                                this.btnFattura.IsEnabled = false;
                                                                this.btnDDTEmesso.IsChecked = false;
                                                                this.btnDDTEmesso.IsEnabled = false;
                                                            }
                                                            callback(scontrinoResult);
                                                        }
                                                        else
                                                        {
                                                            this.btnFattura.IsChecked = false;
                                                            this.btnFattura.IsEnabled = false;
                                                            this.btnDDTEmesso.IsChecked = false;
                                                            this.btnDDTEmesso.IsEnabled = false;
                                                        }
                                                    });
                                                }
                                                else if (this.mCassaConnessa && totaleScontrno >= 0)
                                                {
                                                    // The register prints only when connected and the
                                                    // saved total is not negative. A total of -5 saves
                                                    // the receipt but prints nothing. Both payment types
                                                    // and amounts are sent only for a real split, where
                                                    // the second type is not NonRiscosso and its amount
                                                    // is above 0; for example, 30 cash plus 20 card
                                                    // sends four parameters.
                                                    DataParameters dataParameters = new DataParameters();
                                                    if (Entity.TipoPagamento2 != Enum.TipoPagamento.NonRiscosso && Entity.ImportoTipoPagamento2 > 0)
                                                    {
                                                        dataParameters.Add(new DataParameter("@TipoPagamento", DataType.Int, (int)Entity.TipoPagamento));
                                                        dataParameters.Add(new DataParameter("@TipoPagamento2", DataType.Int, (int)Entity.TipoPagamento2));
                                                        dataParameters.Add(new DataParameter("@ImportoPagamento", DataType.Decimal, Entity.ImportoTipoPagamento));
                                                        dataParameters.Add(new DataParameter("@ImportoPagamento2", DataType.Decimal, Entity.ImportoTipoPagamento2));
                                                    }
                                                    // A lottery code goes to the driver only when the
                                                    // payment dialog returned a non-blank one.
                                                    if (!string.IsNullOrWhiteSpace(Entity.CodiceLotteria))
                                                    {
                                                        dataParameters.Add(new DataParameter("@CodiceLotteria", DataType.String, Entity.CodiceLotteria));
                                                    }
                                                    string erroreStampa = string.Empty;
                                                    // For a sale the three original-receipt arguments
                                                    // are empty: two empty strings and
                                                    // DBHelper.NullDateValue. They are filled only in
                                                    // the return path below.
                                                    if (!this.mGestioneCassa.StampaScontrino(righeDaStamapare, Entity.TipoPagamento, Entity.ContanteVersato, abbuono, numeroArticoli, Entity.ScontrinoDiCortesia, Entity.Cassa, string.Empty, string.Empty, DBHelper.NullDateValue, dataParameters, out erroreStampa))
                                                    {
                                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(erroreStampa), UserMessageButton.OK, risposta =>
                                                    {
                                                    }, eccezione =>
                                                    {
                                                    });
                                                    }
                                                    else
                                                    {
                                                        // Once the print succeeds, the server is told the
                                                        // saved document was printed. The response to
                                                        // ScontrinoStampato is ignored.
                                                        Entity.IdDocScontrino = (int)result.Data["IdDocumentoScontrino"];
                                                        this.mServerCommand.ExecuteActionAsync("ScontrinoStampato", Entity, resultStampato =>
                                                        {
                                                        });
                                                    }
                                                }

                                                // After a successful save the output toggles are
                                                // disabled and Reso is enabled again for the next
                                                // receipt.
                                                ewh.Set();
                                                this.UnsetBusyIndicator();
                                                this.btnFattura.IsEnabled = false;
                                                this.btnDDTEmesso.IsEnabled = false;
                                                this.btnReso.IsEnabled = true;
                                            }
                                            // Runs after every save response, error or not, and
                                            // releases the worker and the busy indicator.
                                            callback(scontrinoResult);
                                            ewh.Set();
                                            this.UnsetBusyIndicator();
                                        });
                                    }
                                    else
                                    {
                                        ewh.Set();
                                        this.UnsetBusyIndicator();
                                    }
                                });
                            }
                            else
                            {
                                // A refund needs the original receipt's date, register serial
                                // (MatricolaRegistratore) and progressive number. The dialog
                                // starts from the values already on the entity and returns the
                                // confirmed ones.
                                PuntoVenditaResoParamEntity resoParam = new PuntoVenditaResoParamEntity();
                                resoParam.DataScontrino = Entity.DataScontrino;
                                resoParam.MatricolaRegistratore = Entity.MatricolaRegistratore;
                                resoParam.ProgressivoScontrino = Entity.ProgressivoScontrino;
                                this.OpenCodeModelAsync("PuntoVenditaReso", null, resoParam, null, r =>
                                {
                                    if (r != null)
                                    {
                                        ResultEntity resultEntity = r as ResultEntity;
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            ((Window)this).Activate();
                                        }));
                                        Entity.ProgressivoScontrino = resultEntity.Data["ProgressivoScontrino"].ToString();
                                        // A missing serial leaves the entity's previous
                                        // MatricolaRegistratore in place. For the printout it
                                        // becomes an empty string.
                                        if (resultEntity.Data["MatricolaRegistratore"] != null)
                                        {
                                            Entity.MatricolaRegistratore = resultEntity.Data["MatricolaRegistratore"].ToString();
                                        }
                                        Entity.DataScontrino = (DateTime)resultEntity.Data["DataScontrino"];
                                        List<RigaScontrinoPV> righeDaStamapare = Entity.RigheScontrino;
                                        var numeroArticoli = Entity.NumeroArticoli;
                                        var abbuono = Entity.Abbuono;
                                        this.mServerCommand.ExecuteActionAsync("SalvaScontrino", Entity, result =>
                                        {
                                            ResultEntity scontrinoResult = new ResultEntity();
                                            if (result.MessageList.HasErrors)
                                            {
                                                string msg = string.Empty;
                                                foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                                {
                                                    msg += item.Text + Environment.NewLine;
                                                }

                                                this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                {
                                                }, eccezione =>
                                                {
                                                });
                                            }
                                            else
                                            {
                                                if (this.mCassaConnessa)
                                                {
                                                    string erroreStampa = string.Empty;
                                                    // The return printout passes the original receipt
                                                    // references from the dialog and no extra
                                                    // parameters. Unlike a sale, it ignores the total's
                                                    // sign and prints whenever the register is
                                                    // connected.
                                                    if (!this.mGestioneCassa.StampaScontrino(righeDaStamapare, Entity.TipoPagamento, Entity.ContanteVersato, abbuono, numeroArticoli, Entity.ScontrinoDiCortesia, Entity.Cassa, resultEntity.Data["ProgressivoScontrino"].ToString(), resultEntity.Data["MatricolaRegistratore"] == null ? String.Empty : resultEntity.Data["MatricolaRegistratore"].ToString(), (DateTime)resultEntity.Data["DataScontrino"], null, out erroreStampa))
                                                    {
                                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(erroreStampa), UserMessageButton.OK, risposta =>
                                                    {
                                                    }, eccezione =>
                                                    {
                                                    });
                                                    }
                                                    else
                                                    {
                                                        Entity.IdDocScontrino = (int)result.Data["IdDocumentoScontrino"];
                                                        this.mServerCommand.ExecuteActionAsync("ScontrinoStampato", Entity, resultStampato =>
                                                        {
                                                        });
                                                    }
                                                }

                                                ewh.Set();
                                                this.UnsetBusyIndicator();
                                                this.btnFattura.IsEnabled = false;
                                                this.btnDDTEmesso.IsEnabled = false;
                                                this.btnReso.IsEnabled = true;
                                            }
                                            callback(scontrinoResult);
                                            ewh.Set();
                                            this.UnsetBusyIndicator();
                                        });
                                    }
                                    else
                                    {
                                        ewh.Set();
                                        this.UnsetBusyIndicator();
                                    }
                                });
                            }
                            ewh.Reset();
                            ewh.WaitOne();
                            break;
                        // Asks for an existing customer, stores its IdAnagrafica and sends
                        // ImpostaCliente. A rejected customer is reset to 0 and both output
                        // toggles are disabled. An accepted one copies RagioneSociale from the
                        // dialog result and recomputes which outputs are allowed.
                        case "Cliente":
                            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
                            this.OpenCodeModelAsync("PuntoVenditaRicercaCliente", null, null, null, r =>
                            {
                                if (r != null)
                                {
                                    ResultEntity rEntity = r as ResultEntity;
                                    Entity.IdAnagrafica = (int)rEntity.Data["IdAnagrafica"];
                                    this.mServerCommand.ExecuteActionAsync("ImpostaCliente", Entity, result =>
                                    {
                                        ResultEntity resultCliente = new ResultEntity();
                                        if (result.MessageList.HasErrors)
                                        {
                                            string msg = string.Empty;
                                            foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                            {
                                                msg += item.Text + Environment.NewLine;
                                            }

                                            this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                            {
                                            }, eccezione =>
                                            {
                                            });
                                            Entity.IdAnagrafica = 0;
                                            this.btnFattura.IsEnabled = false;
                                            this.btnDDTEmesso.IsEnabled = false;
                                        }
                                        else
                                        {
                                            Entity.RagioneSociale = rEntity.Data["RagioneSociale"].ToString();
                                            // An invoice needs no return rows, a register, and a
                                            // register with a TipoPagamentoNonRiscosso other than
                                            // Nessuno. A DDT needs at least one Normale row, a
                                            // register and no return rows.
                                            this.btnFattura.IsEnabled = Entity.RigheScontrino.Where(a => a.Reso).Count() == 0 && Entity.Cassa != null && Entity.Cassa.TipoPagamentoNonRiscosso != Enum.TipoPagamentoCassa.Nessuno;
                                            this.btnDDTEmesso.IsEnabled = Entity.RigheScontrino.Where(a => a.TipoRiga == Enum.TipoRigaDocumento.Normale).Count() > 0 && Entity.Cassa != null && Entity.RigheScontrino.Where(a => a.Reso).Count() == 0;

                                            // A toggle that was on but is now disabled is switched
                                            // off, so a stale choice cannot reach the Scontrino
                                            // branch.
                                            if (this.btnFattura.IsChecked == true && !this.btnFattura.IsEnabled)
                                            {
                                                this.btnFattura.IsChecked = false;
                                            }

                                            if (this.btnDDTEmesso.IsChecked == true && !this.btnDDTEmesso.IsEnabled)
                                            {
                                                this.btnDDTEmesso.IsChecked = false;
                                            }
                                        }

                                        callback(resultCliente);
                                        ewh.Set();
                                        this.UnsetBusyIndicator();
                                    });
                                }
                                else
                                {
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                    // Cancelling the search keeps an earlier customer and its
                                    // toggle states. Only with no customer at all (IdAnagrafica 0)
                                    // are the outputs disabled.
                                    if (Entity.IdAnagrafica == 0)
                                    {
                                        this.btnFattura.IsEnabled = false;
                                        this.btnDDTEmesso.IsEnabled = false;
                                    }
                                }
                            });

                            ewh.Reset();
                            ewh.WaitOne();
                            break;
                        // Edits the selected row. A goods-discount row (Sconto1 100) that is
                        // linked to another row cannot be edited. Without
                        // PermettiModificaPrezzoSconto only note rows can be edited. Note rows use
                        // the note dialog and other rows the row-edit dialog, but both send
                        // ModificaRiga.
                        case "ModificaRiga":
                            if (this.RigaSelezionata() != null)
                            {
                                if (this.RigaSelezionata().Sconto1 == 100 && this.RigaSelezionata().RigaCollegata != 0)
                                {

                                    string messMerce = "Non è possibile modificare una riga sconto merce collegata ad una promozione.";
                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(messMerce), UserMessageButton.OK, risposta =>
                                    {
                                    }, eccezione =>
                                    {
                                    });
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }
                                else if (!Entity.PermettiModificaPrezzoSconto && this.RigaSelezionata().TipoRiga != Enum.TipoRigaDocumento.Nota)
                                {
                                    string mess = "Operatore non abilitato alla modifica della riga.";
                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(mess), UserMessageButton.OK, risposta =>
                                    {
                                    }, eccezione =>
                                    {
                                    });
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }
                                else
                                {
                                    if (this.RigaSelezionata().TipoRiga != Enum.TipoRigaDocumento.Nota)
                                    {
                                        this.OpenCodeModelAsync("PuntoVenditaModificaRiga", null, this.RigaSelezionata(), null, r =>
                                        {
                                            if (r != null)
                                            {
                                                // The dialog returns the edited copy of the row. The
                                                // server matches it to the receipt row by IdRiga.
                                                this.Entity.RigaScontrinoModificata = (RigaScontrinoPV)r;
                                                this.mServerCommand.ExecuteActionAsync("ModificaRiga", Entity, result =>
                                                {
                                                    ResultEntity resultEntity = new ResultEntity();
                                                    if (result.MessageList.HasErrors)
                                                    {
                                                        string msg = string.Empty;
                                                        foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                                        {
                                                            msg += item.Text + Environment.NewLine;
                                                        }

                                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                        {
                                                        }, eccezione =>
                                                        {
                                                        });
                                                    }
                                                    else
                                                    {
                                                        this.Dispatcher.SafeInvoke(new Action(() =>
                                                        {
                                                            // Refreshes the price-check fields from the updated
                                                            // row, in the same way as the list selection
                                                            // handler. A row with a promotion id gets "\n(Prezzo
                                                            // Promozionale)" added to its description.
                                                            RigaScontrinoPV rigaSelezionata = Entity.RigheScontrino.Where(a => a.IdRiga == Entity.RigaScontrinoModificata.IdRiga).FirstOrDefault();
                                                            if (rigaSelezionata != null)
                                                            {
                                                                Entity.PrezzoFinaleVerifica = rigaSelezionata.PrezzoFinaleFormattato;
                                                                Entity.PrezzoVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.ValoreUnitario, UserContext.Current.FormatInfoList["ValoreUnitario"]);
                                                                Entity.ScontoVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.ImportoSconto, UserContext.Current.FormatInfoList["ImportoSconto"]);
                                                                Entity.QuantitaVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.Quantita, UserContext.Current.FormatInfoList["Quantita"]);
                                                                Entity.DescrizioneArticolo = rigaSelezionata.Codice + " - " + rigaSelezionata.Descrizione;
                                                                if (rigaSelezionata.IdPromozione != 0)
                                                                {
                                                                    Entity.DescrizioneArticolo += "\n(Prezzo Promozionale)";
                                                                }
                                                            }
                                                        }), mCTS.Token);
                                                    }

                                                    callback(resultEntity);
                                                    ewh.Set();
                                                    this.UnsetBusyIndicator();
                                                });
                                            }
                                            else
                                            {
                                                ewh.Set();
                                                this.UnsetBusyIndicator();
                                            }
                                        });
                                        ewh.Reset();
                                        ewh.WaitOne();
                                    }
                                    else
                                    {
                                        this.OpenCodeModelAsync("PuntoVenditaRigaNota", null, this.RigaSelezionata(), null, r =>
                                        {
                                            if (r != null)
                                            {
                                                this.Entity.RigaScontrinoModificata = (RigaScontrinoPV)r;
                                                this.mServerCommand.ExecuteActionAsync("ModificaRiga", Entity, result =>
                                                {
                                                    ResultEntity resultEntity = new ResultEntity();
                                                    if (result.MessageList.HasErrors)
                                                    {
                                                        string msg = string.Empty;
                                                        foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                                        {
                                                            msg += item.Text + Environment.NewLine;
                                                        }

                                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                        {
                                                        }, eccezione =>
                                                        {
                                                        });
                                                    }
                                                    else
                                                    {
                                                        this.Dispatcher.SafeInvoke(new Action(() =>
                                                        {
                                                            RigaScontrinoPV rigaSelezionata = Entity.RigheScontrino.Where(a => a.IdRiga == Entity.RigaScontrinoModificata.IdRiga).FirstOrDefault();
                                                            if (rigaSelezionata != null)
                                                            {
                                                                Entity.PrezzoFinaleVerifica = rigaSelezionata.PrezzoFinaleFormattato;
                                                                Entity.PrezzoVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.ValoreUnitario, UserContext.Current.FormatInfoList["ValoreUnitario"]);
                                                                Entity.ScontoVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.ImportoSconto, UserContext.Current.FormatInfoList["ImportoSconto"]);
                                                                Entity.QuantitaVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.Quantita, UserContext.Current.FormatInfoList["Quantita"]);
                                                                Entity.DescrizioneArticolo = rigaSelezionata.Codice + " - " + rigaSelezionata.Descrizione;
                                                                if (rigaSelezionata.IdPromozione != 0)
                                                                {
                                                                    Entity.DescrizioneArticolo += "\n(Prezzo Promozionale)";
                                                                }
                                                            }
                                                        }), mCTS.Token);
                                                    }

                                                    callback(resultEntity);
                                                    ewh.Set();
                                                    this.UnsetBusyIndicator();
                                                });
                                            }
                                            else
                                            {
                                                ewh.Set();
                                                this.UnsetBusyIndicator();
                                            }
                                        });
                                        ewh.Reset();
                                        ewh.WaitOne();
                                    }
                                }
                            }
                            else
                            {
                                string message = "Selezionare la riga da modificare.";
                                this.ClientCommand.ShowUserMessageAsync(new TextItem(message), UserMessageButton.OK, risposta =>
                                {
                                }, eccezione =>
                                {
                                });
                                ewh.Set();
                                this.UnsetBusyIndicator();
                            }
                            break;
                        // Same flow as Cliente, but the customer comes from the new-customer
                        // dialog, and the same enabling rules apply to the output toggles.
                        case "NuovoCliente":
                            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
                            this.OpenCodeModelAsync("PuntoVenditaInserimentoCliente", null, null, null, r =>
                            {
                                if (r != null)
                                {
                                    ResultEntity rEntity = r as ResultEntity;
                                    Entity.IdAnagrafica = (int)rEntity.Data["IdAnagrafica"];
                                    this.mServerCommand.ExecuteActionAsync("ImpostaCliente", Entity, result =>
                                    {
                                        ResultEntity resultCliente = new ResultEntity();
                                        if (result.MessageList.HasErrors)
                                        {
                                            string msg = string.Empty;
                                            foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                            {
                                                msg += item.Text + Environment.NewLine;
                                            }

                                            this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                            {
                                            }, eccezione =>
                                            {
                                            });
                                            Entity.IdAnagrafica = 0;
                                            this.btnFattura.IsEnabled = false;
                                            this.btnDDTEmesso.IsEnabled = false;
                                        }
                                        else
                                        {
                                            Entity.RagioneSociale = rEntity.Data["RagioneSociale"].ToString();
                                            this.btnFattura.IsEnabled = Entity.RigheScontrino.Where(a => a.Reso).Count() == 0 && Entity.Cassa != null && Entity.Cassa.TipoPagamentoNonRiscosso != Enum.TipoPagamentoCassa.Nessuno;
                                            this.btnDDTEmesso.IsEnabled = Entity.RigheScontrino.Where(a => a.TipoRiga == Enum.TipoRigaDocumento.Normale).Count() > 0 && Entity.Cassa != null && Entity.RigheScontrino.Where(a => a.Reso).Count() == 0;

                                            if (this.btnFattura.IsChecked == true && !this.btnFattura.IsEnabled)
                                            {
                                                this.btnFattura.IsChecked = false;
                                            }

                                            if (this.btnDDTEmesso.IsChecked == true && !this.btnDDTEmesso.IsEnabled)
                                            {
                                                this.btnDDTEmesso.IsChecked = false;
                                            }
                                        }

                                        callback(resultCliente);
                                        ewh.Set();
                                        this.UnsetBusyIndicator();
                                    });
                                }
                                else
                                {
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                    if (Entity.IdAnagrafica == 0)
                                    {
                                        this.btnFattura.IsEnabled = false;
                                        this.btnDDTEmesso.IsEnabled = false;
                                    }
                                }
                            });

                            ewh.Reset();
                            ewh.WaitOne();
                            break;
                        // Cancels on the server first. Then, on the UI thread, it resets every
                        // toggle, re-enables Reso and cancels the open receipt on the register if
                        // connected. The wait handle is signalled only at the end of that UI step.
                        case "Annulla":
                            this.AnnullaScontrino(() =>
                            {
                                this.Dispatcher.SafeInvoke(new Action(() =>
                                {
                                    this.btnFattura.IsChecked = false;
                                    this.btnFattura.IsEnabled = false;
                                    this.btnDDTEmesso.IsChecked = false;
                                    this.btnDDTEmesso.IsEnabled = false;
                                    this.btnReso.IsChecked = false;
                                    this.btnReso.IsEnabled = true;
                                    this.btnStorno.IsChecked = false;
                                    this.btnScontoMerce.IsChecked = false;
                                    this.btnVerificaPrezzo.IsChecked = false;
                                    if (this.mCassaConnessa)
                                    {
                                        string erroreAnnullamento = string.Empty;
                                        if (!this.mGestioneCassa.AnnullaScontrino(out erroreAnnullamento))
                                        {
                                            this.ClientCommand.ShowUserMessageAsync(new TextItem(erroreAnnullamento), UserMessageButton.OK, risposta =>
                                        {
                                        }, eccezione =>
                                        {
                                        });
                                        }
                                    }
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }), mCTS.Token);
                            });
                            ewh.Reset();
                            ewh.WaitOne();
                            break;
                        // Opens the cash drawer directly on the worker thread without any dialog.
                        // With no register connected it does nothing and shows no message.
                        case "ApriCassetto":
                            if (this.mCassaConnessa)
                            {
                                string errore = string.Empty;
                                if (!this.mGestioneCassa.ApriCassetto(out errore))
                                {
                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(errore), UserMessageButton.OK, risposta =>
                                    {
                                    }, eccezione =>
                                    {
                                    });
                                }
                            }

                            ewh.Set();
                            this.UnsetBusyIndicator();
                            break;
                        // Only a new note row, returned with IdRiga 0, is sent to
                        // AggiungiRigaNota. The note text travels in DescrizioneNota.
                        case "Nota":
                            this.OpenCodeModelAsync("PuntoVenditaRigaNota", null, null, null, r =>
                            {
                                if (r != null)
                                {
                                    RigaScontrinoPV riga = r as RigaScontrinoPV;
                                    if (riga.IdRiga == 0)
                                    {
                                        Entity.DescrizioneNota = riga.Descrizione;
                                        this.mServerCommand.ExecuteActionAsync("AggiungiRigaNota", this.Entity, result =>
                                        {
                                            ResultEntity resultNota = new ResultEntity();
                                            if (result.MessageList.HasErrors)
                                            {
                                                string msg = string.Empty;
                                                foreach (MessageItem item in result.MessageList.Where(a => a.Type == MessageType.Error))
                                                {
                                                    msg += item.Text + Environment.NewLine;
                                                }

                                                this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                {
                                                }, eccezione =>
                                                {
                                                });
                                            }
                                            else
                                            {
                                                this.Dispatcher.SafeInvoke(new Action(() =>
                                                {
                                                }), mCTS.Token);
                                            }

                                            callback(resultNota);
                                            ewh.Set();
                                            this.UnsetBusyIndicator();
                                        });
                                    }
                                }
                                else
                                {
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }
                            });
                            ewh.Reset();
                            ewh.WaitOne();
                            break;
                        // Details can be entered only for a selected row that is marked
                        // GestitoDettagliManuali and has a quantity of at most 1. A row with
                        // quantity 2 is refused with a message. IdRigaDettagli tells
                        // ImpostaDettagli which row the details belong to.
                        case "Dettagli":
                            if (this.RigaSelezionata() != null)
                            {
                                if (this.RigaSelezionata().GestitoDettagliManuali)
                                {
                                    if (this.RigaSelezionata().Quantita <= 1)
                                    {
                                        this.Entity.IdRigaDettagli = this.RigaSelezionata().IdRiga;
                                        this.OpenCodeModelAsync("PuntoVenditaRigaDettagli", null, this.RigaSelezionata(), null, rDett =>
                                        {
                                            if (rDett != null)
                                            {
                                                this.Entity.RigaScontrinoDettagli = rDett as RigaScontrinoPV;
                                                this.mServerCommand.ExecuteActionAsync("ImpostaDettagli", this.Entity, resultDettagli =>
                                                {
                                                    ResultEntity dettagliResult = new ResultEntity();
                                                    if (resultDettagli.MessageList.HasErrors)
                                                    {
                                                        string msg = string.Empty;
                                                        foreach (MessageItem item in resultDettagli.MessageList.Where(a => a.Type == MessageType.Error))
                                                        {
                                                            msg += item.Text + Environment.NewLine;
                                                        }

                                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                        {
                                                        }, eccezione =>
                                                        {
                                                        });
                                                    }

                                                    callback(dettagliResult);
                                                    ewh.Set();
                                                    this.UnsetBusyIndicator();

                                                });
                                            }
                                            else
                                            {
                                                ewh.Set();
                                                this.UnsetBusyIndicator();
                                            }
                                        });
                                        ewh.Reset();
                                        ewh.WaitOne();
                                    }
                                    else
                                    {
                                        string mess = "Non è possibile imposatare i dettagli con una quantità maggiore di 1.";
                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(mess), UserMessageButton.OK, risposta =>
                                        {
                                        }, eccezione =>
                                        {
                                        });
                                        ewh.Set();
                                        this.UnsetBusyIndicator();
                                    }
                                }
                                else
                                {
                                    string mess = "Riga non gestita a dettagli manuali.";
                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(mess), UserMessageButton.OK, risposta =>
                                    {
                                    }, eccezione =>
                                    {
                                    });
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }
                            }
                            else
                            {
                                string message = "Selezionare la riga da modificare.";
                                this.ClientCommand.ShowUserMessageAsync(new TextItem(message), UserMessageButton.OK, risposta =>
                                {
                                }, eccezione =>
                                {
                                });
                                ewh.Set();
                                this.UnsetBusyIndicator();
                            }
                            break;
                        // Changes the unit of measure of a non-note row. The row id and current
                        // unit are stored first, and the server is called only when the dialog
                        // returns a different CodUnMis. Choosing the same unit, or cancelling,
                        // just releases the worker.
                        case "UnitaMisura":
                            if (this.RigaSelezionata() != null)
                            {
                                if (this.RigaSelezionata().TipoRiga != Enum.TipoRigaDocumento.Nota)
                                {
                                    this.Entity.IdRigaUnitaMisura = this.RigaSelezionata().IdRiga;
                                    this.Entity.UnitaMisuraSelezionata = this.RigaSelezionata().UnitaMisura;

                                    this.OpenCodeModelAsync("PuntoVenditaRicercaUnitaMisura", null, null, null, r =>
                                    {
                                        if (r != null)
                                        {
                                            ResultEntity resultUnMis = r as ResultEntity;
                                            this.Entity.UnitaMisuraModificata = (string)resultUnMis.Data["CodUnMis"];
                                            if (this.Entity.UnitaMisuraModificata != this.Entity.UnitaMisuraSelezionata)
                                            {
                                                this.mServerCommand.ExecuteActionAsync("ModificaUnitaMisura", this.Entity, resultUnitaMisura =>
                                                {
                                                    if (resultUnitaMisura.MessageList.HasErrors)
                                                    {
                                                        string msg = string.Empty;
                                                        foreach (MessageItem item in resultUnitaMisura.MessageList.Where(a => a.Type == MessageType.Error))
                                                        {
                                                            msg += item.Text + Environment.NewLine;
                                                        }

                                                        this.ClientCommand.ShowUserMessageAsync(new TextItem(msg), UserMessageButton.OK, risposta =>
                                                        {
                                                        }, eccezione =>
                                                        {
                                                        });
                                                    }
                                                    else
                                                    {
                                                        // After the unit changes, a row handled by manual
                                                        // details gets its details dialog again. That dialog
                                                        // and its ImpostaDettagli call are not awaited, and
                                                        // their result is ignored.
                                                        if (this.Entity.GestitoDettagliManuali)
                                                        {
                                                            RigaScontrinoPV rigaMod = Entity.RigheScontrino.Where(a => a.IdRiga == Entity.IdRigaDettagli).FirstOrDefault();
                                                            if (rigaMod != null)
                                                            {
                                                                this.OpenCodeModelAsync("PuntoVenditaRigaDettagli", null, rigaMod, null, rigaDett =>
                                                                {
                                                                    if (rigaDett != null)
                                                                    {
                                                                        this.Entity.RigaScontrinoDettagli = rigaDett as RigaScontrinoPV;
                                                                        this.mServerCommand.ExecuteActionAsync("ImpostaDettagli", this.Entity, resultDettagli =>
                                                                        {
                                                                        });
                                                                    }
                                                                });
                                                            }
                                                        }
                                                    }
                                                    callback(resultUnitaMisura);
                                                    ewh.Set();
                                                    this.UnsetBusyIndicator();
                                                });
                                            }
                                            else
                                            {
                                                ewh.Set();
                                                this.UnsetBusyIndicator();
                                            }
                                        }
                                        else
                                        {
                                            ewh.Set();
                                            this.UnsetBusyIndicator();
                                        }
                                    });
                                    ewh.Reset();
                                    ewh.WaitOne();
                                }
                                else
                                {
                                    string mess = "Non è possibile modificare l'unità di misura di una riga di nota.";
                                    this.ClientCommand.ShowUserMessageAsync(new TextItem(mess), UserMessageButton.OK, risposta =>
                                    {
                                    }, eccezione =>
                                    {
                                    });
                                    ewh.Set();
                                    this.UnsetBusyIndicator();
                                }
                            }
                            else
                            {
                                string message = "Selezionare la riga da modificare.";
                                this.ClientCommand.ShowUserMessageAsync(new TextItem(message), UserMessageButton.OK, risposta =>
                                {
                                }, eccezione =>
                                {
                                });
                                ewh.Set();
                                this.UnsetBusyIndicator();
                            }
                            break;
                        // Tags without their own branch, such as "Operatore", finish at once
                        // through EseguiAzioneCore. Its exception callback also signals the wait
                        // handle, so the worker never stays blocked.
                        default:
                            this.EseguiAzioneCore(azione, quantita, codice, reso, r =>
                            {
                                callback(r);
                                ewh.Set();
                                this.UnsetBusyIndicator();
                            }, ex =>
                            {
                                this.UnsetBusyIndicator();
                                this.ShowExceptionWindow(ex);
                                ewh.Set();
                            });
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown directly in a branch releases the busy indicator and is
                    // shown in the exception window.
                    this.UnsetBusyIndicator();
                    this.ShowExceptionWindow(ex);
                }
            }, mCTS.Token);
        }

        /// <summary>
        /// Completes at once with a new empty ResultEntity. Any exception thrown by the caller's
        /// callback goes to exceptionCallback instead. For "Operatore", a failure inside the
        /// callback that reads r.Data is therefore shown, and the worker is still released.
        /// </summary>
        private void EseguiAzioneCore(string azione, decimal quantita, string codice, bool reso, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                ResultEntity result = new ResultEntity();

                callback(result);
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }
        /// <summary>
        /// This and the four toggle helpers below read a toggle through Dispatcher.SafeInvoke, so
        /// they can be called from thread-pool code. An indeterminate (null) state counts as false.
        /// </summary>
        private bool IsScontoMerce()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (!this.btnScontoMerce.IsChecked.HasValue)
                {
                    return false;
                }

                return this.btnScontoMerce.IsChecked.Value;
            });
        }

        private bool IsReso()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (!this.btnReso.IsChecked.HasValue)
                {
                    return false;
                }

                return this.btnReso.IsChecked.Value;
            });
        }

        private bool IsStorno()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (!this.btnStorno.IsChecked.HasValue)
                {
                    return false;
                }

                return this.btnStorno.IsChecked.Value;
            });
        }

        private bool IsVerificaPrezzo()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (!this.btnVerificaPrezzo.IsChecked.HasValue)
                {
                    return false;
                }

                return this.btnVerificaPrezzo.IsChecked.Value;
            });
        }

        /// <summary>
        /// Returns the selected receipt row, or null when none is selected. Esegui calls it several
        /// times in a row, each a separate dispatcher round trip, so the selection could change
        /// between calls.
        /// </summary>
        private RigaScontrinoPV RigaSelezionata()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                return (RigaScontrinoPV)this.lbxRigheScontrino.SelectedItem;
            });
        }

        private bool IsFattura()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (!this.btnFattura.IsChecked.HasValue)
                {
                    return false;
                }

                return this.btnFattura.IsChecked.Value;
            });
        }

        private bool IsDDTEmesso()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                if (!this.btnDDTEmesso.IsChecked.HasValue)
                {
                    return false;
                }

                return this.btnDDTEmesso.IsChecked.Value;
            });
        }

        /// <summary>
        /// Fills the price-check fields from the row just selected. In category mode, the
        /// current-article panel replaces the grid only while the price-check toggle is on.
        /// Clearing the selection leaves the fields as they were.
        /// </summary>
        private void LbxRigheScontrino_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbxRigheScontrino.SelectedItem != null)
            {
                RigaScontrinoPV rigaSelezionata = (RigaScontrinoPV)lbxRigheScontrino.SelectedItem;
                Entity.PrezzoFinaleVerifica = rigaSelezionata.PrezzoFinaleFormattato;
                Entity.PrezzoVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.ValoreUnitario, UserContext.Current.FormatInfoList["ValoreUnitario"]);
                Entity.ScontoVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.ImportoSconto, UserContext.Current.FormatInfoList["ImportoSconto"]);
                Entity.QuantitaVerifica = ConvertHelper.ToFormattedString(rigaSelezionata.Quantita, UserContext.Current.FormatInfoList["Quantita"]);
                Entity.DescrizioneArticolo = rigaSelezionata.Codice + " - " + rigaSelezionata.Descrizione;
                if (rigaSelezionata.IdPromozione != 0)
                {
                    Entity.DescrizioneArticolo += "\n(Prezzo Promozionale)";
                }

                if (Entity.VisualizzaCategorieInPuntoVendita)
                {
                    if (this.btnVerificaPrezzo.IsChecked == true)
                    {
                        this.ucArticoloCorrente.Visibility = System.Windows.Visibility.Visible;
                        this.ucCategorie.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the product search and puts the chosen code into the code box, with quantity "1"
        /// when the box is blank. No line is added: the operator still presses Enter. FromBarCode
        /// is set to false for the next line.
        /// </summary>
        private void BtnRicercaArticolo_Click(object sender, RoutedEventArgs e)
        {
            this.SetBusyIndicator(-1);
            Entity.Resto = ConvertHelper.ToFormattedString(decimal.Zero, UserContext.Current.FormatInfoList["ValutaBase"]);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                try
                {
                    this.OpenCodeModelAsync("PuntoVenditaRicercaProdotto", null, null, null, r =>
                    {
                        if (r != null)
                        {
                            ResultEntity res = r as ResultEntity;
                            this.tbxCodice.Text = res.Data["Prodotto"].ToString();
                            if (String.IsNullOrWhiteSpace(this.tbxQuantita.Text))
                            {
                                this.tbxQuantita.Text = "1";
                            }
                            Entity.FromBarCode = false;
                            ewh.Set();
                            this.UnsetBusyIndicator();
                        }
                        else
                        {
                            ewh.Set();
                            this.UnsetBusyIndicator();
                        }
                    });
                    ewh.Reset();
                    ewh.WaitOne();
                }
                catch (Exception ex)
                {
                    this.UnsetBusyIndicator();
                    this.ShowExceptionWindow(ex);
                }
            }, mCTS.Token);
        }
        /// <summary>
        /// Lets the close confirmation be skipped once. The Yes answer clears it and calls Close
        /// again, and that second pass falls into the branch that releases the register.
        /// </summary>
        private bool mCheckOnClosing = true;
        /// <summary>
        /// Closing with rows on the receipt is cancelled and asks for confirmation first. The
        /// register is closed only on a pass that is not cancelled, and only if it was connected.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (mCheckOnClosing && Entity.RigheScontrino.Count > 0)
            {
                e.Cancel = true;
                string message = "Sei sicuro abbandonare la registrazione ?";
                this.ClientCommand.ShowUserMessageAsync(new TextItem(message), UserMessageButton.YesNo, risposta =>
                {
                    if (risposta == UserMessageResult.Yes)
                    {
                        this.mCheckOnClosing = false;
                        this.Dispatcher.SafeInvoke(() => base.Close(), mCTS.Token);
                    }
                }, eccezione =>
                {
                });
            }
            else
            {
                if (this.mCassaConnessa)
                {
                    string messaggioChiusura = string.Empty;
                    if (!this.mGestioneCassa.Close(out messaggioChiusura))
                    {
                        this.ClientCommand.ShowUserMessageAsync(new TextItem(messaggioChiusura), UserMessageButton.OK, risposta =>
                        {
                        }, eccezione =>
                        {
                        });
                    }
                }
                
            }
        }

        /// <summary>
        /// Handles a change of operator. "Cassa Chiusa" locks the input. Otherwise the operator's
        /// personnel record sets the price and discount permission, and a stored password triggers
        /// a login dialog on the thread pool. A failed or cancelled login switches the selection
        /// back to "Cassa Chiusa". An invalid record also locks the input.
        /// </summary>
        private void CbxOperatori_SelezioneOperatore(object sender, SelezioneOperatoreEventArgs e)
        {
            if (this.Entity.Operatore == "Cassa Chiusa")
            {
                AbilitazioneControlli(false);
            }
            else
            {
                // Looks up the operator's personnel record by the name carried in the event
                // arguments. IsValid decides whether the operator can use the till at all.
                PersonalePuntoVendita personalePV = AlbeTorAnagrafica.GetPersonalePuntoVendita(mServerCommand.AlbeTor, string.Empty, e.Operatore);
                if (personalePV.IsValid)
                {
                    Entity.PermettiModificaPrezzoSconto = personalePV.PermettiModificaPrezzoSconto;
                    if (!string.IsNullOrWhiteSpace(personalePV.Password))
                    {
                        ThreadPoolHelper.QueueUserWorkItem(() =>
                        {
                            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                            try
                            {
                                // The stored password goes through Base64Helper.Decrypt before
                                // being handed to the login dialog. Any non-null result counts as
                                // a successful login.
                                this.OpenCodeModelAsync("PuntoVenditaLoginOperatore", null, Base64Helper.Decrypt(personalePV.Password), null, r =>
                                {
                                    if (r != null)
                                    {
                                        ewh.Set();
                                        this.Dispatcher.SafeInvoke(new Action(() =>
                                        {
                                            AbilitazioneControlli(this.Entity.Operatore != "Cassa Chiusa");
                                        }), mCTS.Token);
                                    }
                                    else
                                    {
                                        // These two control updates run directly in the dialog
                                        // callback, not through the dispatcher as the enable step
                                        // that follows does.
                                        this.cbxOperatori.SelectedValue = "Cassa Chiusa";
                                        this.cbxOperatori.Background = Brushes.Red;
                                        ewh.Set();
                                        this.Dispatcher.SafeInvoke(new Action(() =>
                                        {
                                            AbilitazioneControlli(this.cbxOperatori.SelectedValue.ToString() != "Cassa Chiusa");
                                        }), mCTS.Token);
                                    }
                                });
                            }
                            catch (Exception ex)
                            {
                                this.ShowExceptionWindow(ex);
                            }
                        }, mCTS.Token);
                    }
                    else
                    {
                        AbilitazioneControlli(this.cbxOperatori.SelectedValue.ToString() != "Cassa Chiusa");
                    }
                }
                else
                {
                    AbilitazioneControlli(false);
                }
            }

            // Runs at once, before any login dialog has answered, so the colour reflects
            // Entity.Operatore as it is now. A later failed login paints the box red itself.
            if (this.Entity.Operatore == "Cassa Chiusa")
            {
                this.cbxOperatori.Background = Brushes.Red;
            }
            else
            {
                this.cbxOperatori.Background = Brushes.Transparent;
            }
        }
    }
}
