/*
 * Builds deferred invoices (FatturaEmessaEntity) from issued DDT documents (DDTEmessoEntity)
 * within a document-transformation wizard derived from DocumentMorphingEngine. EseguiRefresh runs
 * the ATTDocumentMorphing procedure and fills temp tables: customers as master, their documents as
 * slave, selection rows, and an empty movement-detail table; SalvaSelezioni and LeggiSelezioni
 * copy these to and from SST tables keyed by the transformation id. The overrides
 * CompilaTestaDestinazione, CompilaRigheDestinazione, CreaRigaDocumento and
 * CompilaCodaDestinazione copy head, rows, agents, analytic movements, PA and transport data from
 * each source document into the new one. Shared state sits in the fatturazioneDifferitaEntity
 * field, which most entry points reassign, and in mDettaglioAgenti, reloaded per destination
 * document. After saving, CancellaRefresh deletes consolidated rows from the temp tables in
 * batches and reports whether any selection rows remain.
 */
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Wizard engine for deferred invoicing; it overrides the DocumentMorphingEngine hooks and
	/// keeps the typed entity and the agent rows of the current destination document in fields
	/// between calls.
	/// </summary>
	public class FatturazioneDifferitaEngine : DocumentMorphingEngine
	{
		/// <summary>
		/// Typed entity of the current wizard step. Read, SalvaSelezioni, LeggiSelezioni,
		/// EseguiRefresh, Simulazione, Esito and CheckRigheSelezionate each reassign it, and the
		/// Compila*, ElaboraDocumento and ImpostaDatiTrasporto paths read it, so it must already be
		/// set before document generation starts.
		/// </summary>
		private FatturazioneDifferitaEntity fatturazioneDifferitaEntity;
		/// <summary>
		/// Agent rows (ATTDocRigheAgenti) of all source rows that make up one destination document.
		/// CompilaDettaglioAgenti replaces the list each time a head is compiled, and
		/// AssegnaDettagliAgenti filters it per source row; it stays null until the first head has
		/// been compiled.
		/// </summary>
		private List<RigaDettaglioAgenti> mDettaglioAgenti;

		/// <summary>
		/// Protected, so only derived engines create it; the item name is handed to the base
		/// unchanged.
		/// </summary>
		protected FatturazioneDifferitaEngine(string itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// Typed view of the base entity; the as-cast yields null when the base holds another
		/// entity type, and every member read through Entity then throws.
		/// </summary>
		protected FatturazioneDifferitaEntity Entity => base.Entity as FatturazioneDifferitaEntity;

		/// <summary>
		/// Lets the base read the entity and keeps a typed reference in the field for the later
		/// steps.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			fatturazioneDifferitaEntity = base.Read() as FatturazioneDifferitaEntity;
			return fatturazioneDifferitaEntity;
		}

		/// <summary>
		/// Saves the current selections: customers, documents and movement details are copied from
		/// their temp tables into the SST tables under idTrasformazione, then the base saves its
		/// own part. LeggiSelezioni reads the same tables back.
		/// </summary>
		protected override void SalvaSelezioni(DataDB db, int idTrasformazione, AbstractWizardEntity entity)
		{
			// The entity argument replaces the field here, because the temp-table names come from
			// it.
			fatturazioneDifferitaEntity = entity as FatturazioneDifferitaEntity;
			StringBuilder stringBuilder = new StringBuilder();

			// One parameter object is passed to all three INSERT statements, so every saved row
			// carries the same transformation id.
			var p = new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);

			// Customer rows: the IsSelected column of the master temp table is stored as
			// Selezione.
			stringBuilder.Append("INSERT INTO SSTTrasformazioneDocumentiAnagrafiche ");
			stringBuilder.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, idanagrafica, RagioneSociale, Indirizzo, Citta, Telefono, E_mail, Selezione = IsSelected ");
			stringBuilder.AppendFormat("FROM {0} ", fatturazioneDifferitaEntity.DocumentMorphing.Master.TableName);
			db.ExecuteCommand(stringBuilder.ToString(), p);
			stringBuilder.Clear();

			// Document heads from the slave temp table, with their own IsSelected flag stored as
			// Selezione.
			stringBuilder.Append("INSERT INTO SSTTrasformazioneDocumentiTeste ");
			stringBuilder.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, idanagrafica, IdDoc, NumeroDocumento, DataDocumento, CodPagamento, CodDivisa, TotDocumento, Selezione = IsSelected ");
			stringBuilder.AppendFormat("FROM {0} ", fatturazioneDifferitaEntity.DocumentMorphing.Slave.TableName);
			db.ExecuteCommand(stringBuilder.ToString(), p);
			stringBuilder.Clear();

			// The column list is explicit and must match the SELECT list below one for one; the
			// temp table is created by EseguiRefresh with exactly these extra columns.
			stringBuilder.Append("INSERT INTO SSTTrasformazioneDocumentiDettaglioMovimentazione  ");
			stringBuilder.Append(" (IdTrasformazioneDocumenti, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, Attributo, CodCommessa, CodSottoCommessa, ");
			stringBuilder.Append(" NrDettaglioMovLink, NrRigaDettaglioFiltrato, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, RigaSostituita, Importato, Precompilato,  ");
			stringBuilder.Append(" DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
			stringBuilder.Append(" DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita) ");
			stringBuilder.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, ");
			stringBuilder.Append("QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, Attributo, CodCommessa, CodSottoCommessa, ");
			stringBuilder.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
			stringBuilder.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, RigaSostituita, Importato, Precompilato, ");
			stringBuilder.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
			stringBuilder.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita ");
			stringBuilder.AppendFormat("FROM {0} ", fatturazioneDifferitaEntity.TabellaDettagliMovimentazione.TableName);
			// The builder is not cleared after the last statement because nothing else is appended
			// to it.
			db.ExecuteCommand(stringBuilder.ToString(), p);

			// The base part runs only after all three inserts, inside the same DataDB passed in.
			base.SalvaSelezioni(db, idTrasformazione, entity);
		}

		/// <summary>
		/// Restores a saved state: the base generic method is called with the entity types of this
		/// wizard, then the editable per-document data is rebuilt when a simulation was restored.
		/// It passes and returns the field rather than the argument, so the field must already hold
		/// the entity.
		/// </summary>
		protected override DocumentMorphingEntity EseguiOpenState(DocumentMorphingEntity documentMorphingEntity, int idTrasformazioneDocumenti)
		{
			base.EseguiOpenState<RigaDocumentoOrigine, ClientiFatturazioneDifferita, TesteDocumentoFatturazioneDifferita, TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita>(fatturazioneDifferitaEntity, idTrasformazioneDocumenti);

			// Without a simulation there are no documents to take editable data for, and
			// DatiModificabili is left as it was.
			if (fatturazioneDifferitaEntity.Simulazione != null)
			{
				ImpostaDatiTrasporto(fatturazioneDifferitaEntity.Simulazione.Master.TableName, fatturazioneDifferitaEntity);
			}

			return fatturazioneDifferitaEntity;
		}

		/// <summary>
		/// Reverse of SalvaSelezioni. The selection table is rebuilt first and its name stored,
		/// then the movement details are reloaded from the SST table into a new temp table, and
		/// finally the customer/document pair is rebuilt and stored as DocumentMorphing.
		/// </summary>
		protected override void LeggiSelezioni<T, TM, TS>(out TempTable1N selezioni, DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)
		{
			TempTable documentTempTable;

			// This overload only creates the selection temp table; its name is what the delete and
			// propagation queries later refer to as TabellaSelezioni.
			base.LeggiSelezioni<T>(out documentTempTable, documentMorphingEntity, idTrasformazione);

			fatturazioneDifferitaEntity = documentMorphingEntity as FatturazioneDifferitaEntity;
			fatturazioneDifferitaEntity.TabellaSelezioni = documentTempTable.TableName;

			StringBuilder stringBuilder = new StringBuilder();

			DataParameters dataParameters = new DataParameters(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

			// SELECT INTO the placeholder, which CreateTempTable replaces with the real temp table
			// name; only rows saved under this transformation id are copied.
			stringBuilder.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiDettaglioMovimentazione ", TempTablePlaceHolder);
			stringBuilder.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");

			TempTable dettaglioMovimentazioneTempTable = base.CreateTempTable<TabellaDettagliMovimentazioneStato>("TabellaDettagliMovimentazione", stringBuilder.ToString(), dataParameters);
			fatturazioneDifferitaEntity.TabellaDettagliMovimentazione = dettaglioMovimentazioneTempTable;

			// The three-type overload builds the master/slave pair that the UI edits; it is
			// assigned last, after the other tables exist.
			base.LeggiSelezioni<T, TM, TS>(out selezioni, documentMorphingEntity, idTrasformazione);
			fatturazioneDifferitaEntity.DocumentMorphing = selezioni;
		}

		/// <summary>
		/// Runs the search for the Filtri step: after the base refresh it collects the filter
		/// parameters, fills a selection table from the ATTDocumentMorphing procedure, derives the
		/// customer and document lists from it and creates an empty movement-detail table. All
		/// tables are put into the result and onto the entity.
		/// </summary>
		protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
		{
			// mResult and mParameters are base members; the parameters added below accumulate on
			// whatever the base refresh left in mParameters.
			mResult = base.EseguiRefresh(currentState, entity);
			fatturazioneDifferitaEntity = entity as FatturazioneDifferitaEntity;

			string classeNumerazione = string.Empty;

			// The numbering class code is fixed; its property record supplies the default
			// sezionale shown to the user as ClasseNumerazioneDefault.
			classeNumerazione = "PFEM";

			ProprietaDocumentoOperativo proprietaDocumentoOperativo = AlbeTorCommon.GetProprietaDocumentoOperativo(base.AlbeTor, TipoFamigliaDocumento.CicloAttivo, classeNumerazione);
			mResult.Data.Add("ClasseNumerazioneDefault", proprietaDocumentoOperativo.SezionaleIva);

			// These filters are not used by this wizard and are passed with neutral values: null
			// dates, empty strings, zero and false.
			mParameters.Add(new DataParameter("@DataPresuntaConsegnaDa", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@DataPresuntaConsegnaA", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));

			// CodBetween returns the lower and upper bound for an article range of length 50 built
			// from two empty limits; element 0 becomes ArticoloDa and element 1 ArticoloA.
			List<string> articoli = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(string.Empty, string.Empty, 50, true, "MAGAnagraficaArticoli", "CodArt");
			// When the list comes back empty the two article parameters are not added at all.
			if (articoli.Count > 0)
			{
				mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articoli[0]));
				mParameters.Add(new DataParameter("@ArticoloA", DataType.String, articoli[1]));
			}

			mParameters.Add(new DataParameter("@Priorita", DataType.Int, 0));
			mParameters.Add(new DataParameter("@StatoOrdine", DataType.Int, 0));
			mParameters.Add(new DataParameter("@ClasseOrdine", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@ConsideraArticoliDisponibili", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@UsaQuantitaRichiesta", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
			mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));

			mParameters.Add(new DataParameter("@ClasseIntervento", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@CodFornitura", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@RegistraMagazzino", DataType.Boolean, false));

			// Same range helper for document numbers, using the maximum length declared on the
			// NumeroDocumentoDa property; an empty result leaves both number parameters out.
			List<string> docTesta = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");
			if (docTesta.Count > 0)
			{
				mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, docTesta[0]));
				mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, docTesta[1]));
			}
			// The remaining parameters come from the filters the user set on the entity.
			mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
			mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
			mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
			mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
			mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, Entity.IsFatturazione));
			mParameters.Add(new DataParameter("@DettagliDisponibili", DataType.Boolean, Entity.DettagliDisponibili));
			mParameters.Add(new DataParameter("@DettagliEvadibili", DataType.Boolean, Entity.DettagliEvadibili));
			mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));
			mParameters.Add(new DataParameter("@TipoDocumentoPA", DataType.String, fatturazioneDifferitaEntity.TipoDocumentoPA));
			// The procedure receives an empty name for the evadable-details table.
			mParameters.Add(new DataParameter("@TTDocumentMorphingDettagliEvadibili", DataType.String, string.Empty));

			// Master and slave are linked on IdAnagrafica, so each customer row shows only its own
			// documents.
			PropertyRelation propertyRelation = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);
            // Every row the procedure returns is kept in this temp table; it becomes
            // TabellaSelezioni and is the source of both queries below.
            TempTable taableSql = base.CreateTempTableSP<RigaDocumentoOrigine>("DocumentMorphingDocumenti", "ATTDocumentMorphing", mParameters, "");
            // Customer list: one row per customer of the selection, enriched with address and
            // contacts from the anagrafiche view; the join also matches TipoAnagrafica, so a row
            // whose type does not match the view is dropped.
            string sql = $"SELECT DISTINCT T.IdAnagrafica, T.RagioneSociale, Indirizzo, Citta, Telefono, E_mail INTO {TempTablePlaceHolder}\r\n                                  FROM {taableSql.TableName} T\r\n                                  INNER JOIN STDViewAnagraficheClientiFornitoriLeads ON \r\n                                         T.IdAnagrafica = STDViewAnagraficheClientiFornitoriLeads.IdAnagrafica AND \r\n                                         T.TipoAnagrafica = STDViewAnagraficheClientiFornitoriLeads.TipoAnagrafica\r\n                                   ORDER BY T.IdAnagrafica";
            // Document list: one row per source document, ordered by date and then number, so
            // documents of the same day appear in number order.
            string sqlSlave = $"SELECT DISTINCT IdAnagrafica, IdDoc, NumeroDocumento, DataDocumento, CodPagamento, CodDivisa, TotDocumento INTO {TempTablePlaceHolder}\r\n                                 FROM {taableSql.TableName}\r\n                                 ORDER BY DataDocumento,NumeroDocumento";

            TempTable1N documentMorphing = base.CreateTempTable1N<ClientiFatturazioneDifferita, TesteDocumentoFatturazioneDifferita>("DocumentMorphing", sql, sqlSlave, propertyRelation);
			mResult.Data.Add(documentMorphing);

			StringBuilder stringBuilder = new StringBuilder();

			// The first SELECT columns are the ATTDocDettaglioMovimentazione columns; the CASTs
			// add the extra columns with fixed types and neutral defaults so that SalvaSelezioni
			// can copy the full list later.
			stringBuilder.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
			stringBuilder.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

			var parametriAzienda = AlbeTorCommon.GetParametriAzienda(base.AlbeTor);

			// The ten text, five numeric, five date and ten flag attribute columns exist only when
			// the company parameters enable detail attributes.
			if (parametriAzienda.AbilitaGestioneAttributiDettagli)
			{
				// The comma is needed because the fixed column list above ends without one.
				stringBuilder.Append(",");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText1, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText2, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText3, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText4, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText5, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText6, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText7, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText8, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText9, ");
				stringBuilder.Append("CAST('' AS varchar(max)) As AttText10, ");
				stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
				stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
				stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
				stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
				stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
				stringBuilder.Append("CAST(NULL AS datetime) As AttDate1, ");
				stringBuilder.Append("CAST(NULL AS datetime) As AttDate2, ");
				stringBuilder.Append("CAST(NULL AS datetime) As AttDate3, ");
				stringBuilder.Append("CAST(NULL AS datetime) As AttDate4, ");
				stringBuilder.Append("CAST(NULL AS datetime) As AttDate5, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool1, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool2, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool3, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool4, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool5, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool6, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool7, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool8, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool9, ");
				stringBuilder.Append("CAST(0 AS bit) As AttBool10 ");
			}

			// WHERE 1=0 copies the table structure with no rows, so the detail table starts empty.
			stringBuilder.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);

			TempTable dettaglioMovimentazioneTempTable = base.CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", stringBuilder.ToString());
			mResult.Data.Add(dettaglioMovimentazioneTempTable);

			// The entity and the result receive the same objects, so later steps work on the
			// tables the UI shows.
			fatturazioneDifferitaEntity.DocumentMorphing = documentMorphing;
			fatturazioneDifferitaEntity.TabellaDettagliMovimentazione = dettaglioMovimentazioneTempTable;
			mResult.Data.Add("TabellaSelezioni", taableSql.TableName);
			fatturazioneDifferitaEntity.TabellaSelezioni = taableSql.TableName;

			// With no customer found the user gets an info message and the wizard is sent back to
			// the Filtri step returned by RitornaFase.
			if (documentMorphing.Master.IsEmpty)
			{
				mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Info));
				mResult.Data.Add("CurrentState", RitornaFase());
			}

			return mResult;
		}

		/// <summary>
		/// Ignores the table name it is given and always checks the customer master table.
		/// </summary>
		protected override void CheckPresenzaRighe(ResultEntity result, string tableName)
		{
			base.CheckPresenzaRighe(result, Entity.DocumentMorphing.Master.TableName);
		}

		/// <summary>
		/// Name of the step the wizard returns to, used by EseguiRefresh when nothing is found.
		/// </summary>
		protected override string RitornaFase()
		{
			return "Filtri";
		}

		/// <summary>
		/// After the base simulation builds the invoices to be generated, the editable per-document
		/// data (dates, property, numbering class) is computed and stored both in the result and on
		/// the entity.
		/// </summary>
		protected override ResultEntity Simulazione(AbstractWizardEntity entity)
		{
			mResult = base.Simulazione(entity);
			fatturazioneDifferitaEntity = entity as FatturazioneDifferitaEntity;

			base.EseguiSimulazione<TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita, ImpostazioniVendite, RigaDocumentoFatturaEmessa>(mResult, Entity.CriteriTrasformazioneInfoList);

			// The base simulation must have put a TempTable1N named Simulazione into the result;
			// its master table holds one row per destination document.
			TempTable1N tempTable = mResult.Data.Get<TempTable1N>("Simulazione");
			ImpostaDatiTrasporto(tempTable.Master.TableName, mResult, fatturazioneDifferitaEntity);

			return mResult;
		}

		/// <summary>
		/// Generates and saves the actual invoices from the DDT sources, grouped by the
		/// transformation criteria of the entity.
		/// </summary>
		protected override ResultEntity Esito(AbstractWizardEntity entity)
		{
			mResult = base.Esito(entity);
			fatturazioneDifferitaEntity = entity as FatturazioneDifferitaEntity;

			base.GeneraDocumenti<DDTEmessoEntity, FatturaEmessaEntity, RigaDocumentoFatturaEmessa, CodaDocumentoVendita, DocumentoVenditaEngine>(fatturazioneDifferitaEntity, mResult, Entity.CriteriTrasformazioneInfoList);

			return mResult;
		}

		/// <summary>
		/// Copies the transport-sheet data from the source tail only when both the destination and
		/// the source enable the transport sheet. Each field is taken only when the source value is
		/// set: ids above zero, strings that are not blank, enums other than Nessuno, quantities
		/// other than zero; otherwise the destination keeps its own value.
		/// </summary>
		protected override void CompilaCodaSchedaTrasporto(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
		{
			// Both casts throw if the destination is not an invoice or the source tail is not a
			// sales tail.
			if (((FatturaEmessaEntity)entityDestinazione).CodaDocumento.AbilitaSchedaDiTrasporto && ((CodaDocumentoVendita)codaSorgenteEntity).AbilitaSchedaDiTrasporto)
			{
				if (((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto > 0)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.VettoreSchedaTrasporto = ((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.DatiVettore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente != TipoAnagraficaSchedaTrasporto.Nessuno)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.TipoCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).Committente > 0)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.Committente = ((CodaDocumentoVendita)codaSorgenteEntity).Committente;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.DatiCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore != TipoAnagraficaSchedaTrasporto.Nessuno)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.TipoCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).Caricatore > 0)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.Caricatore = ((CodaDocumentoVendita)codaSorgenteEntity).Caricatore;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.DatiCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Nessuno)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.TipoProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce > 0)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.ProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.DatiProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.Dichiarazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.TipologiaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce;
				}

				// QuantitaMerce and PesoMerce are copied for any non-zero value, negative ones
				// included.
				if (((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce != 0)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.QuantitaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce != 0)
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.PesoMerce = ((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.LuogoCarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.LuogoScarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.Osservazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni))
				{
					((FatturaEmessaEntity)entityDestinazione).CodaDocumento.Istruzioni = ((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni;
				}
			}
		}

		/// <summary>
		/// Fills the invoice head. The source head is read from ATTDocTeste, dates come from the
		/// editable data, then the base copies the common fields, and this override adds agents,
		/// competence and VAT dates, PA data, property, IVA sezionale and numbering. Properties and
		/// sezionale are set before the numbering lookup, which reads the values set here.
		/// </summary>
		protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			// GeneraAutofattura does not exist in ATTDocTeste; it is added as a constant false
			// column so the entity receives a defined value.
			stringBuilder.Append("SELECT *, CONVERT(bit, 0) AS GeneraAutofattura  ");
			stringBuilder.Append("FROM ATTDocTeste ");
			stringBuilder.Append("WHERE IdDoc = @IdDoc");

			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDoc")));

			// The source head is overwritten with the database row of the document named in the
			// simulation row.
			dataDB.ExecuteRead(testaSorgenteEntity, stringBuilder.ToString(), dataParameters);

			// IdDocRelationInfo is 1-based while DatiModificabili is a 0-based list:
			// IdDocRelationInfo 3 reads element 2. An entry must exist for each simulated document
			// or the indexer throws.
			int idDocRelationInfo = (DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDocRelationInfo") - 1);

			// Heads of blocked customers are still accepted when the invoice is built.
			entityDestinazione.IncludiAnagraficheBloccate = true;
			// The dates are set before the base call so everything computed there already sees the
			// user's dates.
			entityDestinazione.DataDocumento = fatturazioneDifferitaEntity.DatiModificabili[idDocRelationInfo].DataDocumento;
			entityDestinazione.DataRegistrazione = fatturazioneDifferitaEntity.DatiModificabili[idDocRelationInfo].DataRegistrazione;

			base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

			((DocumentoVenditaEntity)entityDestinazione).Agente = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente;
			((DocumentoVenditaEntity)entityDestinazione).Agente2 = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente2;
			((DocumentoVenditaEntity)entityDestinazione).CapoArea1 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea1;
			((DocumentoVenditaEntity)entityDestinazione).CapoArea2 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea2;
			((DocumentoVenditaEntity)entityDestinazione).GestioneAgentiinTesta = ((DocumentoVenditaEntity)testaSorgenteEntity).GestioneAgentiinTesta;
			((DocumentoVenditaEntity)entityDestinazione).Impostazioni.IncludiClientiFidoBloccante = Entity.IncludiClienteFidoBloccato;
			((FatturaEmessaEntity)entityDestinazione).IdDocScontrino = ((DDTEmessoEntity)testaSorgenteEntity).IdDocScontrino;

			// Loads the agent rows of every source row in this destination document;
			// CreaRigaDocumento relies on them through AssegnaDettagliAgenti.
			CompilaDettaglioAgenti(entityDestinazione, documentMorphingEntity, rigaSimulazione);

			if (Entity.GeneraCommentoAutomatico)
			{
				entityDestinazione.Commento = entityDestinazione.Commento;
			}

			// Accounting competence follows the document date or the registration date, according
			// to the document settings.
			if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
			{
				entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
			}
			else
			{
				entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
			}

			// With deferred VAT exigibility DataIva is not touched here.
			if (!entityDestinazione.IvaEsigibilitaDifferita)
			{
				if (entityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento)
				{
					entityDestinazione.DataIva = entityDestinazione.DataDocumento;
				}
				else
				{
					entityDestinazione.DataIva = entityDestinazione.DataRegistrazione;
				}
			}

			// A blank typology on the source leaves the destination value in place.
			if (!string.IsNullOrWhiteSpace(((DocumentoVenditaEntity)testaSorgenteEntity).TipologiaFatturazione))
			{
				((DocumentoVenditaEntity)entityDestinazione).TipologiaFatturazione = ((DocumentoVenditaEntity)testaSorgenteEntity).TipologiaFatturazione;
			}

			// The source head's CodaPA object is filled from ATTDocPA and its references are
			// copied to the invoice.
			CompilaCodaPA(entityDestinazione, ((DocumentoVenditaEntity)testaSorgenteEntity).CodaPA, rigaSimulazione);

			// The property chosen in the editable data replaces whatever the base set, and its
			// settings are applied to the head.
			entityDestinazione.CodiceProprieta = fatturazioneDifferitaEntity.DatiModificabili[idDocRelationInfo].Proprieta;
			entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(base.AlbeTor, entityDestinazione.CodiceProprieta), false);
			// The VAT summary is re-applied with its current content after the property change.
			entityDestinazione.SetCastellettoIva(entityDestinazione.CastellettoIvaEDI);
			entityDestinazione.Accompagnatoria = false;

			((FatturaEmessaEntity)(entityDestinazione)).SezionaleIva = fatturazioneDifferitaEntity.DatiModificabili[idDocRelationInfo].ClasseNumerazione;
			// A blank sezionale skips the lookup; otherwise the register is searched for the sales
			// register of the registration year, e.g. a registration in 2024 looks for year 2024.
			if (!string.IsNullOrWhiteSpace(((FatturaEmessaEntity)(entityDestinazione)).SezionaleIva))
			{
				SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(base.AlbeTor, TipoRegistro.Vendite, (short)entityDestinazione.DataRegistrazione.Year, ((FatturaEmessaEntity)(entityDestinazione)).SezionaleIva);
				((FatturaEmessaEntity)(entityDestinazione)).Impostazioni.SetSezionaleIva(sezionaleIva);
			}
			((DocumentoVenditaEntity)entityDestinazione).TipoDocumentoPrepagati = ((DocumentoVenditaEntity)testaSorgenteEntity).TipoDocumentoPrepagati;

			// Numbering is looked up from type, registration date, family, register and numbering
			// code as they stand after the steps above.
			NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
			entityDestinazione.SetNumerazioneDocumento(numerazioneDocumento, true, false);

			((DocumentoVenditaEntity)entityDestinazione).SoggettoSuperBonus = ((DocumentoVenditaEntity)testaSorgenteEntity).SoggettoSuperBonus;

			// Our and your references are copied as they are from the source head.
			entityDestinazione.NostroRiferimento = testaSorgenteEntity.NostroRiferimento;
			entityDestinazione.VostroRiferimento = testaSorgenteEntity.VostroRiferimento;
		}

		/// <summary>
		/// Builds one invoice row from a source DDT row and its simulation row: quantities and
		/// totals come from the simulation, links and conversion factor from the source, then
		/// CONAI, agents, totals and, with the Analitica module, the analytic movements linked to
		/// the source row are copied and relinked to the new row.
		/// </summary>
		protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			// The base creates the row; the fields set below replace the base values.
			RigaDocumentoOperativo rigaDocumento = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);

			// The simulation row carries the quantity actually used and the summed parcels,
			// weights, volume and discount of merged rows.
			rigaDocumento.Quantita = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).QtaUtilizzata;
			rigaDocumento.QuantitaNonFatturata = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).QtaUtilizzataNonFatturata;
			rigaDocumento.NumeroColli = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).NumeroColliTotale;
			rigaDocumento.PesoNetto = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).PesoNettoTotale;
			rigaDocumento.PesoLordo = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).PesoLordoTotale;
			rigaDocumento.Cubaggio = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).CubaggioTotale;
			rigaDocumento.ImportoSconto = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).ImportoScontoTotale;
			// Only rows that came from a source row (IdRiga above zero) keep their parent link;
			// rows without one get -1.
			if (riga.IdRiga > 0)
			{
				rigaDocumento.RigaCollegata = riga.RigaCollegata;
			}
			else
			{
				rigaDocumento.RigaCollegata = -1;
			}

			// One merged row is enough to set the flag; it is never cleared here.
			if (((RigaDocumentoFatturazioneDifferita)rigaSimulazione).RigaAccorpata)
			{
				mRigheAccorpate = true;
			}

			// Only article and transfer rows get a base quantity and count as consolidated; other
			// row types are not deleted from the selection tables by CancellaRefresh.
			if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Trasferimento)
			{
				rigaDocumento.FattoreConversione = riga.FattoreConversione;
				// Base quantity is the used quantity times the conversion factor, rounded: 12 used
				// with factor 0.5 gives 6.
				rigaDocumento.QuantitaBase = ProdottiBase.ArrotondaQuantita((((RigaDocumentoFatturazioneDifferita)rigaSimulazione).QtaUtilizzata * riga.FattoreConversione));
				// The id stored is the simulation row's IdRigaElaborazione, not the
				// idRigaElaborazione argument.
				righeConsolidateDocumento.Add(((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdRigaElaborazione);
			}

			// CONAI fields are settled before totals are computed below.
			ImpostaCONAI(rigaDocumento, (RigaDocumentoFatturazioneDifferita)rigaSimulazione);

			// Agent rows are first cloned from the source row, then re-pointed to the new row,
			// then recalculated; the three calls depend on this order.
			AssegnaDettagliAgenti((DocumentoVenditaEntity)entityDestinazione, riga.IdDocumento, riga.IdRiga);
			AggiornaIdRigaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDocumento);
			AggiornaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDocumento);

			// Row totals use the invoice's exchange, VAT rate of the row and the agent detail just
			// attached.
			entityDestinazione.CalcolaTotaliRiga(rigaDocumento, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumento.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
			((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliProvvigioniSconti(rigaDocumento, ((DocumentoVenditaEntity)entityDestinazione).DettaglioAgentiEDI);
			// Commessa analytic movement: copied only when the module is licensed and the source
			// row has a manual commessa movement.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovComManuale != 0)
			{
				// The movement is read once per source document and cached, so further rows of the
				// same document reuse it.
				if (!mIdDocToMovCom.ContainsKey(riga.IdDocumento))
				{
					mIdDocToMovCom.Add(riga.IdDocumento, mMovimentiAnaliticiComDataLayer.Read_Documento(((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovComManuale, TipoFamigliaDocumento.CicloAttivo));
				}

				if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
				{
					// Rows with LinkIdRiga below zero are not tied to any document row; they are
					// kept apart per source document for AggiungiRigheSpeseMovimentoAnalitico.
					mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
				}

				MovimentoAnaliticoCom movimentoCom = entityDestinazione.GetMovimentoAnaliticoCom();
				// The destination gets one commessa movement, created at its first linked row with
				// the head copied from the source movement.
				if (movimentoCom == null)
				{
					movimentoCom = new MovimentoAnaliticoCom();
					EntityMapper.Copy(mIdDocToMovCom[riga.IdDocumento].Testa, movimentoCom.Testa, mPropertiesIgnoredCom);
					entityDestinazione.SetMovimentoAnaliticoCom(movimentoCom);
				}

				// Each source movement row linked to this source row is copied and relinked to the
				// new row id and number, e.g. new row 5 gets the description Riga Nr. 5.
				foreach (var rigaCom in mIdDocToMovCom[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
				{
					var rigaNew = movimentoCom.Righe.CreateRow();
					EntityMapper.Copy(rigaCom, rigaNew, mPropertiesIgnoredComRighe);
					rigaNew.LinkIdRiga = rigaDocumento.IdRiga;
					rigaNew.LinkNrRiga = rigaDocumento.NumeroRiga;
					rigaNew.DescrizioneLinkIdRiga = $"Riga Nr. {rigaNew.LinkNrRiga}";
					movimentoCom.Righe.Add(rigaNew);
				}
			}

			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				// With CDC details enabled on the destination, detail movements are copied;
				// otherwise the linked CDC movements in the else branch are used.
				if (entityDestinazione.DettagliCdc)
				{
					if (((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovCdcDettagliManuale != 0)
					{
						if (!mIdDocToMovCdcDettagli.ContainsKey(riga.IdDocumento))
						{
							mIdDocToMovCdcDettagli.Add(riga.IdDocumento, mMovimentiAnaliticiCdcDettagliDataLayer.Read_Documento(((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovCdcDettagliManuale, TipoFamigliaDocumento.CicloAttivo));
						}

						if (!mRigheSpeseCdcDettagli.ContainsKey(riga.IdDocumento))
						{
							mRigheSpeseCdcDettagli.Add(riga.IdDocumento, mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
						}

						MovimentoAnaliticoCdc movimentoCdc = entityDestinazione.GetMovimentoAnaliticoCdc();
						if (movimentoCdc == null)
						{
							movimentoCdc = new MovimentoAnaliticoCdc();
							EntityMapper.Copy(mIdDocToMovCdcDettagli[riga.IdDocumento].Testa, movimentoCdc.Testa, mPropertiesIgnoredCdcDettagli);
							entityDestinazione.SetMovimentoAnaliticoCdcDettagli(movimentoCdc);
						}

						// A manual source head marks the destination head as manual; a non-manual
						// one leaves the flag as it is.
						if (mIdDocToMovCdcDettagli[riga.IdDocumento].Testa.MovimentoManuale)
						{
							entityDestinazione.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale = true;
						}
						foreach (var rigaCdc in mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
						{
							var rigaNew = movimentoCdc.Righe.CreateRow();
							EntityMapper.Copy(rigaCdc, rigaNew, mPropertiesIgnoredCdcDettagliRighe);
							rigaNew.LinkIdRiga = rigaDocumento.IdRiga;
							rigaNew.LinkNrRiga = rigaDocumento.NumeroRiga;
							rigaNew.DescrizioneLinkIdRiga = $"Riga Nr. {rigaNew.LinkNrRiga}";
							movimentoCdc.Righe.Add(rigaNew);
						}
					}
				}
				else
				{
					if (((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovCdcManuale != 0)
					{
						if (!mIdDocToMovCdc.ContainsKey(riga.IdDocumento))
						{
							// Unlike the other two caches, this read is keyed by the source
							// document id, not by the movement id.
							mIdDocToMovCdc.Add(riga.IdDocumento, mMovimentiAnaliticiCDCDataLayer.Read_Documento(riga.IdDocumento, TipoFamigliaDocumento.CicloAttivo, false));
						}

						ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCDC = entityDestinazione.GetMovimentiAnaliticiCDC();
						if (movimentiAnaliticiCDC == null)
						{
							movimentiAnaliticiCDC = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(),
									new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
							entityDestinazione.SetMovimentiAnaliticiCDC(movimentiAnaliticiCDC);
						}

						// A source document may have no CDC movements at all, in which case
						// nothing is copied.
						if (mIdDocToMovCdc[riga.IdDocumento] != null)
						{
							// Only the head whose IdMovCDC equals the row's manual movement id is
							// taken.
							TestaMovimentoAnaliticoCdcCollegatoEntity testa = mIdDocToMovCdc[riga.IdDocumento].Master.Where(t => t.IdMovCDC == ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovCdcManuale).FirstOrDefault();
							if (testa != null)
							{
								// The head is skipped when another row of the same source
								// document, already evaded into this invoice, belongs to the same
								// CDC head.
								if (!((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione.Where(de => de.IdDocumentoCollegato == riga.IdDocumento && de.IdRigaDocumentoCollegato != riga.IdRiga).ToList().Exists(de => de.IdDocumentoCollegato == riga.IdDocumento && testa.IdRigheDoc.Contains(de.IdRigaDocumentoCollegato)))
								{
									// New relation id is one more than the highest in the list, or
									// 1 when empty: ids 1 and 2 give 3.
									int newIdRelation = movimentiAnaliticiCDC.Master.Count == 0 ? 1 : movimentiAnaliticiCDC.Master.Max(t => t.IdRelation) + 1;
									TestaMovimentoAnaliticoCdcCollegatoEntity nuevaTesta = movimentiAnaliticiCDC.Master.CreateRow();
									EntityMapper.Copy(testa, nuevaTesta, mPropertiesIgnoredCdc);
									nuevaTesta.IdRelation = newIdRelation;
									// -1 marks the head and its rows as new movements, and the
									// head is tied only to the new document row.
									nuevaTesta.IdMovCDC = -1;
									nuevaTesta.IdRigheDoc = new List<int> { rigaDocumento.IdRiga };
									movimentiAnaliticiCDC.Master.Add(nuevaTesta);

									// Only the rows of the matching head are copied, under the
									// same new relation id.
									foreach (var rigaCDC in mIdDocToMovCdc[riga.IdDocumento].UnfilteredSlave.Where(r => r.IdMovCDC == testa.IdMovCDC))
									{
										RigaMovimentoAnaliticoCdcCollegatoEntity nuovaRiga = new RigaMovimentoAnaliticoCdcCollegatoEntity();
										EntityMapper.Copy(rigaCDC, nuovaRiga);
										nuovaRiga.IdRelation = newIdRelation;
										nuovaRiga.IdMovCDC = -1;
										movimentiAnaliticiCDC.UnfilteredSlave.Add(nuovaRiga);
									}
								}
							}
						}
					}
				}
			}

			return rigaDocumento;
		}

		/// <summary>
		/// Builds the invoice rows of one destination document. A single query joins the simulation
		/// rows of this IdDocRelationInfo with the source rows and master data; each result row
		/// becomes both a DDT row added to the source head and a simulation row, and the two lists
		/// are paired by position. Returns the consolidated row ids collected by CreaRigaDocumento.
		/// </summary>
		protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			stringBuilder.Remove(0, stringBuilder.Length);
			// Simulation columns are renamed to the names the simulation row entity expects
			// (QtaUtilizzata, NumeroColliTotale and so on) so FillEntityFromDataRow can match
			// them.
			stringBuilder.AppendFormat("SELECT DISTINCT {0}.IdRigaElaborazione, IdRigaLink = {0}.IdRiga, NrRigaLink = {0}.NrRiga, {0}.TipoRiga, {0}.Descrizione, {0}.Qta As QtaUtilizzata, RigaAccorpata, {0}.ImportoSconto As ImportoScontoTotale, {0}.NrColli As NumeroColliTotale, ", documentMorphingEntity.Simulazione.Slave.TableName);
			stringBuilder.AppendFormat("{0}.PesoNetto As PesoNettoTotale, {0}.PesoLordo As PesoLordoTotale, {0}.Cubaggio as CubaggioTotale, ", documentMorphingEntity.Simulazione.Slave.TableName);
			stringBuilder.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
			stringBuilder.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
			// NoMagazzino 0 gives 1, and 1 or NULL gives 0, so articles missing from the registry
			// count as non-stock rows.
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT, CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
			stringBuilder.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
			stringBuilder.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
			stringBuilder.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
			stringBuilder.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
			stringBuilder.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
			stringBuilder.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
			stringBuilder.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
			stringBuilder.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
			// Only a prepaid service type of 2 marks the row as a deducted service; NULL counts as
			// 0.
			stringBuilder.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
			stringBuilder.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.GestitoVarianti,0) as GestitoVarianti, ISNULL(MAGAnagraficaArticoli.NrVarianti,0) as NrVarianti, ");
			stringBuilder.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
			stringBuilder.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
			stringBuilder.Append("IsDistintaBase = CONVERT(BIT,CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END) , ");
			stringBuilder.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
			stringBuilder.Append("IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, MAGAnagraficaArticoli.CodLineaProdotto,");
			stringBuilder.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
			stringBuilder.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
			stringBuilder.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
			stringBuilder.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile,  STDAnagraficaClienti.CodUnitaBusiness, ");
			stringBuilder.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ");
			stringBuilder.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
			stringBuilder.Append("ISNULL(AC.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
			stringBuilder.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
			// QtaNetta is the row quantity less the unbilled part: 10 with 3 unbilled gives 7.
			stringBuilder.AppendFormat("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata,  {0}.QtaNonFatturata As QtaUtilizzataNonFatturata,  MAGAnagraficaArticoli.IdClasseCollaudo, ", documentMorphingEntity.Simulazione.Slave.TableName);
			stringBuilder.AppendFormat("ATTDocRighe.* FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
			// LEFT JOINs keep every simulation row even when the source row or its master data are
			// missing; ISNULL supplies defaults for the missing columns.
			stringBuilder.AppendFormat("LEFT JOIN ATTDocRighe ON {0}.IdDoc = ATTDocRighe.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRighe.IdRiga ", documentMorphingEntity.Simulazione.Slave.TableName + " ");
			stringBuilder.AppendFormat("LEFT JOIN {0} MS ON {1}.IdDocRelationInfo = MS.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName, documentMorphingEntity.Simulazione.Slave.TableName);
			stringBuilder.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
			stringBuilder.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
			stringBuilder.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
			stringBuilder.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
			stringBuilder.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
			stringBuilder.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
			stringBuilder.Append("LEFT JOIN STDPianoDeiConti ON ATTDocRighe.CodConto = STDPianoDeiConti.CodConto ");
			stringBuilder.Append("LEFT JOIN MAGAnagraficaArticoli ON ATTDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
			stringBuilder.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
			stringBuilder.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
			stringBuilder.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
			stringBuilder.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
			stringBuilder.Append("LEFT JOIN STDListinoTesta Listino ON ATTDocRighe.IdListino = Listino.IdListino ");
			stringBuilder.Append("LEFT JOIN STDAnagrafiche ON ATTDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
			stringBuilder.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica  = STDAnagraficaClienti.IdAnagrafica ");
			stringBuilder.Append("LEFT JOIN STDListinoTesta LF ON ATTDocRighe.IdListinoAcquisto = LF.IdListino ");
			stringBuilder.Append("LEFT JOIN STDPromozioneTesta ON ATTDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
			stringBuilder.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
			stringBuilder.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
			// The customer of the simulated head, not of the row, decides the CONAI flag read as
			// FlagSoggettoConaiAnagrafico.
			stringBuilder.Append("LEFT JOIN STDAnagraficaClienti AC ON MS.IdAnagrafica  = AC.IdAnagrafica ");
			stringBuilder.AppendFormat("WHERE {0}.IdDocRelationInfo = @IdDocRelationInfo ", documentMorphingEntity.Simulazione.Slave.TableName);
			// Ordering by row number fixes the order in which rows are added to the source head
			// and to the list.
			stringBuilder.AppendFormat("ORDER BY {0}.NrRiga ", documentMorphingEntity.Simulazione.Slave.TableName);

			DataTable dataTable = new DataTable();

			dataDB.ExecuteRead(dataTable, stringBuilder.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

			List<RigaDocumentoFatturazioneDifferita> righeFatturazione = new List<RigaDocumentoFatturazioneDifferita>();

			foreach (DataRow dr in dataTable.Rows)
			{
				// Each result row is added to the source head's DDT rows, which the loop below
				// walks.
				RigaDocumentoDDTEmesso riga = (RigaDocumentoDDTEmesso)((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoDDTEmesso>().CreateRow();
				((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoDDTEmesso>().Add(riga);
				// The 1-based position in the result is passed with each row, and properties in
				// mProprietaEscluse are not filled.
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(riga, dr, dataTable.Rows.IndexOf(dr) + 1, mProprietaEscluse);

				RigaDocumentoFatturazioneDifferita righeFatturazioneDifferita = new RigaDocumentoFatturazioneDifferita();
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(righeFatturazioneDifferita, dr, dataTable.Rows.IndexOf(dr) + 1, mProprietaEscluse);

				righeFatturazione.Add(righeFatturazioneDifferita);
			}

			List<int> righeConsolidateDocument = new List<int>();
			int y = 0;
			// The source head's rows are paired with righeFatturazione by position y, so that
			// collection must hold exactly the rows added above, in query order.
			foreach (RigaDocumentoDDTEmesso riga in ((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoDDTEmesso>())
			{
				CreaRigaDocumento<R>(entityDestinazione, riga, righeFatturazione[y], righeConsolidateDocument, righeFatturazione[y].IdRigaLink, criterioTrasformazione);
				y++;
			}

			// Expense rows of analytic movements are added once all rows exist, followed by the
			// withholding calculation.
			AggiungiRigheSpeseMovimentoAnalitico(entityDestinazione);

			((DocumentoVenditaEntity)entityDestinazione).CalcolaRitenutaAccontoAttiva();

			// Parent links are updated only after all rows exist, so a child can find a parent
			// created later in the loop.
			foreach (RigaDocumentoDDTEmesso riga in ((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoDDTEmesso>().Where(a => a.RigaCollegata > 0))
			{
				AggiornaLinkPadre(entityDestinazione, riga);
			}

			return righeConsolidateDocument;
		}

		/// <summary>
		/// After the base tail copy, transport totals, appearance, carriage, carriers, goods
		/// address, withholding, packaging and reference parties are taken from the source tail.
		/// </summary>
		protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
		{
			base.CompilaCodaDestinazione(entityDestinazione, codaSorgenteEntity, rigaSimulazione);

			entityDestinazione.CodaDocumento.ImballaggioAutomatico = codaSorgenteEntity.ImballaggioAutomatico;

			entityDestinazione.CodaDocumento.TotaleNumeroColli = codaSorgenteEntity.TotaleNumeroColli;
			entityDestinazione.CodaDocumento.TotalePesoNetto = codaSorgenteEntity.TotalePesoNetto;
			entityDestinazione.CodaDocumento.TotalePesoLordo = codaSorgenteEntity.TotalePesoLordo;
			entityDestinazione.CodaDocumento.TotaleCubaggio = codaSorgenteEntity.TotaleCubaggio;
			entityDestinazione.CodaDocumento.Aspetto = codaSorgenteEntity.Aspetto;
			entityDestinazione.CodaDocumento.Porto = codaSorgenteEntity.Porto;
			entityDestinazione.CodaDocumento.CausaleTrasporto = codaSorgenteEntity.CausaleTrasporto;
			entityDestinazione.CodaDocumento.Trasporto = codaSorgenteEntity.Trasporto;
			entityDestinazione.CodaDocumento.OraTrasporto = codaSorgenteEntity.OraTrasporto;
			entityDestinazione.CodaDocumento.DataTrasporto = codaSorgenteEntity.DataTrasporto;
			entityDestinazione.CodaDocumento.Vettore1 = codaSorgenteEntity.Vettore1;
			entityDestinazione.CodaDocumento.Vettore2 = codaSorgenteEntity.Vettore2;
			entityDestinazione.CodaDocumento.Vettore3 = codaSorgenteEntity.Vettore3;
			entityDestinazione.CodaDocumento.IndirizzoMerce = codaSorgenteEntity.IndirizzoMerce;

			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).SoggettoARitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).SoggettoARitenutaAccontoAttiva;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).PercentualeRitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).PercentualeRitenutaAccontoAttiva;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).RitenutaAccontoManuale = ((CodaDocumentoVendita)codaSorgenteEntity).RitenutaAccontoManuale;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).ImballaggioAutomatico = ((CodaDocumentoVendita)codaSorgenteEntity).ImballaggioAutomatico;

			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaRiferimento;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaSpedizione = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaSpedizione;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).NumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).NumeroOrdineCliente;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DataNumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).DataNumeroOrdineCliente;
			// With destination management enabled, a non-zero reference party becomes the
			// invoice's customer; it must be copied from the source tail first.
			if (Entity.AbilitaGestioneDestini && ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento != 0)
			{
				entityDestinazione.IdAnagrafica = ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento;
			}
		}

		/// <summary>
		/// Agent rows keep the document id separately, so they are reset to 0 as well when the base
		/// clears the document id.
		/// </summary>
		protected override void AzzeraIdDocumento(DocumentoOperativoEntity entityDestinazione)
		{
			base.AzzeraIdDocumento(entityDestinazione);

			if (entityDestinazione.DettaglioAgentiEDI != null)
			{
				entityDestinazione.DettaglioAgentiEDI.ForEach(a => a.IdDocumento = 0);
			}
		}

		/// <summary>
		/// Adds deducted rows when needed, lets the base process the document, checks the dates,
		/// and saves only a validated document without errors outside control-list mode; otherwise
		/// the document is recorded as not created.
		/// </summary>
		protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento, DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			// Deducted rows are added only for prepaid detail or automatic generation and only
			// when the destination is a deferred or immediate invoice, before the base processing.
			if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.DettaglioArticoli || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.GenerazioneAutomatica)
			{
				if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaDifferita || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaImmediata)
				{
					InserisciRigheDetratto(entityDestinazione);
				}
			}
			base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);

			// Date checks add their messages to the list produced by the base, so they count in
			// the HasErrors test below.
			fatturazioneDifferitaEntity.CheckDateDocumento(messageList, entityDestinazione.DataDocumento, entityDestinazione.DataRegistrazione);

			CreaTempTableDocNonCreati(documentMorphingEntity);

			// A list-only run builds and checks documents but saves none.
			if (entityDestinazione.IsValidated && !messageList.HasErrors)
			{
				if (!documentMorphingEntity.ListaControllo)
				{
					if (Entity.AbilitaGestioneDestini)
					{
						AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(base.AlbeTor, TipoAnagraficaOperativa.Cliente, entityDestinazione.IdAnagrafica);
						// With destination management the document is saved under the registry
						// name of its customer; when that customer is not valid it is neither
						// saved nor added to the documents not created.
						if (anagrafica.IsValid)
						{
							SalvaDocumento<TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita>(documentoOperativoEngine, entityDestinazione, idRottura, anagrafica.RagioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
						}
					}
					else
					{
						SalvaDocumento<TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
					}

				}
			}
			else
			{
				// Both a failed validation and any error message lead here.
				AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
			}
		}

		/// <summary>
		/// After the base save, the ids consolidated by this document are added to the run-wide
		/// list that CancellaRefresh later removes.
		/// </summary>
		protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);
			righeConsolidate.AddRange(righeConsolidateDocumento);
		}

		/// <summary>
		/// Removes consolidated rows from the selection tables, refreshes the customer/document
		/// pair and reports through RigheTrasformate whether any selection row is left. Nothing
		/// happens when the list is empty.
		/// </summary>
		protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
		{
			FatturazioneDifferitaEntity fatturazioneDifferitaEntity = documentMorphingEntity as FatturazioneDifferitaEntity;

			StringBuilder stringBuilder = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			// Ids are joined into an IN list like (5,12,40); duplicates are removed first.
			foreach (int idRigaElaborazione in righeConsolidate.Distinct())
			{
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(",");
				}
				else
				{
					stringBuilder.Append("(");
				}

				stringBuilder.Append(idRigaElaborazione);

				// Once the text passes 3500 characters the list is closed and executed, and a new
				// one is started, which keeps each statement bounded.
				if (stringBuilder.Length > 3500)
				{
					stringBuilder.Append(")");
					EseguiDeleteConsolidati(documentMorphingEntity, stringBuilder);
					stringBuilder = new StringBuilder();
				}
			}

			if (righeConsolidate.Count > 0)
			{
				// The last partial list is executed here; the builder is empty when the loop has
				// just flushed a batch.
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(")");
					EseguiDeleteConsolidati(documentMorphingEntity, stringBuilder);
				}

				//Fa di nuovo la refresh delle Selezioni.
				base.Refresh(fatturazioneDifferitaEntity.DocumentMorphing);
				resultEntity.Data.Add(fatturazioneDifferitaEntity.DocumentMorphing);

				StringBuilder stringBuilderSelezioniRimanenti = new StringBuilder();
				// Counts what remains in the selection table after the deletes.
				stringBuilderSelezioniRimanenti.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", fatturazioneDifferitaEntity.TabellaSelezioni);

				DataTable dataTable = new DataTable();
				dataDB.ExecuteRead(dataTable, stringBuilderSelezioniRimanenti.ToString());
				// Zero remaining rows or no result at all means every row was transformed.
				if (dataTable.Rows.Count > 0)
				{
					if (DataTableHelper.GetField<Int32>(dataTable.Rows[0], "TotaleRighe") > 0)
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
		/// Deletes, for the ids in the IN list, the customers, their documents and the selection
		/// rows. The order matters: customers are found through documents and selection rows,
		/// documents through selection rows, so each table is cleared before those it joins on.
		/// </summary>
		protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
		{
			FatturazioneDifferitaEntity fatturazioneDifferitaEntity = documentMorphingEntity as FatturazioneDifferitaEntity;

			StringBuilder stringBuilder = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			//SSTDocumentMorphingClientiFiltrati
			stringBuilder.AppendFormat("DELETE Ana FROM {0} Ana ", fatturazioneDifferitaEntity.DocumentMorphing.Master.TableName);
			// A customer is removed as soon as any of its documents has a consolidated row.
			stringBuilder.AppendFormat("INNER JOIN {0} T ON Ana.IdAnagrafica = T.IdAnagrafica ", fatturazioneDifferitaEntity.DocumentMorphing.Slave.TableName);
			stringBuilder.AppendFormat("INNER JOIN {0} R ON T.IdDoc = R.IdDoc ", fatturazioneDifferitaEntity.TabellaSelezioni);
			stringBuilder.Append("WHERE R.IdRigaElaborazione IN ");
			// The argument must already be a complete parenthesised list, as CancellaRefresh
			// builds it.
			stringBuilder.Append(sqlWhereIn.ToString());
			dataDB.ExecuteCommand(stringBuilder.ToString());

			//SSTDocumentMorphingTesteRestituiteFiltrate
			stringBuilder.Clear();
			stringBuilder.AppendFormat("DELETE T FROM {0} T ", fatturazioneDifferitaEntity.DocumentMorphing.Slave.TableName);
			stringBuilder.AppendFormat("INNER JOIN {0} R ON T.IdDoc = R.IdDoc ", fatturazioneDifferitaEntity.TabellaSelezioni);
			stringBuilder.Append("WHERE R.IdRigaElaborazione IN ");
			stringBuilder.Append(sqlWhereIn.ToString());
			dataDB.ExecuteCommand(stringBuilder.ToString());

			//SSTDocumentMorphingSelezioni
			stringBuilder.Clear();
			stringBuilder.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", fatturazioneDifferitaEntity.TabellaSelezioni);
			stringBuilder.Append(sqlWhereIn.ToString());
			dataDB.ExecuteCommand(stringBuilder.ToString());
		}

		/// <summary>
		/// Selection flags are pushed from documents to rows before the base counts selected rows.
		/// </summary>
		protected override MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
		{
			fatturazioneDifferitaEntity = entity as FatturazioneDifferitaEntity;

			PropagaSelezioneDocumenti(fatturazioneDifferitaEntity);

			return base.CheckRigheSelezionate(entity);
		}

		/// <summary>
		/// After the base builds exchange and settings, the company's sales parameters for the
		/// document type are applied to the settings.
		/// </summary>
		protected override void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
		{
			base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);

			ParametriAziendaVendite parametriAzienda = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor);

			((ImpostazioniVendite)impostazioniDocumento).SetParametriVendite(tipoDocumento, parametriAzienda);
		}

		/// <summary>
		/// Builds a simulation row and computes its totals with a new invoice entity used only for
		/// the calculation, so the preview values match those of an issued invoice.
		/// </summary>
		protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
		{
			FatturaEmessaEntity fatturaEmessa = new FatturaEmessaEntity();

			RigaDocumentoOperativo riga = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);

			// The VAT rate is looked up from the CodIva column of the source data row.
			AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(base.AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));

			((RigaDocumentoVendita)riga).PercentualeEsenzioneConai = DataTableHelper.GetField<decimal>(dr, "PercEsenzConai");
			((RigaDocumentoVendita)riga).ImportoContributoConaiTONEURO = DataTableHelper.GetField<decimal>(dr, "ImportoContributoConaiTONEURO");

			// CONAI fields are set before this call so the totals include them; no agent detail is
			// passed.
			fatturaEmessa.CalcolaTotaliRiga(riga, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquotaIva, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);
			return riga;
		}

		/// <summary>
		/// Clears the source links of the evasion details of article and service rows, so those
		/// rows no longer point to a source document; other row types keep their links.
		/// </summary>
		protected override void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
		{
			foreach (var rigaDocumento in ((DocumentoCommonEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Servizio))
			{
				foreach (RigaDettaglioEvasioneCommon dr in ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione.Where(a => a.IdRiga == rigaDocumento.IdRiga))
				{
					dr.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
					dr.IdDocumentoCollegato = 0;
					dr.IdRigaDocumentoCollegato = 0;
					dr.NrDettaglioDocumentoCollegato = 0;
					dr.NrDettaglioMovimentazioneDocumentoCollegato = 0;
					dr.NrDettaglioEvasioneDocumentoCollegato = 0;
				}
			}
		}

		/// <summary>
		/// Reads the PA data of the source document from ATTDocPA into the source CodaPA, copies
		/// the four sets of document references and the recipient code to the invoice, and uses the
		/// default PA document type when the source has none.
		/// </summary>
		private void CompilaCodaPA(DocumentoOperativoEntity entityDestinazione, CodaPA codaPAEntity, DataRow rigaSimulazione)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			stringBuilder.Append("SELECT * FROM ATTDocPA ");
			stringBuilder.Append("WHERE IdDoc = @IdDoc");

			DataParameters dataParameters = new DataParameters();
			// IdDoc comes from the simulation row, the same document read into the head.
			dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDoc")));

			dataDB.ExecuteRead(codaPAEntity, stringBuilder.ToString(), dataParameters);
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento = codaPAEntity.RiferimentoTipoDocumento;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento = codaPAEntity.RiferimentoDataDocumento;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento = codaPAEntity.RiferimentoNumeroDocumento;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione = codaPAEntity.RiferimentoCommessaConvenzione;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento2 = codaPAEntity.RiferimentoTipoDocumento2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento2 = codaPAEntity.RiferimentoDataDocumento2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento2 = codaPAEntity.RiferimentoNumeroDocumento2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione2 = codaPAEntity.RiferimentoCommessaConvenzione2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento3 = codaPAEntity.RiferimentoTipoDocumento3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento3 = codaPAEntity.RiferimentoDataDocumento3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento3 = codaPAEntity.RiferimentoNumeroDocumento3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione3 = codaPAEntity.RiferimentoCommessaConvenzione3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento4 = codaPAEntity.RiferimentoTipoDocumento4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento4 = codaPAEntity.RiferimentoDataDocumento4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento4 = codaPAEntity.RiferimentoNumeroDocumento4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione4 = codaPAEntity.RiferimentoCommessaConvenzione4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.CodiceDestinatario = codaPAEntity.CodiceDestinatario;

			// A blank source type falls back to TipoDocumentoPADefault of the entity.
			if (!string.IsNullOrWhiteSpace(codaPAEntity.TipoDocumentoPA))
			{
				((DocumentoVenditaEntity)entityDestinazione).CodaPA.TipoDocumentoPA = codaPAEntity.TipoDocumentoPA;
			}
			else
			{
				((DocumentoVenditaEntity)entityDestinazione).CodaPA.TipoDocumentoPA = Entity.TipoDocumentoPADefault;
			}
		}

		/// <summary>
		/// Clones the loaded agent rows that belong to one source row and attaches them to the
		/// invoice. Cloning keeps mDettaglioAgenti unchanged when the copies are re-pointed later;
		/// with no match an empty list is added.
		/// </summary>
		private void AssegnaDettagliAgenti(DocumentoVenditaEntity entityDestinazione, int idDoc, int idRiga)
		{
			List<RigaDettaglioAgenti> righeDettaglioAgenti = new List<RigaDettaglioAgenti>();
			foreach (RigaDettaglioAgenti rigaAgenti in mDettaglioAgenti.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList())
			{
				RigaDettaglioAgenti rigaRiferimentoAgenti = rigaAgenti.Clone() as RigaDettaglioAgenti;

				righeDettaglioAgenti.Add(rigaRiferimentoAgenti);
			}

			entityDestinazione.AddDettaglioAgenti(righeDettaglioAgenti);
		}

		/// <summary>
		/// Re-points the invoice's agent rows that still refer to the source row evaded by this
		/// invoice row, giving them the new document id, row id and row number.
		/// </summary>
		private void AggiornaIdRigaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
		{
			// Without agent rows nothing is done.
			if (entityDestinazione.DettaglioAgentiEDI.Count > 0)
			{
				// Evasion details of this row are grouped by linked document type, document and
				// row, giving one entry per source row.
				var joinRigheAgenti = from rigaEvasa in
										  (from evasione in ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(evasione => evasione.IdRiga == riga.IdRiga)
										   group evasione by new { evasione.TipoDocumentoCollegato, evasione.IdDocumentoCollegato, evasione.IdRigaDocumentoCollegato } into c
										   select new DocumentiCollegati(){
                                               TipoDocumentoCollegato = c.Key.TipoDocumentoCollegato,
                                               IdDocumentoCollegato = c.Key.IdDocumentoCollegato,
                                               IdRigaDocumentoCollegato = c.Key.IdRigaDocumentoCollegato
                                           }).ToList().Cast<DocumentiCollegati>()
									  join rigaAgenti in entityDestinazione.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>() on rigaEvasa.IdDocumentoCollegato equals rigaAgenti.IdDocumento
									  select new { rigaEvasa, rigaAgenti };

				// The join on document id is narrowed to equal row ids, so only agent rows of the
				// evaded source row are changed.
				foreach (var riferimentiAgenti in joinRigheAgenti.Where(a => a.rigaEvasa.IdRigaDocumentoCollegato == a.rigaAgenti.IdRiga).Select(a => a.rigaAgenti))
				{
					riferimentiAgenti.IdDocumento = riga.IdDocumento;
					riferimentiAgenti.IdRiga = riga.IdRiga;
					riferimentiAgenti.NumeroRiga = riga.NumeroRiga;
				}
			}
		}

		/// <summary>
		/// Recomputes discount and commission of every agent row of the invoice row, using the
		/// row's quantity, unit value, customer discount and taxable amounts including CONAI.
		/// </summary>
		protected virtual void AggiornaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
		{
			foreach (RigaDettaglioAgenti rigaAgenti in entityDestinazione.DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga))
			{
				rigaAgenti.CalcolaSconto(entityDestinazione.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)entityDestinazione).CalcolaScontoRigaCliente(riga, entityDestinazione.CambioDocumentoEDI, true, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario));

				rigaAgenti.CalcolaProvvigione(entityDestinazione.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
			}
		}

		/// <summary>
		/// Loads the agent rows of all source rows in the destination document identified by the
		/// simulation row's IdDocRelationInfo, replacing mDettaglioAgenti.
		/// </summary>
		private void CompilaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			stringBuilder.Remove(0, stringBuilder.Length);
			// The source row id is returned as NrRiga, and the agent's business name comes from
			// the anagrafiche.
			stringBuilder.AppendFormat("SELECT ATTDocRigheAgenti.*, STDAnagrafiche.RagioneSociale, {0}.IdRigaLinkDoc AS NrRiga FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
			// Inner joins drop source rows without agents and agents without a registry entry.
			stringBuilder.AppendFormat("INNER JOIN ATTDocRigheAgenti ON {0}.IdDoc = ATTDocRigheAgenti.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRigheAgenti.IdRiga ", documentMorphingEntity.Simulazione.Slave.TableName + " ");
			stringBuilder.AppendFormat("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
			stringBuilder.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

			mDettaglioAgenti = dataDB.ExecuteRead<List<RigaDettaglioAgenti>>(stringBuilder.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDocRelationInfo")));
		}

		/// <summary>
		/// Marks each selection row as selected exactly when its document is selected in the slave
		/// table, so checking a document selects all its rows.
		/// </summary>
		private void PropagaSelezioneDocumenti(FatturazioneDifferitaEntity entity)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder stringBuilder = new StringBuilder();

			// All selection rows are first cleared.
			stringBuilder.AppendFormat("UPDATE {0} ", entity.TabellaSelezioni);
			stringBuilder.AppendFormat("SET {0}.IsSelected = 0 ", entity.TabellaSelezioni);
			dataDB.ExecuteCommand(stringBuilder.ToString());

			// The builder still holds the reset statement, so the reset runs again before this
			// join update.
			stringBuilder.AppendFormat("UPDATE {0} ", entity.TabellaSelezioni);
			stringBuilder.AppendFormat("SET {0}.IsSelected = 1 ", entity.TabellaSelezioni);
			stringBuilder.AppendFormat("FROM {0} ", entity.TabellaSelezioni);
			stringBuilder.AppendFormat("INNER JOIN {0} ", entity.DocumentMorphing.Slave.TableName);
			stringBuilder.AppendFormat("ON {0}.IdDoc = {1}.IdDoc ", entity.TabellaSelezioni, entity.DocumentMorphing.Slave.TableName);
			stringBuilder.AppendFormat("WHERE {0}.IsSelected = 1 ", entity.DocumentMorphing.Slave.TableName);
			dataDB.ExecuteCommand(stringBuilder.ToString());
		}

		/// <summary>
		/// Computes the editable data without a visible result and stores on the entity a copy
		/// deserialized from the serialized form the other overload produced.
		/// </summary>
		private void ImpostaDatiTrasporto(string tempTable, FatturazioneDifferitaEntity fatturazioneDifferitaEntity)
		{
			ResultEntity resultEntity = new ResultEntity();

			ImpostaDatiTrasporto(tempTable, resultEntity, fatturazioneDifferitaEntity);

			fatturazioneDifferitaEntity.DatiModificabili = SerializeHelper.DataContractDeserialize(resultEntity.Data.Get<string>("DatiCreazioneDocumentoFatturazione")) as List<DocumentMorphingDatiModificabili>;
		}

		/// <summary>
		/// Reads one editable entry per simulated document and fills property, numbering class and
		/// dates; the list is stored on the entity and serialized into the result under
		/// DatiCreazioneDocumentoFatturazione.
		/// </summary>
		private void ImpostaDatiTrasporto(string tempTable, ResultEntity resultEntity, FatturazioneDifferitaEntity fatturazioneDifferitaEntity)
		{
			List<DocumentMorphingDatiModificabili> documentMorphingDatiModificabili = LeggiDatiModificabili<DocumentMorphingDatiModificabili>(tempTable, fatturazioneDifferitaEntity);

			string classeNumerazione = string.Empty;

			ProprietaDocumentoOperativo proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(base.AlbeTor, TipoFamigliaDocumento.CicloAttivo, fatturazioneDifferitaEntity.ProprietaDestinazione);
			// The class is reset to the property's sezionale at each document, so a customer
			// override does not carry over to the next one.
			foreach (DocumentMorphingDatiModificabili documentMorphingDatiModifiable in documentMorphingDatiModificabili)
			{
				classeNumerazione = proprietaDocumento.SezionaleIva;

				documentMorphingDatiModifiable.Proprieta = fatturazioneDifferitaEntity.ProprietaDestinazione;

				// A class chosen by the user applies to all documents and skips the lookups below.
				if (!string.IsNullOrWhiteSpace(fatturazioneDifferitaEntity.ClasseNumerazioneDestinazione))
				{
					documentMorphingDatiModifiable.ClasseNumerazione = fatturazioneDifferitaEntity.ClasseNumerazioneDestinazione;
				}
				else
				{
					// Otherwise the customer's own non-blank sezionale replaces the property
					// default.
					AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(base.AlbeTor, TipoAnagraficaOperativa.Cliente, documentMorphingDatiModifiable.IdAnagrafica);
					if (anagraficaOperativa.IsValid)
					{
						classeNumerazione = !string.IsNullOrWhiteSpace(anagraficaOperativa.SezionaleIva) ? anagraficaOperativa.SezionaleIva : classeNumerazione;
					}

					// When the criterion's InsertInto mapping for the destination head mentions
					// SezionaleIva, the document's own non-blank sezionale wins over both.
					if (UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.InsertInto, TipoTabellaCriterio.TestaDestinazione).Contains("SezionaleIva"))
					{
						classeNumerazione = !string.IsNullOrWhiteSpace(documentMorphingDatiModifiable.SezionaleIva) ? documentMorphingDatiModifiable.SezionaleIva : classeNumerazione;
					}

					documentMorphingDatiModifiable.ClasseNumerazione = classeNumerazione;
				}
				// Every document gets the same document and registration dates from the entity.
				documentMorphingDatiModifiable.DataDocumento = fatturazioneDifferitaEntity.DataDocumento;
				documentMorphingDatiModifiable.DataRegistrazione = fatturazioneDifferitaEntity.DataRegistrazione;
			}

			resultEntity.Data.Add("DatiCreazioneDocumentoFatturazione", SerializeHelper.DataContractSerialize(documentMorphingDatiModificabili, false));
			fatturazioneDifferitaEntity.DatiModificabili = documentMorphingDatiModificabili;
		}

		/// <summary>
		/// Asks for the deducted rows of the invoice and, when there are any, removes the existing
		/// ones and appends the new ones after the last row, computing totals for each.
		/// </summary>
		protected void InserisciRigheDetratto(DocumentoOperativoEntity entityDestinazione)
		{
			GeneraRigheDetrattoParamEntity paramEntity = ((DocumentoVenditaEntity)entityDestinazione).GeneraParametriDetratto();
			RigheDetrattoResult result = AlbeTorVendite.GetRigheDetratto(base.AlbeTor, paramEntity);

			if (result.RigheDetratto.Count > 0)
			{
				((DocumentoVenditaEntity)entityDestinazione).EliminaRigheDetratto();

				RigaDocumentoVendita rigaDocumento = null;
				// Numbering starts after the last row: last row 40 gives 41.
				int numeroRiga = ((DocumentoCommonEntity)(DocumentoVenditaEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoVendita>().Last().NumeroRiga + 1;
				for (int i = 0; i <= result.RigheDetratto.Count() - 1; i++)
				{
					if (result.RigheDetratto[i].IsValid)
					{
						rigaDocumento = (RigaDocumentoVendita)((DocumentoCommonEntity)(DocumentoVenditaEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
						rigaDocumento.IsServizioDetratto = true;

						((DocumentoCommonEntity)(DocumentoVenditaEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoVendita>().Add(rigaDocumento, numeroRiga);
						((DocumentoCommonEntity)(DocumentoVenditaEntity)entityDestinazione).SetRigaDocumento(rigaDocumento, result.RigheDetratto[i]);

						((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliRiga(rigaDocumento, entityDestinazione.CambioDocumentoEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumento.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.TipoScontoListino, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.ScontoAValoreUnitario);
					}

					// The number grows for invalid entries too: with three entries and the second
					// invalid, rows 41 and 43 are added.
					numeroRiga++;
				}
			}
		}

		/// <summary>
		/// Aligns the CONAI fields of the invoice row with the flags and values of the simulation
		/// row.
		/// </summary>
		private void ImpostaCONAI(RigaDocumentoOperativo riga, RigaDocumentoFatturazioneDifferita rigaFatturazione)
		{
			if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
			{
				// Quantity of packaging subject to the levy: net weight reduced by the exemption
				// percentage. For example, PesoNetto 250 with 20% exemption gives 250 / 100 * 80 =
				// 200. This runs only when both the customer flag and the row flag are true.
				riga.QuantitaConai = riga.PesoNetto / 100 * (100 - riga.PercentualeEsenzioneConai);
			}

			// A non-zero exemption is zeroed together with quantity and contribution when the
			// customer or the row is not subject to CONAI, then set to the simulation row's
			// percentage when it differs.
			if (riga.PercentualeEsenzioneConai != 0)
			{
				if (!rigaFatturazione.FlagSoggettoConaiAnagrafico || !rigaFatturazione.SoggettoConai)
				{
					riga.PercentualeEsenzioneConai = 0;
					riga.QuantitaConai = 0;
					riga.ImportoContributoConaiTONEURO = 0;
				}

				if (riga.PercentualeEsenzioneConai != rigaFatturazione.PercentualeEsenzioneConai)
				{
					riga.PercentualeEsenzioneConai = rigaFatturazione.PercentualeEsenzioneConai;
				}
			}

			// When both flags are true, the contribution per tonne is taken from the CONAI
			// material of the article.
			if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai && riga.ImportoContributoConaiTONEURO != rigaFatturazione.MAGImportoContributoConaiTONEURO)
			{
				riga.ImportoContributoConaiTONEURO = rigaFatturazione.MAGImportoContributoConaiTONEURO;
			}
		}
	}
}
