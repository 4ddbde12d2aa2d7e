/*
 * Defines the row shapes of a deployment's configuration: data layers, web services, localized
 * messages, OData feeds and their users, data lists, data queries, engine SQL, entity info and
 * extensions, field browser keys and areas. Each class extends AbstractUpdatableEntity and pairs
 * its properties with [Column] names, and every class here carries IdDeployment, the same field
 * XmlDeploymentInfo holds next to its tenant id. Where a property name differs from its column
 * name, the attribute carries the real name. Two classes also hold child lists with no [Column]
 * tag: XmlODataFeedEntity.Users and XmlDataqueryEntity.Filters.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core {

	/// <summary>
	/// A data layer entry names its type by QualifiedName and keeps Enabled and Override as two
	/// separate flags.
	/// </summary>
	public class XmlDataLayerEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("DalName")]
		public string DalName { get; set; }
		[Column("QualifiedName")]
		public string QualifiedName { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
		[Column("Override")]
		public bool Override { get; set; }
    }

	public class XmlWSConfigEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("Name")]
		public string Name { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		/// <summary>
		/// The property is named Type but is bound to the column WSType, so a search for the column
		/// name will not find it by property name.
		/// </summary>
		[Column("WSType")]
		public WSType Type { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
		[Column("ResultType")]
		public WSResultType ResultType { get; set; }
		[Column("CodeQN")]
		public string CodeQN { get; set; }
		/// <summary>
		/// All sources sit in this one string column, not in a child list.
		/// </summary>
		[Column("DBSourceList")]
		public string DBSourceList { get; set; }
    }

	/// <summary>
	/// Stores one message per IdMessage, with a fixed Italian text and five numbered language
	/// slots. A sixth language would need both a new property and a new column.
	/// </summary>
	public class XmlLocaleMessageEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("IdMessage")]
		public int IdMessage { get; set; }
		/// <summary>
		/// The column name It-IT contains a hyphen, which a C# identifier cannot hold, so the
		/// property is spelled itIT and the attribute keeps the real name.
		/// </summary>
		[Column("It-IT")]
		public string itIT { get; set; }
		[Column("Lingua1")]
		public string Lingua1 { get; set; }
		[Column("Lingua2")]
		public string Lingua2 { get; set; }
		[Column("Lingua3")]
		public string Lingua3 { get; set; }
		[Column("Lingua4")]
		public string Lingua4 { get; set; }
		[Column("Lingua5")]
		public string Lingua5 { get; set; }
    }
	/// <summary>
	/// Pairs a feed, by FeedName, with a user name inside one deployment. XmlODataFeedEntity.Users
	/// holds a list of these.
	/// </summary>
	public class XmlODataFeedUserEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("FeedName")]
		public string FeedName { get; set; }
		[Column("UserName")]
		public string UserName { get; set; }
	}
	public class XmlODataFeedEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("FeedName")]
		public string FeedName { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("PrimaryKeyColumn")]
		public string PrimaryKeyColumn { get; set; }
		[Column("TimeOut")]
		public int TimeOut { get; set; }
		[Column("LastUpdate")]
		public System.DateTime LastUpdate { get; set; }
		[Column("SDP")]
		public bool SDP { get; set; }
		[Column("Override")]
		public bool Override { get; set; }
		/// <summary>
		/// Users has no [Column] tag and no initializer, so it is null on a new instance until code
		/// assigns a list.
		/// </summary>
		public List<XmlODataFeedUserEntity> Users { get; set; }
	}
	/// <summary>
	/// Carries the IdDeployment that the other classes here also store, together with the tenant,
	/// server, data source, two separate last-update dates and an IsUpdating flag.
	/// </summary>
	public class XmlDeploymentInfo : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("IDTenant")]
		public int IDTenant { get; set; }
		[Column("Server")]
		public string Server { get; set; }
		[Column("DBSource")]
		public string DBSource { get; set; }
		[Column("SDKLastUpdateDate")]
		public System.DateTime SDKLastUpdateDate { get; set; }
		[Column("SDPLastUpdateDate")]
		public System.DateTime SDPLastUpdateDate { get; set; }
		[Column("IsUpdating")]
		public bool IsUpdating { get; set; }
    }
	public class XmlDataListInfoEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		/// <summary>
		/// Item is bound to the column ItemName, not to a column named Item as in most other
		/// classes here.
		/// </summary>
		[Column("ItemName")]
		public string Item { get; set; }
		[Column("ListName")]
		public string ListName { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		[Column("ViewName")]
		public string ViewName { get; set; }
		[Column("CardItemName")]
		public string CardItemName { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("SqlDetail")]
		public string SqlDetail { get; set; }
		[Column("PrimaryKeyColumn")]
		public string PrimaryKeyColumn { get; set; }
		[Column("TableName")]
		public string TableName { get; set; }
		[Column("ColumnDefinitions")]
		public string ColumnDefinitions { get; set; }
		/// <summary>
		/// Hide is bound to the column NotVisible.
		/// </summary>
		[Column("NotVisible")]
		public bool Hide { get; set; }
		[Column("IsConfigDB")]
		public bool IsConfigDB { get; set; }
		[Column("IsOverride")]
		public bool IsOverride { get; set; }
		[Column("IsEsCode")]
		public bool IsEsCode { get; set; }
		[Column("OnlineDayColumn")]
		public string OnlineDayColumn { get; set; }
		[Column("Position")]
		public int Position { get; set; }
		/// <summary>
		/// UseSimpleMode starts as true on each new instance, so a list built in code keeps simple
		/// mode on unless it is set to false.
		/// </summary>
		[Column("UseSimpleMode")]
		public bool UseSimpleMode { get; set; } = true;
		/// <summary>
		/// ListIdSDP has no [Column] tag, unlike the other properties of this class.
		/// </summary>
		public int ListIdSDP { get; set; }
    }

	/// <summary>
	/// Describes a data query: main and detail SQL, the original ORDER BY, links to a card and a
	/// document, a default template and up to five total columns.
	/// </summary>
	public class XmlDataqueryEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("Item")]
		public string Item { get; set; }
		[Column("PrimaryKey")]
		public string PrimaryKey { get; set; }
		[Column("CardLinkValue")]
		public string CardLinkValue { get; set; }
		[Column("LinkedCard")]
		public string LinkedCard { get; set; }
		[Column("DocumentType")]
		public string DocumentType { get; set; }
		[Column("DocumentKey")]
		public string DocumentKey { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("SqlDetail")]
		public string SqlDetail { get; set; }
		[Column("OriginalSqlOrderBy")]
		public string OriginalSqlOrderBy { get; set; }
		/// <summary>
		/// ColumnTotal1 to ColumnTotal5 are five fixed slots. A query with six totals cannot be
		/// stored without a new property and column.
		/// </summary>
		[Column("ColumnTotal1")]
		public string ColumnTotal1 { get; set; }
		[Column("ColumnTotal2")]
		public string ColumnTotal2 { get; set; }
		[Column("ColumnTotal3")]
		public string ColumnTotal3 { get; set; }
		[Column("ColumnTotal4")]
		public string ColumnTotal4 { get; set; }
		[Column("ColumnTotal5")]
		public string ColumnTotal5 { get; set; }
		[Column("DefaultTemplate")]
		public string DefaultTemplate { get; set; }
		/// <summary>
		/// Filters uses XmlDataQueryFilterEntity, has no [Column] tag and no initializer, so it is
		/// null until assigned.
		/// </summary>
		public List<XmlDataQueryFilterEntity> Filters { get; set; }
	}
	public class XmlEngineSqlEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("QueryName")]
		public string QueryName { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("TableName")]
		public string TableName { get; set; }
		/// <summary>
		/// PrimaryKeyName is bound to the shorter column name PkName.
		/// </summary>
		[Column("PkName")]
		public string PrimaryKeyName { get; set; }
		[Column("OrderBy")]
		public string OrderBy { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
	}
	/// <summary>
	/// Holds the entity, provider and parameter entity type names as plain strings, along with the
	/// SQL, the flags and a DBSourceList string.
	/// </summary>
	public class XmlEntityDataInfoEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("Item")]
		public string Item { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
		[Column("EntityQualifiedName")]
		public string EntityQualifiedName { get; set; }
		[Column("ProviderQualifiedName")]
		public string ProviderQualifiedName { get; set; }
		[Column("ParamEntityQualifiedName")]
		public string ParamEntityQualifiedName { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("IsOverride")]
		public bool IsOverride { get; set; }
		[Column("HasExtensionsProperty")]
		public bool HasExtensionsProperty { get; set; }
		[Column("DBSourceList")]
		public string DBSourceList { get; set; }
    }
	/// <summary>
	/// Describes one extension field of an Item and table, with its type, its operator and the
	/// report table, field and formula it maps to.
	/// </summary>
	public class XmlEntityExtensionsEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("Item")]
		public string Item { get; set; }
		[Column("TableName")]
		public string TableName { get; set; }
		[Column("Name")]
		public string Name { get; set; }
		[Column("DataType")]
		public DataType DataType { get; set; }
		[Column("Operator")]
		public Operator Operator { get; set; }
		[Column("ReportTableName")]
		public string ReportTableName { get; set; }
		[Column("ReportFieldName")]
		public string ReportFieldName { get; set; }
		[Column("ReportFormulaName")]
		public string ReportFormulaName { get; set; }
		[Column("TagType")]
		public string TagType { get; set; }
	}
	public class XmlFieldBrowserKeysEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("ViewName")]
		public string ViewName { get; set; }
		/// <summary>
		/// KeyNumber is a short, unlike the int search numbers below, so it cannot hold values
		/// above 32767.
		/// </summary>
		[Column("KeyNumber")]
		public short KeyNumber { get; set; }
		[Column("KeyDescription")]
		public string KeyDescription { get; set; }
		/// <summary>
		/// SearchTable is bound to the column SearchTableName.
		/// </summary>
		[Column("SearchTableName")]
		public string SearchTable { get; set; }
		[Column("SearchField")]
		public string SearchField { get; set; }
		[Column("SearchFieldDataType")]
		public DataType SearchFieldDataType { get; set; }
		[Column("KeySearchNumber")]
		public int KeySearchNumber { get; set; }
		[Column("EditSearchNumber")]
		public int EditSearchNumber { get; set; }
		[Column("LabelSearchNumber")]
		public int LabelSearchNumber { get; set; }
		[Column("ListName")]
		public string ListName { get; set; }
		[Column("Hide")]
		public Boolean Hide { get; set; }
		[Column("IsOverride")]
		public Boolean IsOverride { get; set; }
		[Column("Enabled")]
		public Boolean Enabled { get; set; }
	}
	/// <summary>
	/// An area entry, with a code, a description, an Item, a SortIndex and an IsStandard flag.
	/// </summary>
	public class XmlAreaEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("CodArea")]
		public string CodArea { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		[Column("Item")]
		public string Item { get; set; }
		[Column("Enabled")]
		public Boolean Enabled { get; set; }
		[Column("SortIndex")]
		public int SortIndex { get; set; }
		[Column("IsStandard")]
		public bool IsStandard { get; set; }
	}
}
