/*
 * Holds one user's UI preferences for a tenant (theme, font size, image, window-settings switch,
 * data-list page size) as a data contract with change notification. Setters of the notifying
 * properties store the value and raise PropertyChanged only when it differs, and the event is kept
 * in a private delegate field through explicit add and remove accessors. Clone produces a separate
 * instance whose image bytes are copied into a new array.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class UIUserSettings : IUpdatableEntity, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Values stored in Theme: 0 light, 1 dark.
        /// </summary>
        public enum ThemeCode
        {
            LightTheme = 0,
            DarkTheme = 1
        }

        #region private vars

        private int mTheme;

        private int mFontSize;

        private byte[] mUserImage;

        private bool mWindowSettingsEnabled;

        private int mDataListPageSize;

        PropertyChangedEventHandler mPropertyChanged;

        #endregion Private vars

        /// <summary>
        /// New instances start with window settings enabled and 30 rows per data-list page;
        /// DataContractSerializer does not run constructors, so deserialized instances get these
        /// values only from the serialized data.
        /// </summary>
        public UIUserSettings()
        {
            WindowSettingsEnabled = true;
            DataListPageSize = 30;
        }

        [DataMember()]
        [Column(Name = "IDTenant")]
        public int IDTenant { get; set; }

        [DataMember()]
        [Column(Name = "UserName")]
        public string UserName { get; set; }

        [DataMember()]
        [Column(Name ="Theme")]
        public int Theme
        {
            get
            {
                return mTheme;
            }
            set
            {
                if (mTheme!=value)
                {
                    mTheme = value;
                    OnPropertyChanged("Theme");
                }
            }
        }

        [DataMember()]
        [Column(Name = "FontSize")]
        public int FontSize
        {
            get
            {
                return mFontSize;
            }
            set
            {
                if (mFontSize!=value)
                {
                    mFontSize = value;
                    OnPropertyChanged("FontSize");
                }
            }
        } 

        [DataMember()]
        [Column(Name = "UserImage")]
        public byte[] UserImage
        {
            get
            {
                return mUserImage;
            }
            set
            {
                // The guard compares array references, so assigning a different array with the
                // same bytes still raises UserImage, while changing bytes inside the current array
                // raises nothing.
                if (mUserImage != value)
                {
                    mUserImage = value;
                    OnPropertyChanged("UserImage");
                }
            }
        }

        [DataMember()]
        [Column(Name = "WindowSettingsEnabled")]
        public bool WindowSettingsEnabled
        {
            get
            {
                return mWindowSettingsEnabled;
            }
            set
            {
                if (mWindowSettingsEnabled != value)
                {
                    mWindowSettingsEnabled = value;
                    OnPropertyChanged("WindowSettingsEnabled");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataListPageSize")]
        public int DataListPageSize
        {
            get
            {
                return mDataListPageSize;
            }
            set
            {
                if (mDataListPageSize != value)
                {
                    mDataListPageSize = value;
                    OnPropertyChanged("DataListPageSize");
                }
            }
        }

        [DataMember()]
        [Column(Name = "LastUpdate")]
        public DateTime LastUpdate { get; set; }

        [DataMember()]
        public EntityState State { get; set; }

        /// <summary>
        /// Copies the settings by assigning each property; the new instance has no handlers
        /// attached yet, so these assignments raise no events.
        /// </summary>
        public object Clone()
        {
            UIUserSettings settings = new UIUserSettings();
            settings.IDTenant = IDTenant;
            settings.UserImage = UserImage;
            settings.FontSize = FontSize;
            settings.Theme = Theme;
            settings.WindowSettingsEnabled = WindowSettingsEnabled;
            settings.DataListPageSize = DataListPageSize;
            settings.LastUpdate = LastUpdate;

            // The shared image array is then replaced with a fresh copy of the same length, so
            // editing the clone's bytes leaves the original's image untouched; a null image stays
            // null.
            if (UserImage!=null)
            {
                settings.UserImage = new byte[UserImage.Length];
                Array.Copy(UserImage, settings.UserImage, UserImage.Length);
            }

            return settings;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Subscriptions are combined into mPropertyChanged, which OnPropertyChanged invokes with
        /// the name of the changed property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                mPropertyChanged += value;
            }
            remove
            {
                mPropertyChanged -= value;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the delegate is null and the change is simply not announced.
            if(mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}
