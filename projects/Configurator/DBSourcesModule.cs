/*
 * Holds one row tying a tenant id and data-source name to a module code. The row also carries a
 * linked module code, a description, an area code, an enabled flag and a Funzionalita flag.
 * Setters follow the same compare, notify-changing, store, notify-changed pattern as the other
 * entities. Several property names differ from their column names: Module maps to CodModule,
 * ModuleLink to CodModuleLink, Area to CodArea and IsChecked to Enabled.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    /// <summary>
    /// DataContract together with DataMember on each property makes exactly these eight properties
    /// the serialized members.
    /// </summary>
    [DataContract()]
    public class DBSourcesModule : AbstractUpdatableEntity
    {
        int mIDTenant;
        string mDBSource;
        string mModule;
        string mModuleLink;
        string mDescription;
        bool mIsChecked;
        string mArea;
		bool mFunzionalita;

        [DataMember()]
        [Column(Name = "IDTenant")]
        public int IDTenant
        {
            get
            {
                return mIDTenant;
            }

            set
            {
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }

            }
        }

        /// <summary>
        /// No StringLen attribute appears on any string property of this class.
        /// </summary>
        [DataMember()]
        [Column(Name = "DBSource")]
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
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }

            }
        }

        /// <summary>
        /// Column renaming happens only through the attribute. Code querying by column must use
        /// CodModule, while change notifications use Module.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodModule")]
        public string Module
        {
            get
            {
                return mModule;
            }

            set
            {
                // Ordinal string comparison means a code differing only in letter case counts as a
                // change.
                if (mModule != value)
                {
                    RaiseNotifyPropertyChanging("Module");
                    mModule = value;
                    RaiseNotifyPropertyChanged("Module");
                }

            }
        }

        [DataMember()]
        [Column(Name = "CodModuleLink")]
        public string ModuleLink
        {
            get
            {
                return mModuleLink;
            }

            set
            {
                if (mModuleLink != value)
                {
                    RaiseNotifyPropertyChanging("ModuleLink");
                    mModuleLink = value;
                    RaiseNotifyPropertyChanged("ModuleLink");
                }

            }
        }

        [DataMember()]
        [Column(Name = "Description")]
        public string Description
        {
            get
            {
                return mDescription;
            }

            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }

            }
        }

        /// <summary>
        /// The database column is Enabled, but the in-memory name is IsChecked, which is also the
        /// name sent in notifications.
        /// </summary>
        [DataMember()]
        [Column(Name = "Enabled")]
        public bool IsChecked
        {
            get
            {
                return mIsChecked;
            }

            set
            {
                if (mIsChecked != value)
                {
                    // Listeners bound to Enabled would never fire, because the notification
                    // carries the property name, not the column name.
                    RaiseNotifyPropertyChanging("IsChecked");
                    mIsChecked = value;
                    RaiseNotifyPropertyChanged("IsChecked");
                }

            }
        }

        [DataMember()]
        [Column(Name = "CodArea")]
        public string Area
        {
            get
            {
                return mArea;
            }

            set
            {
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }

            }
        }

        [DataMember()]
        [Column(Name = "Funzionalita")]
        public bool Funzionalita
        {
            get
            {
                return mFunzionalita;
            }

            set
            {
                // A bool has only two values, so each assignment of the opposite value raises
                // exactly one changing and one changed notification.
                if (mFunzionalita != value)
                {
                    RaiseNotifyPropertyChanging("Funzionalita");
                    mFunzionalita = value;
                    RaiseNotifyPropertyChanged("Funzionalita");
                }

            }
        }
    }
}
