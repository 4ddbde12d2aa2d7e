/*
 * Runs the edit form for a monthly worker timesheet and keeps two views of the same hours in step.
 * The detail grid (RigheTotaliTimeSheet) holds dated rows. The summary grid (RiepilogoOre) has one
 * column per day, and a per-regime summary grid (RiepilogoRegime) sits alongside it. OnInit wires
 * the lookups, browser filters and grid callbacks. Header changes arrive through OnDataChanged and
 * grid edits through OnDataSlaveChanged; these validate the edit, fill defaults from the header
 * and from server lookups, and then ask TimeSheetEntity to rebuild summaries and costs. Every
 * server read goes through mServerCommand, so OnInit must run before any handler, and before-edit
 * and before-delete callbacks refuse changes by setting a cancel message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
	/// <summary>
	/// All timesheet data lives on TimeSheetEntity. This manager holds only UI descriptors, the
	/// server command and two row snapshots taken when a grid edit starts.
	/// </summary>
	public class TimeSheetManager : UIManagerBase
	{
		#region Fields

		protected static readonly decimal DIVISORE = 3600;
		/// <summary>
		/// Created in OnInit. Every AlbeTor lookup in this class reads through it, so handlers
		/// cannot run correctly before OnInit has assigned it.
		/// </summary>
		protected CardCommand mServerCommand;

		#endregion Fields


		#region Properties

		#region Riepilogo Ore/Regime
		/// <summary>
		/// Summary grid whose day columns are named Giorno plus a number. NascondiFineMese treats
		/// columns 1 to 31 as days of the start month and 32 to 62 as days of the following month,
		/// and hides those outside the period.
		/// </summary>
		public GridControlDescriptor RiepilogoOre { get; protected set; }

		/// <summary>
		/// Regime summary grid with the same day-column layout. OnInit makes it display-only, and
		/// NascondiFineMeseRiepilogoRegime hides its out-of-period days.
		/// </summary>
		public GridControlDescriptor RiepilogoRegime { get; protected set; }

		/// <summary>
		/// Detail grid of dated rows. After its edits the summary grid is rebuilt through
		/// PopolaListaRiepilogo, and its lookups (sub-commessa, sub cost centre, trip) filter on
		/// its current row.
		/// </summary>
		public GridControlDescriptor RigheTotaliTimeSheet { get; protected set; }
		#endregion

		#region TestataTimeSheet
		/// <summary>
		/// Operator lookup. SetReadOnly locks it once an operator is chosen. OnBeforeAction locks
		/// it for Modify, Duplicate and SelectTemplate and unlocks it for Insert.
		/// </summary>
		public CodeControlDescriptor CodOperaio { get; protected set; }
		#endregion
		#region RiepilogoOre
		public CodeControlDescriptor RiepilogoOre_Commessa { get; protected set; }
		public CodeControlDescriptor RiepilogoOre_SottoCommessa { get; protected set; }
		public CodeControlDescriptor TotaliTimeSheet_SottoCommessa { get; protected set; }
		public CodeControlDescriptor RiepilogoOre_CentroDiCosto { get; protected set; }
		public CodeControlDescriptor RiepilogoOre_SottoCentroDiCosto { get; protected set; }
		public CodeControlDescriptor TotaliTimeSheet_SottoCentroDiCosto { get; protected set; }
		public CodeControlDescriptor RiepilogoOre_LavorazioneInterna { get; protected set; }
		public CodeControlDescriptor RiepilogoOre_AnagraficaLavorazione { get; protected set; }
		public CodeControlDescriptor RigheTimeSheet_ContoAnaliticoCommessa { get; protected set; }
		public CodeControlDescriptor RigheTimeSheet_ContoAnaliticoCdC { get; protected set; }
		/// <summary>
		/// SetReadOnly always makes this control read-only.
		/// </summary>
		public ControlDescriptor Date { get; protected set; }
		#endregion
		public CodeControlDescriptor CodClasse { get; protected set; }

		public CodeControlDescriptor CodCausaleAnalitica { get; protected set; }

		public CodeControlDescriptor RigheTimeSheet_RegimeOrario { get; protected set; }

		public CodeControlDescriptor RigheTimeSheet_Ruolo { get; protected set; }

		public CodeControlDescriptor RigheTimeSheet_LineaProdotto { get; protected set; }

		public CodeControlDescriptor RigheTimeSheet_UnitaBusiness { get; protected set; }

		public CodeControlDescriptor RigheTimeSheet_Trasferta { get; protected set; }

		#region Testata
		/// <summary>
		/// Riferimento al control del "Mese\Anno" per gestire la visibilità
		/// </summary>
		/// <value>The mese anno.</value>
		public ControlDescriptor MeseAnno { get; set; }

		/// <summary>
		/// Kept read-only while the loaded document numbering is automatic; see
		/// NumeroDocumentoReadOnly.
		/// </summary>
		public ControlDescriptor NumeroDocumento { get; protected set; }
		#endregion
		public CodeControlDescriptor RigheTimeSheet_Cliente { get; protected set; }

		#endregion Properties


		/// <summary>
		/// Gets the entity.
		/// </summary>
		/// <value>The entity.</value>
		public new TimeSheetEntity Entity
		{
			// Casts the base entity. If the card held an entity of another type this would throw
			// InvalidCastException, so every handler here assumes a TimeSheetEntity.
			get
			{
				return (TimeSheetEntity)base.mEntity;
			}
		}

		/// <summary>
		/// Clone of the detail row, taken in RigheTotaliTimeSheet_BeforeDataEdit before the edit is
		/// applied.
		/// </summary>
		private RigaTimeSheet mCurrentRigaTimeSheet;
		/// <summary>
		/// Clone of the summary row, taken in RiepilogoOre_BeforeDataEdit.
		/// OnDataSlaveChanged_RigheRiepilogoOre selects detail rows with this pre-edit snapshot
		/// instead of the edited row, so the lookup still uses the field values the row had before
		/// the change.
		/// </summary>
		private RigaRiepilogoOre mCurrentRigaRiepilogoOre;
		/// <summary>
		/// Managers the on init.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			// The command must exist before any callback runs, because every browser filter,
			// lookup and handler below that reaches the server uses it.
			this.mServerCommand = this.CreateCommand<CardCommand>();
			// Each lookup gets a view name and, where needed, a filter callback. The callbacks
			// read the entity and the current grid row as they are when called, not as they are
			// here.
			this.CodOperaio.ViewName = "OperaiInquadramento";
			this.CodOperaio.BrowserFilter = CodOperaio_BrowserFilter;
			this.RiepilogoOre_Commessa.ViewName = "Commesse";
			this.RiepilogoOre_Commessa.BrowserFilter = RiepilogoOre_Commessa_BrowserFilter;
			this.RiepilogoOre_SottoCommessa.ViewName = "SottoCommesse";
			this.RiepilogoOre_SottoCommessa.BrowserFilter = RiepilogoOre_SottoCommessa_BrowserFilter;
			this.TotaliTimeSheet_SottoCommessa.ViewName = "SottoCommesse";
			this.TotaliTimeSheet_SottoCommessa.BrowserFilter = TotaliTimeSheet_SottoCommessa_BrowserFilter;
			this.RiepilogoOre_CentroDiCosto.ViewName = "CentriCosto";
			this.RiepilogoOre_CentroDiCosto.BrowserFilter = RiepilogoOre_CentroDiCosto_BrowserFilter;
			this.RiepilogoOre_SottoCentroDiCosto.ViewName = "SottoCentriDiCosto";
			this.RiepilogoOre_SottoCentroDiCosto.BrowserFilter = RiepilogoOre_SottoCentroDiCosto_BrowserFilter;
			this.TotaliTimeSheet_SottoCentroDiCosto.ViewName = "SottoCentriDiCosto";
			this.TotaliTimeSheet_SottoCentroDiCosto.BrowserFilter = TotaliTimeSheet_SottoCentroDiCosto_BrowserFilter;
			this.RiepilogoOre_LavorazioneInterna.ViewName = "AnagraficaLavorazioniInterne";
			this.RiepilogoOre_AnagraficaLavorazione.ViewName = "AnagraficaFasi";
			this.RiepilogoOre_AnagraficaLavorazione.BrowserFilter = RiepilogoOre_AnagraficaLavorazione_BrowserFilter;
			this.CodClasse.ViewName = "NumerazioneTimesheet";
			this.CodClasse.BrowserFilter = CodClasse_BrowserFilter;
			this.CodCausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
			this.CodCausaleAnalitica.BrowserFilter = CodCausaleAnalitica_BrowserFilter;
			this.RigheTimeSheet_RegimeOrario.ViewName = "RegimeOrario";
			this.RigheTimeSheet_RegimeOrario.BrowserFilter = RigheTimeSheet_RegimeOrario_BrowserFilter;
			this.RigheTimeSheet_Ruolo.ViewName = "RuoliPersonale";
			this.RigheTimeSheet_LineaProdotto.ViewName = "LineeProdotto";
			this.RigheTimeSheet_UnitaBusiness.ViewName = "UnitaBusiness";
			this.RigheTimeSheet_Trasferta.ViewName = "TrasferteRighe";
			this.RigheTimeSheet_Trasferta.BrowserFilter = RigheTimeSheet_Trasferta_BrowserFilter;
			// New summary rows cannot be added from the grid; the shown code fills this grid
			// through PopolaListaRiepilogo.
			this.RiepilogoOre.AllowAddNew = false;
			// BeforeDataEdit stores the row snapshot that the slave-changed handler later uses, so
			// it must stay attached for summary edits to reach the detail rows.
			this.RiepilogoOre.BeforeDataEdit = this.RiepilogoOre_BeforeDataEdit;
			this.RiepilogoOre.BeforeDelete = this.RiepilogoOre_BeforeDelete;
			this.RiepilogoOre.AfterDelete = this.RiepilogoOre_AfterDelete;
			this.RiepilogoOre.CurrentPositionChanged = this.RiepilogoOre_CurrentPositionChanged;

			// The detail grid's callbacks take a snapshot before edits, refuse deletion of
			// external or automatic rows, and rebuild the summary after a delete.
			this.RigheTotaliTimeSheet.BeforeDataEdit = this.RigheTotaliTimeSheet_BeforeDataEdit;
			this.RigheTotaliTimeSheet.BeforeDelete = this.RigheTotaliTimeSheet_BeforeDelete;
			this.RigheTotaliTimeSheet.AfterDelete = this.RigheTotaliTimeSheet_AfterDelete;

			this.RigheTimeSheet_Cliente.ViewName = "AnagraficaClienti";
			// Customer lookup opens with the standard registry browser start and filters by
			// validity against the document date.
			RigheTimeSheet_Cliente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			this.RigheTimeSheet_Cliente.BrowserFilter = RigheTimeSheet_Cliente_BrowserFilter;


			this.RigheTimeSheet_ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
			// Analytic account codes are shown and entered with the current user's
			// analytic-account mask.
			this.RigheTimeSheet_ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			RigheTimeSheet_ContoAnaliticoCommessa.BrowserStart = UIUtility.BrowserStartPDCA;
			this.RigheTimeSheet_ContoAnaliticoCommessa.BrowserFilter = RigheTimeSheet_ContoAnalitico_BrowserFilter;

			this.RigheTimeSheet_ContoAnaliticoCdC.ViewName = "PianoContiAnaliticoSottCDC";
			this.RigheTimeSheet_ContoAnaliticoCdC.BrowserFilter = RigheTimeSheet_ContoAnalitico_BrowserFilter;

			// The regime summary is display-only: rows can be neither added nor deleted from the
			// grid.
			this.RiepilogoRegime.AllowAddNew = false;
			this.RiepilogoRegime.AllowDelete = false;
			this.RigheTimeSheet_ContoAnaliticoCdC.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			RigheTimeSheet_ContoAnaliticoCdC.BrowserStart = UIUtility.BrowserStartPDCA;
			this.RigheTimeSheet_ContoAnaliticoCdC.BrowserFilter = RigheTimeSheet_ContoAnalitico_BrowserFilter;
		}

		/// <summary>
		/// Used by both analytic-account lookups. When validity dates are enabled, the forced
		/// pattern ORs the two parameters, so an account is listed only if its FineValidita is
		/// after the application date or is empty. When validity dates are disabled, no filter is
		/// added.
		/// </summary>
		private void RigheTimeSheet_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}

		}

		/// <summary>
		/// Same validity rule as the account filter, applied to the article table behind the phases
		/// lookup.
		/// </summary>
		private void RiepilogoOre_AnagraficaLavorazione_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// Managers the on data loaded.
		/// </summary>
		protected override void OnDataLoaded()
		{
			// After a load the code sets weekend marking, hooks up the client command, and then
			// sets column visibility and read-only state. NascondiFineMese clears the summary
			// grid's hidden columns and rebuilds them, so its result decides the final day columns
			// shown.
			base.OnDataLoaded();
			base.RunWithoutNotification(() => { this.Entity.SetWeekEnd(); });
			ClientCommand.CustomCommand("SetClientCommand", ClientCommand);
			SetVisibilitaColonne();
			SetReadOnly();
			NascondiFineMese();
			NascondiFineMeseRiepilogoRegime();
			NascondiColonne();
		}

		/// <summary>
		/// Managers the on action.
		/// </summary>
		/// <param name="action">The action.</param>
		protected override void OnAction(string action)
		{
			base.OnAction(action);
			// Trip import: a modal dialog returns detail rows built from a trip, and they replace
			// any rows already tied to that trip.
			if (action == "ModaleTrasferta")
			{
				var currentTimeSheet = this.RigheTotaliTimeSheet.CurrentItem as RigaTimeSheet;
				DataParameters parameters = new DataParameters();
				// The dialog entity is fetched from the server with the default regime as a
				// parameter, then seeded with the period, the operator and the classification
				// data.
				parameters.Add(new DataParameter("DefaultRegimeOrarioStandard", DataType.String, Entity.GetDefaultRegimeOrario()));
				ImportazioneTrasfertaTimeSheetEntity modalita = mServerCommand.GetEntity<ImportazioneTrasfertaTimeSheetEntity>("ImportazioneTrasfertaTimeSheet", parameters);
				modalita.DataInizio = Entity.DataInizio;
                modalita.DataFine = Entity.DataFine;
                if (currentTimeSheet != null)
                    modalita.IdTimeSheet = currentTimeSheet.IdTimesheet;
				// Highest existing IdRiga, or 0 on an empty grid, because Max on an empty sequence
				// throws.
				modalita.MaxIdRigaTimeSheet = this.Entity.RigheTotaliTimeSheet.Count > 0 ? this.Entity.RigheTotaliTimeSheet.Max(p => p.IdRiga) : 0;

				modalita.Operaio = Entity.Operaio;
				modalita.SetInquadramento(Entity.InquadramentoEDI);
				modalita.SetPersonale(Entity.PersonaleEDI);
	
				// Returns the rows chosen in the dialog. Null or an empty list means there is
				// nothing to import.
				var righeTrasferta = base.ClientCommand.ShowModal<List<RigaTimeSheet>>("ImportazioneTrasfertaTimeSheet", modalita);

				if (righeTrasferta != null && righeTrasferta.Count > 0)
				{
					this.RunWithoutNotification(() =>
					{
						// Existing rows are matched only on the first imported row's IdTrasferta.
						// If any exist, the user must confirm their removal, and answering No
						// imports nothing.
						var righeTimeSheetTrasferta = Entity.RigheTotaliTimeSheet.Where(p => p.IdTrasferta == righeTrasferta[0].IdTrasferta).ToList();
						bool continua = false;
						if (righeTimeSheetTrasferta.Count > 0)
						{
							var result = ClientCommand.ShowUserMessage(
									new TextItem("Verranno cancellate le righe precedenti legate alla trasferta. Si vuole Continuare?"),
											UserMessageButton.YesNo);
							if (result == UserMessageResult.Yes)
							{
								for (int i = 0; i < righeTimeSheetTrasferta.Count(); i++)
								{
									this.Entity.RigheTotaliTimeSheet.Remove(righeTimeSheetTrasferta[i]);
								}
								continua = true;
							}
						}
						else
						{
							continua = true;
						}

						if (continua)
						{
							foreach (var rigaTimeSheet in righeTrasferta)
							{
								// Ids are assigned one after another. With existing ids 1, 2 and
								// 5, two imported rows get 6 and 7, because each Add raises the
								// maximum used for the next row.
								rigaTimeSheet.IdRiga = this.Entity.RigheTotaliTimeSheet.Count > 0 ? this.Entity.RigheTotaliTimeSheet.Max(p => p.IdRiga) + 1 : 1;
								this.Entity.RigheTotaliTimeSheet.Add(rigaTimeSheet);
							}

							// The row selected when the dialog opened is dropped if it has zero
							// hours, after the trip rows have been added.
							if (currentTimeSheet != null && currentTimeSheet.Ore == 0)
								this.Entity.RigheTotaliTimeSheet.Remove(currentTimeSheet);

							// Summaries and regime totals are rebuilt last, so they reflect the
							// final set of rows.
							this.Entity.PopolaListaRiepilogo(true, true);

							this.Entity.SetTotaliRegime();
						}
					});
				}
			}
			// Column visibility is refreshed after every action, not only after the trip import.
			SetVisibilitaColonne();
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// A null result from the base is replaced, so a list is always returned.
			MessageList result = base.OnBeforeAction(action);
			if (result == null)
				result = new MessageList();

			switch (action)
			{
				// Template, duplicate and modify lock the operator and insert unlocks it; any
				// other action leaves it unchanged.
				case "SelectTemplate":
				case "Duplicate":
				case "Modify":
					this.CodOperaio.IsReadOnly = true;
					break;
				case "Insert":
					this.CodOperaio.IsReadOnly = false;
					break;
			}

			return result;
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "ModaleTrasferta":
					// The trip import needs a loaded card and a chosen year and month, since the
					// dialog is seeded with the period dates.
					if (Entity.EntityState != CardEntityState.None && Entity.Anno > 0 && Entity.Mese != RicorrenzaAnnualeMese.Nessuno)
						return true;
					else
						return false;

				// Duplicate is always refused, whatever the base would allow.
				case "Duplicate":
					return false;

				default:
					return base.OnAllowAction(action);
			}
		}

		/// <summary>
		/// Managers the on data changed.
		/// </summary>
		/// <param name="e">The <see cref="Pellarex.EstroAF.DataChangedEventArgs" /> instance containing the event data.</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			// Properties handled in this switch never reach base.OnDataChanged; only the default
			// branch forwards the event.
			switch (e.Property)
			{
				case "Classe":
					this.OnDataChanged_Classe();
					break;

				case "Anno":
					// Anno and Mese follow the same sequence: month lock, period dates, working
					// calendar, column hiding, classification, read-only state and then
					// CheckImpostazioni, which may restore the old value or load default rows.
					CheckReadOnlyMese();
					// SetDate runs before the checks that read DataInizio and DataFine. The
					// working calendar is fetched only when both dates are set.
					Entity.SetDate();
					if (!DBHelper.IsNullDate(Entity.DataInizio) && !DBHelper.IsNullDate(Entity.DataFine))
						Entity.SetCalendarioGiorni(AlbeTorCommon.GetCalendarioGiorni(mServerCommand.AlbeTor, Entity.ParametriAziendaTimesheetEDI.Calendario, Entity.DataInizio, Entity.DataFine));
					NascondiFineMese();
					NascondiFineMeseRiepilogoRegime();
					SetInquadramento();
					SetReadOnly();
					CheckImpostazioni(e);
					// Only the year branch refreshes weekend marking afterwards.
					this.RunWithoutNotification(() => { Entity.SetWeekEnd(); });
					break;

				case "Mese":
					CheckReadOnlyMese();
					Entity.SetDate();
					if (!DBHelper.IsNullDate(Entity.DataInizio) && !DBHelper.IsNullDate(Entity.DataFine))
						Entity.SetCalendarioGiorni(AlbeTorCommon.GetCalendarioGiorni(mServerCommand.AlbeTor, Entity.ParametriAziendaTimesheetEDI.Calendario, Entity.DataInizio, Entity.DataFine));
					NascondiFineMese();
					NascondiFineMeseRiepilogoRegime();
					SetInquadramento();
					SetReadOnly();
					CheckImpostazioni(e);
					break;

				case "Operaio":
					// Clearing the operator does nothing here. A new operator loads personnel
					// data, then read-only state, classification and the period checks in that
					// order.
					if (!string.IsNullOrEmpty(Entity.Operaio))
					{
						Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, Entity.Operaio));
						SetReadOnly();
						SetInquadramento();
						CheckImpostazioni(e);
					}
					break;
				case "CausaleAnalitica":
					// An empty causale is not looked up, but column visibility below is recomputed
					// either way.
					if (!string.IsNullOrEmpty(Entity.CausaleAnalitica))
					{
						CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleAnalitica);
						Entity.SetCausaleMovimentoAnalitico(causaleAnalitica);
					}
					NascondiColonne();
					break;
				default:
					base.OnDataChanged(e);
					break;
			}
		}



		/// <summary>
		/// Managers the on data slave changed.
		/// </summary>
		/// <param name="e">The <see cref="Pellarex.EstroAF.DataSlaveChangedEventArgs" /> instance containing the event data.</param>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			MessageList messageList = new MessageList();
			// Each handler checks e.DataSlave itself, so both are called for every slave change.
			// They share one message list with the daily-hours check, so a warning shown later can
			// repeat messages added earlier in the same change.
			this.OnDataSlaveChanged_RigheTotaliTimeSheet(e, messageList);
			this.OnDataSlaveChanged_RigheRiepilogoOre(e, messageList);
			switch (e.DataSlave)
			{
				case "RigheTimesheet":
				case "RigheTotaliTimeSheet":
					var rigaTimeSheet = e.CurrentItem as RigaTimeSheet;
					if (rigaTimeSheet != null)
						this.CheckOreLavorateNelGiorno(rigaTimeSheet.Data, e, messageList);
					break;
				case "RigheRiepilogoOre":
					var rigaRiepilogoOre = this.RiepilogoOre.CurrentItem as RigaRiepilogoOre;
					// Only day columns carry a date; GetDataFromProprieta maps the column name to
					// the day that is checked.
					if (rigaRiepilogoOre != null && e.Property.StartsWith("Giorno"))
					{
						var dataSelezionata = Entity.GetDataFromProprieta(e.Property);
						this.CheckOreLavorateNelGiorno(dataSelezionata, e, messageList);
					}
					break;
				default:
					break;
			}
			// Runs after every slave change, so the month locks once the first detail row exists
			// and unlocks when the last is removed.
			CheckReadOnlyMese();
		}

		private void OnDataSlaveChanged_RigheTotaliTimeSheet(DataSlaveChangedEventArgs e, MessageList messageList)
		{
			switch (e.DataSlave)
			{
				case "RigheTimesheet":
				case "RigheTotaliTimeSheet":
					RigaTimeSheet currentRow = e.CurrentItem as RigaTimeSheet;
					if (currentRow != null)
					{
						// Header defaults, including the unit cost recalculation in
						// SetDefaultSlaveFromTesta, are applied on every property change before
						// the dispatch below.
						SetDefaultSlaveFromTesta(currentRow, e);
						switch (e.Property)
						{
							case "OraInizio":
							case "OraFine":
							case "OrePausa":
							case "Ore":
								// Time fields and RegimeOrario rebuild summaries with regime
								// totals. Code fields pass false, so regime totals are not
								// recalculated for them.
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, true);
								break;
							case "Data":
								this.OnDataSlaveChanged_Data(currentRow, e, messageList);
								break;
							case "IdTrasferta":
								this.OnDataSlaveChanged_IdTrasferta(currentRow);
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, false);
								break;
							case "Commessa":
								this.OnDataSlaveChanged_Commessa(currentRow);
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, false);
								break;
							case "CentroDiCosto":
								this.OnDataSlaveChanged_CentroDiCosto(currentRow);
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, false);
								break;
							case "LavorazioneInterna":
								this.OnDataSlaveChanged_Lavorazione(currentRow);
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, false);
								this.SetContiAnalitici(currentRow);
								break;
							case "AnagraficaLavorazioni":
								OnDataSlaveChanged_AnagraficaLavorazione(currentRow);
								this.OnDataSlaveChanged_Lavorazione(currentRow);
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, false);
								this.SetContiAnalitici(currentRow);
								break;
							case "RegimeOrario":
								this.OnDataSlaveChanged_RegimeOrario(currentRow);
								this.OnDataChangedOreDettagliate(currentRow, e, messageList, true);
								break;
							// Sub-codes and the work centre only refresh descriptions or accounts
							// and do not rebuild summaries.
							case "SottoCommessa":
								this.OnDataSlaveChanged_SottoCommessa(currentRow);
								break;
							case "SottoCentroDiCosto":
								this.OnDataSlaveChanged_SottoCdC(currentRow);
								break;
							case "CentroLavoro":
								SetContiAnalitici(currentRow);
								break;
							default:
								break;
						}

					}
					break;
				default:
					break;

			}
		}

		private void OnDataSlaveChanged_RigheRiepilogoOre(DataSlaveChangedEventArgs e, MessageList messageList)
		{
		
			if (e.DataSlave == "RigheRiepilogoOre")
			{
				var rigaRiepilogoOre = this.RiepilogoOre.CurrentItem as RigaRiepilogoOre;
				if (rigaRiepilogoOre != null)
				{
					// Weekend marking is refreshed for the edited summary row before any
					// propagation.
					this.Entity.SetWeekEnd(rigaRiepilogoOre);
					List<RigaTimeSheet> righeTimesheet = new List<RigaTimeSheet>();
					// Day column edit: the hours are pushed into the detail rows first, then the
					// detail rows for that day are selected with the pre-edit snapshot and each
					// gets its cost value recomputed.
					if (e.Property.StartsWith("Giorno"))
					{
						RunWithoutNotification(() =>
						{
							OnDataChangedOreGenerali(rigaRiepilogoOre, e, messageList);
						});
						righeTimesheet = Entity.SelectRigaTimeSheetGenerica(mCurrentRigaRiepilogoOre).Where(p => p.Data == Entity.GetDataFromProprieta(e.Property)).ToList();
						foreach (var riga in righeTimesheet)
						{
							RunWithoutNotification(() =>
							{
								Entity.SetCostoVB(riga);
							});
						}
					}
					else
					{
						// Non-day field: the snapshot finds the detail rows that matched the row
						// before the edit. Without a snapshot the list stays empty and nothing is
						// propagated.
						if (mCurrentRigaRiepilogoOre != null)
						{
							righeTimesheet = Entity.SelectRigaTimeSheetGenerica(mCurrentRigaRiepilogoOre);

							// If no detail row matches yet, one dated on DataInizio is created and
							// filled from the server result for its parameters, so the change has
							// a row to land on.
							if (righeTimesheet.Count == 0)
							{
								this.RunWithoutNotification(() =>
								{
									var rigaTimeSheet = Entity.AggiornaRigaTimeSheet(rigaRiepilogoOre, this.Entity.DataInizio);
									TimeSheetRigheParamEntity riga = Entity.GetParametriRiga(rigaTimeSheet);
									RigaTimesheetResult result = AlbeTorTimeSheet.GetRigaTimeSheetResult(mServerCommand.AlbeTor, riga);
									Entity.SetRigaTimeSheet(rigaTimeSheet, result);
									
									righeTimesheet.Add(rigaTimeSheet);
								});
							}
						}
						// The new value is copied into each detail row and that row's descriptions
						// are refreshed. For example, a new Commessa also resets the row's
						// SottoCommessa to the commessa's default or to empty.
						this.RunWithoutNotification(() =>
						{
							foreach (var rigaTimesheet in righeTimesheet)
							{
								switch (e.Property)
								{
									case "Commessa":
										rigaTimesheet.Commessa = rigaRiepilogoOre.Commessa;
										this.OnDataSlaveChanged_Commessa(rigaTimesheet);
										break;
									case "SottoCommessa":
										rigaTimesheet.SottoCommessa = rigaRiepilogoOre.SottoCommessa;
										this.OnDataSlaveChanged_SottoCommessa(rigaTimesheet);
										break;
									case "CentroDiCosto":
										rigaTimesheet.CentroDiCosto = rigaRiepilogoOre.CentroDiCosto;
										this.OnDataSlaveChanged_CentroDiCosto(rigaTimesheet);
										break;
									case "SottoCentroDiCosto":
										rigaTimesheet.SottoCentroDiCosto = rigaRiepilogoOre.SottoCentroDiCosto;
										this.OnDataSlaveChanged_SottoCdC(rigaTimesheet);
										break;
									case "LavorazioneInterna":
										rigaTimesheet.LavorazioneInterna = rigaRiepilogoOre.LavorazioneInterna;
										this.OnDataSlaveChanged_Lavorazione(rigaTimesheet);
										this.SetContiAnalitici(rigaTimesheet);
										break;
									default:
										break;
								}
							}
						});
						// Finally the summary row's own descriptions are refreshed; an emptied
						// sub-code clears its description.
						switch (e.Property)
						{
							case "Commessa":
								this.OnDataSlaveChanged_CodCommessa(rigaRiepilogoOre);
								break;
							case "CentroDiCosto":
								this.OnDataSlaveChanged_CentroDiCosto(rigaRiepilogoOre);
								break;
							case "SottoCommessa":
								if (!string.IsNullOrEmpty(rigaRiepilogoOre.SottoCommessa))
								{
									SottoCommessa sottoCommessa = AlbeTorAnalitica.GetSottoCommessa(mServerCommand.AlbeTor, rigaRiepilogoOre.SottoCommessa);
									rigaRiepilogoOre.DescrizioneSottoCommessa = sottoCommessa.Descrizione;
								}
								else
								{
									rigaRiepilogoOre.DescrizioneSottoCommessa = string.Empty;
								}
								break;
							case "SottoCentroDiCosto":
								if (!string.IsNullOrEmpty(rigaRiepilogoOre.SottoCentroDiCosto))
								{
									SottoCentroDiCosto sottoCentroDiCosto = AlbeTorAnalitica.GetSottoCentroDiCosto(mServerCommand.AlbeTor, rigaRiepilogoOre.SottoCentroDiCosto);
									rigaRiepilogoOre.DescrizioneSottoCentroDiCosto = sottoCentroDiCosto.Descrizione;
								}
								else
								{
									rigaRiepilogoOre.DescrizioneSottoCentroDiCosto = string.Empty;
								}
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Unhides every day column, then hides the columns past the month's last day. Without a
		/// month and year, every day column stays visible.
		/// </summary>
		private void SetVisibilitaColonne()
		{
			List<string> hiddenDateList = this.RiepilogoOre.HiddenColumns.Where(p => p.StartsWith("Giorno")).ToList();
			for (int i = 0; i < hiddenDateList.Count; i++)
			{
				this.RiepilogoOre.HiddenColumns.Remove(hiddenDateList[i]);
			}

			if (Entity.Mese != RicorrenzaAnnualeMese.Nessuno && Entity.Anno > 0)
			{

				// Count of columns to hide. For April, 31 minus 30 gives 1 and only Giorno31 is
				// hidden. For February in a non-leap year it gives 3, hiding Giorno31, Giorno30
				// and Giorno29.
				int fineMese = ((int)31) - DateTime.DaysInMonth(Entity.Anno, (int)Entity.Mese);

				for (int i = 31; i > (31 - fineMese); i--)
				{
					this.RiepilogoOre.HiddenColumns.Add("Giorno" + i);
				}
			}
		}

		/// <summary>
		/// Codes the causale analitica_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void CodCausaleAnalitica_BrowserFilter(BrowserFilterArg arg)
		{
			// Only analytic causali whose distribution type is cost are offered.
			arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
		}

		/// <summary>
		/// Riepilogoes the ore_ commessa_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void RiepilogoOre_Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			// With a causale type set, commesse match when their TipoRiparto is Costi for a cost
			// causale (Ricavi otherwise) or is Entrambi. A cost causale therefore lists Costi and
			// Entrambi commesse. Without a type, no filter is added.
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		/// <summary>
		/// Riepilogoes the ore_ sotto commessa_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void RiepilogoOre_SottoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// Sub-commesse are narrowed to the current summary row's commessa. When the row has
			// none, the list is unfiltered.
			var currentRow = this.RiepilogoOre.CurrentItem as RigaRiepilogoOre;
			if (!string.IsNullOrWhiteSpace(currentRow.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.Commessa));
			}
		}

		/// <summary>
		/// Totalis the time sheet_ sotto commessa_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		protected virtual void TotaliTimeSheet_SottoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// Same narrowing for the detail grid, based on its current row's commessa.
			var currentRow = this.RigheTotaliTimeSheet.CurrentItem as RigaTimeSheet;
			if (!string.IsNullOrWhiteSpace(currentRow.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.Commessa));
			}
		}

		private void RiepilogoOre_CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// Same cost or revenue rule as the commessa filter, applied to cost centres.
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		/// <summary>
		/// Riepilogoes the ore_ sotto centro di costo_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void RiepilogoOre_SottoCentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// Unlike the sub-commessa filter, this adds the cost-centre condition even when the
			// row's centre is empty.
			var currentRow = this.RiepilogoOre.CurrentItem as RigaRiepilogoOre;
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, currentRow.CentroDiCosto));
		}

		/// <summary>
		/// Totalis the time sheet_ sotto centro di costo_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void TotaliTimeSheet_SottoCentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// Detail-grid version: sub cost centres are always matched against the current row's
			// CentroDiCosto.
			var currentLine = this.RigheTotaliTimeSheet.CurrentItem as RigaTimeSheet;
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, currentLine.CentroDiCosto));
		}

		/// <summary>
		/// Recomputes editability from the header. The operator locks once chosen, and the document
		/// number follows the numbering rule.
		/// </summary>
		private void SetReadOnly()
		{
			this.Date.IsReadOnly = true;
			this.CodOperaio.IsReadOnly = !string.IsNullOrEmpty(Entity.Operaio);
			// Month and year are editable only on a new card that already has an operator.
			this.MeseAnno.IsReadOnly = string.IsNullOrEmpty(Entity.Operaio) || !(Entity.EntityState == CardEntityState.Added);
			// Both grids stay read-only until operator, year and month are all set, since rows
			// need a period and personnel data.
			this.RigheTotaliTimeSheet.IsReadOnly = string.IsNullOrEmpty(Entity.Operaio) || Entity.Anno == 0 || Entity.Mese == RicorrenzaAnnualeMese.Nessuno;
			this.RiepilogoOre.IsReadOnly = string.IsNullOrEmpty(Entity.Operaio) || Entity.Anno == 0 || Entity.Mese == RicorrenzaAnnualeMese.Nessuno;
			NumeroDocumentoReadOnly();
		}

		/// <summary>
		/// Sets MeseAnno both ways, so whichever of this method and SetReadOnly runs last decides.
		/// In the year and month handlers SetReadOnly runs later and prevails.
		/// </summary>
		private void CheckReadOnlyMese()
		{
			if (Entity.RigheTotaliTimeSheet.Count > 0 && Entity.Mese != RicorrenzaAnnualeMese.Nessuno)
				this.MeseAnno.IsReadOnly = true;
			else
				this.MeseAnno.IsReadOnly = false;
		}

		/// <summary>
		/// Codes the classe_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void CodClasse_BrowserFilter(BrowserFilterArg arg)
		{
			// Numbering classes are filtered by the year of DataDocumento.
			if (Entity != null)
				arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, ((TimeSheetEntity)this.mEntity).DataDocumento.Year));
		}

		/// <summary>
		/// Righeses the time sheet_ regime orario_ browser filter.
		/// </summary>
		/// <param name="arg">The argument.</param>
		private void RigheTimeSheet_RegimeOrario_BrowserFilter(BrowserFilterArg arg)
		{
		}

		/// <summary>
		/// Called when [before edit from riepilogo ore].
		/// </summary>
		/// <param name="arg">The argument.</param>
		protected virtual void RiepilogoOre_BeforeDataEdit(BeforeDataEditArg arg)
		{
			// The snapshot is taken before any check, so it is replaced even when this edit is
			// then refused.
			var currentRow = (arg as Slave1NArgBase).CurrentItem as RigaRiepilogoOre;
			mCurrentRigaRiepilogoOre = currentRow.Clone() as RigaRiepilogoOre;
			if (currentRow.State == EntityState.Added) // Se sono in inserimento, forzo l'edit
			{
				currentRow.CanEdit = true;
			}
			if (!currentRow.CanEdit)
			{
				arg.CancelMessage = new TextItem("Riga generata da movimenti esterni al TimeSheet, non è consentita la modifica");
			}
			else
			{
				// Editing a field other than a day column is refused when more than one detail row
				// matches this summary row.
				if (!arg.Property.StartsWith("Giorno"))
				{
					List<RigaTimeSheet> righeTimeSheets = Entity.SelectRigaTimeSheetGenerica(currentRow);
					if (righeTimeSheets != null && righeTimeSheets.Count > 1)
						arg.CancelMessage = new TextItem("Sono state consuntivate più righe per la stessa data nella griglia dettagliata, non è possibile modificare dalla griglia Generale");
				}
				// Hours can be entered only once the commessa or cost centre the causale requires
				// is set. Each failing check overwrites CancelMessage, so the last one wins.
				if (!string.IsNullOrEmpty(Entity.CausaleAnalitica))
				{
					if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa && string.IsNullOrEmpty(currentRow.Commessa) && arg.Property.StartsWith("Giorno"))
						arg.CancelMessage = new TextItem("Inserire prima la commessa");
					if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto && string.IsNullOrEmpty(currentRow.CentroDiCosto) && arg.Property.StartsWith("Giorno"))
						arg.CancelMessage = new TextItem("Inserire prima il Centro di Costo");
				}
				// The customer cannot be changed when the causale generates commessa movements.
				if (arg.Property == "IdCliente")
				{
					if (Entity.CausaleMovimentoAnaliticoEDI != null && Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa)
						arg.CancelMessage = new TextItem("Modifica non ammessa se causale genera movimenti per commessa");
				}
			}
		}



		protected virtual void RigheTotaliTimeSheet_BeforeDataEdit(BeforeDataEditArg arg)
		{
			var currentRow = (arg as Slave1NArgBase).CurrentItem as RigaTimeSheet;
			// Detail-row snapshot kept in mCurrentRigaTimeSheet before the checks run.
			mCurrentRigaTimeSheet = currentRow.Clone() as RigaTimeSheet;
			// Until a date is set, only Data itself can be edited.
			if (arg.Property != "Data" && DBHelper.IsNullDate(currentRow.Data))
			{
				arg.CancelMessage = new TextItem("Impostare prima la Data");
			}
			else
			{
				if (currentRow.State == EntityState.Added) // Se sono in inserimento, forzo l'edit
				{
					currentRow.CanEdit = true;
				}
				if (!currentRow.CanEdit)
				{
					arg.CancelMessage = new TextItem("Riga generata da movimenti esterni al TimeSheet, non è consentita la modifica");
				}
				else
				{
					// Typed Ore are allowed only when start, end and pause are all zero. Otherwise
					// changes to those times recompute the hours through TotaleOre in
					// OnDataChangedOreDettagliate.
					if (arg.Property == "Ore" && (currentRow.OraInizio > 0 || currentRow.OraFine > 0 || currentRow.OrePausa > 0))
					{
						arg.CancelMessage = new TextItem("Per potere editare le ore è necessario che non siano valorizzate le ore di inizio, fine e pausa");
					}
					else if (arg.Property == "DescrizioneTrasferta" && currentRow.IdTrasferta == 0)
					{
						arg.CancelMessage = new TextItem("Per potere editare la descrizione trasferta necessario inserire una trasferta");
					}
					else if (arg.Property == "DescrizioneLavorazione" && string.IsNullOrEmpty(currentRow.LavorazioneInterna))
					{
						arg.CancelMessage = new TextItem("Per potere editare la descrizione lavorazione necessario inserire una lavorazione");
					}
					else
					{
						switch (arg.Property)
						{
							// Any time field needs the commessa and cost centre required by the
							// causale; as above, a later failing check replaces an earlier
							// message.
							case "Ore":
							case "OraInizio":
							case "OraFine":
							case "OrePausa":
								if (!string.IsNullOrEmpty(Entity.CausaleAnalitica))
								{
									if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa && string.IsNullOrEmpty(currentRow.Commessa))
										arg.CancelMessage = new TextItem("Inserire prima la commessa");
									if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto && string.IsNullOrEmpty(currentRow.CentroDiCosto))
										arg.CancelMessage = new TextItem("Inserire prima il Centro di Costo");
								}
								break;
							default:
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Both checks run. For a row that is both external and automatic, the second message
		/// replaces the first.
		/// </summary>
		private void RigheTotaliTimeSheet_BeforeDelete(BeforeDeleteArg arg)
		{
			var currentRow = (arg as Slave1NArgBase).CurrentItem as RigaTimeSheet;
			if (!currentRow.CanEdit)
			{
				arg.CancelMessage = new TextItem("Riga generata da movimenti esterni al TimeSheet, non è consentita la cancellazione");
			}
			if (currentRow.RigaAutomatica)
			{
				arg.CancelMessage = new TextItem("Riga generata da Default, non è consentita la cancellazione");
			}
		}

		/// <summary>
		/// Riepilogoes the ore_ before delete.
		/// </summary>
		/// <param name="arg">The argument.</param>
		protected virtual void RiepilogoOre_BeforeDelete(BeforeDeleteArg arg)
		{
			var currentRow = (arg as Slave1NArgBase).CurrentItem as RigaRiepilogoOre;
			if (!currentRow.CanEdit)
			{
				arg.CancelMessage = new TextItem("Riga generata da movimenti esterni al TimeSheet, non è consentita la cancellazione");
			}
			if (currentRow.RigaAutomatica)
			{
				arg.CancelMessage = new TextItem("Riga generata da Default, non è consentita la cancellazione");
			}
			// Counts the Giorno properties holding more than zero; the unboxing cast requires them
			// to be int. A row with Giorno3 = 2 and Giorno4 = 1 gives 2 and is refused, while a
			// row worked on one day only can be deleted.
			if (typeof(RigaRiepilogoOre).GetProperties().Where(p => p.Name.StartsWith("Giorno") && ((int)typeof(RigaRiepilogoOre).GetProperty(p.Name).GetValue(currentRow)) > 0).ToList().Count > 1)
			{
				arg.CancelMessage = new TextItem("Sono stati lavorarti più giorni su questa riga");
			}
		}
		/// <summary>
		/// Righes the totali time sheet_ after delete.
		/// </summary>
		/// <param name="arg">The argument.</param>
		protected virtual void RigheTotaliTimeSheet_AfterDelete(AfterDeleteArg arg)
		{
			// After a detail row is removed, the summary is rebuilt from the remaining rows and
			// the month lock is rechecked.
			this.RunWithoutNotification(() =>
			{
				this.Entity.PopolaListaRiepilogo(true, true);
			});
			CheckReadOnlyMese();
		}

		/// <summary>
		/// Riepilogoes the ore_ after delete.
		/// </summary>
		/// <param name="arg">The argument.</param>
		protected virtual void RiepilogoOre_AfterDelete(AfterDeleteArg arg)
		{
			// Detail rows behind the deleted summary row are removed first, then the summaries are
			// rebuilt from what remains.
			var currentRow = (arg as Slave1NArgBase).CurrentItem as RigaRiepilogoOre;
			this.RunWithoutNotification(() =>
			{
				this.Entity.DeleteRigheTimeSheetTotali(currentRow);
				this.Entity.PopolaListaRiepilogo(true, true);
			});
			CheckReadOnlyMese();
		}

		/// <summary>
		/// Called when [current position changed riepilogo ore].
		/// </summary>
		/// <param name="arg">The argument.</param>
		protected virtual void RiepilogoOre_CurrentPositionChanged(CurrentPositionArg arg)
		{
			// Weekend marking follows the summary row that becomes current.
			var currentRow = (arg as Slave1NArgBase).CurrentItem as RigaRiepilogoOre;
			if (currentRow != null)
			{
				this.RunWithoutNotification(() =>
				{
					this.Entity.SetWeekEnd(currentRow);
				});
			}
		}


		protected virtual void OnDataChanged_Classe()
		{
			// Numbering is looked up by document type, date, family, sales register and the chosen
			// class.
			NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, TipoRegistro.Vendite, Entity.Classe);
			// The flag tells the entity whether the card is new.
			Entity.SetNumerazioneDocumento(numerazione, Entity.EntityState == CardEntityState.Added);
			// Only a valid numbering overwrites NumeroDocumento; otherwise the number already
			// entered stays.
			if (numerazione.IsValid)
			{
				Entity.NumeroDocumento = numerazione.NumeroCompleto;
			}
			NumeroDocumentoReadOnly();
		}

		private void NumeroDocumentoReadOnly()
		{
			// Editable when no numbering is loaded or the loaded numbering is manual.
			NumeroDocumento.IsReadOnly = Entity.NumerazioneDocumentoEDI != null && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale;
		}

		/// <summary>
		/// Sets the default sub-commessa only for a valid commessa, but copies
		/// UnitaBusinessDaCliente whether or not the commessa is valid.
		/// </summary>
		private void OnDataSlaveChanged_CodCommessaDettaglio(RigaTimeSheet currentRow)
		{
			if (currentRow != null)
			{
				Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, currentRow.Commessa);
				if (commessa.IsValid)
				{
					currentRow.SottoCommessa = commessa.SottoCommessaDefault;
				}
				currentRow.UnitaBusiness = commessa.UnitaBusinessDaCliente;

			}
		}

		/// <summary>
		/// Summary-row version: fills the commessa description and the default sub-commessa with
		/// its description, or clears both sub-commessa fields when either the commessa or its
		/// default is empty.
		/// </summary>
		private void OnDataSlaveChanged_CodCommessa(RigaRiepilogoOre currentRow)
		{
			if (currentRow != null)
			{


				if (!string.IsNullOrWhiteSpace(currentRow.Commessa))
				{
					Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, currentRow.Commessa);
					currentRow.DescrizioneCommessa = commessa.Descrizione;
					if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
					{
						currentRow.SottoCommessa = commessa.SottoCommessaDefault;
						currentRow.DescrizioneSottoCommessa = commessa.DescrizioneSottoCommessaDefault;
					}
					else
					{
						currentRow.SottoCommessa = string.Empty;
						currentRow.DescrizioneSottoCommessa = string.Empty;
					}
				}
				else
				{
					currentRow.SottoCommessa = string.Empty;
					currentRow.DescrizioneSottoCommessa = string.Empty;
				}
			}
		}

		/// <summary>
		/// Customer validity is checked against DataDocumento, while the account and phase filters
		/// use the application date.
		/// </summary>
		private void RigheTimeSheet_Cliente_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Greater, Entity.DataDocumento));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// Sets the detail row's sub cost centre to the centre's default, or empties it when the
		/// centre or its default is blank.
		/// </summary>
		private void OnDataSlaveChanged_CentroDiCostoDettaglio(RigaTimeSheet currentRow)
		{
			if (currentRow != null)
			{

				if (!string.IsNullOrWhiteSpace(currentRow.CentroDiCosto))
				{
					CentroDiCosto centro = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRow.CentroDiCosto);
					if (!string.IsNullOrWhiteSpace(centro.SottoCentroDefault))
					{
						currentRow.SottoCentroDiCosto = centro.SottoCentroDefault;
					}
					else
					{
						currentRow.SottoCentroDiCosto = string.Empty;
					}
				}
				else
				{
					currentRow.SottoCentroDiCosto = string.Empty;
				}
			}
		}

		/// <summary>
		/// Summary-row version of the cost-centre refresh, which also fills both descriptions.
		/// </summary>
		private void OnDataSlaveChanged_CentroDiCosto(RigaRiepilogoOre currentRow)
		{
			if (currentRow != null)
			{
				if (!string.IsNullOrWhiteSpace(currentRow.CentroDiCosto))
				{
					CentroDiCosto centro = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRow.CentroDiCosto);
					currentRow.DescrizioneCentroDiCosto = centro.Descrizione;
					if (!string.IsNullOrWhiteSpace(centro.SottoCentroDefault))
					{
						currentRow.SottoCentroDiCosto = centro.SottoCentroDefault;
						currentRow.DescrizioneSottoCentroDiCosto = centro.DescrizioneSottoCentroDefault;
					}
					else
					{
						currentRow.SottoCentroDiCosto = string.Empty;
						currentRow.DescrizioneSottoCentroDiCosto = string.Empty;
					}
				}
				else
				{
					currentRow.SottoCentroDiCosto = string.Empty;
					currentRow.DescrizioneSottoCentroDiCosto = string.Empty;
				}
			}
		}

		/// <summary>
		/// Without an operator, trips are unfiltered. With a row date of 10 March, trips that start
		/// on or before 10 March and return after it qualify. With no row date, the trip must start
		/// by DataInizio and return after DataFine.
		/// </summary>
		private void RigheTimeSheet_Trasferta_BrowserFilter(BrowserFilterArg arg)
		{
			var rigaTimeSheet = this.RigheTotaliTimeSheet.CurrentItem as RigaTimeSheet;
			if (!string.IsNullOrEmpty(this.Entity.Operaio))
			{
				arg.Filters.Add(new DataParameter("Operaio", "CodOperaio", "TSHTrasferteRighe", DataType.String, Operator.Equal, this.Entity.Operaio));
				if (!DBHelper.IsNullDate(rigaTimeSheet.Data))
				{
					arg.Filters.Add(new DataParameter("DataInizioAndata2", "DataInizioAndata", "TSHTrasferteTeste", DataType.Date, Operator.LessEqual, rigaTimeSheet.Data));
					arg.Filters.Add(new DataParameter("DataFineRitorno2", "DataFineRitorno", "TSHTrasferteTeste", DataType.Date, Operator.Greater, rigaTimeSheet.Data));
				}
				else
				{
					arg.Filters.Add(new DataParameter("DataInizioAndata", "DataInizioAndata", "TSHTrasferteTeste", DataType.Date, Operator.LessEqual, Entity.DataInizio));
					arg.Filters.Add(new DataParameter("DataFineRitorno", "DataFineRitorno", "TSHTrasferteTeste", DataType.Date, Operator.Greater, this.Entity.DataFine));
				}
			}
		}

		private void CodOperaio_BrowserFilter(BrowserFilterArg arg)
		{
			// Only operators that already have a classification are offered.
			arg.Filters.Add(new DataParameter("InquadramentoEsistente", "InquadramentoEsistente", null, DataType.Boolean, Operator.Equal, true));
		}

		/// <summary>
		/// Clears every hidden column in the summary grid, then hides the days outside the period.
		/// This also removes hides set by NascondiColonne or SetVisibilitaColonne.
		/// </summary>
		private void NascondiFineMese()
		{
			this.RiepilogoOre.HiddenColumns.Clear();

			if (Entity.Mese != RicorrenzaAnnualeMese.Nessuno)
			{
				// Hides Giorno0 up to the day before the start. With DataInizio on the 16th,
				// Giorno0 to Giorno15 are hidden.
				for (int i = 0; i < Entity.DataInizio.Day; i++)
				{
					if (!this.RiepilogoOre.HiddenColumns.Any(p => p == "Giorno" + i))
						this.RiepilogoOre.HiddenColumns.Add("Giorno" + i);
				}

				// When the period crosses into the next month, the end day is shifted by 31. From
				// 16 January to 15 February, fineMese is 46 and Giorno47 to Giorno62 are hidden.
				int fineMese = Entity.DataInizio.Month != Entity.DataFine.Month ? Entity.DataFine.Day + 31 : Entity.DataFine.Day;
				for (int i = fineMese + 1; i <= 62; i++)
				{
					if (!this.RiepilogoOre.HiddenColumns.Any(p => p == "Giorno" + i))
						this.RiepilogoOre.HiddenColumns.Add("Giorno" + i);
				}

				// Then hides the days the start month lacks in both halves. February hides 30, 31,
				// 61 and 62, plus 29 and 60 outside leap years. Thirty-day months hide 31 and 62.
				switch (Entity.DataInizio.Month)
				{
					case 1:
					case 3:
					case 5:
					case 7:
					case 8:
					case 10:
					case 12:
						break;
					case 2:
						this.RiepilogoOre.HiddenColumns.Add("Giorno30");
						this.RiepilogoOre.HiddenColumns.Add("Giorno31");
						this.RiepilogoOre.HiddenColumns.Add("Giorno61");
						this.RiepilogoOre.HiddenColumns.Add("Giorno62");
						if (!DateTime.IsLeapYear(Entity.Anno))
						{
							this.RiepilogoOre.HiddenColumns.Add("Giorno29");
							this.RiepilogoOre.HiddenColumns.Add("Giorno60");
						}
						break;
					default:
						this.RiepilogoOre.HiddenColumns.Add("Giorno31");
						this.RiepilogoOre.HiddenColumns.Add("Giorno62");
						break;

				}
			}
		}

		/// <summary>
		/// Applies the same day-column rule as NascondiFineMese to the regime summary grid.
		/// </summary>
		private void NascondiFineMeseRiepilogoRegime()
		{
			this.RiepilogoRegime.HiddenColumns.Clear();

			if (Entity.Mese != RicorrenzaAnnualeMese.Nessuno)
			{
				for (int i = 0; i < Entity.DataInizio.Day; i++)
				{
					if (!this.RiepilogoRegime.HiddenColumns.Any(p => p == "Giorno" + i))
						this.RiepilogoRegime.HiddenColumns.Add("Giorno" + i);
				}

				int fineMese = Entity.DataInizio.Month != Entity.DataFine.Month ? Entity.DataFine.Day + 31 : Entity.DataFine.Day;
				for (int i = fineMese + 1; i <= 62; i++)
				{
					if (!this.RiepilogoRegime.HiddenColumns.Any(p => p == "Giorno" + i))
						this.RiepilogoRegime.HiddenColumns.Add("Giorno" + i);
				}

				switch (Entity.DataInizio.Month)
				{
					case 1:
					case 3:
					case 5:
					case 7:
					case 8:
					case 10:
					case 12:
						break;
					case 2:
						this.RiepilogoRegime.HiddenColumns.Add("Giorno30");
						this.RiepilogoRegime.HiddenColumns.Add("Giorno31");
						this.RiepilogoRegime.HiddenColumns.Add("Giorno61");
						this.RiepilogoRegime.HiddenColumns.Add("Giorno62");
						if (!DateTime.IsLeapYear(Entity.Anno))
						{
							this.RiepilogoRegime.HiddenColumns.Add("Giorno29");
							this.RiepilogoRegime.HiddenColumns.Add("Giorno60");
						}
						break;
					default:
						this.RiepilogoRegime.HiddenColumns.Add("Giorno31");
						this.RiepilogoRegime.HiddenColumns.Add("Giorno62");
						break;
				}
			}
		}

		/// <summary>
		/// Unhides the four commessa and cost-centre columns in both grids, then hides them again
		/// according to the current causale, so hides left over from a previous causale do not
		/// persist.
		/// </summary>
		private void NascondiColonne()
		{
			if (this.RigheTotaliTimeSheet.HiddenColumns.Contains("Commessa"))
				this.RigheTotaliTimeSheet.HiddenColumns.Remove("Commessa");
			if (this.RigheTotaliTimeSheet.HiddenColumns.Contains("SottoCommessa"))
				this.RigheTotaliTimeSheet.HiddenColumns.Remove("SottoCommessa");
			if (this.RigheTotaliTimeSheet.HiddenColumns.Contains("CentroDiCosto"))
				this.RigheTotaliTimeSheet.HiddenColumns.Remove("CentroDiCosto");
			if (this.RigheTotaliTimeSheet.HiddenColumns.Contains("SottoCentroDiCosto"))
				this.RigheTotaliTimeSheet.HiddenColumns.Remove("SottoCentroDiCosto");

			if (this.RiepilogoOre.HiddenColumns.Contains("Commessa"))
				this.RiepilogoOre.HiddenColumns.Remove("Commessa");
			if (this.RiepilogoOre.HiddenColumns.Contains("SottoCommessa"))
				this.RiepilogoOre.HiddenColumns.Remove("SottoCommessa");
			if (this.RiepilogoOre.HiddenColumns.Contains("CentroDiCosto"))
				this.RiepilogoOre.HiddenColumns.Remove("CentroDiCosto");
			if (this.RiepilogoOre.HiddenColumns.Contains("SottoCentroDiCosto"))
				this.RiepilogoOre.HiddenColumns.Remove("SottoCentroDiCosto");

			// No causale hides all four columns. Otherwise each pair is hidden only when the
			// causale does not generate movements of that kind.
			if (Entity.CausaleMovimentoAnaliticoEDI == null)
			{
				this.RigheTotaliTimeSheet.HiddenColumns.Add("Commessa");
				this.RigheTotaliTimeSheet.HiddenColumns.Add("SottoCommessa");
				this.RigheTotaliTimeSheet.HiddenColumns.Add("CentroDiCosto");
				this.RigheTotaliTimeSheet.HiddenColumns.Add("SottoCentroDiCosto");

				this.RiepilogoOre.HiddenColumns.Add("Commessa");
				this.RiepilogoOre.HiddenColumns.Add("SottoCommessa");
				this.RiepilogoOre.HiddenColumns.Add("CentroDiCosto");
				this.RiepilogoOre.HiddenColumns.Add("SottoCentroDiCosto");
			}
			else
			{
				if (!Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto)
				{
					this.RigheTotaliTimeSheet.HiddenColumns.Add("CentroDiCosto");
					this.RigheTotaliTimeSheet.HiddenColumns.Add("SottoCentroDiCosto");

					this.RiepilogoOre.HiddenColumns.Add("CentroDiCosto");
					this.RiepilogoOre.HiddenColumns.Add("SottoCentroDiCosto");
				}
				if (!Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa)
				{
					this.RigheTotaliTimeSheet.HiddenColumns.Add("Commessa");
					this.RigheTotaliTimeSheet.HiddenColumns.Add("SottoCommessa");

					this.RiepilogoOre.HiddenColumns.Add("Commessa");
					this.RiepilogoOre.HiddenColumns.Add("SottoCommessa");
				}
			}
		}

		/// <summary>
		/// Validates the row's times, then recomputes hours, summaries and cost. ricalcolaRegimi is
		/// passed through to PopolaListaRiepilogo.
		/// </summary>
		protected virtual void OnDataChangedOreDettagliate(RigaTimeSheet rigaTimeSheet, DataSlaveChangedEventArgs e, MessageList messageList, bool ricalcolaRegimi)
		{
			// End at or before start is rejected, but only when an end time is set.
			if (rigaTimeSheet.OraFine > 0 && rigaTimeSheet.OraInizio >= rigaTimeSheet.OraFine)
			{
				messageList.Add(new MessageItem("Ora Fine antecedente a Ora Inizio"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messageList);
				// Only the time just edited is restored, followed by an early return. When another
				// property triggered the check, the method carries on to SetCostoVB without
				// rebuilding summaries.
				if (e.Property == "OraInizio")
				{
					rigaTimeSheet.OraInizio = (int)e.OldValue;
					return;
				}
				else if (e.Property == "OraFine")
				{
					rigaTimeSheet.OraFine = (int)e.OldValue;
					return;
				}
			}
			else if (rigaTimeSheet.OrePausa > 0 && rigaTimeSheet.OraFine > 0 && rigaTimeSheet.OrePausa > (rigaTimeSheet.OraFine - rigaTimeSheet.OraInizio))
			{
				// Pause longer than end minus start is rejected. With start 100, end 400 and pause
				// 350, the available 300 is exceeded and the edited time or pause reverts.
				messageList.Add(new MessageItem("Ore di pausa non coerenti con gli orari di inizio e fine"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messageList);
				if (e.Property == "OraInizio")
				{
					rigaTimeSheet.OraInizio = (int)e.OldValue;
					return;
				}
				else if (e.Property == "OraFine")
				{
					rigaTimeSheet.OraFine = (int)e.OldValue;
					return;
				}
				else if (e.Property == "OrePausa")
				{
					rigaTimeSheet.OrePausa = (int)e.OldValue;
					return;
				}
			}
			else
			{
				// Typed Ore are kept as entered; any other change first recomputes the row's hours
				// from its times.
				if (e.Property != "Ore")
					Entity.TotaleOre(rigaTimeSheet);
				this.RunWithoutNotification(() =>
				{
					Entity.PopolaListaRiepilogo(true, ricalcolaRegimi);
				});

			}
			// Cost value is recomputed on every path except a reverted time or pause.
			Entity.SetCostoVB(rigaTimeSheet);
		}


		/// <summary>
		/// A day edit in the summary grid is pushed into the matching detail row. That row's cost,
		/// the summary row total and the regime totals are then recomputed.
		/// </summary>
		protected virtual void OnDataChangedOreGenerali(RigaRiepilogoOre rigaRiepilogoOre, DataSlaveChangedEventArgs e, MessageList messageList)
		{
			this.RunWithoutNotification(() =>
			{
				var rigaDettagliata = Entity.AggiornaRigheTimeSheetTotali(rigaRiepilogoOre, e.Property);

				Entity.SetCostoVB(rigaDettagliata);

				Entity.SetTotaleRigaGenerale(rigaRiepilogoOre);
				// Forzo il ricalcolo dei totali regimi in caso di modifiche da griglia riepilogo ore
				Entity.SetTotaliRegime();
			});
		}

		/// <summary>
		/// Copies trip data into the row, but only into fields that are still empty, so values
		/// already entered are never overwritten. An IdTrasferta of 0 changes nothing.
		/// </summary>
		protected virtual void OnDataSlaveChanged_IdTrasferta(RigaTimeSheet rigaTimeSheet)
		{
			if (rigaTimeSheet.IdTrasferta > 0)
			{
				Trasferta trasferta = AlbeTorTimeSheet.GetTrasferta(mServerCommand.AlbeTor, rigaTimeSheet.IdTrasferta);
				if (rigaTimeSheet.IdTrasferta > 0 && trasferta.IsValid)
				{
					// The trip's client is used only when the row has no client and the trip has
					// one.
					if (rigaTimeSheet.IdCliente == 0 && trasferta.IdCommittente > 0)
					{
						rigaTimeSheet.IdCliente = trasferta.IdCommittente;
					}
					if (string.IsNullOrEmpty(rigaTimeSheet.DescrizioneTrasferta))
					{
						rigaTimeSheet.DescrizioneTrasferta = trasferta.Descrizione;
					}
					if (string.IsNullOrEmpty(rigaTimeSheet.LineaProdotto))
					{
						rigaTimeSheet.LineaProdotto = trasferta.LineaProdotto;
					}
					if (string.IsNullOrEmpty(rigaTimeSheet.UnitaBusiness))
					{
						rigaTimeSheet.UnitaBusiness = trasferta.UnitaBusiness;
					}
				}
				// Commessa and sub-commessa, with descriptions, are copied together, only when the
				// trip has a commessa and the row has none; the cost-centre block below works the
				// same way.
				if (trasferta.IsValid && !string.IsNullOrEmpty(trasferta.Commessa) && string.IsNullOrEmpty(rigaTimeSheet.Commessa))
				{
					rigaTimeSheet.Commessa = trasferta.Commessa;
					rigaTimeSheet.DescrizioneCommessa = trasferta.DescrizioneCommessa;
					rigaTimeSheet.SottoCommessa = trasferta.SottoCommessa;
					rigaTimeSheet.DescrizioneSottoCommessa = trasferta.DescrizioneSottoCommessa;
				}
				if (trasferta.IsValid && !string.IsNullOrEmpty(trasferta.CentroDiCosto) && string.IsNullOrEmpty(rigaTimeSheet.CentroDiCosto))
				{
					rigaTimeSheet.CentroDiCosto = trasferta.CentroDiCosto;
					rigaTimeSheet.DescrizioneCentroDiCosto = trasferta.DescrizioneCentroDiCosto;
					rigaTimeSheet.SottoCentroDiCosto = trasferta.SottoCentroDiCosto;
					rigaTimeSheet.DescrizioneSottoCentroDiCosto = trasferta.DescrizioneSottoCentroDiCosto;
				}
			}
		}
		/// <summary>
		/// A non-blank commessa fills its description and always resets the sub-commessa to the
		/// commessa's default, or to empty, discarding any earlier choice. A blank commessa clears
		/// the sub-commessa fields but leaves DescrizioneCommessa as it was.
		/// </summary>
		protected virtual void OnDataSlaveChanged_Commessa(RigaTimeSheet rigaTimeSheet)
		{
			if (rigaTimeSheet != null)
			{
				if (!string.IsNullOrWhiteSpace(rigaTimeSheet.Commessa))
				{
					Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, rigaTimeSheet.Commessa);
					rigaTimeSheet.DescrizioneCommessa = commessa.Descrizione;
					if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
					{
						rigaTimeSheet.SottoCommessa = commessa.SottoCommessaDefault;
						rigaTimeSheet.DescrizioneSottoCommessa = commessa.DescrizioneSottoCommessaDefault;
					}
					else
					{
						rigaTimeSheet.SottoCommessa = string.Empty;
						rigaTimeSheet.DescrizioneSottoCommessa = string.Empty;
					}
				}
				else
				{
					rigaTimeSheet.SottoCommessa = string.Empty;
					rigaTimeSheet.DescrizioneSottoCommessa = string.Empty;
				}
			}
		}

		/// <summary>
		/// Same pattern for cost centres: the sub cost centre is reset to the centre's default or
		/// emptied.
		/// </summary>
		protected virtual void OnDataSlaveChanged_CentroDiCosto(RigaTimeSheet rigaTimeSheet)
		{
			if (rigaTimeSheet != null)
			{
				if (!string.IsNullOrWhiteSpace(rigaTimeSheet.CentroDiCosto))
				{
					CentroDiCosto centro = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, rigaTimeSheet.CentroDiCosto);
					rigaTimeSheet.DescrizioneCentroDiCosto = centro.Descrizione;
					if (!string.IsNullOrWhiteSpace(centro.SottoCentroDefault))
					{
						rigaTimeSheet.SottoCentroDiCosto = centro.SottoCentroDefault;
						rigaTimeSheet.DescrizioneSottoCentroDiCosto = centro.DescrizioneSottoCentroDefault;
					}
					else
					{
						rigaTimeSheet.SottoCentroDiCosto = string.Empty;
						rigaTimeSheet.DescrizioneSottoCentroDiCosto = string.Empty;
					}
				}
				else
				{
					rigaTimeSheet.SottoCentroDiCosto = string.Empty;
					rigaTimeSheet.DescrizioneSottoCentroDiCosto = string.Empty;
				}
			}
		}

		/// <summary>
		/// Looks up the internal-work description for the row's LavorazioneInterna code.
		/// </summary>
		protected virtual void OnDataSlaveChanged_Lavorazione(RigaTimeSheet rigaTimeSheet)
		{
			if (rigaTimeSheet != null)
			{
				LavorazioniAnalitiche lavorazioneAnalitica = AlbeTorAnalitica.GetLavorazioniAnalitiche(mServerCommand.AlbeTor, rigaTimeSheet.LavorazioneInterna, TipoArticolo.LavorazioneInterna);
				rigaTimeSheet.DescrizioneLavorazione = lavorazioneAnalitica.Descrizione;
			}
		}

		/// <summary>
		/// Fills the phase description and takes the phase's internal work only when the row has
		/// none. The caller then refreshes the work description and the analytic accounts.
		/// </summary>
		protected virtual void OnDataSlaveChanged_AnagraficaLavorazione(RigaTimeSheet rigaTimeSheet)
		{
			if (rigaTimeSheet != null)
			{
				AnagraficaFasi anagraficaLavorazione = AlbeTorAnagrafica.GetAnagraficaFasi(mServerCommand.AlbeTor, rigaTimeSheet.AnagraficaLavorazioni);

				rigaTimeSheet.DescrizioneAnagraficaLavorazione = anagraficaLavorazione.Descrizione;

				if (!string.IsNullOrEmpty(anagraficaLavorazione.LavorazioneInterna) && string.IsNullOrEmpty(rigaTimeSheet.LavorazioneInterna))
				{
					rigaTimeSheet.LavorazioneInterna = anagraficaLavorazione.LavorazioneInterna;
				}
			}
		}

		protected virtual void OnDataSlaveChanged_SottoCommessa(RigaTimeSheet rigaTimeSheet)
		{
			if (!string.IsNullOrEmpty(rigaTimeSheet.SottoCommessa))
			{
				SottoCommessa sottoCommessa = AlbeTorAnalitica.GetSottoCommessa(mServerCommand.AlbeTor, rigaTimeSheet.SottoCommessa);
				rigaTimeSheet.DescrizioneSottoCommessa = sottoCommessa.Descrizione;
			}
			else
			{
				rigaTimeSheet.DescrizioneSottoCommessa = string.Empty;
			}
		}

		protected virtual void OnDataSlaveChanged_SottoCdC(RigaTimeSheet rigaTimeSheet)
		{
			if (!string.IsNullOrEmpty(rigaTimeSheet.SottoCentroDiCosto))
			{
				SottoCentroDiCosto sottoCentroDiCosto = AlbeTorAnalitica.GetSottoCentroDiCosto(mServerCommand.AlbeTor, rigaTimeSheet.SottoCentroDiCosto);
				rigaTimeSheet.DescrizioneSottoCentroDiCosto = sottoCentroDiCosto.Descrizione;
			}
			else
			{
				rigaTimeSheet.DescrizioneSottoCentroDiCosto = string.Empty;
			}
		}

		/// <summary>
		/// A valid regime fills its description, normalises the code and sets unit cost from the
		/// regime's multiplier. An empty regime resets the cost to the personnel labour cost. An
		/// unknown code leaves the cost unchanged. The cost value is recomputed in every case.
		/// </summary>
		protected virtual void OnDataSlaveChanged_RegimeOrario(RigaTimeSheet rigaTimeSheet)
		{
			if (!string.IsNullOrEmpty(rigaTimeSheet.RegimeOrario))
			{
				RegimeOrario regimeOrario = AlbeTorTimeSheet.GetRegimeOrario(mServerCommand.AlbeTor, rigaTimeSheet.RegimeOrario);
				if (regimeOrario.IsValid)
				{
					rigaTimeSheet.DescrizioneRegimeOrario = regimeOrario.Descrizione;
					rigaTimeSheet.RegimeOrario = regimeOrario.CodRegimeOrario;
					Entity.SetCostoUnitario(rigaTimeSheet, regimeOrario.CodRegimeOrario, regimeOrario.Moltiplicatore);
				}

			}
			else
			{
				rigaTimeSheet.CostoUnitario = Entity.PersonaleEDI.CostoManodopera;
			}
			Entity.SetCostoVB(rigaTimeSheet);
		}

		/// <summary>
		/// Three steps in order: default analytic accounts from the currently loaded personnel
		/// record, a reload of personnel as of the month's last day, and then the classification
		/// taken from that record's first RigheInquadramento entry.
		/// </summary>
		private void SetInquadramento()
		{
			if (!string.IsNullOrEmpty(Entity.Operaio) && Entity.PersonaleEDI != null && Entity.PersonaleEDI.IsValid)
			{				
				Entity.SetDefaultContoAnaliticoCOM(AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, null, null, TipoMovimentoAnalitico.Manodopera, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, TipoRipartoAnalitico.Costo));
				Entity.SetDefaultContoAnaliticoCdC(AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, null, null, TipoMovimentoAnalitico.Manodopera, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, TipoRipartoAnalitico.Costo));
			}
			if (!string.IsNullOrEmpty(Entity.Operaio) && Entity.Anno > 0 && Entity.Mese != RicorrenzaAnnualeMese.Nessuno)
			{
				Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, Entity.Operaio, DateUtility.UltimoGiornoMese((int)Entity.Mese, Entity.Anno)));
			}
			if (Entity.PersonaleEDI.RigheInquadramento != null && Entity.PersonaleEDI.RigheInquadramento.Count() != 0)
			{
				Entity.SetInquadramento(AlbeTorTimeSheet.GetInquadramento(mServerCommand.AlbeTor, Entity.PersonaleEDI.RigheInquadramento[0].IdInquadramento));
			}
		}
		/// <summary>
		/// Stores the period summary from the server and, when it carries default rows, builds one
		/// automatic detail row per server result, ordered by commessa, then rebuilds the
		/// summaries.
		/// </summary>
		private void SetRiepilogoOre(RiepilogoOre riepilogoOre)
		{
			Entity.SetRiepilogoOre(riepilogoOre, true);
			if (Entity.RiepilogoOreEDI != null && Entity.RiepilogoOreEDI.IsValid && Entity.RiepilogoOreEDI.RigheTimesheetDefault.Count > 0)
			{
				TimeSheetRigheParamEntity righeRieogoOre = new TimeSheetRigheParamEntity();
				righeRieogoOre.RigheDefault = Entity.RiepilogoOreEDI.RigheTimesheetDefault.OrderBy(p => p.Commessa).ToList();
				righeRieogoOre.Operaio = Entity.Operaio;
				righeRieogoOre.DataFine = Entity.DataFine;
				var righeTimeSheetResult = AlbeTorTimeSheet.GetRigheTimeSheetResult(mServerCommand.AlbeTor, righeRieogoOre);
				foreach (var riga in righeTimeSheetResult)
				{
					RigaTimeSheet rigaTimeSheet = Entity.RigheTimeSheet.CreateRow();
					// Every default row is dated on the period's first working day.
					rigaTimeSheet.Data = Entity.GetPrimoGiornoLavorativo();
					rigaTimeSheet.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(rigaTimeSheet.Data);
					rigaTimeSheet.CanEdit = true;
					rigaTimeSheet.RigaAutomatica = true;
					Entity.SetRigaTimeSheet(rigaTimeSheet, riga);
					// The flag is set again after SetRigaTimeSheet, so the row ends up automatic
					// whatever that call assigns. RigheTotaliTimeSheet_BeforeDelete then refuses
					// to delete it.
					rigaTimeSheet.RigaAutomatica = true;
					Entity.RigheTotaliTimeSheet.Add(rigaTimeSheet);
				}
				Entity.PopolaListaRiepilogo(true, true);
			}
		}

		/// <summary>
		/// Called from SetDefaultSlaveFromTesta on each detail change except RegimeOrario. With no
		/// regime, the cost is labour cost plus one hundredth of it: 20 gives 20.2. With a regime,
		/// the entity applies the regime's multiplier.
		/// </summary>
		protected virtual void SetCostoUnitario(RigaTimeSheet rigaTimeSheet)
		{
			if (string.IsNullOrEmpty(rigaTimeSheet.RegimeOrario))
			{
				rigaTimeSheet.CostoUnitario = Entity.PersonaleEDI.CostoManodopera + (Entity.PersonaleEDI.CostoManodopera / 100);
			}
			else
			{
				RegimeOrario regimeOrario = AlbeTorTimeSheet.GetRegimeOrario(mServerCommand.AlbeTor, rigaTimeSheet.RegimeOrario);
				Entity.SetCostoUnitario(rigaTimeSheet, regimeOrario.CodRegimeOrario, regimeOrario.Moltiplicatore);
			}
			Entity.SetCostoVB(rigaTimeSheet);
		}

		/// <summary>
		/// Dates outside the period are rejected and restored. For a March period, 2 April reverts
		/// to the old value and the method returns without recomputing regime totals.
		/// </summary>
		protected virtual void OnDataSlaveChanged_Data(RigaTimeSheet rigaTimeSheet, DataSlaveChangedEventArgs e, MessageList messageList)
		{
			if (!DBHelper.IsNullDate(rigaTimeSheet.Data) && !(rigaTimeSheet.Data >= Entity.DataInizio && rigaTimeSheet.Data <= Entity.DataFine))
			{
				messageList.Add(new MessageItem("La Data deve essere compresa tra le date di inizio e fine"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messageList);
				rigaTimeSheet.Data = (DateTime)e.OldValue;
				return;
			}

			// A valid date rebuilds the summaries and sets the short weekday name. A cleared date
			// empties the weekday. Regime totals are recomputed in both cases.
			if (!DBHelper.IsNullDate(rigaTimeSheet.Data))
			{
				this.RunWithoutNotification(() =>
				{
					Entity.PopolaListaRiepilogo(true, true);
				});
				rigaTimeSheet.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(rigaTimeSheet.Data);
			}
			else
			{
				rigaTimeSheet.GiornoSettimana = string.Empty;
			}
			Entity.SetTotaliRegime();
		}

		/// <summary>
		/// Accounts are looked up only for the kinds of movement the causale generates, using the
		/// row's work centre, internal work and role together with the personnel code.
		/// </summary>
		protected virtual void SetContiAnalitici(RigaTimeSheet rigaTimeSheet)
		{
			if (Entity.CausaleMovimentoAnaliticoEDI != null)
			{
				if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa)
				{
					DefaultContoAnalitico contoCommessa = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, rigaTimeSheet.CentroLavoro, rigaTimeSheet.LavorazioneInterna, TipoMovimentoAnalitico.Manodopera, null, null, Entity.PersonaleEDI.CodicePersonale, rigaTimeSheet.Ruolo, TipoRipartoAnalitico.Costo);
					rigaTimeSheet.ContoAnaliticoCommessa = contoCommessa.Conto;
				}
				if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto)
				{
					DefaultContoAnalitico contoCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, rigaTimeSheet.CentroLavoro, rigaTimeSheet.LavorazioneInterna, TipoMovimentoAnalitico.Manodopera, null, null, Entity.PersonaleEDI.CodicePersonale, rigaTimeSheet.Ruolo, TipoRipartoAnalitico.Costo);
					rigaTimeSheet.ContoAnaliticoCdc = contoCDC.Conto;
				}
			}
		}

		/// <summary>
		/// Fills empty row fields from the header personnel and default accounts, skipping the
		/// field being edited so the user's value is not replaced. The regime default and unit cost
		/// are reapplied on every change except a RegimeOrario edit.
		/// </summary>
		private void SetDefaultSlaveFromTesta(RigaTimeSheet rigaTimeSheet, DataSlaveChangedEventArgs e)
		{
			if (e.Property != "CentroLavoro" && string.IsNullOrEmpty(rigaTimeSheet.CentroLavoro))
			{
				rigaTimeSheet.CentroLavoro = Entity.PersonaleEDI.CentroLavoro;
			}
			if (e.Property != "RegimeOrario")
			{
				Entity.SetDefaultRegimeOrario(rigaTimeSheet);
				SetCostoUnitario(rigaTimeSheet);
			}
			if (e.Property != "Ruolo" && string.IsNullOrEmpty(rigaTimeSheet.Ruolo))
			{
				rigaTimeSheet.Ruolo = Entity.PersonaleEDI.Ruolo;
			}
			if (e.Property != "ContoAnaliticoCommessa" && string.IsNullOrEmpty(rigaTimeSheet.ContoAnaliticoCommessa))
			{
				rigaTimeSheet.ContoAnaliticoCommessa = Entity.DefaultContoAnaliticoCOM.Conto;
			}
			if (e.Property != "ContoAnaliticoCdc" && string.IsNullOrEmpty(rigaTimeSheet.ContoAnaliticoCdc))
			{
				rigaTimeSheet.ContoAnaliticoCdc = Entity.DefaultContoAnaliticoCdC.Conto;
			}
		}

		/// <summary>
		/// Requires an operator and both period dates; otherwise nothing is checked or loaded.
		/// </summary>
		private void CheckImpostazioni(DataChangedEventArgs e)
		{
			MessageList messageList = new MessageList();

			if (!string.IsNullOrEmpty(this.Entity.Operaio) && !DBHelper.IsNullDate(this.Entity.DataInizio) && !DBHelper.IsNullDate(this.Entity.DataFine))
			{
				// When the employee's last job classification date falls before the end of the
				// period, the changed field is set back to its previous value and nothing is loaded.
				if (Entity.PersonaleEDI.UltimaDataInquadramento < Entity.DataFine)
				{
					messageList.Add(new MessageItem("Non esiste un inquadramento per il periodo impostato"));
					ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messageList);
					ResetValore(e);
					return;
				}

				// The flag tells the server whether the card is new. An existing timesheet for the
				// same operator and period restores the changed field, and otherwise the default
				// rows are loaded through SetRiepilogoOre.
				var riepilogoOre = AlbeTorTimeSheet.GetRiepilogoOre(mServerCommand.AlbeTor, this.Entity.Operaio, this.Entity.DataInizio, this.Entity.DataFine, this.Entity.EntityState == CardEntityState.Added);
				if (riepilogoOre.PeriodoPresente)
				{
					messageList.Add(new MessageItem("Esiste già un TimeSheet per questo periodo!"));
					ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messageList);
					ResetValore(e);
					return;
				}
				else
				{
					SetRiepilogoOre(riepilogoOre);
				}
			}
		}

		/// <summary>
		/// Uses reflection to set the entity property named by e.Property back to e.OldValue. The
		/// event's property name must match a public entity property for this to work.
		/// </summary>
		private void ResetValore(DataChangedEventArgs e)
		{
			RunWithoutNotification(() => { (Entity.GetType().GetRuntimeProperty(e.Property)).SetValue(Entity, e.OldValue); });
		}

		/// <summary>
		/// Only warns; the hours stay. The limit 86400 is 24 times 3600, so GetOreLavorateNelGiorno
		/// is compared in seconds.
		/// </summary>
		private void CheckOreLavorateNelGiorno(DateTime data, DataSlaveChangedEventArgs e, MessageList messageList)
		{
			if (Entity.GetOreLavorateNelGiorno(data) > 86400)
			{
				messageList.Add(new MessageItem("Sono state Lavorate più di 24 ore nel giorno {0}", -1, MessageType.Warning, data.ToString("dd/MM/yyyy")));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messageList);
			}
		}
	}
}
