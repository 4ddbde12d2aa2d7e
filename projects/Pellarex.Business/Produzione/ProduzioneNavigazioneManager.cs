/*
 * Prepares the production document-navigation form. On load it fills the entity's Filtri list with
 * one entry per document kind, and each entry is enabled only when LicenseHelper reports its
 * module as licensed. Changes on the Filtri slave are intercepted here rather than passed to the
 * base handler; other slaves follow the base behaviour.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    public class ProduzioneNavigazioneManager : UIManagerBase
    {

        #region Protected Properties

        /// <summary>
        /// Restituisce un cast di Entity al tipo corretto
        /// </summary>
        public ProduzioneNavigazioneEntity Entity
        {
            // A direct cast, so a different entity type throws InvalidCastException.
            get { return (ProduzioneNavigazioneEntity)this.mEntity; }
        }
        #endregion

        #region Inizialization

        /// <summary>
        /// Inizalizzazione della form
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
        }

        /// <summary>
        /// Metodo chiamato al caricamento dell'entity in fase di inserimento od edit
        /// dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Six entries are appended in this fixed order, and only Avanzamenti Fase starts
            // checked. Ordini Lavorazione is gated by the Acquisti module and Piani MPS by
            // Produzione, so an entry can be disabled even while its document kind appears.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Avanzamenti Fase", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Produzione) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Magazzino) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Ordini Cliente", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Vendite) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Piani MPS", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Produzione) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Ordini Lavorazione", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Acquisti) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica) });
        }

        /// <summary>
        /// Gestisce il cambiamento dell'elemento attivo di una data Slave
        /// </summary>
        /// <param name="e">oggetto con i parametri dell'evento</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // For Filtri the base handler is not called, whatever property changed. Every other
            // slave falls through to base.OnDataSlaveChanged.
            if (e.DataSlave == "Filtri")
            {
                if (e.Property == "IsChecked")
                {
                    string currItem = ((DocumentNavigatonFilterEntity)e.CurrentItem).Text;
                }
            }
            else
            {
                base.OnDataSlaveChanged(e);
            }
        }

        #endregion

    }
}
