/*
 * Describes an export action view and the row types of its tables. ExportSecurityEntity carries
 * two TempTable properties, Groups and Users, and a file path string, PercorsoFile. ExportGroupRow
 * and ExportUserRow are temp table items whose properties map to named columns through the Column
 * attribute. Every setter follows one pattern: compare with the stored value, raise the changing
 * notification, assign, then raise the changed notification. An unchanged value therefore produces
 * no events.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class ExportSecurityEntity : AbstractActionViewEntity
    {
 
        /// <summary>
        /// Backing fields. The two tables and the path stay null until they are assigned.
        /// </summary>
        private TempTable mGroups;
        private TempTable mUsers;
        private string mPercorsoFile;

        [DataMember]
        public TempTable Groups
        {
            get
            {
                return mGroups;
            }

            set
            {
                // For TempTable this test uses whatever equality the type defines. Assigning the
                // same instance again raises no notifications.
                if (mGroups != value)
                {
                    RaiseNotifyPropertyChanging("Groups");

                    mGroups = value;

                    RaiseNotifyPropertyChanged("Groups");
                }
            }
        }

        [DataMember]
        public TempTable Users
        {
            get
            {
                return mUsers;
            }

            set
            {
                if (mUsers != value)
                {
                    RaiseNotifyPropertyChanging("Users");

                    mUsers = value;

                    RaiseNotifyPropertyChanged("Users");
                }
            }
        }


        [DataMember]
        public string PercorsoFile
        {
            get
            {
                return mPercorsoFile;
            }

            set
            {
                // Only the path string is stored. Nothing here checks that it is non-empty or that
                // it points to an existing location.
                if (mPercorsoFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoFile");

                    mPercorsoFile = value;

                    RaiseNotifyPropertyChanged("PercorsoFile");
                }
            }
        }
    }


    //Gestione elementi temptable 
    public class ExportGroupRow : AbstractTempTableItem
    {
        /// <summary>
        /// Row for the group table: a group code and a description, each mapped to a column of the
        /// same name.
        /// </summary>
        private string mCodGroup;
        private string mDescription;

        [DataMember]
        [Column(Name = "CodGroup")]
        public string CodGroup
        {
            get => mCodGroup;
            set
            {
                if (mCodGroup != value)
                {
                    // nameof ties the notification name to the property name, so renaming the
                    // property keeps the two in step.
                    RaiseNotifyPropertyChanging(nameof(CodGroup));

                    mCodGroup = value;

                    RaiseNotifyPropertyChanged(nameof(CodGroup));
                }
            }
        }

        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get => mDescription;
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Description));

                    mDescription = value;

                    RaiseNotifyPropertyChanged(nameof(Description));
                }
            }
        }
    }

    public class ExportUserRow : AbstractTempTableItem
    {
        /// <summary>
        /// Row for the user table: a user name and a description, mapped to the UserName and
        /// Description columns.
        /// </summary>
        private string mUserName;
        private string mDescription;

       

        [DataMember]
        [Column(Name = "UserName")]
        public string UserName
        {
            get => mUserName;
            set
            {
                if (mUserName != value)
                {
                    // The notification names here are string literals, so they must be kept equal
                    // to the property names by hand.
                    RaiseNotifyPropertyChanging("UserName");

                    mUserName = value;

                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get => mDescription;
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
    }
}
