/*
 * Builds the document-navigation filters for a receipt. After data loads, four filters are
 * appended to Entity.Filtri, each enabled according to the licensed modules. Movimenti Magazzino
 * starts checked and the others unchecked. Changes in the Filtri collection are handled in this
 * class; changes in any other detail collection are forwarded to the base handler.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ScontrinoNavigazioneDocManager : UIManagerBase
    {
        public ScontrinoNavigazioneDocEntity Entity
        {
            get { return (ScontrinoNavigazioneDocEntity)mEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The only filter checked at start; it is still enabled only when the Magazzino module
            // is licensed.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Movimenti Magazzino", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Offerte e Ordini Cliente", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "DDT Emessi", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite) });
            // Enabled when either Vendite or Contabilita is licensed.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Fatture e Prime Note", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite) || LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // base.OnDataSlaveChanged runs only in the default branch, so changes in Filtri do not
            // reach the base handling.
            switch (e.DataSlave)
            {
                case "Filtri":
                {
                        if (e.Property == "IsChecked")
                        {
                            var currentFilter = (DocumentNavigatonFilterEntity)e.CurrentItem;
                        }

                    break;
                }
                default:
                {
                    base.OnDataSlaveChanged(e);
                    break;
                }
            }
        }
    }
}
