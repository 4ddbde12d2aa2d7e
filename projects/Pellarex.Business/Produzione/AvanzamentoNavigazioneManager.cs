/*
 * Prepares the production-progress navigation dialog by adding three document filters once data
 * has loaded. Each filter starts unchecked and is enabled only when its ModuliGestionali module
 * passes the license check. Changes on the Filtri collection are handled here and do not reach the
 * base class, while changes on any other data slave are passed to the base handler.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Produzione;

namespace Pellarex.Produzione
{
    public class AvanzamentoNavigazioneManager : UIManagerBase
    {
        public AvanzamentoNavigazioneEntity Entity
        {
            get
            {
                return (AvanzamentoNavigazioneEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // This runs after base.OnDataLoaded so that the entity is available. Add appends to
            // whatever Filtri already holds.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Lavorazione", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.Terzisti) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Movimentazione Analitica Extr", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Rapporti di Collaudo", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.RapportoDiCollaudo) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Because the switch is on DataSlave first, base.OnDataSlaveChanged is reached only
            // for slaves other than Filtri.
            switch (e.DataSlave)
            {
                case "Filtri":
                    switch (e.Property)
                    {
                        case "IsChecked":
                            DocumentNavigatonFilterEntity docFilter = (DocumentNavigatonFilterEntity)e.CurrentItem;
                            string nome = docFilter.Text;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }
    }
}
