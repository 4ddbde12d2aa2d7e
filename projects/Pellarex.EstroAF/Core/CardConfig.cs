/*
 * Holds the persisted configuration of a card as a data contract: its table, primary key,
 * per-field column metadata, related slave tables, reports, widgets, UI extension and mirror-table
 * settings. Field metadata lives in FieldColumns for the master table and in each Slave's own
 * dictionary. The GetMaxLength overloads resolve a field name, from a reflected property if
 * needed, and route it to the master or the named slave. The primary key helpers find the key
 * column with a case-insensitive match on PrimaryKeyName.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Reflection;
    using Pellarex.EstroAF;

    /// <summary>
    /// In questo punto sono presenti le informazioni di presentazione per la scheda
    /// ad esempio
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CardConfig : ITemplateConfig, IUserGridDefinitionConfig, IWidgetHostConfig, IUserFormatConditionConfig
    {
		/// <summary>
		/// Creates the collections, Extension and MirrorTableConfig so lookups such as GetMaxLength
		/// and the Exist* checks can index them without null checks; Templates,
		/// UserGridDefinitions, FormatConditions, DMSConfig and DocumentNavigationConfig stay null
		/// until assigned.
		/// </summary>
		public CardConfig()
		{
			this.Extension = new CardExtension();
			this.FieldColumns = new Dictionary<string, FieldColumnInfo>();
			this.Slaves = new Dictionary<string, Slave>();
			this.Reports = new List<Report>();
			this.Widgets = new List<WidgetConfig>();
			this.MirrorTableConfig = new MirrorTableConfig();
		}

		/// <summary>
		/// Keyed by field name with the default case-sensitive comparer, so GetMaxLength and the
		/// Exist* checks need the exact casing, while the primary key properties compare lowercased
		/// keys.
		/// </summary>
		[DataMember]
		public Dictionary<string, FieldColumnInfo> FieldColumns { get; set; }

		[DataMember]
		public String Description { get; set; }

		[DataMember]
		public string TableName { get; set; }

		[DataMember]
		public string PrimaryKeyName { get; set; }

		[DataMember]
		public Boolean IsCounter { get; set; }

		[DataMember]
		public CardAttribute Attribute { get; set; }

		[DataMember]
		public string SPAllowAction { get; set; }

		[DataMember]
		public string MemoFieldName { get; set; }

		/// <summary>
		/// Keyed by slave name; GetMaxLength(fieldName, slaveName) indexes it directly, so an
		/// unknown slave name throws KeyNotFoundException rather than returning 0.
		/// </summary>
		[DataMember]
		public Dictionary<string, Slave> Slaves { get; set; }

		[DataMember]
		public List<Report> Reports { get; set; }

		[DataMember]
		public Boolean SingleRow { get; set; }

		[DataMember]
		public List<WidgetConfig> Widgets { get; set; }

		[DataMember]
		public Boolean HasAvailableWidgets { get; set; }

		[DataMember]
		public CardExtension Extension { get; set; }

		[DataMember]
		[Column("Item")]
		public String ItemName { get; set; }

		[DataMember]
		public List<TemplateEntity> Templates { get; set; }

		[DataMember]
		public Boolean HasTemplate { get; set; }

		[DataMember]
		public UserGridDefinitions UserGridDefinitions { get; set; }

		[DataMember]
		public String DefaultTemplateName { get; set; }

		[DataMember]
		public List<UserFormatCondition> FormatConditions { get; set; }

		[DataMember]
		public Int32 SdkDmsIdClasseDocumentale { get; set; }

		/// <summary>
		/// Reports a length only for string columns; an unknown field or a non-string column gives
		/// 0, and a negative MaxLength is clamped, so MaxLength -1 on a string column also yields
		/// 0.
		/// </summary>
		public Int32 GetMaxLength(string fieldName)
		{
			if (this.FieldColumns.ContainsKey(fieldName))
			{
				if (this.FieldColumns[fieldName].ColumnType == Type.GetType("System.String"))
				{
					return Math.Max(0, this.FieldColumns[fieldName].MaxLength);
				}
			}

			return 0;
		}

		/// <summary>
		/// A null or empty slave name means the master table; otherwise the slave's own
		/// GetMaxLength is used, which does not check the column type.
		/// </summary>
		public Int32 GetMaxLength(string fieldName, string slaveName)
		{
			if (string.IsNullOrEmpty(slaveName))
			{
				return this.GetMaxLength(fieldName);
			}
			else
			{
				return this.Slaves[slaveName].GetMaxLength(fieldName);
			}
		}

		/// <summary>
		/// Prefers the Column attribute name when present and non-null, so ItemName with
		/// [Column("Item")] is looked up as "Item"; without the attribute the property name is
		/// used.
		/// </summary>
		public Int32 GetMaxLength(PropertyInfo propertyInfo, string slaveName)
		{
			ColumnAttribute columnAttribute = ReflectionHelper.GetAttribute<ColumnAttribute>(propertyInfo);
			if (columnAttribute != null)
			{
				return this.GetMaxLength(columnAttribute.Name ?? propertyInfo.Name, slaveName);
			}
			else
			{
				return this.GetMaxLength(propertyInfo.Name, slaveName);
			}
		}

		public Report DefaultReport
		{
			// Picks the first report flagged IsDefault; null when Reports is null or none is
			// flagged.
			get { return this.Reports != null ? this.Reports.Where(obj => obj.IsDefault).FirstOrDefault() : null; }
		}

		public bool ExistPredefinedColumn()
		{
			// Exact, case-sensitive key check; "predefinito" would not match.
			if (this.FieldColumns.ContainsKey("Predefinito"))
			{
				return true;
			}
			return false;
		}

		public bool ExistNoDeleteColumn()
		{
			// Same exact-key check as ExistPredefinedColumn, for the "NoCanc" field.
			if (this.FieldColumns.ContainsKey("NoCanc"))
			{
				return true;
			}
			return false;
		}

		public bool IsPrimaryKeyNumeric
		{
			// True for any non-string key type, so a DateTime or Guid key also counts as numeric;
			// First throws InvalidOperationException when no column matches, and a null
			// PrimaryKeyName throws on ToLower.
			get { return this.FieldColumns.First(a => a.Key.ToLower() == this.PrimaryKeyName.ToLower()).Value.ColumnType != typeof(string); }
		}

		public bool IsPrimaryKeySmallInt
		{
			// True only for an Int16 key column; same lookup and same exceptions as
			// IsPrimaryKeyNumeric.
			get { return this.FieldColumns.First(a => a.Key.ToLower() == this.PrimaryKeyName.ToLower()).Value.ColumnType == typeof(Int16); }
		}

		[DataMember]
		public DMSConfig DMSConfig { get; set; }

		[DataMember]
		public bool HasHierarchy { get; set; }

		[DataMember]
		public DocumentNavigationConfig DocumentNavigationConfig { get; set; }

		[DataMember]
		public bool IsFromScript { get; set; }

		[DataMember]
		public bool NotesEnabled { get; set; }

		[DataMember]
		public bool TimelineEnabled { get; set; }

		[DataMember]
		public MirrorTableConfig MirrorTableConfig { get; set; }
	}
}
