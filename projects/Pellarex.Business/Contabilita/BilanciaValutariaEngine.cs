/*
 * Runs a multi-step wizard that posts exchange-difference entries for open foreign-currency items
 * and accounts as of a processing date. Read fills the defaults. In the "Filtri" step, Refresh
 * builds the ScadenzeConti temp table: in Errori mode from scadenze staged in _RPTTMPEstratto, in
 * Aggiornamento mode from accounts. The user flags rows through IsSelected. EseguiCont then turns
 * the selected rows into one or more PrimaNotaContabileEntity objects, validates them through
 * PrimaNotaEngine, and either only records the outcome (control list) or saves them in a
 * transaction. Outcomes go into an EsitoPositivo temp table and an EsitoNegativo master/slave pair
 * that are rebuilt on every run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using Pellarex.Enum;
namespace Pellarex.Contabilita
{
	/// <summary>
	/// Wizard engine whose states are named "Filtri", "Selezione" and "ListaControllo", and whose
	/// working data lives on the wizard entity and in database temp tables.
	/// </summary>
	public class BilanciaValutariaEngine : WizardEngineBase
	{
		/// <summary>
		/// Matches the Tipologia value 1 tested by the row builders: the item row goes to DareVB
		/// and the difference row to ContoDifferenzaCambiAttiva in Avere.
		/// </summary>
		private const int UTILE = 1;

		/// <summary>
		/// Matches the Tipologia value 2 tested by the row builders: the item row goes to AvereVB
		/// and the difference row to ContoDifferenzaCambiPassiva in Dare.
		/// </summary>
		private const int PERDITA = 2;

		/// <summary>
		/// Passed to CurrentUserContext.DivisaBase to get the base currency code used for entry
		/// headers, difference rows and the base-currency exchange rate.
		/// </summary>
		private UserContext mCurrentUserContext
		{
			get;
			set;
		}

		/// <summary>
		/// Typed view of the base wizard entity; the 'as' cast yields null if mEntity is of another
		/// type.
		/// </summary>
		protected BilanciaValutariaEntity Entity
		{
			get
			{
				return (mEntity as BilanciaValutariaEntity);
			}
		}

		protected BilanciaValutariaEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Fills the wizard defaults after the base read: processing period, exchange-difference
		/// accounts, base currency, mode and causale.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			base.Read();
			// The defaults point at the fiscal year before the current one, so the processing date
			// is that year's DataFine; if the current year is not valid, Esercizio and
			// DataElaborazione keep their values from base.Read.
			Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
			if (esercizio.IsValid)
			{
				Entity.Esercizio = esercizio.EsercizioPrecedente.CodiceEsercizio;
				Entity.DataElaborazione = esercizio.EsercizioPrecedente.DataFine;
			}
			ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
			Entity.ContoDifferenzaCambiAttiva = parametriAziendaConti.ContoDifferenzaCambiAttiva;
			Entity.ContoDifferenzaCambiPassiva = parametriAziendaConti.ContoDifferenzaCambiPassiva;
			Entity.DivisaBase = parametriAziendaConti.DivisaBase;
			// New sessions start in Errori mode, which processes scadenze of anagrafiche rather
			// than accounts.
			Entity.TipoElaborazione = TipologiaElaborazioneBilanciaValutaria.Errori;
			// Default causale used later by CreaTestaPrimaNota and by the row comments built in
			// ImpostaCommentoRiga.
			Entity.CausaleContabile = "GC";
			return Entity;
		}

		/// <summary>
		/// Validation runs only on forward moves (NextState or LastState); moving back or to the
		/// first state is never blocked here.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			string currentState;
			if ((currentState = Entity.CurrentState) != null)
			{
				// The string tests are nested: the else-if below handles "Filtri", and this branch
				// handles "Selezione"; any other state adds no messages.
				if (!(currentState == "Filtri"))
				{
					if (currentState == "Selezione")
					{
						if (operation != WizardOperation.NextState && operation != WizardOperation.LastState)
						{
							return;
						}
						MessageList messageLists = null;
						// CheckRigheSelezionate always returns a list, possibly empty, so the
						// AddRange runs every time and an empty list adds nothing.
						messageLists = CheckRigheSelezionate();
						if (messageLists != null)
						{
							messageList.AddRange(messageLists);
							return;
						}
					}
				}
				else if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
				{
					MessageList messageLists = null;
					// In "Filtri" the processing date must fall in an open fiscal year before the
					// wizard can move on.
					messageLists = CheckEsercizioChiuso();
					if (messageLists != null)
					{
						messageList.AddRange(messageLists);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Flags every row of the ScadenzeConti temp table with IsSelected = 1, so a direct jump to
		/// the last state posts everything that was found.
		/// </summary>
		private void SelezionaScadenze()
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder stringBuilder = new StringBuilder();
			object[] tableName = new object[] { Entity.ScadenzeConti.TableName };
			stringBuilder.AppendFormat("UPDATE {0} ", tableName);
			tableName = new object[] { Entity.ScadenzeConti.TableName };
			stringBuilder.AppendFormat("SET {0}.IsSelected = 1 ", tableName);
			dataDB.ExecuteCommand(stringBuilder.ToString());
		}

		/// <summary>
		/// Finishes the wizard in one step: from "Filtri" it rebuilds and selects all rows, and
		/// from the later states it posts the current selection; each path calls EseguiCont with
		/// listaControllo false, which saves entries.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			ResultEntity resultEntity = new ResultEntity();
			string currentState = Entity.CurrentState;
			if (currentState != null)
			{
				if (currentState == "Filtri")
				{
					resultEntity = Refresh(Entity.CurrentState);
					// Posting is skipped when Refresh reported an error, for example an empty
					// ScadenzeConti table, so nothing is selected or saved.
					if (!resultEntity.MessageList.HasErrors)
					{
						SelezionaScadenze();
						EseguiCont(resultEntity, false);
					}
				}
				else if (currentState == "Selezione")
				{
					EseguiCont(resultEntity, false);
				}
				else if (currentState == "ListaControllo")
				{
					EseguiCont(resultEntity, false);
				}
			}
			return resultEntity;
		}

		/// <summary>
		/// Advances one step: "Filtri" only rebuilds the candidate rows; "Selezione" runs
		/// EseguiCont in control-list mode (validation without saving); "ListaControllo" runs it
		/// for real.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			ResultEntity resultEntity = new ResultEntity();
			string currentState = Entity.CurrentState;
			if (currentState != null)
			{
				if (currentState == "Filtri")
				{
					resultEntity = Refresh(Entity.CurrentState);
				}
				else if (currentState == "Selezione")
				{
					EseguiCont(resultEntity, true);
				}
				else if (currentState == "ListaControllo")
				{
					EseguiCont(resultEntity, false);
				}
			}
			return resultEntity;
		}

		/// <summary>
		/// Going back from "Selezione" removes this user's staged _RPTTMPEstratto rows; from other
		/// states it does nothing and returns an empty result.
		/// </summary>
		protected override ResultEntity ToPreviousState()
		{
			ResultEntity resultEntity = new ResultEntity();
			if (Entity.CurrentState == "Selezione")
			{
				resultEntity = DeleteRecordRPTEstratto();
			}
			return resultEntity;
		}

		/// <summary>
		/// The staged rows are cleared only once a ScadenzeConti table exists, meaning a Refresh
		/// has already run.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{
			if (Entity.ScadenzeConti != null)
			{
				DeleteRecordRPTEstratto();
			}
			return new ResultEntity();
		}

		/// <summary>
		/// Looks up the fiscal year that contains DataElaborazione, not the Esercizio code, and
		/// adds an error if that year is closed.
		/// </summary>
		private MessageList CheckEsercizioChiuso()
		{
			MessageList messageLists = new MessageList();
			if (AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataElaborazione).EsercizioChiuso)
			{
				messageLists.Add(new MessageItem("Per proseguire occorre selezionare una data di un esercizio non chiuso", -1, MessageType.Error));
			}
			return messageLists;
		}

		/// <summary>
		/// Reads the rows with any non-zero IsSelected from the ScadenzeConti temp table; zero rows
		/// produce a blocking error.
		/// </summary>
		private MessageList CheckRigheSelezionate()
		{
			object[] tableName;
			MessageList messageLists = new MessageList();
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("SELECT * ");
			tableName = new object[] { Entity.ScadenzeConti.TableName };
			stringBuilder.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", tableName);
			List<Scadenze> scadenze = dataDB.ExecuteRead<List<Scadenze>>(stringBuilder.ToString());
			if (scadenze.Count <= 0)
			{
				messageLists.Add(new MessageItem("Per proseguire occorre selezionare almeno una scadenza", -1, MessageType.Error));
			}
			return messageLists;
		}

		/// <summary>
		/// The two mode tests are independent ifs; a TipoElaborazione that matches neither returns
		/// an empty ResultEntity and leaves ScadenzeConti unchanged.
		/// </summary>
		private ResultEntity Refresh(string currentSate)
		{
			ResultEntity resultEntity = new ResultEntity();
			if (Entity.TipoElaborazione == TipologiaElaborazioneBilanciaValutaria.Errori)
			{
				DataParameters dataParameters = ((AbstractParamEntity)Entity).GetDataParameters(currentSate);
				resultEntity = ElaborazioneAnagrafiche(dataParameters, resultEntity);
			}
			if (Entity.TipoElaborazione == TipologiaElaborazioneBilanciaValutaria.Aggiornamento)
			{
				DataParameters dataParameters1 = ((AbstractParamEntity)Entity).GetDataParameters(currentSate);
				resultEntity = ElaborazioneContiContabili(dataParameters1, resultEntity);
			}
			return resultEntity;
		}

		/// <summary>
		/// Builds the candidate table for Aggiornamento mode by calling the COGBilanciaValutaria
		/// procedure over the account range CodContoDa to CodContoA.
		/// </summary>
		private ResultEntity ElaborazioneContiContabili(DataParameters parameters, ResultEntity result)
		{
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			// Esercizio receives the calendar year of DataElaborazione, not the fiscal-year code
			// stored in Entity.Esercizio.
			parameters.Add(new DataParameter("Esercizio", DataType.Int, Entity.DataElaborazione.Year));
			parameters.Add(new DataParameter("CodDivisa", DataType.String, parametriAzienda.DivisaBase));
			parameters.Add(new DataParameter("DataValutazioneImporti", DataType.Date, Entity.DataElaborazione));
			parameters.Add(new DataParameter("ContoDal", DataType.String, Entity.CodContoDa));
			parameters.Add(new DataParameter("ContoAl", DataType.String, Entity.CodContoA));
			// Rows are ordered by CodEsercizio, DivisaApertura and CodConto, and the table is
			// typed as RigaTemporaneoScadenzeContidaControvalutare like the Errori table, so
			// EseguiCont reads both the same way.
			TempTable tempTable = base.CreateTempTableSP<RigaTemporaneoScadenzeContidaControvalutare>("ScadenzeConti", "COGBilanciaValutaria", parameters, "CodEsercizio ASC, DivisaApertura ASC, CodConto ASC");
			result.Data.Add(tempTable);
			// An empty result adds an error and sets "CurrentState" to "Filtri" in the result
			// data, keeping the user on the filter step; Entity.ScadenzeConti is still replaced by
			// the empty table.
			if (tempTable.IsEmpty)
			{
				result.MessageList.Add(new MessageItem("Non è stato trovato nessun conto per i filtri di ricerca impostati", -1, MessageType.Error));
				result.Data.Add("CurrentState", "Filtri");
			}
			Entity.ScadenzeConti = tempTable;
			return result;
		}

		/// <summary>
		/// Builds the candidate table for Errori mode in two steps: COGScadenzeLimiteDataDocumento
		/// stages scadenze in _RPTTMPEstratto, tagged with the user name and the
		/// "BilanciaValutaria" item name, and a SELECT INTO then copies the rows of interest into a
		/// temp table.
		/// </summary>
		private ResultEntity ElaborazioneAnagrafiche(DataParameters parameters, ResultEntity result)
		{
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			parameters.Add(new DataParameter("Definitive", DataType.Boolean, true));
			parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
			parameters.Add(new DataParameter("Sintetica", DataType.Boolean, true));
			// DataDal and DataAl span the full DateTime range, so only DataChiusuraAl and
			// DataDocFinoAl (both the processing date) bound the scadenze by date.
			parameters.Add(new DataParameter("DataDal", DataType.Date, DateTime.MinValue));
			parameters.Add(new DataParameter("DataAl", DataType.Date, DateTime.MaxValue));
			parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
			// When TipoScadenze is ClientiFornitori, the procedure receives the Effetti value
			// instead; every other TipoScadenze value is passed through unchanged.
			parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, (Entity.TipoScadenze == TipoScadenze.ClientiFornitori ? TipoScadenze.Effetti : Entity.TipoScadenze)));
			parameters.Add(new DataParameter("EscludiPareggiate", DataType.Boolean, true));
			parameters.Add(new DataParameter("ConsideraEffetti", DataType.Int, 0));
			parameters.Add(new DataParameter("DataChiusuraAl", DataType.Date, Entity.DataElaborazione));
			parameters.Add(new DataParameter("DataDocFinoAl", DataType.Date, Entity.DataElaborazione));
			parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, string.Empty));
			parameters.Add(new DataParameter("Partita", DataType.String, string.Empty));
			parameters.Add(new DataParameter("CodDivisa", DataType.String, parametriAzienda.DivisaBase));
			parameters.Add(new DataParameter("DataValutazioneImporti", DataType.Date, Entity.DataElaborazione));
			parameters.Add(new DataParameter("StatoEffetto", DataType.Int, 0));
			parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, false));
			parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, DateTime.MinValue));
			parameters.Add(new DataParameter("InternalCall", DataType.Boolean, false));
			parameters.Add(new DataParameter("Distinta", DataType.Boolean, false));
			parameters.Add(new DataParameter("Categoriasoggetto", DataType.String, Entity.Categoria));
			// AnalisiAttiva is true only when TipoScadenze is Scadenze.
			parameters.Add(new DataParameter("AnalisiAttiva", DataType.Boolean, Entity.TipoScadenze == TipoScadenze.Scadenze));
			parameters.Add(new DataParameter("CodContoAnagrafico", DataType.String, string.Empty));
			// UserName and ItemName tag the staged rows so that the later SELECT and
			// DeleteRecordRPTEstratto touch only this user's rows for this wizard.
			parameters.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
			parameters.Add(new DataParameter("ItemName", DataType.String, "BilanciaValutaria"));
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder stringBuilder = new StringBuilder();
			dataDB.ExecuteStoredProc("COGScadenzeLimiteDataDocumento", parameters);
			stringBuilder.Clear();
			object[] tempTablePlaceHolder = new object[] { TempTablePlaceHolder };
			// The copied rows are enriched with RagioneSociale, the account description and the
			// CodCausale of the originating entry; the LEFT JOINs keep rows that have no match,
			// with nulls in those columns.
			stringBuilder.AppendFormat("SELECT _RPTTMPEstratto.*, STDAnagrafiche.RagioneSociale, DescrizioneConto = STDPianoDeiConti.Descrizione, COGPrimeNoteTeste.CodCausale INTO {0} ", tempTablePlaceHolder);
			stringBuilder.Append("FROM  _RPTTMPEstratto ");
			stringBuilder.Append("LEFT JOIN  STDAnagrafiche ON STDAnagrafiche.IdAnagrafica = _RPTTMPEstratto.IdAnagrafica  ");
			stringBuilder.Append("LEFT JOIN  STDPianoDeiConti ON STDPianoDeiConti.CodConto = _RPTTMPEstratto.CodContoAnagrafico  ");
			stringBuilder.Append("LEFT JOIN COGPrimeNoteTeste ON _RPTTMPEstratto.IdDoc = COGPrimeNoteTeste.IdPrimaNota ");
			// The user name is embedded as a literal with each single quote doubled, so a name
			// containing an apostrophe stays inside the string; a null user becomes an empty
			// string.
			stringBuilder.AppendFormat("WHERE UserName = '{0}' and ItemName = '{1}' ", (UserContext.Current.User ?? string.Empty).Replace("'", "''"), "BilanciaValutaria");
			// Only rows that carry both an exchange difference and a balance at the date are kept;
			// rows where either is zero are not posted.
			stringBuilder.Append("AND DifferenzaCambio <> 0  AND SaldoData <> 0 ");
			// ClientiFornitori further restricts the copy to TipoAnagrafica = 0.
			if (Entity.TipoScadenze == TipoScadenze.ClientiFornitori)
			{
				stringBuilder.Append("AND TipoAnagrafica = 0 ");
			}
			TempTable tempTable = base.CreateTempTable<RigaTemporaneoScadenzeContidaControvalutare>("ScadenzeConti", stringBuilder.ToString());
			result.Data.Add(tempTable);
			if (tempTable.IsEmpty)
			{
				DateTime dateTime = Entity.DataElaborazione;
				// The message tells the user to check that an exchange rate exists at the
				// processing day and month, because missing rates leave no non-zero differences.
				result.MessageList.Add(new MessageItem(string.Concat("Non è stata trovata nessuna scadenza per i filtri di ricerca impostati. Verificare che sia stato impostato un cambio al ", dateTime.Date.ToString("dd/MM"), " per le divise di interesse."), -1, MessageType.Error));
				result.Data.Add("CurrentState", "Filtri");
			}
			// The staging rows are deleted once they have been copied, so the next Refresh or
			// procedure run starts from an empty staging set for this user.
			DeleteRecordRPTEstratto();
			Entity.ScadenzeConti = tempTable;
			return result;
		}

		/// <summary>
		/// Deletes this user's "BilanciaValutaria" rows from _RPTTMPEstratto with bound parameters;
		/// it always returns a new empty ResultEntity.
		/// </summary>
		private ResultEntity DeleteRecordRPTEstratto()
		{
			ResultEntity resultEntity = new ResultEntity();
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Clear();
			stringBuilder.Append("DELETE  _RPTTMPEstratto ");
			stringBuilder.Append("where UserName = @userName and ItemName = @itemName");
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@userName", DataType.String, UserContext.Current.User));
			dataParameters.Add(new DataParameter("@itemName", DataType.String, "BilanciaValutaria"));
			dataDB.ExecuteCommand(stringBuilder.ToString(), dataParameters);
			return resultEntity;
		}

		/// <summary>
		/// Posts the selected rows. It rebuilds the outcome tables, loads a template entry from the
		/// "PrimeNoteContabili" engine, reads the rows with IsSelected = 1 and builds the entries
		/// by group.
		/// </summary>
		private void EseguiCont(ResultEntity result, bool listaControllo)
		{
			// Earlier outcome tables are dropped first, so each run reports only its own results.
			CancellaTabelleTemporaneeEsiti();
			TempTable tempTable = CreaTabellaTemporanea_EsitoPositivo();
			TempTable1N tempTable1N = CreaTabelleTemporanee_EsitoNegativo();
			PrimaNotaContabileEntity primaNotaContabileEntity = null;
			PrimaNotaEngine primaNotaEngine = null;
			primaNotaEngine = base.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
			primaNotaContabileEntity = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Clear();
			object[] tableName = new object[] { Entity.ScadenzeConti.TableName };
			stringBuilder.AppendFormat("SELECT * FROM {0} ", tableName);
			object[] isSelected = new object[] { (short)1 };
			stringBuilder.AppendFormat("WHERE IsSelected = {0} ", isSelected);
			List<RigaTemporaneoScadenzeContidaControvalutare> rigaTemporaneoScadenzeContidaControvalutares = dataDB.ExecuteRead<List<RigaTemporaneoScadenzeContidaControvalutare>>(stringBuilder.ToString());
			if (Entity.TipoElaborazione == TipologiaElaborazioneBilanciaValutaria.Errori)
			{
				// In Errori mode there are four CliFor groups, Cliente and Fornitore each with
				// Tipologia 1 and 2, plus one group for Conto rows; each group starts from its own
				// Clone() of the template, so rows from one group are not added to another group's
				// entry.
				PrimaNotaContabileEntity primaNotaClientiAttiva = (primaNotaContabileEntity.Clone() as PrimaNotaContabileEntity);
				SalvataggioPrimaNotaCliFor(primaNotaEngine, primaNotaClientiAttiva, rigaTemporaneoScadenzeContidaControvalutares, listaControllo, tempTable, tempTable1N, TipoAnagrafica.Cliente, 1);
				PrimaNotaContabileEntity primaNotaClientiPassiva = (primaNotaContabileEntity.Clone() as PrimaNotaContabileEntity);
				SalvataggioPrimaNotaCliFor(primaNotaEngine, primaNotaClientiPassiva, rigaTemporaneoScadenzeContidaControvalutares, listaControllo, tempTable, tempTable1N, TipoAnagrafica.Cliente, 2);
				PrimaNotaContabileEntity primaNotaFornitoriAttiva = (primaNotaContabileEntity.Clone() as PrimaNotaContabileEntity);
				SalvataggioPrimaNotaCliFor(primaNotaEngine, primaNotaFornitoriAttiva, rigaTemporaneoScadenzeContidaControvalutares, listaControllo, tempTable, tempTable1N, TipoAnagrafica.Fornitore, 1);
				PrimaNotaContabileEntity primaNotaFornitoriPassiva = (primaNotaContabileEntity.Clone() as PrimaNotaContabileEntity);
				SalvataggioPrimaNotaCliFor(primaNotaEngine, primaNotaFornitoriPassiva, rigaTemporaneoScadenzeContidaControvalutares, listaControllo, tempTable, tempTable1N, TipoAnagrafica.Fornitore, 2);
				PrimaNotaContabileEntity primaNotaConti = (primaNotaContabileEntity.Clone() as PrimaNotaContabileEntity);
				SalvataggioPrimaNotaConti(primaNotaEngine, primaNotaConti, rigaTemporaneoScadenzeContidaControvalutares, listaControllo, tempTable, tempTable1N);
			}
			// In Aggiornamento mode only the Conto group is posted.
			if (Entity.TipoElaborazione == TipologiaElaborazioneBilanciaValutaria.Aggiornamento)
			{
				PrimaNotaContabileEntity primaNotaConti = (primaNotaContabileEntity.Clone() as PrimaNotaContabileEntity);
				SalvataggioPrimaNotaConti(primaNotaEngine, primaNotaConti, rigaTemporaneoScadenzeContidaControvalutares, listaControllo, tempTable, tempTable1N);
			}
			// Both outcome tables are refreshed after the inserts made during posting, then
			// returned in result.Data for display.
			base.Refresh(tempTable);
			base.Refresh(tempTable1N);
			result.Data.Add(tempTable);
			result.Data.Add(tempTable1N);
		}

		/// <summary>
		/// Validates and then records or saves the entry for rows of TipoAnagrafica.Conto, writing
		/// the result to the outcome tables.
		/// </summary>
		private void SalvataggioPrimaNotaConti(PrimaNotaEngine primaNotaEngine, PrimaNotaContabileEntity primaNota, List<RigaTemporaneoScadenzeContidaControvalutare> listaScadenzeConti, bool listaControllo, TempTable esitoPositivo, TempTable1N esitoNegativo)
		{
			// In the "Simulazione" state warnings are always kept on; otherwise WarningBloccanti
			// decides whether warnings block the entry.
			if (Entity.CurrentState == "Simulazione")
			{
				primaNota.WarningOff = false;
			}
			else
			{
				primaNota.WarningOff = !Entity.WarningBloccanti;
			}
			primaNota.IgnoraWarningAnno = true;
			// When there are no Conto rows the helper returns false, and no validation, save or
			// outcome row happens for this group.
			if (CreaPrimaNotaContabileConti(primaNotaEngine, primaNota, listaScadenzeConti, listaControllo, TipoAnagrafica.Conto))
			{
				MessageList messageLists = new MessageList();
				primaNotaEngine.SetBusinessEntity(primaNota);
				messageLists.AddRange(primaNotaEngine.ExecuteCheckEntity());
				// In control-list mode the entry has no saved id yet, so -1 is used as the key
				// that links the master outcome row to its slave message rows.
				int num = 0;
				if (listaControllo)
				{
					// Here a validated entry counts as positive even when ExecuteCheckEntity
					// returned messages, unlike the CliFor path, which also requires an empty
					// message list.
					if (primaNota.IsValidated)
					{
						AggiornaEsito(esitoPositivo.TableName, primaNota);
						return;
					}
					num = num - 1;
					AggiornaEsito(esitoNegativo.Master.TableName, primaNota, num);
					for (int i = 0; i < messageLists.Count; i++)
					{
						AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, num, messageLists[i].Text, messageLists[i].Type);
					}
					return;
				}
				DataDB dataDB = DataDBFactory.DBCreate();
				if (primaNota.IsValidated)
				{
					try
					{
						// The entry is written inside its own transaction: commit and a positive
						// outcome on success; on any exception a rollback and rethrow; the
						// connection is closed in every case.
						dataDB.Open();
						dataDB.BeginTransaction();
						primaNotaEngine.ExecuteUpdate(dataDB);
						dataDB.CommitTransaction();
						AggiornaEsito(esitoPositivo.TableName, primaNota);
					}
					catch
					{
						dataDB.RollbackTransaction();
						throw;
					}
					finally
					{
						dataDB.Close();
					}
				}
				else
				{
					// Entries that fail validation are not saved; their messages are stored in the
					// slave table under the entry's IdPrimaNota.
					AggiornaEsito(esitoNegativo.Master.TableName, primaNota);
					for (int j = 0; j < messageLists.Count; j++)
					{
						AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, primaNota.IdPrimaNota, messageLists[j].Text, messageLists[j].Type);
					}
				}
			}
		}

		/// <summary>
		/// Each account row is paired with a difference row. The rate in cambio is for the base
		/// currency; each item row uses the rate of its own opening currency.
		/// </summary>
		private bool CreaPrimaNotaContabileConti(PrimaNotaEngine primaNotaEngine, PrimaNotaContabileEntity primaNota, List<RigaTemporaneoScadenzeContidaControvalutare> listaScadenzeConti, bool listaControllo, TipoAnagrafica tipoAnagrafica)
		{
			// Becomes true on the first matching row, so the method returns false when no row has
			// the requested TipoAnagrafica.
			bool flag = false;
			// The base-currency rate at the registration date is used only to round the amounts of
			// the difference rows.
			Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, CurrentUserContext.DivisaBase(mCurrentUserContext), primaNota.DataRegistrazione);
			// The header is filled before the loop, even when no row matches, unlike
			// CreaPrimaNotaContabileCliFor, which fills it only on the first match.
			CreaTestaPrimaNota(primaNota);
			foreach (RigaTemporaneoScadenzeContidaControvalutare rigaTemporaneoScadenzeContidaControvalutare in 
				from a in listaScadenzeConti
				where a.TipoAnagrafica == tipoAnagrafica
				select a)
			{
				flag = true;
				// Rows that carry CodContoAnagrafico are posted on that account and also get a
				// closing scadenza; the others are posted on CodConto without one.
				if (!string.IsNullOrWhiteSpace(rigaTemporaneoScadenzeContidaControvalutare.CodContoAnagrafico))
				{
					CreaRigaContoPatrimoniale(primaNota, AlbeTorCommon.GetCambio(AlbeTor, rigaTemporaneoScadenzeContidaControvalutare.DivisaApertura, primaNota.DataRegistrazione), rigaTemporaneoScadenzeContidaControvalutare);
				}
				else
				{
					CreaRigaConto(primaNota, AlbeTorCommon.GetCambio(AlbeTor, rigaTemporaneoScadenzeContidaControvalutare.DivisaApertura, primaNota.DataRegistrazione), rigaTemporaneoScadenzeContidaControvalutare);
				}
				CreaRigaDifferenzaCambio(primaNota, rigaTemporaneoScadenzeContidaControvalutare, cambio);
			}
			return flag;
		}

		/// <summary>
		/// Adds an item row on CodContoAnagrafico in the row's opening currency and links a closing
		/// scadenza to the original one.
		/// </summary>
		private void CreaRigaContoPatrimoniale(PrimaNotaContabileEntity primaNota, Cambio cambio, RigaTemporaneoScadenzeContidaControvalutare riga)
		{
			PrimaNotaRigaContabileBase primaNotaRigaContabileBase = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRigaContabileBase);
			primaNotaRigaContabileBase.CodiceConto = riga.CodContoAnagrafico;
			primaNotaRigaContabileBase.TipoRiga = TipoRigaPrimaNota.Contropartita;
			primaNotaRigaContabileBase.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
			primaNotaRigaContabileBase.IdAnagrafica = 0;
			primaNotaRigaContabileBase.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, primaNotaRigaContabileBase.CodiceConto, primaNotaRigaContabileBase.TipoAnagrafica, primaNotaRigaContabileBase.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
			primaNotaRigaContabileBase.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodContoAnagrafico), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
			primaNotaRigaContabileBase.CodiceDivisa = riga.DivisaApertura;
			// The row-level rate is applied only when the company settings keep a currency per
			// row.
			if (primaNota.Impostazioni.DivisaSuRighe)
			{
				primaNotaRigaContabileBase.SetCambioRiga(cambio);
			}
			// The posted amount is the absolute value of the base-currency rounding of
			// DifferenzaCambio; for example, if Arrotonda gives -12.35, the amount is 12.35, and
			// the sign is carried by choosing Dare or Avere.
			decimal importoDifferenza = Math.Abs(cambio.ValutaBase.Arrotonda(riga.DifferenzaCambio));
			// The opening-currency amounts are zeroed, so the row moves only the base-currency
			// value; a Tipologia other than 1 or 2 leaves the VB amounts as CreateRow set them.
			primaNotaRigaContabileBase.ImportoDare = new decimal();
			primaNotaRigaContabileBase.ImportoAvere = new decimal();
			if (riga.Tipologia == 1)
			{
				primaNotaRigaContabileBase.ImportoDareVB = importoDifferenza;
				primaNotaRigaContabileBase.ImportoAvereVB = new decimal();
			}
			if (riga.Tipologia == 2)
			{
				primaNotaRigaContabileBase.ImportoDareVB = new decimal();
				primaNotaRigaContabileBase.ImportoAvereVB = importoDifferenza;
			}
			// The closing scadenza must be created after the amounts are set and takes the same
			// absolute amount.
			CreaScadenzaChiusuraContoPatrimoniale(primaNota, riga, primaNotaRigaContabileBase, importoDifferenza);
			// Analytic movements are copied from the opening row only when the Analitica module is
			// licensed.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				GeneraAnaliticaChiusuraCliFor(primaNota, primaNotaRigaContabileBase, riga.IdScadenza, riga.NumeroRata);
			}
		}

		/// <summary>
		/// Builds a Saldo installment that closes the opening scadenza identified by LinkApertura
		/// and RataApertura, and links it to the accounting row.
		/// </summary>
		private static void CreaScadenzaChiusuraContoPatrimoniale(PrimaNotaContabileEntity primaNota, RigaTemporaneoScadenzeContidaControvalutare riga, PrimaNotaRigaContabileBase rigaContabile, decimal diffCambio)
		{
			// IdScadenza is the negated row id and is written to both the installment and the row,
			// so they match before saving; for example, IdRiga 3 gives -3 on both.
			RigaScadenza rigaScadenza = new RigaScadenza()
			{
				State = EntityState.Unchanged,
				TipoRata = TipoRata.Saldo,
				IdScadenza = -rigaContabile.IdRiga,
				IdRiga = rigaContabile.IdRiga,
				NumeroRata = 1,
				TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva,
				IdDocumento = rigaContabile.IdPrimaNota,
				NumeroDocumento = primaNota.NumeroDocumento,
				DataDocumento = primaNota.DataDocumento,
				TipoAnagrafica = TipoAnagraficaOperativa.Nessuna,
				IdAnagrafica = 0,
				Divisa = rigaContabile.CodiceDivisa,
				LinkApertura = riga.IdScadenza,
				RataApertura = riga.NumeroRata
			};
			// The due date falls back to the registration date when the entry has no document
			// date; CreaTestaPrimaNota normally sets both dates to DataElaborazione.
			if (DBHelper.IsNullDate(primaNota.DataDocumento))
			{
				rigaScadenza.DataScadenza = primaNota.DataRegistrazione;
			}
			else
			{
				rigaScadenza.DataScadenza = primaNota.DataDocumento;
			}
			rigaScadenza.ImportoModificato = false;
			rigaScadenza.DataDocumentoModificata = false;
			rigaScadenza.NumeroDocumentoModificato = false;
			// As on the accounting row, only the base-currency amounts are filled, on the same
			// side chosen by Tipologia.
			rigaScadenza.ImportoDare = 0;
			rigaScadenza.ImportoAvere = 0;
			if (riga.Tipologia == 1)
			{
				rigaScadenza.ImportoDareVB = diffCambio;
				rigaScadenza.ImportoAvereVB = 0;
			}
			if (riga.Tipologia == 2)
			{
				rigaScadenza.ImportoDareVB = 0;
				rigaScadenza.ImportoAvereVB = diffCambio;
			}
			rigaContabile.IdScadenza = -rigaContabile.IdRiga;
			primaNota.ScadenzeChiusura.Add(rigaScadenza);
		}

		/// <summary>
		/// Same amount logic as CreaRigaContoPatrimoniale, but on CodConto and with no closing
		/// scadenza or analytic movements.
		/// </summary>
		private void CreaRigaConto(PrimaNotaContabileEntity primaNota, Cambio cambio, RigaTemporaneoScadenzeContidaControvalutare riga)
		{
			PrimaNotaRigaContabileBase primaNotaRigaContabileBase = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRigaContabileBase);
			primaNotaRigaContabileBase.TipoRiga = TipoRigaPrimaNota.Contropartita;
			primaNotaRigaContabileBase.CodiceConto = riga.CodConto;
			primaNotaRigaContabileBase.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
			primaNotaRigaContabileBase.IdAnagrafica = 0;
			primaNotaRigaContabileBase.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, primaNotaRigaContabileBase.CodiceConto, primaNotaRigaContabileBase.TipoAnagrafica, primaNotaRigaContabileBase.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
			primaNotaRigaContabileBase.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
			primaNotaRigaContabileBase.CodiceDivisa = riga.DivisaApertura;
			if (primaNota.Impostazioni.DivisaSuRighe)
			{
				primaNotaRigaContabileBase.SetCambioRiga(cambio);
			}
			decimal importoDifferenza = Math.Abs(cambio.ValutaBase.Arrotonda(riga.DifferenzaCambio));
			primaNotaRigaContabileBase.ImportoDare = new decimal();
			primaNotaRigaContabileBase.ImportoAvere = new decimal();
			if (riga.Tipologia == 1)
			{
				primaNotaRigaContabileBase.ImportoDareVB = importoDifferenza;
				primaNotaRigaContabileBase.ImportoAvereVB = new decimal();
			}
			if (riga.Tipologia == 2)
			{
				primaNotaRigaContabileBase.ImportoDareVB = new decimal();
				primaNotaRigaContabileBase.ImportoAvereVB = importoDifferenza;
			}
		}

		/// <summary>
		/// Validates and then records or saves the entry for one TipoAnagrafica and Tipologia pair,
		/// writing the result to the outcome tables.
		/// </summary>
		private void SalvataggioPrimaNotaCliFor(PrimaNotaEngine primaNotaEngine, PrimaNotaContabileEntity primaNota, List<RigaTemporaneoScadenzeContidaControvalutare> listaScadenze, bool listaControllo, TempTable esitoPositivo, TempTable1N esitoNegativo, TipoAnagrafica tipoAnagrafica, int tipologia)
		{
			// Here the warning setting depends on listaControllo rather than on the wizard state,
			// and IgnoraWarningAnno is not set.
			if (listaControllo)
			{
				primaNota.WarningOff = false;
			}
			else
			{
				primaNota.WarningOff = !Entity.WarningBloccanti;
			}
			if (CreaPrimaNotaContabileCliFor(primaNotaEngine, primaNota, listaScadenze, listaControllo, tipoAnagrafica, tipologia))
			{
				MessageList messageLists = new MessageList();
				primaNotaEngine.SetBusinessEntity(primaNota);
				messageLists.AddRange(primaNotaEngine.ExecuteCheckEntity());
				int num = 0;
				if (listaControllo)
				{
					// In control-list mode an entry counts as positive only if it is validated and
					// ExecuteCheckEntity returned no messages.
					if (primaNota.IsValidated && messageLists.Count == 0)
					{
						AggiornaEsito(esitoPositivo.TableName, primaNota);
						return;
					}
					// -1 stands in for the unsaved entry id and links the master outcome row to
					// its message rows.
					num = num - 1;
					AggiornaEsito(esitoNegativo.Master.TableName, primaNota, num);
					for (int i = 0; i < messageLists.Count; i++)
					{
						AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, num, messageLists[i].Text, messageLists[i].Type);
					}
					return;
				}
				DataDB dataDB = DataDBFactory.DBCreate();
				if (primaNota.IsValidated)
				{
					try
					{
						// Same transaction pattern as the Conto path: commit and a positive
						// outcome, or rollback and rethrow; the connection is always closed.
						dataDB.Open();
						dataDB.BeginTransaction();
						primaNotaEngine.ExecuteUpdate(dataDB);
						dataDB.CommitTransaction();
						AggiornaEsito(esitoPositivo.TableName, primaNota);
					}
					catch
					{
						dataDB.RollbackTransaction();
						throw;
					}
					finally
					{
						dataDB.Close();
					}
				}
				else
				{
					AggiornaEsito(esitoNegativo.Master.TableName, primaNota);
					for (int j = 0; j < messageLists.Count; j++)
					{
						AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, primaNota.IdPrimaNota, messageLists[j].Text, messageLists[j].Type);
					}
				}
			}
		}

		/// <summary>
		/// Returns true only if at least one row matched; the header is filled once, on the first
		/// match, and every match adds an anagrafica row plus a difference row.
		/// </summary>
		private bool CreaPrimaNotaContabileCliFor(PrimaNotaEngine primaNotaEngine, PrimaNotaContabileEntity primaNota, List<RigaTemporaneoScadenzeContidaControvalutare> listaScadenze, bool listaControllo, TipoAnagrafica tipoAnagrafica, int tipologia)
		{
			bool flag = true;
			bool testaCreata = false;
			Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, CurrentUserContext.DivisaBase(mCurrentUserContext), primaNota.DataRegistrazione);
			foreach (RigaTemporaneoScadenzeContidaControvalutare rigaTemporaneoScadenzeContidaControvalutare in 
				from a in listaScadenze
				where (a.TipoAnagrafica != tipoAnagrafica ? false : a.Tipologia == tipologia)
				select a)
			{
				if (flag)
				{
					CreaTestaPrimaNota(primaNota);
					flag = false;
					testaCreata = true;
				}
				CreaRigaCliFor(primaNota, AlbeTorCommon.GetCambio(AlbeTor, rigaTemporaneoScadenzeContidaControvalutare.DivisaApertura, primaNota.DataRegistrazione), rigaTemporaneoScadenzeContidaControvalutare);
				CreaRigaDifferenzaCambio(primaNota, rigaTemporaneoScadenzeContidaControvalutare, cambio);
			}
			return testaCreata;
		}

		/// <summary>
		/// Adds the counter row that balances an item row, always in base currency with Fixing 1,
		/// so the currency and VB amounts are equal.
		/// </summary>
		private void CreaRigaDifferenzaCambio(PrimaNotaContabileEntity primaNota, RigaTemporaneoScadenzeContidaControvalutare riga, Cambio cambio)
		{
			PrimaNotaRigaContabileBase primaNotaRigaContabileBase = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRigaContabileBase);
			primaNotaRigaContabileBase.TipoRiga = TipoRigaPrimaNota.DifferenzeCambi;
			// Tipologia 1 uses ContoDifferenzaCambiAttiva; any other value, not only 2, uses
			// ContoDifferenzaCambiPassiva.
			primaNotaRigaContabileBase.CodiceConto = (riga.Tipologia != 1 ? Entity.ContoDifferenzaCambiPassiva : Entity.ContoDifferenzaCambiAttiva);
			PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, primaNotaRigaContabileBase.CodiceConto);
			primaNotaRigaContabileBase.SetInfoAnalitica(pianoDeiConti, primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
			primaNotaRigaContabileBase.CodiceDivisa = CurrentUserContext.DivisaBase(mCurrentUserContext);
			primaNotaRigaContabileBase.Fixing = (decimal)1;
			// The row inherits the account's DataBlocco, which lets entry validation apply the
			// account's block date.
			primaNotaRigaContabileBase.DataBlocco = pianoDeiConti.DataBlocco;
			decimal num = Math.Abs(cambio.ValutaBase.Arrotonda(riga.DifferenzaCambio));
			// The sides mirror the item row: with Tipologia 1 and an amount of 12.35, the item row
			// has DareVB 12.35 and this row has Avere 12.35, so the entry balances.
			if (riga.Tipologia == 1)
			{
				primaNotaRigaContabileBase.ImportoDare = new decimal();
				primaNotaRigaContabileBase.ImportoAvere = num;
				primaNotaRigaContabileBase.ImportoDareVB = new decimal();
				primaNotaRigaContabileBase.ImportoAvereVB = num;
			}
			if (riga.Tipologia == 2)
			{
				primaNotaRigaContabileBase.ImportoDare = num;
				primaNotaRigaContabileBase.ImportoAvere = new decimal();
				primaNotaRigaContabileBase.ImportoDareVB = num;
				primaNotaRigaContabileBase.ImportoAvereVB = new decimal();
			}
		}

		/// <summary>
		/// Builds the row comment from the wizard causale, the original document causale, the
		/// document number and the document date, formatted with the current user's format
		/// settings.
		/// </summary>
		private TextItem ImpostaCommentoRiga(RigaTemporaneoScadenzeContidaControvalutare riga)
		{
			FormatInfo data = CurrentUserContext.Data(UserContext.Current);
			return new TextItem("{0} {1} nro {2} del {3}", -1, new string[] { Entity.CausaleContabile, riga.CausaleDocOriginale, riga.NumeroDocumento, TypeExtensions.ToString(riga.DataDoc, data) });
		}

		/// <summary>
		/// Adds the customer or supplier row on the account of its operational anagrafica, carrying
		/// that anagrafica's analytic settings, partita and opening currency.
		/// </summary>
		private void CreaRigaCliFor(PrimaNotaContabileEntity primaNota, Cambio cambio, RigaTemporaneoScadenzeContidaControvalutare riga)
		{
			PrimaNotaRigaContabileBase primaNotaRigaContabileBase = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRigaContabileBase);
			primaNotaRigaContabileBase.TipoRiga = TipoRigaPrimaNota.CliFor;
			AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, (TipoAnagraficaOperativa)riga.TipoAnagrafica, riga.IdAnagrafica);
			primaNotaRigaContabileBase.CodiceConto = anagraficaOperativa.Conto;
			primaNotaRigaContabileBase.GeneraMovimentoAnaliticoCDC = anagraficaOperativa.GeneraAnaliticaCdc;
			primaNotaRigaContabileBase.GeneraMovimentoAnaliticoCom = anagraficaOperativa.GeneraAnaliticaCom;
			primaNotaRigaContabileBase.SezioneBilancio = anagraficaOperativa.SezioneBilancio;
			primaNotaRigaContabileBase.CodModelloRiparto = anagraficaOperativa.ModelloRiparto;
			primaNotaRigaContabileBase.CodiceDivisa = riga.DivisaApertura;
			primaNotaRigaContabileBase.TipoAnagrafica = (TipoAnagraficaOperativa)riga.TipoAnagrafica;
			primaNotaRigaContabileBase.IdAnagrafica = riga.IdAnagrafica;
			primaNotaRigaContabileBase.Partita = riga.Partita;
			// GeneraScadenze and TipoScadenzaCollegata Saldo mark the row as closing an existing
			// scadenza; the matching installment is added by GeneraScadenzaChiusuraCliFor.
			primaNotaRigaContabileBase.GeneraScadenze = true;
			if (primaNota.Impostazioni.DivisaSuRighe)
			{
				primaNotaRigaContabileBase.SetCambioRiga(cambio);
			}
			// The comment is set only when the entry has a document date and is cut to 50
			// characters; for example, a 62-character text keeps its first 50.
			if (!DBHelper.IsNullDate(primaNota.DataDocumento))
			{
				string str = this.ImpostaCommentoRiga(riga).ToString();
				primaNotaRigaContabileBase.Commento = (str.Length <= 50 ? str : str.Substring(0, 50));
			}
			primaNotaRigaContabileBase.TipoScadenzaCollegata = TipoRata.Saldo;
			// As for the account rows, the absolute base-currency rounded difference goes to
			// DareVB for Tipologia 1 or AvereVB for Tipologia 2, and the currency amounts stay
			// zero.
			decimal importoDifferenza = Math.Abs(cambio.ValutaBase.Arrotonda(riga.DifferenzaCambio));
			primaNotaRigaContabileBase.ImportoDare = new decimal();
			primaNotaRigaContabileBase.ImportoAvere = new decimal();
			if (riga.Tipologia == 1)
			{
				primaNotaRigaContabileBase.ImportoDareVB = importoDifferenza;
				primaNotaRigaContabileBase.ImportoAvereVB = new decimal();
			}
			if (riga.Tipologia == 2)
			{
				primaNotaRigaContabileBase.ImportoDareVB = new decimal();
				primaNotaRigaContabileBase.ImportoAvereVB = importoDifferenza;
			}
			GeneraScadenzaChiusuraCliFor(primaNota, riga, primaNotaRigaContabileBase, importoDifferenza);
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				GeneraAnaliticaChiusuraCliFor(primaNota, primaNotaRigaContabileBase, riga.IdScadenza, riga.NumeroRata);
			}
		}

		/// <summary>
		/// Copies analytic data from the opening scadenza to the closing row, when the company
		/// settings ask for it and the opening row has analytic data.
		/// </summary>
		private void GeneraAnaliticaChiusuraCliFor(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabileBase rigaContabile, int idScadenza, short numeroRata)
		{
			// The commessa amount is the absolute base-currency total, negated for a Patrimoniale
			// row in Dare or an Economico row in Avere; for example, Patrimoniale with DareVB
			// 12.35 gives -12.35.
			decimal num = Math.Abs(rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB);
			if (rigaContabile.SezioneBilancio == SezioneBilancio.Patrimoniale && rigaContabile.ImportoDareVB != 0 || rigaContabile.SezioneBilancio == SezioneBilancio.Economico && rigaContabile.ImportoAvereVB != 0)
			{
				num *= (decimal)(-1);
			}
			// Cost-centre detail is copied only when analytics follow general accounting, opening
			// cost-centre recovery is on, opening data exists, and the row allows cost-centre
			// movements; it takes the Dare and Avere VB amounts directly.
			if (primaNota.Impostazioni.ANASegueCOGE && primaNota.Impostazioni.RecuperaAnaCdcAperture)
			{
				MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer = base.CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
				RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegatoEntity = movimentiAnaliticiCDCDettagliDataLayer.GetInfoAnaliticaRigaApertura(idScadenza, numeroRata);
				if (rigaMovimentoAnaliticoCdcCollegatoEntity != null && rigaContabile.GeneraMovimentoAnaliticoCDC)
				{
					movimentiAnaliticiCDCDettagliDataLayer.AddMovimentoAnaliticoCDCDettagli(primaNota, rigaContabile.ImportoDareVB, rigaContabile.ImportoAvereVB, rigaContabile.CodiceConto, rigaMovimentoAnaliticoCdcCollegatoEntity.CodiceCDC, rigaMovimentoAnaliticoCdcCollegatoEntity.CodSottoCdc, rigaMovimentoAnaliticoCdcCollegatoEntity.ContoAnalitico, rigaMovimentoAnaliticoCdcCollegatoEntity.CausaleAnalitica, rigaMovimentoAnaliticoCdcCollegatoEntity.CodLineaProdotto, rigaMovimentoAnaliticoCdcCollegatoEntity.CodUnitaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, 0);
				}
			}
			// Commessa movements depend only on RecuperaAnaComAperture, on opening data existing
			// and on the row flag, and they use the signed amount computed above.
			if (primaNota.Impostazioni.RecuperaAnaComAperture)
			{
				MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer = base.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
				RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnaliticoComCollegatoEntity = movimentiAnaliticiComDataLayer.GetInfoAnaliticaRigaApertura(idScadenza, numeroRata);
				if (rigaMovimentoAnaliticoComCollegatoEntity != null && rigaContabile.GeneraMovimentoAnaliticoCom)
				{
					movimentiAnaliticiComDataLayer.AddMovimentoAnaliticoCom(primaNota, num, rigaContabile.CodiceConto, rigaMovimentoAnaliticoComCollegatoEntity.CodCommessa, rigaMovimentoAnaliticoComCollegatoEntity.CodSottoCommessa, rigaMovimentoAnaliticoComCollegatoEntity.ContoAnalitico, rigaMovimentoAnaliticoComCollegatoEntity.CausaleAnalitica, rigaMovimentoAnaliticoComCollegatoEntity.CodLineaProdotto, rigaMovimentoAnaliticoComCollegatoEntity.CodUnitaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, 0, rigaMovimentoAnaliticoComCollegatoEntity.TipoMovimento);
				}
			}
		}

		/// <summary>
		/// Same as CreaScadenzaChiusuraContoPatrimoniale, except that the installment carries the
		/// row's anagrafica type and id so it closes a customer or supplier scadenza.
		/// </summary>
		private static void GeneraScadenzaChiusuraCliFor(PrimaNotaContabileEntity primaNota, RigaTemporaneoScadenzeContidaControvalutare riga, PrimaNotaRigaContabileBase rigaContabile, decimal diffCambio)
		{
			RigaScadenza rigaScadenza = new RigaScadenza()
			{
				State = EntityState.Unchanged,
				TipoRata = TipoRata.Saldo,
				IdScadenza = -rigaContabile.IdRiga,
				IdRiga = rigaContabile.IdRiga,
				NumeroRata = 1,
				TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva,
				IdDocumento = rigaContabile.IdPrimaNota,
				NumeroDocumento = primaNota.NumeroDocumento,
				DataDocumento = primaNota.DataDocumento,
				TipoAnagrafica = (TipoAnagraficaOperativa)riga.TipoAnagrafica,
				IdAnagrafica = riga.IdAnagrafica,
				Divisa = rigaContabile.CodiceDivisa,
				LinkApertura = riga.IdScadenza,
				RataApertura = riga.NumeroRata
			};
			if (DBHelper.IsNullDate(primaNota.DataDocumento))
			{
				rigaScadenza.DataScadenza = primaNota.DataRegistrazione;
			}
			else
			{
				rigaScadenza.DataScadenza = primaNota.DataDocumento;
			}
			rigaScadenza.ImportoModificato = false;
			rigaScadenza.DataDocumentoModificata = false;
			rigaScadenza.NumeroDocumentoModificato = false;
			rigaScadenza.ImportoDare = 0;
			rigaScadenza.ImportoAvere = 0;
			if (riga.Tipologia == 1)
			{
				rigaScadenza.ImportoDareVB = diffCambio;
				rigaScadenza.ImportoAvereVB = 0;
			}
			if (riga.Tipologia == 2)
			{
				rigaScadenza.ImportoDareVB = 0;
				rigaScadenza.ImportoAvereVB = diffCambio;
			}
			rigaContabile.IdScadenza = -rigaContabile.IdRiga;
			primaNota.ScadenzeChiusura.Add(rigaScadenza);
		}

		/// <summary>
		/// Fills the entry header from the wizard: the causale and properties with their settings,
		/// all three dates set to DataElaborazione, a definitive entry with automatic scadenze, and
		/// the base currency.
		/// </summary>
		private void CreaTestaPrimaNota(PrimaNotaContabileEntity primaNota)
		{
			primaNota.CausaleContabile = Entity.CausaleContabile;
			primaNota.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile), true);
			primaNota.Proprieta = Entity.Proprieta;
			primaNota.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, primaNota.Proprieta), true);
			primaNota.DataRegistrazione = Entity.DataElaborazione;
			primaNota.DataDocumento = Entity.DataElaborazione;
			primaNota.DataCompetenzaContabile = Entity.DataElaborazione;
			primaNota.SezionaleIva = Entity.SezionaleIva;
			primaNota.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Definitiva;
			primaNota.ScadenzeManuali = false;
			primaNota.Divisa = CurrentUserContext.DivisaBase(mCurrentUserContext);
			DateTime dataElaborazione = Entity.DataElaborazione;
			// SetCambio must run before Fixing is read, because Fixing is taken from the CambioEDI
			// that SetCambio sets.
			primaNota.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, primaNota.Divisa, dataElaborazione));
			primaNota.Fixing = primaNota.CambioEDI.Fixing;
			primaNota.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
			// The fiscal years are resolved from the competence and registration dates, which both
			// equal DataElaborazione here.
			primaNota.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataCompetenzaContabile));
			primaNota.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataRegistrazione));
		}

		/// <summary>
		/// Drops the outcome tables of a previous run, if there are any; the negative outcome needs
		/// both its master and slave tables dropped.
		/// </summary>
		private void CancellaTabelleTemporaneeEsiti()
		{
			if (Entity.EsitoPositivo != null)
			{
				base.DropTempTable(Entity.EsitoPositivo);
			}
			if (Entity.EsitoNegativo != null)
			{
				base.DropTempTable(Entity.EsitoNegativo.Master);
				base.DropTempTable(Entity.EsitoNegativo.Slave);
			}
		}

		/// <summary>
		/// Creates the negative outcome as a one-to-many pair related on IdPrimaNota: the master
		/// has the GetSqlEsito columns, the slave has IdPrimaNota, Messaggio and TipoErrore.
		/// </summary>
		private TempTable1N CreaTabelleTemporanee_EsitoNegativo()
		{
			object[] tempTablePlaceHolder = new object[] { TempTablePlaceHolder };
			string str = "SELECT IdPrimaNota,  REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ";
			str = string.Concat(str, string.Format("INTO {0} ", tempTablePlaceHolder));
			str = string.Concat(str, "FROM COGPrimeNoteTeste ");
			// WHERE 0 = 1 selects no rows, so SELECT INTO only creates an empty table with the
			// selected columns.
			str = string.Concat(str, "WHERE 0 = 1 ");
			return base.CreateTempTable1N<ContabilizzazioneBilanciaValutariaRigaEsitoPositivo, ContabilizzazioneBilanciaValutariaRigaEsitoNegativo>("EsitoNegativo", this.GetSqlEsito(), str, new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));
		}

		private TempTable CreaTabellaTemporanea_EsitoPositivo()
		{
			return base.CreateTempTable<ContabilizzazioneBilanciaValutariaRigaEsitoPositivo>("EsitoPositivo", this.GetSqlEsito());
		}

		/// <summary>
		/// Returns a SELECT INTO that creates an empty table with the outcome columns taken from
		/// COGPrimeNoteTeste; the placeholder is substituted when the temp table is created.
		/// </summary>
		private string GetSqlEsito()
		{
			object[] tempTablePlaceHolder = new object[] { TempTablePlaceHolder };
			string str = "SELECT IdPrimaNota, CodCausale, DataRegistrazione, DataDocumento, Protocollo ";
			str = string.Concat(str, string.Format("INTO {0} ", tempTablePlaceHolder));
			str = string.Concat(str, "FROM COGPrimeNoteTeste ");
			return string.Concat(str, "WHERE 0 = 1 ");
		}

		/// <summary>
		/// Uses the entry's own IdPrimaNota; the control-list paths call the other overload with -1
		/// instead.
		/// </summary>
		private void AggiornaEsito(string tabellaEsito, PrimaNotaContabileEntity entity)
		{
			this.AggiornaEsito(tabellaEsito, entity, entity.IdPrimaNota);
		}

		/// <summary>
		/// Appends one outcome row with the entry's causale, dates and protocol under the given id.
		/// </summary>
		private void AggiornaEsito(string tabellaEsito, PrimaNotaContabileEntity entity, int idPrimaNota)
		{
			string str = string.Concat("INSERT INTO ", tabellaEsito, " ");
			str = string.Concat(str, "(IdPrimaNota, CodCausale, DataRegistrazione, DataDocumento, Protocollo) ");
			str = string.Concat(str, "VALUES (@idPrimaNota, @codCausale, @dataRegistrazione, @dataDocumento,  @protocollo) ");
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@idPrimaNota", DataType.String, idPrimaNota));
			dataParameters.Add(new DataParameter("@codCausale", DataType.String, entity.CausaleContabile));
			dataParameters.Add(new DataParameter("@dataRegistrazione", DataType.Date, entity.DataRegistrazione));
			dataParameters.Add(new DataParameter("@dataDocumento", DataType.Date, entity.DataDocumento));
			dataParameters.Add(new DataParameter("@protocollo", DataType.Int, entity.Protocollo));
			DataDBFactory.DBCreate().ExecuteCommand(str, dataParameters);
		}

		/// <summary>
		/// Appends one validation message for an entry id; the MessageType is stored in the
		/// TipoErrore column.
		/// </summary>
		private void AggiornaEsitoNegativoSlave(string tabellaEsitoNegativoSlave, int idPrimaNota, string messaggio, MessageType tipoErrore)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Clear();
			object[] objArray = new object[] { tabellaEsitoNegativoSlave };
			stringBuilder.AppendFormat("INSERT INTO {0} (idPrimaNota, Messaggio, TipoErrore) ", objArray);
			stringBuilder.Append("VALUES (@idPrimaNota, @messaggio, @TipoErrore) ");
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@messaggio", DataType.String, messaggio));
			dataParameters.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));
			dataParameters.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));
			DataDBFactory.DBCreate().ExecuteCommand(stringBuilder.ToString(), dataParameters);
		}
	}
}
