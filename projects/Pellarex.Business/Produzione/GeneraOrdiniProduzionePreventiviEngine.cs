using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Classe wizard GeneraOrdiniProduzionePreventivi, Engine.
    /// Template own engine per wiz. Documenti di testa con selezione di righe padre
    /// </summary>
    public class GeneraOrdiniProduzionePreventiviEngine : WizardEngineBase
    {
        #region Dichiarazioni variabili

        /// <summary>
        /// Esito dell'operazione corrente
        /// </summary>
        private ResultEntity mResult;

        /// <summary>
        /// Parametri operazione corrente
        /// </summary>
        private DataParameters mParameters;

        /// <summary>
        /// Entità del wizard corrente
        /// </summary>
        protected GeneraOrdiniProduzionePreventiviEntity Entity
        {
            get { return mEntity as GeneraOrdiniProduzionePreventiviEntity; }
        }
        #endregion

        /// <summary>
        /// Crea l'Engine			
        /// </summary>
        /// <param name="itemName">Nome del model </param>
        protected GeneraOrdiniProduzionePreventiviEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Legge i dati del documento.
        /// </summary>
        /// <returns></returns>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();

            return mEntity;
        }

        /// <summary>
        /// Passa alla prossima schermata del wizard.
        /// </summary>
        /// <returns>Esito passaggio alla prossima schermata.</returns>
        protected override ResultEntity ToNextState()
        {
            //Esito dell'operazione
            mResult = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Impostazioni":
                    // The refresh builds the selection tables that the later steps query by table
                    // name.
                    mResult = EseguiRefresh(Entity.CurrentState, Entity);
                    break;
                case "Selezione":
                    //Effettua il check della selezione di righe di selezioni, se superato passo alla schermata successiva.
                    Entity.ListaControllo = true;
                    mResult = Esito();
                    break;
                case "ListaControllo":
                    Entity.ListaControllo = false;
                    mResult = Esito();
                    break;
            }

            return mResult;
        }

        /// <summary>
        /// Effettua il check dell'Entity per verificare che siano presenti le condizioni per l'operazione richiesta
        /// </summary>
        /// <param name="operation">Operazione in base alla quale effettuare i check</param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (Entity.CurrentState == "Selezione")
            {
                //Check righe selezionate
                if (operation == WizardOperation.Ok || operation == WizardOperation.OkList)
                {
                    CheckRigheSelezionate(Entity, messageList);
                }
            }
        }

        /// <summary>
        /// Passa alla prima schermata del wizard.
        /// </summary>
        /// <returns>Esito passaggio alla prima schermata.</returns>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Passa alla schermata precedente del wizard.
        /// </summary>
        /// <returns>Esito passaggio alla schermata precedente.</returns>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Passa all'ultima schermata del wizard.
        /// </summary>
        /// <returns>Esito passaggio all'ultima schermata.</returns>
        protected override ResultEntity ToLastState()
        {
            //Esito dell'operazione
            mResult = new ResultEntity();

            return mResult;
        }

        /// <summary>
        /// Esegue il refresh della griglia principale sulla base dei parametri di ricerca.
        /// </summary>
        /// <param name="currentState">Schermata corrente</param>
        /// <param name="entity">Entity del wizard</param>
        /// <returns>Entity con esito della generazione documenti</returns>
        protected virtual ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mParameters = entity.GetDataParameters(currentState);

            //  Converto codice in diciture usabili al plugin
            UtilityGestionaleDataLayer dal = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            List<string> range;
            // CODICE ARTICOLO
            range = dal.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            // The bounds are added only when CodBetween returns some. Indexing assumes a non-empty
            // result holds the lower bound at index 0 and the upper bound at index 1.
            if (range.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, range[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, range[1]));
            }
            // Numero Preventivo
            range = dal.CodBetween(Entity.NumeroPreventivoDa, Entity.NumeroPreventivoA, Entity.GetStringLenFromAttribute("NumeroPreventivoDa"), true, "ANAPreventiviCommessa", "NumeroPreventivo");
            // This follows the same rule as the article range. Without a result, neither
            // quote-number parameter is passed.
            if (range.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroPreventivoDa", DataType.String, range[0]));
                mParameters.Add(new DataParameter("@NumeroPreventivoA", DataType.String, range[1]));
            }

            // Creo la tabella temporanea
            PropertyRelation pr = new PropertyRelation("IdPreventivo", "IdPreventivo", DataType.Decimal);
            // Master quote rows and their slave rows are linked on IdPreventivo. Selection and
            // generation both read these two tables.
            TempTable1N tempTable = CreateTempTable1NSP<RigaDocumentoSelezioniPreventiviMaster, RigaDocumentoSelezioniPFSlave>("Selezione", "ANAGeneraOrdiniProduzionePreventivi", mParameters, pr, "NumeroPreventivo", "NrRiga");
            mResult.Data.Add(tempTable);
            Entity.Selezione = tempTable;
            // Se il refresh ritorna un risultato nullo, torno alla schermata iniziale e segnalo
            if (tempTable.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                // Putting CurrentState into the result data sends the wizard back to the filter
                // screen.
                mResult.Data.Add("CurrentState", "Impostazioni");
            }

            return mResult;
        }

        /// <summary>
        /// Checka se tra le righe di selezioni ci sono righe etichettate come selezionate, in caso negativo blocca l'esito con un warning.
        /// </summary>
        /// <param name="entity">Entità del wizard</param>
        /// <param name="messageList">Lista dei messaggi</param>
        protected virtual void CheckRigheSelezionate(AbstractWizardEntity entity, MessageList messageList)
        {
            //Ricerco le righe selezionate, se non ce n'è segnalo con un warning.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.Selezione.Master.TableName);
            // At least one master row must be flagged as selected. Note that the generation loop
            // reads the slave rows flagged as selected.
            if (db.ExecuteRead<List<RigaDocumentoSelezioniPreventiviMaster>>(sql.ToString()).Count == 0)
                messageList.Add(new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning));
        }

        /// <summary>
        /// Checka se nella tabella specificata dal suo nome sono presenti o meno righe (solitamente delle tabelle temporanee).
        /// </summary>
        /// <param name="result">Entità risultante per lo spostamento di stato</param>
        /// <param name="tableName">Nome della tabella da cercare</param>
        protected virtual void CheckPresenzaRighe(ResultEntity result, string tableName)
        {
            StringBuilder sql = new StringBuilder();
            //Recupero la prima riga come check
            sql.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            //Eseguo la sql
            db.ExecuteRead(table, sql.ToString());

            //Se non ho righe segnalo
            if (table.Rows.Count == 0)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                // This writes to mResult, not to the result parameter.
                mResult.Data.Add("CurrentState", "Impostazioni");
            }
        }

        /// <summary>
        /// Genera gli ordini di produzione a partire dai preventivi selezionati
        /// </summary>
        /// <returns>Esito della generazione degli ordini di produzione</returns>
        protected virtual ResultEntity Esito()
        {
            //Richiamo il db, vado a lavorare sul db.
            DataDB db = DataDBFactory.DBCreate();
            ResultEntity result = new ResultEntity();
            StringBuilder sql = new StringBuilder();
            OrdineProduzioneEngine ordineProduzioneEngine = null;
            OrdineProduzioneEntity ordineProduzioneEntity = null;
            MessageList messageList = null;

            //Creo le tabelle temporanee di esito
            TempTable tempEsitoPositivo = Entity.EsitoPositivo;
            TempTable1N resultEsitoNegativo = Entity.EsitoNegativo;

            // Both outcome tables are created together on the first run, keyed on the negative
            // one. On later runs they are emptied so rows from the check pass do not pile up with
            // the save pass.
            if (resultEsitoNegativo == null)
            {
                tempEsitoPositivo = CreaTabelleEsitoPositivo();
                resultEsitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito(tempEsitoPositivo, resultEsitoNegativo);
            }

            //Recupero i documenti di selezione, ciclo su ognuno di essi recuperando anche le rispettive righe, uso delle join per velocizzare il carico
            sql.Clear();
            // The join repeats the quote header columns on every selected row. Each selected row
            // yields at most one order.
            sql.AppendFormat("SELECT * FROM {0} ", Entity.Selezione.Slave.TableName);
            sql.AppendFormat("INNER JOIN {0} on {0}.IdPreventivo = {1}.IdPreventivo ", Entity.Selezione.Master.TableName, Entity.Selezione.Slave.TableName);
            sql.AppendFormat("WHERE {0}.IsSelected <> 0", Entity.Selezione.Slave.TableName);
            foreach (RigaDocumentoSelezioniPFSlave rigaPF in db.ExecuteRead<List<RigaDocumentoSelezioniPFSlave>>(sql.ToString()))
            {
                //Creo l'engine dell'Ordine di Produzione per effettuare la generazione ed il salvataggio
                if (CheckGenerazioneOrdiniNecessaria(rigaPF))
                {
                    // A new engine is created for every row so that no entity state carries over
                    // from the previous order.
                    ordineProduzioneEngine = CreateEngine<OrdineProduzioneEngine>("OrdineProduzione");
                    ordineProduzioneEngine.LinkedEngineName = "Ordine Produzione generato da Generazione Ordini";
                    ordineProduzioneEntity = ordineProduzioneEngine.ExecuteRead<OrdineProduzioneEntity>();
                    ordineProduzioneEntity.State = EntityState.Added;

                    //Faccio il link con il documento di provenienza
                    OrdineProduzioneDocumentiLink ordineDocumentoLink = new OrdineProduzioneDocumentiLink();
                    ordineDocumentoLink.IdDocumentoLink = rigaPF.IdPreventivo;
                    ordineDocumentoLink.IdRigaLink = rigaPF.IdRiga;
                    ordineDocumentoLink.TipoDocumentoLink = TipologiaDocumento.Preventivo;
                    ordineProduzioneEntity.DocumentiLink.Add(ordineDocumentoLink);

                    List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazioneLista = new List<RigaDettaglioMovimentazioneBase>();
                    List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> righeDettaglioSlaveCommessaLista = new List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini>();
                    List<RigaDettaglioEvasioneCommon> righeRipartizioneOverheadLista = new List<RigaDettaglioEvasioneCommon>();

                    // When the bill of materials has no revision (IdRevisione 0), revision 1 is
                    // used.
                    DistintaBaseInfo infoRevisioneDistintaBase = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.AlbeTor, rigaPF.Articolo);

                    //Creo la testata del documento di origine, già presente a disposizione
                    RigaDocumentoSelezioniMaster rigaDocumento = new RigaDocumentoSelezioniMaster()
                    {
                        TipoDocumento = TipologiaDocumento.Preventivo,
                        IdDocumento = rigaPF.IdRiga,
                        Articolo = rigaPF.Articolo,
                        Descrizione = rigaPF.Descrizione,
                        IdRevisioneSemilavorato = (infoRevisioneDistintaBase.IdRevisione != 0 ? infoRevisioneDistintaBase.IdRevisione : 1),
                        QuantitaDaProdurre = rigaPF.Qta,
                        DataDocumento = Entity.DataRegistrazione,
                        DataPresuntaConsegna = rigaPF.DataPrevistaConsegna,
                        IdAnagrafica = rigaPF.IdAnagrafica,
                        RagioneSociale = rigaPF.RagioneSociale,
                        DataRegistrazione = Entity.DataRegistrazione,
                        CausaleAnalitica = rigaPF.CausaleAnalitica,
                        Commessa = rigaPF.Commessa,
                        SottoCommessa = rigaPF.SottoCommessa,
                        NumeroDocumento = rigaPF.NumeroPreventivo
                    };

                    //Creo i parametri specifici di riparto e tipo movimentazione
                    DataParameters parametri = new DataParameters();
                    parametri.Add(new DataParameter("TipoMovMat", DataType.Decimal, TipoMovimentoAnalitico.Materiale));
                    parametri.Add(new DataParameter("TipoRipartizione", DataType.Decimal, TipoRipartoAnalitico.Nessuno));
                    parametri.Add(new DataParameter("TipoMovLavInt", DataType.Decimal, TipoMovimentoAnalitico.LavorazioneInterna));
                    parametri.Add(new DataParameter("TipoMovLavEst", DataType.Decimal, TipoMovimentoAnalitico.LavorazioneEsterna));
                    parametri.Add(new DataParameter("TipoMovMan", DataType.Decimal, TipoMovimentoAnalitico.Manodopera));

                    //Ricerco le righe di movimentazione per il preventivo selezionato
                    sql.Clear();
                    // QuantitaDaProdurreBase converts the quote quantity into the base unit. For
                    // example, a factor of 1000 and a Qta of 2.5 give 2500. Because of the OUTER
                    // APPLY, a row with no conversion factor is kept and its base quantity comes
                    // out NULL.
                    sql.Append("SELECT *, CodUnMis = CodUnitaMisura, QuantitaDaProdurre = Qta, QuantitaDaProdurreBase = FC.FattoreConversione * Qta, ValoreUnitario = CostoUnitario, ");
                    sql.Append("TipoRiga = A.TipoArticoloProduzione ");
                    sql.Append("FROM ANAPreventiviCommessaRighe ");
                    // The INNER JOIN drops quote rows whose CodArt is not in the article master,
                    // so those rows never reach the material check below.
                    sql.Append("INNER JOIN MAGAnagraficaArticoli A ON ANAPreventiviCommessaRighe.CodArt = A.CodArt ");
                    sql.Append("OUTER APPLY DBO.FUNFattoreConversioneBase(A.CodArt,CodUnitaMisura,0) FC ");
                    sql.AppendFormat("WHERE IdPreventivo = {0} AND IdSAL = {1}  ", rigaPF.IdPreventivo, rigaPF.IdRiga);
                    // Only raw-material movements with the "all" split type count as materials.
                    // Processing and manpower rows are read by the phase query instead.
                    sql.Append("AND TipoMovimento = @TipoMovMat AND TipoRipartizione = @TipoRipartizione ");

                    //Invoco la query e riempio una List di RigaDocumentoSelezioniSlave
                    List<RigaDocumentoSelezioniSlave> righeMovimentazioneMaterialeOriginale = db.ExecuteRead<List<RigaDocumentoSelezioniSlave>>(sql.ToString(), parametri);

                    // The list is new for each row so that messages from the previous quote are
                    // not attributed to this one.
                    messageList = new MessageList();
                    //Scorro tutti i materiali del PF e controllo che siano Materie Prime o Semilavorati
                    foreach (RigaDocumentoSelezioniSlave rigaDettaglioMov in righeMovimentazioneMaterialeOriginale)
                    {
                        // Each material must be a raw material or an internal semi-finished item.
                        // Every other type adds one message, and any single message rejects the
                        // whole order.
                        if (rigaDettaglioMov.TipoFiglio != TipoRigaLegameDistintaBase.MateriaPrima && rigaDettaglioMov.TipoFiglio != TipoRigaLegameDistintaBase.Semilavorato)
                        {
                            messageList.Add(new MessageItem("L'articolo " + rigaDettaglioMov.Articolo + " impostato come materiale del preventivo " + rigaPF.NumeroPreventivo + " non è né una Materia Prima né un Semilavorato", -1));
                        }
                    }
                    // A rejected row is written to the negative outcome here, and the order is not
                    // built at all.
                    if (messageList.Count > 0)
                        RiempiTabelleEsitoNegativo(resultEsitoNegativo, rigaDocumento, messageList);

                    if (messageList.Count <= 0)
                    {
                        //Ricerco le fasi da lavorare per il preventivo selezionato
                        sql.Clear();
                        sql.Append("SELECT ");
                        // The literal movement codes 2 and 3 both give TipoRiga 2 and any other
                        // code gives 1. They do not follow the @TipoMov parameters, so they must
                        // be changed by hand if the enum values move.
                        sql.Append("TipoRiga = CASE WHEN TipoMovimento = 3 THEN 2 WHEN TipoMovimento = 2 THEN 2 ELSE 1 END, ");
                        sql.Append("CodFase = CodAnagLavorazioni, CodUnMis = CodUnitaMisura, QtaDalavorare = Qta, CostoUnit = CostoUnitario, CodCentro = CodCentroLavoro, ");
                        // Code 2 puts Ore into the manpower time and code 3 or an internal process
                        // puts it into the processing time. For example, a row with TipoMovimento
                        // 2 and Ore 4 gives TempoManPrev 4 and TempoLavPrev 0.
                        sql.Append("CodMacchina, CodOperaio, TempoManPrev = CASE WHEN TipoMovimento = 2 THEN Ore ELSE 0 END, TempoLavPrev = CASE WHEN TipoMovimento = 2 THEN 0 ELSE Ore END, ");
                        // The unit cost is split the same way as the hours: manpower cost only for
                        // code 2, processing cost for every other code.
                        sql.Append("CostoManPrev = CASE WHEN TipoMovimento = 2 THEN CostoUnitario ELSE 0 END, CostoLavPrev = CASE WHEN TipoMovimento = 2 THEN 0 ELSE CostoUnitario END ");
                        sql.Append("FROM ANAPreventiviCommessaRighe ");
                        sql.AppendFormat("WHERE IdPreventivo = {0} AND IdSAL = {1}  ", rigaPF.IdPreventivo, rigaPF.IdRiga);
                        sql.Append("AND (TipoMovimento = @TipoMovLavInt OR TipoMovimento = @TipoMovLavEst OR TipoMovimento = @TipoMovMan )");

                        //Invoco la query e riempio una List di RigaFaseOrdineProduzione
                        List<RigaFaseOrdineProduzione> righeFasiPreventivo = db.ExecuteRead<List<RigaFaseOrdineProduzione>>(sql.ToString(), parametri);

                        //Compilo la OrdineProduzioneEntity con le righe selezionate del documento e i materiali corrispondenti
                        CreateDataLayer<OrdineProduzionePrepare>("OrdineProduzionePrepare").FillOrdineProduzioneEntity(ordineProduzioneEntity, rigaDocumento, righeMovimentazioneMaterialeOriginale, righeFasiPreventivo, righeDettaglioMovimentazioneLista, righeRipartizioneOverheadLista, righeDettaglioSlaveCommessaLista, Entity.PrelievoWIP, Entity.ValorizzaConsuntivoMP, Entity.ValorizzaConsuntivoFasi, Entity.NumeraDocumento, Entity.RegistraDocumento);

                        //Estraggo la messageList e la inserisco nello stato
                        ordineProduzioneEntity.WarningOff = !Entity.WarningBloccanti;
                        // This replaces the material list, which is always empty at this point
                        // because any material message skips this branch.
                        messageList = ordineProduzioneEngine.ExecuteCheckEntity();
                        if (ordineProduzioneEntity.IsValidated)
                        {
                            // In check-only mode nothing is written and no transaction is opened.
                            // A validated order is still listed as positive.
                            if (!Entity.ListaControllo)
                            {
                                try
                                {
                                    // Each order gets its own transaction, so a failure rolls back
                                    // only that order. Orders already committed in earlier
                                    // iterations stay saved.
                                    db.Open();
                                    db.BeginTransaction();
                                    //Effettuo il save del documento generato
                                    ordineProduzioneEngine.ExecuteUpdate(db);
                                    // The id is read after ExecuteUpdate so it carries the value
                                    // the save leaves on the entity.
                                    rigaDocumento.IdDocOrdineGenerato = ordineProduzioneEntity.IdDocumento;
                                    //Aggiungo il documento appena generato all'esito per visualizzarlo in griglia
                                    RiempiTabellaEsitoPositivo(tempEsitoPositivo, ordineProduzioneEntity);
                                    //Arrivo qua se non ho nessun errore, considero la transaction valida
                                    db.CommitTransaction();
                                }
                                catch (Exception ex)
                                {
                                    // The exception can come from Open or BeginTransaction before
                                    // a transaction exists, so the rollback runs only when one is
                                    // active.
                                    if (db.IsTranctionActive)
                                        db.RollbackTransaction();
                                    MessageItem message = new MessageItem("{0}", -1, MessageType.Warning, ex.Message.ToString());
                                    messageList.Add(message);
                                    RiempiTabelleEsitoNegativo(resultEsitoNegativo, rigaDocumento, messageList);
                                }
                                finally
                                {
                                    // The connection is closed on both success and failure,
                                    // because each loop iteration reopens it.
                                    db.Close();
                                }
                            }
                            else
                            {
                                RiempiTabellaEsitoPositivo(tempEsitoPositivo, ordineProduzioneEntity);
                            }
                        }
                        else
                        {
                            RiempiTabelleEsitoNegativo(resultEsitoNegativo, rigaDocumento, messageList);
                        }
                    }
                }
            }
            //Refresho le due tabelle di esito
            this.Refresh(tempEsitoPositivo);
            this.Refresh(resultEsitoNegativo);

            //Riempio il dataCarrier di esito
            result.Data.Add(tempEsitoPositivo);
            result.Data.Add(resultEsitoNegativo);

            return result;
        }

        /// <summary>
        /// Serve per creare la struttura dati delle tabbelle temporanee di esito positivo.
        /// </summary>
        /// <returns>Ritorna la struttura TemporaryTable per l'esito positivo.</returns>
        protected virtual TempTable CreaTabelleEsitoPositivo()
        {
            //Stessa cosa ma la tabella temporanea di esito
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT CAST(0 As Integer) AS IdDoc, CAST('' AS  Varchar(15)) AS NumeroDocumento, CAST('' AS DateTime) As DataPresuntaConsegna, CAST('' As Varchar(50)) As CodArt, CAST('' As Varchar(1024)) As Descrizione,  CAST(0 As Decimal(19,8)) As QtaDaProdurre ");
            // SELECT ... INTO with WHERE 0 = 1 creates the table with these column types and no
            // rows.
            sql.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoPositivoGenerazioneOrdini>("EsitoPositivo", sql.ToString(), null, true);
        }

        /// <summary>
        /// Serve per creare la struttura dati delle tabelle temporanee di esito negativo.
        /// </summary>
        /// <returns>Ritorna la struttura TemporaryTable1N per l'esito negativo.</returns>
        protected virtual TempTable1N CreaTabelleEsitoNegativo()
        {
            //Stessa cosa ma la tabella temporanea di esito negativo
            StringBuilder sqlMaster = new StringBuilder();
            sqlMaster.Clear();
            // RelationInfoErrori is the key that ties each error header to its detail rows.
            sqlMaster.Append("SELECT CAST('' As Varchar(255)) AS RelationInfoErrori, CAST('' As Varchar(50)) As CodArt, CAST(0 As Decimal(19,8)) As QtaDaProdurre, REPLICATE(30, '') AS Descrizione ");
            sqlMaster.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            StringBuilder sqlSlave = new StringBuilder();
            sqlSlave.AppendFormat("SELECT CAST('' As Varchar(255)) AS RelationInfoErrori, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            sqlSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            //Creo la struttura
            PropertyRelation prEsitoNegativo = new PropertyRelation("RelationInfoErrori", "RelationInfoErrori", DataType.String);

            return CreateTempTable1N<TestaEsitoNegativoGenerazioneOrdini, RigaEsitoNegativoGenerazioneOrdini>("EsitoNegativo", sqlMaster.ToString(), null, sqlSlave.ToString(), null, prEsitoNegativo, false);
        }

        /// <summary>
        /// Si occupa di svuotare le tabelle di esito per evitare pericoli con il genera multiplo.
        /// </summary>
        /// <param name="esitoPositivo">Tabella di esito positivo</param>
        /// <param name="esitoNegativo">Tabella di esito negativo</param>
        protected virtual void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            // The positive table is checked on its own because it may be null or unnamed even when
            // the negative one exists.
            if (esitoPositivo != null && !string.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                sql.Clear();
                sql.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                db.ExecuteCommand(sql.ToString());
            }
            if (esitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    sql.Clear();
                    sql.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    db.ExecuteCommand(sql.ToString());
                }
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    sql.Clear();
                    sql.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    db.ExecuteCommand(sql.ToString());
                }
            }
        }

        /// <summary>
        /// Verifica se sono presenti righe su cui generare ordini, in caso contrario blocca la generzione
        /// </summary>
        /// <param name="rigaPF">Riga su cui generare l'ordine</param>
        /// <returns></returns>
        protected virtual bool CheckGenerazioneOrdiniNecessaria(RigaDocumentoSelezioniPFSlave rigaPF)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable groupBy = new DataTable();

            // Only rows of the same quote that are selected and have a positive quantity count.
            sql.AppendFormat("SELECT Qta FROM {0} Selezione WHERE Selezione.IsSelected <> 0 AND IdPreventivo = @IdPreventivo AND Qta > 0 ", Entity.Selezione.Slave.TableName);
            db.ExecuteRead(groupBy, sql.ToString(), new DataParameter("IdPreventivo", DataType.Decimal, rigaPF.IdPreventivo));

            return (groupBy.Rows.Count > 0);
        }

        /// <summary>
        /// Riempie la tabella di esito Positivo dell'operazione
        /// </summary>
        /// <param name="esitoPositivo">Tabella con i dati di esito Positivo</param>
        /// <param name="ordineProduzioneEntity">Dati su cui recuperare le informazioni per il riempimento delle temporanee</param>
        protected virtual void RiempiTabellaEsitoPositivo(TempTable esitoPositivo, OrdineProduzioneEntity ordineProduzioneEntity)
        {
            //Riempio la linea dell'esito positivo
            StringBuilder sql = new StringBuilder();
            DataParameters param = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            // The description comes from the article master, not from the quote row.
            ProdottiArticoli caricoArticoli = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, ordineProduzioneEntity.ProdottoFinito);

            //Aggiungo il documento appena generato all'esito per visualizzarlo in griglia
            param.Add(new DataParameter("IdDoc", DataType.Decimal, ordineProduzioneEntity.IdDocumento));
            param.Add(new DataParameter("NumeroDocumento", DataType.String, ordineProduzioneEntity.NumeroDocumento));
            param.Add(new DataParameter("DataPresuntaConsegna", DataType.Date, ordineProduzioneEntity.DataPresuntaConsegna));
            param.Add(new DataParameter("CodArt", DataType.String, ordineProduzioneEntity.ProdottoFinito));
            param.Add(new DataParameter("Descrizione", DataType.String, caricoArticoli.Descrizione));
            param.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, ordineProduzioneEntity.QuantitaDaProdurre));

            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            sql.Append("(IdDoc, NumeroDocumento, DataPresuntaConsegna, CodArt, Descrizione, QtaDaProdurre) ");
            // Style 103 reads a text date as dd/mm/yyyy.
            sql.Append("VALUES (@IdDoc, @NumeroDocumento, CONVERT(DATETIME , @DataPresuntaConsegna, 103), @CodArt, @Descrizione, @QtaDaProdurre)");

            db.ExecuteCommand(sql.ToString(), param);
        }

        /// <summary>
        /// Riempie la tabella di esito Negativo dell'operazione
        /// </summary>
        /// <param name="esitoNegativo">Tabella con i dati di esito Negativo</param>
        /// <param name="rigaProdottoFinito">Dati del PF su cui riportare l'errore</param>
        /// <param name="messageList">Lista dei messaggi di errore</param>
        protected virtual void RiempiTabelleEsitoNegativo(TempTable1N esitoNegativo, RigaDocumentoSelezioniMaster rigaProdottoFinito, MessageList messageList)
        {
            StringBuilder sqlColonne = new StringBuilder();
            StringBuilder sqlValori = new StringBuilder();
            StringBuilder sqlInsert = new StringBuilder();
            StringBuilder sqlInsertSlave = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            //Generazione della relation da inserire su tabella, indica l'identificativo che identifica l'errore su una riga.
            string relInfoErrori = (rigaProdottoFinito.Articolo + "SAL:" + rigaProdottoFinito.IdRiga.ToString());

            //Scrivo il documento di errore sulla tabella
            sqlColonne.Append("RelationInfoErrori, CodArt, QtaDaProdurre, Descrizione");
            sqlValori.Append("@RelationInfoErrori, @CodArt, @QtaDaProdurre, @Descrizione ");
            sqlInsert.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, sqlColonne, sqlValori);

            DataParameters paramHeader = new DataParameters();
            paramHeader.Add(new DataParameter("@RelationInfoErrori", DataType.String, relInfoErrori));
            paramHeader.Add(new DataParameter("@CodArt", DataType.String, rigaProdottoFinito.Articolo));
            paramHeader.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, rigaProdottoFinito.QuantitaDaProdurre));
            paramHeader.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));
            db.ExecuteCommand(sqlInsert.ToString(), paramHeader);

            //Scrivo ogni singolo record di errore sulla tabella
            sqlInsertSlave.AppendFormat("INSERT INTO {0} (RelationInfoErrori, IdErrore, Errore, TipoErrore) VALUES (@RelationInfoErrori, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);
            DataParameters paramSlave;
            int count = 0;

            foreach (MessageItem message in messageList)
            {
                paramSlave = new DataParameters();
                paramSlave.Add(new DataParameter("@RelationInfoErrori", DataType.String, relInfoErrori));
                // Error ids restart from 1 for each order, in list order.
                paramSlave.Add(new DataParameter("@IdErrore", DataType.Decimal, ++count));
                string text = message.Text;
                // The quote number is prepended to the stock-unload message so the grid shows
                // which quote lacks material.
                if (text.Contains("Non è stato possibile scaricare automaticamente"))
                    text = text.Insert(0, "Il materiale del Preventivo " + rigaProdottoFinito.NumeroDocumento + " non è disponibile. ");
                paramSlave.Add(new DataParameter("@Errore", DataType.String, text));
                // The message type is stored as a number in TipoErrore.
                paramSlave.Add(new DataParameter("@TipoErrore", DataType.Decimal, Convert.ToInt16(message.Type)));
                db.ExecuteCommand(sqlInsertSlave.ToString(), paramSlave);
            }
        }
    }
}
