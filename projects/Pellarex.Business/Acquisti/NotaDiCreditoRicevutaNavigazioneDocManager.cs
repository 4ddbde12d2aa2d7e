/*
 * For received credit notes, adds no filters of its own. It only ticks the second entry of the
 * list the base classes build in OnDataLoaded.
 */
#region Logic

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
	public class NotaDiCreditoRicevutaNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
	{
		#region Properties
        public NotaDiCreditoRicevutaNavigazioneDocEntity Entity
        {
			get {
                return (NotaDiCreditoRicevutaNavigazioneDocEntity)this.mEntity;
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

            // Must follow base.OnDataLoaded, which fills the list. With no operative-base entries,
            // index 1 is 'Offerta Vendita'.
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
