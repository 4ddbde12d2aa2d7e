/*
 * Edits an Excel data query menu item that runs a stored procedure. The item is stored as an
 * ExcelDataQuery node in the tenant's SDP configuration XML, with template workbooks kept in a
 * per-item folder under XlsUser. Read by key rebuilds the entity from the deployed menu item, its
 * filters, its timeout and the template files on disk. CheckUpdate warns when the procedure, or
 * any procedure parameter named by a filter, is missing from the template data database. Update
 * rewrites the node, reading each parameter's SQL type from sys.parameters, and also writes the
 * default template, the item timeout and the template files; a deletion removes the node.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{

    /// <summary>
    /// Engine per l'elaborazione del business object interrogazioni excel
    /// </summary>
    public class ExcelDataQueryEngine : SDPCommonEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName"></param>
        protected ExcelDataQueryEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Entità del businessobject
        /// </summary>
        public ExcelDataQueryEntity Entity { get { return (ExcelDataQueryEntity)mBusinessEntity; } }

        /// <summary>
        /// Nuova iniziaizzazione entity
        /// </summary>
        /// <returns></returns>
        protected override AbstractCardEntity Read()
        {
            // A new card starts as Added. Its command timeout comes from the current tenant's
            // OperationTimeout parameter.
            var entity = new ExcelDataQueryEntity();
            entity.Init("ExcelDataquery", "Item");
            entity.State = EntityState.Added;
            entity.EntityState = CardEntityState.Added;

            var p = AppConfig.GetParameter(UserContextCore.Current.IdTenant);
            entity.CommandTimeout = p.OperationTimeout;
            return entity;
        }

        /// <summary>
        /// Legge dall'xml
        /// </summary>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The key is the item name and must be a string, or the cast throws.
            string query = (string)pkValue;
            var entity = new ExcelDataQueryEntity();
            entity.Init("ExcelDataquery", "Item");
            entity.Item = query;
            entity.EntityState = CardEntityState.None;

            // When no data query exists under this name, the entity returns with only Item set,
            // yet its State is still Added.
            var dataQuery = XmlDeploymentDAL.GetExcelDataQuery(query);
            if (dataQuery != null)
            {
                entity.ItemType = ItemType.ExcelDataQuery;
                var m = XmlDeploymentDAL.GetMenuItem(query);
                if (m != null)
                {
                    entity.Parent = m.Parent;
                    entity.Description = m.Description;
                    entity.Enabled = m.Enabled;
                    entity.Visible = m.Visible;
                    entity.DBSources = m.DBSourceList;
                    entity.SDP = m.SDP;
                    entity.StoreProcedureName = dataQuery.StoreProcedureName;
                    // An empty DBSources list is shown as "Tutte". Update turns "Tutte" back into
                    // an empty string before it writes the DBSources attribute.
                    if (string.IsNullOrWhiteSpace(entity.DBSources)) entity.DBSources = "Tutte";
                    var t = XmlDeploymentDAL.GetMenuItemTimeOut(query);
                    // The timeout is taken from the item's own timeout entry only when one exists.
                    if (t != null) entity.CommandTimeout = t.CommandTimeout;

                    var filters = new List<ExcelDataQueryFilter>();
                    // Each deployed filter is copied with the item name and marked Added, so a
                    // later save rewrites the whole filter set.
                    foreach (var filter in dataQuery.Filters)
                    {
                        filters.Add(new ExcelDataQueryFilter()
                        {
                            Item = query,
                            FieldName = filter.FieldName,
                            Position = filter.Position,
                            FilterType = filter.FilterType,
                            ViewName = filter.ViewName,
                            IsMandatory = filter.IsMandatory,
                            State = EntityState.Added
                        });
                    }
                    entity.Filters = new ObservableList<ExcelDataQueryFilter>(filters);
                    entity.Templates = ReadTemplates(query);

                    // The default template is shown by setting IsMandatory on the template with
                    // that name, and Update writes the first IsMandatory template back as
                    // DefaultTemplate. If that file is no longer on disk, no template is flagged.
                    if (!string.IsNullOrEmpty(dataQuery.DefaultTemplate))
                    {
                        var template = entity.Templates.FirstOrDefault(x => x.TemplateName == dataQuery.DefaultTemplate);
                        if (template != null)
                        {
                            template.IsMandatory = true;
                        }
                    }
                }
            }

            entity.State = EntityState.Added;
            return entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            // Entities created from a template are always marked as SDP items.
            var entity = base.ReadFromTemplate(templateName) as ExcelDataQueryEntity;
            entity.SDP = true;
            return entity;
        }

        #region Aggiornamento

        /// <summary>
        /// Controlla l'aggiornamento
        /// </summary>
        /// <param name="messageList"></param>
        protected override void CheckUpdate(MessageList messageList)
        {
            DataTable dt = new DataTable();
            var dataQuery = EstroHelper.CheckDataQueryOperation();
            // The existing menu item check is skipped for deletions.
            if (Entity.State != EntityState.Deleted)
            {
                CheckExistingMenuItem(Entity.Item, messageList);
            }
            // The result of CheckDataQueryOperation is added only as a warning, so it never blocks
            // the save by itself.
            if (dataQuery != null) messageList.Add(new MessageItem(dataQuery.Text, -1, MessageType.Warning));
            // Rows of type 'P' in sys.objects are stored procedures. The check runs against the
            // template data database.
            var query = "SELECT 1 FROM [sys].[objects] WHERE [type] = 'P' AND [name] = @dName";
            var db = GetTemplateDataDB();
            try
            {
                db.ExecuteRead(dt, query, new DataParameter("dName", DataType.String, Entity.StoreProcedureName));
                // When the procedure is missing, the parameter checks are skipped, since there
                // would be nothing to match the filters against.
                if (dt.Rows.Count == 0)
                {
                    messageList.Add(new MessageItem(@"Attenzione non esiste la StoreProcedure inserita nel database definito nei parametri del prodotto",
                    -1, MessageType.Warning));
                    return;
                }
                query = @"select sys.parameters.name as NomeParametro,types.name as tipo from sys.parameters
                                    inner join sys.procedures on parameters.object_id = procedures.object_id 
                                    inner join sys.types on parameters.system_type_id = types.system_type_id AND parameters.user_type_id = types.user_type_id 
                                    where procedures.name = @dName";
                // The table is reused for the parameter query, so its rows from the existence
                // query are removed first.
                dt.Clear();
                db.ExecuteRead(dt, query, new DataParameter("dName", DataType.String, Entity.StoreProcedureName));
                foreach (var filter in Entity.Filters)
                {
                    // Names are compared without '@' and without regard to case. For example, the
                    // filter "CodCli" matches the parameter "@codcli".
                    var s_row = dt.AsEnumerable().SingleOrDefault(r => r.Field<string>("NomeParametro").Replace("@", "").ToLower() == filter.FieldName.Replace("@", "").ToLower());
                    // The warning is tied to the filter's index in the list. For example, the
                    // third filter is reported as "Entity.Filters.2".
                    if (s_row == null) messageList.Add(new MessageItem(@"Attenzione il parametro " + filter.FieldName + " non è presente nella StoreProcedure",
                    -1, string.Format("Entity.Filters.{0}", Entity.Filters.IndexOf(filter)), MessageType.Warning));
                }
            }
            catch (Exception ex)
            {
                // Any failure while querying becomes a warning on the "Sql" field, with the
                // exception message placed into {0}.
                messageList.Add(new MessageItem(@"L'interrogazione SQL principale ha generato l'errore seguente 
{0}", -1,
                "Sql", MessageType.Warning, ex.Message));
            }
        }

        /// <summary>
        /// Aggiorna l'XML dell'SDP
        /// </summary>
        /// <param name="db"></param>
        protected override void Update(DataDB db)
        {
            // The whole SDP configuration is loaded, changed in memory and saved once at the end,
            // whatever the entity state.
            var config = GetSDPConfigXML();
            var root = SafeGetRootChild("MenuItems", config);
            // The existing node is looked up by ItemName. For a new item nothing is found, and the
            // new node goes under the MenuItems root.
            var node = config.XPathSelectElements("//MenuItems/ExcelDataQuery").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
            CheckSDPNode(node);
            var state = Entity.EntityState;
            switch (state)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    string dbSources = string.Empty;

                    // "Tutte" stands for every source and is stored as an empty DBSources value.
                    if (Entity.DBSources != "Tutte")
                    {
                        dbSources = Entity.DBSources;
                    }
                    // The SDP attribute is always written as true. Enabled is passed to the
                    // optional attribute helper together with the value true.
                    var newNode = XDocumentHelper.SubstituteNode(node, new XElement("ExcelDataQuery",
                        new XAttribute("ItemName", Entity.Item),
                        new XAttribute("SDP", true),
                        new XAttribute("Description", Entity.Description),
                        new XAttribute("Parent", Entity.Parent),
                        new XAttribute("StoreProcedureName", Entity.StoreProcedureName),
                        XDocumentHelper.CreatOptionalAttribute("DBSources", dbSources),
                        XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)), root);

                    DataTable dt = new DataTable();
                    var query = @"select sys.parameters.name as NomeParametro,types.name as tipo from sys.parameters
                                    inner join sys.procedures on parameters.object_id = procedures.object_id 
                                    inner join sys.types on parameters.system_type_id = types.system_type_id AND parameters.user_type_id = types.user_type_id 
                                    where procedures.name = @dName";
                    // The procedure's parameters are read again at save time. Each filter's
                    // DataType is taken from the SQL type of its matching parameter.
                    GetTemplateDataDB().ExecuteRead(dt, query, new DataParameter("dName", DataType.String, Entity.StoreProcedureName));

                    var qpNode = new XElement("ExcelQueryParameters");
                    foreach (var filter in Entity.Filters)
                    {
                        // Matching uses the same rule as CheckUpdate: the '@' is removed and case
                        // is ignored.
                        var r = dt.AsEnumerable().SingleOrDefault(o => o.Field<string>("NomeParametro").Replace("@", "").ToLower() == filter.FieldName.Replace("@", "").ToLower());
                        var paramNode = new XElement("ExcelQueryParameter",
                            new XAttribute("Position", filter.Position),
                            new XAttribute("FieldName", filter.FieldName),
                            new XAttribute("Type", filter.FilterType.ToString()),
                            new XAttribute("DataType", DBHelper.GetTypeFromSqltype(r.GetField<string>("tipo"))));

                        // ViewName is written only when it is not empty, and IsMandatory only when
                        // it is true.
                        if (!string.IsNullOrEmpty(filter.ViewName)) paramNode.Add(new XAttribute("ViewName", filter.ViewName));
                        if (filter.IsMandatory) paramNode.Add(new XAttribute("IsMandatory", filter.IsMandatory));

                        qpNode.AddNodeWithIndent(paramNode);
                    }
                    newNode.AddNodeWithIndent(qpNode);

                    if (Entity.Templates != null)
                    {
                        // Only the first template flagged as mandatory becomes DefaultTemplate.
                        var m = Entity.Templates.FirstOrDefault(x => x.IsMandatory);
                        if (m != null)
                        {
                            newNode.Add(new XAttribute("DefaultTemplate", m.TemplateName));
                        }
                        // Template files are synchronized only when a template list exists.
                        UpdateDataQueryTemplates();
                    }

                    // The item's timeout entry under ItemsTimeout is replaced, or added, with
                    // Seconds set to CommandTimeout.
                    var itemtimeout = SafeGetRootChild("ItemsTimeout", config);
                    var d = config.XPathSelectElements("//ItemsTimeout//Timeout").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
                    XDocumentHelper.SubstituteNode(d, new XElement("Timeout",
                        new XAttribute("ItemName", Entity.Item),
                        new XAttribute("Seconds", Entity.CommandTimeout)), itemtimeout);
                    break;
                case CardEntityState.Deleted:
                    // A deletion removes only the menu node. The timeout entry and the template
                    // files are not touched here.
                    node.Remove();
                    break;
            }

            SaveSDPConfig(config);
        }

        private void UpdateDataQueryTemplates()
        {
            // Removals run before writes. destFile is kept outside the loops so that the error
            // message names the file that failed.
            var destFolder = GetXlsUserForlder(Entity.Item);
            string destFile = null;
            try
            {
                // Templates removed from the list are found through the list's deletion tracking,
                // and their files are deleted if present.
                foreach (ExcelDataQueryTemplateEntity template in ((IListTrackingDelete)Entity.Templates).GetDeleted())
                {
                    destFile = Path.Combine(destFolder, Path.GetFileName(template.LocalTemplatePath));
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                }
            }
            catch (IOException ex)
            {
                throw new Exception("Non è stato possibile rimuovere il template " + Path.GetFileName(destFile), ex);
            }

            try
            {
                // Only Added templates that carry file bytes are written. Templates loaded from
                // disk are also Added, but ReadTemplatesCore sets no BinaryFile on them, so they
                // are skipped.
                foreach (var template in Entity.Templates.Where(a => a.State == EntityState.Added && a.BinaryFile != null))
                {
                    destFile = Path.Combine(destFolder, Path.GetFileName(template.LocalTemplatePath));
                    // Any existing file of the same name is deleted, and the folder is created if
                    // needed, before the bytes are written.
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                    SetupHelper.FolderCreate(Path.GetDirectoryName(destFile), FolderCreateEnum.SkipIfExists);
                    template.BinaryFile.BytesToFile(destFile);
                }
            }
            catch (IOException ex)
            {
                throw new Exception("Non è stato salvare il template " + Path.GetFileName(destFile), ex);
            }
        }

        private ObservableList<ExcelDataQueryTemplateEntity> ReadTemplates(string itemName)
        {
            var templates = new List<ExcelDataQueryTemplateEntity>();
            var destFolder = GetXlsUserForlder(itemName);
            // A missing folder gives an empty template list instead of an error.
            if (Directory.Exists(destFolder))
            {
                // In the pattern "*.xls?" the '?' matches zero or one character, so both .xls
                // files and four-letter extensions such as .xlsx and .xlsm are listed.
                ReadTemplatesCore(templates, destFolder, "*.xls?");
                // Templates are sorted by name, so the order does not depend on the order the file
                // system lists them in.
                templates = templates.OrderBy(a => a.TemplateName).ToList();
            }
            return new ObservableList<ExcelDataQueryTemplateEntity>(templates);
        }

        private static string GetXlsUserForlder(string itemName)
        {
            // The folder is XlsUser under the tenant's extension path, followed by the item name.
            var xlsUser = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "XlsUser");
            var folder = Path.Combine(xlsUser, itemName);
            // The trailing separator stops a sibling folder such as "XlsUserOther" from passing
            // the prefix test.
            var root = Path.GetFullPath(xlsUser).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Names that resolve outside XlsUser are rejected. For example, "..\x" resolves to a
            // folder next to XlsUser, and an empty name resolves to XlsUser itself, which lacks
            // the trailing separator.
            if (!Path.GetFullPath(folder).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Nome interrogazione non valido: " + itemName, nameof(itemName));
            }
            return folder;
        }

        private void ReadTemplatesCore(List<ExcelDataQueryTemplateEntity> templates, string xlsUser, string extension)
        {
            foreach (var templateName in Directory.GetFiles(xlsUser, extension))
            {
                // LocalTemplatePath holds only the file name. The date is the file's UTC last
                // write time, passed through ToIt.
                templates.Add(new ExcelDataQueryTemplateEntity()
                {
                    TemplateName = Path.GetFileNameWithoutExtension(templateName),
                    LocalTemplatePath = Path.GetFileName(templateName),
                    TemplateDate = File.GetLastWriteTimeUtc(templateName).ToIt(),
                    State = EntityState.Added
                });
            }
        }
        #endregion
    }
}
