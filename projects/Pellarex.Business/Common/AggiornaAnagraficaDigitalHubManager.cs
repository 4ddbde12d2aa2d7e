/*
 * Backs a modal form for updating a registry record. On load it shows any message the server sent
 * and labels a ceased activity state in red. While the user edits, it rejects an invalid PEC
 * address by putting back the previous value. On Ok it recomputes which field changed and asks the
 * server to run SaveAnagrafica only when Success is set and IdAnagrafica is nonzero; either way
 * the entity becomes the form result, while Cancel returns null.
 */
#region using


using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    #region AggiornaAnagraficaDigitalHubManager
    public class AggiornaAnagraficaDigitalHubManager : UIManagerBase
	{
		#region Fields

		/// <summary>
		/// Created in OnInit and used by OnAction for the save, so it is null until initialisation
		/// has run.
		/// </summary>
		protected ModalCommand mServerCommand;
		/// <summary>
		/// Compared with Entity.StatoAttivita in OnDataLoaded; any other value leaves the status
		/// label blank.
		/// </summary>
		private const string STATO_ATTIVITA_CESSATA = "C";

        #endregion // Fields

        #region Properties
        public ControlDescriptor PartitaIVANew { get; protected set; }
		public ControlDescriptor DatiAnagrafici { get; protected set; }
		public TextControlDescriptor LabelStatoAttivita { get; protected set; }
		public AggiornaAnagraficaDigitalHubEntity Entity { get { return (AggiornaAnagraficaDigitalHubEntity)mEntity; } }
        #endregion // Properties

        #region AggiornaAnagraficaDigitalHubManager
        public AggiornaAnagraficaDigitalHubManager()
		{

		}
		#endregion // AggiornaAnagraficaDigitalHubManager

		#region OnInit
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
			// The new VAT number field is shown but cannot be edited from this form.
			PartitaIVANew.IsReadOnly = true;
		}
		#endregion // OnInit

		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			if (!string.IsNullOrEmpty(Entity.Messaggio))
				ClientCommand.ShowUserMessage(new TextItem(Entity.Messaggio, -1));

			// The label is reset to a single space first, so reloading a record that is not ceased
			// clears any earlier "Cessata" text.
			Entity.LabelStatoAttivita = new TextItem(" ", -1);
			if (Entity.StatoAttivita == STATO_ATTIVITA_CESSATA)
			{
				Entity.LabelStatoAttivita = new TextItem("Stato Attività: Cessata", -1);
				LabelStatoAttivita.ForeColor = "Red";
			}
		}
        #endregion // OnDataLoaded

        #region OnDataChanged
        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// Only the Pec property is checked. A failing address raises an error dialog and is
			// then rolled back to e.OldValue, so the rejected text does not remain on the entity.
			if(e.Property == "Pec" &&  !UtilityGestionale.CheckEmail(Entity.Pec))
			{
				MessageList messaggi = new MessageList();
				messaggi.Add(new MessageItem("Indirizzo PEC Errato", -1, MessageType.Error));
				ClientCommand.ShowUserMessage(new TextItem("Errore", -1), messaggi);
				Entity.Pec = (string)e.OldValue;
			}

		}
		#endregion // OnDataChanged

		#region OnAction
		protected override void OnAction(string action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "Ok":
					// CampoCambiato is recomputed before saving so the server sees the current
					// change flag. The save is skipped when Success is false or the id is 0, yet
					// the entity is still returned as the result.
					Entity.CampoCambiato = Entity.CheckCampoCambiato();
					if (Entity.Success && Entity.IdAnagrafica != 0)
					{
						 mServerCommand.ExecuteAction("SaveAnagrafica", Entity);
					}
					Entity.Result = Entity;
					break;
				case "Cancel":
					Entity.Result = null;
					break;
			}
		}
		#endregion // OnAction
	}
	#endregion // AggiornaAnagraficaDigitalHubManager
}
