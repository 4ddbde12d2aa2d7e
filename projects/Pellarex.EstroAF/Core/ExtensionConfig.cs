/*
 * Builds runtime configuration objects for cards, card engines, reports, data lists, code lookups,
 * menus, widgets, dashboards and services from deployment records read through XmlDeploymentDAL.
 * It also merges those records as extensions into configurations built elsewhere. Get* methods
 * create a config only when the record exists and is enabled, and many also require
 * CheckGroupsSecurity to pass; AddExtension overloads change a config passed in. Private helpers
 * turn panel, grid, ribbon, report and entity-extension records into UI and field definitions, and
 * read column schemas by running SQL through DataDBFactory. Group checks and the choice of
 * database source read the current UserContext and UserContextCore, so most calls need an active
 * user context.
 */
namespace Pellarex.EstroAF.Core
{
	using Pellarex.EstroAF.AutoEntity;
	using Pellarex.EstroAF.Engines;
	
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml.Linq;
	using System.Xml.XPath;



	/// <summary>
	/// Reached through Current, because the constructor is private; the class keeps no per-item
	/// state, so every Get* and AddExtension call reads the deployment records afresh.
	/// </summary>
	internal class ExtensionConfig
	{
		/// <summary>
		/// Holds the shared instance returned by Current; it stays null until Current is read while
		/// UserContext.Current is set.
		/// </summary>
		private static ExtensionConfig mCurrent;

		private ExtensionConfig()
		{
			this.LastErrors = new MessageList();
		}

		/// <summary>
		/// Creates the instance lazily but stores it only when UserContext.Current is non-null.
		/// Without a user context each read returns a new, uncached instance with its own empty
		/// LastErrors, so anything set on it is gone by the next read.
		/// </summary>
		public static ExtensionConfig Current
		{
			get
			{
				if (ExtensionConfig.mCurrent == null)
				{
					ExtensionConfig extensionConfig = new ExtensionConfig();
					if (UserContext.Current == null)
						return extensionConfig;
					ExtensionConfig.mCurrent = extensionConfig;
				}
				return ExtensionConfig.mCurrent;
			}
		}

		public MessageList LastErrors { get; private set; }

		/// <summary>
		/// Adds the deployment extensions of the card's menu item to an existing card config:
		/// panels, slave grids, XAML containers, override grids, override controls, slaves with
		/// their column schemas, report links, ribbon commands, document navigation and the DMS
		/// class. All of these require the menu item to exist, be enabled and pass the group check.
		/// Widgets are read afterwards in every case.
		/// </summary>
		public void AddExtension(CardConfig config)
		{
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);

				// The three container lists come from one panel read, so UI containers, slave
				// grids and dynamic XAML containers stay consistent for the same item.
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				// Called without an item name, so these grids get no TableName lookup; the
				// override grids below pass the item name and do get one.
				config.Extension.UIGridContainers = GetUIGridExtensions(XmlDeploymentDAL.GetViewSlaves(config.ItemName));
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);

				List<XmlViewSlavesEntity> addGridList = XmlDeploymentDAL.GetViewSlavesOverrideGrids(config.ItemName);
				config.Extension.UIOverrideGridContainers = GetUIGridExtensions(addGridList, config.ItemName);

				// Each override control has its own group list, so a control can be withheld from
				// some users even when the whole card is visible to them.
				foreach (XmlUIExtensionsControlsEntity controlEntity in XmlDeploymentDAL.GetOverrideControls(config.ItemName))
				{
					if (CheckGroupsSecurity(controlEntity.Groups))
					{
						OverrideControl overrideControl = new OverrideControl();
						overrideControl.Property = controlEntity.FieldName;
						overrideControl.Action = controlEntity.OverrideAction;
						config.Extension.UIOverrideControls.Add(overrideControl);
					}
				}

				foreach (XmlViewSlavesEntity viewSlave in XmlDeploymentDAL.GetViewSlaves(config.ItemName))
				{
					Slave slave = new Slave();
					slave.SlaveName = viewSlave.SlaveName;
					slave.TableName = viewSlave.TableName;
					slave.ForeignKey = viewSlave.ForeignKey;
					slave.OneToMany = viewSlave.OneToMany;
					slave.RowKey = viewSlave.RowKey;

					// Runs the slave's SQL only to learn its column names, types and lengths,
					// which fill the slave's FieldColumnInfo before it is registered.
					this.FillColumnSchema(viewSlave.Sql, slave.FieldColumnInfo);

					config.Slaves.Add(slave.SlaveName, slave);
				}

