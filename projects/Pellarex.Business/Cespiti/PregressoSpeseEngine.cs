/*
 * Action-view engine for the history of maintenance expenses in the SPND asset category. Refresh
 * runs a stored procedure that fills a shared report table for the current user and item. It
 * copies those rows into a session temp table and then removes them from the shared table. Save
 * first runs the checks in ControlliSalvataggio. It then turns changed grid rows and deleted grid
 * rows into asset-in-depreciation engines plus exercise-0 fiscal and civil quota rows, collected
 * in three list fields. Only if no message was collected does it write everything in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Tabelle;

namespace Pellarex.Cespiti
{
	public class PregressoSpeseEngine : ActionViewEngineBase
	{
		#region Componenti del motore
		/// <summary>
		/// Holds the engines for assets to create or update and also those marked for deletion.
		/// SalvaPregressoSpese calls ExecuteUpdate on each of them.
		/// </summary>
		List<CespitiInAmmortamentoEngine> mCespitiDaCreareEngine = new List<CespitiInAmmortamentoEngine>();
		/// <summary>
		/// These quota rows are written to CSPCespitiQuote, and the civil ones in the next list to
		/// CSPCespitiQuoteBil, each row according to its State.
		/// </summary>
		List<QuoteAmmortamentoFiscali> mQuoteFiscaliList = new List<QuoteAmmortamentoFiscali>();
		List<QuoteAmmortamentoCivilistiche> mQuoteCivilisticheList = new List<QuoteAmmortamentoCivilistiche>();
		#endregion
		#region Costruttore
		protected PregressoSpeseEngine(string itemName)
			: base(itemName)
		{
		}
		#endregion

		#region Risorse
		protected PregressoSpeseEntity Entity
		{
			get
			{
				return (PregressoSpeseEntity)mEntity;
			}
		}
		#endregion

		#region Gestione GenericHandler
		#region Lettura
		protected override AbstractActionViewEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// The category is always SPND, the same code used as prefix when generating asset
			// codes in PreparaSalvataggioPregressoSpese.
			Entity.SetCategorieCespiti(AlbeTorCommon.GetCategorieCespiti(AlbeTor, "SPND"));

			CespitiDataLayer fDal = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			Entity.AmmortamentoEffettuato = fDal.EsisteAmmortamentoEffettuato();

			return Entity;
		}
		#endregion

		#region Controllo
		protected override void CheckEntity(MessageList messageList, string action)
		{
			// For Save, only the checks in ControlliSalvataggio run and the base CheckEntity is
			// not called. Every other action goes to the base class.
			if (action == "Save")
			{
				ControlliSalvataggio(messageList);
				return;
			}

			base.CheckEntity(messageList, action);
		}
		#endregion

		#region Azione
		protected override ResultEntity Action(string actionName)
		{
			ResultEntity fResult = new ResultEntity();

			switch (actionName)
			{
				case "Refresh":
					if (Entity.RigheSpese != null)
					{
						// The previous temp table is dropped before being rebuilt, so repeated
						// refreshes do not leave old tables behind.
						DropTempTable(Entity.RigheSpese);
					}

					DataParameters fParams = Entity.GetDataParameters(actionName);
					// UserName and ItemName scope the shared table _RPTTMPPregressoCespiti. The
					// same parameters are used by the stored procedure, the copy and the delete,
					// so other users or windows keep their own rows.
					fParams.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
					fParams.Add(new DataParameter("@ItemName", DataType.String, this.mItemName));

					DataDB fDb = DataDBFactory.DBCreate();
					fDb.ExecuteStoredProc("CSPRecuperaDatiPregressoSpese", fParams);

					// The placeholder marks where the temp table name goes in the SELECT INTO, so
					// the copied rows land in the session's RigheSpese table.
					TempTable fRighe = CreateTempTable<RigaPregressoSpese>("RigheSpese", string.Format("Select * INTO {0} From _RPTTMPPregressoCespiti WHERE UserName = @UserName AND ItemName = @ItemName ", TempTablePlaceHolder), fParams);

					// Once copied, the rows are removed from the shared table and live on only in
					// the session temp table.
					fDb.ExecuteCommand("DELETE FROM _RPTTMPPregressoCespiti WHERE UserName = @UserName AND ItemName = @ItemName ", fParams);

					fResult.Data.Add(fRighe);
					break;

				case "Save":
					// The lists are cleared at each Save; otherwise entries from an earlier save
					// on the same engine would be written again.
					mCespitiDaCreareEngine.Clear();
					mQuoteFiscaliList.Clear();
					mQuoteCivilisticheList.Clear();
					PreparaSalvataggioPregressoSpese(fResult);

					PreparaCancellazionePregressoSpese(fResult);

					// A message from either preparation step blocks the whole save, so nothing is
					// written.
					if (!fResult.HasMessages)
						SalvaPregressoSpese(fResult);
					break;
			}

			return fResult;
		}

		void PreparaSalvataggioPregressoSpese(ResultEntity result)
		{
			DataDB fDb = DataDBFactory.DBCreate();

			StringBuilder fSql = new StringBuilder();
			fSql.AppendFormat("SELECT * FROM {0} ", Entity.RigheSpese.TableName);
			// Only added or modified rows are taken here. Unchanged rows are skipped, and deleted
			// rows are handled by PreparaCancellazionePregressoSpese.
			fSql.Append("WHERE TempTableColumnState <> @deleted AND TempTableColumnState <> @unchanged ");

			DataParameters fParams = new DataParameters();
			fParams.Add(new DataParameter("@deleted", DataType.Int, TempTableColumnState.Deleted));
			fParams.Add(new DataParameter("@unchanged", DataType.Int, TempTableColumnState.Unchanged));

			CespitiDataLayer fDal = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

			foreach (RigaPregressoSpese riga in fDb.ExecuteRead<List<RigaPregressoSpese>>(fSql.ToString(), fParams))
			{
				CespitiInAmmortamentoEngine fEngine = CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");

				if (string.IsNullOrWhiteSpace(riga.CespiteInAmmortamento))
					riga.CespiteInAmmortamento = string.Format("SPND.{0}", riga.Esercizio.ToString().PadLeft(5, '0'));

				CespitiInAmmortamentoEntity fEntity;
				CespitiInAmmortamento fCespiteEsistente = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, riga.CespiteInAmmortamento);
				// An existing asset is reread through ExecuteReadRegenerate under a linked engine
				// name. Otherwise a blank card is created and given the code.
				if (fCespiteEsistente.IsValid)
				{
					fEngine.LinkedEngineName = "Cespite in Ammortamento";
					fEntity = fEngine.ExecuteReadRegenerate<CespitiInAmmortamentoEntity>(riga.CespiteInAmmortamento);
				}
				else
				{
					fEntity = fEngine.ExecuteRead<CespitiInAmmortamentoEntity>();
					fEntity.CodiceCespite = riga.CespiteInAmmortamento;
				}

				fEntity.ManutenzioneOrdinaria = false;
				fEntity.TipoAmmortamento = TipoAmmortamentoFiscaleFinanziario.Fiscale;
				fEntity.Descrizione = riga.Descrizione;
				fEntity.Categoria = riga.Categoria;
				fEntity.SetCategoriaCespite(AlbeTorCommon.GetCategorieCespiti(AlbeTor, riga.Categoria));
				fEntity.QuantitaAcquisto = 1;
				fEntity.DataAcquisto = riga.DataAcquisto;
				fEntity.CostoStoricoAcquisto = riga.CostoStoricoAcquisto;
				fEntity.PercentualeFiscale = riga.PercentualeFiscale;
				fEntity.PercentualeCivilistica = riga.PercentualeCivilistica;
				fEntity.DaPregressoSpeseManutenzione = true;
				fEntity.AbilitaAmmortamentoCivilistico = riga.AmmCivilisticoDiversoDaFiscale;

				// The useful-life dates and duration are copied only when the SPND category is
				// managed by useful life.
				if (Entity.CategorieCespitiEDI.GestitoAVitaUtile)
				{
					fEntity.DataInizioVitaUtile = riga.DataInizioVitaUtile;
					fEntity.DataFineVitaUtile = riga.DataFineVitaUtile;
					fEntity.DurataVitaUtile = riga.DurataVitaUtile;
				}

				// A valid engine is queued for saving; an invalid one only contributes its
				// messages. The quota rows below are prepared in both cases.
				MessageList fMessageList = fEngine.ExecuteCheckEntity();

				if (fEntity.IsValidated)
				{
					mCespitiDaCreareEngine.Add(fEngine);
				}
				else
				{
					for (int i = 0; i < fMessageList.Count; i++)
						result.MessageList.Add(fMessageList[i]);
				}

				QuoteAmmortamentoFiscali fFiscale = new QuoteAmmortamentoFiscali();
				// For an existing asset, its exercise-0 fiscal row is read so it can be updated in
				// place. For a new asset, a fresh row is marked Added.
				if (fCespiteEsistente.IsValid)
				{
					fFiscale = fDal.ReadFiscali(fEntity.CodiceCespite, 0);
				}
				else
				{
					fFiscale.State = EntityState.Added;
				}

				fFiscale.Cespite = fEntity.CodiceCespite;
				// Exercise 0 is the slot used for the history rows, and ReadFiscali and
				// ReadCivilistiche read it back with the same 0.
				fFiscale.Esercizio = 0;
				fFiscale.TipologiaAmmortamento = TipoAmmortamento.Ordinario;
				fFiscale.CostoStorico = riga.CostoStoricoAcquisto;
				fFiscale.Quantita = 1;
				fFiscale.PercentualeFiscale = riga.NrEsercizi;
				fFiscale.QuotaAmmortamentoOrdinario = riga.QuotaAmmortamentoOrdinaria;
				mQuoteFiscaliList.Add(fFiscale);

				QuoteAmmortamentoCivilistiche fCivilistica = new QuoteAmmortamentoCivilistiche();
				// The same pattern as the fiscal row: read the existing exercise-0 civil row, or
				// mark a new one Added.
				if (fCespiteEsistente.IsValid)
				{
					fCivilistica = fDal.ReadCivilistiche(fEntity.CodiceCespite, 0);
				}
				else
				{
					fCivilistica.State = EntityState.Added;
				}

				fCivilistica.Cespite = fEntity.CodiceCespite;
				fCivilistica.Esercizio = 0;
				fCivilistica.TipologiaAmmortamento = TipoAmmortamento.Ordinario;
				fCivilistica.DataFineVitaUtileCorrente = riga.DataFineVitaUtile;
				fCivilistica.NrGGEsercizio = riga.NrGGEsercizio;
				fCivilistica.PercentualeCivilistica = riga.PercentualeCivilistica;
				fCivilistica.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoCivilistica;
				fCivilistica.PercentualeCivilistica = riga.PercentualeCivilistica;
				mQuoteCivilisticheList.Add(fCivilistica);
			}

		}

		void ControlliSalvataggio(MessageList messageList)
		{
			DataDB fDb = DataDBFactory.DBCreate();
			DataTable fDt = new DataTable();
			StringBuilder fSql = new StringBuilder();
			DataParameters fParams = new DataParameters();
			fParams.Add(new DataParameter("@deleted", DataType.Int, TempTableColumnState.Deleted));

			// Non-deleted rows are grouped by exercise, and each exercise with more than one row
			// gives one warning. Two rows for 2018 produce a single message for 2018.
			fSql.Append("SELECT Esercizio, Count(Esercizio) as Ripetizioni ");
			fSql.AppendFormat("FROM {0} ", Entity.RigheSpese.TableName);
			fSql.Append("WHERE TempTableColumnState <> @deleted ");
			fSql.Append("GROUP BY Esercizio ");
			fSql.Append("HAVING Count(Esercizio) > 1 ");

			fDb.ExecuteRead(fDt, fSql.ToString(), fParams);

			if (fDt.Rows.Count > 0)
			{
				foreach (DataRow fRiga in fDt.Rows)
				{
					messageList.Add(new MessageItem("Attenzione le spese relative all'esercizio {0} sono state inserite più volte. \nOccorre inserire l'importo cumulativo per ogni esercizio.", -1, MessageType.Warning, fRiga.GetField<int>("Esercizio").ToString()));
				}
			}

			fDt = new DataTable();
			fSql.Clear();
			// Any non-deleted row with zero or negative NrEsercizi triggers one message for the
			// whole grid.
			fSql.AppendFormat("SELECT Esercizio FROM {0} WHERE NrEsercizi <= 0  ", Entity.RigheSpese.TableName);
			fSql.Append("AND TempTableColumnState <> @deleted ");

			fDb.ExecuteRead(fDt, fSql.ToString(), fParams);

			if (fDt.Rows.Count > 0)
			{
				messageList.Add(new MessageItem("Occore indicare il numero esercizi ammortizzati su tutte le righe", -1, MessageType.Warning));
			}

			if (Entity.CategorieCespitiEDI.GestitoAVitaUtile)
			{
				fDt = new DataTable();
				fSql.Clear();
				fSql.AppendFormat("SELECT Esercizio, CostoStoricoAgg FROM {0} ", Entity.RigheSpese.TableName);
				// Only rows with civil depreciation enabled are checked. IsNull with an empty
				// string catches missing dates, and a zero duration counts as missing.
				fSql.Append("WHERE AbilitaAmmCivilistico <> 0 AND (IsNull(DataInizioVitaUtile,'') = '' OR IsNull(DataFineVitaUtile, '') = '' OR DurataVitaUtile = 0) ");
				fSql.Append("AND TempTableColumnState <> @deleted ");

				fDb.ExecuteRead(fDt, fSql.ToString(), fParams);

				if (fDt.Rows.Count > 0)
				{
					foreach (DataRow fRiga in fDt.Rows)
					{
						messageList.Add(new MessageItem("La riga con Esercizio {0} e costo storico {1} è gestita a vita utile ma non sono compilati tutti i dati di vita utile", -1, MessageType.Warning, fRiga.GetField<int>("Esercizio").ToString(), fRiga.GetField<decimal>("CostoStoricoAgg").ToString()));
					}
				}

				fDt = new DataTable();
				fSql.Clear();
				fSql.AppendFormat("SELECT Esercizio, CostoStoricoAgg, DataInizioVitaUtile, DataAcquisto FROM {0} ", Entity.RigheSpese.TableName);
				// Only rows that have both an acquisition date and a useful-life start are
				// compared. CheckDatiVitaUtile gets the acquisition date first, and a false result
				// adds a warning naming the exercise and historical cost.
				fSql.Append("WHERE AbilitaAmmCivilistico <> 0 AND IsNull(DataInizioVitaUtile,'') <> '' And IsNull(DataAcquisto, '') <> '' ");
				fSql.Append("AND TempTableColumnState <> @deleted ");

				fDb.ExecuteRead(fDt, fSql.ToString(), fParams);

				if (fDt.Rows.Count > 0)
				{
					CespitiDataLayer fDal = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
					foreach (DataRow fRiga in fDt.Rows)
					{
						if (!fDal.CheckDatiVitaUtile(fRiga.GetField<DateTime>("DataAcquisto"), fRiga.GetField<DateTime>("DataInizioVitaUtile")))
						{
							messageList.Add(new MessageItem("La riga con Esercizio {0} e costo storico {1} è gestita a vita utile ma i dati di vita utile non sono congruenti", -1, MessageType.Warning, fRiga.GetField<int>("Esercizio").ToString(), fRiga.GetField<decimal>("CostoStoricoAgg").ToString()));
						}
					}
				}
			}


		}

		void PreparaCancellazionePregressoSpese(ResultEntity result)
		{
			DataDB fDb = DataDBFactory.DBCreate();

			StringBuilder fSql = new StringBuilder();
			fSql.AppendFormat("SELECT * FROM {0} ", Entity.RigheSpese.TableName);
			fSql.Append("WHERE TempTableColumnState = @deleted ");

			DataParameters fParams = new DataParameters();
			fParams.Add(new DataParameter("@deleted", DataType.Int, TempTableColumnState.Deleted));

			
			foreach (RigaPregressoSpese riga in fDb.ExecuteRead<List<RigaPregressoSpese>>(fSql.ToString(), fParams))
			{
				// Each deleted grid row rereads its existing asset card and marks it Deleted. It
				// then goes into the same engine list as the creations, so the save step passes it
				// to ExecuteUpdate with the others.
				CespitiInAmmortamentoEngine fEngine = CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");
				fEngine.LinkedEngineName = "Cespite in Ammortamento";
				CespitiDataLayer fDal = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

				CespitiInAmmortamentoEntity fEntity;
				fEntity = fEngine.ExecuteReadRegenerate<CespitiInAmmortamentoEntity>(riga.CespiteInAmmortamento);
				
				fEntity.EntityState = CardEntityState.Deleted;
				
				MessageList fMessageList = fEngine.ExecuteCheckEntity();

				if (fEntity.IsValidated)
				{
					mCespitiDaCreareEngine.Add(fEngine);
				}
				else
				{
					for (int i = 0; i < fMessageList.Count; i++)
						result.MessageList.Add(fMessageList[i]);
				}

				QuoteAmmortamentoFiscali fFiscale = new QuoteAmmortamentoFiscali();
				// The exercise-0 quota rows of the asset are read and marked Deleted so that the
				// table update removes them.
				fFiscale = fDal.ReadFiscali(fEntity.CodiceCespite, 0);

				fFiscale.State = EntityState.Deleted;

				mQuoteFiscaliList.Add(fFiscale);

				QuoteAmmortamentoCivilistiche fCivilistica = new QuoteAmmortamentoCivilistiche();
				fCivilistica = fDal.ReadCivilistiche(fEntity.CodiceCespite, 0);

				fCivilistica.State = EntityState.Deleted;

				mQuoteCivilisticheList.Add(fCivilistica);

			}
			
		}

		void SalvaPregressoSpese(ResultEntity result)
		{
			
			DataDB fDb = DataDBFactory.DBCreate();
			fDb.Open();
			// The engines and both quota lists share this connection and transaction. Asset cards
			// are written first, then the fiscal and civil quotas, and all of it is committed
			// together.
			fDb.BeginTransaction();

			foreach (CespitiInAmmortamentoEngine engine in mCespitiDaCreareEngine)
			{
				engine.ExecuteUpdate(fDb);
			}

			// The SELECT gives the target table, and each quota row is applied according to its
			// Added, modified or Deleted State.
			fDb.ExecuteUpdate(mQuoteFiscaliList, "SELECT * FROM CSPCespitiQuote");
			fDb.ExecuteUpdate(mQuoteCivilisticheList, "SELECT * FROM CSPCespitiQuoteBil");

			fDb.CommitTransaction();
			fDb.Close();
			
		}
		#endregion
		#endregion

	}
}
