/*
 * Bindable row for one saved pivot layout, holding its name, modification date, default flag and
 * layout XML. Each setter compares the new value with the stored one. Only when they differ does
 * it raise property-changing, store the value and then raise property-changed through
 * AbstractBindableEntity, so assigning an equal value sends no notification.
 */
namespace Pellarex.EstroAF.WPF.UserControls {
	using System;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.WPF.Core;
	using Pellarex.EstroAF.Core;
    
	public class PivotDataQuerySettingVisualize : AbstractBindableEntity {
        private string mLayoutName;
        private System.DateTime mDateModified;
        private bool mIsDefault;
        private string mSettingXml;

        public string LayoutName {
            get {
                return this.mLayoutName;
            }
            set {
                if ((this.mLayoutName != value)) {
                    this.RaiseNotifyPropertyChanging("LayoutName");
                    this.mLayoutName = value;
                    this.RaiseNotifyPropertyChanged("LayoutName");
                }
            }
        }
        public System.DateTime DateModified {
            get {
                return this.mDateModified;
            }
            set {
                if ((this.mDateModified != value)) {
                    this.RaiseNotifyPropertyChanging("DateModified");
                    this.mDateModified = value;
                    this.RaiseNotifyPropertyChanged("DateModified");
                }
            }
        }
        public bool IsDefault {
            get {
                return this.mIsDefault;
            }
            set {
                // Because equal values raise nothing, resetting IsDefault to false across a whole
                // list notifies only the rows that were true.
                if ((this.mIsDefault != value)) {
                    this.RaiseNotifyPropertyChanging("IsDefault");
                    this.mIsDefault = value;
                    this.RaiseNotifyPropertyChanged("IsDefault");
                }
            }
        }
		public string SettingXml
		{
			get
			{
				return mSettingXml;
			}
			set
			{
				// String != compares contents, so assigning the same XML text again does nothing.
				if (mSettingXml != value)
				{
					RaiseNotifyPropertyChanging("SettingXml");
					mSettingXml = value;
					RaiseNotifyPropertyChanged("SettingXml");
				}
			}
		}
	}
}
