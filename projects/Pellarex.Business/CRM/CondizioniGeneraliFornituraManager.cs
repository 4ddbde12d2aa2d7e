/*
 * Manages the card for CondizioniGeneraliFornituraEntity records, which hold three grids of
 * free-of-charge rows (activities, articles, services) plus a travel cost setting. When a Gratuiti
 * flag is switched on, its rows collection is emptied and its grid locked; OnDataLoaded applies
 * the same locks from loaded values without clearing anything. Setting TipoSpeseViaggio to
 * NonFatturabile zeroes and locks the unit travel cost. OnDataSlaveChanged handles edits inside
 * grid rows, copying a category's description from the matching lookup column onto the current
 * row.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	   /// MANAGER CondizioniGeneraliFornitura
	  /// </summary>
	public class CondizioniGeneraliFornituraManager : UIManagerBase
	{
	    protected CardCommand mServerCommand;  


		/// <summary>
		/// Recupero Entity
		/// </summary>
		public  CondizioniGeneraliFornituraEntity Entity => mEntity as CondizioniGeneraliFornituraEntity;


        #region Controls

        /// <summary>
        /// Lookup columns inside the three grids, named grid_column; OnInit binds each to its
        /// category view, and their last browser result supplies row descriptions in
        /// OnDataSlaveChanged.
        /// </summary>
        public CodeControlDescriptor RigheAttivita_CategoriaAttivita { get; protected set; }

        public CodeControlDescriptor RigheServizio_CategoriaServizio { get; protected set; }

        public CodeControlDescriptor RigheArticolo_CategoriaMerceologica { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public GridControlDescriptor RigheAttivita { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public GridControlDescriptor RigheArticolo { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public GridControlDescriptor RigheServizio { get; protected set; }

        public ControlDescriptor CostoUnitarioSpeseViaggio { get; protected set; }
        #endregion

        #region InitControls

        public override void OnInit()
        {
           mServerCommand = CreateCommand<CardCommand>();

            RigheServizio_CategoriaServizio.ViewName = "CategorieServizi";
            RigheAttivita_CategoriaAttivita.ViewName = "CategorieAttivitaTicket";
            RigheArticolo_CategoriaMerceologica.ViewName = "CategorieMerceologiche";
        }  
        #endregion
		
		#region OnDataChanged

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Loaded flags only lock the grids here; rows already stored stay in place, unlike
            // OnDataChanged, which clears them when a flag is switched on.
            RigheAttivita.IsReadOnly = Entity.AttivitaGratuite;
            RigheArticolo.IsReadOnly = Entity.ArticoliGratuiti;
            RigheServizio.IsReadOnly = Entity.ServiziGratuiti;

            // The unit travel cost is read-only for NonFatturabile and editable for any other
            // TipoSpeseViaggio value.
            CostoUnitarioSpeseViaggio.IsReadOnly = Entity.TipoSpeseViaggio == TipoSpeseViaggio.NonFatturabile;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
		{
		    base.OnDataChanged(e);

            switch (e.Property)
            {
                // Switching a Gratuiti flag to true drops every row in its collection, so rows
                // entered before the switch are lost; switching it back to false only unlocks the
                // grid and does not restore them.
                case "AttivitaGratuite":
                    if (Entity.AttivitaGratuite == true)
                    {
                        // Clear is skipped when the collection is already empty.
                        if (Entity.RigheAttivitaGratuite.Count > 0)
                            Entity.RigheAttivitaGratuite.Clear();
                        RigheAttivita.IsReadOnly = true;
                    }
                    else
                        RigheAttivita.IsReadOnly = false;
                    break;
                case "ArticoliGratuiti":
                    if (Entity.ArticoliGratuiti == true)
                    {
                        if (Entity.RigheArticoliGratuiti.Count > 0)
                            Entity.RigheArticoliGratuiti.Clear();
                        RigheArticolo.IsReadOnly = true;
                    }
                    else
                        RigheArticolo.IsReadOnly = false;
                    break;
                case "ServiziGratuiti":
                    if (Entity.ServiziGratuiti == true)
                    {
                        if (Entity.RigheServiziGratuiti.Count > 0)
                            Entity.RigheServiziGratuiti.Clear();
                        RigheServizio.IsReadOnly = true;
                    }
                    else
                        RigheServizio.IsReadOnly = false;
                    break;
                case "TipoSpeseViaggio":
                    // For a non-billable type the cost is forced to 0 before locking, so no old
                    // price stays in a locked field; other types unlock it and keep whatever value
                    // it had.
                    if (Entity.TipoSpeseViaggio == TipoSpeseViaggio.NonFatturabile)
                    {
                        Entity.CostoUnitarioSpeseViaggio = 0;
                        CostoUnitarioSpeseViaggio.IsReadOnly = true;
                    }
                    else
                        CostoUnitarioSpeseViaggio.IsReadOnly = false;
                    break;
                default:
		            break;
		    }  
		}  
		#endregion

		#region OnDataSlaveChanged

		/// <summary>
		/// DataSlave names the rows collection that changed and Property names the row field; only
		/// the category field of each grid is handled, and other fields fall through.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
		    base.OnDataSlaveChanged(e);

		    switch (e.DataSlave)
            {
                case "RigheAttivitaGratuite":
                    // The edited row is taken from the grid's CurrentItem and cast to that
                    // collection's row type.
                    var currentItemAttivita = RigheAttivita.CurrentItem as RigaAttivitaGratuite;
                    switch (e.Property)
                    {
                        case nameof(RigaAttivitaGratuite.CategoriaAttivitaTicket):
                            // A non-blank category copies the lookup's last browser result
                            // description into the row's Descrizione, and a blank one empties it.
                            // Example: clearing CategoriaAttivitaTicket on a row sets its
                            // Descrizione to an empty string.
                            if (!string.IsNullOrWhiteSpace(currentItemAttivita.CategoriaAttivitaTicket))
                            {
                                currentItemAttivita.Descrizione = RigheAttivita_CategoriaAttivita.LastBrowserResult.Description.ToString();
                            }
                            else
                            {
                                currentItemAttivita.Descrizione = string.Empty;
                            }
                            break;
                    }
                    break;
                case "RigheArticoliGratuiti":
                    // Same rule for article rows, using the CategoriaMerceologica lookup column.
                    var currentItemArticolo = RigheArticolo.CurrentItem as RigaArticoliGratuiti;
                    switch (e.Property)
                    {
                        case nameof(RigaArticoliGratuiti.CategoriaMerceologica):
                            if (!string.IsNullOrWhiteSpace(currentItemArticolo.CategoriaMerceologica))
                            {
                                currentItemArticolo.Descrizione = RigheArticolo_CategoriaMerceologica.LastBrowserResult.Description.ToString();
                            }
                            else
                            {
                                currentItemArticolo.Descrizione = string.Empty;
                            }
                            break;
                    }
                    break;
                case "RigheServiziGratuiti":
                    // Same rule for service rows, using the CategoriaServizio lookup column.
                    var currentItem = RigheServizio.CurrentItem as RigaServiziGratuiti;
                    switch (e.Property)
                    {
                        case nameof(RigaServiziGratuiti.CategoriaServizio):
                            if (!string.IsNullOrWhiteSpace(currentItem.CategoriaServizio))
                            {
                                currentItem.Descrizione = RigheServizio_CategoriaServizio.LastBrowserResult.Description.ToString();
                            }
                            else
                            {
                                currentItem.Descrizione = string.Empty;
                            }
                            break;
                    }
                    break;
            }
        }
		#endregion
	}
}
