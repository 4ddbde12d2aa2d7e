/*
 * Turns customer orders into sales invoices, either FatturaAccompagnatoria or its provisional
 * variant, by overriding the steps of the document-morphing wizard. EseguiRefresh runs the
 * ATTDocumentMorphing procedure with the user's filters into temp tables. Simulazione runs the
 * generic simulation into a master/slave temp table pair and builds per-group editable data
 * (property, numbering class, dates, transport totals) in DatiModificabili. Esito generates the
 * documents, whose head, tail and rows are filled by the remaining overrides. State is shared
 * through fatturazioneOrdiniEntity, which several overrides reassign from their argument, and
 * through mDettaglioAgenti, which the head step loads and the row step reads; each group is
 * addressed by IdDocRelationInfo, used minus one as the index into DatiModificabili.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using System.Data;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Linq;
using Pellarex.Agenti;

namespace Pellarex.Vendite
{
    public class FatturazioneOrdiniEngine : DocumentMorphingEngine
    {
        #region Variabili Private

        /// <summary>
        /// Typed reference to the wizard entity, set by Read and reassigned from the argument at
        /// the start of Simulazione, Esito, SalvaSelezioni, LeggiSelezioni and EseguiRefresh;
        /// EseguiOpenState and the document-building overrides read DatiModificabili,
        /// DataRegistrazione and the temp tables from it, so it must have been set by one of these
        /// before they run.
        /// </summary>
        private FatturazioneOrdiniEntity fatturazioneOrdiniEntity;
        /// <summary>
        /// Agent lines of the order rows in the group currently being invoiced, loaded by
        /// CompilaDettaglioAgenti during head compilation and filtered per source row by
        /// AssegnaDettagliAgenti; it stays null until the first head is compiled.
        /// </summary>
        List<RigaDettaglioAgenti> mDettaglioAgenti;

        #endregion
        #region Constructor

        /// <summary>
        /// Passes itemName unchanged to the base engine; no state of this class is set up here.
        /// </summary>
        protected FatturazioneOrdiniEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base Entity with a typed view; the as-cast yields null if the base holds
        /// another entity type, so every use below assumes the wizard was built with a
        /// FatturazioneOrdiniEntity.
        /// </summary>
        protected new FatturazioneOrdiniEntity Entity
        {
            get { return base.Entity as FatturazioneOrdiniEntity; }
        }

        #endregion

        #region Override Engine

        /// <summary>
        /// Besides loading the base entity, copies the company's AbilitaGestioneDateValidita flag
        /// and turns on RiassegnaLinkNote, which CompilaRigheDestinazione checks to decide whether
        /// source rows with a parent are relinked on the invoice or have their link cleared.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            fatturazioneOrdiniEntity = base.Read() as FatturazioneOrdiniEntity;
            fatturazioneOrdiniEntity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            fatturazioneOrdiniEntity.RiassegnaLinkNote = true;
            return fatturazioneOrdiniEntity;
        }

        /// <summary>
        /// Runs the generic simulation typed for order-to-invoice rows, then reads back the
        /// master/slave temp table pair stored under "Simulazione" in mResult; the master table
        /// feeds the choice of the first customer and, together with the slave table, the per-group
        /// editable data, and both results are added to mResult for the client.
        /// </summary>
        protected override ResultEntity Simulazione(AbstractWizardEntity entity)
        {
            mResult = base.Simulazione(entity);
            fatturazioneOrdiniEntity = entity as FatturazioneOrdiniEntity;

            // The entity's CriteriTrasformazioneInfoList drives the grouping; the tables used
            // below exist only after this call has put them into mResult.
            EseguiSimulazione<TestaSimulazioneDocumentoFatturazioneOrdini, RigaSimulazioneDocumentoFatturazioneOrdini, ImpostazioniVendite, RigaDocumentoFatturaEmessa>(mResult, Entity.CriteriTrasformazioneInfoList);
            TempTable1N tableChild = mResult.Data.Get<TempTable1N>("Simulazione");
            ImpostaPrimoIdAnagrafica(tableChild.Master.TableName);
            ImpostaDatiTrasporto(tableChild.Master.TableName, tableChild.Slave.TableName, mResult, fatturazioneOrdiniEntity);

            return mResult;
        }

        /// <summary>
        /// Picks the customer that sorts first by RagioneSociale in the simulation master table, so
        /// with two customers it takes the one whose name comes first alphabetically. When the
        /// table is empty the entity keeps its previous IdAnagraficaSimulazione, and that value is
        /// still published in mResult.
        /// </summary>
        private void ImpostaPrimoIdAnagrafica(string tableName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // The table name is formatted into the SQL text because it is a temp table created at
            // run time; a SQL parameter can carry only a value, not an object name.
            sb.AppendFormat("SELECT TOP 1 IdAnagrafica FROM {0} ORDER BY RagioneSociale", tableName);

            DataTable result = new DataTable();
            db.ExecuteRead(result, sb.ToString());

            if (result.Rows.Count > 0)
            {
                Entity.IdAnagraficaSimulazione = DataTableHelper.GetField<int>(result.Rows[0], "IdAnagrafica");
            }

            mResult.Data.Add("IdAnagraficaSimulazione", Entity.IdAnagraficaSimulazione);
        }

        /// <summary>
        /// Generates the invoices from the simulation with the type set that matches
        /// TipoDocumentoDestinazione; both branches share the order source entity, the sales tail
        /// and DocumentoVenditaEngine and differ only in the destination entity and row types. Any
        /// other destination type generates nothing here and returns only what base.Esito put in
        /// mResult.
        /// </summary>
        protected override ResultEntity Esito(AbstractWizardEntity entity)
        {
            mResult = base.Esito(entity);
            fatturazioneOrdiniEntity = entity as FatturazioneOrdiniEntity;

            switch (fatturazioneOrdiniEntity.TipoDocumentoDestinazione)
            {
                case TipologiaDocumento.FatturaAccompagnatoria:
                    {
                        GeneraDocumenti<OrdineDaClienteEntity, FatturaEmessaEntity, RigaDocumentoFatturaEmessa, CodaDocumentoVendita, DocumentoVenditaEngine>(fatturazioneOrdiniEntity, mResult, Entity.CriteriTrasformazioneInfoList);
                        break;
                    }
                case TipologiaDocumento.FatturaAccompagnatoriaEmessaProvvisoria:
                    {
                        GeneraDocumenti<OrdineDaClienteEntity, FatturaEmessaProvvisoriaEntity, RigaDocumentoFatturaEmessaProvvisoria, CodaDocumentoVendita, DocumentoVenditaEngine>(fatturazioneOrdiniEntity, mResult, Entity.CriteriTrasformazioneInfoList);
                        break;
                    }
            }

            return mResult;
        }

        /// <summary>
        /// Restores a saved transformation by id and, when a simulation table pair was restored,
        /// rebuilds DatiModificabili from those tables through the three-argument
        /// ImpostaDatiTrasporto. It works on the fatturazioneOrdiniEntity field rather than on the
        /// parameter, so the field must already point to the entity being reopened.
        /// </summary>
        protected override DocumentMorphingEntity EseguiOpenState(DocumentMorphingEntity documentMorphingEntity, int idTrasformazioneDocumenti)
        {
            EseguiOpenState<RigaDocumentoOrigine, TestaSimulazioneDocumentoFatturazioneOrdini, RigaSimulazioneDocumentoFatturazioneOrdini>(fatturazioneOrdiniEntity, idTrasformazioneDocumenti);
            // Without a restored simulation DatiModificabili is left as it was.
            if (fatturazioneOrdiniEntity.Simulazione != null)
            {
                ImpostaDatiTrasporto(((TempTable1N)fatturazioneOrdiniEntity.Simulazione).Master.TableName, ((TempTable1N)fatturazioneOrdiniEntity.Simulazione).Slave.TableName, fatturazioneOrdiniEntity);
            }
            return fatturazioneOrdiniEntity;
        }

        /// <summary>
        /// Persists the movement-detail selections: every row of the entity's
        /// TabellaDettagliMovimentazione temp table is copied into
        /// SSTTrasformazioneDocumentiDettaglioMovimentazione stamped with idTrasformazione, and
        /// only then does the base save the document selections on the same db. LeggiSelezioni
        /// reads these rows back by the same id.
        /// </summary>
        protected override void SalvaSelezioni(DataDB db, int idTrasformazione, AbstractWizardEntity entity)
        {
            fatturazioneOrdiniEntity = entity as FatturazioneOrdiniEntity;
            StringBuilder sb = new StringBuilder();

            DataParameter parameter = new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);
            sb.Append("INSERT INTO SSTTrasformazioneDocumentiDettaglioMovimentazione  ");
            // The column list must match, position by position, the SELECT list below;
            // DettaglioSostituzione through StatoQualita come from the casts EseguiRefresh adds to
            // the empty temp table, so those columns must exist in the source table for this
            // insert to succeed.
            sb.Append(" (IdTrasformazioneDocumenti, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, Attributo, CodCommessa, CodSottoCommessa, ");
            sb.Append(" NrDettaglioMovLink, NrRigaDettaglioFiltrato, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, RigaSostituita, Importato, Precompilato,  ");
            sb.Append(" DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
            sb.Append(" DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita) ");
            sb.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, ");
            sb.Append("QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, Attributo, CodCommessa, CodSottoCommessa, ");
            sb.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, RigaSostituita, Importato, Precompilato, ");
            sb.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
            sb.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita ");
            // The source is the temp table held by the entity, so TabellaDettagliMovimentazione
            // must have been created by EseguiRefresh or LeggiSelezioni before saving.
            sb.AppendFormat("FROM {0} ", fatturazioneOrdiniEntity.TabellaDettagliMovimentazione.TableName);

            db.ExecuteCommand(sb.ToString(), parameter);

            base.SalvaSelezioni(db, idTrasformazione, entity);
        }

        /// <summary>
        /// After the base reloads the document selections, recreates the movement-detail temp table
        /// from the rows SalvaSelezioni stored for idTrasformazione and puts both tables on the
        /// entity under the same properties EseguiRefresh sets, so later steps find them in the
        /// same place. No stored rows gives an empty table.
        /// </summary>
        protected override void LeggiSelezioni<T>(out TempTable selezioni, DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)
        {
            base.LeggiSelezioni<T>(out selezioni, documentMorphingEntity, idTrasformazione);
            fatturazioneOrdiniEntity = documentMorphingEntity as FatturazioneOrdiniEntity;

            StringBuilder sb = new StringBuilder(); 

            DataParameters parameter = new DataParameters(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));
            // SELECT INTO the placeholder lets CreateTempTable supply the real temp table name;
            // SELECT * also brings IdTrasformazioneDocumenti along with the detail columns.
            sb.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiDettaglioMovimentazione ", TempTablePlaceHolder);
            sb.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");

            TempTable dettaglioMovimentazioni = CreateTempTable<TabellaDettagliMovimentazioneStato>("TabellaDettagliMovimentazione", sb.ToString(), parameter);

            fatturazioneOrdiniEntity.TabellaDettagliMovimentazione = dettaglioMovimentazioni;

            // The restored selections serve both as the document table and as the selection table
            // name, mirroring the assignments at the end of EseguiRefresh.
            fatturazioneOrdiniEntity.DocumentMorphingDocumenti = selezioni;
            fatturazioneOrdiniEntity.TabellaSelezioni = selezioni.TableName;
        }

        /// <summary>
        /// Runs the search step of the wizard: publishes the defaults of the PFEM property, builds
        /// the full parameter set for the ATTDocumentMorphing procedure, creates the document and
        /// evadible-detail temp tables plus an empty movement-detail table, and stores them in both
        /// mResult and the entity. When no document matches, it adds a warning and sets
        /// CurrentState to the phase returned by RitornaFase.
        /// </summary>
        protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mResult = base.EseguiRefresh(currentState, entity);
            fatturazioneOrdiniEntity = entity as FatturazioneOrdiniEntity;
            string proprieta = string.Empty;

            #region ProprietaDocumento

            proprieta = "PFEM";
            // The PFEM property of the active cycle gives the default numbering class (its
            // SezionaleIva) and the automatic detail unloading flag shown to the user.
            ProprietaDocumentoOperativo proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, proprieta);
            mResult.Data.Add("ClasseNumerazioneDefault", proprietaDocumento.SezionaleIva);

            mResult.Data.Add("ScaricaDettagliAutomatici", proprietaDocumento.ScaricaDettagliAutomatici);
            #endregion

            #region Gestione Compound
            // CodBetween turns the user's from/to article codes into range extremes, using the
            // field length from the ArticoloDa attribute and the CodArt codes of
            // MAGAnagraficaArticoli; an empty list adds no @ArticoloDa/@ArticoloA parameters here,
            // while a non-empty one is read at positions 0 and 1.
            List<string> articoloExtremes = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(fatturazioneOrdiniEntity.ArticoloDa, fatturazioneOrdiniEntity.ArticoloA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            if (articoloExtremes.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articoloExtremes[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, articoloExtremes[1]));
            }

            // Same range handling for document numbers against ATTDocTeste.NumeroDocumento; only a
            // non-empty result adds the two parameters.
            List<string> documentoExtremes = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(fatturazioneOrdiniEntity.NumeroDocumentoDa, fatturazioneOrdiniEntity.NumeroDocumentoA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");

            if (documentoExtremes.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, documentoExtremes[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, documentoExtremes[1]));
            }
            #endregion

            // The remaining parameters complete the procedure's inputs: filters taken from the
            // entity, and fixed neutral values (empty strings, false, 0, DBHelper.NullDateValue)
            // for the options this flow keeps constant.
            mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
            mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
            mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
            mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
            mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraArticoliDisponibili", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
            mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@ClasseIntervento", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@CodFornitura", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@RegistraMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataCompetenzaDa", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@DataCompetenzaA", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, Entity.IsFatturazione));
            mParameters.Add(new DataParameter("@DettagliDisponibili", DataType.Boolean, Entity.DettagliDisponibili));
            mParameters.Add(new DataParameter("@DettagliEvadibili", DataType.Boolean, Entity.DettagliEvadibili));
            mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));
            mParameters.Add(new DataParameter("@TipoDocumentoPA", DataType.String, string.Empty));


            // Two sort orders for the simulation: article first (CodArt, deposit, descending
            // priority, earliest expected delivery, then date and number) or document date and
            // number first; the second array element is "CodArt" in both cases.
            string[] sOrdinamentoSimulazione = null;
            if (fatturazioneOrdiniEntity.Ordinamento == OrdinamentoRicercaOrdini.PerArticolo)
            {
                sOrdinamentoSimulazione = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna ASC, DataDocumento, NumeroDocumento", "CodArt" };
            }
            else
            {
                sOrdinamentoSimulazione = new string[] { "DataDocumento, NumeroDocumento, CodArt, Deposito, Priorita DESC, DataPresuntaConsegna ASC", "CodArt" };
            }

            // The procedure fills two temp tables in the order of the names given: result[0] holds
            // the candidate order rows typed as RigaDocumentoOrigine and result[1] the evadible
            // movement details.
            TempTable[] result = CreateTempTableSP<RigaDocumentoOrigine, DettagliMovimentazioneEvadibili>(new string[] { "DocumentMorphingDocumenti", "DocumentMorphingDettagliEvadibili" }, "ATTDocumentMorphing", mParameters, sOrdinamentoSimulazione);

            // Both table names go into mResult under fixed keys, and the document table itself is
            // added so the client receives its rows.
            mResult.Data.Add("TabellaDettagliEvadibili", result[1].TableName);
            mResult.Data.Add(result[0]);

            mResult.Data.Add("TabellaSelezioni", result[0].TableName);

            StringBuilder sb = new StringBuilder();
            // Builds an empty table with the schema of ATTDocDettaglioMovimentazione plus typed
            // extra columns defaulting to zero, empty string or NULL; the WHERE 1=0 appended below
            // copies the structure without rows, and SalvaSelezioni relies on these extra columns
            // being present.
            sb.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sb.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");
            // Ten text, five decimal, five date and ten bit attribute columns are added only when
            // the company enables detail attributes; the leading comma continues the select list
            // after StatoQualita.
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
            // CreateTempTable replaces TempTablePlaceHolder with the generated temp table name.
            sb.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            TempTable dettaglioMovimentazioni = CreateTempTable<TabellaDettagliMovimentazione>(
                "TabellaDettagliMovimentazione",
                sb.ToString()
                );
            mResult.Data.Add(dettaglioMovimentazioni);

            // The entity keeps the same tables published in mResult, so simulation and saving work
            // on what the user sees.
            fatturazioneOrdiniEntity.DocumentMorphingDocumenti = result[0];
            fatturazioneOrdiniEntity.TabellaSelezioni = result[0].TableName;

            fatturazioneOrdiniEntity.TabellaDettagliMovimentazione = dettaglioMovimentazioni;

            // An empty document table keeps the tables created above but adds a warning and sets
            // CurrentState to "Filtri" from RitornaFase.
            if (result[0].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", RitornaFase());
            }

            return mResult;
        }

        /// <summary>
        /// Copies the criterion's RegistraMagazzino onto the generated document's options after the
        /// base defaults, so the criterion's value is the one the document keeps.
        /// </summary>
        protected override void ImpostaOpzioniDocumento(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, CriterioTrasformazioneInfo criterioTraformazione)
        {
            base.ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);
            entityDestinazione.OpzioniDocumento.RegistraMagazzino = criterioTraformazione.RegistraMagazzino;
        }

        /// <summary>
        /// Fills the head of one invoice from its source order head and the group's editable data.
        /// Order matters: dates and property are set before the base call, agent and sales fields
        /// are copied from the order after it, and CompilaDettaglioAgenti loads mDettaglioAgenti
        /// for the row step. Competence and VAT dates, VAT register, payment state and numbering
        /// are then resolved from the values already set.
        /// </summary>
        protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            FormatInfo f = CurrentUserContext.Data(UserContext.Current);
            // Reloads the source head from ATTDocTeste into testaSorgenteEntity by the IdDoc of
            // the simulation row, adding a GeneraAutofattura column fixed to false.
            sb.Append("SELECT *, CONVERT(bit, 0) AS GeneraAutofattura  ");
            sb.Append("FROM ATTDocTeste ");
            sb.Append("WHERE IdDoc = @IdDoc");
            DataParameters parIdDoc = new DataParameters();
            parIdDoc.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
            db.ExecuteRead(testaSorgenteEntity, sb.ToString(), parIdDoc);

            // IdDocRelationInfo numbers groups from 1 while DatiModificabili is a zero-based list,
            // so group 3 reads DatiModificabili[2]; the list must hold one entry per group in
            // IdDocRelationInfo order.
            int idDocRelationInfo = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo") - 1;
            entityDestinazione.DataDocumento = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].DataDocumento;
            entityDestinazione.DataRegistrazione = fatturazioneOrdiniEntity.DataRegistrazione;
            entityDestinazione.CodiceProprieta = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Proprieta;
            // Applies the sales property chosen for the group, looked up by its code, before the
            // VAT summary is set, Accompagnatoria is cleared and the base call runs.
            entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, entityDestinazione.CodiceProprieta), true);
            entityDestinazione.SetCastellettoIva(entityDestinazione.CastellettoIvaEDI);
            entityDestinazione.Accompagnatoria = false;

            // The base compilation runs only after dates, property and VAT setup; the agents, area
            // managers and head-level agent handling copied below take the order head's values
            // after it.
            base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

            ((DocumentoVenditaEntity)entityDestinazione).Agente = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente;
            ((DocumentoVenditaEntity)entityDestinazione).Agente2 = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente2;
            ((DocumentoVenditaEntity)entityDestinazione).CapoArea1 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea1;
            ((DocumentoVenditaEntity)entityDestinazione).CapoArea2 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea2;
            ((DocumentoVenditaEntity)entityDestinazione).GestioneAgentiinTesta = ((DocumentoVenditaEntity)testaSorgenteEntity).GestioneAgentiinTesta;
            ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.IncludiClientiFidoBloccante = Entity.IncludiClienteFidoBloccato;

            // Loads the agent lines of the group's order rows into mDettaglioAgenti;
            // AssegnaDettagliAgenti reads that field for each row, so this must run before the
            // rows of the same group are created.
            CompilaDettaglioAgenti(entityDestinazione, documentMorphingEntity, rigaSimulazione);

            if (Entity.GeneraCommentoAutomatico)
            {
                // Optional comment carrying the application date formatted with the current user's
                // FormatInfo.
                entityDestinazione.Commento = "Fatturazione Ordini del: " + TypeExtensions.ToString(UserContext.Current.DataApplicazione, f);
            }

            // The competence date follows either the document date or the registration date,
            // depending on the settings applied with the property above.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            }
            else
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
            }

            // With deferred VAT the VAT date is left untouched; otherwise it follows the document
            // or registration date in the same way as the competence date.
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

            // A blank TipologiaFatturazione on the order keeps the invoice's own value instead of
            // clearing it.
            if (!string.IsNullOrWhiteSpace(((DocumentoVenditaEntity)testaSorgenteEntity).TipologiaFatturazione))
            {
                ((DocumentoVenditaEntity)entityDestinazione).TipologiaFatturazione = ((DocumentoVenditaEntity)testaSorgenteEntity).TipologiaFatturazione;
            }

            // Copies the public-administration references of the source order, read fresh from
            // ATTDocPA by CompilaCodaPA.
            CompilaCodaPA(entityDestinazione, ((DocumentoVenditaEntity)testaSorgenteEntity).CodaPA, rigaSimulazione);
            // With the Ordine_Deduzioni filter the invoice is forced to that prepaid type; with
            // any other filter it inherits the order's prepaid type.
            if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Ordine_Deduzioni)
            {
                ((DocumentoVenditaEntity)entityDestinazione).TipoDocumentoPrepagati = ((DocumentoVenditaEntity)testaSorgenteEntity).TipoDocumentoPrepagati;
            }
            else
            {
                ((DocumentoVenditaEntity)entityDestinazione).TipoDocumentoPrepagati = TipoOrdinePrepagati.Ordine_Deduzioni;
            }

            ((FatturaEmessaEntity)entityDestinazione).SezionaleIva = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].ClasseNumerazione;
            // The group's numbering class becomes the invoice's VAT register; when it is not
            // blank, the register settings are loaded for the sales register and the year of
            // DataRegistrazione and applied to the invoice settings.
            if (!string.IsNullOrWhiteSpace(((FatturaEmessaEntity)entityDestinazione).SezionaleIva))
            {
                SezionaliIVA sezionale = AlbeTorCommon.GetSezionaleIva(AlbeTor, TipoRegistro.Vendite, (short)entityDestinazione.DataRegistrazione.Year, ((FatturaEmessaEntity)entityDestinazione).SezionaleIva);
                ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.SetSezionaleIva(sezionale);
            }

            // Payment recorded on the order carries over only to a FatturaAccompagnatoria; a
            // provisional invoice, or any other payment state on the order, keeps the invoice's
            // own values.
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria && ((DocumentoVenditaEntity)testaSorgenteEntity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.PagamentoRilevatoDocumento)
            {
                ((DocumentoVenditaEntity)entityDestinazione).SituazionePagamentoOrdine = ((DocumentoVenditaEntity)testaSorgenteEntity).SituazionePagamentoOrdine;
                ((DocumentoVenditaEntity)entityDestinazione).DataPagamentoOrdine = ((DocumentoVenditaEntity)testaSorgenteEntity).DataPagamentoOrdine;
            }

            // Numbering is resolved after register and property are set, since it is looked up by
            // document type, registration date, family, register and numbering code.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);

            entityDestinazione.SetNumerazioneDocumento(numerazione, true, false);

            ((DocumentoVenditaEntity)entityDestinazione).SoggettoSuperBonus = ((DocumentoVenditaEntity)testaSorgenteEntity).SoggettoSuperBonus;

            // Our and your references are copied last from the order head.
            entityDestinazione.NostroRiferimento = testaSorgenteEntity.NostroRiferimento;
            entityDestinazione.VostroRiferimento = testaSorgenteEntity.VostroRiferimento;
        }

        /// <summary>
        /// After the base tail, overwrites the transport data (packaging flag, parcels, weights,
        /// volume, appearance, port, reason, transport, time, date, three carriers and goods
        /// address) with the group's editable values, then copies withholding tax settings and the
        /// customer-order references from the order tail.
        /// </summary>
        protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
        {
            base.CompilaCodaDestinazione(entityDestinazione, codaSorgenteEntity, rigaSimulazione);
            // Same one-based group to zero-based index mapping as in CompilaTestaDestinazione.
            int idDocRelationInfo = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo") - 1;
            entityDestinazione.CodaDocumento.ImballaggioAutomatico = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].ImballaggioAutomatico;
            entityDestinazione.CodaDocumento.TotaleNumeroColli = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].TotaleNumeroColli;
            entityDestinazione.CodaDocumento.TotalePesoNetto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].TotalePesoNetto;
            entityDestinazione.CodaDocumento.TotalePesoLordo = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].TotalePesoLordo;
            entityDestinazione.CodaDocumento.TotaleCubaggio = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].TotaleCubaggio;
            entityDestinazione.CodaDocumento.Aspetto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Aspetto;
            entityDestinazione.CodaDocumento.Porto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Porto;
            entityDestinazione.CodaDocumento.CausaleTrasporto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].CausaleTrasporto;
            entityDestinazione.CodaDocumento.Trasporto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Trasporto;
            entityDestinazione.CodaDocumento.OraTrasporto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].OraTrasporto;
            entityDestinazione.CodaDocumento.DataTrasporto = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].DataTrasporto;
            entityDestinazione.CodaDocumento.Vettore1 = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Vettore1;
            entityDestinazione.CodaDocumento.Vettore2 = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Vettore2;
            entityDestinazione.CodaDocumento.Vettore3 = fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].Vettore3;
            // IdIndirizzoMerce is narrowed to short by the cast to match the tail property.
            entityDestinazione.CodaDocumento.IndirizzoMerce = (short)fatturazioneOrdiniEntity.DatiModificabili[idDocRelationInfo].IdIndirizzoMerce;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).SoggettoARitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).SoggettoARitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).PercentualeRitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).PercentualeRitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).RitenutaAccontoManuale = ((CodaDocumentoVendita)codaSorgenteEntity).RitenutaAccontoManuale;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaRiferimento;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaSpedizione = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaSpedizione;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).NumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).NumeroOrdineCliente;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DataNumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).DataNumeroOrdineCliente;

            // With destinations management on, a non-zero reference customer on the order tail
            // replaces the invoice's customer; ElaboraDocumento then looks up the customer name
            // from this IdAnagrafica.
            if (Entity.AbilitaGestioneDestini && ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento != 0)
            {
                entityDestinazione.IdAnagrafica = ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento;
            }
        }

        /// <summary>
        /// Builds the invoice rows of one group. A single query reads the group's simulation rows
        /// joined to the order rows and their article, warehouse, lot, serial, price list and CONAI
        /// data; each result row becomes both an order row on testaSorgenteEntity and a
        /// RigaDocumentoFatturazioneOrdini carrying the simulation values, and the two lists are
        /// walked in step to create the invoice rows. Returns the IdRigaElaborazione of every
        /// created row.
        /// </summary>
        protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            StringBuilder sb = new StringBuilder();
            DataDB datadb = DataDBFactory.DBCreate();
            sb.Remove(0, sb.Length);
            sb.Append("SELECT DISTINCT ");
            sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            sb.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
            sb.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
            sb.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");
            sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            sb.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            // IsRigaDiMagazzino is 1 only when NoMagazzino is 0; NoMagazzino 1 or a missing
            // article (NULL) gives 0.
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
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sb.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            // IsServizioDetratto is 1 only for TipoServizioPrepagato 2; NULL counts as 0.
            sb.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
            sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            // IsDistintaBase is 1 when a bill of materials exists whose CodDistinta equals the
            // article code, 0 when the join finds none.
            sb.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
            sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
            sb.Append("T.IdMovCdcManuale, T.IdMovComManuale, T.IdMovCdcDettagliManuale, MAGAnagraficaArticoli.CodLineaProdotto, ");
            sb.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
            sb.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
            sb.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, STDAnagraficaClienti.CodUnitaBusiness, ");
            sb.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ChiudiRigaLinkDoc = T.ChiudiRigaLinkDoc, ");
            sb.Append("ISNULL(MAGArticoliProduzione.Provenienza,0) as Provenienza, ");
            sb.Append("ISNULL(MAGArticoliClienti.GestisciMultipli,0) as GestisciMultipli, ");
            sb.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
            sb.Append("ISNULL(AC.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
            sb.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            // QtaNetta is the order row quantity minus its non-invoiced part, so 10 ordered with 2
            // not invoiced gives 8; QtaUtilizzataNonFatturata comes from the simulation row
            // instead.
            sb.Append("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata,  T.QtaNonFatturata As QtaUtilizzataNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ");
            sb.Append("ATTDocRighe.* ");
            sb.AppendFormat("FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
            // T is the simulation slave table and MS its master; rows reach the order lines
            // through IdDoc and IdRigaLinkDoc, and MS supplies the group's customer for the
            // customer-article and CONAI lookups.
            sb.Append("LEFT JOIN ATTDocRighe ON T.IdDoc = ATTDocRighe.IdDoc AND T.IdRigaLinkDoc = ATTDocRighe.IdRiga ");
            sb.AppendFormat("LEFT JOIN {0} MS ON T.IdDocRelationInfo = MS.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName);
            // Dettaglio1 and Dettaglio2 are the order row's first and second detail lines, each
            // joined to its warehouse causal and deposit to expose the settings of both.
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
            sb.Append("LEFT JOIN MAGArticoliProduzione ON ATTDocRighe.CodArt = MAGArticoliProduzione.CodArt ");
            sb.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
            sb.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
            sb.Append("LEFT JOIN MAGArticoliClienti ON MAGAnagraficaArticoli.CodArt = MAGArticoliClienti.CodArt AND MS.IdAnagrafica = MAGArticoliClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN STDAnagraficaClienti AC ON MS.IdAnagrafica  = AC.IdAnagrafica ");
            // Only the group passed in is read, ordered by NrRiga so rows are created in the order
            // of the simulation lines.
            sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo ");
            sb.Append("ORDER BY T.NrRiga ");

            DataTable result = new DataTable();
            datadb.ExecuteRead(result, sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

            #region CaricamentoRighe
            List<RigaDocumentoFatturazioneOrdini> listaRigheSimulazione = new List<RigaDocumentoFatturazioneOrdini>();

            foreach (DataRow dr in result.Rows)
            {
                // CreateRow and Add append a new order row to the source head for each result row;
                // FillEntityFromDataRow then fills it and a separate simulation row from the same
                // data row, numbered from 1 by position (the third result row gets 3) and skipping
                // the properties in mProprietaEscluse.
                RigaDocumentoOrdineDaCliente riga = (RigaDocumentoOrdineDaCliente)((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
                ((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(riga);
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(riga, dr, result.Rows.IndexOf(dr) + 1, mProprietaEscluse);
                RigaDocumentoFatturazioneOrdini rigaSimulazione = new RigaDocumentoFatturazioneOrdini();
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaSimulazione, dr, result.Rows.IndexOf(dr) + 1, mProprietaEscluse);
                listaRigheSimulazione.Add(rigaSimulazione);
            }

            List<int> righeConsolidate = new List<int>();

            int i = 0;
            // Walks the source rows and pairs each with listaRigheSimulazione by position through
            // i, so the source head's row collection must contain exactly the rows added above and
            // in the same order; the simulation row's IdRigaLink is passed as the processing row
            // id.
            foreach (RigaDocumentoOrdineDaCliente rigaOriginale in ((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOrdineDaCliente>())
            {
                RigaDocumentoOperativo rigaDocumento = CreaRigaDocumento<R>(entityDestinazione, rigaOriginale, listaRigheSimulazione[i], righeConsolidate, listaRigheSimulazione[i].IdRigaLink, criterioTrasformazione);

                // When relinking is off, the new row keeps no link to a parent row; Read turns
                // relinking on.
                if (!Entity.RiassegnaLinkNote)
                {
                    rigaDocumento.RigaCollegata = 0;
                }

                i++;
            }

            // Runs once all rows of the group are in place, and the active withholding tax is then
            // computed on the complete invoice.
            AggiungiRigheSpeseMovimentoAnalitico(entityDestinazione);

            ((DocumentoVenditaEntity)entityDestinazione).CalcolaRitenutaAccontoAttiva();

            #region Ricollegamenti Righe

            // Relinking happens after every row of the group exists, for each source row that had
            // a parent (RigaCollegata greater than 0).
            if (Entity.RiassegnaLinkNote)
            {
                foreach (var rigaOriginale in ((DocumentoCommonEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Where(a => a.RigaCollegata > 0))
                {
                    AggiornaLinkPadre(entityDestinazione, rigaOriginale);
                }
            }

            #endregion

            #endregion
            return righeConsolidate;
        }

        /// <summary>
        /// Creates one invoice row from an order row through the base, then replaces quantities,
        /// parcels, weights and volume with the simulation values, sets the parent link, records
        /// the processing row id, aligns CONAI, moves the agent lines onto the new row, computes
        /// totals and commissions and, with the analytics module licensed, copies the order's
        /// analytic movements for that row.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            RigaDocumentoOperativo rigaDoc = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);
            rigaDoc.Quantita = ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).QtaUtilizzata;
            rigaDoc.QuantitaNonFatturata = ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).QtaUtilizzataNonFatturata;
            rigaDoc.NumeroColli = ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).NumeroColliSimulazione;
            rigaDoc.PesoNetto = ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).PesoNettoSimulazione;
            rigaDoc.PesoLordo = ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).PesoLordoSimulazione;
            rigaDoc.Cubaggio = ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).CubaggioSimulazione;

            // An order row with a positive IdRiga passes on its parent link and the close flag of
            // the simulation row; otherwise the new row gets RigaCollegata -1.
            if (riga.IdRiga > 0)
            {
                rigaDoc.RigaCollegata = riga.RigaCollegata;
                rigaDoc.ChiudiRigaCollegata = rigaSimulazione.ChiudiRigaCollegata;
            }
            else
            {
                rigaDoc.RigaCollegata = -1;
            }

            // Raw-material and descriptive rows take the order row's conversion factor, and their
            // base quantity is the used quantity times that factor, rounded: 4 units with factor
            // 12 give 48.
            if (riga.TipoRiga == TipoRigaDocumento.MateriaPrima || riga.TipoRiga == TipoRigaDocumento.Descrittiva)
            {
                rigaDoc.FattoreConversione = riga.FattoreConversione;
                rigaDoc.QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoFatturazioneOrdini)rigaSimulazione).QtaUtilizzata * riga.FattoreConversione); ;
            }

            // The processing row id is collected per document; SalvaDocumento then appends these
            // ids to righeConsolidate, the list CancellaRefresh deletes from the selection table.
            righeConsolidateDocumento.Add(((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdRigaElaborazione);

            // A merged simulation row sets mRigheAccorpate when the invoice is a
            // FatturaAccompagnatoria.
            if (((RigaDocumentoFatturazioneOrdini)rigaSimulazione).RigaAccorpata)
            {
                if (entityDestinazione.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || entityDestinazione.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria)
                {
                    mRigheAccorpate = true;
                }
            }

            // CONAI is aligned before the totals so the amounts use the final exemption, quantity
            // and fee.
            ImpostaCONAI(rigaDoc, (RigaDocumentoFatturazioneOrdini)rigaSimulazione);

            // The agent steps must run in this order: clones of the order row's agent lines are
            // added, then re-pointed to the new row's ids, then their discount and commission are
            // recomputed by filtering on the new IdRiga.
            AssegnaDettagliAgenti((DocumentoVenditaEntity)entityDestinazione, riga.IdDocumento, riga.IdRiga);
            AggiornaIdRigaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDoc);
            AggiornaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDoc);

            // Totals use the invoice's exchange, the VAT rate for the row's code and the agent
            // lines; commissions and discounts are then computed on those totals.
            entityDestinazione.CalcolaTotaliRiga(rigaDoc, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDoc.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
            ((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliProvvigioniSconti(rigaDoc, entityDestinazione.DettaglioAgentiEDI);

            #region Ricollegamento Movimenti Analitici

            // Project analytic movement: the movement read through IdMovComManuale is cached per
            // source document in mIdDocToMovCom, its rows with negative LinkIdRiga are cached once
            // per document in mRigheSpeseCommessa, and the head is copied onto the invoice only
            // when it has none yet; rows linked to the source row are then cloned and linked to
            // the new row.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdMovComManuale != 0)
                {
                    if (!mIdDocToMovCom.ContainsKey(riga.IdDocumento))
                    {
                        mIdDocToMovCom.Add(riga.IdDocumento, mMovimentiAnaliticiComDataLayer.Read_Documento(((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdMovComManuale, TipoFamigliaDocumento.CicloAttivo));
                    }

                    if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
                    {
                        mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
                    }

                    MovimentoAnaliticoCom movCom = entityDestinazione.GetMovimentoAnaliticoCom();

                    if (movCom == null)
                    {
                        movCom = new MovimentoAnaliticoCom();
                        EntityMapper.Copy(mIdDocToMovCom[riga.IdDocumento].Testa, movCom.Testa, mPropertiesIgnoredCom);
                        entityDestinazione.SetMovimentoAnaliticoCom(movCom);
                    }

                    foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaMovComm in mIdDocToMovCom[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
                    {
                        RigaMovimentoAnaliticoComCollegatoEntity rigaComm = movCom.Righe.CreateRow() as RigaMovimentoAnaliticoComCollegatoEntity;

                        EntityMapper.Copy(rigaMovComm, rigaComm, mPropertiesIgnoredComRighe);

                        rigaComm.LinkIdRiga = rigaDoc.IdRiga;
                        rigaComm.LinkNrRiga = rigaDoc.NumeroRiga;
                        // The link description names the new row number, so row 5 gives "Riga Nr.
                        // 5".
                        rigaComm.DescrizioneLinkIdRiga = string.Format("Riga Nr. {0}", rigaComm.LinkNrRiga);

                        movCom.Righe.Add(rigaComm);
                    }
                }
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // With cost-centre details on the invoice, the detailed movement is handled like
                // the project one; otherwise the plain cost-centre movements are read per source
                // document and matched by the row's manual movement id.
                if (entityDestinazione.DettagliCdc)
                {
                    if (((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdMovCdcDettagliManuale != 0)
                    {
                        if (!mIdDocToMovCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            mIdDocToMovCdcDettagli.Add(riga.IdDocumento, mMovimentiAnaliticiCdcDettagliDataLayer.Read_Documento(((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdMovCdcDettagliManuale, TipoFamigliaDocumento.CicloAttivo));
                        }

                        if (!mRigheSpeseCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            mRigheSpeseCdcDettagli.Add(riga.IdDocumento, mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
                        }

                        MovimentoAnaliticoCdc movCdc = entityDestinazione.GetMovimentoAnaliticoCdc();

                        if (movCdc == null)
                        {
                            movCdc = new MovimentoAnaliticoCdc();
                            EntityMapper.Copy(mIdDocToMovCdcDettagli[riga.IdDocumento].Testa, movCdc.Testa, mPropertiesIgnoredCdcDettagli);
                            entityDestinazione.SetMovimentoAnaliticoCdcDettagli(movCdc);
                        }

                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovCdc in mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
                        {
                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc = movCdc.Righe.CreateRow() as RigaMovimentoAnaliticoCdcCollegatoEntity;

                            EntityMapper.Copy(rigaMovCdc, rigaCdc, mPropertiesIgnoredCdcDettagliRighe);

                            rigaCdc.LinkIdRiga = rigaDoc.IdRiga;
                            rigaCdc.LinkNrRiga = rigaDoc.NumeroRiga;
                            rigaCdc.DescrizioneLinkIdRiga = string.Format("Riga Nr. {0}", rigaCdc.LinkNrRiga);

                            movCdc.Righe.Add(rigaCdc);
                        }
                    }
                }
                else
                {
                    if (((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdMovCdcManuale != 0)
                    {
                        if (!mIdDocToMovCdc.ContainsKey(riga.IdDocumento))
                        {
                            // Read by the source document id rather than by IdMovCdcManuale and
                            // cached per document; the cached value is checked for null below.
                            mIdDocToMovCdc.Add(riga.IdDocumento, mMovimentiAnaliticiCDCDataLayer.Read_Documento(riga.IdDocumento, TipoFamigliaDocumento.CicloAttivo, false));
                        }

                        ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiCdc = entityDestinazione.GetMovimentiAnaliticiCDC();

                        if (movimentiCdc == null)
                        {
                            movimentiCdc = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(), new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
                            entityDestinazione.SetMovimentiAnaliticiCDC(movimentiCdc);
                        }

                        if (mIdDocToMovCdc[riga.IdDocumento] != null)
                        {
                            // Picks the movement head whose IdMovCDC equals the row's manual
                            // movement id; when none matches, nothing is copied.
                            TestaMovimentoAnaliticoCdcCollegatoEntity testa = mIdDocToMovCdc[riga.IdDocumento].Master.Where(t => t.IdMovCDC == ((RigaDocumentoFatturazioneOrdini)rigaSimulazione).IdMovCdcManuale).FirstOrDefault();
                            if (testa != null)
                            {
                                // Skips the copy when another row of the same order, already
                                // evaded into this invoice, is one of the rows this movement head
                                // covers, so a movement shared by several order rows is copied
                                // once per invoice.
                                if (!((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione.Where(de => de.IdDocumentoCollegato == riga.IdDocumento && de.IdRigaDocumentoCollegato != riga.IdRiga).ToList().Exists(de => de.IdDocumentoCollegato == riga.IdDocumento && testa.IdRigheDoc.Contains(de.IdRigaDocumentoCollegato)))
                                {
                                    // The new relation id is one past the highest in use, or 1 on
                                    // an empty list: with relations 1 and 2 the next is 3.
                                    int idRelation = movimentiCdc.Master.Count() == 0 ? 1 : movimentiCdc.Master.Max(t => t.IdRelation) + 1;

                                    TestaMovimentoAnaliticoCdcCollegatoEntity testaCdc = movimentiCdc.Master.CreateRow() as TestaMovimentoAnaliticoCdcCollegatoEntity;
                                    EntityMapper.Copy(testa, testaCdc, mPropertiesIgnoredCdc);

                                    testaCdc.IdRelation = idRelation;
                                    // IdMovCDC -1 marks the copied head and its rows as new,
                                    // IdRelation ties the copied rows to the copied head, and the
                                    // head is made to cover just the new invoice row.
                                    testaCdc.IdMovCDC = -1;

                                    testaCdc.IdRigheDoc = new List<int> { rigaDoc.IdRiga };

                                    movimentiCdc.Master.Add(testaCdc);

                                    // Rows are taken from the cached UnfilteredSlave collection
                                    // where IdMovCDC equals the original head's id, and each is
                                    // stamped with the new relation.
                                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovCdc in mIdDocToMovCdc[riga.IdDocumento].UnfilteredSlave.Where(r => r.IdMovCDC == testa.IdMovCDC))
                                    {
                                        RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc = new RigaMovimentoAnaliticoCdcCollegatoEntity();

                                        EntityMapper.Copy(rigaMovCdc, rigaCdc);

                                        rigaCdc.IdRelation = idRelation;
                                        rigaCdc.IdMovCDC = -1;

                                        movimentiCdc.UnfilteredSlave.Add(rigaCdc);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            #endregion

            return rigaDoc;
        }

        /// <summary>
        /// Removes the rows already turned into invoices from the selection table and reports
        /// whether any remain. The ids are joined into an IN list, so [5, 7, 9] gives "(5,7,9)"; an
        /// empty list runs no delete and adds nothing to resultEntity.
        /// </summary>
        protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
        {
            FatturazioneOrdiniEntity docMorphEntity = documentMorphingEntity as FatturazioneOrdiniEntity;
            StringBuilder righeConsolidateAs = new StringBuilder();
            foreach (var riga in righeConsolidate)
            {
                if (righeConsolidateAs.Length > 0)
                {
                    righeConsolidateAs.Append(",");
                }
                else
                {
                    righeConsolidateAs.Append("(");
                }

                righeConsolidateAs.Append(riga);
            }

            if (righeConsolidateAs.Length > 0)
            {
                righeConsolidateAs.Append(")");

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", docMorphEntity.DocumentMorphingDocumenti.TableName);
                sb.Append(righeConsolidateAs.ToString());
                DataDB datadb = DataDBFactory.DBCreate();
                datadb.ExecuteCommand(sb.ToString());

                // The selection table is refreshed after the delete and returned to the client.
                Refresh(docMorphEntity.DocumentMorphingDocumenti);
                resultEntity.Data.Add(docMorphEntity.DocumentMorphingDocumenti);

                sb.Remove(0, sb.Length);
                // RigheTrasformate is true when no row is left (count 0, or no result row at all)
                // and false while rows remain, so 3 remaining rows give false.
                sb.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", docMorphEntity.DocumentMorphingDocumenti.TableName);
                DataTable result = new DataTable();
                datadb.ExecuteRead(result, sb.ToString());
                if (result.Rows.Count > 0)
                {
                    if (DataTableHelper.GetField<int>(result.Rows[0], "TotaleRighe") > 0)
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
        /// After the base save, appends this document's processing row ids to righeConsolidate, so
        /// that list accumulates the ids of every saved document of the run.
        /// </summary>
        protected override void SalvaDocumento<TM, TS>(
            DocumentoOperativoEngine documentoOperativoEngine,
            DocumentoOperativoEntity entityDestinazione,
            int idRottura,
            string ragioneSociale,
            DocumentMorphingEntity documentMorphingEntity,
            List<int> righeConsolidate,
            List<int> righeConsolidateDocumento,
            ResultEntity resulEntity,
            TipoAnagrafica tipoAnagraficaSorgente,
            CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);
            righeConsolidate.AddRange(righeConsolidateDocumento);
        }

        /// <summary>
        /// Besides the base reset, sets IdDocumento to 0 on each agent line, when the list exists,
        /// so the lines do not keep a document id from before the reset.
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
        /// Prepares and saves one generated invoice. For Ordine_Deduzioni or ServizioDetratto
        /// prepaid filters on an invoice destination, deducted-service rows are inserted before the
        /// base processing; the base then processes the document and the not-created table is
        /// prepared. A validated document is saved unless the run is a check list; a document that
        /// fails validation is recorded as not created with the base's messages.
        /// </summary>
        protected override void ElaboraDocumento(
            DocumentoOperativoEngine documentoOperativoEngine,
            DocumentoOperativoEntity entityDestinazione,
            int idRottura,
            List<int> righeConsolidate,
            string ragioneSociale,
            List<int> righeConsolidateDocumento,
            DocumentMorphingEntity documentMorphingEntity,
            ResultEntity resultEntity,
            out MessageList messageList,
            TipoAnagrafica tipoAnagraficaSorgente,
            CriterioTrasformazioneInfo criterioTrasformazione)
        {
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordine_Deduzioni || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ServizioDetratto)
            {
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoriaEmessaProvvisoria)
                {
                    InserisciRigheDetratto(entityDestinazione);
                }
            }
            base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);
            base.CreaTempTableDocNonCreati(documentMorphingEntity);
            if (entityDestinazione.IsValidated)
            {
                if (!documentMorphingEntity.ListaControllo)
                {
                    // With destinations management the customer name comes from the invoice's
                    // IdAnagrafica, which CompilaCodaDestinazione may have replaced; if that
                    // customer is not valid the document is not saved and nothing is reported
                    // here.
                    if (Entity.AbilitaGestioneDestini)
                    {
                        AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, entityDestinazione.IdAnagrafica);
                        if (anagrafica.IsValid)
                        {
                            SalvaDocumento<TestaSimulazioneDocumentoPicking, RigaSimulazioneDocumentoPicking>(documentoOperativoEngine, entityDestinazione, idRottura, anagrafica.RagioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
                        }
                    }
                    else
                    {
                        SalvaDocumento<TestaSimulazioneDocumentoPicking, RigaSimulazioneDocumentoPicking>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
                    }
                }
            }
            else
            {
                AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
            }
        }

        /// <summary>
        /// After the base builds exchange and settings, applies the company's sales parameters for
        /// the destination type onto the settings, which this cast requires to be
        /// ImpostazioniVendite.
        /// </summary>
        protected override void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
        {
            base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
            ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            ((ImpostazioniVendite)impostazioniDocumento).SetParametriVendite(tipoDocumento, parametriVendite);
        }

        /// <summary>
        /// Builds a simulation row through the base, adds the CONAI exemption and fee from the data
        /// row, and recomputes its totals on a fresh FatturaEmessaEntity with the VAT rate of
        /// CodIva, the data row's own ValoreUnitarioIvato flag and no agent lines.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
        {
            FatturaEmessaEntity entity = new FatturaEmessaEntity();
            RigaDocumentoOperativo rigaDoc = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);
            AliquotaIva aliquota = AlbeTorCommon.GetAliquotaIva(AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));
            ((RigaDocumentoVendita)rigaDoc).PercentualeEsenzioneConai = DataTableHelper.GetField<decimal>(dr, "PercEsenzConai");
            ((RigaDocumentoVendita)rigaDoc).ImportoContributoConaiTONEURO = DataTableHelper.GetField<decimal>(dr, "ImportoContributoConaiTONEURO");
            entity.CalcolaTotaliRiga(rigaDoc, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquota, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

            return rigaDoc;
        }

        /// <summary>
        /// Clears every evasion detail's link to its source document: the type becomes Nessuno and
        /// all ids and detail numbers become 0.
        /// </summary>
        protected override void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
        {
            foreach (RigaDettaglioEvasioneCommon dettaglioEvasione in entityDestinazione.DettaglioEvasione)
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
        /// Phase name the wizard is sent back to; EseguiRefresh puts it in CurrentState when no
        /// document matches the filters.
        /// </summary>
        protected override string RitornaFase()
        {
            return "Filtri";
        }

        /// <summary>
        /// Reads the source order's ATTDocPA record, by the IdDoc of the simulation row, into
        /// codaPAEntity, then copies the four sets of document type, date, number and agreement
        /// references, the recipient code and the PA document type onto the invoice's CodaPA.
        /// </summary>
        private void CompilaCodaPA(DocumentoOperativoEntity entityDestinazione, CodaPA codaPAEntity, DataRow rigaSimulazione)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sb.Append("SELECT * FROM ATTDocPA ");
            sb.Append("WHERE IdDoc = @IdDoc");
            DataParameters parIdDoc = new DataParameters();

            parIdDoc.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
            db.ExecuteRead(codaPAEntity, sb.ToString(), parIdDoc);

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
        /// Collects clones of the agent lines of one order row (matched by IdDocumento and IdRiga)
        /// and adds them to the invoice; cloning keeps the entries in mDettaglioAgenti unchanged
        /// when AggiornaIdRigaDettaglioAgenti re-points the added lines. No match adds an empty
        /// list.
        /// </summary>
        private void AssegnaDettagliAgenti(DocumentoVenditaEntity entityDestinazione, int idDoc, int idRiga)
        {
            List<RigaDettaglioAgenti> dettagliAgenti = new List<RigaDettaglioAgenti>();
            foreach (RigaDettaglioAgenti riga in mDettaglioAgenti.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList())
            {
                RigaDettaglioAgenti dettaglioAgenti = riga.Clone() as RigaDettaglioAgenti;
                dettagliAgenti.Add(dettaglioAgenti);
            }

            entityDestinazione.AddDettaglioAgenti(dettagliAgenti);
        }

        /// <summary>
        /// For agent lines already pointing at the new row, recomputes the discount from quantity,
        /// unit value and customer discount, then the commission from taxable amounts and CONAI
        /// amounts; it must follow AggiornaIdRigaDettaglioAgenti or it finds no lines.
        /// </summary>
        private void AggiornaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            foreach (RigaDettaglioAgenti rigaAgenti in ((DocumentoVenditaEntity)entityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga))
            {
                rigaAgenti.CalcolaSconto(entityDestinazione.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)entityDestinazione).CalcolaScontoRigaCliente(riga, entityDestinazione.CambioDocumentoEDI, true, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario));
                rigaAgenti.CalcolaProvvigione(entityDestinazione.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
            }
        }

        private void AggiornaIdRigaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            if (entityDestinazione.DettaglioAgentiEDI.Count != 0)
            {
                foreach (var rigaAgenti in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(evasione => evasione.IdRiga == riga.IdRiga)
                    .GroupBy(evasione => new { evasione.TipoDocumentoCollegato, evasione.IdDocumentoCollegato, evasione.IdRigaDocumentoCollegato })
                    .Select(c => new DocumentiCollegati { TipoDocumentoCollegato = c.Key.TipoDocumentoCollegato, IdDocumentoCollegato = c.Key.IdDocumentoCollegato, IdRigaDocumentoCollegato = c.Key.IdRigaDocumentoCollegato }).ToList().
                    Join(entityDestinazione.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>(), rigaEvasa => rigaEvasa.IdDocumentoCollegato, rigaAgenti => rigaAgenti.IdDocumento, (rigaEvasa, rigaAgenti) => new { rigaEvasa, rigaAgenti })
                    .Where(a => a.rigaEvasa.IdRigaDocumentoCollegato == a.rigaAgenti.IdRiga).Select(a => a.rigaAgenti))
                {
                    rigaAgenti.IdDocumento = riga.IdDocumento;
                    rigaAgenti.IdRiga = riga.IdRiga;
                    rigaAgenti.NumeroRiga = riga.NumeroRiga;
                }
            }
        }

        /// <summary>
        /// Loads the agent lines of every order row in the group in one query: the slave table is
        /// joined to ATTDocRigheAgenti by IdDoc and IdRigaLinkDoc and to STDAnagrafiche for the
        /// agent name, with IdRigaLinkDoc exposed as NrRiga. The result replaces mDettaglioAgenti.
        /// </summary>
        private void CompilaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
        {
            StringBuilder sb = new StringBuilder();
            DataDB datadb = DataDBFactory.DBCreate();
            sb.Remove(0, sb.Length);
            sb.AppendFormat("SELECT ATTDocRigheAgenti.*, STDAnagrafiche.RagioneSociale, {0}.IdRigaLinkDoc AS NrRiga FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
            sb.AppendFormat("INNER JOIN ATTDocRigheAgenti ON {0}.IdDoc = ATTDocRigheAgenti.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRigheAgenti.IdRiga ", documentMorphingEntity.Simulazione.Slave.TableName + " ");
            sb.AppendFormat("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ", string.Empty);
            sb.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            mDettaglioAgenti = datadb.ExecuteRead<List<RigaDettaglioAgenti>>(sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
        }

        /// <summary>
        /// Copies transport-form data from the order tail only when both tails enable the form, and
        /// each field only when the source has a value (non-blank text, positive id, non-zero
        /// quantity or weight, a type other than Nessuno), so empty source values never clear the
        /// invoice's own.
        /// </summary>
        protected override void CompilaCodaSchedaTrasporto(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
        {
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
        /// Overload used on reopening: fills a throwaway ResultEntity, then sets DatiModificabili
        /// from the serialized copy it holds, so the entity ends up with a deserialized copy of the
        /// list rather than the instance the other overload assigned.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, string tempTableSlave, FatturazioneOrdiniEntity fatturazioneOrdiniEntity)
        {
            ResultEntity resultEntity = new ResultEntity();
            ImpostaDatiTrasporto(tempTable, tempTableSlave, resultEntity, fatturazioneOrdiniEntity);
            fatturazioneOrdiniEntity.DatiModificabili = SerializeHelper.DataContractDeserialize(resultEntity.Data.Get<string>("DatiCreazioneDocumentoFatturazioneOrdini")) as List<FatturazioneOrdiniDatiModificabili>;
        }

        /// <summary>
        /// Builds the editable data for each simulated group: property and numbering class,
        /// document and registration dates, an optional prefilled transport date and time, and
        /// parcel, weight and volume totals taken either from the source tails or from the
        /// simulation rows. The list is stored on the entity and serialized into resultEntity under
        /// DatiCreazioneDocumentoFatturazioneOrdini.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, string tempTableSlave, ResultEntity resultEntity, FatturazioneOrdiniEntity fatturazioneOrdiniEntity)
        {
            List<FatturazioneOrdiniDatiModificabili> datiTrasporto = LeggiDatiModificabili<FatturazioneOrdiniDatiModificabili>(tempTable, fatturazioneOrdiniEntity);

            ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            string classeNumerazione = string.Empty;
            ProprietaDocumentoOperativo proprietaDestinazione = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, fatturazioneOrdiniEntity.ProprietaDestinazione);

            // The property's SezionaleIva is the default class for invoice destinations and its
            // Bollettario for any other type; the default is reset for every group.
            foreach (FatturazioneOrdiniDatiModificabili dati in datiTrasporto)
            {
                if (fatturazioneOrdiniEntity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria || fatturazioneOrdiniEntity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoriaEmessaProvvisoria)
                {
                    classeNumerazione = proprietaDestinazione.SezionaleIva;
                }
                else
                {
                    classeNumerazione = proprietaDestinazione.Bollettario;
                }

                dati.Proprieta = fatturazioneOrdiniEntity.ProprietaDestinazione;
                // Precedence for the class: an explicit destination class on the entity wins;
                // otherwise, for invoice destinations, the group's SezionaleIva when the criterion
                // inserts that column and it is not blank, then the customer's SezionaleIva when
                // set, then the property default.
                if (!string.IsNullOrWhiteSpace(fatturazioneOrdiniEntity.ClasseNumerazioneDestinazione))
                {
                    dati.ClasseNumerazione = fatturazioneOrdiniEntity.ClasseNumerazioneDestinazione;
                }
                else
                {
                    if (fatturazioneOrdiniEntity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria || fatturazioneOrdiniEntity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoriaEmessaProvvisoria)
                    {
                        AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, dati.IdAnagrafica);
                        if (anagraficaOperativa.IsValid)
                        {
                            classeNumerazione = string.IsNullOrWhiteSpace(anagraficaOperativa.SezionaleIva) ? classeNumerazione : anagraficaOperativa.SezionaleIva;
                        }

                        // The check only asks whether the criterion's head InsertInto part
                        // mentions SezionaleIva.
                        if (UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.InsertInto, TipoTabellaCriterio.Testa).Contains("SezionaleIva"))
                        {
                            classeNumerazione = string.IsNullOrWhiteSpace(dati.SezionaleIva) ? classeNumerazione : dati.SezionaleIva;
                        }
                    }

                    dati.ClasseNumerazione = classeNumerazione;
                }

                dati.DataDocumento = fatturazioneOrdiniEntity.DataDocumento;
                dati.DataRegistrazione = fatturazioneOrdiniEntity.DataRegistrazione;

                // When the sales parameters ask for it, the transport date is the application date
                // and the time is the current short time with the culture's separator replaced by
                // ':', so a culture using '.' turns "14.30" into "14:30".
                if (parametriVendite.PrecompilaDataTrasporto)
                {
                    dati.DataTrasporto = UserContext.Current.DataApplicazione;
                    if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator == ":")
                    {
                        dati.OraTrasporto = DateTime.Now.ToShortTimeString();
                    }
                    else
                    {
                        string timeSeparator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
                        dati.OraTrasporto = DateTime.Now.ToShortTimeString().Replace(timeSeparator, ":");
                    }
                }

                // Without automatic packaging, totals come from the tails of the linked source
                // documents; with it, they are summed from the group's simulation rows.
                if (!dati.ImballaggioAutomatico)
                {
                    // With no link table on the entity the totals are left as they were.
                    if (fatturazioneOrdiniEntity.TabelleLinkEvasioneDocumenti != null)
                    { 
                        StringBuilder sb = new StringBuilder();
                        DataDB datadb = DataDBFactory.DBCreate();
                        DataTable result = new DataTable();

                        sb.Clear();
                        // The inner query takes each source document once through MAX per IdDoc
                        // and the outer one sums them, so several link rows to one document do not
                        // multiply its totals: documents with 5 and 2 parcels linked three times
                        // and once give 7.
                        sb.Append("SELECT TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                        sb.Append("FROM (");
                        sb.Append("SELECT TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                        sb.AppendFormat("FROM {0} L ", fatturazioneOrdiniEntity.TabelleLinkEvasioneDocumenti.TableName);
                        // Sales-cycle and customer-order origins read ATTDocCoda; any other family
                        // reads PASDocCoda.
                        sb.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ", Common.UtilityGestionale.TipoFamiglia(fatturazioneOrdiniEntity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || Common.UtilityGestionale.TipoFamiglia(fatturazioneOrdiniEntity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdineCliente ? "ATTDocCoda" : "PASDocCoda");
                        sb.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                        sb.Append("GROUP BY L.IdDoc) TMP");

                        DataParameters param = new DataParameters();
                        param.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, dati.IdDocRelationInfo));
                        datadb.ExecuteRead(result, sb.ToString(), param);

                        if (result.Rows.Count > 0)
                        {
                            dati.TotaleNumeroColli = DataTableHelper.GetField<int>(result.Rows[0], "TotaleNumColli");
                            dati.TotalePesoNetto = DataTableHelper.GetField<decimal>(result.Rows[0], "TotalePesoNetto");
                            dati.TotalePesoLordo = DataTableHelper.GetField<decimal>(result.Rows[0], "TotalePesoLordo");
                            dati.TotaleCubaggio = DataTableHelper.GetField<decimal>(result.Rows[0], "TotaleCubaggio");
                        }

                    }
                }
                else
                {
                    CalcolaImballaggiAutomatici(dati, tempTableSlave);
                }
            }

            resultEntity.Data.Add("DatiCreazioneDocumentoFatturazioneOrdini", SerializeHelper.DataContractSerialize(datiTrasporto, false));
            fatturazioneOrdiniEntity.DatiModificabili = datiTrasporto;
        }

        /// <summary>
        /// Sums parcels, weights and volume of the group's simulation rows after resetting the
        /// totals, so rows with 3 and 2 parcels give 5 and a group with no rows ends at zero.
        /// </summary>
        private void CalcolaImballaggiAutomatici(FatturazioneOrdiniDatiModificabili datiTrasporto, string simulazioneOrdiniRighe)
        {
            //Esegue un select * 
            //Ciclo sulle righe
            //Sommatoria
            DataDB datadb = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM {0} ", simulazioneOrdiniRighe);
            // The group id is an int written into the text; the table name is the simulation slave
            // temp table.
            sb.AppendFormat("WHERE IdDocRelationInfo = {0}", datiTrasporto.IdDocRelationInfo);
            List<RigaSimulazioneDocumentoFatturazioneOrdini> result = datadb.ExecuteRead<List<RigaSimulazioneDocumentoFatturazioneOrdini>>(sb.ToString());

            datiTrasporto.TotaleNumeroColli = 0;
            datiTrasporto.TotalePesoNetto = 0;
            datiTrasporto.TotalePesoLordo = 0;
            datiTrasporto.TotaleCubaggio = 0;
            foreach (RigaSimulazioneDocumentoFatturazioneOrdini riga in result)
            {
                datiTrasporto.TotaleNumeroColli = datiTrasporto.TotaleNumeroColli + riga.NumeroColli;
                datiTrasporto.TotalePesoNetto = datiTrasporto.TotalePesoNetto + riga.PesoNetto;
                datiTrasporto.TotalePesoLordo = datiTrasporto.TotalePesoLordo + riga.PesoLordo;
                datiTrasporto.TotaleCubaggio = datiTrasporto.TotaleCubaggio + riga.Cubaggio;
            }
        }

        /// <summary>
        /// Replaces the invoice's deducted-service rows with those computed from its parameters;
        /// when none are returned, existing rows are left as they are. New rows are numbered after
        /// the last remaining row, one number per returned item even when an item is invalid and
        /// skipped, so last row 10 with three items, the second invalid, gives rows 11 and 13.
        /// </summary>
        protected void InserisciRigheDetratto(DocumentoOperativoEntity entityDestinazione)
        {
            GeneraRigheDetrattoParamEntity parametri = ((DocumentoVenditaEntity)entityDestinazione).GeneraParametriDetratto();
            RigheDetrattoResult result = AlbeTorVendite.GetRigheDetratto(AlbeTor, parametri);
            if (result.RigheDetratto.Count > 0)
            {
                ((DocumentoVenditaEntity)entityDestinazione).EliminaRigheDetratto();
                RigaDocumentoVendita riga = null;
                int idRigaNumero = entityDestinazione.GetRigheDocumento<RigaDocumentoVendita>().Last().NumeroRiga + 1;
                for (int i = 0; i <= result.RigheDetratto.Count() - 1; i++)
                {
                    if (result.RigheDetratto[i].IsValid)
                    {
                        riga = (RigaDocumentoVendita)entityDestinazione.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
                        riga.IsServizioDetratto = true;
                        // Each row is added at its number, filled from the returned item, then
                        // totalled with the invoice's exchange, the VAT rate of its code and the
                        // agent lines.
                        entityDestinazione.GetRigheDocumento<RigaDocumentoVendita>().Add(riga, idRigaNumero);
                        entityDestinazione.SetRigaDocumento((RigaDocumentoVendita)riga, result.RigheDetratto[i]);
                        entityDestinazione.CalcolaTotaliRiga(riga, entityDestinazione.CambioDocumentoEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.TipoScontoListino, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.ScontoAValoreUnitario);
                    }

                    idRigaNumero = idRigaNumero + 1;
                }
            }
        }


        /// <summary>
        /// Aligns the CONAI values of an invoice row with the order data: quantity is computed only
        /// when both customer and article are subject; an existing exemption clears quantity and
        /// fee when either is not subject and is then set to the order row's exemption when it
        /// differs; the fee follows the material's value when both are subject.
        /// </summary>
        private void ImpostaCONAI(RigaDocumentoOperativo riga, RigaDocumentoFatturazioneOrdini rigaFatturazione)
        {
            if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
            {
                // Quantity subject to CONAI is the net weight less the exempt share, using the
                // row's exemption before it is realigned below: PesoNetto 200 with 25% exemption
                // gives 2 × 75 = 150.
                riga.QuantitaConai = (riga.PesoNetto / 100) * (100 - riga.PercentualeEsenzioneConai);
            }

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

            // The fee is MAGImportoContributoConaiTONEURO, read from the material's CONAI entry in
            // the query of CompilaRigheDestinazione.
            if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai && riga.ImportoContributoConaiTONEURO != rigaFatturazione.MAGImportoContributoConaiTONEURO)
            {
                riga.ImportoContributoConaiTONEURO = rigaFatturazione.MAGImportoContributoConaiTONEURO;
            }
        }
        #endregion
    }
}
