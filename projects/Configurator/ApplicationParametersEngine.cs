/*
 * Loads and saves the tenant's application parameters row together with its report viewer
 * defaults, and keeps a scheduled task for automatic updates in line with those settings. Read
 * decodes the stored SMTP password and attaches license and report viewer data. PrepareUpdate
 * clears caches and resets flags before saving. Update encodes the password, compares the
 * scheduling fields with the stored row, saves both tables and only then rebuilds or removes the
 * task. Deleting the row also removes the task named by SCH_SERVICE_NAME, and every query is
 * scoped to the current user's tenant id.
 */
namespace Configurator
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using Core = Pellarex.EstroAF.Core;

    /// <summary>
    /// Engine per gestire l'entità dei parametri applicativi
    /// </summary>
    public class ApplicationParametersEngine : CommonEngineBase
    {
        /// <summary>
        /// Name of the scheduler task that runs the update program; the same name is used to look
        /// it up, delete it and create it, so a task registered under a different name is no longer
        /// found by this code.
        /// </summary>
        private const string SCH_SERVICE_NAME = "VisionAutoUpdate";
        
        private ApplicationParametersEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Entità di business per la modale dei parametri in GUI
        /// </summary>
        public ApplicationParametersEntity Entity
        {
            // Typed view over the base class's mBusinessEntity; the cast throws if that field
            // holds an entity of another type.
            get { return (ApplicationParametersEntity)mBusinessEntity; }
        }

        /// <summary>
        /// Runs the security check before the base read fills mBusinessEntity, then post-processes
        /// that entity. The stored SMTP password is decoded so callers see it in plain form, and
        /// Update encodes it again on save.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            this.CheckSecurityFlag();
            base.Read(pkValue, onlyBrowsing);
            if(!string.IsNullOrEmpty(Entity.SMTPPassword))
            {
                Entity.SMTPPassword = Base64Helper.Decrypt(Entity.SMTPPassword);

                //Imposto lo stato come originale, altrimenti la password verrebbe criptata un'altra volta
                Entity.State = EntityState.Unchanged;
            }
            // Module availability comes from the license, not from the stored row, so it is
            // recomputed on every read.
            Entity.SecurityModuleEnabled = LicenseHelper.IsEnabled((int)EstroModules.Sicurezza);
            // Report viewer defaults live in a separate table, DEReportDefault; they are loaded on
            // every read and saved alongside the parameters in Update.
            Entity.ReportViewerTypes = this.ReadReportViewerTypes();
            return Entity;
        }

        protected override void PrepareUpdate()
        {
            Core.CacheManager.Clear();                      // Svuoto le cache per poter correttamente mostrare le modifiche fatte sia al db che a livello applicativo a runtime
            AppConfig.ClearConfigCache();                   // Svuoto la cache associata al file di configurazione
            
            // Any report viewer row edited in the form loses its Predefined flag before it is
            // written back, so only untouched rows keep it.
            foreach(ReportViewerTypeEntity entity in Entity.ReportViewerTypes.Where(x => x.State == EntityState.Modified))
                entity.Predefined = false;
        }

        /// <summary>
        /// Added and Modified share one path: stamp the tenant, encode the password, detect
        /// scheduling changes, then save the parameters and the report viewer rows through the
        /// tenant-filtered selects that ExecuteUpdate is given as its source.
        /// </summary>
        protected override void Update(DataDB db)
        {
            switch(Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    SetIDTenant();

                    // Skipped when the password is empty, so an empty value is stored as it is
                    // rather than encoded.
                    if(!string.IsNullOrEmpty(Entity.SMTPPassword))
                        Entity.SMTPPassword = Base64Helper.Encrypt(Entity.SMTPPassword);
                    
                    //Verifico se ci sono delle modifiche riguardanti il servizio di update automatico
                    bool isModified = EnsureModified(db, Entity);

                    // The comparison has to run before this save: afterwards the stored row
                    // already holds the new values, and EnsureModified would always report no
                    // change.
                    db.ExecuteUpdate(Entity, "SELECT * FROM Parametri where [IDTenant] = " + Core.UserContextCore.Current.IdTenant.ToString());
                    // The task is touched only when one of the five scheduling fields differs, so
                    // saving unrelated parameters leaves an existing task alone.
                    if(isModified)
                        SetUpdateManagerAutorun();

                    db.ExecuteUpdate(Entity.ReportViewerTypes, "select * from DEReportDefault where [IDTenant] = " + Core.UserContextCore.Current.IdTenant.ToString());
                    break;

                // The Deleted state removes the tenant's parameters row and the update task; the
                // report viewer rows are not touched here.
                case CardEntityState.Deleted:
                    this.DeleteOldData(db);
                    break;
            }
        }

        /// <summary>
        /// Deletes by both parameter id and tenant, so a row of another tenant that has the same id
        /// is never removed.
        /// </summary>
        private void DeleteOldData(DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdParametri", DataType.Int, Entity.IdParametri));
            parameters.Add(new DataParameter("@IdTenant", DataType.String, Core.UserContextCore.Current.IdTenant));
            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.Append("DELETE FROM Parametri ");
            sqlCommand.Append("where IdParametri = @IdParametri ");
            sqlCommand.Append("AND IDTenant = @IdTenant ");
            db.ExecuteCommand(sqlCommand.ToString(), parameters);

            //Se la tabella viene svuotata devo eliminare anche il servizio creato per l'avvio automatico di Vision Update
            if(SchTasksHelper.TaskAlreadyExist(SCH_SERVICE_NAME))
                SchTasksHelper.DeleteTask(SCH_SERVICE_NAME);
        }

        /// <summary>
        /// Forces the entity onto the caller's tenant before saving, whatever value it arrived
        /// with.
        /// </summary>
        private void SetIDTenant()
        {
            Entity.IdTenant = Core.UserContextCore.Current.IdTenant;
        }

        #region Metodi che mi servono per la configurazione di automatismi per l'esecuzione di UpdateManager

        /// <summary>
        /// Rebuilds the scheduler task from the entity's settings. It acts only when the current
        /// tenant id is 1 and the entity is being added or modified; otherwise it does nothing.
        /// With EnableAutoInstallUpdate on, any existing task is deleted and a new one is created;
        /// with it off, an existing task is only deleted.
        /// </summary>
        private void SetUpdateManagerAutorun()
        {
            if(Core.UserContextCore.Current.IdTenant == 1)                                                                      //Devo fare update solo se dal tenant Master e in salvataggio o modifica
            {
                if(Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                {
                    bool isAlreadyExist = SchTasksHelper.TaskAlreadyExist(SCH_SERVICE_NAME);
                    if(Entity.EnableAutoInstallUpdate)
                    {
                        if(isAlreadyExist)
                            SchTasksHelper.DeleteTask(SCH_SERVICE_NAME);                                                        // Elimino il precedente servizio e creo il nuovo

                        // The executable path is built from the SearchEstroDllPath setting and the
                        // log folder from ServerFilesPath plus Log\AutomaticUpdates; a missing
                        // setting makes Path.Combine throw ArgumentNullException.
                        string appFolderPath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "UpdateManager.exe");
                        string logFolderPath = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Log", "AutomaticUpdates");
                        if(!Directory.Exists(logFolderPath))
                            SetupHelper.FolderCreate(logFolderPath, FolderCreateEnum.SkipIfExists);

                        // The log path is wrapped in backslash-escaped quotes, so the quotes
                        // survive once the arguments are embedded in the task's command line and a
                        // folder name with spaces stays one value.
                        string args = string.Format(" /UPDATE /QUIET /INSTALLLASTFIX /LOGPATH={0}", "\\\"" + logFolderPath + "\\\"");
                        // The start time is formatted as hour and minute for the scheduler, while
                        // the schedule type and its extra switches come from
                        // GetSchedulerParameter.
                        string installUpdateStartTime = ConvertHelper.ToString(Entity.InstallUpdateStartTime, TimeInputFormat.HourMinute);
                        string schedulerParameter = GetSchedulerParameter();

                        SchTasksHelper.CreateTaskInScheduler(Entity.FrequencyUpdate, SCH_SERVICE_NAME, appFolderPath, installUpdateStartTime, args, schedulerParameter);
                    }
                    else
                    {
                        if(isAlreadyExist)
                            SchTasksHelper.DeleteTask(SCH_SERVICE_NAME);                                                        // Elimino il servizio esistente
                    }
                }
            }
        }

        /// <summary>
        /// Reads the currently stored scheduling fields for the tenant and returns true at the
        /// first one that differs from the entity being saved: timeout, automatic update flag, auto
        /// install flag, start time and frequency. Other fields are never compared, so changing
        /// only them never rebuilds the task.
        /// </summary>
        private bool EnsureModified(DataDB db, ApplicationParametersEntity entity)
        {
            DataParameter parameter = new DataParameter("pIDTenant", DataType.Int, Core.UserContextCore.Current.IdTenant);
            string sql = "SELECT AutomaticUpdateTimeout,AutomaticUpdate,EnableAutoInstallUpdate,InstallUpdateStartTime,FrequencyUpdate FROM Parametri WHERE [IDTenant] = @pIDTenant";
            ApplicationParametersEntity oldEntity = db.ExecuteRead<ApplicationParametersEntity>(sql, parameter);

            if(entity.AutomaticUpdateTimeout != oldEntity.AutomaticUpdateTimeout)
                return true;
            if(entity.AutomaticUpdate != oldEntity.AutomaticUpdate)
                return true;
            if(entity.EnableAutoInstallUpdate != oldEntity.EnableAutoInstallUpdate)
                return true;
            if(entity.InstallUpdateStartTime != oldEntity.InstallUpdateStartTime)
                return true;
            if(entity.FrequencyUpdate != oldEntity.FrequencyUpdate)
                return true;

            return false;
        }

        /// <summary>
        /// Translates FrequencyUpdate into schtasks schedule switches anchored on the current date.
        /// Weekly and fortnightly runs use today's weekday, while monthly and quarterly runs use
        /// today's day of the month. Any other frequency returns an empty string.
        /// </summary>
        private string GetSchedulerParameter()
        {
            string parameter = string.Empty;
            switch(Entity.FrequencyUpdate)
            {
                case FrequencyUpdateType.Giornaliero:
                    parameter = "/SC daily /MO 1";
                    break;
                case FrequencyUpdateType.Settimanale:
                    // The weekday is the first three letters of the English DayOfWeek name in
                    // upper case; for example, Wednesday gives WED, so the result is /SC weekly
                    // /MO 1 /D WED.
                    parameter = "/SC weekly /MO 1 /D " + DateTime.Now.DayOfWeek.ToString().Substring(0, 3).ToUpper();
                    break;
                case FrequencyUpdateType.Bisettimanale:
                    // Same as weekly, but /MO 2 repeats the task every second week.
                    parameter = "/SC weekly /MO 2 /D " + DateTime.Now.DayOfWeek.ToString().Substring(0, 3).ToUpper();
                    break;
                case FrequencyUpdateType.Mensile:
                    // Example: saving on the 15th gives /SC monthly /D 15.
                    parameter = string.Format("/SC monthly /D {0}", DateTime.Now.Day);
                    break;
                case FrequencyUpdateType.Trimestrale:
                    // Builds four months one quarter apart, starting from the current one. month %
                    // 12 maps 13..21 back to 1..9 and is zero only for 12 itself, which is why
                    // that case passes month unchanged. Example: in November, 11, 14, 17 and 20
                    // give Nov,Feb,May,Aug; in December, 12, 15, 18 and 21 give Dec,Mar,Jun,Sep.
                    List<string> months = new List<string>();
                    int month = DateTime.Now.Month;
                    for(int i = 0; i < 4; i++)
                    {
                        int resto = month % 12;
                        if(resto == 0)
                        {
                            // InvariantCulture keeps the abbreviations in English whatever the
                            // machine's culture is.
                            months.Add(CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(month));
                        }
                        else
                        {
                            months.Add(CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(resto));
                        }
                        month += 3;
                    }
                    parameter = string.Format("/SC MONTHLY /D {0} /m {1}", DateTime.Now.Day, string.Join(",", months.ToArray()));
                    break;
            }
            return parameter;
        }

        #endregion

        /// <summary>
        /// Opens its own connection instead of using the one passed to Update, and returns the
        /// tenant's viewer defaults ordered by Item.
        /// </summary>
        private ObservableList<ReportViewerTypeEntity> ReadReportViewerTypes()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters {
                new DataParameter("IDTenant", DataType.Int, Core.UserContextCore.Current.IdTenant) };
            return db.ExecuteRead<ObservableList<ReportViewerTypeEntity>>(@"
                select D.IDTenant, D.Item, D.ViewerType, D.Predefined
                from DEReportDefault D 
                where D.IDTenant = @IDTenant
                order by D.Item
            ", parameters);
        }
    }
}
