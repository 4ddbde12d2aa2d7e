/*
 * Drives a multi-step wizard that proposes quality classes for suppliers and their supplied
 * articles, then writes those classes to the database. Filter values fill a selection temp table
 * through a stored procedure. The selected rows are passed by table name to a second procedure
 * that writes a simulation. The simulation is split into control lists of rows with and without a
 * proposed class, and the last step applies the proposed classes and records the outcome in result
 * tables. Each step reads the temp tables that the step before stored on the typed Entity, and
 * every helper adds messages or tables to mResultEntity, which each transition creates anew.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Engine per l'implementazione del wizard ImpostaQualificazioneFornitori 
    /// </summary>
    public class ImpostaQualificazioneFornitoriEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Result of the transition in progress. ToFirstState, ToNextState and ToLastState each
        /// replace it before calling any helper, and CheckPresenzaRighe, EseguiRefresh,
        /// ImpostaQualificazioni, ListaControllo and Esito add messages or tables to it, so those
        /// helpers must only run once it has been set.
        /// </summary>
        protected ResultEntity mResultEntity = null;

        /// <summary>
        /// Filter parameters that EseguiRefresh builds from the Filtri step and extends with the
        /// article range bounds before the selection table is created.
        /// </summary>
        protected DataParameters mParameters = null;

        /// <summary>
        /// Accesso diretto al tipo tipizzato della entity del engine
        /// </summary>
        protected ImpostaQualificazioneFornitoriEntity Entity
        {
            // The `as` cast yields null when mEntity is of another type, and every member access
            // through Entity would then throw a null reference exception.
            get { return mEntity as ImpostaQualificazioneFornitoriEntity; }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName"></param>
        protected ImpostaQualificazioneFornitoriEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// inizializza la entity assegnando il valore di abilitazione gestione date validita e i parametri azienda qualità
        /// </summary>
        /// <returns></returns>
        protected override AbstractWizardEntity Read()
        {
            // Base reading runs first, then the company settings are copied onto the same entity,
            // which is returned.
            base.Read();

            // The company-wide parameters supply only the flag that enables validity dates, while
            // the quality-specific parameters are handed to the entity as a whole.
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            var parametriAziendaQualita = AlbeTorCommon.GetParametriAziendaQualita(AlbeTor);
            Entity.SetParametriAziendaQualita(parametriAziendaQualita);

            return Entity;
        }

        /// <summary>
        /// Effettua il controllo sull'entity
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="operation"></param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            base.CheckEntity(messageList, operation);

            // Both ways forward out of the Selezione step run the same check, because jumping to
            // the last state also applies qualifications from the current selection. Errors go
            // into the caller's messageList, not into mResultEntity, and other operations or
            // states add nothing beyond the base checks.
            switch (operation)
            {
                case WizardOperation.NextState:
                    if (Entity.CurrentState == "Selezione")
                        CheckRigheSelezionate(Entity.SelezioneFornitori.Master.TableName, messageList);
                    break;

                case WizardOperation.LastState:
                    if (Entity.CurrentState == "Selezione")
                        CheckRigheSelezionate(Entity.SelezioneFornitori.Master.TableName, messageList);
                    break;
            }
        }

        /// <summary>
        /// Specializzazione del metodo ToFirstState
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToFirstState()
        {
            // The first state builds no tables, so an empty result is returned.
            mResultEntity = new ResultEntity();
            return mResultEntity;
        }

        /// <summary>
        /// Specializzazione del metodo ToNextState
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToNextState()
        {
            mResultEntity = new ResultEntity();

            // Each case produces the data of the following step: Filtri builds the selection,
            // Selezione the simulation and Simulazione the control lists, while ListaControllo
            // applies the update and builds the outcome. A state not listed returns an empty
            // result.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    EseguiRefresh();
                    // The check comes after the refresh because it reads the master table that
                    // EseguiRefresh has just created.
                    CheckPresenzaRighe(Entity.SelezioneFornitori.Master.TableName);
                    break;

                case "Selezione":
                    ImpostaQualificazioni();
                    break;

                case "Simulazione":
                    ListaControllo();
                    break;

                case "ListaControllo":
                    Esito();
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// Specializzazione del metodo ToLastState
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToLastState()
        {
            mResultEntity = new ResultEntity();

            // From Selezione the remaining steps run in one call, in this order, since each reads
            // the temp tables the previous one wrote. From any other state the result stays empty.
            if (Entity.CurrentState == "Selezione")
            {
                ImpostaQualificazioni();
                ListaControllo();
                Esito();
            }

            return mResultEntity;
        }

        /// <summary>
        /// Esegue il controllo sulla presenza delle righe
        /// </summary>
        /// <param name="tableName"></param>
        protected void CheckPresenzaRighe(string tableName)
        {
            var sb = new StringBuilder();
            // TOP 1 is enough because only the existence of a row matters; the table name is
            // formatted directly into the SQL text.
            sb.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

            var db = DataDBFactory.DBCreate();
            var dt = new DataTable();

            db.ExecuteRead(dt, sb.ToString());

            // With no rows, an error message is added and "Filtri" is stored in the result data
            // under the CurrentState key.
            if (dt.Rows.Count == 0)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Error));
                mResultEntity.Data.Add("CurrentState", "Filtri");
            }
        }

        /// <summary>
        /// Esegue il controllo sulle righe selezionate
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="messageList"></param>
        protected void CheckRigheSelezionate(string tableName, MessageList messageList)
        {
            var sb = new StringBuilder();

            var db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            // Rows whose IsSelected equals Unselected do not count. The error is raised when no
            // other row is found, including when the table is empty.
            parameters.Add(new DataParameter("TipoSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

            sb.Clear();
            // The table name is formatted into the SQL, while the flag value to exclude travels as
            // a typed parameter.
            sb.AppendFormat("SELECT * FROM {0} ", tableName);
            sb.Append("WHERE IsSelected <> @TipoSelected");
            // CheckEntity passes only the master table name, so the check counts supplier-level
            // rows; they are loaded into a typed list just to count them.
            var rows = db.ExecuteRead<List<RigaSelezioneQualificazioneFornitori>>(sb.ToString(), parameters);

            if (rows.Count == 0)
                messageList.Add(new MessageItem("Non è stata selezionata nessuna riga", -1, MessageType.Error));
        }

        /// <summary>
        /// Esegue il refresh dei dati
        /// </summary>
        protected virtual void EseguiRefresh()
        {
            DataDBFactory.DBCreate();

            // Starts from the parameters that the entity builds for its Filtri step.
            mParameters = Entity.GetDataParameters("Filtri");

            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // CodBetween receives the article range, the declared string length of ArticoloDa, and
            // the article master table and code column. When it returns anything, its first two
            // entries become the lower and upper bounds. When it returns nothing, no range
            // parameter is added at all.
            List<string> codici = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            if (codici.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codici[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, codici[1]));
            }

            // Master and detail rows of the selection are linked through IdAnagrafica, one
            // supplier to many article rows.
            var relationFilter = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);

            // righe di selezione
            Entity.SelezioneFornitori = CreateTempTable1NSP<RigaSelezioneQualificazioneFornitori, RigaSelezioneQualificazioneFornitori>
                                        ("SelezioneFornitori", "QLTSelezionaFornitoriDaQualificare", mParameters, relationFilter, "RagioneSociale", "CodArt");

            // la prima tabella è di tipo master(lato uno) nella lista dei parametri
            mResultEntity.Data.Add(Entity.SelezioneFornitori);
        }

        /// <summary>
        /// Esegue la stored QLTImpostaQualificazioni che fa tutti i calcoli
        /// </summary>
        protected virtual void ImpostaQualificazioni()
        {
            // imposta i parametri per la stored che è proprietà del layer
            var parametri = new DataParameters();
            // The selection goes to the stored procedure as table names, not as rows, so the temp
            // tables created by EseguiRefresh must still exist when this runs.
            parametri.Add(new DataParameter("TabellaSelezioneMaster", DataType.String, Entity.SelezioneFornitori.Master.TableName));
            parametri.Add(new DataParameter("TabellaSelezioneSlave", DataType.String, Entity.SelezioneFornitori.Slave.TableName));
            // The registration date range and the qualification criterion are taken from the
            // entity as the wizard left them.
            parametri.Add(new DataParameter("DataRegistrazioneDa", DataType.Date, Entity.DataRegistrazioneDa));
            parametri.Add(new DataParameter("DataRegistrazioneA", DataType.Date, Entity.DataRegistrazioneA));
            parametri.Add(new DataParameter("CodCriterioQualificazione", DataType.String, Entity.CriterioQualificazione));

            // Same IdAnagrafica link as the selection, so the simulation also keeps a supplier
            // master with article rows beneath it.
            var relationFilter = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);

            // crea le temp table
            Entity.SimulazioneFornitori = CreateTempTable1NSP<RigaListaControlloQualificazioneFornitori, RigaListaControlloQualificazioneFornitori>
                                          ("SimulazioneFornitori", "QLTImpostaQualificazioni", parametri, relationFilter, "RagioneSociale", "CodArt");

            // la prima tabella è di tipo master(lato uno) nella lista dei parametri
            mResultEntity.Data.Add(Entity.SimulazioneFornitori);
        }

        /// <summary>
        /// crea le tabelle per la lista controllo
        /// </summary>
        private void ListaControllo()
        {
            // The two lists use opposite conditions on the proposed class, so each simulation
            // master row falls into exactly one of them. Article rows must also match
            // STDAnagrafiche to appear in either list.
            CreaTabelleListaControlloPositivi();
            CreaTabelleListaControlloNegativi();

            // The three tables are added in this order; the positive list is a master-detail pair,
            // while the two negative lists are separate flat tables.
            mResultEntity.Data.Add(Entity.ListaControlloFornitori);
            mResultEntity.Data.Add(Entity.ListaControlloFornitoriNegativi);
            mResultEntity.Data.Add(Entity.ListaControlloFornitoriArticoliNegativi);
        }

        /// <summary>
        /// crea le tabelle per l'esito
        /// </summary>
        private void Esito()
        {
            // The outcome tables are rebuilt before any update, so SetEsitoPositivo and
            // SetEsitoNegativo always write into empty tables.
            CreaTabelleEsisto();

            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();

            // The user goes only with the registry audit update; the application date, stripped of
            // its time, goes with the two class updates.
            DataParameter utente = new DataParameter("Utente", DataType.String, UserContext.Current.User);
            DataParameter data = new DataParameter("DataUltimoAggiornamentoQualita", DataType.Date, UserContext.Current.DataApplicazione.Date);

            try
            {
                // An open connection or active transaction is reused rather than opened again, and
                // the commit and rollback below are likewise issued only while a transaction is
                // active.
                if (!db.IsConnectionOpened)
                    db.Open();

                if (!db.IsTranctionActive)
                    db.BeginTransaction();

                // Se vengono qualificate le anagrafiche aggiorna STDAnagraficaFornitori e STDAnagrafiche
                if (Entity.TipoAnalisi == Enum.TipoAnalisiQualita.AnagraficaFornitore)
                {
                    // Each supplier whose IdAnagrafica appears in the positive master list gets
                    // its proposed class and the application date.
                    sb.AppendFormat(@"UPDATE AF set CodClasseQualificazione = T.ClasseQualificazioneProposta , DataUltimoAggiornamentoQualita = @DataUltimoAggiornamentoQualita
                        FROM STDAnagraficaFornitori AF
                        INNER JOIN {0} T ON AF.IdAnagrafica = T.IdAnagrafica", Entity.ListaControlloFornitori.Master.TableName);

                    db.ExecuteCommand(sb.ToString(), data);

                    sb.Clear();
                    // Only the audit columns of the matching registry rows change: the current
                    // user and the server time from GetDate().
                    sb.AppendFormat(@"UPDATE A set Utente = @Utente, UltimaModifica = GetDate()
                        FROM STDAnagrafiche A
                        INNER JOIN {0} T ON A.IdAnagrafica = T.IdAnagrafica", Entity.ListaControlloFornitori.Master.TableName);

                    db.ExecuteCommand(sb.ToString(), utente);

                    // Cleared so that the article update below starts from an empty builder
                    // whichever branch ran.
                    sb.Clear();
                }

                // Runs for every analysis type: each article-supplier pair in the positive detail
                // list, matched on both IdAnagrafica and CodArt, gets its proposed class and the
                // application date.
                sb.AppendFormat(@"UPDATE AF set CodClasseQualificazione = T.ClasseQualificazioneProposta  , DataUltimoAggiornamentoQualita = @DataUltimoAggiornamentoQualita
                                FROM MAGArticoliFornitori AF
                                INNER JOIN {0} T ON AF.IdAnagrafica = T.IdAnagrafica AND AF.CodArt = T.CodArt", Entity.ListaControlloFornitori.Slave.TableName);

                db.ExecuteCommand(sb.ToString(), data);

                if (db.IsTranctionActive)
                    db.CommitTransaction();

                // The positive outcome is filled after the commit but still inside the try, so a
                // failure while filling it also reaches the catch and adds a negative outcome.
                SetEsitoPositivo();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; its message is saved in the negative outcome
                // tables.
                if (db.IsTranctionActive)
                    db.RollbackTransaction();

                SetEsitoNegativo(ex);
            }
            finally
            {
                // The connection is closed whether the updates succeeded or failed.
                if (db.IsConnectionOpened)
                    db.Close();
            }

            // Both outcome tables are refreshed and returned, whichever of them received rows.
            Refresh(Entity.EsitoPositivo);
            Refresh(Entity.EsitoNegativo);

            mResultEntity.Data.Add(Entity.EsitoPositivo);
            mResultEntity.Data.Add(Entity.EsitoNegativo);
        }

        /// <summary>
        /// Crea le tabelle per la lista controllo positivi
        /// </summary>
        private void CreaTabelleListaControlloPositivi()
        {
            var fornitoreSb = new StringBuilder();
            var articoloFornitoreSb = new StringBuilder();

            // SELECT INTO the placeholder creates the temp table from this column list.
            // IsNull(...,'') <> '' treats NULL and an empty string alike: a NULL class becomes ''
            // and is excluded, while a class 'A' is kept.
            fornitoreSb.AppendFormat(@"Select 
		                        IdAnagrafica ,
		                        RagioneSociale ,
		                        ClasseQualificazioneAttuale,
		                        NumeroForniture ,
		                        DataPrimaFornitura ,
		                        DataUltimaFornitura ,		
		                        PunteggioQuestionari,
		                        IndicePuntualita,
		                        IndicePrezzo,
		                        IndiceQualita,		
		                        TotaleIndici,
                                ClasseQualificazioneProposta
                                INTO {0}  FROM {1}
                                WHERE IsNull(ClasseQualificazioneProposta,'') <> ''", TempTablePlaceHolder, Entity.SimulazioneFornitori.Master.TableName);

            // The detail rows take the company name from STDAnagrafiche through an inner join, so
            // a simulation row with no matching registry entry is left out. IdAnagrafica and
            // Descrizione are qualified with the simulation table name.
            articoloFornitoreSb.AppendFormat(@"Select 
		                        {1}.IdAnagrafica ,
		                        STDAnagrafiche.RagioneSociale ,
                                CodArt,
                                {1}.Descrizione,
		                        ClasseQualificazioneAttuale,
		                        NumeroForniture ,
		                        DataPrimaFornitura ,
		                        DataUltimaFornitura ,		
		                        PunteggioQuestionari,
		                        IndicePuntualita,
		                        IndicePrezzo,
		                        IndiceQualita,		
		                        TotaleIndici,
                                ClasseQualificazioneProposta
                                INTO {0}  FROM {1}
                                INNER JOIN STDAnagrafiche ON STDAnagrafiche.IdAnagrafica = {1}.IdAnagrafica
                                WHERE IsNull(ClasseQualificazioneProposta,'') <> ''",
                                TempTablePlaceHolder, Entity.SimulazioneFornitori.Slave.TableName);

            var parametri = new DataParameters();
            var relationFilter = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);

            // Both queries share the same empty parameter set and are linked on IdAnagrafica.
            Entity.ListaControlloFornitori = CreateTempTable1N<RigaListaControlloQualificazioneFornitori, RigaListaControlloQualificazioneFornitori>
                ("ListaControlloFornitori", fornitoreSb.ToString(), parametri, articoloFornitoreSb.ToString(), parametri, relationFilter, false);
        }

        /// <summary>
        /// Crea le tabelle per la lista controllo negativi
        /// </summary>
        private void CreaTabelleListaControlloNegativi()
        {
            var fornitoriSb = new StringBuilder();
            var articoliFornitoriSb = new StringBuilder();

            // This is the complement of the positive filter, keeping rows whose proposed class is
            // NULL or empty, and the class column is dropped because it carries nothing here.
            fornitoriSb.AppendFormat(@"Select 
		                        IdAnagrafica ,
		                        RagioneSociale ,
		                        ClasseQualificazioneAttuale,
		                        NumeroForniture ,
		                        DataPrimaFornitura ,
		                        DataUltimaFornitura ,		
		                        PunteggioQuestionari,
		                        IndicePuntualita,
		                        IndicePrezzo,
		                        IndiceQualita,		
		                        TotaleIndici
                                INTO {0}  FROM {1}
                                WHERE IsNull(ClasseQualificazioneProposta,'') = ''", TempTablePlaceHolder, Entity.SimulazioneFornitori.Master.TableName);

            // Unlike the positive list, the master and detail negatives are two independent temp
            // tables with no relation between them.
            Entity.ListaControlloFornitoriNegativi = CreateTempTable<RigaListaControlloQualificazioneFornitori>(
                "ListaControlloFornitoriNegativi", fornitoriSb.ToString());

            // Same join and column list as the positive detail query, with the opposite filter.
            articoliFornitoriSb.AppendFormat(@"Select 
		                        {1}.IdAnagrafica ,
		                        STDAnagrafiche.RagioneSociale ,
                                CodArt,
                                {1}.Descrizione,
		                        ClasseQualificazioneAttuale,
		                        NumeroForniture ,
		                        DataPrimaFornitura ,
		                        DataUltimaFornitura ,		
		                        PunteggioQuestionari,
		                        IndicePuntualita,
		                        IndicePrezzo,
		                        IndiceQualita,		
		                        TotaleIndici
                                INTO {0}  FROM {1}
                                INNER JOIN STDAnagrafiche ON STDAnagrafiche.IdAnagrafica = {1}.IdAnagrafica
                                WHERE IsNull(ClasseQualificazioneProposta,'') = ''",
                                TempTablePlaceHolder, Entity.SimulazioneFornitori.Slave.TableName);


            Entity.ListaControlloFornitoriArticoliNegativi = CreateTempTable<RigaListaControlloQualificazioneFornitori>(
               "ListaControlloFornitoriArticoliNegativi", articoliFornitoriSb.ToString());

        }

        /// <summary>
        /// Elimina i negativi dalla lista di controllo fornitori
        /// </summary>
        private void EliminaNegativiDaListaControlloFornitori()
        {
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();

            sb.AppendFormat("DELETE {0} WHERE IsNull(ClasseQualificazioneProposta,'') = ''", Entity.SimulazioneFornitori.Master.TableName);
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.AppendFormat("DELETE {0} WHERE IsNull(ClasseQualificazioneProposta,'') = ''", Entity.SimulazioneFornitori.Slave.TableName);
            db.ExecuteCommand(sb.ToString());

            Refresh(Entity.ListaControlloFornitori);
        }

        /// <summary>
        /// Crea la tabella per l'esito
        /// </summary>
        private void CreaTabelleEsisto()
        {
            // crea la tabella esito  positivo
            var sbEsitoPositivo = new StringBuilder();
            // WHERE 0 = 1 makes SELECT INTO create the table with the columns and types of the
            // select list but no rows. CodArt and Descrizione are computed string columns, so
            // article rows can be stored in the same table.
            sbEsitoPositivo.AppendFormat(@"select AF.IdAnagrafica,A.RagioneSociale,CodClasseQualificazione,CodArt = REPLICATE(50, ''),Descrizione = REPLICATE(1024, '')
                                    INTO {0}
                                    from STDAnagraficaFornitori AF
                                    inner join STDAnagrafiche A ON AF.IdAnagrafica = A.IdAnagrafica
                                    WHERE 0 = 1", TempTablePlaceHolder);

            var sbEsitoNegativoMaster = new StringBuilder();
            // The negative outcome master and detail are built the same way and start empty; each
            // has an integer IdErrore, which links the two.
            sbEsitoNegativoMaster.AppendFormat("select CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Descrizione INTO {0} WHERE 0 = 1", TempTablePlaceHolder);

            var sbEsitoNegativoSlave = new StringBuilder();
            sbEsitoNegativoSlave.AppendFormat("SELECT CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            sbEsitoNegativoSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            var relationFilter = new PropertyRelation("IdErrore", "IdErrore", DataType.Int);
            TempTable esitoPositivo = CreateTempTable<RigaEsitoPositivoImpostaQualificazioneFornitori>("EsitoPositivo", sbEsitoPositivo.ToString());
            TempTable1N esitoNegativo = CreateTempTable1N<TestaEsitoNegativoImpostaQualificazioneFornitori, RigaEsitoNegativoImpostaQualificazioneFornitori>("EsitoNegativo", sbEsitoNegativoMaster.ToString(), sbEsitoNegativoSlave.ToString(), relationFilter);

            // The new tables are created before the old ones are dropped and the properties
            // replaced, so running the outcome step again leaves only one pair of tables in use.
            if (Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);

            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            Entity.EsitoPositivo = esitoPositivo;
            Entity.EsitoNegativo = esitoNegativo;
        }

        /// <summary>
        /// Esegue le operazioni necessarie per identificare le righe d'esito positivo.
        /// </summary>
        private void SetEsitoPositivo()
        {

            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();

            // per i fornitori
            switch (Entity.TipoAnalisi)
            {
                case Enum.TipoAnalisiQualita.AnagraficaFornitore:
                    // In supplier analysis each row of the positive master list becomes one
                    // outcome row, and CodArt and Descrizione stay unset.
                    sb.AppendFormat(@"INSERT INTO {0} (IdAnagrafica,RagioneSociale,CodClasseQualificazione)
                                  SELECT IdAnagrafica,RagioneSociale,ClasseQualificazioneProposta 
                                FROM {1}", Entity.EsitoPositivo.TableName, Entity.ListaControlloFornitori.Master.TableName);

                    db.ExecuteCommand(sb.ToString());
                    break;

                case Enum.TipoAnalisiQualita.ArticoloFornitore:
                    // In article analysis the rows come from the positive detail list, joined
                    // again to STDAnagrafiche for the name, and DISTINCT drops identical repeated
                    // rows. Any other analysis type inserts nothing.
                    sb.AppendFormat(@"INSERT INTO {0} (IdAnagrafica,RagioneSociale,CodClasseQualificazione,CodArt,Descrizione)
                                  SELECT DISTINCT STDAnagrafiche.IdAnagrafica,STDAnagrafiche.RagioneSociale,{1}.ClasseQualificazioneProposta, {1}.CodArt,{1}.Descrizione
                                FROM {1}
                                INNER JOIN STDAnagrafiche ON {1}.IdAnagrafica = STDAnagrafiche.IdAnagrafica",
                                Entity.EsitoPositivo.TableName, Entity.ListaControlloFornitori.Slave.TableName);

                    db.ExecuteCommand(sb.ToString());
                    break;
            }
        }

        /// <summary>
        ///  Esegue le operazioni necessarie per identificare le righe d'esito negativo.
        /// </summary>
        /// <param name="exception"></param>
        private void SetEsitoNegativo(Exception exception)
        {
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();

            // One fixed error row with IdErrore 1 goes into the master. Its detail row, with the
            // same IdErrore and TipoErrore 1, carries the exception message, passed as a
            // parameter.
            sb.AppendFormat("INSERT INTO {0} (IdErrore,Descrizione) SELECT 1,'Errore Generico'", Entity.EsitoNegativo.Master.TableName);
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.AppendFormat("INSERT INTO {0} (IdErrore,Errore,TipoErrore) SELECT 1,@Messaggio,1", Entity.EsitoNegativo.Slave.TableName);
            db.ExecuteCommand(sb.ToString(), new DataParameter("Messaggio", DataType.String, exception.Message));
        }

        /// <summary>
        /// Seleziona tutti i fornitori
        /// </summary>
        private void SelezionaTutto()
        {
            this.SelectAll(Entity.SelezioneFornitori.Master);
            this.SelectAll(Entity.SelezioneFornitori.Slave);
        }
    }
}
