/*
 * For provisional received invoices, keeps the inherited filter list unchanged. It only ticks the
 * second entry once the base classes have loaded their filters.
 */
#region Logic

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
	public class FatturaRicevutaProvvisoriaNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
	{
		#region Properties
        public FatturaRicevutaProvvisoriaNavigazioneDocEntity Entity
        {
			get {
                return (FatturaRicevutaProvvisoriaNavigazioneDocEntity)this.mEntity;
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

            // Relies on the base classes having added at least two filters before this line runs.
            // With no operative-base entries, index 1 would be 'Offerta Vendita'.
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
