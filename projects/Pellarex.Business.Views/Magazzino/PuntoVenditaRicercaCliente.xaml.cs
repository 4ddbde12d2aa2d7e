/*
 * Code-behind for a client lookup window. Once data is loaded it binds the window to its entity.
 * Picking a list row copies that client's id and name into the entity. Typing in the name box
 * filters the list. OK returns the chosen pair as the window's output, and Close returns null
 * instead.
 */
using Pellarex.EstroAF.Core; 
using System.Runtime.CompilerServices;
using System; 
using Pellarex.EstroAF.WPF;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using System.Windows.Data;
using System.Text.RegularExpressions;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVenditaRicercaCliente.xaml
    /// </summary>
    public partial class PuntoVenditaRicercaCliente : CodeWindowBase
    {
        public PuntoVenditaRicercaCliente()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Casts the base class's untyped entity; the cast throws if the loaded entity is another
        /// type.
        /// </summary>
        PuntoVenditaRicercaClienteEntity Entity
        {
            get { return (PuntoVenditaRicercaClienteEntity)this.mEntity; }
        }


        public override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Bindings resolve against the entity only from here, so they are empty before data
            // loading completes.
            this.DataContext = this.mEntity;
        }

        void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Zero means no client was picked. An emptied list selection never resets these
            // values, so the last pick stays valid for OK.
            if (this.Entity.IdAnagraficaSelezionata!=0)
            {
                ResultEntity result = new ResultEntity();
                result.Data.Add("IdAnagrafica", this.Entity.IdAnagraficaSelezionata);
                result.Data.Add("RagioneSociale", this.Entity.RagioneSocialeSelezionata);
                this.Output = result;
                this.Close();
            }
            else
            {
                const string message = "Non è stato selezionato nessun Cliente.";
                // The dialog stays open after the message, and both the answer and error callbacks
                // ignore the result.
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

        private void LbxRigheClienti_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lbxRigheClienti.SelectedItem != null)
            {
                RigaClientePV ClientiSelezionato = this.lbxRigheClienti.SelectedItem as RigaClientePV;
                this.Entity.IdAnagraficaSelezionata = ClientiSelezionato.IdAnagrafica;
                this.Entity.RagioneSocialeSelezionata = ClientiSelezionato.RagioneSociale;
            }
        }

        private void TbxRagioneSociale_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filtering works on the default view shared by everything bound to the same items
            // source.
            CollectionView collectionView = (CollectionView)CollectionViewSource.GetDefaultView(this.lbxRigheClienti.ItemsSource);
            if (!string.IsNullOrWhiteSpace(tbxRagioneSociale.Text))
            {
                collectionView.Filter = Contains;
            }
            else
            {
                collectionView.Filter = null;
            }
    
        }
        public bool Contains(object de)
        {
            // Matching is case-insensitive and can occur anywhere in the name. Escaping leaves "%"
            // untouched, so it becomes a wildcard for one or more characters: "ro%i" matches
            // "Rossi" but not "Roi".
            return Regex.IsMatch((de as RigaClientePV).RagioneSociale, Regex.Escape(tbxRagioneSociale.Text).Replace("%", ".+"), RegexOptions.IgnoreCase);
        }
    }
}
