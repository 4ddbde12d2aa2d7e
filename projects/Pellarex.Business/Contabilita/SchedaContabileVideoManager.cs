/*
 * Runs a screen that filters accounting movements and shows them, with counterpart rows and
 * Dare/Avere/Saldo totals. The user sets an account range, an optional registry entry, a date
 * range and options, then runs a search. OnDataChanged keeps dependent fields in step as the user
 * edits them: the account range follows the chosen registry, and in Infrannuale mode the dates
 * snap to the fiscal-year start and to month end. It also toggles grid columns and option states.
 * The Refresh action sends the entity to the server through mServerCommand and deserializes the
 * returned balances into Entity.SaldiScheda. From those balances it sets column visibility, the
 * totals and which results container is shown. Every lookup dereferences mServerCommand, which is
 * only assigned in OnInit, so OnInit has to run before data loading or any field edit reaches
 * these handlers.
 */
using System;
using System.Linq;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
	public class SchedaContabileVideoManager : UIManagerBase
	{
		#region Properties

		/// <summary>
		/// Typed view of the base class's mEntity; the cast throws if the screen was bound to any
		/// other entity type.
		/// </summary>
		public SchedaContabileVideoEntity Entity =>
			(SchedaContabileVideoEntity) mEntity;

	#region Command
		/// <summary>
		/// Null until OnInit assigns it.
		/// </summary>
		protected DataViewCommand mServerCommand;
	#endregion

		protected bool mInValuta;

	#region ListControlDescriptors
		/// <summary>
		/// OutputGriglia - ListControlDescriptorBase
		/// </summary>
		[GridControl]
		public ListViewControlDescriptor ListMovimenti { get; protected set; }

		/// <summary>
		/// ReportGenericoContropartita - ListControlDescriptorBase
		/// </summary>
		[GridControl]
		public ListViewControlDescriptor ListContropartite { get; protected set; }

		#endregion

		#region ControlDescriptors

		/// <summary>
		/// DarePrecedente - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "DarePrecedente")]
		public ControlDescriptor DarePrecedente { get; protected set; }

		/// <summary>
		/// AverePrecedente - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "AverePrecedente")]
		public ControlDescriptor AverePrecedente { get; protected set; }

		/// <summary>
		/// SaldoPrecedente - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "SaldoPrecedente")]
		public ControlDescriptor SaldoPrecedente { get; protected set; }

		/// <summary>
		/// DarePeriodo - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "DarePeriodo")]
		public ControlDescriptor DarePeriodo { get; protected set; }

		/// <summary>
		/// AverePeriodo - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "AverePeriodo")]
		public ControlDescriptor AverePeriodo { get; protected set; }

		/// <summary>
		/// SaldoPeriodo - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "SaldoPeriodo")]
		public ControlDescriptor SaldoPeriodo { get; protected set; }

		/// <summary>
		/// DareScheda - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "OutputDare")]
		public ControlDescriptor DareScheda { get; protected set; }

		/// <summary>
		/// AvereScheda - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "OutputAvere")]
		public ControlDescriptor AvereScheda { get; protected set; }

		/// <summary>
		/// SaldoScheda - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "OutputSaldo")]
		public ControlDescriptor SaldoScheda { get; protected set; }

		/// <summary>
		/// CodEsercizio - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "Esercizio")]
		public ControlDescriptor CodEsercizio { get; protected set; }

		/// <summary>
		/// DateCompetenza - ControlDescriptorBase
		/// </summary>
		[DynamicControl]
		public ControlDescriptor DateCompetenza { get; protected set; }

		/// <summary>
		/// DateRegistrazione - ControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "RegistrazioneInfrannuale")]
		public ControlDescriptor DateRegistrazione { get; protected set; }

		#endregion

		#region ComboControlDescriptors

		/// <summary>
		/// Periodo - ComboControlDescriptorBase
		/// </summary>
		[DynamicControl]
		public ComboControlDescriptor Periodo { get; protected set; }

		#endregion

		#region CodeControlDescriptors

		/// <summary>
		/// IdAnagrafica - CodeControlDescriptorBase
		/// </summary>
		[DynamicControl]
		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		#endregion

		#region RadioControlDescriptors

		/// <summary>
		/// Ordinamento - RadioListControlDescriptor
		/// </summary>
		[DynamicControl(Spanned = 1)]
		public RadiolistControlDescriptor Ordinamento { get; protected set; }

		#endregion

		#region CodeControlDescriptors

		/// <summary>
		/// CodConto - CodeControlDescriptorBase
		/// </summary>
		[DynamicControl]
		public CodeControlDescriptor CodConto { get; protected set; }
		#endregion

		#region ComboControlDescriptors

		/// <summary>
		/// TipoSchedaContabileCombo - ComboControlDescriptorBase
		/// </summary>
		[DynamicControl]
		public ComboControlDescriptor TipoSchedaContabileCombo { get; protected set; }
		#endregion

		#region CodeControlDescriptors

		/// <summary>
		/// CausaliContabili - CodeControlDescriptorBase
		/// </summary>
		[DynamicControl(Text = "FiltroSuCausali")]
		public CodeControlDescriptor CausaliContabili { get; protected set; }
		#endregion

		#region CheckControlDescriptors

		/// <summary>
		/// TipiMovimenti - CheckControlDescriptor
		/// </summary>
		[DynamicControl]
		public ChecklistControlDescriptor TipiMovimenti { get; protected set; }

		/// <summary>
		/// Opzioni - CheckControlDescriptor
		/// </summary>
		[DynamicControl]
		public ChecklistControlDescriptor Opzioni { get; protected set; }

		#endregion

		#endregion

		#region Override methods

		public override void OnInit()
		{
			base.OnInit();

			// Every chart-of-accounts, registry, fiscal-year and exchange-rate lookup in this
			// class goes through this command's AlbeTor.
			mServerCommand = CreateCommand<DataViewCommand>();

			// The account code mask comes from the current user's context, so accepted code
			// formats can differ per user.
			CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);

			// Choosing a row in the movements grid opens that row's prima nota card instead of
			// returning a selection.
			ListMovimenti.UserSelect = GridResultMovimenti_UserSelect;
			IdAnagrafica.ViewName = "Anagrafiche";
			// Starting state only; ImpostaTipoAnagrafica replaces the read-only flag and view name
			// from the loaded entity's TipoAnagrafica.
			IdAnagrafica.IsReadOnly = true;
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			CodConto.BrowserStart = UIUtility.BrowserStartPDC;
			CodConto.ViewName = "PianoDeiContiSoloSottoconti";
			CausaliContabili.ViewName = "CausaliContabili";
		}

		/// <summary>
		/// Applies every entity-dependent control state once data arrives, because OnDataChanged
		/// only reacts to later edits.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Runs first because in Infrannuale mode it rewrites Ordinamento and the date fields
			// that the later steps and the search depend on.
			ImpostaInfrannuale();
			ImpostaTipoAnagrafica();
			ImpostaControlliLicenza();
			AbilitaSchedaRisultato();
			ImpostaOpzioniReport();

			// Here the flag comes from the entity's own TipoAnagrafica, while OnDataChanged
			// derives it from the selected account's chart record.
			Entity.IsContoClienteFornitore = Entity.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ||
			                                 Entity.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore;
		}

		/// <summary>
		/// Dispatches on the changed property's name; names not listed change nothing here beyond
		/// the base handling.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
					case nameof(Entity.Ordinamento):
						Entity.ImpostaDate();
						break;
					case nameof(Entity.ContoDal):
						// If the account lookup is invalid, IsContoClienteFornitore keeps its
						// previous value, but ContoAl is still copied.
						PianoDeiContiSemplificato pianoDeiContiSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, Entity.ContoDal);
						if (pianoDeiContiSemplificato.IsValid)
						{
							Entity.IsContoClienteFornitore = pianoDeiContiSemplificato.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ||
							                                 pianoDeiContiSemplificato.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore;
						}

						// Setting ContoDal narrows the range to that single account; a wider range
						// needs ContoAl edited afterwards.
						Entity.ContoAl = Entity.ContoDal;
						break;
					case nameof(Entity.SaldaConto):
						// Turning SaldaConto on or off clears the account range.
						Entity.ContoDal = string.Empty;
						Entity.ContoAl = string.Empty;
						break;
					case nameof(Entity.TipoAnagrafica):
						// Resetting to 0 forces a new registry choice under the new type; whether
						// the IdAnagrafica branch then runs depends on the base class.
						Entity.IdAnagrafica = 0;
						ImpostaTipoAnagrafica();
						ImpostaOpzioniReport();
						break;
					case nameof(Entity.IdAnagrafica):
						AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(mServerCommand.AlbeTor, Entity.TipoAnagrafica, Entity.IdAnagrafica);
						// With a valid registry and SaldaConto off, the range becomes the
						// registry's own account. With an invalid one (for example 0 after a type
						// change) or with SaldaConto on, the range is cleared.
						if (anagraficaOperativa.IsValid && !Entity.SaldaConto)
						{
							Entity.ContoDal = anagraficaOperativa.Conto;
							Entity.ContoAl = anagraficaOperativa.Conto;

							pianoDeiContiSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, Entity.ContoDal);
							if (pianoDeiContiSemplificato.IsValid)
							{
								Entity.IsContoClienteFornitore = pianoDeiContiSemplificato.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ||
								                                 pianoDeiContiSemplificato.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore;
							}
						}
						else
						{
							Entity.ContoDal = string.Empty;
							Entity.ContoAl = string.Empty;
						}

						// Checked separately: with SaldaConto on, a valid registry still sets
						// DettaglioCliFor and RagioneSociale even though the account range was
						// cleared.
						if (anagraficaOperativa.IsValid)
						{
							Entity.DettaglioCliFor = true;
							Entity.RagioneSociale = anagraficaOperativa.RagioneSociale;
						}
						else
						{
							Entity.DettaglioCliFor = false;
							Entity.RagioneSociale = string.Empty;
						}
						break;
					case nameof(Entity.Infrannuale):
						ImpostaInfrannuale();
						break;
					case nameof(Entity.SaldiProgressivi):
					{
						if (Entity.SaldiProgressivi)
						{
							// Contains checks keep HiddenColumns free of duplicate "Saldo"
							// entries, whichever way the flag is toggled.
							if (ListMovimenti.HiddenColumns.Contains("Saldo"))
							{
								ListMovimenti.HiddenColumns.Remove("Saldo");
							}
						}
						else
						{
							if (!ListMovimenti.HiddenColumns.Contains("Saldo"))
							{
								ListMovimenti.HiddenColumns.Add("Saldo");
							}
						}

						break;
					}
					case nameof(Entity.TipoStampa):
						AbilitaSchedaRisultato();
						break;
					case nameof(Entity.DataCompetenzaAl):
						// Only in Infrannuale mode. The start date moves to the beginning of the
						// fiscal year that contains the new end date, and a mid-month end date
						// moves to that month's last day.
						if (Entity.Infrannuale)
						{
							Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaAl).DataInizio;
							Entity.DataCompetenzaDal = Entity.DataInizioEsercizio;
							Entity.DataCompetenzaAl = DateUtility.UltimoGiornoMese(Entity.DataCompetenzaAl);
						}

						break;
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// Every action except "Refresh" returns from inside the switch; only Refresh reaches
			// the warning check below.
			switch (action)
			{
					case "Refresh":
						break;

					case "Modify":
						// Returns an error message keyed to "GridTeste" when no movement row is
						// current.
						if (!RigaSelezionata()) return new MessageList {new MessageItem("Selezionare una registrazione", -1, "GridTeste")};
						return null;
					case "NuovaPNC":
						return null;
					case "NuovaPND":
						return null;
					default:
						return null;
			}

			MessageList messages = new MessageList();
			// Adds a warning, not an error, when a registry type is chosen for an account whose
			// chart record is not Cliente or Fornitore. With no such conflict, Refresh gets an
			// empty list rather than null.
			if (!string.IsNullOrWhiteSpace(Entity.ContoDal) && Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna && !Entity.IsContoClienteFornitore)
			{
				messages.Add(new MessageItem("Attenzione! E' stato selezionato il filtro su Cliente o Fornitore per un conto che non è di tipo Cliente o Fornitore.", -1, MessageType.Warning));
			}

			return messages;
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "Modify":
					// Modify is never allowed from the toolbar; editing an entry goes through row
					// selection in the grid.
					return false;
				case "Print":
					// Printing is disabled while SaldaConto is on.
					return !Entity.SaldaConto;
				default:
					return true;
			}
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
					case "NuovaPNC":
						// NuovaPNC and NuovaPND both open a new PrimaNotaDefinitiva card and
						// differ only in the TipoRegistro passed.
						ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Nessuno));
						break;
					case "NuovaPND":
						ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Storno));
						break;
					case "Refresh":
						// The search runs first, so the widget flag flips only after the results
						// and totals are updated.
						EseguiRicerca();
						RefreshWidget();
						break;
			}
		}

		#endregion

		private void RefreshWidget()
		{
			// Inverting the flag guarantees that its value changes on every call, whatever it was
			// before.
			Entity.RefreshWidget = !Entity.RefreshWidget;
		}

		private void ImpostaTipoAnagrafica()
		{
			// The registry picker is editable only when a type is chosen; the view name limits the
			// lookup to customers, suppliers or all registries.
			IdAnagrafica.IsReadOnly = Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna;
			switch (Entity.TipoAnagrafica)
			{
				case TipoAnagraficaOperativa.Cliente:
					IdAnagrafica.ViewName = "AnagraficaClienti";
					break;
				case TipoAnagraficaOperativa.Fornitore:
					IdAnagrafica.ViewName = "AnagraficaFornitori";
					break;
				default:
					IdAnagrafica.ViewName = "Anagrafiche";
					break;
			}
		}

		private void ImpostaInfrannuale()
		{
			// In Infrannuale mode the date ranges and ordering are locked, because the values
			// below are derived rather than typed.
			DateCompetenza.IsReadOnly = Entity.Infrannuale;
			DateRegistrazione.IsReadOnly = Entity.Infrannuale;
			Ordinamento.IsReadOnly = Entity.Infrannuale;
			if (Entity.Infrannuale)
			{
				Entity.Ordinamento = TipoOrdinamento.DataCompetenza;
				// The fiscal year is looked up from the current start date and the end date is
				// moved to its month's last day. Registration dates are set to the null date, so
				// only competence dates filter.
				Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaDal).DataInizio;
				Entity.DataCompetenzaDal = Entity.DataInizioEsercizio;
				Entity.DataCompetenzaAl = DateUtility.UltimoGiornoMese(Entity.DataCompetenzaAl);
				Entity.DataRegistrazioneDal = DBHelper.NullDateValue;
				Entity.DataRegistrazioneAl = DBHelper.NullDateValue;
			}
		}


		private void ImpostaOpzioniReport()
		{
			// HiddenValues is cleared on every call, so no option stays hidden from a previous
			// registry type.
			Opzioni.HiddenValues.Clear();
			if (Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
			{
				// quando provengo da cliefor blocco la stampa solo delle registrazioni verificate
				Entity.EscludiVerificate = false;
				if (!Opzioni.ReadonlyValues.Contains(nameof(Entity.EscludiVerificate)))
				{
					Opzioni.ReadonlyValues.Add(nameof(Entity.EscludiVerificate));
				}
			}
			else
			{
				if (Opzioni.ReadonlyValues.Contains(nameof(Entity.EscludiVerificate)))
				{
					Opzioni.ReadonlyValues.Remove(nameof(Entity.EscludiVerificate));
				}
			}
		}

		private void ImpostaControlliLicenza()
		{
			// Cleared first so repeated loads do not accumulate entries. The PrimeNoteProvvisorie
			// movement type is offered only when that module is licensed.
			TipiMovimenti.HiddenValues.Clear();
			if (!LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
			{
				TipiMovimenti.HiddenValues.Add("PrimeNoteProvvisorie");
			}
		}

		private void ImpostaTotali()
		{
			if (Entity.SaldiScheda.IsValid)
			{
				// Previous and final totals are shown only when ordering by competence date and
				// are zeroed for any other ordering. Period totals are copied under either
				// ordering.
				if (Entity.Ordinamento == TipoOrdinamento.DataCompetenza)
				{
					Entity.DarePrecedente = Entity.SaldiScheda.DareIniziale;
					Entity.AverePrecedente = Entity.SaldiScheda.AvereIniziale;
					Entity.SaldoPrecedente = Entity.SaldiScheda.SaldoIniziale;
					Entity.DareScheda = Entity.SaldiScheda.DareFinale;
					Entity.AvereScheda = Entity.SaldiScheda.AvereFinale;
					Entity.SaldoScheda = Entity.SaldiScheda.SaldoFinale;
				}
				else
				{
					Entity.DarePrecedente = 0m;
					Entity.AverePrecedente = 0m;
					Entity.SaldoPrecedente = 0m;
					Entity.DareScheda = 0m;
					Entity.AvereScheda = 0m;
					Entity.SaldoScheda = 0m;
				}

				Entity.DarePeriodo = Entity.SaldiScheda.DarePeriodo;
				Entity.AverePeriodo = Entity.SaldiScheda.AverePeriodo;
				Entity.SaldoPeriodo = Entity.SaldiScheda.SaldoPeriodo;
			}
			else
			{
				// An invalid balance object zeroes all nine totals, so no figures from an earlier
				// search remain.
				Entity.DarePrecedente = 0m;
				Entity.AverePrecedente = 0m;
				Entity.SaldoPrecedente = 0m;
				Entity.DarePeriodo = 0m;
				Entity.AverePeriodo = 0m;
				Entity.SaldoPeriodo = 0m;
				Entity.DareScheda = 0m;
				Entity.AvereScheda = 0m;
				Entity.SaldoScheda = 0m;
			}
		}

		private void ModificaPrimaNota()
		{
			// Returns silently when no row is current or the row is not a movement entity.
			RigaMovimentiSchedaContabileVideoEntity rigaMovimentiSchACV = ListMovimenti.CurrentItem as RigaMovimentiSchedaContabileVideoEntity;
			if (rigaMovimentiSchACV == null) return;

			// The row's Provvisoria flag chooses between the provisional and the definitive card;
			// the registry type and entry id come from the row.
			if (rigaMovimentiSchACV.Provvisoria)
				ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaProvvisoria, rigaMovimentiSchACV.TipoRegistro), rigaMovimentiSchACV.IdPrimaNota);
			else
				ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, rigaMovimentiSchACV.TipoRegistro), rigaMovimentiSchACV.IdPrimaNota);
		}

		private bool RigaSelezionata()
		{
			return ListMovimenti.CurrentItem != null;
		}

		private void ImpostaVisibilitaColonne()
		{
			// In currency mode the four ImportoDare/ImportoAvere columns are shown in both grids,
			// otherwise hidden. The Contains checks keep the lists without duplicates.
			if (Entity.InValuta)
			{
				if (ListMovimenti.HiddenColumns.Contains("ImportoDare"))
				{
					ListMovimenti.HiddenColumns.Remove("ImportoDare");
				}

				if (ListMovimenti.HiddenColumns.Contains("ImportoAvere"))
				{
					ListMovimenti.HiddenColumns.Remove("ImportoAvere");
				}

				if (ListContropartite.HiddenColumns.Contains("ImportoDare"))
				{
					ListContropartite.HiddenColumns.Remove("ImportoDare");
				}

				if (ListContropartite.HiddenColumns.Contains("ImportoAvere"))
				{
					ListContropartite.HiddenColumns.Remove("ImportoAvere");
				}

				// The "Valuta" format is touched only when ContoDal is set; with an empty range it
				// keeps whatever format it had.
				if (Entity.ContoDal != null && Entity.ContoDal.Length>0)
				{
					PianoDeiContiSemplificato pdc = AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, Entity.ContoDal);
					if (!string.IsNullOrWhiteSpace(pdc.CodDivisa))
					{
						// Uses the rate for the account's currency at the start competence date.
						// An account without a currency falls back to 6 decimals and no symbol.
						Cambio cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, pdc.CodDivisa, Entity.DataCompetenzaDal);
						FormatInfoList["Valuta"] = cambio.ValutaDocumento.FormatInfoValuta;
					}
					else
					{
						FormatInfoList["Valuta"] = new FormatInfo { DecimalNumber = 6, Symbol = ""};
					}
				}
			}
			else
			{
				if (!ListMovimenti.HiddenColumns.Contains("ImportoDare"))
				{
					ListMovimenti.HiddenColumns.Add("ImportoDare");
				}

				if (!ListMovimenti.HiddenColumns.Contains("ImportoAvere"))
				{
					ListMovimenti.HiddenColumns.Add("ImportoAvere");
				}

				if (!ListContropartite.HiddenColumns.Contains("ImportoDare"))
				{
					ListContropartite.HiddenColumns.Add("ImportoDare");
				}

				if (!ListContropartite.HiddenColumns.Contains("ImportoAvere"))
				{
					ListContropartite.HiddenColumns.Add("ImportoAvere");
				}
			}
		}

		private void EseguiRicerca()
		{
			// The whole entity goes to the server as the filter; results are applied only through
			// EseguiRicercaRisultati.
			ResultEntity result = mServerCommand.ExecuteAction("Refresh", Entity);

			EseguiRicercaRisultati(result);
		}

		private void EseguiRicercaRisultati(ResultEntity result)
		{
			// A null result or one carrying messages leaves the screen unchanged, including the
			// totals from the previous search.
			if (result != null && !result.HasMessages)
			{
				// SaldiScheda must be set before ImpostaTotali reads it; the balances arrive as a
				// serialized string under the "SaldiScheda1" key.
				Entity.SaldiScheda = SerializeHelper.DataContractDeserialize(result.Data.Get<string>("SaldiScheda1")) as SaldiSchedaContabileAVideo;

				ImpostaVisibilitaColonne();
				ImpostaTotali();

				// SoloMovimenti shows the compact container; every other TipoStampa shows the full
				// one.
				if (Entity.TipoStampa == TipoStampaSchedaContabile.SoloMovimenti)
				{
					DynamicContainers.Show("RisultatiSintetica");
				}
				else
				{
					DynamicContainers.Show("Risultati");
				}
			}
		}

		private void AbilitaSchedaRisultato()
		{
			// Keeps exactly one results container unhidden so that it matches TipoStampa; this
			// runs on load and whenever TipoStampa changes.
			if (Entity.TipoStampa == TipoStampaSchedaContabile.SoloMovimenti)
			{
				DynamicContainers.HiddenContainers.Add("Risultati");
				DynamicContainers.HiddenContainers.Remove("RisultatiSintetica");
			}
			else
			{
				DynamicContainers.HiddenContainers.Add("RisultatiSintetica");
				DynamicContainers.HiddenContainers.Remove("Risultati");
			}
		}

		private void GridResultMovimenti_UserSelect(UserSelectArg arg)
		{
			// Keeps the window open so the user can return to the results after the card opens.
			arg.CloseWindow = false;
			ModificaPrimaNota();
		}
	}
}
