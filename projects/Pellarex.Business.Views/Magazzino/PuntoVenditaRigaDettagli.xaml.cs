/*
 * Edits the lot, serial and variant details of a single receipt line and returns them as a new
 * RigaScontrinoPV. OnDataLoaded copies the incoming line into the entity and enables only the
 * fields that the item manages. A barcode typed into the variant box and confirmed with Enter is
 * sent to the server action "VerificaBarCode" on a pool thread while the busy indicator shows.
 * BtnOk asks the server action "ControllaEsistenzaDettagli" to check the entered details. When no
 * error comes back, it copies into Output only the groups the item manages. The window's mCTS
 * token is passed to both the queued work and the dispatcher call.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CoreFramework;
using Pellarex.EstroAF.WPF;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVenditaRigaDettagli.xaml
    /// </summary>
    public partial class PuntoVenditaRigaDettagli : CodeWindowBase
    {
        public PuntoVenditaRigaDettagli()
        {
            InitializeComponent();
        }

        private PuntoVenditaRigaDettagliEntity Entity
        {
            get
            {
                return (PuntoVenditaRigaDettagliEntity)mEntity;
            }
        }

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.DataContext = mEntity;

            // The handler is attached here rather than in the constructor, and Dispose removes the
            // same handler.
            tbxBarCodeVariante.InvioPressed += tbxBarCodeVariante_InvioPressed;

            // The line is read with an 'as' cast. The flags and the variant count copied with it
            // decide, in AbilitaControlli, which fields can be edited.
            if (this.ClientParam != null)
            {
                RigaScontrinoPV riga_scontrino_old = this.ClientParam as RigaScontrinoPV;

                Entity.IdLotto = riga_scontrino_old.IdLotto;
                Entity.Lotto = riga_scontrino_old.Lotto;
                Entity.IdMatricola = riga_scontrino_old.IdMatricola;
                Entity.Matricola = riga_scontrino_old.Matricola;

                Entity.IdRiga = riga_scontrino_old.IdRiga;
                Entity.Articolo = riga_scontrino_old.Codice;
                Entity.GestitoLotti = riga_scontrino_old.GestitoLotti;
                Entity.GestitoMatricole = riga_scontrino_old.GestitoMatricole;
                Entity.GestitoVarianti = riga_scontrino_old.GestitoVarianti;
                Entity.NumeroVarianti = riga_scontrino_old.NumeroVarianti;
                Entity.GestitoneBarCodeVarianti = riga_scontrino_old.GestitoneBarCodeVarianti;

                Entity.IdVariante1 = riga_scontrino_old.IdVariante1;
                Entity.IdVariante2 = riga_scontrino_old.IdVariante2;
                Entity.IdVariante3 = riga_scontrino_old.IdVariante3;
                Entity.IdVariante4 = riga_scontrino_old.IdVariante4;
                Entity.IdVariante5 = riga_scontrino_old.IdVariante5;
                Entity.Variante1 = riga_scontrino_old.Variante1;
                Entity.Variante2 = riga_scontrino_old.Variante2;
                Entity.Variante3 = riga_scontrino_old.Variante3;
                Entity.Variante4 = riga_scontrino_old.Variante4;
                Entity.Variante5 = riga_scontrino_old.Variante5;

                this.AbilitaControlli(Entity.GestitoLotti, Entity.GestitoMatricole, Entity.GestitoVarianti, Entity.NumeroVarianti, Entity.GestitoneBarCodeVarianti);
            }
        }

        /// <summary>
        /// Passes the barcode box's Enter event on to InvioPressed.
        /// </summary>
        private void tbxBarCodeVariante_InvioPressed(object sender, EventArgs e)
        {
            InvioPressed();
        }
        /// <summary>
        /// Empty text is ignored. Text made only of whitespace is stored in the entity but never
        /// sent to the server.
        /// </summary>
        private void InvioPressed()
        {
            if (string.IsNullOrEmpty(tbxBarCodeVariante.Text))
                return;

            Entity.BarCodeVariante = tbxBarCodeVariante.Text;

            if (!string.IsNullOrWhiteSpace(Entity.BarCodeVariante))
            {
                // The busy indicator set here is cleared in two places. The dispatcher callback
                // clears it once the server answers and also empties the barcode box for the next
                // scan. The catch clears it if starting the check throws.
                this.SetBusyIndicator();

                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    try
                    {
                        this.VerificaBarCode(() =>
                        {
                            // UI changes go through the Dispatcher because this chain starts on a
                            // pool thread.
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                this.UnsetBusyIndicator();

                                tbxBarCodeVariante.Text = "";

                            }, mCTS.Token);
                        });
                    }
                    catch (Exception ex)
                    {
                        this.UnsetBusyIndicator();

                        this.ShowExceptionWindow(ex);
                    }
                }, mCTS.Token);
            }
        }

        /// <summary>
        /// Runs the server action on the entity and shows all error messages joined one per line.
        /// It then calls callback whether or not errors came back, so the caller's cleanup runs
        /// whether or not the barcode was accepted.
        /// </summary>
        private void VerificaBarCode(Action callback)
        {
            mServerCommand.ExecuteActionAsync("VerificaBarCode", Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    string messaggeBox = String.Empty;
                    // Only messages of type Error are shown, and any other messages in the same
                    // list are left out of the box.
                    foreach (MessageItem m in result.MessageList.Where(a => a.Type == MessageType.Error))
                    {
                        messaggeBox = messaggeBox + m.Text + Environment.NewLine;
                    }
                    this.ClientCommand.ShowUserMessageAsync(new TextItem(messaggeBox, TextItemStyle.Normal), UserMessageButton.OK, (risposta) =>
                    {
                    }, (eccezione) =>
                    {
                    });
                }

                callback();
            });
        }

        /// <summary>
        /// Sets IsEnabled and Opacity of each field together: 1 when editable and 0.5 when
        /// disabled, so a locked field also looks dimmed.
        /// </summary>
        private void AbilitaControlli(bool gestitoLotti, bool gestitoMatricola, bool gestitoVarianti, short numeroVarianti, bool gestioneBarCodeVarianti)
        {
            if (gestitoLotti)
            {
                this.tbxLotto.IsEnabled = true;
                this.tbxLotto.Opacity = 1;
            }
            else
            {
                this.tbxLotto.IsEnabled = false;
                this.tbxLotto.Opacity = 0.5;
            }

            if (gestitoMatricola)
            {
                this.tbxMatricola.IsEnabled = true;
                this.tbxMatricola.Opacity = 1;
            }
            else
            {
                this.tbxMatricola.IsEnabled = false;
                this.tbxMatricola.Opacity = 0.5;
            }

            // All variant boxes and the barcode box start disabled and are enabled again below, so
            // a line without variants leaves every one of them locked.
            this.tbxVariante1.IsEnabled = false;
            this.tbxVariante1.Opacity = 0.5;
            this.tbxVariante2.IsEnabled = false;
            this.tbxVariante2.Opacity = 0.5;
            this.tbxVariante3.IsEnabled = false;
            this.tbxVariante3.Opacity = 0.5;
            this.tbxVariante4.IsEnabled = false;
            this.tbxVariante4.Opacity = 0.5;
            this.tbxVariante5.IsEnabled = false;
            this.tbxVariante5.Opacity = 0.5;

            this.tbxBarCodeVariante.IsEnabled = false;
            this.tbxBarCodeVariante.Opacity = 0.5;

            if (gestitoVarianti)
            {
                if (gestioneBarCodeVarianti)
                {
                    this.tbxBarCodeVariante.IsEnabled = true;
                    this.tbxBarCodeVariante.Opacity = 1;
                }

                // numeroVarianti enables the first N variant boxes. For example, 3 unlocks boxes 1
                // to 3 and leaves 4 and 5 dimmed. A count of 0 or above 5 matches no branch and
                // leaves all five disabled.
                if (numeroVarianti == 1)
                {
                    this.tbxVariante1.IsEnabled = true;
                    this.tbxVariante1.Opacity = 1;
                }
                if (numeroVarianti == 2)
                {
                    this.tbxVariante1.IsEnabled = true;
                    this.tbxVariante1.Opacity = 1;
                    this.tbxVariante2.IsEnabled = true;
                    this.tbxVariante2.Opacity = 1;
                }
                if (numeroVarianti == 3)
                {
                    this.tbxVariante1.IsEnabled = true;
                    this.tbxVariante1.Opacity = 1;
                    this.tbxVariante2.IsEnabled = true;
                    this.tbxVariante2.Opacity = 1;
                    this.tbxVariante3.IsEnabled = true;
                    this.tbxVariante3.Opacity = 1;
                }
                if (numeroVarianti == 4)
                {
                    this.tbxVariante1.IsEnabled = true;
                    this.tbxVariante1.Opacity = 1;
                    this.tbxVariante2.IsEnabled = true;
                    this.tbxVariante2.Opacity = 1;
                    this.tbxVariante3.IsEnabled = true;
                    this.tbxVariante3.Opacity = 1;
                    this.tbxVariante4.IsEnabled = true;
                    this.tbxVariante4.Opacity = 1;
                }
                if (numeroVarianti == 5)
                {
                    this.tbxVariante1.IsEnabled = true;
                    this.tbxVariante1.Opacity = 1;
                    this.tbxVariante2.IsEnabled = true;
                    this.tbxVariante2.Opacity = 1;
                    this.tbxVariante3.IsEnabled = true;
                    this.tbxVariante3.Opacity = 1;
                    this.tbxVariante4.IsEnabled = true;
                    this.tbxVariante4.Opacity = 1;
                    this.tbxVariante5.IsEnabled = true;
                    this.tbxVariante5.Opacity = 1;
                }
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only after the server check returns without errors. A null result
            // or any error leaves it open.
            mServerCommand.ExecuteActionAsync("ControllaEsistenzaDettagli", Entity, (resultDettagli) =>
            {
                if (resultDettagli != null)
                {
                    // Error messages are joined one per line into a single message box, in the
                    // same way as in VerificaBarCode.
                    if (resultDettagli.MessageList.HasErrors)
                    {
                        string messaggeBox = String.Empty;
                        foreach (MessageItem m in resultDettagli.MessageList.Where(a => a.Type == MessageType.Error))
                        {
                            messaggeBox = messaggeBox + m.Text + Environment.NewLine;
                        }
                        this.ClientCommand.ShowUserMessageAsync(new TextItem(messaggeBox, TextItemStyle.Normal), UserMessageButton.OK, (risposta) =>
                        {
                        }, (eccezione) =>
                        {
                        });
                    }
                    else
                    {
                        // A fresh line is built, so fields of the groups the item does not manage
                        // stay at their defaults instead of carrying the edited values.
                        RigaScontrinoPV riga_scontrino_old = new RigaScontrinoPV();

                        if (Entity.GestitoLotti)
                        {
                            riga_scontrino_old.IdLotto = Entity.IdLotto;
                            riga_scontrino_old.Lotto = Entity.Lotto;
                        }

                        if (Entity.GestitoMatricole)
                        {
                            riga_scontrino_old.IdMatricola = Entity.IdMatricola;
                            riga_scontrino_old.Matricola = Entity.Matricola;
                        }

                        // All five variant pairs are copied whatever NumeroVarianti is, so unused
                        // pairs carry whatever the entity holds.
                        if (Entity.GestitoVarianti)
                        {
                            riga_scontrino_old.IdVariante1 = Entity.IdVariante1;
                            riga_scontrino_old.Variante1 = Entity.Variante1;
                            riga_scontrino_old.IdVariante2 = Entity.IdVariante2;
                            riga_scontrino_old.Variante2 = Entity.Variante2;
                            riga_scontrino_old.IdVariante3 = Entity.IdVariante3;
                            riga_scontrino_old.Variante3 = Entity.Variante3;
                            riga_scontrino_old.IdVariante4 = Entity.IdVariante4;
                            riga_scontrino_old.Variante4 = Entity.Variante4;
                            riga_scontrino_old.IdVariante5 = Entity.IdVariante5;
                            riga_scontrino_old.Variante5 = Entity.Variante5;
                        }

                        this.Output = riga_scontrino_old;
                        this.Close();
                    }
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Removes the handlers attached to the close button and to the barcode box's Enter
            // event.
            btnClose.Click -= BtnClose_Click;
            tbxBarCodeVariante.InvioPressed -= tbxBarCodeVariante_InvioPressed;
        }
    }
}
