/*
 * Runs a wizard that refreshes company credit-score data from the Anticipay service for the
 * customer or supplier records the user selects. Moving on from the "Filtri" state fills a temp
 * table of candidate records. Moving on from "Selezione" sends the rows flagged IsSelected to the
 * service, in chunks of at most MAX_ANAGRAFICHE_CREDITSCORE, as a list of VAT numbers or tax
 * codes. Returned data is staged in a DatiAnticipay temp table and written to
 * STDAnagraficheAnticipay by an update followed by an insert. Per-record outcomes land in
 * EsitoPositivo and in the EsitoNegativo master/detail pair, which are returned to the caller, and
 * these temp tables are dropped before being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Anticipay;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	public class AggiornaCreditScoreEngine : WizardEngineBase
	{
		/// <summary>
		/// Protected, so only derived types can construct it; itemName is passed to the base
		/// unchanged.
		/// </summary>
		protected AggiornaCreditScoreEngine(string itemName) : base(itemName)
		{}

		#region Properties

		/// <summary>
		/// Both the threshold above which a selection is split and the size of each chunk sent to
		/// the service.
		/// </summary>
		private const int MAX_ANAGRAFICHE_CREDITSCORE = 9999;

		/// <summary>
		/// Typed view of the base class's mEntity, which Read assigns from base.Read before filling
		/// it; the cast fails if mEntity holds another entity type.
		/// </summary>
		public AggiornaCreditScoreEntity Entity => (AggiornaCreditScoreEntity)mEntity;

		#endregion

		protected override AbstractWizardEntity Read()
		{
			// The base entity must be loaded first, because every following line writes through
			// the Entity cast of mEntity.
			mEntity = base.Read();
			Entity.ParametriAnticipay = AlbeTorCommon.GetParametriAnticipay(AlbeTor);
			Entity.UtenteAnticipay = AlbeTorCommon.GetUtenteAutorizzatoAnticipay(AlbeTor);
			// Caches the company's VAT number, tax code and token on the entity, where
			// RiempiParamEntity later reads them as the caller's identity.
			var parAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
			Entity.PartitaIva = parAzienda.PartitaIva;
			Entity.CodiceFiscale = parAzienda.CodiceFiscale;
			Entity.TokenDH = parAzienda.TokenDH;
			return mEntity;
		}

		/// <summary>
		/// No validation runs here; an empty selection is reported later by AggiornaCreditScore
		/// instead.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{}

		/// <summary>
		/// Going to the first state does no work and returns an empty result, leaving any temp
		/// tables as they are.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		protected override ResultEntity ToLastState()
		{
			ResultEntity result = new ResultEntity();
			// Jumping to the end from Filtri chains both steps: the candidate grid is built, then
			// the update reads its IsSelected rows. From Selezione only the update runs, and any
			// other state returns an empty result.
			switch (Entity.CurrentState)
			{
				case "Filtri":
					RiempiGrigliaAnagrafiche(result);
					AggiornaCreditScore(result);
					break;

				case "Selezione":
					AggiornaCreditScore(result);
					break;
			}

			return result;
		}

		protected override ResultEntity ToNextState()
		{
			ResultEntity result = new ResultEntity();
			// One step at a time: Filtri builds the candidate grid, Selezione sends the chosen
			// rows to the service.
			switch (Entity.CurrentState)
			{
				case "Filtri":
					RiempiGrigliaAnagrafiche(result);
					break;
				case "Selezione":
					AggiornaCreditScore(result);
					break;
			}
			return result;
		}

		/// <summary>
		/// Going back does no work and returns an empty result; existing temp tables are kept.
		/// </summary>
		protected override ResultEntity ToPreviousState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Se list count <= MAX_ANAGRAFICHE_CREDITSCORE allora fai una singola chiamata altrimenti splitta le chiamate
		/// </summary>
		private void AggiornaCreditScore(ResultEntity result)
		{
			// Outcome tables from an earlier run are dropped before anything else, including when
			// the selection turns out empty.
			CancellaTblTemporaneeEsito();
			// Reads only the rows flagged IsSelected, ordered by PartitaIva.
			List<RigaAnagraficaAnticipay> listaAnagrafiche = FillListaAnagrafiche();

			if (listaAnagrafiche.Count == 0)
			{
				// Nothing selected: an error message is added and no service call is made.
				result.MessageList.Add(new MessageItem(string.Format("Selezionare almeno un'Anagrafica da aggiornare"), -1));
				return;
			}

			AnticipayDataLayer anticipayDAL = CreateDataLayer<AnticipayDataLayer>("AnticipayDataLayer");
			// The parameters are built once and shared by every chunk; GetCreditScore only changes
			// PartitaIvaDaCercare on them per call.
			DatiAnticipayParamEntity param = RiempiParamEntity(anticipayDAL, result);
			//
			// Splittiamo 
			if (listaAnagrafiche.Count > MAX_ANAGRAFICHE_CREDITSCORE)
			{
				List<List<RigaAnagraficaAnticipay>> splittedLista = SplitListaAnagrafiche(listaAnagrafiche);
				foreach (var itemlist in splittedLista)
				{
					GetCreditScore(itemlist, param, anticipayDAL, result);
				}
			}
			else
			{
				GetCreditScore(listaAnagrafiche, param, anticipayDAL, result);
			}
		}

		/// <summary>
		/// Sends one batch to the service and records the outcome. It builds the search string and
		/// calls GetListaCreditScore. A lone result with neither PartitaIva nor CodiceFiscale is
		/// treated as an error reply. Otherwise it creates the outcome temp tables, writes negative
		/// outcomes for unmatched records and stores the returned data.
		/// </summary>
		private void GetCreditScore(List<RigaAnagraficaAnticipay> listaAnagrafiche, DatiAnticipayParamEntity param, AnticipayDataLayer anticipayDAL, ResultEntity result)
		{
			string value = FillListaPartiteIVA(listaAnagrafiche);
			param.PartitaIvaDaCercare = value;
			List<CreditScoreAnticipayResult> anagraficheArricchite = anticipayDAL.GetListaCreditScore(param);

			// A single result without any identifier is taken as an error reply from the service.
			// Its Messaggio is shown if present, otherwise a generic text, and nothing is stored
			// for this batch.
			if (anagraficheArricchite.Count == 1 && string.IsNullOrEmpty(anagraficheArricchite[0].PartitaIva) && string.IsNullOrEmpty(anagraficheArricchite[0].CodiceFiscale))
			{
				if (!string.IsNullOrEmpty(anagraficheArricchite[0].Messaggio))
				{
					result.MessageList.Add(new MessageItem(anagraficheArricchite[0].Messaggio, -1));
				}
				else
				{
					result.MessageList.Add(new MessageItem(GetMessaggioErroreGenerico(anagraficheArricchite[0]), -1));
				}
				return;
			}

			// Links EsitoNegativo detail rows to their master row by IdAnagrafica.
			PropertyRelation relationEsitoNegativoMasterDetail = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Double);

			StringBuilder sqlEsitoPositivo = GetSqlEsitoPositivo();
			StringBuilder sqlEsitoNegativo = GetSqlEsitoNegativo();

			TempTable tmpEsitoPositivo = CreateTempTable<RigaAggiornamentoAnagraficaAnticipay>("EsitoPositivo", sqlEsitoPositivo.ToString());
			// The negative-outcome master is created from the same query as EsitoPositivo. Both
			// therefore share the TipoAnagrafica, RagioneSociale, PartitaIva, CodiceFiscale,
			// IdAnagrafica layout that AddEsitoMaster inserts into.
			TempTable1N tmpEsitoNegativo = CreateTempTable1N<RigaAggiornamentoAnagraficaAnticipay, RigaEsitoNegativoAggiornamentoAnagrafiche>("EsitoNegativo", sqlEsitoPositivo.ToString(), sqlEsitoNegativo.ToString(), relationEsitoNegativoMasterDetail);

			// The tables must be on the entity before the inserts below, which read their
			// TableName through Entity.
			Entity.EsitoPositivo = tmpEsitoPositivo;
			Entity.EsitoNegativo = tmpEsitoNegativo;

			// Fewer or more results than records sent triggers the negative-outcome pass; when the
			// counts are equal it is skipped.
			if (anagraficheArricchite.Count != listaAnagrafiche.Count)
			{
				AddMessaggioAnagraficheNonAggiornate(anagraficheArricchite, listaAnagrafiche);
			}
			AggiornaEntityCliFor(result, listaAnagrafiche, anagraficheArricchite);
			// Both tables are refreshed and added to result.Data only after AggiornaEntityCliFor
			// has filled EsitoPositivo.
			Refresh(Entity.EsitoPositivo);
			result.Data.Add(Entity.EsitoPositivo);
			Refresh(Entity.EsitoNegativo);
			result.Data.Add(Entity.EsitoNegativo);
		}

		/// <summary>
		/// Gives each selected record whose PartitaIva equals no returned result's PartitaIva one
		/// negative outcome carrying a single warning. Matching here uses PartitaIva alone.
		/// </summary>
		private void AddMessaggioAnagraficheNonAggiornate(List<CreditScoreAnticipayResult> creditScores, List<RigaAnagraficaAnticipay> listaAnagrafiche)
		{
			MessageList messageList = new MessageList();
			// The same warning is written for every unmatched record; the message list is built
			// once and reused for all of them.
			messageList.Add(new MessageItem("Anagrafica non aggiornata poiché il servizio Credit Score non ha trovato informazioni", -1, MessageType.Warning));
			//
			//Recupero Anagrafiche A che partono non sono presenti in B
			foreach (RigaAnagraficaAnticipay anagrafica in listaAnagrafiche.Where(anagrafica => !creditScores.Any(creditScore => creditScore.PartitaIva == anagrafica.PartitaIva)).ToList())
			{
				AddEsitoNegativo(messageList, anagrafica);
			}
		}

		/// <summary>
		/// Writes one master row flagged as negative, then one detail row per message, each
		/// carrying the record's IdAnagrafica, the message text and its type as TipoErrore.
		/// </summary>
		private void AddEsitoNegativo(MessageList messageList, RigaAnagraficaAnticipay riga)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder sqlEsitoNegativoSlave = new StringBuilder();
			AddEsitoMaster(riga, true);
			//
			// Inserimento nella tabella EsitoNegativo
			//
			foreach (var item in messageList)
			{
				DataParameters parametri = new DataParameters();
				parametri.Add(new DataParameter("IdAnagrafica", DataType.Double, riga.IdAnagrafica));
				parametri.Add(new DataParameter("Messaggio", DataType.String, item.Text));
				parametri.Add(new DataParameter("TipoErrore", DataType.Double, item.Type));
				// The builder is cleared on each pass so that exactly one INSERT statement is
				// executed per message.
				sqlEsitoNegativoSlave.Clear();
				sqlEsitoNegativoSlave.AppendFormat("insert into {0} (IdAnagrafica, Messaggio, TipoErrore) Values (@IdAnagrafica,@Messaggio, @TipoErrore)", Entity.EsitoNegativo.Slave.TableName);
				dataDB.ExecuteCommand(sqlEsitoNegativoSlave.ToString(), parametri);
			}
		}

		/// <summary>
		/// Inserts the record's identifying columns into the EsitoNegativo master when
		/// esitoNegativo is true, otherwise into EsitoPositivo; both tables share this column
		/// layout.
		/// </summary>
		private void AddEsitoMaster(RigaAnagraficaAnticipay riga, bool esitoNegativo)
		{
			DataParameters param = new DataParameters();
			DataDB dataDb = DataDBFactory.DBCreate();
			//
			// Inserimento nella tabella salvata EsitoPositivo/EsitoNegativo
			// 
			param.Add(new DataParameter("TipoAnagrafica", DataType.Double, riga.TipoAnagrafica));
			param.Add(new DataParameter("RagioneSociale", DataType.String, riga.RagioneSociale));
			param.Add(new DataParameter("PartitaIva", DataType.String, riga.PartitaIva));
			param.Add(new DataParameter("CodiceFiscale", DataType.String, riga.CodiceFiscale));
			param.Add(new DataParameter("IdAnagrafica", DataType.Double, riga.IdAnagrafica));

			string tableToInsert = esitoNegativo ? Entity.EsitoNegativo.Master.TableName : Entity.EsitoPositivo.TableName;

			string insertMaster = "INSERT INTO " + tableToInsert + " (TipoAnagrafica, RagioneSociale, PartitaIva, CodiceFiscale, IdAnagrafica)\r\n" +
								  @"                                        VALUES(@TipoAnagrafica, @RagioneSociale, @PartitaIva, @CodiceFiscale, @IdAnagrafica)";

			dataDb.ExecuteCommand(insertMaster, param);
		}

		/// <summary>
		/// Both SQL builders use SELECT ... INTO with an always-false WHERE, which creates a temp
		/// table with the listed columns' types and no rows. TempTablePlaceHolder is filled in with
		/// the actual temp table name.
		/// </summary>
		private StringBuilder GetSqlEsitoNegativo()
		{
			StringBuilder sqlEsitoNegativoMaster = new StringBuilder();
			// Detail layout: IdAnagrafica plus Messaggio and an INT TipoErrore, the three columns
			// AddEsitoNegativo fills.
			sqlEsitoNegativoMaster.Append("SELECT IdAnagrafica, REPLICATE(100, '') AS Messaggio, CAST(0 AS INT) AS TipoErrore ");
			sqlEsitoNegativoMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			sqlEsitoNegativoMaster.Append("from STDAnagrafiche where 0 = 1 ");
			return sqlEsitoNegativoMaster;
		}

		private StringBuilder GetSqlEsitoPositivo()
		{
			StringBuilder sqlEsitoPositivo = new StringBuilder();
			// Positive-outcome layout, with TipoAnagrafica forced to INT and the other columns
			// keeping their STDAnagrafiche types.
			sqlEsitoPositivo.Append("select CAST(0 AS INT) AS TipoAnagrafica, RagioneSociale, PartitaIva, CodiceFiscale, IdAnagrafica ");
			sqlEsitoPositivo.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			sqlEsitoPositivo.Append("from STDAnagrafiche where 0 = 1 ");
			return sqlEsitoPositivo;
		}

		/// <summary>
		/// Stages one row for each matched pair of returned result and selected record in a
		/// DatiAnticipay temp table. It then applies the staged rows in three set-based statements.
		/// </summary>
		private void AggiornaEntityCliFor(ResultEntity result, List<RigaAnagraficaAnticipay> listaAnagrafiche, List<CreditScoreAnticipayResult> creditScores)
		{
			var tmp = CreaTempPerAggiornamento();

			foreach (CreditScoreAnticipayResult riga in creditScores)
			{
				// Records are matched by PartitaIva first, and CodiceFiscale is tried only when
				// none matches. Results matching neither are skipped, and several selected records
				// with the same identifier each get their own staged row.
				List<RigaAnagraficaAnticipay> values = listaAnagrafiche.Where(a => a.PartitaIva == riga.PartitaIva).ToList();
				if (values.Count == 0)
				{
					values = listaAnagrafiche.Where(a => a.CodiceFiscale == riga.CodiceFiscale).ToList();
				}

				if (values.Count == 0)
				{
					continue;
				}

				foreach (var anagrafica in values)
				{
					if (anagrafica == null)
					{
						continue;
					}
					UpdateDatiAnticipay(result, anagrafica, riga, tmp);
				}
			}

			// The update rewrites existing STDAnagraficheAnticipay rows. The insert then adds
			// staged records that have no row yet. Finally every staged record is copied into
			// EsitoPositivo.
			DataDB dataDb = DataDBFactory.DBCreate();
			string sqlUpdate = GetSqlUpdate(tmp.TableName);
			dataDb.ExecuteCommand(sqlUpdate);

			string sqlInsertSTDAnagraficheAnticipay = GetSqlInsertSTDAnagraficheAnticipay(tmp.TableName);
			dataDb.ExecuteCommand(sqlInsertSTDAnagraficheAnticipay);

			string sqlInsertEsitoPositivo = GetSqlInsertEsitoPositivo(tmp.TableName);
			dataDb.ExecuteCommand(sqlInsertEsitoPositivo);
		}

		private TempTable CreaTempPerAggiornamento()
		{
			StringBuilder sql = new StringBuilder();
			// Copies the STDAnagraficheAnticipay layout with no rows and adds TipoAnagrafica,
			// which the final EsitoPositivo insert reads from the staged rows.
			sql.AppendFormat("SELECT *, CAST(0 AS INT) AS TipoAnagrafica INTO {0} FROM STDAnagraficheAnticipay WHERE 1=0", TempTablePlaceHolder);
			return CreateTempTable<RigaAggiornamentoAnagraficaAnticipay>("DatiAnticipay", sql.ToString());
		}

		/// <summary>
		/// Prefers PartitaIva, then CodiceFiscale, then a text naming no record. From
		/// GetCreditScore it receives a result with both identifiers empty, so that call yields the
		/// last text.
		/// </summary>
		private string GetMessaggioErroreGenerico(CreditScoreAnticipayResult creditScore)
		{
			if (creditScore != null)
			{
				if (!string.IsNullOrEmpty(creditScore.PartitaIva))
				{
					return "Il servizio ha restituito un errore generico sull'anagrafica con Partita Iva " + creditScore.PartitaIva;
				}
				if (!string.IsNullOrEmpty(creditScore.CodiceFiscale))
				{
					return "Il servizio ha restituito un errore generico sull'anagrafica con Codice Fiscale " + creditScore.CodiceFiscale;
				}
			}
			return "Il servizio ha restituito un errore generico per una delle Anagrafiche selezionate, ma non è stato possibile identificare l'Anagrafica che lo ha causato.";
		}

		private string GetSqlUpdate(string tmpTableName)
		{
			// Overwrites every credit-score column of existing STDAnagraficheAnticipay rows with
			// the staged values, joined on IdAnagrafica; staged records without a row are
			// untouched here.
			var sqlUpdate = @"UPDATE t1 SET
                                t1.UltimoAnnoBilancio = t2.UltimoAnnoBilancio,
                                t1.AppartieneaGruppo = t2.AppartieneaGruppo,
                                t1.Scioglimenti = t2.Scioglimenti,
                                t1.ProcedureConcorsuali = t2.ProcedureConcorsuali,
                                t1.Protesti = t2.Protesti,
                                t1.PunteggioInRevisione = t2.PunteggioInRevisione,
                                t1.DescrizioneRating = t2.DescrizioneRating,
                                t1.ValoreRating = t2.ValoreRating,
                                t1.SeveritaRating = t2.SeveritaRating,
                                t1.UltimoAggiornamento = t2.UltimoAggiornamento,
                                t1.NaturaGiuridica = t2.NaturaGiuridica,
                                t1.PatrimonioNetto = t2.PatrimonioNetto,
                                t1.ProfittoNetto = t2.ProfittoNetto,
                                t1.Fatturato = t2.Fatturato,
                                t1.PunteggioRischio = t2.PunteggioRischio,
                                t1.DescrizionePunteggioRischio = t2.DescrizionePunteggioRischio,
                                t1.SeveritaRischio = t2.SeveritaRischio,
                                t1.IndirizzoAzienda = t2.IndirizzoAzienda,
                                t1.NomeAzienda = t2.NomeAzienda,
                                t1.StatoAzienda = t2.StatoAzienda,
                                t1.EmailPec = t2.EmailPec,
                                t1.FidoCommerciale = t2.FidoCommerciale,
                                t1.DataInizioSP = t2.DataInizioSP,
                                t1.DenominazioneSP = t2.DenominazioneSP
                            FROM STDAnagraficheAnticipay t1
                            INNER JOIN " + tmpTableName + " t2 ON t1.IdAnagrafica = t2.IdAnagrafica";
			return sqlUpdate;
		}
		private string GetSqlInsertSTDAnagraficheAnticipay(string tmpTableName)
		{
			// The LEFT JOIN with ISNULL(t1.IdAnagrafica, 0) = 0 keeps only staged records that
			// have no row in STDAnagraficheAnticipay yet.
			var sqlInsertSTDAnagraficheAnticipay = @"INSERT INTO STDAnagraficheAnticipay (IdAnagrafica, UltimoAnnoBilancio, AppartieneaGruppo, Scioglimenti, ProcedureConcorsuali, Protesti, PunteggioInRevisione, DescrizioneRating,
                ValoreRating, SeveritaRating, UltimoAggiornamento, NaturaGiuridica, PatrimonioNetto, ProfittoNetto, Fatturato, PunteggioRischio, DescrizionePunteggioRischio,
                SeveritaRischio, IndirizzoAzienda, NomeAzienda, StatoAzienda, EmailPec, FidoCommerciale, DataInizioSP, DenominazioneSP) 
                SELECT t2.IdAnagrafica, t2.UltimoAnnoBilancio, t2.AppartieneaGruppo, t2.Scioglimenti, t2.ProcedureConcorsuali, t2.Protesti, t2.PunteggioInRevisione,
                    t2.DescrizioneRating, t2.ValoreRating, t2.SeveritaRating, t2.UltimoAggiornamento, t2.NaturaGiuridica, t2.PatrimonioNetto, t2.ProfittoNetto, t2.Fatturato,
                    t2.PunteggioRischio, t2.DescrizionePunteggioRischio, t2.SeveritaRischio, t2.IndirizzoAzienda, t2.NomeAzienda, t2.StatoAzienda, t2.EmailPec,
                    t2.FidoCommerciale, t2.DataInizioSP, t2.DenominazioneSP
                    FROM " + tmpTableName + @" t2
                    LEFT JOIN STDAnagraficheAnticipay t1 ON t1.IdAnagrafica = t2.IdAnagrafica
                    WHERE ISNull(t1.IdAnagrafica, 0) = 0";
			return sqlInsertSTDAnagraficheAnticipay;
		}
		private string GetSqlInsertEsitoPositivo(string tmpTableName)
		{
			// RagioneSociale, PartitaIva and CodiceFiscale come from STDAnagrafiche through the
			// join, while TipoAnagrafica comes from the staged row.
			var sqlInsertEsitoPositivo = "INSERT INTO " + Entity.EsitoPositivo.TableName + @" (RagioneSociale, PartitaIva, CodiceFiscale, IdAnagrafica, TipoAnagrafica) 
                SELECT RagioneSociale, PartitaIva, CodiceFiscale, STDAnagrafiche.IdAnagrafica, T.TipoAnagrafica 
                FROM STDAnagrafiche 
                INNER JOIN " + tmpTableName + " T ON STDAnagrafiche.IdAnagrafica = T.IdAnagrafica";
			return sqlInsertEsitoPositivo;
		}

		private string GetSqlInsertTmp(TempTable tmp)
		{
			// Inserts a single staged row; the parameter names match those built by
			// SetParamDatiAnticipay.
			var sqlInsertTmp = @"INSERT INTO " + tmp.TableName + @" 
                                (IdAnagrafica, TipoAnagrafica, UltimoAnnoBilancio, AppartieneaGruppo, Scioglimenti, ProcedureConcorsuali,
                                    Protesti, PunteggioInRevisione, DescrizioneRating, ValoreRating, SeveritaRating, UltimoAggiornamento, NaturaGiuridica, 
                                    PatrimonioNetto, ProfittoNetto, Fatturato, PunteggioRischio, DescrizionePunteggioRischio,SeveritaRischio, IndirizzoAzienda,
                                    NomeAzienda, StatoAzienda, EmailPec, FidoCommerciale, DataInizioSP, DenominazioneSP)
                                VALUES (@IdAnagrafica, @TipoAnagrafica, @UltimoAnnoBilancio, @AppartieneaGruppo, @Scioglimenti, @ProcedureConcorsuali,
                                    @Protesti, @PunteggioInRevisione, @DescrizioneRating, @ValoreRating, @SeveritaRating, @UltimoAggiornamento, @NaturaGiuridica, 
                                    @PatrimonioNetto, @ProfittoNetto, @Fatturato, @PunteggioRischio, @DescrizionePunteggioRischio, @SeveritaRischio, @IndirizzoAzienda,
                                    @NomeAzienda, @StatoAzienda, @EmailPec, @FidoCommerciale, @DataInizioSP, @DenominazioneSP)";
			return sqlInsertTmp;
		}

		/// <summary>
		/// Inserts one staged row combining the selected record's IdAnagrafica and TipoAnagrafica
		/// with the service data. Each call opens its own DataDB and runs one command.
		/// </summary>
		private void UpdateDatiAnticipay(ResultEntity result, RigaAnagraficaAnticipay listaAnagrafiche, CreditScoreAnticipayResult anagraficheArricchite, TempTable tmp)
		{
			DataParameters param = SetParamDatiAnticipay(anagraficheArricchite, listaAnagrafiche.IdAnagrafica, listaAnagrafiche.TipoAnagrafica);
			DataDB dataDb = DataDBFactory.DBCreate();
			dataDb.ExecuteCommand(GetSqlInsertTmp(tmp), param);
		}

		/// <summary>
		/// Maps each service field to a typed parameter: flags as Boolean, amounts as Decimal,
		/// dates as Date, and severities and the balance-sheet year as Double.
		/// </summary>
		private DataParameters SetParamDatiAnticipay(CreditScoreAnticipayResult resultAnagrafica, int idAnagrafica, TipoAnagrafica tipoAnagrafica)
		{
			DataParameters param = new DataParameters();
			param.Add(new DataParameter("@IdAnagrafica", DataType.Double, idAnagrafica));
			param.Add(new DataParameter("@TipoAnagrafica", DataType.Double, tipoAnagrafica));
			param.Add(new DataParameter("@UltimoAnnoBilancio", DataType.Double, resultAnagrafica.UltimoAnnoBilancio));
			param.Add(new DataParameter("@AppartieneaGruppo", DataType.Boolean, resultAnagrafica.AppartieneaGruppo));
			param.Add(new DataParameter("@Scioglimenti", DataType.Boolean, resultAnagrafica.Scioglimenti));
			param.Add(new DataParameter("@ProcedureConcorsuali", DataType.Boolean, resultAnagrafica.ProcedureConcorsuali));
			param.Add(new DataParameter("@Protesti", DataType.String, resultAnagrafica.Protesti));
			param.Add(new DataParameter("@PunteggioInRevisione", DataType.Boolean, resultAnagrafica.PunteggioInRevisione));
			param.Add(new DataParameter("@DescrizioneRating", DataType.String, resultAnagrafica.DescrizioneRating));
			param.Add(new DataParameter("@ValoreRating", DataType.String, resultAnagrafica.ValoreRating));
			param.Add(new DataParameter("@SeveritaRating", DataType.Double, resultAnagrafica.SeveritaRating));
			param.Add(new DataParameter("@UltimoAggiornamento", DataType.Date, resultAnagrafica.UltimoAggiornamento));
			param.Add(new DataParameter("@NaturaGiuridica", DataType.String, resultAnagrafica.NaturaGiuridica));
			param.Add(new DataParameter("@PatrimonioNetto", DataType.Decimal, resultAnagrafica.PatrimonioNetto));
			param.Add(new DataParameter("@ProfittoNetto", DataType.Decimal, resultAnagrafica.ProfittoNetto));
			param.Add(new DataParameter("@Fatturato", DataType.Decimal, resultAnagrafica.Fatturato));
			param.Add(new DataParameter("@PunteggioRischio", DataType.String, resultAnagrafica.PunteggioRischio));
			param.Add(new DataParameter("@DescrizionePunteggioRischio", DataType.String, resultAnagrafica.DescrizionePunteggioRischio));
			param.Add(new DataParameter("@SeveritaRischio", DataType.Double, resultAnagrafica.SeveritaRischio));
			param.Add(new DataParameter("@IndirizzoAzienda", DataType.String, resultAnagrafica.IndirizzoAzienda));
			param.Add(new DataParameter("@NomeAzienda", DataType.String, resultAnagrafica.NomeAzienda));
			param.Add(new DataParameter("@StatoAzienda", DataType.String, resultAnagrafica.StatoAzienda));
			param.Add(new DataParameter("@EmailPec", DataType.String, resultAnagrafica.EmailPec));
			param.Add(new DataParameter("@FidoCommerciale", DataType.Decimal, resultAnagrafica.FidoCommerciale));
			param.Add(new DataParameter("@DataInizioSP", DataType.Date, resultAnagrafica.DataInizioSP));
			param.Add(new DataParameter("@DenominazioneSP", DataType.String, resultAnagrafica.DenominazioneSP));
			return param;
		}

		/// <summary>
		/// Create a comma separated value of all the PartiteIva / CodiceFiscale of all the selected companies
		/// </summary>
		private string FillListaPartiteIVA(List<RigaAnagraficaAnticipay> listaAnagrafiche)
		{
			// A single record is sent bare, without quotes. Several records become a quoted,
			// comma-separated list: PartitaIva values 01 and 02 produce the text "01", "02" once
			// the trailing comma and space are trimmed.
			string result = string.Empty;
			if (listaAnagrafiche.Count == 1)
			{
				return GetPartitaIvaCFAnagrafica(listaAnagrafiche[0]);
			}
			foreach (RigaAnagraficaAnticipay item in listaAnagrafiche)
			{
				string value = GetPartitaIvaCFAnagrafica(item);
				result = result + "\"" + value + "\", ";
			}
			//
			// Tagliamo l'ultima virgola e lo spazio con le righe seguenti
			//
			result = result.TrimEnd(' ');
			result = result.TrimEnd(',');
			return result;
		}

		/// <summary>
		/// Falls back to CodiceFiscale when PartitaIva is null or empty, so the result is empty or
		/// null only if both are.
		/// </summary>
		private string GetPartitaIvaCFAnagrafica(RigaAnagraficaAnticipay anagrafica)
		{
			if (string.IsNullOrEmpty(anagrafica.PartitaIva))
			{
				return anagrafica.CodiceFiscale;
			}
			return anagrafica.PartitaIva;
		}

		private List<List<RigaAnagraficaAnticipay>> SplitListaAnagrafiche(List<RigaAnagraficaAnticipay> listaAnagrafiche)
		{
			List<List<RigaAnagraficaAnticipay>> splittedList = new List<List<RigaAnagraficaAnticipay>>();
			// Takes consecutive ranges in list order, and Math.Min sizes the last one to the
			// remainder. Example: 20000 rows give ranges starting at 0, 9999 and 19998, of 9999,
			// 9999 and 2 rows.
			for (int i = 0; i < listaAnagrafiche.Count; i += MAX_ANAGRAFICHE_CREDITSCORE)
			{
				splittedList.Add(listaAnagrafiche.GetRange(i, Math.Min(MAX_ANAGRAFICHE_CREDITSCORE, listaAnagrafiche.Count - i)));
			}

			return splittedList;
		}

		private DatiAnticipayParamEntity RiempiParamEntity(AnticipayDataLayer dal, ResultEntity result)
		{
			DatiAnticipayParamEntity param = new DatiAnticipayParamEntity();
			// A non-empty answer from the authorization check is added as an error message, but
			// the parameters are still built and returned.
			string autorizzazione = dal.CheckEsistenzaCodiceAutorizzazione();
			if (!string.IsNullOrEmpty(autorizzazione))
			{
				result.MessageList.Add(new MessageItem(autorizzazione, -1));
			}
			// Each company identifier falls back to the other when empty, so both fields are
			// filled whenever either is set.
			param.PartitaIva = string.IsNullOrEmpty(Entity.PartitaIva) ? Entity.CodiceFiscale : Entity.PartitaIva;
			param.CodiceFiscale = string.IsNullOrEmpty(Entity.CodiceFiscale) ? Entity.PartitaIva : Entity.CodiceFiscale;
			// The token is reloaded from the company parameters when the cached value is null,
			// empty or whitespace.
			if (string.IsNullOrWhiteSpace(Entity.TokenDH))
			{
				Entity.TokenDH = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor).TokenDH;
			}
			param.CodiceAutorizzazione = Entity.TokenDH;

			ParametriAnticipay pAnticipay = AlbeTorCommon.GetParametriAnticipay(AlbeTor);
			// Try-and-buy mode is on whenever an end date for it is set.
			param.IsTryAndBuy = !DBHelper.IsNullDate(pAnticipay.DataFineTryAndBuy);
			return param;
		}

		private List<RigaAnagraficaAnticipay> FillListaAnagrafiche()
		{
			DataDB dataDb = DataDBFactory.DBCreate();
			// The ORDER BY fixes the list order, and with it the chunk boundaries when the
			// selection is split.
			return dataDb.ExecuteRead<List<RigaAnagraficaAnticipay>>("SELECT * FROM " + Entity.RigheAnagrafiche.TableName + " WHERE IsSelected = 1 ORDER BY PartitaIva");
		}

		private void RiempiGrigliaAnagrafiche(ResultEntity result)
		{
			// The previous candidate table is dropped before a new one is created in its place.
			if (Entity.RigheAnagrafiche != null)
			{
				DropTempTable(Entity.RigheAnagrafiche);
			}

			// Query parameters come from the entity's values for the current state, which is
			// Filtri whenever this method runs.
			DataParameters param = Entity.GetDataParameters(Entity.CurrentState);

			Anticipay anticipay = new Anticipay();
			StringBuilder querySql = anticipay.GetSQLRefresh(Entity.TipoAnagrafica, Entity.DataUltimoAggiornamento,
				Entity.ParametriAnticipay.DataFineTryAndBuy, Entity.CategoriaClienti, Entity.CategoriaFornitori, TempTablePlaceHolder, false);
			Entity.RigheAnagrafiche = CreateTempTable<RigaAnagraficaAnticipay>("RigheAnagrafiche", querySql.ToString(), param);

			// For customers, leads are added into the table just created, so this call needs its
			// TableName and must come after CreateTempTable.
			if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
			{
				anticipay.AggiungiLeads(querySql, Entity.RigheAnagrafiche.TableName, Entity.DataUltimoAggiornamento,
					Entity.ParametriAnticipay.DataFineTryAndBuy, false);
			}
			result.Data.Add(Entity.RigheAnagrafiche);
		}


		/// <summary>
		/// EsitoNegativo is a master/detail pair, so its two tables are dropped separately.
		/// </summary>
		private void CancellaTblTemporaneeEsito()
		{
			if (Entity.EsitoPositivo != null)
			{
				DropTempTable(Entity.EsitoPositivo);
			}
			if (Entity.EsitoNegativo != null)
			{
				DropTempTable(Entity.EsitoNegativo.Master);
				DropTempTable(Entity.EsitoNegativo.Slave);
			}
		}
	}
}
