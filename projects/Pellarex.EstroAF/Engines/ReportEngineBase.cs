/*
 * Turns a report entity into a rendered report by one of two engines, picked by the configured
 * viewer type, and also builds parameters for the viewer and designer and sends the rendered PDF
 * by mail. Each public entry stores the entity in mEntity and then runs the built-in and subclass
 * validation. After that, private helpers read mEntity and mConfig to gather locations,
 * sub-reports, formulas, record selections, headers and the file path. Virtual methods with empty
 * defaults let subclasses supply locations, sub-reports, header selections, extra checks and
 * end-of-print actions. Config and the menu item info must be set before any Read or Execute call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Pellarex.EstroAF.Engines
{
    public class ReportEngineBase : TempTableSupportBase
    {
        /// <summary>
        /// Report configuration used for the viewer type, report sources, extension definitions and
        /// automatic SQL settings; it must be assigned through Config before Read, template reads
        /// or execution.
        /// </summary>
        private Pellarex.EstroAF.Core.ReportConfig mConfig;
        /// <summary>
        /// The entity being processed. Every public entry point assigns it first, because the
        /// private helpers take their data from this field and not from a parameter.
        /// </summary>
        protected Pellarex.EstroAF.AbstractReportEntity mEntity;
        /// <summary>
        /// Limit for the title string; ExecuteGetHeader cuts longer titles so the result never
        /// exceeds this many characters.
        /// </summary>
        private const int mMaxCharHeader = 255;
        private const int mMaxCharHeaderSelection = 255;

        /// <summary>
        /// Static Export method of the report data access type, used by DEReportExecute to render a
        /// report with the DE viewer.
        /// </summary>
        static readonly MethodInfo mDEReportExport;
        static ReportEngineBase()
        {
            // Type.GetType returns null when the assembly or type cannot be found, and the
            // null-conditional below then leaves mDEReportExport null. This happens once per
            // process.
            var type = Type.GetType("Pellarex.EstroAF.ReportDAL, EstroWebReport");
            mDEReportExport = type?.GetMethod("Export", BindingFlags.Static | BindingFlags.Public);
        }

        #region Constructors

        protected ReportEngineBase(string itemName)
            : base(itemName)
        {
            // Set on the base class for every report engine created through this constructor.
            mDoNotReadFirstPagePolicy = true;
        }
        #endregion

        #region Public interface
        /// <summary>
        /// Must be set by the caller before reading or executing; InitEntity and the execution
        /// paths dereference it without checking.
        /// </summary>
        internal Pellarex.EstroAF.Core.ReportConfig Config
        {
            get { return mConfig; }
            set { mConfig = value; }
        }

        internal void SetEntity(Pellarex.EstroAF.AbstractReportEntity entity)
        {
            mEntity = entity;
        }

        /// <summary>
        /// Legge un entity partendo da un template identificato da un nome
        /// </summary>
        /// <param name="templateName"> il nome del template</param>
        /// <returns></returns>
        public Pellarex.EstroAF.AbstractReportEntity ExecuteReadFromTemplate(string templateName)
        {
            // Keeps the freshly built entity in mEntity so later helpers in this instance work on
            // it.
            mEntity = ReadFromTemplate(templateName);            
            return mEntity;
        }
        #endregion

        #region Private Protected interface

        ///*************読み取り***********/
        protected virtual Pellarex.EstroAF.AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Builds a new entity and applies config-driven defaults before any template values
            // are copied onto it.
            InitEntity();

            Pellarex.EstroAF.Core.TemplateEngine templateEngine = new Pellarex.EstroAF.Core.TemplateEngine();
            // Looks up a saved report template by item name and template name; a null result
            // leaves the defaults from InitEntity unchanged.
            Pellarex.EstroAF.Core.TemplateEntity templateEntity = templateEngine.Read(Pellarex.EstroAF.Core.TemplateType.Report, mItemName, templateName);
            if (templateEntity != null)
            {
                ((Pellarex.EstroAF.Core.ITemplateEntity)mEntity).CopyFrom(templateEntity);
            }

            // User and item name are set after CopyFrom, so values stored in the template never
            // replace the current user or this engine's item name.
            mEntity.UserName = Pellarex.EstroAF.UserContext.Current.User;
            mEntity.ItemName = mItemName;

            return mEntity;
        }
        /*********************************/

        /*************LOCALISATION***********/
        private List<Location> ExecuteGetLocations()
        {
            // Passes the entity's "LocationParameters" group to the overridable GetLocations.
            return GetLocations(mEntity.GetDataParameters("LocationParameters"));
        }

        /// <summary>
        /// Default has no locations, so no report tables are filled, filtered or cleaned unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual List<Location> GetLocations(Pellarex.EstroAF.DataParameters parameters)
        {
            return new List<Location>();
        }
        /*********************************/

        /**********sous rapport****************/
        private List<SubReportInfo> ExecuteGetSubReportInfos()
        { 
            return GetSubReportInfos();
        }

        /// <summary>
        /// Default has no sub-reports; only top-level locations are cleaned when this is not
        /// overridden.
        /// </summary>
        protected virtual List<SubReportInfo> GetSubReportInfos()
        {
            return new List<SubReportInfo>();
        }
        /************************/

        /*************データパラメータ***********/
        private Pellarex.EstroAF.DataParameters ExecuteGetDataParameters(string group)
        {            
            // Builds the parameter set for one group. An AutoReportEntity supplies its own
            // collections; any other entity goes through the overridable
            // GetRecordSelections/GetFormulas. Extension values are appended in both cases when
            // the entity has extensions.
            Pellarex.EstroAF.AutoEntity.AutoReportEntity autoReportEntity = null;
            Pellarex.EstroAF.DataParameters dataParameters = null;
            if (mEntity is Pellarex.EstroAF.AutoEntity.AutoReportEntity)
            {
                autoReportEntity = mEntity as Pellarex.EstroAF.AutoEntity.AutoReportEntity;
            }

            switch (group)
            {
                // For an auto entity, extension values are added only with an AutoReportConfig
                // (names with the "Extensions" prefix stripped) or a script config (names
                // unchanged). With neither, no extension values are added.
                case "RecordSelections":
                    if (autoReportEntity != null)
                    {
                        dataParameters = autoReportEntity.RecordSelections;
                        var autoConfig = mConfig as Pellarex.EstroAF.Core.AutoReportConfig;

                        if (mEntity.Extensions != null)
                        {
                            if (autoConfig != null)
                            {
                                var extensionsParameters = LoadExtensionsDataParameters(group, autoConfig);
                                AddExtensionsRecordSelections(extensionsParameters, dataParameters);
                            }
                            else if (mConfig.IsFromScript)
                            {
                                var extensionsParameters = LoadExtensionsDataParameters(group);
                                AddExtensionsRecordSelections(extensionsParameters, dataParameters);
                            }
                        }
                    }
                    else
                    {
                        // For a non-auto entity, extension parameter names are always used as they
                        // are in the config.
                        dataParameters = GetRecordSelections();

                        if (mEntity.Extensions != null)
                        {
                            var extensionsParameters = LoadExtensionsDataParameters(group);
                            AddExtensionsRecordSelections(extensionsParameters, dataParameters);
                        }
                    }
                    break;

                case "Formulas":
                    if (autoReportEntity != null)
                    {
                        dataParameters = autoReportEntity.Formulas;
                        var autoConfig = mConfig as Pellarex.EstroAF.Core.AutoReportConfig;
                        if (mEntity.Extensions != null)
                        {
                            if (autoConfig != null)
                            {                           
                                var extensionsParameters = LoadExtensionsDataParameters(group, autoConfig);
                                AddExtensionsFormulas(extensionsParameters, dataParameters);
                            }
                            else if (mConfig.IsFromScript)
                            {
                                var extensionsParameters = LoadExtensionsDataParameters(group);
                                AddExtensionsFormulas(extensionsParameters, dataParameters);
                            }
                        }
                    }
                    else
                    {
                        dataParameters = GetFormulas();

                        if (mEntity.Extensions != null)
                        {
                            var extensionsParameters = LoadExtensionsDataParameters(group);
                            AddExtensionsFormulas(extensionsParameters, dataParameters);
                        }
                    }

                    // Runs after extension formulas are appended, so an extension formula with a
                    // report table or field name makes the whole call throw.
                    dataParameters = ValidateFormulas(dataParameters);
                    break;

                // Any other group name gives an empty set.
                default:
                    dataParameters = new Pellarex.EstroAF.DataParameters();
                    break;
            }
            return dataParameters;
        }

        /// <summary>
        /// Formulas are plain named values. Each one must have an empty table name and an empty
        /// field name, or an exception with a localized message naming the parameter is thrown. The
        /// set is returned unchanged when all pass.
        /// </summary>
        private Pellarex.EstroAF.DataParameters ValidateFormulas(Pellarex.EstroAF.DataParameters parameters)
        {
            foreach (Pellarex.EstroAF.DataParameter parameter in parameters)
            {
                if (!string.IsNullOrEmpty(parameter.TableName) || !string.IsNullOrEmpty(parameter.FieldName))
                {
                    throw new Exception(new Pellarex.EstroAF.TextItem("Verificare che per il parametro {0} il nome tabella ed il nome campo siano vuoti !", -1, new string[] { parameter.Name }).Text);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Default reads the entity's "RecordSelections" group; subclasses can override it to build
        /// selections from entity data.
        /// </summary>
        protected virtual Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            return mEntity.GetDataParameters("RecordSelections");
        }

        protected virtual Pellarex.EstroAF.DataParameters GetFormulas()
        {
            return mEntity.GetDataParameters("Formulas");
        }
        /*********************************/

        /*************EndPrintAction***********/
        private void ExecuteEndPrintAction()
        {
            // Passed as a delegate to the CR engine and also called by DEReportEndPrintAction
            // after cleanup.
            EndPrintAction();
        }

        protected virtual void EndPrintAction()
        {

        }
        /*********************************/

        /*************En-tête***********************/
        private string ExecuteGetHeader()
        {
            // The title is the menu item description for this item and the current user, or empty
            // when no menu item is found.
            string header = "";
            Pellarex.EstroAF.Core.MenuItemConfig mnuCfg = Pellarex.EstroAF.AppConfig.GetMenuItem(mItemName, Pellarex.EstroAF.UserContext.Current.User);
            if (mnuCfg != null)
            {
                header = mnuCfg.Description;
            }

            // A title of 255 characters or more becomes its first 251 characters plus " ...". For
            // example, a 300-character description becomes 251 + 4 = 255 characters.
            if (header.Length >= mMaxCharHeader)
            {
                header = header.Substring(0, mMaxCharHeader - 4);
                header += " ...";
            }

            return header;
        }

        private string ExecuteGetHeaderSelection()
        {
            // Joins the texts from GetHeaderSelection with ", ", for example "A", "B" gives "A,
            // B". The check is on the text built so far, so a leading empty text adds no
            // separator: "", "B" gives "B".
            List<Pellarex.EstroAF.TextItem> headers = GetHeaderSelection();
            string headerSelection = "";
            foreach (Pellarex.EstroAF.TextItem item in headers)
            {
                if (string.IsNullOrEmpty(headerSelection))
                {
                    headerSelection = item.Text;
                }
                else
                {
                    headerSelection = (headerSelection + ", ") + item.Text;
                }
            }
            // Same cut as the title: 255 or more characters become 251 characters plus " ...".
            if (headerSelection.Length >= mMaxCharHeaderSelection)
            {
                headerSelection = headerSelection.Substring(0, mMaxCharHeaderSelection - 4);
                headerSelection += " ...";
            }
            return headerSelection;
        }

        protected virtual List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            return new List<Pellarex.EstroAF.TextItem>();
        }
        /*********************************/

        protected virtual string GetReportFilePath(Pellarex.EstroAF.ReportSource reportSource)
        {
            // Resolves an absolute path: the standard or extension root, then the viewer-specific
            // folder, then the source's relative path (null becomes empty), then the selected
            // file's name. For example, a standard file with the CR viewer gives
            // ServerFilesPath/Rpt/relative/name.
            if (reportSource == null)
            {
                throw new ArgumentNullException();
            }

            // Whether the file is custom decides which root and folder are used.
            Pellarex.EstroAF.ReportFile reportFile = reportSource.Files.SelectedItem;
            string relativePath = reportSource.RelativePath ?? string.Empty;

            if (!reportFile.IsCustom)
            {
                return Path.Combine(GetStandardReportPath(), relativePath, reportFile.Name);
            }
            else
            {
                return Path.Combine(GetExtensionsReportPath(), relativePath, reportFile.Name);
            }
        }

        private string GetStandardReportPath()
        {
            // The standard root comes from the "ServerFilesPath" application setting.
            return Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], GetReportsFolder(false));
        }

        private string GetExtensionsReportPath()
        {
            // The custom root depends on the current tenant, so custom reports are resolved per
            // tenant.
            return Path.Combine(Pellarex.EstroAF.Core.ExtensionPathHelper.GetPath(Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant),
                GetReportsFolder(true));
        }

        /// <summary>
        /// Folder names depend on two things, custom or standard and DE or any other viewer:
        /// xRptUser, RptUser, xRpt or Rpt.
        /// </summary>
        private string GetReportsFolder(bool isCustom)
        {
            if (isCustom)
            {
                switch (mConfig.ViewerType)
                {
                    case Pellarex.EstroAF.Core.ReportViewerType.DE:
                        return "xRptUser";
                    default:
                        return "RptUser"; 
                }
            }

            switch (mConfig.ViewerType)
            {
                case Pellarex.EstroAF.Core.ReportViewerType.DE:
                    return "xRpt";
                default:
                    return "Rpt";
            }
        }

        /// <summary>
        /// Turns the config's extension filters, formulas or plain properties into parameters with
        /// no value, keeping names as configured. AddExtensions* later fills in the values. An
        /// unknown group gives an empty set.
        /// </summary>
        private Pellarex.EstroAF.DataParameters LoadExtensionsDataParameters(string group)
        {
            var dataParameters = new Pellarex.EstroAF.DataParameters();
            switch (group)
            {
                case "RecordSelections":
                    foreach (var propertyFilter in mConfig.Extension.EntityPropertyFilters)
                    {
                        dataParameters.Add(new Pellarex.EstroAF.DataParameter(propertyFilter.Name, propertyFilter.ReportFieldName,
                            propertyFilter.ReportTableName, propertyFilter.DataType, propertyFilter.Operator, null));
                    }
                    break;

                case "Formulas":
                    foreach (var propertyFormula in mConfig.Extension.EntityPropertyFormulas)
                    {
                        dataParameters.Add(new Pellarex.EstroAF.DataParameter(propertyFormula.Name, propertyFormula.ReportFieldName,
                            propertyFormula.ReportTableName, propertyFormula.DataType, propertyFormula.Operator, null));
                    }
                    break;

                case "Properties":
                    foreach (var property in mConfig.Extension.EntityProperties)
                    {
                        dataParameters.Add(new Pellarex.EstroAF.DataParameter(property.Name, property.ReportFieldName,
                            property.ReportTableName, property.DataType, property.Operator, null));
                    }
                    break;
            }

            return dataParameters;
        }

        /// <summary>
        /// Same as the overload above, but reads the given auto config and strips the extension
        /// prefix from names.
        /// </summary>
        private Pellarex.EstroAF.DataParameters LoadExtensionsDataParameters(string group, Pellarex.EstroAF.Core.AutoReportConfig config)
        {
            var dataParameters = new Pellarex.EstroAF.DataParameters();
            switch (group)
            {
                case "RecordSelections":
                    foreach (var propertyFilter in config.Extension.EntityPropertyFilters)
                    {
                        string name = propertyFilter.Name;
                        if (name.StartsWith("Extensions"))
                        {
                            // Removes the first 11 characters and the last one. For example,
                            // "Extensions[Code]" (16 characters) becomes Substring(11, 4) =
                            // "Code". A name shorter than 12 characters that starts with the
                            // prefix makes Substring throw ArgumentOutOfRangeException.
                            name = name.Substring(11, name.Length - 12);
                        }
                        dataParameters.Add(new Pellarex.EstroAF.DataParameter(name, propertyFilter.ReportFieldName,    // I nomi del parametro non vanno con il punto, se no WRDataDriverBadRecordSelection
                            propertyFilter.ReportTableName, propertyFilter.DataType, propertyFilter.Operator, null));
                    }
                    break;

                case "Formulas":
                    foreach (var propertyFormula in config.Extension.EntityPropertyFormulas)
                    {
                        string name = propertyFormula.Name;
                        if (name.StartsWith("Extensions"))
                        {
                            name = name.Substring(11, name.Length - 12);
                        }
                        dataParameters.Add(new Pellarex.EstroAF.DataParameter(name, propertyFormula.ReportFieldName,
                            propertyFormula.ReportTableName, propertyFormula.DataType, propertyFormula.Operator, null));
                    }
                    break;

                case "Properties":
                    foreach (var property in config.Extension.EntityProperties)
                    {
                        string name = property.Name;
                        if (name.StartsWith("Extensions"))
                        {
                            name = name.Substring(11, name.Length - 12);
                        }
                        dataParameters.Add(new Pellarex.EstroAF.DataParameter(name, property.ReportFieldName,
                            property.ReportTableName, property.DataType, property.Operator, null));
                    }
                    break;
            }

            return dataParameters;
        }

        /// <summary>
        /// For each extension parameter, reads the entity's extension value by name. It appends a
        /// copy carrying that value to pars only when the value counts as set for its type.
        /// Parameters with an unset value are left out, so they do not affect the report.
        /// </summary>
        private void AddExtensionsFormulas(Pellarex.EstroAF.DataParameters extDataParameters, Pellarex.EstroAF.DataParameters pars)
        {
            foreach (Pellarex.EstroAF.DataParameter parameter in extDataParameters)
            {
                // Looked up by the parameter name, which must match the extension key: stripped
                // for auto configs, as configured otherwise.
                var value = mEntity.Extensions[parameter.Name];
                var toAdd = false;
                // "Set" means: a non-empty string, a date that DBHelper does not treat as null,
                // true, or a number above zero. Zero or negative numbers, false and binary data
                // are skipped, and so are types not listed here.
                switch (parameter.Type)
                {
                    case Pellarex.EstroAF.DataType.String:
                        if (!string.IsNullOrEmpty(value.ToString()))
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Date:
                        if (!Pellarex.EstroAF.DBHelper.IsNullDate(Convert.ToDateTime(value)))
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Boolean:
                        if (Convert.ToBoolean(value))
                        {
                            toAdd = true;
                        }
                        break;

                    // Convert.ToInt32 turns a null value into 0, so a null integer is skipped as
                    // well.
                    case Pellarex.EstroAF.DataType.Int:
                        if (Convert.ToInt32(value) > 0)
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Double:
                        if (Convert.ToDouble(value) > 0)
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Decimal:
                        if (Convert.ToDecimal(value) > 0)
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Binary:
                        toAdd = false;
                        break;
                }
                if(toAdd) pars.Add(new Pellarex.EstroAF.DataParameter(parameter.Name, parameter.FieldName, parameter.TableName, parameter.Type, parameter.Operator, value));
            }
        }

        /// <summary>
        /// Same rules as AddExtensionsFormulas, applied to record selections, so an unset extension
        /// value adds no filter.
        /// </summary>
        private void AddExtensionsRecordSelections(Pellarex.EstroAF.DataParameters extDataParameters, Pellarex.EstroAF.DataParameters pars)
        {
            foreach (Pellarex.EstroAF.DataParameter parameter in extDataParameters)
            {
                var value = mEntity.Extensions[parameter.Name];
                var toAdd = false;
                switch (parameter.Type)
                {
                    case Pellarex.EstroAF.DataType.String:
                        if (!string.IsNullOrEmpty(value.ToString()))
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Date:
                        if (!Pellarex.EstroAF.DBHelper.IsNullDate(Convert.ToDateTime(value)))
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Boolean:
                        if (Convert.ToBoolean(value))
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Int:
                        if (Convert.ToInt32(value) > 0)
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Double:
                        if (Convert.ToDouble(value) > 0)
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Decimal:
                        if (Convert.ToDecimal(value) > 0)
                        {
                            toAdd = true;
                        }
                        break;

                    case Pellarex.EstroAF.DataType.Binary:
                        toAdd = false;
                        break;
                }
                if (toAdd) pars.Add(new Pellarex.EstroAF.DataParameter(parameter.Name, parameter.FieldName, parameter.TableName, parameter.Type, parameter.Operator, value));
            }
        }
        /*********************************/

        /*************読み取り***********/
        /// <summary>
        /// 読み取りpublicの実装
        /// </summary>
        public Pellarex.EstroAF.AbstractReportEntity ExecuteRead(Pellarex.EstroAF.GenericParamEntity param)
        {
            // Public entry point; subclasses override Read, not this.
            return Read(param);
        }

        /// <summary>
        /// アクティビテ実装の本体
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected virtual Pellarex.EstroAF.AbstractReportEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            // Default read only builds an empty entity with config defaults; overrides usually
            // call this first and then load data.
            InitEntity();
            return mEntity;
        }

        private void InitEntity()
        {
            // When the menu item names an entity type, that type is created by its qualified name;
            // otherwise an AutoReportEntity is used.
            if (!string.IsNullOrEmpty(MenuItemInfo.EntityQualifiedName))
            {
                mEntity = Pellarex.EstroAF.Core.TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as Pellarex.EstroAF.AbstractReportEntity;
            }
            else
            {
                mEntity = new Pellarex.EstroAF.AutoEntity.AutoReportEntity();
            }

            // Report sources come from the config, so the selected source and file later point
            // into config-owned data.
            mEntity.ReportSources = Config.ReportSources;
            
            mEntity.UserName = Pellarex.EstroAF.UserContext.Current.User;
            mEntity.ItemName = mItemName;

            // Extension properties are created on the entity only when the config defines at least
            // one.
            if (Config.Extension.Definitions != null && Config.Extension.Definitions.Count > 0 && mEntity != null)
            {
                ((Pellarex.EstroAF.Core.IEntityExtensions)mEntity).Create(Config.Extension.Definitions);
            }
        }
        /*********************************/

        /*************エンティティの検査***********/
        private void ExecuteCheckEntity(Pellarex.EstroAF.MessageList messageList)
        {
            // Built-in validation writes into a separate list, so its messages are merged only
            // when the entity is invalid.
            var tmpmessages = new Pellarex.EstroAF.MessageList();
            if (!((Pellarex.EstroAF.Interfaces.IValidationEntity)mEntity).CheckIsValid(tmpmessages))
            {
                messageList.Add(tmpmessages);
                // Stops before subclass checks when there are errors, or warnings that the entity
                // does not switch off. HasErrors here also counts messages the caller had already
                // put in messageList.
                if (messageList.HasErrors || (!mEntity.WarningOff && tmpmessages.HasWarnings))
                {
                    return;
                }
            }

            // Subclass checks run only after the built-in validation passed or produced only
            // suppressed warnings.
            CheckEntity(mEntity, messageList);
        }

        /// <summary>
        /// Hook for report-specific checks; add messages to messageList to block execution.
        /// </summary>
        protected virtual void CheckEntity(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.MessageList messageList)
        {

        }
        /*********************************/

        protected virtual void BeforeCleanupLocations()
        {
            
        }

        /*************単一実行***********/
        public Pellarex.EstroAF.BinaryResultEntity Execute(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            // Dispatches on the viewer type: CR and DE render, and any other type throws
            // NotSupportedException.
            try 
            {
                switch (mConfig.ViewerType)
                {
                    case Pellarex.EstroAF.Core.ReportViewerType.CR:
                        return CRReportExecute(entity, outputType);
                    case Pellarex.EstroAF.Core.ReportViewerType.DE:
                        return DEReportExecute(entity, outputType);
                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception ex)
            {
                // Adds the item name and a customisation flag to the exception. The flag is true
                // for custom or auto configs, when extension definitions exist, or when the
                // selected report file is custom. The exception is then rethrown with "throw;" so
                // its stack trace is kept.
                ex.AddInfo("ItemName", mConfig.ItemName);
                ex.AddInfo("Personalizzato", mConfig.IsCustom || mConfig is Pellarex.EstroAF.Core.AutoReportConfig);
                if (mConfig.Extension != null && mConfig.Extension.Definitions != null)
                {
                    ex.AddInfo("Personalizzato", true);
                }

                if (entity.ReportSources != null)
                {
                    if (entity.ReportSources.SelectedItem != null && entity.ReportSources.SelectedItem.Files.Count > 0)
                    {
                        Pellarex.EstroAF.ReportFile reportFile = entity.ReportSources.SelectedItem.Files.SelectedItem;
                        if (reportFile != null && reportFile.IsCustom)
                        {
                            ex.AddInfo("Personalizzato", true);
                        }
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Always renders as PDF and attaches it to the mail. Without a mail entity, ExecuteGetMail
        /// supplies one.
        /// </summary>
        public Pellarex.EstroAF.ResultEntity ExecuteAndSendByMail(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.EMailEntity mailEntity = null)
        {
            if (mailEntity is null)
            {
                mailEntity = ExecuteGetMail();
            }

            var reportResult = Execute(entity, Pellarex.EstroAF.ReportOuputType.PdfFormat);
            // Any error or warning returns the report result without sending, even when the entity
            // switches warnings off.
            if (reportResult.MessageList.HasErrors || reportResult.MessageList.HasWarnings)
            {
                return reportResult;
            }

            string fileName = null;
            // Attachment name: the title when no default export name is set. Otherwise the default
            // export name, stripped of forbidden characters and of its extension, for example
            // "Invoice 12.xlsx" becomes "Invoice 12.pdf".
            if (string.IsNullOrEmpty(entity.DefaultExportFileName))
            {
                fileName = ExecuteGetHeader();
            }
            else
            {
                fileName = entity.DefaultExportFileName;
                if (!Pellarex.EstroAF.FileHelper.IsValidName(fileName))
                {
                    fileName = Pellarex.EstroAF.FileHelper.RemoveForbiddenCharacters(fileName);
                }
                fileName = Path.GetFileNameWithoutExtension(fileName);
            }
            
            mailEntity.AddAttachment(fileName + ".pdf", reportResult.Bytes);

            return SendEMail(mailEntity);
        }

        public Pellarex.EstroAF.ResultEntity UploadConservationFile(string itemName, string filePath, Pellarex.EstroAF.AbstractReportEntity entity)
        {
            // Reads the whole file into memory before handing it to UploadConservation.
            byte[] file = File.ReadAllBytes(filePath);

            return UploadConservation(itemName, file, entity);
        }

        /// <summary>
        /// Default does nothing and returns null; subclasses supply the actual upload.
        /// </summary>
        protected virtual Pellarex.EstroAF.ResultEntity UploadConservation(string itemName, byte[] file, Pellarex.EstroAF.AbstractReportEntity entity)
        {
            return null;
        }

        #region CrystalReport
        private Pellarex.EstroAF.BinaryResultEntity CRReportExecute(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            // Must come before validation and parameter building, which all read mEntity.
            mEntity = entity;
            Pellarex.EstroAF.MessageList msgList = new Pellarex.EstroAF.MessageList();

            ExecuteCheckEntity(msgList);

            // When validation fails, the result carries only the messages and no report content.
            if (msgList.HasErrors || (!entity.WarningOff && msgList.HasWarnings))
            {
                return new Pellarex.EstroAF.BinaryResultEntity(msgList);
            }

            CrystalReportParams crPars = CRReportParamsCore(entity, outputType);
            // Messages collected by the CR engine while exporting are merged into the result.
            Pellarex.EstroAF.BinaryResultEntity result = new Pellarex.EstroAF.BinaryResultEntity(new CrystalReportEngine(mItemName).Export(crPars));
            result.MessageList.AddRange(crPars.MessageList);

            // Drops this item's temporary tables after export, whatever the export produced.
            TempTableEngine.Drop(mItemName);

            return result;
        }

        private CrystalReportParams CRReportParamsCore(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            // Initializers run in the order written, so locations are gathered before formulas,
            // selections and headers. EndPrintAction is passed as a delegate, and the CR engine
            // decides when to call it.
            return new CrystalReportParams
            {
                Locations = ExecuteGetLocations(),
                Formulas = ExecuteGetDataParameters("Formulas"),
                RecordSelections = ExecuteGetDataParameters("RecordSelections"),
                FileInput = GetReportFilePath(entity.ReportSources.SelectedItem),
                FileType = outputType,
                SubReports = ExecuteGetSubReportInfos(),
                Header = ExecuteGetHeader(),
                HeaderSelection = ExecuteGetHeaderSelection(),
                NoDBSource = entity.NoDBSource,
                EndPrintAction = ExecuteEndPrintAction,
                VBReportItem = entity.VBReportItem
            };
        }
        #endregion

        #region DevExpress
        private Pellarex.EstroAF.BinaryResultEntity DEReportExecute(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            // Must come before validation and parameter building, which all read mEntity.
            mEntity = entity;
            var msgList = new Pellarex.EstroAF.MessageList();

            ExecuteCheckEntity(msgList);

            if (msgList.HasErrors || (!entity.WarningOff && msgList.HasWarnings))
            {
                return new Pellarex.EstroAF.BinaryResultEntity(msgList);
            }

            // Building the parameters also cleans and refills the location tables.
            var repParams = DEReportViewerParamsCore(entity, outputType);
            var reportSource = entity.ReportSources.SelectedItem;
            var file = reportSource.Files.SelectedItem;
            // This path is relative: viewer folder, source relative path, file name. FileInput
            // inside repParams holds the absolute path from GetReportFilePath.
            var fileInput = Path.Combine(GetReportsFolder(file.IsCustom), reportSource.RelativePath ?? string.Empty, file.Name);

            // Calls the reflected static Export with the relative path and the parameters; the
            // returned Stream becomes the result content.
            var result = new Pellarex.EstroAF.BinaryResultEntity((Stream)mDEReportExport.Invoke(null, new object[] { fileInput, repParams }));
            // Removes this user's and item's rows from the location tables once the report has
            // been rendered.
            DECleanupLocations(repParams.Locations, repParams.SubReports);

            return result;
        }

        /// <summary>
        /// Same parameters as DE execution but without rendering or cleanup afterwards. Returns
        /// null, with no messages, when validation fails, so callers must check for null.
        /// </summary>
        public Pellarex.EstroAF.Core.DEReportParams DEReportViewerParams(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            try
            {
                mEntity = entity;
                var msgList = new Pellarex.EstroAF.MessageList();
                ExecuteCheckEntity(msgList);
                if (msgList.HasErrors || (!entity.WarningOff && msgList.HasWarnings))
                {
                    return null;
                }

                return DEReportViewerParamsCore(entity, outputType);
            }
            catch (Exception ex)
            {
                ex.AddInfo("ItemName", mConfig.ItemName);
                ex.AddInfo("Personalizzato", mConfig.IsCustom || mConfig is Pellarex.EstroAF.Core.AutoReportConfig);
                if (mConfig.Extension != null && mConfig.Extension.Definitions != null)
                {
                    ex.AddInfo("Personalizzato", true);
                }

                if (entity.ReportSources != null)
                {
                    if (entity.ReportSources.SelectedItem != null && entity.ReportSources.SelectedItem.Files.Count > 0)
                    {
                        Pellarex.EstroAF.ReportFile reportFile = entity.ReportSources.SelectedItem.Files.SelectedItem;
                        if (reportFile != null && reportFile.IsCustom)
                        {
                            ex.AddInfo("Personalizzato", true);
                        }
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Builds designer parameters: no locations, selections, sub-reports or headers, plus the
        /// automatic SQL, template and column settings from the config.
        /// </summary>
        public Pellarex.EstroAF.Core.DEReportParams DEReportDesignerParams(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            try
            {
                mEntity = entity;
                var msgList = new Pellarex.EstroAF.MessageList();
                ExecuteCheckEntity(msgList);
                if (msgList.HasErrors || (!entity.WarningOff && msgList.HasWarnings))
                {
                    return null;
                }

                // The designer gets this fixed set of formula values instead of formulas computed
                // from the entity.
                var formulas = new Pellarex.EstroAF.DataParameters { 
                    new Pellarex.EstroAF.DataParameter("DivisaBase", Pellarex.EstroAF.DataType.String, "EUR"),
                    new Pellarex.EstroAF.DataParameter("DivisaBaseSimbolo", Pellarex.EstroAF.DataType.String, "E"),
                    new Pellarex.EstroAF.DataParameter("DivisaBaseDecimali", Pellarex.EstroAF.DataType.Int, 4),
                    new Pellarex.EstroAF.DataParameter("DivisaBaseDecimaliMag", Pellarex.EstroAF.DataType.Int, 2),
                    new Pellarex.EstroAF.DataParameter("DivisaBaseDecimaliValUnit", Pellarex.EstroAF.DataType.Int, 8),
                    new Pellarex.EstroAF.DataParameter("QuantitaDecimali", Pellarex.EstroAF.DataType.Int, 2),
                    new Pellarex.EstroAF.DataParameter("QuantitaMagDecimali", Pellarex.EstroAF.DataType.Int, 2),
                };

                return new Pellarex.EstroAF.Core.DEReportParams() {
                    Locations = new List<Location>(),
                    Formulas = formulas,
                    RecordSelections = new Pellarex.EstroAF.DataParameters(),
                    FileInput = GetReportFilePath(entity.ReportSources.SelectedItem),
                    FileType = outputType,
                    SubReports = new List<SubReportInfo>(),
                    Header = string.Empty,
                    HeaderSelection = string.Empty,
                    NoDBSource = entity.NoDBSource,
                    SqlAuto = mConfig.SqlAuto,
                    TemplateAuto = mConfig.TemplateAuto,
                    ColumnDefinitionsAuto = mConfig.ColumnDefinitionsAuto
                };
            }
            catch (Exception ex)
            {
                ex.AddInfo("ItemName", mConfig.ItemName);
                ex.AddInfo("Personalizzato", mConfig.IsCustom || mConfig is Pellarex.EstroAF.Core.AutoReportConfig);
                if (mConfig.Extension != null && mConfig.Extension.Definitions != null)
                {
                    ex.AddInfo("Personalizzato", true);
                }

                if (entity.ReportSources != null)
                {
                    if (entity.ReportSources.SelectedItem != null && entity.ReportSources.SelectedItem.Files.Count > 0)
                    {
                        Pellarex.EstroAF.ReportFile reportFile = entity.ReportSources.SelectedItem.Files.SelectedItem;
                        if (reportFile != null && reportFile.IsCustom)
                        {
                            ex.AddInfo("Personalizzato", true);
                        }
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Gathers locations and sub-reports once and uses the same lists for cleanup, parameters
        /// and filling.
        /// </summary>
        private Pellarex.EstroAF.Core.DEReportParams DEReportViewerParamsCore(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.ReportOuputType outputType)
        {
            var locations = ExecuteGetLocations();
            var subReports = ExecuteGetSubReportInfos();

            // Removes leftover rows for this user and item before the tables are filled again.
            DECleanupLocations(locations, subReports);

            var param = new Pellarex.EstroAF.Core.DEReportParams()
            {
                Locations = locations,
                Formulas = ExecuteGetDataParameters("Formulas"),
                RecordSelections = ExecuteGetDataParameters("RecordSelections"),
                FileInput = GetReportFilePath(entity.ReportSources.SelectedItem),
                FileType = outputType,
                SubReports = subReports,
                Header = ExecuteGetHeader(),
                HeaderSelection = ExecuteGetHeaderSelection(),
                NoDBSource = entity.NoDBSource,
                SqlAuto = mConfig.SqlAuto,
                TemplateAuto = mConfig.TemplateAuto,
                ColumnDefinitionsAuto = mConfig.ColumnDefinitionsAuto,
                ItemName = mItemName
            };

            // Runs after the object is built, because it appends user and item filters to the
            // RecordSelections created above.
            DEFillLocations(param);
            // Script formulas and selections are added last, after the extension values and
            // location filters.
            DEApplyVBScript(entity, param);

            return param;
        }

        /// <summary>
        /// Called once printing is done: cleans the location tables, then runs the subclass
        /// end-print action.
        /// </summary>
        public void DEReportEndPrintAction(Pellarex.EstroAF.AbstractReportEntity entity)
        {
            try
            {
                mEntity = entity;

                var locations = ExecuteGetLocations();
                var subReports = ExecuteGetSubReportInfos();

                DECleanupLocations(locations, subReports);

                ExecuteEndPrintAction();
            }
            catch (Exception ex)
            {
                ex.AddInfo("ItemName", mConfig.ItemName);
                ex.AddInfo("Personalizzato", mConfig.IsCustom || mConfig is Pellarex.EstroAF.Core.AutoReportConfig);
                if (mConfig.Extension != null && mConfig.Extension.Definitions != null)
                {
                    ex.AddInfo("Personalizzato", true);
                }

                if (entity.ReportSources != null)
                {
                    if (entity.ReportSources.SelectedItem != null && entity.ReportSources.SelectedItem.Files.Count > 0)
                    {
                        Pellarex.EstroAF.ReportFile reportFile = entity.ReportSources.SelectedItem.Files.SelectedItem;
                        if (reportFile != null && reportFile.IsCustom)
                        {
                            ex.AddInfo("Personalizzato", true);
                        }
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Fills each top-level location's table through its callback when one is set. It then adds
        /// two equality filters on that table's UserName and ItemName columns, so the report reads
        /// only this user's and this item's rows. For table "T" the parameters are named
        /// "TUserName" and "TItemName". Sub-report locations are not filled here.
        /// </summary>
        private void DEFillLocations(Pellarex.EstroAF.Core.DEReportParams reportParams)
        {
            foreach (var location in reportParams.Locations)
            {
                if (location.FillReportTable != null) location.FillReportTable();

                reportParams.RecordSelections.Add(new Pellarex.EstroAF.DataParameter(location.ReportTable + "UserName", "UserName", 
                    location.ReportTable, Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.Equal, Pellarex.EstroAF.UserContext.Current.User));
                reportParams.RecordSelections.Add(new Pellarex.EstroAF.DataParameter(location.ReportTable + "ItemName", "ItemName", 
                    location.ReportTable, Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.Equal, mItemName));
            }
        }

        /// <summary>
        /// The subclass hook runs first, then the main locations are cleaned, then each
        /// sub-report's locations. A failure in a sub-report is tagged with its name and rethrown,
        /// so any later sub-reports are not cleaned.
        /// </summary>
        private void DECleanupLocations(List<Location> locations, List<SubReportInfo> subReports)
        {
            BeforeCleanupLocations();

            DECleanupLocationsCore(locations);

            foreach (var item in subReports)
            {
                try
                {
                    DECleanupLocationsCore(item.Locations);
                }
                catch(Exception ex)
                {
                    ex.AddInfo("SubReportName", item.Name);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes this user's and item's rows from each location table using one connection and
        /// one shared parameter set. The table name is formatted into the SQL, while user and item
        /// are bound parameters.
        /// </summary>
        private void DECleanupLocationsCore(List<Location> locations)
        {
            var db = DataDBFactory.DBCreate();

            var pars = new DataParameters(new DataParameter[] {
                new DataParameter("UserName", DataType.String, UserContext.Current.User),
                new DataParameter("ItemName", DataType.String, mItemName)
            });

            foreach (var location in locations)
            {
                try
                {
                    db.ExecuteCommand(string.Format(@"DELETE FROM {0} WHERE UserName = @UserName AND ItemName = @ItemName", location.ReportTable), pars);
                }
                catch (Exception ex)
                {
                    // Tags the failing table and rethrows, so the tables after it are not cleaned.
                    ex.AddInfo("ReportTable", location.ReportTable);
                    throw;
                }
            }
        }

        private void DEApplyVBScript(Pellarex.EstroAF.AbstractReportEntity entity, Pellarex.EstroAF.Core.DEReportParams pars)
        {
            // Nothing is added when the entity has no VB report item. A formula's column type
            // comes from the runtime type of its value, for example an int value gives
            // DBHelper.GetDbColumnType(typeof(int)).
            entity.VBReportItem?.Formulas.ForEach(a => pars.Formulas.Add(new DataParameter(a.ReportFormula, DBHelper.GetDbColumnType(a.Value.GetType()), a.Value)));
            // Script record selections are appended as they are, after the location filters.
            entity.VBReportItem?.RecordSelections.ForEach(a => pars.RecordSelections.Add(a));
        }
        #endregion
        #endregion
    }
}
