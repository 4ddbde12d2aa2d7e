/*
 * Logs in a scheduled job without a password check and builds its user context, much like the
 * configurator login but with empty rights and area security. Before any work, Create waits for a
 * database-held job login slot, and a finally block always clears that slot afterward. License
 * failures are recorded as an InvalidLicense flag instead of being thrown. Private-cloud tenants
 * have their extension folder and license file synced first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Pellarex.EstroAF.License;
using Pellarex.EstroAF.Provider;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class ContextProviderJob : AbstractContextProvider
    {
        #region Class JobAccess

        /// <summary>
        /// Maps the CanLogin column returned by the SchJobLoginCheck stored procedure.
        /// </summary>
        private class JobAccess
        {
            [Column("CanLogin")]
            public bool CanLogin { get; set; }
        }

        #endregion

        #region Properties

        public static string JOB_USER
        {
            get { return "JobUser"; }
        }
        public static string JOB_CRYPTED_PWD
        {
            get { return Base64Helper.Encrypt("<job-user-password>"); }
        }

        #endregion

        #region Create

        public override UserContext Create(DataParameters loginParameters)
        {
            try
            {
                // The login slot is acquired before any context is built. The finally block
                // releases it whether Create returns or throws.
                this.AcquireJobLoginRight();

                //create user context
                IUserContext result = this.CreateUserContext(loginParameters);

                //fill user context info
                this.FillUserContextInfo(result, loginParameters);
                if (Convert.ToInt32(result.GetData("IdTenant")) != 1)
                    this.UpdateCloudTenantInfo(result);

                // Neither call throws on a license or catalog problem; the outcome is left in
                // context flags for the job runner.
                this.VerifyLicense(result);
                this.LoadExtensions(result);

                ParameterEntity parameter = AppConfig.GetParameter(result.IdTenant);
                DatabaseInfo overrideDBSource = AppConfig.GetDBSource(parameter.TemplateDbSource, result.IdTenant);
                result.SetData("OverrideDBSource", overrideDBSource);
                UserContext.Current.SetData("AppTimeout", parameter.OperationTimeout);

                return result as UserContext;
            }
            finally
            {
                // Clears the slot even after an exception, and RemoveJobLoginRight discards its
                // own errors, so the original exception is the one that propagates.
                this.RemoveJobLoginRight();
            }

        }

        private void AcquireJobLoginRight()
        {
            Random r = new Random();
            // A random delay of 0–999 ms spreads out jobs that start at the same moment before
            // they query the slot.
            Thread.Sleep(r.Next(0, 1000));

            // The current UTC time, passed through ClassExtensions.ToIt, is sent as the date
            // parameter; it is refreshed on every retry.
            DataParameters pars = new DataParameters(new DataParameter("date", DataType.Date, ClassExtensions.ToIt(DateTime.UtcNow)));
            var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            var jobAccess = db.ExecuteStoredProc<JobAccess>("SchJobLoginCheck", pars);
            if (!jobAccess.CanLogin)
            {
                var start = DateTime.Now;
                Thread.Sleep(5 * 1000);

                // Retries come every 5 s until 5 minutes have passed since the first wait, which
                // is roughly 60 checks. If CanLogin never turns true, the method still returns
                // normally and login goes on.
                while ((DateTime.Now - start).TotalMinutes < 5.0)
                {
                    pars["date"].Value = ClassExtensions.ToIt(DateTime.UtcNow);
                    jobAccess = db.ExecuteStoredProc<JobAccess>("SchJobLoginCheck", pars);
                    if (!jobAccess.CanLogin)
                        Thread.Sleep(5 * 1000);
                    else break;
                }
            }
        }

        private void RemoveJobLoginRight()
        {
            try
            {
                var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                // Resets JobAccess on the single row with IDJobLogin 1, which frees the slot for
                // the next job.
                db.ExecuteCommand("UPDATE [SCHJobLogin] SET [JobAccess] = 0 WHERE [IDJobLogin] = 1");
            }
            catch (Exception)
            { }
        }

        private void UpdateCloudTenantInfo(IUserContext userContext)
        {
            int idTenant = userContext.IdTenant;
            var tenant = AppConfig.GetTenant(userContext.IdTenant);

            var path = ExtensionPathHelper.GetPath(idTenant);

            if (path == null)
            {
                path = ExtensionPathHelper.ComposeExtensionTenantPath(idTenant);

                var directorySecurity = new DirectorySecurity(ConfigurationManager.AppSettings["ExtensionPath"], AccessControlSections.Owner);
                Directory.CreateDirectory(path);
                var cloudTenantPath = ExtensionPathHelper.ComposeExtensionTenantPath(1);
                var exclusions = new List<string>();
                exclusions.Add("CloudTenant");

                SetupHelper.FolderCopy(cloudTenantPath, path, exclusions);

                File.WriteAllText(ExtensionPathHelper.GetTenantLicense(idTenant), tenant.License ?? string.Empty);
            }
            else
            {
                var filePath = ExtensionPathHelper.GetTenantLicense(idTenant);
                FileInfo fileInfo = new FileInfo(filePath);

                // Here the license file is rewritten whenever its write time is not later than the
                // tenant's stored time. A missing file reports the earliest possible file time, so
                // it is always written, and the file's time is not set to match the tenant's.
                if (DateTime.Compare(fileInfo.LastWriteTimeUtc, tenant.LastLicenseWriteUTC) <= 0)
                {
                    if (File.Exists(filePath))
                        File.Delete(filePath);

                    File.WriteAllText(filePath, tenant.License ?? string.Empty);
                }
            }
        }

        private void VerifyLicense(IUserContext userContext)
        {
            LicenseEntry licEnt = null;

            try
            {
                //verify license
                licEnt = LicenseReader.GetLicenseEntry();
                VersionHelper.CheckLicenseVersion(licEnt);
            }
            catch (Exception)
            {
                // Any failure while reading the license or checking its version sets
                // InvalidLicense to 1 and leaves License unset.
                userContext.SetData("InvalidLicense", 1);
                return;
            }

            // An expired license is flagged the same way and gets no module info.
            if (licEnt.Expired)
            {
                userContext.SetData("InvalidLicense", 1);
                return;
            }

            userContext.License = licEnt;
            string moduleinfo = LicenseReader.GetModuleInfo();
            userContext.SetData(this, "ModuleInfo", moduleinfo);
            userContext.SetData(this, "IdAttivazione", licEnt.IdAttivazione);
        }

        private void LoadExtensions(IUserContext userContext)
        {
            var databasesourceName = "Configurator";

            userContext.SetData("ConfiguratorWorkingDBSource", databasesourceName);
            var deploymentInfo = XmlDeploymentDAL.GetInfo(databasesourceName, UserContextCore.Current.IdTenant);
            UserContext.Current.SetData("IdDeployment", deploymentInfo.IdDeployment);

            MessageList catalogErrors = ExtensionWatcher.Current.Run(deploymentInfo.IdDeployment);

            // A ReleaseError sets only the update flag; otherwise all messages are stored as
            // CatalogErrors.
            if (catalogErrors.Count > 0)
            {
                if (catalogErrors.FirstOrDefault(a => a.Property == "ReleaseError") != null)
                    userContext.SetData("HasToUpdateExtensions", true);
                else
                    userContext.SetData("CatalogErrors", catalogErrors);
            }
        }

        private void FillUserContextInfo(IUserContext userContext, DataParameters loginParameters)
        {
            int idTenant = (int)loginParameters["IdTenant"].Value;
            userContext.SetData(this, "Client", loginParameters["ClientName"].Value.ToString());
            userContext.SetData(this, "DBSource", loginParameters["DBSource"].Value.ToString());
            userContext.SetData(this, "DataApp", (DateTime)loginParameters["ApplicationDate"].Value);
            userContext.SetData(this, "ServerName", Dns.GetHostEntry("LocalHost").HostName);
            userContext.SetData("IsConfigurator", true);

            userContext.DatabaseInfo = AppConfig.GetDBSource("AppConfig", idTenant);
            // Jobs get an empty area-security list and empty rights instead of any user's
            // security.
            userContext.SetAreaSecurityList(this, new List<AreaSecurity>());
            userContext.SetRights(this, new Rights());

            // Same rule as the configurator login: a tenant id with more than five digits, such as
            // 123456, marks a private cloud.
            if (idTenant.ToString().Length > 5)//is cloud
            {
                userContext.SetData(this, "IsPrivateCloud", true);
            }
        }

        private IUserContext CreateUserContext(DataParameters loginParameters)
        {
            var idTenant = (int)loginParameters["IdTenant"].Value;
            var userName = loginParameters["UserName"].Value.ToString();

            IUserContext result = base.CreateNewInstance();

            Thread.CurrentPrincipal = (IPrincipal)result;

            // Unlike the configurator login, the user name from the login parameters is stored
            // here directly, since no user lookup takes place.
            result.SetData(this, "User", userName);
            result.SetData(this, "IdTenant", idTenant);

            return result;
        }

        #endregion
    }
}
