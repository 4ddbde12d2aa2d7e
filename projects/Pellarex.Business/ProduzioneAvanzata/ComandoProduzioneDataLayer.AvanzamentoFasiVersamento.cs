/*
 * Turns a production command into a phase-progress record and an automatic finished-product
 * warehouse movement, then writes the outcome, the links to the created documents and any error
 * rows back onto the command. Before that it fills in missing order and phase references with
 * single-row lookups: the order id from number and date, and number and date from the id. It does
 * the same for the phase row from the sequence and the sequence from the phase row. A parameter
 * entity built from the command feeds the two engines, and start-and-stop working time is rebuilt
 * from the logged commands for the same order phase. Error rows are appended to the command's
 * RigheErrori collection in memory. Further helpers build and fill a temporary table for the
 * command's detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
	/// <summary>
	/// DataLayer della Entity ComandoProduzioneEntity
	/// </summary>
	/// <remarks>
	/// Questa classe può essere estesa dallo sviluppatore per modificare o aggiungere metodi.
	/// </remarks>
	public partial class ComandoProduzioneDataLayer : DataLayerBase
	{
		/// <summary>
		/// Metodo che genera e salva un Avanzamento Fasi ed un Movimento di Carico da Produzione, oppure la sola Movimentazione Sospesa di MP per i Phantom da cui sarà generato il Movimento di Carico da Produzione quando si cambia fase.
		/// </summary>
		/// <param name="comandoProduzioneEntity">Oggetto da gestire per generare l'Avanzamento Fasi e Carico da Produzione</param>
		/// <param name="messageList">Eventuali messaggi di errore</param>
		public void EseguiComando_AvanzamentoFasi_VersamentoProdottoFinito(ComandoProduzioneEntity comandoProduzioneEntity, MessageList messageList)
		{
			// Only this instance carries the transaction around the save; each lookup helper below
			// creates its own DataDB.
			DataDB db = DataDBFactory.DBCreate();
			// Collects the messages returned while preparing the warehouse movement; they are
			// recorded only when the movement fails validation.
			MessageList messageListLink = new MessageList();
			// Holds the check messages of the phase-progress entity and the stand-by message; this
			// list, not the messageList parameter, is what GestioneErrori turns into error rows.
			MessageList messageListAvanzamentoFasi = new MessageList();

			// The order id is resolved first because the phase lookups below fall back on it; the
			// id stays 0 if number or date is missing.
			if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
			{
				comandoProduzioneEntity.IdDocOrdineProduzione = RecuperaIdDocOrdineProduzione(comandoProduzioneEntity);
			}
			if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
			{
				// With a known id, a missing number or date is reloaded from the order header so
				// both forms of the reference agree.
				if (String.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
				{
					RecuperaDatiOrdineProduzione(comandoProduzioneEntity);
				}
			}
			if (comandoProduzioneEntity.IdRigaFase == 0)
			{
				// Returns 0 when Sequenza is also 0, so a command needs at least one of the two
				// phase references.
				comandoProduzioneEntity.IdRigaFase = RecuperaIdRigaFaseOrdineProduzione(comandoProduzioneEntity, comandoProduzioneEntity.IdDocOrdineProduzione);
			}
			if (comandoProduzioneEntity.IdRigaFase != 0 && comandoProduzioneEntity.Sequenza == 0)
			{
				comandoProduzioneEntity.Sequenza = RecuperaSequenzaFaseOrdineProduzione(comandoProduzioneEntity, comandoProduzioneEntity.IdDocOrdineProduzione);
			}

			// Both checks run after the lookups, so they see the resolved values; their results
			// also drive the messages at the end.
			bool checkIdDocOrdineProduzione = CheckIdDocOrdineProduzione(comandoProduzioneEntity);
			bool checkIdRigaFaseOrdineProduzione = CheckIdRigaFaseOrdineProduzione(comandoProduzioneEntity);

			if (checkIdDocOrdineProduzione && checkIdRigaFaseOrdineProduzione)
			{
				// An order is identified either by a positive id or by both a number and a date.
				if (comandoProduzioneEntity.IdDocOrdineProduzione > 0 || (!(String.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))))
				{
					if (comandoProduzioneEntity.IdRigaFase > 0 || comandoProduzioneEntity.Sequenza > 0)
					{
						// A null causale, or one that does not use the worked quantity, skips all
						// processing and ends in the messages at the bottom.
						if (comandoProduzioneEntity.CausaleAvanzamento != null && comandoProduzioneEntity.CausaleAvanzamento.UtilizzaQtaLavorata)
						{
							if (!comandoProduzioneEntity.StandBy)
							{
								// A deleted command reaches the return below without creating
								// anything, adding a message or changing its outcome.
								if (comandoProduzioneEntity.EntityState != CardEntityState.Deleted)
								{
									AlbeTorCommon.GetParametriAziendaProduzione(base.AlbeTor);

									AvanzamentoFasiEngine avanzamentoFasiEngine = null;
									AvanzamentoFasiEntity avanzamentoFasiEntity = null;

									// This call can also write IdDocOrdineProduzione, IdRigaFase
									// and TempoLavorazione back onto the command.
									AvanzamentoFasiParamEntity avanzamentoFasiParamEntity = RiempiAvanzamentoFasiParamEntity(comandoProduzioneEntity);
									// If either id is still 0 here, nothing is created and the
									// method returns silently.
									if (avanzamentoFasiParamEntity.IdDocOrdineProduzione != 0 && avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione != 0)
									{
										avanzamentoFasiEngine = CreateEngine<AvanzamentoFasiEngine>("AvanzamentoFasi");
										avanzamentoFasiEngine.LinkedEngineName = "Avanzamento Fasi generato da Comandi di Produzione";
										// With no template name the engine reads its default
										// entity; otherwise the named template seeds it. The
										// warehouse movement below follows the same rule.
										if (String.IsNullOrWhiteSpace(comandoProduzioneEntity.TemplateName))
										{
											avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteRead<AvanzamentoFasiEntity>();
										}
										else
										{
											avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteReadFromTemplate<AvanzamentoFasiEntity>(comandoProduzioneEntity.TemplateName);
										}

										AvanzamentoFasiPrepare avanzamentoFasiPrepare = CreateDataLayer<AvanzamentoFasiPrepare>("AvanzamentoFasiPrepare");
										avanzamentoFasiPrepare.FillOrdineProduzioneEntity(avanzamentoFasiEntity, avanzamentoFasiParamEntity);
										// The entity is filled from the parameters before the
										// check, so ExecuteCheckEntity validates the order data
										// just copied in.
										avanzamentoFasiEntity.WarningOff = true;

										// A non-empty result means the phase progress is invalid,
										// and the warehouse movement is then not prepared at all.
										messageListAvanzamentoFasi = avanzamentoFasiEngine.ExecuteCheckEntity();

										MovimentiMagazzinoEngine movimentiMagazzinoEngine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
										movimentiMagazzinoEngine.LinkedEngineName = "Versamento Prodotto Finito Automatico da Comandi di Produzione";
										MovimentiMagazzinoEntity movimentiMagazzinoEntity;
										if (String.IsNullOrWhiteSpace(comandoProduzioneEntity.TemplateName))
										{
											movimentiMagazzinoEntity = movimentiMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();
										}
										else
										{
											movimentiMagazzinoEntity = movimentiMagazzinoEngine.ExecuteReadFromTemplate<MovimentiMagazzinoEntity>(comandoProduzioneEntity.TemplateName);
										}

										// The engine and entity are passed by ref, so the
										// preparation may replace them; only its returned messages
										// go to messageListLink.
										if (messageListAvanzamentoFasi.Count == 0)
										{
											messageListLink.AddRange(PreparaVersamentoProdottoFinitoAutomatico(ref movimentiMagazzinoEngine, ref movimentiMagazzinoEntity, ref messageListAvanzamentoFasi, comandoProduzioneEntity, avanzamentoFasiEntity));
										}

										try
										{
											db.Open();
											db.BeginTransaction();

											// Error rows from an earlier run are dropped first, so
											// only the messages of this run stay on the command.
											CancellaErroriPrecedenti(db, comandoProduzioneEntity);

											// Outcome: if the phase progress is not validated the
											// result is Negativo. If it is, it is saved and the
											// result is Positivo, even when the warehouse movement
											// cannot be saved.
											if (avanzamentoFasiEntity.IsValidated)
											{
												avanzamentoFasiEngine.ExecuteUpdate();
												comandoProduzioneEntity.EsitoComandoProduzione = Enum.Esito.Positivo;
												comandoProduzioneEntity.TipoDocumentoLink1 = avanzamentoFasiEntity.TipoDocumento;
												comandoProduzioneEntity.IdDocumentoLink1 = avanzamentoFasiEntity.IdFeedback;

												if (movimentiMagazzinoEntity.IsValidated)
												{
													movimentiMagazzinoEngine.ExecuteUpdate();
													comandoProduzioneEntity.EsitoComandoProduzione = Enum.Esito.Positivo;
												}
												else
												{
													// If the movement is not validated, check messages
													// make the result Negativo. Otherwise preparation
													// messages keep it Positivo but are recorded as
													// errors. With both lists empty no error row is
													// written.
													if (messageListAvanzamentoFasi.Count != 0)
													{
														comandoProduzioneEntity.EsitoComandoProduzione = Enum.Esito.Negativo;
													}
													else if (messageListLink.Count != 0)
													{
														comandoProduzioneEntity.EsitoComandoProduzione = Enum.Esito.Positivo;
														messageListAvanzamentoFasi.AddRange(messageListLink);
													}
													GestioneErrori(db, messageListAvanzamentoFasi, comandoProduzioneEntity);
												}
												// The second link is taken from the movement entity
												// even when that movement was not saved.
												comandoProduzioneEntity.TipoDocumentoLink2 = movimentiMagazzinoEntity.TipoDocumento;
												comandoProduzioneEntity.IdDocumentoLink2 = movimentiMagazzinoEntity.IdDocumento;
											}
											else
											{
												// An invalid phase progress saves neither document,
												// and its check messages become the error rows.
												comandoProduzioneEntity.EsitoComandoProduzione = Enum.Esito.Negativo;
												GestioneErrori(db, messageListAvanzamentoFasi, comandoProduzioneEntity);
											}

											db.CommitTransaction();
										}
										catch (Exception)
										{
											// The rollback runs only when a transaction is open,
											// since Open or BeginTransaction may have been the
											// call that threw; the original exception is then
											// rethrown.
											if (db.IsTranctionActive)
											{ db.RollbackTransaction(); }
											throw;
										}
									}
								}
								return;
							}
							else
							{
								// A command in stand-by is refused with its own error row and
								// never reaches the checks or engines.
								comandoProduzioneEntity.EsitoComandoProduzione = Enum.Esito.Negativo;
								messageListAvanzamentoFasi.Add(new MessageItem("Il comando è in Stand By."));
								GestioneErrori(db, messageListAvanzamentoFasi, comandoProduzioneEntity);
								return;
							}
						}
					}
				}
			}
			// Reached when any guard above failed; each failed condition adds its own message, so
			// several can build up for one command.
			if (!checkIdDocOrdineProduzione)
			{
				messageList.Add(new MessageItem("Le informazioni di riferimento al documento sono errate."));
			}
			if (!checkIdRigaFaseOrdineProduzione)
			{
				messageList.Add(new MessageItem("Le informazioni di riferimento alla sequenza sono errate."));
			}
			// The id is checked after the lookup, so this fires only when neither a usable id nor
			// a number and date pair was found.
			if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
			{
				if (String.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
				{
					messageList.Add(new MessageItem("Mancano le informazioni di riferimento al documento."));
				}
			}
			if (comandoProduzioneEntity.IdRigaFase == 0 && comandoProduzioneEntity.Sequenza == 0)
			{
				messageList.Add(new MessageItem("Mancano le informazioni di riferimento alla fase."));
			}
			// The causale message is the one exception to independent reporting: exactly one of
			// the two causale messages is added.
			if (comandoProduzioneEntity.CausaleAvanzamento == null)
			{
				messageList.Add(new MessageItem("Mancano le informazioni di riferimento alla causale."));
			}
			else
			{
				if (!comandoProduzioneEntity.CausaleAvanzamento.UtilizzaQtaLavorata)
				{
					messageList.Add(new MessageItem("La causale indicata non Utilizza Quantità Lavorata."));
				}
			}
		}

		/// <summary>
		/// Loads the logged commands of types 1 to 4 for the same order phase, up to the command's
		/// date, that are not themselves start-and-stop commands.
		/// DeterminaTempoLavorazioneStartAndStop pairs them by position.
		/// </summary>
		public DataTable GetComandiGestionePause(ComandoProduzioneEntity comandoProduzioneEntity)
		{
			StringBuilder sbSql = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtRecord = new DataTable();

			sbSql = new StringBuilder();
			// DataOraInizio adds OraInizio seconds to midnight of DataComando; for example
			// OraInizio 30600 gives 08:30 on that day.
			sbSql.Append("SELECT *, DataOraInizio = DATEADD(SECOND, OraInizio, CONVERT(DATETIME, CONVERT(DATE, DataComando))) ");
			sbSql.Append("FROM PRDComandiProduzioneTeste ");
			sbSql.Append("WHERE TipoComando IN(1, 2, 3, 4) AND UsaStartAndStop = 0 AND ");
			// Using <= includes commands from earlier days as well as the command's own day.
			sbSql.Append("IdDoc = @IdDoc AND IdRigaFase = @IdRigaFase AND DataComando <= @DataComando ");
			// Chronological order is required, because the time calculation pairs each row with
			// the one just before it.
			sbSql.Append("ORDER BY DataComando, OraInizio ");
			dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("Iddoc", DataType.Int, comandoProduzioneEntity.IdDocOrdineProduzione));
			dataParameters.Add(new DataParameter("IdRigaFase", DataType.Int, comandoProduzioneEntity.IdRigaFase));
			dataParameters.Add(new DataParameter("DataComando", DataType.Date, comandoProduzioneEntity.DataComando));
			db.ExecuteRead(dtRecord, sbSql.ToString(), dataParameters);

			return dtRecord;
		}

		// FUNZIONI CARICO PRODUZIONE
		#region FUNZIONI CARICO PRODUZIONE
		protected AvanzamentoFasiParamEntity RiempiAvanzamentoFasiParamEntity(ComandoProduzioneEntity comandoProduzioneEntity)
		{
			// Copies the command into the parameters used by AvanzamentoFasiPrepare; the command
			// itself is also updated when ids or working time are resolved here.
			AvanzamentoFasiParamEntity avanzamentoFasiParamEntity = new AvanzamentoFasiParamEntity();

			avanzamentoFasiParamEntity.CodCausaleAvanzamento = comandoProduzioneEntity.CodCausaleAvanzamento;

			avanzamentoFasiParamEntity.DataRegistrazione = comandoProduzioneEntity.DataComando;

			// The same resolution as in the main method, so this method still works when called
			// alone.
			if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
			{
				comandoProduzioneEntity.IdDocOrdineProduzione = RecuperaIdDocOrdineProduzione(comandoProduzioneEntity);
			}
			avanzamentoFasiParamEntity.IdDocOrdineProduzione = comandoProduzioneEntity.IdDocOrdineProduzione;
			if (comandoProduzioneEntity.IdRigaFase == 0)
			{
				comandoProduzioneEntity.IdRigaFase = RecuperaIdRigaFaseOrdineProduzione(comandoProduzioneEntity, avanzamentoFasiParamEntity.IdDocOrdineProduzione);
			}
			avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione = comandoProduzioneEntity.IdRigaFase;

			// When no finished item is found, or an id is 0, TipoLavorazione and CodLavorazione
			// stay unset on the parameters.
			String codArt = DeterminaProdottoFinitoOrdineProduzione(avanzamentoFasiParamEntity.IdDocOrdineProduzione);
			if (!String.IsNullOrWhiteSpace(codArt) && avanzamentoFasiParamEntity.IdDocOrdineProduzione != 0 && avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione != 0)
			{
				RigaFaseOrdineProduzioneResult rigaFaseOrdineProduzioneResult = AlbeTorProduzione.GetRigaFaseOrdineProduzioneResult(base.AlbeTor, codArt, avanzamentoFasiParamEntity.IdDocOrdineProduzione, avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione);
				avanzamentoFasiParamEntity.TipoLavorazione = rigaFaseOrdineProduzioneResult.TipoRiga;
				avanzamentoFasiParamEntity.CodLavorazione = rigaFaseOrdineProduzioneResult.CodFase;
			}
			avanzamentoFasiParamEntity.QuantitaLavorata = comandoProduzioneEntity.QtaLavorata;
			avanzamentoFasiParamEntity.CodCentroLavoro = comandoProduzioneEntity.CodCentro;
			avanzamentoFasiParamEntity.CodMacchina = comandoProduzioneEntity.CodMacchina;
			avanzamentoFasiParamEntity.CodOperaio = comandoProduzioneEntity.CodOperaio;
			avanzamentoFasiParamEntity.OraInizio = comandoProduzioneEntity.OraInizio;
			avanzamentoFasiParamEntity.OraFine = comandoProduzioneEntity.OraFine;
			// For start-and-stop commands the working time is recomputed from the command log and
			// overwrites the value on the command.
			if (comandoProduzioneEntity.UsaStartAndStop)
			{
				comandoProduzioneEntity.TempoLavorazione = DeterminaTempoLavorazioneStartAndStop(comandoProduzioneEntity);
			}
			avanzamentoFasiParamEntity.TempoLavorazione = comandoProduzioneEntity.TempoLavorazione;
			// The links to received delivery notes and work orders are always cleared.
			avanzamentoFasiParamEntity.IdDocDDTRicevutoLink = 0;
			avanzamentoFasiParamEntity.IdDocOrdineLavorazioneLink = 0;
			avanzamentoFasiParamEntity.IdRigaOrdineLavorazioneLink = 0;

			return avanzamentoFasiParamEntity;
		}
		#endregion

		#region FUNZIONI COMANDO
		/// <summary>
		/// Returns 0 unless both number and date are set and a matching order header exists.
		/// </summary>
		protected int RecuperaIdDocOrdineProduzione(ComandoProduzioneEntity comandoProduzioneEntity)
		{
			int idDocOrdineProduzione = 0;

			StringBuilder sbSql = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtRecord = new DataTable();

			if (!(String.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione)))
			{
				sbSql = new StringBuilder();
				// Without ORDER BY, TOP 1 returns an unspecified row if several headers share the
				// same number and date.
				sbSql.Append("SELECT TOP 1 IdDoc FROM PRDDocTeste WHERE NumeroDocumento = @NumeroOrdineProduzione AND DataRegistrazione = @DataOrdineProduzione ");
				dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("NumeroOrdineProduzione", DataType.String, comandoProduzioneEntity.NumeroOrdineProduzione));
				dataParameters.Add(new DataParameter("DataOrdineProduzione", DataType.Date, comandoProduzioneEntity.DataOrdineProduzione));
				db.ExecuteRead(dtRecord, sbSql.ToString(), dataParameters);

				if (dtRecord.Rows.Count > 0)
				{
					idDocOrdineProduzione = dtRecord.Rows[0].GetField<int>("IdDoc");
				}
			}

			return idDocOrdineProduzione;
		}

		/// <summary>
		/// Overwrites both number and date from the header with this id; when no row matches, the
		/// command is left unchanged.
		/// </summary>
		protected void RecuperaDatiOrdineProduzione(ComandoProduzioneEntity comandoProduzioneEntity)
		{
			StringBuilder sbSql = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtRecord = new DataTable();

			if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
			{
				sbSql = new StringBuilder();
				sbSql.Append("SELECT TOP 1 NumeroDocumento, DataRegistrazione FROM PRDDocTeste WHERE IdDoc = @IdDoc ");
				dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("IdDoc", DataType.Int, comandoProduzioneEntity.IdDocOrdineProduzione));
				db.ExecuteRead(dtRecord, sbSql.ToString(), dataParameters);

				if (dtRecord.Rows.Count > 0)
				{
					comandoProduzioneEntity.NumeroOrdineProduzione = dtRecord.Rows[0].GetField<String>("NumeroDocumento");
					comandoProduzioneEntity.DataOrdineProduzione = dtRecord.Rows[0].GetField<DateTime>("DataRegistrazione");
				}
			}
		}

		/// <summary>
		/// Maps a phase sequence to its row id within the order, using the command's own order id
		/// when idDoc is 0; returns 0 if Sequenza is 0 or no row matches.
		/// </summary>
		protected int RecuperaIdRigaFaseOrdineProduzione(ComandoProduzioneEntity comandoProduzioneEntity, int idDoc)
		{
			int idRigaFase = 0;

			StringBuilder sbSql = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtRecord = new DataTable();

			if (idDoc == 0)
			{
				idDoc = comandoProduzioneEntity.IdDocOrdineProduzione;
			}
			if (idDoc != 0 && comandoProduzioneEntity.Sequenza != 0)
			{
				sbSql = new StringBuilder();
				sbSql.Append("SELECT TOP 1 IdRiga FROM PRDDocFasi WHERE IdDoc = @IdDoc AND Sequenza = @Sequenza ");
				dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("Iddoc", DataType.Int, idDoc));
				dataParameters.Add(new DataParameter("Sequenza", DataType.Int, comandoProduzioneEntity.Sequenza));
				db.ExecuteRead(dtRecord, sbSql.ToString(), dataParameters);

				if (dtRecord.Rows.Count > 0)
				{
					idRigaFase = dtRecord.Rows[0].GetField<int>("IdRiga");
				}
			}

			return idRigaFase;
		}

		/// <summary>
		/// The reverse of RecuperaIdRigaFaseOrdineProduzione: maps a phase row id to its sequence,
		/// with the same fallback to the command's order id.
		/// </summary>
		protected int RecuperaSequenzaFaseOrdineProduzione(ComandoProduzioneEntity comandoProduzioneEntity, int idDoc)
		{
			int sequenzaFase = 0;

			StringBuilder sbSql = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtRecord = new DataTable();

			if (idDoc == 0)
			{
				idDoc = comandoProduzioneEntity.IdDocOrdineProduzione;
			}
			if (idDoc != 0 && comandoProduzioneEntity.IdRigaFase != 0)
			{
				sbSql = new StringBuilder();
				sbSql.Append("SELECT TOP 1 Sequenza FROM PRDDocFasi WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
				dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("Iddoc", DataType.Int, idDoc));
				dataParameters.Add(new DataParameter("IdRiga", DataType.Int, comandoProduzioneEntity.IdRigaFase));
				db.ExecuteRead(dtRecord, sbSql.ToString(), dataParameters);

				if (dtRecord.Rows.Count > 0)
				{
					// The column is read as a short and widened to int on return.
					sequenzaFase = dtRecord.Rows[0].GetField<short>("Sequenza");
				}
			}

			return sequenzaFase;
		}

		/// <summary>
		/// Returns the header's item code, or an empty string when idDoc is 0.
		/// </summary>
		protected String DeterminaProdottoFinitoOrdineProduzione(int idDoc)
		{
			String codArt = String.Empty;

			StringBuilder sbSql = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			DataDB db = DataDBFactory.DBCreate();

			if (idDoc != 0)
			{
				sbSql = new StringBuilder();
				sbSql.Append("SELECT CodArt FROM PRDDocTeste WHERE IdDoc = @IdDoc ");
				dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("Iddoc", DataType.Int, idDoc));
				codArt = db.ExecuteScalar<String>(sbSql.ToString(), dataParameters);
			}

			return codArt;
		}
		#endregion

		#region FUNZIONI START AND STOP
		/// <summary>
		/// Sums the seconds between qualifying pairs of logged commands. A type 1 first row resets
		/// the total. A type 2 row, or a type 4 row that is last, is paired with the row just
		/// before it when IsPari accepts that row's index and its type is 1 or 3.
		/// </summary>
		protected Int32 DeterminaTempoLavorazioneStartAndStop(ComandoProduzioneEntity comandoProduzioneEntity)
		{
			//	Dati di input: OraInizio, OraFine, LOG dei comandi inseriti dall'utente
			Int32 tempoLavorazione = 0;

			// Without both ids the log cannot be selected, and the time is 0.
			if (comandoProduzioneEntity.IdDocOrdineProduzione != 0 && comandoProduzioneEntity.IdRigaFase != 0)
			{
				DataTable dtRecord = GetComandiGestionePause(comandoProduzioneEntity);
				if (dtRecord.Rows.Count > 0)
				{
					int ultimo = dtRecord.Rows.Count - 1;
					int primo = 0;
					TimeSpan ts = new TimeSpan(0);

					// primo is always i - 1, so each closing row is compared only with its
					// immediate predecessor, never with an earlier opening row.
					for (int i = 0; i < ultimo + 1; i++)
					{
						primo = i - 1;   //indice del comando precedente

						// A type 1 command at index 0 sets the total to 0 before any pairs are
						// added.
						if (i == 0 && dtRecord.Rows[i].GetField<int>("TipoComando") == 1)
						{
							tempoLavorazione = 0;
						}
						else if (dtRecord.Rows[i].GetField<int>("TipoComando") == 2 || (i == ultimo && dtRecord.Rows[i].GetField<int>("TipoComando") == 4))
						{
							//Lo scarico di tempo può avvenire solo tra una coppia di comandi: una di inizio e una di fine/pausa
							//se il record in posizione "i" è di Fine/Pausa allora il record in posizione precedente "primo" deve essere di Inizio
							if (IsPari(primo))
							{
								// Only an opening row of type 1 or 3 starts a counted interval;
								// any other predecessor adds nothing.
								if (dtRecord.Rows[primo].GetField<int>("TipoComando") == 1 || dtRecord.Rows[primo].GetField<int>("TipoComando") == 3)
								{
									// Example: a predecessor at 28800 seconds and a current row at
									// 30600 seconds on the same day differ by 30 minutes, which
									// adds 1800.
									ts = dtRecord.Rows[i].GetField<DateTime>("DataOraInizio") - dtRecord.Rows[primo].GetField<DateTime>("DataOraInizio");
									// The cast truncates the difference toward zero to whole
									// seconds.
									int vn = (Int32)(ts.TotalHours * 3600);
									tempoLavorazione += vn;
								}
							}
						}
					}
				}
			}

			return tempoLavorazione;
		}
		#endregion

		#region FUNZIONI GESTIONE ERRORI
		/// <summary>
		/// Works on a ToList copy so items can be removed from RigheErrori without changing the
		/// sequence being iterated.
		/// </summary>
		protected void CancellaErroriPrecedenti(DataDB db, ComandoProduzioneEntity comandoProduzioneEntity)
		{
			foreach (RigaErroriComandoProduzione rigaErroriComandoProduzione in comandoProduzioneEntity.RigheErrori.ToList())
			{
				comandoProduzioneEntity.RigheErrori.Remove(rigaErroriComandoProduzione);
			}
		}

		/// <summary>
		/// Appends one error row per message, numbered from 1 on each call; rows already on the
		/// command are not removed here.
		/// </summary>
		protected void GestioneErrori(DataDB db, MessageList messageListLink, ComandoProduzioneEntity comandoProduzioneEntity)
		{
			Int16 numeroRiga = 1;
			foreach (MessageItem messageItem in messageListLink)
			{
				RigaErroriComandoProduzione rigaErroriComandoProduzione = new RigaErroriComandoProduzione();
				rigaErroriComandoProduzione.IdComando = comandoProduzioneEntity.IdComando;
				rigaErroriComandoProduzione.NumeroRiga = numeroRiga;
				rigaErroriComandoProduzione.DataEsecuzione = UserContext.Current.DataApplicazione;
				// OraEsecuzione is the current time of day as seconds since midnight; for example
				// 14:05:30 gives 14*3600 + 5*60 + 30 = 50730. The date comes from the application
				// date, not the clock.
				TimeSpan ts = DateTime.Now.TimeOfDay;
				int oraEsecuzioneInt = (ts.Hours * 3600) + (ts.Minutes * 60) + ts.Seconds;
				rigaErroriComandoProduzione.OraEsecuzione = oraEsecuzioneInt;
				rigaErroriComandoProduzione.Errore = messageItem.Text;
				comandoProduzioneEntity.RigheErrori.Add(rigaErroriComandoProduzione);
				numeroRiga++;
			}
		}
		#endregion

		/// <summary>
		/// Creo la struttura per eventuali righe dettagli da collegare 
		/// </summary>
		/// <returns></returns>
		protected TempTable CreaTabellaRigheDettagliateTempTable(ComandoProduzioneEntity comandoProduzioneEntity)
		{
			// Builds a SELECT INTO with typed constant columns. Its result gives the temporary
			// table the column names and types that RigaDettagliataComandoProduzione rows are
			// written into.
			StringBuilder sbsqlSicurezza = new StringBuilder();
			sbsqlSicurezza.Append("SELECT ");
			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdComando" + ", ");
			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdRiga" + ", ");
			sbsqlSicurezza.Append("CAST(0 AS INT) AS Sequenza" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(50)) AS CodArt" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(10)) AS CodUnMis" + ", ");
			sbsqlSicurezza.Append("CAST(0 AS DECIMAL(19,8)) AS Qta" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdLotto" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(50)) AS Lotto" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdMatricola" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(50)) AS Matricola" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdCoordinataX" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS CoordinataX" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdCoordinataY" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS CoordinataY" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdCoordinataZ" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS CoordinataZ" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdCoordinataW" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS CoordinataW" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdVariante1" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS Variante1" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdVariante2" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS Variante2" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdVariante3" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS Variante3" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdVariante4" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS Variante4" + ", ");

			sbsqlSicurezza.Append("CAST(0 AS INT) AS IdVariante5" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(40)) AS Variante5" + ", ");

			sbsqlSicurezza.Append("CAST('' AS VarChar(80)) AS Attributo" + ", ");
			sbsqlSicurezza.Append("CAST(0 AS INT) AS Anno" + ", ");
			sbsqlSicurezza.Append("CAST('' AS VarChar(50)) AS Descrizione" + ", ");

			sbsqlSicurezza.Append("CAST(NULL AS datetime) As DataScadenza" + ", ");
			sbsqlSicurezza.Append("CAST(NULL AS datetime) As DataProduzione" + ", ");
			sbsqlSicurezza.Append("CAST(NULL AS datetime) As DataCarico ");

			// The placeholder is substituted with the real temporary table name by
			// CreateTempTable.
			sbsqlSicurezza.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
			// WHERE 1=0 returns no rows, so only the empty table structure is created.
			sbsqlSicurezza.Append("WHERE 1=0 ");

			return CreateTempTable<RigaDettagliataComandoProduzione>("RigheDettagliateTempTable", sbsqlSicurezza.ToString());
		}

		/// <summary>
		/// Creo la struttura per eventuali righe dettagli da collegare 
		/// </summary>
		/// <param name="comandoProduzioneEntity"></param>
		/// <param name="tempTable"></param>
		/// <param name="testa"></param>
		protected void RiempiTabellaRigheDettagliateTempTable(ComandoProduzioneEntity comandoProduzioneEntity, TempTable tempTable, bool testa)
		{
			// Writes the command's detail rows into the temporary table built by
			// CreaTabellaRigheDettagliateTempTable, then calls CompilaInfoMancantiDettagli on it.
			StringBuilder sbsqlSicurezza = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("IdComando", DataType.Int, comandoProduzioneEntity.IdComando));

			// With a null table or an empty name nothing is written, but
			// CompilaInfoMancantiDettagli below is still called.
			if (tempTable != null && !String.IsNullOrEmpty(tempTable.TableName))
			{
				sbsqlSicurezza.Clear();
				sbsqlSicurezza.AppendFormat("SELECT * FROM {0} ", tempTable.TableName);

				// testa selects the header-level rows with Sequenza 0; otherwise only rows tied to
				// a phase sequence are written. Both cases are limited to this command's
				// IdComando.
				if (testa)
				{
					db.ExecuteUpdate(comandoProduzioneEntity.RigheDettagliate.Where(a => a.IdComando == comandoProduzioneEntity.IdComando && a.Sequenza == 0).ToList(), sbsqlSicurezza.ToString());
				}
				else
				{
					db.ExecuteUpdate(comandoProduzioneEntity.RigheDettagliate.Where(a => a.IdComando == comandoProduzioneEntity.IdComando && a.Sequenza != 0).ToList(), sbsqlSicurezza.ToString());
				}
			}

			// Runs after the write on every call, whichever branch above was taken.
			CompilaInfoMancantiDettagli(tempTable);
		}
	}
}
