/*
 * Drives a screen listing the system agent's scheduled jobs and refreshes that list from the
 * server every 30 seconds or on request. OnInit sets up the job grid and the state combo and
 * builds the timer, and OnDataLoaded resets the read timestamp and starts it. Each timer tick
 * flips Entity.AllowReadProp, and OnDataChanged answers that change with ReadJobs. ReadJobs,
 * UpdateAndReadList and the Activate action each stop the timer around a server call and hand any
 * returned job list to UpdateEntity, which merges it into Entity.Jobs. A user's change to a job's
 * state is saved at once through UpdateAndReadList.
 */
namespace Configurator {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;
    using Pellarex.Agent.Schedule;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Manager dell'Agente di Sistema
    /// </summary>
    public class AgentManager : UIManagerBase {
        /// <summary>
        /// Server action command created in OnInit; every server call here (RefreshData, Save,
        /// Activate, Stop) goes through it, so OnInit must run before any of them.
        /// </summary>
        private ActionViewCommand mServerCommand;

        /// <summary>
        /// Descrittore lista Jobs
        /// </summary>
        public GridControlDescriptor JobsControlDescriptor {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore stato attivita' in Attesa o Sospesa
        /// </summary>
        public ComboControlDescriptor JobStateControlDescriptor {
            get;
            protected set;
        }

        /// <summary>
        /// Oggetto Agent
        /// </summary>
        public AgentEntity Entity {
            get {
                return (AgentEntity)mEntity;
            }
        }

        public AgentManager() {
        }

        /// <summary>
        /// OnInit - Inizializzazione descrittori
        /// </summary>
        public override void OnInit() {
            mServerCommand = CreateCommand<ActionViewCommand>();
            // Selecting a grid row copies that job's XML command and last error to the entity and
            // decides whether the state combo is editable.
            JobsControlDescriptor.CurrentPositionChanged = JobsControlDescriptor_CurrentPositionChanged;
            JobsControlDescriptor.AllowAddNew = false;
            JobsControlDescriptor.AllowDelete = false;
            JobsControlDescriptor.BeforeDataEdit = this.JobsControlDescriptor_BeforeDataEdit;
            // Failed and Running are listed as read-only values of the state combo, on top of the
            // per-row lock set in CurrentPositionChanged.
            JobStateControlDescriptor.ReadonlyValues.Add((int)JobState.Failed);
            JobStateControlDescriptor.ReadonlyValues.Add((int)JobState.Running);
            mTimer = new Timer();
            // Interval is in milliseconds, so 1000 * 30 gives a tick every 30000 ms.
            mTimer.Interval = 1000 * TIMER_INTERVAL;
            mTimer.Elapsed += mTimer_Elapsed;
        }

        /// <summary>
        /// The tick does not read jobs itself: toggling AllowReadProp raises a data change, and
        /// OnDataChanged answers it with ReadJobs.
        /// </summary>
        private void mTimer_Elapsed(object sender, ElapsedEventArgs e) {
            Entity.AllowReadProp = !Entity.AllowReadProp;
        }

        /// <summary>
        /// BeforeDataEdit in modifica di un campo del Job
        /// </summary>
        /// <param name="arg"></param>
        private void JobsControlDescriptor_BeforeDataEdit(BeforeDataEditArg arg) {
            var job = this.JobsControlDescriptor.CurrentItem as JobEntity;
            // A running job cannot be edited; setting CancelMessage rejects the edit and shows the
            // text.
            if (job != null && job.JobState == JobState.Running) {
                arg.CancelMessage = new TextItem("Non è possibile modificare lo stato di una attività in esecuzione attendere il termine e riprovare");
                return;
            }
        }

        /// <summary>
        /// CurrentPositionChanged per lista job
        /// </summary>
        /// <param name="arg"></param>
        private void JobsControlDescriptor_CurrentPositionChanged(CurrentPositionArg arg) {
            var job = arg.CurrentItem as JobEntity;
            if (job != null) {
                Entity.XmlCommand = job.XmlCommand;
                Entity.LastError = job.LastError;
                // The state combo is editable only for Waiting or Disabled jobs; selecting a
                // Failed or Running job leaves it read-only.
                JobStateControlDescriptor.IsReadOnly = !(job.JobState == JobState.Waiting || job.JobState == JobState.Disabled);
            }
        }
        #region Gestione Timer

        private Timer mTimer;

        /// <summary>
        /// Intervallo di aggiornamento lista del pannello in secondi
        /// </summary>
        private readonly int TIMER_INTERVAL = 30;
        /// <summary>
        /// Newest TimestampReadJobs accepted so far. UpdateEntity ignores responses that are not
        /// newer than this, and OnDataLoaded resets it so the first read after a load is compared
        /// against the null date.
        /// </summary>
        private DateTime mLastTimestampReadJobs = DBHelper.NullDateValue;

        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            this.mLastTimestampReadJobs = DBHelper.NullDateValue;
            this.ComposeLastRead();  //Imposta messaggio ultima lettura al caricamento
            SetAgentStateFlag(); //Controlla lo stato dell'agente
            // Starting the timer here means periodic reads begin only once data is loaded.
            mTimer.Start();
        }

