/*
 * Defines more deployment row shapes: dealer functionalities, data query filters, engine SQL
 * overrides, executables, packages, scheduled SQL commands with their security rows, application
 * notifications with security and receiver rows, and REST service entries. Every class derives
 * from AbstractUpdatableEntity, and all of them except DealerFunctionality carry IdDeployment.
 * XmlDealerFunctionalitiesEntity turns a DealerFunctionality into a deployment row marked Added.
 * The three REST classes share the IdDeployment, DBSource and SDP columns of
 * XmlRestServicesEntity, and each adds a Name bound to its own column.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core {
	/// <summary>
	/// DealerFunctionality is the only class here marked as a data contract. Its two properties are
	/// data members and use the named Column(Name = ...) form.
	/// </summary>
	[System.Runtime.Serialization.DataContract()]
	public class DealerFunctionality : AbstractUpdatableEntity {
		[System.Runtime.Serialization.DataMember()]
		[Column(Name="FunctionalityName")]
		public string FunctionalityName { get; set; }
		[System.Runtime.Serialization.DataMember()]
		[Column(Name = "Enabled")]
		public bool Enabled { get; set; }
	}

	/// <summary>
	/// One filter of a data query. XmlDataqueryEntity.Filters holds a list of these.
	/// </summary>
	public class XmlDataQueryFilterEntity : AbstractUpdatableEntity {

		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("Item")]
		public String Item { get; set; }
		[Column("Position")]
		public int Position { get; set; }
		[Column("FieldName")]
		public string FieldName { get; set; }
		[Column("FilterType")]
		public DataQueryFilterType FilterType { get; set; }
		[Column("DataType")]
		public DataType DataType { get; set; }
		[Column("ViewName")]
		public string ViewName { get; set; }
		[Column("Operator")]
		public OperatorDataQuery Operator { get; set; }
		[Column("IsMandatory")]
		public Boolean IsMandatory { get; set; }

	}
	public class XmlEngineSqlOverrideEntity : AbstractUpdatableEntity {

		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("RowQualifiedName")]
		public string RowQualifiedName { get; set; }
		[Column("FieldName")]
		public string FieldName { get; set; }
		[Column("DataType")]
		public DataType DataType { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
	}
	public class XmlExecutablesEntity : AbstractUpdatableEntity {
		public XmlExecutablesEntity() {
		}
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("ExecutableName")]
		public string ExecutableName { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		[Column("StartTime")]
		public int StartTime { get; set; }
		[Column("FrequencyHour")]
		public ExeFrequency FrequencyHour { get; set; }
		[Column("ServerPath")]
		public string ServerPath { get; set; }
		[Column("Arguments")]
		public string Arguments { get; set; }
		[Column("Enabled")]
		public Boolean Enabled { get; set; }
		[Column("Override")]
		public Boolean Override { get; set; }
		[Column("SDP")]
		public Boolean SDP { get; set; }
		[Column("User")]
		public string User { get; set; }
		[Column("DBSource")]
		public string DBSource { get; set; }
	}
	public class XmlDealerFunctionalitiesEntity : DealerFunctionality {
		public XmlDealerFunctionalitiesEntity() : base() { }

		/// <summary>
		/// The parameterless base constructor runs first. The name and enabled flag are then copied
		/// from functionality, so a null functionality throws NullReferenceException on the first
		/// read.
		/// </summary>
		public XmlDealerFunctionalitiesEntity(Int32 idDeployment, DealerFunctionality functionality) {
			IdDeployment = idDeployment;
			FunctionalityName = functionality.FunctionalityName;
			Enabled = functionality.Enabled;
			// The new row starts in the Added state, whatever state functionality had.
			State = EntityState.Added;
		}
		/// <summary>
		/// IdDeployment is declared here and not on DealerFunctionality, so the base class has no
		/// deployment id.
		/// </summary>
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		
	}
	public class XmlPackageEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("Name")]
		public string Name { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
	}
	public class XmlSqlCommandsSecurityEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("CommandName")]
		public string CommandName { get; set; }
		[Column("DBSource")]
		public string DBSource { get; set; }
	}
	public class XmlSqlCommandsEntity : AbstractUpdatableEntity {
		public XmlSqlCommandsEntity() {
			// Security starts as an empty list, so callers can add entries without a null check.
			// The public setter can still replace it.
			Security = new List<XmlSqlCommandsSecurityEntity>();
		}
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("CommandName")]
		public string CommandName { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		[Column("StartTime")]
		public int StartTime { get; set; }
		[Column("FrequencyHour")]
		public SqlCommandFrequency FrequencyHour { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
		[Column("SDP")]
		public bool SDP { get; set; }
		/// <summary>
		/// Security and IDTenant have no [Column] tag, unlike the other properties of this class.
		/// </summary>
		public List<XmlSqlCommandsSecurityEntity> Security { get; set; }
		public int IDTenant { get; set; }
	}
	public class XmlApplicationNotificationSecurityEntity : AbstractUpdatableEntity {
		/// <summary>
		/// This class and the next two use [Column] with no name argument, unlike the named form
		/// used elsewhere in these files.
		/// </summary>
		[Column]
		public int IdDeployment { get; set; }
		[Column]
		public string Name { get; set; }
		[Column]
		public string DBSource { get; set; }
	}
	public class XmlApplicationNotificationEntity : AbstractUpdatableEntity {
		/// <summary>
		/// Both child lists start empty, so entries can be added straight away.
		/// </summary>
		public XmlApplicationNotificationEntity() {
			Receivers = new List<XmlApplicationNotificationsReceiverEntity>();
			Security = new List<XmlApplicationNotificationSecurityEntity>();
		}
		[Column]
		public int IdDeployment { get; set; }
		[Column]
		public String Name { get; set; }
		[Column]
		public String Description { get; set; }
		[Column]
		public int StartTime { get; set; }
		[Column]
		public NotificationFrequency FrequencyHour { get; set; }
		[Column]
		public String ConditionSql { get; set; }
		[Column]
		public String NotificationMessage { get; set; }
		[Column]
		public String DetailSql { get; set; }
		[Column]
		public string MailAddresses { get; set; }
		[Column]
		public Boolean Enabled { get; set; }
		[Column]
		public Boolean Override { get; set; }
		[Column]
		public Boolean SDP { get; set; }
		[Column]
		public DateTime LastCheck { get; set; }
		/// <summary>
		/// This is the only column in the class given an explicit name, IDTenant, while the
		/// property is spelled IdTenant.
		/// </summary>
		[Column("IDTenant")]
		public int IdTenant { get; set; }
		public List<XmlApplicationNotificationSecurityEntity> Security { get; set; }
		public List<XmlApplicationNotificationsReceiverEntity> Receivers { get; set; }
	}
	public class XmlApplicationNotificationsReceiverEntity : AbstractUpdatableEntity {
		[Column]
		public int IdDeployment { get; set; }
		[Column]
		public string Name { get; set; }
		[Column]
		public string UserName { get; set; }
	}
	/// <summary>
	/// Each REST subclass declares its own Name: FeedName here, EdiName and CardName in the next
	/// two.
	/// </summary>
	public class XmlRestODataFeedServicesEntity : XmlRestServicesEntity {
		public XmlRestODataFeedServicesEntity() {
		}
		[Column("FeedName")]
		public string Name { get; set; }
	}
	public class XmlRestEDIServicesEntity : XmlRestServicesEntity {
		public XmlRestEDIServicesEntity() {
		}
		[Column("EdiName")]
		public string Name { get; set; }
	}
	public class XmlRestCardServicesEntity : XmlRestServicesEntity {
		public XmlRestCardServicesEntity() {
		}
		[Column("CardName")]
		public string Name { get; set; }
	}
	/// <summary>
	/// Shared base of the three REST service classes. It holds the deployment id, the data source
	/// and the SDP flag that they all inherit.
	/// </summary>
	public class XmlRestServicesEntity : AbstractUpdatableEntity {
		[Column("IdDeployment")]
		public int IdDeployment { get; set; }
		[Column("DBSource")]
		public string DBSource { get; set; }
		[Column("SDP")]
		public Boolean SDP { get; set; }
	}
}
