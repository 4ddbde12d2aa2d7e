/*
 * Drives a multi-step wizard that turns intervention documents into sales invoices or fiscal
 * receipts. The refresh step runs the ATTDocumentMorphing procedure into a temp table and derives
 * from it customers (master) and their documents (slave). Document ticks are pushed down to the
 * selection rows, a simulation builds candidate documents, and the final step builds each
 * destination document from its source head, tail, PA data, rows, agent details and analytic
 * movements. The field holding the wizard entity is reassigned at most entry points and read by
 * later steps. Agent details loaded while compiling a head are consumed when that document's rows
 * are built, so a head must be compiled before its rows. Row ids consumed by each save are
 * collected and later deleted from the temp tables, so the grid keeps only what is left to
 * invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Operativi;
using System.Data;
using Pellarex.EstroAF.Core;
using Pellarex.Agenti;

namespace Pellarex.Vendite
{
	public class FatturazioneInterventiEngine : DocumentMorphingEngine
	{
		#region Membri

		/// <summary>
		/// Typed wizard entity cached by Read, SalvaSelezioni, LeggiSelezioni, EseguiRefresh,
		/// Simulazione, Esito and CheckRigheSelezionate. EseguiOpenState and
		/// CompilaTestaDestinazione read it without receiving it, so it must already be set when
		/// they run; CompilaTestaDestinazione reads DatiModificabili from it for each destination
		/// document.
		/// </summary>
		private FatturazioneInterventiEntity fatturazioneInterventiEntity = null;
		/// <summary>
		/// Agent detail rows of the simulation document being built. CompilaDettaglioAgenti loads
		/// them when the head is compiled and AssegnaDettagliAgenti filters them per source row.
		/// The field is null until the first head has been compiled.
		/// </summary>
		private List<RigaDettaglioAgenti> mDettaglioAgenti;

		#endregion

		#region Costruttore

		protected FatturazioneInterventiEngine(string itemName) : base(itemName)
		{
			
		}

		#endregion

		#region Proprietà

		/// <summary>
		/// Hides the base Entity with a typed view. The as-cast yields null when the base entity is
		/// of another type, so any member read through it would then throw.
		/// </summary>
		protected new FatturazioneInterventiEntity Entity
		{
			get { return base.Entity as FatturazioneInterventiEntity; }
		}

		#endregion

		#region Metodi

		/// <summary>
		/// Caches the typed entity returned by the base read, so later steps can use the field
		/// without casting again.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			fatturazioneInterventiEntity = base.Read() as FatturazioneInterventiEntity;
			return fatturazioneInterventiEntity;
		}

		/// <summary>
		/// Persists the current grid selections under idTrasformazione. Customers from the master
		/// temp table and documents from the slave temp table are copied, with IsSelected stored as
		/// Selezione, before the base stores its own part. Both inserts share the one parameter
		/// object.
		/// </summary>
		protected override void SalvaSelezioni(DataDB db, int idTrasformazione, AbstractWizardEntity entity)
		{
			fatturazioneInterventiEntity = entity as FatturazioneInterventiEntity;
			StringBuilder sb = new StringBuilder();

			DataParameter param = new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);

			sb.Append("INSERT INTO SSTTrasformazioneDocumentiAnagrafiche ");
			sb.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, idanagrafica, RagioneSociale, Indirizzo, Citta, Telefono, E_mail, Selezione = IsSelected ");
			sb.AppendFormat("FROM {0} ", fatturazioneInterventiEntity.DocumentMorphing.Master.TableName);
			db.ExecuteCommand(sb.ToString(), param);

			// The builder is reused, so without clearing it the second command would still begin
			// with the first INSERT.
			sb.Clear();

			sb.Append("INSERT INTO SSTTrasformazioneDocumentiTeste ");
			sb.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, idanagrafica, IdDoc, NumeroDocumento, DataDocumento, CodPagamento, CodDivisa, TotDocumento, Selezione = IsSelected ");
			sb.AppendFormat("FROM {0} ", fatturazioneInterventiEntity.DocumentMorphing.Slave.TableName);
			db.ExecuteCommand(sb.ToString(), param);

			base.SalvaSelezioni(db, idTrasformazione, entity);
		}

		/// <summary>
		/// Restores a saved transformation through the base generic open, using the differita
		/// customer, document and simulation types. It passes the cached field rather than the
		/// parameter, so Read must have set it. When a simulation was restored, the editable
		/// per-document data are rebuilt from the simulation master table, because
		/// CompilaTestaDestinazione indexes into them.
		/// </summary>
		protected override DocumentMorphingEntity EseguiOpenState(DocumentMorphingEntity documentMorphingEntity, int idTrasformazioneDocumenti)
		{
			base.EseguiOpenState<RigaDocumentoOrigine, ClientiFatturazioneDifferita, TesteDocumentoFatturazioneDifferita, TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita>(fatturazioneInterventiEntity, idTrasformazioneDocumenti);
			if (fatturazioneInterventiEntity.Simulazione != null)
			{
				ImpostaDatiTrasporto(fatturazioneInterventiEntity.Simulazione.Master.TableName, fatturazioneInterventiEntity);
			}
			return fatturazioneInterventiEntity;

		}

		/// <summary>
		/// Builds the typed selections of an opened transformation in three steps. First the base
		/// reads the flat selection table and its name is stored on the entity. Next an empty
		/// movement-detail temp table is created with the extra columns the generation step
		/// expects. Last, the base fills the customer/document 1:N structure, which becomes
		/// DocumentMorphing.
		/// </summary>
		protected override void LeggiSelezioni<T, TM, TS>(out TempTable1N selezioni, DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)
		{
			TempTable tempTable;
			base.LeggiSelezioni<T>(out tempTable, documentMorphingEntity, idTrasformazione);
			fatturazioneInterventiEntity = documentMorphingEntity as FatturazioneInterventiEntity;
			fatturazioneInterventiEntity.TabellaSelezioni = tempTable.TableName;
			
			StringBuilder sb = new StringBuilder();
			// The extra columns hold zeros, empty strings or NULL; they give the table its shape
			// and carry no data.
			sb.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
			// Attribute columns are added only when the company parameters enable detail
			// attributes. The leading comma is needed because the fixed column list above ends
			// without one.
			if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneAttributiDettagli)
			{
				sb.Append(",");
				sb.Append("CAST('' AS varchar(max)) As AttText1, ");
				sb.Append("CAST('' AS varchar(max)) As AttText2, ");
				sb.Append("CAST('' AS varchar(max)) As AttText3, ");
				sb.Append("CAST('' AS varchar(max)) As AttText4, ");
				sb.Append("CAST('' AS varchar(max)) As AttText5, ");
				sb.Append("CAST('' AS varchar(max)) As AttText6, ");
				sb.Append("CAST('' AS varchar(max)) As AttText7, ");
				sb.Append("CAST('' AS varchar(max)) As AttText8, ");
				sb.Append("CAST('' AS varchar(max)) As AttText9, ");
				sb.Append("CAST('' AS varchar(max)) As AttText10, ");
				sb.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
				sb.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
				sb.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
				sb.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
				sb.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
				sb.Append("CAST(NULL AS datetime) As AttDate1, ");
				sb.Append("CAST(NULL AS datetime) As AttDate2, ");
				sb.Append("CAST(NULL AS datetime) As AttDate3, ");
				sb.Append("CAST(NULL AS datetime) As AttDate4, ");
				sb.Append("CAST(NULL AS datetime) As AttDate5, ");
				sb.Append("CAST(0 AS bit) As AttBool1, ");
				sb.Append("CAST(0 AS bit) As AttBool2, ");
				sb.Append("CAST(0 AS bit) As AttBool3, ");
				sb.Append("CAST(0 AS bit) As AttBool4, ");
				sb.Append("CAST(0 AS bit) As AttBool5, ");
				sb.Append("CAST(0 AS bit) As AttBool6, ");
				sb.Append("CAST(0 AS bit) As AttBool7, ");
				sb.Append("CAST(0 AS bit) As AttBool8, ");
				sb.Append("CAST(0 AS bit) As AttBool9, ");
				sb.Append("CAST(0 AS bit) As AttBool10 ");
			}
			
			// WHERE 1=0 copies the column layout of ATTDocDettaglioMovimentazione, plus the extra
			// columns, into a temp table with no rows.
			sb.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
			TempTable tableMovimentazione = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sb.ToString());
			fatturazioneInterventiEntity.TabellaDettagliMovimentazione = tableMovimentazione;

			//Compilo la lista di selezioni nella List1N
			base.LeggiSelezioni<T, TM, TS>(out selezioni, documentMorphingEntity, idTrasformazione);

			fatturazioneInterventiEntity.DocumentMorphing = selezioni;
		}

		/// <summary>
		/// Runs the search. After the base refresh it fills mParameters for the ATTDocumentMorphing
		/// procedure from the entity filters, with neutral values for filters this wizard does not
		/// use. It runs the procedure into a temp table and derives the distinct customers and
		/// documents shown in the grid. It also creates the empty movement-detail table and stores
		/// the table names on the entity and in the result. When nothing matches, it sends the
		/// wizard back to the filter step.
		/// </summary>
		protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
		{
			mResult = base.EseguiRefresh(currentState, entity);

			fatturazioneInterventiEntity = entity as FatturazioneInterventiEntity;

			string codiceProprieta = string.Empty;
			// The default numbering class returned to the caller comes from the active-cycle
			// property with this fixed code.
			codiceProprieta = "PFEM";

			ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(base.AlbeTor, TipoFamigliaDocumento.CicloAttivo, codiceProprieta);

			mResult.Data.Add("ClasseNumerazioneDefault", proprieta.SezionaleIva);
			mParameters.Add(new DataParameter("@RegistraMagazzino", DataType.Boolean, Entity.RegistraMagazzino));
			mParameters.Add(new DataParameter("@DataPresuntaConsegnaDa", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@DataPresuntaConsegnaA", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));

			UtilityGestionaleDataLayer dl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
			// The first two items of the returned list become the from/to article bounds, so a
			// non-empty result must hold at least two items. When the list is empty, both article
			// parameters are left out.
			List<string> list = dl.CodBetween(string.Empty, string.Empty, 50, true, "MAGAnagraficaArticoli", "CodArt");
			if (list.Count > 0)
			{
				mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, list[0]));
				mParameters.Add(new DataParameter("@ArticoloA", DataType.String, list[1]));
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
			mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@TipologiaFatturazione", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@DataCompetenzaDa", DataType.Date, DBHelper.NullDateValue));
			mParameters.Add(new DataParameter("@DataCompetenzaA", DataType.Date, DBHelper.NullDateValue));

			// Resolves the document-number range the same way. It uses NumeroDocumentoDa and
			// NumeroDocumentoA from the entity and the string length declared on the
			// NumeroDocumentoDa attribute, and adds the two parameters only when the list is
			// non-empty.
			List<string> listNumeroDocumento = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(fatturazioneInterventiEntity.NumeroDocumentoDa, fatturazioneInterventiEntity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");
			if (listNumeroDocumento.Count > 0)
			{
				mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, listNumeroDocumento[0]));
				mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, listNumeroDocumento[1]));
			}
			mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String,  Entity.CausaleAnalitica));
			mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
			mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
			mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
			mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, Entity.IsFatturazione));
			mParameters.Add(new DataParameter("@DettagliDisponibili", DataType.Boolean, Entity.DettagliDisponibili));
			mParameters.Add(new DataParameter("@DettagliEvadibili", DataType.Boolean, Entity.DettagliEvadibili));
			mParameters.Add(new DataParameter("@TipoDocumentoPA", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));
			mParameters.Add(new DataParameter("@TTDocumentMorphingDettagliEvadibili", DataType.String, string.Empty));

			// Master and slave are linked on IdAnagrafica, so each customer row expands to its own
			// documents.
			PropertyRelation relation = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);

			// Runs the procedure with every parameter collected above. Its output feeds the grid
			// and also serves as the selection table, which later steps address by
			// IdRigaElaborazione.
			TempTable tableAnagrafiche = CreateTempTableSP<Pellarex.Common.RigaDocumentoOrigine>("DocumentMorphingDocumenti", "ATTDocumentMorphing", mParameters, "");

			// Builds one row per customer. DISTINCT collapses the procedure's per-row output, and
			// the inner join with the customer/supplier/lead view, on both id and TipoAnagrafica,
			// drops rows whose anagrafica is missing from the view.
			string sqlMaster = "SELECT DISTINCT T.IdAnagrafica, T.RagioneSociale, Indirizzo, Citta, Telefono, E_mail INTO " +
									TempTablePlaceHolder + @"
                                  FROM " + tableAnagrafiche.TableName + @" T
                                  INNER JOIN STDViewAnagraficheClientiFornitoriLeads ON 
                                         T.IdAnagrafica = STDViewAnagraficheClientiFornitoriLeads.IdAnagrafica AND 
                                         T.TipoAnagrafica = STDViewAnagraficheClientiFornitoriLeads.TipoAnagrafica
                                   ORDER BY T.IdAnagrafica";

			// Builds one row per document, ordered by date and then by number.
			string sqlSlave = "SELECT DISTINCT IdAnagrafica, IdDoc, NumeroDocumento, DataDocumento, CodPagamento, CodDivisa, TotDocumento INTO " +
									TempTablePlaceHolder + @"
                                 FROM " + tableAnagrafiche.TableName + @"
                                 ORDER BY DataDocumento,NumeroDocumento";
			TempTable1N table1N = CreateTempTable1N<ClientiFatturazioneDifferita,TesteDocumentoFatturazioneDifferita>("DocumentMorphing", sqlMaster, sqlSlave, relation);
			mResult.Data.Add(table1N);

			StringBuilder sbDettagliMovimentazione = new StringBuilder();
			// Uses the same empty movement-detail layout as LeggiSelezioni, with additional
			// description, anagrafica, date, reference and quality columns.
			sbDettagliMovimentazione.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
			sbDettagliMovimentazione.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");
			if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneAttributiDettagli)
			{
				// The optional attribute columns follow the same company switch; the comma joins
				// them to StatoQualita, which ends the fixed list.
				sbDettagliMovimentazione.Append(",");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText1, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText2, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText3, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText4, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText5, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText6, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText7, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText8, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText9, ");
				sbDettagliMovimentazione.Append("CAST('' AS varchar(max)) As AttText10, ");
				sbDettagliMovimentazione.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
				sbDettagliMovimentazione.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
				sbDettagliMovimentazione.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
				sbDettagliMovimentazione.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
				sbDettagliMovimentazione.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
				sbDettagliMovimentazione.Append("CAST(NULL AS datetime) As AttDate1, ");
				sbDettagliMovimentazione.Append("CAST(NULL AS datetime) As AttDate2, ");
				sbDettagliMovimentazione.Append("CAST(NULL AS datetime) As AttDate3, ");
				sbDettagliMovimentazione.Append("CAST(NULL AS datetime) As AttDate4, ");
				sbDettagliMovimentazione.Append("CAST(NULL AS datetime) As AttDate5, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool1, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool2, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool3, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool4, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool5, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool6, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool7, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool8, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool9, ");
				sbDettagliMovimentazione.Append("CAST(0 AS bit) As AttBool10 ");
			}
			
			sbDettagliMovimentazione.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
			TempTable tableMovimentazione = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sbDettagliMovimentazione.ToString());
			mResult.Data.Add(tableMovimentazione);

			// Entity and result now name the same tables. Selection propagation and the deletes
			// after saving rely on these names.
			fatturazioneInterventiEntity.DocumentMorphing = table1N;
			fatturazioneInterventiEntity.TabellaDettagliMovimentazione = tableMovimentazione;
			mResult.Data.Add("TabellaSelezioni", tableAnagrafiche.TableName);
			fatturazioneInterventiEntity.TabellaSelezioni = tableAnagrafiche.TableName;

			// When no customer is found, a warning is returned and CurrentState forces the wizard
			// back to the step named by RitornaFase.
			if (table1N.Master.IsEmpty)
			{
				mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
				mResult.Data.Add("CurrentState", RitornaFase());
			}

			return mResult;
		}

		/// <summary>
		/// Name of the filter step; EseguiRefresh returns it to send the wizard back when a search
		/// yields nothing.
		/// </summary>
		protected override string RitornaFase()
		{
			return "Filtri";
		}

		/// <summary>
		/// The tableName argument is ignored; row presence is always checked on the customer master
		/// table.
		/// </summary>
		protected override void CheckPresenzaRighe(ResultEntity result, string tableName)
		{
			base.CheckPresenzaRighe(result, Entity.DocumentMorphing.Master.TableName);
		}

		/// <summary>
		/// After the base simulation, the generic row type follows the destination: invoice rows
		/// for FatturaEmessa, fiscal receipt rows for any other value. The master of the resulting
		/// "Simulazione" 1:N table then feeds ImpostaDatiTrasporto, which writes the editable
		/// per-document data into mResult and onto the entity.
		/// </summary>
		protected override ResultEntity Simulazione(AbstractWizardEntity entity)
		{
			mResult = base.Simulazione(entity);
			fatturazioneInterventiEntity = entity as FatturazioneInterventiEntity;

			if (fatturazioneInterventiEntity.TipoDocumentoDestinazione  == TipologiaDocumento.FatturaEmessa)
			{
				base.EseguiSimulazione<TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita, ImpostazioniVendite, RigaDocumentoFatturaEmessa>(mResult, Entity.CriteriTrasformazioneInfoList);
			}
			else
			{
				base.EseguiSimulazione<TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita, ImpostazioniVendite, RigaDocumentoRicevutaFiscale>(mResult, Entity.CriteriTrasformazioneInfoList);
			}
			// The base simulation must have stored a 1:N table under the key "Simulazione", or the
			// following line fails.
			TempTable1N table1N = mResult.Data.Get<TempTable1N>("Simulazione");
			ImpostaDatiTrasporto(table1N.Master.TableName, mResult, fatturazioneInterventiEntity);
			return mResult;
		}

		/// <summary>
		/// Generates documents from intervention sources. Only FatturaEmessa and RicevutaFiscale
		/// have a case; any other destination type leaves the switch without generating anything
		/// and returns the base result unchanged.
		/// </summary>
		protected override ResultEntity Esito(AbstractWizardEntity entity)
		{
			mResult = base.Esito(entity);

			fatturazioneInterventiEntity = entity as FatturazioneInterventiEntity;

			switch (fatturazioneInterventiEntity.TipoDocumentoDestinazione)
			{
				case TipologiaDocumento.FatturaEmessa:
				{
					base.GeneraDocumenti<InterventoEntity, FatturaEmessaEntity, RigaDocumentoFatturaEmessa, CodaDocumentoVendita,DocumentoVenditaEngine>(fatturazioneInterventiEntity, mResult, Entity.CriteriTrasformazioneInfoList);
					break;
				}
				case TipologiaDocumento.RicevutaFiscale:
				{
					base.GeneraDocumenti<InterventoEntity, RicevutaFiscaleEntity, RigaDocumentoRicevutaFiscale, CodaDocumentoVendita, DocumentoVenditaEngine>(fatturazioneInterventiEntity, mResult, Entity.CriteriTrasformazioneInfoList);
					break;
				}
			}

			return mResult;
		}

		/// <summary>
		/// Fills the destination tail from the source tail of the document named by IdDoc on the
		/// simulation row. ATTDocCoda is read for active-cycle and estimated-spesometro families,
		/// PASDocCoda otherwise. It can then overwrite packaging totals from all linked documents,
		/// copies address and shipping data, can switch the destination anagrafica, and copies
		/// matching extension fields and notes. Last, it fills the transport sheet for active-cycle
		/// destinations other than credit notes.
		/// </summary>
		protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
		{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			sb.Append("SELECT * FROM {C} ");
			sb.Append("WHERE IdDoc = @IdDoc");
			// The {C} placeholder is replaced after the string is built, so one query text serves
			// both tail tables.
			sb.Replace("{C}", (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.DocumentiSpesometroStimato) ? "ATTDocCoda" : "PASDocCoda");
			DataParameters prms = new DataParameters();
			prms.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
			db.ExecuteRead(codaSorgenteEntity, sb.ToString(), prms);

			// Combined totals are computed only when a link table for the evasion exists.
			if (Entity.TabelleLinkEvasioneDocumenti != null)
			{
				DataTable dtTotBoll = new DataTable();
				sb.Clear();
				// Totals over the documents linked to this simulation document. The inner query
				// takes MAX per IdDoc, so a document joined through several link rows counts once,
				// and the outer SUM adds the documents. Example: documents with 3 and 5 parcels,
				// the first linked by two rows, give 3 + 5 = 8 rather than 11.
				sb.Append("SELECT TotaleSpedizione = SUM(TMP.SpeseSped), TotaleImballo = SUM(TMP.SpeseImballo), TotaleAccessorie =SUM(TMP.SpeseAcc), TotaleVarie =SUM(TMP.SpeseVarie) ");
				sb.Append(", TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
				sb.Append(", TotaleImportoSconto = SUM(TMP.TotImpSconto), TotaleImportoMaggiorazione = SUM(TMP.TotImpoMagg), TotalePercSconto = SUM(TMP.TotPercSconto), TotalePercMagg = SUM(TMP.TotPercMagg) ");
				sb.Append("FROM (");
				sb.Append("SELECT SpeseSped = MAX(C.SpeseSped), SpeseImballo = MAX(C.SpeseImballo), SpeseAcc = MAX(C.SpeseAcc),  SpeseVarie = MAX(C.SpeseVarie) ");
				sb.Append(", TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
				sb.Append(", TotImpSconto = MAX(C.ImportoSconto), TotImpoMagg = MAX(C.ImportoMagg), TotPercSconto =  MAX(C.PercSconto), TotPercMagg = MAX(C.PercMagg) ");
				sb.AppendFormat("FROM {0} L ", Entity.TabelleLinkEvasioneDocumenti.TableName);
				sb.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ", (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.DocumentiSpesometroStimato) ? "ATTDocCoda" : "PASDocCoda");
				sb.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
				sb.Append("GROUP BY L.IdDoc) TMP");

				DataParameters prmsTot = new DataParameters();
				prmsTot.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
				db.ExecuteRead(dtTotBoll, sb.ToString(), prmsTot);

				// The summed parcels, weights and volume replace the tail values only when the
				// source tail does not use automatic packaging. The other summed columns are read
				// but not copied here.
				if (dtTotBoll.Rows.Count > 0 && !codaSorgenteEntity.ImballaggioAutomatico)
				{
					entityDestinazione.CodaDocumento.TotaleNumeroColli = DataTableHelper.GetField<int>(dtTotBoll.Rows[0], "TotaleNumColli");
					entityDestinazione.CodaDocumento.TotalePesoNetto = DataTableHelper.GetField<decimal>(dtTotBoll.Rows[0], "TotalePesoNetto");
					entityDestinazione.CodaDocumento.TotalePesoLordo = DataTableHelper.GetField<decimal>(dtTotBoll.Rows[0], "TotalePesoLordo");
					entityDestinazione.CodaDocumento.TotaleCubaggio = DataTableHelper.GetField<decimal>(dtTotBoll.Rows[0], "TotaleCubaggio");
				}
			}

			// Billing and shipping addresses are always taken from the source tail, whatever the
			// base wrote before.
			entityDestinazione.CodaDocumento.IndirizzoFattura = codaSorgenteEntity.IndirizzoFattura;

			entityDestinazione.CodaDocumento.RagioneSocialeSpedizione = codaSorgenteEntity.RagioneSocialeSpedizione;
			entityDestinazione.CodaDocumento.IndirizzoSpedizione = codaSorgenteEntity.IndirizzoSpedizione;
			entityDestinazione.CodaDocumento.CittaSpedizione = codaSorgenteEntity.CittaSpedizione;
			entityDestinazione.CodaDocumento.CapSpedizione = codaSorgenteEntity.CapSpedizione;
			entityDestinazione.CodaDocumento.ProvinciaSpedizione = codaSorgenteEntity.ProvinciaSpedizione;
			entityDestinazione.CodaDocumento.NazioneSpedizione = codaSorgenteEntity.NazioneSpedizione;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaRiferimento;
			((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaSpedizione = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaSpedizione;

			// With destination management on, a non-zero reference anagrafica becomes the
			// document's anagrafica; zero keeps the original.
			if (Entity.AbilitaGestioneDestini && ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento != 0)
			{
				entityDestinazione.IdAnagrafica = ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento;
			}

			// Extensions are copied by name only when both sides have extensions, and only for
			// fields the destination defines.
			if (entityDestinazione.CodaDocumento.Extensions != null && codaSorgenteEntity.Extensions != null)
			{
				foreach (FieldColumnInfo info in codaSorgenteEntity.Extensions.Definitions)
				{
					if (entityDestinazione.CodaDocumento.Extensions.Contains(info.Name))
					{
						entityDestinazione.CodaDocumento.Extensions[info.Name] = codaSorgenteEntity.Extensions[info.Name];
					}
				}
			}

			// Notes of the source documents are added after the tail fields are set.
			LeggiNoteDocumentiSorgente(entityDestinazione, codaSorgenteEntity);

			// Transport-sheet data are filled only for active-cycle destinations, and never for
			// NotaDiCreditoEmessa.
			if (Common.UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo && Entity.TipoDocumentoDestinazione != TipologiaDocumento.NotaDiCreditoEmessa)
			{
				CompilaCodaSchedaTrasporto(entityDestinazione, codaSorgenteEntity);
			}

		}

		/// <summary>
		/// Copies transport-sheet data only when both the source and destination tails enable the
		/// sheet. Each field is copied only when the source has a value: ids above zero, non-blank
		/// strings, party types other than Tutti, and non-zero quantity and weight. Otherwise the
		/// destination keeps its current value, so an empty source field never blanks a default.
		/// </summary>
		protected override void CompilaCodaSchedaTrasporto(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
		{
			if (((CodaDocumentoVendita)entityDestinazione.CodaDocumento).AbilitaSchedaDiTrasporto && ((CodaDocumentoVendita)codaSorgenteEntity).AbilitaSchedaDiTrasporto)
			{
				if (((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto > 0)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).VettoreSchedaTrasporto = ((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DatiVettore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente != TipoAnagraficaSchedaTrasporto.Tutti)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).TipoCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).Committente > 0)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).Committente = ((CodaDocumentoVendita)codaSorgenteEntity).Committente;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DatiCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore != TipoAnagraficaSchedaTrasporto.Tutti)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).TipoCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).Caricatore > 0)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).Caricatore = ((CodaDocumentoVendita)codaSorgenteEntity).Caricatore;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DatiCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Tutti)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).TipoProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce > 0)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).ProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DatiProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).Dichiarazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).TipologiaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce != 0)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).QuantitaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce;
				}

				if (((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce != 0)
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).PesoMerce = ((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).LuogoCarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).LuogoScarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).Osservazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni;
				}

				if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni))
				{
					((CodaDocumentoVendita)entityDestinazione.CodaDocumento).Istruzioni = ((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni;
				}
			}
		}

		/// <summary>
		/// Warehouse registration follows the transformation criterion and overrides whatever the
		/// base set.
		/// </summary>
		protected override void ImpostaOpzioniDocumento(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, CriterioTrasformazioneInfo criterioTraformazione)
		{
			base.ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);
			entityDestinazione.OpzioniDocumento.RegistraMagazzino = criterioTraformazione.RegistraMagazzino;
		}

		/// <summary>
		/// Fills the destination head. The source head is read first. Document date, registration
		/// date and property come from the editable data before the base copy. After the base copy
		/// come payment defaults, warehouse causal, agents, comment, competence and VAT dates, the
		/// PA tail and the sezionale. Numbering is assigned last because it depends on type,
		/// registration date, family, register and numbering code, which are all set by then.
		/// </summary>
		protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
		{
			StringBuilder sbTestaOrigine = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			// GeneraAutofattura is added as a fixed false bit so the source head can be filled
			// from this query.
			sbTestaOrigine.Append("SELECT *, CONVERT(bit, 0) AS GeneraAutofattura  ");
			sbTestaOrigine.Append("FROM ATTDocTeste ");
			sbTestaOrigine.Append("WHERE IdDoc = @IdDoc");

			DataParameters prmsTestaOrigine = new DataParameters();
			prmsTestaOrigine.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
			db.ExecuteRead(testaSorgenteEntity, sbTestaOrigine.ToString(), prmsTestaOrigine);

			// IdDocRelationInfo is used as a 1-based position in DatiModificabili; for example, 3
			// selects index 2. The list must therefore follow the order of the simulation
			// documents.
			int rowIndexCurrent =  DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")-1;
			entityDestinazione.IncludiAnagraficheBloccate = true;
			entityDestinazione.DataDocumento = fatturazioneInterventiEntity.DatiModificabili[rowIndexCurrent].DataDocumento;
			entityDestinazione.DataRegistrazione = fatturazioneInterventiEntity.DatiModificabili[rowIndexCurrent].DataRegistrazione;
			entityDestinazione.CodiceProprieta = fatturazioneInterventiEntity.DatiModificabili[rowIndexCurrent].Proprieta;
			// Setting the property after the dates lets its defaults apply to a head that already
			// carries the chosen dates and code.
			entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(this.AlbeTor, entityDestinazione.CodiceProprieta), true);
			entityDestinazione.SetCastellettoIva(entityDestinazione.CastellettoIvaEDI);

			base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

			// Payment terms come from the condition on the source head.
			CondizionePagamento condPag = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, testaSorgenteEntity.CondizionePagamento);
			entityDestinazione.SetDefaultPagamento(condPag);

			NumerazioneDocumento numerazioneDocumento = null;
			// The warehouse causal is applied only when one is set; a blank causal leaves the head
			// unchanged.
			if (!string.IsNullOrWhiteSpace(entityDestinazione.CausaleMagazzino))
			{
				CausaliMagazzino causaleMagazzino = Common.AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, entityDestinazione.CausaleMagazzino);
				entityDestinazione.SetCausaleMagazzinoTesta(causaleMagazzino, false);
			}

			((DocumentoVenditaEntity)entityDestinazione).Agente = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente;
			((DocumentoVenditaEntity)entityDestinazione).Agente2 = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente2;
			((DocumentoVenditaEntity)entityDestinazione).CapoArea1 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea1;
			((DocumentoVenditaEntity)entityDestinazione).CapoArea2 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea2;
			((DocumentoVenditaEntity)entityDestinazione).GestioneAgentiinTesta = ((DocumentoVenditaEntity)testaSorgenteEntity).GestioneAgentiinTesta;
			((DocumentoVenditaEntity)entityDestinazione).Impostazioni.IncludiClientiFidoBloccante = Entity.IncludiClienteFidoBloccato;

			// Loads this document's agent details into mDettaglioAgenti. CreaRigaDocumento reads
			// them, so this must run before the rows are created.
			CompilaDettaglioAgenti(entityDestinazione, documentMorphingEntity, rigaSimulazione);

			// The source comment is copied only when automatic comments are enabled.
			if (Entity.GeneraCommentoAutomatico)
			{
				entityDestinazione.Commento = testaSorgenteEntity.Commento;
			}

			// The competence date follows either the document date or the registration date,
			// according to the destination settings.
			if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
			{
				entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
			}
			else
			{
				entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
			}

			// With deferred VAT eligibility the VAT date is left untouched.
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

			CompilaCodaPA(entityDestinazione, ((DocumentoVenditaEntity)testaSorgenteEntity).CodaPA, rigaSimulazione);
			((DocumentoVenditaEntity)entityDestinazione).SezionaleIva = fatturazioneInterventiEntity.DatiModificabili[rowIndexCurrent].ClasseNumerazione;
			((DocumentoVenditaEntity)entityDestinazione).TipoDocumentoPrepagati = ((DocumentoVenditaEntity)testaSorgenteEntity).TipoDocumentoPrepagati;

			// The numbering is looked up with the values set above and applied to the head.
			numerazioneDocumento = Common.AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
			entityDestinazione.SetNumerazioneDocumento(numerazioneDocumento, true, false);

		}

		/// <summary>
		/// Builds one destination row from a source intervention row and its simulation
		/// counterpart. The base creates the row. Quantity, non-invoiced quantity, parcels,
		/// weights, volume and discount are then taken from the simulation row, which holds the
		/// used amounts. The method also transfers agent details, recalculates totals and, when the
		/// Analitica module is licensed, copies analytic movements.
		/// </summary>
		protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, Common.CriterioTrasformazioneInfo criterioTrasformazione)
		{
			RigaDocumentoOperativo rigaDest = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);

			// rigaSimulazione must be a RigaDocumentoFatturazioneDifferita, or this cast throws.
			rigaDest.Quantita = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).QtaUtilizzata;
			rigaDest.QuantitaNonFatturata = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).QtaUtilizzataNonFatturata;
			rigaDest.NumeroColli = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).NumeroColliTotale;
			rigaDest.PesoNetto = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).PesoNettoTotale;
			rigaDest.PesoLordo = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).PesoLordoTotale;
			rigaDest.Cubaggio = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).CubaggioTotale;
			rigaDest.ImportoSconto = ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).ImportoScontoTotale;

			// Source rows with a positive id keep their link to a parent row; all other rows get
			// -1.
			if (riga.IdRiga > 0)
			{
				rigaDest.RigaCollegata = riga.RigaCollegata;
			}
			else
			{
				rigaDest.RigaCollegata = -1;
			}

			// mRigheAccorpate is only ever set to true here, never back to false.
			if (((RigaDocumentoFatturazioneDifferita)rigaSimulazione).RigaAccorpata) mRigheAccorpate = true;

			// For warehouse movements the base quantity is recomputed from the used quantity; for
			// example, 3 units with factor 2.5 give 7.5 before rounding. The row is then recorded
			// as consolidated so it can be removed from the grid after saving.
			if (riga.TipoRiga == TipoRigaDocumento.MovimentoMagazzino || riga.TipoRiga == TipoRigaDocumento.MovimentoTemporaneoDiMagazzino)
			{
				rigaDest.FattoreConversione = riga.FattoreConversione;
				rigaDest.QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoFatturazioneDifferita)rigaSimulazione).QtaUtilizzata * riga.FattoreConversione);
				righeConsolidateDocumento.Add(((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdRigaElaborazione);
			}

			// Order matters: clone the source row's agent details into the destination, re-key
			// them to the destination row, then recompute their discounts and commissions before
			// the row totals.
			AssegnaDettagliAgenti((DocumentoVenditaEntity)entityDestinazione, riga.IdDocumento, riga.IdRiga);
			AggiornaIdRigaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDest);
			AggiornaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDest);

			// Row totals use the destination's exchange, settings, row VAT rate and agent details;
			// commission totals follow.
			entityDestinazione.CalcolaTotaliRiga(rigaDest, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDest.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
			((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliProvvigioniSconti(rigaDest, ((DocumentoVenditaEntity)entityDestinazione).DettaglioAgentiEDI);
			

			// Commessa analytic movement. Each source document's movement is read once per
			// IdDocumento and cached, and its expense lines (LinkIdRiga below zero) are kept
			// separately. The destination gets a single movement whose head is copied from the
			// first source. Each source line linked to this source row is added, re-linked to the
			// destination row id and number.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				if (((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovComManuale != 0)
				{
					if (!mIdDocToMovCom.ContainsKey(riga.IdDocumento))
					{
						mIdDocToMovCom.Add(riga.IdDocumento, mMovimentiAnaliticiComDataLayer.Read_Documento(((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovComManuale, TipoFamigliaDocumento.DocumentiSpesometroStimato));
					}
					if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
					{
						mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
					}

					MovimentoAnaliticoCom mov = entityDestinazione.GetMovimentoAnaliticoCom();
					if (mov == null)
					{
						mov = new MovimentoAnaliticoCom();
						EntityMapper.Copy(mIdDocToMovCom[riga.IdDocumento].Testa, mov.Testa, mPropertiesIgnoredCom);
						entityDestinazione.SetMovimentoAnaliticoCom(mov);
					}

					foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaDet in mIdDocToMovCom[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
					{
						RigaMovimentoAnaliticoComCollegatoEntity rigaCollegata = mov.Righe.CreateRow();
						EntityMapper.Copy(rigaDet,rigaCollegata, mPropertiesIgnoredComRighe);
						rigaCollegata.LinkIdRiga = rigaDest.IdRiga;
						rigaCollegata.LinkNrRiga  = rigaDest.NumeroRiga;
						rigaCollegata.DescrizioneLinkIdRiga = string.Format("Riga Nr. {0}", rigaCollegata.LinkNrRiga);
						mov.Righe.Add(rigaCollegata);
					}
				}
			}
			// Cost-centre movements take two shapes. With DettagliCdc, the detailed movement is
			// handled like the commessa one and the manual flag is also propagated. Otherwise the
			// source document's list of cost-centre movements is read once, and the movement
			// matching IdMovCdcManuale is copied as a new master with its lines.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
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

						MovimentoAnaliticoCdc mov = entityDestinazione.GetMovimentoAnaliticoCdc();
						if (mov == null)
						{
							mov = new MovimentoAnaliticoCdc();
							EntityMapper.Copy(mIdDocToMovCdcDettagli[riga.IdDocumento].Testa, mov.Testa, mPropertiesIgnoredCdcDettagli);
							entityDestinazione.SetMovimentoAnaliticoCdcDettagli(mov);
						}
						// If any source movement is manual, the shared destination movement
						// becomes manual and stays so.
						if (mIdDocToMovCdcDettagli[riga.IdDocumento].Testa.MovimentoManuale)
						{
							entityDestinazione.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale = true;
						}
						foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaDet in mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
						{
							RigaMovimentoAnaliticoCdcCollegatoEntity rigaCollegata = mov.Righe.CreateRow();
							EntityMapper.Copy(rigaDet, rigaCollegata, mPropertiesIgnoredCdcDettagliRighe);
							rigaCollegata.LinkIdRiga = rigaDest.IdRiga;
							rigaCollegata.LinkNrRiga = rigaDest.NumeroRiga;
							rigaCollegata.DescrizioneLinkIdRiga = string.Format("Riga Nr. {0}", rigaCollegata.LinkNrRiga);
							mov.Righe.Add(rigaCollegata);
						}
					}
				}
				else
				{
					if (((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovCdcManuale != 0)
					{
						if (!mIdDocToMovCdc.ContainsKey(riga.IdDocumento))
						{
							mIdDocToMovCdc.Add(riga.IdDocumento, mMovimentiAnaliticiCDCDataLayer.Read_Documento(riga.IdDocumento, TipoFamigliaDocumento.CicloAttivo, false));
						}
						ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mov = entityDestinazione.GetMovimentiAnaliticiCDC();
						if (mov == null)
						{
							mov = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(), new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
							entityDestinazione.SetMovimentiAnaliticiCDC(mov);
						}
						if (mIdDocToMovCdc[riga.IdDocumento] != null)
						{
							TestaMovimentoAnaliticoCdcCollegatoEntity testa = mIdDocToMovCdc[riga.IdDocumento].Master.Where(t => t.IdMovCDC == ((RigaDocumentoFatturazioneDifferita)rigaSimulazione).IdMovCdcManuale).FirstOrDefault();
							// The movement is copied only when it exists and its IdRigheDoc lists
							// no other row of the same source document already evaded into this
							// destination. A movement shared by several source rows is therefore
							// added once.
							if (testa != null && !entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(de => de.IdDocumentoCollegato == riga.IdDocumento && de.IdRigaDocumentoCollegato != riga.IdRiga).ToList().Exists(de => de.IdDocumentoCollegato == riga.IdDocumento && testa.IdRigheDoc.Contains(de.IdRigaDocumentoCollegato)))
							{
								// The new relation id is one past the highest present, or 1 when
								// there is none; masters 1 and 2 give 3. IdMovCDC -1 marks the
								// head and its lines as new, and IdRigheDoc points to this
								// destination row only.
								int relationIndex = mov.Master.Count() == 0 ? 1 : mov.Master.Max(t => t.IdRelation) + 1;
								TestaMovimentoAnaliticoCdcCollegatoEntity testaDest = mov.Master.CreateRow();
								EntityMapper.Copy(testa, testaDest, mPropertiesIgnoredCdc);
								testaDest.IdRelation = relationIndex;
								testaDest.IdMovCDC = -1;
								testaDest.IdRigheDoc = new List<int>() { rigaDest.IdRiga };
								mov.Master.Add(testaDest);

								// Lines are taken from the unfiltered slave so every line of the
								// chosen movement is found, whatever filter is active.
								foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaDet in mIdDocToMovCdc[riga.IdDocumento].UnfilteredSlave.Where(r => r.IdMovCDC == testa.IdMovCDC))
								{
									RigaMovimentoAnaliticoCdcCollegatoEntity rigaCollegata = new RigaMovimentoAnaliticoCdcCollegatoEntity();
									EntityMapper.Copy(rigaDet, rigaCollegata);
									rigaCollegata.IdRelation = relationIndex;
									rigaCollegata.IdMovCDC = -1;
									mov.UnfilteredSlave.Add(rigaCollegata);
								}
							}
						}
					}
				}
			}

			return rigaDest;
		}

		/// <summary>
		/// Loads the simulation rows of one destination document, identified by IdDocRelationInfo.
		/// Each row is joined with its source ATTDocRighe row and with article, warehouse, account,
		/// price-list and other lookup data. Each result row fills both a new source intervention
		/// row, added to testaSorgenteEntity, and a simulation row object; the two are then paired
		/// by position to build destination rows. Afterwards analytic expense rows are added and
		/// parent links updated. Returns the ids of the rows this document consumed.
		/// </summary>
		protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, Common.CriterioTrasformazioneInfo criterioTrasformazione)
		{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			sb.Remove(0, sb.Length);
			sb.AppendFormat("SELECT DISTINCT {0}.IdRigaElaborazione, IdRigaLink = {0}.IdRiga, NrRigaLink = {0}.NrRiga, {0}.TipoRiga, {0}.Descrizione, {0}.Qta As QtaUtilizzata, RigaAccorpata, {0}.ImportoSconto As ImportoScontoTotale, {0}.NrColli As NumeroColliTotale, ",documentMorphingEntity.Simulazione.Slave.TableName);
			sb.AppendFormat("{0}.PesoNetto As PesoNettoTotale, {0}.PesoLordo As PesoLordoTotale, {0}.Cubaggio as CubaggioTotale, ", documentMorphingEntity.Simulazione.Slave.TableName);
			sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
			sb.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
			// IsRigaDiMagazzino is 1 only when NoMagazzino is 0; a missing article (NULL) gives 0.
			sb.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT, CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
			sb.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
			sb.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
			sb.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
			sb.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
			sb.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
			sb.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
			sb.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
			sb.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
			sb.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
			sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoVarianti,0) as GestitoVarianti, ISNULL(MAGAnagraficaArticoli.NrVarianti,0) as NrVarianti, ");
			sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
			sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
			// An article counts as a bill of materials when a distinta head with its code exists.
			sb.Append("IsDistintaBase = CONVERT(BIT,CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END) , ");
			sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
			sb.Append("IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, MAGAnagraficaArticoli.CodLineaProdotto,");
			sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
			sb.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
			sb.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
			sb.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile,  STDAnagraficaClienti.CodUnitaBusiness, ");
			sb.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ");
			sb.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,"); 
			sb.Append("ISNULL(STDAnagraficaClienti.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
			sb.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
			// QtaNetta subtracts the source row's non-invoiced quantity from its quantity.
			sb.Append("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata, ");
			sb.AppendFormat("{0}.QtaNonFatturata As QtaUtilizzataNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ", documentMorphingEntity.Simulazione.Slave.TableName);
			sb.AppendFormat("ATTDocRighe.* FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
			// The LEFT JOIN keeps simulation rows even when no source row matches; their
			// ATTDocRighe columns are then NULL.
			sb.AppendFormat("LEFT JOIN ATTDocRighe ON {0}.IdDoc = ATTDocRighe.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRighe.IdRiga ", (documentMorphingEntity.Simulazione.Slave.TableName + " "));
			// Only the first and second movement details of each source row are joined, as
			// Dettaglio1 and Dettaglio2.
			sb.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
			sb.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
			sb.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
			sb.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
			sb.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
			sb.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
			sb.Append("LEFT JOIN STDPianoDeiConti ON ATTDocRighe.CodConto = STDPianoDeiConti.CodConto ");
			sb.Append("LEFT JOIN MAGAnagraficaArticoli ON ATTDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
			sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
			sb.Append("LEFT JOIN MAGParametriMatricole\tON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
			sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
			sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
			sb.Append("LEFT JOIN STDListinoTesta Listino ON ATTDocRighe.IdListino = Listino.IdListino ");
			sb.Append("LEFT JOIN STDAnagrafiche ON ATTDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
			sb.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica  = STDAnagraficaClienti.IdAnagrafica ");
			sb.Append("LEFT JOIN STDListinoTesta LF ON ATTDocRighe.IdListinoAcquisto = LF.IdListino ");
			sb.Append("LEFT JOIN STDPromozioneTesta ON ATTDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
			sb.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
			sb.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
			sb.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
			// Ordering by NrRiga fixes the sequence that the positional pairing below depends on.
			sb.AppendFormat("ORDER BY {0}.NrRiga ",documentMorphingEntity.Simulazione.Slave.TableName);

			DataTable dt = new DataTable();
			db.ExecuteRead(dt, sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

			List<RigaDocumentoFatturazioneDifferita> righeSimulazione = new List<RigaDocumentoFatturazioneDifferita>();
			foreach (DataRow rigaSim in dt.Rows)
			{
				RigaDocumentoIntervento rigaDocSorg = (RigaDocumentoIntervento) testaSorgenteEntity.GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();
				testaSorgenteEntity.GetRigheDocumento<RigaDocumentoIntervento>().Add(rigaDocSorg);
				// The row index passed here is the 1-based position in the result.
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaDocSorg, rigaSim, dt.Rows.IndexOf(rigaSim) + 1, mProprietaEscluse);
				RigaDocumentoFatturazioneDifferita rigaFatturazioneEnt = new RigaDocumentoFatturazioneDifferita();
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaFatturazioneEnt, rigaSim, dt.Rows.IndexOf(rigaSim) + 1, mProprietaEscluse);
				righeSimulazione.Add(rigaFatturazioneEnt);
			}

			List<int> righeConsolidateDocumento = new List<int>();
			int indice = 0;

			// Source rows and simulation rows are matched by index, so the two lists must share
			// order and length. IdRigaLink is passed as the processing row id.
			foreach (RigaDocumentoIntervento riga in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoIntervento>())
			{
				CreaRigaDocumento<R>(entityDestinazione, riga, righeSimulazione[indice], righeConsolidateDocumento, righeSimulazione[indice].IdRigaLink, criterioTrasformazione);

				indice++;
			}

			AggiungiRigheSpeseMovimentoAnalitico(entityDestinazione);

			// Once every row exists, rows pointing to a parent row get their link updated.
			foreach (RigaDocumentoIntervento rigaDoc in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoIntervento>().Where(a => a.RigaCollegata > 0))
			{
				AggiornaLinkPadre(entityDestinazione, rigaDoc);
			}

			return righeConsolidateDocumento;
		}

		/// <summary>
		/// Besides the base reset, agent details lose their document id so they are saved under the
		/// new document.
		/// </summary>
		protected override void AzzeraIdDocumento(DocumentoOperativoEntity entityDestinazione)
		{
			base.AzzeraIdDocumento(entityDestinazione);

			if (entityDestinazione.DettaglioAgentiEDI != null)
			{
				entityDestinazione.DettaglioAgentiEDI.ForEach(a => { a.IdDocumento = 0; });
			}
		}

		/// <summary>
		/// For recharge service orders destined to invoices or management documents, detratto rows
		/// are added before the base processing runs. A valid document without errors is saved
		/// unless only a check list was requested. With destination management on, the business
		/// name comes from the operational customer, and the save is skipped when that customer is
		/// not valid. A document that is invalid or has errors is recorded among those not created.
		/// </summary>
		protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento, DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, Common.CriterioTrasformazioneInfo criterioTrasformazione)
		{
			if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.OrdineServizioDaFatturareConRicarica ||
				Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.OrdineServizioInOmaggioConRicarica)
			{
				if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
					Entity.TipoDocumentoDestinazione == TipologiaDocumento.DocumentoGestionale)
				{
					InserisciRigheDetratto(entityDestinazione);
				}
			}

			base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);
			base.CreaTempTableDocNonCreati(documentMorphingEntity);
			if (entityDestinazione.IsValidated && !messageList.HasErrors)
			{
				if (!documentMorphingEntity.ListaControllo)
				{
					if (Entity.AbilitaGestioneDestini)
					{
						AnagraficaOperativa anaOp = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, entityDestinazione.IdAnagrafica);
						if (anaOp.IsValid)
						{
							SalvaDocumento<TestaSimulazioneDocumentoFatturazioneDifferita, RigaSimulazioneDocumentoFatturazioneDifferita>(documentoOperativoEngine, entityDestinazione, idRottura, anaOp.RagioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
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
				base.AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
			}
		}

		/// <summary>
		/// After the base save, the rows this document consumed join the overall consolidated list,
		/// which CancellaRefresh later removes from the grid.
		/// </summary>
		protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, Common.CriterioTrasformazioneInfo criterioTrasformazione)
		{
			base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);
			righeConsolidate.AddRange(righeConsolidateDocumento);
		}

		/// <summary>
		/// After generation, removes consumed rows from the temp tables and refreshes the grid. Ids
		/// are deduplicated and written as an SQL IN list, flushed in chunks once the text passes
		/// 3500 characters; for example, ids 10, 12, 10 give "(10,12)". Nothing happens when the
		/// list is empty. Finally RigheTrasformate is set true when no selection rows remain.
		/// </summary>
		protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
		{
			FatturazioneInterventiEntity dacEntity = documentMorphingEntity as FatturazioneInterventiEntity;
			StringBuilder sbWhereIn = new StringBuilder();

			DataDB db = DataDBFactory.DBCreate();

			foreach (int rigaConsolidataId in righeConsolidate.Distinct())
			{
				if (sbWhereIn.Length > 0)
				{
					sbWhereIn.Append(",");
				}
				else
				{
					sbWhereIn.Append("(");
				}
				sbWhereIn.Append(rigaConsolidataId);

				// Chunking keeps each IN list bounded; the new builder restarts the list with "("
				// at the next id.
				if (sbWhereIn.Length > 3500)
				{
					sbWhereIn.Append(")");
					EseguiDeleteConsolidati(documentMorphingEntity, sbWhereIn);
					sbWhereIn = new StringBuilder();
				}
			}
			if (righeConsolidate.Count > 0)
			{
				// Flushes the last partial chunk; it is empty when the final id closed a chunk.
				if (sbWhereIn.Length > 0)
				{
					sbWhereIn.Append(")");
					EseguiDeleteConsolidati(documentMorphingEntity, sbWhereIn);
				}

				base.Refresh(dacEntity.DocumentMorphing);
				resultEntity.Data.Add(dacEntity.DocumentMorphing);

				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ",dacEntity.TabellaSelezioni);
				DataTable dt = new DataTable();
				db.ExecuteRead(dt, sb.ToString());
				// An empty count result is treated like zero remaining rows, so everything counts
				// as transformed.
				if (dt.Rows.Count > 0)
				{
					if (DataTableHelper.GetField<int>(dt.Rows[0], "TotaleRighe") > 0)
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
		/// Deletes by IdRigaElaborazione in an order that keeps the joins valid. First go customers
		/// having any document with a listed row, then those documents, then the selection rows
		/// themselves. Deleting the selection rows first would leave the first two joins with
		/// nothing to match. A customer is removed even when only one of its documents had consumed
		/// rows.
		/// </summary>
		protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
		{
			FatturazioneInterventiEntity dacEntity = documentMorphingEntity as FatturazioneInterventiEntity;
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			sb.AppendFormat("DELETE Ana FROM {0} Ana ", dacEntity.DocumentMorphing.Master.TableName);
			sb.AppendFormat("INNER JOIN {0} T ON Ana.IdAnagrafica = T.IdAnagrafica ", dacEntity.DocumentMorphing.Slave.TableName);
			sb.AppendFormat("INNER JOIN {0} R ON T.IdDoc = R.IdDoc ", documentMorphingEntity.TabellaSelezioni);
			sb.Append("WHERE R.IdRigaElaborazione IN ");
			sb.Append(sqlWhereIn.ToString());
			db.ExecuteCommand(sb.ToString());
			sb.Clear();

			sb.AppendFormat("DELETE T FROM {0} T ", dacEntity.DocumentMorphing.Slave.TableName); 
			sb.AppendFormat("INNER JOIN {0} R ON T.IdDoc = R.IdDoc ", documentMorphingEntity.TabellaSelezioni);
			sb.Append("WHERE R.IdRigaElaborazione IN ");
			sb.Append(sqlWhereIn.ToString());
			db.ExecuteCommand(sb.ToString());
			sb.Clear();

			sb.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ",  documentMorphingEntity.TabellaSelezioni);
			sb.Append(sqlWhereIn.ToString());
			db.ExecuteCommand(sb.ToString());
		}

		/// <summary>
		/// Pushes the document ticks in the grid down to the selection rows before the base counts
		/// them.
		/// </summary>
		protected override MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
		{
			fatturazioneInterventiEntity = entity as FatturazioneInterventiEntity;
			PropagaSelezioneDocumenti(fatturazioneInterventiEntity);
			return base.CheckRigheSelezionate(entity);
		}

		/// <summary>
		/// After the base creates the exchange and settings, the company sales parameters for the
		/// destination type are applied. impostazioniDocumento must be ImpostazioniVendite, or the
		/// cast throws.
		/// </summary>
		protected override void CreaEdi(out Common.Cambio cambioDocumento, Operativi.Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
		{
			base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
			ParametriAziendaVendite paramVendite = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
			((ImpostazioniVendite)impostazioniDocumento).SetParametriVendite(tipoDocumento, paramVendite);
		}

		/// <summary>
		/// Creates the simulation row through the base, then sets the CONAI exemption and
		/// contribution from the data row and computes totals. A throwaway invoice or receipt
		/// entity, chosen by destination type, exists only to run the row-total calculation,
		/// without agent details.
		/// </summary>
		protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Common.Cambio cambioDocumento, Operativi.Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
		{
			DocumentoVenditaEntity entityDoc = null;
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
			{
				entityDoc = new FatturaEmessaEntity();
			}
			else 
			{
				entityDoc = new RicevutaFiscaleEntity();
			}
			
			RigaDocumentoOperativo rigaSim = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);

			AliquotaIva aliIva = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));
			((RigaDocumentoVendita)rigaSim).PercentualeEsenzioneConai = DataTableHelper.GetField<decimal>(dr, "PercEsenzConai");
			((RigaDocumentoVendita)rigaSim).ImportoContributoConaiTONEURO = DataTableHelper.GetField<decimal>(dr, "ImportoContributoConaiTONEURO");

			entityDoc.CalcolaTotaliRiga(rigaSim, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliIva, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

			return rigaSim;
		}

		/// <summary>
		/// Breaks every link to source documents in the evasion details of warehouse and accounting
		/// rows: ids and detail numbers are zeroed and the type becomes Nessuno.
		/// </summary>
		protected override void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
		{
			foreach (RigaDocumentoOperativo rigaDocumento in entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga == TipoRigaDocumento.MovimentoMagazzino || a.TipoRiga == TipoRigaDocumento.MovimentoContabile))
			{
				foreach(RigaDettaglioEvasioneCommon det in entityDestinazione.DettaglioEvasione.Where(a => a.IdRiga == rigaDocumento.IdRiga))
				{
					det.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
					det.IdDocumentoCollegato = 0;
					det.IdRigaDocumentoCollegato = 0;
					det.NrDettaglioDocumentoCollegato = 0;
					det.NrDettaglioMovimentazioneDocumentoCollegato = 0;
					det.NrDettaglioEvasioneDocumentoCollegato = 0;
				}
			}
		}

		/// <summary>
		/// Reads the source document's PA tail by IdDoc into codaPAEntity. It then copies the four
		/// groups of reference type, date, number and commessa/convention, plus the recipient code
		/// and PA document type.
		/// </summary>
		private void CompilaCodaPA(DocumentoOperativoEntity entityDestinazione, CodaPA codaPAEntity, DataRow rigaSimulazione)
		{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			sb.Append("SELECT * FROM ATTDocPA ");
			sb.Append("WHERE IdDoc = @IdDoc");

			DataParameters prms = new DataParameters();
			prms.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
			db.ExecuteRead(codaPAEntity, sb.ToString(), prms);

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
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.TipoDocumentoPA = codaPAEntity.TipoDocumentoPA;
		}

		/// <summary>
		/// Clones the loaded agent details of one source row (idDoc, idRiga) and adds them to the
		/// destination, so later changes on the destination leave mDettaglioAgenti untouched.
		/// mDettaglioAgenti must already be loaded.
		/// </summary>
		private void AssegnaDettagliAgenti(DocumentoVenditaEntity entityDestinazione, int idDoc, int idRiga)
		{
			List<RigaDettaglioAgenti> listDettaglioAgenti = new List<RigaDettaglioAgenti>();
			// ToList takes a snapshot, so cloning cannot disturb the enumeration.
			foreach (RigaDettaglioAgenti rig in mDettaglioAgenti.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList())
			{
				RigaDettaglioAgenti det = rig.Clone() as RigaDettaglioAgenti;
				listDettaglioAgenti.Add(det);
			}
			entityDestinazione.AddDettaglioAgenti(listDettaglioAgenti);
		}

		/// <summary>
		/// Re-keys agent details that still carry a source document and row so they point to the
		/// destination row. The destination row's evasion details give the distinct source links.
		/// Agent rows matching a link's document and row receive the destination document id, row
		/// id and row number. Example: destination row 7 evades source document 120 row 4, so the
		/// agent row for 120/4 moves to row 7.
		/// </summary>
		private void AggiornaIdRigaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
		{
			if (entityDestinazione.DettaglioAgentiEDI.Count > 0)
			{
				var query = from rigaEvasa in ((DocumentoVenditaEntity)entityDestinazione).DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
						    where rigaEvasa.IdRiga == riga.IdRiga
						    select new
						    {
						    	TipoDocumentoCollegato = rigaEvasa.TipoDocumentoCollegato,
                                IdDocumentoCollegato = rigaEvasa.IdDocumentoCollegato,
                                IdRigaDocumentoCollegata = rigaEvasa.IdRigaDocumentoCollegato
						    };
				// Distinct on the anonymous type compares field values, so repeated evasion
				// details of one source row produce a single link.
				var queryRigheEvaseUniche = from rigaEvasa in query.Distinct().ToList()
											select new DocumentiCollegati
											{
												TipoDocumentoCollegato = rigaEvasa.TipoDocumentoCollegato,
                                                IdDocumentoCollegato = rigaEvasa.IdDocumentoCollegato,
                                                IdRigaDocumentoCollegato = rigaEvasa.IdRigaDocumentoCollegata
											};
				var result = from rigaEvasa in queryRigheEvaseUniche
							 join rigaAgenti in ((DocumentoVenditaEntity)entityDestinazione).DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>()
							 on rigaEvasa.IdDocumentoCollegato equals rigaAgenti.IdDocumento
							 where rigaEvasa.IdRigaDocumentoCollegato == rigaAgenti.IdRiga
							 select rigaAgenti;
				foreach (RigaDettaglioAgenti rigaAgenti in result)
				{
					rigaAgenti.IdDocumento = riga.IdDocumento;
					rigaAgenti.IdRiga = riga.IdRiga;
					rigaAgenti.NumeroRiga = riga.NumeroRiga;
				}
			}
		}
		/// <summary>
		/// Recomputes discount and commission for the agent rows now tied to the destination row.
		/// Inputs are the row's quantity and unit value, the customer discount, the taxable amounts
		/// and the CONAI amounts.
		/// </summary>
		private void AggiornaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
		{
			foreach (RigaDettaglioAgenti rigaAgenti in ((DocumentoVenditaEntity)entityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga))
			{
				rigaAgenti.CalcolaSconto(entityDestinazione.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)entityDestinazione).CalcolaScontoRigaCliente(riga, entityDestinazione.CambioDocumentoEDI, true, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario));
				rigaAgenti.CalcolaProvvigione(entityDestinazione.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
			}
		}

		/// <summary>
		/// Loads agent details, with the agent's business name, for every row of the simulation
		/// document identified by IdDocRelationInfo. NrRiga carries the linked source row id.
		/// </summary>
		private void CompilaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
		{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			sb.Remove(0, sb.Length);
			sb.AppendFormat("SELECT ATTDocRigheAgenti.*, STDAnagrafiche.RagioneSociale, {0}.IdRigaLinkDoc AS NrRiga FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
			sb.AppendFormat("INNER JOIN ATTDocRigheAgenti ON {0}.IdDoc = ATTDocRigheAgenti.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRigheAgenti.IdRiga ",(documentMorphingEntity.Simulazione.Slave.TableName + " "));
			sb.AppendFormat("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
			sb.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

			mDettaglioAgenti = db.ExecuteRead<List<RigaDettaglioAgenti>>(sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
		}

		/// <summary>
		/// Resets IsSelected on every selection row, then sets it on rows whose document is ticked
		/// in the slave table, so selection works per document rather than per row.
		/// </summary>
		private void PropagaSelezioneDocumenti(FatturazioneInterventiEntity entity)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("UPDATE {0} ", entity.TabellaSelezioni);
			sb.AppendFormat("SET {0}.IsSelected = 0 ", entity.TabellaSelezioni);

			db.ExecuteCommand(sb.ToString());

			sb.AppendFormat("UPDATE {0} ", entity.TabellaSelezioni);
			sb.AppendFormat("SET {0}.IsSelected = 1 ", entity.TabellaSelezioni);
			sb.AppendFormat("FROM {0} ", entity.TabellaSelezioni);
			sb.AppendFormat("INNER JOIN {0} ", entity.DocumentMorphing.Slave.TableName);
			sb.AppendFormat("ON {0}.IdDoc = {1}.IdDoc ", entity.TabellaSelezioni, entity.DocumentMorphing.Slave.TableName);
			sb.AppendFormat("WHERE {0}.IsSelected = 1 ", entity.DocumentMorphing.Slave.TableName);

			db.ExecuteCommand(sb.ToString());
		}

		/// <summary>
		/// Variant used when reopening. It runs the full version into a scratch result and rebuilds
		/// DatiModificabili from the serialized form; the as-cast yields null if that data is not a
		/// list.
		/// </summary>
		private void ImpostaDatiTrasporto(string tempTable, FatturazioneInterventiEntity fatturazioneInterventiEntity)
		{
			ResultEntity resultEntity = new ResultEntity();
			ImpostaDatiTrasporto(tempTable, resultEntity, fatturazioneInterventiEntity);
			fatturazioneInterventiEntity.DatiModificabili = SerializeHelper.DataContractDeserialize(resultEntity.Data.Get<string>("DatiCreazioneDocumentoFatturazione")) as List<DocumentMorphingDatiModificabili>;
		}

		/// <summary>
		/// Builds the editable data of each simulation document and returns them serialized in the
		/// result and as a list on the entity. Every entry gets the destination property and the
		/// entity dates. Numbering class: the destination class when given. Otherwise the
		/// property's sezionale, replaced by the customer's when valid and non-blank, then by the
		/// document's own SezionaleIva when the criterion's insert list names it and it is
		/// non-blank. Example: property "A", customer "B", blank document gives "B".
		/// </summary>
		private void ImpostaDatiTrasporto(string tempTable, ResultEntity resultEntity, FatturazioneInterventiEntity fatturazioneInterventiEntity)
		{
			List<DocumentMorphingDatiModificabili> listDatiModificabili = base.LeggiDatiModificabili<DocumentMorphingDatiModificabili>(tempTable, fatturazioneInterventiEntity);
			ProprietaDocumentoOperativo infoProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor,  TipoFamigliaDocumento.CicloAttivo, fatturazioneInterventiEntity.ProprietaDestinazione);

			foreach (DocumentMorphingDatiModificabili datiModificabiliModel in listDatiModificabili)
			{
				string classeNumerazioneTemp = infoProprieta.SezionaleIva;
				datiModificabiliModel.Proprieta = fatturazioneInterventiEntity.ProprietaDestinazione;

				if (!string.IsNullOrWhiteSpace(fatturazioneInterventiEntity.ClasseNumerazioneDestinazione))
				{
					datiModificabiliModel.ClasseNumerazione = fatturazioneInterventiEntity.ClasseNumerazioneDestinazione;
				}
				else
				{
					AnagraficaOperativa anagOp = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, datiModificabiliModel.IdAnagrafica);
					if (anagOp.IsValid)
					{
						classeNumerazioneTemp = !string.IsNullOrWhiteSpace(anagOp.SezionaleIva) ? anagOp.SezionaleIva : classeNumerazioneTemp;
					}
					// The document's own SezionaleIva counts only when the criterion's InsertInto
					// list for the source document mentions it.
					if (UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.InsertInto, TipoTabellaCriterio.DocumentoPartenza).Contains("SezionaleIva"))
					{
						classeNumerazioneTemp = !string.IsNullOrWhiteSpace(datiModificabiliModel.SezionaleIva) ? datiModificabiliModel.SezionaleIva : classeNumerazioneTemp;
					}

					datiModificabiliModel.ClasseNumerazione = classeNumerazioneTemp;
				}

				datiModificabiliModel.DataDocumento = fatturazioneInterventiEntity.DataDocumento;
				datiModificabiliModel.DataRegistrazione = fatturazioneInterventiEntity.DataRegistrazione;

			}

			resultEntity.Data.Add("DatiCreazioneDocumentoFatturazione", SerializeHelper.DataContractSerialize(listDatiModificabili, false));
			fatturazioneInterventiEntity.DatiModificabili = listDatiModificabili;
		}

		/// <summary>
		/// Requests detratto rows for this document's prepaid services. When none come back,
		/// existing rows are kept. Otherwise old detratto rows are removed and each valid result is
		/// added after the current last row, with totals computed. Numbers start at the last row
		/// number plus one and advance even for invalid results; with last row 40, results valid,
		/// invalid, valid give rows 41 and 43.
		/// </summary>
		protected void InserisciRigheDetratto(DocumentoOperativoEntity entityDestinazione)
		{
			GeneraRigheDetrattoParamEntity paramEnt = ((DocumentoVenditaEntity)entityDestinazione).GeneraParametriDetratto();

			RigheDetrattoResult resultDetratto = AlbeTorVendite.GetRigheDetratto(this.AlbeTor, paramEnt);

			if (resultDetratto.RigheDetratto.Count > 0)
			{
				//Cancellare tutte le righe fittizie del servizio di detratto che non saranno 
				//più presenti dopo la chiamata al metodo GetRigheDetratto
				((DocumentoVenditaEntity)entityDestinazione).EliminaRigheDetratto();

				RigaDocumentoVendita rigaDoc = null;
				// The number is read after the old detratto rows are removed, so new rows follow
				// the remaining last row.
				int numeroRigaDett = entityDestinazione.GetRigheDocumento<RigaDocumentoVendita>().Last().NumeroRiga + 1;
				for (int i = 0; i <= resultDetratto.RigheDetratto.Count - 1; i++)
				{
					if (resultDetratto.RigheDetratto[i].IsValid)
					{
						rigaDoc = (RigaDocumentoVendita)entityDestinazione.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
						rigaDoc.IsServizioDetratto = true;
						entityDestinazione.GetRigheDocumento<RigaDocumentoVendita>().Add(rigaDoc, numeroRigaDett);
						
						((DocumentoVenditaEntity)entityDestinazione).SetRigaDocumento(rigaDoc, resultDetratto.RigheDetratto[i]);
						((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliRiga(rigaDoc, entityDestinazione.CambioDocumentoEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDoc.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.TipoScontoListino, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.ScontoAValoreUnitario);
					}
					numeroRigaDett += 1;
				}
			}
		}

		#endregion
	}
}
