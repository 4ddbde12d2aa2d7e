/*
 * Navigation manager for supplier quotation requests. It exposes the shared entity under its own
 * type and inherits the filter list unchanged.
 */
#region Logic

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
	public class RichiestaDiOffertaFornitoreNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
	{
		#region Properties
        /// <summary>
        /// The cast throws when mEntity is another type, so the entity must be created as this
        /// class's entity type.
        /// </summary>
        public RichiestaDiOffertaFornitoreNavigazioneDocEntity Entity
        {
			get {
                return (RichiestaDiOffertaFornitoreNavigazioneDocEntity)this.mEntity;
            }
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();
        }

        /// <summary>
        /// Leaves the filters as the base classes set them, so any default tick comes only from
        /// them.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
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
