/*
 * Sets up the navigation filters for received invoices. The purchase base fills the list, an
 * inspection-report filter gated by its license is appended, and the second entry is then ticked
 * by default.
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
	public class FatturaRicevutaNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
	{
		#region Properties
        public FatturaRicevutaNavigazioneDocEntity Entity
        {
			get {
                return (FatturaRicevutaNavigazioneDocEntity)this.mEntity;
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
	  
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Rapporti di Collaudo", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.RapportoDiCollaudo) });

            // Index 1 is a base-class entry, not the filter appended above. If the operative base
            // adds no filters, index 1 is 'Offerta Vendita'.
            Entity.Filtri[1].IsChecked = true;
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
