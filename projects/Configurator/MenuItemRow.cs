/*
 * Describes one menu entry for a tenant and group: the item's name, description, kind, link and
 * area, plus a visibility flag and five flags for insert, delete, modify, print and execute. Each
 * property maps to a same-named column and is a data-contract member. Its setter raises the
 * changing notification, stores the value and raises the changed notification, skipping all three
 * when the value is equal. The constructor turns the five action flags on, while Visible keeps its
 * false default.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
	[DataContract]
	public class MenuItemRow :  AbstractUpdatableEntity
	{
		
		
		
		
		#region Private members
		/// <summary>
		/// Backing fields start at the language defaults (0, null, false, and the zero value of
		/// ItemType) until a setter, the constructor or deserialization changes them.
		/// </summary>
		private System.Int32 mIDTenant;
		private System.Int32 mIdLink;
		private System.String mCodGroup;
		private System.String mCodArea;
		private System.String mMenuItem;
		private System.String mDescription;
		private ItemType mItemType;
		private System.Boolean mActionInsert;
		private System.Boolean mVisible;
		private System.Boolean mActionDelete;
		private System.Boolean mActionModify;
		private System.Boolean mActionPrint;
		private System.Boolean mActionExecute;
		#endregion
		
		/// <summary>
		/// Sets the five action flags through their setters rather than the fields; because each
		/// field starts false, every assignment is a real change and raises both notifications
		/// during construction. Visible is not touched and stays false.
		/// </summary>
		public MenuItemRow()
		{
			// DataContractSerializer builds objects without calling this constructor, so these
			// true defaults hold only for rows created in code; a deserialized row takes its flags
			// from the data, or false when a flag is absent.
			ActionDelete = true;
			ActionExecute = true;
			ActionInsert = true;
			ActionModify = true;
			ActionPrint = true;
		}
		
		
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
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IdLink")]
        public System.Int32 IdLink
        {
            get { return mIdLink; }
            set
            {
				if ( mIdLink != value )
				{	
					this.RaiseNotifyPropertyChanging("IdLink");
                    mIdLink = value;
					this.RaiseNotifyPropertyChanged("IdLink");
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
				// String comparison is by content: setting CodGroup to an equal string raises
				// nothing, while switching between null and an empty string counts as a change.
				if ( mCodGroup != value )
				{	
					this.RaiseNotifyPropertyChanging("CodGroup");
                    mCodGroup = value;
					this.RaiseNotifyPropertyChanged("CodGroup");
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
				if ( mCodArea != value )
				{	
					this.RaiseNotifyPropertyChanging("CodArea");
                    mCodArea = value;
					this.RaiseNotifyPropertyChanged("CodArea");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="MenuItem")]
        public System.String MenuItem
        {
            get { return mMenuItem; }
            set
            {
				if ( mMenuItem != value )
				{	
					this.RaiseNotifyPropertyChanging("MenuItem");
                    mMenuItem = value;
					this.RaiseNotifyPropertyChanged("MenuItem");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="Description")]
        public System.String Description
        {
            get { return mDescription; }
            set
            {
				if ( mDescription != value )
				{	
					this.RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
					this.RaiseNotifyPropertyChanged("Description");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="ItemType")]
        public ItemType ItemType
        {
            get { return mItemType; }
            set
            {
				// Compares enum values, so only a different member of ItemType triggers the
				// notifications.
				if ( mItemType != value )
				{	
					this.RaiseNotifyPropertyChanging("ItemType");
                    mItemType = value;
					this.RaiseNotifyPropertyChanged("ItemType");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="ActionInsert")]
        public System.Boolean ActionInsert
        {
            get { return mActionInsert; }
            set
            {
				if ( mActionInsert != value )
				{	
					this.RaiseNotifyPropertyChanging("ActionInsert");
                    mActionInsert = value;
					this.RaiseNotifyPropertyChanged("ActionInsert");
				}
            }
        }
				/// <summary>
				/// Visible sits among the action flags but is the only boolean the constructor does
				/// not set.
				/// </summary>
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="Visible")]
        public System.Boolean Visible
        {
            get { return mVisible; }
            set
            {
				if ( mVisible != value )
				{	
					this.RaiseNotifyPropertyChanging("Visible");
                    mVisible = value;
					this.RaiseNotifyPropertyChanged("Visible");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="ActionDelete")]
        public System.Boolean ActionDelete
        {
            get { return mActionDelete; }
            set
            {
				if ( mActionDelete != value )
				{	
					this.RaiseNotifyPropertyChanging("ActionDelete");
                    mActionDelete = value;
					this.RaiseNotifyPropertyChanged("ActionDelete");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="ActionModify")]
        public System.Boolean ActionModify
        {
            get { return mActionModify; }
            set
            {
				if ( mActionModify != value )
				{	
					this.RaiseNotifyPropertyChanging("ActionModify");
                    mActionModify = value;
					this.RaiseNotifyPropertyChanged("ActionModify");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="ActionPrint")]
        public System.Boolean ActionPrint
        {
            get { return mActionPrint; }
            set
            {
				if ( mActionPrint != value )
				{	
					this.RaiseNotifyPropertyChanging("ActionPrint");
                    mActionPrint = value;
					this.RaiseNotifyPropertyChanged("ActionPrint");
				}
            }
        }
				[DataMember()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name="ActionExecute")]
        public System.Boolean ActionExecute
        {
            get { return mActionExecute; }
            set
            {
				// Like the other four action flags, this starts true for a row made by the
				// constructor; setting it false raises changing, stores, then raises changed.
				if ( mActionExecute != value )
				{	
					this.RaiseNotifyPropertyChanging("ActionExecute");
                    mActionExecute = value;
					this.RaiseNotifyPropertyChanged("ActionExecute");
				}
            }
        }
		
	}
}
