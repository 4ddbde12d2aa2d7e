/*
 * Holds one data-source row, with its tenant id, description and selection flag, as a serializable
 * data contract whose columns map by name. Each setter compares the new value with the stored one.
 * Only when they differ does it raise the changing notification, store the value, then raise the
 * changed notification, so assigning an equal value is silent. State is a plain auto-property
 * outside that pattern and has no Column attribute.
 */
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DBSourceForSqlSDKEntity : AbstractUpdatableEntity
    {
        private string mDBSource;

        [DataMember]
        [Column( Name = "DBSource" )]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                // Strings compare by value here, so setting the same text again, or null over
                // null, raises no events.
                if ( mDBSource != value )
                {
                    RaiseNotifyPropertyChanging( "DBSource" );
                    mDBSource = value;
                    RaiseNotifyPropertyChanged( "DBSource" );
                }
            }
        }

        private int mIdTenant;

        [DataMember]
        [Column( Name = "IdTenant" )]
        public int IdTenant
        {
            get { return mIdTenant; }
            set
            {
                if ( mIdTenant != value )
                {
                    RaiseNotifyPropertyChanging( "IdTenant" );
                    mIdTenant = value;
                    RaiseNotifyPropertyChanged( "IdTenant" );
                }
            }
        }

        private string mDescription;

        [DataMember]
        [Column( Name = "Description" )]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if ( mDescription != value )
                {
                    RaiseNotifyPropertyChanging( "Description" );
                    mDescription = value;
                    RaiseNotifyPropertyChanged( "Description" );
                }
            }
        }

        /// <summary>
        /// Backing field for the selection flag, mapped to the IsSelected column through the
        /// property below.
        /// </summary>
        private TempTableColumnIsSelected mIsSelected;

        [DataMember]
        [Column( Name = "IsSelected" )]
        public TempTableColumnIsSelected IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if ( mIsSelected != value )
                {
                    RaiseNotifyPropertyChanging( "IsSelected" );
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged( "IsSelected" );
                }
            }
        }

        /// <summary>
        /// Serialized with the contract but not mapped to a column, and it raises no change
        /// notifications.
        /// </summary>
        [DataMember]
        public EntityState State { get; set; }
    }
}
