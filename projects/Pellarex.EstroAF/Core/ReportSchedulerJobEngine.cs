/*
 * Scheduled job that runs saved report schedules for every active tenant and mails the results.
 * Run walks the tenants, logs in as the job user, reads each tenant's database sources and users,
 * and hands them to ExecuteSchedules. That method reads every SysReportSchedules row on each
 * source whose database release matches the binaries. ExecuteSchedule then decides whether a
 * schedule is due, runs the report under the schedule's owner, mails it, and writes a log row and
 * the updated schedule. Failures are caught per tenant, per source and per schedule, saved as
 * server errors and added to the returned MessageList, so one failure does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Jobs;

namespace Pellarex.EstroAF.Core
{
    public class ReportSchedulerJobEngine : SchedulerCommonEngine
    {
        public override MessageList Run()
        {
            MessageList result = new MessageList();

            try
            {
                CoreEngine coreEngine = new CoreEngine();
                List<TenantDeploymentEntity> activeTenants = AppConfig.GetAllActiveTenants();
                string releaseBin = VersionHelper.ReadApplicationRelease();

                foreach (TenantDeploymentEntity activeTenant in activeTenants)
                {
                    try
                    {
                        // Tenant 1 is always processed; any other tenant needs the "SCHPROCESSI"
                        // module. An error in this check is logged and the tenant is skipped.
                        if (activeTenant.IDTenant > 1 && !activeTenant.HasModule("SCHPROCESSI"))
                            continue;

                    }
                    catch (Exception ex)
                    {
                        AppConfig.SaveServerError("ReportSchedulerJobEngine", "Run/Licenza", ex);
                        continue;
                    }

                    try
                    {
                        // The job-user login comes before the tenant's sources and users are read.
                        // A failure here or in the calls below adds an error message for this
                        // tenant and the loop moves on to the next one.
                        Convert.ToInt32(coreEngine.ConfiguratorLogin(activeTenant.IDTenant,
                            ContextProviderJob.JOB_USER,
                            ContextProviderJob.JOB_CRYPTED_PWD,
                            "AppConfig").GetData("IdDeployment"));
                        
                        List<DatabaseInfo> dbSources = AppConfig.GetDBSources(activeTenant.IDTenant);
                        List<UserEntity> users = AppConfig.GetUsers();
                        ExecuteSchedules(result, releaseBin, activeTenant, dbSources, users);
                    }
                    catch (Exception ex)
                    {
                        ex.AddDebugData($"ReportSchedulerEngine.GetDBSources fallita per IDTenant {activeTenant.IDTenant}");
                        AppConfig.SaveServerError("ReportSchedulerEngine", "Run", ex);
                        result.Add(new MessageItem("Fallito recupero elenco DbSources per IDTenant {0}", -1, MessageType.Error, activeTenant.IDTenant.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when the setup before the tenant loop, or an error escaping it,
                // fails; the failure is logged, notified, added to the result and mailed.
                AppConfig.SaveServerError("ReportSchedulerEngine", "Run", ex);
                AppConfig.InsertNotification(NotificationCategory.System, new TextItem($"Il servizio di schedulazione report è andato in errore"), ex);
                result.Add(new MessageItem($"Esecuzione fallita, consultare il log su server per i dettagli dell'errore", -1, MessageType.Error));

                SafeNotificationAndMail(ex);
            }

            return result;
        }

        /// <summary>
        /// Sends the application notification and the error mail, swallowing any exception so that
        /// error reporting can never make Run throw. Passing a null object name gives the generic
        /// mail text from GetSystemMailBody.
        /// </summary>
        private void SafeNotificationAndMail(Exception ex)
        {
            try
            {
                // Notifiche applicative
                AppConfig.InsertNotification(NotificationCategory.Application, new TextItem($"Servizio schedulazione report è andato in errore"), ex);
                // Notifiche tramite email
                SendSystemErrorMail(1, new TextItem("Servizio schedulazione report è andato in errore"), GetSystemMailBody(null, -1, null, ex));
            }
            catch (Exception)
            {
                // evito che venga generata un'eccezione non gestita.
            }
        }

        private void ExecuteSchedules(MessageList messages, string versionBin, TenantDeploymentEntity activeTenant, List<DatabaseInfo> dbSources, List<UserEntity> users)
        {
            string sql = "select * from SysReportSchedules ";
            foreach (DatabaseInfo dbSource in dbSources)
            {
                try
                {
                    DataDB db = DataDBFactory.DBCreate(dbSource);
                    // Schedules are run only when CheckVersions returns VersionEnum.Nothing for
                    // this source's database release against the binary release; any other result
                    // skips the source without a message.
                    string releaseDB = db.ExecuteScalar<string>("select top 1 ReleaseDataBase from SysRelease");

                    VersionEnum result = VersionHelper.CheckVersions(versionBin, releaseDB, false);

                    if (result == VersionEnum.Nothing)
                    {
                        List<ReportScheduleEntity> schedules = db.ExecuteRead<List<ReportScheduleEntity>>(sql);
                        foreach (var schedule in schedules)
                        {
                            // Each schedule catches its own exceptions and records them in its log
                            // row, so one failing schedule does not stop the others on the source.
                            ExecuteSchedule(schedule, db, users, dbSource);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.AddDebugData($"ReportSchedulerEngine.ExecuteSchedules fallita per IDTenant {activeTenant.IDTenant} e per il DbSource: {dbSource.DBSource}");
                    AppConfig.SaveServerError("ReportSchedulerEngine", "Run", ex);
                    messages.Add(new MessageItem("ReportSchedulerEngine.ExecuteSchedules fallita per IDTenant {0} e Dbsource {1}", -1, MessageType.Error, activeTenant.IDTenant.ToString(), dbSource.DBSource));
                }
            }
        }

        private void ExecuteSchedule(ReportScheduleEntity schedule, DataDB db, List<UserEntity> users, DatabaseInfo dbSource)
        {
            // Created before anything can fail so the catch block can always fill it in; it is set
            // to null wherever no log row should be written.
            ReportSchedulesLogEntity logEntity = new ReportSchedulesLogEntity();
            try
            {
                // Returning here still runs the finally block, which saves the schedule.
                if (!schedule.IsEnabled)
                    return;
              
                // One "now" value is used for every comparison and timestamp in this run.
                DateTime now = DateTime.UtcNow.ToIt();
                bool isFirstRun = false;
                bool passedDay = false;
                // An uninitialized schedule is anchored to today's start time, StartTime seconds
                // after midnight (3600 gives 01:00). The loop then steps forward with
                // GetNextExecutionTime and keeps the last slot before now; if the start is not
                // before now, the loop does not run and the start itself is kept.
                if (schedule.ScheduledRun == DBHelper.NullDateValue)
                {
                    // Inizializzazione
                    schedule.ScheduledRun = now.Date;
                    schedule.ScheduledRun = schedule.ScheduledRun.AddSeconds(schedule.StartTime);

                    DateTime executionTime = schedule.ScheduledRun;
                    DateTime last = executionTime;
                    while (executionTime < now)
                    {
                        last = executionTime;
                        executionTime = GetNextExecutionTime(executionTime, (int)schedule.FrequencyHour);                        
                    }
                    isFirstRun = true;
                    schedule.ScheduledRun = last;
                    schedule.LastExecution = now;
                    schedule.State = EntityState.Modified;
                }

                DateTime nextExecution = DBHelper.NullDateValue;
                if (!isFirstRun)
                {
                    // nextExecution is the slot after the stored run. If even the slot after that
                    // is already past, more than one slot was missed, so the run is re-anchored to
                    // yesterday's start time and walked forward to the last slot before now. This
                    // produces a single report instead of one for each missed slot.
                    nextExecution = GetNextExecutionTime(schedule.ScheduledRun, (int)schedule.FrequencyHour);

                    // Occorre evitare che il servizio schedulazione non abbia girato per qualche giorno e si trovi i report schedulati non aggiornati
                    DateTime c = GetNextExecutionTime(nextExecution, (int)schedule.FrequencyHour);                    
                    if (c < now)
                    {
                        // E' passato già un giorno, occorre riportare la schedule a ieri e ricalcolare la prossima per non generare report doppi
                        passedDay = true;
                        schedule.ScheduledRun = now.Date.AddDays(-1);
                        schedule.ScheduledRun = schedule.ScheduledRun.AddSeconds(schedule.StartTime);

                        DateTime executionTime = schedule.ScheduledRun;
                        DateTime last = executionTime;
                        while (executionTime < now)
                        {
                            last = executionTime;
                            executionTime = GetNextExecutionTime(executionTime, (int)schedule.FrequencyHour);
                        }
                        schedule.ScheduledRun = last;
                    }
                }
                else if (schedule.ScheduledRun > now)
                {
                    // Verifica schedulazione precedente inizializzata erroneamente
                    nextExecution = schedule.ScheduledRun;
                    // A first run whose anchor lies in the future is cleared back to NullDateValue
                    // and is not logged. Since nextExecution is then later than now, the report is
                    // not run, and the saved schedule is initialized again on a later pass.
                    schedule.ScheduledRun = DBHelper.NullDateValue;
                    // E' stata sufficiente solo la correzione
                    logEntity = null;
                }

                // A report runs only when nextExecution is at or before now; otherwise no log row
                // is written. On a first run with a past anchor, nextExecution still holds
                // DBHelper.NullDateValue.
                if (DateTime.Compare(nextExecution, now) <= 0)
                {
                    schedule.LastExecution = now;
                    // In the normal case the run advances to nextExecution; first-run and
                    // missed-slot cases already set ScheduledRun above.
                    if (!isFirstRun && !passedDay)
                        schedule.ScheduledRun = nextExecution;
                    schedule.State = EntityState.Modified;
                    logEntity.State = EntityState.Added;
                    // Log
                    logEntity.ScheduleName = schedule.ScheduleName;
                    logEntity.LastExecutionTime = now;
                    logEntity.ScheduleState = ReportScheduleExecutionState.Ok;
                    logEntity.IdLog = GetNextCounter(db, "SysReportSchedulesLog");

                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("X-VisionSource", "VISION_JOB");

                    CoreEngine coreEngine = new CoreEngine();

                    // The superuser is matched case-insensitively; if none exists, the dereference
                    // below throws and the run is logged as an error.
                    UserEntity superUser = users.FirstOrDefault(a => a.UserName.ToLower() == "superuser");

                    // The superuser login comes before the engine is created and the menu item is
                    // read; the second login below switches to the schedule's owner before dynamic
                    // values are resolved and the report is executed.
                    coreEngine.Login(
                        superUser.IdTenant,
                        superUser.UserName,
                        superUser.CryptedPassword,
                        dbSource.DBSource, headers);

                    // Utilizzo l'engine del template schedulato
                    Pellarex.EstroAF.Engines.ReportEngineBase engine = Pellarex.EstroAF.Engines.Factory.EngineFactory.CreateReport(schedule.ReportItemName, null);

                    MenuItemConfig menuItem = AppConfigEngine.GetMenuItem(schedule.ReportItemName, UserContext.Current.User);

                    // Type.GetType returns null for a name it cannot resolve, so that case is
                    // turned into an exception carrying the qualified name.
                    Type entityType = Type.GetType(menuItem.EntityQualifiedName);
                    if (entityType == null)
                    {
                        Exception typeException = new Exception("Tipo entità non valido");
                        typeException.AddInfo("EntityQualifiedName", menuItem?.EntityQualifiedName ?? "");
                        throw typeException;
                    }
                    // Deserializzo la template salvata nella schedulazione
                    AbstractReportEntity templateEntity = SerializeHelper.DeserializeTemplate(entityType, schedule.TemplateXml) as AbstractReportEntity;

                    // The owner is matched case-insensitively; a missing owner aborts the run with
                    // an error in the log.
                    UserEntity user = users.FirstOrDefault(a => a.UserName.ToLower() == schedule.ReportUser.ToLower());

                    if (user == null)
                    {
                        throw new Exception("L'utente (" + (schedule.ReportUser ?? string.Empty) + ") che ha creato la schedulazione non esiste più nel sistema, la schedulazione non può essere lanciata.");

                    }
                    coreEngine.Login(
                        user.IdTenant,
                        user.UserName,
                        user.CryptedPassword,
                        dbSource.DBSource, headers);

                    // Qui avviene la magia dei parametri dinamici: reimposto i dinamici presenti in template.
                    ApplyDynamicValuesToEntity(templateEntity, templateEntity);

                    engine.SetEntity(templateEntity);

                    string fileName = schedule.ReportItemNameDescription;
                    Pellarex.EstroAF.ReportOuputType outputType = Pellarex.EstroAF.ReportOuputType.PdfFormat;
                    // PDF is the default; an unrecognized export type keeps PDF output but adds no
                    // extension. A description "Sales" with Excel export gives "Sales.xls".
                    switch (schedule.ScheduleExportType)
                    {
                        case ReportScheduleExportType.PDF:
                            outputType = Pellarex.EstroAF.ReportOuputType.PdfFormat;
                            fileName = fileName + ".pdf";
                            break;
                        case ReportScheduleExportType.Excel:
                            outputType = Pellarex.EstroAF.ReportOuputType.MsExcel;
                            fileName = fileName + ".xls";
                            break;
                        default:
                            break;
                    }

                    BinaryResultEntity result = engine.Execute(templateEntity, outputType);
                    // The one attachment built here is reused for every mail sent below.
                    var mailFile = new EMailFile(fileName, result);

                    switch (schedule.MailAddressType)
                    {
                        // A recipient list sends a single mail with all addresses in Bcc and no
                        // To; error messages from the send are joined one per line into the log
                        // reason.
                        case ReportScheduleSendMailType.ElencoDestinatari:
                            EMailEntity email = engine.ExecuteGetMail(schedule.TemplateMail);

                            email.SendWithoutTo = true;
                            email.Bcc = schedule.MailAddress;
                            email.AddAttachment(mailFile);

                            var coreEngineSendMail = coreEngine.SendEMail(email);

                            if (coreEngineSendMail.MessageList.HasErrors)
                            {
                                logEntity.ScheduleState = ReportScheduleExecutionState.Error;
                                logEntity.Reason = string.Join(
                                    Environment.NewLine,
                                    coreEngineSendMail.MessageList.Where(a => a.Type == MessageType.Error).Select(a => a.Text).ToArray());
                            }
                            break;
                        case ReportScheduleSendMailType.MailingList:
                            // A mailing list sends one mail per member; any collected error marks
                            // the whole run as failed. Other mail types send nothing and leave the
                            // log as Ok.
                            var emailErrors = ExecuteSendMailMailingList(schedule, db, coreEngine, engine, templateEntity, mailFile);

                            if (emailErrors.Count > 0)
                            {
                                logEntity.ScheduleState = ReportScheduleExecutionState.Error;
                                logEntity.Reason = string.Join(
                                   Environment.NewLine,
                                   emailErrors);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                    logEntity = null;
            }
            catch (Exception ex)
            {
                // Any exception in the run is logged with its full text, replacing the Ok state
                // set earlier.
                logEntity.ScheduleState = ReportScheduleExecutionState.Error;
                logEntity.Reason = ExceptionHelper.ToString(ex);
            }
            finally
            {
                // The log row is written only when it was not set to null, but the schedule is
                // passed to ExecuteUpdate every time, including disabled and not-yet-due
                // schedules.
                if (logEntity != null)
                    db.ExecuteUpdate(logEntity, "select * from SysReportSchedulesLog");

                db.ExecuteUpdate(schedule, "select * from SysReportSchedules");

            }

        }

        /// <param name="fromEntity">This childs are used to set values of properties decorated with DynamicDateAttribute</param>
        /// <param name="toEntity"></param>
        private void ApplyDynamicValuesToEntity(AbstractReportEntity fromEntity, AbstractReportEntity toEntity)
        {
            // Each dynamic entry whose property exists on the target gets a fresh value. Value
            // None takes the default from the property's DynamicDateAttribute, and any other value
            // is resolved from its DynamicDateValues choice. Unknown properties are skipped, and a
            // null list changes nothing. The source list is then assigned to the target.
            List<DynamicDateValue> dinamici = ((ITemplateEntity)fromEntity).TemplateDynamicValues;
            if (dinamici != null)
            {
                PropertyInfo ownerProperty = null;
                IFieldAccessor accessor = toEntity;
                foreach (DynamicDateValue dsvItem in dinamici)
                {
                    ownerProperty = ReflectionHelper.GetProperty(toEntity.GetType(), dsvItem.Property);
                    if (ownerProperty != null)
                    {
                        if (dsvItem.Value == DynamicDateValues.None)
                        {
                            // Inizializzo un valore dinamico custom con il valore di default specificato da DynamicDateAttribute
                            accessor.Properties[dsvItem.Property] = InitFromDynamicDateAttribute(ownerProperty);
                        }
                        else
                        {
                            // Inizializzo un valore dinamico, utilizzando l'enum di selezione del tipo dall'interfaccia utente
                            accessor.Properties[dsvItem.Property] = UserContextCore.Current.ResolveDynamicDate(dsvItem.Value);
                        }
                    }
                }

                ((ITemplateEntity)toEntity).TemplateDynamicValues = ((ITemplateEntity)fromEntity).TemplateDynamicValues;

            }
        }

        /// <summary>
        /// Falls back to the default value for the property's type when the property has no
        /// DynamicDateAttribute.
        /// </summary>
        private object InitFromDynamicDateAttribute(PropertyInfo propertyInfo)
        {
            if (propertyInfo != null)
            {
                DynamicDateAttribute attr = ReflectionHelper.GetAttribute<DynamicDateAttribute>(propertyInfo);
                if (attr != null)
                {
                    return UserContextCore.Current.ResolveDynamicDate(attr.DefaultValue);
                }
            }
            return DBHelper.GetDefaultValue(propertyInfo.PropertyType);
        }

        private List<String> ExecuteSendMailMailingList(ReportScheduleEntity schedule, DataDB db, CoreEngine coreEngine, Pellarex.EstroAF.Engines.ReportEngineBase engine, AbstractReportEntity templateEntity, EMailFile mailFile)
        {
            DataTable tableMailingList = new DataTable();
            // One row per member of the schedule's mailing list, with its IdAnagrafica and
            // TipoAnagrafica.
            db.ExecuteRead(tableMailingList, @"select stdmailinglistrighe.IdAnagrafica, stdmailinglist.TipoAnagrafica from stdmailinglist inner join stdmailinglistrighe on stdmailinglist.idmailinglist = stdmailinglistrighe.idmailinglist where stdmailinglist.idmailinglist = @IdMailingList",
            new DataParameter("@IdMailingList", DataType.Int, schedule.IdMailingList));

            // The template properties are looked up once; if the template lacks one of them, the
            // SetValue calls throw for every row, and each row is recorded as an error.
            PropertyInfo idAnagraficaTemplate = ReflectionHelper.GetProperty(templateEntity.GetType(), "IdAnagrafica");
            PropertyInfo tipologiaAnagraficaTemplate = ReflectionHelper.GetProperty(templateEntity.GetType(), "TipologiaAnagrafica");
            List<String> errors = new List<String>();
            String ragioneSociale = String.Empty;
            // Each member is handled in its own try block, so one failing recipient is recorded
            // and the others are still mailed.
            foreach (DataRow dataRow in tableMailingList.Rows)
            {
                try
                {
                    int idAnagrafica = dataRow.GetField<int>("IdAnagrafica");
                    short tipologiaAnagrafica = dataRow.GetField<short>("TipoAnagrafica");

                    String sql = @"SELECT [RagioneSociale] FROM [STDAnagrafiche] WHERE [IdAnagrafica] = @IdAnagrafica";
                    // The company name only labels error messages; a missing name becomes an empty
                    // string.
                    ragioneSociale = db.ExecuteScalar<String>(sql, new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica)) ?? String.Empty;

                    // associo l'anagrafica al template
                    idAnagraficaTemplate.SetValue(templateEntity, idAnagrafica);
                    // da specifiche la tipologia è sempre il contraente
                    tipologiaAnagraficaTemplate.SetValue(templateEntity, (int)TipologiaAnagrafica.CONTRAENTE);

                    // The entity is set again after the recipient properties change, so the mail
                    // built next uses this member's data.
                    engine.SetEntity(templateEntity);
                    // preparo la mail
                    EMailEntity email = engine.ExecuteGetMail(schedule.TemplateMail);
                    email.AddAttachment(mailFile);

                    // invio email dell'anagrafica.
                    var sendMailResult = coreEngine.SendEMail(email);
                    // Aggiungo ad l'elenco errori
                    if (sendMailResult.MessageList.HasErrors)
                    {
                        // aggiungo i messaggi di errore al risultato;
                        sendMailResult.MessageList.ToList().ForEach(a =>
                        {
                            // Every message of a failed send is recorded, prefixed with the
                            // member's name and id.
                            errors.Add($"{ragioneSociale} (id={idAnagrafica}): {a.Text}");
                        });
                    }
                }
                catch (Exception ex)
                {
                    errors.Add(ragioneSociale + " : " + ExceptionHelper.ToString(ex));
                }

            }
            return errors;
        }

        /// <summary>
        /// Builds an HTML body: a generic sentence when objectName is null or empty, otherwise one
        /// naming the object, followed by the exception text in a pre block. Run passes null, so it
        /// always gets the generic sentence.
        /// </summary>
        protected override string GetSystemMailBody(string objectName, int idTenant, string dbSource, Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(objectName))
            {
                sb.AppendLine($"L'esecuzione del Servizio Schedulazione Report è andato in errore.<br/><br/>");
            }
            else
            {
                sb.AppendLine($"L'esecuzione del Servizio Schedulazione Report '{objectName}' è andato in errore.<br/><br/>");
            }
            sb.AppendLine($"<pre>{ExceptionHelper.ToString(ex)}</pre>");
            return sb.ToString();
        }
    }
}
