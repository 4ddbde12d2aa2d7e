/*
 * Updatable row describing a group for a tenant and user: a code, a description and a Predefined
 * flag. Every setter compares with its backing field and acts only on a real change. It then
 * raises changing, stores the new value and raises changed, so listeners can see both the old and
 * the new state. Clone builds a fresh RowGroup and lets EntityMapper.Copy fill it from this
 * instance.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region RowGroup

    [DataContract]
	public class RowGroup : AbstractUpdatableEntity, ICloneable
	{
		#region Fields

		int mIDTenant;

		string mUserName;

		string mCodGroup;

		string mDescription;



		Boolean mPredefined;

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

		[DataMember, Column(Name = "CodGroup")]
		public String CodGroup
		{
			get
			{
				return mCodGroup;
			}
			set
			{
				// String comparison here is by content, so setting an equal code held in a
				// different string instance raises no events.
				if (mCodGroup != value)
				{
					this.RaiseNotifyPropertyChanging("CodGroup");

					mCodGroup = value;

					this.RaiseNotifyPropertyChanged("CodGroup");
				}
			}
		}

		[DataMember, Column(Name = "Description")]
		public String Description
		{
			get
			{
				return mDescription;
			}
			set
			{
				if (mDescription != value)
				{
					this.RaiseNotifyPropertyChanging("Description");

					mDescription = value;

					this.RaiseNotifyPropertyChanged("Description");
				}
			}
		}



		[DataMember, Column(Name = "Predefined")]
		public Boolean Predefined
		{
			get
			{
				return mPredefined;
			}
			set
			{
				if (mPredefined != value)
				{
					this.RaiseNotifyPropertyChanging("Predefined");

					mPredefined = value;

					this.RaiseNotifyPropertyChanged("Predefined");
				}
			}
		}




		#endregion

		#region ICloneable Members

		/// <summary>
		/// Overrides the base Clone and so also serves as the ICloneable implementation; what is
		/// copied, and how deeply, is decided by EntityMapper.Copy.
		/// </summary>
		public override object Clone()
		{
			RowGroup t = new RowGroup();

			Pellarex.EstroAF.EntityMapper.Copy(this, t);

			return t;
		}

		#endregion
	}

	#endregion
}
