/*
 * Turns selected order rows into packing list documents through the wizard states Filtri,
 * Selezione, Simulazione and ListaControllo. EseguiRefresh fills a selection temp table from the
 * ATTDocumentMorphing stored procedure. UpdateRigheSelezioni and EseguiSimulazione then group the
 * selected rows into a master/slave simulation table whose master rows, keyed by
 * IdDocRelationInfo, are the future documents. GeneraDocumenti builds one packing list per master
 * row from cloned templates and validates it; outside control-list mode it saves the valid ones
 * and records outcomes in esito temp tables. CompilaTestaDestinazione must load the three
 * per-document caches before CompilaRigheDestinazione reads them.
 */
#region Using directives

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

#endregion

namespace Pellarex.Vendite
{
	/// <summary>
	/// Wizard engine whose virtual members (Ordinamento, Simulazione, Esito,
	/// CompilaRigheDestinazione, CreaRigaDocumento and the checks) are where a derived engine
	/// changes how rows are grouped, simulated and copied into the packing list.
	/// </summary>
	public class GenerazionePackingListEngine : CategorieArticoliWizardEngine
	{
		/// <summary>
		/// Result of the step in progress. ToNextState replaces it on each call, and
		/// EseguiSimulazione reassigns it to the result it receives. Helpers such as
		/// CheckPresenzaRighe, EseguiRefresh and ImpostaPrimoIdAnagrafica write into whatever
		/// instance it holds at that moment, so it must be set before they run.
		/// </summary>
		protected ResultEntity mResult;
		/// <summary>
		/// Parameters for the ATTDocumentMorphing stored procedure. EseguiRefresh rebuilds it from
		/// Entity.GetDataParameters each time it runs and then appends the filter and fixed
		/// parameters.
		/// </summary>
		protected DataParameters mParameters;
		/// <summary>
		/// True when the break criteria's SELECT fragment contains IdAnagrafica. It decides two
		/// things: whether master rows are grouped and numbered by customer name or get a generated
		/// 'Packing List n°' name with IdAnagrafica 0, and whether CreaStrutturaMaster adds its own
		/// IdAnagrafica column. Both LeggiCriteriTraformazione overloads overwrite it, and
		/// EseguiSimulazione copies it to Entity.PackingListIdAnagrafica.
		/// </summary>
		protected bool mPackingListIdAnagrafica;
		/// <summary>
		/// Movement details of the source rows of the document being built.
		/// CompilaDettaglioMovimentazione loads it and replaces it, rather than appending, for each
		/// document. AggiornaDettaglioMovimentazione joins it with mEvasioneDocumenti to pick the
		/// details of one destination row.
		/// </summary>
		protected List<RigaDettaglioMovimentazioneBase> mDettaglioMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
		/// <summary>
		/// Fulfilment details of the current document's source rows, loaded by
		/// CompilaDettaglioEvasione. AggiornaDettagliEvasione filters it for each old movement
		/// detail to build the new fulfilment rows.
		/// </summary>
		protected List<RigaDettaglioEvasioneCommon> mDettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
		/// <summary>
		/// Link rows (IdDocRelationInfo, IdDoc, IdRiga, IdRigaElaborazione) of the current
		/// document, read by CompilaEvasioneDocumenti. Here IdRigaElaborazione holds the
		/// destination row number stamped by AggiornaLinkEvasioneDocumenti, which is how details
		/// are matched to one destination row.
		/// </summary>
		protected List<RigaEvasioneDocumenti> mEvasioneDocumenti = new List<RigaEvasioneDocumenti>();

		/// <summary>
		/// Property names passed as the exclusion list to FillEntityFromDataRow.
		/// CompilaRigheDestinazione uses it when copying each joined simulation row, which carries
		/// ATTDocRighe.* plus many extra columns, into a source order row and a
		/// RigaDocumentoGenerazionePackingList.
		/// </summary>
		protected List<string> mProprietaEscluse = new List<string>(new string[] { "TipoDocumento", "TipoAnagrafica", "Protocollo", "StatoOfferta", "NrRigaDettaglio", "NrDettaglioMovOriginale", "DettaglioSostituzione", "IdDocDettaglioSostituzione", "IdRigaDettaglioSostituzione", "NrDettaglioMovSostituzione",
		"RigaSostituita", "DettaglioFittizioDaImportazione", "IdDocumentoCollegato", "IdRigaDocumentoCollegata", "TipoDocumentoCollegato", "QtaEvasa", "RigaImportata", "ImportatoreNumeroDocumento", "ImportatoreDataDocumento", "ImportatoreCodiceNumerazione", "QtaDaEvadere", "CategoriaMerceologica", "QtaTerzista", "QtaLavorata", "IdFabbisognoProposta", "NumeroDocumentoCollegato", "EseguiCollaudo", "NumeroCampioni", "ImportatoreIdAnagrafica", "ImportatoreRagioneSociale", "ImportatoreIndirizzoMerce", "ImportatoreVolume", "ImportatoreConfezione", "ImportatoreLabelIndirizzo", "DataDocumentoCollegato", "RigaChiusa", "QtaProdotta", "ImportatoreReparto" });

		protected GenerazionePackingListEngine(string itemName)
			: base(itemName)
		{
		}

		#region Properties

		/// <summary>
		/// Typed view of the base entity. The as cast yields null if the base entity is not a
		/// GenerazionePackingListEntity, so every member below assumes the wizard was built with
		/// that entity type.
		/// </summary>
		protected GenerazionePackingListEntity Entity
		{
			get 
			{
				return base.Entity as GenerazionePackingListEntity;            
			}
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Builds a fresh wizard entity with defaults: generation on, customers with blocked credit
		/// included, no manual details table yet, the row limit per document, two company settings,
		/// note-link reassignment on and the financial year for the registration date.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mEntity = base.Read();

			Entity.IncludiClienteFidoBloccato = true;

			Entity.GeneraDocumento = true;
            // Null until EseguiRefresh creates the details temp table. While it is null,
            // UpdateRigheSelezioni skips the DettagliManuali update.
            Entity.TabellaDettagliMovimentazione = null;

			// Default rows per document, used by UpdateRigheSelezioni as NrProgressivoRiga =
			// CEILING(row number / NumeroRigheOrdine). With 4999, selected rows 1 to 4999 get
			// group 1 and row 5000 gets group 2, and each group becomes at least one separate
			// master row.
			Entity.NumeroRigheOrdine = new decimal(4999);

            ParametriAzienda paramAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.ModificaQtaRigaQtaDettagli = paramAzienda.ModificaQtaRigaQtaDettagli;
            Entity.AbilitaGestioneDateValidita = paramAzienda.AbilitaGestioneDateValidita;
            // With this on, CompilaRigheDestinazione keeps RigaCollegata on the new rows and
            // re-points it with AggiornaLinkPadre. With it off, RigaCollegata is set to 0 on every
            // new row.
            Entity.RiassegnaLinkNote = true;
            //Parametri di default ereditati
            Esercizio aEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(aEsercizio);
            return Entity;
		}

		/// <summary>
		/// Restores a saved template and then adjusts it. It switches generation back on, reloads
		/// the stored transformation criteria when one is set, marks the entity for recalculation,
		/// and re-reads the company quantity setting and the financial year. It returns Entity
		/// rather than the base call's result.
		/// </summary>
		protected override AbstractWizardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			Entity.GeneraDocumento = true;

			// CriterioTrasformazione 0 means no stored criterion, so the criteria list is left as
			// the template produced it.
			if (Entity.CriterioTrasformazione != 0)
			{
				Entity.SetCriteriTraformazione(AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.CriterioTrasformazione), false);
			}

