/*
 * Runs a multi-step wizard that deletes reminders (solleciti) and their rows and details. Refresh
 * loads the reminders matching the filters into a master/slave pair of temporary tables.
 * PreparaCancellazione copies the selected ones into a further temporary table.
 * EseguiCancellazione checks each selected reminder with OkCancellaSolleciti and either records
 * the outcome only (simulation) or deletes it in its own transaction, then updates the customer
 * record. All steps share state through the temporary tables kept on the entity, so each step
 * expects the earlier ones to have filled them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Solleciti
{
	/// <summary>
	/// Wizard engine whose state names ("Filtri", "Selezione", "Simulazione", "ListaControllo")
	/// decide which step runs on each forward or jump-to-end move.
	/// </summary>
	public class CancellazioneSollecitiEngine : WizardEngineBase
	{
		protected CancellazioneSollecitiEngine(string itemName) :
			base(itemName)
		{
		}

		/// <summary>
		/// Typed view of the base entity; the cast fails if the base class was given a different
		/// entity type.
		/// </summary>
		protected CancellazioneSollecitiEntity Entity
		{
			get { return (CancellazioneSollecitiEntity)mEntity; }
		}

		/// <summary>
		/// After the base read, clears the Area and CategoriaCliente filters and sets
		/// WarningBloccanti on, so each new run starts from these defaults.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			base.Read();

			Entity.Area = string.Empty;
			Entity.CategoriaCliente = string.Empty;
			Entity.WarningBloccanti = true;

			return Entity;
		}

		/// <summary>
		/// Checks only in the "Selezione" state and only for Add or Copy operations; every other
		/// state or operation passes with no messages.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			if (mEntity.CurrentState == "Selezione")
			{
				if (operation == WizardOperation.Add || operation == WizardOperation.Copy)
				{
					ControllaSelezionati(messageList);
				}
			}
		}

		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Jumps straight to the end from any state, running every step not yet done so that the
		/// deletion is real (not simulated) in each case.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			var result = new ResultEntity();

			switch (mEntity.CurrentState)
			{
				// From the filter page, the row selection is skipped and every loaded reminder is
				// marked as selected before preparing and deleting.
				case "Filtri":
					{
						Refresh(result);

						// Only errors stop here; the empty-filter warning added by Refresh does
						// not.
						if (result.MessageList.HasErrors)
							return result;

						SelezionaSolleciti();

						PreparaCancellazione(result);

						// The result is replaced, so the caller gets only the tables produced by
						// the deletion and not the intermediate ones.
						result = new ResultEntity();
						EseguiCancellazione(result, false);
					}
					break;
				case "Selezione":
					{
						PreparaCancellazione(result);

						EseguiCancellazione(result, false);
					}
					break;
				// Both later states already have the prepared table, so only the deletion remains.
				case "Simulazione":
				case "ListaControllo":
					{
						EseguiCancellazione(result, false);
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// Each forward move runs the work for the page being left: loading, preparing, then either
		/// a check-only run or the real deletion.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			var result = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Filtri":
					{
						Refresh(result);
					}
					break;
				case "Selezione":
					{
						PreparaCancellazione(result);
					}
					break;
				// Passing true records positive and negative outcomes without deleting anything.
				case "Simulazione":
					{
						EseguiCancellazione(result, true);
					}
					break;
				case "ListaControllo":
					{
						EseguiCancellazione(result, false);
					}
					break;
			}

			return result;
		}

		protected override ResultEntity ToPreviousState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Sets IsSelected to 1 on every row of the master temporary table, since the UPDATE has no
		/// WHERE clause.
		/// </summary>
		private void SelezionaSolleciti()
		{
			var db = DataDBFactory.DBCreate();
			var strb = new StringBuilder();

			// nella tabella temporanea CancellazioneSolleciti salviamo gli ID selezione nella colonna IsSelected
			strb.AppendFormat("UPDATE {0} ", Entity.RigheSollecitiEffettuati.Master.TableName);
			strb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.RigheSollecitiEffettuati.Master.TableName);

			db.ExecuteCommand(strb.ToString());
		}

		/// <summary>
		/// Counts the rows whose IsSelected differs from Unselected; a count of zero adds a warning
		/// asking the user to select at least one row.
		/// </summary>
		private void ControllaSelezionati(MessageList messageList)
		{
			var db = DataDBFactory.DBCreate();
			var sql = string.Format(
				"SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1} ",
				Entity.RigheSollecitiEffettuati.Master.TableName,
				(short)(TempTableColumnIsSelected.Unselected));

			var i = (int)(db.ExecuteScalar(sql, (DataParameters)null));
			if (i == 0)
				messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
		}


		/// <summary>
		/// Rebuilds the master/slave temporary tables from COGSollecitiEffettuati using the
		/// "Filtri" parameters, with master rows linked to slave rows by IdSollecito.
		/// </summary>
		private void Refresh(ResultEntity result)
		{
			// se gia' esiste la tabella temporanea allora viene cancellata (capita se l'utente torna indietro per cambiare il range dei dati)
			if (Entity.RigheSollecitiEffettuati != null)
			{
				// Both halves are dropped before being recreated so that going back and changing
				// the filters does not leave stale tables.
				DropTempTable(Entity.RigheSollecitiEffettuati.Master);
				DropTempTable(Entity.RigheSollecitiEffettuati.Slave);
			}

			var parameters = Entity.GetDataParameters("Filtri");
			var relTable1N = new PropertyRelation("IdSollecito", "IdSollecito", DataType.Int);
			
			// The two order strings sort master and slave rows by most recent DataInvio first.
			var t = CreateTempTable1NSP<RigaSollecitiEffettuati, RigaSollecitiDaEliminare>(
				"RigheSollecitiEffettuati", "COGSollecitiEffettuati", parameters, relTable1N, "DataInvio DESC, IdSollecito DESC", "DataInvio DESC, RagioneSociale, IdAnagrafica");

			// An empty result only adds a warning; the table is still stored and returned.
			if (t.Master.IsEmpty)
			{
				result.MessageList.Add(new MessageItem("Non ci sono dati che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
			}

			result.Data.Add(t);
			Entity.RigheSollecitiEffettuati = t;

		}

		/// <summary>
		/// Copies the selected master rows, joined to their slave rows, into a new temporary table
		/// that later steps read as the list of reminders to delete.
		/// </summary>
		private void PreparaCancellazione(ResultEntity result)
		{
			// se gia' esiste la tabella temporanea allora viene cancellata (capita se l'utente torna indietro per cambiare il range dei dati)
			if (Entity.RigheSollecitiDaEliminare != null)
			{
				DropTempTable(Entity.RigheSollecitiDaEliminare);
			}

			// vengono prelevati solo gli elementi selezionati
			var param = new DataParameters();
			// Value compared against IsSelected by the WHERE clause of GetSqlSelezionati.
			param.Add(new DataParameter("@IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

			var t = CreateTempTable<RigaSollecitiDaEliminare>("RigheSollecitiDaEliminare", GetSqlSelezionati(), param);
			Refresh(t);

			result.Data.Add(t);
			Entity.RigheSollecitiDaEliminare = t;
		}

		/// <summary>
		/// SELECT ... INTO that builds the prepared table; it reads the tables created by Refresh,
		/// so Refresh must have run first.
		/// </summary>
		private string GetSqlSelezionati()
		{
			var strb = new StringBuilder();

			//Query per prendere le righe selezionate del wizard dalla tabella temporanea
			strb.Clear();
			strb.Append("SELECT  T.IdSollecito, R.RagioneSociale, R.CodDivisa, R.ImportoScaduto, R.ImportoScadutoVB, ");
			strb.Append("R.ImportoSollecitato, R.ImportoSollecitatoVB, R.TipoSollecito, R.DescrizioneSollecito, R.IdAnagrafica, T.DataInvio, T.DataEstrattoConto ");
			strb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strb.AppendFormat("FROM {0} T ", Entity.RigheSollecitiEffettuati.Master.TableName);
			strb.AppendFormat("INNER JOIN {0} R ", Entity.RigheSollecitiEffettuati.Slave.TableName);
			strb.Append("ON T.IdSollecito = R.IdSollecito ");
			strb.AppendFormat("WHERE T.IsSelected <> @IsSelectedUnSelected ");

			return strb.ToString();
		}

		/// <summary>
		/// The WHERE 0 = 1 clause copies only the column layout, giving an empty table for the
		/// failure messages of each reminder.
		/// </summary>
		private string GetSqlErrori()
		{
			var strb = new StringBuilder();

			// creo la tabella per ogni sollecito per inserire l'esito negativo
			strb.Append("SELECT IdSollecito, REPLICATE(100, '') AS Messaggio, CAST( 0 AS INT ) AS TipoErrore ");
			strb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strb.AppendFormat("FROM COGSollecitiTeste WHERE 0 = 1 ");

			return strb.ToString();
		}

		/// <summary>
		/// Creates an empty table shaped like the prepared rows, used for both positive and
		/// negative outcome lists.
		/// </summary>
		private string GetSqlSolleciti()
		{
			var strb = new StringBuilder();

			//Query per prendere dalla tabella temporanea solo alcune colonne, necessarie per l'esito delle operazioni
			// Creo le tabelle per l'esito positivo
			strb.Append("SELECT IdSollecito, RagioneSociale, DataInvio, TipoSollecito, DescrizioneSollecito, DataEstrattoConto ");
			strb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strb.AppendFormat("FROM {0} ", Entity.RigheSollecitiDaEliminare.TableName);
			strb.Append("WHERE 0 = 1 ");

			return strb.ToString();
		}

		/// <summary>
		/// Creates an empty table with the detail key columns; OkCancellaSolleciti fills it with
		/// the details that may be deleted.
		/// </summary>
		private string GetSqlDaCancellare()
		{
			var strb = new StringBuilder();

			//Query per prendere dalla tabella temporanea solo alcune colonne, necessarie per la cancellazione
			strb.Append("SELECT IdSollecito, IdAnagrafica, CodDivisa, IdScadenza, NrRata, TipoSollecito ");
			strb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strb.Append("FROM CogSollecitiDettagli ");
			strb.Append("WHERE 0 = 1 ");

			return strb.ToString();
		}

		/// <summary>
		/// Inserts one reminder's summary into the given outcome table, which may be the positive
		/// table or the master of the negative pair.
		/// </summary>
		private void AggiornaEsito(TempTable tblDaAggiornare, RigaSollecitiDaEliminare riga, DataDB db)
		{
			var param = new DataParameters();
			param.Add(new DataParameter("@IdSollecito", DataType.Int, riga.IdSollecito));
			param.Add(new DataParameter("@RagioneSociale", DataType.String, riga.RagioneSociale));
			param.Add(new DataParameter("@DataInvio", DataType.Date, riga.DataInvio));
			param.Add(new DataParameter("@TipoSollecito", DataType.Int, riga.TipoSollecito));
			param.Add(new DataParameter("@DescrizioneSollecito", DataType.String, riga.DescrizioneSollecito));
			param.Add(new DataParameter("@DataEstrattoConto", DataType.Date, riga.DataEstrattoConto));

			var strb = new StringBuilder();
			strb.AppendFormat("INSERT INTO {0}", tblDaAggiornare.TableName);
			strb.Append(" (IdSollecito, RagioneSociale, Datainvio, TipoSollecito, DescrizioneSollecito, DataEstrattoConto) ");
			strb.Append("VALUES (@IdSollecito, @RagioneSociale, @DataInvio, @TipoSollecito, @DescrizioneSollecito, @DataEstrattoConto)");
			db.ExecuteCommand(strb.ToString(), param);
		}

		/// <summary>
		/// Adds one failure message for a reminder to the slave of the negative pair, linked to the
		/// master row by IdSollecito.
		/// </summary>
		private void AggiornaEsitoNegativo(TempTable tblEsitoNegativo, int idSollecito, string messaggio, MessageType tipoErrore, DataDB db)
		{
			var param = new DataParameters();
			param.Add(new DataParameter("@IdSollecito", DataType.Int, idSollecito));
			param.Add(new DataParameter("@Messaggio", DataType.String, messaggio));
			param.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));

			var strb = new StringBuilder();
			strb.AppendFormat("INSERT INTO {0}", tblEsitoNegativo.TableName);
			strb.Append(" (IdSollecito,  Messaggio, TipoErrore) ");
			strb.Append("VALUES (@IdSollecito, @Messaggio, @TipoErrore)");
			db.ExecuteCommand(strb.ToString(), param);
		}

		/// <summary>
		/// When listaControllo is true it only sorts reminders into positive and negative outcomes;
		/// when false it also deletes each reminder that passes the check.
		/// </summary>
		private void EseguiCancellazione(ResultEntity result, bool listaControllo)
		{
			// se gia' esiste la tabella temporanea allora viene cancellata (capita se l'utente torna indietro e poi ripassa oltre)
			if (Entity.RigheSollecitiEliminati != null)
			{
				DropTempTable(Entity.RigheSollecitiEliminati);
			}

			if (Entity.EsitoNegativo != null)
			{
				DropTempTable(Entity.EsitoNegativo.Master);
				DropTempTable(Entity.EsitoNegativo.Slave);
			}

			var relTable1N = new PropertyRelation("IdSollecito", "IdSollecito", DataType.Int);
			// Fresh outcome tables are built on every run, so repeated passes do not add rows to
			// earlier results.
			var tEsitoPositivo = CreateTempTable<RigaSollecitiDaEliminare>(
				"RigheSollecitiEliminati",
				GetSqlSolleciti());

			var tEsitoNegativo = CreateTempTable1N<RigaSollecitiDaEliminare, RigaSollecitoEsitoNegativo>(
				"EsitoNegativo",
				GetSqlSolleciti(),
				GetSqlErrori(),
				relTable1N);

			var tDaCancellare = CreateTempTable<RigaSollecitiDaEliminare>("DaCancellare", GetSqlDaCancellare());

			var db = DataDBFactory.DBCreate();

			var lstErrori = new MessageList();
			// Reads every prepared row at once; the same list is passed to each check so reminders
			// in the selection can be recognised.
			var righe = db.ExecuteRead<List<RigaSollecitiDaEliminare>>("SELECT * FROM " + Entity.RigheSollecitiDaEliminare.TableName);
			if (righe.Count > 0)
			{
				foreach (var riga in righe)
				{
					lstErrori.Clear();

					//Blocchi di controllo
					lstErrori = OkCancellaSolleciti(riga, tDaCancellare.TableName, righe);
					// The check has already been run and, if it passed, has already added this
					// reminder's details to the deletion table in both modes.
					if (listaControllo)
					{
						if ((lstErrori == null) || (lstErrori.Count == 0))
						{
							AggiornaEsito(tEsitoPositivo, riga, db);
						}
						else
						{
							AggiornaEsito(tEsitoNegativo.Master, riga, db);

							for (var i = 0; i < lstErrori.Count; i++)
							{
								AggiornaEsitoNegativo(
									tEsitoNegativo.Slave,
									riga.IdSollecito,
									lstErrori[i].Text,
									lstErrori[i].Type,
									db);
							}
						}
					}
					else
					{
						if ((lstErrori == null) || (lstErrori.Count == 0))
						{
							// Cancellazione fisica dei Solleciti
							try
							{
								// Each reminder is committed in its own transaction, so reminders
								// committed before a failure stay deleted.
								db.Open();
								db.BeginTransaction();

								// Deletes the details first, because the row and head deletions
								// remove only records that have no remaining children.
								CancellaSolleciti(db, tDaCancellare.TableName);
								AggiornaTipoSollecito(db, tDaCancellare.TableName);
								AggiornaDataSollecitoSuAnagrafica(db, tDaCancellare.TableName);

								db.CommitTransaction();

								// The positive outcome is recorded only after the commit succeeds.
								AggiornaEsito(tEsitoPositivo, riga, db);
							}
							catch
							{
								// in caso di errore eseguo il rollback
								db.RollbackTransaction();
								// The exception is rethrown after the rollback, so the loop stops
								// and no outcome tables are returned.
								throw;
							}
							finally
							{
								db.Close();
							}
						}
						else
						{
							AggiornaEsito(tEsitoNegativo.Master, riga, db);

							for (var i = 0; i < lstErrori.Count; i++)
							{
								AggiornaEsitoNegativo(
									tEsitoNegativo.Slave,
									riga.IdSollecito,
									lstErrori[i].Text,
									lstErrori[i].Type,
									db);
							}
						}
					}
				}
			}

			Refresh(tEsitoPositivo);
			Refresh(tEsitoNegativo);

			result.Data.Add(tEsitoPositivo);
			result.Data.Add(tEsitoNegativo);
		}

		/// <summary>
		/// Sets each affected customer's TipoUltimoSollecito to the highest TipoSollecito among
		/// their remaining reminder rows.
		/// </summary>
		private void AggiornaTipoSollecito(DataDB db, string tblDaCancellare)
		{
			// viene aggiornato il tipo ultimo sollecito inserito sulla scheda anagrafica
			var strb = new StringBuilder();

			strb.Append("UPDATE A ");
			strb.Append("SET A.TipoUltimoSollecito = T.TipoSollecito ");
			strb.Append("FROM STDAnagraficaClienti  A ");
			// With no rows left, the LEFT JOIN gives NULL and ISNULL makes the type 0; for
			// example, a customer whose only reminder was just deleted gets type 0.
			strb.Append("INNER JOIN ( SELECT ISNULL( MAX( COGSollecitiRighe.TipoSollecito ), 0 ) AS TipoSollecito, R.IdAnagrafica ");
			strb.AppendFormat("FROM {0} AS R ", tblDaCancellare);
			strb.Append("LEFT OUTER JOIN COGSollecitiRighe ON  R.IdAnagrafica = COGSollecitiRighe.IdAnagrafica ");
			strb.Append("GROUP BY R.IdAnagrafica ) AS T ");
			strb.Append("ON A.IdAnagrafica =  T.IdAnagrafica ");

			db.ExecuteCommand(strb.ToString());
		}

		/// <summary>
		/// Sets each affected customer's DataUltimoSollecito to the latest DataInvio among their
		/// remaining reminder heads; with none left the MAX is NULL.
		/// </summary>
		private void AggiornaDataSollecitoSuAnagrafica(DataDB db, string tblDaCancellare)
		{
			// viene aggiornata la data ultimo sollecito inserito sulla scheda anagrafica
			var strb = new StringBuilder();
			strb.Append("UPDATE A ");
			strb.Append("SET A.DataUltimoSollecito = T.DataInvio ");
			strb.Append("FROM STDAnagraficaClienti  A ");
			strb.Append("INNER JOIN ( SELECT MAX( COGSollecitiTeste.DataInvio ) AS DataInvio, R.IdAnagrafica ");
			strb.AppendFormat("FROM {0} AS R ", tblDaCancellare);
			strb.Append("LEFT OUTER JOIN COGSollecitiRighe ON  R.IdAnagrafica = COGSollecitiRighe.IdAnagrafica ");
			strb.Append("LEFT OUTER JOIN  COGSollecitiTeste ON COGSollecitiRighe.IdSollecito = COGSollecitiTeste.IdSollecito ");
			strb.Append("GROUP BY R.IdAnagrafica ) AS T ");
			strb.Append("ON A.IdAnagrafica =  T.IdAnagrafica ");

			db.ExecuteCommand(strb.ToString());
		}

		/// <summary>
		/// The order matters: details, then rows left without details, then heads left without
		/// rows.
		/// </summary>
		private void CancellaSolleciti(DataDB db, string tblDaCancellare)
		{
			// vengono cancellati i dettagli del sollecito
			db.ExecuteCommand(SqlCancellaSollecitiDettagli(tblDaCancellare));
			// vengono cancellate le righe del sollecito
			db.ExecuteCommand(SqlCancellaSollecitiRighe());
			// viene cancellata la testa del sollecito
			db.ExecuteCommand(SqlCalcellaSollecitiTeste());
		}

		/// <summary>
		/// Deletes every head in COGSollecitiTeste, not only the selected ones, that has no row
		/// left in COGSollecitiRighe.
		/// </summary>
		private string SqlCalcellaSollecitiTeste()
		{
			var strb = new StringBuilder();

			strb.Append("DELETE COGSollecitiTeste ");
			strb.Append("FROM COGSollecitiTeste ");
			strb.Append("LEFT OUTER JOIN COGSollecitiRighe ");
			strb.Append("ON (COGSollecitiTeste.IdSollecito = COGSollecitiRighe.IdSollecito) ");
			strb.Append("WHERE ISNULL( COGSollecitiRighe.IdSollecito,0) = 0 ");

			return strb.ToString();
		}

		/// <summary>
		/// Deletes every row in COGSollecitiRighe that has no detail with the same IdSollecito,
		/// IdAnagrafica, CodDivisa and TipoSollecito.
		/// </summary>
		private string SqlCancellaSollecitiRighe()
		{
			var strb = new StringBuilder();

			strb.Append("DELETE COGSollecitiRighe ");
			strb.Append("FROM COGSollecitiRighe ");
			strb.Append("LEFT OUTER JOIN COGSollecitiDettagli ");
			strb.Append(" ON (COGSollecitiRighe.IdSollecito = COGSollecitiDettagli.IdSollecito ");
			strb.Append("AND COGSollecitiRighe.IdAnagrafica = COGSollecitiDettagli.IdAnagrafica ");
			strb.Append(" AND COGSollecitiRighe.CodDivisa = COGSollecitiDettagli.CodDivisa ");
			strb.Append(" AND COGSollecitiRighe.TipoSollecito = COGSollecitiDettagli.TipoSollecito) ");
			strb.Append("WHERE ISNULL( COGSollecitiDettagli.IdSollecito,0) = 0 ");

			return strb.ToString();
		}

		/// <summary>
		/// Deletes only the details whose full key (reminder, customer, currency, due item,
		/// instalment, type) appears in the deletion table.
		/// </summary>
		private string SqlCancellaSollecitiDettagli(string tblDaCancellare)
		{
			var strb = new StringBuilder();

			strb.Append("DELETE COGSollecitiDettagli ");
			strb.Append("FROM COGSollecitiDettagli ");
			strb.AppendFormat("INNER JOIN {0} as T ", tblDaCancellare);
			strb.Append("ON (T.IdSollecito = COGSollecitiDettagli.IdSollecito ");
			strb.AppendFormat("AND T.IdAnagrafica = COGSollecitiDettagli.IdAnagrafica ");
			strb.AppendFormat("AND T.CodDivisa = COGSollecitiDettagli.CodDivisa ");
			strb.AppendFormat("AND T.IdScadenza = COGSollecitiDettagli.IdScadenza ");
			strb.AppendFormat("AND T.NrRata = COGSollecitiDettagli.NrRata ");
			strb.AppendFormat("AND T.TipoSollecito = COGSollecitiDettagli.TipoSollecito) ");

			return strb.ToString();
		}

		/// <summary>
		/// Returns warnings when a later reminder outside the selection was sent for the same due
		/// item and instalment; with no warnings, it queues this reminder's details for deletion.
		/// </summary>
		private MessageList OkCancellaSolleciti(RigaSollecitiDaEliminare riga, string tblDaCancellare, List<RigaSollecitiDaEliminare> righeDaAggiornare)
		{
			var lstErrori = new MessageList();
			var strb = new StringBuilder();
			var db = DataDBFactory.DBCreate();
			var righeSentInSucc = new DataTable();

			//Query per verificare se sulla scadenza c'è un sollecito inviato successivamente
			strb.Append("SELECT Dett.IdScadenza, Succ.NrRata, [COGSollecitiTeste].IdSollecito, [COGSollecitiTeste].DataInvio, Succ.TipoSollecito ");
			strb.Append("FROM COGSollecitiDettagli AS Dett ");
			// Pairs each detail of this reminder with any detail of a reminder with a higher
			// IdSollecito on the same IdScadenza and NrRata.
			strb.Append(@"INNER JOIN COGSollecitiDettagli AS Succ 
				ON (Dett.IdSollecito < Succ.IdSollecito 
				AND Dett.IdScadenza = Succ.IdScadenza 
				AND Dett.NrRata = Succ.NrRata) ");
			strb.Append("INNER JOIN [COGSollecitiTeste] ON [COGSollecitiTeste].IdSollecito = Succ.IdSollecito ");
			strb.Append("WHERE Dett.IdSollecito = @IdSollecito ");
			// Only later reminders sent on or after this reminder's DataInvio count.
			strb.Append("AND [COGSollecitiTeste].DataInvio >= @DataInvio ");
			strb.Append("AND Dett.IdAnagrafica = @IdAnagrafica ");
			strb.Append("AND Dett.CodDivisa = @CodDivisa ");
			strb.Append("AND Dett.TipoSollecito = @TipoSollecito ");

			var param = new DataParameters();
			param.Add(new DataParameter("@IdSollecito", DataType.Int, riga.IdSollecito));
			param.Add(new DataParameter("@DataInvio", DataType.Date, riga.DataInvio));
			param.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
			param.Add(new DataParameter("@CodDivisa", DataType.String, riga.CodDivisa));
			param.Add(new DataParameter("@TipoSollecito", DataType.Int, riga.TipoSollecito));

			db.ExecuteRead(righeSentInSucc, strb.ToString(), param);

			if (righeSentInSucc.Rows.Count > 0)
			{
				var fi = CurrentUserContext.Data(UserContext.Current);

				// The comparison values start from the first returned row, so that row is always
				// checked against itself.
				var idScadenzaPrecedente = righeSentInSucc.Rows[0].GetField<int>("IdScadenza");
				var nrRataPrecedente = righeSentInSucc.Rows[0].GetField<short>("NrRata");

				// For example, with rows (scadenza 5, rata 1, id 12) and then (scadenza 7, rata 2,
				// id 13), both outside the selection, the first gets a warning and the second
				// matches neither 5 nor 1 and gets none.
				foreach (DataRow rigaSuccessivi in righeSentInSucc.Rows)
				{
					// riga successiva fa parte della selezione
					var t = righeDaAggiornare.FirstOrDefault(a => a.IdSollecito == rigaSuccessivi.GetField<int>("IdSollecito"));

					// A later reminder that is itself in the selection never adds a warning, since
					// it is being deleted in the same run.
					if ((t == null) && ((rigaSuccessivi.GetField<int>("IdScadenza") == idScadenzaPrecedente) || (rigaSuccessivi.GetField<short>("NrRata") == nrRataPrecedente)))
					{
						lstErrori.Add(
							new MessageItem(
								"Per la scadenza con id {0} e rata {1} dell'anagrafica {2} è stato già inviato un sollecito successivo in data {3} con id {4}",
								-1,
								MessageType.Warning,
								rigaSuccessivi.GetField<int>("IdScadenza").ToString(),
								rigaSuccessivi.GetField<short>("NrRata").ToString(),
								riga.RagioneSociale,
								rigaSuccessivi.GetField<DateTime>("DataInvio").ToString(fi),
								rigaSuccessivi.GetField<int>("IdSollecito").ToString()));

						// Both branches move the comparison values to the current row, so each row
						// is compared with the one before it.
						idScadenzaPrecedente = rigaSuccessivi.GetField<int>("IdScadenza");
						nrRataPrecedente = rigaSuccessivi.GetField<short>("NrRata");
					}
					else
					{
						// non eseguo il messaggio perche' il sollecito fa parte della selezione o e' per una scadenza diversa
						idScadenzaPrecedente = rigaSuccessivi.GetField<int>("IdScadenza");
						nrRataPrecedente = rigaSuccessivi.GetField<short>("NrRata");
					}

				}
			}
			// The details are queued only when there are no warnings, so a reminder with warnings
			// leaves nothing in the deletion table.
			if (lstErrori.Count == 0)
			{
				//Inserimento delle sole scadenze da cancellare ciclo su singolo riferimento
				strb.Clear();
				strb.AppendFormat("INSERT INTO {0} (IdSollecito, IdAnagrafica, CodDivisa, IdScadenza, NrRata, TipoSollecito) ", tblDaCancellare);
				strb.Append("SELECT IdSollecito, IdAnagrafica, CodDivisa, IdScadenza, NrRata, TipoSollecito ");
				strb.Append("FROM CogSollecitiDettagli ");
				strb.Append("WHERE IdSollecito = @IdSollecito ");
				strb.Append("AND IdAnagrafica = @IdAnagrafica ");
				strb.Append("AND CodDivisa = @CodDivisa ");
				strb.Append("AND TipoSollecito = @TipoSollecito ");
				// Rows inserted here stay in the deletion table for the whole run, so every later
				// deletion joins against all details queued so far.
				db.ExecuteCommand(strb.ToString(), param);
			}

			return lstErrori;
		}
	}
}
