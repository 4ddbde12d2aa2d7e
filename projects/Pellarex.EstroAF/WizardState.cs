/*
 * Updatable, serializable record of a wizard's saved state: its id, item name, state name and
 * description, plus who created and last changed it and when. Each property maps to a column.
 * Every setter follows the same pattern: compare with the stored value, raise PropertyChanging,
 * store, then raise PropertyChanged. Listeners therefore see the old value and then the new one,
 * and assigning an equal value raises nothing.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public class WizardState : AbstractUpdatableEntity
    {
        private int mId;
        [DataMember]
        [Column(Name = "Id")]
        public int Id
        {
            get
            {
                return mId;
            }
            set
            {
                if (mId != value)
                {
                    RaiseNotifyPropertyChanging("Id");
                    mId = value;
                    RaiseNotifyPropertyChanged("Id");
                }
            }
        }

        private string mItemName;
        [DataMember]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get
            {
                return mItemName;
            }
            set
            {
                // String comparison here is ordinal and case-sensitive, so a change in letter case
                // alone counts as a change and raises both events.
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        private DateTime mCreationDate;
        /// <summary>
        /// CreationDate is stored in the DataInserimento column.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInserimento")]
        public DateTime CreationDate
        {
            get
            {
                return mCreationDate;
            }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so the same instant
                // with a different Kind is treated as unchanged and raises nothing.
                if (mCreationDate != value)
                {
                    RaiseNotifyPropertyChanging("CreationDate");
                    mCreationDate = value;
                    RaiseNotifyPropertyChanged("CreationDate");
                }
            }
        }

        private string mCreatedBy;
        /// <summary>
        /// CreatedBy maps to UtenteInserimento while ModifiedBy maps to Utente; keep the two apart
        /// when changing column names.
        /// </summary>
        [DataMember]
        [Column(Name = "UtenteInserimento")]
        public string CreatedBy
        {
            get
            {
                return mCreatedBy;
            }
            set
            {
                if (mCreatedBy != value)
                {
                    RaiseNotifyPropertyChanging("CreatedBy");
                    mCreatedBy = value;
                    RaiseNotifyPropertyChanged("CreatedBy");
                }
            }
        }

        private string mDescription;
        [DataMember]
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

        private string mModifiedBy;
        /// <summary>
        /// ModifiedBy reads the Utente column, not UtenteInserimento.
        /// </summary>
        [DataMember]
        [Column(Name = "Utente")]
        public string ModifiedBy
        {
            get
            {
                return mModifiedBy;
            }
            set
            {
                if (mModifiedBy != value)
                {
                    RaiseNotifyPropertyChanging("ModifiedBy");
                    mModifiedBy = value;
                    RaiseNotifyPropertyChanged("ModifiedBy");
                }
            }
        }

        private DateTime mLastChangedDate;
        /// <summary>
        /// LastChangedDate maps to UltimaModifica, the same column name that SysTimelineEventEntity
        /// uses for LastUpdate.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime LastChangedDate
        {
            get
            {
                return mLastChangedDate;
            }
            set
            {
                if (mLastChangedDate != value)
                {
                    RaiseNotifyPropertyChanging("LastChangedDate");
                    mLastChangedDate = value;
                    RaiseNotifyPropertyChanged("LastChangedDate");
                }
            }
        }

        private string mStateName;
        /// <summary>
        /// StateName is a free string with no check against any list of allowed states, so a null
        /// or empty name is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "StateName")]
        public string StateName
        {
            get
            {
                return mStateName;
            }
            set
            {
                if (mStateName != value)
                {
                    RaiseNotifyPropertyChanging("StateName");
                    mStateName = value;
                    RaiseNotifyPropertyChanged("StateName");
                }
            }
        }
    }
}
