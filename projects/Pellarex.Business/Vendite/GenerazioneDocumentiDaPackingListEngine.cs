/*
 * Turns rows selected from source documents into new delivery-note (DDTEmesso) or issued-invoice
 * (FatturaEmessa) entities through a wizard whose states are Filtri, Selezione, Simulazione and
 * ListaControllo. ToNextState dispatches on the current state: Filtri refreshes or checks the
 * selection table, Selezione numbers and marks the selected rows and then builds a simulation of
 * the target documents, and the last two states call Esito to generate documents from that
 * simulation. GeneraDocumenti walks each transformation criterion and reads the simulated rows
 * ordered by IdDocRelationInfo. For each group it clones a source and a destination entity, fills
 * the head, tail, rows and transport services, and passes the result to ElaboraDocumento. The
 * fields carry per-run state shared by these steps: the current result, the analytic-movement
 * dictionaries and data layers, the evasion lists, and the property names to leave out when
 * entities are copied.
 */
namespace Pellarex.Vendite
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text;
	using Pellarex.Agenti;
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using CriterioTrasformazioneInfo = Pellarex.Common.CriterioTrasformazioneInfo;
	using DataTables = Pellarex.EstroAF.DataTableHelper;


	/// <summary>
	/// Engine per la generazione delle distinte di evasione per filtri di selezione dei documenti
	/// </summary>
	[Serializable]
	public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
	{
		/// <summary>
		/// Result of the current wizard step. ToNextState and Esito replace it on each call;
		/// Simulazione hands it to EseguiSimulazione and then reads the "Simulazione" temp table
		/// back from its Data.
		/// </summary>
		protected ResultEntity mResult;

		protected DataParameters mParameters;

		/// <summary>
		/// GeneraDocumenti serializes this list with DataContractSerialize into the result key
		/// "ElencoIdDocGenerati" after all criteria have been processed.
		/// </summary>
		protected List<ElencoDocumentiDaStampare> mElencoIdDocGenerati;

		private List<RigaDettaglioAgenti> mDettaglioAgenti;

		/// <summary>
		/// This field and the other analytic-movement dictionaries and data layers below are
		/// created only in GeneraDocumenti, and only when the AnaliticaCommesse module is licensed;
		/// otherwise they keep their default null.
		/// </summary>
		protected Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>> mIdDocToMovCdc;

		protected MovimentiAnaliticiCDCDataLayer mMovimentiAnaliticiCDCDataLayer;

		protected Dictionary<int, MovimentoAnaliticoCom> mIdDocToMovCom;

		protected Dictionary<int, MovimentoAnaliticoCdc> mIdDocToMovCdcDettagli;

		protected Dictionary<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>> mRigheSpeseCdcDettagli;

		protected Dictionary<int, List<RigaMovimentoAnaliticoComCollegatoEntity>> mRigheSpeseCommessa;

		protected MovimentiAnaliticiComDataLayer mMovimentiAnaliticiComDataLayer;

		protected MovimentiAnaliticiCDCDettagliDataLayer mMovimentiAnaliticiCdcDettagliDataLayer;

		/// <summary>
		/// Evasion and movement lists start empty, so code that enumerates them works even before
		/// they are filled.
		/// </summary>
		protected List<RigaDettaglioMovimentazioneBase> mDettaglioMovimentazione = new List<RigaDettaglioMovimentazioneBase>();

		protected List<RigaDettaglioEvasioneCommon> mDettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();

		/// <summary>
		/// LeggiNoteDocumentiSorgente reads this list and uses only the entries whose IdDoc differs
		/// from IdDocPacking.
		/// </summary>
		protected List<RigaEvasioneDocumentiDaPacking> mEvasioneDocumenti = new List<RigaEvasioneDocumentiDaPacking>();
		
		/// <summary>
		/// Property names left out for commessa movement headers. The row variant on the next list
		/// is the same except that it keeps DataCompetenza.
		/// </summary>
		protected List<string> mPropertiesIgnoredCom = new List<string>() { "IdMovCommessa", "IdDoc" ,"TipoDocumento", "NrRegistrazione", "DataRegistrazione", "DataCompetenza","IdRiga","NumeroRiga","LinkIdRiga","LinkNrRiga"};

		protected List<string> mPropertiesIgnoredComRighe = new List<string>() { "IdMovCommessa", "IdDoc" ,"TipoDocumento", "NrRegistrazione", "DataRegistrazione","IdRiga","NumeroRiga","LinkIdRiga","LinkNrRiga"};

		protected List<string> mPropertiesIgnoredCdc = new List<string>() { "IdRelation", "DataRegistrazione", "DataCompetenza","TipoDocumento","NrRegistrazione"};

		/// <summary>
		/// Property names left out for CDC detail headers. As with the commessa pair, the row
		/// variant that follows differs only by not excluding DataCompetenza.
		/// </summary>
		protected List<string> mPropertiesIgnoredCdcDettagli = new List<string>() { "IdMovCdc", "IdDoc" ,"TipoDocumento", "NrRegistrazione", "DataRegistrazione", "DataCompetenza","IdRiga","LinkIdRiga","LinkNrRiga"};

		protected List<string> mPropertiesIgnoredCdcDettagliRighe = new List<string>() { "IdMovCdc", "IdDoc" ,"TipoDocumento", "NrRegistrazione", "DataRegistrazione","IdRiga","LinkIdRiga","LinkNrRiga"};

		/// <summary>
		/// Per ragioni di compatibilità retroattiva, sono esclusi alcuni campi non necessari nella produzione di ddt ed 
		/// anche la campo TIPOANAGRAFICA e la proprietà ProtocolloOperativo in quanto da EDIWeb venivano mappati sulle proprietà 
		/// OperatoreInput e AnagraficaGenerica che con la nuova gestione di decodificabile campi leggono l'oggetto sbagliato 
		/// e segnalano errore in quanto è avvalorato l'id ma non l'oggetto
		/// </summary>
		protected List<string> mProprietaEscluse = new List<string> { "TipoDocumento", "TipoAnagrafica", "Protocollo", "StatoOfferta", "NrRigaDettaglio", "NrDettaglioMovOriginale", "DettaglioSostituzione", "IdDocDettaglioSostituzione", "IdRigaDettaglioSostituzione", "NrDettaglioMovSostituzione", "RigaSostituita", "DettaglioFittizioDaImportazione", "IdDocumentoCollegato", "IdRigaDocumentoCollegata", "TipoDocumentoCollegato", "QtaEvasa", "RigaImportata", "ImportatoreNumeroDocumento", "ImportatoreDataDocumento", "ImportatoreCodiceNumerazione", "QtaDaEvadere", "CategoriaMerceologica", "QtaTerzista", "QtaLavorata", "IdFabbisognoProposta", "NumeroDocumentoCollegato", "EseguiCollaudo", "NumeroCampioni", "ImportatoreIdAnagrafica", "ImportatoreRagioneSociale", "ImportatoreIndirizzoMerce", "ImportatoreVolume", "ImportatoreConfezione", "ImportatoreLabelIndirizzo", "DataDocumentoCollegato", "RigaChiusa", "QtaProdotta", "ImportatoreReparto" };

		/// <summary>
		/// Protected, so instances come only from derived engines, which supply the item name
		/// passed to the base wizard engine.
		/// </summary>
		protected GenerazioneDocumentiDaPackingListEngine(String itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// Typed view of mEntity. The as-cast yields null if mEntity has another type, and the
		/// members of this class dereference it without checking.
		/// </summary>
		protected GenerazioneDocumentiDaPackingListEntity Entity
		{
			get
			{
				return mEntity as GenerazioneDocumentiDaPackingListEntity;
			}

		}

		/// <summary>
		/// Richiama il metodo padre per la lettura dell'entity, inzializzando alcuni valori predefiniti
		/// </summary>
		/// <returns></returns>
		protected override AbstractWizardEntity Read()
		{
			// The base read loads mEntity first; the assignments that follow overwrite whatever
			// defaults it set.
			mEntity = base.Read();
			Entity.IncludiClienteFidoBloccato = true;
			Entity.GeneraDocumento = true;
			// With no movement-detail table, UpdateRigheSelezioni skips the step that flags rows
			// with manual details.
			Entity.TabellaDettagliMovimentazione = null;
			// UpdateRigheSelezioni uses this value as the group size when it numbers the selected
			// rows; a value of 0 skips that numbering.
			Entity.NumeroRigheOrdine = 4999;
			// Date-validity handling follows the company parameters, and destination handling
			// follows the AnagraficheDestini license module.
			var par = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.AbilitaGestioneDateValidita = par.AbilitaGestioneDateValidita;
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			Entity.RiassegnaLinkNote = true;
			return Entity;

		}

		/// <summary>
		/// Carica una sequenza di campi dal template
		/// </summary>
		/// <returns>Entity di lavoro</returns>
		protected override AbstractWizardEntity ReadFromTemplate(string templateName)
		{
			// The base loads the template fields; GeneraDocumento is then forced true whatever
			// value the template stored.
			base.ReadFromTemplate(templateName);

			Entity.GeneraDocumento = true;

			// The criterion list is rebuilt from the stored transformation criterion unless it is
			// Nessuno, in which case the list loaded from the template is kept as is.
			if (Entity.CriterioTrasformazione != CriteriTrasformazioneEnum.Nessuno)
			{
				var cit = AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.CriterioTrasformazione);

				Entity.SetCriteriTraformazione(cit, false);
			}

			// Marks the data for recalculation. In the Filtri state the refresh result sends
			// DaRicalcolare back as false.
			Entity.DaRicalcolare = true;

			return Entity;
		}
		/// <summary>
		/// Invoca le specializzazioni di WizardEngineBase delle operazioni sugli stati per ogni foglio di stato.
		/// </summary>
		/// <returns>ResultEntity</returns>
		protected override ResultEntity ToNextState()
		{
			// Any state not handled in the switch returns this empty result.
			mResult = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Filtri":
					// Changed filters require EseguiRefresh to rebuild the grouping data, and that
					// call replaces mResult. Unchanged filters only get a presence check on the
					// existing selection table.
					if (Entity.StepDataChanged)
					{
						//se sono cambiati i filtri devo ricalcolare i dati di raggruppamento
						mResult = EseguiRefresh(Entity.CurrentState);
						mResult.Data.Add("DaRicalcolare", false);
																
					}
					else
					{
						CheckPresenzaRighe(mResult, Entity.TabellaSelezioni);
					}
					break;
				case "Selezione":
					mResult = Simulazione(Entity);
					break;
				case "Simulazione":
					// The Simulazione and ListaControllo states run the same Esito path; the only
					// difference here is the ListaControllo flag, set true from Simulazione and
					// false from ListaControllo.
					Entity.ListaControllo = true;
					mResult = Esito(Entity);
					break;
				case "ListaControllo":
					Entity.ListaControllo = false;
					mResult = Esito(Entity);
					break;
			}
			return mResult;
		}

		/// <summary>
		/// The other transitions do no work and return an empty result.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			return new ResultEntity();
		}

		protected override ResultEntity ToPreviousState()
		{
			return new ResultEntity();
		}

		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Controlla la coerenza della entity
		/// </summary>
		/// <param name="messageList">messageList da ripotare all'interfaccia utente</param>
		/// <param name="operation">operazione wizard</param>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			var currentState = Entity.CurrentState;
			switch (currentState)
			{
				case "Filtri":
				case "Impostazioni":
					// Validation runs only when moving forward with NextState or Go, so other
					// operations pass through unchecked.
					if ((operation == WizardOperation.NextState) || (operation == WizardOperation.Go))
					{
						MessageItem message = null;

						message = CheckCongruenzaProprietà(Entity.ProprietaOrigine, Entity.ProprietaDestinazione);

						if (message != null)
						{
							messageList.Add(message);
							// Returns on the first problem, so any later checks for these states
							// never run.
							return;
						}
					}
					break;
				case "Selezione":
					if ((operation == WizardOperation.NextState) || (operation == WizardOperation.Go))
					{
						MessageItem message = null;
						message = CheckRigheSelezionate(Entity);

						if (message != null)
						{
							messageList.Add(message);
							return;
						}
					}
					break;
				case "Simulazione":
					if ((operation == WizardOperation.NextState) || (operation == WizardOperation.Go))
					{
						// Unlike the other states, both checks run here, so up to two messages can
						// be added.
						MessageItem message = this.CheckNumeroRigheDocumento();
						if (message != null)
						{
							messageList.Add(message);
						}
						message = CheckDocumentoSoleNote();
						if (message != null)
						{
							messageList.Add(message);
						}
					}
					break;

			}
		}

		/// <summary>
		/// aggiorna i dati in template per il proseguimento del wizard
		/// </summary>
		protected virtual void UpdateRigheSelezioni()
		{
			// Updates the selection table in place with set-based SQL, so all changes land in the
			// database table rather than in entity objects.
			var db = DataDBFactory.DBCreate();
			StringBuilder sb;
			//Per tutte le righe dove il documento ha dei dettagli manuali setto il flag a vero
			if (Entity.TabellaDettagliMovimentazione != null)
			{
				sb = new StringBuilder();
				// Sets DettagliManuali on selection rows that join a movement-detail row on both
				// IdDoc and IdRiga and meet the detail conditions in the WHERE clause.
				sb.Append("UPDATE S SET DettagliManuali =1 ");
				sb.AppendFormat("FROM {0} S ", Entity.TabellaSelezioni);
				sb.AppendFormat("INNER JOIN {0} D ON S.IdDoc = D.IdDoc AND S.IdRiga = D.IdRiga ", Entity.TabellaDettagliMovimentazione.TableName);
				sb.AppendFormat("WHERE D.DettaglioSostituzione <> 0 OR D.DettaglioFittizioDaImportazione = 1 AND S.IsSelected <> 0  ");
				db.ExecuteCommand(sb.ToString());
			}
			
			if (Entity.NumeroRigheOrdine != 0)
			{
				// Passed as Decimal so that the division in the numbering query is not integer
				// division.
				DataParameter parNR = new DataParameter("@NrRighe", DataType.Decimal, Entity.NumeroRigheOrdine);
				sb = new StringBuilder();
				// Numbers the rows in blocks of @NrRighe, ordered by Ordinamento. With 4999, rows
				// 1 to 4999 get 1 because CEILING(4999/4999) is 1, and row 5000 gets 2 because
				// CEILING(5000/4999) is 2. The default order is IdAnagrafica then IdColumn, which
				// keeps one customer's rows contiguous.
				sb.Append("SELECT NumeroRiga = CEILING(ROW_NUMBER() OVER(ORDER BY " + Ordinamento() + ") / @NrRighe), IdColumnLink = IdColumn ");
				sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
				sb.AppendFormat("FROM {0} ", Entity.TabellaSelezioni);
				if (Entity.ConsideraNoteDocumento)
				{
					// With ConsideraNoteDocumento, rows with TipoRiga 3 are numbered even when
					// QtaEvadibile is not positive.
					sb.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
				}
				else
				{
					sb.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
				}
				var ttNR = CreateTempTable<NumerazioneRigheSelezione>("TabellaNumerazione", sb.ToString(), parNR);
				sb.Clear();

				// Copies the block number back through IdColumn; rows outside the numbering query
				// keep their previous NrProgressivoRiga.
				sb.Append("UPDATE T SET NrProgressivoRiga = NumeroRiga ");
				sb.AppendFormat("FROM {0} T ", Entity.TabellaSelezioni);
				sb.AppendFormat("INNER JOIN {0} N ON T.IdColumn = N.IdColumnLink ", ttNR.TableName);
				db.ExecuteCommand(sb.ToString(),parNR);
			}

			// Selects TipoRiga 3 rows whose LinkCodArtPadre matches the IdRiga of a selected row
			// of another type in the same document, so linked rows follow their parent. This runs
			// after numbering, so rows selected only here get no number from the step above.
			if (Entity.CollegaNote)
			{
				sb = new StringBuilder();
				sb.Append("UPDATE T1 SET IsSelected = 1 ");
				sb.AppendFormat("FROM {0} T ", Entity.TabellaSelezioni);
				sb.AppendFormat("INNER JOIN {0} T1 ON T.IdDoc = T1.IdDoc AND T.IdRiga = T1.LinkCodArtPadre ", Entity.TabellaSelezioni);
				sb.Append("WHERE T.IsSelected = 1 AND T.TipoRiga <> 3 AND T1.TipoRiga = 3");
				db.ExecuteCommand(sb.ToString());
			}


		}

		/// <summary>
		/// Restituisce il campo da utilizzare per l'ordinamento
		/// </summary>
		/// <returns></returns>
		protected virtual String Ordinamento()
		{
			// Virtual, so derived engines can change the grouping order. The string is inserted
			// directly into the ORDER BY of the numbering query.
			return "IdAnagrafica, IdColumn";
		}

		/// <summary>
		/// Aggiorna le righe selezionate ed esegue la simulazione dei documenti da generare,
		/// impostando anagrafica e dati di trasporto sulla simulazione.
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		protected virtual ResultEntity Simulazione(AbstractWizardEntity entity)
		{
			// Runs first so that flags, block numbers and linked rows are already in the selection
			// table when the simulation reads it.
			this.UpdateRigheSelezioni();

			// The two calls differ only in the row type of the target document, chosen by the
			// destination document type.
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
			{
				this.EseguiSimulazione<TestaSimulazioneDocumentoPicking
					, RigaSimulazioneDocumentoDaPackingList
					, ImpostazioniVendite
					, RigaDocumentoDDTEmesso>(this.mResult, Entity.CriteriTrasformazioneInfoList);
			}
			else
			{
				this.EseguiSimulazione<TestaSimulazioneDocumentoPicking
					, RigaSimulazioneDocumentoDaPackingList
					, ImpostazioniVendite
					, RigaDocumentoFatturaEmessa>(this.mResult, Entity.CriteriTrasformazioneInfoList);
			}

			// EseguiSimulazione stores a master/slave temp table under "Simulazione". The head
			// table (Master) and the row table (Slave) are then updated with the first customer
			// and the transport data.
			var sim = mResult.Data.Get<TempTable1N>("Simulazione");
			ImpostaPrimoIdAnagrafica(sim.Master.TableName);
			ImpostaDatiTrasporto(sim.Master.TableName, sim.Slave.TableName, mResult);
			return mResult;
		}

		/// <summary>
		/// Genera i documenti in base ai criteri di trasformazione passati nell'entità
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		protected virtual ResultEntity Esito(AbstractWizardEntity entity)
		{
			// Clears the previous outcome before building a fresh result, so the two Esito passes
			// do not mix their outcomes.
			this.PulisciEsito();
			mResult = new ResultEntity();

			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
			{
				this.GeneraDocumenti<OrdineDaClienteEntity
				   , DDTEmessoEntity
				   , RigaDocumentoDDTEmesso
				   , CodaDocumentoVendita
				   , DocumentoVenditaEngine>(mResult, Entity.CriteriTrasformazioneInfoList);
			}
			else
			{
				this.GeneraDocumenti<OrdineDaClienteEntity
					, FatturaEmessaEntity
					, RigaDocumentoFatturaEmessa
					, CodaDocumentoVendita
					, DocumentoVenditaEngine>(mResult, Entity.CriteriTrasformazioneInfoList);
			}
			return mResult;
		}

		/// <summary>
		/// Genera i nuovi documenti in base ai criteri di trasformazione
		/// </summary>
		/// <typeparam name="O"></typeparam>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="R"></typeparam>
		/// <typeparam name="C"></typeparam>
		/// <typeparam name="E"></typeparam>
		/// <param name="resultEntity">result entity di esito dell'operazione</param>
		/// <param name="criteriTrasformazione">lista di criteri di trasformazione</param>
		protected void GeneraDocumenti<O, T, R, C, E>(ResultEntity resultEntity, List<CriterioTrasformazioneInfo> criteriTrasformazione)
			where O : DocumentoVenditaEntity, new()
			where T : DocumentoVenditaEntity, new()
			where R : RigaDocumentoVendita, new()
			where C : CodaDocumentoVendita, new()
			where E : DocumentoVenditaEngine
		{
			DocumentoVenditaEngine engineDocDestinazione = null; //engine documento destinazione
			DocumentoVenditaEntity testaDestinazioneEntity = null; //entity documento destinazione
			DocumentoVenditaEntity testaDestinazioneModello = null; //entity documento destinazione di partenza
			DocumentoVenditaEntity testaSorgenteEntityCloned = null; //entity documento sorgente clonata
			DocumentoVenditaEntity testaSorgenteEntity = null; //entity documento sorgente

			// ElaboraDocumento fills this list, and CancellaRefresh uses it after every criterion
			// has been processed.
			List<int> idDocDaEliminare = new List<int>(); //iddoc sorgente da eliminare

			// The analytic-movement state exists only under the AnaliticaCommesse license and is
			// recreated on every generation run.
			if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
			{
				mIdDocToMovCdc = new Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>>();
				mMovimentiAnaliticiCDCDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
				mIdDocToMovCom = new Dictionary<int, MovimentoAnaliticoCom>();
				mMovimentiAnaliticiComDataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
				mRigheSpeseCommessa = new Dictionary<int, List<RigaMovimentoAnaliticoComCollegatoEntity>>();
				mIdDocToMovCdcDettagli = new Dictionary<int, MovimentoAnaliticoCdc>();
				mMovimentiAnaliticiCdcDettagliDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
				mRigheSpeseCdcDettagli = new Dictionary<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>>();
			}
			// Each criterion gets its own connection, table and query, and only simulated rows
			// whose TipoDocumento matches the criterion's destination type are read.
			foreach (CriterioTrasformazioneInfo crit in criteriTrasformazione)
			{
				DataDB dtb = DataDBFactory.DBCreate();
				DataTable dt = new DataTable();
				StringBuilder sb = new StringBuilder();
				// Joins simulated rows to their head through IdDocRelationInfo and orders by it,
				// so the rows of each target document are adjacent.
				sb.AppendFormat("SELECT {0}.IdDoc, {0}.IdDocRelationInfo, ClasseNumerazione, ", Entity.Simulazione.Slave.TableName + " ");
				// A FatturaRicevuta from an OrdineAFornitore, or any RichiestaDiAcquisto origin,
				// reads the supplier columns; every other origin reads RagioneSociale.
				if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaRicevuta)
					|| Entity.TipoDocumentoOrigine == TipologiaDocumento.RichiestaDiAcquisto)
				{
					sb.Append("IdAnagraficaInput, RagioneSocialeFornitore, ");
				}
				else
				{
					sb.Append("RagioneSociale, ");
				}
				sb.AppendFormat("DataDocumentoInput FROM {0} ", Entity.Simulazione.Slave.TableName + " ");
				sb.AppendFormat("INNER JOIN {0} ON {1}.IdDocRelationInfo = {0}.IdDocRelationInfo ", Entity.Simulazione.Master.TableName, Entity.Simulazione.Slave.TableName);
				sb.AppendFormat("WHERE TipoDocumento = {0} ", (int)crit.TipoDocumentoDestinazione);
				sb.AppendFormat("ORDER BY {0}.IdDocRelationInfo ", Entity.Simulazione.Master.TableName);

				dtb.ExecuteRead(dt, sb.ToString());

				// A criterion with no simulated rows creates no engines and produces no documents.
				if (dt.Rows.Count > 0)
				{
					engineDocDestinazione = CreateEngine<E>(Pellarex.Common.ItemName.GetItemName(crit.TipoDocumentoDestinazione));
					var engine = CreateEngine<DocumentoVenditaEngine>(Pellarex.Common.ItemName.GetItemName(TipologiaDocumento.OrdineAFornitore));

					// Starts at 0, so the first row opens a new group unless its IdDocRelationInfo
					// is 0.
					int iddocCurr = 0;     //iddoc di raggruppamento attuale

					// devo istanziare uno ad uno i documenti origine
					testaSorgenteEntity = engine.ExecuteRead<O>() as DocumentoVenditaEntity;

					// devo istanziare il documento destinazione
					testaDestinazioneModello = GeneraEntitaDestinazione<T>(crit.TipoDocumentoDestinazione, engineDocDestinazione);
					
					// cominciamo a scorrere le righe e popolare le entity secondo criterio
					foreach (DataRow r in dt.Rows)
					{
						// Only the first row of each IdDocRelationInfo does any work; the rows are
						// fetched later by id. For example, ids 7, 7, 9 produce two documents.
						if (iddocCurr != Pellarex.EstroAF.DataTableHelper.GetField<int>(r, "IdDocRelationInfo"))
						{
							testaSorgenteEntityCloned = (testaSorgenteEntity.Clone() as O);
							testaDestinazioneEntity = ClonaEntitaDestinazione<T>(crit.TipoDocumentoDestinazione, testaDestinazioneModello);

							// The engine is given the new entity before the head, tail and rows
							// are compiled, so those steps work against the document currently
							// bound to it.
							engineDocDestinazione.SetBusinessEntity(testaDestinazioneEntity);
							CompilaTestaDestinazione(testaDestinazioneEntity, testaSorgenteEntityCloned, r, crit);
							CompilaCodaDestinazione(testaDestinazioneEntity, testaSorgenteEntityCloned.CodaDocumento, r);

							List<int> righeEvaseTotali = CompilaRigheDestinazione<R>(testaDestinazioneEntity, testaSorgenteEntityCloned, Pellarex.EstroAF.DataTableHelper.GetField<int>(r, "IdDocRelationInfo"), crit);

							// Transport services are added only with the Trasporti license, and
							// not for RichiestaDiAcquisto, PackingList or JobOrder origins.
							if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti) 
								&& Entity.TipoDocumentoOrigine != TipologiaDocumento.RichiestaDiAcquisto
								&& Entity.TipoDocumentoOrigine != TipologiaDocumento.PackingList
								&& Entity.TipoDocumentoOrigine != TipologiaDocumento.JobOrder
							)
							{
								CompilaRigheServiziTrasporto(testaDestinazioneEntity, testaSorgenteEntityCloned, Pellarex.EstroAF.DataTableHelper.GetField<int>(r, "IdDocRelationInfo"));
							}
							int idDocRelationInfo = Pellarex.EstroAF.DataTableHelper.GetField<int>(r, "IdDocRelationInfo");
							iddocCurr = idDocRelationInfo;
							MessageList validationResult = new MessageList();
							String ragSoc = String.Empty;
							// The name column is chosen by whether RagioneSocialeFornitore is
							// present, matching the two SELECT branches above.
							ragSoc = Pellarex.EstroAF.DataTableHelper.GetField<string>(r, dt.Columns.Contains("RagioneSocialeFornitore") ? "RagioneSocialeFornitore" : "RagioneSociale");

							ElaboraDocumento(engineDocDestinazione, testaDestinazioneEntity, idDocRelationInfo, idDocDaEliminare, ragSoc, righeEvaseTotali, resultEntity, out validationResult, testaSorgenteEntityCloned.TipologiaAnagrafica, crit);
						}
					}
				}
			}

			// After all criteria, the code builds the outcome, deletes the flagged sources, and
			// adds both the generated-id list and the simulation table to the result.
			GeneraEsito(resultEntity);
			CancellaRefresh(resultEntity, idDocDaEliminare);
			resultEntity.Data.Add("ElencoIdDocGenerati", SerializeHelper.DataContractSerialize(mElencoIdDocGenerati, false));
			resultEntity.Data.Add(Entity.Simulazione);
		}

		/// <summary>
		/// Scorre tutti gli Id Documenti (Packing List) di evasione per cercare quali si sono evasi parziamente (quindi quali hanno lo stesso IdDoc dell'IdDocPacking), trova tutte le note contenute
		/// nei documenti evasi parzialmente e le concatena in questo modo: a fine di ogni nota appare il carattere // per fare capire il cambio di documento.
		/// </summary>
		/// <param name="entityDestinazione"></param>
		/// <param name="entitySorgente"></param>
		protected virtual void LeggiNoteDocumentiSorgente(Pellarex.Operativi.DocumentoOperativoEntity entityDestinazione, Pellarex.Operativi.CodaDocumentoOperativo entitySorgente)
		{
			List<int> IdDocList = new List<int>();
			// Collects the distinct IdDoc values from evasion entries whose IdDoc differs from
			// IdDocPacking.
			foreach (var evasioneGroup in mEvasioneDocumenti
				.Where(evasione => evasione.IdDoc != evasione.IdDocPacking)
				.GroupBy(evasione => evasione.IdDoc)
				.Select(evasioneGroup => new { IdDoc = evasioneGroup.Key }))
			{
				IdDocList.Add(evasioneGroup.IdDoc);
			}
			// With two or more such documents, the notes come merged from GetNoteDocumenti and are
			// left unchanged if that result is invalid. With one or none, the source tail's notes
			// are copied directly.
			if (IdDocList.Count > 1)
			{
				var result = Pellarex.Operativi.AlbeTorOperativo.GetNoteDocumenti(AlbeTor, IdDocList, Pellarex.Enum.TipoFamigliaDocumento.DocumentiCommerciali);
				if (result.IsValid)
				{
					entityDestinazione.CodaDocumento.NoteTesta = result.NoteTesta;
					entityDestinazione.CodaDocumento.NoteCoda = result.NoteCoda;
				}
			}
			else
			{
				entityDestinazione.CodaDocumento.NoteTesta = entitySorgente.NoteTesta;
				entityDestinazione.CodaDocumento.NoteCoda = entitySorgente.NoteCoda;
			}
			// The print flags always come from the source tail, whichever branch set the note
			// text.
			entityDestinazione.CodaDocumento.StampaNoteTesta = entitySorgente.StampaNoteTesta;
			entityDestinazione.CodaDocumento.StampaNoteCoda = entitySorgente.StampaNoteCoda;
		}

		/// <summary>
		/// Compila righe servizi trasporto in base alle righe servizi trasporto dei packing list definitivi, tenendo in considerazione la compattazione
		/// </summary>
		/// <param name="entityDestinazione"></param>
		/// <param name="testaSorgenteEntity"></param>
		/// <param name="idDocRelationInfo"></param>
		protected virtual void CompilaRigheServiziTrasporto(Pellarex.Operativi.DocumentoOperativoEntity entityDestinazione, Pellarex.Operativi.DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo)
		{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			// Non-accorpabile services are listed once per linked document. Accorpabile ones are
			// grouped on every selected column, so two documents with the same service and cost
			// give one row, while different CostoAtteso values give two.
			sb.Append("SELECT RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, DescrizioneServizio = TRAServiziSpedizione.Descrizione ");
			sb.AppendFormat("FROM {0} T ", Entity.TabelleLinkEvasioneDocumenti.TableName);
			sb.Append("LEFT JOIN ATTDocRigheServiziTrasporto RT ON T.IdDoc = RT.IdDoc ");
			sb.Append("LEFT JOIN TRAServiziSpedizione ON RT.IdServizio = TRAServiziSpedizione.IdServizio ");
			// Link rows whose IdDoc equals IdDocPacking are excluded from both halves of the
			// union.
			sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo AND RT.Accorpabile = 0 AND T.IdDoc <> T.IdDocPacking ");
			sb.Append("UNION ALL ");
			sb.Append("SELECT RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, DescrizioneServizio = TRAServiziSpedizione.Descrizione ");
			sb.AppendFormat("FROM {0} T ", Entity.TabelleLinkEvasioneDocumenti.TableName);
			sb.Append("LEFT JOIN ATTDocRigheServiziTrasporto RT ON T.IdDoc = RT.IdDoc ");
			sb.Append("LEFT JOIN TRAServiziSpedizione ON RT.IdServizio = TRAServiziSpedizione.IdServizio ");
			sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo AND RT.Accorpabile = 1 AND T.IdDoc <> T.IdDocPacking ");
			sb.Append("GROUP BY RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, TRAServiziSpedizione.Descrizione ");
			DataTable dt = new DataTable();
			db.ExecuteRead(dt, sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
			foreach (DataRow dr in dt.Rows)
			{
				// Each query row is appended to the source entity's transport list and filled from
				// the DataRow, with a 1-based row number and its own ids skipped.
				var testaServTrasporto = testaSorgenteEntity.RigheServiziTrasporto.CreateRow();
				testaSorgenteEntity.RigheServiziTrasporto.Add(testaServTrasporto);
				List<String> ignoredProperties = new List<string>() { "IdDoc", "IdRiga", "NrRiga" };
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(testaServTrasporto, dr, dt.Rows.IndexOf(dr) + 1, ignoredProperties);
			}
			// The destination's existing transport rows are removed first. Every row in the source
			// list, both those already present and those just added, is then copied without its
			// ids or row number.
			entityDestinazione.EliminaRigheServiziTrasporto();
			foreach (var packingListServTrasporto in testaSorgenteEntity.RigheServiziTrasporto)
			{
				var testaServTrasporto = entityDestinazione.RigheServiziTrasporto.CreateRow();
				entityDestinazione.RigheServiziTrasporto.Add(testaServTrasporto);
				List<String> ignoredProperties = new List<string> { "IdDocumento", "IdRiga", "NumeroRiga" };
				EntityMapper.Copy(packingListServTrasporto, testaServTrasporto, ignoredProperties);
			}
		}
	}
}
