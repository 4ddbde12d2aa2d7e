/*
 * Sets up the document-navigation filters for a DDT issued to a supplier and keeps two of them
 * linked. After the base load, OnDataLoaded appends a cross-cycle work-orders filter, enabled only
 * under the Terzisti licence. It then checks the first filter in the list, and appends a Packing
 * List filter only when that module is licensed. OnDataSlaveChanged matches filters by their Text,
 * so that Packing List can never stay checked while the cross-cycle filter is unchecked.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Linq;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Manager DDT Emesso To Fornitore Navigazione Doc.
    /// </summary>
    public class DdtEmessoAFornitoreNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
    {
        /// <summary>
        /// Entità
        /// </summary>
        public new DdtEmessoAFornitoreNavigazioneDocEntity Entity => (DdtEmessoAFornitoreNavigazioneDocEntity)this.mEntity;

        /// <inheritdoc />
        public override void OnInit()
        {
            base.OnInit();
        }

        /// <inheritdoc />
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The filter is added unchecked, and its enabled state follows the Terzisti licence.
            // When that module is not licensed, the filter is still listed but cannot be toggled.
            this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity
            {
                Text = "Ordini Lavor. Ciclo Incrociato",
                IsChecked = false,
                IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Terzisti)
            });

            // Index 0 is whichever filter comes first once the base load and the add above have
            // run, so this depends on the order the base class builds the list in.
            this.Entity.Filtri[0].IsChecked = true;

            if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList) == true)
            {
                this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity
                {
                    Text = "Packing List",
                    IsChecked = false,
                    IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.PackingList)
                });
            }
        }

        /// <inheritdoc />
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "Filtri")
            {
                var item = e.CurrentItem as DocumentNavigatonFilterEntity;

                if (e.Property == nameof(DocumentNavigatonFilterEntity.IsChecked))
                {
                    // Checking Packing List forces the cross-cycle filter on as well. Unchecking
                    // Packing List leaves the other filter as it is.
                    if (item.Text == "Packing List")
                    {
                        var filtroCollegato = Entity.Filtri.FirstOrDefault(p => p.Text == "Ordini Lavor. Ciclo Incrociato");

                        if (filtroCollegato != null && item.IsChecked == true)
                        {
                            filtroCollegato.IsChecked = true;
                        }
                    }

                    // Unchecking the cross-cycle filter also clears Packing List. Checking it does
                    // not turn Packing List on, so the link only runs one way in each direction.
                    if (item.Text == "Ordini Lavor. Ciclo Incrociato")
                    {
                        var filtroCollegato = Entity.Filtri.FirstOrDefault(p => p.Text == "Packing List");

                        if (filtroCollegato != null && item.IsChecked == false)
                        {
                            filtroCollegato.IsChecked = false;
                        }
                    }
                }
            }
        }
    }
}
