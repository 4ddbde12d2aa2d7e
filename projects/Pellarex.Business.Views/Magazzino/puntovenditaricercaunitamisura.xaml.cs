/*
 * Lets the user pick a unit of measure from a list box that filters as the user types a
 * description pattern. The selection is stored in the entity's UnitaMisuraSelezionata. OK returns
 * it as CodUnMis in a ResultEntity Output, while the close button returns null.
 */
using Pellarex.EstroAF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Pellarex.Magazzino
{
    public partial class PuntoVenditaRicercaUnitaMisura : Pellarex.EstroAF.WPF.CodeWindowBase
    {
        public PuntoVenditaRicercaUnitaMisura()
        {
            InitializeComponent();
        }

        private PuntoVenditaRicercaUnitaMisuraEntity Entity
        {
            get { return (PuntoVenditaRicercaUnitaMisuraEntity)mEntity; }
        }

        #region Funzioni di CodeWindow

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            base.DataContext = mEntity;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Output = null;

            Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK needs a selection. Otherwise it shows a message and returns, keeping the window
            // open with Output unchanged.
            if (!string.IsNullOrWhiteSpace(Entity.UnitaMisuraSelezionata))
            {
                var result = new ResultEntity();

                result.Data.Add("CodUnMis", Entity.UnitaMisuraSelezionata);

                Output = result;

                Close();
            }
            else
            {
                string message = "Non è stata selezionata nessuna Unità di Misura.";

                ClientCommand.ShowUserMessageAsync(message, UserMessageButton.OK,
                                risposta =>
                                { }, eccezione =>
                                { });

                return;
            }
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Only the close-button handler is unhooked here.
            btnClose.Click -= BtnClose_Click;
        }
        #endregion

        #region Lista delle unità di misura

        private void LbxRigheUnitaMisura_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection does not clear UnitaMisuraSelezionata, so the last picked
            // unit remains.
            if (lbxRigheClienti.SelectedItem != null) 
            {
                var riga = lbxRigheClienti.SelectedItem as RigaUnitaMisuraPV;
                Entity.UnitaMisuraSelezionata = riga.UnitaMisura;
            }
        }
        #endregion
      
        #region Filter on lbxRigheClienti
        private void TbxUnitaMisura_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Changes the default view shared by the list box. Assigning Filter refreshes the
            // items, and a null filter shows all rows again when the box is blank.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(lbxRigheClienti.ItemsSource);
            if (!string.IsNullOrWhiteSpace(tbxUnitaMisura.Text))
            {            
                view.Filter = Contains;
            }
            else
            {
                view.Filter = null;
            }
        }
         
        public bool Contains(object de)
        {
            // Case-insensitive and unanchored; the typed text is escaped so regex symbols match
            // literally, and each "%" becomes ".+", meaning one or more characters. For example,
            // "k%g" matches "Kilogrammo", and "kg" matches any description containing "kg".
            return Regex.IsMatch(((de as RigaUnitaMisuraPV).Descrizione), Regex.Escape(tbxUnitaMisura.Text).Replace("%", ".+"), RegexOptions.IgnoreCase);
        }
        #endregion
    }
}
