/*
 * Gives card engines shared access to the configuration database, the tenant's template database,
 * tenant parameters and the tenant's SDP catalog XML. Every helper reads the tenant from the
 * current user context, so callers must run where that context is set. SaveSDPConfig validates a
 * catalog document and writes it to the tenant's SDP catalog file. It then creates or touches the
 * SDK catalog file and blocks until the extension watcher sets the handle registered before the
 * write.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Configurator
{
    public class CommonEngineBase : CardEngineBase
    {
        protected CommonEngineBase(string mItemName)
            : base(mItemName)
        {

        }

        protected DataDB GetDataDB()
        {
            // Builds a new DataDB from the connection string named AppConfig on every call.
            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
        }

        protected DataDB GetTemplateDataDB()
        {
            // Resolves the tenant's template source name through GetTemplateDBSource, then looks
            // up its server and credentials; the connection is always SQL Server.
            DatabaseInfo templateDb = AppConfig.GetDBSource(GetTemplateDBSource(), UserContextCore.Current.IdTenant);
            return DataDBFactory.DBCreate(DataDBType.SqlServer, templateDb.Server, templateDb.DatabaseName, templateDb.User, templateDb.Password);
        }

        protected string GetTemplateDBSource()
        {
            return AppConfig.GetParameter(UserContextCore.Current.IdTenant).TemplateDbSource;
        }

        protected string GetConfiguratorWorkingDBSource()
        {
            // Returns whatever was stored under this key in the user context: null when nothing
            // was stored, and the cast throws when a non-string value was stored.
            return (string)UserContext.Current.GetData("ConfiguratorWorkingDBSource");
        }

        protected string GetServerName()
        {
            // Resolves the local host through DNS to get the machine's host name.
            return Dns.GetHostEntry("LocalHost").HostName;
        }

        protected void CheckSecurityFlag()
        {
            // Only when security is disabled in the context is the stored tenant parameter
            // compared with it; if they differ, the context value is written back.
            if (!UserContextCore.Current.SecurityEnabled)
            {
                bool isMultiTenant = false;

                // Any tenant id other than 1 counts as multi-tenant.
                if (UserContextCore.Current.IdTenant != 1)
                {
                    isMultiTenant = true;
                }

                DataParameters isMultiTenantParameters = new DataParameters();
                isMultiTenantParameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
                ParameterEntity parameters = AppConfig.GetParameter(UserContextCore.Current.IdTenant);

                if (parameters.LeggeSicurezza != UserContextCore.Current.SecurityEnabled)
                {
                    DataDB dataDB = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("LeggeSicurezza", DataType.Boolean, UserContextCore.Current.SecurityEnabled));
                    dataParameters.Add(new DataParameter("IdParametri", DataType.Int, parameters.IdParametri));
                    dataParameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                    // The update is filtered by both parameter id and tenant, so only this
                    // tenant's Parametri row changes.
                    dataDB.ExecuteCommand("update Parametri set LeggeSicurezza = @LeggeSicurezza Where IdParametri = @IdParametri and IDTenant = @IDTenant", dataParameters);
                }
            }
        }

        protected XDocument GetSDPConfigXML()
        {
            string catalogFile = ExtensionPathHelper.GetSDPCatalogFile(UserContextCore.Current.IdTenant);

            // With no SDP catalog file for the tenant yet, the template catalog is returned and
            // nothing is written to disk here.
            if (!File.Exists(catalogFile))
            {
                return ExtensionPathHelper.GetTemplateCatalogFile();
            }
            else
            {
                // Whitespace is preserved so a later save keeps the file's existing layout.
                return XDocument.Load(catalogFile, LoadOptions.PreserveWhitespace);
            }
        }

        protected void SaveSDPConfig(XDocument xDoc)
        {
            //Validazione
            MemoryStream ms = new MemoryStream();
            xDoc.Save(ms);
            // The serialized document is validated by the extension watcher before anything
            // touches disk; any error skips the write and throws.
            var errors = ExtensionWatcher.Current.Validate(ms);

            if (errors.Count == 0)
            {
                // The manual-reset handle is registered before the files change; the method later
                // waits on it with no timeout, so it returns only once the watcher sets it.
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                ExtensionWatcher.Current.RegisterEventWaitHandler(ewh);

                DataDB dataDB = GetDataDB();
                xDoc.Save(ExtensionPathHelper.GetSDPCatalogFile(UserContextCore.Current.IdTenant));
                //Aggiorno la data di SDK in modo da triggerare il watcher
                string SDKCatalogFile = ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant);
                if (!File.Exists(SDKCatalogFile))
                {
                    // With no SDK catalog file one is created from the template; otherwise only
                    // its write time is bumped.
                    ExtensionPathHelper.GetTemplateCatalogFile().Save(SDKCatalogFile);
                }
                else
                {
                    File.SetLastWriteTimeUtc(SDKCatalogFile, DateTime.UtcNow);
                }

                // Blocks with no timeout until the registered handle is set.
                ewh.WaitOne();
                ewh.Dispose();
            }
            else
            {
                //Non dovremmo mai entrare qui....
                StringBuilder error = new StringBuilder();
                foreach (var singleError in errors)
                {
                    error.AppendLine(singleError.Text);
                }
                // All validation messages are joined one per line into a single exception.
                throw new Exception(error.ToString());
            }
        }
    }
}
