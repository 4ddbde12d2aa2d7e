/*
 * Holds one user's per-tenant permission flags as a data-contract entity in which each property
 * maps to a column of the same name. Each setter compares the new value with the stored field.
 * Only when they differ does it raise the changing notification, write the field and then raise
 * the changed notification, so observers see the old value first and the new one after. A new
 * instance starts in the Added state, and UsersEntity creates one in its own constructor and
 * exposes it through its UserSecurity property.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{

	/// <summary>
	/// Only members marked DataMember are part of the data-contract form, and all eleven public
	/// properties here carry it, so the whole permission set is serialized together.
	/// </summary>
	[DataContract]
	public class UserSecurity : AbstractUpdatableEntity
	{
		#region private variables

		/// <summary>
		/// Backing fields start at the CLR defaults: zero for the tenant id, null for the user name
		/// and false for every flag, so each flag reads false until it is assigned.
		/// </summary>
		private int mIDTenant;
		private string mUserName;
		private bool mExportDeny;
		private bool mReadOnly;
		private bool mPrintDeny;
		private bool mTemplateDeny;
		private bool mAllowReportScheduler;
		private bool mCompanyTemplateAllow;
		private bool mGridPersonalizationDeny;
		private bool mAllowVBScript;
		private bool mAllowDEReportDesigner;
		#endregion

		#region public constructors
		public UserSecurity()
		{
			// The state is set here rather than by callers, so any instance built with this
			// constructor, including the one created inside UsersEntity, starts as Added.
			// DataContractSerializer does not run constructors, so instances it rebuilds do not
			// pass through this line.
			this.State = Pellarex.EstroAF.EntityState.Added;
		}
		#endregion

		#region public properties

		/// <summary>
		/// Get or set the IDTenant
		/// </summary>
		[DataMember]
		[Column(Name = "IDTenant")]
		public int IDTenant
		{
			get { return this.mIDTenant; }
			set
			{
				// The equality guard keeps a repeated assignment silent: setting IDTenant from 5
				// to 5 raises nothing, while 5 to 7 raises changing, stores 7, then raises
				// changed.
				if (this.mIDTenant != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IDTenant));
					this.mIDTenant = value;
					this.RaiseNotifyPropertyChanged(nameof(IDTenant));
				}
			}
		}

		/// <summary>
		/// Get or set the UserName
		/// </summary>
		[DataMember]
		[Column(Name = "UserName")]
		public string UserName
		{
			get { return this.mUserName; }
			set
			{
				// String != compares by value, so assigning an equal string built elsewhere raises
				// no notification, while going from null to an empty string counts as a change.
				if (this.mUserName != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(UserName));
					this.mUserName = value;
					this.RaiseNotifyPropertyChanged(nameof(UserName));
				}
			}
		}

		/// <summary>
		/// Get or set the ExportDeny
		/// </summary>
		[DataMember]
		[Column(Name = "ExportDeny")]
		public bool ExportDeny
		{
			get { return this.mExportDeny; }
			set
			{
				if (this.mExportDeny != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(ExportDeny));
					this.mExportDeny = value;
					this.RaiseNotifyPropertyChanged(nameof(ExportDeny));
				}
			}
		}

		/// <summary>
		/// Get or set the ReadOnly
		/// </summary>
		[DataMember]
		[Column(Name = "ReadOnly")]
		public bool ReadOnly
		{
			get { return this.mReadOnly; }
			set
			{
				if (this.mReadOnly != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(ReadOnly));
					this.mReadOnly = value;
					this.RaiseNotifyPropertyChanged(nameof(ReadOnly));
				}
			}
		}

		/// <summary>
		/// Get or set the PrintDeny
		/// </summary>
		[DataMember]
		[Column(Name = "PrintDeny")]
		public bool PrintDeny
		{
			get { return this.mPrintDeny; }
			set
			{
				if (this.mPrintDeny != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(PrintDeny));
					this.mPrintDeny = value;
					this.RaiseNotifyPropertyChanged(nameof(PrintDeny));
				}
			}
		}

		/// <summary>
		/// Get or set the TemplateDeny
		/// </summary>
		[DataMember]
		[Column(Name = "TemplateDeny")]
		public bool TemplateDeny
		{
			get { return this.mTemplateDeny; }
			set
			{
				if (this.mTemplateDeny != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(TemplateDeny));
					this.mTemplateDeny = value;
					this.RaiseNotifyPropertyChanged(nameof(TemplateDeny));
				}
			}
		}

		/// <summary>
		/// Get or set the AllowReportScheduler
		/// </summary>
		[DataMember]
		[Column(Name = "AllowReportScheduler")]
		public bool AllowReportScheduler
		{
			get { return this.mAllowReportScheduler; }
			set
			{
				if (this.mAllowReportScheduler != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(AllowReportScheduler));
					this.mAllowReportScheduler = value;
					this.RaiseNotifyPropertyChanged(nameof(AllowReportScheduler));
				}
			}
		}

		/// <summary>
		/// Get or set the CompanyTemplateAllow
		/// </summary>
		[DataMember]
		[Column(Name = "CompanyTemplateAllow")]
		public bool CompanyTemplateAllow
		{
			get { return this.mCompanyTemplateAllow; }
			set
			{
				if (this.mCompanyTemplateAllow != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CompanyTemplateAllow));
					this.mCompanyTemplateAllow = value;
					this.RaiseNotifyPropertyChanged(nameof(CompanyTemplateAllow));
				}
			}
		}

		/// <summary>
		/// Get or set the GridPersonalizationDeny
		/// </summary>
		[DataMember]
		[Column(Name = "GridPersonalizationDeny")]
		public bool GridPersonalizationDeny
		{
			get { return this.mGridPersonalizationDeny; }
			set
			{
				if (this.mGridPersonalizationDeny != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(GridPersonalizationDeny));
					this.mGridPersonalizationDeny = value;
					this.RaiseNotifyPropertyChanged(nameof(GridPersonalizationDeny));
				}
			}
		}

		/// <summary>
		/// Get or set the AllowVBScript
		/// </summary>
		[DataMember]
		[Column(Name = "AllowVBScript")]
		public bool AllowVBScript
		{
			get { return this.mAllowVBScript; }
			set
			{
				if (this.mAllowVBScript != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(AllowVBScript));
					this.mAllowVBScript = value;
					this.RaiseNotifyPropertyChanged(nameof(AllowVBScript));
				}
			}
		}

		/// <summary>
		/// Get or set the AllowDEReportDesigner
		/// </summary>
		[DataMember]
		[Column(Name = "AllowDEReportDesigner")]
		public bool AllowDEReportDesigner
		{
			get { return this.mAllowDEReportDesigner; }
			set
			{
				// This follows the same guarded pattern as the other flags, and the notification
				// names come from nameof, so renaming the property keeps them in step.
				if (this.mAllowDEReportDesigner != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(AllowDEReportDesigner));
					this.mAllowDEReportDesigner = value;
					this.RaiseNotifyPropertyChanged(nameof(AllowDEReportDesigner));
				}
			}
		}

		#endregion
	}

}