			// Flags the loaded values as needing recalculation. Once EseguiRefresh has run, the
			// Filtri step sends DaRicalcolare false back in the result.
			Entity.DaRicalcolare = true;
			Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
			//Parametri di default ereditati
            Esercizio aEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(aEsercizio);
            return Entity;
		}

		/// <summary>
		/// Advances the wizard. Filtri re-runs the search only when its data changed; otherwise it
		/// verifies that the selection table still has rows. Selezione builds the simulation.
		/// Simulazione runs Esito as a control list that validates without saving, and
		/// ListaControllo runs Esito again with saving on. Any other state returns an empty result.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			mResult = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Filtri":
					if (Entity.StepDataChanged)
					{
						mResult = EseguiRefresh(Entity.CurrentState);
                        // EseguiRefresh writes into mResult and returns that same instance, so
                        // this entry lands on the result returned to the caller.
                        mResult.Data.Add("DaRicalcolare", false);
					}
					else
					{
						// Without changed filters the existing selection table is reused.
						// CheckPresenzaRighe adds an error and sends the wizard back to Filtri
						// only when the table is empty.
						CheckPresenzaRighe(mResult, Entity.TabellaSelezioni);
					}
					break;
				case "Selezione":
					mResult = Simulazione(Entity);
					break;
				case "Simulazione":
					// ListaControllo must be set before Esito runs. PulisciEsito,
					// ElaboraDocumento, CreaTempTableDocNonCreati, AddDocumentoNonCreato and
					// GeneraEsito all branch on it to pick the control-list tables and to skip
					// saving.
					Entity.ListaControllo = true;
					mResult = Esito(Entity);
					break;
				case "ListaControllo":
					// Reset before Esito so this pass saves valid documents and fills
					// EsitoPositivo and EsitoNegativo instead of the control list.
					Entity.ListaControllo = false;
					mResult = Esito(Entity);
					break;
			}

			return mResult;
		}

		/// <summary>
		/// Going back to the first state needs no work, so an empty result is returned.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Validates the current state only when moving forward (NextState or LastState). Filtri
		/// and Impostazioni check that the origin and destination properties are compatible.
		/// Selezione checks the selected rows. Simulazione runs both document checks without
		/// stopping at the first, so it can add two messages at once.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
            MessageItem check;            
			switch (Entity.CurrentState)
			{
				case "Filtri":
				case "Impostazioni":
					if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
					{
						check = null;
						check = CheckCongruenzaProprietà(Entity.ProprietaOrigine, Entity.ProprietaDestinazione);

						if (check != null)
						{
							messageList.Add(check);
							return;
						}
					}
					break;
				case "Selezione":
					if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
					{
						MessageItem checkSelezione = null;
						checkSelezione = CheckRigheSelezionate(Entity);

						if (checkSelezione != null)
						{
							messageList.Add(checkSelezione);
							return;
						}
					}
					break;
				case "Simulazione":
					if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
					{
						MessageItem checkSimulazione = CheckNumeroRigheDocumento();
						if (checkSimulazione != null)
						{
							messageList.Add(checkSimulazione);
						}
						checkSimulazione = CheckDocumentoSoleNote();
						if (checkSimulazione != null)
						{
							messageList.Add(checkSimulazione);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Prepares the selection table before simulation. It flags rows with manual movement
		/// details, assigns NrProgressivoRiga groups of at most NumeroRigheOrdine rows, and, with
		/// CollegaNote, selects TipoRiga 3 rows linked to a selected parent row.
		/// InserisciRigheMaster and LeggiRigheDaInserire group by NrProgressivoRiga, so this must
		/// run before EseguiSimulazione.
		/// </summary>
		protected virtual void UpdateRigheSelezioni()
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			StringBuilder aSQL;


			// Runs only after EseguiRefresh has created the details temp table. Selection rows
			// matched to substitution or fictitious details in that table get DettagliManuali = 1.
			if (Entity.TabellaDettagliMovimentazione != null)
			{
				aSQL = new StringBuilder();
				aSQL.Append("UPDATE S SET DettagliManuali =1 ");
				aSQL.AppendFormat("FROM {0} S ", Entity.TabellaSelezioni);
				aSQL.AppendFormat("INNER JOIN {0} D ON S.IdDoc = D.IdDoc AND S.IdRiga = D.IdRiga ", Entity.TabellaDettagliMovimentazione.TableName);
				aSQL.AppendFormat("WHERE D.DettaglioSostituzione <> 0 OR D.DettaglioFittizioDaImportazione = 1 AND S.IsSelected <> 0  ");

				aDatabase.ExecuteCommand(aSQL.ToString());
			}

			// Zero skips the numbering and leaves NrProgressivoRiga untouched. Otherwise rows are
			// numbered in Ordinamento() order, counting selected rows with QtaEvadibile above zero
			// (plus TipoRiga 3 rows when ConsideraNoteDocumento is set). The number is divided by
			// @NrRighe and rounded up: with 100 per document, rows 1 to 100 get 1 and rows 101 to
			// 200 get 2.
			if (Entity.NumeroRigheOrdine != 0)
			{
                DataParameter pa = new DataParameter("@NrRighe", DataType.Decimal, Entity.NumeroRigheOrdine);

				aSQL = new StringBuilder();
				aSQL.Append("SELECT NumeroRiga = CEILING(ROW_NUMBER() OVER(ORDER BY " + Ordinamento() + ") / @NrRighe), IdColumnLink = IdColumn ");
			    aSQL.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			    aSQL.AppendFormat("FROM {0} ", Entity.TabellaSelezioni);

			    if (Entity.ConsideraNoteDocumento)
			    {
			        aSQL.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
			    }
			    else
			    {
			        aSQL.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
			    }
				
				// The numbering goes into a temp table keyed by IdColumn and is copied back by the
				// UPDATE join, because SQL Server allows window functions such as ROW_NUMBER only
				// in SELECT or ORDER BY, not in an UPDATE's SET clause.
				TempTable aNumerazioneRighe = CreateTempTable<NumerazioneRigheSelezione>("TabellaNumerazione", aSQL.ToString(), pa);

				aSQL.Clear();
				aSQL.Append("UPDATE T SET NrProgressivoRiga = NumeroRiga ");
			    aSQL.AppendFormat("FROM {0} T ", Entity.TabellaSelezioni);
				aSQL.AppendFormat("INNER JOIN {0} N ON T.IdColumn = N.IdColumnLink ", aNumerazioneRighe.TableName);

				aDatabase.ExecuteCommand(aSQL.ToString(), pa);
			}

			// Selects every TipoRiga 3 row whose LinkCodArtPadre equals the IdRiga of a selected
			// non-TipoRiga 3 row in the same document.
			if (Entity.CollegaNote)
			{
				aSQL = new StringBuilder();
				aSQL.Append("UPDATE T1 SET IsSelected = 1 ");
				aSQL.AppendFormat("FROM {0} T ", Entity.TabellaSelezioni);
				aSQL.AppendFormat("INNER JOIN {0} T1 ON T.IdDoc = T1.IdDoc AND T.IdRiga = T1.LinkCodArtPadre ", Entity.TabellaSelezioni);
				aSQL.Append("WHERE T.IsSelected = 1 AND T.TipoRiga <> 3 AND T1.TipoRiga = 3");

				aDatabase.ExecuteCommand(aSQL.ToString());
			}
		}

		/// <summary>
		/// Sort order for the row numbering in UpdateRigheSelezioni. The default gives one
		/// customer's rows consecutive numbers. Overrides must return a valid ORDER BY list of
		/// selection-table columns.
		/// </summary>
		protected virtual string Ordinamento()
		{
			return "IdAnagrafica, IdColumn";
		}

		/// <summary>
		/// Selezione step. The selection table is numbered first, because EseguiSimulazione groups
		/// by NrProgressivoRiga. The simulation table that EseguiSimulazione puts in mResult is
		/// then read back to pick the first IdAnagrafica and to build the editable head data.
		/// </summary>
		protected virtual ResultEntity Simulazione(AbstractWizardEntity entity)
		{
			UpdateRigheSelezioni();

			EseguiSimulazione(mResult, Entity.CriteriTrasformazioneInfoList);            

			TempTable1N simulazioneTable = mResult.Data.Get<TempTable1N>("Simulazione");

			ImpostaPrimoIdAnagrafica(simulazioneTable.Master.TableName);

			// Reads one entry per master row into Entity.DatiModificabili, which
			// CompilaTestaDestinazione reads later for each document's head.
			ImpostaDatiTrasporto(simulazioneTable.Master.TableName, simulazioneTable.Slave.TableName, mResult);

			return mResult;
		}

		/// <summary>
		/// Runs generation or the control list. Old negative outcomes for the current mode are
		/// deleted first, so only this pass's failures are shown; then GeneraDocumenti fills a new
		/// result.
		/// </summary>
		protected virtual ResultEntity Esito(AbstractWizardEntity entity)
		{
            PulisciEsito();

			mResult = new ResultEntity();
			GeneraDocumenti(mResult, Entity.CriteriTrasformazioneInfoList);

			return mResult;
		}

		#endregion

		#region Register Document Methods

		/// <summary>
		/// Builds one packing list per simulation master row, criterion by criterion. For each
		/// destination type it reads the simulation rows ordered by IdDocRelationInfo and starts a
		/// document at each new id. It fills head, rows and details, then ElaboraDocumento
		/// validates the document and may save it. IdRigaElaborazione values of saved documents
		/// collect in aRigheConsolidate and are removed from the selection table at the end.
		/// </summary>
		protected void GeneraDocumenti(ResultEntity resultEntity, List<CriterioTrasformazioneInfo> criteriTrasformazione)
		{			
			
			PackingListEngine aPackingListEngine = null;
			PackingListEntity aPackingListEntity = null;
			PackingListEntity aEntityDestinazione = null;
			OrdineDaClienteEntity aTestaSorgenteEntity = null;
			List<int> aRigheConsolidate = new List<int>();
			OrdineDaClienteEntity aRigaRigheConsolidate = null;
			
			foreach (CriterioTrasformazioneInfo aCriterioTrasformazione in criteriTrasformazione)
			{
				DataDB aDatabase = DataDBFactory.DBCreate();				

				DataTable aIdDocTable = new DataTable();

				StringBuilder aSQL = new StringBuilder();
				// Returns one row per slave row joined to its master, so a document with ten rows
				// appears ten times. Only the first row of each IdDocRelationInfo is used, for
				// IdDoc, RagioneSociale and the head lookups.
				aSQL.AppendFormat("SELECT {0}.IdDoc, {0}.IdDocRelationInfo, ClasseNumerazione, ", Entity.Simulazione.Slave.TableName + " ");
				aSQL.Append("RagioneSociale, ");
				aSQL.AppendFormat("DataDocumentoInput FROM {0} ", Entity.Simulazione.Slave.TableName + " ");
				aSQL.AppendFormat("INNER JOIN {0} ON {1}.IdDocRelationInfo = {0}.IdDocRelationInfo ", Entity.Simulazione.Master.TableName, Entity.Simulazione.Slave.TableName);
				aSQL.AppendFormat("WHERE TipoDocumento = {0} ", (int)aCriterioTrasformazione.TipoDocumentoDestinazione);
				aSQL.AppendFormat("ORDER BY {0}.IdDocRelationInfo ", Entity.Simulazione.Master.TableName);

				aDatabase.ExecuteRead(aIdDocTable, aSQL.ToString());

				if (aIdDocTable.Rows.Count > 0)
				{
					// Engines are created once per criterion: one for the destination type, and
					// one for the origin type that is used only to read an empty order entity as a
					// template.
					aPackingListEngine = CreateEngine<PackingListEngine>(ItemName.GetItemName(aCriterioTrasformazione.TipoDocumentoDestinazione));
					DocumentoVenditaEngine aOrderEngine = CreateEngine<DocumentoVenditaEngine>(ItemName.GetItemName(Entity.TipoDocumentoOrigine));

					int aRottura = 0;
					StringBuilder aRigaSQL = new StringBuilder();
					DataTable aRigheSimulazione = new DataTable();
					aRigaRigheConsolidate = aOrderEngine.ExecuteRead<OrdineDaClienteEntity>();

					// Legge l'entità di destinazione di sistema dell'ordine
					aPackingListEntity = aPackingListEngine.ExecuteRead<PackingListEntity>();

					foreach (DataRow aRow in aIdDocTable.Rows)
					{
						// aRottura starts at 0 and master ids start at 1 (ROW_NUMBER plus the
						// previous maximum), so the first row always opens a document. Following
						// rows with the same id are skipped.
						if (aRottura != aRow.GetField<int>("IdDocRelationInfo"))
						{
							// Each document starts from a new Clone of the two templates read once
							// per criterion, not from the previous document's entities.
							aTestaSorgenteEntity = aRigaRigheConsolidate.Clone() as OrdineDaClienteEntity;
							aEntityDestinazione = aPackingListEntity.Clone() as PackingListEntity;

							// The engine is bound to the new entity before it is filled, so
							// ExecuteCheckEntity and ExecuteUpdate in ElaboraDocumento and
							// SalvaDocumento act on this document.
							aPackingListEngine.SetBusinessEntity(aEntityDestinazione);

							// The head must be compiled first. Besides copying head data, it loads
							// mEvasioneDocumenti, mDettaglioMovimentazione and mDettaglioEvasione
							// for this IdDocRelationInfo, which CompilaRigheDestinazione's helpers
							// read.
							CompilaTestaDestinazione(aEntityDestinazione, aTestaSorgenteEntity, aRow);

							// Returns the IdRigaElaborazione values of this document's rows. They
							// join aRigheConsolidate only if SalvaDocumento saves the document.
							List<int> aRigheConsolidateDocumento = CompilaRigheDestinazione(aEntityDestinazione, aTestaSorgenteEntity, aRow.GetField<int>("IdDocRelationInfo"));

							aRottura = aRow.GetField<int>("IdDocRelationInfo");

							MessageList messageList = new MessageList();

							string ragioneSociale = string.Empty;
							
							ragioneSociale = aRow.GetField<string>("RagioneSociale");

							// messageList is an out parameter filled with the check messages, so
							// the instance created above is replaced.
							ElaboraDocumento(aPackingListEngine, aEntityDestinazione, aRottura, aRigheConsolidate, ragioneSociale, aRigheConsolidateDocumento, resultEntity, out messageList, aCriterioTrasformazione);

						}
					}
				}
			}
			// Outcome tables are refreshed only after every criterion, so the result carries one
			// combined list of created and failed documents.
			GeneraEsito(resultEntity);

			// Deletes the rows of saved documents from the selection table and reports whether any
			// rows remain. The simulation table added next already lacks saved documents, because
			// SalvaDocumento deleted them.
			CancellaRefresh(resultEntity, aRigheConsolidate);
			resultEntity.Data.Add(Entity.Simulazione);
		}

		/// <summary>
		/// Removes the selection rows whose IdRigaElaborazione went into a saved document, then
		/// refreshes the selection table and adds RigheTrasformate: true when no rows remain, false
		/// otherwise. When nothing was saved it does none of this and adds no RigheTrasformate
		/// entry.
		/// </summary>
		protected virtual void CancellaRefresh(ResultEntity resultEntity, List<int> righeConsolidate)
		{
			StringBuilder aSqlWhereIn = new StringBuilder();
			StringBuilder aSqlSelect = new StringBuilder();

			DataDB aDatabase = DataDBFactory.DBCreate();

			// Distinct ids are appended to a list opened with a bracket. Once its text exceeds
			// 3500 characters, the list is closed, deleted and restarted, so a few thousand ids
			// produce several DELETE statements instead of one very long one.
			foreach (int aIdRigaElaborazione in righeConsolidate.Distinct())
			{
				if (aSqlWhereIn.Length > 0)
				{
					aSqlWhereIn.Append(",");
				}
				else
				{
					aSqlWhereIn.Append("(");
				}

				aSqlWhereIn.Append(aIdRigaElaborazione);

				if (aSqlWhereIn.Length > 3500)
				{
					aSqlWhereIn.Append(")");
					EseguiDeleteConsolidati(aSqlWhereIn);
					aSqlWhereIn = new StringBuilder();
				}
			}

			if (righeConsolidate.Count > 0)
			{
				// The last partial list is still open here. A flush that happened exactly on the
				// last id left the builder empty, so nothing is sent twice.
				if (aSqlWhereIn.Length > 0)
				{
					aSqlWhereIn.Append(")");
					EseguiDeleteConsolidati(aSqlWhereIn);
				}

				Refresh(Entity.DocumentMorphingDocumenti);
				resultEntity.Data.Add(Entity.DocumentMorphingDocumenti);

				aSqlSelect.Remove(0, aSqlSelect.Length);
				// Counts the rows left after the deletes: any remaining row gives RigheTrasformate
				// false, and an empty table gives true.
				aSqlSelect.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", Entity.DocumentMorphingDocumenti.TableName);
				DataTable aCountRows = new DataTable();
				aDatabase.ExecuteRead(aCountRows, aSqlSelect.ToString());
                if (aCountRows.Rows.Count > 0)
				{
					if (aCountRows.Rows[0].GetField<int>("TotaleRighe") > 0)
					{
						resultEntity.Data.Add("RigheTrasformate", false);
					}
					else
					{
						resultEntity.Data.Add("RigheTrasformate", true);
					}
				}
				else
				{
					resultEntity.Data.Add("RigheTrasformate", true);
				}
			}

		}

		/// <summary>
		/// Expects sqlWhereIn to hold a complete bracketed list, such as (4,7,9), which is appended
		/// after IN.
		/// </summary>
		protected void EseguiDeleteConsolidati(StringBuilder sqlWhereIn)
		{
			StringBuilder sbRighe = new StringBuilder();
			DataDB aDatabase = DataDBFactory.DBCreate();

			sbRighe.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", Entity.DocumentMorphingDocumenti.TableName);
			sbRighe.Append(sqlWhereIn.ToString());
			aDatabase.ExecuteCommand(sbRighe.ToString());
			
		}
		/// <summary>
		/// Adds the refreshed outcome tables for the current mode: only the negative control list
		/// in control-list mode, otherwise the positive and negative esito tables. A table is
		/// skipped while it is null, which is the case when no document reached the method that
		/// creates it.
		/// </summary>
		protected void GeneraEsito(ResultEntity resultEntity)
		{
			if (Entity.ListaControllo)
			{
				if (Entity.ListaControlloNegativo != null)
				{
					Refresh(Entity.ListaControlloNegativo);
					resultEntity.Data.Add(Entity.ListaControlloNegativo);
				}
			}
			else
			{
				if (Entity.EsitoPositivo != null)
				{
					Refresh(Entity.EsitoPositivo);
					resultEntity.Data.Add(Entity.EsitoPositivo);
				}

				if (Entity.EsitoNegativo != null)
				{
					Refresh(Entity.EsitoNegativo);
					resultEntity.Data.Add(Entity.EsitoNegativo);
				}
			}
		}

		/// <summary>
		/// Validates one filled document and either records it as failed or, outside control-list
		/// mode, saves it. Totals are computed only for the control list, and warnings are switched
		/// on there. In generation mode warnings are switched off unless WarningBloccanti is set.
		/// </summary>
		protected virtual void ElaboraDocumento(PackingListEngine packingListEngine, PackingListEntity entityDestinazione, int idRottura, List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento, ResultEntity resultEntity, out MessageList messageList, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			if (Entity.ListaControllo)
			{
				entityDestinazione.CalcolaTotali();
			}

			if (Entity.ListaControllo)
			{
				entityDestinazione.WarningOff = false;
			}
			else
			{
				entityDestinazione.WarningOff = !Entity.WarningBloccanti;
			}

			// The branch below reads IsValidated after this check has run. The check's messages
			// become the failure rows if the document is not created.
			messageList = packingListEngine.ExecuteCheckEntity();
			// Creates the negative table for the current mode on first use, so
			// AddDocumentoNonCreato finds it.
			CreaTempTableDocNonCreati();

			if (entityDestinazione.IsValidated)
			{
				// A valid document in control-list mode is neither saved nor recorded, so only
				// failures appear in the control list.
				if (!Entity.ListaControllo)
				{
					SalvaDocumento(packingListEngine, entityDestinazione, idRottura, ragioneSociale, righeConsolidate, righeConsolidateDocumento, resultEntity, criterioTrasformazione);
				}
			}
			else
			{
				AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, criterioTrasformazione.TipoDocumentoDestinazione);
			}
		}

		/// <summary>
		/// Saves one document in its own transaction, rolling back and rethrowing on failure, so
		/// the remaining documents are not processed. After commit it records the document in
		/// EsitoPositivo and adds its rows to the consolidated list. It then deletes the document's
		/// master and slave simulation rows, so later steps see only documents not yet generated.
		/// </summary>
		protected virtual void SalvaDocumento(PackingListEngine packingListEngine, PackingListEntity entityDestinazione, int idRottura, string ragioneSociale, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resultEntity, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			try
			{
				aDatabase.Open();
				aDatabase.BeginTransaction();

				packingListEngine.ExecuteUpdate(aDatabase);

				aDatabase.CommitTransaction();
			}
			catch (Exception ex)
			{
				aDatabase.RollbackTransaction();
				throw ex;
			}
			finally
			{
				aDatabase.Close();
			}

			CreaTempTableDocCreati();

			AddDocumentoCreato(idRottura, ragioneSociale, entityDestinazione, criterioTrasformazione.TipoDocumentoDestinazione);

			// Only saved documents add their IdRigaElaborazione values, so CancellaRefresh keeps
			// the rows of failed documents in the selection table.
			righeConsolidate.AddRange(righeConsolidateDocumento);

			string strDelete;
			DataParameter aDataParameter = new DataParameter("IdDocRelationInfo", DataType.Int, idRottura);

			strDelete = string.Format("DELETE {0} WHERE IdDocRelationInfo = @IdDocRelationInfo", Entity.Simulazione.Master.TableName);
			aDatabase.ExecuteCommand(strDelete, aDataParameter);

			strDelete = string.Format("DELETE {0} WHERE IdDocRelationInfo = @IdDocRelationInfo", Entity.Simulazione.Slave.TableName);
			aDatabase.ExecuteCommand(strDelete, aDataParameter);

			Refresh(Entity.Simulazione);
		}

		/// <summary>
		/// Creates the empty EsitoPositivo table on the first saved document. The SELECT with WHERE
		/// 0 = 1 returns no rows and only defines the columns.
		/// </summary>
		protected void CreaTempTableDocCreati()
		{
			if (Entity.EsitoPositivo == null)
			{
				string aSQL = "SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDocumento, REPLICATE(40, '') AS RagioneSociale, REPLICATE(16, '') AS NumeroDocumento, CAST('' As DateTime) As DataDocumento, CAST(0 As Smallint) As TipoDocumento INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";

				Entity.EsitoPositivo = CreateTempTable<TestaEsitoPositivo>("EsitoPositivo", aSQL);

			}
		}

		/// <summary>
		/// Creates, on first use, the master/slave table for failed documents of the current mode,
		/// linked on IdDocRelationInfo: ListaControlloNegativo for the control list, EsitoNegativo
		/// otherwise. The SQL is rebuilt on each call but used only while the table is null.
		/// </summary>
		protected void CreaTempTableDocNonCreati()
		{
			string aMasterSQL = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(80, '') AS RagioneSociale, CAST(0 As Smallint) As TipoDocumento INTO " + TempTablePlaceHolder + " WHERE 0 = 1";
			string aSlaveSQL = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(200, '') AS Errore, CAST(0 As Int) As TipoErrore INTO " + TempTablePlaceHolder + " WHERE 0 = 1";

			if (Entity.ListaControllo)
			{
				if (Entity.ListaControlloNegativo == null)
				{
					Entity.ListaControlloNegativo = CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("ListaControlloNegativo", aMasterSQL, aSlaveSQL, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));

				}
			}
			else
			{
				if (Entity.EsitoNegativo == null)
				{
					Entity.EsitoNegativo = CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", aMasterSQL, aSlaveSQL, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
				}
			}
		}

		/// <summary>
		/// Records a failed document as one master row plus one slave row per check message, in the
		/// table of the current mode. CreaTempTableDocNonCreati must have run first, because the
		/// table is read from Entity without a null check.
		/// </summary>
		protected void AddDocumentoNonCreato(int idDocRelationInfo, string ragioneSociale, MessageList messageList, Enum.TipologiaDocumento tipoDocumento)
		{
			DataDB aDataBase = DataDBFactory.DBCreate();
			DataParameters aParameters = new DataParameters();
			aParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
			aParameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
			aParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

			string aMasterTable;
			string aSlaveTable;

			if (Entity.ListaControllo)
			{
				aMasterTable = Entity.ListaControlloNegativo.Master.TableName;
				aSlaveTable = Entity.ListaControlloNegativo.Slave.TableName;
			}
			else
			{
				aMasterTable = Entity.EsitoNegativo.Master.TableName;
				aSlaveTable = Entity.EsitoNegativo.Slave.TableName;
			}

			string aMasterValue = "@idDocRelationInfo, @ragioneSociale, @tipoDocumento";
			string aMasterSQL = "INSERT INTO " + aMasterTable + " (IdDocRelationInfo, RagioneSociale, TipoDocumento) VALUES (" + aMasterValue + ")";

			aDataBase.ExecuteCommand(aMasterSQL, aParameters);

			foreach (MessageItem aMessage in messageList)
			{
				// Builds a new parameter set for each message, since each insert binds its own
				// error text and type.
				aParameters = new DataParameters();
				aParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
				aParameters.Add(new DataParameter("@errore", DataType.String, aMessage.Text));
				// The message type is stored as its Int16 value in TipoErrore.
				aParameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(aMessage.Type)));

				string aSlaveValue = "@idDocRelationInfo, @errore, @tipoErrore";
				string aSlaveSQL = "INSERT INTO " + aSlaveTable + " (IdDocRelationInfo, Errore, TipoErrore) VALUES (" + aSlaveValue + ")";

				aDataBase.ExecuteCommand(aSlaveSQL, aParameters);
			}
		}

		/// <summary>
		/// Reads this document's simulation rows joined to their source order rows and to article,
		/// deposit, price-list and customer data. Each row becomes a source order row plus a
		/// simulation row carrying the simulated values, and the two lists are paired by position
		/// to create the destination rows. Returns the selection IdRigaElaborazione of every row,
		/// in simulation order.
		/// </summary>
		protected virtual List<int> CompilaRigheDestinazione(PackingListEntity entityDestinazione, OrdineDaClienteEntity testaSorgenteEntity, int idDocRelationInfo)
		{
			StringBuilder aSQL = new StringBuilder();
			DataDB aDatabase = DataDBFactory.DBCreate();
		
			aSQL.Remove(0, aSQL.Length);
			aSQL.Append("SELECT DISTINCT ");
			aSQL.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            // T is the slave table. Its IdRiga is the progressive row number written by
            // InserisciRigaArticolo and exposed as IdRigaLink, while the source row is reached
            // through IdRigaLinkDoc in the ATTDocRighe join.
            aSQL.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata,");
            aSQL.Append("T.PesoNetto As PesoNettoSimulazione, T.IdAnagrafica AS IdAnagraficaSimulazione, ATTDocCoda.IdIndirizzoMerce AS IdIndirizzoMerce, ");
            aSQL.Append("T.PesoLordo As PesoLordoSimulazione, T.Volume AS VolumeSimulazione, T.TipologiaConfezione AS TipologiaConfezioneSimulazione, T.NumeroDocumento AS NumeroDocumentoSimulazione, T.DataDocumento AS DataDocumentoSimulazione, ");
			aSQL.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
			aSQL.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
			// IsRigaDiMagazzino inverts NoMagazzino: 0 gives 1, while 1 or a missing article gives
			// 0.
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT, CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
			aSQL.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
			aSQL.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
			aSQL.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
			aSQL.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
			aSQL.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
			aSQL.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
			aSQL.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
			aSQL.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
			aSQL.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
			// IsServizioDetratto is 1 only when TipoServizioPrepagato is 2, with NULL treated as
			// 0.
			aSQL.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
			aSQL.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
			aSQL.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
			aSQL.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
			// IsDistintaBase is 1 when the article code also exists as a PRDDistintaTesta
			// CodDistinta.
			aSQL.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
			aSQL.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
			aSQL.Append("MAGAnagraficaArticoli.CodLineaProdotto, ");
			aSQL.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
			aSQL.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
			aSQL.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, STDAnagraficaClienti.CodUnitaBusiness, ");
			aSQL.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ");
			aSQL.Append("ISNULL(MAGArticoliProduzione.Provenienza,0) as Provenienza, ");
			aSQL.Append("ISNULL(MAGArticoliClienti.GestisciMultipli,0) as GestisciMultipli, ");
			aSQL.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
			aSQL.Append("ISNULL(AC.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
            aSQL.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            // QtaNetta subtracts the non-invoiced quantity from the source row quantity: Qta 10
            // with QtaNonFatturata 2 gives 8.
            aSQL.Append("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ");
			aSQL.Append("ATTDocRighe.* ");
			aSQL.AppendFormat("FROM {0} T ", Entity.Simulazione.Slave.TableName);
			aSQL.Append("LEFT JOIN ATTDocRighe ON T.IdDoc = ATTDocRighe.IdDoc AND T.IdRigaLinkDoc = ATTDocRighe.IdRiga ");
			aSQL.Append("LEFT JOIN ATTDocCoda ON ATTDocCoda.IdDoc = T.IdDoc ");
			aSQL.AppendFormat("LEFT JOIN {0} MS ON T.IdDocRelationInfo = MS.IdDocRelationInfo ", Entity.Simulazione.Master.TableName);
			aSQL.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
			aSQL.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
			aSQL.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
			aSQL.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
			aSQL.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");			
			aSQL.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
			aSQL.Append("LEFT JOIN STDPianoDeiConti ON ATTDocRighe.CodConto = STDPianoDeiConti.CodConto ");
			aSQL.Append("LEFT JOIN MAGAnagraficaArticoli ON ATTDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
			aSQL.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
			aSQL.Append("LEFT JOIN MAGParametriMatricole\tON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
			aSQL.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
			aSQL.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
			aSQL.Append("LEFT JOIN STDListinoTesta Listino ON ATTDocRighe.IdListino = Listino.IdListino ");
			aSQL.Append("LEFT JOIN STDAnagrafiche ON ATTDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
			aSQL.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica  = STDAnagraficaClienti.IdAnagrafica ");
			aSQL.Append("LEFT JOIN STDListinoTesta LF ON ATTDocRighe.IdListinoAcquisto = LF.IdListino ");
			aSQL.Append("LEFT JOIN STDPromozioneTesta ON ATTDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
			aSQL.Append("LEFT JOIN MAGArticoliProduzione ON ATTDocRighe.CodArt = MAGArticoliProduzione.CodArt ");
			aSQL.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
			// MS is the simulation master row. Its IdAnagrafica selects the customer-specific
			// article data and, through AC, the customer's CONAI flag.
			aSQL.Append("LEFT JOIN MAGArticoliClienti ON MAGAnagraficaArticoli.CodArt = MAGArticoliClienti.CodArt AND MS.IdAnagrafica = MAGArticoliClienti.IdAnagrafica ");
			aSQL.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
			aSQL.Append("LEFT JOIN STDAnagraficaClienti AC ON MS.IdAnagrafica  = AC.IdAnagrafica ");
			aSQL.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo ");
			// Ordered by the slave NrRiga, so the rows and the returned IdRigaElaborazione list
			// follow the simulation numbering.
			aSQL.Append("ORDER BY T.NrRiga ");

			DataTable aRigheSimulazione = new DataTable();

			aDatabase.ExecuteRead(aRigheSimulazione, aSQL.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
			List<RigaDocumentoGenerazionePackingList> aRigheDestinazioneAdd = new List<RigaDocumentoGenerazionePackingList>();

			foreach (DataRow aRow in aRigheSimulazione.Rows)
			{
				// Each simulation row gets a new source order row added to testaSorgenteEntity and
				// a RigaDocumentoGenerazionePackingList. Both are filled from the same data row,
				// together with its 1-based position.
				var aNuovaRiga = (RigaDocumentoOrdineDaCliente)testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
				testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(aNuovaRiga);

				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(aNuovaRiga, aRow, aRigheSimulazione.Rows.IndexOf(aRow) + 1, mProprietaEscluse);

				var aDestinazioneRiga = new RigaDocumentoGenerazionePackingList();
				
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(aDestinazioneRiga, aRow, aRigheSimulazione.Rows.IndexOf(aRow) + 1, mProprietaEscluse);
				aRigheDestinazioneAdd.Add(aDestinazioneRiga);
			}


			List<int> righeConsolidate = new List<int>();

			int index = 0;

			// A running index into aRigheDestinazioneAdd and aRigheSimulazione pairs the n-th
			// source row with the n-th simulation row. This relies on testaSorgenteEntity holding
			// only the rows added above.
			foreach (RigaDocumentoOrdineDaCliente aRigaSorgente in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>())
			{
				// IdRigaLink is the slave row number, which is also what
				// AggiornaLinkEvasioneDocumenti wrote into the link table's IdRigaElaborazione.
				// CreaRigaDocumento uses it to find this row's links and details.
				var riga = CreaRigaDocumento(entityDestinazione, aRigaSorgente, aRigheDestinazioneAdd[index], righeConsolidate, aRigheDestinazioneAdd[index].IdRigaLink, testaSorgenteEntity);

				if (!Entity.RiassegnaLinkNote)
				{
					riga.RigaCollegata = 0;
				}

				// The returned list holds the selection-table IdRigaElaborazione, read from the
				// same position in aRigheSimulazione.
				righeConsolidate.Add(aRigheSimulazione.Rows[index].GetField<int>("IdRigaElaborazione"));

				index++;
			}

			// Second pass, run after every destination row exists: for source rows with a
			// RigaCollegata, the link is rebuilt between the new rows.
			if (Entity.RiassegnaLinkNote)
			{
				foreach (var aRigaSorgente in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Where(a => a.RigaCollegata > 0))
				{
					AggiornaLinkPadre(entityDestinazione, aRigaSorgente);
				}
			}

			return righeConsolidate;
		}

		/// <summary>
		/// Re-points note links inside the new document. The first query finds destination
		/// fulfilment rows whose linked source row is the source row's RigaCollegata, i.e. the
		/// parent. The second finds the destination row created from the source row itself, whose
		/// RigaCollegata becomes the parent's destination IdRiga. Example: source row 12 links to
		/// row 10, destination row 3 came from 10 and row 4 from 12, so row 4 gets RigaCollegata 3.
		/// Nothing changes when the parent is not in this document.
		/// </summary>
		protected void AggiornaLinkPadre(PackingListEntity entityDestinazione, RigaDocumentoOperativo rigaSorgente)
		{
			// The outer key selector ignores the row, so the join pairs each destination row with
			// every matching fulfilment row and only the fulfilment side filters. First() later
			// takes the first matching IdRiga.
			var aRigaDestinazioneConLinkDaImpostare = entityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>().Join(
				entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>(),
				righe => rigaSorgente.RigaCollegata,
				evasione => evasione.IdRigaDocumentoCollegato,
				(righe, evasione) => new { righe, evasione }).Where(a => a.evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento && rigaSorgente.RigaCollegata == a.evasione.IdRigaDocumentoCollegato).Select(a => new { IdRiga = a.evasione.IdRiga});

			if (aRigaDestinazioneConLinkDaImpostare.Count() != 0)
			{
				var aRigaDestinazioneLinkRigaCollegata = entityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>().Join(
				entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>(),
				righe => rigaSorgente.IdRiga,
				evasione => evasione.IdRigaDocumentoCollegato,
				(righe, evasione) => new { righe, evasione }).Where(a => a.evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento && rigaSorgente.IdRiga == a.evasione.IdRigaDocumentoCollegato).Select(a => new { a.evasione.IdRiga });

				var aRiga = aRigaDestinazioneLinkRigaCollegata.Count() == 0 ? null : entityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.IdRiga == aRigaDestinazioneLinkRigaCollegata.First().IdRiga).FirstOrDefault();

				if (aRiga != null)
				{
					aRiga.RigaCollegata = aRigaDestinazioneConLinkDaImpostare.First().IdRiga;
				}
			}
		}

		/// <summary>
		/// Creates one packing list row from a source order row and its simulation row, and adds it
		/// to the destination. Article, unit, lot, serial, variant, deposit and causale settings
		/// come from the source row. IdAnagrafica and IndirizzoMerce come from the head when
		/// positive, otherwise from the simulation row. Quantity, weights and volume come from
		/// AssegnaDatiSimulazione, and movement and fulfilment details are added last.
		/// </summary>
		protected virtual RigaDocumentoPackingList CreaRigaDocumento(PackingListEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, OrdineDaClienteEntity testaSorgenteEntity)
		{
			RigaDocumentoPackingList aNuovaRiga = (RigaDocumentoPackingList)entityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().CreateRow();
			entityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().Add(aNuovaRiga);
			aNuovaRiga.TipoRiga = riga.TipoRiga;
			aNuovaRiga.Articolo = riga.Articolo;
			aNuovaRiga.Descrizione = riga.Descrizione;
			aNuovaRiga.UnitaMisura = riga.UnitaMisura;
			aNuovaRiga.UnitaMisuraBase = riga.UnitaMisuraBase;
			aNuovaRiga.FattoreConversione = riga.FattoreConversione;

			aNuovaRiga.GestitoLotti = riga.GestitoLotti;
			aNuovaRiga.GestitoMatricole = riga.GestitoMatricole;
			aNuovaRiga.GestitoVarianti = riga.GestitoVarianti;
			aNuovaRiga.Causale1 = riga.Causale1;
			aNuovaRiga.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
			aNuovaRiga.Causale1_MovimentoAValore = riga.Causale1_MovimentoAValore;
			aNuovaRiga.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
			aNuovaRiga.Deposito1 = riga.Deposito1;
			aNuovaRiga.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
			aNuovaRiga.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
			aNuovaRiga.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;
			aNuovaRiga.GestitoLotti = riga.GestitoLotti;
			aNuovaRiga.GestitoVarianti = riga.GestitoVarianti;
			aNuovaRiga.NumeroVarianti = riga.NumeroVarianti;
			aNuovaRiga.LottiAutomatici = riga.LottiAutomatici;
			aNuovaRiga.LottiCaricoAutomatico = riga.LottiCaricoAutomatico;
			aNuovaRiga.LottiScaricoAutomatico = riga.LottiScaricoAutomatico;
			aNuovaRiga.GeneraCodiceLottoPreSalvataggio = riga.GeneraCodiceLottoPreSalvataggio;
			aNuovaRiga.ClasseNumerazioneLotti = riga.ClasseNumerazioneLotti;
			aNuovaRiga.GestitoMatricole = riga.GestitoMatricole;
			aNuovaRiga.MatricoleAutomatiche = riga.MatricoleAutomatiche;
			aNuovaRiga.MatricoleCaricoAutomatico = riga.MatricoleCaricoAutomatico;
			aNuovaRiga.MatricoleScaricoAutomatico = riga.MatricoleScaricoAutomatico;
			aNuovaRiga.GeneraCodiceMatricolaPreSalvataggio = riga.GeneraCodiceMatricolaPreSalvataggio;
			aNuovaRiga.ClasseNumerazioneMatricole = riga.ClasseNumerazioneMatricole;

            if (entityDestinazione.IdAnagrafica > 0)
            {
                aNuovaRiga.IdAnagrafica = entityDestinazione.IdAnagrafica;
            }
            else
            {
                aNuovaRiga.IdAnagrafica = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).IdAnagraficaSimulazione;
            }

			if (entityDestinazione.IndirizzoMerce > 0)
			{
				aNuovaRiga.IndirizzoMerce = entityDestinazione.IndirizzoMerce;
			}
			else
			{
				aNuovaRiga.IndirizzoMerce = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).IndirizzoMerce;
			}

			// Must run before QuantitaBase is computed, because it sets Quantita to the simulated
			// quantity.
			AssegnaDatiSimulazione(rigaSimulazione, aNuovaRiga);

			// For article and service rows the base quantity is Quantita times FattoreConversione,
			// rounded by ArrotondaQuantita: 5 boxes with factor 12 give 60.
			if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Servizio)
			{
				aNuovaRiga.FattoreConversione = riga.FattoreConversione;
				aNuovaRiga.QuantitaBase = ProdottiBase.ArrotondaQuantita(aNuovaRiga.Quantita * riga.FattoreConversione);
			}
			aNuovaRiga.RigaImportata = true;

			// idRigaElaborazione here is the slave row number, matched against the link rows'
			// IdRigaElaborazione.
			AggiornaDettaglioMovimentazione(entityDestinazione, aNuovaRiga, riga, idRigaElaborazione);

			return aNuovaRiga;
		}

		/// <summary>
		/// Builds the destination row's movement details from the cached source details linked to
		/// this row. Details are ordered by NrDettaglioMovimentazione and NrDettaglio, and
		/// consecutive ones are merged while lot, serial, coordinates, variants, NrDettaglio,
		/// attribute, job and sub-job stay equal. Each closed group becomes one new detail with the
		/// summed quantity, and AggiornaDettagliEvasione turns its source details into fulfilment
		/// rows.
		/// </summary>
		protected void AggiornaDettaglioMovimentazione(PackingListEntity entityDestinazione, RigaDocumentoPackingList rigaDest, RigaDocumentoOperativo riga, int idRigaElaborazione)
		{
			// Pairs each cached detail with the link rows of the same source document, and keeps
			// those whose link belongs to this destination row and to the same source row. Each
			// match is projected into a new RigaDettaglioMovimentazioneBase.
			var aRighe = mDettaglioMovimentazione.Cast<RigaDettaglioMovimentazioneBase>().Join(
				mEvasioneDocumenti.Cast<RigaEvasioneDocumenti>(),
				righe => righe.IdDocumento,
				evasione => evasione.IdDoc,
				(righe, evasione) => new { righe, evasione }).Where(a => a.evasione.IdRigaElaborazione == idRigaElaborazione && a.righe.IdRiga == a.evasione.IdRiga).OrderBy(a => a.righe.NrDettaglioMovimentazione).ThenBy(a => a.righe.NrDettaglio).Select(a => new RigaDettaglioMovimentazioneBase
				{
					IdDocumento = a.righe.IdDocumento,
					IdRiga = a.righe.IdRiga,
					NrDettaglio = a.righe.NrDettaglio,
					NrDettaglioMovimentazione = a.righe.NrDettaglioMovimentazione,
					NrDettaglioMovimentazioneLink = a.righe.NrDettaglioMovimentazioneLink,
					NrRigaDettaglioFiltrato = a.righe.NrRigaDettaglioFiltrato,
					Articolo = a.righe.Articolo,
					QtaGiacenza = a.righe.QtaGiacenza,
					QtaGiacenzaBase = a.righe.QtaGiacenzaBase,
					QtaPresuntoDisponibile = a.righe.QtaPresuntoDisponibile,
					QtaPresuntoDisponibileBase = a.righe.QtaPresuntoDisponibileBase,
					QtaDettaglio = a.righe.QtaDettaglio,
					QtaDettaglioBase = a.righe.QtaDettaglioBase,
					QtaNonFatturata = a.righe.QtaNonFatturata,
					QtaNonFatturataBase = a.righe.QtaNonFatturataBase,
					FattoreConversione = a.righe.FattoreConversione,
					IdMatricola = a.righe.IdMatricola,
					Matricola = a.righe.Matricola,
					MatricolaEsterna = a.righe.MatricolaEsterna,
					Anno = a.righe.Anno,
					IdLotto = a.righe.IdLotto,
					Lotto = a.righe.Lotto,
					IdCoordinataX = a.righe.IdCoordinataX,
					CoordinataX = a.righe.CoordinataX,
					IdCoordinataY = a.righe.IdCoordinataY,
					CoordinataY = a.righe.CoordinataY,
					IdCoordinataZ = a.righe.IdCoordinataZ,
					CoordinataZ = a.righe.CoordinataZ,
					IdCoordinataW = a.righe.IdCoordinataW,
					CoordinataW = a.righe.CoordinataW,
					IdVariante1 = a.righe.IdVariante1,
					Variante1 = a.righe.Variante1,
					IdVariante2 = a.righe.IdVariante2,
					Variante2 = a.righe.Variante2,
					IdVariante3 = a.righe.IdVariante3,
					Variante3 = a.righe.Variante3,
					IdVariante4 = a.righe.IdVariante4,
					Variante4 = a.righe.Variante4,
					IdVariante5 = a.righe.IdVariante5,
					Variante5 = a.righe.Variante5,
					Attributo = a.righe.Attributo,
					AttributoText1 = a.righe.AttributoText1,
					AttributoText2 = a.righe.AttributoText2,
					AttributoText3 = a.righe.AttributoText3,
					AttributoText4 = a.righe.AttributoText4,
					AttributoText5 = a.righe.AttributoText5,
					AttributoText6 = a.righe.AttributoText6,
					AttributoText7 = a.righe.AttributoText7,
					AttributoText8 = a.righe.AttributoText8,
					AttributoText9 = a.righe.AttributoText9,
					AttributoText10 = a.righe.AttributoText10,
					AttributoNum1 = a.righe.AttributoNum1,
					AttributoNum2 = a.righe.AttributoNum2,
					AttributoNum3 = a.righe.AttributoNum3,
					AttributoNum4 = a.righe.AttributoNum4,
					AttributoNum5 = a.righe.AttributoNum5,
					AttributoDate1 = a.righe.AttributoDate1,
					AttributoDate2 = a.righe.AttributoDate2,
					AttributoDate3 = a.righe.AttributoDate3,
					AttributoDate4 = a.righe.AttributoDate4,
					AttributoDate5 = a.righe.AttributoDate5,
					AttributoBool1 = a.righe.AttributoBool1,
					AttributoBool2 = a.righe.AttributoBool2,
					AttributoBool3 = a.righe.AttributoBool3,
					AttributoBool4 = a.righe.AttributoBool4,
					AttributoBool5 = a.righe.AttributoBool5,
					AttributoBool6 = a.righe.AttributoBool6,
					AttributoBool7 = a.righe.AttributoBool7,
					AttributoBool8 = a.righe.AttributoBool8,
					AttributoBool9 = a.righe.AttributoBool9,
					AttributoBool10 = a.righe.AttributoBool10,
					Commessa = a.righe.Commessa,
					SottoCommessa = a.righe.SottoCommessa,
					FlagQtaDisponibile = a.righe.FlagQtaDisponibile,
					CriterioScarico = a.righe.CriterioScarico,
					DescrizioneLottoMatricola = a.righe.DescrizioneLottoMatricola,
					IdFornitoreLottoMatricola = a.righe.IdFornitoreLottoMatricola,
					DataProduzione = a.righe.DataProduzione,
					DataCarico = a.righe.DataCarico,
					DataScadenza = a.righe.DataScadenza,
					Riferimento = a.righe.Riferimento,
					StatoQualita = a.righe.StatoQualita,
					DettaglioSostituzione = a.righe.DettaglioSostituzione,
					DettaglioFittizioDaImportazione = a.righe.DettaglioFittizioDaImportazione,
					RigaSostituita = a.righe.RigaSostituita,
					IdDocumentoCollegato = a.righe.IdDocumentoCollegato,
					IdRigaDocumentoCollegata = a.righe.IdRigaDocumentoCollegata,
					TipoDocumentoCollegato = a.righe.TipoDocumentoCollegato
				});

			List<RigaDettaglioMovimentazioneBase> aDettaglioNuovo = new List<RigaDettaglioMovimentazioneBase>();
			List<RigaDettaglioMovimentazioneBase> aListaOld = new List<RigaDettaglioMovimentazioneBase>();
			RigaDettaglioMovimentazioneBase aNewDettaglioMovimentazione = null;
			RigaDettaglioMovimentazioneBase aRigaMovimentazione = null;

			// Previous-row keys used by the break tests. nuovoDettaglio is true only before the
			// first detail, so the first one never flushes anything.
			int aNrDettaglioMovLast = 1;
			int aIdDocumentoLast = 0;
			int aIdRigaLast = 0;
            int aIdLottoLast = 0;
            int aIdMatricolaLast = 0;
            int aIdCoordinataXLast = 0;
            int aIdCoordinataYLast = 0;
            int aIdCoordinataZLast = 0;
            int aIdCoordinataWLast = 0;
            int aIdVariante1Last = 0;
            int aIdVariante2Last = 0;
            int aIdVariante3Last = 0;
            int aIdVariante4Last = 0;
            int aIdVariante5Last = 0;
            int aNrDettaglioLast = 0;
            string aAttributoLast = "";
            string aCommessaLast = "";
            string aSottocommessaLast = "";

            bool nuovoDettaglio = true;

			decimal aQtaDettaglio;
			aQtaDettaglio = 0;
			decimal aQtaDettaglioBase;
			aQtaDettaglioBase = 0;

			foreach (var aDettaglioMovimentazione in aRighe.ToList())
			{
                // A group closes in three cases: any key differs from the previous detail; the row
                // is serial-managed, which keeps one detail per source detail; or the detail comes
                // from the same source document and row as the previous one. Merging therefore
                // happens only between details of different source rows. Closing adds the pending
                // detail, turns its source details into fulfilment rows numbered from 1, resets
                // the totals and advances the movement number.
                if (nuovoDettaglio || aIdLottoLast != aDettaglioMovimentazione.IdLotto || aIdMatricolaLast != aDettaglioMovimentazione.IdMatricola || aIdCoordinataXLast != aDettaglioMovimentazione.IdCoordinataX || aIdCoordinataYLast != aDettaglioMovimentazione.IdCoordinataY || aIdCoordinataZLast != aDettaglioMovimentazione.IdCoordinataZ || aIdCoordinataWLast != aDettaglioMovimentazione.IdCoordinataW || aIdVariante1Last != aDettaglioMovimentazione.IdVariante1 || aIdVariante2Last != aDettaglioMovimentazione.IdVariante2 || aIdVariante3Last != aDettaglioMovimentazione.IdVariante3 || aIdVariante4Last != aDettaglioMovimentazione.IdVariante4 || aIdVariante5Last != aDettaglioMovimentazione.IdVariante5 || aNrDettaglioLast != aDettaglioMovimentazione.NrDettaglio || rigaDest.GestitoMatricole || aAttributoLast != aDettaglioMovimentazione.Attributo || aCommessaLast != aDettaglioMovimentazione.Commessa || aSottocommessaLast != aDettaglioMovimentazione.SottoCommessa || aIdDocumentoLast == aDettaglioMovimentazione.IdDocumento && aIdRigaLast == aDettaglioMovimentazione.IdRiga)
				{
					if (!nuovoDettaglio)
					{
						aDettaglioNuovo.Add(aNewDettaglioMovimentazione);

						int aNrDettaglio = 1;
						foreach (var aDettaglioEvasione in aListaOld)
						{
							AggiornaDettagliEvasione(entityDestinazione, rigaDest, riga, idRigaElaborazione, aDettaglioEvasione, aNewDettaglioMovimentazione, ref aNrDettaglio);
						}

						aRigaMovimentazione = null;
						aListaOld.Clear();
						aQtaDettaglio = 0;
						aQtaDettaglioBase = 0;
						aNrDettaglioMovLast++;
					}
				}

				// When both this detail and the previous one have NrDettaglio above 1, the same
				// test is repeated without the NrDettaglio term. It closes the group without
				// advancing aNrDettaglioMovLast.
				if (aDettaglioMovimentazione.NrDettaglio > 1 && aNrDettaglioLast > 1)
				{
					if (aIdLottoLast != aDettaglioMovimentazione.IdLotto || aIdMatricolaLast != aDettaglioMovimentazione.IdMatricola || aIdCoordinataXLast != aDettaglioMovimentazione.IdCoordinataX || aIdCoordinataYLast != aDettaglioMovimentazione.IdCoordinataY || aIdCoordinataZLast != aDettaglioMovimentazione.IdCoordinataZ || aIdCoordinataWLast != aDettaglioMovimentazione.IdCoordinataW || aIdVariante1Last != aDettaglioMovimentazione.IdVariante1 || aIdVariante2Last != aDettaglioMovimentazione.IdVariante2 || aIdVariante3Last != aDettaglioMovimentazione.IdVariante3 || aIdVariante4Last != aDettaglioMovimentazione.IdVariante4 || aIdVariante5Last != aDettaglioMovimentazione.IdVariante5 || rigaDest.GestitoMatricole || aAttributoLast != aDettaglioMovimentazione.Attributo || aCommessaLast != aDettaglioMovimentazione.Commessa || aSottocommessaLast != aDettaglioMovimentazione.SottoCommessa || aIdDocumentoLast == aDettaglioMovimentazione.IdDocumento && aIdRigaLast == aDettaglioMovimentazione.IdRiga)
					{
						if (!nuovoDettaglio)
						{
							aDettaglioNuovo.Add(aNewDettaglioMovimentazione);

							int aNrDettaglio = 1;
							foreach (var aDettaglioEvasione in aListaOld)
							{
								AggiornaDettagliEvasione(entityDestinazione, rigaDest, riga, idRigaElaborazione, aDettaglioEvasione, aNewDettaglioMovimentazione, ref aNrDettaglio);
							}

							aRigaMovimentazione = null;
							aListaOld.Clear();
							aQtaDettaglio = 0;
							aQtaDettaglioBase = 0;
						}
					}
				}

				// Each detail produces a new candidate copied from it, except IdDocumento and
				// IdRiga, which are set to 0 and to the destination row's IdRiga.
				aNewDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();

				var exceptKeys = new List<string> { "IdDocumento", "IdRiga" };
				EntityMapper.Copy(aDettaglioMovimentazione, aNewDettaglioMovimentazione, exceptKeys);

				aNewDettaglioMovimentazione.IdDocumento = 0;
				aNewDettaglioMovimentazione.IdRiga = rigaDest.IdRiga;

				// The movement number is renumbered only when neither causale moves between
				// deposits. Otherwise the source NrDettaglioMovimentazione copied above is kept.
				if (!rigaDest.Causale1_MovimentoDaDepositoADeposito && !rigaDest.Causale2_MovimentoDaDepositoADeposito)
				{
					aNewDettaglioMovimentazione.NrDettaglioMovimentazione = aNrDettaglioMovLast;
				}
				
				// The candidate carries the running group total. Details of 2 and 3 in one group
				// give candidates of 2 and then 5, and the last candidate, 5, is the one added
				// when the group closes.
				aNewDettaglioMovimentazione.QtaDettaglio = aDettaglioMovimentazione.QtaDettaglio + aQtaDettaglio;
				aNewDettaglioMovimentazione.QtaDettaglioBase = aDettaglioMovimentazione.QtaDettaglioBase + aQtaDettaglioBase;

				aNewDettaglioMovimentazione.State = EntityState.Added;
				// Real source details are marked as precompiled. Fictitious ones are not, and are
				// flagged DettaglioFittizioDaImportazione instead.
				aNewDettaglioMovimentazione.Precompilato = !aDettaglioMovimentazione.IsDettaglioFittizio;

				if (aDettaglioMovimentazione.IsDettaglioFittizio)
				{
					aNewDettaglioMovimentazione.DettaglioFittizioDaImportazione = true;
				}

				aIdDocumentoLast = aDettaglioMovimentazione.IdDocumento;
				aIdRigaLast = aDettaglioMovimentazione.IdRiga;
				aIdLottoLast = aDettaglioMovimentazione.IdLotto;
				aIdMatricolaLast = aDettaglioMovimentazione.IdMatricola;
				aIdCoordinataXLast = aDettaglioMovimentazione.IdCoordinataX;
				aIdCoordinataYLast = aDettaglioMovimentazione.IdCoordinataY;
				aIdCoordinataZLast = aDettaglioMovimentazione.IdCoordinataZ;
				aIdCoordinataWLast = aDettaglioMovimentazione.IdCoordinataW;
				aIdVariante1Last = aDettaglioMovimentazione.IdVariante1;
				aIdVariante2Last = aDettaglioMovimentazione.IdVariante2;
				aIdVariante3Last = aDettaglioMovimentazione.IdVariante3;
				aIdVariante4Last = aDettaglioMovimentazione.IdVariante4;
				aIdVariante5Last = aDettaglioMovimentazione.IdVariante5;
				aAttributoLast = aDettaglioMovimentazione.Attributo;
				aCommessaLast = aDettaglioMovimentazione.Commessa;
				aSottocommessaLast = aDettaglioMovimentazione.SottoCommessa;

				aQtaDettaglio += aDettaglioMovimentazione.QtaDettaglio;
				aQtaDettaglioBase += aDettaglioMovimentazione.QtaDettaglioBase;

				aNrDettaglioLast = aDettaglioMovimentazione.NrDettaglio;

				aRigaMovimentazione = aDettaglioMovimentazione;
				aListaOld.Add(aRigaMovimentazione);

				nuovoDettaglio = false;
			}

			// Flushes the last open group. With no matching details aListaOld is empty and nothing
			// is added, so the row gets no movement details.
			if (aRighe.Cast<RigaDettaglioMovimentazioneBase>().ToList().Count() == 1 || aListaOld.Count > 0)
			{
				aDettaglioNuovo.Add(aNewDettaglioMovimentazione);

				int aNrDettaglio = 1;
				foreach (var aRigaEvasione in aListaOld)
				{
					AggiornaDettagliEvasione(entityDestinazione, rigaDest, riga, idRigaElaborazione, aRigaEvasione, aNewDettaglioMovimentazione, ref aNrDettaglio);
				}
			}

			entityDestinazione.DettagliMovimentazione.AddRange(aDettaglioNuovo);
		}

		/// <summary>
		/// Creates the destination fulfilment rows for one old source detail. It selects the cached
		/// fulfilment rows of that exact detail (document, row, NrDettaglio and movement number)
		/// whose link belongs to this destination row. For each match it adds one new row that
		/// points back to the source detail, with the new movement number and zero evaded
		/// quantities.
		/// </summary>
		protected void AggiornaDettagliEvasione(PackingListEntity entityDestinazione, RigaDocumentoPackingList rigaDest, RigaDocumentoOperativo riga, int idRigaElaborazione, RigaDettaglioMovimentazioneBase oldRigaDettaglioMovimentazione, RigaDettaglioMovimentazioneBase newRigaDettaglioMovimentazione, ref int nrDettaglioEvasione)
		{
			var aRighe = mDettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Join(
				mEvasioneDocumenti.Cast<RigaEvasioneDocumenti>(),
				righe => righe.IdDocumento,
				evasione => evasione.IdDoc,
				(righe, evasione) => new { righe, evasione }).Where(a => a.evasione.IdRigaElaborazione == idRigaElaborazione && a.righe.IdRiga == a.evasione.IdRiga && a.righe.NrDettaglioMovimentazione == oldRigaDettaglioMovimentazione.NrDettaglioMovimentazione && a.righe.IdDocumento == oldRigaDettaglioMovimentazione.IdDocumento && a.righe.IdRiga == oldRigaDettaglioMovimentazione.IdRiga && a.righe.NrDettaglio == oldRigaDettaglioMovimentazione.NrDettaglio).Select(a => new RigaDettaglioEvasioneCommon
				{
					IdDocumento = a.righe.IdDocumento,
					IdRiga = a.righe.IdRiga,
					NrDettaglio = a.righe.NrDettaglio,
					NrDettaglioMovimentazione = a.righe.NrDettaglioMovimentazione,
					NrDettaglioEvasione = a.righe.NrDettaglioEvasione,
					TipoDocumentoCollegato = a.righe.TipoDocumentoCollegato,
					IdDocumentoCollegato = a.righe.IdDocumentoCollegato,
					IdRigaDocumentoCollegato = a.righe.IdRigaDocumentoCollegato,
					NrDettaglioDocumentoCollegato = a.righe.NrDettaglioDocumentoCollegato,
					NrDettaglioMovimentazioneDocumentoCollegato = a.righe.NrDettaglioMovimentazioneDocumentoCollegato,
					NrDettaglioEvasioneDocumentoCollegato = a.righe.NrDettaglioEvasioneDocumentoCollegato,
					QtaDettaglio = a.righe.QtaDettaglio,
					QtaDettaglioBase = a.righe.QtaDettaglioBase,
					QtaEvasa = a.righe.QtaEvasa,
					QtaEvasaBase = a.righe.QtaEvasaBase,
					QtaCrossAreaEvasa = a.righe.QtaCrossAreaEvasa,
					QtaCrossAreaEvasaBase = a.righe.QtaCrossAreaEvasaBase,
					Chiusa = a.righe.Chiusa
				});

			List<RigaDettaglioEvasioneCommon> aListaDettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
			RigaDettaglioEvasioneCommon aDettaglioEvasioneNew = null;

			foreach (var aItem in aRighe.ToList())
			{
				aDettaglioEvasioneNew = new RigaDettaglioEvasioneCommon();
				aDettaglioEvasioneNew.State = EntityState.Added;

				aDettaglioEvasioneNew.IdDocumento = 0;
				aDettaglioEvasioneNew.IdRiga = rigaDest.IdRiga;
				aDettaglioEvasioneNew.NrDettaglio = aItem.NrDettaglio;
				aDettaglioEvasioneNew.NrDettaglioMovimentazione = newRigaDettaglioMovimentazione.NrDettaglioMovimentazione;
				// nrDettaglioEvasione is shared by reference across the old details of one group
				// and starts at 1 per group, so two old details with one fulfilment row each give
				// numbers 1 and 2.
				aDettaglioEvasioneNew.NrDettaglioEvasione = nrDettaglioEvasione;
				// The linked document type is the wizard's origin type, not a value read from the
				// source row.
				aDettaglioEvasioneNew.TipoDocumentoCollegato = Entity.TipoDocumentoOrigine;
				aDettaglioEvasioneNew.IdDocumentoCollegato = aItem.IdDocumento;
				aDettaglioEvasioneNew.IdRigaDocumentoCollegato = aItem.IdRiga;
				aDettaglioEvasioneNew.NrDettaglioDocumentoCollegato = aItem.NrDettaglio;
				aDettaglioEvasioneNew.NrDettaglioMovimentazioneDocumentoCollegato = aItem.NrDettaglioMovimentazione;
				aDettaglioEvasioneNew.NrDettaglioEvasioneDocumentoCollegato = aItem.NrDettaglioEvasione;

				aDettaglioEvasioneNew.QtaDettaglio = aItem.QtaDettaglio;
				aDettaglioEvasioneNew.QtaDettaglioBase = aItem.QtaDettaglioBase;
				// New rows start with nothing evaded and are left open; only QtaDettaglio and its
				// base quantity are taken from the source.
				aDettaglioEvasioneNew.QtaEvasa = decimal.Zero;
				aDettaglioEvasioneNew.QtaEvasaBase = decimal.Zero;
				aDettaglioEvasioneNew.QtaCrossAreaEvasa = decimal.Zero;
				aDettaglioEvasioneNew.QtaCrossAreaEvasaBase = decimal.Zero;
				aDettaglioEvasioneNew.Chiusa = false;

				nrDettaglioEvasione++;

				aListaDettaglioEvasione.Add(aDettaglioEvasioneNew);
			}

			entityDestinazione.DettaglioEvasione.AddRange(aListaDettaglioEvasione);
		}

		/// <summary>
		/// Copies the simulated quantity, weights, volume, document number and date, and packaging
		/// type onto the destination row. The casts throw InvalidCastException unless
		/// rigaSimulazione is a RigaDocumentoGenerazionePackingList, the type
		/// CompilaRigheDestinazione passes.
		/// </summary>
		protected virtual void AssegnaDatiSimulazione(RigaDocumentoOperativo rigaSimulazione, RigaDocumentoPackingList rigaDestinazione)
		{
			rigaDestinazione.Quantita = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).QtaUtilizzata;
			rigaDestinazione.PesoNetto = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).PesoNettoSimulazione;
			rigaDestinazione.PesoLordo = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).PesoLordoSimulazione;
			rigaDestinazione.Volume = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).VolumeSimulazione;
			rigaDestinazione.NumeroDocumento = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).NumeroDocumentoSimulazione;
			rigaDestinazione.DataDocumento = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).DataDocumentoSimulazione;
			rigaDestinazione.CodTipologiaConfezione = ((RigaDocumentoGenerazionePackingList)rigaSimulazione).TipologiaConfezioneSimulazione;
		}

		/// <summary>
		/// Fills the destination head. It loads the source order head by the row's IdDoc and takes
		/// date, property, numbering class, appearance, delivery address and carrier from
		/// Entity.DatiModificabili. It then sets numbering and state, copies matching extension
		/// fields and shipping data from the source trailer, and finally loads the three
		/// per-document caches.
		/// </summary>
		protected virtual void CompilaTestaDestinazione(PackingListEntity entityDestinazione, OrdineDaClienteEntity testaSorgenteEntity, DataRow rigaSimulazione)
		{
			StringBuilder aSQL = new StringBuilder();
			DataDB aDatabase = DataDBFactory.DBCreate();

			CurrentUserContext.Data(UserContext.Current);

			aSQL.Append("SELECT * ");
			aSQL.Append("FROM ATTDocTeste ");
			aSQL.Append("WHERE IdDoc = @IdDoc");

			DataParameters aDataParameters = new DataParameters();
			aDataParameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));
			// ExecuteRead fills the cloned order entity's head from ATTDocTeste; its IdAnagrafica
			// and extensions are used below.
			aDatabase.ExecuteRead(testaSorgenteEntity, aSQL.ToString(), aDataParameters);

			// IdDocRelationInfo is 1-based, and DatiModificabili is expected to hold the documents
			// in that same order with no gaps, so document 3 reads DatiModificabili[2].
			// LeggiDatiModificabili sorts by IdDocRelationInfo.
			int aIndex = rigaSimulazione.GetField<int>("IdDocRelationInfo") - 1;

			entityDestinazione.DataDocumento = Entity.DatiModificabili[aIndex].DataDocumento;
			entityDestinazione.DataRegistrazione = Entity.DataRegistrazione;
			entityDestinazione.CodiceProprieta = Entity.DatiModificabili[aIndex].Proprieta;
			// SetProprieta applies the chosen property before numbering is looked up. The lookup
			// uses the destination's type, registration date, family, register and numbering code.
			entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, entityDestinazione.CodiceProprieta), true);
			entityDestinazione.ClassePackingList = Entity.DatiModificabili[aIndex].ClasseNumerazione;

			NumerazioneDocumento aNumerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
			entityDestinazione.SetNumerazioneDocumento(aNumerazioneDocumento, true);

			entityDestinazione.Aspetto = Entity.DatiModificabili[aIndex].Aspetto;
			entityDestinazione.IndirizzoMerce = (short)Entity.DatiModificabili[aIndex].IdIndirizzoMerce;
			entityDestinazione.Vettore1 = Entity.DatiModificabili[aIndex].Vettore1;

			// The head takes the source customer only when the break criteria include
			// IdAnagrafica. Otherwise it keeps the template value, which CreaRigaDocumento uses
			// only if positive, falling back to each row's IdAnagraficaSimulazione.
			if (Entity.PackingListIdAnagrafica)
			{
				entityDestinazione.IdAnagrafica = testaSorgenteEntity.IdAnagrafica;
			}

			entityDestinazione.StatoDocumento = StatoPackingList.Emessa;

			// Extension fields are copied only when both entities have an Extensions collection,
			// and only for names defined on both.
			if (entityDestinazione.Extensions != null && testaSorgenteEntity.Extensions != null)
			{
				foreach (FieldColumnInfo aColumnInfo in testaSorgenteEntity.Extensions.Definitions)
				{
					if (entityDestinazione.Extensions.Contains(aColumnInfo.Name))
					{
						entityDestinazione.Extensions[aColumnInfo.Name] = testaSorgenteEntity.Extensions[aColumnInfo.Name];
					}
				}
			}

			aSQL.Remove(0, aSQL.Length);
			aSQL.Append("SELECT * FROM {C} ");
			aSQL.Append("WHERE IdDoc = @IdDoc");

			// The trailer table is ATTDocCoda when the origin family is active cycle or warehouse,
			// PASDocCoda otherwise. It is read into the source entity's CodaDocumento, which
			// requires that entity to be a DocumentoVenditaEntity.
			aSQL.Replace("{C}", (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.Magazzino ? "ATTDocCoda" : "PASDocCoda"));

			aDataParameters = new DataParameters();
			aDataParameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));
			aDatabase.ExecuteRead(((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento, aSQL.ToString(), aDataParameters);

			// Riferimenti Trasporto
			entityDestinazione.RagioneSocialeSpedizione = ((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento.RagioneSocialeSpedizione;
			entityDestinazione.IndirizzoSpedizione = ((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento.IndirizzoSpedizione;
			entityDestinazione.CittaSpedizione = ((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento.CittaSpedizione;
			entityDestinazione.CapSpedizione = ((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento.CapSpedizione;
			entityDestinazione.ProvinciaSpedizione = ((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento.ProvinciaSpedizione;
			entityDestinazione.NazioneSpedizione = ((DocumentoVenditaEntity)testaSorgenteEntity).CodaDocumento.NazioneSpedizione;

			// Loaded last and all keyed by the row's IdDocRelationInfo. Each only reads the
			// database into its own field, so their mutual order does not matter, but all must
			// finish before CompilaRigheDestinazione runs.
			CompilaEvasioneDocumenti(rigaSimulazione);
			CompilaDettaglioMovimentazione(rigaSimulazione);
			CompilaDettaglioEvasione(rigaSimulazione);

		}

		/// <summary>
		/// Replaces mDettaglioEvasione with the stored fulfilment details of every source row
		/// linked to this document in the link table.
		/// </summary>
		protected void CompilaDettaglioEvasione(DataRow rigaSimulazione)
		{
			StringBuilder aSQL = new StringBuilder();
			DataDB aDatabase = DataDBFactory.DBCreate();

			aSQL.Append("SELECT D.* ");
			aSQL.Append("FROM ATTDocDettaglioEvasione D ");
			aSQL.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDoc AND D.IdRiga = Simulazione.IdRiga ", Entity.TabelleLinkEvasioneDocumenti.TableName);
			aSQL.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

			mDettaglioEvasione = aDatabase.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(aSQL.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
		}

		/// <summary>
		/// Replaces mDettaglioMovimentazione with the movement details of this document's source
		/// rows. The first SELECT reads stored details with an open fulfilment row, excluding rows
		/// that have manual details; a second SELECT joined by UNION ALL reads those manual
		/// details. With DettagliDisponibili or DettagliEvadibili, quantities are then aligned
		/// between paired detail lines, and details without availability or quantity are dropped.
		/// </summary>
		protected virtual void CompilaDettaglioMovimentazione(DataRow rigaSimulazione)
		{
            ParametriAzienda paramAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

			StringBuilder aSQL = new StringBuilder();
			DataDB aDatabase = DataDBFactory.DBCreate();

			aSQL.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");

			if (Entity.DettagliDisponibili)
			{
				// With DettagliDisponibili the quantities come from the evadible-details table:
				// QtaDettaglioBase is QtaEvadibile, and QtaDettaglio is QtaEvadibile divided by
				// the conversion factor (24 over factor 6 gives 4). A factor of 0 leaves the base
				// value.
				aSQL.Append(" QtaDettaglio = CASE WHEN DM.FattoreConversione <> 0 THEN DEvad.QtaEvadibile/DM.FattoreConversione ELSE DEvad.QtaEvadibile END,  QtaDettaglioBase = DEvad.QtaEvadibile, ");
				aSQL.Append("QtaGiacenzaBase =  DEvad.QtaDisponibile, ");
			}
			else
			{
				aSQL.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
			}

			aSQL.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
			aSQL.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			aSQL.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
			aSQL.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
			aSQL.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			aSQL.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
			// Each CASE takes lot data when IdLotto is positive, otherwise serial data when
			// IdMatricola is positive, otherwise NULL.
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
			aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
			aSQL.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
			aSQL.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
			aSQL.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
			aSQL.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
			aSQL.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
			aSQL.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
			aSQL.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
			aSQL.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
			  
			// The attribute columns are added to both SELECTs under the same setting. UNION ALL
			// needs both parts to produce the same number and order of columns, so any change here
			// must be mirrored in the second SELECT.
			if (paramAzienda.AbilitaGestioneAttributiDettagli)
			{
			    aSQL.Append(",");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
			    aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }
			
			aSQL.Append("FROM ATTDocDettaglioMovimentazione DM ");
			aSQL.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
			aSQL.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
			// The INNER JOIN keeps only details with an open fulfilment row (Chiusa <> 1) for the
			// same detail and movement number.
			aSQL.Append("INNER JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
			aSQL.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov AND DE.Chiusa <> 1 ");
			aSQL.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.TabelleLinkEvasioneDocumenti.TableName);

			// Entity.TabellaDettagliMovimentazione must already exist, because its TableName is
			// read directly here; EseguiRefresh creates it in the Filtri step.
			if (!string.IsNullOrWhiteSpace(Entity.TabellaDettagliMovimentazione.TableName))
			{
				aSQL.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.TabellaDettagliMovimentazione.TableName);
			}

			aSQL.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
			aSQL.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
			aSQL.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
			aSQL.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
			aSQL.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
			aSQL.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
			aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
			aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
			aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
			aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
			aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
			aSQL.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
  
			if (Entity.DettagliDisponibili)
			{
				aSQL.AppendFormat("LEFT JOIN {0} DEvad ON DM.IdDoc = DEvad.IdDoc ", Entity.TabellaDettagliEvadibili);
				aSQL.Append("AND DM.IdRiga = DEvad.IdRiga ");
				aSQL.Append("AND DM.NrDettaglio = DEvad.NrDettaglio ");
				aSQL.Append("AND DM.NrDettaglioMov = DEvad.NrDettaglioMov ");
			}

			 if (paramAzienda.AbilitaGestioneAttributiDettagli)
			 {
			     aSQL.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
			     aSQL.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
			 }
			
			aSQL.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");

			if (!string.IsNullOrWhiteSpace(Entity.TabellaDettagliMovimentazione.TableName))
			{
				// Anti-join: stored details are read only for source rows with no entry in the
				// manual details table. Rows that have entries get their details from the second
				// SELECT instead.
				aSQL.Append("AND TempDettagliMovimentazione.IdDoc is null ");
				aSQL.Append("UNION ALL ");

				// Second part: manual details from the temp table. Lot and serial codes fall back
				// to the temp row's own values when no master record matches. Description, dates
				// and reference come from the temp row, and so do the quantities, even with
				// DettagliDisponibili.
				aSQL.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, ");

				if (Entity.DettagliDisponibili)
				{
					aSQL.Append("QtaGiacenzaBase =  DEvad.QtaDisponibile, ");
				}
				else
				{
					aSQL.Append("QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
				}

				aSQL.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
				aSQL.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
				aSQL.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
				aSQL.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
				aSQL.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
				aSQL.Append("R.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, IsNull(AM.CodMatricolaEsterna, DM.CodMatricolaEsterna) As CodMatricolaEsterna, ");
				aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
				aSQL.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
				aSQL.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
				aSQL.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
				aSQL.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
				aSQL.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
				aSQL.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
				aSQL.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
				aSQL.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
				aSQL.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
				aSQL.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");

				if (paramAzienda.AbilitaGestioneAttributiDettagli)
				{
				    aSQL.Append(",");
				    aSQL.Append("DM.AttText1, ");
				    aSQL.Append("DM.AttText2, ");
				    aSQL.Append("DM.AttText3, ");
				    aSQL.Append("DM.AttText4, ");
				    aSQL.Append("DM.AttText5, ");
				    aSQL.Append("DM.AttText6, ");
				    aSQL.Append("DM.AttText7, ");
				    aSQL.Append("DM.AttText8, ");
				    aSQL.Append("DM.AttText9, ");
				    aSQL.Append("DM.AttText10, ");
				    aSQL.Append("DM.AttNum1, ");
				    aSQL.Append("DM.AttNum2, ");
				    aSQL.Append("DM.AttNum3, ");
				    aSQL.Append("DM.AttNum4, ");
				    aSQL.Append("DM.AttNum5, ");
				    aSQL.Append("DM.AttDate1, ");
				    aSQL.Append("DM.AttDate2, ");
				    aSQL.Append("DM.AttDate3, ");
				    aSQL.Append("DM.AttDate4, ");
				    aSQL.Append("DM.AttDate5, ");
				    aSQL.Append("DM.AttBool1, ");
				    aSQL.Append("DM.AttBool2, ");
				    aSQL.Append("DM.AttBool3, ");
				    aSQL.Append("DM.AttBool4, ");
				    aSQL.Append("DM.AttBool5, ");
				    aSQL.Append("DM.AttBool6, ");
				    aSQL.Append("DM.AttBool7, ");
				    aSQL.Append("DM.AttBool8, ");
				    aSQL.Append("DM.AttBool9, ");
				    aSQL.Append("DM.AttBool10 ");
				}
				
				aSQL.AppendFormat("FROM {0} DM ", Entity.TabellaDettagliMovimentazione.TableName);
				aSQL.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
				aSQL.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
				// LEFT OUTER here, unlike the first part, so manual details are read even without
				// a fulfilment row.
				aSQL.Append("LEFT OUTER JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
				aSQL.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
				aSQL.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.TabelleLinkEvasioneDocumenti.TableName);
				aSQL.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
				aSQL.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
				aSQL.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
				aSQL.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
				aSQL.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
				aSQL.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
				aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
				aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
				aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
				aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
				aSQL.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
				aSQL.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

				if (Entity.DettagliDisponibili)
				{
					aSQL.AppendFormat("LEFT JOIN {0} DEvad ON DM.IdDoc = DEvad.IdDoc ", Entity.TabellaDettagliEvadibili);
					aSQL.Append("AND DM.IdRiga = DEvad.IdRiga ");
					aSQL.Append("AND DM.NrDettaglio = DEvad.NrDettaglio ");
					aSQL.Append("AND DM.NrDettaglioMov = DEvad.NrDettaglioMov ");
				}

				if (paramAzienda.AbilitaGestioneAttributiDettagli)
				{
				    aSQL.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
				    aSQL.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
				}

				aSQL.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
			}

			mDettaglioMovimentazione = aDatabase.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(aSQL.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));

			if (Entity.DettagliDisponibili || Entity.DettagliEvadibili)
			{
				// For details whose causale has a positive FlagQtaDisponibile, the quantities are
				// copied from the paired line of the same row. The pair is NrDettaglio 2 when this
				// detail is 1, otherwise 1, with NrDettaglioMovimentazione equal to this detail's
				// NrDettaglioMovimentazioneLink. Without a pair the values stay as read.
				foreach (var riga in mDettaglioMovimentazione.Where(a => a.FlagQtaDisponibile == Segno.Positivo))
				{
					int numeroDettaglio = 1;

					if (riga.NrDettaglio == 1)
					{
						numeroDettaglio = 2;
					}

					var dettaglioLink = mDettaglioMovimentazione.Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == numeroDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazioneLink).FirstOrDefault();
					if (dettaglioLink != null)
					{
						riga.QtaGiacenzaBase = dettaglioLink.QtaGiacenzaBase;
						riga.QtaDettaglio = dettaglioLink.QtaDettaglio;
						riga.QtaDettaglioBase = dettaglioLink.QtaDettaglioBase;
					}
				}

				// Details are then dropped when DettagliDisponibili is set and QtaGiacenzaBase is
				// 0 or less, or when DettagliEvadibili is set and QtaDettaglio is 0 or less.
				// ToList takes a copy first, so removing from the list does not break the
				// enumeration.
				foreach (var minimoDispo in mDettaglioMovimentazione.Where(a => ((Entity.DettagliDisponibili && a.QtaGiacenzaBase <= 0) || (Entity.DettagliEvadibili && a.QtaDettaglio <= 0))).ToList())
				{
					mDettaglioMovimentazione.Remove(minimoDispo);
				}
			}
		}

		/// <summary>
		/// Replaces mEvasioneDocumenti with this document's link rows. Their IdRigaElaborazione is
		/// the destination row number used to match details to rows.
		/// </summary>
		protected void CompilaEvasioneDocumenti(DataRow rigaSimulazione)
		{
			StringBuilder aSQL = new StringBuilder();
			DataDB aDatabase = DataDBFactory.DBCreate();

			aSQL.Append("SELECT * ");
			aSQL.AppendFormat("FROM {0} ", Entity.TabelleLinkEvasioneDocumenti.TableName);
			aSQL.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

			mEvasioneDocumenti = aDatabase.ExecuteRead<List<RigaEvasioneDocumenti>>(aSQL.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
		}

		/// <summary>
		/// One entry per master row, ordered by IdDocRelationInfo, with the break columns after id and
		/// type; the comma is added only when there are break columns.
		/// </summary>
		protected virtual List<GenerazinePackingListDatiModificabili> LeggiDatiModificabili(string tempTable)
		{
			StringBuilder sb = new StringBuilder();

			string criteriTrasformazione = string.Empty;
			// Same criteria call as CreaStrutturaMaster, so the columns it names exist in the
			// master table read here.
			criteriTrasformazione = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriteriTrasformazioneInfoList, TipoCriterio.Select, TipoTabellaCriterio.Tabella);

			sb.AppendFormat("SELECT IdDocRelationInfo, TipoDocumento ");

			if (!string.IsNullOrWhiteSpace(criteriTrasformazione))
			{
				sb.Append(", ");
			}

			sb.Append(criteriTrasformazione);

			sb.AppendFormat(" FROM {0} TS ", tempTable);
			sb.Append("ORDER BY IdDocRelationInfo");

			return DataDBFactory.DBCreate().ExecuteRead<List<GenerazinePackingListDatiModificabili>>(sb.ToString());
		}

		/// <summary>
		/// Builds the editable head data, one entry per master row. Each entry gets the destination
		/// property, a numbering class and the wizard's document and registration dates. The class
		/// is the explicit destination class, or the property's packing list class when none is
		/// set. The list is serialized into the result and kept on Entity for
		/// CompilaTestaDestinazione.
		/// </summary>
		protected virtual void ImpostaDatiTrasporto(string tempTable, string tempTableSlave, ResultEntity resultEntity)
		{
			List<GenerazinePackingListDatiModificabili> aDatiModificabili = LeggiDatiModificabili(tempTable);

			ParametriAziendaVendite aParametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

			string aNumerazionePackingList = string.Empty;

			ProprietaDocumentoVendita aProprieta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaDestinazione);

			foreach (GenerazinePackingListDatiModificabili aTesta in aDatiModificabili)
			{
				//Aggiorno campi testa con quelli fissi del config wizard
                aNumerazionePackingList = aProprieta.ClassePackingList;
				aTesta.Proprieta = Entity.ProprietaDestinazione;

				if (!string.IsNullOrWhiteSpace(Entity.ClasseNumerazioneDestinazione))
				{
					aTesta.ClasseNumerazione = Entity.ClasseNumerazioneDestinazione;
				}
				else
				{
					aTesta.ClasseNumerazione = aNumerazionePackingList;
				}

				aTesta.DataDocumento = Entity.DataDocumento;
				aTesta.DataRegistrazione = Entity.DataRegistrazione;
			}

			resultEntity.Data.Add("DatiCreazioneDocumentoPackingList", SerializeHelper.DataContractSerialize(aDatiModificabili, false));
			Entity.DatiModificabili = aDatiModificabili;
		}

		
		#endregion
		#region Protected Members
		/// <summary>
		/// Builds the simulation. It creates empty master/slave and link tables; then, per
		/// criterion, it inserts master rows, reads the rows to place, and inserts slave rows and
		/// links. Master ids continue from the previous criterion's maximum, and aProgressivoRiga
		/// carries the slave document id across criteria, so both numberings stay aligned. Example:
		/// three documents for the first criterion use ids 1 to 3 in both tables, and the second
		/// criterion starts at 4.
		/// </summary>
		protected void EseguiSimulazione(ResultEntity resultEntity, List<CriterioTrasformazioneInfo> criteriTrasformazione)
		{
			mResult = resultEntity;

			DataDB aDatabase;
			StringBuilder aCriteriTrasformazioneSql = new StringBuilder();

			TempTable1N aSimulazione;

			aDatabase = DataDBFactory.DBCreate();
			DataTable IdDocTable = new DataTable();

			aSimulazione = CreaTempTable1NSimulazione(criteriTrasformazione);

			TempTable aTabellaOnlyIdDoc = CreaTemporaneoEvasioneDocumenti();

			var aRigheSimulazioneSlave = aSimulazione.Slave;
			int aProgressivoRiga = 1;
			int aMaxIdDocRelationInfo = 0;

			foreach (CriterioTrasformazioneInfo aCriterioTrasformazione in criteriTrasformazione)
			{
				string aCriteriRotturaSelect = string.Empty;
				string aCriteriRotturaGroupBy = string.Empty;
				string aCriteriRotturaInsertInto = string.Empty;

				LeggiCriteriTraformazione(aCriterioTrasformazione.Criterio, ref aCriteriRotturaInsertInto, ref aCriteriRotturaSelect, ref aCriteriRotturaGroupBy);

				InserisciRigheMaster(aCriteriRotturaInsertInto, aCriteriRotturaSelect, aCriteriRotturaGroupBy, aSimulazione.Master.TableName, aCriterioTrasformazione.TipoDocumentoDestinazione, ref aMaxIdDocRelationInfo);

				IdDocTable = LeggiRigheDaInserire(aCriteriRotturaSelect, aCriteriRotturaGroupBy, aCriterioTrasformazione.TipoDocumentoDestinazione);

				InserisciRigheSlave(aRigheSimulazioneSlave, IdDocTable, aTabellaOnlyIdDoc, ref aProgressivoRiga, aCriterioTrasformazione.TipoDocumentoDestinazione);

			}

			Refresh(aSimulazione);
			Refresh(aTabellaOnlyIdDoc);

			// An empty master means no selected row qualified; the error sends the wizard back to
			// Selezione.
			if (aSimulazione.Master.IsEmpty)
			{
				mResult.MessageList.Add(new MessageItem("Non sono presenti righe da elaborare.", -1, MessageType.Error));
				mResult.Data.Add("CurrentState", "Selezione");
			}

			// Publishes the tables and the IdAnagrafica flag to the result and the entity.
			// Entity.Simulazione and TabelleLinkEvasioneDocumenti are what GeneraDocumenti and the
			// Compila methods read later.
			mResult.Data.Add(aSimulazione);
			mResult.Data.Add(aTabellaOnlyIdDoc);
			mResult.Data.Add("ListaFormatInfo", Entity.ListaFormatInfo);
			mResult.Data.Add("PackingListIdAnagrafica", mPackingListIdAnagrafica);
			Entity.PackingListIdAnagrafica = mPackingListIdAnagrafica;
			Entity.Simulazione = aSimulazione;
			Entity.TabelleLinkEvasioneDocumenti = aTabellaOnlyIdDoc;
		}
		
		/// <summary>
		/// Loads the three SQL fragments of one criterion: the destination column list for INSERT
		/// INTO, and the origin SELECT and GROUP BY lists. The IdAnagrafica flag is recomputed from
		/// the SELECT fragment.
		/// </summary>
		protected virtual void LeggiCriteriTraformazione(int criterioTrasformazione, ref string criteriRotturaInsertInto, ref string criteriRotturaSelect, ref string criteriRotturaGroupBy)
		{
			//Recupera i criteri di rottura dalla destinazione riferiti alla Testa
			criteriRotturaInsertInto = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.InsertInto, TipoTabellaCriterio.Tabella);

			//Recupera i criteri di rottura dall'origine
			criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Tabella);
			criteriRotturaGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Tabella);

			mPackingListIdAnagrafica = criteriRotturaSelect.Contains("IdAnagrafica");
		}

		/// <summary>
		/// Creates the empty simulation tables, related on IdDocRelationInfo. The master comes from
		/// CreaStrutturaMaster; the slave has the column types later filled by
		/// InserisciRigaArticolo. The WHERE 0 = 1 selects return no rows and only define the
		/// columns.
		/// </summary>
		protected virtual TempTable1N CreaTempTable1NSimulazione(List<CriterioTrasformazioneInfo> criteriTrasformazione)
		{
			StringBuilder aSQL = new StringBuilder();
			StringBuilder aSQLSlave = new StringBuilder();

			aSQL = CreaStrutturaMaster(criteriTrasformazione);
						
			aSQLSlave.Clear();

			aSQLSlave.Append("SELECT CAST(0 As Int) As IdRigaElaborazione, R.IdDoc, R.IdRiga, NrRiga, CAST(0 As Int) As IdDocRelationInfo, TipoRiga, R.CodArt, R.Descrizione, CodDep As Deposito, CodCausale ");
			aSQLSlave.Append(", CAST(0 As Int) As IdAnagrafica, CAST(0 As Int) As IdIndirizzoMerce ");
			aSQLSlave.Append(",CodUnMis, Qta, R.PesoNetto, R.PesoLordo, VolumeConfezione AS Volume, CodTipologiaConfezione AS TipologiaConfezione, CAST(0 As Int) AS IdRigaLinkDoc, ");
            aSQLSlave.Append("CAST ('' AS Varchar(16)) AS NumeroDocumento, R.DataInizioRateiRisconti AS DataDocumento ");
			aSQLSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			aSQLSlave.Append("FROM ATTDocRighe R ");
			aSQLSlave.Append("LEFT JOIN ATTDocDettaglioRighe D ON R.IdDoc = D.IdDoc AND R.IdRiga = D.IdRiga AND D.NrDettaglio = 1 ");
			aSQLSlave.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
			aSQLSlave.Append("WHERE 0 = 1 ");

			DataParameters aParameters = new DataParameters();

			TempTable1N aSimulazione = CreateTempTable1N<TestaSimulazioneDocumentoPackingList, RigaSimulazioneDocumentoPackingList>("Simulazione", aSQL.ToString(), aParameters, aSQLSlave.ToString(), aParameters, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int), true);

			return aSimulazione;
		}

		/// <summary>
		/// Groups selected rows by QtaEvadibile and TipoRiga. No group means nothing is selected. A
		/// group with QtaEvadibile 0 or less that is not TipoRiga 3 blocks the step, so TipoRiga 3
		/// rows may have zero quantity.
		/// </summary>
		protected virtual MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			DataTable aMsgTable = new DataTable();
			StringBuilder aSQL = new StringBuilder();

			aSQL.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
		    aSQL.Append(", QtaEvadibile, TipoRiga ");
			aSQL.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
		    aSQL.Append("GROUP BY QtaEvadibile, TipoRiga ");

			aDatabase.ExecuteRead(aMsgTable, aSQL.ToString());

			if (aMsgTable.Rows.Count > 0)
			{
				if (aMsgTable.Rows[0].GetField<int>("TotSelect") <= 0)
				{
					return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
				}
				else if (aMsgTable.Select("QtaEvadibile <= 0 AND TipoRiga <> 3").Count() > 0 )
				{
					return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità in Evasione uguale a zero.", -1, MessageType.Error);
				}
						
				return null;
			}
			else
			{            
				return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
			}
		}

		/// <summary>
		/// Counts slave rows per simulation document and returns an error if any document has 20000
		/// rows or more; 19999 rows pass. A simulation with no rows at all also passes.
		/// </summary>
		protected virtual MessageItem CheckNumeroRigheDocumento()
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			DataTable aMsgTable = new DataTable();
			StringBuilder aSQL = new StringBuilder();
			string aMessageString = string.Empty;
			aSQL.Append("SELECT NumeroRighe = COUNT(IdDocRelationInfo) ");
			aSQL.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
			aSQL.Append("GROUP BY IdDocRelationInfo ");
			aDatabase.ExecuteRead(aMsgTable, aSQL.ToString());

			if (aMsgTable.Rows.Count > 0)
			{
				foreach (DataRow dr in aMsgTable.Rows)
				{
					if (dr.GetField<int>("NumeroRighe") >= 20000) 
					{
						aMessageString = "Non è possibile procedere, sono presenti documenti con più di 20000 righe.";
					}
				}

				if (!string.IsNullOrWhiteSpace(aMessageString))
				{
					return new MessageItem(aMessageString, -1, MessageType.Error);
				}

				return null;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// INTERSECT keeps a document only when its total row count and its TipoRiga 3 row count
		/// form the same pair, so only documents made entirely of TipoRiga 3 rows are reported.
		/// Four rows all of type 3 give (5, 4) twice and match; four rows with three of type 3 give
		/// (6, 4) and (6, 3) and do not.
		/// </summary>
		protected virtual MessageItem CheckDocumentoSoleNote()
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			DataTable aMsgTable = new DataTable();
			StringBuilder aSQL = new StringBuilder();
			aSQL.Append("SELECT IdDocRelationInfo, COUNT(IdDocRelationInfo) ");
			aSQL.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
			aSQL.Append("GROUP BY IdDocRelationInfo ");

			aSQL.Append("INTERSECT ");

			aSQL.Append("SELECT IdDocRelationInfo, COUNT(IdDocRelationInfo) ");
			aSQL.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
			aSQL.Append("WHERE TipoRiga = 3 ");
			aSQL.Append("GROUP BY IdDocRelationInfo ");

			aDatabase.ExecuteRead(aMsgTable, aSQL.ToString());

			if (aMsgTable.Rows.Count > 0)
			{
				return new MessageItem("Non è possibile procedere, sono presenti documenti con sole righe di Nota.\n Modificare il Nr. Righe Massimo nel Documento nella fase di Impostazioni.", -1, MessageType.Error);
			}

			return null;
		}
		
		/// <summary>
		/// Filtri step. Builds the stored procedure parameters, runs ATTDocumentMorphing into a
		/// selection table and an evadible-details table, and creates the empty manual details
		/// table; all three are published. The destination property's default numbering class and
		/// detail settings are also added to the result.
		/// </summary>
		protected virtual ResultEntity EseguiRefresh(string currentSate)
		{
			// Aggiunge i parametri di costruzione
			mParameters = Entity.GetDataParameters(currentSate);
			mParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, Entity.DataDisponibile));

			string statoDest = Entity.ProprietaDestinazione;
			// Without a chosen destination property, the code PPKL is used for these defaults.
			if (string.IsNullOrWhiteSpace(statoDest))
			{
				statoDest = "PPKL";
			}

			ProprietaDocumentoVendita prop = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, statoDest);
			mResult.Data.Add("ClasseNumerazioneDefault", prop.ClassePackingList);
			mResult.Data.Add("DettagliMovimentazioneObbligatori", prop.DettagliMovimentazioneObbligatori);
			mResult.Data.Add("ScaricaDettagliAutomatici", prop.ScaricaDettagliAutomatici);
			mResult.Data.Add("TipoIndiceScaricoAutomatico", (short)prop.TipoIndiceScaricoAutomatico);

			// Range filters: when CodBetween returns a non-empty list, its first two elements
			// become the lower and upper bound parameters. Otherwise no bound parameters are
			// added.
			var aArticoloBetween = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

			// Aggiunge eventualmente i parametri di A e Da
			if (aArticoloBetween.Count > 0)
			{
				mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, aArticoloBetween[0]));
				mParameters.Add(new DataParameter("@ArticoloA", DataType.String, aArticoloBetween[1]));
			}

			List<string> anumerDocBetween = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");

			// Aggiunge eventualmente i parametri di A e Da
			if (anumerDocBetween.Count > 0)
			{
				mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, anumerDocBetween[0]));
				mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, anumerDocBetween[1]));
			}

			mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
			mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
			mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
			// The remaining parameters are fixed values the stored procedure receives on every
			// run, alongside the wizard's availability, evadibility and carrier settings.
			mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, TipoOrdinePrepagati.TuttiGliOrdini));
			mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
			mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@ClasseIntervento", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@CodFornitura", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@RegistraMagazzino", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@DataCompetenzaDa", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@DataCompetenzaA", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@DettagliDisponibili", DataType.Boolean, Entity.DettagliDisponibili));
			mParameters.Add(new DataParameter("@DettagliEvadibili", DataType.Boolean, Entity.DettagliEvadibili));
			mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));
			mParameters.Add(new DataParameter("@TipoDocumentoPA", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@ConsideraPresuntoDisponibile", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@DataPresuntoDisponibile", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@TipoFornitore1", DataType.Int, TipoFornitoreAcquisto.TuttiIFonitori));
			mParameters.Add(new DataParameter("@TipoFornitore2", DataType.Int, TipoFornitoreAcquisto.TuttiIFonitori));
			mParameters.Add(new DataParameter("@TipoFornitore3", DataType.Int, TipoFornitoreAcquisto.TuttiIFonitori));
			mParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, TipoAnagrafica.Persona));

			// Two ordering strings are passed with the two table names. Per-article ordering adds
			// QtaRichiesta only when DettagliDisponibili is off; document ordering sorts by date,
			// number, IdDoc and row.
			string[] ordinamenti = null;
			if (Entity.Ordinamento == OrdinamentoRicercaOrdini.PerArticolo)
			{
				if (Entity.DettagliDisponibili)
				{
					ordinamenti = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna, DataDocumento, NumeroDocumento", "CodArt" };
				}
				else
				{
					ordinamenti = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna, QtaRichiesta, DataDocumento, NumeroDocumento", "CodArt" };
				}
			}
			else
			{
				ordinamenti = new string[] { "DataDocumento, NumeroDocumento, IdDoc, NrRiga", "CodArt" };
			}

			TempTable[] aTables = CreateTempTableSP<RigaDocumentoOrigine, DettagliMovimentazioneEvadibili>(new string[] { "DocumentMorphingDocumenti", "DocumentMorphingDettagliEvadibili" }, "ATTDocumentMorphing", mParameters, ordinamenti);

			mResult.Data.Add("TabellaDettagliEvadibili", aTables[1].TableName);
			mResult.Data.Add(aTables[0]);
			mResult.Data.Add("TabellaSelezioni", aTables[0].TableName);

			StringBuilder aSQL = new StringBuilder();
			// Empty table with the ATTDocDettaglioMovimentazione columns plus the extra columns
			// the wizard stores for manual details; WHERE 1=0 copies only the structure. The
			// second SELECT in CompilaDettaglioMovimentazione reads these same columns.
			aSQL.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
			aSQL.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

		    ParametriAzienda paramAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
		    if (paramAzienda.AbilitaGestioneAttributiDettagli)
		    {
			    aSQL.Append(",");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText1, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText2, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText3, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText4, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText5, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText6, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText7, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText8, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText9, ");
		        aSQL.Append("CAST('' AS varchar(max)) As AttText10, ");
		        aSQL.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
		        aSQL.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
		        aSQL.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
		        aSQL.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
		        aSQL.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
		        aSQL.Append("CAST(NULL AS datetime) As AttDate1, ");
		        aSQL.Append("CAST(NULL AS datetime) As AttDate2, ");
		        aSQL.Append("CAST(NULL AS datetime) As AttDate3, ");
		        aSQL.Append("CAST(NULL AS datetime) As AttDate4, ");
		        aSQL.Append("CAST(NULL AS datetime) As AttDate5, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool1, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool2, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool3, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool4, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool5, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool6, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool7, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool8, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool9, ");
		        aSQL.Append("CAST(0 AS bit) As AttBool10 ");
		    }
			
			aSQL.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ",TempTablePlaceHolder);
			
			TempTable aTamTableTmp = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", aSQL.ToString());

			mResult.Data.Add(aTamTableTmp);

			// TabellaSelezioni is the name every later query uses for the selected rows.
			// DocumentMorphingDocumenti is the same table as a TempTable, used for refresh and
			// deletes.
			Entity.DocumentMorphingDocumenti = aTables[0];
			Entity.TabellaSelezioni = aTables[0].TableName;
			Entity.TabellaDettagliMovimentazione = aTamTableTmp;

			// No candidate rows: an error is added and the wizard stays on Filtri.
			if (aTables[0].IsEmpty)
			{
				mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
				mResult.Data.Add("CurrentState", "Filtri");
			}

			return mResult;
		}
		
		/// <summary>
		/// TOP 1 is enough to tell whether the table is empty. The error goes into mResult and
		/// sends the wizard back to Filtri.
		/// </summary>
		protected virtual void CheckPresenzaRighe(ResultEntity result, string tableName)
		{
			StringBuilder aSQL = new StringBuilder();
			aSQL.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

			DataDB aDatabase = DataDBFactory.DBCreate();
			DataTable aCheckPresTable = new DataTable();

			aDatabase.ExecuteRead(aCheckPresTable, aSQL.ToString());

			if (aCheckPresTable.Rows.Count == 0)
			{
				mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
				mResult.Data.Add("CurrentState", "Filtri");
			}
		}

		/// <summary>
		/// List variant used for the master table structure. It reads the SELECT and GROUP BY
		/// fragments of all criteria together and recomputes the IdAnagrafica flag from them.
		/// </summary>
		protected virtual void LeggiCriteriTraformazione(List<CriterioTrasformazioneInfo> criteriTrasformazione, ref string criteriRotturaSelect, ref string criteriRotturaGroupBy)
		{
			//Recupera i criteri di rottura dall'origine                       
			criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criteriTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Tabella);                       
			criteriRotturaGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criteriTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Tabella);

			mPackingListIdAnagrafica = criteriRotturaSelect.Contains("IdAnagrafica");
		}
		/// <summary>
		/// Builds an in-memory packing list row with the article, the unit, the given quantity and
		/// the row's Volume column; a derived engine can override it.
		/// </summary>
		protected virtual RigaDocumentoPackingList CreaRigaDocumentoSimulazione(DataRow dr, decimal qtaEvadibile)
		{
			var testaDest = new PackingListEntity();
			var riga = new RigaDocumentoPackingList();
			riga.Articolo = dr.GetField<string>("CodArt");
			riga.UnitaMisura = dr.GetField<string>("CodUnMis");
			riga.Quantita = qtaEvadibile;
			riga.Volume = dr.GetField<decimal>("Volume");

			return riga;
		}

		/// <summary>
		/// Builds the empty master structure. The ROW_NUMBER and source columns only fix column
		/// types, since WHERE 0 = 1 returns nothing. When the flag is false, an explicit
		/// IdAnagrafica column is added; when it is true, the column is expected from the criteria
		/// SELECT, whose text contains that name.
		/// </summary>
		private StringBuilder CreaStrutturaMaster(List<CriterioTrasformazioneInfo> criteriTrasformazione)
		{
			string aCommandSelect = string.Empty;
			string aCommandGroupBy = string.Empty;

			LeggiCriteriTraformazione(criteriTrasformazione, ref aCommandSelect, ref aCommandGroupBy);

			StringBuilder aSQL = new StringBuilder();

			aSQL.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int), TipoDocumento, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ");

			aSQL.AppendFormat(aCommandSelect);

			if (!string.IsNullOrWhiteSpace(aCommandSelect))
			{
				aSQL.Append(", ");
			}

			aSQL.Append(" CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
			aSQL.Append("CAST(0 As decimal(19,8)) As TotalePesoNetto, CAST(0 As decimal(19,8)) As TotalePesoLordo, CAST(0 As decimal(19,8)) As TotaleVolume ");

			if (!mPackingListIdAnagrafica)
			{
				aSQL.Append(", IdAnagrafica = TS.IdAnagrafica ");
			}

			aSQL.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			aSQL.Append("FROM " + Entity.TabellaSelezioni + " TS ");
			aSQL.Append("WHERE 0 = 1");

			return aSQL;
		}

		/// <summary>
		/// Compares the origin and destination properties only when both are valid. A different
		/// unit-value type or a different CalcoliSuImponibile setting returns an error on
		/// ProprietaDestinazione, with both codes as arguments.
		/// </summary>
		private MessageItem CheckCongruenzaProprietà(string proprietaOrigine, string proprietaDestinazione)
		{
			ProprietaDocumentoVendita aProprietaOrigine = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, proprietaOrigine);
			ProprietaDocumentoVendita aProprietaDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, proprietaDestinazione);

			if (aProprietaOrigine.IsValid && aProprietaDestinazione.IsValid)
			{
				if (aProprietaOrigine.TipoValoreUnitario != aProprietaDestinazione.TipoValoreUnitario
					|| aProprietaOrigine.CalcoliSuImponibile != aProprietaDestinazione.CalcoliSuImponibile)
				{
					return new MessageItem("La Proprietà di Destinazione {0} non è congruente con la proprietà di origine {1} ", -1, "ProprietaDestinazione", MessageType.Error, proprietaDestinazione, proprietaOrigine);
				}
			}
			return null;
		}

		/// <summary>
		/// Empty link table (IdDocRelationInfo, IdDoc, IdRiga, IdRigaElaborazione) tying simulation
		/// documents to source rows. InserisciLink fills it and AggiornaLinkEvasioneDocumenti
		/// stamps the row numbers.
		/// </summary>
		private TempTable CreaTemporaneoEvasioneDocumenti()
		{
			StringBuilder aSQL = new StringBuilder();
            aSQL.Append(" SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDoc, CAST(0 As Int) AS IdRiga, CAST (0 As Int) As IdRigaElaborazione ");
			aSQL.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			aSQL.Append("WHERE 0 = 1 ");

			return CreateTempTable<LinkChiusuraDocumenti>("TabelleLinkEvasioneDocumenti", aSQL.ToString());
		}
	
		/// <summary>
		/// Inserts one master row per group of selected rows for one criterion. With the
		/// IdAnagrafica flag, groups are RagioneSociale, NrProgressivoRiga and the criteria
		/// columns, numbered in RagioneSociale order. Without it, groups are NrProgressivoRiga and
		/// the criteria columns, named 'Packing List n°' plus their number, with IdAnagraficaInput
		/// and IdAnagrafica 0. Ids are offset by idDocRelationInfo (previous maximum 3 and two
		/// groups give 4 and 5), and the new maximum is written back.
		/// </summary>
		private void InserisciRigheMaster(string criteriRotturaInsertInto, string criteriRotturaSelect, string criteriRotturaGroupBy, string tempTableMaster, Enum.TipologiaDocumento tipoDocumentoDestinazione, ref int idDocRelationInfo)
		{
			StringBuilder aRigheMasterSQL = new StringBuilder();
			aRigheMasterSQL.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, TipoDocumento, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput, ", tempTableMaster);
			aRigheMasterSQL.AppendFormat(criteriRotturaInsertInto);

			if (!string.IsNullOrWhiteSpace(criteriRotturaInsertInto))
			{
				aRigheMasterSQL.Append(", ");
			}

			aRigheMasterSQL.Append("ClasseNumerazione, DataDocumentoInput, TotalePesoNetto, TotalePesoLordo, TotaleVolume ");

			// The INSERT list and the SELECT must stay aligned. The trailing IdAnagrafica column
			// exists only without the flag, matching the ', 0' added to the SELECT below.
			if (mPackingListIdAnagrafica)
			{
				aRigheMasterSQL.Append(") ");
			}
			else
			{
				aRigheMasterSQL.Append(", IdAnagrafica ) ");
			}

			if (mPackingListIdAnagrafica)
			{
				aRigheMasterSQL.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int) + {0} , TipoDocumento = {1}, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ", idDocRelationInfo, (int)tipoDocumentoDestinazione);
			}
			else
			{
				aRigheMasterSQL.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY NrProgressivoRiga) As Int) + {0} , TipoDocumento = {1}, 'Packing List n° ' + CAST(ROW_NUMBER() OVER (ORDER BY NrProgressivoRiga) As varchar(10)), NrProgressivoRiga, IdAnagraficaInput = 0, ", idDocRelationInfo, (int)tipoDocumentoDestinazione);
			}

			aRigheMasterSQL.AppendFormat(criteriRotturaSelect);

			if (!string.IsNullOrWhiteSpace(criteriRotturaSelect))
			{
				aRigheMasterSQL.Append(", ");
			}

			aRigheMasterSQL.Append(" CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
			// Weights are summed over the group, with NULL counted as 0; TotaleVolume starts at 0.
			aRigheMasterSQL.Append("SUM(IsNull(PesoNetto, 0)) As TotalePesoNetto, SUM(IsNull(PesoLordo, 0)) As TotalePesoLordo, CAST(0 as decimal (19,8)) As TotaleVolume ");

			if (!mPackingListIdAnagrafica)
			{
				aRigheMasterSQL.Append(" ,0 ");
			}

			aRigheMasterSQL.Append("FROM " + Entity.TabellaSelezioni + " TS ");
            
		    // Same row filter as the numbering in UpdateRigheSelezioni and as
		    // LeggiRigheDaInserire, so the groups here match the rows later inserted as slave
		    // rows.
		    if (Entity.ConsideraNoteDocumento)
		    {
		        aRigheMasterSQL.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
		    }
		    else
		    {
		        aRigheMasterSQL.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
		    }

			if (mPackingListIdAnagrafica)
			{
				aRigheMasterSQL.Append("GROUP BY TS.RagioneSociale, NrProgressivoRiga ");
			}
			else
			{
				aRigheMasterSQL.Append("GROUP BY NrProgressivoRiga ");
			}

			if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
			{
				aRigheMasterSQL.Append(", ");
			}

			aRigheMasterSQL.Append(criteriRotturaGroupBy);

			if (mPackingListIdAnagrafica)
			{
				aRigheMasterSQL.Append("ORDER BY TS.RagioneSociale ");
			}

			DataDB aDatabase = DataDBFactory.DBCreate();
			aDatabase.ExecuteCommand(aRigheMasterSQL.ToString());

			idDocRelationInfo = LeggiMaxIdDocRealationInfo(tempTableMaster);
		}

		/// <summary>
		/// Returns the highest IdDocRelationInfo in the master table, or 0 when the query returns
		/// no row; the next criterion's ids start above it.
		/// </summary>
		private int LeggiMaxIdDocRealationInfo(string tempTableMaster)
		{
			int aMaxIdDocRelationInfo = 0;
			DataDB aDatabase = DataDBFactory.DBCreate();
			StringBuilder aSQL = new StringBuilder();

			aSQL.AppendFormat("SELECT MAX(IdDocRelationInfo) AS MaxIdDocRealationInfo FROM {0} ", tempTableMaster);

			DataTable aMaxIdDocRelationInfoTable = new DataTable();

			aDatabase.ExecuteRead(aMaxIdDocRelationInfoTable, aSQL.ToString());

			if (aMaxIdDocRelationInfoTable.Rows.Count > 0)
			{
				aMaxIdDocRelationInfo = aMaxIdDocRelationInfoTable.Rows[0].GetField<int>("MaxIdDocRealationInfo");
			}

			return aMaxIdDocRelationInfo;
		}

		/// <summary>
		/// Reads the selected rows to place for one criterion, one per selection row, with
		/// OrdinamentoRottura numbering the destination documents. DENSE_RANK gives consecutive
		/// numbers per distinct NrProgressivoRiga and criteria values: groups (1, A), (1, B), (2,
		/// A) get 1, 2, 3. Rottura numbers the rows within a group by IdDoc, NrRiga and IdRiga, and
		/// RotturaArticolo is selected as the constant 0.
		/// </summary>
		private DataTable LeggiRigheDaInserire(string criteriRotturaSelect, string criteriRotturaGroupBy, Enum.TipologiaDocumento tipoDocumentoDestinazione)
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			DataTable aRigheTemp = new DataTable();
			StringBuilder aRigheSQL = new StringBuilder();

			aRigheSQL.Clear();
			aRigheSQL.Append("SELECT OrdinamentoRottura = CAST (DENSE_RANK() OVER (ORDER BY  ");
			aRigheSQL.Append("NrProgressivoRiga ");
			if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
			{
				aRigheSQL.Append(", ");
			}
			aRigheSQL.AppendFormat(criteriRotturaGroupBy, Entity.TabellaSelezioni);
			aRigheSQL.Append(")As INT), NrProgressivoRiga, ");
			aRigheSQL.Append("Rottura = CAST(ROW_NUMBER() OVER (PARTITION BY ");
			aRigheSQL.Append("NrProgressivoRiga ");
			if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
			{
				aRigheSQL.Append(", ");
			}
			aRigheSQL.AppendFormat(criteriRotturaGroupBy);
			aRigheSQL.Append("ORDER BY IdDoc, NrRiga, IdRiga ");
			aRigheSQL.Append(")As INT), ");
			aRigheSQL.Append("RotturaArticolo = 0, ");
			aRigheSQL.Append("TS.CodUnMis, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, NumeroDocumento, DataDocumento, TS.PesoNetto, TS.PesoLordo, ");
			// Volume and packaging type come from the article's unit-specific data when present,
			// otherwise from the article itself. The article itself joins only when the row's unit
			// is the article's base unit.
			aRigheSQL.Append("ISNULL(ArtUnMis.VolumeConfezione, Art.VolumeConfezione) AS Volume, ISNULL(ArtUnMis.CodTipologiaConfezione, Art.CodTipologiaConfezione) AS TipologiaConfezione, ");
			aRigheSQL.Append("TS.CodClasse, TS.IdAnagrafica, QtaEvadibile, Qta,TipoRiga, TS.CodArt, IdAnagrafica,IdIndirizzoMerce ");
			aRigheSQL.AppendFormat("FROM {0} TS ", Entity.TabellaSelezioni);
			aRigheSQL.Append("LEFT JOIN MAGAnagraficaArticoli Art ON TS.CodArt = Art.CodArt AND TS.CodUnMis = Art.CodUnMisBase ");
			aRigheSQL.Append("LEFT JOIN MAGUnitaMisuraArticolo ArtUnMis ON TS.CodArt = ArtUnMis.CodArt AND  TS.CodUnMis = ArtUnMis.CodUnMis ");

            if (Entity.ConsideraNoteDocumento)
            {
                aRigheSQL.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
            }
            else
            {
                aRigheSQL.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
            }

		    aRigheSQL.Append("GROUP BY RagioneSociale, NrProgressivoRiga, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, ");
			aRigheSQL.Append(" IdRigaElaborazione, IdDoc, IdRiga, NrRiga ");
						

			if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
			{
				aRigheSQL.Append(", ");
			}
			
			aRigheSQL.AppendFormat(criteriRotturaGroupBy);

			aRigheSQL.AppendFormat(", NumeroDocumento, DataDocumento, TS.CodUnMis, TS.PesoNetto, TS.PesoLordo, ArtUnMis.VolumeConfezione, Art.VolumeConfezione, ArtUnMis.CodTipologiaConfezione, Art.CodTipologiaConfezione, ImballaggioAutomatico, TS.CodClasse, TS.IdAnagrafica, QtaEvadibile, ");
			aRigheSQL.AppendFormat("Qta, TipoRiga, TS.CodArt, ");

			aRigheSQL.AppendFormat(" IdAnagrafica, IdIndirizzoMerce ");

			// When breaking by customer RagioneSociale leads the order, so the documents come out
			// in the same order as the master ids.
			aRigheSQL.Append("ORDER BY ");
			if (mPackingListIdAnagrafica)
			{
				aRigheSQL.Append("RagioneSociale, ");
			}
			aRigheSQL.Append(" OrdinamentoRottura, RotturaArticolo, ");
			aRigheSQL.Append("TS.IdDoc, TS.NrRiga, TS.IdRiga ");
			// Any {A} token in the criteria text becomes the customer table for active-cycle or
			// warehouse origins, and the supplier table otherwise.
			aRigheSQL.Replace("{A}", UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.Magazzino ? "STDAnagraficaClienti" : "STDAnagraficaFornitori");

			aDatabase.ExecuteRead(aRigheTemp, aRigheSQL.ToString());

			return aRigheTemp;
		}

		/// <summary>
		/// Publishes the IdAnagrafica of the first master row by RagioneSociale as
		/// IdAnagraficaSimulazione. With an empty master the entity keeps its previous value, which
		/// is still added to the result.
		/// </summary>
		private void ImpostaPrimoIdAnagrafica(string tableName)
		{
			DataDB aDatabase = DataDBFactory.DBCreate();
			StringBuilder aSQL = new StringBuilder();

			aSQL.AppendFormat("SELECT TOP 1 IdAnagrafica FROM {0} ORDER BY RagioneSociale", tableName);

			DataTable IdAna = new DataTable();
			aDatabase.ExecuteRead(IdAna, aSQL.ToString());

			if (IdAna.Rows.Count > 0)
			{
				Entity.IdAnagraficaSimulazione = IdAna.Rows[0].GetField<int>("IdAnagrafica");
			}

			mResult.Data.Add("IdAnagraficaSimulazione", Entity.IdAnagraficaSimulazione);
		}
        
		/// <summary>
		/// Inserts slave rows and links for one criterion, walking rows in OrdinamentoRottura
		/// order. Each change of OrdinamentoRottura after the first row increments idRottura and
		/// restarts row numbering and totals; idRottura is incremented once more at the end. Rows
		/// with OrdinamentoRottura 1, 1, 2 and idRottura 1 become (1, row 1), (1, row 2), (2, row
		/// 1), leaving idRottura 3 for the next criterion. With no rows, idRottura is unchanged.
		/// </summary>
		private void InserisciRigheSlave(TempTable tmpIdDoc, DataTable dtIdDoc, TempTable LinkEvasioneDocumenti, ref int idRottura, Enum.TipologiaDocumento tipoDocumentoDestinazione)
		{
			DataDB aDatabase = DataDBFactory.DBCreate();

			// Reset on every call, so it holds nothing from earlier criteria.
			Entity.ListaFormatInfo = new List<FormatInfoDocumenti>();

			if (dtIdDoc.Rows.Count > 0)
			{
				short aNrRiga = 1;
				bool aPrimaRiga = true;
				bool aPrimaVTA = true;
				decimal aQtaOld = decimal.Zero;
				decimal aQtaNonFatturataOld = decimal.Zero;
				decimal aTotalePesoNetto = decimal.Zero;
				int aTotaleNrColli = 0;
				decimal aTotalePesoLordo = decimal.Zero;
				decimal aTotaleVolume = decimal.Zero;
				DataRow aRigaSimulazione = null;

				int aRotturaArticolo = dtIdDoc.Rows[0].GetField<int>("RotturaArticolo");
				int aRotturaDocumento = dtIdDoc.Rows[0].GetField<int>("OrdinamentoRottura");

				// Logger times each document; the timer restarts at each document break.
				long aTimer = Logger.StartTime("Inizio Documento " + aRotturaDocumento.ToString(), mItemName);

				foreach (DataRow aRow in dtIdDoc.Rows)
				{
					if (aRow.GetField<int>("OrdinamentoRottura") != aRotturaDocumento)
					{
						if (!aPrimaRiga)
						{
							Logger.StopTime(aTimer);
							aTimer = Logger.StartTime("Inizio Documento " + aRotturaDocumento.ToString(), mItemName);
							aPrimaRiga = true;
							aNrRiga = 1;
							idRottura = idRottura + 1;

							decimal aZero = decimal.Zero;
							aTotaleVolume = aZero;
							aTotalePesoNetto = aZero;
							aTotalePesoLordo = aZero;
							aQtaOld = aZero;
							aTotaleNrColli = 0;
							aQtaNonFatturataOld = aZero;
						}
					}

					// Rows with RotturaArticolo 0, which is every row from LeggiRigheDaInserire,
					// and every row for a FatturaEmessa destination are inserted one by one. A
					// pending accumulated row is flushed first.
					if (Entity.TipoDocumentoDestinazione == Enum.TipologiaDocumento.FatturaEmessa || aRow.GetField<int>("RotturaArticolo") == 0)
					{
						if (aRigaSimulazione != null)
						{
							InserisciRigaArticolo(aDatabase, tmpIdDoc, idRottura, aNrRiga, aQtaOld, aRigaSimulazione, LinkEvasioneDocumenti, aTotalePesoNetto, aTotalePesoLordo, aTotaleVolume);

							aRigaSimulazione = null;
							aNrRiga++;

							decimal aZero = decimal.Zero;
							aTotaleVolume = aZero;
							aTotalePesoNetto = aZero;
							aTotalePesoLordo = aZero;
							aQtaOld = aZero;
							aTotaleNrColli = 0;
							aPrimaVTA = true;
							aQtaNonFatturataOld = aZero;
						}

						decimal aPesoNettoCalcolato = decimal.Zero;
						decimal aPesoLordoCalcolato = decimal.Zero;
						decimal aVolumeCalcolato = decimal.Zero;

						// Weights are pro-rated from the source quantity to the evadible one, and
						// volume is multiplied by the evadible quantity. PesoLordo 10 for Qta 4
						// with QtaEvadibile 2 gives 5, and Volume 0.5 gives 1. A zero Qta leaves
						// all three at 0 and skips the division.
						if (aRow.GetField<decimal>("Qta") != decimal.Zero)
						{
							aPesoLordoCalcolato = (aRow.GetField<decimal>("PesoLordo")
								/ aRow.GetField<decimal>("Qta")) * aRow.GetField<decimal>("QtaEvadibile");

							aPesoNettoCalcolato = aRow.GetField<decimal>("PesoNetto")
								/ aRow.GetField<decimal>("Qta") * aRow.GetField<decimal>("QtaEvadibile");

							aVolumeCalcolato = aRow.GetField<decimal>("Volume")
								* aRow.GetField<decimal>("QtaEvadibile");
						}

						// The link is inserted with IdRigaElaborazione 0 before the row, so
						// AggiornaLinkEvasioneDocumenti inside InserisciRigaArticolo stamps it
						// with this row's number.
						InserisciLink(aDatabase, LinkEvasioneDocumenti, idRottura, aRow.GetField<int>("IdDoc"), aRow.GetField<int>("IdRiga"), 0);

						InserisciRigaArticolo(aDatabase, tmpIdDoc, idRottura, aNrRiga, aRow.GetField<decimal>("QtaEvadibile"), aRow, LinkEvasioneDocumenti, aPesoNettoCalcolato, aPesoLordoCalcolato, aVolumeCalcolato);

						aNrRiga++;
					}
					else
					{
						// Rows with a non-zero RotturaArticolo accumulate quantity, weights,
						// volume and packages into running totals. The pending row is flushed when
						// RotturaArticolo changes on an article, service or linked row.
						if (aRow.GetField<int>("RotturaArticolo") != aRotturaArticolo && aRotturaArticolo != 0)
						{
							if (aRow.GetField<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Articolo || aRow.GetField<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Servizio || aRow.GetField<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Collegata)
							{
								if (!aPrimaVTA)
								{
									InserisciRigaArticolo(aDatabase, tmpIdDoc, idRottura, aNrRiga, aQtaOld, aRigaSimulazione, LinkEvasioneDocumenti, aTotalePesoNetto, aTotalePesoLordo, aTotaleVolume);

									aRigaSimulazione = null;
									aNrRiga++;

									decimal aZero = decimal.Zero;
									aTotaleVolume = aZero;
									aTotalePesoNetto = aZero;
									aTotalePesoLordo = aZero;
									aQtaOld = aZero;
									aTotaleNrColli = 0;
									aPrimaVTA = true;
									aQtaNonFatturataOld = aZero;
								}
							}
						}

						if (aRow.GetField<decimal>("Qta") != decimal.Zero)
						{
							aQtaOld = aRow.GetField<decimal>("QtaEvadibile") + aQtaOld;
							aTotalePesoLordo = (aRow.GetField<decimal>("PesoLordo") / aRow.GetField<decimal>("Qta")) * aQtaOld + aTotalePesoLordo;
							aTotalePesoNetto = (aRow.GetField<decimal>("PesoNetto") / aRow.GetField<decimal>("Qta")) * aQtaOld + aTotalePesoNetto;
							aTotaleNrColli = Convert.ToInt32(aRow.GetField<int>("NrColli") / aRow.GetField<decimal>("Qta") * aQtaOld) + aTotaleNrColli;
							aTotaleVolume = (aRow.GetField<decimal>("Volume") / aRow.GetField<decimal>("Qta") * aQtaOld) + aTotaleVolume;
							aQtaNonFatturataOld = aRow.GetField<decimal>("QtaNonFatturata") + aQtaNonFatturataOld;
						}

						aPrimaVTA = false;
					}

					if (aRow.GetField<int>("RotturaArticolo") != 0)
					{
						aRigaSimulazione = aRow;
					}

					if (Entity.TipoDocumentoDestinazione == Enum.TipologiaDocumento.BollaUscitaMagazzino
					   || ((Entity.TipoDocumentoOrigine == Enum.TipologiaDocumento.DDTConto_Lavorazione_Fornitore && Entity.TipoDocumentoDestinazione == Enum.TipologiaDocumento.FatturaEmessa) || Entity.TipoDocumentoDestinazione == Enum.TipologiaDocumento.PackingList))
					{
						if (aRow.GetField<int>("RotturaArticolo") != 0)
						{
							InserisciLink(aDatabase, LinkEvasioneDocumenti, idRottura, aRow.GetField<int>("IdDoc"), aRow.GetField<int>("IdRiga"), 0);
						}
					}
					
					aRotturaArticolo = aRow.GetField<int>("RotturaArticolo");
					aRotturaDocumento = aRow.GetField<int>("OrdinamentoRottura");
					aPrimaRiga = false;
				}
				// Final increment, so the next criterion's first document continues after this
				// criterion's last one.
				idRottura = idRottura + 1;
				Logger.StopTime(aTimer);
			}
		}

		/// <summary>
		/// Inserts one slave row by copying the selection row (IdDoc, IdRiga) and overriding
		/// quantity, weights, volume, packaging, document number and date. The slave IdRiga and
		/// NrRiga both receive nrRiga, and the source IdRiga goes to IdRigaLinkDoc. The integers
		/// are concatenated into the SQL and the rest are bound as parameters. The links inserted
		/// just before are then stamped with nrRiga.
		/// </summary>
		private void InserisciRigaArticolo(DataDB db, TempTable tabellaSlave, int idRottura, int nrRiga, decimal qtaEvadibile, DataRow dr, TempTable tmpLinkEvasione, decimal pesoNetto, decimal pesoLordo, decimal volume)
		{
            var aRigaSimulazione = CreaRigaDocumentoSimulazione(dr, qtaEvadibile);
			DataParameters aParameters = new DataParameters();

			StringBuilder aSQL = new StringBuilder();
			aSQL.AppendFormat("INSERT INTO {0} (IdRigaElaborazione, NumeroDocumento, DataDocumento, IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, CodArt, Descrizione, Deposito, CodCausale, ", tabellaSlave.TableName);
			aSQL.Append("CodUnMis, Qta, PesoNetto, PesoLordo, Volume, TipologiaConfezione, IdRigaLinkDoc, IdAnagrafica, IdIndirizzoMerce ) ");
			aSQL.Append("SELECT IdRigaElaborazione, @NumeroDocumento, @DataDocumento, " + dr.GetField<int>("IdDoc").ToString() + ", " + nrRiga.ToString() + ", " + nrRiga.ToString() + ", " + idRottura.ToString() + " , ");
		  
			aSQL.Append(" TipoRiga, CodArt, Descrizione, Deposito, CodCausale1, CodUnMis, @QtaEvadibile, ");
			aSQL.Append("@PesoNetto, @PesoLordo, @Volume, @TipologiaConfezione, " + dr.GetField<int>("IdRiga").ToString());
			aSQL.Append(" , IdAnagrafica, IdIndirizzoMerce ");
			aSQL.Append("FROM " + Entity.TabellaSelezioni + " ");
			aSQL.AppendFormat("WHERE IdDoc = @IdDoc AND IdRIga = @IdRiga ");

			aParameters.Add(new DataParameter("@IdDoc", DataType.Int, dr.GetField<int>("IdDoc")));
			aParameters.Add(new DataParameter("@IdRiga", DataType.Int, dr.GetField<int>("IdRiga")));

			aParameters.Add(new DataParameter("@NumeroDocumento", DataType.String, dr.GetField<string>("NumeroDocumento")));
			aParameters.Add(new DataParameter("@DataDocumento", DataType.Date, dr.GetField<DateTime>("DataDocumento")));			
			
			aParameters.Add(new DataParameter("@QtaEvadibile", DataType.Decimal, qtaEvadibile));
			aParameters.Add(new DataParameter("@PesoNetto", DataType.Decimal, pesoNetto));
			aParameters.Add(new DataParameter("@PesoLordo", DataType.Decimal, pesoLordo));
			aParameters.Add(new DataParameter("@Volume", DataType.Decimal, volume));
			aParameters.Add(new DataParameter("@TipologiaConfezione", DataType.String, dr.GetField<string>("TipologiaConfezione")));
			
			db.ExecuteCommand(aSQL.ToString(), aParameters);

			AggiornaLinkEvasioneDocumenti(db, tmpLinkEvasione, nrRiga);
		}

		/// <summary>
		/// Stamps every link row still holding IdRigaElaborazione 0 with the row number. It relies
		/// on links being inserted with 0 immediately before each slave row, so only that row's
		/// links are pending.
		/// </summary>
		private void AggiornaLinkEvasioneDocumenti(DataDB db, TempTable tmpLinkEvasione, int idRigaElaborazione)
		{
			DataParameters aUpdParameters = new DataParameters();
			StringBuilder aUPdSQL = new StringBuilder();
			aUPdSQL.AppendFormat("UPDATE {0} SET idRigaElaborazione = @idRigaElaborazione ", tmpLinkEvasione.TableName);
			aUPdSQL.Append("WHERE idRigaElaborazione = 0 ");
			aUpdParameters.Add(new DataParameter("@idRigaElaborazione", DataType.Int, idRigaElaborazione));

			db.ExecuteCommand(aUPdSQL.ToString(), aUpdParameters);
		}

		/// <summary>
		/// Adds one link from a simulation document to a source row. Callers pass 0 as
		/// idRigaElaborazione so the next AggiornaLinkEvasioneDocumenti call can stamp it.
		/// </summary>
		private void InserisciLink(DataDB db, TempTable tempTable, int idDocRelationInfo, int idDocumento, int idRiga, int idRigaElaborazione)
		{
			StringBuilder aLinkSQL = new StringBuilder();
			aLinkSQL.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, IdDoc, IdRiga, IdRigaElaborazione) ", tempTable.TableName);
			aLinkSQL.Append("VALUES (@idDocRelationInfo, @idDoc, @idRiga, @IdRigaElaborazione) ");

			DataParameters aLinkParameters = new DataParameters();

			aLinkParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
			aLinkParameters.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
			aLinkParameters.Add(new DataParameter("@idRiga", DataType.Int, idRiga));
			aLinkParameters.Add(new DataParameter("@idRigaElaborazione", DataType.Int, idRigaElaborazione));

			db.ExecuteCommand(aLinkSQL.ToString(), aLinkParameters);
		}

		/// <summary>
		/// Empties the master and slave negative tables of the mode about to run, when they exist.
		/// The other mode's table and EsitoPositivo are left as they are.
		/// </summary>
		private void PulisciEsito()
		{                
			if (Entity.ListaControllo)
			{
				if (Entity.ListaControlloNegativo != null)
				{
					DataDB aDB = DataDBFactory.DBCreate();

					string strDelete = string.Format("DELETE {0}", Entity.ListaControlloNegativo.Master.TableName);
					aDB.ExecuteCommand(strDelete);

					strDelete = string.Format("DELETE {0}", Entity.ListaControlloNegativo.Slave.TableName);
					aDB.ExecuteCommand(strDelete);
				}
			}
			else
			{
				if (Entity.EsitoNegativo != null)
				{
					DataDB aDB = DataDBFactory.DBCreate();

					string strDelete = string.Format("DELETE {0}", Entity.EsitoNegativo.Master.TableName);                    
					aDB.ExecuteCommand(strDelete);

					strDelete = string.Format("DELETE {0}", Entity.EsitoNegativo.Slave.TableName);
					aDB.ExecuteCommand(strDelete);
				}
			}
		}

		/// <summary>
		/// Adds one EsitoPositivo row for a saved document. IdDocumento, NumeroDocumento and
		/// DataDocumento are read from the entity after ExecuteUpdate, and CreaTempTableDocCreati
		/// must have created the table first.
		/// </summary>
		private void AddDocumentoCreato(int idDocRelationInfo, string ragioneSociale, PackingListEntity entityDestinazione, Enum.TipologiaDocumento tipoDocumento)
		{
			DataParameters aDataParameters;

			aDataParameters = new DataParameters();
			aDataParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
			aDataParameters.Add(new DataParameter("@idDocumento", DataType.Int, entityDestinazione.IdDocumento));
			aDataParameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
			aDataParameters.Add(new DataParameter("@numeroDocumento", DataType.String, entityDestinazione.NumeroDocumento));
			aDataParameters.Add(new DataParameter("@dataDocumento", DataType.Date, entityDestinazione.DataDocumento));
			aDataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

			DataDB aDataBase = DataDBFactory.DBCreate();

			string aDocumento = "@idDocRelationInfo, @idDocumento, @ragioneSociale, @numeroDocumento, @dataDocumento, @tipoDocumento";
			string aSQLDocumento = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (IdDocRelationInfo, IdDocumento, RagioneSociale, NumeroDocumento, DataDocumento, TipoDocumento) VALUES (" + aDocumento + ")";
			aDataBase.ExecuteCommand(aSQLDocumento, aDataParameters);
		}
		#endregion
	}
}
