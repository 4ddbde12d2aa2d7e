/*
 * Builds the document-navigation filter list for a warehouse movement and links two of its
 * entries. After data loads, seven filters are appended to Entity.Filtri, all unchecked, each
 * enabled only when its licensed module is active. When a filter's IsChecked changes, checking
 * Packing List also checks the cross-cycle processing-orders filter. Unchecking that filter clears
 * Packing List.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class MovimentoMagazzinoNavigazioneDocManager : UIManagerBase
    {
        public MovimentoMagazzinoNavigazioneDocEntity Entity
        {
            get { return (MovimentoMagazzinoNavigazioneDocEntity)mEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            // Filters are appended each time data loads. The Text values double as the keys the
            // change handler searches for, so renaming one breaks the pairing below.
            base.OnDataLoaded();

            // Enabled when either Vendite or Contabilita is licensed; each of the other filters
            // depends on a single module.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Fatture e Prime Note", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite) || LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Movimentazione Analitica", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Cliente Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente) });

            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Offerta Vendita Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Lavor. Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Rapporti di Collaudo", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.RapportoDiCollaudo) });

            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Packing List", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.PackingList) });

        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Changes in other detail collections, or to other filter properties, get only the
            // base handling.
            if (e.DataSlave == "Filtri")
            {
                var currentFilter = e.CurrentItem as DocumentNavigatonFilterEntity;

                if (e.Property == "IsChecked")
                {
                    if (currentFilter.Text == "Packing List")
                    {
                        // Looked up by display text with FirstOrDefault; if no filter has that
                        // text, nothing else changes.
                        var righeLavorazioniCheck = Entity.Filtri.FirstOrDefault(p => p.Text == "Ordini Lavor. Ciclo Incrociato");
                        if (righeLavorazioniCheck != null && currentFilter.IsChecked)
                        {
                            righeLavorazioniCheck.IsChecked = true;
                        }
                    }

                    // The reverse link only propagates an uncheck, so checking the
                    // processing-orders filter leaves Packing List as it was.
                    if (currentFilter.Text == "Ordini Lavor. Ciclo Incrociato")
                    {
                        var packingListCheck = Entity.Filtri.FirstOrDefault(p => p.Text == "Packing List");
                        if (packingListCheck != null && !currentFilter.IsChecked)
                        {
                            packingListCheck.IsChecked = false;
                        }
                    }
                }


            }
        }
    }
}
