/*
 * Holds one dashboard row: its numeric id, its description text and an area code, each mapped to a
 * column and marked as a member of the data contract. Setters raise the changing and changed
 * notifications around the assignment only when the value actually changes.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
	[DataContract]
	public class DashboardRow : AbstractUpdatableEntity, ICloneable
    {
		
		
		
		#region Private members
		private System.Int32 mIDDashboard;
		private System.String mDashboard;
		private System.String mCodArea;
		#endregion
		
		[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IDDashboard")]
        public System.Int32 IDDashboard
        {
            get { return mIDDashboard; }
            set
            {
				if ( mIDDashboard != value )
				{	
					this.RaiseNotifyPropertyChanging("IDDashboard");
                    mIDDashboard = value;
					this.RaiseNotifyPropertyChanged("IDDashboard");
				}
            }
        }
				/// <summary>
				/// The property is named Dashboard but reads and writes the Description column, and
				/// its notifications carry the property name Dashboard.
				/// </summary>
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="Description")]
        public System.String Dashboard
        {
            get { return mDashboard; }
            set
            {
				if ( mDashboard != value )
				{	
					this.RaiseNotifyPropertyChanging("Dashboard");
                    mDashboard = value;
					this.RaiseNotifyPropertyChanged("Dashboard");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="CodArea")]
        public System.String CodArea
        {
            get { return mCodArea; }
            set
            {
				// Strings compare by content here, so writing back the same code raises no
				// notifications.
				if ( mCodArea != value )
				{	
					this.RaiseNotifyPropertyChanging("CodArea");
                    mCodArea = value;
					this.RaiseNotifyPropertyChanged("CodArea");
				}
            }
        }
		
	}
}
