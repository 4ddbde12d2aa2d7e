/*
 * Drives the parameter form of a bill-of-materials valuation report. OnInit sets default views and
 * attaches browser filters. OnDataLoaded adapts the views to TipoDistinta, locks the option
 * fields, and hides eleven valuation choices for kit and plain bill types. OnDataChanged then
 * unlocks, clears or forces fields as the user edits. The entity's property names (DistintaDa,
 * DistintaA) differ from the control names (DistintaBaseDa, DistintaBaseA), and change events are
 * matched on the entity names.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.DistintaBase
{
	public class ValorizzazioneDistintaBaseManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public ValorizzazioneDistintaBaseEntity Entity
		{
			// The as cast yields null for another entity type, so a mismatch surfaces later as a
			// NullReferenceException when a member is used.
			get { return mEntity as ValorizzazioneDistintaBaseEntity; }
		}

		public CodeControlDescriptor DistintaBaseDa { get; protected set; }
		public CodeControlDescriptor DistintaBaseA { get; protected set; }
		public ControlDescriptor ConsideraRevisioni { get; protected set; }
		public CodeControlDescriptor IdRevisione { get; protected set; }
		public ControlDescriptor VisualizzaFasi { get; protected set; }
		public ControlDescriptor VisualizzaNote { get; protected set; }
		public ControlDescriptor TipiValorizzazione { get; protected set; }
		public DateControlDescriptor DataElaborazione { get; protected set; }
		public ControlDescriptor StopEsplosione { get; protected set; }
		public ControlDescriptor ConsideraLivelli { get; protected set; }
		public NumericControlDescriptor LivelloEsplosione { get; protected set; }

		public ComboControlDescriptor TipoValorizzazionePF { get; protected set; } 

		public override void OnInit()
		{
			// The command is created first because its AlbeTor is later used for the revision
			// and fiscal-year lookups in OnDataChanged.
			mServerCommand = CreateCommand<ReportCommand>();

			DistintaBaseDa.ViewName = "AnagraficaSemilavorati4";
			DistintaBaseA.ViewName = "AnagraficaSemilavorati4";
			IdRevisione.ViewName = "RevisioneDistintaBase";
			IdRevisione.BrowserFilter = IdRevisione_BrowserFilter;
			DistintaBaseDa.BrowserFilter = DistintaBaseDa_BrowserFilter;
			DistintaBaseA.BrowserFilter = DistintaBaseA_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Kit and plain bill types switch the code pickers to their own master views. Other
			// values keep the OnInit defaults, and the revision view never changes.
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					DistintaBaseDa.ViewName = "AnagraficaSemilavorati4";
					DistintaBaseA.ViewName = "AnagraficaSemilavorati4";
					IdRevisione.ViewName = "RevisioneDistintaBase";
					break;

				case TipoDistintaBase.DistintaBaseKit:
					DistintaBaseDa.ViewName = "AnagraficaKit";
					DistintaBaseA.ViewName = "AnagraficaKit";
					break;

				case TipoDistintaBase.DistintaBase:
					DistintaBaseDa.ViewName = "AnagraficaBundle";
					DistintaBaseA.ViewName = "AnagraficaBundle";
					break;
			}

			// GestioneRevisioni gates whether revision mode is editable.
			// GestisciAbilitazioneRevisione then applies ConsideraRevisioni, which may empty
			// DistintaA or zero IdRevisione in the loaded data.
			ConsideraRevisioni.IsReadOnly = !Entity.GestioneRevisioni;
			IdRevisione.IsReadOnly = !Entity.GestioneRevisioni;
			GestisciAbilitazioneRevisione();

			// Every load starts with these locked. A detailed TipoStampa reopens VisualizzaFasi,
			// VisualizzaNote, StopEsplosione and ConsideraLivelli. Turning
			// UsaTipoValorizzazioneDistintaBase off reopens the two valuation pickers.
			VisualizzaFasi.IsReadOnly = true;
			VisualizzaNote.IsReadOnly = true;
			TipiValorizzazione.IsReadOnly = true;
			TipoValorizzazionePF.IsReadOnly = true;

			// ConsideraDateValidita reopens DataElaborazione, and ConsideraLivelli reopens
			// LivelloEsplosione.
			DataElaborazione.IsReadOnly = true;
			StopEsplosione.IsReadOnly = true;
			ConsideraLivelli.IsReadOnly = true;
			LivelloEsplosione.IsReadOnly = true;

			// For kit and plain bill types the PF valuation combo hides these eleven entries, so
			// other values such as ImpostazioniDistintaBase stay selectable. HiddenValues is only
			// added to here, never cleared.
			if (Entity.TipoDistinta == TipoDistintaBase.DistintaBaseKit || Entity.TipoDistinta == TipoDistintaBase.DistintaBase)
			{
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.Costo);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.Standard);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.Vendita);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.NoValorizzazione);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandard);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoRilevato);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandardDistintaBase);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandardDistintaBaseManodopera);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoRilevatoDistintaBase);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoRilevatoDistintaBaseManodopera);
				TipoValorizzazionePF.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavoratiReport.IUP);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// Matched on the entity name DistintaDa. It zeroes the revision first, then fills
				// it from the lookup when revisions are on and the code is not blank. Otherwise it
				// locks the field and leaves the revision at 0.
				case "DistintaDa":
					{
						if (Entity.ConsideraRevisioni && !string.IsNullOrWhiteSpace(Entity.DistintaDa))
						{
							IdRevisione.IsReadOnly = false;
							Entity.IdRevisione = 0;
							var item = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.DistintaDa);
							if (item.IsValid)
							{
								Entity.IdRevisione = item.IdRevisione;
							}
						}
						else
						{
							IdRevisione.IsReadOnly = true;
							Entity.IdRevisione = 0;
						}
					}
					break;

				case "TipoStampa":
					{
						// A summary print locks the detail options and resets them to false, with
						// LivelloEsplosione set to 0, so no detail settings reach it. Any other
						// print type only reopens these fields and keeps their values. The
						// LivelloEsplosione control itself is reopened only by a ConsideraLivelli
						// edit.
						if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
						{
							VisualizzaFasi.IsReadOnly = true;
							Entity.VisualizzaFasi = false;

							VisualizzaNote.IsReadOnly = true;
							Entity.VisualizzaNote = false;

							StopEsplosione.IsReadOnly = true;
							Entity.ConsideraStopEsplosione = false;

							ConsideraLivelli.IsReadOnly = true;
							Entity.ConsideraLivelli = false;
							Entity.LivelloEsplosione = 0;
						}
						else
						{
							VisualizzaFasi.IsReadOnly = false;
							VisualizzaNote.IsReadOnly = false;
							StopEsplosione.IsReadOnly = false;
							ConsideraLivelli.IsReadOnly = false;
						}
					}
					break;

				case "UsaTipoValorizzazioneDistintaBase":
					{
						// When on, all four valuation types are forced to ImpostazioniDistintaBase
						// and their pickers are locked. Turning it off only unlocks them, so
						// ImpostazioniDistintaBase stays until the user picks another value.
						if (Entity.UsaTipoValorizzazioneDistintaBase)
						{
							TipiValorizzazione.IsReadOnly = true;
							TipoValorizzazionePF.IsReadOnly = true;

							Entity.TipoValorizzazioneProdottoFinito = TipoValorizzazioneProdottoFinitoSemilavoratiReport.ImpostazioniDistintaBase;
							Entity.TipoValorizzazioneSemilavorati = TipoValorizzazioneProdottoFinitoSemilavoratiReport.ImpostazioniDistintaBase;
							Entity.TipoValorizzazioneMateriePrime = TipoValorizzazioneMateriePrimeReport.ImpostazioniDistintaBase;
							Entity.TipoValorizzazioneServizi = TipoValorizzazioneServiziReport.ImpostazioniDistintaBase;
						}
						else
						{
							TipiValorizzazione.IsReadOnly = false;
							TipoValorizzazionePF.IsReadOnly = false;
						}
					}
					break;
				case "ConsideraRevisioni":
					GestisciAbilitazioneRevisione();
					break;
				case "ConsideraLivelli":
					LivelloEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
					break;
				case "ConsideraDateValidita":
					DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;
					break;
				case "DataCalcolo":
					{
						// The fiscal year for the new date is stored before the check, so
						// CheckMagazzinoDaAggiornare reads MagazzinoDaAggiornare after
						// SetEsercizio has run.
						Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCalcolo);
						Entity.SetEsercizio(esercizio);
						CheckMagazzinoDaAggiornare();
						break;
					}
			}
		}

		/// <summary>
		/// Warns only when MagazzinoDaAggiornare equals true. The user sees a warning that the
		/// stock data may be inconsistent, but nothing else in the form changes.
		/// </summary>
		private void CheckMagazzinoDaAggiornare()
		{
			if (Entity.MagazzinoDaAggiornare == true)
			{
				MessageList messageList = new MessageList();
				messageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
			}
		}

		/// <summary>
		/// Revisions on locks and empties DistintaA so the report covers one code and its revision.
		/// Revisions off reopens the to-code and zeroes IdRevisione. No lookup is made here.
		/// </summary>
		private void GestisciAbilitazioneRevisione()
		{
			if (Entity.ConsideraRevisioni)
			{
				DistintaBaseA.IsReadOnly = true;
				Entity.DistintaA = string.Empty;
				IdRevisione.IsReadOnly = false;

			}
			else
			{
				DistintaBaseA.IsReadOnly = false;
				IdRevisione.IsReadOnly = true;
				Entity.IdRevisione = 0;
			}
		}

		/// <summary>
		/// Only PF_SL_MP_PK gets filters: items of the current type, or neutral items whose
		/// BaseVariante is false, joined by the forced pattern. Other types rely on the view alone.
		/// </summary>
		private void DistintaBaseDa_BrowserFilter(BrowserFilterArg arg)
		{
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					{
						arg.Filters.ForceWherePattern = "(TipoDistintaBase OR (TipoDistintaBaseNeutra AND BaseVariante))";
						arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)Entity.TipoDistinta));
						arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));
						arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "PRDSemilavoratiDistintaENeutre", DataType.Boolean, Operator.Equal, false));
						break;
					}
			}
		}

		/// <summary>
		/// Uses the same rule as the from-code picker, so both range ends list the same items.
		/// </summary>
		private void DistintaBaseA_BrowserFilter(BrowserFilterArg arg)
		{
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					{
						arg.Filters.ForceWherePattern = "(TipoDistintaBase OR (TipoDistintaBaseNeutra AND BaseVariante))";
						arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)Entity.TipoDistinta));
						arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));
						arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "PRDSemilavoratiDistintaENeutre", DataType.Boolean, Operator.Equal, false));
						break;
					}
			}
		}

		/// <summary>
		/// Restricts the revision browse to the current DistintaDa for PF_SL_MP_PK. Note that it
		/// reads the entity field, not the control named DistintaBaseDa.
		/// </summary>
		private void IdRevisione_BrowserFilter(BrowserFilterArg arg)
		{
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					{
						arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.DistintaDa));
						break;
					}
			}
		}
	}
}
