/*
 * Turns supplier offer requests into supplier orders through a wizard built on
 * DocumentMorphingEngine. EseguiRefresh runs the PASDocumentMorphing procedure into temporary
 * tables of candidate rows, and CheckEntity validates the user's selection. Simulazione builds the
 * preview and fills the per-document editable data (DatiModificabili). Esito then generates the
 * orders. During generation, the base class calls CompilaTestaDestinazione,
 * CompilaRigheDestinazione and CreaRigaDocumento for each order, then saves it through
 * ElaboraDocumento and SalvaDocumento, while CancellaRefresh removes the consumed rows from the
 * selection table. The shared state is mTrasformazioneOfferteEntity, which each wizard step
 * reassigns from its argument, and mResult, which each step rebuilds from its base call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	public class TrasformazioneRichiesteOfferteEngine : DocumentMorphingEngine
	{
		/// <summary>
		/// Typed copy of the wizard entity that every step reassigns from its argument.
		/// CompilaTestaDestinazione reads its DatiModificabili, which Simulazione fills, so
		/// Simulazione must run before generation.
		/// </summary>
		private TrasformazioneRichiesteOfferteEntity mTrasformazioneOfferteEntity;
        /// <summary>
        /// Copied into each row's UnitaBusiness in CreaRigaDocumento when the accounting module is
        /// licensed.
        /// </summary>
        private string mLineaBusiness;

        #region Construction

        protected TrasformazioneRichiesteOfferteEngine(string itemName) : base(itemName)
		{
		}
        #endregion

        /// <summary>
        /// Typed view of the base class's mEntity; it yields null if that entity is of another
        /// type.
        /// </summary>
        private TrasformazioneRichiesteOfferteEntity Entity => mEntity as TrasformazioneRichiesteOfferteEntity;

        /// <summary>
        /// Legge l'entity passata nel metodo esecuzione dello Storage e la restituisce allo storage per cancellarla
        /// </summary>
        /// <returns></returns>
        protected override AbstractWizardEntity Read()
		{
			// Caches the entity and adjusts two flags on it before the wizard storage receives it
			// back.
			mTrasformazioneOfferteEntity = base.Read() as TrasformazioneRichiesteOfferteEntity;
            mTrasformazioneOfferteEntity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            // Forced to false, so this transformation never includes suppliers or customers whose
            // credit is blocked, whatever value the entity arrived with.
            mTrasformazioneOfferteEntity.IncludiClienteFidoBloccato = false;
			return mTrasformazioneOfferteEntity;
		}

		/// <summary>
		/// Esegue la simulazione
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		protected override ResultEntity Simulazione(AbstractWizardEntity entity)
		{
            mResult = base.Simulazione(entity);
            mTrasformazioneOfferteEntity = entity as TrasformazioneRichiesteOfferteEntity;

            // Fills mResult with the simulation temp tables, using purchase settings and
            // supplier-order rows as the types for the preview header, the rows and the settings.
            EseguiSimulazione<TestaSimulazioneTrasformazioneRichiesteOfferte, RigaSimulazioneTrasformazioneRichiesteOfferte, ImpostazioniAcquisto, RigaDocumentoOrdineAFornitore>(mResult, Entity.CriteriTrasformazioneInfoList);

            // The master table of the "Simulazione" pair holds one row per document to create; its
            // name drives the editable-data step below.
            TempTable1N tableSimulazione = mResult.Data.Get<TempTable1N>("Simulazione");
            // Fills DatiModificabili on the entity and stores a serialized copy in mResult.
            // CompilaTestaDestinazione later indexes that list by IdDocRelationInfo.
            ImpostaDatiTrasporto(tableSimulazione.Master.TableName, mResult, mTrasformazioneOfferteEntity);

            return mResult;
		}

        /// <summary>
        /// Esegue il refresh
        /// </summary>
        /// <param name="currentState"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            // mParameters is filled by the base refresh first; the lines below add, override and
            // remove entries on top of it.
            mResult = base.EseguiRefresh(currentState, entity);
            mTrasformazioneOfferteEntity = entity as TrasformazioneRichiesteOfferteEntity;

            String proprieta = String.Empty;
            proprieta = Entity.ProprietaDestinazione;
            // The destination property supplies both the default numbering class shown to the user
            // and the value-closure flag passed to the procedure.
            ProprietaDocumentoAcquisto proprietaDoc = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, proprieta);
            mResult.Data.Add("ClasseNumerazioneDefault", proprietaDoc.ClasseOrdine);
            mParameters.Add(new DataParameter("@ChiusuraAValore", DataType.Boolean, proprietaDoc.ChiusuraAValore));

            // codici
            List<String> listaCodici;
            // Turns the article From/To filter into the two bounds passed to the procedure,
            // checked against MAGAnagraficaArticoli.CodArt with the ArticoloDa field length. Index
            // 0 is used as the lower bound and index 1 as the upper bound.
            listaCodici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mTrasformazioneOfferteEntity.ArticoloDa,
                                        mTrasformazioneOfferteEntity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"),
                                        true, "MAGAnagraficaArticoli", "CodArt");
            // When the list is empty, no article range parameters are added, and the procedure
            // gets whatever the base refresh supplied.
            if (listaCodici.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, listaCodici[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, listaCodici[1]));
            }

            // numerazioni
            List<String> listaNumeri;
            // Does the same for the document number range, against ATTDocTeste.NumeroDocumento.
            listaNumeri = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mTrasformazioneOfferteEntity.NumeroDocumentoDa,
                                        mTrasformazioneOfferteEntity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"),
                                        true, "ATTDocTeste", "NumeroDocumento");
            if (listaNumeri.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, listaNumeri[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, listaNumeri[1]));
            }

            // These options of the shared morphing procedure belong to other transformations and
            // are switched off or blanked for offer requests.
            mParameters.Add(new DataParameter("@Bollettario", DataType.String, String.Empty));
            mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraArticoliDisponibili", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraMateriePrimeDisponibiliTerzista", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ReperisciFornitoriDaProdottiFornitori", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@TipoDocumentoDestinazione2", DataType.Int, TipologiaDocumento.Nessuno));
            mParameters.Add(new DataParameter("@TipoDocumentoDestinazione3", DataType.Int, TipologiaDocumento.Nessuno));
            mParameters.Add(new DataParameter("@RepartoRDA", DataType.String, String.Empty));
            mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
            mParameters.Add(new DataParameter("@Commessa", DataType.String, mTrasformazioneOfferteEntity.Commessa));
            mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, mTrasformazioneOfferteEntity.Sottocommessa));

            // Parameters about agents, area managers and the registry type are dropped because
            // supplier offer requests are not filtered by them.
            mParameters.Remove(mParameters.FindByName("Agente"));
            mParameters.Remove(mParameters.FindByName("TipoAnagrafica"));
            mParameters.Remove(mParameters.FindByName("Agente2"));
            mParameters.Remove(mParameters.FindByName("CapoArea1"));
            mParameters.Remove(mParameters.FindByName("CapoArea2"));

            string[] sortExpressions = null;
            // There are three sort strings, one for each table named below, in the same order.
            // Ordinamento 0 groups the first table by article and warehouse; any other value sorts
            // it by document date and number first.
            if (mTrasformazioneOfferteEntity.Ordinamento == 0)
            {
                sortExpressions = new string[] { "CodArt, Deposito, DataPresuntaConsegna DESC, DataDocumento, NumeroDocumento", "RagioneSociale", "DataDocumento, NumeroDocumento" };
            }
            else
            {
                sortExpressions = new string[] { "DataDocumento, NumeroDocumento, CodArt, Deposito, DataPresuntaConsegna DESC", "RagioneSociale", "DataDocumento, NumeroDocumento" };
            }

            String[] tablenames = { "DocumentMorphingDocumenti", "DocumentMorphingMaster", "DocumentMorphingSlave" };

            // All three tables use the same row type. Only the first table (the selection grid) is
            // published to the result and to the entity.
            TempTable[] tables = CreateTempTableSP<RigaDocumentoTrasformazioneRichiesteOfferteSelezione, RigaDocumentoTrasformazioneRichiesteOfferteSelezione, RigaDocumentoTrasformazioneRichiesteOfferteSelezione>(tablenames, "PASDocumentMorphing", mParameters, sortExpressions);

            mResult.Data.Add(tables[0]);

            mResult.Data.Add("TabellaSelezioni", tables[0].TableName);

            //Creo la tabella gestione dettagli movimentazione
            StringBuilder sb = new StringBuilder();
            // The WHERE 1=0 clause below gives an empty table that has the structure of
            // PASDocDettaglioMovimentazione plus the extra lot, serial and link columns. The user
            // fills it later with movement details.
            sb.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sb.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");
            // The ten text, five number, five date and ten flag attribute columns exist only when
            // the company enables detail attributes. Code reading this table must not assume they
            // are present.
            if (AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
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
            sb.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            TempTable dettagliMovimentazione = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sb.ToString());
            mResult.Data.Add(dettagliMovimentazione);

            // These three assignments are what CheckChiusuraAValore and CancellaRefresh later
            // read, through TabellaSelezioni and DocumentMorphingDocumenti.
            mTrasformazioneOfferteEntity.DocumentMorphingDocumenti = tables[0];
            mTrasformazioneOfferteEntity.TabellaSelezioni = tables[0].TableName;
            mTrasformazioneOfferteEntity.TabellaDettagliMovimentazione = dettagliMovimentazione;

            // With no candidate rows, the wizard returns an error and sends the user back to the
            // "Filtri" state.
            if (tables[0].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", "Filtri");
            }
            return mResult;
        }

		/// <summary>
		/// Esegue il check dei dati inseriti
		/// </summary>
		/// <param name="messageList"></param>
		/// <param name="operation"></param>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
            // The value-closure check runs only when the user moves forward from the "Selezione"
            // state. Its single message is added after whatever the base check produced.
            base.CheckEntity(messageList, operation);

            if (Entity.CurrentState == "Selezione" && operation == WizardOperation.NextState)
            {
                MessageItem messageItem = CheckChiusuraAValore();
                if (messageItem != null)
                {
                    messageList.Add(messageItem);
                }
            }
        }

		/// <summary>
		/// Esegue il controllo finale e procede con il salvataggio dei documenti creati
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		protected override ResultEntity Esito(AbstractWizardEntity entity)
		{
			// The base step prepares mResult. The entity is then recached, because generation
			// reads DatiModificabili from it.
			mResult = base.Esito(entity);
		    mTrasformazioneOfferteEntity = entity as TrasformazioneRichiesteOfferteEntity;

            // Source documents are supplier offer requests and destinations are supplier orders,
            // saved through DocumentoAcquistoEngine. The base loop calls back into the compile,
            // create and save overrides below.
            GeneraDocumenti<RichiestaDiOffertaFornitoreEntity, OrdineAFornitoreEntity, RigaDocumentoOrdineAFornitore, CodaDocumentoAcquisto, DocumentoAcquistoEngine>(mTrasformazioneOfferteEntity, mResult, Entity.CriteriTrasformazioneInfoList);

			return mResult;
		}

		/// <summary>
		/// Funzione che compila la testa del documento
		/// </summary>
		/// <param name="entityDestinazione">sarebbe il documento di acquisto</param>
		/// <param name="testaSorgenteEntity">richiesta di offerta fornitore</param>
		/// <param name="documentMorphingEntity">entity della trasformazione</param>
		/// <param name="rigaSimulazione">riga temporanea fatta dalla sp PASDocumentmorphing con i dati della richiesta fornitore</param>
		/// <param name="criterioTraformazione"></param>
        protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
		{
            // Loads the full source header from PASDocTeste into testaSorgenteEntity, keyed by the
            // IdDoc of the simulation row.
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            sb.Append("SELECT * FROM PASDocTeste ");
            sb.Append("WHERE IdDoc = @IdDoc");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));

            dataDB.ExecuteRead(testaSorgenteEntity, sb.ToString(), parameters);

            // IdDocRelationInfo counts from 1, while DatiModificabili is a zero-based list. For
            // example, simulation document 3 reads DatiModificabili[2].
            int idDocRelationInfo = rigaSimulazione.GetField<int>("IdDocRelationInfo") - 1;
            // Document date, property and registration date are set before the base compile, and
            // the property also loads its settings. The fields set afterwards override what the
            // base compile wrote.
            entityDestinazione.DataDocumento = mTrasformazioneOfferteEntity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityDestinazione.DataRegistrazione = mTrasformazioneOfferteEntity.DataRegistrazione;
            entityDestinazione.CodiceProprieta = mTrasformazioneOfferteEntity.DatiModificabili[idDocRelationInfo].Proprieta;
            entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, entityDestinazione.CodiceProprieta), true);
            entityDestinazione.SetCastellettoIva(entityDestinazione.CastellettoIvaEDI);

            base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

            // The source warehouse reason and warehouse replace the base values only when they are
            // not blank.
            if (!String.IsNullOrWhiteSpace(testaSorgenteEntity.CausaleMagazzino))
            {
                entityDestinazione.CausaleMagazzino = testaSorgenteEntity.CausaleMagazzino;
                CausaliMagazzino causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, entityDestinazione.CausaleMagazzino);
                entityDestinazione.SetCausaleMagazzinoTesta(causaliMagazzino, false);
            }
            if (!String.IsNullOrWhiteSpace(testaSorgenteEntity.Deposito))
            {
                entityDestinazione.Deposito = testaSorgenteEntity.Deposito;
            }

            // The automatic comment uses the application date, formatted for the current user.
            if (Entity.GeneraCommentoAutomatico)
            {
                entityDestinazione.Commento = "Picking List del: " + UserContext.Current.DataApplicazione.ToString(formatInfo);
            }

            // Competence date comes from the document date or the registration date, as the
            // destination settings choose. The VAT date follows the same rule, but only when VAT
            // is not deferred; for deferred VAT it keeps its previous value.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            }
            else
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
            }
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

            // Predisposizione Numerazione
            OrdineAFornitoreEntity entityOrdine = entityDestinazione as OrdineAFornitoreEntity;
            // The numbering class comes from the per-document editable data. Numbering is then
            // looked up from the document type, registration date, family, register and numbering
            // code, so those must already be set at this point.
            entityOrdine.ClasseOrdine = mTrasformazioneOfferteEntity.DatiModificabili[idDocRelationInfo].ClasseNumerazione;
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
            entityDestinazione.SetNumerazioneDocumento(numerazione, true, false);
		}

		/// <summary>
		/// Funzione che compila le righe del documento
		/// </summary>
		/// <param name="documentMorphingEntity"></param>
		/// <param name="entityDestinazione"></param>
		/// <param name="testaSorgenteEntity"></param>
		/// <param name="idDocRelationInfo"></param>
		/// <param name="criterioTrasformazione"></param>
		/// <returns></returns>
        protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
		{
            // One query returns each simulation slave row of this document. Each row is joined to
            // its source PASDocRighe line, the first two warehouse details, warehouse reasons,
            // warehouses, article, lot and serial parameters, price list, promotion, job, family
            // and supplier-article data. The supplier-article row is matched on the master's
            // IdAnagrafica.
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            sb.Remove(0, sb.Length);

            sb.Append("SELECT DISTINCT ");
            sb.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
            sb.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
            sb.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");
            sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            sb.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT,CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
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
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sb.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            sb.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
            sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
            sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            sb.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
            sb.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
            sb.Append("MAGAnagraficaArticoli.TipoAcquisizione, MAGAnagraficaArticoli.CodLineaProdotto, STDAnagraficaClienti.CodUnitaBusiness, ");
            sb.Append("convert(money,0) As PercEsenzConai, convert(bit,0) AS FlagSoggettoConaiAnagrafico,");
            sb.Append("convert(money,0) As ImportoContributoConaiTONEURO, ");
            sb.Append("convert(money,0) As ImportoConai, convert(money,0) As ImportoConaiVB, convert(decimal(19,8),0) As qtaConai, ");
            sb.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ");
            sb.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            // QtaNetta is the source quantity minus the unbilled quantity. QtaUtilizzata and
            // QtaUtilizzataNonFatturata are the quantities chosen in the simulation, which
            // CreaRigaDocumento copies to the new row.
            sb.Append("QtaNetta = PASDocRighe.Qta - PASDocRighe.QtaNonFatturata,  T.QtaNonFatturata As QtaUtilizzataNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ");
            sb.Append("ISNULL(MAGArticoliFornitori.GestisciMultipli,0) as GestisciMultipli, ");
            sb.Append("PASDocRighe.* ");
            sb.AppendFormat("FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
            sb.Append("LEFT JOIN PASDocRighe ON T.IdDoc = PASDocRighe.IdDoc AND T.IdRigaLinkDoc = PASDocRighe.IdRiga ");
            sb.AppendFormat("LEFT JOIN {0} MS ON T.IdDocRelationInfo = MS.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName);
            sb.Append("LEFT JOIN PASDocDettaglioRighe Dettaglio1 ON (PASDocRighe.IdDoc = Dettaglio1.IdDoc AND PASDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
            sb.Append("LEFT JOIN PASDocDettaglioRighe Dettaglio2 ON (PASDocRighe.IdDoc = Dettaglio2.IdDoc AND PASDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
            sb.Append("LEFT JOIN STDPianoDeiConti ON PASDocRighe.CodConto = STDPianoDeiConti.CodConto ");
            sb.Append("LEFT JOIN MAGAnagraficaArticoli ON PASDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
            sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole\tON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            sb.Append("LEFT JOIN STDListinoTesta Listino ON PASDocRighe.IdListino = Listino.IdListino ");
            sb.Append("LEFT JOIN STDPromozioneTesta ON PASDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
            sb.Append("LEFT JOIN ANACommesse ON PASDocRighe.CodCommessa = ANACommesse.CodCommessa ");
            sb.Append("LEFT JOIN STDAnagraficaClienti ON ANACommesse.IdCliente = STDAnagraficaClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
            sb.Append("LEFT JOIN MAGArticoliFornitori ON MAGAnagraficaArticoli.CodArt = MAGArticoliFornitori.CodArt AND MS.IdAnagrafica = MAGArticoliFornitori.IdAnagrafica ");
            sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo ");
            // Ordering by NrRiga keeps the source rows and the transformation rows in the same
            // order, which the positional pairing below relies on.
            sb.Append("ORDER BY T.NrRiga ");

            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

            List<RigaDocumentoTrasformazione> righeTrasformazioneTemp = new List<RigaDocumentoTrasformazione>();
            // Each result row is loaded twice: into a new offer-request row appended to the source
            // entity, and into a RigaDocumentoTrasformazione that carries the simulation
            // quantities and IdRigaElaborazione. Both get the one-based row position, and
            // properties listed in mProprietaEscluse are skipped.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                var rigaRichiestaTemp = (RigaDocumentoRichiestaDiOffertaFornitore)testaSorgenteEntity.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>().CreateRow();
                testaSorgenteEntity.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>().Add(rigaRichiestaTemp);
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaRichiestaTemp, dataRow, dataTable.Rows.IndexOf(dataRow) + 1, mProprietaEscluse);

                RigaDocumentoTrasformazione rigaTrasformazntemp = new RigaDocumentoTrasformazione();
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaTrasformazntemp, dataRow, dataTable.Rows.IndexOf(dataRow) + 1, mProprietaEscluse);
                righeTrasformazioneTemp.Add(rigaTrasformazntemp);
            }

            // Collects the IdRigaElaborazione of each row that is consumed. The list is returned
            // to the base loop, which passes it to SalvaDocumento and CancellaRefresh.
            List<int> righeConsolidateOriginali = new List<int>();

            int count = 0;
            // Pairs the i-th source row with the i-th transformation row by position. If the
            // source entity held rows before this loop, the positions would not line up.
            foreach (var riga in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>())
            {
                CreaRigaDocumento<R>(entityDestinazione, riga, righeTrasformazioneTemp[count], righeConsolidateOriginali, righeTrasformazioneTemp[count].IdRigaLink, criterioTrasformazione);
                count++;
            }
            return righeConsolidateOriginali;
        }

		/// <summary>
		/// Crea la riga documento
		/// </summary>
		/// <param name="entityDestinazione"></param>
		/// <param name="riga"></param>
		/// <param name="rigaSimulazione"></param>
		/// <param name="righeConsolidateDocumento"></param>
		/// <param name="idRigaElaborazione"></param>
		/// <param name="criterioTrasformazione"></param>
		/// <returns></returns>
		protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
		{
            // The base builds the destination row. The quantities are then replaced with those
            // chosen in the simulation, instead of the source quantities.
            var righeBase = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);

            righeBase.Quantita = ((RigaDocumentoTrasformazione)rigaSimulazione).QtaUtilizzata;
            righeBase.QuantitaNonFatturata = ((RigaDocumentoTrasformazione)rigaSimulazione).QtaUtilizzataNonFatturata;

            // Only article and variant rows get a conversion factor and a base quantity, and only
            // they are recorded as consumed. For example, 3 used with factor 12 gives base
            // quantity 36, after ArrotondaQuantita rounding.
            if ((riga).TipoRiga == TipoRigaDocumento.Articolo || (riga).TipoRiga == TipoRigaDocumento.Variante)
            {
                (righeBase).FattoreConversione = (riga).FattoreConversione;
                (righeBase).QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoTrasformazione)rigaSimulazione).QtaUtilizzata * (riga).FattoreConversione);
                
                // Scarico le righe consolidate per la sosituzione riga
                righeConsolidateDocumento.Add(((RigaDocumentoTrasformazione)rigaSimulazione).IdRigaElaborazione);

            }

            // Totals are recomputed after the quantity change, using the destination document's
            // exchange rate, VAT table, agent detail and discount settings.
            entityDestinazione.CalcolaTotaliRiga(righeBase, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(righeBase.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);


            #region Verifica abilitazione COGE
            #region Esegui su PASDocRighe assegnazione Azienda,Commessa e Sottocommessa
            // When the accounting module is licensed, every non-note row takes the header's cost
            // centre, sub-centre, job and sub-job, plus mLineaBusiness as business unit.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) && riga.TipoRiga != TipoRigaDocumento.Nota) // verifica abilitazione COGE              
            {
                righeBase.CentroDiCosto = entityDestinazione.CentroDiCosto;
                righeBase.Sottocentro = entityDestinazione.SottocentroDiCosto;
                righeBase.Commessa = entityDestinazione.Commessa;
                righeBase.Sottocommessa = entityDestinazione.Sottocommessa;
                righeBase.UnitaBusiness = mLineaBusiness;
            }
            #endregion
            #endregion

            return righeBase;
		}

		/// <summary>
		/// Cancella dalla temp table Simulazione i documenti che sono stati trasformati
		/// </summary>
		/// <param name="documentMorphingEntity"></param>
		/// <param name="resultEntity"></param>
		/// <param name="righeConsolidate"></param>
        protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
		{
            // Deletes the consumed rows from the selection table in batches, then refreshes it and
            // reports whether any rows remain.
            var entity = documentMorphingEntity as TrasformazioneRichiesteOfferteEntity;

            StringBuilder sqlWhere = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            // Builds lists such as "(10,20,35)" from the distinct ids. Once a list passes 3500
            // characters it is closed and run, and the next id starts a new "(" list.
            foreach (var element in righeConsolidate.Distinct())
            {
                if (sqlWhere.Length > 0)
                {
                    sqlWhere.Append(",");
                }
                else
                {
                    sqlWhere.Append("(");
                }

                sqlWhere.Append(element);

                if (sqlWhere.Length > 3500)
                {
                    sqlWhere.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, sqlWhere);
                    sqlWhere = new StringBuilder();
                }
            }

            // When the input is empty, nothing is deleted or refreshed, and "RigheTrasformate" is
            // not set.
            if (righeConsolidate.Count > 0)
            {
                // Runs the last partial list, if one is still open after the loop.
                if (sqlWhere.Length > 0)
                {
                    sqlWhere.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, sqlWhere);
                }

                // The refreshed selection table is added to the result again, so the caller sees
                // the rows left after the deletes.
                Refresh(entity.DocumentMorphingDocumenti);

                resultEntity.Data.Add(entity.DocumentMorphingDocumenti);

                sb.Remove(0, sb.Length);
                sb.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", entity.DocumentMorphingDocumenti.TableName);

                DataTable dataTable = new DataTable();

                dataDB.ExecuteRead(dataTable, sb.ToString());
        
                // "RigheTrasformate" is true when the selection table has no rows left, meaning
                // every candidate row has been transformed, and false otherwise.
                if (dataTable.Rows.Count > 0)
                {
                    if (dataTable.Rows[0].GetField<int>("TotaleRighe") > 0)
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
        /// Deletes from the selection table every row whose IdRigaElaborazione is in the given
        /// parenthesized list. The list is appended as text, so it must already include its
        /// parentheses.
        /// </summary>
        protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
        {
            var entity = documentMorphingEntity as TrasformazioneRichiesteOfferteEntity;
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            sb.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", entity.DocumentMorphingDocumenti.TableName);
            sb.Append(sqlWhereIn.ToString());

            dataDB.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Salva il documento creato
        /// </summary>
        /// <param name="documentoOperativoEngine"></param>
        /// <param name="entityDestinazione"></param>
        /// <param name="idRottura"></param>
        /// <param name="ragioneSociale"></param>
        /// <param name="documentMorphingEntity"></param>
        /// <param name="righeConsolidate"></param>
        /// <param name="righeConsolidateDocumento"></param>
        /// <param name="resulEntity"></param>
        /// <param name="tipoAnagraficaSorgente"></param>
        /// <param name="criterioTrasformazione"></param>
        protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, String ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // After the base save, this document's consumed row ids are merged into the overall
            // list that CancellaRefresh later removes.
            base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);
            righeConsolidate.AddRange(righeConsolidateDocumento);
        }

        protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate, String ragioneSociale, List<int> righeConsolidateDocumento, DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // After the base processing, the table of documents not created is prepared. The order
            // is saved only when it passed validation and the run is not a check-list run
            // (ListaControllo). An invalid order is recorded as not created, with its break id,
            // company name and messages.
            base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);

            base.CreaTempTableDocNonCreati(documentMorphingEntity);
            if (entityDestinazione.IsValidated)
            {
                if (!documentMorphingEntity.ListaControllo)
                {
                    SalvaDocumento<TestaSimulazioneTrasformazioneRichiesteOfferte, RigaSimulazioneTrasformazioneRichiesteOfferte>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
                }
            }
            else
            {
                AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
            }
        }

        protected override void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, Boolean quadraImpostaInValuta)
        {
            // The base builds the exchange rate and settings. The company's purchase parameters
            // are then added, which requires the settings object to be ImpostazioniAcquisto.
            base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
            ParametriAziendaAcquisti parametriAziendaAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
            ((ImpostazioniAcquisto)impostazioniDocumento).SetParametriAcquisti(parametriAziendaAcquisti);
        }

        protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, Boolean quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
        {
            // A new, empty supplier-order entity is used only to call CalcolaTotaliRiga on the
            // preview row, with VAT and the unit-price-includes-VAT flag from the data row, and no
            // agent detail.
            OrdineAFornitoreEntity destEntity = new OrdineAFornitoreEntity();
            RigaDocumentoOperativo riga = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);

            AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, dr.GetField<String>("CodIva"));
            AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaDestinazione);

            destEntity.CalcolaTotaliRiga(riga, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquotaIva, dr.GetField<Boolean>("ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

            return riga;
        }

		/// <summary>
		/// Resets every fulfilment detail of the destination to no linked document type, with all
		/// linked ids and detail numbers set to zero.
		/// </summary>
		protected override void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
		{
			foreach (var dettaglioEvasione in entityDestinazione.DettaglioEvasione)
			{
				dettaglioEvasione.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
				dettaglioEvasione.IdDocumentoCollegato = 0;
                dettaglioEvasione.IdRigaDocumentoCollegato = 0;
                dettaglioEvasione.NrDettaglioDocumentoCollegato = 0;
                dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = 0;
                dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 0;
            }
		}

        /// <summary>
        /// Note position comes from the supplier's operative registry. When that supplier is not
        /// valid, notes go at the end (InFondo).
        /// </summary>
        protected override TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            var anagraficaFornitore = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Fornitore, idAnagrafica);
            var ret = TipoPosizioneNote.InFondo;
            if(anagraficaFornitore.IsValid ) {
                ret = anagraficaFornitore.PosizioneNote;
            }
            return ret;
        }
        /// <summary>
        /// Returns at most one error, and only when the first criterion that targets a supplier
        /// order has a valid property with value closure enabled. In that case, any selected row of
        /// a type other than 2 or 3 is rejected. If there are none, selected type 2 or 3 rows are
        /// rejected when QtaEvadibile exceeds 1.
        /// </summary>
        private MessageItem CheckChiusuraAValore()
        {
            MessageItem ret = null;
            if(Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore ).Count() > 0) {
                CriterioTrasformazioneInfo criterioTrasformazione = Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore ).FirstOrDefault();
                if(criterioTrasformazione != null) {
                    ProprietaDocumentoAcquisto proprieta = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, criterioTrasformazione.ProprietaDocumentoDestinazione);
                    if(proprieta.IsValid && proprieta.ChiusuraAValore) {
                        DataDB dataDB = DataDBFactory.DBCreate();
                        DataTable dataTable = new DataTable();
                        StringBuilder sb = new StringBuilder();
                        sb.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
                        sb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
                        sb.Append("AND TipoRiga NOT IN (2,3) "); // escludiamo servizi e note dal controllo
                        sb.Append("GROUP BY IdDoc, IdRiga ");
                        dataDB.ExecuteRead(dataTable, sb.ToString());
                        // GROUP BY gives one row for each selected source line, so any matching
                        // line produces a row and the error.
                        if(dataTable.Rows.Count > 0) {
                            ret = new MessageItem("L'Ordine a Fornitore che verrà generato ha la Chiusura a Valore abilitata. E' quindi possibile inserire solo righe di tipo servizio o nota.", -1, MessageType.Error);
                        } else {
                            // The second query reuses dataTable, which is empty at this point
                            // because the first query returned no rows.
                            sb.Clear();
                            sb.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
                            sb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
                            sb.Append("AND TipoRiga IN (2,3) AND QtaEvadibile > 1 "); // test solo per servizi e note qta <=1
                            sb.Append("GROUP BY IdDoc, IdRiga ");
                            dataDB.ExecuteRead(dataTable, sb.ToString());
                            if (dataTable.Rows.Count > 0)
                            {
                                ret = new MessageItem("L'Ordine a Fornitore che verrà generato ha la Chiusura a Valore abilitata. E' quindi possibile inserire solo righe di tipo servizio o nota con quantità 1.", -1, MessageType.Error);
                            }
                        }
                    }
                }
            }
            return ret;
        }
        #region ImpostaDatiTrasporto

        /// <summary>
        /// Runs the filling step on a throwaway result, then reads DatiModificabili back from the
        /// serialized "DatiCreazioneDocumentoTrasformazione" entry. The entity ends up with a
        /// deserialized copy instead of the list instance.
        /// </summary>
        private void ImpostaDatiTrasporto(String tempTable, TrasformazioneRichiesteOfferteEntity trasformazioneRichiesteOfferteEntity)
        {
            ResultEntity resultEntity = new ResultEntity();

            ImpostaDatiTrasporto(tempTable, resultEntity, trasformazioneRichiesteOfferteEntity);
            trasformazioneRichiesteOfferteEntity.DatiModificabili =
                SerializeHelper.DataContractDeserialize(resultEntity.Data.Get<String>(@"DatiCreazioneDocumentoTrasformazione")) as List<DocumentMorphingDatiModificabili>;
        }

        /// <summary>
        /// Reads one editable-data entry per simulated document from the temp table. Each entry is
        /// overwritten with the wizard's destination property, that property's order numbering
        /// class, and the wizard's document and registration dates, so the user's edits start from
        /// the same defaults.
        /// </summary>
        private void ImpostaDatiTrasporto(String tempTable, ResultEntity resultEntity, TrasformazioneRichiesteOfferteEntity trasformazioneRichiesteOfferteEntity)
        {
            List<DocumentMorphingDatiModificabili> datiModificabili = LeggiDatiModificabili<DocumentMorphingDatiModificabili>(tempTable, trasformazioneRichiesteOfferteEntity);
            var proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, trasformazioneRichiesteOfferteEntity.ProprietaDestinazione);
            var classeOrdine = proprieta.ClasseOrdine;

            foreach (DocumentMorphingDatiModificabili datimo in datiModificabili)
            {
                datimo.Proprieta = trasformazioneRichiesteOfferteEntity.ProprietaDestinazione;
                datimo.ClasseNumerazione = classeOrdine;
                datimo.DataDocumento = trasformazioneRichiesteOfferteEntity.DataDocumento;
                datimo.DataRegistrazione = trasformazioneRichiesteOfferteEntity.DataRegistrazione;
            }

            // The list is stored in the result as a serialized string and on the entity as
            // objects. CompilaTestaDestinazione reads the entity copy.
            resultEntity.Data.Add("DatiCreazioneDocumentoTrasformazione", SerializeHelper.DataContractSerialize(datiModificabili, false));
            trasformazioneRichiesteOfferteEntity.DatiModificabili = datiModificabili;
        }

        #endregion
    }
}
