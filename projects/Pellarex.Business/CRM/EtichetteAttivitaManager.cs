/*
 * Card manager for EtichetteAttivitaEntity records that exposes an AvanzamentoTrattativa control
 * but sets no state on it; OnInit creates the card command stored in mServerCommand, and
 * OnDataLoaded adds nothing beyond the base class behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	   /// MANAGER EtichetteAttivita
	  /// </summary>
	public class EtichetteAttivitaManager : UIManagerBase
	{
	    protected CardCommand mServerCommand;  

		/// <summary>
		/// Recupero Entity
		/// </summary>
		public new  EtichetteAttivitaEntity Entity => mEntity as EtichetteAttivitaEntity;

        #region Controls
        /// <summary>
        /// Gets a control.
        /// </summary>
        public ControlDescriptor AvanzamentoTrattativa { get; protected set; }
        #endregion

        #region InitControls

        public override void OnInit()
        {
           mServerCommand = CreateCommand<CardCommand>();
        }

        #endregion
		
		#region OnDataChanged

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            
        }
		#endregion

	}
}
