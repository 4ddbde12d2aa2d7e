/*
 * Runs production commands against a production order: each public method first fills in whatever
 * order references the command entity lacks (the order ID, number and date, and for phase commands
 * the phase row and sequence), then checks the order ID against PRDDocTeste and, for phases, the
 * phase row against PRDDocFasi. EseguiComando_GestionePause only validates and reports.
 * EseguiComando_AvanzamentoFasi fills an AvanzamentoFasi engine entity from a parameter entity and
 * saves it. EseguiComando_VersamentoProdottoFinito builds temp tables of order rows and movement
 * details, compiles a warehouse movement and saves it through the MovimentiMagazzino engine. Both
 * saves run in one transaction on a local DataDB and record a positive outcome with linked
 * document, or a negative outcome with errors through GestioneErrori.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Produzione;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Magazzino;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Sottoclasse di DataLayer per la gestione della entity ComandoProduzioneEntity.
    /// </summary>
    public partial class ComandoProduzioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Conserva le proprietà (Master) relative alle RigheDettagliateTestaTempTable disponibili (selezionabili per essere visualizzati).
        /// </summary>        
        public TempTable RigheDettagliateTestaTempTable { get; set; }

        /// <summary>
        /// Conserva le proprietà (Slave) relative alle RigheDettagliateRigheTempTable disponibili (selezionabili per essere visualizzati).
        /// </summary>        
        public TempTable RigheDettagliateRigheTempTable { get; set; }

        /// <summary>
        /// Conserva le proprietà (Master - Slave) relative alle OrdiniProduzione disponibili ( per essere visualizzati).
        /// </summary>  
        public TempTable1N OrdiniProduzione { get; set; } 
        
        /// <summary>
        /// Cnserva le proprietà per la TempTable DettagliMovimentazioneTeste.
        /// </summary>   
        public TempTable DettagliMovimentazioneTeste { get; set; }
   
        /// <summary>
        /// Cnserva le proprietà per la TempTable DettagliMovimentazioneRighe.
        /// </summary>   
        public TempTable DettagliMovimentazioneRighe { get; set; }

        #region "Costruttori"
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Nome dell'item dell'engine da cui viene chiamata la create</param>
        protected ComandoProduzioneDataLayer(string itemName)
            : base(itemName)
        {

        }
        #endregion

        #region "Metodi di Comando"

        #region " EseguiComando_GestionePause "
        /// <summary>
        /// Gestione del comando di produzione Gestione Pause.
        /// </summary>  
        /// <param name="comandoProduzioneEntity">ComandoProduzioneEntity</param>
        /// <param name="messageList">MessageList</param>
        public void EseguiComando_GestionePause(ComandoProduzioneEntity comandoProduzioneEntity, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            //Controllo se ricevo gli ID o se invece devo prelevarli partendo dagli altri parametri.
            MessageList messageListTemp = new MessageList();
            
            #region "Gestione Informazioni di Riferimento all'Ordine di Produzione in formato AUTOPOPULATION (DA PREFERIRE)"
            // An order ID of 0 means the caller gave none, so the value from
            // RecuperaIdDocOrdineProduzione is stored on the entity. The result can still be 0,
            // and the checks and messages below treat that as a missing reference.
            if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
            {
                comandoProduzioneEntity.IdDocOrdineProduzione = RecuperaIdDocOrdineProduzione(comandoProduzioneEntity);
            }
            if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
            {
                // Number and date are reloaded only when at least one of them is missing. An
                // entity that already carries both keeps the caller's values, even if they belong
                // to a different order than the ID.
                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
                {
                    RecuperaDatiOrdineProduzione(comandoProduzioneEntity);
                }
            }
            // The phase row is resolved after the order ID, because the lookup receives the ID
            // that may have just been filled in above.
            if (comandoProduzioneEntity.IdRigaFase == 0)
            {
                //RIUTILIZZO A LIVELLO DI AVANZAMENTO FASI--------------------------------------------------------INIZIO
                comandoProduzioneEntity.IdRigaFase = RecuperaIdRigaFaseOrdineProduzione(comandoProduzioneEntity, comandoProduzioneEntity.IdDocOrdineProduzione);
            }
            // The sequence is fetched only when a phase row is known and the caller left the
            // sequence at 0. A caller-supplied sequence is never overwritten.
            if (comandoProduzioneEntity.IdRigaFase != 0 && comandoProduzioneEntity.Sequenza == 0)
            {
                comandoProduzioneEntity.Sequenza = RecuperaSequenzaFaseOrdineProduzione(comandoProduzioneEntity, comandoProduzioneEntity.IdDocOrdineProduzione);
                //RIUTILIZZO A LIVELLO DI AVANZAMENTO FASI--------------------------------------------------------FINE
            }
            // Both checks always run, so a bad order and a bad phase are reported together. With
            // an order ID of 0 neither check queries the database, and both return false.
            bool isCorrect = CheckIdDocOrdineProduzione(comandoProduzioneEntity);
            bool isCorrectFase = CheckIdRigaFaseOrdineProduzione(comandoProduzioneEntity);
            if (!isCorrect)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento al documento sono errate.", -1, MessageType.Error));
            }
            if (!isCorrectFase)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento alla sequenza sono errate.", -1, MessageType.Error));
            }
            #endregion

            #region "Gestione Informazioni di Riferimento all'Ordine di Produzione in formato MANUAL INPUT"
            // Runs after autopopulation. An order still at ID 0 needs both a number and a date,
            // and a phase needs either a row ID or a sequence. Example: a command with no
            // reference at all ends with four messages, the two "errate" ones above and the two
            // "Mancano" ones here.
            if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
            {
                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
                    messageList.Add(new MessageItem("Mancano le informazioni di riferimento al documento.", -1, MessageType.Error));
            }
            // Either a phase row ID or a sequence is enough here. Only both being 0 counts as a
            // missing phase reference.
            if (comandoProduzioneEntity.IdRigaFase == 0 && comandoProduzioneEntity.Sequenza == 0)
            {
                messageList.Add(new MessageItem("Mancano le informazioni di riferimento alla fase.", -1, MessageType.Error));
            }            
            #endregion

        }

        /// <summary>
        /// Returns true only when PRDDocTeste holds a row with the entity's order ID. When the ID
        /// is 0 no query runs, the result table stays empty and the method returns false.
        /// </summary>
        private bool CheckIdDocOrdineProduzione(ComandoProduzioneEntity comandoProduzioneEntity)
        {
            StringBuilder stringBuilder = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtbRisultato = new DataTable();

            #region " Check Id Doc sulla PRDDocTeste (se IdDoc <> 0) "
            if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
            {
                stringBuilder = new StringBuilder();
                stringBuilder.Append("SELECT TOP 1 IdDoc FROM PRDDocTeste WHERE IdDoc = @IdDoc ");
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("IdDoc", DataType.Int, comandoProduzioneEntity.IdDocOrdineProduzione));
                dataDB.ExecuteRead(dtbRisultato, stringBuilder.ToString(), dataParameters);
            }
            #endregion

            // Rows.Count works on both paths, because dtbRisultato is created before the branch
            // and stays empty when no query runs.
            return dtbRisultato.Rows.Count > 0;
        }

        /// <summary>
        /// Returns true only when the phase row belongs to the same order, that is, a PRDDocFasi
        /// row matches both IdDoc and IdRiga. The query depends on the order ID being nonzero, not
        /// the phase ID, so a phase ID of 0 is queried as IdRiga = 0.
        /// </summary>
        private bool CheckIdRigaFaseOrdineProduzione(ComandoProduzioneEntity comandoProduzioneEntity)
        {
            StringBuilder stringBuilder = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtbRisultato = new DataTable();

            #region " Check Id Riga Fase sulla PRDDocFasi (se IdDoc <> 0) "
            if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
            {
                stringBuilder = new StringBuilder();
                // Matching on IdDoc as well as IdRiga rejects a phase row ID that exists but
                // belongs to another order.
                stringBuilder.Append("SELECT TOP 1 IdRiga FROM PRDDocFasi WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("IdDoc", DataType.Int, comandoProduzioneEntity.IdDocOrdineProduzione));
                dataParameters.Add(new DataParameter("IdRiga", DataType.Int, comandoProduzioneEntity.IdRigaFase));
                dataDB.ExecuteRead(dtbRisultato, stringBuilder.ToString(), dataParameters);
            }
            #endregion

            return dtbRisultato.Rows.Count > 0;
        }


        #endregion

        #region " EseguiComando_AvanzamentoFasi "
        /// <summary>
        /// Gestione del comando di produzione Gestione Avanzamento Fasi.
        /// </summary>  
        /// <param name="comandoProduzioneEntity">ComandoProduzioneEntity</param>
        /// <param name="messageList">MessageList</param>
        public void EseguiComando_AvanzamentoFasi(ComandoProduzioneEntity comandoProduzioneEntity, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            MessageList messageListTemp = new MessageList();
           
            #region "Gestione Informazioni di Riferimento all'Ordine di Produzione in formato AUTOPOPULATION (DA PREFERIRE)"
            // Resolves and checks order and phase references exactly as
            // EseguiComando_GestionePause does, and adds the same "errate" messages to
            // messageList.
            if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
            {
                comandoProduzioneEntity.IdDocOrdineProduzione = RecuperaIdDocOrdineProduzione(comandoProduzioneEntity);
            }
            if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
            {
                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
                {
                    RecuperaDatiOrdineProduzione(comandoProduzioneEntity);
                }
            }
            if (comandoProduzioneEntity.IdRigaFase == 0)
            {                
                //RIUTILIZZO A LIVELLO DI AVANZAMENTO FASI--------------------------------------------------------INIZIO
                comandoProduzioneEntity.IdRigaFase = RecuperaIdRigaFaseOrdineProduzione(comandoProduzioneEntity, comandoProduzioneEntity.IdDocOrdineProduzione);
            }
            if(comandoProduzioneEntity.IdRigaFase != 0 && comandoProduzioneEntity.Sequenza == 0)
            {
                comandoProduzioneEntity.Sequenza = RecuperaSequenzaFaseOrdineProduzione(comandoProduzioneEntity, comandoProduzioneEntity.IdDocOrdineProduzione);
                //RIUTILIZZO A LIVELLO DI AVANZAMENTO FASI--------------------------------------------------------FINE
            }
            bool isCorrect = CheckIdDocOrdineProduzione(comandoProduzioneEntity);
            bool isCorrectFase = CheckIdRigaFaseOrdineProduzione(comandoProduzioneEntity);
            if (!isCorrect)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento al documento sono errate.", -1, MessageType.Error));
            }
            if (!isCorrectFase)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento alla sequenza sono errate.", -1, MessageType.Error));
            }
            #endregion

            #region "Avanzamento Fasi"
            // Advancement proceeds only when both database checks passed. A passed order check
            // implies a nonzero order ID that exists, so the number/date alternative below does
            // not decide the outcome on this path.
            if (isCorrect && isCorrectFase)
            {
                if(comandoProduzioneEntity.IdDocOrdineProduzione > 0 || (!string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) && !DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione)))
                {
                    if (comandoProduzioneEntity.IdRigaFase > 0 || comandoProduzioneEntity.Sequenza > 0)                                      
                    {
                        // A null CausaleAvanzamento skips all work here without setting an
                        // outcome. The missing cause is reported only by the manual-input block at
                        // the end.
                        if(comandoProduzioneEntity.CausaleAvanzamento != null)
                        {
                            // A command in stand-by gets a negative outcome and its error is
                            // passed to GestioneErrori with dataDB, outside the
                            // Open/BeginTransaction sequence used by the save path.
                            if(comandoProduzioneEntity.StandBy == false)
                            {
                                // Deleted commands are skipped. They get no outcome and no
                                // message.
                                if (comandoProduzioneEntity.EntityState != CardEntityState.Deleted && comandoProduzioneEntity.IdDocOrdineProduzione != 0)
                                {
                                    // Runs before RiempiAvanzamentoFasiParamEntity, so the
                                    // parameter entity is built after the company production
                                    // parameters are loaded into AlbeTor.
                                    AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);                                
                                    AvanzamentoFasiParamEntity avanzamentoFasiParamEntity = RiempiAvanzamentoFasiParamEntity(comandoProduzioneEntity);
                                    // The parameter entity must name both an order and a
                                    // processing row. Otherwise a "non corrispondono" error is
                                    // added to messageList and no outcome is set.
                                    if(avanzamentoFasiParamEntity.IdDocOrdineProduzione != 0 && avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione != 0)
                                    {
                                        AvanzamentoFasiEngine avanzamentoFasiEngine = CreateEngine<AvanzamentoFasiEngine>("AvanzamentoFasi");
                                        avanzamentoFasiEngine.LinkedEngineName = "Avanzamento Fasi generato da Comandi di Produzione";                                         
                                        AvanzamentoFasiEntity avanzamentoFasiEntity;
                                        // A blank TemplateName reads the engine's default entity,
                                        // and any other value reads the entity from that named
                                        // template.
                                        if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.TemplateName))
                                        {                                        
                                            avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteRead<AvanzamentoFasiEntity>();
                                        }
                                        else
                                        {
                                            avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteReadFromTemplate<AvanzamentoFasiEntity>(comandoProduzioneEntity.TemplateName);
                                        }        
                                        AvanzamentoFasiPrepare avanzamentoFasiPrepare = CreateDataLayer<AvanzamentoFasiPrepare>("AvanzamentoFasiPrepare");
                                        // Copies the order and phase data from the parameter
                                        // entity into the engine entity. This must happen before
                                        // ExecuteCheckEntity, which validates the filled entity.
                                        avanzamentoFasiPrepare.FillOrdineProduzioneEntity(avanzamentoFasiEntity, avanzamentoFasiParamEntity);
                                        avanzamentoFasiEntity.WarningOff = true;
                                        // The check runs before the transaction opens. Its
                                        // messages later decide between saving and recording
                                        // errors.
                                        messageListTemp = avanzamentoFasiEngine.ExecuteCheckEntity();
                                        try
                                        {
                                            dataDB.Open();
                                            dataDB.BeginTransaction();
                                            // Runs inside the same transaction as the save or the
                                            // error recording, so an exception later in the block
                                            // rolls back its effect too.
                                            CancellaErroriPrecedenti(dataDB, comandoProduzioneEntity);
                                            // Saving needs both a validated entity and an empty
                                            // check list. Example: a check that returns a single
                                            // warning makes the outcome negative and stores that
                                            // warning through GestioneErrori.
                                            if (avanzamentoFasiEntity.IsValidated && messageListTemp.Count == 0)
                                            {
                                                avanzamentoFasiEngine.ExecuteUpdate();
                                                comandoProduzioneEntity.EsitoComandoProduzione = Esito.Positivo;
                                                // Links the command to the document just created:
                                                // its type, and its IdFeedback as the linked ID.
                                                comandoProduzioneEntity.TipoDocumentoLink1 = avanzamentoFasiEntity.TipoDocumento;
                                                comandoProduzioneEntity.IdDocumentoLink1 = avanzamentoFasiEntity.IdFeedback;
                                                if (comandoProduzioneEntity.UsaStartAndStop)
                                                {
                                                    //Se ho appena creato un avanzamento che è di tipo Start & Stop 
                                                    //Aggiorno -per default- i comandi collegati al documento come GestioneAutoPausePA (UsaStartAndStop = 1)
                                                    AggiornaComandiGestionePause(comandoProduzioneEntity);
                                                }                                                
                                            }
                                            else
                                            {
                                                comandoProduzioneEntity.EsitoComandoProduzione = Esito.Negativo;
                                                GestioneErrori(dataDB, messageListTemp, comandoProduzioneEntity);
                                            }
                                            dataDB.CommitTransaction();
                                        }
                                        catch (Exception ex)
                                        {
                                            // Rolls back only when a transaction is still active,
                                            // since an Open or BeginTransaction failure can leave
                                            // none. The bare throw passes the original exception
                                            // and stack trace to the caller.
                                            if(dataDB.IsTranctionActive)
                                                dataDB.RollbackTransaction();
                                            throw;
                                        }
                                    }
                                    else
                                    {
                                        messageList.Add(new MessageItem("Le informazioni di riferimento al documento non corrispondono.", -1, MessageType.Error));
                                    }
                                }
                            }
                            else
                            {
                                comandoProduzioneEntity.EsitoComandoProduzione = Esito.Negativo;
                                if (comandoProduzioneEntity.StandBy)
                                {
                                    messageListTemp.Add(new MessageItem("Il comando è in Stand By.", -1, MessageType.Error));
                                }
                                GestioneErrori(dataDB, messageListTemp, comandoProduzioneEntity);
                            }
                        }
                    }
                }
            }
            #endregion

            #region "Gestione Informazioni di Riferimento all'Ordine di Produzione in formato MANUAL INPUT"
            if (!isCorrect)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento al documento sono errate.", -1, MessageType.Error));
            }
            if (!isCorrectFase)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento alla sequenza sono errate.", -1, MessageType.Error));
            }
            // After the work block, and whatever its outcome, the reference fields are checked
            // again. Missing order or phase data is added to messageList even when no engine ran.
            if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
            {
                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
                    messageList.Add(new MessageItem("Mancano le informazioni di riferimento al documento.", -1, MessageType.Error));
            }
            if (comandoProduzioneEntity.IdRigaFase == 0 && comandoProduzioneEntity.Sequenza == 0)
            {
                messageList.Add(new MessageItem("Mancano le informazioni di riferimento alla fase.", -1, MessageType.Error));
            }
            // This is the only place a null CausaleAvanzamento is reported, because the guard
            // above skips it silently.
            if (comandoProduzioneEntity.CausaleAvanzamento == null)
            {
                messageList.Add(new MessageItem("Mancano le informazioni di riferimento alla causale.", -1, MessageType.Error));
            }
            #endregion
           
        }

        private void AggiornaComandiGestionePause(ComandoProduzioneEntity comandoProduzioneEntity)
        {
            StringBuilder stringBuilder;                                                    
            // Gets the commands to update from a new ComandoProduzioneDataLayer instance created
            // through CreateDataLayer, not from this instance.
            DataTable dtbElenco = CreateDataLayer<ComandoProduzioneDataLayer>("ComandoProduzioneDataLayer").GetComandiGestionePause(comandoProduzioneEntity);
            string strElencoComandi = "";
            // Builds a comma-separated list of IdComando values. Example: rows 12, 15 and 20 give
            // "12, 15, 20", and the UPDATE becomes WHERE IdComando IN (12, 15, 20).
            for (int i = 0; i <= dtbElenco.Rows.Count - 1; i++)
            {
                if (!string.IsNullOrWhiteSpace(strElencoComandi))
                {
                    strElencoComandi += ", ";
                }
                // GetField<int> types each value as an integer, so the list holds only numbers and
                // separators.
                strElencoComandi += DataTableHelper.GetField<int>(dtbElenco.Rows[i], "IdComando");
            }
            // An empty result leaves the list blank and skips the UPDATE, because "IN ()" is not
            // valid SQL.
            if (!string.IsNullOrWhiteSpace(strElencoComandi))
            {
                DataDB dataDB = DataDBFactory.DBCreate();
                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("ElencoIdComandi", DataType.String, strElencoComandi));
                stringBuilder = new StringBuilder();
                stringBuilder.Append("UPDATE PRDComandiProduzioneTeste ");
                stringBuilder.Append("SET UsaStartAndStop = 1 ");
                stringBuilder.Append("WHERE IdComando IN (" + strElencoComandi + ") ");
                dataDB.ExecuteCommand(stringBuilder.ToString(), dataParameters);

            }
        }

        /// <summary>
        /// Gestisce il versamento del prodotto finito.
        /// </summary>  
        /// <param name="comandoProduzioneEntity">ComandoProduzioneEntity</param>
        /// <param name="messageList">MessageList</param>
        public void EseguiComando_VersamentoProdottoFinito(ComandoProduzioneEntity comandoProduzioneEntity, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            MessageList messageListTemp = new MessageList();

            #region "Gestione Informazioni di Riferimento all'Ordine di Produzione in formato AUTOPOPULATION (DA PREFERIRE)"
            // Resolves and checks only the order. Finished-product deposit has no phase, so no
            // phase row or sequence is looked up or reported.
            if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
            {
                comandoProduzioneEntity.IdDocOrdineProduzione = RecuperaIdDocOrdineProduzione(comandoProduzioneEntity);
            }
            if (comandoProduzioneEntity.IdDocOrdineProduzione != 0)
            {
                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
                {
                    RecuperaDatiOrdineProduzione(comandoProduzioneEntity);
                }
            }      
            
            bool isCorrect = CheckIdDocOrdineProduzione(comandoProduzioneEntity);
            #endregion

            #region "Versamento Prodotto Finito"
            if (isCorrect)
            {
                if (comandoProduzioneEntity.IdDocOrdineProduzione > 0 || (!string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) && !DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione)))
                {
                    if (comandoProduzioneEntity.StandBy == false)
                    {
                        if (comandoProduzioneEntity.EntityState != CardEntityState.Deleted && comandoProduzioneEntity.IdDocOrdineProduzione != 0)
                        {
                            // The head and row temp tables are built the same way and differ only
                            // in the boolean passed to RiempiTabellaRigheDettagliateTempTable. The
                            // row table is joined on Sequenza below.
                            RigheDettagliateTestaTempTable = CreaTabellaRigheDettagliateTempTable(comandoProduzioneEntity);
                            RiempiTabellaRigheDettagliateTempTable(comandoProduzioneEntity, RigheDettagliateTestaTempTable, true);
                            RigheDettagliateRigheTempTable = CreaTabellaRigheDettagliateTempTable(comandoProduzioneEntity);
                            RiempiTabellaRigheDettagliateTempTable(comandoProduzioneEntity, RigheDettagliateRigheTempTable, false);
                            
                            MovimentiMagazzinoEngine movimentiMagazzinoEngine;
                            MovimentiMagazzinoEntity movimentiMagazzinoEntity;

                            // The parameters from SetParametriRefresh feed
                            // PRDVersamentoProdottiFiniti, which fills the OrdiniProduzione
                            // master/slave temp tables. Master and slave rows are related through
                            // IdDoc on both sides.
                            DataParameters dataParameters = SetParametriRefresh(comandoProduzioneEntity);
                            PropertyRelation propertyRelation = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);
                            this.OrdiniProduzione = base.CreateTempTable1NSP<TestaDocumentoSelezioniVersamentoProdottiFiniti, RigaDocumentoSelezioniVersamentoProdottiFiniti>("OrdiniProduzione", "PRDVersamentoProdottiFiniti", dataParameters, propertyRelation, null, "IdDoc, IdRiga", false);

                            // Counts master rows. Zero means nothing can be deposited for this
                            // order, and the else branch then works out whether the order is
                            // closed or not found.
                            int rowCount = dataDB.ExecuteScalar<int>("SELECT IdDocCount = COUNT(IdDoc) FROM " + this.OrdiniProduzione.Master.TableName, (DataParameters)null);

                            if (rowCount > 0)
                            {
                                // Every master row is selected, but slave rows are selected only
                                // where their Sequenza also appears in
                                // RigheDettagliateRigheTempTable.
                                dataDB.ExecuteCommand("UPDATE " + this.OrdiniProduzione.Master.TableName + " SET IsSelected = 1 ");
                                dataDB.ExecuteCommand("UPDATE S SET IsSelected = 1 FROM " + this.OrdiniProduzione.Slave.TableName + " S INNER JOIN " + RigheDettagliateRigheTempTable.TableName + " J ON S.Sequenza = J.Sequenza ");
                                MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione;
                                // The detail temp tables are created before they are filled, and
                                // both exist before the Compila steps run, because those steps
                                // build the movement from them.
                                CreaTabellaDettagliMovimentazioneTeste();
                                CreaTabellaDettagliMovimentazioneRighe();
                                RiempiTabellaDettagliMovimentazioneTeste(comandoProduzioneEntity.IdDocOrdineProduzione, 1);
                                RiempiTabellaDettagliMovimentazioneRighe(comandoProduzioneEntity.IdDocOrdineProduzione);
                                // The head is compiled from the master temp table and the command
                                // date. Rows, movement details and evasion details follow in that
                                // order, each added to the same
                                // movoimentoMagazzinoAvanzamentoOrdineProduzione object.
                                movimentoMagazzinoAvanzamentoOrdineProduzione = this.CompilaTesta_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.Versamento, this.OrdiniProduzione.Master.TableName, comandoProduzioneEntity.DataComando);
                                this.CompilaRighe_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.Versamento, comandoProduzioneEntity, movimentoMagazzinoAvanzamentoOrdineProduzione);
                                this.CompilaDettaglioMovimentazione_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.Versamento, comandoProduzioneEntity, movimentoMagazzinoAvanzamentoOrdineProduzione);
                                this.CompilaDettaglioEvasione_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento.Versamento, comandoProduzioneEntity, movimentoMagazzinoAvanzamentoOrdineProduzione);
                                // The head-detail temp table name is attached to the movement
                                // object before FillMovimentoMagazzinoEntity receives it.
                                movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazioneTestaTableName = this.DettagliMovimentazioneTeste.TableName;
                                movimentiMagazzinoEngine = this.CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                                movimentiMagazzinoEngine.LinkedEngineName = "Versamento Prodotto Finito da Comandi di Produzione";
                                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.TemplateName))
                                {
                                    movimentiMagazzinoEntity = movimentiMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();
                                }
                                else
                                {
                                    movimentiMagazzinoEntity = movimentiMagazzinoEngine.ExecuteReadFromTemplate<MovimentiMagazzinoEntity>(comandoProduzioneEntity.TemplateName);
                                }
                                MovimentoMagazzinoPrepare movimentoMagazzinoPrepare = base.CreateDataLayer<MovimentoMagazzinoPrepare>("MovimentoMagazzinoPrepare");
                                // Copies the compiled movement into the engine entity. The check
                                // below validates the result.
                                movimentoMagazzinoPrepare.FillMovimentoMagazzinoEntity(movimentoMagazzinoAvanzamentoOrdineProduzione, movimentiMagazzinoEntity);
                                movimentiMagazzinoEntity.WarningOff = true;
                                messageListTemp = movimentiMagazzinoEngine.ExecuteCheckEntity();
                                try
                                {
                                    dataDB.Open();
                                    dataDB.BeginTransaction();
                                    CancellaErroriPrecedenti(dataDB, comandoProduzioneEntity);
                                    // Unlike phase advancement, only IsValidated decides here.
                                    // Check messages matter only on failure, where GestioneErrori
                                    // stores them.
                                    if (movimentiMagazzinoEntity.IsValidated)
                                    {
                                        movimentiMagazzinoEngine.ExecuteUpdate();
                                        comandoProduzioneEntity.EsitoComandoProduzione = Esito.Positivo;
                                        comandoProduzioneEntity.TipoDocumentoLink1 = movimentiMagazzinoEntity.TipoDocumento;
                                        // The linked ID here is IdDocumento of the warehouse
                                        // movement, while phase advancement links IdFeedback.
                                        comandoProduzioneEntity.IdDocumentoLink1 = movimentiMagazzinoEntity.IdDocumento;
                                        
                                    }
                                    else
                                    {
                                        comandoProduzioneEntity.EsitoComandoProduzione = Esito.Negativo;
                                        GestioneErrori(dataDB, messageListTemp, comandoProduzioneEntity);
                                    }
                                    dataDB.CommitTransaction();
                                }
                                catch (Exception ex)
                                {
                                    if (dataDB.IsTranctionActive)
                                        dataDB.RollbackTransaction();
                                    throw;
                                }
                            }
                            else
                            {
                                // Looks up the order by the command's date and number, which may
                                // have been filled in earlier by RecuperaDatiOrdineProduzione. A
                                // match with StatoOrdine = 2 gives the "chiuso" warning, and any
                                // other result gives "non trovato".
                                DataParameters dtbParametri = new DataParameters();
                                dtbParametri.Add(new DataParameter("@DataRegistrazione", DataType.Date, comandoProduzioneEntity.DataOrdineProduzione));                                
                                dtbParametri.Add(new DataParameter("@NumeroDocumento", DataType.String, comandoProduzioneEntity.NumeroOrdineProduzione));


                                StringBuilder navigationCommandBuilder1 = new StringBuilder();
                                navigationCommandBuilder1.Clear();
                                navigationCommandBuilder1.Append("SELECT StatoOrdine FROM PRDDocTeste ");
                                navigationCommandBuilder1.Append("WHERE DataRegistrazione = @DataRegistrazione AND NumeroDocumento = @NumeroDocumento AND StatoOrdine = 2 ");
                                DataTable dtbDatiOrdine = new DataTable();
                                dataDB.ExecuteRead(dtbDatiOrdine, navigationCommandBuilder1.ToString(), dtbParametri);
                                if (dtbDatiOrdine.Rows.Count > 0)
                                {
                                    messageListTemp.Add(new MessageItem("L'Ordine di Produzione indicato è chiuso.", -1, MessageType.Warning));
                                }
                                else
                                {
                                    messageListTemp.Add(new MessageItem("Non è stato trovato l'Ordine di Produzione indicato da versare.", -1, MessageType.Warning));
                                }
                                // Both messages are warnings, but the outcome is still negative
                                // and they are stored through GestioneErrori.
                                comandoProduzioneEntity.EsitoComandoProduzione = Esito.Negativo;
                                GestioneErrori(dataDB, messageListTemp, comandoProduzioneEntity);
                            }                            
                        }
                    }
                    else
                    {
                        // Stand-by handling is the same as in EseguiComando_AvanzamentoFasi:
                        // negative outcome and the error stored outside the transaction.
                        comandoProduzioneEntity.EsitoComandoProduzione = Esito.Negativo;
                        if (comandoProduzioneEntity.StandBy)
                        {
                            messageListTemp.Add(new MessageItem("Il comando è in Stand By.", -1, MessageType.Error));
                        }
                        GestioneErrori(dataDB, messageListTemp, comandoProduzioneEntity);                       
                    }
                }                
            }
            #endregion

            #region "Gestione Informazioni di Riferimento all'Ordine di Produzione in formato MANUAL INPUT"
            // Only order references are reported for this command. No phase or cause messages
            // apply to a finished-product deposit.
            if (!isCorrect)
            {
                messageList.Add(new MessageItem("Le informazioni di riferimento al documento sono errate.", -1, MessageType.Error));
            }       
            if (comandoProduzioneEntity.IdDocOrdineProduzione == 0)
            {
                if (string.IsNullOrWhiteSpace(comandoProduzioneEntity.NumeroOrdineProduzione) || DBHelper.IsNullDate(comandoProduzioneEntity.DataOrdineProduzione))
                    messageList.Add(new MessageItem("Mancano le informazioni di riferimento al documento.", -1, MessageType.Error));
            }            
            #endregion
        }
        #endregion

        #endregion
    }
}
