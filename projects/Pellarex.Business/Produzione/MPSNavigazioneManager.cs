/*
 * Prepares the MPS navigation dialog by adding two document filters once data has loaded. Both
 * start checked, and each is enabled only when its ModuliGestionali module passes the license
 * check. Changes to Filtri stay in this class, and changes to other data slaves go to the base
 * handler.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Produzione;

namespace Pellarex.Produzione
{
    public class MPSNavigazioneManager : UIManagerBase
    {
        public MPSNavigazioneEntity Entity
        {
            get
            {
                return (MPSNavigazioneEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // These filters start with IsChecked true. Whether each one is enabled is decided once
            // per load from the license check.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Cliente", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.OrdiniCliente) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Produzione", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.Produzione) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                case "Filtri":
                    switch (e.Property)
                    {
                        case "IsChecked":
                            DocumentNavigatonFilterEntity docFilter = (DocumentNavigatonFilterEntity)e.CurrentItem;
                            string nome= docFilter.Text;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    // Only slaves other than Filtri reach the base handler.
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }
    }
}
