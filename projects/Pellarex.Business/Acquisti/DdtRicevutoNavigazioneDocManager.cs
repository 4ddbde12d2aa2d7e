/*
 * Builds the filter list for received delivery notes. The base classes fill it first, then one
 * inspection-report filter, gated on its license module, is appended. The first entry in the list
 * is then ticked.
 */
#region Logic

using System;
using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
    public class DdtRicevutoNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
    {
        #region Properties

        public DdtRicevutoNavigazioneDocEntity Entity
        {
			get {
                return (DdtRicevutoNavigazioneDocEntity)this.mEntity;
            }
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Rapporti di Collaudo", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.RapportoDiCollaudo) });

            // Must run after base.OnDataLoaded, which fills the list. Index 0 is a base-class
            // entry, not the filter just appended.
            Entity.Filtri[0].IsChecked = true;
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
        }
        #endregion
    }
}

#endregion

#region End
#endregion
