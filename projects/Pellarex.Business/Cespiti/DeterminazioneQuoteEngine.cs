/*
 * Computes, edits and saves the depreciation quotas of fixed assets for one fiscal year, in one of
 * three books chosen by Entity.TipoCalcolo: fiscal, civil or financial. A Refresh runs a stored
 * procedure that fills a temp table of rows for the book and a second temp table of exhausted
 * assets. Each per-row action then reads the rows whose IsSelected is not 0 from the book's temp
 * table and rewrites their quota, percentage, residual and type fields. It writes them back,
 * refreshes the entity's table and returns that table with the book's quota total. Save hands only
 * the rows the temp table marks with state 2 to the data layer. Per-row actions therefore depend
 * on an earlier Refresh having created the temp table, and CheckEntity adds a warning when no row
 * is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Cespiti;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// Action view engine for the depreciation quota screen. Every action works on the temp tables
	/// held by DeterminazioneQuoteEntity, and the selected book decides which of them is used.
	/// </summary>
	public class DeterminazioneQuoteEngine : ActionViewEngineBase
	{
		/// <summary>
		/// Protected, so the engine is only created through a subclass or the framework; itemName
		/// goes unchanged to the base engine.
		/// </summary>
		protected DeterminazioneQuoteEngine(string itemName) : base(itemName)
		{ }

		/// <summary>
		/// Typed view of the base field mEntity; it throws an invalid cast if the base holds any
		/// other entity type.
		/// </summary>
		protected DeterminazioneQuoteEntity Entity
		{
			get { return (DeterminazioneQuoteEntity)mEntity; }
		}

		/// <summary>
		/// Loads the screen defaults after the base read: the company asset parameters, the fiscal
		/// year that contains the user's application date, the fiscal book and the all-assets
		/// filter.
		/// </summary>
		protected override AbstractActionViewEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			ParametriAziendaCespiti tempPars = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);
			Entity.SetParametriAziendaCespiti(tempPars);

			// The year is looked up by date, so it follows the user's application date and not the
			// calendar date.
			Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
			Entity.Esercizio = esercizioCorrente.CodiceEsercizio;
			// When that year's depreciation is already marked as done, the year is set back to 0
			// instead of keeping its code.
			if (esercizioCorrente.AmmortamentoEffettuato) 
			{
				Entity.Esercizio = 0;
			}
			// The screen always opens on the fiscal book and on all depreciation types, whatever
			// was chosen before.
			Entity.TipoCalcolo = TipoQuoteCespiti.Fiscali;
			Entity.TipologiaAmmortamento = TipoAmmortamento.TuttiICespiti;
			return Entity;
		}

		protected override void CheckEntity(MessageList messageList, string action)
		{
			base.CheckEntity(messageList, action);
			// Only the actions that rewrite selected rows need at least one selected row; Refresh
			// and Save are left out because they work on the whole table.
			if (action.Equals("CalcolaQuote") || action.Equals("Sospendi") || action.Equals("Esaurisci")
				|| action.Equals("Integrale") || action.Equals("AzzeraQuote") || action.Equals("Copia")) {
				CheckRigheSelezionate(messageList);
			}
		}

		/// <summary>
		/// Dispatches a screen action by name; unknown names fall through and return an empty
		/// ResultEntity. All row actions share one DataDB and one parameter set created here.
		/// </summary>
		protected override ResultEntity Action(String actionName)
		{
			ResultEntity result = new ResultEntity();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters pars = new DataParameters();

			// @NonSelezionato is 0, so the "IsSelected <> @NonSelezionato" filter used by every
			// row action keeps only ticked rows.
			pars.Add(new DataParameter("@NonSelezionato", DataType.Int, (short)0));
			switch (actionName) {
				case "Refresh":
					LeggiCespitiDaAmmortizzare(result, actionName);
					break;
				case "CalcolaQuote":
					ApplicaAmmortamentoOrdinario(result, db, pars);
					break;
				case "Sospendi":
					ApplicaAmmortamentoSospeso(result, db, pars);
					break;
				case "Esaurisci":
					ApplicaAmmortamentoAEsaurimento(result, db, pars);
					break;
				case "Integrale":
					ApplicaAmmortamentoIntegrale(result, db, pars);
					break;
				case "AzzeraQuote":
					AzzeraQuote(result, db, pars);
					break;
				case "Copia":
					CopiaQuote(result, db, pars);
					break;
				case "Save":
					// The check only adds an informational message; saving goes on even when rows
					// have a zero quota.
					ControlloQuoteAmmortamento(result);
					// Only the book currently selected is saved; if its temp table was never
					// created by a Refresh, nothing is written.
					switch (Entity.TipoCalcolo) {
						case TipoQuoteCespiti.Fiscali:
							if (Entity.RigheQuoteFiscali != null) 
							{
								UpdateQuoteFiscali(db);
							}
							break;
						case TipoQuoteCespiti.Civilistiche:
							if (Entity.RigheQuoteCivilistiche != null) 
							{
								UpdateQuoteCivilistiche(db);
							}
							break;
						case TipoQuoteCespiti.Finanziarie:
							if (Entity.RigheQuoteFinanziarie != null)
							{
								UpdateQuoteFinanziarie(db);
							}
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
			return result;
		}

		/// <summary>
		/// Copies the fiscal quota, percentage and lost quota of the same asset and year from
		/// CSPCespitiQuote into the selected civil rows, marking them as Copiato. It always works
		/// on the civil temp table, whatever book is selected.
		/// </summary>
		private void CopiaQuote(ResultEntity result, DataDB db, DataParameters pars)
		{
			List<RigaQuoteCivilistiche> righeCivilistiche = db.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
			if (righeCivilistiche.Count > 0) {
				// If any selected row is suspended, no row is copied at all and an error message
				// is added; the rows are still written back and returned below.
				if (righeCivilistiche.Where(a => a.TipologiaAmmortamento == TipoAmmortamento.AmmortamentoSospeso).ToList().Count > 0) {
					result.MessageList.Add(new MessageItem("Sono stati selezionati dei cespiti con ammortamento sospeso. Non è possibile calcolarne l'ammortamento civilistico. Togliere la sospensione dalle quote fiscali", -1));
				} else {
					foreach (RigaQuoteCivilistiche rigaCivilistica in righeCivilistiche) {
						CespitiDataLayer cespitiCivilisticaDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
						DatiStoriciCespite datiStoricoCespite = cespitiCivilisticaDataLayer.GetDatiStorici(rigaCivilistica.Cespite, rigaCivilistica.Esercizio);
						decimal acqCiv = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaCivilistica.Cespite).CostoStoricoAcquisto;
						ParametriQuoteAmmortamento parametri = Entity.RecuperaParametriQuote(AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaCivilistica.Cespite), null, null, null);

						// The asset code is embedded in the SQL with single quotes doubled, and a
						// null code becomes an empty string; the year is numeric and is formatted
						// as is.
						String strSql = string.Format(
						@"SELECT QuotaAmmortamento, PercAmmtoEs, QuotaPersa
                                FROM CSPCespitiQuote                        
                                WHERE CodCespite = '{0}' AND Esercizio = {1}", (rigaCivilistica.Cespite ?? string.Empty).Replace("'", "''"), rigaCivilistica.Esercizio);

						DataTable tabRigaFiscale = new DataTable();
						db.ExecuteRead(tabRigaFiscale, strSql);
						// A civil row with no matching fiscal quota keeps its current values and
						// type.
						if (tabRigaFiscale.Rows.Count > 0) 
						{
							rigaCivilistica.QuotaAmmortamentoCivilistica = tabRigaFiscale.Rows[0].Field<decimal>("QuotaAmmortamento");
							rigaCivilistica.PercentualeCivilistica = tabRigaFiscale.Rows[0].Field<decimal>("PercAmmtoEs");
							rigaCivilistica.TipologiaAmmortamento = TipoAmmortamento.Copiato;
							// The current balance residual is the civil residual minus the copied
							// quota, for example 1000 − 200 = 800.
							rigaCivilistica.ResiduoBilAttuale = rigaCivilistica.ValoreResiduoCivilistico - rigaCivilistica.QuotaAmmortamentoCivilistica;
							rigaCivilistica.QuotaPersa = tabRigaFiscale.Rows[0].Field<decimal>("QuotaPersa");
						}
					}
				}
			}
			// Runs even when nothing was copied, so the refresh and the total below always reflect
			// the current temp table.
			db.ExecuteUpdate(righeCivilistiche, "SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName);
			Refresh(Entity.RigheQuoteCivilistiche);
			result.Data.Add(Entity.RigheQuoteCivilistiche);
			// The total is recomputed over every row of the temp table, not only the selected
			// ones.
			result.Data.Add("TotaleCivilistiche", CalcolaTotaliQuoteCivilistiche(db));
		}

		/// <summary>
		/// Scans the in-memory rows of the selected book and stops at the first row that has a zero
		/// quota and is not suspended. For example, a row with quota 0 and AmmortamentoSospeso
		/// false raises the message, while the same row with suspension set does not.
		/// </summary>
		private void ControlloQuoteAmmortamento(ResultEntity result)
		{
			Boolean quoteNonImpostate = false;
			switch (Entity.TipoCalcolo) {
				case TipoQuoteCespiti.Fiscali:
					if (Entity.RigheQuoteFiscali != null) {
						foreach (RigaQuoteFiscali riga in Entity.RigheQuoteFiscali) {
							if (riga.QuotaAmmortamentoOrdinario == 0 && !riga.AmmortamentoSospeso) {
								quoteNonImpostate = true;
								break;
							}
						}
					}
					break;
				case TipoQuoteCespiti.Civilistiche:
					if (Entity.RigheQuoteCivilistiche != null) {
						foreach (RigaQuoteCivilistiche riga in Entity.RigheQuoteCivilistiche) {
							if (riga.QuotaAmmortamentoCivilistica == 0 && !riga.AmmortamentoCivilisticoSospeso) {
								quoteNonImpostate = true;
								break;
							}
						}
					}
					break;
				case TipoQuoteCespiti.Finanziarie:
					if (Entity.RigheQuoteFinanziarie != null) {
						foreach (RigaQuoteFinanziarie riga in Entity.RigheQuoteFinanziarie) {
							if (riga.QuotaAmmortamentoFinanziario == 0 && !riga.AmmortamentoSospeso) {
								quoteNonImpostate = true;
								break;
							}
						}
					}
					break;
				default:
					break;
			}

			// The message is of type Info, so it reports the state without stopping the save.
			if (quoteNonImpostate) {
				result.MessageList.Add(new MessageItem("Salvataggio avvenuto con successo anche se ci sono righe senza l'indicazione della quota di ammortamento.", -1, MessageType.Info));
			}
		}

		/// <summary>
		/// Clears the quota of the selected rows in the current book and restores the residual to
		/// the starting residual value. The suspended rows are left untouched.
		/// </summary>
		private void AzzeraQuote(ResultEntity result, DataDB db, DataParameters pars)
		{
			switch (Entity.TipoCalcolo) {
				case TipoQuoteCespiti.Fiscali:
					List<RigaQuoteFiscali> righeFiscali = db.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + Entity.RigheQuoteFiscali.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFiscali.Count > 0) {
						// Suspended rows are filtered out, so they keep their zero quota and their
						// suspension flag.
						foreach (RigaQuoteFiscali rigaFiscale in from a in righeFiscali where a.TipologiaAmmortamento != TipoAmmortamento.AmmortamentoSospeso select a) {
							rigaFiscale.QuotaAmmortamentoOrdinario = 0;
							rigaFiscale.PercentualeFiscale = 0;
							rigaFiscale.AmmortamentoSospeso = false;
							// With the quota cleared, the residual left after this year equals the
							// residual before it.
							rigaFiscale.Residuo = rigaFiscale.ValoreResiduoFiscale;
							rigaFiscale.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
						}
					}
					db.ExecuteUpdate(righeFiscali, "SELECT * FROM " + Entity.RigheQuoteFiscali.TableName);
					Refresh(Entity.RigheQuoteFiscali);
					result.Data.Add(Entity.RigheQuoteFiscali);
					result.Data.Add("TotaleFiscale", CalcolaTotaliQuoteFiscali(db));
					break;
				case TipoQuoteCespiti.Civilistiche:
					List<RigaQuoteCivilistiche> righeCivilistiche = db.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeCivilistiche.Count > 0) {
						foreach (RigaQuoteCivilistiche rigaCiv in from a in righeCivilistiche where a.TipologiaAmmortamento != TipoAmmortamento.AmmortamentoSospeso select a) {
							// The asset record is read only to get its purchase date, which
							// becomes the end of the current useful life when the days are
							// cleared.
							CespitiInAmmortamento cespiteInAmmortamento = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaCiv.Cespite);
							rigaCiv.QuotaAmmortamentoCivilistica = 0;
							rigaCiv.PercentualeCivilistica = 0;
							rigaCiv.NrGGEsercizio = 0;
							rigaCiv.DataFineVitaUtileCorrente = cespiteInAmmortamento.DataAcquisto;
							rigaCiv.ResiduoBilAttuale = rigaCiv.ValoreResiduoCivilistico;
							rigaCiv.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
						}

					}
					db.ExecuteUpdate(righeCivilistiche, "SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName); 
					Refresh(Entity.RigheQuoteCivilistiche);
					result.Data.Add(Entity.RigheQuoteCivilistiche);
					result.Data.Add("TotaleCivilistiche", CalcolaTotaliQuoteCivilistiche(db));
					break;
				case TipoQuoteCespiti.Finanziarie:
					List<RigaQuoteFinanziarie> righeFinanziarie = db.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFinanziarie.Count > 0) {
						// Financial rows have no percentage field, so only the quota, suspension,
						// residual and type are reset.
						foreach (RigaQuoteFinanziarie rigaFin in from a in righeFinanziarie where a.TipologiaAmmortamento != TipoAmmortamento.AmmortamentoSospeso select a) {
							rigaFin.QuotaAmmortamentoFinanziario = 0;
							rigaFin.AmmortamentoSospeso = false;
							rigaFin.Residuo = rigaFin.ValoreResiduoFinanziario;
							rigaFin.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
						}

					}
					db.ExecuteUpdate(righeFinanziarie, "SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName);
					Refresh(Entity.RigheQuoteFinanziarie);
					result.Data.Add(Entity.RigheQuoteFinanziarie);
					result.Data.Add("TotaleFinanziario", CalcolaTotaliQuoteFinanziarie(db));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Asks the data layer for the ordinary quota of each selected row, using parameters the
		/// entity builds from the asset record. The returned quota, percentage, residual, type and
		/// flags are copied onto the row. A null result leaves that row as it was.
		/// </summary>
		private void ApplicaAmmortamentoOrdinario(ResultEntity result, DataDB db, DataParameters pars)
		{
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			CespitiInAmmortamento CiA;
			ParametriQuoteAmmortamento parametri;

			switch (Entity.TipoCalcolo ) {
				case TipoQuoteCespiti.Fiscali:
					List<RigaQuoteFiscali> righeFiscali = db.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + Entity.RigheQuoteFiscali.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFiscali.Count > 0) {
						foreach (RigaQuoteFiscali rigaFiscale in righeFiscali) {
							CiA = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaFiscale.Cespite);
							parametri = Entity.RecuperaParametriQuote(CiA);
							RigaQuoteFiscali risultatQuotaFiscale = cespitiDataLayer.CalcolaQuoteAmmortamentoFiscaleEsercizio<RigaQuoteFiscali>(parametri, true);
							if (risultatQuotaFiscale != null) {
								rigaFiscale.QuotaAmmortamentoOrdinario = risultatQuotaFiscale.QuotaAmmortamentoOrdinario;
								rigaFiscale.PercentualeFiscale = risultatQuotaFiscale.PercentualeFiscale;
								rigaFiscale.ValoreResiduoFiscale = risultatQuotaFiscale.ValoreResiduoFiscale;
								rigaFiscale.TipologiaAmmortamento = risultatQuotaFiscale.TipologiaAmmortamento;
								rigaFiscale.AmmortamentoSospeso = risultatQuotaFiscale.AmmortamentoSospeso;
								// The residual after this year is the returned residual minus the
								// returned quota, for example 5000 − 1000 = 4000.
								rigaFiscale.Residuo = risultatQuotaFiscale.ValoreResiduoFiscale - risultatQuotaFiscale.QuotaAmmortamentoOrdinario;
								rigaFiscale.QuotaPersa = risultatQuotaFiscale.QuotaPersa;
							}
						}
					}
					db.ExecuteUpdate(righeFiscali, "SELECT * FROM " + Entity.RigheQuoteFiscali.TableName);
					Refresh(Entity.RigheQuoteFiscali);
					result.Data.Add(Entity.RigheQuoteFiscali);
					result.Data.Add("TotaleFiscale", CalcolaTotaliQuoteFiscali(db));
					break;
				case TipoQuoteCespiti.Civilistiche:
					List<RigaQuoteCivilistiche> righeCivilistiche = db.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeCivilistiche.Count > 0) 
					{
						// As in CopiaQuote, one suspended row among the selected ones blocks the
						// civil calculation for all of them and adds an error message.
						if (righeCivilistiche.Where(a => a.TipologiaAmmortamento == TipoAmmortamento.AmmortamentoSospeso).ToList().Count > 0) 
						{
							result.MessageList.Add(new MessageItem("Sono stati selezionati dei cespiti con ammortamento sospeso. Non è possibile calcolarne l'ammortamento civilistico. Togliere la sospensione dalle quote fiscali", -1));
						} 
						else 
						{
							foreach (RigaQuoteCivilistiche rigaCivilistica in righeCivilistiche) 
							{
								CiA = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaCivilistica.Cespite);
								parametri = Entity.RecuperaParametriQuote(CiA);
								RigaQuoteCivilistiche risultatQuotaCivilistica = cespitiDataLayer.CalcolaQuoteAmmortamentoCivilisticoEsercizio<RigaQuoteCivilistiche>(parametri, true);
								if (risultatQuotaCivilistica != null) 
								{
									rigaCivilistica.QuotaAmmortamentoCivilistica = risultatQuotaCivilistica.QuotaAmmortamentoCivilistica;
									rigaCivilistica.PercentualeCivilistica = risultatQuotaCivilistica.PercentualeCivilistica;
									rigaCivilistica.ValoreResiduoCivilistico = risultatQuotaCivilistica.ValoreResiduoCivilistico;
									rigaCivilistica.TipologiaAmmortamento = risultatQuotaCivilistica.TipologiaAmmortamento;
									// Civil rows also take the number of days depreciated in the
									// year and the new end of the current useful life from the
									// result.
									rigaCivilistica.NrGGEsercizio = risultatQuotaCivilistica.NrGGEsercizio;
									rigaCivilistica.DataFineVitaUtileCorrente = risultatQuotaCivilistica.DataFineVitaUtileCorrente;
									rigaCivilistica.ResiduoBilAttuale = risultatQuotaCivilistica.ValoreResiduoCivilistico - risultatQuotaCivilistica.QuotaAmmortamentoCivilistica;
									rigaCivilistica.QuotaPersa = risultatQuotaCivilistica.QuotaPersa;
								}
							}
						}
					}
					db.ExecuteUpdate(righeCivilistiche, "SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName);
					Refresh(Entity.RigheQuoteCivilistiche);
					result.Data.Add(Entity.RigheQuoteCivilistiche);
					result.Data.Add("TotaleCivilistiche", CalcolaTotaliQuoteCivilistiche(db));
					break;
				case TipoQuoteCespiti.Finanziarie:
					List<RigaQuoteFinanziarie> righeFinanziarie = db.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFinanziarie.Count > 0) {
						foreach (RigaQuoteFinanziarie rigafinanziaria in righeFinanziarie) {
							CiA = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigafinanziaria.Cespite);
							parametri = Entity.RecuperaParametriQuote(CiA);
							// The financial result carries no percentage and no lost quota, so
							// only the quota, residual, type and suspension are copied.
							RigaQuoteFinanziarie risultatQuotaFinanziaria = cespitiDataLayer.CalcolaQuoteAmmortamentoFinanzarioEsercizio<RigaQuoteFinanziarie>(parametri ,true);
							if (risultatQuotaFinanziaria != null) {
								rigafinanziaria.QuotaAmmortamentoFinanziario = risultatQuotaFinanziaria.QuotaAmmortamentoFinanziario;
								rigafinanziaria.ValoreResiduoFinanziario = risultatQuotaFinanziaria.ValoreResiduoFinanziario;
								rigafinanziaria.TipologiaAmmortamento = risultatQuotaFinanziaria.TipologiaAmmortamento;
								rigafinanziaria.AmmortamentoSospeso = risultatQuotaFinanziaria.AmmortamentoSospeso;
								rigafinanziaria.Residuo = risultatQuotaFinanziaria.ValoreResiduoFinanziario - risultatQuotaFinanziaria.QuotaAmmortamentoFinanziario;
							}
						}
					}
					db.ExecuteUpdate(righeFinanziarie, "SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName);
					Refresh(Entity.RigheQuoteFinanziarie);
					result.Data.Add(Entity.RigheQuoteFinanziarie);
					result.Data.Add("TotaleFinanziario", CalcolaTotaliQuoteFinanziarie(db));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Marks the selected rows as suspended, with a zero quota and percentage, and recomputes
		/// the residual from the historical data of the asset for that year. Only the fiscal and
		/// financial books have a case here; the civil book falls to default and gets an empty
		/// result.
		/// </summary>
		private void ApplicaAmmortamentoSospeso(ResultEntity result, DataDB db, DataParameters pars)
		{
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

			switch (Entity.TipoCalcolo ) {
				case TipoQuoteCespiti.Fiscali:
					List<RigaQuoteFiscali> righeFiscali = db.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + Entity.RigheQuoteFiscali.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFiscali.Count > 0) {

						foreach (RigaQuoteFiscali rigaFiscale in righeFiscali) {
							rigaFiscale.QuotaAmmortamentoOrdinario = 0;
							rigaFiscale.PercentualeFiscale = 0;
							rigaFiscale.AmmortamentoSospeso = true;
							rigaFiscale.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
							// The residual is rebuilt from cost, non-depreciable cost, disposed
							// fund, fund change and the stored historical data, not taken from the
							// row's current residual.
							rigaFiscale.Residuo = UtilityCespiti.CalcolaValoreResiduoFiscale(
								rigaFiscale.CostoStorico,
								rigaFiscale.CostoStoricoNonAmmortizzabile,
								rigaFiscale.FondoDismesso,
								rigaFiscale.VariazioneFondo,
								cespitiDataLayer.GetDatiStorici(rigaFiscale.Cespite, rigaFiscale.Esercizio));
						}

					}
					db.ExecuteUpdate(righeFiscali, "SELECT * FROM " + Entity.RigheQuoteFiscali.TableName);
					Refresh(Entity.RigheQuoteFiscali);
					result.Data.Add(Entity.RigheQuoteFiscali);
					result.Data.Add("TotaleFiscale", CalcolaTotaliQuoteFiscali(db));
					break;
				case TipoQuoteCespiti.Finanziarie:
					List<RigaQuoteFinanziarie> righeFinanziarie = db.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFinanziarie.Count > 0) {

						foreach (RigaQuoteFinanziarie rigaFinanziaria in righeFinanziarie) {
							rigaFinanziaria.QuotaAmmortamentoFinanziario = 0;
							rigaFinanziaria.AmmortamentoSospeso = true;
							rigaFinanziaria.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
							DatiStoriciCespite datiStorici = cespitiDataLayer.GetDatiStorici(rigaFinanziaria.Cespite, rigaFinanziaria.Esercizio);
							// The financial residual is based on the current civil historical
							// cost, which is derived from the row's cost and the stored historical
							// cost.
							decimal costoStoricoCorrenteCivilistico = UtilityCespiti.CalcolaCostoStoricoCorrenteCivilistico(rigaFinanziaria.CostoStorico, datiStorici.CostoStorico);
							rigaFinanziaria.Residuo = UtilityCespiti.CalcolaValoreResiduoFinanziario(costoStoricoCorrenteCivilistico,
								rigaFinanziaria.ContributoConcedente,
								rigaFinanziaria.FondoDismesso,
								rigaFinanziaria.VariazioneFondo,
								datiStorici);
						}

					}
					db.ExecuteUpdate(righeFinanziarie, "SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName);
					Refresh(Entity.RigheQuoteFinanziarie);
					result.Data.Add(Entity.RigheQuoteFinanziarie);
					result.Data.Add("TotaleFinanziario", CalcolaTotaliQuoteFinanziarie(db));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Exhaustion entry point: with integrale false, every selected row is depreciated by its
		/// whole residual.
		/// </summary>
		private void ApplicaAmmortamentoAEsaurimento(ResultEntity result, DataDB db, DataParameters pars)
		{
			ApplicaAmmortamentoAEsaurimento(result, db, pars, false);
		}

		/// <summary>
		/// Shared by Esaurisci and Integrale. When integrale is false, every selected row takes its
		/// full residual as the quota. When it is true, only the rows whose unit cost is below the
		/// company's ImportoAmmtoIntegrale do so. The other rows are reset to a zero quota with
		/// type Nessuno.
		/// </summary>
		private void ApplicaAmmortamentoAEsaurimento(ResultEntity result, DataDB db, DataParameters pars, bool integrale)
		{
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			bool flagIntegrale;
			CespitiInAmmortamento CiA;
			ParametriQuoteAmmortamento parametri;
			// The integral threshold comes from the company asset parameters, read again here
			// rather than taken from the entity.
			ParametriAziendaCespiti parAziendaCespiti = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);

			switch (Entity.TipoCalcolo ) {
				case TipoQuoteCespiti.Fiscali:
					List<RigaQuoteFiscali> righeFiscali = db.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + Entity.RigheQuoteFiscali.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFiscali.Count > 0) {

						foreach (RigaQuoteFiscali rigaFiscale in righeFiscali) {
							if (integrale) {
								// The quantity test comes first, so a zero quantity never
								// qualifies and never divides. For example, a cost of 1200 over 3
								// units gives 400, which qualifies if the threshold is above 400.
								flagIntegrale = (rigaFiscale.QuantitaCorrente != 0 && (rigaFiscale.CostoStoricoVisualizzato / rigaFiscale.QuantitaCorrente) < parAziendaCespiti.ImportoAmmtoIntegrale);
							} else {
								flagIntegrale = true;
							}
							if (flagIntegrale) {
								// The quota becomes the whole residual, so the residual after the
								// year is 0.
								rigaFiscale.QuotaAmmortamentoOrdinario = rigaFiscale.ValoreResiduoFiscale;
								rigaFiscale.PercentualeFiscale = UtilityCespiti.CalcolaPercentuale(rigaFiscale.QuotaAmmortamentoOrdinario, rigaFiscale.CostoStoricoVisualizzato);
								rigaFiscale.Residuo = 0;
								rigaFiscale.TipologiaAmmortamento = integrale ? TipoAmmortamento.Integrale : TipoAmmortamento.AmmortamentoAEsaurimento;
								rigaFiscale.AmmortamentoSospeso = false;
							}else if(integrale)
							{				
								rigaFiscale.QuotaAmmortamentoOrdinario = 0;
								rigaFiscale.PercentualeFiscale = 0;
								// Since the quota was just set to 0, the residual equals the
								// starting residual.
								rigaFiscale.Residuo = rigaFiscale.ValoreResiduoFiscale - rigaFiscale.QuotaAmmortamentoOrdinario;
								rigaFiscale.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
								rigaFiscale.AmmortamentoSospeso = false;
							}
						}
					}
					db.ExecuteUpdate(righeFiscali, "SELECT * FROM " + Entity.RigheQuoteFiscali.TableName);
					Refresh(Entity.RigheQuoteFiscali);
					result.Data.Add(Entity.RigheQuoteFiscali);
					result.Data.Add("TotaleFiscale", CalcolaTotaliQuoteFiscali(db));
					break;
				case TipoQuoteCespiti.Civilistiche:
					List<RigaQuoteCivilistiche> righeCivilistiche = db.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeCivilistiche.Count > 0) {
						foreach (RigaQuoteCivilistiche rigaCivilistica in righeCivilistiche) {
							CiA = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaCivilistica.Cespite);
							if (integrale) {
								// The civil book compares the civil historical cost, not the
								// displayed cost, with the threshold.
								flagIntegrale = (rigaCivilistica.QuantitaCorrente != 0 && (rigaCivilistica.CostoStoricoCivilistico / rigaCivilistica.QuantitaCorrente) < parAziendaCespiti.ImportoAmmtoIntegrale);
							} else {
								flagIntegrale = true;
							}
							if (flagIntegrale) {
								rigaCivilistica.QuotaAmmortamentoCivilistica = rigaCivilistica.ValoreResiduoCivilistico;
								rigaCivilistica.TipologiaAmmortamento = integrale ? TipoAmmortamento.Integrale : TipoAmmortamento.AmmortamentoAEsaurimento;
								// For assets handled by useful life, the quota is turned into days
								// of life used. If that exceeds the days of the year, the days are
								// capped at the year's length and the quota is recomputed. The row
								// is then downgraded to Ordinario with a warning.
								if (CiA.CategoriaEDI.GestitoAVitaUtile) {
									rigaCivilistica.NrGGEsercizio = UtilityCespiti.CalcolaGiorniVitaUtile(
										rigaCivilistica.QuotaAmmortamentoCivilistica,
										rigaCivilistica.CostoStoricoCivilistico,
										CiA.DurataVitaUtile);
									Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio);
									if (rigaCivilistica.NrGGEsercizio > esercizioCorrente.NumeroGiorniEsercizio()) {
										rigaCivilistica.NrGGEsercizio = esercizioCorrente.NumeroGiorniEsercizio();
										Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
										// The capped quota is cost divided by useful life times
										// the days, rounded in the base currency; for example 7300
										// / 730 × 365 = 3650.
										rigaCivilistica.QuotaAmmortamentoCivilistica = cambio.ValutaBase.Arrotonda(rigaCivilistica.CostoStoricoCivilistico / CiA.DurataVitaUtile * rigaCivilistica.NrGGEsercizio);
										result.MessageList.Add(new MessageItem("Cespite {0}: non è possibile effettuare l'esaurimento perché si sta superando il numero giorni dell'esercizio", -1, MessageType.Warning, rigaCivilistica.Cespite));
										rigaCivilistica.TipologiaAmmortamento = TipoAmmortamento.Ordinario;
									}
									// The end of the current useful life is recomputed from the
									// final day count, so it matches a capped quota as well.
									rigaCivilistica.DataFineVitaUtileCorrente = cespitiDataLayer.CalcolaDataFineVitaUtile(Entity.RecuperaParametriQuote(CiA), rigaCivilistica.NrGGEsercizio);
								}
								// Percentage and balance residual are computed after any capping,
								// so they match the final quota.
								rigaCivilistica.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(rigaCivilistica.QuotaAmmortamentoCivilistica, rigaCivilistica.CostoStoricoCivilistico);
								rigaCivilistica.ResiduoBilAttuale = rigaCivilistica.ValoreResiduoCivilistico - rigaCivilistica.QuotaAmmortamentoCivilistica;
							} else if (integrale) {
								rigaCivilistica.QuotaAmmortamentoCivilistica = 0;
								rigaCivilistica.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
								rigaCivilistica.NrGGEsercizio = 0;
								// With the days set to 0, the end of the useful life is recomputed
								// from zero days of use.
								rigaCivilistica.DataFineVitaUtileCorrente = cespitiDataLayer.CalcolaDataFineVitaUtile(Entity.RecuperaParametriQuote(CiA), rigaCivilistica.NrGGEsercizio);
								rigaCivilistica.PercentualeCivilistica = 0;
								rigaCivilistica.ResiduoBilAttuale = rigaCivilistica.ValoreResiduoCivilistico - rigaCivilistica.QuotaAmmortamentoCivilistica;
								result.MessageList.Add(new MessageItem("Cespite {0}: non è possibile effettuare l'ammortamento integrale perché l'importo è superiore al minimo dei parametri azienda", -1, MessageType.Warning, rigaCivilistica.Cespite));
							}
						}
					}
					db.ExecuteUpdate(righeCivilistiche, "SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName);
					Refresh(Entity.RigheQuoteCivilistiche);
					result.Data.Add(Entity.RigheQuoteCivilistiche);
					result.Data.Add("TotaleCivilistiche", CalcolaTotaliQuoteCivilistiche(db));
					break;
				case TipoQuoteCespiti.Finanziarie:
					List<RigaQuoteFinanziarie> righeFinanziarie = db.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName + " WHERE IsSelected <> @NonSelezionato ", pars);
					if (righeFinanziarie.Count > 0) {

						foreach (RigaQuoteFinanziarie rigaFinanziaria in righeFinanziarie) {
							// Same rule as the other books in one expression: always true outside
							// integral mode, otherwise true only when the quantity is nonzero and
							// the unit cost is under the threshold.
							flagIntegrale = !integrale || (rigaFinanziaria.QuantitaCorrente != 0 && (rigaFinanziaria.CostoStoricoVisualizzato / rigaFinanziaria.QuantitaCorrente) < parAziendaCespiti.ImportoAmmtoIntegrale);
							if (flagIntegrale) {
								rigaFinanziaria.QuotaAmmortamentoFinanziario = rigaFinanziaria.ValoreResiduoFinanziario;
								rigaFinanziaria.Residuo = 0;
								rigaFinanziaria.TipologiaAmmortamento = integrale ? TipoAmmortamento.Integrale : TipoAmmortamento.AmmortamentoAEsaurimento;
								rigaFinanziaria.AmmortamentoSospeso = false;
							} else {	
								rigaFinanziaria.QuotaAmmortamentoFinanziario = 0;
								rigaFinanziaria.Residuo = rigaFinanziaria.ValoreResiduoFinanziario - rigaFinanziaria.QuotaAmmortamentoFinanziario;
								rigaFinanziaria.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
								rigaFinanziaria.AmmortamentoSospeso = false;
								
							}
						}

					}
					db.ExecuteUpdate(righeFinanziarie, "SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName);
					Refresh(Entity.RigheQuoteFinanziarie);
					result.Data.Add(Entity.RigheQuoteFinanziarie);
					result.Data.Add("TotaleFinanziario", CalcolaTotaliQuoteFinanziarie(db));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sums the ordinary quota over every row of the fiscal temp table; an empty table gives 0.
		/// </summary>
		private decimal CalcolaTotaliQuoteFiscali(DataDB db)
		{
			List<RigaQuoteFiscali> righeFiscali = db.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + Entity.RigheQuoteFiscali.TableName);
			return righeFiscali.Sum(a => a.QuotaAmmortamentoOrdinario);
		}

		/// <summary>
		/// Sums the financial quota over every row of the financial temp table; an empty table
		/// gives 0.
		/// </summary>
		private decimal CalcolaTotaliQuoteFinanziarie(DataDB db)
		{
			List<RigaQuoteFinanziarie> righeFinanziarie = db.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName);
			return righeFinanziarie.Sum(a => a.QuotaAmmortamentoFinanziario);
		}

		/// <summary>
		/// Sums the civil quota over every row of the civil temp table; an empty table gives 0.
		/// </summary>
		private decimal CalcolaTotaliQuoteCivilistiche(DataDB db)
		{
			List<RigaQuoteCivilistiche> righeCivilistiche = db.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName);
			return righeCivilistiche.Sum(a => a.QuotaAmmortamentoCivilistica);
		}

		/// <summary>
		/// Integral entry point: runs the exhaustion logic with the unit-cost threshold applied.
		/// </summary>
		private void ApplicaAmmortamentoIntegrale(ResultEntity result, DataDB db, DataParameters pars)
		{
			ApplicaAmmortamentoAEsaurimento(result, db, pars, true);
		}

		/// <summary>
		/// Reads only the fiscal rows whose TempTableColumnState is 2 and passes them, with the
		/// temp table name, to the data layer. When there are none, the data layer is not called.
		/// </summary>
		private void UpdateQuoteFiscali(DataDB db)
		{
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			List<QuoteAmmortamentoFiscali> righeQuoteFiscale = db.ExecuteRead<List<QuoteAmmortamentoFiscali>>("SELECT * FROM " + Entity.RigheQuoteFiscali.TableName + " WHERE TempTableColumnState = @RigaModificata ", new DataParameters(new DataParameter("@RigaModificata", DataType.Int, (short)2)));
			if (righeQuoteFiscale.Count > 0) 
			{
				cespitiDataLayer.UpdateQuoteAmmortamentoFiscali(db, righeQuoteFiscale, Entity.RigheQuoteFiscali.TableName);
			}
		}

		/// <summary>
		/// Same as UpdateQuoteFiscali for the financial temp table: only rows in state 2 are passed
		/// on.
		/// </summary>
		private void UpdateQuoteFinanziarie(DataDB db)
		{
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			List<QuoteAmmortamentoFinanziarie> righeQuoteFinanziarie = db.ExecuteRead<List<QuoteAmmortamentoFinanziarie>>("SELECT * FROM " + Entity.RigheQuoteFinanziarie.TableName + " WHERE TempTableColumnState = @RigaModificata ", new DataParameters(new DataParameter("@RigaModificata", DataType.Int, (short)2)));
			if (righeQuoteFinanziarie.Count > 0) {
				cespitiDataLayer.UpdateQuoteAmmortamentoFinanziarie(db, righeQuoteFinanziarie, Entity.RigheQuoteFinanziarie.TableName);
			}
		}

		/// <summary>
		/// Same as UpdateQuoteFiscali for the civil temp table: only rows in state 2 are passed on.
		/// </summary>
		private void UpdateQuoteCivilistiche(DataDB db)
		{
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			List<QuoteAmmortamentoCivilistiche> righeQuoteCivilistiche = db.ExecuteRead<List<QuoteAmmortamentoCivilistiche>>("SELECT * FROM " + Entity.RigheQuoteCivilistiche.TableName + " WHERE TempTableColumnState = @RigaModificata ", new DataParameters(new DataParameter("@RigaModificata", DataType.Int, (short)2)));
			if (righeQuoteCivilistiche.Count > 0) {
				cespitiDataLayer.UpdateQuoteAmmortamentoCivilistiche(db, righeQuoteCivilistiche, Entity.RigheQuoteCivilistiche.TableName);
			}
		}

		/// <summary>
		/// Rebuilds the temp tables for the selected book from the entity's filter parameters. It
		/// returns the rows table, the exhausted-assets table and the quota total. When no row
		/// matches, it adds a warning and a total of 0 instead.
		/// </summary>
		private void LeggiCespitiDaAmmortizzare(ResultEntity result, String actionName)
		{
			// The entity builds the filter parameters for this action; @internalCall is appended
			// as 0 before they reach the stored procedure.
			DataParameters parameters = mEntity.GetDataParameters(actionName);
			// Uses its own DataDB rather than the one Action created for the other actions.
			DataDB db = DataDBFactory.DBCreate();
			TempTable esauriti = null;
			parameters.Add(new DataParameter("@internalCall", DataType.Int, 0));
			TempTable cespitiDaAmmtare;
			decimal totaleAmmortamento;

			switch (Entity.TipoCalcolo) {
				case TipoQuoteCespiti.Fiscali:
					cespitiDaAmmtare = LeggiCespitiFiscaliDaAmmortizzare(parameters, ref esauriti);
					result.Data.Add(cespitiDaAmmtare);
					result.Data.Add(esauriti);
					if (cespitiDaAmmtare.IsEmpty) {
						result.MessageList.Add(new MessageItem("Non ci sono risultati che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
						result.Data.Add("TotaleFiscale", 0m);
					} else {
						// The total is read back from the new temp table, so it includes any quota
						// the stored procedure already filled in.
						List<RigaQuoteFiscali> righeFiscali = db.ExecuteRead<List<RigaQuoteFiscali>>("SELECT * FROM " + cespitiDaAmmtare.TableName);
						totaleAmmortamento = righeFiscali.Sum(a => a.QuotaAmmortamentoOrdinario);
						result.Data.Add("TotaleFiscale", totaleAmmortamento);
					}
					break;
				case TipoQuoteCespiti.Civilistiche:
					cespitiDaAmmtare = LeggiCespitiCivilisticiDaAmmortizzare(parameters, ref esauriti);
					result.Data.Add(cespitiDaAmmtare);
					result.Data.Add(esauriti);
					if (cespitiDaAmmtare.IsEmpty) {
						result.MessageList.Add(new MessageItem("Non ci sono risultati che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
						result.Data.Add("TotaleCivilistiche", 0m);
					} else {
						List<RigaQuoteCivilistiche> righeCivilistiche = db.ExecuteRead<List<RigaQuoteCivilistiche>>("SELECT * FROM " + cespitiDaAmmtare.TableName);
						totaleAmmortamento = righeCivilistiche.Sum(a => a.QuotaAmmortamentoCivilistica);
						result.Data.Add("TotaleCivilistiche", totaleAmmortamento);
					}
					break;
				case TipoQuoteCespiti.Finanziarie:
					cespitiDaAmmtare = LeggiCespitiFinanziariDaAmmortizzare(parameters, ref esauriti);
					result.Data.Add(cespitiDaAmmtare);
					result.Data.Add(esauriti);
					if (cespitiDaAmmtare.IsEmpty) {
						
						result.MessageList.Add(new MessageItem("Non ci sono risultati che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
						result.Data.Add("TotaleFinanziario", 0m);
					} else {
						List<RigaQuoteFinanziarie> righeFinanziarie = db.ExecuteRead<List<RigaQuoteFinanziarie>>("SELECT * FROM " + cespitiDaAmmtare.TableName);
						totaleAmmortamento = righeFinanziarie.Sum(a => a.QuotaAmmortamentoFinanziario);
						result.Data.Add("TotaleFinanziario", totaleAmmortamento);
					}
					break;
				default:
					break;
			}
			
		}

		/// <summary>
		/// Adds the year's end date to the parameters and drops any earlier fiscal temp table, so a
		/// Refresh replaces the old rows instead of adding to them. The stored procedure then fills
		/// two temp tables related on CodCespite. Index 0 holds the quota rows and index 1 the
		/// exhausted assets, which are returned through the ref parameter.
		/// </summary>
		private TempTable LeggiCespitiFiscaliDaAmmortizzare(DataParameters parameters, ref TempTable esauriti)
		{
			StringBuilder query = new StringBuilder();
			Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio);
			parameters.Add(new DataParameter("@DataFineEsercizio", DataType.Date, esercizioCorrente.DataFine));

			if (Entity.RigheQuoteFiscali != null) {
				DropTempTable(Entity.RigheQuoteFiscali);
			}

			String[] cedeTables = new String[] { "RigheQuoteFiscali", "RigheCespitiEsauriti" };
			String[] relCedeFiledNames = new String[] { "CodCespite", "CodCespite" };
			TempTable[] tables = CreateTempTableSP<RigaQuoteFiscali, RigaQuoteFiscali>(cedeTables, "CSPReadDeterminazioneQuote", parameters, relCedeFiledNames);
			esauriti = tables[1];
			return tables[0];
		}

		/// <summary>
		/// Same sequence as the fiscal reader, using the financial stored procedure and dropping
		/// the earlier financial temp table.
		/// </summary>
		private TempTable LeggiCespitiFinanziariDaAmmortizzare(DataParameters parameters, ref TempTable esauriti)
		{
			StringBuilder query = new StringBuilder();
			Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio);
			parameters.Add(new DataParameter("@DataFineEsercizio", DataType.Date, esercizioCorrente.DataFine));

			if (Entity.RigheQuoteFinanziarie != null) {
				DropTempTable(Entity.RigheQuoteFinanziarie);
			}

			String[] cedeTables = new String[] { "RigheQuoteFinanziarie", "RigheCespitiEsauriti" };
			String[] relCedeFiledNames = new String[] { "CodCespite", "CodCespite" };
			TempTable[] tables = CreateTempTableSP<RigaQuoteFinanziarie, RigaQuoteFinanziarie>(cedeTables, "CSPReadDeterminazioneQuoteFinanziarie", parameters, relCedeFiledNames);
			esauriti = tables[1];
			return tables[0];
		}

		private TempTable LeggiCespitiCivilisticiDaAmmortizzare(DataParameters parameters, ref TempTable esauriti)
		{
			StringBuilder query = new StringBuilder();
			Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio);
			parameters.Add(new DataParameter("@DataFineEsercizio", DataType.Date, esercizioCorrente.DataFine));
			parameters.Add(new DataParameter("@SoloAmmtoFiscaleDiverso", DataType.Boolean, true));

			if (Entity.RigheQuoteCivilistiche != null) {
				DropTempTable(Entity.RigheQuoteCivilistiche);
			}

			String[] cedeTables = new String[] { "RigheQuoteCivilistiche", "RigheCespitiEsauriti" };
			String[] relCedeFiledNames = new String[] { "CodCespite", "CodCespite" };
			TempTable[] tables = CreateTempTableSP<RigaQuoteCivilistiche, RigaQuoteCivilistiche>(cedeTables, "CSPReadDeterminazioneQuoteCivilistiche", parameters, relCedeFiledNames);
			esauriti = tables[1];
			return tables[0];
		}

		/// <summary>
		/// Picks the temp table of the selected book and adds a warning when none of its rows has
		/// IsSelected other than 0. It returns the same list it was given.
		/// </summary>
		private MessageList CheckRigheSelezionate(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtRighe = new DataTable();
			String tableName = string.Empty;
			switch (Entity.TipoCalcolo) {
				case TipoQuoteCespiti.Fiscali:
					if (Entity.RigheQuoteFiscali != null) {
						tableName = Entity.RigheQuoteFiscali.TableName;
					}
					break;
				case TipoQuoteCespiti.Civilistiche:
					if (Entity.RigheQuoteCivilistiche != null) {
						tableName = Entity.RigheQuoteCivilistiche.TableName;
					}
					break;
				case TipoQuoteCespiti.Finanziarie:
					if (Entity.RigheQuoteFinanziarie != null) {
						tableName = Entity.RigheQuoteFinanziarie.TableName;
					}
					break;
				default:
					break;
			}
			// IsSelected is compared with 0, the same unselected value that Action passes as
			// @NonSelezionato.
			String strSql = String.Format(@"SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", tableName, (short)0);
			db.ExecuteRead(dtRighe, strSql);
			if (dtRighe.Rows.Count == 0) {
				messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
			}

			return messageList;
		}
	}
}
