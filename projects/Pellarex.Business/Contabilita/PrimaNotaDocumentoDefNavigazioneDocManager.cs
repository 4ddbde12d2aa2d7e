/*
 * Extends the document navigation screen for definitive entries with seven more filters. Each
 * filter starts unchecked and is enabled only when its module passes LicenseHelper.IsEnabled. The
 * base filters are added first, because base.OnDataLoaded runs before the additions.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class PrimaNotaDocumentoDefNavigazioneDocManager : PrimaNotaDocumentoNavigazioneDocManager
    {
        /// <summary>
        /// Hides the base Entity with this screen's entity type; the `as` cast yields null for any
        /// other bound entity.
        /// </summary>
        public new PrimaNotaDocumentoDefNavigazioneDocEntity Entity
        {
            get { return mEntity as PrimaNotaDocumentoDefNavigazioneDocEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Appended after the two base filters, which gives nine in all; two of these entries
            // depend on the same Vendite module.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino)});
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Contratti", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contratti)});
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Opportunità", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Opportunita) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Ordini Cliente Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente)});
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Offerta Vendita Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite)});
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "DDT Ric. Cliente Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite)});
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scontrini", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Delegates to the base, which skips changes coming from the Filtri slave.
            base.OnDataSlaveChanged(e);
        }
    }
}
