/*
 * For provisional received credit notes, keeps the filter list built by the base classes. After
 * loading, it marks the second entry as checked.
 */
#region Logic

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
    public class NotaDiCreditoRicevutaProvvisoriaNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager
    {
        #region Properties
        /// <summary>
        /// The cast throws if mEntity holds a different entity type and returns null when mEntity
        /// is null.
        /// </summary>
        public NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEntity Entity
        {
            get
            {
                return (NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEntity)this.mEntity;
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

            // Index 1 depends on the order in which the base classes add filters, not on anything
            // added here.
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
