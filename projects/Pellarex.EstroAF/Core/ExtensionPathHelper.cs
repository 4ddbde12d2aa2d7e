/*
 * Resolves where each tenant's extension files live and reads version information from the XML
 * configuration files stored there. Every path starts from the ExtensionPath application setting:
 * tenant 1 uses that folder directly, and any other tenant uses a CloudTenant\Tenant_<id>
 * subfolder of it. Most other methods call GetPath and build on its result. It throws for tenant 1
 * when the setting is absent, but returns null for other tenants when the setting or the folder is
 * missing. The version readers load a file only if it exists and read the Version attribute of its
 * Root element.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    public static class ExtensionPathHelper
    {
        /// <summary>
        /// Relative part appended to ExtensionPath for tenants other than 1; the numeric id is
        /// concatenated, so tenant 5 maps to &lt;ExtensionPath&gt;\CloudTenant\Tenant_5.
        /// </summary>
        private static string TENANT_DIRECTORY = @"CloudTenant\Tenant_";
        public static string SDK_FILENAME = "SDKConfig.xml";
        public static string SDP_FILENAME = "SDPConfig.xml";

        /// <summary>
        /// Gives &lt;tenant path&gt;\Packages\&lt;packageName&gt;\Config.xml without checking that
        /// the file exists.
        /// </summary>
        public static string GetPackageFileConfigPath(int idTenant, string packageName)
        {
            return Path.Combine(Path.Combine(GetPath(idTenant), "Packages", packageName), "Config.xml");
        }

        public static string GetPackageConfigVersion(int idTenant, string packageName)
        {
            return GetPackageConfigVersion(GetPackageFileConfigPath(idTenant, packageName));
        }

        /// <summary>
        /// Falls back to "2.4.000" when the package has no Config.xml, whereas the SDK, SDP and old
        /// config readers return null for a missing file.
        /// </summary>
        public static string GetPackageConfigVersion(string packageConfigPath)
        {
            if (File.Exists(packageConfigPath))
            {
                XDocument doc = XDocument.Load(packageConfigPath);
                return ReadRootVersionAttribute(doc);
            }

            return "2.4.000";
        }

        /// <summary>
        /// estrae la configurazione web Estro  Web
        /// </summary>
        /// <remarks>
        /// la path è recuperata dalla configurazione della web
        /// </remarks>
        /// <returns></returns>
        public static string GetPath(int idTenant)
        {
            // Tenant 1 returns the setting as is, without checking the folder; if the setting is
            // absent it falls through to the NotSupportedException below, which only tenant 1 can
            // reach.
            if (idTenant == 1)
            {
                if (System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"] != null)
                {
                    return System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"];
                }
            }
            else
            {
                if (System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"] != null)
                {
                    // For other tenants the composed folder must exist on disk; when it does not,
                    // callers receive null rather than an exception.
                    string s = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"], TENANT_DIRECTORY + idTenant.ToString());

                    if (Directory.Exists(s))
                    {
                        return s;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            throw new NotSupportedException("Estensioni non trovate");
        }

        /// <summary>
        /// Builds the same path as GetPath without any existence check, so it can name a tenant
        /// folder that does not exist yet; here a missing setting throws for every tenant.
        /// </summary>
        public static string ComposeExtensionTenantPath(int idTenant)
        {

            if (idTenant == 1)
            {
                if (System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"] != null)
                {
                    return System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"];
                }
            }
            else
            {
                if (System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"] != null)
                {
                    return Path.Combine(System.Configuration.ConfigurationManager.AppSettings["ExtensionPath"], TENANT_DIRECTORY + idTenant.ToString());
                }
            }

            throw new NotSupportedException("Estensioni non trovate");
        }

        /// <summary>
        /// Returns DBHelper.NullDateValue when the tenant path resolves to null or SDKConfig.xml is
        /// absent; otherwise returns the file's local last-write time.
        /// </summary>
        public static DateTime GetSDKLastWriteDate(int idTenant)
        {

            string extensionPath = GetPath(idTenant);
            if (extensionPath == null)
            {
                return DBHelper.NullDateValue;
            }
            FileInfo fileInfo = new FileInfo(GetSDKCatalogFile(extensionPath));

            if (!fileInfo.Exists)
            {
                return DBHelper.NullDateValue;
            }

            return fileInfo.LastWriteTime;
        }

        public static DateTime GetSDPLastWriteDate(int idTenant)
        {

            string extensionPath = GetPath(idTenant);
            if (extensionPath == null)
            {
                return DBHelper.NullDateValue;
            }
            FileInfo fileInfo = new FileInfo(Path.Combine(extensionPath, SDP_FILENAME));

            if (!fileInfo.Exists)
            {
                return DBHelper.NullDateValue;
            }

            return fileInfo.LastWriteTime;
        }

        public static String GetSDKCatalogFile(String extensionPath)
        {
            return Path.Combine(extensionPath, SDK_FILENAME);
        }

        public static String GetSDKCatalogFile(int idTenant)
        {
            return Path.Combine(GetPath(idTenant), SDK_FILENAME);
        }

        public static String GetSDPCatalogFile(int idTenant)
        {
            return Path.Combine(GetPath(idTenant), SDP_FILENAME);
        }

        public static String GetOldConfigFile(int idTenant)
        {
            return Path.Combine(GetPath(idTenant), "Config.xml");
        }

        public static XDocument GetTemplateCatalogFile()
        {
            // Builds a new empty catalog document whose Root carries the schema location from
            // GetSchemaFile and Version 4.1.000.
            string configVersion = "4.1.000";

            return XDocument.Parse(@"<?xml version=""1.0"" encoding=""utf-8""?>
<Root xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:noNamespaceSchemaLocation=""" + GetSchemaFile() + @""" Version=""" + configVersion + @""" />");
        }

        public static string GetSchemaFile()
        {
            // The schema is looked up under the folder in the SearchEstroDllPath setting, not in
            // the extension folder.
            return Path.Combine(System.Configuration.ConfigurationManager.AppSettings["SearchEstroDllPath"], "Config.xsd");
        }

        public static String GetTenantLicense(int idTenant)
        {
            var path = GetPath(idTenant);
            return Path.Combine(path, "License.xml");
        }

        /// <summary>
        /// recupera la versione del file SDKConfig dalla path SDK
        /// </summary>
        /// <returns></returns>
        public static string GetSDKConfigVersion(int idTenant)
        {
            // Reads SDKConfig.xml from the resolved tenant path; null means the file is absent.
            string filePath = GetSDKCatalogFile(idTenant);

            if (File.Exists(filePath))
            {
                XDocument doc = XDocument.Load(filePath);
                return ReadRootVersionAttribute(doc);
            }

            return null;

        }

        public static string GetOLDConfigVersion(int idTenant)
        {
            string filePath = GetOldConfigFile(idTenant);

            if (File.Exists(filePath))
            {
                XDocument doc = XDocument.Load(filePath);
                return ReadRootVersionAttribute(doc);
            }

            return null;
        }

        public static string GetSDPConfigVersion(int idTenant)
        {
            string filePath = GetSDPCatalogFile(idTenant);

            if (File.Exists(filePath))
            {
                XDocument doc = XDocument.Load(filePath);
                return ReadRootVersionAttribute(doc);
            }

            return null;
        }

        #region private

        /// <summary>
        /// Shared by every version reader: selects the document element named Root through the
        /// absolute XPath /Root and reads its Version attribute as a string.
        /// </summary>
        private static string ReadRootVersionAttribute(XDocument sdkConfig)
        {
            return sdkConfig.XPathSelectElement(@"/Root").GetAttributeValue<String>("Version");
        }

        #endregion
    }
}
