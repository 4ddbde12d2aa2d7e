/*
 * Holds license data for a tenant as a card entity, plus a simple module record. Most properties
 * are stored fields, and their setters raise change notifications around the assignment only when
 * the value differs. The remaining members compute flags from Product, Usage, Start and End. These
 * cover whether the product is online, whether the usage marks an NFR or demo license, whether an
 * end date makes it try-and-buy, and whether the period is valid. One more member formats the end
 * date as display text. Modules is a plain list of SingleModule entries, each carrying a name and
 * a description.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class LicenseEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields. Only IdTenant gets a Column attribute below; the rest are plain data
        /// members.
        /// </summary>
        private int mIdTenant;
        private string mProduct;
        private string mVersion;
        private string mEmail;
        private string mUsage;
        private string mVATNumber;
        /// <summary>
        /// Three separate workstation counts are kept, and nothing here relates one to another.
        /// </summary>
        private int mWorkstationNumber;
        private int mWorkstationAdv;
        private int mWorkstation;
        /// <summary>
        /// Start and End begin as default DateTime values. Whether such a value counts as missing
        /// is decided by DBHelper.IsNullDate.
        /// </summary>
        private DateTime mStart;
        private DateTime mEnd;
        private int mIdAttivazione;
        private EditionEnum mEdition;
        private string mLicenseType;
        private int mNumberOfDB;
        private bool mFromWeb;

        public LicenseEntity() : base()
        {
        }

        [DataMember]
        [Column(Name = "IDTenant")]
        public int IdTenant
        {
            get
            {
                return mIdTenant;
            }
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

        [DataMember]
        public string Product
        {
            get
            {
                return mProduct;
            }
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

        [DataMember]
        public string Version
        {
            get
            {
                return mVersion;
            }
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

        [DataMember]
        public string Email
        {
            get
            {
                return mEmail;
            }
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

        [DataMember]
        public string Usage
        {
            get
            {
                return mUsage;
            }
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

        [DataMember]
        public string VATNumber
        {
            get
            {
                return mVATNumber;
            }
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

        [DataMember]
        public int WorkstationNumber
        {
            get
            {
                return mWorkstationNumber;
            }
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

        [DataMember]
        public int WorkstationAdv
        {
            get
            {
                return mWorkstationAdv;
            }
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

        [DataMember]
        public int Workstation
        {
            get
            {
                return mWorkstation;
            }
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

        /// <summary>
        /// DateTime inequality compares ticks only. Two values at the same instant but with a
        /// different Kind count as equal and raise nothing.
        /// </summary>
        [DataMember]
        public DateTime Start
        {
            get
            {
                return mStart;
            }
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

        [DataMember]
        public DateTime End
        {
            get
            {
                return mEnd;
            }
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

        [DataMember]
        public int IdAttivazione
        {
            get
            {
                return mIdAttivazione;
            }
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

        [DataMember]
        public EditionEnum Edition
        {
            get
            {
                return mEdition;
            }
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

        [DataMember]
        public string LicenseType
        {
            get
            {
                return mLicenseType;
            }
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

        [DataMember]
        public int NumberOfDB
        {
            get
            {
                return mNumberOfDB;
            }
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

        [DataMember]
        public bool FromWeb
        {
            get
            {
                // The result is derived from Product rather than from the stored field. It is true
                // when the lower-cased Product contains online, so ONLINE and online-edition both
                // give true. Product must be non-null whenever this is read, including during
                // serialization, because this is a DataMember; otherwise ToLower throws.
                if (Product.ToLower().Contains("online"))
                    return true;
                return false;
            }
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

        /// <summary>
        /// Auto-property without change notifications. It is not assigned anywhere in this class,
        /// so it stays null until the caller or the serializer sets it.
        /// </summary>
        [DataMember]
        public ObservableList<SingleModule> Modules { get; set; }
        public bool IsTryAndBuy
        {
            // True whenever End holds a date that DBHelper.IsNullDate does not treat as empty. No
            // comparison with the current time is made.
            get { return !DBHelper.IsNullDate(End); }
        }
        public bool IsNFR
        {
            // Case-insensitive substring test, so usages such as nfr or Partner-NFR match. Usage
            // must be non-null here.
            get { return Usage.ToUpper().IndexOf("NFR") >= 0; }
        }
        public bool IsDemo
        {
            // Whole-value match after upper-casing: demo and Demo match, but Demo Extended does
            // not. Throws when Usage is null.
            get { return Usage.ToUpper().Equals("DEMO"); }
        }
        public bool IsValid
        {
            get
            {
                // Starts false. A license can only become valid with a non-empty Usage and a Start
                // date that is not empty.
                bool lRes = false;
                if (!string.IsNullOrEmpty(Usage) && !DBHelper.IsNullDate(Start))
                {
                    // With an End date, TimeSpan.Days counts whole days and drops the remainder.
                    // End one day and six hours after Start gives 1 and passes. End twenty hours
                    // after Start gives 0 and fails. End before Start gives a negative count and
                    // fails. Without an End, the license is open-ended and valid.
                    if (!DBHelper.IsNullDate(End))
                        lRes = (End - Start).Days > 0;
                    else
                        lRes = true;
                }

                return lRes;
            }
        }
        public string EndAsString
        {
            get
            {
                // An empty End gives an empty string. Otherwise day and month are padded to two
                // digits with a four-digit year, and each slash becomes the current culture's date
                // separator.
                if (DBHelper.IsNullDate(End))
                    return string.Empty;
                else
                    return End.ToString("dd/MM/yyyy");
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            messageList = new MessageList();
        }
    }

    /// <summary>
    /// Record for one licensed module. Its auto-properties raise no change notifications.
    /// </summary>
    [DataContract]
    public class SingleModule : AbstractBindableEntity
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
