/*
 * Holds one row linking a dashboard to a part, with the part's description and an enabled flag, as
 * four properties mapped to columns through ColumnAttribute. Every setter compares the new value
 * with the stored field. Only when they differ does it call RaiseNotifyPropertyChanging, assign,
 * then call RaiseNotifyPropertyChanged, so reassigning an equal value raises nothing.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
	public class DashboardPartsRow :  AbstractUpdatableEntity
	{
		
		
		
		#region Private members
		private System.Int32 mIDDashboard;
		private System.Int32 mIDDashboardParts;
		private System.String mDescriptionPart;
		private System.Boolean mIsEnabled;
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
				/// The column name IDPart differs from the property name, and the change
				/// notifications use the property name IDDashboardParts, not the column name.
				/// </summary>
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IDPart")]
        public System.Int32 IDDashboardParts
        {
            get { return mIDDashboardParts; }
            set
            {
				if ( mIDDashboardParts != value )
				{	
					this.RaiseNotifyPropertyChanging("IDDashboardParts");
                    mIDDashboardParts = value;
					this.RaiseNotifyPropertyChanged("IDDashboardParts");
				}
            }
        }
				/// <summary>
				/// Maps to the Description column while notifying under the name DescriptionPart.
				/// </summary>
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="Description")]
        public System.String DescriptionPart
        {
            get { return mDescriptionPart; }
            set
            {
				// != on strings compares contents, so assigning an equal string raises no
				// notifications, while going from null to an empty string counts as a change.
				if ( mDescriptionPart != value )
				{	
					this.RaiseNotifyPropertyChanging("DescriptionPart");
                    mDescriptionPart = value;
					this.RaiseNotifyPropertyChanged("DescriptionPart");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IsEnabled")]
        public System.Boolean IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
				if ( mIsEnabled != value )
				{	
					this.RaiseNotifyPropertyChanging("IsEnabled");
                    mIsEnabled = value;
					this.RaiseNotifyPropertyChanged("IsEnabled");
				}
            }
        }
		
	}
}
