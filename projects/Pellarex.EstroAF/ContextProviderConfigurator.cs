/*
 * Logs a user into the configurator by building the thread's user context and filling it with the
 * flags and data the engine reads later. Create runs in a fixed order: it creates the context and
 * sets it as the thread principal, checks the user's credentials, and fills in client, database
 * and security data. Then, in order, it syncs the tenant's files, clears the user's record locks,
 * checks the license, compares versions, and loads extensions. Most outcomes are stored as context
 * flags rather than thrown, so the caller decides what to do with them. A private-cloud tenant
 * that does not exist yet returns early, with only the flags needed to generate it.
 */
using System;
using System.Configuration;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using Pellarex.EstroAF.License;
using Pellarex.EstroAF.Provider;
using Pellarex.EstroAF.Core;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Pellarex.EstroAF
{
    public class ContextProviderConfigurator : AbstractContextProvider
    {
        #region Create

        /// <summary>
        /// Using the Apply provider concept, this method is called by the UserContext, which is the
        /// thread identity manager, and his responsability is set the informations required by the
        /// engine like Application Date, server name, etc.
        /// </summary>
        /// <param name="loginParameters"></param>
        /// <returns></returns>
        public override UserContext Create(DataParameters loginParameters)
        {
            //create user context
            IUserContext result = CreateUserContext(loginParameters);

            //in case private cloud create new context and return right away
            if (result.IdTenant.ToString().Length > 5)
            {
                // A tenant id with more than five digits marks a private cloud. For example,
                // 123456 has six digits and is one, while the public tenant 1 has one digit and
                // never is.
                result.SetData(this, "IsPrivateCloud", true);
                if (!this.ExistsTenant(result.IdTenant))
                {
                    // An unknown private-cloud tenant skips the password check, license check and
                    // extension loading. IdDeployment is set to int.MinValue, and
                    // GeneratePrivateCloud is set to tell the caller that the tenant must be
                    // created first.
                    var userName = loginParameters["UserName"].Value.ToString();
                    result.SetData(this, "User", userName);
                    result.SetData(this, "IdDeployment", int.MinValue);
                    result.SetData(this, "IsConfigurator", true);
                    result.SetData(this, "InvalidLicenseException", string.Empty);
                    result.SetData(this, "GeneratePrivateCloud", true);
                    return result as UserContext;
                }                   
                
            }

            //verify user security
            UserEntity userEntity = this.VerifyUserSecurity(loginParameters);
            // VerifyUserSecurity throws a LoginException for any rejected login, so none of the
            // steps below run for a bad user, password or inactive tenant.
            result.SetData(this, "User", userEntity.UserName);

            //fill user context info
            this.FillUserContextInfo(result, loginParameters, userEntity);
            // Tenant 1 is treated as public elsewhere in this class, so only other tenants get
            // their extension folder and license file synced here.
            if (Convert.ToInt32(result.GetData("IdTenant")) != 1)
                this.UpdateCloudTenantInfo(result);

            //used to clear table SYSRecordLocks. It needs a DataDB instance
            DataDB db = DataDBFactory.DBCreate();

            //Clear user locks
            ClearSysRecordLocks(db, userEntity);

            // VerifyLicense catches InvalidLicenseException and stores its reason instead of
            // throwing, so login goes on and the caller inspects the flags.
            this.VerifyLicense(result);

            //Verify version
            bool updateAppConfig = VerifyAppConfigRelease(result);
            // The return value of VerifyAppConfigRelease feeds this call. When the AppConfig
            // database itself needs updating, HasToUpdateExtensions is forced to false.
            VerifyExtensionsVersions(result, updateAppConfig);

            // This runs after VerifyExtensionsVersions, so a ReleaseError from the extension
            // watcher can set HasToUpdateExtensions back to true.
            this.LoadExtensions(result);

            // Reuses the DataDB instance created for clearing locks.
            EnsureZalnoLio(db, result, userEntity);

            // The tenant's parameter row names a template database source. That name is resolved
            // for the tenant and stored as OverrideDBSource.
            ParameterEntity parameter = AppConfig.GetParameter(result.IdTenant);
            DatabaseInfo overrideDBSource = AppConfig.GetDBSource(parameter.TemplateDbSource, result.IdTenant);
            result.SetData("OverrideDBSource", overrideDBSource);
            // Unlike the other keys, AppTimeout is written through UserContext.Current, not
            // through result.
            UserContext.Current.SetData("AppTimeout", parameter.OperationTimeout);

            return result as UserContext;
        }

        /// <summary>
        /// Only records that the tenant has no 'ZalnoLio' row in DBSources; it never creates one.
        /// </summary>
        private void EnsureZalnoLio(DataDB db, IUserContext userContext, UserEntity userEntity)
        {
            #region Check ZalnoLio DBSource

            DataParameters parameters = new DataParameters()
            {
                new DataParameter("IDTenant", DataType.Int, userEntity.IdTenant)
            };

            var zalnoLioDbSource = db.ExecuteScalar<string>(@"
                select top 1 DBSource
                from DBSources
                where IDTenant = @IDTenant
                and DBSource = 'ZalnoLio'
            ", parameters);

            // A null or blank result sets HasToCreateZalnoLio. When the row exists, the key is
            // left unset rather than set to false.
            if (string.IsNullOrWhiteSpace(zalnoLioDbSource))
                userContext.SetData("HasToCreateZalnoLio", true);

            #endregion
        }

        /// <summary>
        /// Deletes every lock row held by this user name, so locks left over from an earlier
        /// session are released at each login.
        /// </summary>
        private static void ClearSysRecordLocks(DataDB db, UserEntity userEntity)
        {
            db.ExecuteCommand("delete from SysRecordLocks where UserName = @UserName",
                                new DataParameter("UserName", DataType.String, userEntity.UserName));
        }

        /// <summary>
        /// A tenant exists when AppConfig.GetTenant returns a non-null entity.
        /// </summary>
        private bool ExistsTenant(int idTenant)
        {
            var tenant = AppConfig.GetTenant(idTenant);
            return tenant != null;
        }

        /// <summary>
        /// A null path means the tenant has no extension folder yet. The folder is then created,
        /// seeded from tenant 1's folder minus CloudTenant, and given a license file holding the
        /// tenant's license text, or an empty file when that text is null.
        /// </summary>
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

                // The license file is rewritten only when the tenant has a recorded write time
                // that DateHelper.IsEqualHMS says differs from the file's write time.
                if (tenant.LastLicenseWriteUTC != DBHelper.NullDateValue && !DateHelper.IsEqualHMS(fileInfo.LastWriteTimeUtc, tenant.LastLicenseWriteUTC))
                {
                    if (File.Exists(filePath))
                        File.Delete(filePath);

                    File.WriteAllText(filePath, tenant.License ?? string.Empty);
                    // Stamping the file with the tenant's time makes the next login's comparison
                    // equal, so the file is not rewritten again until the stored license changes.
                    File.SetLastWriteTimeUtc(filePath, tenant.LastLicenseWriteUTC);
                }
            }
        }

        /// <summary>
        /// Verify user application license
        /// </summary>
        /// <param name="userContext"></param>
        private void VerifyLicense(IUserContext userContext)
        {
            try
            {
                //verify license
                LicenseEntry licEnt = LicenseReader.GetLicenseEntry();
                userContext.License = licEnt;
                string moduleinfo = LicenseReader.GetModuleInfo();
                userContext.SetData(this, "ModuleInfo", moduleinfo);
                userContext.SetData(this, "IdAttivazione", licEnt.IdAttivazione);

                string applicationRelease = VersionHelper.ReadApplicationRelease();

                //Version checks in case of Cloud or not. In case of ConfiguratorCloud it treat it like as private not public
                if (VersionHelper.CheckVersions(applicationRelease, licEnt.Version) != VersionEnum.Release)
                {
                    userContext.SetData("LicenseValid", true);
                    return;
                }
                else if (VersionHelper.IsBeta())
                {
                    userContext.SetData("LicenseValid", true);
                    return;
                }
                else
                {
                    // The first two version parts are joined and read as one number. For example,
                    // application 4.1.x gives 41 and license 4.2.x gives 42; 42 ≥ 41, so the
                    // license is valid. Tenant 1 always falls through to LicenseValid false here.
                    if (UserContextCore.Current.IdTenant != 1)
                    {
                        var appArray = applicationRelease.Split('.');
                        var appRelease = Convert.ToInt32(appArray[0] + appArray[1]);

                        var licArray = licEnt.Version.Split('.');
                        var licRelease = Convert.ToInt32(licArray[0] + licArray[1]);

                        if (licRelease >= appRelease)
                        {
                            userContext.SetData("LicenseValid", true);
                            return;
                        }
                    }

                    userContext.SetData("LicenseValid", false);
                }
            }
            catch (InvalidLicenseException ex)
            {
                // Only InvalidLicenseException is caught. Its reason is stored and LicenseValid is
                // left unset; any other exception reaches the caller of Create.
                userContext.SetData(this, "InvalidLicenseException", ex.Reson);
            }

        }

        private void LoadExtensions(IUserContext userContext)
        {
            // Deployment info is always read for the "Configurator" source, under the current
            // context's tenant.
            var databasesourceName = "Configurator";

            userContext.SetData("ConfiguratorWorkingDBSource", databasesourceName);
            var deploymentInfo = XmlDeploymentDAL.GetInfo(databasesourceName, UserContextCore.Current.IdTenant);
            UserContext.Current.SetData("IdDeployment", deploymentInfo.IdDeployment);

            MessageList catalogErrors = ExtensionWatcher.Current.Run(deploymentInfo.IdDeployment);

            if (catalogErrors.Count > 0)
            {
                // If any message is a ReleaseError, only the update flag is set. CatalogErrors is
                // stored only when none of the messages is a ReleaseError.
                if (catalogErrors.FirstOrDefault(a => a.Property == "ReleaseError") != null)
                    userContext.SetData("HasToUpdateExtensions", true);
                else
                    userContext.SetData("CatalogErrors", catalogErrors);
            }
        }

        private void FillUserContextInfo(IUserContext userContext, DataParameters loginParameters, UserEntity userEntity)
        {
            // The casts and lookups expect IdTenant, ClientName, DBSource and ApplicationDate to
            // be present with these types, or this method throws.
            int idTenant = (int)loginParameters["IdTenant"].Value;
            string clientName = loginParameters["ClientName"].Value.ToString();
            userContext.SetData(this, "Client", clientName);
            userContext.SetData(this, "DBSource", loginParameters["DBSource"].Value.ToString());
            userContext.SetData(this, "DataApp", (DateTime)loginParameters["ApplicationDate"].Value);
            userContext.SetData(this, "ServerName", Dns.GetHostEntry("LocalHost").HostName);
            userContext.SetData("IsConfigurator", true);

            // The two-factor keys are set only when the AppConfig database release is at least
            // 4.1.000. On older databases, TFAEnabled and MachineRequiresTFA stay unset.
            if (VersionHelper.Compare(VersionHelper.ReadAppConfigReleaseDatabase(), "4.1.000") >= 0)
            {
                var result = AppConfig.LoginRequiresTFA(idTenant, userEntity.UserName, clientName);
                userContext.SetData("TFAEnabled", result.TFAEnabled);
                userContext.SetData(this, "MachineRequiresTFA", result.MachineRequiresTFA);
            }

            userContext.DatabaseInfo = AppConfig.GetDBSource("AppConfig", idTenant);
            userContext.SetAreaSecurityList(this, AppConfig.GetUserAreaSecurity(userEntity.UserName));
            userContext.SetRights(this, AppConfig.GetUserSecurity(userEntity.UserName));
        }

        private UserEntity VerifyUserSecurity(DataParameters loginParameters)
        {
            // Checks run in this order: tenant active, user exists, configurator access, password.
            // The first failure throws its own LoginException type.
            var idTenant = (int)loginParameters["IdTenant"].Value;
            var userName = loginParameters["UserName"].Value.ToString();
            var password = loginParameters["Password"].Value.ToString();

            //Iff is not public
            if (idTenant != 1)
            {
                //Verify if tenant is active, if not, login fails
                if (!AppConfig.CheckIdTenantIsActive(idTenant))
                    throw LoginException.Create(LoginExceptionTypeEnum.TenantExpired);
            }

            //verify user
            UserEntity userEntity = AppConfig.GetUser(userName);

            if (userEntity == null)
                throw LoginException.Create(LoginExceptionTypeEnum.AuthConfigurator);

            // SuperUser, compared case-insensitively, gets in even when AllowConfiguratorAccess is
            // false.
            if (userEntity.UserName.ToLower() != ("SuperUser").ToLower() && userEntity.AllowConfiguratorAccess == false)
                throw LoginException.Create(LoginExceptionTypeEnum.AuthNotPermitted);

            // The supplied password is passed through Base64Helper.Encrypt and compared with the
            // stored CryptedPassword. A mismatch raises the same exception type as an unknown
            // user.
            if (!userEntity.CryptedPassword.Equals(Base64Helper.Encrypt(password)))
                throw LoginException.Create(LoginExceptionTypeEnum.AuthConfigurator);

            return userEntity;
        }

        private static bool VerifyAppConfigRelease(IUserContext userContext)
        {
            string appReleaseNumber = VersionHelper.ReadApplicationRelease();
            string releaseDb = VersionHelper.ReadAppConfigReleaseDatabase();

            // UpdateAppConfig is true only when CheckVersions, called with false as its third
            // argument, reports Release for the application release against the database release.
            bool updateAppConfig = VersionHelper.CheckVersions(appReleaseNumber, releaseDb, false) == VersionEnum.Release;
            userContext.SetData("UpdateAppConfig", updateAppConfig);

            return updateAppConfig;
        }

        private static void VerifyExtensionsVersions(IUserContext userContext, bool updateAppConfig)
        {
            //.000 = release
            var appReleaseNumber = VersionHelper.GetMajorAndMinor(VersionHelper.ReadApplicationRelease());
            // The revision is replaced with .000, so only major and minor take part in the
            // comparison below.
            appReleaseNumber += ".000"; //revision release (ignore)

            string sdkReleaseNumber = ExtensionPathHelper.GetSDKConfigVersion(userContext.IdTenant);
            string sdpReleaseNumber = ExtensionPathHelper.GetSDPConfigVersion(userContext.IdTenant);
            // A missing SDK or SDP version defaults to the application release, so an absent
            // config counts as matching.
            sdkReleaseNumber = sdkReleaseNumber ?? appReleaseNumber;
            sdpReleaseNumber = sdpReleaseNumber ?? appReleaseNumber;

            string oldReleaseNumber = string.Empty;
            // Only on the 2.5 release, any non-blank OLD config version forces an extension
            // update.
            if (appReleaseNumber == "2.5.000")
                oldReleaseNumber = ExtensionPathHelper.GetOLDConfigVersion(userContext.IdTenant);

            bool extensionsHasToBeUpdated = false;

            if (!string.IsNullOrWhiteSpace(oldReleaseNumber))
                extensionsHasToBeUpdated = true;

            // Extensions need updating when either the SDK or the SDP version differs from the
            // application release, or when the OLD config version forced it.
            bool compareResult = (appReleaseNumber != sdkReleaseNumber || appReleaseNumber != sdpReleaseNumber) || extensionsHasToBeUpdated;
            if (!updateAppConfig)
            {
                userContext.SetData("HasToUpdateExtensions", compareResult);
            }
            else
            {
                userContext.SetData("HasToUpdateExtensions", false);
            }
        }

        private IUserContext CreateUserContext(DataParameters loginParameters)
        {
            var idTenant = (int)loginParameters["IdTenant"].Value;
            var userName = loginParameters["UserName"].Value.ToString();

            IUserContext result = base.CreateNewInstance();

            // The principal is set before any other step, so later code that reads the current
            // context sees this instance. The cast throws if the new instance does not implement
            // IPrincipal.
            Thread.CurrentPrincipal = (IPrincipal)result;

            result.SetData(this, "IdTenant", idTenant);

            return result;
        }

        #endregion
    }
}
