/*
 * Shared helpers for SDP engines: duplicate menu item checks, mapping database column types to
 * definition and control type names, and conversion between stored XML values and the
 * ControlFormatInfo and ControlAttribute enums. They also build binding expressions, save report
 * files and ensure root-level XML nodes exist. Column types come from the template database schema
 * and are cached per table in mSchemaCache for the life of the engine, so FindColumnDefinitionType
 * and FindControlType query each table once. Most helpers read the tenant from the current user
 * context.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class SDPCommonEngineBase : CommonEngineBase
    {

        protected SDPCommonEngineBase(string mItemName)
            : base(mItemName)
        {
        }

        /// <summary>
        /// Keyed by the exact table string passed in; entries are never refreshed, so schema
        /// changes after the first lookup are not seen by this engine instance.
        /// </summary>
        protected Dictionary<string, List<DataColumn>> mSchemaCache = new Dictionary<string, List<DataColumn>>();

        protected void CheckExistingMenuItem(string item, MessageList messageList)
        {
            // Uses the factory's parameterless overload, not the AppConfig or template connection.
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            dt.Clear();
            // Single quotes are doubled before the name goes into the literal; a null item
            // searches for an empty name.
            dataDB.ExecuteRead(dt, string.Format(@"select Item from dbo.MenuItems where Item = '{0}'", (item ?? string.Empty).Replace("'", "''")));
            // Both checks always run, so a name present in the MenuItems table and in the
            // deployment XML gets two errors.
            if (dt.Rows.Count != 0)
            {
                messageList.Add(new MessageItem(
                                            "Tra le voci di menu preconfigurate ne esiste già una denominata \"{0}\", inserire un nuovo valore !", -1,
                                            "Item", MessageType.Error, new[] { item }));
            }
            if (XmlDeploymentDAL.GetMenuItem(item) != null)
            {
                messageList.Add(new MessageItem(
                                            "Tra le nuove voci di menu ne esiste già una denominata \"{0}\", inserire un nuovo valore !", -1,
                                            "Item", MessageType.Error, new[] { item }));
            }
        }

        protected void CheckSDPNode(XElement nodeToCheck)
        {
            if (nodeToCheck != null)
            {
                // A null node passes; a node without SDP set to true, including one with no SDP
                // attribute, is rejected.
                if (!XDocumentHelper.GetOptionalAttributeValue<bool>(nodeToCheck, "SDP", false))
                {
                    throw new NotSupportedException("Item gestito con SDK");
                }
            }
        }

        protected string FindColumnDefinitionType(string table, string field, string viewName)
        {
            DataType dataType = FindDataType(table, field);

            // Strings and ints with a view name become CodeDefinition; the other types map one to
            // one, and any type outside these six throws.
            switch (dataType)
            {
                case DataType.String:
                    if (string.IsNullOrWhiteSpace(viewName))
                        return "TextDefinition";
                    else
                        return "CodeDefinition";
                case DataType.Date:
                    return "DateDefinition";
                case DataType.Boolean:
                    return "BooleanDefinition";
                case DataType.Int:
                    if (string.IsNullOrWhiteSpace(viewName))
                        return "IntegerDefinition";
                    else
                        return "CodeDefinition";
                case DataType.Double:
                    return "DoubleDefinition";
                case DataType.Decimal:
                    return "DecimalDefinition";
                default:
                    throw new NotSupportedException();
            }
        }

        protected string FindControlType(string table, string field, string viewName)
        {
            DataType dataType = FindDataType(table, field);

            // Same mapping as FindColumnDefinitionType in control names: a string gives ESText
            // without a view name and ESCode with one.
            switch (dataType)
            {
                case DataType.String:
                    if (string.IsNullOrWhiteSpace(viewName))
                        return "ESText";
                    else
                        return "ESCode";
                case DataType.Date:
                    return "ESDate";
                case DataType.Boolean:
                    return "ESCheckBox";
                case DataType.Int:
                    if (string.IsNullOrWhiteSpace(viewName))
                        return "ESInteger";
                    else
                        return "ESCode";
                case DataType.Double:
                    return "ESDouble";
                case DataType.Decimal:
                    return "ESDecimal";
                default:
                    throw new NotSupportedException();
            }
        }

        protected DataType FindDataType(string table, string fieldName)
        {
            List<DataColumn> fields = null;

            // A table missing from the cache is loaded once from the template database and stored.
            if (mSchemaCache.ContainsKey(table))
            {
                fields = mSchemaCache[table];
            }

            if (fields == null)
            {
                fields = GetTemplateDataDB().GetSchemaColumns(table);
                mSchemaCache.Add(table, fields);
            }

            // Field names are compared after lower-casing both sides; an unknown field throws
            // naming the field and the table.
            DataColumn field = fields.FirstOrDefault(a => a.ColumnName.ToLower() == fieldName.ToLower());
            if (field == null)
            {
                throw new Exception(string.Format("il campo {0} non esiste nella tabella {1}", fieldName, table));
            }
            // The column's .NET type is converted to the framework DataType by DBHelper.
            return DBHelper.GetDbColumnType(field.DataType);
        }

        protected ControlAttribute TranslateIsRequired(bool isRequired)
        {
            if (isRequired)
                return ControlAttribute.Required;

            return ControlAttribute.Normal;
        }

        protected string TranslateGroups(XmlMenuItemEntity menuItem)
        {
            return TranslateGroups(menuItem.XmlGroups);
        }

        protected string TranslateGroups(string xmlGroups)
        {
            // When the given XML has the same length as the XML for all groups, it is treated as
            // covering every group and an empty string is returned; null counts as length 0.
            string allGroups = ExtensionWatcher.Current.CreateXmlGroups(string.Empty) ?? string.Empty;
            if (allGroups.Length == (xmlGroups ?? string.Empty).Length)
            {
                return "";
            }
            // Otherwise the values of all G elements are joined with commas, e.g. two G elements A
            // and B give A,B; malformed XML makes Parse throw.
            XDocument xDocGroups = XDocument.Parse(xmlGroups);
            var elements = xDocGroups.XPathSelectElements("//G");
            return string.Join(",", elements.Select(a => a.Value.ToString()));
        }

        protected string CreateBindingExpression(string field, string slaveName, bool useExtensions = true)
        {
            // With a slave name and extensions the result is Entity.<slave>.Extensions[field];
            // without a slave, Entity.Extensions[field]; with useExtensions false the field is
            // bound as a direct property and slaveName is ignored.
            if (!string.IsNullOrWhiteSpace(slaveName) & useExtensions)
                return "{Binding Entity." + slaveName + ".Extensions[" + field + "]}";
            else if (useExtensions)
                return "{Binding Entity.Extensions[" + field + "]}";
            else
                return "{Binding Entity." + field + "}";
        }


        protected DataDB GetTemplateDataDB(string dbSources)
        {
            string dbSource = string.Empty;
            // A source list uses its first entry, e.g. "DB1, DB2" gives DB1; an empty list or
            // Tutte falls back to the tenant's template source.
            if (!string.IsNullOrEmpty(dbSources) && dbSources != "Tutte")
            {
                dbSource = dbSources.Split(',')[0].Trim();
            }
            else
            {
                dbSource = AppConfig.GetParameter(UserContextCore.Current.IdTenant).TemplateDbSource;
            }
            DatabaseInfo templateDb = AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant);
            return DataDBFactory.DBCreate(DataDBType.SqlServer, templateDb.Server, templateDb.DatabaseName, templateDb.User, templateDb.Password);
        }

        protected string GetFormatInfoName(ControlFormatInfo controlFormatInfo)
        {
            // Only the three numeric formats have names here; Standard and the multi-line text
            // formats give an empty string.
            switch (controlFormatInfo)
            {
                case ControlFormatInfo.Quantita:
                    return "Quantita";
                case ControlFormatInfo.Percentuale:
                    return "Percentuale";
                case ControlFormatInfo.Valuta:
                    return "Valuta";
                default:
                    return string.Empty;
            }
        }

        protected ControlAttribute GetControlState(XmlUIExtensionsControlsEntity relatedControl)
        {
            if (relatedControl.IsRequired)
                return ControlAttribute.Required;
            else
                return ControlAttribute.Normal;
        }

        protected ControlFormatInfo GetControlFormatInfo(string formatInfoName)
        {
            // Unknown or null names default to Standard.
            switch (formatInfoName)
            {
                case "Standard":
                    return ControlFormatInfo.Standard;
                case "Valuta":
                    return ControlFormatInfo.Valuta;
                case "Quantita":
                    return ControlFormatInfo.Quantita;
                case "Percentuale":
                    return ControlFormatInfo.Percentuale;
                case "Testo3Righe":
                    return ControlFormatInfo.Testo3Righe;
                case "Testo5Righe":
                    return ControlFormatInfo.Testo5Righe;
                case "Testo8Righe":
                    return ControlFormatInfo.Testo8Righe;
                default:
                    return ControlFormatInfo.Standard;
            }
        }

        protected ControlFormatInfo GetControlFormatInfo(XmlUIExtensionsControlsEntity relatedControl)
        {
            // For ESText the format is derived from Rows, with unsupported counts giving Standard;
            // other control types keep their stored FormatInfo.
            if (relatedControl.ControlType == "ESText")
            {
                switch (relatedControl.Rows)
                {
                    case 3:
                        return ControlFormatInfo.Testo3Righe;
                    case 5:
                        return ControlFormatInfo.Testo5Righe;
                    case 8:
                        return ControlFormatInfo.Testo8Righe;
                    default:
                        return ControlFormatInfo.Standard;
                }
            }
            else
            {
                return relatedControl.FormatInfo;
            }
        }

        protected bool GetRequired(ControlAttribute controlAttribute)
        {
            if (controlAttribute == ControlAttribute.Required)
                return true;
            else
                return false;
        }

        protected void DeleteItemTimeOut(XDocument xDoc, string itemName)
        {
            // At most the first Timeout with a matching ItemName is removed; no match is not an
            // error.
            var xElements = xDoc.XPathSelectElements("//ItemsTimeout/Timeout").Where(e => (string)e.Attribute("ItemName") == itemName);
            var xElement = xElements.FirstOrDefault();

            if (xElement != null)
            {
                xElement.Remove();
            }
        }

        /// <summary>
        /// Acts only when both paths are set and differ ignoring case; the file at reportFilePath
        /// is then deleted if a buffer was given, the target folder is created if missing, and the
        /// buffer is written to reportFilePath.
        /// </summary>
        protected void SaveReportFile(string clientFilePath, BinaryResultEntity fileBuffer, string reportParentFolder, string reportFilePath, ReportViewerType viewerType)
        {
            //Cancello il precedente reportFile
            if (!string.IsNullOrWhiteSpace(clientFilePath) && !string.IsNullOrWhiteSpace(reportFilePath) && reportFilePath.ToLower() != clientFilePath.ToLower())
            {
                //Cancello il precedente
                if (fileBuffer != null)
                {
                    if (File.Exists(reportFilePath))
                        File.Delete(reportFilePath);
                }

                //Creo il percorso se non esiste
                var newRptPath = Path.Combine(GetReportsPath(viewerType), reportParentFolder);
                string applicationPath = GetReportsPath(viewerType);
                if (!Directory.Exists(newRptPath))
                {
                    // The new folder gets a security descriptor built from the owner section of
                    // the reports root.
                    DirectorySecurity dSecurity = new DirectorySecurity(applicationPath, System.Security.AccessControl.AccessControlSections.Owner);
                    Directory.CreateDirectory(newRptPath, dSecurity);
                }

                if (fileBuffer != null)
                {
                    SerializeHelper.BinaryToFile(fileBuffer.Bytes, reportFilePath);
                }
            }
        }

        protected string GetReportsPath(ReportViewerType viewerType)
        {
            // Viewer type DE uses xRptUser and every other type RptUser, both under the tenant's
            // extension path.
            string reportFolderName = viewerType == ReportViewerType.DE ? "xRptUser" : "RptUser";
            return Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), reportFolderName);
        }

        protected XElement SafeGetRootChild(string name, XDocument xDoc)
        {
            // The child is looked up directly under Root and a new empty one is appended when
            // missing, so callers always get an attached node; Root itself must exist.
            XElement itemNode = xDoc.XPathSelectElement("/Root/" + name);
            if (itemNode == null)
            {
                itemNode = new XElement(name);
                XDocumentHelper.AddNodeWithIndent(xDoc.XPathSelectElement("/Root"), itemNode);
            }
            return itemNode;
        }
    }
}
