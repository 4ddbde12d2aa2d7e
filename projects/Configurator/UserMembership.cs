/*
 * Records one user's membership in a group within a tenant, with a predefined flag and a selection
 * value of type TempTableColumnIsSelected. All five properties map to same-named columns, are
 * data-contract members, and follow the same setter pattern. Each compares the new value with the
 * stored field, and only on a difference raises the changing notification, assigns, and raises the
 * changed notification.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
	[DataContract]
	public class UserMembership :  AbstractUpdatableEntity
	{
		
		
		
		
		#region Private members
		private System.Int32 mIDTenant;
		private System.String mCodGroup;
		private System.String mUserName;
		private System.Boolean mPredefined;
		/// <summary>
		/// The field starts at the default of TempTableColumnIsSelected until the setter or
		/// deserialization assigns it.
		/// </summary>
		private TempTableColumnIsSelected mIsSelected;
		#endregion
		
		
		
		
		[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IDTenant")]
        public System.Int32 IDTenant
        {
            get { return mIDTenant; }
            set
            {
				if ( mIDTenant != value )
				{	
					this.RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
					this.RaiseNotifyPropertyChanged("IDTenant");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="CodGroup")]
        public System.String CodGroup
        {
            get { return mCodGroup; }
            set
            {
				if ( mCodGroup != value )
				{	
					this.RaiseNotifyPropertyChanging("CodGroup");
                    mCodGroup = value;
					this.RaiseNotifyPropertyChanged("CodGroup");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="UserName")]
        public System.String UserName
        {
            get { return mUserName; }
            set
            {
				if ( mUserName != value )
				{	
					this.RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
					this.RaiseNotifyPropertyChanged("UserName");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="Predefined")]
        public System.Boolean Predefined
        {
            get { return mPredefined; }
            set
            {
				// Starts false, so assigning false to a new object raises no notifications.
				if ( mPredefined != value )
				{	
					this.RaiseNotifyPropertyChanging("Predefined");
                    mPredefined = value;
					this.RaiseNotifyPropertyChanged("Predefined");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get { return mIsSelected; }
            set
            {
				// Uses whatever != the TempTableColumnIsSelected type defines; a value equal by
				// that operator leaves the field alone and raises no notifications.
				if ( mIsSelected != value )
				{	
					this.RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
					this.RaiseNotifyPropertyChanged("IsSelected");
				}
            }
        }
		
	}
}
