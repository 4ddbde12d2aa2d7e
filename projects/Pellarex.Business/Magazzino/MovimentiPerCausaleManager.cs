/*
 * Report filter form for warehouse movements by Causale. The chosen Causale sets the counterpart
 * type, which selects the view and editability of the IdAnagrafica lookup and clears the chosen
 * party. Changing either registration date loads the Esercizio of both bounds into the entity and
 * warns when DateCavalloEsercizio is set; the same check also runs on load. When validity dates
 * are enabled, the IdAnagrafica browser keeps only customers, cash registers or suppliers whose
 * validity has not ended before the application date.
 */
namespace Pellarex.Magazzino
{
	using System;
	using Pellarex.EstroAF;
	using Pellarex.Common;
	using Pellarex.Enum;

	public class MovimentiPerCausaleManager : CategorieArticoliRptManager
	{
		/// <summary>
		/// Created in OnInit. Its AlbeTor serves the Causale and Esercizio lookups.
		/// </summary>
		protected ReportCommand mServerCommand;

		public MovimentiPerCausaleEntity Entity
		{
			get { return mEntity as MovimentiPerCausaleEntity; }
		}

		public CodeControlDescriptor IdAnagrafica { get; protected set; }

		public CodeControlDescriptor Codice { get; protected set; }

		public MovimentiPerCausaleManager() : base()
		{

		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();

			IdAnagrafica.ViewName = "Anagrafiche";
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
			// Stays locked until ImpostaViewName receives a concrete counterpart type from Causale
			// or TipoAnagrafica.
			IdAnagrafica.IsReadOnly = true;

			Codice.ViewName = "AnagraficaArticoli";
		}

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
			CheckDateCavalloEsercizio();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "Causale":
					// The counterpart type comes from the Causale's TipoControparte. An empty
					// Causale resets it to Nessuna, which ImpostaViewName turns into a locked
					// generic lookup.
					if (!string.IsNullOrWhiteSpace(Entity.Causale))
					{
						CausaliMagazzino c = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.Causale);
						Entity.TipoAnagrafica = c.TipoControparte;
					}
					else
					{
						Entity.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
					}
					ImpostaViewName();
					break;

				case "TipoAnagrafica":
					ImpostaViewName();
					break;

				case "DataRegistrazioneDa":
				case "DataRegistrazioneA":

					// Both bounds are looked up whichever date changed, so the entity always
					// receives the pair together.
					Esercizio lDa = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazioneDa);
					Esercizio lA = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazioneA);
					Entity.SetEsercizio(lDa, lA);
					CheckDateCavalloEsercizio();
					break;
			}
		}

		private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				switch (Entity.TipoAnagrafica)
				{
					case TipoAnagraficaOperativa.Cliente:
					case TipoAnagraficaOperativa.CassaCorrispettivi:
						// The pattern ORs the two parameters below: an end date on or after the
						// application date, or no end date at all. Other counterpart types add no
						// filter.
						arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
						arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
						arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
						break;
					case TipoAnagraficaOperativa.Fornitore:
						arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
						arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
						arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
						break;
				}
			}
		}

		private void ImpostaViewName()
		{
			// Cliente, Fornitore and CassaCorrispettivi each get their own view and an unlocked
			// field. Any other type locks the field on the generic Anagrafiche view.
			switch (Entity.TipoAnagrafica)
			{
				case TipoAnagraficaOperativa.Cliente:
					IdAnagrafica.IsReadOnly = false;
					IdAnagrafica.ViewName = "AnagraficaClienti";
					break;

				case TipoAnagraficaOperativa.Fornitore:
					IdAnagrafica.IsReadOnly = false;
					IdAnagrafica.ViewName = "AnagraficaFornitori";
					break;

				case TipoAnagraficaOperativa.CassaCorrispettivi:
					IdAnagrafica.IsReadOnly = false;
					IdAnagrafica.ViewName = "CasseCorrispettivi";
					break;

				default:
					IdAnagrafica.IsReadOnly = true;
					IdAnagrafica.ViewName = "Anagrafiche";
					break;
			}
			// The selected party is cleared on every call, so an id picked under the previous type
			// is not carried over.
			Entity.IdAnagrafica = 0;
		}

		private void CheckDateCavalloEsercizio()
		{
			// This is a warning only: the dates entered are kept.
			if (Entity.DateCavalloEsercizio)
			{
				MessageList lMessageList = new MessageList();
				lMessageList.Add(new MessageItem("Date a cavallo di due esercizi", -1, EstroAF.MessageType.Warning));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), lMessageList);
			}
		}

    }
}
