/*
 * Updatable row storing one Property and its Value for a tenant, user and DBSource, each bound to
 * a column of the same name and raising changing and changed events around every real change.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region RowProperty

    [DataContract]
	public class RowProperty : AbstractUpdatableEntity
	{
		#region Fields

		int mIDTenant;

		string mUserName;

		string mProperty;

		string mValue;

		string mDBSource;

		#endregion

		#region Constructors

		/// <summary>
		/// Goes through the DBSource setter, so a new row starts with an empty string rather than
		/// null and the change events fire once during construction; DataContractSerializer skips
		/// constructors, so deserialized rows keep DBSource from the payload.
		/// </summary>
		public RowProperty()
		{
			this.DBSource = String.Empty;
		}

		#endregion

		#region Public Properties

		[DataMember, Column(Name = "IDTenant")]
		public Int32 IDTenant
		{
			get
			{
				return mIDTenant;
			}
			set
			{
				if (mIDTenant != value)
				{
					this.RaiseNotifyPropertyChanging("IDTenant");

					mIDTenant = value;

					this.RaiseNotifyPropertyChanged("IDTenant");
				}
			}
		}

		[DataMember, Column(Name = "UserName")]
		public String UserName
		{
			get
			{
				return mUserName;
			}
			set
			{
				if (mUserName != value)
				{
					this.RaiseNotifyPropertyChanging("UserName");

					mUserName = value;

					this.RaiseNotifyPropertyChanged("UserName");
				}
			}
		}

		[DataMember, Column(Name = "Property")]
		public String Property
		{
			get
			{
				return mProperty;
			}
			set
			{
				// Equal strings raise nothing, so setting Property twice to the same name leaves
				// listeners untouched.
				if (mProperty != value)
				{
					this.RaiseNotifyPropertyChanging("Property");

					mProperty = value;

					this.RaiseNotifyPropertyChanged("Property");
				}
			}
		}

		[DataMember, Column(Name = "Value")]
		public String Value
		{
			get
			{
				return mValue;
			}
			set
			{
				if (mValue != value)
				{
					this.RaiseNotifyPropertyChanging("Value");

					mValue = value;

					this.RaiseNotifyPropertyChanged("Value");
				}
			}
		}

		[DataMember, Column(Name = "DBSource")]
		public string DBSource
		{
			get
			{
				return mDBSource;
			}
			set
			{
				if (mDBSource != value)
				{
					this.RaiseNotifyPropertyChanging("DBSource");

					mDBSource = value;

					this.RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}




		#endregion

	}

	#endregion
}
