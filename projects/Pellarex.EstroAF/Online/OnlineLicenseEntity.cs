
/*
 * Describes a license as a change-tracked, DataContract-serialized entity: each stored property
 * compares the new value with the current one and raises changing and changed notifications around
 * the assignment. Only IdTenant has a Column mapping; the other settable values travel through
 * serialization alone. The read-only properties at the end derive answers from Usage, Start and
 * End: whether there is an end date, whether Usage marks NFR or demo, whether the period is valid,
 * and the end date as text. FromWeb is derived from Product rather than from its own field.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Online
{
   [DataContract]
   public class OnlineLicenseEntity : AbstractUpdatableEntity
   {

        private int mIdTenant;
        [DataMember]
        [Column(Name = "IDTenant")]
        public int IdTenant 
        { 
            get { return mIdTenant; }
            set
            {
                if (mIdTenant != value)
                {
                    RaiseNotifyPropertyChanging("IdTenant");
                    mIdTenant = value;
                    RaiseNotifyPropertyChanged("IdTenant");
                }
            }
        }

        /// <summary>
        /// FromWeb is derived from Product, yet setting Product raises notifications only for
        /// Product, not for FromWeb.
        /// </summary>
        private string mProduct;
        [DataMember]
        public string Product 
        {
            get { return mProduct; }
            set
            {
                if (mProduct != value)
                {
                    RaiseNotifyPropertyChanging("Product");
                    mProduct = value;
                    RaiseNotifyPropertyChanged("Product");
                }
            }
        }

        private string mVersion;
        [DataMember]
        public string Version 
        {
            get { return mVersion; }
            set
            {
                if (mVersion != value)
                {
                    RaiseNotifyPropertyChanging("Version");
                    mVersion = value;
                    RaiseNotifyPropertyChanged("Version");
                }
            }
        }

        private string mEmail;
        [DataMember]
        public string Email 
        {
            get { return mEmail; }
            set
            {
                if (mEmail != value)
                {
                    RaiseNotifyPropertyChanging("Email");
                    mEmail = value;
                    RaiseNotifyPropertyChanged("Email");
                }
            }
        }

        private string mUsage;
        [DataMember]
        public string Usage 
        {
            get { return mUsage; }
            set
            {
                if (mUsage != value)
                {
                    RaiseNotifyPropertyChanging("Usage");
                    mUsage = value;
                    RaiseNotifyPropertyChanged("Usage");
                }
            }
        }

        private string mVATNumber;
        [DataMember]
        public string VATNumber 
        {
            get { return mVATNumber; }
            set
            {
                if (mVATNumber != value)
                {
                    RaiseNotifyPropertyChanging("VATNumber");
                    mVATNumber = value;
                    RaiseNotifyPropertyChanged("VATNumber");
                }
            }
        }

        private int mWorkstationNumber;
        [DataMember]
        public int WorkstationNumber 
        {
            get { return mWorkstationNumber; }
            set
            {
                if (mWorkstationNumber != value)
                {
                    RaiseNotifyPropertyChanging("WorkstationNumber");
                    mWorkstationNumber = value;
                    RaiseNotifyPropertyChanged("WorkstationNumber");
                }
            }
        }

        private int mWorkstationAdv;
        [DataMember]
        public int WorkstationAdv 
        {
            get { return mWorkstationAdv; }
            set
            {
                if (mWorkstationAdv != value)
                {
                    RaiseNotifyPropertyChanging("WorkstationAdv");
                    mWorkstationAdv = value;
                    RaiseNotifyPropertyChanged("WorkstationAdv");
                }
            }
        }

        private int mWorkstation;
        [DataMember]
        public int Workstation 
        {
            get { return mWorkstation; }
            set
            {
                if (mWorkstation != value)
                {
                    RaiseNotifyPropertyChanging("Workstation");
                    mWorkstation = value;
                    RaiseNotifyPropertyChanged("Workstation");
                }
            }
        }

        private DateTime mStart;
        [DataMember]
        public DateTime Start 
        {
            get { return mStart; }
            set
            {
                if (mStart != value)
                {
                    RaiseNotifyPropertyChanging("Start");
                    mStart = value;
                    RaiseNotifyPropertyChanged("Start");
                }
            }
        }

        private DateTime mEnd;
        [DataMember]
        public DateTime End 
        {
            get { return mEnd; }
            set
            {
                if (mEnd != value)
                {
                    RaiseNotifyPropertyChanging("End");
                    mEnd = value;
                    RaiseNotifyPropertyChanged("End");
                }
            }
        }

        private int mIdAttivazione;
        [DataMember]
        public int IdAttivazione 
        {
            get { return mIdAttivazione; }
            set
            {
                if (mIdAttivazione != value)
                {
                    RaiseNotifyPropertyChanging("IdAttivazione");
                    mIdAttivazione = value;
                    RaiseNotifyPropertyChanged("IdAttivazione");
                }
            }
        }

        private EditionEnum mEdition;
        [DataMember]
        public EditionEnum Edition 
        {
            get { return mEdition; }
            set
            {
                if (mEdition != value)
                {
                    RaiseNotifyPropertyChanging("Edition");
                    mEdition = value;
                    RaiseNotifyPropertyChanged("Edition");
                }
            }
        }

        private string mLicenseType;
        [DataMember]
        public string LicenseType 
        {
            get { return mLicenseType; }
            set
            {
                if (mLicenseType != value)
                {
                    RaiseNotifyPropertyChanging("LicenseType");
                    mLicenseType = value;
                    RaiseNotifyPropertyChanged("LicenseType");
                }
            }
        }

        private int mNumberOfDB;
        [DataMember]
        public int NumberOfDB 
        {
            get { return mNumberOfDB; }
            set
            {
                if (mNumberOfDB != value)
                {
                    RaiseNotifyPropertyChanging("NumberOfDB");
                    mNumberOfDB = value;
                    RaiseNotifyPropertyChanged("NumberOfDB");
                }
            }
        }

        private bool mFromWeb;
        [DataMember]
        public bool FromWeb
        {
            // The getter ignores mFromWeb and answers from Product: null gives false, otherwise
            // true when the lower-cased name contains "online", so "Suite ONLINE" gives true and
            // "Suite" false. The setter still stores the field and raises notifications, and
            // serialization writes the derived value.
            get { return Product != null && Product.ToLower().Contains("online") ? true : false; }
            set
            {
                if (mFromWeb != value)
                {
                    RaiseNotifyPropertyChanging("FromWeb");
                    mFromWeb = value;
                    RaiseNotifyPropertyChanged("FromWeb");
                }

            }
        }

        private int mUsers;
        [DataMember]
        public int Users
        {
            get { return mUsers; }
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

        /// <summary>
        /// Plain auto-property without change notification; with no initializer in this class it
        /// stays null until a list is assigned.
        /// </summary>
        [DataMember]
        public ObservableList<OnlineSingleModule> Modules { get; set; }

        /// <summary>
        /// True whenever End holds a real date according to DBHelper.IsNullDate, so any license
        /// with an end date counts here; it has no DataMember and is recomputed on each read.
        /// </summary>
        public bool IsTryAndBuy
        {
            get { return !DBHelper.IsNullDate(End); }
        }

        public bool IsNFR
        {
            // Usage must be non-null here because ToUpper is called on it directly; the test is a
            // case-insensitive substring match, so "nfr" and "Partner-NFR" both give true.
            get { return Usage.ToUpper().IndexOf("NFR") >= 0; }
        }

        public bool IsDemo
        {
            // Unlike IsNFR this needs the whole Usage to equal DEMO after upper-casing, so "demo"
            // gives true but "Demo 30" gives false; a null Usage throws here as well.
            get { return Usage.ToUpper().Equals("DEMO"); }
        }

        public bool IsValid
        {
            get
            {
                // Starts false so that an empty Usage or a null Start date yields an invalid
                // license without further checks.
                var isValid = false;
                if (!String.IsNullOrEmpty(Usage) && !DBHelper.IsNullDate(Start))
                {
                    // With an end date the period must span at least one whole day: TimeSpan.Days
                    // truncates, so End 23 hours after Start gives 0 and invalid, 25 hours gives 1
                    // and valid, and End before Start gives a negative count and invalid. Without
                    // an end date the license is open-ended and valid once Usage and Start are
                    // set.
                    if (!DBHelper.IsNullDate(End))
                        isValid = (End - Start).Days > 0;
                    else
                        isValid = true;
                }
                return isValid;
            }
        }

        public string EndAsString
        {
            get
            {
                // A null-date End yields an empty string instead of formatting the placeholder
                // value that DBHelper treats as null.
                if (DBHelper.IsNullDate(End)) return string.Empty;
                // In a custom format the slash is replaced by the current culture's date
                // separator, so a culture that uses dots prints the pattern as dd.MM.yyyy.
                return End.ToString("dd/MM/yyyy");
            }
        }
    }
}
