/*
 * Updatable row pairing a tenant id and user name with a DBSource and a selection state. Each
 * property is a data member bound to the column of its own name. Each setter raises a changing
 * event before storing and a changed event after, and does nothing when the new value equals the
 * old. A fresh row holds zero, null strings and the default TempTableColumnIsSelected.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region RowDBSources

    [DataContract]
	public class RowDBSources : AbstractUpdatableEntity
	{
		#region Fields

		int mIDTenant;

		String mDBSource;

		String mUserName;

        TempTableColumnIsSelected mIsSelected;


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
				// Change detection is by value, so assigning the same id again raises no events.
				if (mIDTenant != value)
				{
					this.RaiseNotifyPropertyChanging("IDTenant");

					mIDTenant = value;

					this.RaiseNotifyPropertyChanged("IDTenant");
				}
			}
		}

		[DataMember, Column(Name = "DBSource")]
		public String DBSource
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

        [DataMember, Column(Name = "IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // Compared by enum value, so setting the current state again is silent.
                if (mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");

                    mIsSelected = value;

                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }


        #endregion
    }

	#endregion
}
