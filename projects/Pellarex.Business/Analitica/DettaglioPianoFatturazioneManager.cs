/*
 * Runs the modal editor for the lines of a billing plan. Each line's percentage and amount are
 * kept consistent with the entity's RicavoRiga, and the service lookup fills the line description.
 * Lines with a non-zero ordered amount cannot be edited or deleted. On Ok the current lines are
 * copied into Result after the base class has handled the action.
 */
namespace Pellarex.Analitica
{
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using System.Linq;

	public class DettaglioPianoFatturazioneManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public DettaglioPianoFatturazioneManager()
		{
		}

		public new DettaglioPianoFatturazioneEntity Entity
		{
			get { return (DettaglioPianoFatturazioneEntity)this.mEntity; }
		}

		public GridControlDescriptor DettaglioPianoFatturazione { get; protected set; }

		public CodeControlDescriptor DettaglioPianoFatturazione_Servizio { get; protected set; }

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ModalCommand>();

			this.DettaglioPianoFatturazione.BeforeDelete = this.DettaglioPianoFatturazione_BeforeDelete;
			this.DettaglioPianoFatturazione.BeforeDataEdit = this.DettaglioPianoFatturazione_BeforeDataEdit;

			this.DettaglioPianoFatturazione_Servizio.ViewName = "AnagraficaServizi";

			this.DettaglioPianoFatturazione_Servizio.BrowserFilter = this.DettaglioPianoFatturazione_Servizio_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "Ok":
					this.Entity.Result = this.Entity.DettaglioPianoFatturazione.ToList();
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			var riga = e.CurrentItem as RigaPreventivoPianoFatturazione;

			if (e.DataSlave == "DettaglioPianoFatturazione")
			{

				switch (e.Property)
				{
					case "Percentuale":
						// Example: 25 percent of a RicavoRiga of 2000 gives an Importo of 500, not
						// rounded.
						riga.Importo = riga.Percentuale * this.Entity.RicavoRiga / 100;
						break;

					case "Importo":
						// The reverse of the case above, rounded to two decimals with
						// decimal.Round's default banker's rounding; for example, 1 out of 3 gives
						// 33.33. A zero RicavoRiga gives 0 instead of dividing by zero.
						riga.Percentuale = Entity.RicavoRiga != 0 ? decimal.Round(riga.Importo * 100 / Entity.RicavoRiga, 2) : 0;
						break;

					case "Servizio":
						if (!string.IsNullOrWhiteSpace(riga.Servizio))
						{
							// The description comes from the last browser result. A typed code is
							// decoded the same way before the cell is committed, so it matches
							// whether the service was picked or typed.
							riga.Descrizione = DettaglioPianoFatturazione_Servizio.LastBrowserResult.Description;
						}
						else
						{
							riga.Descrizione = string.Empty;
						}
						break;
				}
				// Runs after every property change on this grid, including properties not listed
				// above, so the row's defaults are reapplied each time.
				Entity.ImpostaDefaultRigaDettaglio(riga);
			}
		}

		private void DettaglioPianoFatturazione_Servizio_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaGestioneDateValidita == true)
			{
				// Appends to any pattern already set, so earlier conditions are kept. The cut-off
				// is the entity's DataRegistrazione, so an item ending before that date is not
				// offered.
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				{
					arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND (DataFineValidita OR FineValiditaNulla) ";
				}
				else
				{
					arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "(DataFineValidita OR FineValiditaNulla) ";
				}
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, this.Entity.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// This hook and BeforeDataEdit refuse any change to a row whose ImportoOrdinato is not
		/// zero, by setting a CancelMessage that carries the row number.
		/// </summary>
		private void DettaglioPianoFatturazione_BeforeDelete(BeforeDeleteArg arg)
		{
			var riga = arg.CurrentItem as RigaPreventivoPianoFatturazione;
			if (riga.ImportoOrdinato != 0)
			{
				arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è già stata evasa in un Ordine Cliente", riga.NrRigaPianoFatturazione.ToString());
			}
		}

		private void DettaglioPianoFatturazione_BeforeDataEdit(BeforeDataEditArg args)
		{
			var riga = args.CurrentItem as RigaPreventivoPianoFatturazione;
			if (riga.ImportoOrdinato != 0)
			{
				args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è già stata evasa in un Ordine Cliente", riga.NrRigaPianoFatturazione.ToString());
			}
		}
	}
}