        private void ReadJobs() {
            // The timer is stopped for the length of the server call so no tick starts another
            // read meanwhile. Restarting it afterwards also restarts the 30-second count.
            this.mTimer.Stop();
            var result = mServerCommand.ExecuteAction("RefreshData", Entity);
            // Without a JobList in the result, the user gets an informational message that no
            // activity is scheduled and the entity is left as it was.
            if (result.Data.Contains("JobList")) {
                UpdateEntity(result);
            }
            else {
                var messageList = new MessageList {
                    new MessageItem("Nessuna attività schedulata" ,-1, MessageType.Info )
                };
                this.ClientCommand.ShowUserMessage(new TextItem("Attività"), messageList);
            }
            this.mTimer.Start();
        }

        #endregion
        /// <summary>
        /// Merges the server's job list into Entity.Jobs in place, so the grid keeps the same list
        /// object; a new list is created only when none exists yet.
        /// </summary>
        private void UpdateEntity(ResultEntity r) {
            if (r.Data.Contains("TimestampReadJobs")) {
                var ts = r.Data.Get<DateTime>("TimestampReadJobs");
                // Example: if the stored timestamp is 10:00:30 and the response carries 10:00:30
                // or earlier, the whole update is skipped, including the agent-state label. A
                // response without this key is always applied.
                if (ts > this.mLastTimestampReadJobs)
                    this.mLastTimestampReadJobs = ts;
                else
                    return;
            }
            var jobs = r.Data.Get<List<JobEntity>>("JobList");
            if (Entity.Jobs != null) {
                // While this flag is set, OnDataSlaveChanged does not treat JobState changes as
                // user edits, so merging server values does not trigger a Save back to the server.
                IsUpdatingList = true;
                foreach (var job in jobs) {
                    var jobE = Entity.Jobs.FirstOrDefault(a => a.Id == job.Id);
                    if (jobE != null) {
                        // An existing job, matched by Id, gets the server values copied into it
                        // and is marked Unchanged. If it is the selected row, its last error is
                        // also refreshed in the detail field.
                        EntityMapper.Copy(job, jobE);
                        jobE.State = EntityState.Unchanged;
                        if (JobsControlDescriptor.CurrentItem == jobE)
                            Entity.LastError = jobE.LastError;
                    }
                    else {
                        Entity.Jobs.Add(job);
                        job.State = EntityState.Unchanged;
                    }
                }
                // Jobs missing from the server list are collected first and removed afterwards;
                // ToList takes a snapshot so nothing is removed while the query still enumerates
                // Entity.Jobs.
                var jobsToDelete = Entity.Jobs
                    .Where(a => jobs.Find(b => b.Id == a.Id) == null)
                    .ToList();
                jobsToDelete
                    .ForEach(a => {
                        a.State = EntityState.Added;
                        Entity.Jobs.Remove(a);
                    });
                IsUpdatingList = false;
            }
            else {
                Entity.Jobs = new ObservableList<JobEntity>(jobs);
            }
            if (r.Data.Contains("LastReadDateTime")) {
                ComposeLastRead();
            }
            SetAgentStateFlag();
        }
        /// <summary>
        /// True only during UpdateEntity's merge and read only by OnDataSlaveChanged.
        /// </summary>
        private bool IsUpdatingList;
        /// <summary>
        /// Segnala lo stato dell'agente
        /// </summary>
        private void SetAgentStateFlag() {
            // An AgentState value outside these three cases leaves the previous description
            // unchanged.
            switch (Entity.AgentState) {
                case AgentState.Unknown:
                    Entity.AgentStateDescription = new TextItem("Nessuna informazione sullo stato dell'agente di sistema");
                    break;
                case AgentState.Active:
                    Entity.AgentStateDescription = new TextItem("Agente di sistema attivo");
                    break;
                case AgentState.NotActive:
                    Entity.AgentStateDescription = new TextItem("Agente di sistema non attivo");
                    break;
            }
        }
        /// <summary>
        /// OnDataSlaveChanged - Evento dopo una modifica dei dati dell'Entity
        /// </summary>
        /// <param name="e">Parametri dell'evento</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e) {
            base.OnDataSlaveChanged(e);
            // Only a user change to a job's JobState, made outside a merge, is saved immediately.
            // Other job fields and other slaves get only the base handling.
            if (!IsUpdatingList && e.DataSlave == "Jobs" && e.Property == "JobState") {
                UpdateAndReadList();
                if (e.Property == "JobState") {
                    var job = e.CurrentItem as JobEntity;
                    // Putting a job back to Waiting also clears the displayed last error.
                    if (job != null && job.JobState == JobState.Waiting) {
                        Entity.LastError = null;
                    }
                }
            }
        }
        /// <summary>
        /// UpdateAndReadList - Aggiorna stato Job e aggiorna lista
        /// </summary>
        private void UpdateAndReadList() {
            this.mTimer.Stop();
            // Saves the whole entity through the Save action. The response may carry the refreshed
            // job list, which is then merged like a normal read.
            var result = mServerCommand.ExecuteAction("Save", Entity);
            if (result.Data.Contains("JobList")) {
                UpdateEntity(result);
            }
            if (result.Data.Contains("LastReadDateTime")) {
                this.ComposeLastRead();
            }
            this.mTimer.Start();
        }

