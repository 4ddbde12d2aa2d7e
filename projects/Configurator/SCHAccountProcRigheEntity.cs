/*
 * Updatable entity describing one SCHAccountProcRigheEntity row: tenant and row identifiers, a
 * SchAccountProcType, a database source, a user name, a TimeOut value and an Enabled flag. Each
 * member maps through its Column attribute to a named column and raises notifications only when
 * its value changes.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
  #region SCHAccountProcRigheEntity
  [DataContract]
  [Serializable]
  public class SCHAccountProcRigheEntity : AbstractUpdatableEntity
  {
    #region Fields

    /// <summary>
    /// Until assigned, the value-typed fields default to 0, false or the enum's zero value, and the
    /// two strings start null.
    /// </summary>
    private int mIdTenant;
		private int mIDSchAccountProc;
		private SchAccountProcType mSchAccountProcType;
		private string mDBSource;
		private string mUserName;
		private int mTimeOut;
		private bool mEnabled;
		#endregion

		#region Validation
		#endregion

		#region Properties
		/// <summary>
		/// The column is named IDTenant, which differs from the property name IdTenant only in
		/// letter case.
		/// </summary>
		[DataMember]
    [Column("IDTenant")]
		public int IdTenant
		{
			get => mIdTenant;
			set
			{
				if (mIdTenant != value)
				{
          RaiseNotifyPropertyChanging("IDTenant");
          mIdTenant = value;
          RaiseNotifyPropertyChanged("IDTenant");
        }
			}
		}

		/// <summary>
		/// IDSchAccountProc is stored as given; nothing in this class assigns or checks it.
		/// </summary>
		[DataMember]
    [Column("IDSchAccountProc")]
		public int IDSchAccountProc
		{
			get => mIDSchAccountProc;
			set
			{
				if (mIDSchAccountProc != value)
				{
          RaiseNotifyPropertyChanging("IDSchAccountProc");
          mIDSchAccountProc = value;
          RaiseNotifyPropertyChanged("IDSchAccountProc");
        }
			}
    }

		/// <summary>
		/// The enum is compared with !=, so only a different member value notifies.
		/// </summary>
		[DataMember]
    [Column("SchAccountProcType")]
		public SchAccountProcType SchAccountProcType
		{
			get => mSchAccountProcType;
			set
			{
				if (mSchAccountProcType != value)
				{
          RaiseNotifyPropertyChanging("SchAccountProcType");
          mSchAccountProcType = value;
          RaiseNotifyPropertyChanged("SchAccountProcType");
        }
			}
    }

		[DataMember]
    [Column("DBSource")]
		public string DBSource
		{
			get => mDBSource;
			set
			{
				if (mDBSource != value)
				{
          RaiseNotifyPropertyChanging("DBSource");
          mDBSource = value;
          RaiseNotifyPropertyChanged("DBSource");
        }
			}
    }

		[DataMember]
    [Column("UserName")]
		public string UserName
		{
			get => mUserName;
			set
			{
				if (mUserName != value)
				{
          RaiseNotifyPropertyChanging("UserName");
          mUserName = value;
          RaiseNotifyPropertyChanged("UserName");
        }
			}
    }

		/// <summary>
		/// TimeOut is a plain int with no range check, so zero or negative values are stored as
		/// given.
		/// </summary>
		[DataMember]
    [Column("TimeOut")]
		public int TimeOut
		{
			get => mTimeOut;
			set
			{
				if (mTimeOut != value)
				{
          RaiseNotifyPropertyChanging("TimeOut");
          mTimeOut = value;
          RaiseNotifyPropertyChanged("TimeOut");
        }
			}
    }

		[DataMember]
    [Column("Enabled")]
		public bool Enabled
		{
			get => mEnabled;
			set
			{
				// Notifies only when the flag flips.
				if (mEnabled != value)
				{
          RaiseNotifyPropertyChanging("Enabled");
          mEnabled = value;
          RaiseNotifyPropertyChanged("Enabled");
        }
			}
		}
		#endregion

		#region Constructors
		#endregion
	}
	#endregion
}
