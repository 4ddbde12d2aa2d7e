/*
 * Drives a multi-step wizard that plans CRM calendar activities for selected customers, suppliers
 * or leads and spreads them over selected operators. Read and ReadFromTemplate fill the shared
 * entity with defaults. CheckEntity validates the Impostazioni and Selezione steps on NextState,
 * and ToNextState branches on CurrentState. Impostazioni searches registry entries and operators
 * into temp tables, Selezione builds a simulated schedule, Simulazione checks each proposed
 * activity without saving, and ListaControllo saves the valid ones. Temp tables built in one step
 * are kept on the entity and read by later steps, so the steps depend on running in that order.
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
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// Engine di pianificazione automatica delle attività.
    /// </summary>
    public class PianificazioneAttivitaEngine : WizardEngineBase
    {
        /// <summary>
        /// Inizializza una nuova istanza di PianificazioneAttivitaEngine.
        /// </summary>
        /// <param name="itemName">Nome dell''oggetto.</param>
        protected PianificazioneAttivitaEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// PARAMETRO
        /// </summary>
        protected PianificazioneAttivitaEntity Entity
        {
            // The as cast yields null when mEntity is not a PianificazioneAttivitaEntity, and the
            // methods below use the result without a null check.
            get { return this.mEntity as PianificazioneAttivitaEntity; }
        }

        /// <summary>
        /// Carica una nuova istanza di PianificazioneAttivitaEntity.
        /// </summary>
        /// <returns><see cref="FiltriCRMEntity"/> con i dati caricati.</returns>
        protected override AbstractWizardEntity Read()
        {
            // base.Read is called before this.Entity is used, and the assignments below then
            // overwrite the matching values it set.
            base.Read();

            // Imposta il valore di default
            this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.ClientiFornitori;

            // Planning starts the day after the application date. If that day is not a working
            // day, AggiungiAttivitaOperatore later moves it to one through
            // ProssimoGiornoLavorativo.
            this.Entity.DataInizioPianificazione = UserContext.Current.DataApplicazione.AddDays(1);
            // Five activities per day per operator by default; AggiungiAttivitaOperatore treats 0
            // as no daily limit.
            this.Entity.NumeroAttivitaGiorno = 5;
            // Durata is in seconds, like every hour value in this engine, so 900 is 15 minutes.
            this.Entity.Durata = 900; // Valore di default ~ 15 minuti
            // DaRicalcolare true makes the first NextState from Impostazioni run the registry and
            // operator search instead of only checking for existing rows.
            this.Entity.DaRicalcolare = true;

            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            this.Entity.GestioneFiltriAttivita = parametriCRM.GestioneFiltriAttivita;

            // Planning hours come from the CRM calendar only when one is configured. Otherwise
            // OraInizio and OraFine keep their earlier values, and ControlloImpostazioni rejects a
            // value of 0.
            if (parametriCRM.IdCalendario > 0)
            {
                Calendario calendario = AlbeTorCRM.GetCalendario(this.AlbeTor, parametriCRM.IdCalendario);
                this.Entity.OraInizio = calendario.OraInizio;
                this.Entity.OraFine = calendario.OraFine;
            }

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            // Whether registry entries outside their validity dates are excluded follows the
            // company setting that enables validity dates.
            this.Entity.EsculdiAnagraficheNonValide = parametriAzienda.AbilitaGestioneDateValidita;
            return this.Entity;
        }
        /// <summary>
        /// Crea una nuova istanza di un''entità a partire da un templateName specificato 
        /// </summary>
        /// <param name="templateName">template </param>
        /// <returns>FiltriPianificazioneEntity</returns>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // After a template is loaded, an unset registry type falls back to the same default
            // used by Read.
            if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
            {
                this.Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.ClientiFornitori;
            }

            // Builds the unique code only when a registry id is set and the template brought no
            // code. For example, Cliente with IdAnagrafica 42 gives "C42". ClientiFornitori and
            // any other type match no case and leave the code blank.
            if (this.Entity.IdAnagrafica != 0 && string.IsNullOrWhiteSpace(this.Entity.CodiceUnivoco))
            {
                switch (this.Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaClienteFornitoreLeads.Cliente:
                        this.Entity.CodiceUnivoco = "C" + this.Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                        this.Entity.CodiceUnivoco = "F" + this.Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Lead:
                        this.Entity.CodiceUnivoco = "L" + this.Entity.IdAnagrafica.ToString();
                        break;
                }
            }

            return this.Entity;
        }
        /// <summary>
        /// Controlli sull'entità durante un'operazione di salvataggio o cancellazione
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Only the Impostazioni and Selezione steps are validated, and only when moving
            // forward. Other states and operations add no messages.
            switch (this.Entity.CurrentState)
            {
                case "Impostazioni":
                    if (operation == WizardOperation.NextState)
                        messageList.AddRange(this.ControlloImpostazioni());
                    break;
                case "Selezione":
                    if (operation == WizardOperation.NextState)
                    {
                        MessageList check = null;
                        // CheckRigheSelezionate always returns a list, possibly empty, and that
                        // list is then passed to Add.
                        check = this.CheckRigheSelezionate();
                        if (check != null)
                            messageList.Add(check);
                    }
                    break;
            }
        }
        /// <summary>
        /// Passa allo stato iniziale del wizard
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToFirstState()
        {
            // First, last and previous moves need no work here and return an empty result.
            return new ResultEntity();
        }
        /// <summary>
        /// Passa allo stato finale del wizard
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// Passa allo stato successivo del wizard
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            switch (this.Entity.CurrentState)
            {
                case "Impostazioni":
                    // With DaRicalcolare the search is rerun and its temp tables are rebuilt.
                    // Otherwise the tables from an earlier search are kept and only checked to
                    // hold at least one row each.
                    if (this.Entity.DaRicalcolare)
                        result = this.Refresh(this.Entity.CurrentState);
                    else
                        this.CheckPresenzaRighe(ref result, this.Entity.Anagrafiche.TableName, this.Entity.Operatori.TableName);
                    break;
                case "Selezione":
                    // Leaving Selezione runs Simulazione, which distributes the selected registry
                    // entries over the selected operators.
                    result = this.Simulazione();
                    break;
                case "Simulazione":
                    // Esito(false) only checks the simulated activities and lists the failing
                    // ones. Esito(true), reached from ListaControllo, saves the ones that pass.
                    result = Esito(false);
                    break;
                case "ListaControllo":
                    result = Esito(true);
                    break;

            }
            return result;
        }
        /// <summary>
        /// Passa allo stato precedente del wizard
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #region Private Methods

        /// <summary>
        /// Walks every row of the simulated schedule, fills a new activity entity from each and
        /// runs the activity engine's checks. With esito false nothing is saved and failing rows go
        /// to ListaControlloNegativo. With esito true each passing row is saved and logged in
        /// EsitoPositivo, while failing rows go to EsitoNegativo. The result carries the tables to
        /// show.
        /// </summary>
        private ResultEntity Esito(bool esito)
        {
            ResultEntity result = new ResultEntity();

            StringBuilder sbSQL = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // Both result tables are created on first use and kept on the entity, so later calls
            // reuse them.
            this.CreaTempTableAttivitaGenerate();
            this.CreaTempTableAttivitaNonGenerate(esito);

            AttivitaEngine attivitaEngine = this.CreateEngine<AttivitaEngine>("GestioneEventi");
            AttivitaEntity attivitaEntity = null;

            // Failing rows are numbered from 1, and the number is written as IdErrore into both
            // the header row and its message rows so they can be joined.
            int numeroErrore = 1;

            #region Simulazione

            sbSQL.Clear();
            // The rows come from the detail table that Simulazione built and stored on the entity.
            sbSQL.AppendFormat("SELECT * FROM {0}  ", this.Entity.Simulazione.Slave.TableName);

            List<RigaSimulazionePianificazioneAttivita> lista = db.ExecuteRead<List<RigaSimulazionePianificazioneAttivita>>(sbSQL.ToString());

            foreach (RigaSimulazionePianificazioneAttivita riga in lista)
            {
                // A new entity is read for each simulated row and filled from it before
                // ExecuteCheckEntity and ExecuteUpdate are called.
                attivitaEntity = attivitaEngine.ExecuteRead<AttivitaEntity>();
                attivitaEntity.TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)riga.TipoAnagrafica;
                attivitaEntity.IdAnagrafica = riga.IdAnagrafica;
                attivitaEntity.Location = riga.Location;
                attivitaEntity.AttivitaCalendario = true;
                attivitaEntity.LabelID = riga.LabelId;
                attivitaEntity.Etichetta = riga.Etichetta;
                attivitaEntity.ScheduleID = riga.ScheduleID;
                attivitaEntity.Operatore = riga.Operatore;
                attivitaEntity.Subject = riga.Subject;
                attivitaEntity.Description = riga.Description;
                attivitaEntity.StartDate = riga.StartDate;
                attivitaEntity.StartHour = riga.StartHour;
                attivitaEntity.EndDate = riga.EndDate;
                attivitaEntity.EndHour = riga.EndHour;
                attivitaEntity.WarningOff = !this.Entity.WarningBloccanti;

                MessageList messages = attivitaEngine.ExecuteCheckEntity();

                if (!messages.HasErrors)
                {
                    // A row passes when it has no errors and either no warnings or non-blocking
                    // ones. For example, one warning with WarningBloccanti false still passes,
                    // while the same warning with WarningBloccanti true sends the row to the
                    // negative list.
                    if (!messages.HasWarnings || (messages.HasWarnings && !this.Entity.WarningBloccanti))
                    {
                        // In the check pass (esito false) a passing row is only skipped; nothing
                        // is written for it.
                        if (esito)
                        {
                            try
                            {
                                // Each row gets its own transaction covering the activity update
                                // and its EsitoPositivo row, so both commit together. An exception
                                // rolls back only this row and is rethrown. Rows committed earlier
                                // stay in place, and the loop stops.
                                db.Open();
                                db.BeginTransaction();

                                attivitaEngine.ExecuteUpdate(db);

                                // The insert runs after ExecuteUpdate on the same db and records
                                // the IdAttivita the entity holds at that point.
                                this.AggiungiAttivitaGenerata(db, attivitaEntity, riga.DescrizioneEtichetta, riga.DescrizioneOperatore, riga.RagioneSociale);

                                db.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                db.RollbackTransaction();
                                throw ex;
                            }
                            finally
                            {
                                db.Close();
                            }
                        }
                        continue; //Passo alla riga successiva, l'attività è stata generata.
                    }
                }

                // Rows reach here when they have errors or blocking warnings. Every message of the
                // check is stored, not only the errors.
                this.AggiungiAttivitaNonGenerata(esito, numeroErrore, attivitaEntity, riga.DescrizioneEtichetta, riga.DescrizioneOperatore, riga.RagioneSociale, messages);

                numeroErrore++;
            }
            #endregion
            // The check pass returns only ListaControlloNegativo; the saving pass returns
            // EsitoPositivo and EsitoNegativo.
            if (!esito)
            {
                if (this.Entity.ListaControlloNegativo != null)
                {
                    this.Refresh(this.Entity.ListaControlloNegativo);
                    result.Data.Add(this.Entity.ListaControlloNegativo);
                }
            }
            else
            {
                if (this.Entity.EsitoPositivo != null)
                {
                    this.Refresh(this.Entity.EsitoPositivo);
                    result.Data.Add(this.Entity.EsitoPositivo);
                }
                if (this.Entity.EsitoNegativo != null)
                {
                    this.Refresh(this.Entity.EsitoNegativo);
                    result.Data.Add(this.Entity.EsitoNegativo);
                }
            }


            return result;
        }

        /// <summary>
        /// Builds the proposed schedule in a master/detail temp table: master rows are operators,
        /// detail rows are activities, linked on ScheduleId. Selected registry entries are split
        /// evenly over the selected operators in the order read. Each operator's share is placed
        /// one activity after another from DataInizioPianificazione. Nothing is written to
        /// CRMAttivita here.
        /// </summary>
        private ResultEntity Simulazione()
        {
            ResultEntity result = new ResultEntity();

            StringBuilder sbSQLMaster = new StringBuilder();
            // WHERE 0=1 selects no rows, so SELECT INTO only gives the temp table the layout of
            // these PRDOperai columns.
            sbSQLMaster.Append("SELECT CodOperaio, Descrizione, ScheduleId, Mail, Cellulare ");
            sbSQLMaster.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sbSQLMaster.Append("FROM PRDOperai ");
            sbSQLMaster.Append("WHERE 0=1 ");

            StringBuilder sbSQLSlave = new StringBuilder();
            // The detail table takes its shape from CRMAttivita, with extra display columns
            // defined by casting empty values, and StartHour and EndHour as integer seconds.
            sbSQLSlave.Append("SELECT RagioneSociale = CAST('' As VARCHAR(80)), IdAnagrafica, TipoAnagrafica, Location, Subject, StartDate, EndDate, StartHour = CAST (0 AS INT), EndHour = CAST (0 AS INT), LabelId, ");
            sbSQLSlave.Append("CodEtichetta = CAST('' AS VARCHAR(10)), DescrizioneEtichetta = CAST('' AS VARCHAR(50)), ScheduleId, CodOperaio = CAST('' AS VARCHAR(10)), DescrizioneOperatore = CAST('' AS VARCHAR(50)) , Description = CAST ('' AS TEXT) ");
            sbSQLSlave.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sbSQLSlave.Append("FROM CRMAttivita ");
            sbSQLSlave.Append("WHERE 0=1 ");

            // The two definitions become the master and detail tables, related on ScheduleId.
            TempTable1N temp = this.CreateTempTable1N<TestaSimulazionePianificazioneAttivita, RigaSimulazionePianificazioneAttivita>("Simulazione",
                sbSQLMaster.ToString(), sbSQLSlave.ToString(), new PropertyRelation("ScheduleId", "ScheduleId", DataType.Int));
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append("SELECT * ");
            sbSQL.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.Anagrafiche.TableName);

            // Only rows flagged IsSelected in the search tables take part in the plan.
            List<AnagrafichePianificazioneAttivita> anagrafiche = db.ExecuteRead<List<AnagrafichePianificazioneAttivita>>(sbSQL.ToString());

            sbSQL.Clear();
            sbSQL.Append("SELECT * ");
            sbSQL.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.Operatori.TableName);

            List<OperatoriPianificazioneAttivita> operatori = db.ExecuteRead<List<OperatoriPianificazioneAttivita>>(sbSQL.ToString());

            int anagraficheDaPianificare = anagrafiche.Count;

            // Integer division gives each operator the same base share, and the remainder goes to
            // the first operator. For example, 7 entries and 3 operators give a quota of 2; the
            // loop leaves 7-2-2-2 = 1, so the shares are 3, 2, 2. This needs at least one selected
            // operator; CheckRigheSelezionate reports an error otherwise when leaving Selezione.
            int quotaAnagraficheOperatore = anagrafiche.Count / operatori.Count;

            foreach (OperatoriPianificazioneAttivita operatore in operatori)
            {
                operatore.NumeroAttivita = quotaAnagraficheOperatore;
                if (anagraficheDaPianificare > 0)
                    anagraficheDaPianificare -= operatore.NumeroAttivita;
            }

            if (anagraficheDaPianificare > 0)
                operatori[0].NumeroAttivita += anagraficheDaPianificare;

            // progressivoAnagrafiche runs across all operators, so entries are handed out in
            // consecutive blocks. With the shares above, the first operator gets entries 0-2, the
            // second 3-4 and the third 5-6. The shares add up to the number of entries, so the
            // index stays in range.
            int progressivoAnagrafiche = 0;

            foreach (OperatoriPianificazioneAttivita operatore in operatori)
            {
                // Day counter, date and hour restart for each operator. Every operator's plan
                // therefore begins at DataInizioPianificazione and at that operator's own planning
                // start hour.
                int numeroAttivitaGiorno = 0;

                this.InserisciOperatore(operatore, temp.Master.TableName);

                DateTime dataInizioAttivita = this.Entity.DataInizioPianificazione;
                int oraInizioAttivita = operatore.OraInizioPianificazione;

                int idLabel = this.Entity.LabelID;
                string codEtichetta = this.Entity.Etichetta;
                string descrizioneEtichetta = this.Entity.DescrizioneEtichetta;

                // With ImpostaEtichettaDaProprieta the operator's own label replaces the wizard
                // label, but only when the lookup returns a non-zero LabelID.
                if (this.Entity.ImpostaEtichettaDaProprieta)
                {
                    EtichettaAttivita etichetta = AlbeTorCRM.GetEtichettaAttivita(this.AlbeTor, operatore.Etichetta);
                    if (etichetta.LabelID != 0)
                    {
                        idLabel = etichetta.LabelID;
                        codEtichetta = etichetta.Etichetta;
                        descrizioneEtichetta = etichetta.Descrizione;
                    }
                }
                // Each operator's calendar decides which weekdays count as working when the plan
                // moves to another day.
                Calendario calendario = AlbeTorCRM.GetCalendario(this.AlbeTor, operatore.IdCalendario);

                for (int i = 1; i <= operatore.NumeroAttivita; i++)
                {
                    // Date, hour and day counter are passed by ref and advanced by each call, so
                    // the next activity starts where the previous one ended.
                    this.AggiungiAttivitaOperatore(operatore, calendario, ref dataInizioAttivita, ref oraInizioAttivita, anagrafiche[progressivoAnagrafiche],
                        idLabel, codEtichetta, descrizioneEtichetta, ref numeroAttivitaGiorno, temp.Slave.TableName);
                    progressivoAnagrafiche++;
                }
            }
            // The filled table is passed to Refresh and added to the result for the next step.
            this.Refresh(temp);
            result.Data.Add(temp);

            return result;
        }


        /// <summary>
        /// Defines the success table with the columns AggiungiAttivitaGenerata fills. It is created
        /// only when the entity has none yet.
        /// </summary>
        private void CreaTempTableAttivitaGenerate()
        {
            if (this.Entity.EsitoPositivo == null)
            {
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append("SELECT RagioneSociale = REPLICATE(80, ''), IdAttivita = CAST(0 As Int), TipoAnagrafica = CAST(0 As SmallInt), Subject = REPLICATE(255, ''), StartDate = CAST('' As DateTime), EndDate = CAST('' As DateTime), ");
                sbSQL.Append("StartHour = CAST (0 AS INT), EndHour = CAST (0 AS INT), ");
                sbSQL.Append("CodEtichetta = REPLICATE(10, ''), DescrizioneEtichetta = REPLICATE(50, ''), CodOperaio = CAST('' AS VARCHAR(10)), DescrizioneOperatore = REPLICATE(50, '') ");
                sbSQL.AppendFormat("INTO {0} WHERE 0 = 1", this.TempTablePlaceHolder);
                this.Entity.EsitoPositivo = this.CreateTempTable<PianificazioneAttivitaEsitoPositivo>("EsitoPositivo",
                    sbSQL.ToString());
            }

        }

        /// <summary>
        /// Defines a header/detail pair for rejected rows, linked on IdErrore. The header repeats
        /// the activity data, and the detail holds one row per message. The esito flag picks
        /// whether the pair is stored as ListaControlloNegativo or EsitoNegativo, and an existing
        /// pair is kept.
        /// </summary>
        private void CreaTempTableAttivitaNonGenerate(bool esito)
        {
            StringBuilder sbSQLTesta = new StringBuilder();
            StringBuilder sbSQLRiga = new StringBuilder();

            sbSQLTesta.Append("SELECT CAST(0 As Int) As IdErrore, RagioneSociale = REPLICATE(80, ''), IdAttivita = CAST(0 As Int), TipoAnagrafica = CAST(0 As SmallInt), Subject = REPLICATE(255, ''), StartDate = CAST('' As DateTime), EndDate = CAST('' As DateTime), ");
            sbSQLTesta.Append("StartHour = CAST (0 AS INT), EndHour = CAST (0 AS INT), ");
            sbSQLTesta.Append("CodEtichetta = REPLICATE(10, ''), DescrizioneEtichetta = REPLICATE(50, ''), CodOperaio = CAST('' AS VARCHAR(10)), DescrizioneOperatore = REPLICATE(50, '') ");
            sbSQLTesta.AppendFormat("INTO {0} WHERE 0 = 1", this.TempTablePlaceHolder);
            sbSQLRiga.AppendFormat("SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore INTO {0} WHERE 0 = 1 ", this.TempTablePlaceHolder);

            if (!esito)
            {
                if (this.Entity.ListaControlloNegativo == null)
                {
                    this.Entity.ListaControlloNegativo = this.CreateTempTable1N<PianificazioneAttivitaTestaEsitoNegativo, PianificazioneAttivitaRigaEsitoNegativo>("ListaControlloNegativo",
                                sbSQLTesta.ToString(), sbSQLRiga.ToString(), new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
                }
            }
            else
            {
                if (this.Entity.EsitoNegativo == null)
                {
                    this.Entity.EsitoNegativo = this.CreateTempTable1N<PianificazioneAttivitaTestaEsitoNegativo, PianificazioneAttivitaRigaEsitoNegativo>("EsitoNegativo",
                                sbSQLTesta.ToString(), sbSQLRiga.ToString(), new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
                }
            }

        }

        /// <summary>
        /// Records a saved activity in EsitoPositivo through the caller's open db, inside the same
        /// transaction as the activity update.
        /// </summary>
        private void AggiungiAttivitaGenerata(DataDB db, AttivitaEntity attivitaEntity, string descrizioneEtichetta, string descrizioneOperatore, string ragioneSociale)
        {
            DataParameters parameters = new DataParameters();
            StringBuilder sbSQL = new StringBuilder();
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

            sbSQL.AppendFormat("INSERT INTO {0} (RagioneSociale, IdAttivita, TipoAnagrafica, Subject, StartDate, EndDate, StartHour, EndHour, CodEtichetta, DescrizioneEtichetta, CodOperaio, DescrizioneOperatore) ", this.Entity.EsitoPositivo.TableName);
            sbSQL.AppendFormat("VALUES (@RagioneSociale, @IdAttivita, @TipoAnagrafica, @Subject, @StartDate, @EndDate, @StartHour, @EndHour, @CodEtichetta, @DescrizioneEtichetta, @CodOperaio, @DescrizioneOperatore) ");

            db.ExecuteCommand(sbSQL.ToString(), parameters);
        }

        /// <summary>
        /// Writes a header row for a rejected activity with IdAttivita 0, then one detail row per
        /// message under the same idErrore. esito picks the target tables as in
        /// CreaTempTableAttivitaNonGenerate, which must have run first. The inserts use a new
        /// DataDB outside any transaction.
        /// </summary>
        private void AggiungiAttivitaNonGenerata(bool esito, int idErrore, AttivitaEntity attivitaEntity, string descrizioneEtichetta, string descrizioneOperatore, string ragioneSociale, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            StringBuilder sbSQL = new StringBuilder();
            string tableNameTesta = string.Empty;
            string tableNameRiga = string.Empty;

            if (!esito)
            {
                tableNameTesta = this.Entity.ListaControlloNegativo.Master.TableName;
                tableNameRiga = this.Entity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                tableNameTesta = this.Entity.EsitoNegativo.Master.TableName;
                tableNameRiga = this.Entity.EsitoNegativo.Slave.TableName;
            }

            parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
            parameters.Add(new DataParameter("@RagioneSociale", DataType.String, ragioneSociale));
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

            sbSQL.AppendFormat("INSERT INTO {0} (IdErrore, RagioneSociale, IdAttivita, TipoAnagrafica, Subject, StartDate, EndDate, StartHour, EndHour, CodEtichetta, DescrizioneEtichetta, CodOperaio, DescrizioneOperatore) ", tableNameTesta);
            sbSQL.AppendFormat("VALUES (@IdErrore, @RagioneSociale, @IdAttivita, @TipoAnagrafica, @Subject, @StartDate, @EndDate, @StartHour, @EndHour, @CodEtichetta, @DescrizioneEtichetta, @CodOperaio, @DescrizioneOperatore) ");
            db.ExecuteCommand(sbSQL.ToString(), parameters);

            foreach (MessageItem item in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
                parameters.Add(new DataParameter("@errore", DataType.String, item.Text));
                // The message type is stored as its integer value.
                parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(item.Type)));

                sbSQL.Clear();
                sbSQL.AppendFormat("INSERT INTO {0} (IdErrore, Errore, TipoErrore) ", tableNameRiga);
                sbSQL.Append("VALUES (@IdErrore, @errore, @tipoErrore) ");
                db.ExecuteCommand(sbSQL.ToString(), parameters);
            }
        }

        /// <summary>
        /// Copies the operator's selected row from the Operatori search table into the Simulazione
        /// master table, matching ScheduleID to the operator's IdOperatore.
        /// </summary>
        private void InserisciOperatore(OperatoriPianificazioneAttivita operatore, string tabella)
        {
            DataParameters parameters = new DataParameters();
            StringBuilder sbSQL = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("@ScheduleId", DataType.Int, operatore.IdOperatore));

            sbSQL.AppendFormat("INSERT INTO {0} (CodOperaio, Descrizione, ScheduleId,  Mail, Cellulare) ", tabella);
            sbSQL.AppendFormat("SELECT CodOperaio, Descrizione, ScheduleID,  Mail, Cellulare FROM {0} ", this.Entity.Operatori.TableName);
            sbSQL.Append("WHERE ScheduleID = @ScheduleId AND IsSelected <> 0");

            db.ExecuteCommand(sbSQL.ToString(), parameters);

        }

        /// <summary>
        /// Places one activity for an operator and advances the shared cursor. Hours are seconds
        /// since midnight: with planning from 32400 to 64800 (9:00 to 18:00) and Durata 900,
        /// activities follow at 32400, 33300 and so on. The date is first fixed by the daily limit.
        /// The hour is then kept inside the planning window, moved past the pause and, unless
        /// overlapping is allowed, past existing bookings. Finally the activity is inserted and the
        /// hour moves to its end.
        /// </summary>
        private void AggiungiAttivitaOperatore(OperatoriPianificazioneAttivita operatore, Calendario calendario, ref DateTime dataInizioAttivita, ref int oraInizioAttivita, AnagrafichePianificazioneAttivita anagrafichePianificazioneAttivita,
            int idEtichetta, string codEtichetta, string descrizioneEtichetta, ref int numeroAttivitaGiorno, string tabella)
        {
            // The counter counts the current day's activities. With a limit of 5, the sixth call
            // resets it to 1 and moves to the next working day at the planning start hour.
            if (this.Entity.NumeroAttivitaGiorno > 0)
            {
                numeroAttivitaGiorno++;
                if (numeroAttivitaGiorno > this.Entity.NumeroAttivitaGiorno)
                {
                    numeroAttivitaGiorno = 1;
                    dataInizioAttivita = this.ProssimoGiornoLavorativo(dataInizioAttivita, calendario);
                    oraInizioAttivita = operatore.OraInizioPianificazione;
                }
                // The first activity of a day has its date normalised: stepping back one day and
                // asking for the next working day returns the same date if it is working, else the
                // next working one. With weekends off, a Saturday start becomes Monday.
                if (numeroAttivitaGiorno == 1)
                    dataInizioAttivita = this.ProssimoGiornoLavorativo(dataInizioAttivita.AddDays(-1), calendario);
            }
            else
            {
                // Without a daily limit every activity gets this normalisation, and the day
                // changes only when the hour reaches the planning end.
                dataInizioAttivita = this.ProssimoGiornoLavorativo(dataInizioAttivita.AddDays(-1), calendario);
            }

            // An hour below the operator's planning start goes to the else branch, which sets it
            // to the start.
            if (oraInizioAttivita >= operatore.OraInizioPianificazione)
            {
                // Reaching the planning end moves the activity to the start of the next working
                // day. The daily counter is not reset here.
                if (oraInizioAttivita >= operatore.OraFinePianificazione)
                {
                    dataInizioAttivita = this.ProssimoGiornoLavorativo(dataInizioAttivita, calendario);
                    oraInizioAttivita = operatore.OraInizioPianificazione;
                }

                // Only the start is compared with the pause. With a pause from 46800 to 50400
                // (13:00 to 14:00), a 13:00 start becomes 14:00, while a 12:55 start stays.
                if (oraInizioAttivita >= operatore.OraInizioPausa && oraInizioAttivita < operatore.OraFinePausa)
                    oraInizioAttivita = operatore.OraFinePausa;

                // With overlapping allowed, an activity that runs past the planning end moves to the
                // next working day when it fits in a whole planning window; a longer one stays.
                if (this.Entity.SovrapponiAttivitaOperatore)
                {
                    if (oraInizioAttivita + this.Entity.Durata > operatore.OraFinePianificazione && this.Entity.Durata <= operatore.OraFinePianificazione - operatore.OraInizioPianificazione)
                    {
                        // For example, with a window of 32400 to 64800 and Durata 900, a start at
                        // 64200 would end at 65100, so the activity moves to 32400 on the next
                        // working day.
                        dataInizioAttivita = this.ProssimoGiornoLavorativo(dataInizioAttivita, calendario);
                        oraInizioAttivita = operatore.OraInizioPianificazione;
                    }
                }
                else
                {
                    // The start is pushed past the operator's bookings on that date before testing
                    // whether the activity fits.
                    oraInizioAttivita = this.OraInizioAttivitaNonSovrapposte(operatore.IdOperatore, dataInizioAttivita, oraInizioAttivita);

                    // The day is moved forward until the activity, placed after existing bookings,
                    // ends by the operator's planning end. Each new day restarts from the planning
                    // start hour. An activity longer than the planning window stays, as above.
                    while (oraInizioAttivita + this.Entity.Durata > operatore.OraFinePianificazione && this.Entity.Durata <= operatore.OraFinePianificazione - operatore.OraInizioPianificazione)
                    {
                        dataInizioAttivita = this.ProssimoGiornoLavorativo(dataInizioAttivita, calendario);
                        oraInizioAttivita = operatore.OraInizioPianificazione;
                        // Each new day is checked against that day's bookings, since
                        // OraInizioAttivitaNonSovrapposte reads only bookings covering the given
                        // date.
                        oraInizioAttivita = this.OraInizioAttivitaNonSovrapposte(operatore.IdOperatore, dataInizioAttivita, oraInizioAttivita);
                    }
                }
            }
            else
            {
                oraInizioAttivita = operatore.OraInizioPianificazione;
                if (!this.Entity.SovrapponiAttivitaOperatore)
                    oraInizioAttivita = this.OraInizioAttivitaNonSovrapposte(operatore.IdOperatore, dataInizioAttivita, oraInizioAttivita);
            }

            // AssegnaOrario receives the start date and the end hour in seconds, for example 32400
            // + 900 = 33300.
            DateTime dataFineAttivita = UtilityGestionale.AssegnaOrario(dataInizioAttivita.Date, oraInizioAttivita + this.Entity.Durata);

            this.InserisciAttivita(operatore.IdOperatore, operatore.Operatore, operatore.Descrizione, anagrafichePianificazioneAttivita, dataInizioAttivita, dataFineAttivita, oraInizioAttivita,
                 oraInizioAttivita + this.Entity.Durata, idEtichetta, codEtichetta, descrizioneEtichetta, tabella);

            // Moving the ref hour to this activity's end makes the next call start right after it.
            oraInizioAttivita = oraInizioAttivita + this.Entity.Durata;
        }

        /// <summary>
        /// Returns the first start hour at or after the given one that is not inside one of the
        /// operator's calendar activities on that date. Bookings are read in StartDate order, with
        /// start and end converted to seconds since midnight. A booking containing the hour pushes
        /// it to that booking's end, and the first booking starting after the hour ends the search.
        /// For example, 32400 with bookings 30600-34200 and 34200-36000 gives 36000.
        /// </summary>
        private int OraInizioAttivitaNonSovrapposte(int idOperatore, DateTime dataInizioAttivita, int oraInizioAttivita)
        {
            DataParameters parametri = new DataParameters();
            StringBuilder sbSQL = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            parametri.Add(new DataParameter("@ScheduleID", DataType.Int, idOperatore));
            parametri.Add(new DataParameter("@DataInizioAttivita", DataType.Date, dataInizioAttivita));
            parametri.Add(new DataParameter("@AttivitaCalendario", DataType.Boolean, true));

            sbSQL.Append("SELECT StartDate, EndDate, OraInizio = DATEPART(SECOND, StartDate) + DATEPART(MINUTE, StartDate) * 60 + DATEPART(HOUR, StartDate) * 3600, ");
            sbSQL.Append("OraFine = DATEPART(SECOND, EndDate) + DATEPART(MINUTE, EndDate) * 60 + DATEPART(HOUR, EndDate) * 3600 ");
            sbSQL.Append("FROM CRMAttivita ");
            sbSQL.Append("WHERE AttivitaCalendario= @AttivitaCalendario AND ScheduleID = @ScheduleID ");
            // A booking counts when its date range, compared without time, covers the given date,
            // so one spanning several days counts on each of them.
            sbSQL.Append("AND @DataInizioAttivita BETWEEN CAST(StartDate AS Date) AND CAST(EndDate AS Date) ");
            sbSQL.Append("ORDER BY StartDate ");

            DataTable tabella = new DataTable();

            db.ExecuteRead(tabella, sbSQL.ToString(), parametri);

            if (tabella.Rows.Count > 0)
            {
                foreach (DataRow dr in tabella.Rows)
                {
                    // Bookings ending at or before the current hour are skipped, so a start equal
                    // to a booking's end is kept.
                    if (oraInizioAttivita < DataTableHelper.GetField<int>(dr, "OraFine"))
                    {
                        if (oraInizioAttivita >= DataTableHelper.GetField<int>(dr, "OraInizio") &&
                            oraInizioAttivita <= DataTableHelper.GetField<int>(dr, "OraFine"))
                        {
                            oraInizioAttivita = DataTableHelper.GetField<int>(dr, "OraFine");
                        }
                        else
                        {
                            return oraInizioAttivita;
                        }
                    }
                }
            }
            return oraInizioAttivita;
        }

        /// <summary>
        /// Adds one simulated activity row, copying the registry name and address plus city as
        /// Location from the Anagrafiche search table. The source row is matched on IdAnagrafica,
        /// TipoAnagrafica and IsSelected, so nothing is added if the entry is no longer selected.
        /// Subject and Description come from the wizard entity; the rest comes from the arguments.
        /// </summary>
        private void InserisciAttivita(int idOperatore, string operatore, string descrizioneOperatore, AnagrafichePianificazioneAttivita anagrafichePianificazioneAttivita, DateTime dataInizio, DateTime dataFine, int oraInizio, int oraFine,
            int idEtichetta, string codEtichetta, string descrizioneEtichetta, string tabella)
        {
            DataParameters parameters = new DataParameters();
            StringBuilder sbSQL = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, anagrafichePianificazioneAttivita.IdAnagrafica));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, anagrafichePianificazioneAttivita.TipoAnagrafica));
            parameters.Add(new DataParameter("@Subject", DataType.String, this.Entity.Subject));
            parameters.Add(new DataParameter("@StartDate", DataType.Date, dataInizio));
            parameters.Add(new DataParameter("@EndDate", DataType.Date, dataFine));
            parameters.Add(new DataParameter("@StartHour", DataType.Int, oraInizio));
            parameters.Add(new DataParameter("@EndHour", DataType.Int, oraFine));
            parameters.Add(new DataParameter("@LabelId", DataType.Int, idEtichetta));
            parameters.Add(new DataParameter("@CodEtichetta", DataType.String, codEtichetta));
            parameters.Add(new DataParameter("@DescrizioneEtichetta", DataType.String, descrizioneEtichetta));
            parameters.Add(new DataParameter("@ScheduleID", DataType.Int, idOperatore));
            parameters.Add(new DataParameter("@CodOperaio", DataType.String, operatore));
            parameters.Add(new DataParameter("@DescrizioneOperatore", DataType.String, descrizioneOperatore));
            parameters.Add(new DataParameter("@Description", DataType.String, this.Entity.Description));

            sbSQL.AppendFormat("INSERT INTO {0} (RagioneSociale, IdAnagrafica, TipoAnagrafica, Location, Subject, StartDate, EndDate, StartHour, EndHour, LabelId, CodEtichetta, DescrizioneEtichetta, ScheduleId, CodOperaio, DescrizioneOperatore, Description) ", tabella);
            sbSQL.AppendFormat("SELECT RagioneSociale, IdAnagrafica, TipoAnagrafica, Indirizzo + ' ' +  Citta, @Subject, @StartDate, @EndDate, @StartHour, @EndHour, @LabelId, @CodEtichetta, @DescrizioneEtichetta, @ScheduleID, @CodOperaio, @DescrizioneOperatore, @Description FROM {0} ", this.Entity.Anagrafiche.TableName);
            sbSQL.Append("WHERE IdAnagrafica = @IdAnagrafica AND TipoAnagrafica = @TipoAnagrafica AND IsSelected <> 0");

            db.ExecuteCommand(sbSQL.ToString(), parameters);
        }

        /// <summary>
        /// Returns the first date after data whose weekday is marked working in the calendar,
        /// moving one day per recursive call. With Saturday and Sunday off, a Friday tries
        /// Saturday, then Sunday, then returns Monday. AddDays keeps the time part of data
        /// unchanged.
        /// </summary>
        private DateTime ProssimoGiornoLavorativo(DateTime data, Calendario calendario)
        {
            DateTime dataProssimo = data.AddDays(1);

            switch (dataProssimo.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    if (calendario.GiornoLavorativoLunedi)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
                case DayOfWeek.Tuesday:
                    if (calendario.GiornoLavorativoMartedi)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
                case DayOfWeek.Wednesday:
                    if (calendario.GiornoLavorativoMercoledi)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
                case DayOfWeek.Thursday:
                    if (calendario.GiornoLavorativoGiovedi)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
                case DayOfWeek.Friday:
                    if (calendario.GiornoLavorativoVenerdi)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
                case DayOfWeek.Saturday:
                    if (calendario.GiornoLavorativoSabato)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
                case DayOfWeek.Sunday:
                    if (calendario.GiornoLavorativoDomenica)
                        return dataProssimo;
                    else
                        return this.ProssimoGiornoLavorativo(dataProssimo, calendario);
            }

            return dataProssimo;


        }

        /// <summary>
        /// Validates the Selezione step on the selected rows: at least one registry entry and at
        /// least one operator. For operators it also requires no calendar-mismatch flag on the
        /// planning hours and no start after end. Failures are collected together, so one does not
        /// hide the others.
        /// </summary>
        private MessageList CheckRigheSelezionate()
        {
            MessageList messages = new MessageList();
            DataDB db = DataDBFactory.DBCreate();

            #region Anagrafiche
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT * ");
            sb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.Anagrafiche.TableName);

            List<AnagrafichePianificazioneAttivita> anagrafiche = db.ExecuteRead<List<AnagrafichePianificazioneAttivita>>(sb.ToString());

            if (anagrafiche.Count <= 0)
                messages.Add(new MessageItem("Per proseguire occorre selezionare almeno un'anagrafica", -1, MessageType.Error));

            #endregion
            #region Operatori
            sb.Clear();
            sb.Append("SELECT * ");
            sb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.Operatori.TableName);

            List<OperatoriPianificazioneAttivita> operatori = db.ExecuteRead<List<OperatoriPianificazioneAttivita>>(sb.ToString());

            if (operatori.Count <= 0)
            {
                messages.Add(new MessageItem("Per proseguire occorre selezionare almeno un operatore", -1, MessageType.Error));
            }
            else
            {
                if (operatori.Where(a => a.OraInizioDaVerificare || a.OraFineDaVerificare).Count() > 0)
                    messages.Add(new MessageItem("Non è possibile procedere, sono presenti operatori per i quali l'orario di pianificazione è incongruente con l'orario del calendario", -1, MessageType.Error));

                if (operatori.Where(a => a.OraInizio > a.OraFine).Count() > 0)
                    messages.Add(new MessageItem("Non è possibile procedere, sono presenti operatori per i quali l'orario di inizio pianificazione è successiva all'orario di fine pianificazione", -1, MessageType.Error));
            }
            #endregion


            return messages;
        }

        /// <summary>
        /// Used when the search is not rerun. It checks with TOP 1 that each search table still has
        /// a row, and for each empty one adds an error and a CurrentState entry naming Impostazioni
        /// to the caller's result.
        /// </summary>
        private void CheckPresenzaRighe(ref ResultEntity result, string tableNameAnagrafiche, string tableNameOperatori)
        {
            DataTable dtRighe = new DataTable();
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("SELECT TOP 1 * FROM {0}", tableNameAnagrafiche);

            DataDB db = DataDBFactory.DBCreate();
            dtRighe = new DataTable();
            db.ExecuteRead(dtRighe, sb.ToString());

            if (dtRighe.Rows.Count == 0)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovata nessuna anagrafica per i filtri di ricerca impostati", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Impostazioni");
            }

            sb.Clear();
            sb.AppendFormat("SELECT TOP 1 * FROM {0}", tableNameOperatori);
            dtRighe = new DataTable();
            db.ExecuteRead(dtRighe, sb.ToString());

            if (dtRighe.Rows.Count == 0)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun operatore associato all'utente di login", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Impostazioni");
            }
        }

        /// <summary>
        /// Runs the registry and operator searches through stored procedures into the Anagrafiche
        /// and Operatori temp tables, adding each to the result. An empty registry search returns
        /// early with an error, so the operator table is then not built.
        /// </summary>
        private ResultEntity Refresh(string currentSate)
        {
            ResultEntity result = new ResultEntity();

            #region Anagrafiche
            // Search parameters come from the entity for the current state, and the login user is
            // added.
            DataParameters parameters = this.Entity.GetDataParameters(currentSate);
            parameters.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
            // The combined ClientiFornitori choice is sent as Nessuno, while a single type is sent
            // as it is.
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.ClientiFornitori ? TipoAnagraficaClienteFornitoreLeads.Nessuno : this.Entity.TipoAnagrafica));

            TempTable anagrafiche = this.CreateTempTableSP<AnagrafichePianificazioneAttivita>("Anagrafiche", "CRMRicercaAnagrafiche", parameters,
                "TipoAnagrafica ASC, RagioneSociale ASC");

            result.Data.Add(anagrafiche);

            if (anagrafiche.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovata nessuna anagrafica per i filtri di ricerca impostati", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Impostazioni");
                return result;
            }
            #endregion
            #region Operatori
            DataParameters parametersOperatore = new DataParameters();
            // The operator search gets the filter setting, the login user and the planning hours
            // set in Impostazioni, with an empty operator code.
            parametersOperatore.Add(new DataParameter("@GestioneFiltriAttivita", DataType.Boolean, this.Entity.GestioneFiltriAttivita));
            parametersOperatore.Add(new DataParameter("@CodOperatore", DataType.String, string.Empty));
            parametersOperatore.Add(new DataParameter("@UtenteLogin", DataType.String, UserContext.Current.User));
            parametersOperatore.Add(new DataParameter("@OraInizioPianificazione", DataType.Int, this.Entity.OraInizio));
            parametersOperatore.Add(new DataParameter("@@OraFinePianificazione", DataType.Int, this.Entity.OraFine));


            TempTable operatori = this.CreateTempTableSP<OperatoriPianificazioneAttivita>("Operatori", "CRMRicercaOperatori", parametersOperatore, "Descrizione ASC");

            result.Data.Add(operatori);

            if (operatori.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun operatore associato all'utente di login", -1, MessageType.Error));
                result.Data.Add("CurrentState", "Impostazioni");
                return result;
            }
            #endregion
            return result;

        }

        /// <summary>
        /// Validates Impostazioni. A value of 0 counts as unset for start, end and duration, so
        /// midnight cannot be used as a start hour. Range checks run only when the values involved
        /// are set. For example, 32400 to 36000 with Durata 4500 gives 4500 &gt; 3600, so the
        /// duration error is added.
        /// </summary>
        private MessageList ControlloImpostazioni()
        {
            MessageList messages = new MessageList();

            if (DBHelper.IsNullDate(this.Entity.DataInizioPianificazione))
            {
                messages.Add(new MessageItem("Impostare la data di inizio pianificazione.", -1, "DataInizioPianificazione", MessageType.Error));
            }

            if (this.Entity.OraInizio == 0)
            {
                messages.Add(new MessageItem("Impostare l'ora di inizio pianificazione.", -1, "OraInizio", MessageType.Error));
            }

            if (this.Entity.OraFine == 0)
            {
                messages.Add(new MessageItem("Impostare l'ora di fine pianificazione.", -1, "OraFine", MessageType.Error));
            }

            if (this.Entity.Durata == 0)
            {
                messages.Add(new MessageItem("Impostare la durata dell'attività.", -1, "Durata", MessageType.Error));
            }

            if (this.Entity.OraInizio > 0 && this.Entity.OraFine > 0 && this.Entity.OraInizio > this.Entity.OraFine)
            {
                messages.Add(new MessageItem("L'ora di inizio pianificazione è successiva all'ora di fine pianificazione.", -1, "OraInizio", MessageType.Error));
            }

            if (this.Entity.Durata > 0 && this.Entity.OraInizio > 0 && this.Entity.OraFine > 0 && this.Entity.Durata > this.Entity.OraFine - this.Entity.OraInizio)
            {
                messages.Add(new MessageItem("La durata dell'attività è maggiore dell'intervallo di painificazione.", -1, "Durata", MessageType.Error));
            }

            return messages;
        }


        #endregion



    }
}