        private void ComposeLastRead() {
            var dt = DateTime.Now.ToLongFormat(FormatInfoList["Data"]);
            // The message shows the refresh interval (30 seconds) and the local time of this read,
            // formatted with the Data format.
            Entity.LastReadOperation = new TextItem("L'elenco si aggiorna automaticamente ogni {0} secondi oppure su richiesta premendo il tasto F5 (Ultima lettura: {1})", -1, this.TIMER_INTERVAL.ToString(), dt);
        }

        /// <summary>
        /// OnAllowAction - Segnalazione se un action e' disponibile
        /// </summary>
        /// <param name="action">Nome action</param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action) {
            switch (action) {
                case "RefreshData":
                    return true;
                case "Activate":
                    // Activate is offered unless the agent is already Active, and Stop unless it
                    // is already NotActive, so an Unknown state offers both.
                    return Entity.AgentState != AgentState.Active;
                case "Stop":
                    return Entity.AgentState != AgentState.NotActive;
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    // Template actions are refused for every tenant except 1; for tenant 1 the
                    // break hands the decision to the base class.
                    if (UserContextCore.Current.IdTenant != 1)
                        return false;
                    break;
                default:
                    return base.OnAllowAction(action);
            }
            return base.OnAllowAction(action);
        }
        /// <summary>
        /// OnAction - Evento eseguito lanciando un'action
        /// </summary>
        /// <param name="action">Action</param>
        protected override void OnAction(string action) {
            switch (action) {
                case "RefreshData":
                    ReadJobs();
                    break;
                case "Activate":
                    this.mTimer.Stop();
                    var result = mServerCommand.ExecuteAction("Activate", Entity);
                    if (result.Data.Contains("JobList"))
                        UpdateEntity(result);
                    else
                        SetAgentStateFlag();
                    // The timer was stopped above, so this check always starts it again.
                    if (!mTimer.Enabled)
                        this.mTimer.Start();
                    break;
                case "Stop":
                    this.mTimer.Stop();
                    // Stop's result is not read; the label is rebuilt from the current
                    // Entity.AgentState.
                    mServerCommand.ExecuteAction("Stop", Entity);
                    SetAgentStateFlag();
                    this.mTimer.Start();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            // AllowReadProp is the timer's trigger: any change to it runs a read before the base
            // handler.
            if (e.Property == "AllowReadProp")
                ReadJobs();
            base.OnDataChanged(e);
        }

        public override void Dispose() {
            // The timer is stopped and unhooked before it is disposed, so no further tick reaches
            // this manager afterwards.
            this.mTimer.Stop();
            this.mTimer.Elapsed -= mTimer_Elapsed;
            this.mTimer.Dispose();
            this.mTimer = null;
            base.Dispose();
        }
    }
}
