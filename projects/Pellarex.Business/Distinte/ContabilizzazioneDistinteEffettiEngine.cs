/*
 * Posts bill batches to the ledger for presentation, acceptance, recall, collection and unpaid
 * bills. Filtri loads candidates from the filters, Selezione turns the selected candidates into
 * prepared entry heads with fees, Simulazione posts them as a check list and ListaControllo posts
 * for real. A head normally yields a journal entry built through a PrimaNotaEngine and a batch
 * update through a DistinteEffettiEngine, saved with the instalment states in one transaction.
 * Building an entry leaves mConsentiSpese and the m counters on the engine, and the batch update
 * for the same head reads them right after. Outcomes go to a posted table or to a rejected master
 * table whose detail rows hold the check messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;

namespace Pellarex.Distinte
{
	/// <summary>
	/// Members such as mEntity, mConsentiSpese and the m counters are not declared in this class,
	/// so they come from ContabilizzazioneDistinteEffettiBaseEngine. They hold state between calls
	/// within one run, so for each head the build step must run before the batch update that reads
	/// them, and a change to either side must keep that order.
	/// </summary>
	public class ContabilizzazioneDistinteEffettiEngine : ContabilizzazioneDistinteEffettiBaseEngine
	{
		/// <summary>
		/// Casts the base entity on every access. An entity of any other type makes this throw
		/// InvalidCastException, so the engine works only with a
		/// ContabilizzazioneDistinteEffettiEntity.
		/// </summary>
		protected ContabilizzazioneDistinteEffettiEntity Entity
		{
			get { return (ContabilizzazioneDistinteEffettiEntity)this.mEntity; }
		}

		/// <summary>
		/// Being protected, the constructor can only be reached from a derived class, which passes
		/// the item name on to the base engine.
		/// </summary>
		protected ContabilizzazioneDistinteEffettiEngine(string itemName) : base(itemName)
		{
		}

		#region Private Methods

		/// <summary>
		/// Inserts one outcome row into the given table, copying causal, sectional, dates,
		/// reference, partita, protocol, comment and intragroup flag from the entry head and adding
		/// the batch id. The posted table and the rejected master share this column layout, so the
		/// same method serves both. The command runs on the connection passed in, so when a
		/// transaction is open on it the row commits or rolls back together with that transaction.
		/// </summary>
		private void AggiornaEsito(TempTable tblContabilizzate, PrimaNotaContabileEntity primaNota, int idDistinta, DataDB db)
		{
			DataParameters parameters = new DataParameters();
			parameters.Add("@CodCausale", DataType.String, primaNota.CausaleContabile);
			parameters.Add("@CodSezionale", DataType.String, primaNota.SezionaleIva);
			parameters.Add("@DataRegistrazione", DataType.Date, primaNota.DataRegistrazione);
			parameters.Add("@DataDocumento", DataType.Date, primaNota.DataDocumento);
			parameters.Add("@Riferimento", DataType.String, primaNota.Riferimento);
			parameters.Add("@Partita", DataType.String, primaNota.Partita);
			parameters.Add("@IdPrimaNota", DataType.Int, primaNota.IdPrimaNota);
			parameters.Add("@Protocollo", DataType.String, primaNota.Protocollo);
			parameters.Add("@IdDistinta", DataType.Int, idDistinta);
			parameters.Add("@Commento", DataType.String, primaNota.Commento);
			parameters.Add("@Infragruppo", DataType.Boolean, primaNota.Infragruppo);

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("INSERT INTO " + tblContabilizzate.TableName);
			// Columns and VALUES pair by position: @CodSezionale lands in SezionaleIva, so adding
			// or moving a column means changing both lists together, in the same order.
			sb.Append(" (CodCausale, SezionaleIva, DataRegistrazione, DataDocumento, Riferimento, Partita, IdPrimaNota, Protocollo, IdDistinta, Commento, Infragruppo) ");
			sb.Append("VALUES (@CodCausale, @CodSezionale, @DataRegistrazione, @DataDocumento, @Riferimento, @Partita, @IdPrimaNota, @Protocollo, @IdDistinta, @Commento, @Infragruppo)");

			db.ExecuteCommand(sb.ToString(), parameters);
		}

		/// <summary>
		/// Opens its own connection, so a call through this overload never joins a transaction
		/// already open elsewhere.
		/// </summary>
		private void AggiornaEsito(TempTable tblContabilizzate, PrimaNotaContabileEntity primaNota, int idDistinta)
		{
			DataDB db = DataDBFactory.DBCreate();
			this.AggiornaEsito(tblContabilizzate, primaNota, idDistinta, db);
		}

		/// <summary>
		/// Handles presentation and acceptance, one head per batch. For each batch it reads the
		/// batch and a new journal entry, loads the batch instalments and their total, builds and
		/// checks the entry, moves the batch to its new state and totals, checks the batch and then
		/// records the outcome. Outside the check list the batch, the entry and the instalment
		/// states are saved together before the outcome row is written; any failed check sends the
		/// head to the rejected tables instead.
		/// </summary>
		private void EseguiContabilizzazionePresentazioneAccettazione
				(TempTable tblContabilizzate, TempTable1N tblEsitoNegativo, bool listaControllo)
		{
			// One connection object is reused for every batch; the try block below opens it and
			// the finally block closes it for each batch that is saved.
			DataDB db = DataDBFactory.DBCreate();

			string sql = string.Empty;
			string sqlElencoScadenze = string.Empty;
			DataTable dt = new DataTable();

			// Joins the prepared entry heads with the selected batches on IdDistinta. For
			// presentation and acceptance this gives one row per batch.
			db.ExecuteRead(dt, "SELECT * FROM " + this.Entity.PrimeNoteDaContabilizzare.TableName + " INNER JOIN " + this.Entity.DocumentiDaContabilizzare.TableName + " ON " + this.Entity.PrimeNoteDaContabilizzare.TableName + ".IdDistinta = " + this.Entity.DocumentiDaContabilizzare.TableName + ".IdDistinta");
			if (dt.Rows.Count == 0)
				return;

			// Batches are processed one at a time. A failure while saving a batch rethrows and
			// ends the loop, while batches committed before it stay saved together with their
			// outcome rows.
			foreach (DataRow riga in dt.Rows)
			{
				// A new batch engine per row keeps each batch's entity and validation state apart
				// from the batch processed before it.
				DistinteEffettiEngine distinteEffettiEngine = CreateEngine<DistinteEffettiEngine>("DistintaEffetti");

				DistinteEffettiEntity distinta = distinteEffettiEngine.ExecuteRead<DistinteEffettiEntity>(riga.GetField<int>("IdDistinta"), false);

				PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");

				// A fresh journal entry is read for each batch, so rows never carry over between
				// batches.
				PrimaNotaContabileEntity primaNota = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();
				// In a check list every warning is shown. In real posting, warnings are switched
				// off unless they were declared blocking.
				if (listaControllo)
				{
					distinta.WarningOff = false;
					primaNota.WarningOff = false;
				}
				else
				{
					distinta.WarningOff = !Entity.WarningBloccanti;
					primaNota.WarningOff = !Entity.WarningBloccanti;
				}

				// Flags the batch as changed by posting before it is built, checked and saved, so
				// the flags are already on the entity when the batch engine runs its check.
				this.CheckProvenienzaContabilizzazione(distinta);

				DataParameters parameters = new DataParameters();
				// The same parameter set feeds both the detail query and the total query built by
				// SqlScadenze, which is what keeps the two in step.
				parameters.Add("@idDistinta", DataType.Int, distinta.IdDistinta);
				// SqlScadenze filters on StatoEffetto <> this value. Recalled instalments are
				// therefore left out of both the entry rows and the total.
				parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Richiamato);

				DataTable dtScadenzeDistinta = new DataTable();
				// Detail rows come back ordered by customer, each with Saldo as debit minus
				// credit, which later decides the side of every row built from it.
				string sqlScadenze = this.SqlScadenze(false).ToString();
				db.ExecuteRead(dtScadenzeDistinta, sqlScadenze, parameters);
				DataTable dtTotaliScadenze = new DataTable();
				string totali = this.SqlScadenze(true).ToString();
				db.ExecuteRead(dtTotaliScadenze, totali, parameters);
				// The total is read before the row check below. Both queries share the same
				// filter, so the total matches the rows fetched above.
				decimal totaleScadenze = dtTotaliScadenze.Rows[0].GetField<decimal>("Totale");
				// This skips only the current batch. Batch rows still to come in dt are still
				// processed in this run.
				if (dtScadenzeDistinta.Rows.Count == 0) continue;

				// The batch entity as second argument selects the protected virtual overload, so a
				// derived engine can change how presentation and acceptance entries are built
				// without touching this loop.
				CreaPrimaNotaContabile(primaNota, distinta, dtScadenzeDistinta, totaleScadenze);

				// The check's messages are kept only for the failure branch below; which branch
				// runs is decided by primaNota.IsValidated.
				MessageList messages = primaNotaEngine.ExecuteCheckEntity();

				if (primaNota.IsValidated)
				{
					// Only presentation and acceptance reach this method, and each case sets the
					// batch state and the totals that match the entry just built.
					switch (this.Entity.TipoOperazione)
					{
						case TipoOperazione.Presentazione:
						{
							// For presentation, GetDatiBanca sets mConsentiSpese to the opposite
							// of the bank's acceptance flag, so this branch means the bank of this
							// batch does not handle acceptance.
							if (this.mConsentiSpese)
							{
								// SBF batches wait for an outcome and the whole amount is
								// awaiting. Other batches with fees allowed count as collected at
								// once. Without fees, every batch is treated as awaiting.
								if (distinta.TipoPresentazione == TipoAccreditoEffetti.Sbf)
								{
									distinta.StatoDistinta = TipologieDistinte.PresentazioneEffettiSbfContabilizzata;
									distinta.ImportoEffettiAttesaEsitoVB = primaNota.TotaleDocumentoVB;
									distinta.NrEffettiAttesaEsito = distinta.NumeroEffetti;
								}
								else
								{
									// Non-SBF batches with fees allowed count as collected at
									// presentation: the paid amount takes the entry total and the
									// paid count the batch's number of bills.
									distinta.StatoDistinta = TipologieDistinte.IncassoEffettiContabilizzato;
									distinta.ImportoEffettiPagatiVB = primaNota.TotaleDocumentoVB;
									distinta.NrEffettiPagati = distinta.NumeroEffetti;
								}
							}
							else
							{
								distinta.StatoDistinta = TipologieDistinte.PresentazioneEffettiSbfContabilizzata;
								distinta.ImportoEffettiAttesaEsitoVB = primaNota.TotaleDocumentoVB;
								distinta.NrEffettiAttesaEsito = distinta.NumeroEffetti;
							}

							// The presentation date comes from the prepared head, which
							// PreparaCont fills from the entity's DataPresentazione, so every
							// batch posted in one run gets the same date.
							distinta.DataPresentazione = riga.GetField<DateTime>("DataPresentazione");

							if (distinta.TipoPresentazione == TipoAccreditoEffetti.Sbf)
							{
								// Only SBF entries are marked as coming from a bill presentation;
								// the flag is set on the entity before the entry is checked again
								// by the batch step or saved.
								primaNota.DaPresentazioneEffetti = true;
							}
							this.AddFeedback(string.Format("Creazione Prima Nota Presentazione {0}", primaNota.IdPrimaNota));

							this.AddFeedback(string.Format("Aggiornamento Stato Distinta {0} ", distinta.IdDistinta));
							this.AddFeedback(string.Format("Aggiornamento Totali Distinta {0} ", distinta.IdDistinta));

							break;
						}
						case TipoOperazione.Accettazione:
						{
							// SBF acceptance only moves the batch state and leaves the totals as
							// they were after presentation. Other batches become collected: the
							// paid amount takes the entry total and both awaiting-outcome figures
							// drop to zero.
							if (distinta.TipoPresentazione == TipoAccreditoEffetti.Sbf)
							{
								distinta.StatoDistinta = TipologieDistinte.AccettazioneEffettiContabilizzata;
							}
							else
							{
								distinta.StatoDistinta = TipologieDistinte.IncassoEffettiContabilizzato;
								distinta.ImportoEffettiPagatiVB = primaNota.TotaleDocumentoVB;
								// Paid bills are all bills less those already recalled. Example:
								// 10 bills with 2 recalled gives 8. The cast is needed because the
								// counters are short.
								distinta.NrEffettiPagati = (short)(distinta.NumeroEffetti - distinta.NrEffettiRichiamati);
								distinta.ImportoEffettiAttesaEsitoVB = 0;
								distinta.NrEffettiAttesaEsito = 0;
							}
							this.AddFeedback(string.Format("Creazione Prima Nota Accettazione {0}", primaNota.IdPrimaNota));

							this.AddFeedback(string.Format("Aggiornamento Stato Distinta {0} ", distinta.IdDistinta));
							this.AddFeedback(string.Format("Aggiornamento Totali Distinta {0} ", distinta.IdDistinta));

							break;
						}
					}

					// The batch records which entry posted it, taking both the entry's id and its
					// reference.
					distinta.IdPrimaNota = primaNota.IdPrimaNota;
					distinta.Riferimento = primaNota.Riferimento;

					// Acceptance never sets the presentation date, so a batch still without one
					// takes the application date here; presentation has already set it from the
					// head, unless that value is itself a null date.
					if (DBHelper.IsNullDate(distinta.DataPresentazione))
					{
						distinta.DataPresentazione = UserContext.Current.DataApplicazione;
					}

					distinta.EntityState = CardEntityState.Modified;
					MessageList messagesDistinte = distinteEffettiEngine.ExecuteCheckEntity();

					if (distinta.IsValidated)
					{
						// A check list records a positive outcome and saves nothing else: no
						// batch, entry or instalment state is written.
						if (listaControllo)
						{
							AggiornaEsito(tblContabilizzate, primaNota, distinta.IdDistinta);
						}
						else
						{
							try
							{
								// The transaction starts only after both checks have passed, so a
								// rejected batch writes nothing but its outcome rows.
								db.Open();
								db.BeginTransaction();

								// Order inside the transaction is batch, then entry, then
								// instalment states; all three commit together or roll back
								// together.
								distinteEffettiEngine.ExecuteUpdate(db);
								primaNotaEngine.ExecuteUpdate(db);

								this.AddFeedback("Aggiornamento stato effetto su scadenze");

								if (this.Entity.TipoOperazione == TipoOperazione.Presentazione)
								{
									// Presentation also writes the batch's company bank onto its
									// instalments, while acceptance needs only the batch id.
									this.AggiornaStatoEffettoPresentazione(distinta.TipoPresentazione, distinta.IdDistinta, distinta.BancaDitta, db);
								}

								else this.AggiornaStatoEffettoAccettazione(distinta.TipoPresentazione, distinta.IdDistinta, db);


								db.CommitTransaction();
								// The outcome row is written after commit on a separate
								// connection. It is not undone if the write fails, and it does not
								// exist if the commit fails.
								AggiornaEsito(tblContabilizzate, primaNota, distinta.IdDistinta);
							}
							catch
							{
								// The rollback undoes this batch only. The rethrow then leaves the
								// loop, so later batches are not processed in this run.
								db.RollbackTransaction();
								throw;
							}
							finally
							{
								// Runs on both commit and failure, so the shared connection is
								// closed before the next batch opens it again.
								db.Close();
							}
						}
					}
					else
					{
						// The entry passed its check but the batch did not: the head goes into the
						// rejected master, and each batch message becomes a detail row keyed by
						// IdDistinta, linking it to that master row.
						AggiornaEsito(tblEsitoNegativo.Master, primaNota, distinta.IdDistinta);

						for (int j = 0; j < messagesDistinte.Count; j++)
						{
							AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, distinta.IdDistinta, messagesDistinte[j].Text, messagesDistinte[j].Type);
						}
					}
				}
				else
				{
					// Here the entry failed its own check, so its messages, not the batch's, fill
					// the detail rows; nothing about the batch was written to the database.
					AggiornaEsito(tblEsitoNegativo.Master, primaNota, distinta.IdDistinta);

					for (int i = 0; i < messages.Count; i++)
					{
						AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, distinta.IdDistinta, messages[i].Text, messages[i].Type);
					}
				}
			}
		}

		/// <summary>
		/// These flags tell the batch engine the change comes from posting. Collection, recall and
		/// unpaid bills are also flagged as outcome operations.
		/// </summary>
		private void CheckProvenienzaContabilizzazione(DistinteEffettiEntity distinta)
		{
			// IsFromContabilizzazione is set for every operation; the second flag is true only for
			// collection, recall and unpaid bills, so presentation and acceptance leave it false.
			distinta.IsFromContabilizzazione = true;
			distinta.IsIncassoRichiamoInsoluto = this.Entity.TipoOperazione == TipoOperazione.Incasso || this.Entity.TipoOperazione == TipoOperazione.Richiamo || this.Entity.TipoOperazione == TipoOperazione.Insoluto;
		}

		/// <summary>
		/// Handles recall, collection and unpaid bills. Each prepared head is one group of a batch,
		/// so a batch can be processed more than once in a run. For each head it loads the selected
		/// instalments, builds the entry or, for a flagged collection, only fills the counters,
		/// runs the extra instalment checks, applies the counters to the batch and saves everything
		/// in one transaction.
		/// </summary>
		private void EseguiContabilizzazioneRichiamoEsitazione(TempTable tblContabilizzate, TempTable1N tblEsitoNegativo, bool listaControllo)
		{
			// One connection object serves every head; it is opened and closed around each head's
			// transaction and reused for the next head.
			DataDB db = DataDBFactory.DBCreate();

			string sql = string.Empty;
			string sqlElencoScadenze = string.Empty;
			DataTable dt = new DataTable();

			// Each head row already carries IdBanca, TipoPresentazione, StatoDistinta,
			// StatoEffetto and IdDistinta from the GROUP BY of the prepared-head query, so no join
			// with the candidate table is needed here.
			db.ExecuteRead(dt, "SELECT * FROM " + this.Entity.PrimeNoteDaContabilizzare.TableName);
			if (dt.Rows.Count == 0)
				return;

			// Id of the last entry saved in this run. It survives across heads, so consecutive
			// heads whose entries share an id save that entry and write its outcome row only once.
			int idPrimaNota = 0;

			foreach (DataRow riga in dt.Rows)
			{
				DataTable dtScadenze = new DataTable();

				DataParameters parameters = new DataParameters();
				parameters.Add("@idBanca", DataType.Int, riga.GetField<int>("IdBanca"));
				parameters.Add("@tipoPresentazione", DataType.Int, riga.GetField<short>("TipoPresentazione"));
				parameters.Add("@statoDistinta", DataType.Int, riga.GetField<short>("StatoDistinta"));
				parameters.Add("@TipoSelezione", DataType.Int, TempTableColumnIsSelected.Unselected);
				parameters.Add("@idDistinta", DataType.Int, riga.GetField<int>("IdDistinta"));

				if (this.Entity.TipoOperazione == TipoOperazione.Insoluto)
				{
					parameters.Add("@statoEffetto", DataType.Int, riga.GetField<short>("StatoEffetto"));
				}

				// dtScadenze holds the instalments of this head, one row each, read through the
				// wrapper that fixes the operation to the entity's own.
				db.ExecuteRead(dtScadenze, this.sqlScadenzeSelezionate(riga, false), parameters);

				// A new entry and a new batch engine are created per head, so nothing carries over
				// between heads except the engine fields and idPrimaNota.
				PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
				PrimaNotaContabileEntity primaNota = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();

				DistinteEffettiEngine distinteEffettiEngine = CreateEngine<DistinteEffettiEngine>("DistintaEffetti");
				DistinteEffettiEntity distinta = distinteEffettiEngine.ExecuteRead<DistinteEffettiEntity>(riga.GetField<int>("IdDistinta"), false);

				if (listaControllo)
				{
					primaNota.WarningOff = false;
					distinta.WarningOff = false;
				}
				else
				{
					distinta.WarningOff = !Entity.WarningBloccanti;
					primaNota.WarningOff = !Entity.WarningBloccanti;
				}
				this.CheckProvenienzaContabilizzazione(distinta);

				// Starts empty; only the entry check and the two instalment checks further down
				// can add to it.
				MessageList messages = new MessageList();

				// Flagged collections skip the entry entirely: ValorizzaDatiEffetti only fills the
				// amount and count fields that the batch update reads.
				if (distinta.DaDocFinance && this.Entity.TipoOperazione == TipoOperazione.Incasso)
				{
					this.AddFeedback("Valorizzazione dati effetti da DocFinance");

					this.ValorizzaDatiEffetti(dtScadenze, riga, distinta);
				}
				else
				{
					// Builds the entry rows and fills the counters for this head; the batch update
					// further down relies on both.
					this.CreaPrimaNotaContabile(primaNota, dtScadenze, riga, distinta);

					messages = primaNotaEngine.ExecuteCheckEntity();
				}
				// Selezionati is built from the same query in its temp form and with the same
				// parameters as dtScadenze. It is created in every mode, including the check list,
				// and later drives AggiornaStatoEffetto and GeneraIncassoInSospensione by table
				// name.
				TempTable table2 = this.CreateTempTable<RigaTemporaneoDistinteEffettiDaContabilizzare>("Selezionati", this.sqlScadenzeSelezionate(riga, true), parameters);

				// The closed-VAT check runs only when warnings block posting, and only for
				// collections and unpaid bills. The unpaid check below always runs for unpaid
				// bills.
				if (this.Entity.WarningBloccanti)
				{
					if (this.Entity.TipoOperazione == TipoOperazione.Insoluto || this.Entity.TipoOperazione == TipoOperazione.Incasso)
					{
						// Findings go into messages, so an error found here sends the head to the
						// rejected table through messages.HasErrors, even when the entry itself is
						// valid.
						this.VerificaScadenzeIvaChiusa(table2.TableName, messages);
					}
				}
				if (this.Entity.TipoOperazione == TipoOperazione.Insoluto)
				{
					this.VerificaScadenzeInsoluti(table2.TableName, messages);
				}

				// A DocFinance collection builds no journal entry and runs no entry check.
				// messages stays empty, so this path goes on whatever primaNota.IsValidated holds.
				if ((distinta.DaDocFinance && this.Entity.TipoOperazione == TipoOperazione.Incasso) || primaNota.IsValidated)
				{
					// Only errors block posting; warnings in messages leave the head free to go
					// on.
					if (!messages.HasErrors)
					{
						switch (this.Entity.TipoOperazione)
						{
							case TipoOperazione.Richiamo:
								// These deltas were filled by CreaPrimaNotaContabile or
								// ValorizzaDatiEffetti for this batch, so the build step must run
								// first. Recall and unpaid bills move amounts out of
								// awaiting-outcome and out of paid.
								distinta.ImportoEffettiRichiamatiVB = distinta.ImportoEffettiRichiamatiVB + this.mImportoEffettiRichiamatiVB;
								// mNrEffettiRichiamatiEsitati is the single bill count for the
								// operation in progress: recall adds it to recalled, collection to
								// paid and unpaid bills to unpaid.
								distinta.NrEffettiRichiamati = distinta.NrEffettiRichiamati + this.mNrEffettiRichiamatiEsitati;
								distinta.ImportoEffettiAttesaEsitoVB = distinta.ImportoEffettiAttesaEsitoVB - this.mImportoEffettiAttesaEsitoDaStornareVB;
								distinta.NrEffettiAttesaEsito = distinta.NrEffettiAttesaEsito - this.mNrEffettiAttesaEsitoDaStornare;
								distinta.ImportoEffettiPagatiVB = distinta.ImportoEffettiPagatiVB - this.mImportoEffettiIncassatiDaStornareVB;
								distinta.NrEffettiPagati = distinta.NrEffettiPagati - this.mNrEffettiIncassatiDaStornare;
								break;
							case TipoOperazione.Incasso:
								// Example: 1000 awaiting outcome and 400 collected over 2 bills
								// gives paid +400, awaiting 600, paid count +2 and awaiting count
								// -2.
								distinta.ImportoEffettiPagatiVB = distinta.ImportoEffettiPagatiVB + this.mImportoEffettiPagatiVB;
								distinta.ImportoEffettiAttesaEsitoVB = distinta.ImportoEffettiAttesaEsitoVB - this.mImportoEffettiPagatiVB;
								distinta.NrEffettiPagati = distinta.NrEffettiPagati + this.mNrEffettiRichiamatiEsitati;
								distinta.NrEffettiAttesaEsito = distinta.NrEffettiAttesaEsito - this.mNrEffettiRichiamatiEsitati;
								break;
							case TipoOperazione.Insoluto:
								// Unpaid bills add the unpaid amount and count, then remove issued
								// instalments from awaiting-outcome and collected ones from paid.
								// Example: 300 unpaid, of which 200 issued and 100 collected,
								// gives unpaid +300, awaiting -200 and paid -100.
								distinta.ImportoEffettiInsolutiVB = distinta.ImportoEffettiInsolutiVB + this.mImportoEffettiInsolutiVB;
								distinta.NrEffettiInsoluti = distinta.NrEffettiInsoluti + this.mNrEffettiRichiamatiEsitati;
								distinta.ImportoEffettiAttesaEsitoVB = distinta.ImportoEffettiAttesaEsitoVB - this.mImportoEffettiAttesaEsitoDaStornareVB;
								distinta.NrEffettiAttesaEsito = distinta.NrEffettiAttesaEsito - this.mNrEffettiAttesaEsitoDaStornare;
								distinta.ImportoEffettiPagatiVB = distinta.ImportoEffettiPagatiVB - this.mImportoEffettiIncassatiDaStornareVB;
								distinta.NrEffettiPagati = distinta.NrEffettiPagati - this.mNrEffettiIncassatiDaStornare;
								break;
						}

						// Any operation that brings the awaiting amount to zero marks the batch
						// collected, recall and unpaid bills included.
						if (distinta.ImportoEffettiAttesaEsitoVB == 0)
						{
							distinta.StatoDistinta = TipologieDistinte.IncassoEffettiContabilizzato;
						}

						distinta.EntityState = CardEntityState.Modified;
						// The batch is checked after its totals and state have changed in memory,
						// so any failure here reflects the new figures.
						MessageList messagesDistinte = distinteEffettiEngine.ExecuteCheckEntity();

						if (distinta.IsValidated)
						{
							if (listaControllo)
							{
								// In the check list the positive outcome goes through the overload
								// that opens its own connection, and nothing else is written.
								this.AggiornaEsito(tblContabilizzate, primaNota, riga.GetField<int>("IdDistinta"));
							}
							else
							{
								try
								{
									db.Open();
									db.BeginTransaction();

									// The instalment states, the batch, the journal entry, the
									// outcome row and the suspended-collection step share one
									// transaction. Any exception rolls all of them back.
									this.AggiornaStatoEffetto(distinta.TipoPresentazione, table2.TableName, db);

									this.AddFeedback("Aggiornamento stato effetto sulle scadenze");

									// The batch is saved after its instalments change state and
									// before the journal entry.
									distinteEffettiEngine.ExecuteUpdate(db);

									// This equals "not a DocFinance collection". Those batches
									// record their outcome through the overload taking batch
									// number and presentation date, with no journal entry saved.
									if ((!distinta.DaDocFinance) || (distinta.DaDocFinance && this.Entity.TipoOperazione != TipoOperazione.Incasso))
									{
										// Saves the journal entry only when its id differs from
										// the one saved on the previous pass. Consecutive grouped
										// rows that produce the same IdPrimaNota are posted and
										// recorded once, and later rows only update their batch
										// and instalments.
										if (idPrimaNota != primaNota.IdPrimaNota)
										{
											// The entry is saved on the open connection after the
											// batch and the instalment states, inside the same
											// transaction.
											primaNotaEngine.ExecuteUpdate(db);

											// The outcome row is written on the open connection,
											// so a rollback removes it together with the entry.
											this.AggiornaEsito(tblContabilizzate, primaNota, distinta.IdDistinta, db);
											idPrimaNota = primaNota.IdPrimaNota;

											this.AddFeedback("Contabilizzazione Prima Nota effettuata");
											this.AddFeedback(string.Format("Aggiornamento Stato Distinta {0} ", distinta.IdDistinta));
											this.AddFeedback(string.Format("Aggiornamento Totali Distinta {0} ", distinta.IdDistinta));
										}
									}
									else
									{
										this.AggiornaEsito(tblContabilizzate, primaNota, distinta.IdDistinta, distinta.NumeroDistinta, distinta.DataPresentazione, db);
									}

									if (this.Entity.TipoOperazione == TipoOperazione.Incasso || this.Entity.TipoOperazione == TipoOperazione.Insoluto || this.Entity.TipoOperazione == TipoOperazione.Richiamo)
									{
										this.GeneraIncassoInSospensione(table2.TableName, this.Entity.TipoOperazione, db);
									}

									// The commit covers every write of this head; the next head
									// starts a transaction of its own.
									db.CommitTransaction();
								}
								catch
								{
									// Undoes instalment states, batch, entry and outcome row for
									// this head. The rethrow ends the run, and heads committed
									// before it stay saved.
									db.RollbackTransaction();
									throw;
								}
								finally
								{
									db.Close();
								}
							}
						}
						else
						{
							// The batch failed its check after the counters were applied in memory
							// only; nothing is saved, and its messages fill the detail rows.
							this.AggiornaEsito(tblEsitoNegativo.Master, primaNota, riga.GetField<int>("IdDistinta"));

							for (int i = 0; i < messagesDistinte.Count; i++)
							{
								AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, riga.GetField<int>("IdDistinta"), messagesDistinte[i].Text, messagesDistinte[i].Type);
							}
						}
					}
					else
					{
						// Errors came from the entry check or from the closed-VAT and unpaid
						// instalment checks; they all go to the detail rows under this batch id.
						this.AggiornaEsito(tblEsitoNegativo.Master, primaNota, riga.GetField<int>("IdDistinta"));

						for (int j = 0; j < messages.Count; j++)
						{
							AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, riga.GetField<int>("IdDistinta"), messages[j].Text, messages[j].Type);
						}
					}
				}
				else
				{
					// Reached when the entry is not valid and the head is not a flagged
					// collection; messages then holds the entry check together with any instalment
					// check results.
					this.AggiornaEsito(tblEsitoNegativo.Master, primaNota, riga.GetField<int>("IdDistinta"));

					for (int i = 0; i < messages.Count; i++)
					{
						AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, riga.GetField<int>("IdDistinta"), messages[i].Text, messages[i].Type);
					}
				}
			}
		}

		/// <summary>
		/// Fills the amount and count fields from the selected instalments without building any
		/// journal row; the caller uses it for flagged collections. The counting rules match those
		/// of the entry builder, so the batch update reads the same fields whichever of the two
		/// ran.
		/// </summary>
		private void ValorizzaDatiEffetti(DataTable dtScadenzeSelected, DataRow rowTestaPrimaNota, DistinteEffettiEntity distinta)
		{
			DataDB db = DataDBFactory.DBCreate();

			bool isFirstRow = true;
			bool isDistintaAccorpata = false;
			int idAnagrafica = 0;
			int idBanca = 0;
			string codConto = string.Empty;
			DateTime dataScadenza = DBHelper.NullDateValue;
			string commento = string.Empty;
			decimal importo = rowTestaPrimaNota.GetField<decimal>("ImportoVB");

			// Replaced on every row by the opening read for that instalment.
			RigaScadenza scadenza = new RigaScadenza();

			foreach (DataRow rowScadenza in dtScadenzeSelected.Rows)
			{
				// The opening record of each instalment is read one at a time, matched on both
				// IdScadenza and NrRata.
				scadenza = this.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture
						   (rowScadenza.GetField<int>("IdScadenza"), rowScadenza.GetField<short>("NrRata")).Aperture.Find(a => a.IdScadenza == rowScadenza.GetField<int>("IdScadenza") && a.NumeroRata == rowScadenza.GetField<short>("NrRata"));

				// Counters are reset on the first row only, so they add up across every instalment
				// of this batch.
				if (isFirstRow)
				{
					// The grouped flag is read once, from the batch passed in, and applies to
					// every row that follows.
					isDistintaAccorpata = distinta.DistintaAccorpata;
					this.mNrEffettiRichiamatiEsitati = 0;
					this.mNrEffettiAttesaEsitoDaStornare = 0;
					this.mImportoEffettiRichiamatiVB = 0;
					this.mImportoEffettiPagatiVB = 0;
					this.mImportoEffettiInsolutiVB = 0;
					this.mImportoEffettiAttesaEsitoDaStornareVB = 0;

					int idBancaDitta = distinta.BancaDitta;
					string numeroDistinta = distinta.NumeroDistinta;
					isFirstRow = false;
				}

				// Only the operations listed here add to the counters; any other operation leaves
				// them at the values set on the first row.
				switch (this.Entity.TipoOperazione)
				{
					case TipoOperazione.Richiamo:
					case TipoOperazione.Insoluto:
					{
						if (this.Entity.TipoOperazione == TipoOperazione.Insoluto)
						{
							this.mImportoEffettiInsolutiVB = this.mImportoEffettiInsolutiVB + rowScadenza.GetField<decimal>("ImportoVB");
						}
						else
						{
							this.mImportoEffettiRichiamatiVB = this.mImportoEffettiRichiamatiVB + rowScadenza.GetField<decimal>("ImportoVB");
						}

						// Instalments in any state other than issued or collected add to the
						// recalled or unpaid amount but to neither reversal amount.
						if (rowScadenza.GetField<StatoEffetto>("StatoEffetto") == StatoEffetto.Emesso)
						{
							this.mImportoEffettiAttesaEsitoDaStornareVB = this.mImportoEffettiAttesaEsitoDaStornareVB + rowScadenza.GetField<decimal>("ImportoVB");
						}
						else if (rowScadenza.GetField<StatoEffetto>("StatoEffetto") == StatoEffetto.Incassato)
						{
							this.mImportoEffettiIncassatiDaStornareVB = this.mImportoEffettiIncassatiDaStornareVB + rowScadenza.GetField<decimal>("ImportoVB");
						}

						// Same grouped counting as in CreaPrimaNotaContabile. It compares each row
						// with the one before, so the row order of dtScadenzeSelected decides the
						// count.
						if (isDistintaAccorpata)
						{
							if (scadenza.IdAnagrafica != idAnagrafica
								|| scadenza.BancaCliente != idBanca
								|| scadenza.DataScadenza != dataScadenza
								|| rowScadenza.GetField<string>("CodConto") != codConto)
							{
								this.AggiornaNrEffettiRichiamoInsoluto(rowScadenza.GetField<StatoEffetto>("StatoEffetto"));
								idAnagrafica = scadenza.IdAnagrafica;
								idBanca = scadenza.BancaCliente;
								dataScadenza = scadenza.DataScadenza;
								codConto = rowScadenza.GetField<string>("CodConto");
							}
						}
						else
						{
							this.AggiornaNrEffettiRichiamoInsoluto(rowScadenza.GetField<StatoEffetto>("StatoEffetto"));
						}
						break;
					}
					// Collection adds every instalment to the paid amount; the count uses the same
					// grouped rule as recall and unpaid bills.
					case TipoOperazione.Incasso:
					{
						this.mImportoEffettiPagatiVB = this.mImportoEffettiPagatiVB + rowScadenza.GetField<decimal>("ImportoVB");

						if (isDistintaAccorpata)
						{
							if (scadenza.IdAnagrafica != idAnagrafica
								|| scadenza.BancaCliente != idBanca
								|| scadenza.DataScadenza != dataScadenza
								|| rowScadenza.GetField<string>("CodConto") != codConto)
							{
								// The shared count field holds paid bills for collection. Rows
								// A/1st, A/1st, B/1st end at 2 when the batch is grouped and at 3
								// when it is not.
								this.mNrEffettiRichiamatiEsitati++;
								idAnagrafica = scadenza.IdAnagrafica;
								idBanca = scadenza.BancaCliente;
								dataScadenza = scadenza.DataScadenza;
								codConto = rowScadenza.GetField<string>("CodConto");
							}
						}
						else
						{
							this.mNrEffettiRichiamatiEsitati++;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Fixes the operation to the entity's own and the last flag to true. Callers change only
		/// the temp flag: false for the plain read into dtScadenze and true when building the
		/// Selezionati table.
		/// </summary>
		private string sqlScadenzeSelezionate(DataRow row, bool temporaneo)
		{
			return this.sqlScadenzeSelezionate(row, temporaneo, this.Entity.TipoOperazione, true);
		}

		/// <summary>
		/// SBF instalments become issued. Others become paid when fees are allowed and issued
		/// otherwise. Only opening instalments of the batch are touched.
		/// </summary>
		private void AggiornaStatoEffettoPresentazione(TipoAccreditoEffetti tipoPresentazione, int idDistinta, int idBancaDitta, DataDB db)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("UPDATE COGScadenze ");
			// The payment type is replaced with the bill type only where the joined type has
			// Effetto = 0. Any other instalment keeps its own.
			sb.Append("SET StatoEffetto = @StatoEffetto, IdTipologiaPagamento = CASE Effetto WHEN 0 THEN @tipologiaPagamento ELSE COGScadenze.IdTipologiaPagamento END, ");
			// Each instalment takes the batch's company bank and is flagged as having a changed
			// annotation.
			sb.Append("IdBancaDitta = @BancaDitta, AnnotazioneModificata = CAST(1 AS BIT) ");
			sb.Append("FROM COGScadenze ");
			// With no matching payment type, Effetto is null and the CASE falls to ELSE, so the
			// instalment keeps its own type.
			sb.Append("Left Join STDTipologiePagamento On COGScadenze.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
			sb.Append("WHERE IdDistinta = @idDistinta ");
			sb.Append("AND TipoRata = 0 ");

			DataParameters parameters = new DataParameters();
			parameters.Add("@idDistinta", DataType.Int, idDistinta);
			// The replacement type is the bill subtype, cast to short before binding.
			parameters.Add("@tipologiaPagamento", DataType.Int, (short)Enum.SubTipoPagamento.Effetto);
			parameters.Add("@bancaDitta", DataType.Int, idBancaDitta);

			if (tipoPresentazione == TipoAccreditoEffetti.Sbf)
			{
				parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Emesso);
			}

			else if (mConsentiSpese)
			{
				// mConsentiSpese holds what GetDatiBanca set while this batch's entry was built,
				// so the same bank rule decides both the fee rows and the instalment state.
				parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Incassato); ;
			}

			else
			{
				parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Emesso);

			}

			db.ExecuteCommand(sb.ToString(), parameters);

			// Marks the originating documents as having changed instalments, within the same
			// transaction.
			this.AggiornaScadenzeModificate(idDistinta, true, db);
		}

		/// <summary>
		/// id is a batch id when isDistinta is true and an instalment id otherwise.
		/// </summary>
		private void AggiornaScadenzeModificate(int id, bool isDistinta, DataDB db)
		{
			// Follows each instalment to the journal head whose IdPrimaNota equals the
			// instalment's IdDoc, then to the document head with the same IdDoc, and flags that
			// document. Instalments whose links find no document head leave every document
			// untouched.
			StringBuilder sqlScadenze = new StringBuilder();

			sqlScadenze.Append(@"UPDATE ATTDocTeste 
                         SET ScadenzeModificate = 1
                         FROM COGScadenze
                         LEFT JOIN COGPrimeNoteTeste on COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                         LEFT JOIN ATTDocTeste on ATTDocTeste.IdDoc = COGPrimeNoteTeste.IdDoc ");

			DataParameters parameters = new DataParameters();

			// A batch id flags the documents of every instalment in the batch; an instalment id
			// flags only the documents of that one instalment.
			if (isDistinta)
			{
				sqlScadenze.Append("WHERE COGScadenze.IdDistinta = @idDistinta");
				parameters.Add("@idDistinta", DataType.Int, id);
			}
			else
			{
				sqlScadenze.Append("WHERE COGScadenze.IdScadenza = @idScadenza");
				parameters.Add("@idScadenza", DataType.Int, id);
			}

			db.ExecuteCommand(sqlScadenze.ToString(), parameters);
		}

		/// <summary>
		/// Called only for acceptance, after the batch and entry were saved on the same connection
		/// and inside the same transaction.
		/// </summary>
		private void AggiornaStatoEffettoAccettazione(TipoAccreditoEffetti tipoPresentazione, int idDistinta, DataDB db)
		{
			// SBF acceptance leaves instalment states unchanged. Other batches mark their opening
			// instalments paid, except those in state 4.
			if (tipoPresentazione == TipoAccreditoEffetti.Sbf) return;

			StringBuilder sb = new StringBuilder();
			sb.Append("UPDATE COGScadenze ");
			sb.Append("SET StatoEffetto = @StatoEffetto, AnnotazioneModificata = CAST(1 AS BIT) ");
			sb.Append("WHERE IdDistinta = @IdDistinta ");
			sb.Append("AND TipoRata = 0 ");

			DataParameters parameters = new DataParameters();
			parameters.Add("@IdDistinta", DataType.Int, idDistinta);

			sb.Append("AND StatoEffetto <>  4");

			parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Incassato);

			db.ExecuteCommand(sb.ToString(), parameters);

			// Documents are flagged through every instalment of the batch, including those the
			// state filter above left unchanged.
			this.AggiornaScadenzeModificate(idDistinta, true, db);
		}

		/// <summary>
		/// Only instalments flagged as selected in the given table change state. The new state
		/// depends on the operation.
		/// </summary>
		private void AggiornaStatoEffetto(TipoAccreditoEffetti tipoPresentazione, string tabellaScadenzeSelezionate, DataDB db)
		{
			// Unlike the presentation and acceptance updates, this one does not flag the
			// originating documents as changed.
			StringBuilder strSql = new StringBuilder();

			strSql.Append("UPDATE COGScadenze ");
			strSql.Append("SET StatoEffetto = @StatoEffetto, AnnotazioneModificata = CAST(1 AS BIT) ");
			strSql.Append("FROM COGScadenze ");
			// The join matches on both IdScadenza and NrRata, so each selected row updates its own
			// instalment and no other rate of the same record.
			strSql.AppendFormat("INNER JOIN {0} SS ON CogScadenze.IdScadenza = SS.IdScadenza AND CogScadenze.NrRata = SS.NrRata ", tabellaScadenzeSelezionate);
			strSql.Append("WHERE SS.IsSelected = @Selezionate ");

			DataParameters parameters = new DataParameters();
			parameters.Add("@Selezionate", DataType.Int, TempTableColumnIsSelected.Selected);

			switch (this.Entity.TipoOperazione)
			{
				case TipoOperazione.Richiamo:
					{
						parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Richiamato);
						break;
					}

				case TipoOperazione.Incasso:
					{
						parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Incassato);
						break;
					}
				case TipoOperazione.Insoluto:
					{
						parameters.Add("@StatoEffetto", DataType.Int, StatoEffetto.Insoluto);
						break;
					}
			}

			db.ExecuteCommand(strSql.ToString(), parameters);
		}

		/// <summary>
		/// Builds the presentation or acceptance entry for one batch. GetDatiBanca runs first, and
		/// it also sets mConsentiSpese, which the caller reads afterwards.
		/// </summary>
		protected virtual void CreaPrimaNotaContabile(PrimaNotaContabileEntity primaNota,
		DistinteEffettiEntity distintaDaContabilizzare, DataTable dtScadenzeDistinta, decimal totaleScadenze)
		{
			DataTable dtTestePrimaNota = new DataTable();
			DataDB db = DataDBFactory.DBCreate();

			// These locals only serve as out targets: GetDatiBanca assigns every out parameter, as
			// C# requires, so their starting values are never read after the call.
			string contoPortafoglio = string.Empty;
			bool contoPortafoglioGeneraScadenze = false;
			bool contoPortafoglioGeneraCdc = false;
			bool contoPortafoglioGeneraCom = false;
			Enum.SezioneBilancio contoPortafoglioSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoPortafoglioModelloRiparto = string.Empty;
			DateTime contoPortafoglioDataBlocco = DBHelper.NullDateValue;

			string contoEffetti = string.Empty;
			bool contoEffettiGeneraCdc = false;
			bool contoEffettiGeneraCom = false;
			Enum.SezioneBilancio contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoEffettiModelloRiparto = string.Empty;
			DateTime contoEffettiDataBlocco = DBHelper.NullDateValue;

			string contoIncasso = string.Empty;
			bool contoIncassoGeneraCdc = false;
			bool contoIncassoGeneraCom = false;
			Enum.SezioneBilancio contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoIncassoModelloRiparto = string.Empty;
			DateTime contoIncassoDataBlocco = DBHelper.NullDateValue;

			string contoSpese = string.Empty;
			bool contoSpeseGeneraCdc = false;
			bool contoSpeseGeneraCom = false;
			Enum.SezioneBilancio contoSpeseSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoSpeseModelloRiparto = string.Empty;
			short idTipologiaPagamentoPortafoglio = 0;
			DateTime contoSpeseDataBlocco = DBHelper.NullDateValue;
			// Both branches give totaleScadenze. When the two totals agree either serves,
			// otherwise the instalment sum is used.
			decimal totaleVB = distintaDaContabilizzare.TotaleOperazioneContabilizzare == totaleScadenze ?
				distintaDaContabilizzare.TotaleOperazioneContabilizzare : totaleScadenze;

			// The instalment state passed in matters only for unpaid bills, so Da_Emettere here
			// has no effect on presentation or acceptance.
			this.GetDatiBanca(distintaDaContabilizzare.BancaDitta, distintaDaContabilizzare.TipoPresentazione,
						  distintaDaContabilizzare.StatoDistinta, Enum.StatoEffetto.Da_Emettere, out contoPortafoglio, out contoPortafoglioGeneraScadenze,
						  out contoPortafoglioGeneraCdc, out contoPortafoglioGeneraCom,
						  out contoPortafoglioSezioneBilancio, out contoPortafoglioModelloRiparto, out contoPortafoglioDataBlocco,
						  out contoEffetti, out contoEffettiGeneraCdc, out contoEffettiGeneraCom, out contoEffettiSezioneBilancio,
						  out contoEffettiModelloRiparto, out contoEffettiDataBlocco,
						  out contoIncasso, out contoIncassoGeneraCdc, out contoIncassoGeneraCom, out contoIncassoSezioneBilancio,
						  out contoIncassoModelloRiparto, out contoIncassoDataBlocco, out contoSpese, out contoSpeseGeneraCdc, out contoSpeseGeneraCom,
						  out contoSpeseSezioneBilancio, out contoSpeseModelloRiparto, out idTipologiaPagamentoPortafoglio, out contoSpeseDataBlocco);
			// Assumes one prepared head per batch. Rows[0] is taken without a check.
			db.ExecuteRead(dtTestePrimaNota, "SELECT * FROM " + this.Entity.PrimeNoteDaContabilizzare.TableName + "  WHERE IdDistinta = " + distintaDaContabilizzare.IdDistinta);
			// The batch's own property value is passed as the head's property, unlike the grouped
			// operations, which pass a fixed value.
			this.CreaTestaPrimaNota(totaleVB, primaNota, dtTestePrimaNota.Rows[0], distintaDaContabilizzare.Proprieta);

			switch (this.Entity.TipoOperazione)
			{
				case TipoOperazione.Presentazione:
				{
					// When the portfolio account is kept by due date, each instalment opens its
					// own portfolio record. Otherwise one row carries the whole total.
					if (contoPortafoglioGeneraScadenze)
					{
						// One opening row per instalment, with side and amount taken from each
						// instalment's Saldo.
						foreach (DataRow riga in dtScadenzeDistinta.Rows)
						{
							this.CreaRigaAperturaPortafoglioCliente(primaNota, riga, contoPortafoglio, contoPortafoglioGeneraCdc,
								contoPortafoglioGeneraCom, contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto,
								distintaDaContabilizzare.BancaDitta, idTipologiaPagamentoPortafoglio);
						}
					}
					else
					{
						// The last two arguments are the row's two sides; the whole total goes in
						// the first here, while recall and collection put it in the second to
						// release the portfolio.
						this.CreaRigaBanca(primaNota, dtTestePrimaNota.Rows[0], contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
							contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco, totaleVB, 0m);
					}

					// Each instalment also gets a customer closing row, on the side opposite its
					// portfolio or bank amount.
					foreach (DataRow riga in dtScadenzeDistinta.Rows)
					{
						this.CreaRigaClienteChiusura(primaNota, dtTestePrimaNota, riga, distintaDaContabilizzare.BancaDitta);

						// Withholding rows are added only for presentations credited to the bank
						// account directly.
						if (distintaDaContabilizzare.TipoPresentazione == TipoAccreditoEffetti.EffettiBancaAttivita)
						{
							this.ImpostaRigheRitenutaAccontoAttiva(primaNota, riga.GetField<decimal>("ImportoIrpef"), riga.GetField<decimal>("ImportoIrpefVB"), false);
						}
					}

					break;
				}
				case TipoOperazione.Accettazione:
				{
					// Acceptance repeats the portfolio side from presentation but writes no
					// customer closing rows.
					if (contoPortafoglioGeneraScadenze)
					{
						foreach (DataRow riga in dtScadenzeDistinta.Rows)
						{
							this.CreaRigaAperturaPortafoglioCliente(primaNota, riga, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
							contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, distintaDaContabilizzare.BancaDitta, idTipologiaPagamentoPortafoglio);
						}
					}
					else
					{
						this.CreaRigaBanca(primaNota, dtTestePrimaNota.Rows[0], contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
							contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco, totaleVB, 0m);
					}

					// Acceptance also credits the full total to the accepted-bills account given
					// by the bank.
					this.CreaRigaEffettiAttivi(totaleVB, primaNota, dtTestePrimaNota, contoEffetti, contoEffettiGeneraCdc, contoEffettiGeneraCom,
						contoEffettiSezioneBilancio, contoEffettiModelloRiparto, contoEffettiDataBlocco);

					break;
				}
			}

			// The fee test relies on mConsentiSpese as just set by GetDatiBanca above.
			if (mConsentiSpese && dtTestePrimaNota.Rows[0].GetField<decimal>("Spese") != 0)
			{
				// Fees give two rows: the expense row from the head, then its counterpart on the
				// fee account, which GetDatiBanca sets to the bank's main ledger account.
				this.CreaRigaSpeseBancarieSpese(primaNota, dtTestePrimaNota.Rows[0]);
				this.CreaRigaSpeseBancarieBanca(primaNota, dtTestePrimaNota.Rows[0], contoSpese, contoSpeseGeneraCdc, contoSpeseGeneraCom, contoSpeseSezioneBilancio, contoSpeseModelloRiparto, contoSpeseDataBlocco);
			}

			// Runs once all rows are in place, so it sees the full row set of the entry.
			primaNota.VerificaPresenzaRigheInfragruppo();
		}

		/// <summary>
		/// Builds the entry for recall, collection and unpaid bills from the selected instalments.
		/// It also fills the engine counters that later update the batch totals.
		/// </summary>
		private void CreaPrimaNotaContabile(PrimaNotaContabileEntity primaNota, DataTable dtScadenzeSelected, DataRow rowTestaPrimaNota, DistinteEffettiEntity distinta)
		{
			DataDB db = DataDBFactory.DBCreate();

			string contoPortafoglio = string.Empty;
			bool contoPortafoglioGeneraScadenze = false;
			bool contoPortafoglioGeneraCdc = false;
			bool contoPortafoglioGeneraCom = false;
			Enum.SezioneBilancio contoPortafoglioSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoPortafoglioModelloRiparto = string.Empty;
			DateTime contoPortafoglioDataBlocco = DBHelper.NullDateValue;

			string contoEffetti = string.Empty;
			bool contoEffettiGeneraCdc = false;
			bool contoEffettiGeneraCom = false;
			Enum.SezioneBilancio contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoEffettiModelloRiparto = string.Empty;
			DateTime contoEffettiDataBlocco = DBHelper.NullDateValue;

			string contoIncasso = string.Empty;
			bool contoIncassoGeneraCdc = false;
			bool contoIncassoGeneraCom = false;
			Enum.SezioneBilancio contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoIncassoModelloRiparto = string.Empty;
			DateTime contoIncassoDataBlocco = DBHelper.NullDateValue;

			string contoBancaPerSpese = string.Empty;
			bool contoBancaPerSpeseGeneraCdc = false;
			bool contoBancaPerSpeseGeneraCom = false;
			Enum.SezioneBilancio contoBancaPerSpeseSezioneBilancio = Enum.SezioneBilancio.Nessuno;
			string contoBancaPerSpeseModelloRiparto = string.Empty;
			DateTime contoBancaPerSpeseDataBlocco = DBHelper.NullDateValue;
			short idTipologiaPagamentoPortafoglio = 0;

			// Grouping trackers for grouped batches. The first row is compared with 0, an empty
			// account and the null date, so it is counted unless it matches all of them.
			bool isFirstRow = true;
			bool isDistintaAccorpata = false;
			int idAnagrafica = 0;
			int idBanca = 0;
			int idBancaDitta = 0;
			string codConto = string.Empty;
			DateTime dataScadenza = DBHelper.NullDateValue;
			string numeroDistinta = string.Empty;

			// The document total is the head's ImportoVB, which the prepared-head query sums over
			// the group's instalments for these operations.
			decimal totaleDocumento = rowTestaPrimaNota.GetField<decimal>("ImportoVB");

			this.CreaTestaPrimaNota(totaleDocumento, primaNota, rowTestaPrimaNota, "DFPN");

			// Only these two are reset once per call, outside the first-row block, so they start
			// from zero even when split rows rerun that block for each instalment.
			this.mImportoEffettiIncassatiDaStornareVB = 0;
			this.mNrEffettiIncassatiDaStornare = 0;

			RigaScadenza scadenza = new RigaScadenza();

			foreach (DataRow rowScadenza in dtScadenzeSelected.Rows)
			{
				scadenza = this.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture
							(rowScadenza.GetField<int>("IdScadenza"), rowScadenza.GetField<short>("NrRata")).Aperture.Find(a => a.IdScadenza == rowScadenza.GetField<int>("IdScadenza") && a.NumeroRata == rowScadenza.GetField<short>("NrRata"));

				if (isFirstRow)
				{
					// Besides resetting the counters, the first row picks the account set and
					// writes the head-level rows; with split unpaid rows this happens again for
					// every instalment.
					isDistintaAccorpata = distinta.DistintaAccorpata;
					this.mNrEffettiRichiamatiEsitati = 0;
					this.mNrEffettiAttesaEsitoDaStornare = 0;
					this.mImportoEffettiRichiamatiVB = 0;
					this.mImportoEffettiPagatiVB = 0;
					this.mImportoEffettiInsolutiVB = 0;

					// The pending-outcome amount is reset only once. With split rows on unpaid
					// bills it is kept out of the per-instalment reset, so it keeps adding up
					// across all instalments of the batch.
					if (!this.Entity.ParametriAziendaEDI.DividiRigheEsitazioneEffetti)
					{
						this.mImportoEffettiAttesaEsitoDaStornareVB = 0;
					}
					else if (this.Entity.TipoOperazione != TipoOperazione.Insoluto)
					{
						this.mImportoEffettiAttesaEsitoDaStornareVB = 0;
					}

					idBancaDitta = distinta.BancaDitta;
					numeroDistinta = distinta.NumeroDistinta;

					// Flagged unpaid bills take their portfolio account from the transit account.
					// The accepted-bills, collection and fee values then keep their empty starting
					// values, and fees are skipped for flagged batches further down.
					if (distinta.DaDocFinance && (TipoOperazione.Insoluto == this.Entity.TipoOperazione))
					{
						this.GetDatiContoTransitorio(out contoPortafoglio, out contoPortafoglioGeneraScadenze, out contoPortafoglioGeneraCdc,
							out contoPortafoglioGeneraCom, out contoPortafoglioSezioneBilancio, out contoPortafoglioModelloRiparto);
					}
					else
					{
						// The instalment state passed here only matters for unpaid bills. Without
						// split rows it comes from the first instalment alone, and that choice of
						// portfolio or bank account then applies to the whole entry.
						this.GetDatiBanca(distinta.BancaDitta, distinta.TipoPresentazione, distinta.StatoDistinta, scadenza.StatoEffetto, out contoPortafoglio, out contoPortafoglioGeneraScadenze,
							out contoPortafoglioGeneraCdc, out contoPortafoglioGeneraCom,
							out contoPortafoglioSezioneBilancio, out contoPortafoglioModelloRiparto, out contoPortafoglioDataBlocco,
							out contoEffetti, out contoEffettiGeneraCdc, out contoEffettiGeneraCom, out contoEffettiSezioneBilancio,
							out contoEffettiModelloRiparto, out contoEffettiDataBlocco,
							out contoIncasso, out contoIncassoGeneraCdc, out contoIncassoGeneraCom, out contoIncassoSezioneBilancio,
							out contoIncassoModelloRiparto, out contoIncassoDataBlocco, out contoBancaPerSpese, out contoBancaPerSpeseGeneraCdc, out contoBancaPerSpeseGeneraCom,
							out contoBancaPerSpeseSezioneBilancio, out contoBancaPerSpeseModelloRiparto, out idTipologiaPagamentoPortafoglio, out contoBancaPerSpeseDataBlocco);
					}

					// Head-level rows depend on the operation and on whether the portfolio account
					// is kept by due date, in which case the per-instalment part below writes the
					// portfolio rows instead.
					switch (this.Entity.TipoOperazione)
					{
						case TipoOperazione.Richiamo:
						{
							// Recall releases the portfolio with a single row carrying the
							// document total on the second side.
							if (!contoPortafoglioGeneraScadenze)
							{
								CreaRigaBanca(primaNota, rowTestaPrimaNota, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
											  contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco,
											  0m, totaleDocumento);
							}
							break;
						}


						case TipoOperazione.Incasso:
						{
							// Collection posts the whole amount to the bank account on the side
							// opposite the portfolio release. The portfolio release below is also
							// skipped when the account is kept by due date.
							this.CreaRigaBanca(primaNota, rowTestaPrimaNota, contoIncasso, contoIncassoGeneraCdc, contoIncassoGeneraCom, contoIncassoSezioneBilancio,
								contoIncassoModelloRiparto, contoIncassoDataBlocco, totaleDocumento, 0m);
							if (!contoPortafoglioGeneraScadenze)
							{
								this.CreaRigaBanca(primaNota, rowTestaPrimaNota, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
											contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco,
											0m, totaleDocumento);
							}
							break;
						}
						case TipoOperazione.Insoluto:

							if (!contoPortafoglioGeneraScadenze)
							{
								if (this.Entity.ParametriAziendaEDI.DividiRigheEsitazioneEffetti)
								{
									// Split rows post each instalment's own debit amount.
									// Otherwise a single row carries the document total.
									this.CreaRigaBanca(primaNota, rowTestaPrimaNota, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
											contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco,
											0m, scadenza.ImportoDareVB);
								}
								else
								{
									this.CreaRigaBanca(primaNota, rowTestaPrimaNota, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
											contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco,
											0m, totaleDocumento);
								}
							}
							break;
					}

					// When entry rows are split for unpaid bills, isFirstRow stays true. The block
					// above then runs for every instalment: the account is resolved from that
					// instalment's own StatoEffetto, and one portfolio row per instalment is
					// written for scadenza.ImportoDareVB.
					if (!this.Entity.ParametriAziendaEDI.DividiRigheEsitazioneEffetti)
					{
						isFirstRow = false;
					}
					else if (this.Entity.TipoOperazione != TipoOperazione.Insoluto)
					{
						isFirstRow = false;
					}
				}

				// Runs for every instalment after the first-row block, so the account chosen there
				// is already set when these rows are written.
				switch (this.Entity.TipoOperazione)
				{
					case TipoOperazione.Richiamo:
					case TipoOperazione.Insoluto:
					{
						if (this.Entity.TipoOperazione == TipoOperazione.Insoluto)
						{
							// Unpaid bills pass true for the withholding rows, while collection
							// and presentation pass false.
							this.ImpostaRigheRitenutaAccontoAttiva(primaNota, rowScadenza.GetField<decimal>("ImportoIrpef"), rowScadenza.GetField<decimal>("ImportoIrpefVB"), true);
							this.mImportoEffettiInsolutiVB = this.mImportoEffettiInsolutiVB + rowScadenza.GetField<decimal>("ImportoVB");
						}
						else
						{
							this.mImportoEffettiRichiamatiVB = this.mImportoEffettiRichiamatiVB + rowScadenza.GetField<decimal>("ImportoVB");
						}

						if (rowScadenza.GetField<StatoEffetto>("StatoEffetto") == StatoEffetto.Emesso)
						{
							this.mImportoEffettiAttesaEsitoDaStornareVB = this.mImportoEffettiAttesaEsitoDaStornareVB + rowScadenza.GetField<decimal>("ImportoVB");
						}
						else if (rowScadenza.GetField<StatoEffetto>("StatoEffetto") == StatoEffetto.Incassato)
						{
							this.mImportoEffettiIncassatiDaStornareVB = this.mImportoEffettiIncassatiDaStornareVB + rowScadenza.GetField<decimal>("ImportoVB");
						}

						// For grouped batches a bill is counted only when customer, customer bank,
						// due date or account differ from the previous row. Example: rows A/1st,
						// A/1st, B/1st count 2 bills. Rows of one group must be adjacent, or the
						// group is counted again.
						if (isDistintaAccorpata)
						{
							if (scadenza.IdAnagrafica != idAnagrafica
								|| scadenza.BancaCliente != idBanca
								|| scadenza.DataScadenza != dataScadenza
								|| rowScadenza.GetField<string>("CodConto") != codConto)
							{
								this.AggiornaNrEffettiRichiamoInsoluto(rowScadenza.GetField<StatoEffetto>("StatoEffetto"));
								idAnagrafica = scadenza.IdAnagrafica;
								idBanca = scadenza.BancaCliente;
								dataScadenza = scadenza.DataScadenza;
								codConto = rowScadenza.GetField<string>("CodConto");
							}
						}
						else
						{
							this.AggiornaNrEffettiRichiamoInsoluto(rowScadenza.GetField<StatoEffetto>("StatoEffetto"));
						}

						// With a portfolio account kept by due date, each instalment closes its
						// own portfolio record instead of sharing one bank row.
						if (contoPortafoglioGeneraScadenze)
						{
							this.CreaRigheChiusuraPortafoglioClienti
							(primaNota, scadenza.IdDistinta, scadenza.IdAnagrafica, scadenza.Partita, scadenza.BancaDitta, scadenza.NumeroRata,
								contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
								contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, rowScadenza.GetField<decimal>("ImportoVB"));
						}

						// Every recalled or unpaid instalment reopens a customer record, so the
						// amount becomes owed by the customer again.
						this.CreaRigaClienteApertura(primaNota, scadenza, idBancaDitta, numeroDistinta, (string)rowScadenza["CodConto"], this.Entity.TipoOperazione,
													 this.Entity.TipoPresentazione);
						break;
					}
					case TipoOperazione.Incasso:
					{
						// Collection closes the portfolio per instalment only for accounts kept by
						// due date; otherwise the single release row written on the first row
						// covers every instalment.
						if (contoPortafoglioGeneraScadenze)
						{
							this.CreaRigheChiusuraPortafoglioClienti
							(primaNota, scadenza.IdDistinta, scadenza.IdAnagrafica, scadenza.Partita, scadenza.BancaDitta, scadenza.NumeroRata,
								contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
								contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, rowScadenza.GetField<decimal>("ImportoVB"));
						}
						this.ImpostaRigheRitenutaAccontoAttiva(primaNota, rowScadenza.GetField<decimal>("ImportoIrpef"), rowScadenza.GetField<decimal>("ImportoIrpefVB"),
														  false);

						this.mImportoEffettiPagatiVB = this.mImportoEffettiPagatiVB + rowScadenza.GetField<decimal>("ImportoVB");

						if (isDistintaAccorpata)
						{
							if (scadenza.IdAnagrafica != idAnagrafica
								|| scadenza.BancaCliente != idBanca
								|| scadenza.DataScadenza != dataScadenza
								|| rowScadenza.GetField<string>("CodConto") != codConto)
							{
								this.mNrEffettiRichiamatiEsitati++;
								idAnagrafica = scadenza.IdAnagrafica;
								idBanca = scadenza.BancaCliente;
								dataScadenza = scadenza.DataScadenza;
								codConto = rowScadenza.GetField<string>("CodConto");
							}
						}
						else
						{
							this.mNrEffettiRichiamatiEsitati++;
						}

						break;
					}
				}
			}

			// Fees are posted only for non-DocFinance batches, when the bank allows them and the
			// amount is not zero.
			if (!distinta.DaDocFinance && mConsentiSpese && rowTestaPrimaNota.GetField<decimal>("Spese") != 0)
			{
				this.CreaRigaSpeseBancarieSpese(primaNota, rowTestaPrimaNota);
				this.CreaRigaSpeseBancarieBanca(primaNota, rowTestaPrimaNota, contoBancaPerSpese, contoBancaPerSpeseGeneraCdc, contoBancaPerSpeseGeneraCom,
											contoBancaPerSpeseSezioneBilancio, contoBancaPerSpeseModelloRiparto, contoBancaPerSpeseDataBlocco);
			}

			primaNota.VerificaPresenzaRigheInfragruppo();
		}

		/// <summary>
		/// Closes one instalment on a portfolio account kept by due date. It looks for a
		/// consolidated opening of the same customer and partita within the batch's entry; with
		/// none it writes one row for the instalment amount and opens a new record, and with one it
		/// writes a row for that record's debit and closes or reopens it.
		/// </summary>
		private void CreaRigheChiusuraPortafoglioClienti(PrimaNotaContabileEntity primaNota, int idDistinta,
														 int idAnagrafica, string partita, int bancaDitta, short nrRata, string contoPortafoglio, bool contoPortafoglioGeneraCdc, bool contoPortafoglioGeneraCom, Enum.SezioneBilancio contoPortafoglioSezioneBilancio, string contoPortafoglioModelloRiparto, decimal importoScadenza)
		{
			DataDB db = DataDBFactory.DBCreate();

			// TOP 1 means at most one consolidated record per batch, customer and partita. Partita
			// is spliced into the SQL text, so its quotes are doubled here and a null partita
			// becomes empty.
			string strScadApertCons = string.Format("SELECT TOP 1 S.*\r\n                            FROM COGscadenze S\r\n                            LEFT JOIN COGDistinte D ON D.idPrimanota = S.Iddoc \r\n                            WHERE S.tiporata = 0  AND D.IdDistinta = {0}  \r\n                            AND IdAnagrafica = {1} AND Partita = '{2}' ", idDistinta, idAnagrafica, (partita ?? string.Empty).Replace("'", "''"));

			List<RigaScadenza> listScadApertCons = db.ExecuteRead<List<RigaScadenza>>(strScadApertCons);
			// With no consolidated record, the row takes the instalment amount and a new opening
			// record is created for it.
			if (listScadApertCons.Count() == 0) // Non c'è ancora nessun consolidato
			{
				var rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
				CreaRigaChiusuraPortafoglioCliente(rigaContabile, primaNota, importoScadenza, idAnagrafica, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom, contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto);
				// The new opening links to the row just written, taking the bank, instalment
				// number and customer of the instalment being closed.
				CreaScadenzaApertura(primaNota, rigaContabile, bancaDitta, nrRata, idAnagrafica);
			}
			// TOP 1 limits this loop to at most one pass, and the loop does nothing when the
			// branch above ran.
			foreach (RigaScadenza scadApertCons in listScadApertCons) //Crea una riga contabile per ogni scadenza consolidata
			{
				var rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
				// The row takes the consolidated record's debit, not the instalment amount.
				// Example: an instalment of 100 against a consolidated debit of 250 writes 250.
				CreaRigaChiusuraPortafoglioCliente(rigaContabile, primaNota, scadApertCons.ImportoDare, scadApertCons.IdAnagrafica, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom, contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto);
				// A consolidated record with a non-positive id gets a journal row but no due-date
				// record. A positive id is closed when its opening is found and reopened when it
				// is not.
				if (scadApertCons.IdScadenza > 0)
				{
					// Only the first opening returned is used, even if several exist for that id
					// and instalment number.
					RigaScadenza scadenzaConsolidata = this.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture
					(scadApertCons.IdScadenza, scadApertCons.NumeroRata).Aperture.FirstOrDefault();
					if (scadenzaConsolidata is null)
					{
						// No opening was found for the consolidated record, so a new one is opened
						// with the record's own bank, instalment and customer.
						CreaScadenzaApertura(primaNota, rigaContabile, scadApertCons.BancaDitta, scadApertCons.NumeroRata, scadApertCons.IdAnagrafica);
					}
					else
					{
						// The closing covers the consolidated debit against the opening just read.
						CreaScadenzaChiusura(scadApertCons.ImportoDare, scadenzaConsolidata, primaNota, rigaContabile);
					}
				}
			}
		}

		/// <summary>
		/// Adds a new opening record to the entry for the given journal row and links the two.
		/// </summary>
		private void CreaScadenzaApertura(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, int bancaDitta, short nrRata, int idAnagrafica)
		{
			// The record is dated at the entry's document date and is bound to no batch
			// (IdDistinta 0). It copies only the row's credit amounts.
			rigaContabile.TipoScadenzaCollegata = Enum.TipoRata.Apertura;

			RigaScadenza rigaScadenza = new RigaScadenza();
			rigaScadenza.State = EntityState.Added;
			rigaScadenza.TipoRata = Enum.TipoRata.Apertura;
			rigaScadenza.TipologiaPagamento = (short)Enum.SubTipoPagamento.Portafoglio;
			rigaScadenza.BancaDitta = bancaDitta;
			// The record and the row share the negated row id, so row 3 gives IdScadenza -3 on
			// both; the opening and closing builders in this class use the same link.
			rigaScadenza.IdScadenza = -rigaContabile.IdRiga;
			rigaScadenza.IdRiga = rigaContabile.IdRiga;
			rigaScadenza.NumeroRata = nrRata;
			rigaScadenza.TipoDocumento = Enum.TipologiaDocumento.PrimaNotaDefinitiva;
			rigaScadenza.IdDocumento = rigaContabile.IdPrimaNota;
			rigaScadenza.IdAnagrafica = idAnagrafica;
			rigaScadenza.DataDocumento = primaNota.DataDocumento;
			rigaScadenza.DataScadenza = primaNota.DataDocumento;
			rigaScadenza.IdDistinta = 0;
			rigaScadenza.Partita = primaNota.Partita;
			rigaScadenza.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
			// Only credit amounts are copied, so the record mirrors a row written on the credit
			// side.
			rigaScadenza.ImportoAvere = rigaContabile.ImportoAvere;
			rigaScadenza.ImportoAvereVB = rigaContabile.ImportoAvereVB;

			primaNota.ScadenzeApertura.Add(rigaScadenza);

			rigaContabile.IdScadenza = -rigaContabile.IdRiga;
		}

		/// <summary>
		/// Adds one row crediting the whole total to the accepted-bills account, in base currency
		/// with a fixing of 1, so the amount and its base value are equal.
		/// </summary>
		private void CreaRigaEffettiAttivi(decimal totaleDaContabilizzare, PrimaNotaContabileEntity primaNota, DataTable dtTestePrimaNota, string contoEffettiAttivi,
									   bool generaCdc, bool generaCom, Enum.SezioneBilancio sezioneBilancio, string modelloRiparto, DateTime dataBlocco)
		{
			var rigaEffettiAttivi = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();

			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaEffettiAttivi);
			rigaEffettiAttivi.TipoRiga = Enum.TipoRigaPrimaNota.Contabile;
			rigaEffettiAttivi.CodiceConto = contoEffettiAttivi;
			rigaEffettiAttivi.GeneraMovimentoAnaliticoCDC = generaCdc;
			rigaEffettiAttivi.GeneraMovimentoAnaliticoCom = generaCom;
			rigaEffettiAttivi.SezioneBilancio = sezioneBilancio;
			rigaEffettiAttivi.CodModelloRiparto = modelloRiparto;
			rigaEffettiAttivi.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
			rigaEffettiAttivi.Fixing = 1;
			rigaEffettiAttivi.Commento = dtTestePrimaNota.Rows[0].GetField<string>("CommentoRigaBanca");
			rigaEffettiAttivi.ImportoAvere = totaleDaContabilizzare;
			rigaEffettiAttivi.ImportoAvereVB = totaleDaContabilizzare;
			rigaEffettiAttivi.DataBlocco = dataBlocco;
		}

		/// <summary>
		/// Writes one portfolio opening row for a presented instalment and a matching opening
		/// record on the entry, linked by the negated row id.
		/// </summary>
		private void CreaRigaAperturaPortafoglioCliente(PrimaNotaContabileEntity primaNota, DataRow row, string contoPortafoglio, bool contoPortafoglioGeneraCdc,
														bool contoPortafoglioGeneraCom, Enum.SezioneBilancio contoPortafoglioSezioneBilancio, string contoPortafoglioModelloRiparto, int bancaDitta, short idTipologiapagamentoPortafoglio)
		{
			var rigaApertura = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();

			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaApertura);
			rigaApertura.TipoRiga = Enum.TipoRigaPrimaNota.Contabile;
			rigaApertura.IdPrimaNota = primaNota.IdPrimaNota;
			rigaApertura.CodiceConto = contoPortafoglio;
			rigaApertura.GeneraMovimentoAnaliticoCDC = contoPortafoglioGeneraCdc;
			rigaApertura.GeneraMovimentoAnaliticoCom = contoPortafoglioGeneraCom;
			rigaApertura.SezioneBilancio = contoPortafoglioSezioneBilancio;
			rigaApertura.CodModelloRiparto = contoPortafoglioModelloRiparto;
			rigaApertura.TipoAnagrafica = Enum.TipoAnagraficaOperativa.Cliente;
			rigaApertura.IdAnagrafica = row.GetField<int>("IdAnagrafica");
			rigaApertura.Partita = row.GetField<string>("Partita");
			rigaApertura.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
			// The row is marked as carrying due-date records, matching the opening record built
			// below.
			rigaApertura.GeneraScadenze = true;

			// Positive balances debit the portfolio. Zero or negative balances are credited with
			// the sign flipped. Example: 150 gives debit 150, -20 gives credit 20.
			if (row.GetField<decimal>("Saldo") > 0)
			{
				rigaApertura.ImportoDare = row.GetField<decimal>("Saldo");
				rigaApertura.ImportoDareVB = row.GetField<decimal>("Saldo");
			}
			else
			{
				rigaApertura.ImportoAvere = -row.GetField<decimal>("Saldo");
				rigaApertura.ImportoAvereVB = -row.GetField<decimal>("Saldo");
			}

			rigaApertura.TipoScadenzaCollegata = Enum.TipoRata.Apertura;

			//creo la scadenza di apertura forzata
			RigaScadenza rigaScadenza = new RigaScadenza();
			rigaScadenza.State = EntityState.Added;

			rigaScadenza.TipoRata = Enum.TipoRata.Apertura;
			rigaScadenza.DataModificata = false;
			rigaScadenza.AnnotazioneModificata = false;
			rigaScadenza.ImportoModificato = false;
			rigaScadenza.DataDocumentoModificata = false;
			rigaScadenza.NumeroDocumentoModificato = false;

			rigaScadenza.BancaDitta = bancaDitta;
			rigaScadenza.IdScadenza = -rigaApertura.IdRiga;
			rigaScadenza.IdRiga = rigaApertura.IdRiga;
			// Each call makes one record for one instalment, so the instalment number is 1 every
			// time.
			rigaScadenza.NumeroRata = 1;
			rigaScadenza.TipoDocumento = Enum.TipologiaDocumento.PrimaNotaDefinitiva;
			rigaScadenza.IdDocumento = rigaApertura.IdPrimaNota;
			// The bank's portfolio payment type wins. The instalment's own type is used only when
			// the bank has 0.
			rigaScadenza.TipologiaPagamento = (idTipologiapagamentoPortafoglio == 0) ? row.GetField<short>("IdTipologiaPagamento") : idTipologiapagamentoPortafoglio;
			// Both the document date and the due date come from the instalment's document date.
			rigaScadenza.DataDocumento = row.GetField<DateTime>("DataDoc");
			rigaScadenza.DataScadenza = row.GetField<DateTime>("DataDoc");
			rigaScadenza.IdDistinta = 0;
			rigaScadenza.Partita = row.GetField<string>("Partita");
			rigaScadenza.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
			rigaScadenza.ImportoDare = rigaApertura.ImportoDare;
			rigaScadenza.ImportoDareVB = rigaApertura.ImportoDareVB;
			rigaScadenza.ImportoAvere = rigaApertura.ImportoAvere;
			rigaScadenza.ImportoAvereVB = rigaApertura.ImportoAvereVB;
			rigaScadenza.IdAnagrafica = row.GetField<int>("IdAnagrafica");
			rigaScadenza.TipoAnagrafica = Enum.TipoAnagraficaOperativa.Cliente;

			primaNota.ScadenzeApertura.Add(rigaScadenza);

			// The row carries the same negated id as its record.
			rigaApertura.IdScadenza = -rigaApertura.IdRiga;
		}

		/// <summary>
		/// Writes the customer closing row for one presented instalment: account data at the
		/// entry's dates, a document comment, side and amount from Saldo, and one closing record
		/// per opening of that instalment.
		/// </summary>
		private void CreaRigaClienteChiusura(PrimaNotaContabileEntity primaNota, DataTable dtTestePrimaNota,
											 DataRow row, int idBancaDitta)
		{
			var rigaChiusura = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();

			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaChiusura);
			rigaChiusura.TipoRiga = Enum.TipoRigaPrimaNota.Contabile;
			// The customer master is read first; its balance-sheet section, distribution model and
			// intragroup flag feed the row below.
			AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, Enum.TipoAnagraficaOperativa.Cliente, row.GetField<int>("IdAnagrafica"));

			rigaChiusura.TipoAnagrafica = Enum.TipoAnagraficaOperativa.Cliente;
			rigaChiusura.IdAnagrafica = row.GetField<int>("IdAnagrafica");
			rigaChiusura.CodiceConto = row.GetField<string>("CodConto");

			// Account data is read at the entry's accounting and registration dates, so the entry
			// head must be filled before any row is built.
			rigaChiusura.SetRigaContabileResult(
				AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaChiusura.CodiceConto, rigaChiusura.TipoAnagrafica,
															 rigaChiusura.IdAnagrafica, primaNota.DataCompetenzaContabile,
															 primaNota.DataRegistrazione));

			rigaChiusura.SetInfoAnalitica(
				AlbeTorCommon.GetPianoDeiConti(
					AlbeTor, rigaChiusura.CodiceConto),
				primaNota.GeneraMovimentoCommessa,
				primaNota.GeneraMovimentoCentroDiCosto);

			rigaChiusura.SezioneBilancio = anagrafica.SezioneBilancio;
			rigaChiusura.CodModelloRiparto = anagrafica.ModelloRiparto;
			rigaChiusura.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
			rigaChiusura.Fixing = 1;

			rigaChiusura.Partita = row.GetField<string>("Partita");
			rigaChiusura.GeneraScadenze = true;

			// The intragroup flag is copied only when the company manages intragroup entries.
			if (Entity.GestioneInfragruppo())
			{
				rigaChiusura.ContoInfragruppo = anagrafica.Infragruppo;
			}

			DateTime dataDocumento = row.GetField<DateTime>("DataDoc");

			// Dates in the comment use the current user's date format.
			FormatInfo formatProvider = CurrentUserContext.Data(UserContext.Current);

			// Documents with a null date get a comment holding only the number.
			if (DBHelper.IsNullDate(dataDocumento))
			{
				rigaChiusura.Commento = new TextItem("Doc. {0}", -1, row.GetField<string>("NumeroDocumento")).ToString();
			}
			else
			{
				rigaChiusura.Commento = new TextItem("Doc. {0} del {1}", -1, row.GetField<string>("NumeroDocumento"), dataDocumento.ToString(formatProvider)).ToString();
			}

			// This is the mirror of the opening: a positive balance credits the customer. Example:
			// 150 gives credit 150, -20 gives debit 20.
			if (row.GetField<decimal>("Saldo") > 0)
			{
				rigaChiusura.ImportoAvere = row.GetField<decimal>("Saldo");
				rigaChiusura.ImportoAvereVB = row.GetField<decimal>("Saldo");
			}
			else
			{
				rigaChiusura.ImportoDare = row.GetField<decimal>("Saldo") * -1;
				rigaChiusura.ImportoDareVB = row.GetField<decimal>("Saldo") * -1;
			}

			rigaChiusura.TipoScadenzaCollegata = Enum.TipoRata.Chiusura;

			// The amounts must be set before this call, because each closing record copies the
			// row's debit and credit amounts.
			Scadenze scadenzeDistinta = this.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture(row.GetField<int>("IdScadenza"), row.GetField<short>("NrRata"));

			GeneraScadenzeChiusura(primaNota, idBancaDitta, rigaChiusura, scadenzeDistinta);

			// Analytic movements are generated only when that module is licensed.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				// The opening passed is the one matching this instalment's id and number, found in
				// the list just read.
				this.GeneraAnaliticaChiusuraRiaperturaCliente(primaNota, rigaChiusura,
					scadenzeDistinta.Aperture.Find(a => a.IdScadenza == row.GetField<int>("IdScadenza") && a.NumeroRata == row.GetField<short>("NrRata")));
			}

			// This sets the row's side of the negated-id link used by the closing records in
			// GeneraScadenzeChiusura. It runs after those records are built, and they take the id
			// from IdRiga directly.
			rigaChiusura.IdScadenza = -rigaChiusura.IdRiga;
		}

		/// <summary>
		/// Builds closing records for the given openings from the journal row. Example: openings
		/// A/1 and A/2 give closing records numbered 1 and 2, linked back to A/1 and A/2.
		/// </summary>
		private void GeneraScadenzeChiusura(PrimaNotaContabileEntity primaNota, int idBancaDitta, PrimaNotaRigaContabile rigaContabile, Scadenze scadenzeDistinta)
		{
			short numeroRata = 1;

			// One closing record is written per opening returned, numbered from 1. Each one
			// carries the row's full amounts and links back to its opening's id and instalment
			// number.
			foreach (RigaScadenza scadenzaApertura in scadenzeDistinta.Aperture)
			{
				RigaScadenza scadenzaChiusura = scadenzaApertura.Clone() as RigaScadenza;

				scadenzaChiusura.State = EntityState.Added;
				scadenzaChiusura.TipoRata = Enum.TipoRata.Chiusura;
				scadenzaChiusura.LinkApertura = scadenzaApertura.IdScadenza;
				scadenzaChiusura.RataApertura = scadenzaApertura.NumeroRata;
				// Every closing record built from this row shares the row's negated id. They
				// differ only in NumeroRata, which counts up from 1.
				scadenzaChiusura.IdScadenza = -rigaContabile.IdRiga;
				scadenzaChiusura.IdRiga = rigaContabile.IdRiga;
				scadenzaChiusura.NumeroRata = numeroRata++;
				scadenzaChiusura.TipoDocumento = Enum.TipologiaDocumento.PrimaNotaDefinitiva;
				scadenzaChiusura.IdDocumento = rigaContabile.IdPrimaNota;
				scadenzaChiusura.NumeroDocumento = primaNota.NumeroDocumento;
				scadenzaChiusura.DataDocumento = primaNota.DataDocumento;
				// The closing takes the batch's company bank, not the bank stored on the opening.
				scadenzaChiusura.BancaDitta = idBancaDitta;
				// With no document date, the closing falls due on the registration date.
				if (DBHelper.IsNullDate(primaNota.DataDocumento))
				{
					scadenzaChiusura.DataScadenza = primaNota.DataRegistrazione;
				}
				else
				{
					scadenzaChiusura.DataScadenza = primaNota.DataDocumento;
				}
				scadenzaChiusura.ImportoDare = rigaContabile.ImportoDare;
				scadenzaChiusura.ImportoDareVB = rigaContabile.ImportoDareVB;
				scadenzaChiusura.ImportoAvere = rigaContabile.ImportoAvere;
				scadenzaChiusura.ImportoAvereVB = rigaContabile.ImportoAvereVB;

				// Records are added to the entry in the order of the openings returned.
				primaNota.ScadenzeChiusura.Add(scadenzaChiusura);
			}
		}

		/// <summary>
		/// Protocol and reference are taken from the sectional's numbering after the base head is
		/// built, so they replace whatever the base set.
		/// </summary>
		protected override void CreaTestaPrimaNota(decimal importo, PrimaNotaContabileEntity primaNota, DataRow rowTestaPrimaNota, string proprieta)
		{
			base.CreaTestaPrimaNota(importo, primaNota, rowTestaPrimaNota, proprieta);
			// The numbering is looked up for definitive journal entries at the head's registration
			// date, in the sectional chosen on the entity.
			NumerazioneDocumento documento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva,
																					  rowTestaPrimaNota.GetField<DateTime>
																						  ("DataRegistrazione"),
																					  TipoFamigliaDocumento.Contabile, TipoRegistro.Nessuno, this.Entity.SezionaleContabile);
			primaNota.Protocollo = documento.UltimoNumero;
			primaNota.Riferimento = documento.Riferimento;
		}

		/// <summary>
		/// Fills every out value on every path, including empty values for an invalid bank. The fee
		/// account is always the bank's main ledger account.
		/// </summary>
		private void GetDatiBanca(int idBanca, Enum.TipoAccreditoEffetti tipoAccreditoDistinta, Enum.TipologieDistinte statoDistinta, Enum.StatoEffetto statoEffetto,
									out string contoPortafoglio, out bool contoPortafoglioGeneraScadenze, out bool contoPortafoglioGeneraCdc, out bool contoPortafoglioGeneraCom,
									out Enum.SezioneBilancio contoPortafoglioSezioneBilancio, out string contoPortafoglioModelloRiparto, out DateTime contoPortafoglioDataBlocco,
									out string contoEffetti, out bool contoEffettiGeneraCdc, out bool contoEffettiGeneraCom, out Enum.SezioneBilancio contoEffettiSezioneBilancio,
									out string contoEffettiModelloRiparto, out DateTime contoEffettiDataBlocco,
									out string contoIncasso, out bool contoIncassoGeneraCdc, out bool contoIncassoGeneraCom,
									out Enum.SezioneBilancio contoIncassoSezioneBilancio, out string contoIncassoModelloRiparto, out DateTime contoIncassoDataBlocco,
									out string contoSpese, out bool contoSpeseGeneraCdc, out bool contoSpeseGeneraCom, out Enum.SezioneBilancio contoSpeseSezioneBilancio,
									out string contoSpeseModelloRiparto, out short idTipologiaPagamentoPortafoglio, out DateTime contoSpeseDataBlocco)
		{
			// A bank that is not valid takes the else branch at the end, which empties every
			// account and disallows fees.
			BancaDitta banca = AlbeTorCommon.GetBancheDitta(this.AlbeTor, idBanca);

			if (banca.IsValid)
			{
				idTipologiaPagamentoPortafoglio = banca.IdTipologiaPagamentoPortafoglio;

				switch (this.Entity.TipoOperazione)
				{
					case TipoOperazione.Presentazione:
					{
						// Presentation picks one of three accounts: the accepted-bills account for
						// acceptance banks, the bank ledger account for direct-credit batches,
						// otherwise the portfolio account. Only the portfolio choice can be kept
						// by due date.
						if (banca.GestisceAccettazione)
						{
							contoPortafoglio = banca.CodiceContoEffettiAccettazione;
							contoPortafoglioGeneraScadenze = false;
							contoPortafoglioGeneraCdc = banca.ContoAccettazioneGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoAccettazioneGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoAccettazioneSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoAccettazioneModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoAccettazioneDataBlocco;
						}
						else if (tipoAccreditoDistinta == Enum.TipoAccreditoEffetti.EffettiBancaAttivita)
						{
							contoPortafoglio = banca.CodiceContoContabile;
							contoPortafoglioGeneraScadenze = false;
							contoPortafoglioGeneraCdc = banca.ContoContabileGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoContabileGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoContabileSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoContabileModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoContabileDataBlocco;
						}
						else
						{
							contoPortafoglio = banca.CodiceContoPortafoglio;
							contoPortafoglioGeneraScadenze = banca.ContoPortafoglioGeneraScadenze;
							contoPortafoglioGeneraCdc = banca.ContoPortafoglioGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoPortafoglioGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoPortafoglioModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoportafoglioDataBlocco;
						}

						// The fee flag is stored on the engine, not returned. With an acceptance
						// bank, presentation allows no fees and the instalments stay issued (see
						// AggiornaStatoEffettoPresentazione). Every operation below sets it too.
						this.mConsentiSpese = !banca.GestisceAccettazione;

						contoEffetti = string.Empty;
						contoEffettiGeneraCdc = false;
						contoEffettiGeneraCom = false;
						contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoEffettiModelloRiparto = string.Empty;
						contoEffettiDataBlocco = DBHelper.NullDateValue;

						contoIncasso = string.Empty;
						contoIncassoGeneraCdc = false;
						contoIncassoGeneraCom = false;
						contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoIncassoModelloRiparto = string.Empty;
						contoIncassoDataBlocco = DBHelper.NullDateValue;

						break;
					}
					// Acceptance uses the portfolio account for SBF and the bank ledger account
					// otherwise, fills the accepted-bills account in every case and allows fees.
					case TipoOperazione.Accettazione:
					{
						if (tipoAccreditoDistinta == Enum.TipoAccreditoEffetti.Sbf)
						{
							contoPortafoglio = banca.CodiceContoPortafoglio;
							contoPortafoglioGeneraScadenze = banca.ContoPortafoglioGeneraScadenze;
							contoPortafoglioGeneraCdc = banca.ContoPortafoglioGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoPortafoglioGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoPortafoglioModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoportafoglioDataBlocco;
						}
						else
						{
							contoPortafoglio = banca.CodiceContoContabile;
							contoPortafoglioGeneraScadenze = false;
							contoPortafoglioGeneraCdc = banca.ContoContabileGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoContabileGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoContabileSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoContabileModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoContabileDataBlocco;
						}

						contoEffetti = banca.CodiceContoEffettiAccettazione;
						contoEffettiGeneraCdc = banca.ContoAccettazioneGeneraCdc;
						contoEffettiGeneraCom = banca.ContoAccettazioneGeneraCom;
						contoEffettiSezioneBilancio = banca.ContoAccettazioneSezioneBilancio;
						contoEffettiModelloRiparto = banca.ContoAccettazioneModelloRiparto;
						contoEffettiDataBlocco = banca.ContoAccettazioneDataBlocco;

						this.mConsentiSpese = true;

						contoIncasso = string.Empty;
						contoIncassoGeneraCdc = false;
						contoIncassoGeneraCom = false;
						contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoIncassoModelloRiparto = string.Empty;
						contoIncassoDataBlocco = DBHelper.NullDateValue;


						break;
					}


					case TipoOperazione.Richiamo:
					{
						// In recall, an acceptance bank uses the accepted-bills account when the
						// batch is in the SBF-presentation-posted state. Otherwise SBF uses the
						// portfolio account and other presentation types use the bank account.
						if (tipoAccreditoDistinta == Enum.TipoAccreditoEffetti.Sbf)
						{
							if (banca.GestisceAccettazione)
							{
								if (statoDistinta == Enum.TipologieDistinte.PresentazioneEffettiSbfContabilizzata)
								{
									contoPortafoglio = banca.CodiceContoEffettiAccettazione;
									contoPortafoglioGeneraScadenze = false;
									contoPortafoglioGeneraCdc = banca.ContoAccettazioneGeneraCdc;
									contoPortafoglioGeneraCom = banca.ContoAccettazioneGeneraCom;
									contoPortafoglioSezioneBilancio = banca.ContoAccettazioneSezioneBilancio;
									contoPortafoglioModelloRiparto = banca.ContoAccettazioneModelloRiparto;
									contoPortafoglioDataBlocco = banca.ContoAccettazioneDataBlocco;
								}
								else
								{
									contoPortafoglio = banca.CodiceContoPortafoglio;
									contoPortafoglioGeneraScadenze = banca.ContoPortafoglioGeneraScadenze;
									contoPortafoglioGeneraCdc = banca.ContoPortafoglioGeneraCdc;
									contoPortafoglioGeneraCom = banca.ContoPortafoglioGeneraCom;
									contoPortafoglioSezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
									contoPortafoglioModelloRiparto = banca.ContoPortafoglioModelloRiparto;
									contoPortafoglioDataBlocco = banca.ContoportafoglioDataBlocco;
								}
							}
							else
							{
								contoPortafoglio = banca.CodiceContoPortafoglio;
								contoPortafoglioGeneraScadenze = banca.ContoPortafoglioGeneraScadenze;
								contoPortafoglioGeneraCdc = banca.ContoPortafoglioGeneraCdc;
								contoPortafoglioGeneraCom = banca.ContoPortafoglioGeneraCom;
								contoPortafoglioSezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
								contoPortafoglioModelloRiparto = banca.ContoPortafoglioModelloRiparto;
								contoPortafoglioDataBlocco = banca.ContoportafoglioDataBlocco;
							}
						}
						else
						{
							if (banca.GestisceAccettazione)
							{
								if (statoDistinta == Enum.TipologieDistinte.PresentazioneEffettiSbfContabilizzata)
								{
									contoPortafoglio = banca.CodiceContoEffettiAccettazione;
									contoPortafoglioGeneraScadenze = false;
									contoPortafoglioGeneraCdc = banca.ContoAccettazioneGeneraCdc;
									contoPortafoglioGeneraCom = banca.ContoAccettazioneGeneraCom;
									contoPortafoglioSezioneBilancio = banca.ContoAccettazioneSezioneBilancio;
									contoPortafoglioModelloRiparto = banca.ContoAccettazioneModelloRiparto;
									contoPortafoglioDataBlocco = banca.ContoAccettazioneDataBlocco;
								}
								else
								{
									contoPortafoglio = banca.CodiceContoContabile;
									contoPortafoglioGeneraScadenze = false;
									contoPortafoglioGeneraCdc = banca.ContoContabileGeneraCdc;
									contoPortafoglioGeneraCom = banca.ContoContabileGeneraCom;
									contoPortafoglioSezioneBilancio = banca.ContoContabileSezioneBilancio;
									contoPortafoglioModelloRiparto = banca.ContoContabileModelloRiparto;
									contoPortafoglioDataBlocco = banca.ContoContabileDataBlocco;
								}
							}
							else
							{
								contoPortafoglio = banca.CodiceContoContabile;
								contoPortafoglioGeneraScadenze = false;
								contoPortafoglioGeneraCdc = banca.ContoContabileGeneraCdc;
								contoPortafoglioGeneraCom = banca.ContoContabileGeneraCom;
								contoPortafoglioSezioneBilancio = banca.ContoContabileSezioneBilancio;
								contoPortafoglioModelloRiparto = banca.ContoContabileModelloRiparto;
								contoPortafoglioDataBlocco = banca.ContoContabileDataBlocco;
							}
						}

						// Recall never allows fees, matching the zero fees prepared for it.
						this.mConsentiSpese = false;

						contoEffetti = string.Empty;
						contoEffettiGeneraCdc = false;
						contoEffettiGeneraCom = false;
						contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoEffettiModelloRiparto = string.Empty;
						contoEffettiDataBlocco = DBHelper.NullDateValue;

						contoIncasso = string.Empty;
						contoIncassoGeneraCdc = false;
						contoIncassoGeneraCom = false;
						contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoIncassoModelloRiparto = string.Empty;
						contoIncassoDataBlocco = DBHelper.NullDateValue;

						break;
					}
					// Collection credits the bank ledger account and releases the portfolio; the
					// accepted-bills values are emptied.
					case TipoOperazione.Incasso:
					{
						contoIncasso = banca.CodiceContoContabile;
						contoIncassoGeneraCdc = banca.ContoContabileGeneraCdc;
						contoIncassoGeneraCom = banca.ContoContabileGeneraCom;
						contoIncassoSezioneBilancio = banca.ContoContabileSezioneBilancio;
						contoIncassoModelloRiparto = banca.ContoContabileModelloRiparto;
						contoIncassoDataBlocco = banca.ContoContabileDataBlocco;

						contoPortafoglio = banca.CodiceContoPortafoglio;
						contoPortafoglioGeneraScadenze = banca.ContoPortafoglioGeneraScadenze;
						contoPortafoglioGeneraCdc = banca.ContoPortafoglioGeneraCdc;
						contoPortafoglioGeneraCom = banca.ContoPortafoglioGeneraCom;
						contoPortafoglioSezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
						contoPortafoglioModelloRiparto = banca.ContoPortafoglioModelloRiparto;
						contoPortafoglioDataBlocco = banca.ContoportafoglioDataBlocco;

						contoEffetti = string.Empty;
						contoEffettiGeneraCdc = false;
						contoEffettiGeneraCom = false;
						contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoEffettiModelloRiparto = string.Empty;
						contoEffettiDataBlocco = DBHelper.NullDateValue;

						break;
					}
					case TipoOperazione.Insoluto:
					{
						// Unpaid bills still issued close the portfolio. Any other state reverses
						// the bank account.
						if (statoEffetto == Enum.StatoEffetto.Emesso)
						{
							contoPortafoglio = banca.CodiceContoPortafoglio;
							contoPortafoglioGeneraScadenze = banca.ContoPortafoglioGeneraScadenze;
							contoPortafoglioGeneraCdc = banca.ContoPortafoglioGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoPortafoglioGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoPortafoglioSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoPortafoglioModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoportafoglioDataBlocco;
						}
						else
						{
							contoPortafoglio = banca.CodiceContoContabile;
							contoPortafoglioGeneraScadenze = false;
							contoPortafoglioGeneraCdc = banca.ContoContabileGeneraCdc;
							contoPortafoglioGeneraCom = banca.ContoContabileGeneraCom;
							contoPortafoglioSezioneBilancio = banca.ContoContabileSezioneBilancio;
							contoPortafoglioModelloRiparto = banca.ContoContabileModelloRiparto;
							contoPortafoglioDataBlocco = banca.ContoContabileDataBlocco;
						}

						contoIncasso = string.Empty;
						contoIncassoGeneraCdc = false;
						contoIncassoGeneraCom = false;
						contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoIncassoModelloRiparto = string.Empty;
						contoIncassoDataBlocco = DBHelper.NullDateValue;

						contoEffetti = string.Empty;
						contoEffettiGeneraCdc = false;
						contoEffettiGeneraCom = false;
						contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoEffettiModelloRiparto = string.Empty;
						contoEffettiDataBlocco = DBHelper.NullDateValue;

						// Unpaid bills allow fees; the prepared head sums them from the
						// per-instalment unpaid fees.
						this.mConsentiSpese = true;

						break;
					}
					// Any other operation yields empty accounts and no fees; the fee account below
					// is still filled from the bank.
					default:
					{
						contoPortafoglio = string.Empty;
						contoPortafoglioGeneraScadenze = false;
						contoPortafoglioGeneraCdc = false;
						contoPortafoglioGeneraCom = false;
						contoPortafoglioSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoPortafoglioModelloRiparto = string.Empty;
						contoPortafoglioDataBlocco = DBHelper.NullDateValue;
						this.mConsentiSpese = false;

						contoEffetti = string.Empty;
						contoEffettiGeneraCdc = false;
						contoEffettiGeneraCom = false;
						contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoEffettiModelloRiparto = string.Empty;
						contoEffettiDataBlocco = DBHelper.NullDateValue;

						contoIncasso = string.Empty;
						contoIncassoGeneraCdc = false;
						contoIncassoGeneraCom = false;
						contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
						contoIncassoModelloRiparto = string.Empty;
						contoIncassoDataBlocco = DBHelper.NullDateValue;


						break;
					}
				}

				// The fee account is the bank's ledger account for every operation, whatever
				// CodContoSpese the prepared head shows.
				contoSpese = banca.CodiceContoContabile;
				contoSpeseGeneraCdc = banca.ContoContabileGeneraCdc;
				contoSpeseGeneraCom = banca.ContoContabileGeneraCom;
				contoSpeseSezioneBilancio = banca.ContoContabileSezioneBilancio;
				contoSpeseModelloRiparto = banca.ContoContabileModelloRiparto;
				contoSpeseDataBlocco = banca.ContoContabileDataBlocco;
			}
			else
			{
				// An unknown bank yields empty accounts and no fees. ControllaDati reports it as
				// an error before posting.
				contoPortafoglio = string.Empty;
				contoPortafoglioGeneraScadenze = false;
				contoPortafoglioGeneraCdc = false;
				contoPortafoglioGeneraCom = false;
				contoPortafoglioSezioneBilancio = Enum.SezioneBilancio.Nessuno;
				contoPortafoglioModelloRiparto = string.Empty;
				contoPortafoglioDataBlocco = DBHelper.NullDateValue;

				this.mConsentiSpese = false;

				contoEffetti = string.Empty;
				contoEffettiGeneraCdc = false;
				contoEffettiGeneraCom = false;
				contoEffettiSezioneBilancio = Enum.SezioneBilancio.Nessuno;
				contoEffettiModelloRiparto = string.Empty;
				contoEffettiDataBlocco = DBHelper.NullDateValue;

				contoIncasso = string.Empty;
				contoIncassoGeneraCdc = false;
				contoIncassoGeneraCom = false;
				contoIncassoSezioneBilancio = Enum.SezioneBilancio.Nessuno;
				contoIncassoModelloRiparto = string.Empty;
				contoIncassoDataBlocco = DBHelper.NullDateValue;

				contoSpese = string.Empty;
				contoSpeseGeneraCdc = false;
				contoSpeseGeneraCom = false;
				contoSpeseSezioneBilancio = Enum.SezioneBilancio.Nessuno;
				contoSpeseModelloRiparto = string.Empty;
				contoSpeseDataBlocco = DBHelper.NullDateValue;


				idTipologiaPagamentoPortafoglio = 0;
			}
		}

		private StringBuilder SqlScadenze(bool calcolaTotali)
		{
			StringBuilder sqlScadenze = new StringBuilder();

			if (calcolaTotali)
			{
				// The total and the detail use one FROM/WHERE, so they always cover the same
				// instalments. Example: 100, 200 and 50, with the 50 recalled, give Totale 300 and
				// two detail rows.
				sqlScadenze.Append("SELECT SUM(CogScadenze.ImportoDareVB - CogScadenze.ImportoAvereVB) AS Totale ");
			}
			else
			{
				// Saldo is debit minus credit, so a debit of 100 and a credit of 0 give 100; the
				// sign later decides the side of each row.
				sqlScadenze.Append("SELECT NrRata, NumeroDocumento, DataDoc, (CogScadenze.ImportoDareVB - CogScadenze.ImportoAvereVB) as Saldo, ");
				sqlScadenze.Append("TipoAnagrafica, CogScadenze.IdAnagrafica, CogScadenze.Partita, Arrotondamento, ArrotondamentoVB, CogScadenze.IdScadenza, COGPrimeNoteRCont.CodConto, ");
				sqlScadenze.Append("CogScadenze.ImportoIrpef, CogScadenze.ImportoIrpefVB, IdTipologiaPagamento, ");
				
				if (Entity.GestioneInfragruppo())
				{
					// Anagraphic type 2 takes the intragroup flag from the supplier table, any
					// other type from the customer table; without intragroup management the column
					// is a constant 0.
					sqlScadenze.Append("CASE TipoAnagrafica WHEN 2 THEN STDAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as Infragruppo ");
				}
				else
				{
					sqlScadenze.Append("0 as Infragruppo ");
				}
			}
			
			sqlScadenze.Append("FROM CogScadenze ");
			// Instalments with no journal row on the same IdScadenza are left out of both queries.
			sqlScadenze.Append("INNER JOIN COGPrimeNoteRCont On COGScadenze.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
			if (Entity.GestioneInfragruppo())
			{
				// These joins serve only the intragroup column, so they are added under the same
				// condition as that column.
				sqlScadenze.Append("LEFT JOIN STDAnagraficaClienti ON CogScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
				sqlScadenze.Append("LEFT JOIN STDAnagraficaFornitori ON CogScadenze.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
			}

			// OUTER APPLY keeps each instalment even when the function returns no row for it.
			sqlScadenze.Append("OUTER APPLY  [dbo].[COGChiusureScadenze] (CogScadenze.IdScadenza , CogScadenze.NrRata, CogScadenze.IdDistinta, NULL, -1) Chiusura ");
			sqlScadenze.Append("WHERE IdDistinta = @idDistinta AND CogScadenze.TipoRata = 0 ");
			sqlScadenze.Append("AND StatoEffetto <> @StatoEffetto ");

			// Only the detail query is ordered. The total is a single aggregate row, and by
			// customer is the order the entry rows are built in.
			if (!calcolaTotali)
			{
				sqlScadenze.Append("ORDER BY CogScadenze.IdAnagrafica");
			}

			return sqlScadenze;
		}

		/// <summary>
		/// Old result tables are dropped first, so a rerun replaces the results. Posted and
		/// rejected share one column layout, and rejected details join on IdDistinta.
		/// </summary>
		protected override void EseguiCont(ResultEntity result, bool listaControllo)
		{
			// Previous results are dropped only when their tables exist, so the first run goes
			// straight to creation.
			if (Entity.Contabilizzate != null) this.DropTempTable(Entity.Contabilizzate);
			if (Entity.EsitoNegativo != null)
			{
				this.DropTempTable(Entity.EsitoNegativo.Master);
				this.DropTempTable(Entity.EsitoNegativo.Slave);
			}

			// Rejected detail rows relate to their master row through IdDistinta on both sides.
			PropertyRelation relation = new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int);
			// Both result tables are created from the same query, so they start with the same
			// columns.
			TempTable tbl = this.CreateTempTable<RigaEsitoPositivoContabilizzazioneEffetti>("Contabilizzate", this.GetSqlPrimeNoteContabilizzate());
			TempTable1N tblEsitoNegativo = this.CreateTempTable1N<RigaEsitoPositivoContabilizzazioneEffetti, RigaErrori>("EsitoNegativo", this.GetSqlPrimeNoteContabilizzate(),
																	   this.GetSqlErrori(), relation);

			// Presentation and acceptance post one entry per batch. The other operations post from
			// the selected instalments.
			if (this.Entity.TipoOperazione == TipoOperazione.Presentazione || this.Entity.TipoOperazione == TipoOperazione.Accettazione)
			{
				EseguiContabilizzazionePresentazioneAccettazione(tbl, tblEsitoNegativo, listaControllo);
			}
			else
			{
				EseguiContabilizzazioneRichiamoEsitazione(tbl, tblEsitoNegativo, listaControllo);
			}

			// Both tables are refreshed after posting, so the returned data includes the outcome
			// rows just inserted.
			this.Refresh(tbl);
			this.Refresh(tblEsitoNegativo);

			result.Data.Add(tbl);
			result.Data.Add(tblEsitoNegativo);
		}

		/// <summary>
		/// Checks each prepared entry head: fee account, bank ledger account, acceptance or
		/// portfolio account, and dates. Errors add up rather than stop at the first.
		/// </summary>
		protected override void ControllaDati(MessageList message)
		{
			// Only prepared heads are checked; each one runs the fee, bank, acceptance or
			// portfolio and date checks in that order.
			DataDB db = DataDBFactory.DBCreate();

			DataTable dt = new DataTable();

			var PrimeNote = db.ExecuteRead<List<RigaTemporaneoPNdaContabilizzare>>("SELECT * FROM " + Entity.PrimeNoteDaContabilizzare.TableName);
			if (PrimeNote.Count != 0)

				foreach (RigaTemporaneoPNdaContabilizzare riga in PrimeNote)
				{
					this.CheckContoSpese(message, riga);

					BancaDitta banca = AlbeTorCommon.GetBancheDitta(this.AlbeTor, riga.IdBanca);

					if (banca.IsValid)
					{
						// Checked for every operation, since GetDatiBanca uses this account as the
						// fee account and, for several operations, as the bank row account.
						if (string.IsNullOrWhiteSpace(banca.CodiceContoContabile))
						{
							message.Add(new MessageItem("La banca " + riga.Banca + " non ha il codice conto contabile", -1, MessageType.Error));
						}

						// Acceptance banks are checked for the accepted-bills account only at
						// presentation and acceptance. The portfolio check below applies to SBF
						// batches outside unpaid bills and to instalments not already paid.
						if (banca.GestisceAccettazione && (this.Entity.TipoOperazione == TipoOperazione.Presentazione || this.Entity.TipoOperazione == TipoOperazione.Accettazione))
						{
							this.CheckAccettazione(message, riga, banca);
						}
						else if (riga.TipoPresentazione == TipoAccreditoEffetti.Sbf
							&& this.Entity.TipoOperazione != TipoOperazione.Insoluto
							&& riga.StatoEffetto != StatoEffetto.Incassato)
						{
							this.CheckContoPortafoglio(message, riga.Banca, banca);
						}
					}
					else
					{
						// A bank missing from the master skips every account check but still gets
						// the date check below.
						message.Add(new MessageItem("La banca con ID {0} non è presente nella tabella Banche Ditta", -1, MessageType.Error, riga.IdBanca.ToString()));
					}

					CheckDate(message, riga);
				}
		}

		/// <summary>
		/// Reports selected batches that carry no bill rows; a single such batch is enough for the
		/// error.
		/// </summary>
		private void CheckPresenzaRighe(MessageList message)
		{
			DataDB db = DataDBFactory.DBCreate();

			// Only batches with no bill rows are returned, so any row found means an error.
			string sql = string.Format("SELECT TOP 1 NumeroEffetti FROM {0} WHERE NumeroEffetti = 0 AND IsSelected <> {1}", Entity.DocumentiDaContabilizzare.TableName, (short)TempTableColumnIsSelected.Unselected);

			DataTable dataTable = new DataTable();

			db.ExecuteRead(dataTable, sql);

			if (dataTable.Rows.Count != 0)
			{
				if (dataTable.Rows[0].GetField<short>("NumeroEffetti") == 0)
				{
					message.Add(new MessageItem("Sono state selezionate distinte senza righe effetti", -1, MessageType.Error));
				}
			}
		}

		/// <summary>
		/// Both dates are checked separately, so a head missing both gets two errors.
		/// </summary>
		private static void CheckDate(MessageList message, RigaTemporaneoPNdaContabilizzare row)
		{
			if (DBHelper.IsNullDate(row.DataRegistrazione))
				message.Add(new MessageItem("Impostare la data registrazione nella distinta numero {0}", -1, MessageType.Error, row.NumeroDistinta));

			if (DBHelper.IsNullDate(row.DataCompetenza))
				message.Add(new MessageItem("Impostare la data competenza nella distinta numero {0}", -1, MessageType.Error, row.NumeroDistinta));
		}

		/// <summary>
		/// Checks that the bank has a portfolio account and, when that account is kept by due date,
		/// that it is a customer account.
		/// </summary>
		private void CheckContoPortafoglio(MessageList message, string rowBanca, BancaDitta banca)
		{
			if (string.IsNullOrWhiteSpace(banca.CodiceContoPortafoglio))
			{
				message.Add(new MessageItem("La banca " + rowBanca + " non ha il codice conto portafoglio", -1, MessageType.Error));
			}

			else
			{
				// A portfolio account kept by due date must be a customer account, since its
				// opening and closing records are customer records.
				if (banca.ContoPortafoglioGeneraScadenze)
				{
					// The plan-of-accounts lookup is made only for accounts kept by due date.
					PianoDeiContiSemplificato piano =
								AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, banca.CodiceContoPortafoglio);

					if (piano.TipoAnagrafica != Enum.TipoAnagraficaOperativa.Cliente)
					{
						message.Add(new MessageItem("La banca " + rowBanca + " ha il codice conto portafoglio gestito a scadenze ma senza l'indicazione del Tipo Anagrafica. La configurazione non è supportata", -1, MessageType.Error));
					}
				}
			}
		}

		/// <summary>
		/// Checks the accepted-bills account for acceptance banks and, at presentation, refuses any
		/// fees on them.
		/// </summary>
		private void CheckAccettazione(MessageList message, RigaTemporaneoPNdaContabilizzare row, BancaDitta banca)
		{
			if (string.IsNullOrWhiteSpace(banca.CodiceContoEffettiAccettazione))
			{
				message.Add(new MessageItem("La banca " + row.Banca + " non ha il codice conto effetti attivi", -1, MessageType.Error));
			}

			if (this.Entity.TipoOperazione == TipoOperazione.Presentazione && row.Spese != 0)
			{

				message.Add(new MessageItem("La banca " + row.Banca + " gestisce l'accettazione. Non è possibile inserire delle spese", -1, MessageType.Error));
			}
		}

		private void CheckContoSpese(MessageList message, RigaTemporaneoPNdaContabilizzare row)
		{
			// Only operations that can carry fees need the fee account. Recall and collection
			// prepare zero fees.
			if (Entity.TipoOperazione == TipoOperazione.Presentazione ||
					Entity.TipoOperazione == TipoOperazione.Accettazione ||
						Entity.TipoOperazione == TipoOperazione.Insoluto)
			{
				// A zero fee needs no account, so heads without fees pass even with an empty fee
				// account.
				if (row.Spese != 0 && string.IsNullOrWhiteSpace(row.CodContoSpese))
				{
					message.Add(new MessageItem("La banca {0} ha delle spese ma non ha il codice conto spese", -1, MessageType.Error, row.Banca));
				}

			}
		}

		/// <summary>
		/// Builds the prepared-head query. Fixed columns come from parameters; the comment, fee,
		/// amount and state columns depend on the operation. Presentation and acceptance give one
		/// head per selected batch, while the other operations group the selected instalments.
		/// </summary>
		private string GetSqlPrimeNoteDaContabilizzare()
		{
			StringBuilder sb = new StringBuilder();

			// Causal, sectional and dates are the same for every head, taken from the entity
			// through parameters.
			sb.Append("SELECT Banca, CAST(@CausaleContabile as VARCHAR(10)) as CodCausale, CAST(@SezionaleContabile as VARCHAR(10)) as CodSezionale, @DataRegistrazione as DataRegistrazione, @DataDocumento as DataDocumento, @DataCompetenza as DataCompetenza, @DataPresentazione as DataPresentazione, ");
			sb.Append("Cast('' as varchar(50)) as CommentoRigaBanca, DistintaAccorpata, ");
			// These plan-of-accounts columns describe the bank's fee account, joined further down.
			sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.SezioneBilancio, STDPianoDeiConti.CodRipartoAna, STDPianoDeiConti.DataBlocco, ");

			switch (Entity.TipoOperazione)
			{
				case TipoOperazione.Presentazione:
				{
					// The comment column is 50 characters. When batch number and date (style 105)
					// would not fit, a shorter fixed text is used.
					sb.Append("CASE WHEN LEN(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105)) > 50 ");
					sb.Append("THEN Cast('Presentazione Effetti ' as varchar(50))");
					sb.Append("ELSE Cast(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105) as varchar(50))");
					sb.Append("END as CommentoTesta, ");
					// Fee = per-bill fee x number of bills, plus the fixed fee when the bank
					// charges one. Grouped batches count grouped rows instead of detail rows.
					// Example: 0.50 x 10 + 2 = 7.00.
					sb.AppendFormat("Spese = CASE STDBancheDitta.Accettazione WHEN 1 THEN 0 ELSE CASE STDBancheDitta.SpesePresentazioneFisse WHEN 1 ");
					sb.Append("THEN CASE DistintaAccorpata WHEN 0 ");
					sb.AppendFormat("THEN SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiDettaglio Where IdDistinta = {0}.iddistinta) + SpeseFisse ",
							Entity.DocumentiDaContabilizzare.TableName);
					sb.AppendFormat("ELSE SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiRaggruppateContab Where IdDistinta = {0}.iddistinta) + SpeseFisse END ",
									Entity.DocumentiDaContabilizzare.TableName);
					sb.Append("ELSE CASE DistintaAccorpata WHEN 0 ");
					sb.AppendFormat("THEN SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiDettaglio Where IdDistinta = {0}.iddistinta) ",
								   Entity.DocumentiDaContabilizzare.TableName);
					sb.AppendFormat("ELSE SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiRaggruppateContab Where IdDistinta = {0}.iddistinta) END END END, ",
									Entity.DocumentiDaContabilizzare.TableName);
					// Presentation takes the batch amount as it stands in the candidate table and
					// puts 0 as the instalment state.
					sb.AppendFormat("CodContoSpese, Cast(@commentoSpese as varchar(50)) as CommentoSpese, NumeroDistinta, {0}.ImportoVB,  {0}.TipoPresentazione, Cast (0 as int) as StatoEffetto, {0}.StatoDistinta, ", Entity.DocumentiDaContabilizzare.TableName);

					break;
				}
				case TipoOperazione.Accettazione:
				{
					sb.Append("CASE WHEN LEN(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105)) > 50 ");
					sb.Append("THEN Cast('Accettazione Effetti ' as varchar(50))");
					sb.Append("ELSE Cast(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105) as varchar(50))");
					sb.Append("END as CommentoTesta, ");
					// Acceptance fees follow the presentation formula, without the zero for
					// acceptance banks.
					sb.AppendFormat("Spese = CASE STDBancheDitta.SpesePresentazioneFisse WHEN 1 ");
					sb.Append("THEN CASE DistintaAccorpata WHEN 0 ");
					sb.AppendFormat("THEN SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiDettaglio Where IdDistinta = {0}.iddistinta) + SpeseFisse ",
									Entity.DocumentiDaContabilizzare.TableName);
					sb.AppendFormat("ELSE SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiRaggruppateContab Where IdDistinta = {0}.iddistinta) + SpeseFisse END ",
									Entity.DocumentiDaContabilizzare.TableName);
					sb.Append("ELSE CASE DistintaAccorpata WHEN 0 ");
					sb.AppendFormat("THEN SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiDettaglio Where IdDistinta = {0}.iddistinta) ",
									Entity.DocumentiDaContabilizzare.TableName);
					sb.AppendFormat("ELSE SpesePresentazione * (SELECT COUNT(*) From COGDistinteEffettiRaggruppateContab Where IdDistinta = {0}.iddistinta) END END, ",
						Entity.DocumentiDaContabilizzare.TableName);
					// The acceptance amount is the sum of grouped balances, leaving out recalled
					// instalments.
					sb.AppendFormat("CodContoSpese, Cast(@commentoSpese as varchar(50)) as CommentoSpese, NumeroDistinta, ImportoVB = (SELECT SUM(SaldoVB) From COGDistinteEffettiRaggruppate Where IdDistinta = {0}.iddistinta AND StatoEffetto <> @StatoEffetto), {0}.TipoPresentazione, Cast (0 as int) as StatoEffetto, {0}.StatoDistinta, ", Entity.DocumentiDaContabilizzare.TableName);
					break;
				}
				case TipoOperazione.Richiamo:
				{
					sb.Append("CASE WHEN LEN(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105)) > 50 ");
					sb.Append("THEN Cast(@Commento as varchar(50))  ");
					sb.Append("ELSE Cast(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105) as varchar(50))");
					sb.Append("END as CommentoTesta, ");
					// Recall carries no fees, no fee account and no fee comment.
					sb.Append("cast (0 as money) as Spese, Cast('' as varchar(20)) as CodContoSpese, Cast('' as varchar(50)) as CommentoSpese, ");
					// The batch number column is blank for grouped heads, and the amount is the
					// group's sum.
					sb.AppendFormat("Cast('' as varchar(15)) as NumeroDistinta, Sum({0}.ImportoVB) as ImportoVB,  {0}.TipoPresentazione, {0}.StatoEffetto, {0}.StatoDistinta, {0}.Infragruppo, ", Entity.DocumentiDaContabilizzare.TableName);
					break;
				}
				case TipoOperazione.Incasso:
				{
					sb.Append("CASE WHEN LEN(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105)) > 50 ");
					sb.Append("THEN Cast(@Commento as varchar(50))  ");
					sb.Append("ELSE Cast(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105) as varchar(50))");
					sb.Append("END as CommentoTesta, ");
					sb.Append("cast (0 as money) as Spese, Cast('' as varchar(20)) as CodContoSpese, Cast('' as varchar(50)) as CommentoSpese, ");
					sb.AppendFormat("Cast('' as varchar(15)) as NumeroDistinta, Sum({0}.ImportoVB) as ImportoVB,  {0}.TipoPresentazione, {0}.StatoEffetto, {0}.StatoDistinta, {0}.Infragruppo, ", Entity.DocumentiDaContabilizzare.TableName);
					break;
				}
				case TipoOperazione.Insoluto:
				{

					sb.Append("CASE WHEN LEN(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105)) > 50 ");
					sb.Append("THEN Cast(@Commento as varchar(50))  ");
					sb.Append("ELSE Cast(@Commento + 'Distinta ' + NumeroDistinta + ' del ' + Convert(varchar, DataDistinta, 105) as varchar(50))");
					sb.Append("END as CommentoTesta, ");
					// Unpaid fees are the sum of the per-instalment unpaid fees of the group.
					sb.Append("Spese = SUM(SpeseInsoluto), ");
					sb.AppendFormat("CodContoSpese, Cast(@commentoSpese as varchar(50)) as CommentoSpese, Cast('' as varchar(15)) as NumeroDistinta, Sum({0}.ImportoVB) as ImportoVB, {0}.StatoEffetto, {0}.TipoPresentazione, {0}.StatoDistinta, {0}.Infragruppo,  ", Entity.DocumentiDaContabilizzare.TableName);
					break;
				}
			}

			sb.AppendFormat("STDBancheDitta.Accettazione, STDBancheDitta.IdBanca, {0}.iddistinta ", Entity.DocumentiDaContabilizzare.TableName);

			sb.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
			sb.AppendFormat("FROM {0} ", Entity.DocumentiDaContabilizzare.TableName);
			// LEFT JOINs keep a selected candidate as a head even when its bank or fee account is
			// missing from the masters.
			sb.AppendFormat("LEFT JOIN STDBancheDitta ON {0}.IdBancaDitta = STDBancheDitta.IdBanca ", Entity.DocumentiDaContabilizzare.TableName);
			sb.Append("LEFT JOIN STDPianoDeiConti ON STDBancheDitta.CodContoSpese = STDPianoDeiConti.CodConto ");
			// Any state other than unselected counts as selected.
			sb.AppendFormat("WHERE IsSelected <> {0} ", (short)TempTableColumnIsSelected.Unselected);
			// These operations sum the instalments into one head per batch, state and presentation
			// type. A batch can yield several heads, one per instalment state.
			if (Entity.TipoOperazione == TipoOperazione.Richiamo || Entity.TipoOperazione == TipoOperazione.Incasso || Entity.TipoOperazione == TipoOperazione.Insoluto)
			{
				sb.Append("GROUP BY STDBancheDitta.IdBanca, Banca, STDBancheDitta.Accettazione, STDBancheDitta.SpeseInsoluto, STDBancheDitta.CodContoSpese, ");
				sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.SezioneBilancio, STDPianoDeiConti.CodRipartoAna, STDPianoDeiConti.DataBlocco, ");
				sb.AppendFormat("{0}.StatoEffetto, {0}.TipoPresentazione, {0}.StatoDistinta, DistintaAccorpata, {0}.IdDistinta, {0}.Infragruppo, {0}.NumeroDistinta, {0}.DataDistinta ", Entity.DocumentiDaContabilizzare.TableName);
			}

			return sb.ToString();
		}

		/// <summary>
		/// aggiornaEntita keeps the table on the entity for the one-step path. Otherwise the table
		/// is returned for the user to review.
		/// </summary>
		protected override void PreparaCont(ResultEntity result, bool aggiornaEntita)
		{
			// Rebuilds the prepared heads from the selected candidates, binding dates, causal,
			// sectional and per-operation comments.
			DataParameters pars = new DataParameters();
			if (this.Entity.PrimeNoteDaContabilizzare != null)
				this.DropTempTable(this.Entity.PrimeNoteDaContabilizzare);

			// Every head gets the same registration, document, competence and presentation dates
			// from the entity.
			pars.Add("@DataRegistrazione", DataType.Date, this.Entity.DataRegistrazione);
			pars.Add("@DataDocumento", DataType.Date, this.Entity.DataDocumento);
			pars.Add("@DataCompetenza", DataType.Date, this.Entity.DataCompetenza);
			pars.Add("@DataPresentazione", DataType.Date, this.Entity.DataPresentazione);
			pars.Add("@CausaleContabile", DataType.String, this.Entity.CausaleContabile);
			pars.Add("@SezionaleContabile", DataType.String, this.Entity.SezionaleContabile);

			pars.Add("@WarningBloccanti", DataType.Boolean, this.Entity.WarningBloccanti);

			switch (Entity.TipoOperazione)
			{
				case TipoOperazione.Presentazione:
				{
					pars.Add("@Commento", DataType.String, new TextItem("Presentazione ", -1).ToString());
					pars.Add("@CommentoSpese", DataType.String, new TextItem("Addebito spese presentazione effetti ", -1).ToString());
					break;
				}
				case TipoOperazione.Accettazione:
				{
					pars.Add("@Commento", DataType.String, new TextItem("Accettazione ", -1).ToString());
					pars.Add("@CommentoSpese", DataType.String, new TextItem("Addebito spese presentazione effetti ", -1).ToString());
					// Bound for the acceptance amount subquery, which leaves out instalments in
					// this state.
					pars.Add("StatoEffetto", DataType.Int, StatoEffetto.Richiamato);
					break;
				}
				case TipoOperazione.Richiamo:
				{
					pars.Add("@Commento", DataType.String, new TextItem("Richiamo effetti ", -1).ToString());
					pars.Add("@CommentoSpese", DataType.String, new TextItem(" ", -1).ToString());
					break;
				}
				case TipoOperazione.Incasso:
				{
					pars.Add("@Commento", DataType.String, new TextItem("Incasso effetti ", -1).ToString());
					pars.Add("@CommentoSpese", DataType.String, new TextItem(" ", -1).ToString());
					break;
				}
				case TipoOperazione.Insoluto:
				{
					pars.Add("@Commento", DataType.String, new TextItem("Insoluto effetti ", -1).ToString());
					pars.Add("@CommentoSpese", DataType.String, new TextItem("Addebito spese insoluto effetti ", -1).ToString());
					break;
				}
			}

			TempTable table = this.CreateTempTable<RigaTemporaneoPNdaContabilizzare>("PrimeNoteDaContabilizzare", this.GetSqlPrimeNoteDaContabilizzare(), pars);

			this.Refresh(table);
			this.AddFeedback("Preparazione Prime Note da Contabilizzare ");
			//Calcolo Spese contabilizzazione
			this.AddFeedback("Calcolo Spese contabilizzazione ");

			if (aggiornaEntita)
			{
				this.Entity.PrimeNoteDaContabilizzare = table;
			}
			else
			{
				result.Data.Add(table);
			}
		}

		protected override void ControllaSelezionati(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1} ", Entity.DocumentiDaContabilizzare.TableName, (short)TempTableColumnIsSelected.Unselected);

			// Stops at once when nothing is selected, so the per-operation checks never run on an
			// empty selection.
			if ((int)db.ExecuteScalar(sql) == 0)
			{
				messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Error));
				return;
			}

			// Acceptance has no further selection check.
			switch (this.Entity.TipoOperazione)
			{
				case TipoOperazione.Presentazione:
				{
					this.CheckPresenzaRighe(messageList);
					break;
				}
				case TipoOperazione.Incasso:
				case TipoOperazione.Insoluto:
				case TipoOperazione.Richiamo:
				{
					// Recall, collection and unpaid bills share the grouped-selection checks.
					this.CheckRateSelezionate(messageList, db);
					break;
				}
			}
		}

		/// <summary>
		/// Two checks on grouped batches: every instalment of a customer, bank and due-date group
		/// must be selected, and on portfolio accounts kept by due date one group may not hold two
		/// selected instalments with the same partita.
		/// </summary>
		private void CheckRateSelezionate(MessageList messageList, DataDB db)
		{
			DataTable dt = new DataTable();

			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT IdDistinta, DataScadenza, T.IdAnagrafica, IdBancaCliente, STDAnagrafiche.RagioneSociale, NumeroDistinta ");
			strSql.AppendFormat("FROM {0} AS T ", Entity.DocumentiDaContabilizzare.TableName);
			strSql.Append("LEFT JOIN STDAnagrafiche ON T.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
			strSql.Append("WHERE T.DistintaAccorpata = 1 And IsSelected = 1 ");
			strSql.Append("GROUP BY IdDistinta, DataScadenza, T.IdAnagrafica, IdBancaCliente, STDAnagrafiche.RagioneSociale, NumeroDistinta ");
			// Grouped batches must have every instalment of a customer, customer bank and due date
			// selected together. The posting counts such a group as one bill. Example: 3 open
			// instalments in the group but 2 selected raises the error.
			strSql.Append("HAVING COUNT(*) <>  ");
			strSql.Append("(SELECT COUNT(*) ");
			// When the correlated count finds no instalment it yields NULL, the HAVING test is
			// unknown and that group raises no error.
			strSql.Append("FROM CogScadenze WHERE T.IdDistinta = CogScadenze.IdDistinta  And T.DataScadenza = CogScadenze.DataScadenza ");
			strSql.Append("AND T.IdAnagrafica = CogScadenze.IdAnagrafica And T.IdBancaCliente = CogScadenze.IdBancaCliente AND (TipoRata = 0) ");
			strSql.Append("GROUP BY CogScadenze.IdDistinta, CogScadenze.DataScadenza, CogScadenze.IdAnagrafica, CogScadenze.IdBancaCliente) ");

			db.ExecuteRead(dt, strSql.ToString());

			if (dt.Rows.Count != 0)
			{
				foreach (DataRow row in dt.Rows)
				{
					// One error per incomplete group, naming batch, customer and due date.
					messageList.Add(new MessageItem("Per la distinta {0} non sono state selezionate tutte le scadenze del cliente {1} con data scadenza {2}", -1, MessageType.Error, row.Field<string>("NumeroDistinta").ToString(), row.Field<string>("RagioneSociale"), row.Field<DateTime>("DataScadenza").ToString(CurrentUserContext.Data(UserContext.Current))));
				}
			}

			strSql = new StringBuilder();
			// Only the group with the most selected instalments is returned. One error covers the
			// case where any customer has more than one selected instalment with the same due date
			// and partita on a portfolio account kept by due date.
			strSql.Append("SELECT TOP 1 COUNT(*) AS C, A.RagioneSociale, T.DataScadenza, S.Partita, T.NumeroDistinta ");
			strSql.AppendFormat("FROM {0} AS T ", Entity.DocumentiDaContabilizzare.TableName);
			// Inner joins limit this check to batches whose bank has a portfolio account present
			// in the plan of accounts.
			strSql.Append("INNER JOIN STDBancheDitta BD on T.IdBancaDitta = BD.IdBanca ");
			strSql.Append("INNER JOIN STDPianoDeiConti PDC on BD.CodContoPortafoglio = pdc.CodConto ");
			strSql.Append("INNER JOIN COGScadenze S ON S.IdScadenza = T.IdScadenza AND  S.NrRata =  T.NrRata ");
			strSql.Append("LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
			strSql.Append("WHERE T.IsSelected <> 0 AND PDC.GeneraScadenze = 1 ");
			strSql.Append("AND T.DistintaAccorpata = 1 ");
			strSql.Append("GROUP BY A.RagioneSociale, T.DataScadenza, S.Partita, T.NumeroDistinta ");
			strSql.Append("ORDER BY C DESC ");

			dt = new DataTable();

			db.ExecuteRead(dt, strSql.ToString());

			// A top count of 1 means no duplicates, so only counts above 1 raise the error.
			if (dt.Rows.Count > 0 && dt.Rows[0].GetField<int>("C") > 1)
			{
				messageList.Add(new MessageItem("Per la distinta {0} sono state selezionate più scadenze del cliente {1} con stessa data scadenza {3} e stessa partita {2}",
								-1, MessageType.Error, dt.Rows[0].Field<string>("NumeroDistinta").ToString(), dt.Rows[0].Field<string>("RagioneSociale"),
								dt.Rows[0].Field<string>("Partita"), dt.Rows[0].Field<DateTime>("DataScadenza").ToString(CurrentUserContext.Data(UserContext.Current))));
			}
		}

		private string GetSqlDocumentiDaContabilizzare()
		{
			if (this.Entity.TipoOperazione == TipoOperazione.Presentazione || Entity.TipoOperazione == TipoOperazione.Accettazione)
			{
				return this.GetSqlDistinteDaContabilizzare();
			}

			return this.GetSqlScadenzeDaContabilizzare();
		}

		/// <summary>
		/// Credit line figures come from a stored procedure. They are joined with LEFT JOIN, so
		/// batches of banks without figures still appear.
		/// </summary>
		private string GetSqlDistinteDaContabilizzare()
		{
			DataParameters parameters = new DataParameters();
			parameters.Add("@DataDistinta", DataType.Date, UserContext.Current.DataApplicazione);
			parameters.Add("@InternalCall", DataType.Boolean, false);

			TempTable tbl = this.CreateTempTableSP<RighePortafoglioEffetti>("Righe",
																			 "COGImpegnoPortafoglioEffetti", parameters, "Banca");

			StringBuilder strSql = new StringBuilder();

			strSql.Append("SELECT COGDistinte.IdDistinta, COGDistinte.IdBancaDitta, STDBancheDitta.Descrizione AS Banca, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, ");
			// Columns that only instalment candidates carry get fixed values, so every candidate
			// query fills the same row type.
			strSql.Append("GetDate() as DataScadenza, Cast(' ' as varchar(40)) as Cliente, ");
			strSql.AppendFormat("COGDistinte.ImportoVB, COGDistinte.DistintaAccorpata, {0}.CastellettoBanca, {0}.CastellettoLinea, {0}.DisponibileBancaPrinc, {0}.DisponibileLineaCredito, Accettazione, ", tbl.TableName);
			strSql.Append("Cast(0 as int) as IdScadenza, Cast (0 as smallint) as NrRata, StatoDistinta, Cast(0 as smallint) as StatoEffetto, COGDistinte.NumeroEffetti ");
			strSql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
			strSql.Append("FROM COGDistinte ");
			strSql.AppendFormat("LEFT JOIN {0} on COGDistinte.IdBancaDitta = {0}.IdBanca ", tbl.TableName);
			// The inner join drops batches whose bank is missing from the company bank master.
			strSql.Append("INNER JOIN STDBancheDitta ON COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca ");

			strSql.Append("WHERE COGDistinte.TipoDocumento = 25 AND COGDistinte.DataDistinta BETWEEN @DallaDataDistinta AND @AllaDataDistinta ");
			// An empty batch number bound disables that side of the filter. A bank or presentation
			// type of 0 disables those filters too.
			strSql.Append( "AND (IsNull(LEN(@DalNumeroDistinta),0)= 0 OR (IsNull(LEN(@DalNumeroDistinta),0) <> 0 AND COGDistinte.NumeroDistinta >= @DalNumeroDistinta)) ");
			strSql.Append("AND (IsNull(LEN(@AlNumeroDistinta),0)= 0 OR (IsNull(LEN(@AlNumeroDistinta),0) <> 0 AND COGDistinte.NumeroDistinta <= @AlNumeroDistinta)) ");
			strSql.Append("AND ((@BancaDitta)= 0 OR (@BancaDitta <> 0 AND COGDistinte.IdBancaDitta = @BancaDitta)) ");
			strSql.Append("AND ((@TipoPresentazione)= 0 OR (@TipoPresentazione <> 0 AND COGDistinte.TipoPresentazione = @TipoPresentazione)) ");

			// A single presentation date bound gives a one-sided range. Both bounds null leave the
			// filter off.
			if (!DBHelper.IsNullDate(Entity.DallaDataPresentazione) || !DBHelper.IsNullDate(Entity.AllaDataPresentazione))
			{
				if (!DBHelper.IsNullDate(Entity.DallaDataPresentazione) && !DBHelper.IsNullDate(Entity.AllaDataPresentazione))
				{
					strSql.Append("AND COGDistinte.DataPresentazione BETWEEN @DallaDataPresentazione AND @AllaDataPresentazione ");
				}
				else if (DBHelper.IsNullDate(Entity.DallaDataPresentazione))
				{
					strSql.Append("AND COGDistinte.DataPresentazione <= @AllaDataPresentazione ");
				}
				else
				{
					strSql.Append("AND COGDistinte.DataPresentazione >= @DallaDataPresentazione ");
				}
			}

			// Each operation lists only batches in one fixed state.
			switch (Entity.TipoOperazione)
			{
				case TipoOperazione.Presentazione:
				{
					strSql.Append("AND COGDistinte.StatoDistinta = 1 ");
					break;
				}
				case TipoOperazione.Accettazione:
				{
					strSql.Append("AND COGDistinte.StatoDistinta = 3 ");
					break;
				}
			}

			// Acceptance lists only batches of banks that handle acceptance.
			if(Entity.TipoOperazione == TipoOperazione.Accettazione)
			{
				strSql.Append("AND Accettazione <> 0 ");
			}
			
			strSql.Append("ORDER BY DataDistinta");

			return strSql.ToString();
		}

		/// <summary>
		/// Recall has its own candidate query; collection and unpaid bills share one.
		/// </summary>
		private string GetSqlScadenzeDaContabilizzare()
		{
			if (this.Entity.TipoOperazione == TipoOperazione.Richiamo)
			{
				return this.GetSqlScadenzeDaContabilizzareRichiamo();
			}
			else
			{
				return this.GetSqlScadenzeDaContabilizzareEsitazione();
			}
		}

		/// <summary>
		/// Lists open instalments of batches for collection and unpaid bills, one row per
		/// instalment, with customer and bank names joined in.
		/// </summary>
		private string GetSqlScadenzeDaContabilizzareEsitazione()
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append("SELECT COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, ");
			strSql.Append("COGScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdBancaCliente, STDBancheClienti.Descrizione as BancaCliente,");
			//Colonna Importo
			strSql.Append("((ISNULL(COGScadenzeAperture.ImportoDareVB, 0) - (ISNULL(COGScadenzeAperture.ImportoAvereVB, 0)))) AS ImportoVB,   ");
			strSql.Append("STDBancheDitta.IDBanca AS IDBancaDitta, STDBancheDitta.Descrizione as Banca, STDBancheDitta.Accettazione AS Accettazione, COGDistinte.StatoDistinta, ");
			strSql.Append("Cast(0 as money) as CastellettoBanca, Cast(0 as money) as CastellettoLinea, Cast(0 as money) as DisponibileBancaPrinc, ");
			strSql.Append("Cast(0 as money) as DisponibileLineaCredito, COGScadenzeAperture.NumeroDocumento AS NumDocEme, COGScadenzeAperture.DataDoc AS DataDocEme, ");
			strSql.Append("STDAnagrafiche.RagioneSociale as Cliente, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, COGDistinte.DistintaAccorpata, ");
			strSql.Append("CogPrimeNoteRCont.Codconto, ");
			if (Entity.GestioneInfragruppo())
			{
				strSql.Append("CASE COGScadenzeAperture.TipoAnagrafica WHEN 2 THEN STDAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as Infragruppo ");
			}
			else
			{
				strSql.Append("0 as Infragruppo ");
			}
			strSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strSql.Append("FROM COGScadenze AS COGScadenzeAperture ");
			strSql.Append("INNER JOIN COGPrimeNoteRCont On COGScadenzeAperture.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
			// Only closings with no batch or a different batch are joined. The GROUP BY lists
			// every selected column, so rows repeated by this join collapse into one per
			// instalment.
			strSql.Append("LEFT OUTER JOIN COGScadenze AS COGScadenzeChiusure ON ((COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeChiusure.TipoAnagrafica = 1 ");
			strSql.Append("AND COGScadenzeAperture.IdScadenza = COGScadenzeChiusure.LinkApertura AND COGScadenzeAperture.NrRata  = COGScadenzeChiusure.RataApertura) ");
			strSql.Append("AND (COGScadenzeChiusure.IDDistinta IS NULL OR COGScadenzeChiusure.IDDistinta <> COGScadenzeAperture.IDDistinta)) ");
			strSql.Append("LEFT OUTER JOIN STDAnagrafiche ON COGScadenzeAperture.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
			strSql.Append("LEFT OUTER JOIN COGDistinte ON COGScadenzeAperture.IdDistinta = COGDistinte.IdDistinta ");	
			strSql.Append("LEFT OUTER JOIN STDBancheDitta ON COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca ");
			strSql.Append("LEFT OUTER JOIN STDBancheClienti ON COGScadenzeAperture.IdBancaCliente = STDBancheClienti.IdBanca And COGScadenzeAperture.IdAnagrafica = STDBancheClienti.IdAnagrafica ");
			if (Entity.GestioneInfragruppo())
			{
				strSql.Append("LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
				strSql.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
			}
			strSql.Append("WHERE ((@BancaDitta)= 0 OR (@BancaDitta <> 0 AND COGDistinte.IdBancaDitta = @BancaDitta)) ");

			if (!DBHelper.IsNullDate(Entity.DallaDataScadenza) || !DBHelper.IsNullDate(Entity.AllaDataScadenza))
			{
				if (!DBHelper.IsNullDate(Entity.DallaDataScadenza) && !DBHelper.IsNullDate(Entity.AllaDataScadenza))
				{
					strSql.Append("AND COGScadenzeAperture.DataScadenza BETWEEN @DallaDataScadenza AND @AllaDataScadenza ");
				}
				else if (DBHelper.IsNullDate(Entity.DallaDataScadenza))
				{
					strSql.Append("AND COGScadenzeAperture.DataScadenza <= @AllaDataScadenza ");
				}
				else
				{
					strSql.Append("AND COGScadenzeAperture.DataScadenza >= @DallaDataScadenza ");
				}
			}

			if (!DBHelper.IsNullDate(Entity.DallaDataPresentazione) || !DBHelper.IsNullDate(Entity.AllaDataPresentazione))
			{
				if (!DBHelper.IsNullDate(Entity.DallaDataPresentazione) && !DBHelper.IsNullDate(Entity.AllaDataPresentazione))
				{
					strSql.Append("AND COGDistinte.DataPresentazione BETWEEN @DallaDataPresentazione AND @AllaDataPresentazione ");
				}
				else if (DBHelper.IsNullDate(Entity.DallaDataPresentazione))
				{
					strSql.Append("AND COGDistinte.DataPresentazione <= @AllaDataPresentazione ");
				}
				else
				{
					strSql.Append("AND COGDistinte.DataPresentazione >= @DallaDataPresentazione ");
				}
			}
			strSql.Append("AND DataDistinta BETWEEN @DallaDataDistinta AND @AllaDataDistinta AND ((@TipoPresentazione)= 0 OR (@TipoPresentazione <> 0 AND COGDistinte.TipoPresentazione = @TipoPresentazione)) ");
			strSql.Append("AND (IsNull(LEN(@DalNumeroDistinta),0)= 0 OR (IsNull(LEN(@DalNumeroDistinta),0) <> 0 AND NumeroDistinta >= @DalNumeroDistinta)) ");
			strSql.Append("AND (IsNull(LEN(@AlNumeroDistinta),0)= 0 OR (IsNull(LEN(@AlNumeroDistinta),0) <> 0 AND NumeroDistinta <= @AlNumeroDistinta)) ");
			// Only instalments tied to a batch qualify.
			strSql.Append("AND Not COGScadenzeAperture.IDDistinta Is Null AND COGDistinte.TipoDocumento = 25 ");

			// The operation, the chosen instalment state and the bank's acceptance flag together
			// decide which instalment and batch states qualify; the bank-dependent batch-state
			// test recurs in each branch.
			strSql.Append("AND ((@TipoOperazione = 3 AND COGScadenzeAperture.StatoEffetto = 1 AND ((STDBancheDitta.Accettazione = 0 AND StatoDistinta = 3) OR (STDBancheDitta.Accettazione <> 0 AND StatoDistinta = 4))) ");
			strSql.Append("OR (@TipoOperazione = 4 AND ((@StatoEffetto = 0 AND (COGScadenzeAperture.StatoEffetto = 2 OR (COGScadenzeAperture.StatoEffetto = 1 AND ((STDBancheDitta.Accettazione = 0 AND StatoDistinta = 3) OR (STDBancheDitta.Accettazione <> 0 AND StatoDistinta = 4))))) ");
			strSql.Append("OR (@StatoEffetto <> 0 AND COGScadenzeAperture.StatoEffetto = @StatoEffetto) AND (@StatoEffetto = 2 OR (@StatoEffetto = 1 AND ((STDBancheDitta.Accettazione = 0 AND StatoDistinta = 3) OR (STDBancheDitta.Accettazione <> 0 AND StatoDistinta = 4))))))) ");
			// An anagraphic id of 0 disables the customer filter.
			strSql.Append("AND (@Idanagrafica = 0 OR (@IdAnagrafica <> 0 AND COGScadenzeAperture.IdAnagrafica = @IdAnagrafica)) ");

			strSql.Append("GROUP BY COGScadenzeAperture.NumeroDocumento, COGScadenzeAperture.DataDoc, COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, ");
			strSql.Append("COGScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdBancaCliente, COGScadenzeAperture.ImportoDareVB, COGScadenzeAperture.ImportoAvereVB, ");
			strSql.Append("STDBancheDitta.IDBanca, STDBancheDitta.Descrizione, STDBancheDitta.Accettazione,	COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, ");
			strSql.Append("COGDistinte.DistintaAccorpata, COGDistinte.StatoDistinta, STDAnagrafiche.RagioneSociale, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, ");
			strSql.Append("COGPrimeNoteRCont.CodConto, STDBancheClienti.Descrizione ");
			if (Entity.GestioneInfragruppo())
			{
				strSql.Append(", COGScadenzeAperture.TipoAnagrafica, STDAnagraficaClienti.Infragruppo, STDAnagraficaFornitori.Infragruppo ");
			}
			
			// Candidates are shown by due date, then customer, then batch date and number.
			strSql.Append("ORDER BY COGScadenzeAperture.DataScadenza, Cliente, COGDistinte.DataDistinta, COGDistinte.NumeroDistinta");

			return strSql.ToString();
		}

		/// <summary>
		/// Lists the open instalments of bill batches that can still be recalled, one row per
		/// instalment.
		/// </summary>
		private string GetSqlScadenzeDaContabilizzareRichiamo()
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append("SELECT COGDistinte.IdDistinta, COGDistinte.IdBancaDitta, STDBancheDitta.Descrizione as Banca, STDBancheClienti.Descrizione as BancaCliente, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, ");
			strSql.Append("CogScadenze.DataScadenza, CogScadenze.StatoEffetto, STDAnagrafiche.RagioneSociale as Cliente, ");
			strSql.Append("(CogScadenze.ImportoDareVB - CogScadenze.ImportoAvereVB) as ImportoVB, DistintaAccorpata, Cast(0 as money) as CastellettoBanca, ");
			strSql.Append("Cast(0 as money) as CastellettoLinea, Cast(0 as money) as DisponibileBancaPrinc, Cast(0 as money) as DisponibileLineaCredito,  ");
			strSql.Append("Cast(0 as bit) as Accettazione, CogScadenze.IdScadenza, CogScadenze.NrRata, StatoDistinta, CogScadenze.IdAnagrafica, CogScadenze.IdBancaCliente, ");
			strSql.Append("COGPrimeNoteRCont.CodConto, COGScadenze.NumeroDocumento AS NumDocEme, ");
			strSql.Append("COGScadenze.DataDoc AS DataDocEme, ");
			if (Entity.GestioneInfragruppo())
			{
				strSql.Append("CASE COGScadenze.TipoAnagrafica WHEN 2 THEN STDAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as Infragruppo ");
			}
			else
			{
				strSql.Append("0 as Infragruppo ");
			}

			strSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strSql.Append("FROM COGDistinte ");
			strSql.Append("INNER JOIN STDBancheDitta ON COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca ");
			// A LEFT JOIN in form only: the WHERE tests on CogScadenze columns drop batches
			// without instalments.
			strSql.Append("LEFT JOIN CogScadenze ON CogScadenze.IdDistinta = CogDistinte.IdDistinta ");
			strSql.Append("LEFT JOIN COGPrimeNoteRCont On COGScadenze.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
			strSql.Append("LEFT JOIN STDAnagrafiche ON CogScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
			strSql.Append("LEFT JOIN STDBancheClienti ON COGScadenze.IdBancaCliente = STDBancheClienti.IdBanca AND COGScadenze.IdAnagrafica = STDBancheClienti.IdAnagrafica ");
			if (Entity.GestioneInfragruppo())
			{
				strSql.Append("LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
				strSql.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
			}
			strSql.Append("WHERE COGDistinte.TipoDocumento = 25 AND CogScadenze.TipoRata = 0 AND CogScadenze.StatoEffetto <> 4 AND CogScadenze.StatoEffetto <> 3 ");
			strSql.Append("AND COGDistinte.DataDistinta BETWEEN @DallaDataDistinta AND @AllaDataDistinta ");
			strSql.Append("AND (IsNull(LEN(@DalNumeroDistinta),0)= 0 OR (IsNull(LEN(@DalNumeroDistinta),0) <> 0 AND COGDistinte.NumeroDistinta >= @DalNumeroDistinta)) ");
			strSql.Append("AND (IsNull(LEN(@AlNumeroDistinta),0)= 0 OR (IsNull(LEN(@AlNumeroDistinta),0) <> 0 AND COGDistinte.NumeroDistinta <= @AlNumeroDistinta)) ");
			strSql.Append("AND ((@BancaDitta)= 0 OR (@BancaDitta <> 0 AND COGDistinte.IdBancaDitta = @BancaDitta)) ");
			strSql.Append("AND ((@TipoPresentazione)= 0 OR (@TipoPresentazione <> 0 AND COGDistinte.TipoPresentazione = @TipoPresentazione)) ");
			strSql.Append("AND (@Idanagrafica = 0 OR (@IdAnagrafica <> 0 AND COGScadenze.IdAnagrafica = @IdAnagrafica)) ");

			if (!DBHelper.IsNullDate(Entity.DallaDataScadenza) || !DBHelper.IsNullDate(Entity.AllaDataScadenza))
			{
				if (!DBHelper.IsNullDate(Entity.DallaDataScadenza) && !DBHelper.IsNullDate(Entity.AllaDataScadenza))
				{
					strSql.Append("AND COGScadenze.DataScadenza BETWEEN @DallaDataScadenza AND @AllaDataScadenza ");
				}
				else if (DBHelper.IsNullDate(Entity.DallaDataScadenza))
				{
					strSql.Append("AND COGScadenze.DataScadenza <= @AllaDataScadenza ");
				}
				else
				{
					strSql.Append("AND COGScadenze.DataScadenza >= @DallaDataScadenza ");
				}
			}

			if (!DBHelper.IsNullDate(Entity.DallaDataPresentazione) || !DBHelper.IsNullDate(Entity.AllaDataPresentazione))
			{
				if (!DBHelper.IsNullDate(Entity.DallaDataPresentazione) && !DBHelper.IsNullDate(Entity.AllaDataPresentazione))
				{
					strSql.Append("AND COGDistinte.DataPresentazione BETWEEN @DallaDataPresentazione AND @AllaDataPresentazione ");
				}
				else if (DBHelper.IsNullDate(Entity.DallaDataPresentazione))
				{
					strSql.Append("AND COGDistinte.DataPresentazione <= @AllaDataPresentazione ");
				}
				else
				{
					strSql.Append("AND COGDistinte.DataPresentazione >= @DallaDataPresentazione ");
				}
			}
			// Recall offers only instalments due on or after the application date.
			strSql.Append("AND CogScadenze.DataScadenza >= @DataApplicazione ");
			strSql.Append("AND CogScadenze.StatoEffetto <> 0 ");
			strSql.Append("AND ((@TipoPresentazione = 0 OR (@TipoPresentazione = 1 AND COGDistinte.TipoPresentazione = 1 AND (COGDistinte.StatoDistinta = 3 OR COGDistinte.StatoDistinta = 4) ");
			strSql.Append("AND CogScadenze.StatoEffetto = 1)) ");
			strSql.Append("OR (@TipoPresentazione= 0 OR (@TipoPresentazione = 2 AND COGDistinte.TipoPresentazione = 2 AND (@StatoEffetto = 0 OR (@StatoEffetto = 2 AND CogScadenze.StatoEffetto = 2 AND COGDistinte.StatoDistinta = 5) ");
			strSql.Append("OR (@StatoEffetto = 1 AND COGScadenze.StatoEffetto = 1 AND COGDistinte.StatoDistinta = 3))))) ");
			strSql.Append("ORDER BY CogScadenze.DataScadenza");

			return strSql.ToString();
		}

		/// <summary>
		/// Rebuilds the candidate list from the filters. The number bounds go through CodBetween,
		/// whose first and second entries become the from and to parameters.
		/// </summary>
		private void Refresh(ResultEntity result)
		{
			// Rebuilds the candidate table from the filters and stores it on the entity, replacing
			// any earlier one.
			if (Entity.DocumentiDaContabilizzare != null)
				DropTempTable(Entity.DocumentiDaContabilizzare);

			DataParameters pars = new DataParameters();

			List<String> lisNumDist = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.DalNumeroDistinta,
									  this.Entity.AlNumeroDistinta, (int)this.Entity.GetStringLenFromAttribute("DalNumeroDistinta"), true, "COGDistinte", "NumeroDistinta");

			pars.Add("@TipoOperazione", DataType.Int, Entity.TipoOperazione);
			pars.Add("@DallaDataDistinta", DataType.Date, Entity.DallaDataDistinta);
			pars.Add("@AllaDataDistinta", DataType.Date, Entity.AllaDataDistinta);
			pars.Add("@DalNumeroDistinta", DataType.String, lisNumDist[0]);
			pars.Add("@AlNumeroDistinta", DataType.String, lisNumDist[1]);
			pars.Add("@BancaDitta", DataType.Int, Entity.BancaDitta);
			pars.Add("@TipoPresentazione", DataType.Int, Entity.TipoPresentazione);
			pars.Add("@DallaDataPresentazione", DataType.Date, Entity.DallaDataPresentazione);
			pars.Add("@AllaDataPresentazione", DataType.Date, Entity.AllaDataPresentazione);
			pars.Add("@StatoEffetto", DataType.Int, Entity.StatoEffetto);
			pars.Add("@DallaDataScadenza", DataType.Date, Entity.DallaDataScadenza);
			pars.Add("@AllaDataScadenza", DataType.Date, Entity.AllaDataScadenza);
			pars.Add("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica);
			pars.Add("@DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione);

			TempTable tbl = CreateTempTable<RigaTemporaneoDistinteEffettiDaContabilizzare>("DocumentiDaContabilizzare",
							GetSqlDocumentiDaContabilizzare(), pars);

			// An empty result is reported as an error, but the table is still stored and returned.
			if (tbl.IsEmpty)
			{
				result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Error));
			}
			this.Refresh(tbl);
			result.Data.Add(tbl);

			Entity.DocumentiDaContabilizzare = tbl;
		}

		/// <summary>
		/// Adds the selection filter on the SS alias to the base WHERE clause.
		/// </summary>
		protected override StringBuilder SqlWhere()
		{
			StringBuilder strSql = base.SqlWhere();
			strSql.Append("AND SS.IsSelected = @selected ");

			return strSql;
		}

		/// <summary>
		/// The first state starts with a running total of 0.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{
			ResultEntity result = new ResultEntity();

			result.Data.Add("TotaleRighe", 0m);

			return result;
		}

		/// <summary>
		/// From Filtri this runs the whole chain in order: load candidates, select all, prepare
		/// heads, select all heads, then post for real (no check list).
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			ResultEntity result = new ResultEntity();

			// Each state runs only the steps still missing, so the chain ends in a real posting
			// from any of the three states.
			switch (Entity.CurrentState)
			{
				case "Filtri":
				{
					this.Refresh(result);
					this.SelezionaDocumenti();
					this.PreparaCont(result, true);
					this.SelezionaCont();
					this.EseguiCont(result, false);

					break;
				}
				// From Selezione the user's own candidate selection is kept; the heads are
				// prepared and posted without selecting them first.
				case "Selezione":
				{
					this.PreparaCont(result, true);
					this.EseguiCont(result, false);

					break;
				}
				// From Simulazione the check list is skipped and posting runs for real.
				case "Simulazione":
				{
					this.EseguiCont(result, false);
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Each state runs one step, and the next call moves on from there.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			ResultEntity result = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Filtri":
				{
					this.Refresh(result);
					break;
				}
				// The prepared heads are returned for review instead of being kept on the entity.
				case "Selezione":
				{
					this.PreparaCont(result, false);
					break;
				}
				case "Simulazione":
				{
					// Simulazione runs as a check list: outcomes are recorded but nothing is
					// saved. ListaControllo then performs the real posting.
					this.EseguiCont(result, true);
					break;
				}
				case "ListaControllo":
				{
					// ListaControllo posts for real, with no check list.
					this.EseguiCont(result, false);
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Stepping back from Selezione resets the running total to 0.
		/// </summary>
		protected override ResultEntity ToPreviousState()
		{
			ResultEntity result = new ResultEntity();

			if (Entity.CurrentState == "Selezione")
			{
				result.Data.Add("TotaleRighe", 0m);
			}

			return result;
		}

		/// <summary>
		/// The base call applies the selection first, so the sum reads the updated IsSelected. Null
		/// amounts count as 0.
		/// </summary>
		protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
		{
			base.OnSelectAll(selected, pagedData1N);

			decimal totaleRighe = 0;
			ResultEntity result = new ResultEntity();
			DataDB db = DataDBFactory.DBCreate();

			if (selected)
			{
				// Sums only rows marked selected, reading the table named by the paged data.
				totaleRighe = db.ExecuteScalar<decimal>(string.Format("SELECT SUM(ISNULL(ImportoVB, 0)) from {0} WHERE IsSelected = {1}", pagedData1N.TableName, (int)TempTableColumnIsSelected.Selected));
			}
			else
			{
				totaleRighe = 0;
			}
			result.Data.Add("TotaleRighe", totaleRighe);

			return result;
		}

		/// <summary>
		/// Marks every prepared head as selected. Used only in the one-step path, where the user
		/// makes no choice.
		/// </summary>
		private void SelezionaCont()
		{
			// Marks every prepared head selected, with no filter.
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("UPDATE {0} ", Entity.PrimeNoteDaContabilizzare.TableName);
			sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.PrimeNoteDaContabilizzare.TableName);

			db.ExecuteCommand(sql.ToString());
		}

		/// <summary>
		/// Marks every candidate selected, so the one-step path posts everything the filters found.
		/// </summary>
		private void SelezionaDocumenti()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("UPDATE {0} ", Entity.DocumentiDaContabilizzare.TableName);
			sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.DocumentiDaContabilizzare.TableName);

			db.ExecuteCommand(sql.ToString());
		}
		#endregion
	}
}
