/*
 * Code-behind for a product lookup window. Pressing F4 or the search button marks the window busy.
 * It then queues a worker task that sends the "LeggiProdotti" server action with the bound entity.
 * The busy indicator is cleared on the UI thread once the server answers. Selecting a row stores
 * its product in the entity, and OK returns it under "Prodotto" only when it is not blank.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Pellarex.EstroAF;
using System;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVenditaRicercaProdotto.xaml
    /// </summary>
    public partial class PuntoVenditaRicercaProdotto : CodeWindowBase
    {
        public PuntoVenditaRicercaProdotto()
        {
            this.InitializeComponent();
        }
        PuntoVenditaRicercaProdottoEntity Entity
        {
            get { return (PuntoVenditaRicercaProdottoEntity)this.mEntity; }
        }


        public override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.DataContext = this.mEntity;
        }

        void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        /// <summary>
        /// The base handler runs first. F4 then starts the same search as the button, even while a
        /// previous search is still running.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.Key)
            {
                case Key.F4:
                    this.RicercaProdotti();
                    break;
            }
        }

        void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only values count as no selection, so the window stays open and shows a
            // message.
            if (!string.IsNullOrWhiteSpace(this.Entity.ProdottoSelezionato))
            {
                ResultEntity result = new ResultEntity();
                result.Data.Add("Prodotto", this.Entity.ProdottoSelezionato);
                this.Output = result;
                this.Close();
            }
            else
            {
                const string message = "Non è stato selezionato nessun Prodotto.";
                this.ClientCommand.ShowUserMessageAsync(new TextItem(message, -1), UserMessageButton.OK, (risposta) =>
                {
                }, (eccezione) =>
                {
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.btnClose.Click -= this.BtnClose_Click;
        }

        private void LbxRigheProdotti_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lbxRigheProdotti.SelectedItem != null)
            {
                RigaProdottoRicercaPV item = this.lbxRigheProdotti.SelectedItem as RigaProdottoRicercaPV;
                this.Entity.ProdottoSelezionato = item.Prodotto;
            }
        }

        private void BtnRicercaProdotti_Click(object sender, RoutedEventArgs e)
        {
            this.RicercaProdotti();
        }

        private void RicercaProdotti()
        {
            // The indicator is set on the UI thread before work is queued. Each later exit path
            // must unset it.
            this.SetBusyIndicator();

            // The window's cancellation token is passed both to the queued work and to the
            // dispatcher call that clears the busy state.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    this.LeggiProdotti(() =>
                    {
                        // The server callback may arrive off the UI thread, so the busy state is
                        // cleared through the dispatcher.
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            this.UnsetBusyIndicator();
                        }, this.mCTS.Token);

                    });



                }
                catch (Exception exc)
                {
                    // This catches only exceptions thrown while starting the server call, not
                    // failures reported later through the callback.
                    this.UnsetBusyIndicator();
                    this.ShowExceptionWindow(exc);
                }
            }
            , this.mCTS.Token);


        }

        private void LeggiProdotti(Action callback)
        {
            // The action's result is not read here. The callback only signals completion to the
            // caller.
            this.mServerCommand.ExecuteActionAsync("LeggiProdotti", this.Entity, result =>
            {
                callback();
            });
        }
    }
}
