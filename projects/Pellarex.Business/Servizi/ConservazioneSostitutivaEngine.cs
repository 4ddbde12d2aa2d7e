/*
 * Runs a two-step wizard for substitute preservation of documents. Leaving the "Filtri" step loads
 * the candidate documents into a temp table. Leaving "Selezione", or jumping to the last step,
 * either sends the selected rows for preservation or updates their preservation state, depending
 * on TipoAzioneConservazione. CheckEntity collects validation messages for forward moves: year,
 * selected rows, DMS and portal configuration. Esito keeps the data layer's outcome tables on the
 * entity, so later runs reuse and empty them instead of recreating them. It then copies their rows
 * into the entity's own EsitoPositivo and EsitoNegativo tables, which are returned to the caller.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Classe per le operazioni di conservazione sostitutiva
    /// </summary>
    public class ConservazioneSostitutivaEngine : WizardEngineBase
    {
        protected ConservazioneSostitutivaEngine(string itemName)
            : base(itemName)
        {

        }

        public ConservazioneSostitutivaEntity Entity
        {
            // Casts the base mEntity on every access, so the wizard must have been given a
            // ConservazioneSostitutivaEntity, or the cast throws InvalidCastException.
            get { return (ConservazioneSostitutivaEntity)mEntity; }
        }

        #region Metodi Generici
        /// <summary>
        /// controlla i dati del wizard
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="operation"></param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // The checks in this block and the next ones apply only to forward moves (NextState or
            // LastState); moving back or to the first state adds none of these messages.
            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                if (Entity.CurrentState == "Filtri")
                {
                    //se non sto facendo solo controlli conservativi l'Anno è obbligatorio
                    if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutiva ||
                        Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli)
                    {
                        // An Anno of 0 counts as not entered; it is required only for the two
                        // sending action types, so other action types can leave it at 0 without a
                        // message.
                        if (Entity.Anno == 0)
                        {
                            messageList.Add(new MessageItem("Inserire l'Anno", -1));
                        }
                    }                    
                }
            }

            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                // Only in the Selezione step is the documents temp table queried for at least one
                // flagged row.
                if (Entity.CurrentState == "Selezione")
                {
                    //se non è stato selezionato alcun elemento...
                    CheckRigheSelezionate(messageList);
                }
            }

            // The DMS check does not depend on the current step, so every forward move fails with
            // an Error while DMSType is None.
            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                //verifico se il DMS è presente
                if (UserContext.Current.DatabaseInfo.DMSType == DMSType.None)
                {
                    //errore, DMS non configurato                    
                    messageList.Add(new MessageItem("DMS non configurato", -1, MessageType.Error));
                }
            }

            //verifico se la configurazione è presente
            ConservazioneSostitutivaDataLayer dataLayer = this.CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer");
            // The portal check runs on every CheckEntity call, whatever the operation; a non-blank
            // string is the error text and a blank one means the configuration is usable. The
            // result is reported only below, in the Filtri step on a forward move.
            string controlloConfigurazione = dataLayer.CheckConnessionePortale();

            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                if (Entity.CurrentState == "Filtri")
                {
                    //verifico se la configurazione è presente
                    if (!string.IsNullOrWhiteSpace(controlloConfigurazione))
                    {
                        //errore, configurazione non valida
                        messageList.Add(new MessageItem(controlloConfigurazione, -1, MessageType.Error));
                    }
                }
            }

        }

        #region Metodi Wizard
        /// <summary>
        /// Moving to the first state does no work and leaves any temp tables already built in
        /// place.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Jumping to the last state runs the same Esito as a NextState from Selezione, skipping
        /// the Selezione step's normal path.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            Esito(result);

            return result;
        }

        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            // Filtri loads the documents, Selezione runs the preservation; any other state name
            // falls through and returns an empty result.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    EseguiRefresh(result);
                    break;
                case "Selezione":
                    Esito(result);
                    break;
            }

            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            // Going back does nothing here, so the documents and outcome tables keep their
            // contents.
            return new ResultEntity();
        }

        /// <summary>
        /// verifica se è stata selezionata almeno una riga
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckRigheSelezionate(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();

            // Counts rows flagged IsSelected = 1 in the documents temp table built by
            // EseguiRefresh; the table name is taken from the entity, so that table must already
            // exist.
            string sql = "SELECT COUNT(*) FROM " + Entity.RigheDocumentiConservazioneSostitutiva.TableName + " WHERE IsSelected = 1";

            int numRigheSelezionate = db.ExecuteScalar<int>(sql, (DataParameters)null);
            // A count of 0 adds the message; any positive count lets the move proceed.
            if (numRigheSelezionate == 0)
            {
                //errore, nessuna riga selezionata
                messageList.Add(new MessageItem("Selezionare almeno un elemento", -1));
            }
        }

        #endregion
        #endregion

        #region Metodi Refresh
        /// <summary>
        /// effettua il refresh 
        /// </summary>
        /// <param name="result"></param>
        private void EseguiRefresh(ResultEntity result)
        {         
            ConservazioneSostitutivaDataLayer dataLayer = this.CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer");
            
            // The third argument is true only for ConservazioneSostitutivaConControlli. The
            // returned temp table is added to result.Data and becomes the source that
            // CheckRigheSelezionate and Esito later read.
            TempTable tempDocumenti = dataLayer.GetTempTableDocumenti(Entity.Anno, Entity.TipoMacroClasse, Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli);
            result.Data.Add(tempDocumenti);
        }
        #endregion

        #region Metodi Esito
        /// <summary>
        /// fa partire la conservazione
        /// </summary>
        /// <param name="result"></param>
        private void Esito(ResultEntity result)
        {
            //determino il dataLayer
            ConservazioneSostitutivaDataLayer dataLayer = this.CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer");

            // Only the two sending action types send documents; every other
            // TipoAzioneConservazione value runs the state update in the else branch.
            if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutiva ||
                Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli)
            {
                #region invio documenti in conservazione
                //se non è popolato
                if (Entity.EsitoNegativoInvioDataLayer == null)
                {
                    //creo le tabelle temporanee                
                    dataLayer.CreaTabelleEsitoPositivoInvio();
                    dataLayer.CreaTabelleEsitoNegativoInvio();

                    // Stored on the entity so that later Esito calls in the same wizard hand these
                    // same tables back to the data layer.
                    Entity.EsitoPositivoInvioDataLayer = dataLayer.EsitoPositivoInvio;
                    Entity.EsitoNegativoInvioDataLayer = dataLayer.EsitoNegativoInvio;

                    //creo le tabelle temporanee del chiamante
                    CreaTabelleEsitoPositivo();
                    CreaTabelleEsitoNegativo();

                }
                else
                {
                    //riporto le tabelle temporanee del chiamante al data layer
                    dataLayer.EsitoPositivoInvio = Entity.EsitoPositivoInvioDataLayer;
                    dataLayer.EsitoNegativoInvio = Entity.EsitoNegativoInvioDataLayer;

                    //svuoto le tabelle temporanee
                    dataLayer.SvuotaTabelleEsitoInvio();
                    // Both the data layer's tables and the entity's tables are emptied, so rows
                    // from a previous run are not mixed with this one's.
                    SvuotaTabelleEsito();
                }

                //eseguo il metodo del data layer
                dataLayer.InviaDocumentiSelezionati(Entity.RigheDocumentiConservazioneSostitutiva.TableName, 
                                                    Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli);

                //riempio le tabelle temporanee del chiamante
                RiempiEsitoPositivo(dataLayer.EsitoPositivoInvio.TableName);
                RiempiEsitoNegativo(dataLayer.EsitoNegativoInvio.Master.TableName, dataLayer.EsitoNegativoInvio.Slave.TableName);
                #endregion
            }
            else
            {
                #region aggiornamento stati conservazione
                //se non è popolato
                if (Entity.EsitoNegativoAggiornamentoStatoDataLayer == null)
                {
                    //creo le tabelle temporanee                
                    dataLayer.CreaTabelleEsitoPositivoAggiornamentoStato();
                    dataLayer.CreaTabelleEsitoNegativoAggiornamentoStato();

                    Entity.EsitoPositivoAggiornamentoStatoDataLayer = dataLayer.EsitoPositivoAggiornamentoStato;
                    Entity.EsitoNegativoAggiornamentoStatoDataLayer = dataLayer.EsitoNegativoAggiornamentoStato;

                    //creo le tabelle temporanee del chiamante
                    CreaTabelleEsitoPositivo();
                    CreaTabelleEsitoNegativo();

                }
                else
                {
                    //riporto le tabelle temporanee del chiamante al data layer
                    dataLayer.EsitoPositivoAggiornamentoStato = Entity.EsitoPositivoAggiornamentoStatoDataLayer;
                    dataLayer.EsitoNegativoAggiornamentoStato = Entity.EsitoNegativoAggiornamentoStatoDataLayer;

                    //svuoto le tabelle temporanee
                    dataLayer.SvuotaTabelleEsitoAggiornamentoStato();
                    SvuotaTabelleEsito();
                }

                //eseguo il metodo del data layer
                dataLayer.AggiornaStatoFile();

                //riempio le tabelle temporanee del chiamante
                RiempiEsitoPositivo(dataLayer.EsitoPositivoAggiornamentoStato.TableName);
                RiempiEsitoNegativo(dataLayer.EsitoNegativoAggiornamentoStato.Master.TableName, dataLayer.EsitoNegativoAggiornamentoStato.Slave.TableName);
                #endregion
            }

            // Both entity tables are refreshed after being filled, then added to result.Data,
            // positive first and negative second.
            Refresh(Entity.EsitoPositivo);
            Refresh(Entity.EsitoNegativo);

            result.Data.Add(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoNegativo);
        }
        #endregion

        #region Tabelle temporanee esito positivo
        /// <summary>
        /// crea la temp nella quale metto le righe salvate correttamente
        /// </summary>
        public void CreaTabelleEsitoPositivo()
        {
            // SELECT INTO with WHERE 0 = 1 creates an empty table with exactly these column types.
            // The columns cover both action types, and RiempiEsitoPositivo fills only the subset
            // for the current one.
            string sqlTemp = @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS  Varchar(100)) AS NomeFileZip, 
                                   CAST(0 As Smallint) AS TipoMacroClasse,
                                   CAST('' AS  Varchar(100)) AS Nome, CAST(NULL AS Datetime) AS DataCreazione, CAST(0 As Smallint) AS StatoConservazione
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            // The created temp table is kept on the entity as EsitoPositivo, which
            // SvuotaTabelleEsito and RiempiEsitoPositivo address by its TableName.
            Entity.EsitoPositivo = CreateTempTable<RigaEsitoConservazioneSostituitiva>("EsitoPositivo", sqlTemp, null, true);
        }
        #endregion

        #region Tabelle temporanee esito negativo
        /// <summary>
        /// crea le temp nelle quali metto le righe con esito negativo e i relativi errori
        /// </summary>
        public void CreaTabelleEsitoNegativo()
        {
            // The master table has the same shape as the positive outcome table, one row per
            // failed item.
            string sqlTemp = @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS  Varchar(100)) AS NomeFileZip, 
                                   CAST(0 As Smallint) AS TipoMacroClasse,
                                   CAST('' AS  Varchar(100)) AS Nome, CAST(NULL AS Datetime) AS DataCreazione, CAST(0 As Smallint) AS StatoConservazione
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            // The detail table holds one row per error, carrying the IdEsito of its master row
            // plus the document data and the error type and message.
            string sqlTempErrori = @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS  Varchar(100)) AS NomeFile, CAST(0 As Int) AS IdDoc, CAST('' AS  Varchar(70)) AS ItemName, 
                                         CAST(NULL As Datetime) AS DataDocumento, CAST(NULL As Datetime) AS DataRegistrazione, 
                                         CAST('' AS  Varchar(20)) AS NumeroDocumento, CAST('' AS  Varchar(16)) AS CodiceFiscale,
                                         CAST('' AS  Varchar(16)) AS PartitaIva, CAST('' AS  Varchar(80)) AS RagioneSociale, 
                                         CAST(0 As Int) AS AnnoFiscale, CAST(0 As Bit) AS ClasseLibera,  
                                         CAST(0 As Smallint) AS TipoErrore, CAST('' As Varchar(255)) AS Messaggio
                                  INTO " + TempTablePlaceHolder + @" 
                                  WHERE 0 = 1";

            // Master and detail rows are linked by equal IdEsito values, compared as Int.
            PropertyRelation relazioneNM = new PropertyRelation("IdEsito", "IdEsito", DataType.Int);

            Entity.EsitoNegativo = CreateTempTable1N<RigaEsitoConservazioneSostituitiva, RigaEsitoNegativoConservazioneSostituitiva>("EsitoNegativo", sqlTemp, null, sqlTempErrori, null, relazioneNM, false);
        }
        #endregion

        #region Svuota e riempi tabelle temporanee esito
        /// <summary>
        /// Svuota le temporanee dell'esito
        /// </summary>
        private void SvuotaTabelleEsito()
        {
            // DELETE removes the rows but keeps the tables, so their names stay valid for the
            // INSERTs that follow; a blank table name skips that table.
            DataDB db = DataDBFactory.DBCreate();

            string sql = "";

            if (!string.IsNullOrWhiteSpace(Entity.EsitoPositivo.TableName))
            {
                sql = "DELETE FROM " + Entity.EsitoPositivo.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Master.TableName))
            {
                sql = "DELETE FROM " + Entity.EsitoNegativo.Master.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(Entity.EsitoNegativo.Slave.TableName))
            {
                sql = "DELETE FROM " + Entity.EsitoNegativo.Slave.TableName;
                db.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// riempie la temp
        /// </summary>
        private void RiempiEsitoPositivo(string tempTableName)
        {
            string campi = "";
            // The two sending action types produce zip-file outcomes; any other type produces
            // state-update outcomes with name, date and state.
            if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutiva ||
                Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli)
            {
                campi = "IdEsito, NomeFileZip, TipoMacroClasse";
            }
            else
            {
                campi = "IdEsito, Nome, DataCreazione, TipoMacroClasse, StatoConservazione";
            }

            // The same column list is used on both sides of INSERT ... SELECT, so the source table
            // must have columns with those names. Unlisted columns are not written: for
            // ConservazioneSostitutiva only IdEsito, NomeFileZip and TipoMacroClasse are copied,
            // and Nome, DataCreazione and StatoConservazione are left out.
            string sql = @"INSERT INTO " + Entity.EsitoPositivo.TableName + @" (" + campi + @")
                            SELECT " + campi + " FROM " + tempTableName;
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql);
        }

        /// <summary>
        /// riempie le temp dell'esito negativo
        /// </summary>
        /// <param name="tempTableNameMaster"></param>
        /// <param name="tempTableNameSlave"></param>
        private void RiempiEsitoNegativo(string tempTableNameMaster, string tempTableNameSlave)
        {
            //riempio la prima temporanea
            string campi = "";
            if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutiva ||
                Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli)
            {
                campi = "IdEsito, NomeFileZip, TipoMacroClasse";
            }
            else
            {
                campi = "IdEsito, Nome, DataCreazione, TipoMacroClasse, StatoConservazione";
            }

            // The master copy follows the same rule and uses the same column lists as
            // RiempiEsitoPositivo.
            string sql = @"INSERT INTO " + Entity.EsitoNegativo.Master.TableName + @" (" + campi + @")
                            SELECT " + campi + " FROM " + tempTableNameMaster;
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql);

            //riempio la seconda temporanea
            if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutiva ||
                Entity.TipoAzioneConservazione == TipoAzioneConservazione.ConservazioneSostitutivaConControlli)
            {
                // For sending, all 14 detail columns are copied; for the state update, only
                // IdEsito, TipoErrore and Messaggio are copied.
                campi = "IdEsito, NomeFile, IdDoc, ItemName, DataDocumento, DataRegistrazione, " +
                          "NumeroDocumento, CodiceFiscale, PartitaIva, RagioneSociale, " +
                          "AnnoFiscale, ClasseLibera, TipoErrore, Messaggio";
            }
            else
            {
                campi = "IdEsito, TipoErrore, Messaggio";
            }
            sql = @"INSERT INTO " + Entity.EsitoNegativo.Slave.TableName + @" (" + campi + @")
                     SELECT " + campi + " FROM " + tempTableNameSlave;
            // Reuses the db object created for the master insert.
            db.ExecuteCommand(sql);
        }
        #endregion
    }
}
