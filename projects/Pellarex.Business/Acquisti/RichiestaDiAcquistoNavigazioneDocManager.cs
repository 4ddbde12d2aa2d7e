/*
 * Navigation manager for purchase requests. It casts the shared entity to its own type and leaves
 * the filter setup entirely to the base classes.
 */
#region Logic

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
	public class RichiestaDiAcquistoNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
	{
		#region Properties
        public RichiestaDiAcquistoNavigazioneDocEntity Entity
        {
			get {
                return (RichiestaDiAcquistoNavigazioneDocEntity)this.mEntity;
            }
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();
        }

        /// <summary>
        /// Only forwards to the base, so the filters are those the operative and purchase bases
        /// append, and none is pre-ticked by this class.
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
