/*
 * Drives a wizard that generates agent commission reports, through the states handled here:
 * Filtri, DettaglioDocumenti, Simulazione, ListaControllo and Esito. Leaving Filtri runs a stored
 * procedure that fills a master/detail temp table with candidate reports and their documents.
 * Leaving DettaglioDocumenti copies the selected rows into a simulation temp table. Leaving
 * Simulazione or ListaControllo turns each simulated report into a RapportoProvvigioneAgente
 * business entity, validates it and, in one state only, saves it. CheckEntity guards the step out
 * of DettaglioDocumenti, and in every step master and detail rows are linked on IdRapporto.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Engine per la generazione dei rapporti agenti
    /// </summary>
    public class GenerazioneRapportiAgentiEngine : WizardEngineBase
    {
        #region costruttore
        /// <summary>
        /// Inizializza una nuova istanza (name)
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        protected GenerazioneRapportiAgentiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Proprietà

        /// <summary>
        /// Restituisce l'entity convertita a GenerazioneRapportiAgentiEntity
        /// </summary>
        protected GenerazioneRapportiAgentiEntity Entity
        {
            // Uses "as", so this returns null instead of throwing when mEntity is not a
            // GenerazioneRapportiAgentiEntity; callers would then fail on the first member access.
            get { return mEntity as GenerazioneRapportiAgentiEntity; }
        }

        #endregion

        #region Metodi di Override

        /// <summary>
        /// Lettura dell'entity
        /// </summary>
        /// <returns>L'entity letta</returns>
        protected override AbstractWizardEntity Read()
        {
            // base.Read must run first because it assigns mEntity, which the Entity property
            // casts; the risk flag is then preset from the agent parameters, so the filter step
            // starts with the configured ConsideraRischioPerAgenti value.
            mEntity = base.Read();

            ParametriAgenti parametriAgenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
            Entity.ConsideraRischio = parametriAgenti.ConsideraRischioPerAgenti;
            return mEntity;
        }

        /// <summary>
        /// Controllo dell'entity
        /// verifica preliminari per poter passare allo step successivo
        /// </summary>
        /// <param name="messageList">La lista dei messaggi da ritornare</param>
        /// <param name="operation">La tipologia di operazione</param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Going back never runs any check, whatever the current step.
            if (operation == WizardOperation.PreviousState)
            {
                return;
            }

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    break;
                case "DettaglioDocumenti":
                    // Only the forward move out of DettaglioDocumenti is validated; other
                    // operations from this state, and every other state, pass with no checks.
                    if (operation == WizardOperation.NextState)
                    {
                        RigheSelezionate(messageList);
                        
                        // The check for definitive reports runs only when the selection check
                        // added nothing. IsEmpty looks at the whole list, so a message already
                        // passed in by the caller also skips it.
                        if (messageList.IsEmpty)
                        {
                            CheckRapportoDefinitivoGiaCreato(messageList);
                        }
                    }
                    break;
                case "Simulazione":
                    break;
                case "ListaControllo":
                    break;
                case "Esito":
                    //Fine wizard, nessun controllo necessario
                    break;
            }
        }

        #region TO STATE

        /// <summary>
        /// Esegue lo spostamento all'ultimo step
        /// </summary>
        /// <returns>Risultato della spostamento</returns>
        protected override ResultEntity ToLastState()
        {
            // Moving to the last, previous or first step does no work: each of these three
            // overrides returns an empty ResultEntity.
            return new ResultEntity();
        }

        /// <summary>
        /// Esegue spostamento allo step precedente
        /// </summary>
        /// <returns>Risultato della spostamento</returns>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Esegue spostamento al primo step
        /// </summary>
        /// <returns>Risultato della spostamento</returns>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Esegue lo spostamento allo step successivo
        /// </summary>
        /// <returns>Risultato della spostamento</returns>
        protected override ResultEntity ToNextState()
        {
            // Each case does the work for leaving the current state and fills tmpResult with the
            // temp tables for the next step. Simulazione and ListaControllo run the same save
            // routine, which itself decides whether to write.
            ResultEntity tmpResult = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    LeggiRapporti( tmpResult );
                    break;
                case "DettaglioDocumenti":
                    Simulazione( tmpResult );
                    break;
                case "Simulazione":
                    Salvataggio( tmpResult );
                    break;
                case "ListaControllo":
                    Salvataggio( tmpResult );
                    break;
                // Esito is the final step, so nothing runs and the result stays empty.
                case "Esito":
                    break;
            }

            return tmpResult;
        }
        #endregion

        #endregion

        #region Metodi Privati

        private void LeggiRapporti(ResultEntity result)
        {
            // Reports (master) and documents (detail) are paired on IdRapporto in both tables.
            PropertyRelation relazione = new PropertyRelation("IdRapporto", "IdRapporto", DataType.Int);

            DataParameters parametri = new DataParameters();
            parametri.Add( new DataParameter( "@Agente", DataType.Int, Entity.Agente ) );
            parametri.Add( new DataParameter("@CategoriaAgente", DataType.String, Entity.CategoriaAgente));
            parametri.Add( new DataParameter( "@DataRiferimento", DataType.Date, Entity.DataRiferimento ) );
            parametri.Add( new DataParameter( "@DataRapporto", DataType.Date, Entity.DataRapporti ) );
            parametri.Add( new DataParameter( "@ConsideraRischio", DataType.Boolean, Entity.ConsideraRischio ) );
            // Periodicita is an enum and is sent as its integer value; GiorniScostamento travels
            // as @NrGiorni.
            parametri.Add(new DataParameter("@Periodicita", DataType.Int, (int)Entity.Periodicita));
            parametri.Add(new DataParameter("@NrGiorni", DataType.Int, Entity.GiorniScostamento));
            parametri.Add( new DataParameter( "@Utente", DataType.String, UserContext.Current.User ) );

            // Runs the ATTRapportoProvvigioneAgenti stored procedure and keeps its master/detail
            // output in a temp table named RapportiAgenti. The two trailing strings name the
            // master column RagioneSociale and the detail columns RagioneSociale, DataDocumento
            // and NumeroDocumento.
            TempTable1N rapporti = CreateTempTable1NSP<RigaRapportoAgente, RigaDettaglioDocumento>( "RapportiAgenti", "ATTRapportoProvvigioneAgenti", parametri, relazione, "RagioneSociale", "RagioneSociale,DataDocumento,NumeroDocumento" );
            result.Data.Add( rapporti );

            // The temp table is added to the result even when it is empty. In that case a warning
            // is also added, and a CurrentState entry of Filtri is put into the result data.
            if (rapporti.Master.IsEmpty)
            {
				// Se non ci sono documenti non continuo 
				result.MessageList.Add( new MessageItem( "Non ci sono Documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning ) );
                result.Data.Add("CurrentState", "Filtri");
            }
        }

        #region Controlli preliminari
        /// <summary>
        /// Controlla che ci sia almeno una riga di rapporto agente da generare
        /// </summary>
        /// <param name="messageList">Lista dei messaggi da restituire'</param>
        private void RigheSelezionate(MessageList messageList)
        {
            // Counts the master rows of RapportiAgenti whose IsSelected is anything other than
            // Unselected; the rows are loaded as RigaRapportoAgente only to take Count.
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.AppendFormat("SELECT * "                                                );
            sql.AppendFormat("FROM {0} ", Entity.RapportiAgenti.Master.TableName        );
            sql.AppendFormat("WHERE IsSelected <> @IsSelectedUnSelected "               );

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

            int result = DataDBFactory.DBCreate().ExecuteRead<List<RigaRapportoAgente>>(sql.ToString(), dataParameters).Count;

            // The error makes messageList non-empty, and that is what stops CheckEntity from
            // running the check for definitive reports.
            if (result == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno una riga di rapporto agente.", -1, MessageType.Error));
                return;
            }
        }

        /// <summary>
        /// Controlla che non esistano rapporti definitivi per la data selezionata
        /// </summary>
        /// <param name="messageList">Lista dei messaggi da restituire'</param>
        private void CheckRapportoDefinitivoGiaCreato(MessageList messageList)
        {
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            // Joins the selected temp-table reports to the stored headers in ATTRapTeste on
            // IdAnagrafica. It keeps only headers marked definitive whose DataRapporto and
            // DataRiferimento equal the wizard's DataRapporti and DataRiferimento.
            sql.AppendFormat("SELECT TMP.* "                                                                );
            sql.AppendFormat("FROM {0} TMP ", Entity.RapportiAgenti.Master.TableName                        );
            sql.Append      ("INNER JOIN ATTRapTeste Rap ON TMP.IdAnagrafica = Rap.IdAnagrafica "           );
            sql.Append      ("WHERE IsSelected <> @IsSelectedUnSelected AND Rap.Definitivo = @Definitivo "  );
            sql.Append      ("AND Rap.DataRapporto = @DataRapporto "                                        );
            sql.Append      ("AND Rap.DataRiferimento = @DataRiferimento "                                  );

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
            dataParameters.Add(new DataParameter("Definitivo", DataType.Boolean, true));
            dataParameters.Add(new DataParameter("DataRapporto", DataType.Date, Entity.DataRapporti));
            dataParameters.Add(new DataParameter("DataRiferimento", DataType.Date, Entity.DataRiferimento));
            List<RigaRapportoAgente> result = DataDBFactory.DBCreate().ExecuteRead<List<RigaRapportoAgente>>(sql.ToString(), dataParameters);

            if (result.Count > 0)
            {
                // Adds one error per joined row, so an agent with two matching definitive headers
                // gets two messages. Each message shows RagioneSociale and the temp row's
                // DataRapporto as a short date.
                foreach (RigaRapportoAgente r in result)
                {
                    messageList.Add(new MessageItem("Esiste un rapporto definitivo per l'agente {0} nella data {1}", -1, MessageType.Error, r.RagioneSociale, r.DataRapporto.ToShortDateString())); 
                }
                
            }
        }
        #endregion

        /// <summary>
        /// Esegue la fase di simulazione dei rapporti
        /// </summary>
        /// <param name="result">Risultato da restituire'</param>
        private void Simulazione(ResultEntity result)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();
            PropertyRelation relazione = new PropertyRelation("IdRapporto", "IdRapporto", DataType.Int);

            DataParameters dataParameters = new DataParameters();
            // A master row is copied when IsSelected is anything but Unselected, but a detail row
            // (below) only when IsSelected equals Selected. A copied report therefore keeps only
            // those of its documents marked Selected.
            dataParameters.Add(new DataParameter("@IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

            sql.Clear();
            sql.AppendFormat("SELECT NrRapporto,"                                           );
            sql.AppendFormat("\tDataRapporto,"                                              );
            sql.AppendFormat("\tIdAnagrafica,"                                              );
            sql.AppendFormat("\tRagioneSociale,"                                            );
            sql.AppendFormat("\tIdRapporto,"                                                );
            sql.AppendFormat("\tTotaleProvvigione "                                         );
            // TempTablePlaceHolder stands for the temp table that CreateTempTable1N creates from
            // this SELECT ... INTO.
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder                              );

            sql.AppendFormat("FROM {0} ", Entity.RapportiAgenti.Master.TableName            );
            sql.AppendFormat("WHERE IsSelected <> @IsSelectedUnSelected "                   );
            sql.AppendFormat("ORDER BY RagioneSociale "                                     );

            DataParameters dataParametersSlave = new DataParameters();
            dataParametersSlave.Add(new DataParameter("@IsSelectedSelected", DataType.Int, TempTableColumnIsSelected.Selected));

            sqlSlave.Clear();
            sqlSlave.Append("SELECT RagioneSociale,"                                        );
            sqlSlave.Append("\tDataDocumento,"                                             );
            sqlSlave.Append("\tNumeroDocumento,"                                           );
            sqlSlave.Append("\tIdDoc,"                                                     );
            sqlSlave.Append("\tIdRapporto,"                                                );
            sqlSlave.Append("\tIdRiga,"                                                    );
            sqlSlave.Append("\tImportoPagato,"                                             );
            sqlSlave.Append("\tProvvSuFatturato, "                                         );
            sqlSlave.Append("ProvvigioneAgente,"                                           );
            sqlSlave.Append("\tProvvigioneContestata,"                                       );
            sqlSlave.Append("\tProvvigioneFatturata,"                                       );
            sqlSlave.Append("\tProvvigioneGiaContestata,"                                   );
            sqlSlave.Append("\tProvvigioneGiaFatturata, "                                   );
            sqlSlave.Append("ProvvigioneMaturata,"                                          );
            sqlSlave.Append("\tTipoDocumento,"                                              );
            sqlSlave.Append("\tTotDaPagare,"                                                );
            sqlSlave.Append("\tAcconto,"                                                    );
            sqlSlave.Append("\tIdAnagrafica, TipoLiquidazioneProvvigione, DescrizionePagamento ");
            sqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder                         );

            sqlSlave.AppendFormat("FROM {0} ", Entity.RapportiAgenti.Slave.TableName        );
            sqlSlave.AppendFormat("WHERE IsSelected = @IsSelectedSelected "                 );
            sqlSlave.AppendFormat("ORDER BY RagioneSociale, "                               );
            sqlSlave.AppendFormat("DataDocumento,"                                          );
            sqlSlave.AppendFormat("\tNumeroDocumento "                                      );

            // Creates the RapportiAgentiSimulazione master/detail temp table, linked on
            // IdRapporto, which Salvataggio later reads through Entity.RapportiAgentiSimulazione.
            result.Data.Add(CreateTempTable1N<RigaRapportoAgente, RigaDettaglioDocumento>("RapportiAgentiSimulazione", sql.ToString(), dataParameters, sqlSlave.ToString(), dataParametersSlave, relazione));
            
            sql.Clear();
            // IdRapporto is negated in both tables, so master and detail stay paired: a report
            // with IdRapporto 12 and all its documents become -12.
            sql.AppendFormat("UPDATE {0} ", result.Data.Get<TempTable1N>("RapportiAgentiSimulazione").Master.TableName);
            sql.AppendFormat("SET IdRapporto = -IdRapporto");
            
            sqlSlave.Clear();
            sqlSlave.AppendFormat("UPDATE {0} ", result.Data.Get<TempTable1N>("RapportiAgentiSimulazione").Slave.TableName);
            sqlSlave.AppendFormat("SET IdRapporto = -IdRapporto");
            
            //Occorre rinominare l'id rapporto perchè gli id sono già stati definiti e impedirebbero la corretta
            //esecuzione del salvataggio in produzione, dove il campo idRapporto è part of primary key
            DataDB db = DataDBFactory.DBCreate();
            // Both updates run on one DataDB instance, and Refresh is called after both, so the
            // simulation table reflects the negated ids.
            db.ExecuteCommand(sql.ToString());
            db.ExecuteCommand(sqlSlave.ToString());

            Refresh(result.Data.Get<TempTable1N>("RapportiAgentiSimulazione"));
        }
        
        private void Salvataggio(ResultEntity result)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();
            PropertyRelation relazione = new PropertyRelation("IdRapporto", "IdRapporto", DataType.Int);
            DataDB db = DataDBFactory.DBCreate();

            sql.Clear();
            // Reads the simulation master and detail rows into memory; the detail rows are matched
            // to their report further down by the negated IdRapporto.
            sql.AppendFormat("SELECT * FROM {0} ", Entity.RapportiAgentiSimulazione.Master.TableName);
            List<RigaRapportoAgente> rapportiSimulazione = db.ExecuteRead<List<RigaRapportoAgente>>(sql.ToString(), new DataParameters());

            sqlSlave.Clear();
            sqlSlave.AppendFormat("SELECT * FROM {0} ", Entity.RapportiAgentiSimulazione.Slave.TableName);
            List<RigaDettaglioDocumento> righeDettaglioDocumento = db.ExecuteRead<List<RigaDettaglioDocumento>>(sqlSlave.ToString(), new DataParameters());

            // These SELECT ... INTO statements use WHERE 0 = 1, so they copy no rows and only
            // create empty outcome tables with the right columns. Esito and the EsitoNegativo
            // master take the simulation master's columns. The EsitoNegativo detail gets
            // IdRapporto, NumeroRiga and Descrizione from a zero-row query on STDAREE.
            StringBuilder sqlMaster = new StringBuilder();
            sqlMaster.AppendFormat("SELECT * ");
            sqlMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlMaster.AppendFormat("FROM {0} ", Entity.RapportiAgentiSimulazione.Master.TableName);
            sqlMaster.AppendFormat("WHERE 0 = 1 ");

            StringBuilder sqlSlaveEsito = new StringBuilder();
            sqlSlaveEsito.AppendFormat("SELECT * ");
            sqlSlaveEsito.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlaveEsito.AppendFormat("FROM {0} ", Entity.RapportiAgentiSimulazione.Master.TableName);
            sqlSlaveEsito.AppendFormat("WHERE 0 = 1 ");

            StringBuilder sqlSlavePk = new StringBuilder();
            sqlSlavePk.AppendFormat("SELECT CAST(0 AS INT) IdRapporto, CAST (0 as INT) NumeroRiga, CAST('' AS Text) AS Descrizione ");
            sqlSlavePk.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlavePk.AppendFormat("FROM STDAREE ");
            sqlSlavePk.AppendFormat("WHERE 0 = 1 ");

            // Outcome lists: validated reports, rejected reports, and one ErroriRapportiAgente for
            // each message of a rejected report.
            List<RigaRapportoAgente> rapportiOK = new List<RigaRapportoAgente>();
            List<RigaRapportoAgente> rapportiKO = new List<RigaRapportoAgente>();
            List<ErroriRapportiAgente> errori = new List<ErroriRapportiAgente>();

            try
            {
                // The connection is opened, and reports are saved further down, only when the
                // current state equals the fourth entry of EntityStates. In any other state the
                // loop only builds and validates each report.
                if (Entity.CurrentState == Entity.EntityStates[3])
                {
                    db.Open();
                }

                foreach (var riga in rapportiSimulazione)
                {
                    int idRapportoDaSimulazione = riga.IdRapporto;

                    // A new data layer and a new RapportoProvvigioneAgente engine are created for
                    // every simulated report, so each report is read, checked and saved through
                    // its own entity.
                    AgentiDataLayer dataLayer = CreateDataLayer<AgentiDataLayer>("AgentiDataLayer");

                    // A non-zero id means a report already exists for the same IdAnagrafica,
                    // DataRapporto and DataRiferimento; it is reloaded through
                    // ExecuteReadRegenerate and keeps its NumeroRapporto. Otherwise a new entity
                    // is read and LeggiNumeroRapporto supplies a number for that IdAnagrafica.
                    int idRapportoDaAggiornare = dataLayer.CheckRapportoGiaPresente(riga.IdAnagrafica, riga.DataRapporto, Entity.DataRiferimento);
                    int nrRapporto = 0;

                    var rapportoProvvigioneAgenteEngine = CreateEngine<RapportoProvvigioneAgenteEngine>("RapportoProvvigioneAgente");
                    RapportoProvvigioneAgenteEntity businessEntity;
                    if (idRapportoDaAggiornare != 0)
                    {
                        businessEntity = (RapportoProvvigioneAgenteEntity)rapportoProvvigioneAgenteEngine.ExecuteReadRegenerate(idRapportoDaAggiornare);

                        nrRapporto = businessEntity.NumeroRapporto;
                    }
                    else
                    {
                        businessEntity = (RapportoProvvigioneAgenteEntity)rapportoProvvigioneAgenteEngine.ExecuteRead();
                        nrRapporto = dataLayer.LeggiNumeroRapporto(riga.IdAnagrafica);
                    }

                    businessEntity.IdAnagrafica = riga.IdAnagrafica;
                    businessEntity.DataRapporto = riga.DataRapporto;
                    businessEntity.DataRiferimento = Entity.DataRiferimento;
                    // The header is always saved as not definitive, and WarningOff is the inverse
                    // of the wizard's WarningBloccanti flag.
                    businessEntity.Definitivo = false;
                    businessEntity.NumeroRapporto = nrRapporto;
                    businessEntity.WarningOff = !Entity.WarningBloccanti;
                    // The competence period covers the whole month of DataRiferimento: a reference
                    // date of 15 March gives 1 March to 31 March.
                    businessEntity.DataCompetenzaDal = DateHelper.FirstDayOfMonth(Entity.DataRiferimento);
                    businessEntity.DataCompetenzaAl = DateHelper.LastDayOfTheMonth(Entity.DataRiferimento);


                    // idRapportoDaSimulazione holds the negated id, so this picks only the
                    // documents copied for this report.
                    foreach (RigaDettaglioDocumento rigaDettaglio in righeDettaglioDocumento.Where(r=>r.IdRapporto == idRapportoDaSimulazione))
                    {
                        RigaManutenzioneRapportoAgente rigaManutenzioneRapporto = businessEntity.Righe.CreateRow();
                        EntityMapper.Copy(rigaDettaglio, rigaManutenzioneRapporto);
                        // Each document row is copied field by field with EntityMapper, then
                        // pointed to the business entity's IdRapporto, given its IdAnagrafica as
                        // Anagrafica, and marked Added as a new detail row.
                        rigaManutenzioneRapporto.IdRapporto = businessEntity.IdRapporto;
                        rigaManutenzioneRapporto.Anagrafica = rigaDettaglio.IdAnagrafica;
                        rigaManutenzioneRapporto.State = EntityState.Added;
                        businessEntity.Righe.Add(rigaManutenzioneRapporto);
                    }

                    MessageList messageList = new MessageList();
                    // ExecuteCheckEntity fills messageList and sets the result read from
                    // businessEntity.IsValidated; the messages are used only when the report is
                    // rejected.
                    rapportoProvvigioneAgenteEngine.ExecuteCheckEntity(messageList);
                    if (businessEntity.IsValidated)
                    {
                        if (Entity.CurrentState == Entity.EntityStates[3])
                        {
                            rapportoProvvigioneAgenteEngine.ExecuteUpdate();
                        }
                        // A validated report is marked Added and takes the business entity's
                        // IdRapporto before going into Esito. Rejected reports keep the negated
                        // simulation id, which links them to their error rows.
                        riga.State = EntityState.Added;
                        riga.IdRapporto = businessEntity.IdRapporto;
                        rapportiOK.Add(riga);
                    }
                    else
                    {
                        riga.State = EntityState.Added;
                        rapportiKO.Add(riga);
                        // Errors are numbered from 0 within each report: report -12 with two
                        // messages gives (-12, 0, text) and (-12, 1, text).
                        for (int i = 0; i < messageList.Count; i++)
                        {
                            errori.Add(new ErroriRapportiAgente(riga.IdRapporto, i, messageList[i].Text));
                        }
                    }
                }
            }
            catch
            {
                //devo chiudere la connessione se ho fatto update
                if (Entity.CurrentState == Entity.EntityStates[3])
                {
                    // On any exception an error message is added and the exception is rethrown.
                    // The finally block still runs and builds the outcome tables from the reports
                    // processed before the failure.
                    db.Close();
                }

                result.MessageList.Add(new MessageItem("Si è verificato un errore in fase di salvataggio", -1, MessageType.Error));
                throw;
            }
            finally
            {
                // Creates the empty outcome tables, fills them from the collected lists through
                // db.ExecuteUpdate and refreshes them. Esito holds the validated reports;
                // EsitoNegativo holds the rejected ones, with their messages as detail rows linked
                // on IdRapporto.
                result.Data.Add(CreateTempTable<RigaRapportoAgente>("Esito", sqlMaster.ToString()));
                result.Data.Add(CreateTempTable1N<RigaRapportoAgente, ErroriRapportiAgente>("EsitoNegativo", sqlSlaveEsito.ToString(), sqlSlavePk.ToString(), relazione));
                
                db.ExecuteUpdate(rapportiOK, string.Format("SELECT * FROM {0}", result.Data.Get<TempTable>("Esito").TableName));
                Refresh(result.Data.Get<TempTable>("Esito"));

                db.ExecuteUpdate(rapportiKO, string.Format("SELECT * FROM {0}", result.Data.Get<TempTable1N>("EsitoNegativo").Master.TableName));
                Refresh(result.Data.Get<TempTable1N>("EsitoNegativo"));

                db.ExecuteUpdate(errori, string.Format("SELECT * FROM {0}", result.Data.Get<TempTable1N>("EsitoNegativo").Slave.TableName));
                Refresh(result.Data.Get<TempTable1N>("EsitoNegativo"));
                db.Close();
            }
        }

        /// <summary>
        /// Replaces the primary key of the given table with one on IdColumn. It looks up PRIMARY
        /// KEY constraint names in INFORMATION_SCHEMA, drops the constraint, then adds the new key.
        /// </summary>
        private void ControlloPrimaryKey(string tableName)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("SELECT CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_TYPE = 'PRIMARY KEY' AND TABLE_NAME = @TableName ");
            DataParameters pars = new DataParameters();
            // The first and last character are stripped for the lookup, so a delimited name such
            // as [Tmp] is searched as Tmp; the ALTER TABLE statements use the name as given.
            pars.Add(new DataParameter("@TableName", DataType.String, tableName.Substring(1, tableName.Length - 2)));
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), pars);

            foreach (DataRow r in dt.Rows)
            {
                sb.Clear();
                sb.AppendFormat("ALTER TABLE {0}  DROP CONSTRAINT {1} ", tableName, DataTableHelper.GetField<String>(dt.Rows[0], "CONSTRAINT_NAME"));
                db.ExecuteCommand(sb.ToString());
            }

            StringBuilder sbExt = new StringBuilder();
            sbExt.Clear();
            sbExt.AppendFormat("ALTER TABLE {0} ADD PRIMARY KEY (IdColumn) ", tableName);
            db.ExecuteCommand(sbExt.ToString());
        }

        #endregion
    }
}
