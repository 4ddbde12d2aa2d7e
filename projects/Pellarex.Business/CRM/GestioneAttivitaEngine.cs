/*
 * Runs a CRM wizard that lets the user apply one bulk change to selected activities, either
 * deleting them or changing their label, operator, state or period. ToNextState moves through four
 * states: Impostazioni loads the matching activities into a temporary table, Selezione writes the
 * simulated changes to a second table, Simulazione checks each simulated row without saving, and
 * ListaControllo saves the rows that pass the checks. Temporary table names and settings are kept
 * on the shared GestioneAttivitaEntity, so each state reads what an earlier state stored there.
 * The four states must therefore run in order, starting with Read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
    /// <summary>
    /// Engine per la pianificazione delle attività
    /// </summary>
    public class GestioneAttivitaEngine : WizardEngineBase
    {

        #region Construction

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        protected GestioneAttivitaEngine(String itemName)
            : base(itemName)
        {

        }

        #endregion

        #region Property

        /// <summary>
        /// Entity associato all'engine
        /// </summary>
        protected GestioneAttivitaEntity Entity
        {
            // Every member reads and writes state through this cast of the base entity. If the
            // base holds an entity of another type, the cast gives null and any later access
            // fails.
            get { return this.mEntity as GestioneAttivitaEntity; }
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Carica nuovi dati
        /// </summary>
        /// <returns></returns>
        protected override AbstractWizardEntity Read()
        {
            // The base Read runs first, so the defaults set below overwrite whatever it
            // initialised.
            base.Read();

            // The Attivita value means no filter on the type of linked party. Refresh turns it
            // into Nessuno before it reaches the stored procedure.
            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Attivita;
            Entity.TipoVisualizzazione = 0;

            // This forces the first NextState from Impostazioni to call Refresh and build the
            // activity table. When it is false, the table already named in NomeTabellaAttivita is
            // reused.
            Entity.DaRicalcolare = true;
            Entity.AttivitaPerAltri = true;
            // Looks up the calendar operator for the logged-in user. A ScheduleID above zero means
            // the user has one, and the filters below then start from that operator's data.
            OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, true);
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            // With an operator, AttivitaPerAltri takes the operator's own flag, but only when
            // activity filters are enabled, and otherwise stays true. Without an operator, enabled
            // filters force it to false.
            if (operatore.ScheduleID > 0)
            {
                if (parametriCRM.GestioneFiltriAttivita)
                {
                    Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
                }
                Entity.Operatore = operatore.Operatore;
                Entity.ScheduleID = operatore.ScheduleID;
                Entity.GruppoCRM = operatore.GruppoCRM;
            }
            else if (parametriCRM.GestioneFiltriAttivita)
            { Entity.AttivitaPerAltri= false; }

            // Whether parties outside their validity dates are excluded follows the company
            // setting for validity-date management.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            Entity.EsculdiAnagraficheNonValide = parametriAzienda.AbilitaGestioneDateValidita;



            return Entity;
        }


        /// <summary>
        /// Carica dati da template
        /// </summary>
        /// <param name="templateName">Nome del template</param>
        /// <returns>Oggetto con dati</returns>
        protected override AbstractWizardEntity ReadFromTemplate(String templateName)
        {
            // The template values are loaded first, and the two fixes below are applied on top of
            // them.
            base.ReadFromTemplate(templateName);
            // A template saved with no party type falls back to Attivita, the same default that
            // Read sets.
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
            {
                Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Attivita;
            }
            // A unique code is built only when a party id exists and no code was saved. The prefix
            // comes from the party type. For example, IdAnagrafica 125 gives "C125" for Cliente,
            // "F125" for Fornitore and "L125" for Lead. Any other type leaves the code blank.
            if (Entity.IdAnagrafica != 0 && String.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
            {
                switch (Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaClienteFornitoreLeads.Cliente:
                        Entity.CodiceUnivoco = "C" + Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                        Entity.CodiceUnivoco = "F" + Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Lead:
                        Entity.CodiceUnivoco = "L" + Entity.IdAnagrafica.ToString();
                        break;
                    default:
                        break;
                }
            }
            return Entity;
        }

        /// <summary>
        /// Controlla informazioni relative a Entity
        /// </summary>
        /// <param name="operation">Operazione</param>
        /// <param name="messageList">Lista messaggi di errore</param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Checks run only when moving forward. Going back or to another state is never blocked
            // by these messages.
            switch (Entity.CurrentState)
            {
                case "Impostazioni":
                
                // Moving on from Impostazioni requires an operation, and for Modifica at least one
                // value to change.
                if (operation == WizardOperation.NextState)
                {
                    messageList.AddRange(ControlloImpostazioni());
                }
                break;
                case "Selezione":
                if (operation == WizardOperation.NextState)
                {
                    MessageList messaggiSelezione=null; 
                        // CheckRigheSelezionate always returns a list, possibly empty, so the null
                        // test below always lets it through.
                        messaggiSelezione=CheckRigheSelezionate();
                    if (messaggiSelezione != null)
                    {
                        messageList.Add(messaggiSelezione);
                    }
                }
                break;
                
            }
        }

        /// <summary>
        /// Imposta il primo stato sul wizard
        /// </summary>
        /// <returns>Dati e stato di completamento</returns>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Imposta l'ultimo stato sul wizard
        /// </summary>
        /// <returns>Dati e stato di completamento</returns>
        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Imposta lo stato successivo sul wizard
        /// </summary>
        /// <returns>Dati e stato di completamento</returns>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            // Each forward step replaces the result with the data of the next state. An unknown
            // state returns an empty ResultEntity.
            switch (this.Entity.CurrentState)
            {
                case "Impostazioni":

                    if (this.Entity.DaRicalcolare)
                    {
                        // Refresh can add an error and send CurrentState back to Impostazioni when
                        // the filters match no activity.
                        result = Refresh(Entity.CurrentState);
                    }
                    else
                    {
                        // With an existing table, only the presence of at least one row is
                        // checked. The same error and return to Impostazioni apply when it is
                        // empty.
                        CheckPresenzaRighe(ref result, Entity.NomeTabellaAttivita);
                    }
                   
                    break;
                case "Selezione":
                    // Selezione to Simulazione: the changes are computed on the selected rows and
                    // stored, not saved.
                    result = Simulazione();
                    break;
                case "Simulazione":
                    // Simulazione to ListaControllo: every simulated row goes through the activity
                    // checks without saving. Rows that fail go to ListaControlloNegativo.
                    result = Esito(false);
                    break;
                case "ListaControllo":
                    // ListaControllo to the end: the rows that pass are saved. Results go to
                    // EsitoPositivo and EsitoNegativo.
                    result = Esito(true);
                    break;
                    
            }
            return result;

        }

        /// <summary>
        /// Imposta lo stato precedente sul wizard
        /// </summary>
        /// <returns>Dati e stato di completamento</returns>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Esegue le modifiche
        /// </summary>
        /// <param name="esito">Indica se eseguire su tutti i valori (vero), solo sui valori corretti (falso)</param>
        /// <returns>Risultato</returns>
        private ResultEntity Esito(Boolean esito)
        {
            // With esito false the method only validates. With esito true it also saves the rows
            // that pass the checks.
            ResultEntity result = new ResultEntity();

            StringBuilder sb = new StringBuilder();

            // This connection stays closed while rows are validated. It is opened only around each
            // row's update when esito is true.
            DataDB db = DataDBFactory.DBCreate();

            // The result tables are created on the first call only and then kept on the entity.
            // The positive table is created even in check-only mode.
            CreaTempTableAttivitaGenerate();
            CreaTempTableAttivitaNonGenerate(esito);

            // The activity engine loads, checks and saves each activity. The changes below are
            // made on the object its ExecuteRead returns before its check runs.
            AttivitaEngine engine = CreateEngine<AttivitaEngine>("GestioneEventi");

            AttivitaEntity attivitaEntity = null;

            // Every row processed takes the next IdErrore, whether it passes or fails. Failed rows
            // may therefore have gaps, for example 1, 3 and 4 when only the second row passes.
            Int32 idErrore = 1;

            sb.Clear();
            // Reads the simulation table in the same order used to build it. The values applied
            // come from the simulated row, so the saved data matches exactly what the user saw.
            sb.AppendFormat("SELECT * FROM {0}  ORDER BY StartDate DESC, IdAttivita DESC", Entity.Simulazione.TableName);


            foreach (RigaSimulazioneGestioneAttivita riga in db.ExecuteRead<List<RigaSimulazioneGestioneAttivita>>(sb.ToString()))
            {
                attivitaEntity = engine.ExecuteRead<AttivitaEntity>(riga.IdAttivita);
              
                // For a deletion, only the state is changed, and the row's data is left as it is.
                if (Entity.TipoOperazione == TipoOperazione.Cancellazione)
                {
                        attivitaEntity.EntityState = CardEntityState.Deleted;
                }
                else
                {
                    // Imposta attributi per aggiornare attività
                    if (!String.IsNullOrWhiteSpace(Entity.NuovaEtichetta))
                    {
                        // Each group of fields is copied only when its setting was used in
                        // Simulazione, so the activity's other fields keep their stored values.
                        attivitaEntity.LabelID = riga.LabelId;
                        attivitaEntity.Etichetta = riga.Etichetta;
                    }
                    if (!String.IsNullOrWhiteSpace(Entity.NuovoOperatore))
                    {
                        attivitaEntity.ScheduleID = riga.ScheduleID;
                        attivitaEntity.Operatore = riga.Operatore;
                    }
                    if (Entity.IdNuovoStatoAttivita > 0)
                    {
                        attivitaEntity.IdStatoAttivita = riga.IdStatoAttivita;
                    }
                    // A new date or a period shift can both change the date and the hour, so all
                    // four fields are copied together.
                    if (!DBHelper.IsNullDate(Entity.SpostaDataAttivita) || Entity.ModificaPeriodoAttivita != ReminderAttivita.Nessuno)
                    {
                        attivitaEntity.StartDate = riga.StartDate;
                        attivitaEntity.StartHour = riga.StartHour;
                        attivitaEntity.EndDate = riga.EndDate;
                        attivitaEntity.EndHour = riga.EndHour;
                    }
                }

                // When warnings are not blocking, they are switched off on the activity before its
                // check.
                attivitaEntity.WarningOff = !Entity.WarningBloccanti;

                // Aggiorna attività
                MessageList messageList = engine.ExecuteCheckEntity();
                // A row passes when it has no errors and either has no warnings or warnings are
                // not blocking. Any other row falls through to the failure list below.
                if (!messageList.HasErrors)
                {
                    // Verifica se ci sono warnings che sono bloccanti
                        if (!messageList.HasWarnings || (messageList.HasWarnings && !Entity.WarningBloccanti))
                        {
                            if (esito)
                            {
                                // Each row gets its own transaction, and the result row is written
                                // on the same connection. A saved activity and its line in
                                // EsitoPositivo are committed together, while earlier rows stay
                                // committed if a later one fails.
                                try
                                {
                                    db.Open();
                                    db.BeginTransaction();

                                    engine.ExecuteUpdate(db);

                                    // Aggiunge attività a tabella del risultato
                                AggiungiAttivita(db, attivitaEntity, riga.DescrizioneEtichetta, riga.DescrizioneOperatore, riga.RagioneSociale);
                                    db.CommitTransaction();
                                }
                                catch (Exception e)
                                {
                                    // On any error the current row is rolled back and the
                                    // exception stops the loop. Rows already committed are kept.
                                    db.RollbackTransaction();
                                    throw e;
                                }
                                finally
                                {
                                    db.Close();
                                }
                            }
                            // Passing rows still take an IdErrore number, so the numbering matches
                            // the order of the simulation table.
                            idErrore++;
                            continue;
                        }
                    
                }
                
        
                    // A row that fails, together with its messages, is recorded in
                    // ListaControlloNegativo during the check and in EsitoNegativo during the
                    // save.
                    AggiungiAttivitaNonModificata(esito, idErrore++, attivitaEntity, riga.DescrizioneEtichetta, riga.DescrizioneOperatore, riga.RagioneSociale, messageList);
                
            }
            // Check mode returns only the failure list. Save mode returns both the saved rows and
            // the failed rows, each refreshed so the wizard shows the rows just inserted.
            if (!esito)
            {
                if (Entity.ListaControlloNegativo != null)
                {
                    Refresh(Entity.ListaControlloNegativo);
                    result.Data.Add(Entity.ListaControlloNegativo);
                }
            }
            else
            {
                if (Entity.EsitoPositivo != null)
                {
                    Refresh(Entity.EsitoPositivo);
                    result.Data.Add(Entity.EsitoPositivo);
                }
                if (Entity.EsitoNegativo != null)
                {
                    Refresh(Entity.EsitoNegativo);
                    result.Data.Add(Entity.EsitoNegativo);
                }
            }

            return result;
        }

        /// <summary>
        /// Esegue una simulazione delle modifiche da applicare
        /// </summary>
        /// <returns>Risultato</returns>
        private ResultEntity Simulazione()
        {
            ResultEntity result = new ResultEntity();

            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();


            // The casts fix the type and length of each column that is filled later. WHERE 0=1
            // copies the shape of CRMAttivita without copying any row.
            sb.Append("SELECT IdAttivita, RagioneSociale = CAST('' As VARCHAR(80)), IdAnagrafica, TipoAnagrafica, Subject, StartDate, EndDate, StartHour = CAST (0 AS INT), EndHour = CAST (0 AS INT), LabelId, ");
            sb.Append("CodEtichetta = CAST('' AS VARCHAR(10)), DescrizioneEtichetta = CAST('' AS VARCHAR(50)), ScheduleId, CodOperaio = CAST('' AS VARCHAR(10)), DescrizioneOperatore = CAST('' AS VARCHAR(50)) , Description = CAST ('' AS TEXT), ");
            sb.Append("DescrizioneOpportunita = CAST('' AS VARCHAR(255)), TipoOperazione = CAST (0 AS INT), AttivitaCalendario, IdStatoAttivita, DescrizioneStatoAttivita = CAST('' AS VARCHAR(40)), AttivitaChiusa = CAST (0 AS BIT) ");
            // The INTO target is the placeholder that CreateTempTable receives along with this
            // query.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM CRMAttivita ");
            sb.Append("WHERE 0=1 ");

            // The temporary table is built anew on every simulation run, so earlier simulations do
            // not add up in it.
            TempTable tempTable = CreateTempTable<RigaSimulazioneGestioneAttivita>("Simulazione", sb.ToString());

            sb.Clear();
            sb.Append("SELECT * ");
            // Only rows ticked in Selezione are simulated, newest first, and in the same order
            // Esito reads them back.
            sb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ORDER BY StartDate DESC, IdAttivita DESC", Entity.NomeTabellaAttivita);

            // Simula tutte le modifiche generando nuove attività
            foreach (RigaAttivitaGestione riga in db.ExecuteRead<List<RigaAttivitaGestione>>(sb.ToString()))
            {
                // Tipo operazione da effettuare
                if (Entity.TipoOperazione == TipoOperazione.Cancellazione)
                {
                    // A deletion copies the row unchanged, so the user can see which activities
                    // will be removed.
                    InserisciAttivita(riga, tempTable.TableName);
                }
                else
                {

                    // Verifica se modificare la tipologia dell'attività
                    if (!String.IsNullOrWhiteSpace(Entity.NuovaEtichetta))
                    {
                        // Sets the new label code, then looks up its id and description so that
                        // the simulation table shows both.
                        riga.CodiceEtichetta = Entity.NuovaEtichetta;
                        EtichettaAttivita etichetta = AlbeTorCRM.GetEtichettaAttivita(this.AlbeTor, riga.CodiceEtichetta);
                        riga.LabelId = etichetta.LabelID;
                        riga.TipoAttivita = etichetta.Descrizione;
                    }

                    // Verifica se modificare l'operatore associato
                    if (!String.IsNullOrWhiteSpace(Entity.NuovoOperatore))
                    {
                        riga.CodiceOperatore = Entity.NuovoOperatore;
                        // Looks up the operator by its code, not by the logged-in user, to fill in
                        // the new schedule id and the operator's description.
                        OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, riga.CodiceOperatore,false,true);
                        riga.ScheduleId = operatore.ScheduleID;
                        riga.Operatore = operatore.Descrizione;
                    }

                    // Verifica se cambiare lo stato dell'attività
                    if (Entity.IdNuovoStatoAttivita > 0)
                    {
                        riga.IdStatoAttivita = Entity.IdNuovoStatoAttivita;
                        riga.StatoAttivita = Entity.DescrizioneNuovoStatoAttivita;
                        // The chosen state decides whether the activity counts as closed, and that
                        // is taken from the state's ChiudiAttivita flag.
                        var stato = AlbeTorCRM.GetStatoAttivita(this.AlbeTor, riga.IdStatoAttivita);
                        riga.AttivitaChiusa = stato.ChiudiAttivita;
                    }

                    // Verifica periodo attività da cambiare
                    if (!DBHelper.IsNullDate(Entity.SpostaDataAttivita))
                    {
                        // A new start date keeps the length of the activity. For example, a start
                        // on day D and an end on day D+2 moved to day N ends on day N+2. This
                        // setting takes priority over the period shift below.
                        DateTime startDate = riga.StartDate;
                        riga.StartDate = Entity.SpostaDataAttivita;
                        riga.EndDate = riga.StartDate.AddDays((riga.EndDate - startDate).TotalDays);
                    }
                    else if (Entity.ModificaPeriodoAttivita != ReminderAttivita.Nessuno)
                    {
                        switch (Entity.ModificaPeriodoAttivita)
                        {
                            // 12 Ore: aggiunge 12 ore su chiave orario
                            case ReminderAttivita.OrarioAnticipato:
                                // Hours are stored as seconds from midnight. They are joined to
                                // the date so that adding 12 hours can move past midnight. For
                                // example, 14:30 plus 12 hours gives 02:30 on the next day, so the
                                // date moves forward one day and StartHour becomes 2*3600+30*60 =
                                // 9000. Seconds are dropped.
                                DateTime startDate = UtilityGestionale.AssegnaOrario(riga.StartDate.Date, riga.StartHour);
                                DateTime endDate = UtilityGestionale.AssegnaOrario(riga.EndDate.Date, riga.EndHour);
                                startDate = startDate.AddHours(12);
                                endDate = endDate.AddHours(12);
                                riga.StartDate = startDate.Date;
                                riga.EndDate = endDate.Date;
                                riga.StartHour = (startDate.Hour * 3600) + (startDate.Minute * 60);
                                riga.EndHour = (endDate.Hour * 3600) + (endDate.Minute * 60);
                                break;
                            // Domani: giorno successivo su chiave attività
                            case ReminderAttivita.Domani:
                                // The day shifts move both dates by the same number of days and
                                // leave the hours unchanged.
                                riga.StartDate = riga.StartDate.AddDays(1);
                                riga.EndDate = riga.EndDate.AddDays(1);
                                break;
                            // Tra due giorni
                            case ReminderAttivita.TraDueGiorni:
                                riga.StartDate = riga.StartDate.AddDays(2);
                                riga.EndDate = riga.EndDate.AddDays(2);
                                break;
                            // Tra 3 giorni
                            case ReminderAttivita.TraTreGiorni:
                                riga.StartDate = riga.StartDate.AddDays(3);
                                riga.EndDate = riga.EndDate.AddDays(3);
                                break;
                            // Tra 4 giorni
                            case ReminderAttivita.TraQuattroGiorni:
                                riga.StartDate = riga.StartDate.AddDays(4);
                                riga.EndDate = riga.EndDate.AddDays(4);
                                break;
                            // Tra 7 giorni
                            case ReminderAttivita.TraSetteGiorni:
                                riga.StartDate = riga.StartDate.AddDays(7);
                                riga.EndDate = riga.EndDate.AddDays(7);
                                break;
                            // Tra 2 settimane
                            case ReminderAttivita.TraDueSettimane:
                                riga.StartDate = riga.StartDate.AddDays(14);
                                riga.EndDate = riga.EndDate.AddDays(14);
                                break;
                            default:
                                break;
                        }
                    }
                    // Aggiunge attività a tabella del risultato
                    InserisciAttivita(riga, tempTable.TableName);
                }
            }

            // The table is refreshed after all inserts so that the wizard shows the full
            // simulation.
            Refresh(tempTable);
            result.Data.Add(tempTable);

            return result;

        }

        /// <summary>
        /// Rinfrescare il contenuto del wizard
        /// </summary>
        /// <param name="currentSate">Stato corrente da ricaricare</param>
        /// <returns>Dati e stato di completamento</returns>
        private ResultEntity Refresh(String currentSate)
        {
            ResultEntity result = new ResultEntity();
            // inizializza parametri
            DataParameters parameters = Entity.GetDataParameters(currentSate);
            // The Attivita type becomes Nessuno here, so the procedure sees no type filter. Other
            // types are passed through as they are.
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Attivita ? TipoAnagraficaClienteFornitoreLeads.Nessuno : Entity.TipoAnagrafica)));
            
            parameters.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
            


            // The master/slave view builds linked party and activity tables, joined on
            // IdAnagrafica. The other view builds two separate tables.
            if (Entity.TipoVisualizzazione == TipoVisualizzazione.MasterSlave)
            {
                // The master table is sorted by type and name, and each party's activities are
                // sorted newest first. This is the same order the later steps use.
                TempTable1N tempTable1N = CreateTempTable1NSP<AnagrafichePianificazioneAttivita, RigaAttivitaGestione>("AnagraficheAttivita", "CRMAnagraficheAttivita", parameters,
                    new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int), "TipoAnagrafica ASC, RagioneSociale ASC", "StartDate DESC, IdAttivita DESC");

                // Aggiunge informazione di eventuali tabelle mastre/slave da pulire
                result.Data.Add(tempTable1N);

                // An empty result adds an error and sends CurrentState back to Impostazioni, so
                // the user must change the filters.
                if (tempTable1N.Master.IsEmpty)
                {
                    result.MessageList.Add(new MessageItem("Non è stato trovata nessuna attività per i filtri di ricerca impostati", -1, MessageType.Error));
                    result.Data.Add("CurrentState", "Impostazioni");
                }

                // NomeTabellaAttivita always points to the activity table, whichever view was
                // used. Selezione, Simulazione and InserisciAttivita all read from it.
                result.Data.Add("NomeTabellaAttivita", tempTable1N.Slave.TableName);
            }
            else
            {
            String[] tempTableNames = new String[] { "AnagraficheAttivitaMaster", "AnagraficheAttivitaSlave" };
                String[] orders = new String[] { "TipoAnagrafica ASC, RagioneSociale ASC", "StartDate DESC, IdAttivita DESC" };
                // The same procedure is split into two tables of activity rows, and the second one
                // holds the activities.
                TempTable[] tempTables = CreateTempTableSP<RigaAttivitaGestione, RigaAttivitaGestione>(tempTableNames, "CRMAnagraficheAttivita", parameters, orders);

                result.Data.Add(tempTables[1]);

                // Only the activity table is checked for being empty, for the same reason as in
                // the master/slave case.
                if (tempTables[1].IsEmpty)
                {
                    result.MessageList.Add(new MessageItem("Non è stato trovata nessuna attività per i filtri di ricerca impostati", -1, MessageType.Error));
                    result.Data.Add("CurrentState", "Impostazioni");
                }

                result.Data.Add("NomeTabellaAttivita", tempTables[1].TableName);
            }
            return result;
        }

        /// <summary>
        /// Aggiunge attività a tabella
        /// </summary>
        /// <param name="db">Database</param>
        /// <param name="attivitaEntity">Attività da aggiunger</param>
        /// <param name="descrizioneEtichetta">Descrizione etichetta attività</param>
        /// <param name="descrizioneOperatore">Descrizione operatore</param>
        /// <param name="ragioneSociale">Ragione sociale del soggetto collegato all'attività</param>
        private void AggiungiAttivita(DataDB db, AttivitaEntity attivitaEntity, String descrizioneEtichetta, String descrizioneOperatore, String ragioneSociale)
        {
            // The result row is built from the activity after it was saved, while the descriptions
            // come from the simulated row.
            DataParameters parameters = new DataParameters();
            StringBuilder sb = new StringBuilder();

            parameters.Add(new DataParameter("@TipoOperazione", DataType.Int, Entity.TipoOperazione));
            parameters.Add(new DataParameter("@RagioneSociale", DataType.String, ragioneSociale));
            parameters.Add(new DataParameter("@IdAttivita", DataType.Int, attivitaEntity.IdAttivita));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, attivitaEntity.TipoAnagrafica));
            parameters.Add(new DataParameter("@Subject", DataType.String, attivitaEntity.Subject));
            parameters.Add(new DataParameter("@StartDate", DataType.Date, attivitaEntity.StartDate));
            parameters.Add(new DataParameter("@EndDate", DataType.Date, attivitaEntity.EndDate));
            parameters.Add(new DataParameter("@StartHour", DataType.Int, attivitaEntity.StartHour));
            parameters.Add(new DataParameter("@EndHour", DataType.Int, attivitaEntity.EndHour));
            parameters.Add(new DataParameter("@CodEtichetta", DataType.String, attivitaEntity.Etichetta));
            parameters.Add(new DataParameter("@DescrizioneEtichetta", DataType.String, descrizioneEtichetta));
            parameters.Add(new DataParameter("@CodOperaio", DataType.String, attivitaEntity.Operatore));
            parameters.Add(new DataParameter("@DescrizioneOperatore", DataType.String, descrizioneOperatore));

            // Writes to EsitoPositivo, which must already exist. Esito creates it before the loop
            // starts.
            sb.AppendFormat("INSERT INTO {0} (TipoOperazione, RagioneSociale, IdAttivita, TipoAnagrafica, Subject, StartDate, EndDate, StartHour, EndHour, CodEtichetta, DescrizioneEtichetta, CodOperaio, DescrizioneOperatore) ", Entity.EsitoPositivo.TableName);
            sb.AppendFormat("VALUES (@TipoOperazione, @RagioneSociale, @IdAttivita, @TipoAnagrafica, @Subject, @StartDate, @EndDate, @StartHour, @EndHour, @CodEtichetta, @DescrizioneEtichetta, @CodOperaio, @DescrizioneOperatore) ");

            // Runs on the caller's open connection, so it shares the caller's transaction.
            db.ExecuteCommand(sb.ToString(), parameters);
        }

        /// <summary>
        /// Aggiunge attività a tabella
        /// </summary>
        /// <param name="esito">Si riferisce alla lista di controllo</param>
        /// <param name="idErrore">Id errore generale</param>
        /// <param name="attivitaEntity">Attività da aggiunger</param>
        /// <param name="descrizioneEtichetta">Descrizione etichetta attività</param>
        /// <param name="descrizioneOperatore">Descrizione operatore</param>
        /// <param name="ragioneSociale">Ragione sociale del soggetto collegato all'attività</param>
        /// <param name="messageList">Lista dei messaggi di errore associati all'attività</param>
        private void AggiungiAttivitaNonModificata(Boolean esito, Int32 idErrore, AttivitaEntity attivitaEntity, String descrizioneEtichetta, String descrizioneOperatore, String ragioneSociale, MessageList messageList)
        {
            // Uses its own connection, outside any transaction, so failed rows are recorded even
            // when nothing is being saved.
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            StringBuilder sb = new StringBuilder();
            String nomeTabellaMaster = String.Empty;
            String nomeTabellaSlave = String.Empty;

            // The choice of table follows Esito: the check-only run uses ListaControlloNegativo,
            // and the saving run uses EsitoNegativo.
            if (!esito)
            {
                nomeTabellaMaster = Entity.ListaControlloNegativo.Master.TableName;
                nomeTabellaSlave = Entity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                nomeTabellaMaster = Entity.EsitoNegativo.Master.TableName;
                nomeTabellaSlave = Entity.EsitoNegativo.Slave.TableName;
            }

            parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
            parameters.Add(new DataParameter("@TipoOperazione", DataType.Int, Entity.TipoOperazione));
            parameters.Add(new DataParameter("@RagioneSociale", DataType.String, ragioneSociale));
            // IdAttivita is always written as 0 in the failure table, and the rows are linked to
            // their messages through IdErrore.
            parameters.Add(new DataParameter("@IdAttivita", DataType.Int, 0));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, attivitaEntity.TipoAnagrafica));
            parameters.Add(new DataParameter("@Subject", DataType.String, attivitaEntity.Subject));
            parameters.Add(new DataParameter("@StartDate", DataType.Date, attivitaEntity.StartDate));
            parameters.Add(new DataParameter("@EndDate", DataType.Date, attivitaEntity.EndDate));
            parameters.Add(new DataParameter("@StartHour", DataType.Int, attivitaEntity.StartHour));
            parameters.Add(new DataParameter("@EndHour", DataType.Int, attivitaEntity.EndHour));
            parameters.Add(new DataParameter("@CodEtichetta", DataType.String, attivitaEntity.Etichetta));
            parameters.Add(new DataParameter("@DescrizioneEtichetta", DataType.String, descrizioneEtichetta));
            parameters.Add(new DataParameter("@CodOperaio", DataType.String, attivitaEntity.Operatore));
            parameters.Add(new DataParameter("@DescrizioneOperatore", DataType.String, descrizioneOperatore));

            sb.AppendFormat("INSERT INTO {0} (IdErrore, TipoOperazione, RagioneSociale, IdAttivita, TipoAnagrafica, Subject, StartDate, EndDate, StartHour, EndHour, CodEtichetta, DescrizioneEtichetta, CodOperaio, DescrizioneOperatore) ", nomeTabellaMaster);
            sb.AppendFormat("VALUES (@IdErrore, @TipoOperazione, @RagioneSociale, @IdAttivita, @TipoAnagrafica, @Subject, @StartDate, @EndDate, @StartHour, @EndHour, @CodEtichetta, @DescrizioneEtichetta, @CodOperaio, @DescrizioneOperatore) ");

            db.ExecuteCommand(sb.ToString(), parameters);

            // Each message, whether an error or a warning, becomes one slave row under the same
            // IdErrore. This lets the wizard show every reason a row failed.
            foreach (MessageItem item in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
                parameters.Add(new DataParameter("@errore", DataType.String, item.Text));
                // The message type is stored as its numeric value.
                parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(item.Type)));

                sb.Clear();
                sb.AppendFormat("INSERT INTO {0} (IdErrore, Errore, TipoErrore) ", nomeTabellaSlave);
                sb.Append("VALUES (@IdErrore, @errore, @tipoErrore) ");

                db.ExecuteCommand(sb.ToString(), parameters);
            }
        }

        /// <summary>
        /// Inserisce una rcord in attività
        /// </summary>
        /// <param name="attivita">Attività</param>
        /// <param name="tabella">Tabella da scrivere</param>
        private void InserisciAttivita(RigaAttivitaGestione attivita, String tabella)
        {
            DataParameters parameters = new DataParameters();
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // Only the fields the simulation may change are passed as parameters. RagioneSociale,
            // IdAnagrafica and TipoAnagrafica are copied from the matching row of the activity
            // table.
            parameters.Add(new DataParameter("@IdAttivita", DataType.Int, attivita.IdAttivita));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, attivita.IdAnagrafica));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, attivita.TipoAnagrafica));
            parameters.Add(new DataParameter("@Subject", DataType.String, attivita.Subject));
            parameters.Add(new DataParameter("@StartDate", DataType.Date, attivita.StartDate));
            parameters.Add(new DataParameter("@EndDate", DataType.Date, attivita.EndDate));
            parameters.Add(new DataParameter("@StartHour", DataType.Int, attivita.StartHour));
            parameters.Add(new DataParameter("@EndHour", DataType.Int, attivita.EndHour));
            parameters.Add(new DataParameter("@LabelId", DataType.Int, attivita.LabelId));
            parameters.Add(new DataParameter("@CodEtichetta", DataType.String, attivita.CodiceEtichetta));
            parameters.Add(new DataParameter("@DescrizioneEtichetta", DataType.String, attivita.TipoAttivita));
            parameters.Add(new DataParameter("@ScheduleID", DataType.Int, attivita.ScheduleId));
            parameters.Add(new DataParameter("@CodOperaio", DataType.String, attivita.CodiceOperatore));
            parameters.Add(new DataParameter("@DescrizioneOperatore", DataType.String, attivita.Operatore));
            parameters.Add(new DataParameter("@Description", DataType.String, attivita.Description));
            parameters.Add(new DataParameter("@DescrizioneOpportunita", DataType.String, attivita.Opportunita));
            parameters.Add(new DataParameter("@TipoOperazione", DataType.Int, Entity.TipoOperazione));
            parameters.Add(new DataParameter("@AttivitaCalendario", DataType.Boolean, attivita.AttivitaCalendario));
            parameters.Add(new DataParameter("@IdStatoAttivita", DataType.Int, attivita.IdStatoAttivita));
            parameters.Add(new DataParameter("@DescrizioneStatoAttivita", DataType.String, attivita.StatoAttivita));
            parameters.Add(new DataParameter("@AttivitaChiusa", DataType.Boolean, attivita.AttivitaChiusa));

            query.AppendFormat("INSERT INTO {0} (IdAttivita, RagioneSociale, IdAnagrafica, TipoAnagrafica, Subject, StartDate, EndDate, StartHour, EndHour, LabelId, CodEtichetta, DescrizioneEtichetta, ScheduleId, ", tabella);
            query.Append("CodOperaio, DescrizioneOperatore, Description, DescrizioneOpportunita , TipoOperazione, AttivitaCalendario, IdStatoAttivita, DescrizioneStatoAttivita, AttivitaChiusa) ");
            // Using INSERT ... SELECT means a row is written only if the activity is still
            // selected in the source table. Otherwise nothing is inserted.
            query.Append("SELECT @IdAttivita, RagioneSociale, IdAnagrafica, TipoAnagrafica, @Subject, @StartDate, @EndDate, @StartHour, @EndHour, @LabelId, @CodEtichetta, @DescrizioneEtichetta, @ScheduleID, ");
            query.AppendFormat("@CodOperaio, @DescrizioneOperatore, @Description, @DescrizioneOpportunita , @TipoOperazione, @AttivitaCalendario, @IdStatoAttivita, @DescrizioneStatoAttivita, @AttivitaChiusa FROM {0} ", Entity.NomeTabellaAttivita);
            query.Append("WHERE IdAttivita = @IdAttivita AND IsSelected <> 0");

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Crea le tabelle temporanee del risultato con le attività gestite
        /// </summary>
        private void CreaTempTableAttivitaGenerate()
        {
            // The table is created once and then reused by later calls through the entity.
            if (Entity.EsitoPositivo == null)
            {
                StringBuilder query = new StringBuilder();

                // WHERE 0 = 1 creates an empty table whose columns match the INSERT in
                // AggiungiAttivita.
                query.Append("SELECT TipoOperazione = CAST(0 As Int), RagioneSociale = REPLICATE(80, ''), IdAttivita = CAST(0 As Int), TipoAnagrafica = CAST(0 As SmallInt), Subject = REPLICATE(255, ''), StartDate = CAST('' As DateTime), EndDate = CAST('' As DateTime), ");
                query.Append("StartHour = CAST (0 AS INT), EndHour = CAST (0 AS INT), ");
                query.Append("CodEtichetta = REPLICATE(10, ''), DescrizioneEtichetta = REPLICATE(50, ''), CodOperaio = CAST('' AS VARCHAR(10)), DescrizioneOperatore = REPLICATE(50, '') ");
                query.AppendFormat("INTO {0} WHERE 0 = 1", TempTablePlaceHolder);

                // Stored on the entity, so AggiungiAttivita and the final refresh find it by name.
                Entity.EsitoPositivo = CreateTempTable<GestioneAttivitaEsitoPositivo>("EsitoPositivo", query.ToString());
            }
        }

        /// <summary>
        /// Crea le tabelle temporanee del risultato con le attività non gestite
        /// </summary>
        private void CreaTempTableAttivitaNonGenerate(Boolean esito)
        {
            StringBuilder queryTable = new StringBuilder();
            StringBuilder queryMessage = new StringBuilder();

            // Has the same columns as the positive table plus IdErrore, the key that links each
            // failed activity to its messages.
            queryTable.Append("SELECT CAST(0 As Int) As IdErrore, TipoOperazione = CAST(0 As Int), RagioneSociale = REPLICATE(80, ''), IdAttivita = CAST(0 As Int), TipoAnagrafica = CAST(0 As SmallInt), Subject = REPLICATE(255, ''), StartDate = CAST('' As DateTime), EndDate = CAST('' As DateTime), ");
            queryTable.Append("StartHour = CAST (0 AS INT), EndHour = CAST (0 AS INT), ");
            queryTable.Append("CodEtichetta = REPLICATE(10, ''), DescrizioneEtichetta = REPLICATE(50, ''), CodOperaio = CAST('' AS VARCHAR(10)), DescrizioneOperatore = REPLICATE(50, '') ");
            queryTable.AppendFormat("INTO {0} WHERE 0 = 1", TempTablePlaceHolder);

            // The message table, one row per message, is keyed on the same IdErrore.
            queryMessage.AppendFormat("SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // Two separate pairs of tables keep the check-only failures apart from the failures of
            // the saving run. Each pair is created only once.
            if (!esito)
            {
                if (Entity.ListaControlloNegativo == null)
                {
                    Entity.ListaControlloNegativo = CreateTempTable1N<GestioneAttivitaTestaEsitoNegativo, PianificazioneAttivitaRigaEsitoNegativo>("ListaControlloNegativo", queryTable.ToString(), queryMessage.ToString(), new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
                }
            }
            else
            {
                if (Entity.EsitoNegativo == null)
                {
                    Entity.EsitoNegativo = CreateTempTable1N<GestioneAttivitaTestaEsitoNegativo, PianificazioneAttivitaRigaEsitoNegativo>("EsitoNegativo", queryTable.ToString(), queryMessage.ToString(), new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
                }
            }
        }

        /// <summary>
        /// Verifica se ci siano elementi selezionati
        /// </summary>
        /// <returns>Messaggio se non sono state selezionate attività</returns>
        private MessageList CheckRigheSelezionate()
        {
            // Reads every selected row only to count them. Zero selected rows blocks the move to
            // Simulazione.
            MessageList messageList = new MessageList();
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT * ");
            sb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.NomeTabellaAttivita);

            // The returned list is empty when at least one row is selected.
            if (db.ExecuteRead<List<RigaAttivitaGestione>>(sb.ToString()).Count <= 0)
            {
                messageList.Add(new MessageItem("Per proseguire occorre selezionare almeno un'attività", -1, MessageType.Error));
            }
            return messageList;
        }

        /// <summary>
        /// Verica se presenti righe in tabella pianificazione
        /// </summary>
        /// <param name="result">Risultato</param>
        /// <param name="tableNameAttivita">Nome tabella temporanea attività</param>
        private void CheckPresenzaRighe(ref ResultEntity result, String tableNameAttivita)
        {
            StringBuilder query = new StringBuilder();
            // One row is enough to prove the table is not empty.
            query.AppendFormat("SELECT TOP 1 * FROM {0}", tableNameAttivita);
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            db.ExecuteRead(table, query.ToString());

            // Sets the same error and return to Impostazioni that Refresh uses when it finds no
            // activity.
            if (table.Rows.Count == 0)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovata nessuna attività per i filtri di ricerca impostati", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Impostazioni");
            }
        }

        /// <summary>
        /// Esegue un controllo delle impostazioni
        /// </summary>
        private MessageList ControlloImpostazioni()
        {
            MessageList messageList = new MessageList();

            // Without an operation, the wizard cannot leave Impostazioni.
            if (Entity.TipoOperazione == TipoOperazione.Nessuna)
            {
                messageList.Add(new MessageItem("Impostare un'operazione da effettuare.", -1, "TipoOperazione", MessageType.Error));
            }

            // For Modifica, at least one change must be set: a new state, a date, a period shift,
            // a schedule or a label. The schedule and label are checked through their ids,
            // NuovoScheduleID and NuovaLabelID.
            if ( Entity.TipoOperazione == TipoOperazione.Modifica && Entity.IdNuovoStatoAttivita == 0 && DBHelper.IsNullDate(Entity.SpostaDataAttivita) 
                && Entity.ModificaPeriodoAttivita == ReminderAttivita.Nessuno && Entity.NuovoScheduleID == 0 && Entity.NuovaLabelID == 0)
            {
                messageList.Add(new MessageItem("Impostare almeno un valore da modificare.", -1, MessageType.Error));
            }
            return messageList;
        }

        #endregion
    }
}
