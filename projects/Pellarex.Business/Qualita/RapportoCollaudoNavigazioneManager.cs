/*
 * UI manager that, after data loads, adds two checked navigation filters whose enabled state
 * follows the license for the warehouse and production modules, and keeps edits to those filters
 * away from the base change handling.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    public partial class RapportoCollaudoNavigazioneManager : UIManagerBase
    {
        #region PROPERTIES
        public RapportoCollaudoNavigazioneEntity Entity => (RapportoCollaudoNavigazioneEntity)this.mEntity;
        #endregion


        #region OVERRIDE MEHTODS
        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // IsEnabled comes only from the license check, so the filter for an unlicensed module
            // is still added and checked, but with IsEnabled false.
            this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Movimenti Magazzino", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) });
            this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Produzione", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Produzione) });

        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                // Changes to Filtri stop here and skip base.OnDataSlaveChanged; every other slave
                // goes to the base handler.
                case "Filtri":
                    break;

                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
           
        }
        #endregion
    }
}