				this.AddReportLinks(config.ItemName, config.Reports);
				this.AddRibbonCommand(config.ItemName, config.Extension.UICommands);
				// ReadDocumentNavigation keeps any existing navigation value that the menu item
				// leaves null, so settings already on the config are merged rather than replaced.
				config.DocumentNavigationConfig = this.ReadDocumentNavigation(menuItem, config.DocumentNavigationConfig);
				config.SdkDmsIdClasseDocumentale = menuItem.DmsIdClasse;
			}

			// Outside the security block, so widgets linked to the item are added even when the
			// menu item is missing, disabled or denied.
			this.ReadWidgetList(config.ItemName, config);
		}

		/// <summary>
		/// Returns a new card config, or null when the view info is missing, disabled or denied by
		/// the group check. Fields come from the view info, field columns from the view SQL schema,
		/// then slaves, panels, ribbon commands, report links, widgets, DMS class and document
		/// navigation.
		/// </summary>
		public CardConfig GetCardConfig(string itemName, List<TemplateEntity> templates, DMSConfig dmsConfig)
		{
			CardConfig config = null;

			XmlViewInfoEntity viewInfo = XmlDeploymentDAL.GetViewInfo(itemName);
			if (viewInfo != null && this.CheckGroupsSecurity(viewInfo.XmlGroups) && viewInfo.Enabled)
			{
				// HasTemplate is true only for a non-null, non-empty template list.
				config = new CardConfig()
				{
					ItemName = itemName,
					DMSConfig = dmsConfig,
					Templates = templates,
					HasTemplate = templates != null && templates.Count > 0,
					IsCounter = viewInfo.IsCounter,
					SPAllowAction = viewInfo.SPAllowAction,
					Attribute = viewInfo.Attribute,
					TableName = viewInfo.TableName
					,
					PrimaryKeyName = viewInfo.PrimaryKeyName
				};

				FillColumnSchema(viewInfo.Sql, config.FieldColumns);

				foreach (XmlViewSlavesEntity viewSlave in XmlDeploymentDAL.GetViewSlaves(itemName))
				{
					AddCardConfigSlave(config, viewSlave);
				}

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);

				this.AddRibbonCommand(itemName, config.Extension.UICommands);
				this.AddReportLinks(itemName, config.Reports);
				this.ReadWidgetList(config.ItemName, config);
				// The menu item is read without a null check, so every view info record used here
				// needs a matching menu item record.
				XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(itemName);
				config.SdkDmsIdClasseDocumentale = menuItem.DmsIdClasse;
				// All three navigation names must be non-empty here. ReadDocumentNavigation, by
				// contrast, acts when any one of them is set.
				if (!string.IsNullOrEmpty(menuItem.DocNavEngineQAN) && !string.IsNullOrEmpty(menuItem.DocNavEntityQAN) && !string.IsNullOrEmpty(menuItem.DocNavManagerQAN))
				{
					config.DocumentNavigationConfig = new DocumentNavigationConfig()
					{
						ItemName = itemName,
						UIManagerQualifiedName = menuItem.DocNavManagerQAN,
						EntityQualifiedName = menuItem.DocNavEntityQAN,
						EngineQualifiedName = menuItem.DocNavEngineQAN
					};
				}
			}
			return config;
		}

		/// <summary>
		/// Maps one view slave record to a Slave, fills its column info from the slave SQL and
		/// registers it under SlaveName. The mapping matches the slave loop in
		/// AddExtension(CardConfig).
		/// </summary>
		private void AddCardConfigSlave(CardConfig config, XmlViewSlavesEntity viewSlave)
		{
			Slave slave = new Slave();
			slave.SlaveName = viewSlave.SlaveName;
			slave.TableName = viewSlave.TableName;
			slave.ForeignKey = viewSlave.ForeignKey;
			slave.RowKey = viewSlave.RowKey;
			slave.OneToMany = viewSlave.OneToMany;

			FillColumnSchema(viewSlave.Sql, slave.FieldColumnInfo);

			config.Slaves.Add(slave.SlaveName, slave);
		}

		/// <summary>
		/// Opens a new DataDB for each call and adds one FieldColumnInfo per result column, keyed
		/// by column name. Dictionary.Add throws ArgumentException on an existing key, so the
		/// target must not already hold a column of the same name. For example, filling the same
		/// config.FieldColumns twice fails on the first column of the second call.
		/// </summary>
		private void FillColumnSchema(string sql, Dictionary<string, FieldColumnInfo> fieldColumns)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			List<DataColumn> columnsSchema = dataDB.GetSchemaColumnsFromSql(sql);
				
				foreach (DataColumn column in columnsSchema)
				{
					fieldColumns.Add(column.ColumnName, new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength));
				}
		}

		
		/// <summary>
		/// Builds an auto card config from the view info. Unlike GetCardConfig it checks only
		/// Enabled and applies no group check. It returns null when the view info is missing or
		/// disabled.
		/// </summary>
		public CardConfig GetAutoCardConfig(string itemName, List<TemplateEntity> templates, DMSConfig dmsConfig)
		{
			AutoCardConfig config = null;

			XmlViewInfoEntity viewInfo = XmlDeploymentDAL.GetViewInfo(itemName);
			if (viewInfo != null && viewInfo.Enabled)
			{
				config = new AutoCardConfig();

				config.ItemName = itemName;

				// The description simply mirrors the table name, and the memo field name below is
				// the same for every auto card.
				config.TableName = config.Description = viewInfo.TableName;
				config.PrimaryKeyName = viewInfo.PrimaryKeyName;
				config.IsCounter = viewInfo.IsCounter;
				config.SPAllowAction = viewInfo.SPAllowAction;
				config.MemoFieldName = "IdMemoNote";

				FillColumnSchema(viewInfo.Sql, config.FieldColumns);

				double width;
				double height = 0;

				XmlMenuItemEntity menuItemProp = XmlDeploymentDAL.GetMenuItem(itemName);

				// menuItemProp is not null-checked, so an auto card needs a menu item record; an
				// empty or missing Size gives width and height of 0.
				ReadWindowSize(out width, out height, menuItemProp.Size);
				config.Width = width;
				config.Height = height;

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(itemName);
				config.Extension.UIContainers = this.GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = this.GetUIXAMLExtensions(addPanelList);

				List<XmlViewSlavesEntity> viewSlaves = XmlDeploymentDAL.GetViewSlaves(itemName);

				config.Extension.UIGridContainers = this.GetUIGridExtensions(viewSlaves);

				AddReportLinks(itemName, config.Reports);

				AddRibbonCommand(itemName, config.Extension.UICommands);

				// The first UI container becomes the main container and leaves the extension list.
				// GetUIContainers puts XAML panels before control panels, so a XAML panel, when
				// present, takes this role. An empty list makes the List indexer throw
				// ArgumentOutOfRangeException, so an auto card needs at least one panel record.
				config.UIMainContainer = config.Extension.UIContainers[0];
				config.Extension.UIContainers.RemoveAt(0);

				config.DMSConfig = dmsConfig;

				config.Templates = templates;
				config.HasTemplate = (config.Templates != null && config.Templates.Count > 0);

				ReadWidgetList(config.ItemName, config);

				// Slaves are read from the DAL again here rather than reusing viewSlaves; each
				// goes through AddCardConfigSlave.
				foreach (XmlViewSlavesEntity viewSlave in XmlDeploymentDAL.GetViewSlaves(itemName))
				{
					AddCardConfigSlave(config, viewSlave);
				}
			}

			return config;
		}

		/// <summary>
		/// Adds entity extension definitions and slaves to a card engine config when its menu item
		/// exists, is enabled and passes the group check. It also replaces SPAllowAction when the
		/// menu item supplies a non-blank one.
		/// </summary>
		public void AddExtension(CardEngineConfig config)
		{
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);

				// Extension records are split by TableName: those for the main table go to the
				// engine, and each slave already in SlavesConfig gets the records for its own
				// table. Slaves added further down are not in that loop and get no
				// entity-extension definitions from it.
				config.Extension.Definitions = AddEntityExtensionProperty(entityExtensions.Where(a => a.TableName == config.TableName).ToList());
				foreach (CardEngineSlaveConfig slaveConfig in config.SlavesConfig.Values)
				{
					slaveConfig.Extension.Definitions = AddEntityExtensionProperty(entityExtensions.Where(a => a.TableName == slaveConfig.TableName).ToList());
				}

				List<XmlViewSlavesEntity> viewSlaves = XmlDeploymentDAL.GetViewSlaves(config.ItemName);
				foreach (XmlViewSlavesEntity slave in viewSlaves)
				{
					// The schema is read for every slave, but it is used only for auto slaves.
					List<DataColumn> columnsSchema = DataDBFactory.DBCreate().GetSchemaColumnsFromSql(slave.Sql);

					CardEngineSlaveExtension slaveExtension = new CardEngineSlaveExtension();
					slaveExtension.Definitions = new List<FieldColumnInfo>();

					// Only auto slaves get column definitions from the schema; a non-auto slave
					// keeps the Extension its new CardEngineSlaveConfig starts with.
					if (slave.IsAuto)
					{
						Int16 rowNumber = 0;
						foreach (DataColumn column in columnsSchema)
						{
							slaveExtension.Definitions.Add(new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength));
							rowNumber++;
						}
					}

					CardEngineSlaveConfig slaveConfig = new CardEngineSlaveConfig()
					{
						IsAuto = slave.IsAuto,
						TableName = slave.TableName,
						ForeignKey = slave.ForeignKey,
						SqlRead = slave.SqlRead,
						OneToMany = slave.OneToMany,
						RowKey = slave.RowKey,
						RowNumber = slave.RowNumber,
						SlaveName = slave.SlaveName
					};

					if (slave.IsAuto)
					{
						slaveConfig.Extension = slaveExtension;
					}

					config.SlavesConfig.Add(slave.SlaveName, slaveConfig);

				}

				// A blank SPAllowAction on the menu item leaves the view's value in place.
				if (!String.IsNullOrWhiteSpace(menuItem.SPAllowAction))
				{
					config.SPAllowAction = menuItem.SPAllowAction;
				}
			}
		}

		/// <summary>
		/// Builds a card engine config from the view info, with field columns from the view SQL,
		/// and returns null when the record is missing, disabled or denied. Slaves are registered
		/// in two passes.
		/// </summary>
		public CardEngineConfig GetCardEngineConfig(string itemName)
		{
			CardEngineConfig config = null;

			XmlViewInfoEntity viewInfo = XmlDeploymentDAL.GetViewInfo(itemName);
			
			if (viewInfo != null && CheckGroupsSecurity(viewInfo.XmlGroups) && viewInfo.Enabled)
			{
				config = new CardEngineConfig();
				config.ItemName = itemName;
				config.IsCounter = viewInfo.IsCounter;
				config.SPAllowAction = viewInfo.SPAllowAction;
				config.TableName = viewInfo.TableName;
				config.PrimaryKeyName = viewInfo.PrimaryKeyName;
				config.SqlRead = viewInfo.SqlRead;

				FillColumnSchema(viewInfo.Sql, config.FieldColumns);

				List<XmlViewSlavesEntity> viewSlaves = XmlDeploymentDAL.GetViewSlaves(itemName);

				// One-to-many slaves are added first with row key, SqlRead and RowNumber.
				// One-to-one slaves follow with only name, table, foreign key and IsAuto, so those
				// three fields stay at their defaults for them.
				foreach (XmlViewSlavesEntity viewSlave in viewSlaves.Where(a => a.OneToMany))
				{
					CardEngineSlaveConfig slaveConfig = new CardEngineSlaveConfig();
					slaveConfig.SlaveName = viewSlave.SlaveName;
					slaveConfig.TableName = viewSlave.TableName;
					slaveConfig.ForeignKey = viewSlave.ForeignKey;
					slaveConfig.RowKey = viewSlave.RowKey;
					slaveConfig.SqlRead = viewSlave.SqlRead;
					slaveConfig.RowNumber = viewSlave.RowNumber;
					slaveConfig.OneToMany = true;
					slaveConfig.IsAuto = viewSlave.IsAuto;

					config.Add(slaveConfig);
				}

				foreach (XmlViewSlavesEntity viewSlave in viewSlaves.Where(a => !a.OneToMany))
				{
					CardEngineSlaveConfig slaveConfig = new CardEngineSlaveConfig();
					slaveConfig.SlaveName = viewSlave.SlaveName;
					slaveConfig.TableName = viewSlave.TableName;
					slaveConfig.ForeignKey = viewSlave.ForeignKey;
					slaveConfig.OneToMany = false;
					slaveConfig.IsAuto = viewSlave.IsAuto;

					config.Add(slaveConfig);
				}
			}
			return config;
		}

		/// <summary>
		/// Builds an engine config with no group check. Columns come from the whole table ("Select
		/// * from" plus the table name) rather than from the view SQL. Each column becomes both a
		/// field and an extension definition. Every slave is marked IsAuto and gets definitions
		/// from its own table.
		/// </summary>
		public CardEngineConfig GetAutoCardEngineConfig(string itemName)
		{
			CardEngineConfig config = null;

			XmlViewInfoEntity viewInfo = XmlDeploymentDAL.GetViewInfo(itemName);
			if (viewInfo != null && viewInfo.Enabled)
			{
				config = new CardEngineConfig();
				// One DataDB instance serves the main table and all slave schema reads.
				DataDB dataDB = DataDBFactory.DBCreate();
				config.ItemName = itemName;
				config.IsCounter = viewInfo.IsCounter;
				config.SPAllowAction = viewInfo.SPAllowAction;

				config.PrimaryKeyName = viewInfo.PrimaryKeyName;
				config.TableName = viewInfo.TableName;
				List<DataColumn> columnsSchema = dataDB.GetSchemaColumnsFromSql(String.Format("Select * from {0}", config.TableName));

				config.Extension.Definitions = new List<FieldColumnInfo>();
				foreach (DataColumn column in columnsSchema)
				{
					config.Add(column.ColumnName, new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength));
					config.Extension.Definitions.Add(new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength));
				}

				List<XmlViewSlavesEntity> viewSlaves = XmlDeploymentDAL.GetViewSlaves(itemName);
				foreach (XmlViewSlavesEntity slave in viewSlaves)
				{
					columnsSchema = dataDB.GetSchemaColumnsFromSql(String.Format("Select * from {0}", slave.TableName));

					CardEngineSlaveExtension slaveExtension = new CardEngineSlaveExtension();
					slaveExtension.Definitions = new List<FieldColumnInfo>();
					foreach (DataColumn column in columnsSchema)
					{
						slaveExtension.Definitions.Add(new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength));
					}

					CardEngineSlaveConfig slaveConfig = new CardEngineSlaveConfig()
					{
						IsAuto = true,
						Extension = slaveExtension,
						TableName = slave.TableName,
						ForeignKey = slave.ForeignKey,
						OneToMany = slave.OneToMany,
						RowKey = slave.RowKey,
						RowNumber = slave.RowNumber,
						SlaveName = slave.SlaveName,
						SqlRead = slave.SqlRead
					};

					config.SlavesConfig.Add(slave.SlaveName, slaveConfig);

				}
			}

			return config;
		}

		/// <summary>
		/// Maps a column definition kind to a CLR type full name. Text gives System.String, Integer
		/// gives System.Int32, and so on. For a Code definition the database type of the matching
		/// column decides: String maps to System.String, Int to System.Int32, and anything else to
		/// System.String. The property must exist in columnsSchema, since the FirstOrDefault result
		/// is dereferenced. Combo and unlisted kinds return an empty string.
		/// </summary>
		private static String GetColumnTypeAutoCard(List<DataColumn> columnsSchema, ColumnDefintionInfo columnDefinition)
		{
			String columnType = String.Empty;
			switch (columnDefinition.Type)
			{
				case ColumnType.TextDefinition:
					columnType = typeof (string).FullName;
					break;
				case ColumnType.IntegerDefinition:
					columnType = typeof (Int32).FullName;
					break;
				case ColumnType.DecimalDefinition:
					columnType = typeof (decimal).FullName;
					break;
				case ColumnType.DoubleDefinition:
					columnType = typeof (double).FullName;
					break;
				case ColumnType.BooleanDefinition:
					columnType = typeof (Boolean).FullName;
					break;
				case ColumnType.DateDefinition:
					columnType = typeof (DateTime).FullName;
					break;
				case ColumnType.CodeDefinition:
					DataType columnDataType = DBHelper.GetDbColumnType(columnsSchema.FirstOrDefault(a => a.ColumnName == columnDefinition.Property).DataType);
					switch (columnDataType)
					{
						case DataType.String:
							columnType = typeof(String).FullName;
							break;
						case DataType.Int:
							columnType = typeof(Int32).FullName;
							break;
						default:
							columnType = typeof(String).FullName;
							break;
					}
					break;
				case ColumnType.ComboDefinition:
					break;
			}
			return columnType;
		}

		/// <summary>
		/// Adds report extensions to a report config. Text-file reports are added first and outside
		/// the security check, so they apply even when the menu item is missing, disabled or
		/// denied, though each text line has its own filters. The rest requires the menu item to
		/// pass: panels, catalog report files, entity properties and report ribbon commands.
		/// </summary>
		public void AddExtension(ReportConfig config)
		{
			this.AddReportFileFromTxt(config);

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);

				// AddReportFile attaches catalog files only to sources that already hold a file
				// with a matching name, so it depends on ReportSources being filled before this
				// call.
				this.AddReportFile(config);

				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);
				this.AddReportProperty(config, entityExtensions);

				this.AddReportRibbonCommand(config.ItemName, config.Extension.UICommands);
			}
		}

		/// <summary>
		/// Adds one ReportSource per report record for the item. Each source gets a single custom
		/// file whose SourceName is the record's Name.
		/// </summary>
		private void FillsReportSources(String itemName, ReportSources reportSources)
		{
			List<XmlReportFilesEntity> reports = XmlDeploymentDAL.GetReports(itemName);

			foreach (XmlReportFilesEntity xmlReports in reports)
			{
				ReportSource reportSource = new ReportSource();
				reportSource.Name = xmlReports.Name;
				reportSource.RelativePath = xmlReports.RelativePath;

				reportSource.Files.Add(new ReportFile()
				{
					Description = xmlReports.Description,
					IsCustom = true,
					Name = xmlReports.FileName,
					SourceName = xmlReports.Name
				});

				reportSources.Add(reportSource);
			}
		}

		/// <summary>
		/// Builds an auto report config with no group check and returns null when the menu item is
		/// missing or disabled. ViewerType falls back to CR when the item has no report-default
		/// record, and IsFromSDK is the inverse of SDP.
		/// </summary>
		public ReportConfig GetAutoReportConfig(string itemName, List<TemplateEntity> templates)
		{
			AutoReportConfig config = null;

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(itemName);
			if (menuItem != null && menuItem.Enabled)
			{
				XmlReportDefaultEntity xmlReport = XmlDeploymentDAL.GetReportDefault(itemName);

				config = new AutoReportConfig()
				{
					ItemName = itemName,
					IsCustom = true,
					IsFromSDK = !menuItem.SDP,
					ViewerType = xmlReport?.ViewerType ?? ReportViewerType.CR
				};

				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);
				this.AddReportProperty(config, entityExtensions);

				Double width;
				Double height = 0;

				ReadWindowSize(out width, out height, menuItem.Size);
				config.Width = width;
				config.Height = height;

				this.FillsReportSources(itemName, config.ReportSources);
				// The first source becomes the selected one, so the item needs at least one report
				// record to fill ReportSources.
				config.ReportSources.SelectedItem = config.ReportSources[0];

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = this.GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = this.GetUIXAMLExtensions(addPanelList);

				// Same rule as the auto card: the first container becomes the main one and leaves
				// the list, so at least one panel record is needed.
				config.UIMainContainer = config.Extension.UIContainers[0];
				config.Extension.UIContainers.RemoveAt(0);

				config.Templates = templates;
				config.HasTemplate = templates != null && templates.Count > 0;

			}

			return config;
		}

		/// <summary>
		/// A lighter report config than the auto variant. It has UI containers, report sources and
		/// templates, but no entity properties, window size or XAML containers. It returns null
		/// when the menu item is missing or disabled.
		/// </summary>
		public ReportConfig GetReportConfig(string itemName, List<TemplateEntity> templates)
		{
			ReportConfig config = null;

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(itemName);
			if (menuItem != null && menuItem.Enabled)
			{
				XmlReportDefaultEntity xmlReport = XmlDeploymentDAL.GetReportDefault(itemName);

				config = new ReportConfig()
				{
					ItemName = itemName,
					IsCustom = true,
					IsFromSDK = !menuItem.SDP,
					ViewerType = xmlReport?.ViewerType ?? ReportViewerType.CR
				};

				config.Extension.UIContainers = GetUIContainers(XmlDeploymentDAL.GetPanels(config.ItemName));

				this.FillsReportSources(itemName, config.ReportSources);
				config.ReportSources.SelectedItem = config.ReportSources[0];

				config.Templates = templates;
				config.HasTemplate = templates != null && templates.Count > 0;
			}

		return config;
	}

		/// <summary>
		/// For each report source, looks in the tenant folder, under xRptUser for the DE viewer and
		/// RptUser otherwise, for a .txt file named after the source's first file inside the
		/// source's relative path. Only sources whose relative path starts with "peldero", ignoring
		/// case, are considered. Each non-blank line of the file describes one extra report file
		/// that may be added to the source.
		/// </summary>
		private void AddReportFileFromTxt(ReportConfig reportConfig)
		{
			String rptReportFolder = reportConfig.ViewerType == ReportViewerType.DE ? "xRptUser" : "RptUser";
			String userCustomFile = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), rptReportFolder);
			foreach (ReportSource rptSource in reportConfig.ReportSources)
			{
				// Every source needs at least one file. For example, a first file Orders.rpt leads
				// to Orders.txt.
				String txtFile = Path.ChangeExtension(rptSource.Files[0].Name, ".txt");
				String fileToCheck = Path.Combine(userCustomFile, Path.Combine(rptSource.RelativePath, txtFile));
				if (File.Exists(fileToCheck) && rptSource.RelativePath.ToLower().StartsWith("peldero"))
				{
					StreamReader fileStream = null;
					try
					{
						fileStream = new StreamReader(fileToCheck, new ASCIIEncoding());
						while (!fileStream.EndOfStream)
						{
							bool isVisible = true;
							string roww = fileStream.ReadLine();
							if (!String.IsNullOrWhiteSpace(roww.Trim()))
							{
								// A line splits into at most 7 fields, and the seventh keeps any
								// remaining text. Array.Resize pads the array to 7 with nulls, so
								// the line "Sales" leaves fields 1 to 6 null; that is why the
								// checks below use IsNullOrEmpty and ?.. In a line such as
								// "Sales;Monthly;default;;ITEM1;admin,users", field 0 is the name,
								// 1 the description, 2 the default marker, 3 the database source,
								// 4 the item and 5 the groups.
								string[] row = roww.Split(new char[] { ';' }, 7);
								Array.Resize(ref row, 7);
					
								ReportFile customFile = new ReportFile();
								customFile.Name = row[0].Trim();
								customFile.Description = row[1]?.Trim();
								customFile.IsCustom = true;
								customFile.SourceName = rptSource.Files[0].Name;

								// A name without the .rpt extension gets it appended, so "Sales"
								// becomes "Sales.rpt".
								if (!Path.GetExtension(customFile.Name).Equals(".rpt"))
								{
									customFile.Name += ".rpt";
								}

								// Field 3, when set, must equal the working database source
								// ignoring case; it is compared without trimming.
								if (!String.IsNullOrEmpty(row[3]))
								{
									if (!GetConfiguratorWorkingDBSource().ToLower().Equals(row[3].ToLower()))
									{
										isVisible = false;
									}
								}
								// Field 4, when set, must equal this report's item name after
								// trimming and ignoring case.
								if (!String.IsNullOrEmpty(row[4]))
								{
									if (!row[4].Trim().ToLower().Equals(reportConfig.ItemName.ToLower()))
									{
										isVisible = false;
									}
								}

								if (isVisible)
								{
									// Field 5 is a comma-separated group list, and the user must
									// belong to at least one listed group. Entries are lower-cased
									// but not trimmed, so in "admin, users" the second entry is "
									// users".
									if (!String.IsNullOrEmpty(row[5]))
									{
										string[] itemGroups = row[5].ToLower().Split(new[]{","}, StringSplitOptions.RemoveEmptyEntries);
										List<GroupEntity> groups = AppConfig.GetUserGroups(UserContext.Current.User);
										isVisible = false;
										foreach (GroupEntity group in groups)
										{
											String codGroup = group.CodGroup.ToLower();
											if (itemGroups.Where(a => a.Equals(codGroup)).FirstOrDefault() != null)
											{
												isVisible = true;
												break;
											}
										}
									}

									if (isVisible)
									{
										rptSource.Files.Add(customFile);

										// A field 2 of "default" selects this file; a later
										// default line in the same file replaces the earlier
										// selection.
										if (row[2] != null && row[2].Trim().ToLower().Equals("default"))
										{
											rptSource.Files.SelectedItem = customFile;
										}
									}
								}
									

							}
						}
					}
					catch
					{
						throw;
					}
					finally
					{
						// The reader is closed in finally whether the read succeeds or not; any
						// exception still reaches the caller.
						if (fileStream != null)
						{
							fileStream.Close();
						}
					}

				}
			}
		}

		/// <summary>
		/// Looks up an item by exact name in the full menu list, which already applies the group
		/// and enabled filters. When nothing matches, it builds a menu item from an enabled widget
		/// record of the same name, defaulting the entity type to AutoCardEntity when the widget
		/// leaves it blank. It returns null when neither is found.
		/// </summary>
		public MenuItemConfig GetMenuItem(string itemName)
		{
			MenuItemConfig menuItem = GetMenuItemList(null).FirstOrDefault(a => a.Name == itemName);
			if (menuItem == null)
			{
				WidgetConfig widget = GetWidgetConfig(itemName);
				if (widget != null)
				{
					menuItem = new MenuItemConfig() { 
						Name = itemName, 
						Description = widget.Description,
						UIQualifiedName = widget.UIQualifiedName,
						EngineQualifiedName = widget.EngineQualifiedName,
						EntityQualifiedName = String.IsNullOrWhiteSpace(widget.EntityQualifiedName) ? typeof(AutoCardEntity).AssemblyQualifiedName : widget.EntityQualifiedName,
						IsFromCatalog = true
					};
				}
			}
			return menuItem;
		}

		
		private void ReadWindowSize(out Double width, out Double height, String size)
		{
			width = height = 0;
			if (String.IsNullOrWhiteSpace(size))
				return;
			String[] sizeParts = size.Split(new[] { ',' });
			if (sizeParts.Length == 1)
			{
				width = height = Convert.ToDouble(sizeParts[0].Trim());
				return;
			}
			width = Convert.ToDouble(sizeParts[0].Trim());
			height = Convert.ToDouble(sizeParts[1].Trim());
		}

		/// <summary>
		/// Converts the enabled menu item records for an area that pass the group check into
		/// MenuItemConfig objects. It sets the timeout, view attribute, auto UI names and type
		/// remapping, and keeps only the first item of each name.
		/// </summary>
		public List<MenuItemConfig> GetMenuItemList(string area)
		{
			List<XmlMenuItemEntity> menuItemsList = XmlDeploymentDAL.GetMenuItemsList(area);
			List<MenuItemConfig> itemsList = new List<MenuItemConfig>();
			foreach (XmlMenuItemEntity menuItem in menuItemsList)
			{
				if (CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
				{
					MenuItemConfig menuItemConfig = new MenuItemConfig();
					menuItemConfig.Name = menuItem.Item;
					menuItemConfig.Area = menuItem.Area;
					menuItemConfig.Description = menuItem.Description;
					menuItemConfig.Parent = menuItem.Parent;
					XmlMenuItemTimeoutEntity menuItemTimeoutEntity = XmlDeploymentDAL.GetMenuItemTimeOut(menuItemConfig.Name);
					if (menuItemTimeoutEntity != null)
					{
						menuItemConfig.CommandTimeout = menuItemTimeoutEntity.CommandTimeout;
					}
					menuItemConfig.Visible = menuItem.Visible;
					menuItemConfig.UIQualifiedName = menuItem.UIQualifiedName;
					menuItemConfig.EngineQualifiedName = menuItem.EngineQualifiedName;
					menuItemConfig.EntityQualifiedName = menuItem.EntityQualifiedName;
					menuItemConfig.IsFromCatalog = true;
					menuItemConfig.IsOverride = menuItem.Override;
					// IsAuto holds for exactly these five item types, which are the types
					// ApplyAutoLogic handles.
					menuItemConfig.IsAuto = (menuItem.ItemType == ItemType.CardAuto) || (menuItem.ItemType == ItemType.ReportAuto) || (menuItem.ItemType == ItemType.DataQuery) || (menuItem.ItemType == ItemType.PivotDataquery) || (menuItem.ItemType == ItemType.ExcelDataQuery);
					menuItemConfig.IsEnabled = menuItem.Enabled;

					menuItemConfig.Type = menuItem.ItemType;
					// Card-like types read their view info record and use its Attribute without a
					// null check, so such items need a view info record.
					if ((menuItemConfig.Type == ItemType.Card) || (menuItemConfig.Type == ItemType.CardAuto) || (menuItemConfig.Type == ItemType.ActiveCard) || (menuItemConfig.Type == ItemType.DataView) )
					{
						XmlViewInfoEntity xmlViewInfo = XmlDeploymentDAL.GetViewInfo(menuItem.Item);
						menuItemConfig.Attribute = xmlViewInfo.Attribute;
					}
					menuItemConfig.File = menuItem.File;
					menuItemConfig.IsFolder = (menuItemConfig.Type == ItemType.Folder);
					// ApplyAutoLogic must run before the remapping below. It switches on CardAuto
					// and ReportAuto, and after remapping those would be Card and Report, which
					// would reach its default branch and throw NotSupportedException because
					// IsAuto stays true.
					ApplyAutoLogic(menuItemConfig);

					if (menuItemConfig.Type == ItemType.CardAuto)
					{
						menuItemConfig.Type = ItemType.Card;
					}
					if (menuItemConfig.Type == ItemType.ReportAuto)
					{
						menuItemConfig.Type = ItemType.Report;
					}

					// A repeated item name keeps the first config built and drops the later ones.
					if (itemsList.FirstOrDefault(a => a.Name == menuItemConfig.Name) == null)
					{
						itemsList.Add(menuItemConfig);
					}
				}
			}
			return itemsList;
		}

		/// <summary>
		/// Projects every timeout record, with no enabled or group filtering.
		/// </summary>
		public List<MenuItemTimeout> GetAllMenuItemTimeout()
		{
			List<XmlMenuItemTimeoutEntity> menuItemsTimeout = XmlDeploymentDAL.GetMenuItemsTimeOuts();
			return menuItemsTimeout.Select(a => new MenuItemTimeout() { Item = a.Item, CommandTimeout = a.CommandTimeout }).ToList();
		}

		
		/// <summary>
		/// Sets fixed UI type names for auto items. CardAuto and ReportAuto also get fixed entity
		/// types, and the data-query types keep their own entity names. Non-auto items are left as
		/// they are; an auto item of any other type throws NotSupportedException.
		/// </summary>
		private static void ApplyAutoLogic(MenuItemConfig menuItem)
		{
			if (menuItem.IsAuto)
			{
				switch (menuItem.Type)
				{
					case ItemType.CardAuto:
						menuItem.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowAutoCard, WPFEstro";
						menuItem.EntityQualifiedName = typeof(AutoCardEntity).AssemblyQualifiedName;
						break;
					case ItemType.ReportAuto:
						menuItem.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowAutoReport, WPFEstro";
						menuItem.EntityQualifiedName = "Pellarex.EstroAF.AutoEntity.AutoReportEntity, CoreEntity";
						break;
					case ItemType.DataQuery:
						menuItem.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowDataQueryBase, WPFEstro";
						break;
					case ItemType.PivotDataquery:
						menuItem.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowPivotDataQueryBase, WPFEstro";
						break;
					case ItemType.ExcelDataQuery:
						menuItem.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowExcelDataQueryBase, WPFEstro";
						break;
					default:
						throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Wraps one item in a list so it goes through the same override and timeout pass.
		/// </summary>
		public void AddExtension(MenuItemConfig menuItemConfig)
		{
			List<MenuItemConfig> menuList = new List<MenuItemConfig>();
			menuList.Add(menuItemConfig);
			AddExtension(menuList);
		}

		/// <summary>
		/// Applies override records to menu items matched by name ignoring case, when the override
		/// is enabled and passes the group check. Items with no override record then receive only
		/// their command timeout.
		/// </summary>
		public void AddExtension(List<MenuItemConfig> menuList)
		{
			List<XmlMenuItemEntity> menuItemsListOverride = XmlDeploymentDAL.GetMenuItemsListOverride();
			foreach (XmlMenuItemEntity menuOverride in menuItemsListOverride)
			{
				MenuItemConfig menu = menuList.FirstOrDefault(a => (a.Name.ToLower() == menuOverride.Item.ToLower()));
				if (menu != null && this.CheckGroupsSecurity(menuOverride.XmlGroups) && menuOverride.Enabled)
				{
					// Visibility can only be switched off. A visible item with an override of
					// false becomes hidden, while a hidden item stays hidden even if the override
					// says true.
					if (menu.Visible)
					{
						menu.Visible = menuOverride.Visible;
					}
					// Each text field is replaced only when the override gives a non-blank value.
					// IsOverride, below, is always copied.
					if (!String.IsNullOrWhiteSpace(menuOverride.Description))
					{
						menu.Description = menuOverride.Description;
					}
					if (!String.IsNullOrWhiteSpace(menuOverride.UIQualifiedName))
					{
						menu.UIQualifiedName = menuOverride.UIQualifiedName;
					}
					if (!String.IsNullOrWhiteSpace(menuOverride.ManagerQualifiedName))
					{
						menu.ManagerQualifiedName = menuOverride.ManagerQualifiedName;
					}
					if (!String.IsNullOrWhiteSpace(menuOverride.EngineQualifiedName))
					{
						menu.EngineQualifiedName = menuOverride.EngineQualifiedName;
					}
					if (!String.IsNullOrWhiteSpace(menuOverride.EntityQualifiedName))
					{
						menu.EntityQualifiedName = menuOverride.EntityQualifiedName;
					}
					menu.IsOverride = menuOverride.Override;

					XmlMenuItemTimeoutEntity menuItemTimeoutEntity = XmlDeploymentDAL.GetMenuItemTimeOut(menuOverride.Item);
					if (menuItemTimeoutEntity != null)
					{
						menu.CommandTimeout = menuItemTimeoutEntity.CommandTimeout;
					}
				}
			}

			// Lists the lower-cased names that have no override record; Except also removes
			// duplicates. Items whose override record exists but was disabled or denied are
			// excluded here too, so they get no timeout from either loop.
			List<string> menuOverrideKeys = menuList.Select(a => a.Name.ToLower()).Except(menuItemsListOverride.Select(a=>a.Item.ToLower())).ToList();
			
			foreach (string item in menuOverrideKeys)
			{
				MenuItemConfig menu = menuList.FirstOrDefault(a => (a.Name.ToLower() == item.ToLower()));
				if (menu != null)
				{
					XmlMenuItemTimeoutEntity menuItemTimeoutEntity = XmlDeploymentDAL.GetMenuItemTimeOut(menu.Name);
					if (menuItemTimeoutEntity != null)
					{
						menu.CommandTimeout = menuItemTimeoutEntity.CommandTimeout;
					}
				}
			}
			
		}
	
		public List<NavigatorNewItemShortcut> GetShortcuts()
		{
			List<NavigatorNewItemShortcut> shortcuts = new List<NavigatorNewItemShortcut>();
			List<XmlNavigatorShortcutsEntity> xmlShortcuts = XmlDeploymentDAL.GetShortcuts();
			this.FillShortcuts(shortcuts, xmlShortcuts);
			return shortcuts;
		}

		/// <summary>
		/// Appends the shortcut records to the given list without checking for entries already
		/// present.
		/// </summary>
		public void AddExtension(List<NavigatorNewItemShortcut> shortcuts)
		{
			List<XmlNavigatorShortcutsEntity> xmlShortcuts = XmlDeploymentDAL.GetShortcuts();
			this.FillShortcuts(shortcuts, xmlShortcuts);
		}

		private void FillShortcuts(List<NavigatorNewItemShortcut> shortcuts, List<XmlNavigatorShortcutsEntity> xmlShortcuts)
		{
			foreach (XmlNavigatorShortcutsEntity shortcut in xmlShortcuts)
			{
				NavigatorNewItemShortcut newValue = new NavigatorNewItemShortcut();
				newValue.MenuItem = shortcut.MenuItem;
				newValue.Description = shortcut.Description;
				shortcuts.Add(newValue);
			}
		}

		/// <summary>
		/// Returns null when no views result. That includes a missing or disabled menu item;
		/// AddExtension reads the menu item again on its own.
		/// </summary>
		public DataListConfig GetDataListConfig(string cardItemName)
		{
			DataListConfig config = new DataListConfig();
			config.ItemName = cardItemName;

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(cardItemName);
			
			if (menuItem != null && menuItem.Enabled)
			{
				AddExtension(config);
			}

			if (config.Views.Count == 0)
				return null;
			return config;
		}

		/// <summary>
		/// Builds the item's list views. Base lists come first, then override records patch, hide
		/// or reorder them, and document navigation is merged. The final order follows standard
		/// positions plus the record positions.
		/// </summary>
		public void AddExtension(DataListConfig config)
		{
			String itemName = config.ItemName;
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(itemName);

			if (menuItem != null && menuItem.Enabled)
			{
				config.ItemType = menuItem.ItemType;
				config.IsFromSDK = !menuItem.SDP;

				List<XmlDataListInfoEntity> allDataLists = XmlDeploymentDAL.GetDataList(itemName);
			
				foreach (XmlDataListInfoEntity dataList in allDataLists.Where(a => !a.IsOverride))
				{
					DataListView view = this.ReadDataList(config.ItemName, dataList);
					config.Views.Add(view);
					// The view was just added, so a view with this name is always found.
					// IsCustomNew is set when no override record has exactly the same ListName;
					// this test is case-sensitive.
					var simpleView = config.Views.FirstOrDefault(a => a.ListName.ToLower() == view.ListName.ToLower());
					if (simpleView != null)
					{
						var o = allDataLists.FirstOrDefault(a => a.IsOverride && (a.ListName == simpleView.ListName));
						if (o == null)
						{
							view.IsCustomNew = true;
						}
					}
					view.ListIdSDP = dataList.ListIdSDP;
				}

				foreach (XmlDataListInfoEntity dataList in allDataLists.Where(a => a.IsOverride))
				{
					// Overrides match base views ignoring case. An override naming an unknown list
					// throws, which stops the whole data list config.
					DataListView view = config.Views.FirstOrDefault(a => a.ListName.ToLower() == dataList.ListName.ToLower());

					if (view == null)
					{
						throw new Exception(string.Format("OverrideList: Name {0} non trovato", dataList.ListName));
					}

					if (!String.IsNullOrWhiteSpace(dataList.Sql))
					{
						// A changed SQL drops the base column definitions unless the override
						// brings its own, which are applied just below.
						if (view.Sql != dataList.Sql)
						{
							view.ColumnDefinitions = null;
						}
						view.Sql = dataList.Sql;
					}

					if (!String.IsNullOrWhiteSpace(dataList.SqlDetail))
					{
						view.SqlDetail = dataList.SqlDetail;
					}

					if (!String.IsNullOrWhiteSpace(dataList.ColumnDefinitions))
					{
						view.ColumnDefinitions = dataList.ColumnDefinitions;
					}

					// Hiding removes the view. Its ComboDefinition elements, parsed from its
					// column definitions, are then given to the first remaining view with the same
					// header, ignoring case, and replace that view's StandardComboDefinitions.
					if (dataList.Hide == true)
					{
						config.Views.Remove(view);

						DataListView sameHeaderView = config.Views.FirstOrDefault(a => a.Header.ToLower() == view.Header.ToLower());
						if (sameHeaderView != null && !String.IsNullOrEmpty(view.ColumnDefinitions))
						{
							XDocument xm = XDocument.Parse(view.ColumnDefinitions);
							sameHeaderView.StandardComboDefinitions = xm.Descendants("ComboDefinition").Select(a => new UserColumnDefinitionInfo() {
								Property = XDocumentHelper.GetAttributeValue<String>(a, "Property"),
								Description = XDocumentHelper.GetAttributeValue<String>(a, "Description"),
								CharNumber = XDocumentHelper.GetAttributeValue<Int32>(a, "CharNumber"),
								EnumName = XDocumentHelper.GetAttributeValue<String>(a, "EnumName"),
								Type = ColumnType.ComboDefinition
							}).ToList();
						}
					}

					if (!String.IsNullOrEmpty(dataList.OnlineDayColumn))
					{
						view.OnlineDayColumn = dataList.OnlineDayColumn;
					}
					view.UseSimpleMode = dataList.UseSimpleMode;

					view.IsFromCatalog = true;
				}

				config.DocumentNavigationConfig = ReadDocumentNavigation(menuItem, config.DocumentNavigationConfig);

				// IMPORTANTE: ORDINAMENTO STANDARD
				var dataListWithPosition = (XmlDeploymentDAL.GetDataListStandardPosition(itemName) ?? new List<XmlDataListStandardPositionEntity>()).ToList();
				// Positions come from the standard position records, or none when the DAL returns
				// null, plus every non-hidden list record with a Position above 0.
				dataListWithPosition.AddRange(allDataLists.Where(a => !a.Hide && a.Position > 0).Select(a => new XmlDataListStandardPositionEntity()
				{
					IdDeployment = (Int32)a.IdDeployment,
					ItemName = a.Item,
					ListName = a.ListName,
					Position = a.Position
				}));

				List<DataListView> standardView = config.Views.ToList();
				// Moves each positioned list into slot Position-1, in ascending position order.
				// For views [A,B,C], C at 1 gives [C,A,B], then B at 2 gives [C,B,A]. Entries
				// naming no present list, or with a position beyond the current count, are
				// skipped.
				foreach (XmlDataListStandardPositionEntity item in dataListWithPosition.OrderBy(a => a.Position))
				{
					if (standardView.FirstOrDefault(a => a.ListName == item.ListName) != null)
					{
						if (item.Position <= standardView.Count)
						{
							if (standardView[item.Position - 1].ListName != item.ListName)
							{
								DataListView x = config.Views.First(a => a.ListName == item.ListName);
								standardView.Remove(x);
								standardView.Insert(item.Position - 1, x);
							}
						}
					}
				}
				// Views is replaced with a new collection built from the reordered list, leaving
				// out nulls.
				config.Views = new DataListViews();
				config.Views.AddRange(standardView.Where(a => a != null).ToList());
			}
		}

		/// <summary>
		/// Always returns a config. Only ItemName is set when the menu item is missing, disabled or
		/// denied, or when it has no data query record. Filters are sorted by Position.
		/// </summary>
		public DataQueryConfig GetDataQueryConfig(string itemName)
		{
			DataQueryConfig config = new DataQueryConfig() { ItemName = itemName };

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				XmlDataqueryEntity xmlDataQuery = XmlDeploymentDAL.GetDataQuery(config.ItemName);
				if (xmlDataQuery != null)
				{
					config.PrimaryKey = xmlDataQuery.PrimaryKey;
					config.CardLinkValue = xmlDataQuery.CardLinkValue;
					config.LinkedCard = xmlDataQuery.LinkedCard;
					config.Sql = xmlDataQuery.Sql;
					config.SqlDetail = xmlDataQuery.SqlDetail;
					config.DocumentKey = xmlDataQuery.DocumentKey;
					config.DocumentType = xmlDataQuery.DocumentType;
					config.HasDetail = !String.IsNullOrEmpty(config.SqlDetail);
					config.IsFromCatalog = true;
					config.SqlOrderBy = xmlDataQuery.OriginalSqlOrderBy;

					config.ColumnTotal1 = xmlDataQuery.ColumnTotal1;
					config.ColumnTotal2 = xmlDataQuery.ColumnTotal2;
					config.ColumnTotal3 = xmlDataQuery.ColumnTotal3;
					config.ColumnTotal4 = xmlDataQuery.ColumnTotal4;
					config.ColumnTotal5 = xmlDataQuery.ColumnTotal5;
					config.DefaultTemplateSelected = xmlDataQuery.DefaultTemplate;
					// A NotSet operator becomes the Operator value 0; any other value is cast
					// across directly.
					config.Filters = xmlDataQuery.Filters.OrderBy(a => a.Position).Select(filter =>
					{
						DataQueryFilter dqfFilter = new DataQueryFilter()
						{
							ColumnName = filter.FieldName,
							Type = filter.FilterType,
							DataType = filter.DataType,
							ViewName = filter.ViewName,
							Operator = (Operator)(filter.Operator == OperatorDataQuery.NotSet ? 0 : filter.Operator),
							IsMandatory = filter.IsMandatory
						};
						return dqfFilter;
					}).ToList();
				}
			}
			return config;
		}

		/// <summary>
		/// Pivot filters keep record order and carry no operator or mandatory flag; the config is
		/// returned even when no record is found.
		/// </summary>
		public PivotDataQueryConfig GetPivotDataQueryConfig(string itemName)
		{
			PivotDataQueryConfig config = new PivotDataQueryConfig() { ItemName = itemName };

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				XmlPivotDataqueryEntity xmlPivotDataQuery = XmlDeploymentDAL.GetPivotDataQuery(config.ItemName);
				if (xmlPivotDataQuery != null)
				{
					config.Sql = xmlPivotDataQuery.Sql;
					config.IsFromCatalog = true;
					config.Filters = xmlPivotDataQuery.Filters.Select(filter =>
					{
						DataQueryFilter dqfFilter = new DataQueryFilter()
						{
							ColumnName = filter.FieldName,
							Type = filter.FilterType,
							DataType = filter.DataType,
							ViewName = filter.ViewName
						};
						return dqfFilter;
					}).ToList();
				}
			}
			return config;
		}

		/// <summary>
		/// Sql holds the stored procedure name for the Excel query, and filters are sorted by
		/// Position.
		/// </summary>
		public ExcelDataQueryConfig GetExcelDataQueryConfig(string itemName)
		{
			ExcelDataQueryConfig config = new ExcelDataQueryConfig() { ItemName = itemName };

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				XmlExcelDataQueryEntity xmlExcelDataQuery = XmlDeploymentDAL.GetExcelDataQuery(config.ItemName);
				if (xmlExcelDataQuery != null)
				{
					config.Sql = xmlExcelDataQuery.StoreProcedureName;
					config.IsFromCatalog = true;
					config.DefaultTemplateSelected = xmlExcelDataQuery.DefaultTemplate;

					config.Filters = xmlExcelDataQuery.Filters.OrderBy(a => a.Position).Select(filter =>
					{
						ExcelDataQueryFilter dqfFilter = new ExcelDataQueryFilter()
						{
							ColumnName = filter.FieldName,
							Type = filter.FilterType,
							DataType = filter.DataType,
							ViewName = filter.ViewName,
							IsMandatory = filter.IsMandatory
						};
						return dqfFilter;
					}).ToList();
				}
			}
			return config;
		}

		/// <summary>
		/// Builds a search key from a field key record and derives its CLR type name from the
		/// database type. Each flag is set when KeyNumber equals that role's number. For example,
		/// KeyNumber 2 with search 1, edit 2 and label 2 gives IsEditKey and IsLabelKey.
		/// </summary>
		private SearchKeyInfo ReadAddSearch(XmlFieldBrowserKeysEntity addSearch)
		{
			SearchKeyInfo searchKeyInfo = new SearchKeyInfo();

			searchKeyInfo.KeyNumber = addSearch.KeyNumber;
			searchKeyInfo.DataType = addSearch.SearchFieldDataType;
			searchKeyInfo.KeyDescription = addSearch.KeyDescription;
			searchKeyInfo.SearchTable = addSearch.SearchTable;
			searchKeyInfo.SearchField = addSearch.SearchField;
			searchKeyInfo.ListName = addSearch.ListName;
			searchKeyInfo.IsFromCatalog = true;

			searchKeyInfo.TypeName = DBHelper.GetTypeFromDBDataType(searchKeyInfo.DataType.ToString()).FullName;

			if (addSearch.KeyNumber == addSearch.KeySearchNumber)
				searchKeyInfo.IsUniqueKey = true;

			if (addSearch.KeyNumber == addSearch.EditSearchNumber)
				searchKeyInfo.IsEditKey = true;

			if (addSearch.KeyNumber == addSearch.LabelSearchNumber)
				searchKeyInfo.IsLabelKey = true;

			return searchKeyInfo;
		}

		/// <summary>
		/// Adds new keys first, then applies overrides to keys already present. Finally it marks
		/// the unique, edit and label roles using the numbers of the first field key.
		/// </summary>
		private void SetEscode(List<XmlDataListInfoEntity> esCodeDataLists, List<XmlFieldBrowserKeysEntity> fieldKeys, CodeConfig config)
		{
			// aggiunge le chiavi
			foreach (XmlFieldBrowserKeysEntity addSearch in fieldKeys.Where(a=>!a.IsOverride))
			{
				SearchKeyInfo searchKeyInfo = this.ReadAddSearch(addSearch);
				ReadEsCodeDataList(esCodeDataLists, searchKeyInfo, config);
			}

			// modifica le chiavi
			foreach (XmlFieldBrowserKeysEntity overrideSearch in fieldKeys.Where(a => a.IsOverride))
			{
				// The override must match a key number already in SearchKeys, either added above
				// or present beforehand, because the lookup result is dereferenced.
				SearchKeyInfo searchKeyInfo = config.SearchKeys.FirstOrDefault(a => a.KeyNumber == overrideSearch.KeyNumber);

				searchKeyInfo.ListName = overrideSearch.ListName;
				searchKeyInfo.IsOverride = true;
				this.ReadEsCodeDataList(esCodeDataLists, searchKeyInfo, config);

				// The key is removed only after its data list has been re-read, so hiding takes
				// effect whatever that list contains.
				if (overrideSearch.Hide == true)
				{
					config.SearchKeys.Remove(searchKeyInfo);
				}

			}

			// An empty fieldKeys gives null here, which ReadConfigControl treats as nothing to do.
			ReadConfigControl(fieldKeys.FirstOrDefault(),config);
		}

		/// <summary>
		/// Uses one record's search numbers to set the unique, edit and label flags on whichever
		/// keys carry those numbers. Flags already set are never cleared.
		/// </summary>
		private static void ReadConfigControl(XmlFieldBrowserKeysEntity searchKey, CodeConfig config)
		{
			if (searchKey != null)
			{
				Int32 uniqueKeySearch = searchKey.KeySearchNumber;
				Int32 editKeySearch = searchKey.EditSearchNumber;
				Int32 labelKeySearch = searchKey.LabelSearchNumber;
				SearchKeyInfo uniqueKeySearchValue = config.SearchKeys.Where(a => a.KeyNumber == uniqueKeySearch).FirstOrDefault();
				if (uniqueKeySearchValue != null)
				{
					uniqueKeySearchValue.IsUniqueKey = true;
				}

				SearchKeyInfo editKeySearchValue = config.SearchKeys.Where(a => a.KeyNumber == editKeySearch).FirstOrDefault();
				if (editKeySearchValue != null)
				{
					editKeySearchValue.IsEditKey = true;
				}

				SearchKeyInfo labelKeySearchValue = config.SearchKeys.Where(a => a.KeyNumber == labelKeySearch).FirstOrDefault();
				if (labelKeySearchValue != null)
				{
					labelKeySearchValue.IsLabelKey = true;
				}
			}
		}

		/// <summary>
		/// Finds the data list whose ListName equals the key's exactly and copies its values onto
		/// the key. The key is added only when no key with the same KeyNumber exists, so an
		/// override updates the existing key in place.
		/// </summary>
		private void ReadEsCodeDataList(List<XmlDataListInfoEntity> completeAddList,
											SearchKeyInfo searchKey, CodeConfig config)
		{
			XmlDataListInfoEntity dataList = completeAddList.Where(a => a.ListName == searchKey.ListName).FirstOrDefault();

			DataListView listView = null;

			if (dataList != null)
			{
				listView = this.ReadDataList(searchKey.ListName, dataList, true);
			}

			SetSearchKeyValue(listView, searchKey, config);

			if (config.SearchKeys.FirstOrDefault(a => (a.KeyNumber == searchKey.KeyNumber)) == null)
				config.SearchKeys.Add(searchKey);
		}

		/// <summary>
		/// A null view leaves the key unchanged. When the key is the unique key, the list's card
		/// item and primary key column become the config's linked card.
		/// </summary>
		private void SetSearchKeyValue(DataListView listView, SearchKeyInfo searchKey, CodeConfig config)
		{
			if (listView != null)
			{
				searchKey.ListDescription = listView.Description;
				searchKey.ColumnDefinitions = listView.ColumnDefinitions;
				searchKey.Sql = listView.Sql;
				searchKey.ListName = listView.ListName;

				if (searchKey.IsUniqueKey == true)
				{
					config.LinkedCard = listView.CardItemName;
					config.LinkedCardField = listView.PrimaryKeyColumn;
				}
			}
		}

		/// <summary>
		/// Merges field keys and es-code lists into an existing code config. ReadAddSearch marks
		/// every key it creates as IsFromCatalog, so a single non-override field key is enough to
		/// flag the config as catalog and override.
		/// </summary>
		public void AddExtension(CodeConfig config)
		{
			List<XmlFieldBrowserKeysEntity> fieldKeys = XmlDeploymentDAL.GetFieldBrowserKeys(config.ViewName);
			List<XmlDataListInfoEntity> esCodeDataLists = XmlDeploymentDAL.GetEsCodeDataList(config.ViewName);

			this.SetEscode(esCodeDataLists, fieldKeys, config);
			if (config.SearchKeys.FirstOrDefault(a => a.IsFromCatalog || a.IsOverride) != null)
			{
				config.IsFromCatalog = true;
				config.IsOverride = true;
			}

			if (esCodeDataLists.Any())
			{
				foreach (var dataList in esCodeDataLists)
				{
					// Keys match lists by name ignoring case. Only keys with a non-empty SQL that
					// differs from the list's are switched to the list's SQL and flagged as
					// overrides.
					var keys = config.SearchKeys.Where(x => x.ListName.ToLower() == dataList.ListName.ToLower());
					foreach (var key in keys)
					{
						if (!String.IsNullOrEmpty(key.Sql) && key.Sql != dataList.Sql)
						{
							key.Sql = dataList.Sql;
							key.IsOverride = true;
							config.IsFromCatalog = true;
							config.IsOverride = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the view has no field keys, and throws when no key ends up marked as
		/// the label key.
		/// </summary>
		public CodeConfig GetCodeConfig(string viewName)
		{
			List<XmlFieldBrowserKeysEntity> fieldKeys = XmlDeploymentDAL.GetFieldBrowserKeys(viewName);
			if (fieldKeys.Count == 0)
			{
				return null;
			}
			List<XmlDataListInfoEntity> esCodeDataLists = XmlDeploymentDAL.GetEsCodeDataList(viewName);

			CodeConfig config = new CodeConfig();
			config.CodeType = 0;
			config.ViewName = viewName;

			this.SetEscode(esCodeDataLists, fieldKeys, config);

			if (config.SearchKeys.FirstOrDefault(a => (a.IsLabelKey == true)) == null)
			{
				throw new Exception(String.Format("ESCode: nessuna chiave di ricerca è impostata come etichetta per la ViewName {0}. Verificare le estensioni impostando per almeno una chiave l'attributo IsLabel", config.ViewName));
			}

			config.IsFromCatalog = true;
			return config;
		}

		/// <summary>
		/// Groups every field key by view. It updates the matching code config, flagged as
		/// override, or adds a new catalog config, then throws for any view left without a label
		/// key. Views that have an es-code list but no field keys only get their SQL and
		/// description refreshed.
		/// </summary>
		public void AddCodeConfigFromXml(List<CodeConfig> allCodeConfig)
		{
			List<XmlFieldBrowserKeysEntity> fieldKeys = XmlDeploymentDAL.GetFieldBrowserKeys();
			List<XmlDataListInfoEntity> esCodeDataLists = XmlDeploymentDAL.GetEsCodeDataList();

			CodeConfig codeConfig = null;

			List<XmlDataListInfoEntity> completeAddList = null;

			var groupViewKeys = fieldKeys.GroupBy(a => a.ViewName);
			foreach (var viewKeys in groupViewKeys)
			{
				codeConfig = allCodeConfig.FirstOrDefault(a => (a.ViewName == viewKeys.Key));

				if (codeConfig == null)
				{
					codeConfig = new CodeConfig();
					codeConfig.ViewName = viewKeys.Key;
					codeConfig.CodeType = 0;
					codeConfig.Description = viewKeys.Key;
					codeConfig.IsFromCatalog = true;
					allCodeConfig.Add(codeConfig);
				}
				else
				{
					codeConfig.IsOverride = true;
				}

				completeAddList = esCodeDataLists.Where(a => a.ViewName == viewKeys.Key).ToList();

				this.SetEscode(completeAddList, viewKeys.ToList(), codeConfig);

				if (codeConfig.SearchKeys.FirstOrDefault(a => (a.IsLabelKey == true)) == null)
				{
					throw new Exception(String.Format("ESCode: nessuna chiave di ricerca è impostata come etichetta per la ViewName {0}. Verificare le estensioni impostando per almeno una chiave l'attributo IsLabel", codeConfig.ViewName));
				}
			}

			// Only configs already in allCodeConfig are updated here. The first es-code list for
			// the view supplies the values.
			foreach (string viewWithoutKey in esCodeDataLists.Where(a => !String.IsNullOrEmpty(a.ViewName) && a.IsEsCode == true).Select(a => a.ViewName).Except(groupViewKeys.Select(b=>b.Key)))
			{
				codeConfig = allCodeConfig.FirstOrDefault(a => (a.ViewName == viewWithoutKey));
				if (codeConfig != null )
				{
					XmlDataListInfoEntity esCodeKeys = esCodeDataLists.First(a => (a.ViewName == viewWithoutKey));
					codeConfig.Description = esCodeKeys.Description;
					// UniqueKey and EditKey are assumed non-null, while LabelKey is checked first.
					codeConfig.UniqueKey.Sql = esCodeKeys.Sql;
					codeConfig.EditKey.Sql = esCodeKeys.Sql;
					if (codeConfig.LabelKey != null)
						codeConfig.LabelKey.Sql = esCodeKeys.Sql;
				}
			}
		}

		public List<AvailableCodeView> GetAvailableCodeView()
		{
			this.GetConfiguratorWorkingDBSource();
			return XmlDeploymentDAL.GetAvaliableESCodes();
		}

		/// <summary>
		/// Does nothing without a user context. Non-blank provider and entity names replace the
		/// config's values. Extension definitions are set only for override records that have
		/// extension properties.
		/// </summary>
		public void AddExtension(EDIConfig config)
		{
			if (UserContext.Current == null)
				return;
			GetConfiguratorWorkingDBSource();
			XmlEntityDataInfoEntity entityXmlConfig = XmlDeploymentDAL.GetEntityDataInfo(config.EntityName);
			if (entityXmlConfig != null && entityXmlConfig.Enabled)
			{
				if (!String.IsNullOrWhiteSpace(entityXmlConfig.ProviderQualifiedName))
				{
					config.ProviderQualifiedName = entityXmlConfig.ProviderQualifiedName;
				}
				if (!String.IsNullOrWhiteSpace(entityXmlConfig.EntityQualifiedName))
				{
					config.EntityQualifiedName = entityXmlConfig.EntityQualifiedName;
				}
				if (entityXmlConfig.IsOverride && entityXmlConfig.HasExtensionsProperty)
				{
					List<XmlEntityExtensionsEntity> extensionsents = XmlDeploymentDAL.GetEDIExtensionProperties(entityXmlConfig.Item);
					foreach (XmlEntityExtensionsEntity extensions in extensionsents)
					{
						config.Extension.Definitions = AddEntityExtensionProperty(extensionsents);
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the entity record is missing or disabled; otherwise copies provider,
		/// entity and SQL.
		/// </summary>
		public EDIConfig GetEDIConfig(string itemName)
		{
			EDIConfig config = null;

			GetConfiguratorWorkingDBSource();
			XmlEntityDataInfoEntity entityXmlConfig = XmlDeploymentDAL.GetEntityDataInfo(itemName);
			if (entityXmlConfig != null && entityXmlConfig.Enabled)
			{
				config = new EDIConfig();

				config.EntityName = itemName;
				config.ProviderQualifiedName = entityXmlConfig.ProviderQualifiedName;
				config.EntityQualifiedName = entityXmlConfig.EntityQualifiedName;
				config.Sql = entityXmlConfig.Sql;
			}
			return config;
		}

		/// <summary>
		/// Replaces the DAL qualified name only when the enabled extension record supplies a
		/// non-blank one.
		/// </summary>
		public void AddExtension(DataLayerConfig config)
		{
			GetConfiguratorWorkingDBSource();
			XmlDataLayerEntity entityXmlConfig = XmlDeploymentDAL.GetDataLayerExtension(config.DalName);
			if (entityXmlConfig != null && entityXmlConfig.Enabled)
			{
				if (!String.IsNullOrWhiteSpace(entityXmlConfig.QualifiedName))
				{
					config.QualifiedName = entityXmlConfig.QualifiedName;
				}
			}
		}

		/// <summary>
		/// Reads the base data layer record rather than the extension record used by AddExtension,
		/// and returns null when it is missing or disabled.
		/// </summary>
		public DataLayerConfig GetDataLayerConfig(string dalName)
		{
			DataLayerConfig config = null;
			XmlDataLayerEntity entityXmlConfig = XmlDeploymentDAL.GetDataLayer(dalName);
			if (entityXmlConfig != null && entityXmlConfig.Enabled)
			{
				config = new DataLayerConfig();
				config.DalName = dalName;
				config.QualifiedName = entityXmlConfig.QualifiedName;
			}
			return config;
		}

		/// <summary>
		/// Returns null when the record is missing or disabled. The tenant comes from the current
		/// context, and IsConfigDB is always false.
		/// </summary>
		public WSConfig GetWSConfig(string wsName)
		{
			WSConfig config = null;
			XmlWSConfigEntity wsXmlConfig = XmlDeploymentDAL.GetWSConfig(wsName);
			if(wsXmlConfig != null && wsXmlConfig.Enabled) 
			{
				config = new WSConfig();
				config.Name = wsName;
				config.CodeQN = wsXmlConfig.CodeQN;
				config.Description = wsXmlConfig.Description;
				config.Enabled = wsXmlConfig.Enabled;
				config.IDTenant = UserContextCore.Current.IdTenant;
				config.IsConfigDB = false;
				config.ResultType = wsXmlConfig.ResultType;
				config.Sql = wsXmlConfig.Sql; 
				config.Type = wsXmlConfig.Type; 
			}
			return config;
			
			
		}

		/// <summary>
		/// Adds entity definitions, panels, XAML containers, ribbon commands and override grids
		/// when the menu item exists, is enabled and passes the group check.
		/// </summary>
		public void AddExtension(WizardConfig config)
		{
			GetConfiguratorWorkingDBSource();
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);

				config.Extension.Definitions = AddEntityExtensionProperty(entityExtensions);

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);

				AddRibbonCommand(config.ItemName, config.Extension.UICommands);

				List<XmlViewSlavesEntity> addGridList = XmlDeploymentDAL.GetViewSlavesOverrideGrids(config.ItemName);
				config.Extension.UIOverrideGridContainers = GetUIGridExtensions(addGridList, config.ItemName);
			}
		}

		/// <summary>
		/// Always returns a config; panels are read without checking the menu item's state.
		/// </summary>
		public WizardConfig GetWizardConfig(string itemName, List<TemplateEntity> templates)
		{
			WizardConfig wizardConfig = new WizardConfig() { ItemName = itemName, Templates = templates, HasTemplate = (templates != null && templates.Count > 0)};

			wizardConfig.Extension.UIContainers = GetUIContainers(XmlDeploymentDAL.GetPanels(wizardConfig.ItemName));
			
			return wizardConfig;
		}

		/// <summary>
		/// Adds panels, SPAllowAction when non-blank, report links, ribbon commands, entity
		/// definitions and override grids when the menu item passes. Widgets are read in every
		/// case.
		/// </summary>
		public void AddExtension(ActiveCardConfig config)
		{
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);

				if (!String.IsNullOrWhiteSpace(menuItem.SPAllowAction))
				{
					config.SPAllowAction = menuItem.SPAllowAction;
				}

				this.AddReportLinks(config.ItemName, config.Reports);
				AddRibbonCommand(config.ItemName, config.Extension.UICommands);

				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);

				config.Extension.Definitions = AddEntityExtensionProperty(entityExtensions);

				List<XmlViewSlavesEntity> addGridList = XmlDeploymentDAL.GetViewSlavesOverrideGrids(config.ItemName);
				config.Extension.UIOverrideGridContainers = GetUIGridExtensions(addGridList, config.ItemName);

			}
			this.ReadWidgetList(config.ItemName, config);
		}

		/// <summary>
		/// Builds an active card config with no group check, and returns null when the view info is
		/// missing or disabled.
		/// </summary>
		public ActiveCardConfig GetActiveCardConfig(string itemName, List<TemplateEntity> templates, DMSConfig dmsConfig)
		{
			ActiveCardConfig config = null;

			XmlViewInfoEntity viewInfo = XmlDeploymentDAL.GetViewInfo(itemName);
			if (viewInfo != null && viewInfo.Enabled)
			{
				config = new ActiveCardConfig();
				config.ItemName = itemName;

				config.DMSConfig = dmsConfig;

				config.Templates = templates;
				config.HasTemplate = (config.Templates != null && config.Templates.Count > 0);

				config.TableName = viewInfo.TableName;
				config.PrimaryKey = viewInfo.PrimaryKeyName;

				DataTable dt = new DataTable();
				// The WHERE 0=1 clause returns no rows, so FillSchema loads only the table's
				// column layout.
				DataDBFactory.DBCreate().FillSchema(dt, String.Format("SELECT * FROM {0} WHERE 0=1", config.TableName));
				// Any key type other than String counts as numeric. An Int16 key sets both flags,
				// and an Int32 key sets only IsPrimaryKeyNumeric. The primary key must be a column
				// of the table, since the column lookup is dereferenced.
				config.IsPrimaryKeyNumeric = (dt.Columns[config.PrimaryKey].DataType != typeof (String));
				config.IsPrimaryKeySmallInt = (dt.Columns[config.PrimaryKey].DataType == typeof(Int16));
				
				config.IsCounter = viewInfo.IsCounter;
				config.Attribute = viewInfo.Attribute;

				config.SPAllowAction = viewInfo.SPAllowAction;

				config.SqlRead = viewInfo.SqlRead;

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = this.GetUIContainers(addPanelList);

				this.AddReportLinks(itemName, config.Reports);
				this.ReadWidgetList(config.ItemName, config);
			}
			return config;
		}

		/// <summary>
		/// Always returns a config with panels and widgets, whatever the menu item's state.
		/// </summary>
		public ActionViewConfig GetActionViewConfig(string itemName, List<TemplateEntity> templates)
		{
			ActionViewConfig config = new ActionViewConfig() { ItemName = itemName, Templates = templates, HasTemplate = (templates != null && templates.Count > 0) };
			
			List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
			config.Extension.UIContainers = GetUIContainers(addPanelList);
				
			this.ReadWidgetList(config.ItemName, config);
			
			return config;
		}

		/// <summary>
		/// Adds entity definitions, panels, XAML containers, ribbon commands and override grids
		/// when the menu item passes. Widgets are read in every case.
		/// </summary>
		public void AddExtension(ActionViewConfig config)
		{
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);

				config.Extension.Definitions = AddEntityExtensionProperty(entityExtensions);

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);
				AddRibbonCommand(config.ItemName, config.Extension.UICommands);

				List<XmlViewSlavesEntity> addGridList = XmlDeploymentDAL.GetViewSlavesOverrideGrids(config.ItemName);
				config.Extension.UIOverrideGridContainers = GetUIGridExtensions(addGridList, config.ItemName);
			}
			this.ReadWidgetList(config.ItemName, config);
		}

		/// <summary>
		/// Checks only that the menu item exists and is enabled; there is no group check for
		/// modals.
		/// </summary>
		public void AddExtension(ModalConfig config)
		{
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);
			
			if (menuItem != null && menuItem.Enabled)
			{
				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);

				config.Extension.Definitions = AddEntityExtensionProperty(entityExtensions);

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);

				List<XmlViewSlavesEntity> addGridList = XmlDeploymentDAL.GetViewSlavesOverrideGrids(config.ItemName);
				config.Extension.UIOverrideGridContainers = GetUIGridExtensions(addGridList, config.ItemName);
			}
		}

		public ModalConfig GetModalConfig(string itemName)
		{
			ModalConfig config = new ModalConfig() { ItemName = itemName };

			List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
			config.Extension.UIContainers = GetUIContainers(addPanelList);

			return config;
		}

		/// <summary>
		/// Turns every enabled modal record into a root-level menu item, with Parent "Root" and
		/// TreeLevel 1, and applies no group filtering.
		/// </summary>
		public List<MenuItemConfig> GetAvailableModalItem()
		{
			List<XmlMenuItemEntity> menuItemsList = XmlDeploymentDAL.GetAvaliableModalItems();
			List<MenuItemConfig> availableModalItems = new List<MenuItemConfig>();
			foreach (XmlMenuItemEntity menuItem in menuItemsList)
			{
				if (menuItem.Enabled)
				{
					MenuItemConfig menuItemConfig = new MenuItemConfig();
					menuItemConfig.Name = menuItem.Item;
					menuItemConfig.Area = menuItem.Area;
					menuItemConfig.Description = menuItem.Description;
					menuItemConfig.Type = ItemType.Modal;
					menuItemConfig.Visible = menuItem.Visible;
					XmlMenuItemTimeoutEntity menuItemTimeoutEntity = XmlDeploymentDAL.GetMenuItemTimeOut(menuItem.Item);
					if (menuItemTimeoutEntity != null)
					{
						menuItemConfig.CommandTimeout = menuItemTimeoutEntity.CommandTimeout;
					}
					menuItemConfig.UIQualifiedName = menuItem.UIQualifiedName;
					menuItemConfig.EntityQualifiedName = menuItem.EntityQualifiedName;
					menuItemConfig.EngineQualifiedName = menuItem.EngineQualifiedName;
					menuItemConfig.Parent = "Root";
					menuItemConfig.TreeLevel = 1;
					menuItemConfig.IsFromCatalog = true;
					menuItemConfig.IsOverride = menuItem.Override;
					menuItemConfig.IsEnabled = true;
					menuItemConfig.IsFolder = false;
					availableModalItems.Add(menuItemConfig);
				}
			}
			return availableModalItems;
		}

		/// <summary>
		/// Adds report links, entity definitions, panels, XAML containers, ribbon commands and
		/// override grids when the menu item passes. Widgets are read in every case.
		/// </summary>
		public void AddExtension(DataViewConfig config)
		{
			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(config.ItemName);

			if (menuItem != null && this.CheckGroupsSecurity(menuItem.XmlGroups) && menuItem.Enabled)
			{
				this.AddReportLinks(config.ItemName, config.Reports);

				List<XmlEntityExtensionsEntity> entityExtensions = XmlDeploymentDAL.GetEntityExtensions(config.ItemName);

				config.Extension.Definitions = AddEntityExtensionProperty(entityExtensions);

				List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
				config.Extension.UIContainers = GetUIContainers(addPanelList);
				config.Extension.UIXAMLContainers = GetUIXAMLExtensions(addPanelList);
				AddRibbonCommand(config.ItemName, config.Extension.UICommands);

				List<XmlViewSlavesEntity> addGridList = XmlDeploymentDAL.GetViewSlavesOverrideGrids(config.ItemName);
				config.Extension.UIOverrideGridContainers = GetUIGridExtensions(addGridList, config.ItemName);
			}
			this.ReadWidgetList(config.ItemName, config);
		}

		/// <summary>
		/// Always returns a config. Panels, report links and widgets are added only when the menu
		/// item exists and is enabled.
		/// </summary>
		public DataViewConfig GetDataViewConfig(string itemName, List<TemplateEntity> templates)
		{
			DataViewConfig config = null;
	
			config = new DataViewConfig();
			config.ItemName = itemName;

			config.Templates = templates;
			config.HasTemplate = (templates != null && templates.Count > 0);

			XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(itemName);

				if (menuItem != null && menuItem.Enabled)
				{
					List<XmlUIExtensionsEntity> addPanelList = XmlDeploymentDAL.GetPanels(config.ItemName);
					config.Extension.UIContainers = GetUIContainers(addPanelList);

					this.AddReportLinks(itemName, config.Reports);
					this.ReadWidgetList(config.ItemName, config);
				}
				return config;
		}

		public void AddExtension(WidgetConfig config)
		{
		}

		/// <summary>
		/// Returns null when the widget record is missing or disabled.
		/// </summary>
		public WidgetConfig GetWidgetConfig(string itemName)
		{
			WidgetConfig widgetConfig = null;

			XmlWidgetMenuItemsEntity widgetInfo = XmlDeploymentDAL.GetWidget(itemName);
			if (widgetInfo != null && widgetInfo.Enabled)
			{
				widgetConfig = GetWidgetConfig(widgetInfo);
			}
			return widgetConfig;
		}

		/// <summary>
		/// The record's Title becomes Description, and its Description becomes FullDescription.
		/// </summary>
		private static WidgetConfig GetWidgetConfig(XmlWidgetMenuItemsEntity widgetInfo)
		{
			return new WidgetConfig()
			{
				FullDescription = widgetInfo.Description,
				Description = widgetInfo.Title,
				EngineQualifiedName = widgetInfo.EngineQualifiedName,
				EntityQualifiedName = widgetInfo.EntityQualifiedName,
				UIQualifiedName = widgetInfo.UIQualifiedName,
				Name = widgetInfo.Item,
				WidgetType = widgetInfo.ItemType
			};
		}
		

		/// <summary>
		/// Uses a new CardConfig only as an IWidgetHostConfig to collect the item's widgets.
		/// </summary>
		public List<WidgetConfig> GetWidgetGallery(string itemName)
		{
			IWidgetHostConfig config = new CardConfig();
			this.ReadWidgetList(itemName, config);
			return config.Widgets;

		}

		/// <summary>
		/// For each enabled widget linked to the item, gets the widget config from AppConfig,
		/// appends the property links between the item's entity and the widget, and adds the widget
		/// to the host.
		/// </summary>
		private void ReadWidgetList(string itemName, IWidgetHostConfig config)
		{
			List<XmlWidgetMenuItemsEntity> xmlMenuItemWidget = XmlDeploymentDAL.GetWidgetsForMenuItems(itemName);

			foreach (XmlWidgetMenuItemsEntity xmlWidget in xmlMenuItemWidget.Where(a=>a.Enabled))
			{
				WidgetConfig widget = AppConfig.GetWidgetConfig(xmlWidget.Item);
				List<XmlWidgetMenuItemLinksEntity> propertiesLinks = XmlDeploymentDAL.GetWidgetLinks(xmlWidget.Item, itemName);
				foreach (XmlWidgetMenuItemLinksEntity links in propertiesLinks)
				{
					PropertyLinkDefinition link = new PropertyLinkDefinition();
					link.EntityProperty = links.EntityProperty;
					link.WidgetProperty = links.WidgetProperty;
					link.IsMandatory = links.IsMandatory;
					widget.PropertyLinks.Add(link);
				}

				config.Widgets.Add(widget);
			}
		}

		/// <summary>
		/// Looks up the part in the working database source. It returns null when no record exists;
		/// a disabled record returns a config with only Name and IsCustom set.
		/// </summary>
		public DashboardPartConfig GetDashboardPartConfig(string partName)
		{
			string dbSource = GetConfiguratorWorkingDBSource();
			DashboardPartConfig config = new DashboardPartConfig();
			config.Name = partName;
			config.IsCustom = true;

			XmlDashboardPartsEntity dashboardPart = XmlDeploymentDAL.GetDashboardPart(dbSource, partName);
			if (dashboardPart != null)
			{
				if (dashboardPart.Enabled)
				{
					config.ChartType = dashboardPart.ChartType;
					config.Description = dashboardPart.Description;
					config.DetailSql = dashboardPart.DetailSql;
					config.FilterSql = dashboardPart.FilterSql;
					config.FormatInfoName = dashboardPart.FormatInfoName;
					config.IncludedInPersonalArea = true;
					config.IsDetailEnabled = !String.IsNullOrWhiteSpace(dashboardPart.DetailSql);
					config.IsFilterEnabled = false;
					config.LabelColumn = dashboardPart.LabelColumn;
					config.SelectSql = dashboardPart.SelectSql;
					config.ValueColumn = dashboardPart.ValueColumn;
					config.SerieColumn = dashboardPart.SerieColumn;
				}
			}
			else
			{
				return null;
			}
				return config;
			}


		/// <summary>
		/// Returns only enabled parts, each marked Enabled and included in the personal area;
		/// detail is enabled when DetailSql is non-blank.
		/// </summary>
		public List<DashboardPartConfig> GetAllDashboardPartConfig()
		{
			string dbSource = GetConfiguratorWorkingDBSource();
			
			List<DashboardPartConfig> configs = new List<DashboardPartConfig>();

			foreach (XmlDashboardPartsEntity parts in XmlDeploymentDAL.GetDashboardParts(dbSource))
			{
				if (parts.Enabled)
				{
				DashboardPartConfig config = new DashboardPartConfig();
					config.Name = parts.Name;
					config.ChartType = parts.ChartType;
					config.Description = parts.Description; 
					config.DetailSql = parts.DetailSql; 
					config.FilterSql = parts.FilterSql;
					config.FormatInfoName = parts.FormatInfoName;
					config.IncludedInPersonalArea = true;
					config.IsDetailEnabled = !String.IsNullOrWhiteSpace(parts.DetailSql);
					config.LabelColumn = parts.LabelColumn;
					config.SelectSql = parts.SelectSql;
					config.ValueColumn = parts.ValueColumn;
					config.Enabled = true;
					config.SerieColumn = parts.SerieColumn;
					configs.Add(config);

				}
				
			}

			return configs;
		}

		/// <summary>
		/// Returns null when the paged-data record is missing or disabled.
		/// </summary>
		public EngineSqlConfig GetEngineSqlConfig(String queryName)
		{
			EngineSqlConfig config = null;

			XmlEngineSqlEntity xmlPagedData = XmlDeploymentDAL.GetPagedData(queryName);
			if (xmlPagedData != null && xmlPagedData.Enabled == true)
			{
				config = new EngineSqlConfig();
				config.Sql = xmlPagedData.Sql;
				config.PrimaryKeyName = xmlPagedData.PrimaryKeyName;
				config.TableName = xmlPagedData.TableName;
				config.OrderBy = xmlPagedData.OrderBy;
			}

			return config;
		}

		public void AddExtension(CodeWindowConfig config)
		{
		}

		public List<XmlRestCardServicesEntity> GetAllRestCardServices(string dbSource)
		{
			return XmlDeploymentDAL.GetAllRestCardService(dbSource);
		}

		/// <summary>
		/// Matches the card name ignoring case and returns null when none matches; the report, EDI
		/// and OData lookups below work the same way.
		/// </summary>
		public XmlRestCardServicesEntity GetRestCardService(string dbSource, string cardName)
		{
			List<XmlRestCardServicesEntity> cards = XmlDeploymentDAL.GetAllRestCardService(dbSource);
			return cards.Find(a => a.Name.ToLower() == cardName.ToLower());
		}

		public XmlRestReportServicesEntity GetRestReportService(string dbSource, string reportName)
		{
			List<XmlRestReportServicesEntity> xmlRestReports = XmlDeploymentDAL.GetAllRestReportService(dbSource);
			return xmlRestReports.Find(a => a.Name.ToLower() == reportName.ToLower());
		}

		public XmlRestEDIServicesEntity GetRestEDIService(string dbSource, string ediName)
		{
			List<XmlRestEDIServicesEntity> xmlRestEDIServices = XmlDeploymentDAL.GetAllRestEDIService(dbSource);
			return xmlRestEDIServices.Find(a => a.Name.ToLower() == ediName.ToLower());
		}

		public List<XmlRestODataFeedServicesEntity> GetAllRestODataFeedServices(string dbSource)
		{
			return XmlDeploymentDAL.GetAllRestODataFeedService(dbSource);
		}

		public XmlRestODataFeedServicesEntity GetRestODataFeedService(string dbSource, string oDataFeed)
		{
			List<XmlRestODataFeedServicesEntity> xmlRestODataFeedServices = XmlDeploymentDAL.GetAllRestODataFeedService(dbSource);
			return xmlRestODataFeedServices.Find(a => a.Name.ToLower() == oDataFeed.ToLower());
		}

		/// <summary>
		/// Projects each user of the feed into a config that carries the feed name.
		/// </summary>
		public List<ODataFeedUserConfig> GetODataFeedUsers(string feedName)
		{
			return XmlDeploymentDAL.GetODataFeedUsers(feedName)
				.Select(user => new ODataFeedUserConfig
				{
					FeedName = feedName,
					UserName = user.UserName
				})
				.ToList();
		}

		/// <summary>
		/// Writes navigation into the card config when the menu item sets at least one of the three
		/// names. A null name keeps the existing value, but an empty string overwrites it.
		/// </summary>
		private void AddDocumentNavigation(XmlMenuItemEntity menuItem, CardConfig config)
		{
			DocumentNavigationConfig entityDocNav = config.DocumentNavigationConfig ?? new DocumentNavigationConfig();
			if (!String.IsNullOrEmpty(menuItem.DocNavEngineQAN) || !String.IsNullOrEmpty(menuItem.DocNavEntityQAN) || !String.IsNullOrEmpty(menuItem.DocNavManagerQAN))
			{
				entityDocNav.UIManagerQualifiedName = menuItem.DocNavManagerQAN ?? entityDocNav.UIManagerQualifiedName;
				entityDocNav.EntityQualifiedName = menuItem.DocNavEntityQAN ?? entityDocNav.EntityQualifiedName;
				entityDocNav.EngineQualifiedName = menuItem.DocNavEngineQAN ?? entityDocNav.EngineQualifiedName;

				config.DocumentNavigationConfig = entityDocNav;
			}
		}

		/// <summary>
		/// Returns the given navigation config, created when null, with the menu item's non-null
		/// names applied. When all three names are null or empty it returns the input unchanged,
		/// which may be null.
		/// </summary>
		private DocumentNavigationConfig ReadDocumentNavigation(XmlMenuItemEntity menuItem, DocumentNavigationConfig documentNavigationConfig)
		{
			DocumentNavigationConfig setDoc = documentNavigationConfig;
			if (!String.IsNullOrEmpty(menuItem.DocNavEngineQAN) || !String.IsNullOrEmpty(menuItem.DocNavEntityQAN) || !String.IsNullOrEmpty(menuItem.DocNavManagerQAN))
			{
				if(setDoc == null)
					setDoc = new DocumentNavigationConfig();

				setDoc.UIManagerQualifiedName = menuItem.DocNavManagerQAN ?? setDoc.UIManagerQualifiedName;
				setDoc.EntityQualifiedName = menuItem.DocNavEntityQAN ?? setDoc.EntityQualifiedName;
				setDoc.EngineQualifiedName = menuItem.DocNavEngineQAN ?? setDoc.EngineQualifiedName;
			}
			return setDoc;
		}

		/// <summary>
		/// Appends one ribbon button per command record for the item, in record order.
		/// </summary>
		private void AddRibbonCommand(string itemName, List<UIRibbon> ribbon)
		{
			List<XmlRibbonCommandEntity> ribbonCommands = XmlDeploymentDAL.GetRibbonCommands(itemName);
			foreach (XmlRibbonCommandEntity item in ribbonCommands)
			{
				UIRibbon ribbonAction = new UIRibbon(item.RibbonAction, item.Description);
				ribbonAction.IsTopButton = item.IsTopButton;
				ribbon.Add(ribbonAction);
			}
		}

		/// <summary>
		/// Same as AddRibbonCommand but builds report ribbon commands that carry the record's
		/// command position.
		/// </summary>
		private void AddReportRibbonCommand(string itemName, List<UIReportRibbonCommand> ribbon)
		{
			List<XmlRibbonCommandEntity> ribbonCommands = XmlDeploymentDAL.GetRibbonCommands(itemName);
			foreach (XmlRibbonCommandEntity item in ribbonCommands)
			{
				UIReportRibbonCommand ribbonAction = new UIReportRibbonCommand(item.RibbonAction, item.Description, item.ReportCommandPosition);
				ribbonAction.IsTopButton = item.IsTopButton;
				ribbon.Add(ribbonAction);
			}
		}

		/// <summary>
		/// Appends one report link per record. A default record clears IsDefault on every report
		/// already in the list, so the last default record wins; for example, defaults at records 1
		/// and 3 leave only the third default.
		/// </summary>
		private void AddReportLinks(string itemName, List<Report> reports)
		{
			List<XmlReportFilesEntity> xmlReports = XmlDeploymentDAL.GetReports(itemName);
			foreach (XmlReportFilesEntity xmlReport in xmlReports)
			{
				if (xmlReport.IsDefault)
				{
					reports.ForEach(a=>a.IsDefault=false);
				}
				reports.Add(new Report(xmlReport.Name, xmlReport.IsDefault, xmlReport.Description));
			}
		}

		/// <summary>
		/// For each report record, finds the first source holding a file whose name equals the
		/// record's Name ignoring case. It then adds the record's file to that source and selects
		/// it when the record is the default; records with no matching source are skipped.
		/// </summary>
		private void AddReportFile(ReportConfig reportConfig)
		{
			List<XmlReportFilesEntity> xmlReports = XmlDeploymentDAL.GetReports(reportConfig.ItemName);
			foreach (XmlReportFilesEntity xmlReport in xmlReports)
			{
				string rptName = xmlReport.Name; ;
				ReportSource source = null;
				foreach (ReportSource item in reportConfig.ReportSources)
				{
					foreach (ReportFile file in item.Files)
					{
						if (file.Name.ToLower() == rptName.ToLower())
						{
							source = item;
							break;
						}
					}
					if (source != null)
					{
						break;
					}
				}
				if (source != null)
				{
					ReportFile reportFile = new ReportFile();
					reportFile.Name = xmlReport.FileName;
					reportFile.Description = xmlReport.Description;
					reportFile.IsCustom = true;
					reportFile.SourceName = xmlReport.Name;
					source.Files.Add(reportFile);
					if (xmlReport.IsDefault)
					{
						source.Files.SelectedItem = reportFile;
					}
				}
			}
		}

		/// <summary>
		/// Splits entity extensions by tag into filters, formulas and plain properties. Each name
		/// is added to Definitions once, compared ignoring case, with length 1024. A category list
		/// is recreated only when at least one record of that tag exists, so existing entries of
		/// that category are replaced. Formulas and properties always get Equal and empty report
		/// field names.
		/// </summary>
		private void AddReportProperty(ReportConfig config, List<XmlEntityExtensionsEntity> entityExtensions)
		{
			var fieldFilter = entityExtensions.Where(a => a.TagType == "AddPropertyFilter");
			var fieldFormula = entityExtensions.Where(a => a.TagType == "AddPropertyFormula");
			var fieldProperty = entityExtensions.Where(a => a.TagType == "AddProperty");

			if (config.Extension.Definitions == null)
				config.Extension.Definitions = new List<FieldColumnInfo>();

			if (fieldFilter != null && fieldFilter.Count() > 0)
			{
				config.Extension.EntityPropertyFilters = new List<ReportField>();
			}

			foreach (XmlEntityExtensionsEntity entityProperty in fieldFilter)
			{
				String propertyName = entityProperty.Name;

				if (config.Extension.Definitions.FirstOrDefault(a => a.Name.ToLower().Equals(propertyName.ToLower())) == null)
				{
					config.Extension.Definitions.Add(new FieldColumnInfo(propertyName, DBHelper.GetTypeFromDBDataType(entityProperty.DataType.ToString()), 1024));
				}
				config.Extension.EntityPropertyFilters.Add(new ReportField()
				{
					DataType = entityProperty.DataType,
					Name = entityProperty.Name,
					Operator = entityProperty.Operator,
					ReportFieldName = entityProperty.ReportFieldName,
					ReportTableName = entityProperty.ReportTableName
				});
			}

			if (fieldFormula != null && fieldFormula.Count() > 0)
			{
				config.Extension.EntityPropertyFormulas = new List<ReportField>();
			}

			foreach (XmlEntityExtensionsEntity entityFormula in fieldFormula)
			{
				String propertyFormula = entityFormula.Name;
				if (config.Extension.Definitions.FirstOrDefault(a => a.Name.ToLower().Equals(propertyFormula.ToLower())) == null)
				{
					config.Extension.Definitions.Add(new FieldColumnInfo(propertyFormula, DBHelper.GetTypeFromDBDataType(entityFormula.DataType.ToString()), 1024));
				}
				config.Extension.EntityPropertyFormulas.Add(new ReportField()
				{
					DataType = entityFormula.DataType,
					Name = entityFormula.Name,
					Operator = Operator.Equal,
					ReportFieldName = String.Empty,
					ReportTableName = String.Empty
				});
			}

			if (fieldProperty != null && fieldProperty.Count() > 0)
			{
				config.Extension.EntityProperties = new List<ReportField>();
			}

			foreach (XmlEntityExtensionsEntity property in fieldProperty)
			{
				String propertyName = property.Name;
				if (config.Extension.Definitions.FirstOrDefault(a => a.Name.ToLower().Equals(propertyName.ToLower())) == null)
				{
					config.Extension.Definitions.Add(new FieldColumnInfo(propertyName, DBHelper.GetTypeFromDBDataType(property.DataType.ToString()), 1024));
				}
				config.Extension.EntityProperties.Add(new ReportField()
				{
					DataType = property.DataType,
					Name = property.Name,
					Operator = Operator.Equal,
					ReportFieldName = String.Empty,
					ReportTableName = String.Empty
				});
			}
		}

		/// <summary>
		/// Converts every extension record into a field definition of length 1024; duplicate names
		/// are not merged.
		/// </summary>
		private List<FieldColumnInfo> AddEntityExtensionProperty(List<XmlEntityExtensionsEntity> extensions)
		{
			List<FieldColumnInfo> extensionProperty = new List<FieldColumnInfo>();

			foreach (XmlEntityExtensionsEntity entity in extensions)
			{
				extensionProperty.Add(new FieldColumnInfo(entity.Name, DBHelper.GetTypeFromDBDataType(entity.DataType.ToString()), 1024));
			}

			return extensionProperty;
		}

		/// <summary>
		/// Keeps only DynamicContainer panels and copies their assembly name and placement details.
		/// </summary>
		private List<UIExtensionDynamicContainer> GetUIXAMLExtensions(List<XmlUIExtensionsEntity> addPanelList)
		{

			List<UIExtensionDynamicContainer> uiContainers = new List<UIExtensionDynamicContainer>();

			foreach (XmlUIExtensionsEntity element in addPanelList.Where(a => a.PanelType == PanelType.DynamicContainer))
			{
				UIExtensionDynamicContainer panel = new UIExtensionDynamicContainer();
				panel.AssemblyQualifiedName = element.AssemblyQualifiedName;
				panel.Description = element.Description;
				panel.Position = element.Position;
				panel.Substitute = element.Substitute;
				panel.Placement = element.Placement;
				uiContainers.Add(panel);
			}
			return uiContainers;
		}

		/// <summary>
		/// Builds XAML containers first, for any panel with XAML text, then control panels, for
		/// types other than DynamicContainer and Xaml, with their controls. A record matching both
		/// filters yields two containers. The XAML-first order decides which container auto configs
		/// take as the main one.
		/// </summary>
		private List<UIContainer> GetUIContainers(List<XmlUIExtensionsEntity> addPanelList)
		{
			List<UIContainer> uiContainers = new List<UIContainer>();

			foreach (XmlUIExtensionsEntity xaml in addPanelList.Where(a => !String.IsNullOrEmpty(a.XAML)))
			{
				UIContainer panel = new UIContainer();
				uiContainers.Add(panel);
				panel.Description = xaml.Description;
				panel.Position = xaml.Position;
				panel.Xaml = xaml.XAML;
			}

			foreach (XmlUIExtensionsEntity element in addPanelList.Where(a => a.PanelType != PanelType.DynamicContainer && a.PanelType != PanelType.Xaml))
			{
				UIContainer panel = new UIContainer();
				uiContainers.Add(panel);
				panel.Description = element.Description;
				panel.Panel = element.PanelType;
				panel.Position = element.Position;
				
				foreach (XmlUIExtensionsControlsEntity control in XmlDeploymentDAL.GetPanelElements(element.Item, element.PanelName))
				{
					UIControl uiControl = new UIControl();
					uiControl.ControlName = control.ControlName;
					uiControl.Description = control.Description;
					uiControl.ControlType = control.ControlType;
					uiControl.Width = Convert.ToDouble(control.Width);
					uiControl.DataValue = control.DataValue;
					uiControl.ViewName = control.ViewName;
					uiControl.EnumName = control.EnumName;
					uiControl.FormatInfo = control.FormatInfoName;
					uiControl.ControlDescriptor = control.ControlDescriptor;
					uiControl.IsRequired = control.IsRequired;
					uiControl.IsLabelVisible = control.IsLabelVisible;
					uiControl.EditWidthPerc = control.EditWidthPerc;
					uiControl.Rows = control.Rows;
					uiControl.Margin = control.Margin;
					uiControl.TextType = control.TextType;

					panel.Controls.Add(uiControl);
				}
			}
			return uiContainers;
		}	

		/// <summary>
		/// Keeps one-to-many slaves that have an ItemsSource. When an item name is given, each
		/// grid's TableName is looked up from the property named in ItemsSource.
		/// </summary>
		private List<UIGridContainer> GetUIGridExtensions(List<XmlViewSlavesEntity> addGridList, string itemName = null)
		{
			List<UIGridContainer> uiContainers = new List<UIGridContainer>();

			foreach (XmlViewSlavesEntity grid in addGridList.Where(a => a.OneToMany == true && !string.IsNullOrWhiteSpace(a.ItemsSource)))
			{
				UIGridContainer gridControl = new UIGridContainer();
				uiContainers.Add(gridControl);

				gridControl.ItemsSource = grid.ItemsSource;
				gridControl.Description = grid.Description;
				gridControl.ControlDescriptor = grid.ControlDescriptor;

				gridControl.ColumnDefinitions = grid.ColumnDefinitionsEntity;
				gridControl.AdvancedColumnDefinitions = grid.AdvancedColumnDefinitionsEntity;
				gridControl.RowActionDefinitions = grid.OverrideRowActionsEntity == null ? new List<ContextMenuInfo>() : grid.OverrideRowActionsEntity;
				gridControl.GridActionDefinitions = grid.OverrideGridActionsEntity == null ? new List<ContextMenuInfo>() : grid.OverrideGridActionsEntity;

				if (string.IsNullOrWhiteSpace(itemName) == false)
				{
					// Takes the second space-separated token, drops its last character and keeps
					// the part after the first dot. For example "{Binding Card.Lines}" becomes
					// "Card.Lines}", then "Card.Lines", then "Lines".
					string sourceValue = gridControl.ItemsSource.Split(' ')[1];
					sourceValue = sourceValue.Substring(0, sourceValue.Length - 1);
					sourceValue = sourceValue.Split('.')[1];
					gridControl.TableName = XmlDeploymentDAL.GetTableName(itemName, sourceValue, true);
				}
			}
			return uiContainers;
		}

		/// <summary>
		/// Returns the itIT text of the message, or an empty string when no record exists.
		/// </summary>
		public string GetLocaleMessage(Int32 idMessage)
		{
			XmlLocaleMessageEntity xmlMessage = XmlDeploymentDAL.GetLocaleMessage(idMessage);
			if (xmlMessage != null)
				return xmlMessage.itIT;
			return String.Empty;
		}

		/// <summary>
		/// Maps a data list record to a view. Header and Description both take the record's
		/// Description. CardItemName is set only when non-blank, so the view's default is kept
		/// otherwise.
		/// </summary>
		private DataListView ReadDataList(String itemName, XmlDataListInfoEntity dataList, Boolean IsESCodeOnly = false)
		{
			DataListView config = new DataListView();

			config.ListName = dataList.ListName;
			config.Header = dataList.Description;
			config.Description = dataList.Description;
			config.TableName = dataList.TableName;
			config.PrimaryKeyColumn = dataList.PrimaryKeyColumn;

			config.Sql = dataList.Sql;

			config.SqlDetail = dataList.SqlDetail;

			config.HasDetail = !String.IsNullOrEmpty(config.SqlDetail);

			config.IsFromCatalog = true;

			config.IsESCodeOnly = IsESCodeOnly;

			if (!string.IsNullOrWhiteSpace(dataList.CardItemName))
			{
				config.CardItemName = dataList.CardItemName;
			}
			config.ViewName = dataList.ViewName;

			config.ColumnDefinitions = dataList.ColumnDefinitions;
			config.OnlineDayColumn = dataList.OnlineDayColumn;
			config.UseSimpleMode = dataList.UseSimpleMode;

			return config;
		}

		/// <summary>
		/// Grants access to a configurator session or when no groups are given. Otherwise it parses
		/// the XML and grants access if any G element, at any depth, names a role of the current
		/// user; for example "&lt;Groups&gt;&lt;G&gt;Admin&lt;/G&gt;&lt;/Groups&gt;" passes for
		/// users in Admin.
		/// </summary>
		private Boolean CheckGroupsSecurity(String xmlGroups)
		{
			if ((UserContextCore.Current.GetData("IsConfigurator") != null) && (Boolean)UserContextCore.Current.GetData("IsConfigurator"))
				return true;
			if (string.IsNullOrWhiteSpace(xmlGroups))
			{
				return true;
			}
			XDocument xmlDoc = XDocument.Parse(xmlGroups);
			XElement v = xmlDoc.Document.XPathSelectElements("//G").FirstOrDefault(a => UserContext.Current.IsInRole(a.Value));
			if (v != null)
				return true;

			return false;
		}

		/// <summary>
		/// Returns the codes of enabled areas, or an empty list when the DAL returns null.
		/// </summary>
		public List<String> GetEnabledAreas()
		{
			List<XmlAreaEntity> areas = XmlDeploymentDAL.GetAreaList();
			if (areas != null)
				return areas.Where(a => a.Enabled).Select(a => a.CodArea).ToList();
			else
				return new List<String>();
		}

		/// <summary>
		/// Appends catalog areas after the existing ones, leaving out areas whose visibility record
		/// has Visible 0, matched ignoring case. Numbering starts one past the current maximum, so
		/// a maximum of 5 gives 6, 7 and so on. Max throws InvalidOperationException on an empty
		/// areaInfos, and Convert.ToInt16 throws OverflowException above 32767.
		/// </summary>
		public void AddExtension(List<AreaInfo> areaInfos, List<AreaVisibility> areaVisibilities)
		{
			Int32 startSortIndex = 1 + areaInfos.Max(a => a.SortIndex);

			List<XmlAreaEntity> areas = XmlDeploymentDAL.GetAreaList();
			if (areas == null)
				areas = new List<XmlAreaEntity>();
			else
				areas = areas.ToList();
			areas.RemoveAll(a => areaVisibilities.Any(b => b.Visible == 0 && a.CodArea.ToLower() == b.Area.ToLower()));
			var result = areas.Select(a =>
				new AreaInfo
				{
					Area = a.CodArea,
					Description = a.Description,
					Enabled = a.Enabled,
					Name = a.CodArea,
					Visible = true,
					SortIndex = Convert.ToInt16(startSortIndex++),
					IsFromCatalog = true
				}
			);
			areaInfos.AddRange(result);
		}

		/// <summary>
		/// A configurator session works on the source stored in the context data, and any other
		/// session works on the database's own source.
		/// </summary>
		private String GetConfiguratorWorkingDBSource()
		{
			if ((UserContextCore.Current.GetData("IsConfigurator") != null) && (Boolean)UserContextCore.Current.GetData("IsConfigurator"))
				return (String)UserContext.Current.GetData("ConfiguratorWorkingDBSource");
			else
				return UserContextCore.Current.DatabaseInfo.DBSource;
		}

		/// <summary>
		/// Finds the notification by name in the current deployment and projects its security
		/// entries, returning an empty list when no notification matches.
		/// </summary>
		internal List<ApplicationNotificationSecurityConfig> GetApplicationNotificationSecurity(ApplicationNotificationConfig config)
		{
			XmlApplicationNotificationEntity security = XmlDeploymentDAL
				.GetNotifications(UserContextCore.Current.IdDeployment)
				.Find(xml => xml.Name == config.Name);
			return (security == null
					? null
					: 	security.Security.Select(
							security1 =>
								new ApplicationNotificationSecurityConfig
									{
										IdDeployment = security1.IdDeployment,
										Name = security1.Name,
										DBSource = security1.DBSource
									}).ToList()
					)
				?? new List<ApplicationNotificationSecurityConfig>();
		}

		/// <summary>
		/// Same lookup as GetApplicationNotificationSecurity, but projects the receivers and
		/// returns an empty list when no notification matches.
		/// </summary>
		internal List<ApplicationNotificationReceiverConfig> GetApplicationNotificationReceivers(
			ApplicationNotificationConfig config)
		{
			XmlApplicationNotificationEntity security = XmlDeploymentDAL
				.GetNotifications(UserContextCore.Current.IdDeployment)
				.Find(xml => xml.Name == config.Name);
			return (security == null
					? null
					: security.Receivers.Select(
							security1 =>
								new ApplicationNotificationReceiverConfig
									{
										IdDeployment = security1.IdDeployment,
										Name = security1.Name,
										UserName = security1.UserName
									}).ToList()
					)
				?? new List<ApplicationNotificationReceiverConfig>();
		}
	}
}
