/*
 * Drives a multi-step wizard that builds one FIRR document from chosen rows. In the Filtri step,
 * the Filtri parameters fill a master/slave temp selection keyed by IdAnagrafica. The user then
 * picks masters, and the Selezione or Simulazione step turns every selected master and its slave
 * rows into one DocumentiFirr document through a child DocumentiFirrEngine. The outcome lands in
 * temp tables (EsitoPositivo, or EsitoNegativo master/slave) that are returned to the caller. All
 * steps share state through the entity's temp-table references, so each step drops the tables it
 * replaces before storing new ones.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;


namespace Pellarex.Agenti
{
    public class GeneraFirrEngine : WizardEngineBase
    {
        #region Ctor.
        protected GeneraFirrEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        /// <summary>
        /// Typed view of the base class's mEntity; the getter uses an `as` cast, so it yields null
        /// if mEntity holds any other entity type.
        /// </summary>
        protected GeneraFirrEntity Entity
        {
            get { return this.mEntity as GeneraFirrEntity; }
            set { this.mEntity = value; }
        }

        /// <summary>
        /// Loads the entity through the base class, then defaults Anno to the year of the user
        /// context's application date (for example, an application date in year 2023 gives Anno =
        /// 2023).
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            this.mEntity = base.Read();
            this.Entity.Anno = UserContext.Current.DataApplicazione.Year;
            return this.Entity;
        }

        #region Public.

        #region Check.

        /// <summary>
        /// Validates only when moving forward (Coming) or jumping to the last state. Any other
        /// operation adds no messages. Each message is added with code -1.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (operation == WizardOperation.Coming || operation == WizardOperation.LastState)
            {
                switch (this.Entity.CurrentState)
                {
                    case "Selezione":
                        if (!CheckDistinteSelezionate())
                        {
                            messageList.Add(new MessageItem("Nessun Documento selezionato", -1));
                        }
                        break;
                    case "Filtri":
                        if (!CheckDistinteCreate())
                        {
                            messageList.Add(new MessageItem("Nessun documento da elaborare", -1));
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        #endregion

        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }


        /// <summary>
        /// Jumping straight to the end from Selezione or Simulazione builds the document with
        /// isSimulazione = false, so ExecuteUpdate runs and the document is written. Any other
        /// state returns an empty result.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            var result = new ResultEntity();
            switch (this.Entity.CurrentState)
            {
                case "Selezione":
                case "Simulazione":
                    CreaDocumenti(result, false);
                    break;
                default:
                    break;
            }
            return result;
        }
       
        /// <summary>
        /// In Selezione the flag passed is true, which skips ExecuteUpdate in CreaDocumenti. In
        /// Simulazione the flag is false, so the document is written.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            var result = new ResultEntity();
            switch (this.Entity.CurrentState)
            {
                case "Filtri": // avanzo allo stato successivo e vedo if there's no data and must return to the previous state
                    DaImpostazioniASelezione(result);
                    break;
                case "Selezione": // avanzo e creo il documento
                    CreaDocumenti(result, true);
                    break;
                case "Simulazione":
                    CreaDocumenti(result, false);
                    break;
                default:
                    break;
            }
            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #region Actions.

        /// <summary>
        /// "DeselezionaNonTarget" clears IsSelected on every selection master row whose
        /// SonoInTarget is 0. It then refreshes the selection and returns it. Any other action name
        /// is handled by the base class. The action expects SelezioneDocumentiFirr to exist
        /// already, because it reads its master table name.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "DeselezionaNonTarget")
            {
                var result = new ResultEntity();
                var db = DataDBFactory.DBCreate();
                var strb = new StringBuilder();
                strb.AppendFormat("Update {0} set IsSelected = 0 where SonoInTarget = 0 ", this.Entity.SelezioneDocumentiFirr.Master.TableName);
                db.ExecuteCommand(strb.ToString());

                this.Refresh(this.Entity.SelezioneDocumentiFirr);
                result.Data.Add(this.Entity.SelezioneDocumentiFirr);
                return result;
            }
            return base.Action(actionName);
        }

        #endregion

        #region Private.
        /// <summary>
        /// Builds a fresh master/slave selection from the Filtri parameters, with masters and
        /// slaves related on IdAnagrafica.
        /// </summary>
        private void DaImpostazioniASelezione(ResultEntity result)
        {
            var parameters = this.Entity.GetDataParameters("Filtri");
            var prRel = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);
            var tt1n = CreateTempTable1NSP<RigaSelezioneDocumentoFirrMaster, RigaSelezioneDocumentoFirrSlave>("SelezioneDocumentiFirr", "PRCDocumentiFirr",
                        parameters, prRel, "RagioneSociale", "DataDistinta");

            // Any earlier selection is dropped before the entity can point at the new one, so
            // repeated trips through Filtri do not leave old temp tables behind.
            if (this.Entity.SelezioneDocumentiFirr != null)
            {
                this.DropTempTable(this.Entity.SelezioneDocumentiFirr);
            }

            // The new selection is stored on the entity only when it has at least one master
            // record.
            if (tt1n.Master.Records > 0)
            {
                this.Refresh(tt1n);
                this.Entity.SelezioneDocumentiFirr = tt1n;
                result.Data.Add(tt1n);
            }
            else // restituisco un messaggio
            {
                result.MessageList.Add(new MessageItem("Non ci sono Documenti Firr da Elaborare", -1, MessageType.Error));
                // Putting CurrentState = "Filtri" in the result, together with the error message,
                // keeps the wizard on the filter step instead of advancing to an empty selection.
                result.Data.Add("CurrentState", "Filtri");
            }
        }

        /// <summary>
        /// Creazione dei documenti Firr
        /// </summary>
        /// <param name="result"></param>
        private void CreaDocumenti(ResultEntity result, bool isSimulazione)
        {
            // Builds one DocumentiFirr document from every selected master row. The outcome goes
            // into fresh EsitoPositivo or EsitoNegativo temp tables, and any exception is caught
            // and turned into a negative outcome.
            var messageList = new MessageList();
            DocumentiFirrEntity documentoFirrEntity = null;
            DocumentiFirrEngine documentoFirrEngine = null;
            var db = DataDBFactory.DBCreate();
            var strb = new StringBuilder();
            #region Temporanei
            //create temporary table Esito Positivo
            strb.Append("select IdDoc = Convert(int,0), DataDocumento = Convert(datetime,'20160101'), Anno = Convert(int,0) ");
            strb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            // The "where 0 = 1" clause makes SELECT INTO create an empty table with just the
            // listed columns and types. The same trick is used for all three outcome tables.
            strb.Append("where 0 = 1 ");
            var strbMaster = new StringBuilder();
            //create temporary table Esito Negativo Master
            strbMaster.Append("select IdDoc = Convert(int,0), Anno = Convert(int,0), DataDocumento =Convert(datetime,'20160101')  ");
            strbMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            strbMaster.Append("where 0 = 1 ");
            var strbSlave = new StringBuilder();
            //create temporary table Esito Negativo Slave
            strbSlave.Append("SELECT IdDoc = Convert(int,0), REPLICATE(100, '') AS Messaggio ");
            strbSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            strbSlave.Append("where 0 = 1 ");
            PropertyRelation prRel = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);
            var ttPositivo = CreateTempTable<RigaEsitoPositivoFirr>("EsitoPositivo", strb.ToString());
            var ttNegativo = CreateTempTable1N<RigaEsitoNegativoFirrMaster, RigaEsitoNegativoFirrSlave>("EsitoNegativo", strbMaster.ToString(), strbSlave.ToString(), prRel);
            #endregion
            // The previous run's outcome tables are dropped before the entity is repointed.
            // Otherwise each run would leave behind the tables it replaces.
            if (this.Entity.EsitoPositivo != null)
            {
                this.DropTempTable(this.Entity.EsitoPositivo);
            }

            if (this.Entity.EsitoNegativo != null)
            {
                this.DropTempTable(this.Entity.EsitoNegativo.Master);
                this.DropTempTable(this.Entity.EsitoNegativo.Slave);
            }

            Entity.EsitoPositivo = ttPositivo;
            Entity.EsitoNegativo = ttNegativo;
            strb.Clear();
            // Both queries run before the transaction starts. Only masters with IsSelected = 1 are
            // read, and the join keeps only slave rows that belong to those selected masters.
            strb.AppendFormat("Select * from {0} master where master.IsSelected = 1", Entity.SelezioneDocumentiFirr.Master.TableName);
            var listaMaster = db.ExecuteRead<List<RigaSelezioneDocumentoFirrMaster>>(strb.ToString());
            strb.Clear();
            strb.AppendFormat("select * from {0} slave ", Entity.SelezioneDocumentiFirr.Slave.TableName);
            strb.AppendFormat("inner join {0} master on master.IdAnagrafica = slave.IdAnagrafica ", Entity.SelezioneDocumentiFirr.Master.TableName);
            strb.Append("where master.IsSelected = 1");
            var listaSlave = db.ExecuteRead<List<RigaSelezioneDocumentoFirrSlave>>(strb.ToString());
            strb.Clear();


            #region Creazione dei documenti firr
            try
            {
                if (!db.IsConnectionOpened) db.Open();
                // The transaction is opened on this db object, and ExecuteUpdate(db) below writes
                // the document through it. AddPositivo and AddNegativo each create their own db
                // object.
                db.BeginTransaction();

                documentoFirrEngine = CreateEngine<DocumentiFirrEngine>("DocumentiFirr");
                documentoFirrEntity = documentoFirrEngine.ExecuteRead<DocumentiFirrEntity>() as DocumentiFirrEntity;

                documentoFirrEntity.Anno = Entity.Anno;
                documentoFirrEntity.DataDocumento = Entity.DataDocumento;

                // Each selected master becomes one riga carrying its IdAnagrafica, BaseDiCalcolo
                // and TotaleFirr. Its slaves are found by a linear scan of listaSlave for every
                // master.
                foreach (RigaSelezioneDocumentoFirrMaster rigaSelezioneDocumentoFirrMaster in listaMaster)
                {
                    var riga = documentoFirrEntity.DocumentiFirrRighe.CreateRow() as RigaDocumentiFirr;
                    documentoFirrEntity.DocumentiFirrRighe.Add(riga);
                    riga.IdAnagrafica = rigaSelezioneDocumentoFirrMaster.IdAnagrafica;
                    riga.BaseDiCalcolo = rigaSelezioneDocumentoFirrMaster.BaseDiCalcolo;
                    riga.TotaleFirr = rigaSelezioneDocumentoFirrMaster.TotaleFirr;
                    var listaSlaveDellaRigaMaster = listaSlave.Where(p => p.IdAnagrafica == rigaSelezioneDocumentoFirrMaster.IdAnagrafica).ToList();
                    // The detail counter restarts at 0 for each riga. A master with three slave
                    // rows gets details with IdDettaglio 1, 2 and 3, each pointing back to the
                    // source via IdDocDistinta and IdRigaDistinta.
                    var i = 0;
                    foreach (var rigaSelezioneDocumentoFirrSlave in listaSlaveDellaRigaMaster)
                    {
                        i++;
                        var automatici = documentoFirrEntity.DocumentiFirrDettaglio;
                        var dettaglio = new RigaDettaglioDocumentiFirr()
                        {
                            IdDocumento = documentoFirrEntity.IdDocumento,
                            IdRiga = riga.IdRiga,
                            IdDettaglio = i,
                            IdDocDistinta = rigaSelezioneDocumentoFirrSlave.IdDocDistinta,
                            IdRigaDistinta = rigaSelezioneDocumentoFirrSlave.IdRigaDistinta,
                        };
                        // Marking each detail as Added is what tells the child engine's update to
                        // insert it.
                        dettaglio.State = EntityState.Added;
                        automatici.Add(dettaglio);
                    }
                }
                // The child engine's own checks decide the outcome. If there are no errors, the
                // document is recorded as positive, and it is persisted only when isSimulazione is
                // false. If there are errors, the error messages are written to the negative
                // tables.
                messageList.Add(documentoFirrEngine.ExecuteCheckEntity());
                if (!messageList.HasErrors)
                {
                    if (!isSimulazione)
                    {
                        documentoFirrEngine.ExecuteUpdate(db);
                    }
                    AddPositivo(documentoFirrEntity);
                }
                else
                {
                    AddNegativo(messageList, Entity.Anno, Entity.DataDocumento);
                }
                Refresh(ttPositivo);
                result.Data.Add(ttPositivo);
                Refresh(ttNegativo);
                result.Data.Add(ttNegativo);

                // The commit happens only if the transaction is still active, after both outcome
                // tables have been refreshed and added to the result.
                if (db.IsTranctionActive) db.CommitTransaction();
            }
            catch (Exception ex)
            {
                // On any exception, the transaction is rolled back if the connection is still
                // open. The exception text becomes an error message in the negative tables. The
                // negative table is placed into result.Data under its own name, and the positive
                // table is not returned on this path.
                if (db.IsConnectionOpened) db.RollbackTransaction();
                messageList.Add(new MessageItem(ex.Message, -1));
                AddNegativo(messageList, Entity.Anno, Entity.DataDocumento);
                Refresh(ttNegativo);
                result.Data[ttNegativo.Name] = ttNegativo;
            }
            finally
            {
                db.Close();
            }
            #endregion
        }

        /// <summary>
        /// Inserts one row into the positive outcome table, holding the document's IdDocumento,
        /// DataDocumento and Anno as parameters.
        /// </summary>
        private void AddPositivo(DocumentiFirrEntity documentoFirrEntity)
        {
            var db = DataDBFactory.DBCreate();
            var strb = new StringBuilder();
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, documentoFirrEntity.IdDocumento));
            parameters.Add(new DataParameter("DataDocumento", DataType.Date, documentoFirrEntity.DataDocumento));
            parameters.Add(new DataParameter("Anno", DataType.Int, documentoFirrEntity.Anno));
            strb.AppendFormat("insert into {0} ", Entity.EsitoPositivo.TableName);
            strb.Append("(IdDoc,DataDocumento, Anno) ");
            strb.Append("Values ");
            strb.Append("(@IdDoc, @DataDocumento, @Anno)");
            db.ExecuteCommand(strb.ToString(), parameters);
        }

        /// <summary>
        /// Writes one negative master row plus one slave row for each message of type Error, all
        /// under IdDoc 1.
        /// </summary>
        private void AddNegativo(MessageList messageList, int anno, DateTime dataDocumento)
        {
            var db = DataDBFactory.DBCreate();
            var strb = new StringBuilder();
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, 1)); // se è un elaborazione massiva aggiungo sempre IdDoc = 1
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("DataDocumento", DataType.Date, dataDocumento));
            //ESITO NEGATIVO
            //Faccio questo controllo perchè se l'utente esegue una riemissione massiva non ha senso eseguire la insert più di una volta
            strb.AppendFormat("IF NOT EXISTS (Select * from {0} where IdDoc = @IdDoc) ", Entity.EsitoNegativo.Master.TableName);
            strb.Append("BEGIN ");
            //Inserisco la testata della tabella di appoggio dei documenti in errore
            strb.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            strb.Append("(IdDoc,DataDocumento, Anno) ");
            strb.Append("Values ");
            strb.Append("(@IdDoc, @DataDocumento, @Anno) ");
            strb.Append("END");
            db.ExecuteCommand(strb.ToString(), parameters);
            //Inserisco le righe di dettaglio (messaggi di errori) della tabella di appoggio dei documenti in errore
            foreach (var messageItem in messageList)
            {
                if (messageItem.Type == MessageType.Error || messageItem.Type == MessageType.Error)
                {
                    var parameterRow = new DataParameters();
                    parameterRow.Add(new DataParameter("IdDoc", DataType.Int, 1)); // se è un elaborazione massiva aggiungo sempre IdDoc = 1
                    parameterRow.Add(new DataParameter("Messaggio", DataType.String, messageItem.Text));
                    // The builder is reused for each message, so it is cleared before each slave
                    // insert. Messages of any type other than Error are skipped.
                    strb.Clear();
                    strb.AppendFormat("insert into {0} (IdDoc, Messaggio) Values (@IdDoc,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(strb.ToString(), parameterRow);
                }
            }
        }

        /// <summary>
        /// Azzero le tabelle temporanee
        /// </summary>
        /// <param name="result"></param>
        private void AzzeraTemporanei(ResultEntity result)
        {
            if (Entity.SelezioneDocumentiFirr != null)
            {
                DropTempTable(Entity.SelezioneDocumentiFirr);
                result.Data.Add(Entity.SelezioneDocumentiFirr);
            }
        }

        /// <summary>
        /// Ritorna vero se c'è qualche distinta selezionata
        /// </summary>
        /// <returns></returns>
        private bool CheckDistinteSelezionate()
        {
            if (Entity.SelezioneDocumentiFirr != null)
            {
                var db = DataDBFactory.DBCreate();
                var strb = new StringBuilder();
                strb.AppendFormat("Select Count(*) from {0} where IsSelected = 1", Entity.SelezioneDocumentiFirr.Master.TableName);
                return db.ExecuteScalar<int>(strb.ToString(), (DataParameters)null) > 0;
            }
            return false;
        }

        private bool CheckDistinteCreate()
        {
            return true;
        }
        #endregion

        #endregion
    }
}
