/*
 * Card manager for CategorieAttivitaTicketEntity records: OnInit creates the card command kept in
 * mServerCommand, and OnDataLoaded only defers to the base class with no field rules of its own.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	   /// MANAGER CategorieAttivitaTicket
	  /// </summary>
	public class CategorieAttivitaTicketManager : UIManagerBase
	{
	    /// <summary>
	    /// Card command assigned in OnInit through CreateCommand.
	    /// </summary>
	    protected CardCommand mServerCommand;  

		/// <summary>
		/// Recupero Entity
		/// </summary>
		public new  CategorieAttivitaTicketEntity Entity => mEntity as CategorieAttivitaTicketEntity;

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
