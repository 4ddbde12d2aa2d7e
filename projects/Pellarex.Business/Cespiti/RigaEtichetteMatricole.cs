/*
 * Describes one row of a temporary table, with each property bound to a column through a Column
 * attribute whose name equals the property name. A row holds four numbered slots, 0 to 3. Each
 * slot has a CodCespite, a Matricola, three Ubicazione values and two Note values. Contatore,
 * UserName and ItemName belong to the row as a whole. All 31 properties are DataContract members,
 * and every setter raises changing and changed notifications only when the value actually differs.
 * The class has no logic beyond storing values and reporting their changes.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Anagrafiche;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEtichetteMatricole : AbstractTempTableItem
    {
        /// <summary>
        /// This is the only int column in the row. Because it is a value type, its default of 0 is
        /// a real value: assigning 0 to a newly created row is equal to the current value and
        /// raises no notification.
        /// </summary>
        private int mContatore;
        [DataMember]
        [Column(Name = "Contatore")]
        public int Contatore
        {
            get
            {
                return mContatore;
            }
            // Changing is raised before the write and changed after it, so a changing handler
            // reads the old Contatore and a changed handler reads the new one. Reversing these
            // steps would make both handlers see the same value.
            set
            {
                if (mContatore != value)
                {
                    RaiseNotifyPropertyChanging("Contatore");

                    mContatore = value;

                    RaiseNotifyPropertyChanged("Contatore");
                }
            }
        }

        /// <summary>
        /// Code of slot 0. The digit suffix is the slot index shared with Matricola0, Ubicazione0_0
        /// to 0_2 and Note0_0 to 0_1. The four CodCespite columns are numbered 0 to 3.
        /// </summary>
        private string mCodCespite0;
        [DataMember]
        [Column(Name = "CodCespite0")]
        public string CodCespite0
        {
            get
            {
                return mCodCespite0;
            }
            set
            {
                // Strings are compared by content, so setting the same text again does nothing.
                // Changing from null to the empty string, or back, counts as a change and raises
                // both notifications.
                if (mCodCespite0 != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite0");

                    mCodCespite0 = value;

                    RaiseNotifyPropertyChanged("CodCespite0");
                }
            }
        }

        /// <summary>
        /// Code of slot 1, paired with Matricola1, Ubicazione1_0 to 1_2 and Note1_0 to 1_1. The
        /// class never ties the fields of a slot together, so any of them can be set or left null
        /// on its own.
        /// </summary>
        private string mCodCespite1;
        [DataMember]
        [Column(Name = "CodCespite1")]
        public string CodCespite1
        {
            get
            {
                return mCodCespite1;
            }
            set
            {
                if (mCodCespite1 != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite1");

                    mCodCespite1 = value;

                    RaiseNotifyPropertyChanged("CodCespite1");
                }
            }
        }

        /// <summary>
        /// Code of slot 2, paired with Matricola2, the Ubicazione2_ columns and the Note2_ columns.
        /// </summary>
        private string mCodCespite2;
        [DataMember]
        [Column(Name = "CodCespite2")]
        public string CodCespite2
        {
            get
            {
                return mCodCespite2;
            }
            set
            {
                if (mCodCespite2 != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite2");

                    mCodCespite2 = value;

                    RaiseNotifyPropertyChanged("CodCespite2");
                }
            }
        }

        /// <summary>
        /// Code of slot 3, the highest slot index. Adding a further slot would take a new property
        /// for the code, the matricola, each Ubicazione position and each Note position, each with
        /// a Column name matching its property.
        /// </summary>
        private string mCodCespite3;
        [DataMember]
        [Column(Name = "CodCespite3")]
        public string CodCespite3
        {
            get
            {
                return mCodCespite3;
            }
            set
            {
                if (mCodCespite3 != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite3");

                    mCodCespite3 = value;

                    RaiseNotifyPropertyChanged("CodCespite3");
                }
            }
        }

        /// <summary>
        /// Ubicazione names carry two indices, the slot first and the position second. Slot 0 has
        /// positions 0, 1 and 2, so the four slots give twelve Ubicazione columns (4 x 3).
        /// </summary>
        private string mUbicazione0_0;
        [DataMember]
        [Column(Name = "Ubicazione0_0")]
        public string Ubicazione0_0
        {
            get
            {
                return mUbicazione0_0;
            }
            set
            {
                // The same content comparison as the other string columns. A setter that ran
                // unconditionally would notify listeners even when a row is refilled with
                // identical text.
                if (mUbicazione0_0 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione0_0");

                    mUbicazione0_0 = value;

                    RaiseNotifyPropertyChanged("Ubicazione0_0");
                }
            }
        }

        private string mUbicazione0_1;
        [DataMember]
        [Column(Name = "Ubicazione0_1")]
        public string Ubicazione0_1
        {
            get
            {
                return mUbicazione0_1;
            }
            set
            {
                if (mUbicazione0_1 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione0_1");

                    mUbicazione0_1 = value;

                    RaiseNotifyPropertyChanged("Ubicazione0_1");
                }
            }
        }

        /// <summary>
        /// Third and last position of slot 0. The next property starts slot 1 at position 0.
        /// </summary>
        private string mUbicazione0_2;
        [DataMember]
        [Column(Name = "Ubicazione0_2")]
        public string Ubicazione0_2
        {
            get
            {
                return mUbicazione0_2;
            }
            set
            {
                if (mUbicazione0_2 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione0_2");

                    mUbicazione0_2 = value;

                    RaiseNotifyPropertyChanged("Ubicazione0_2");
                }
            }
        }

        /// <summary>
        /// First position of slot 1. It follows the same slot-then-position naming, so
        /// Ubicazione1_0 belongs with CodCespite1, not with CodCespite0.
        /// </summary>
        private string mUbicazione1_0;
        [DataMember]
        [Column(Name = "Ubicazione1_0")]
        public string Ubicazione1_0
        {
            get
            {
                return mUbicazione1_0;
            }
            set
            {
                if (mUbicazione1_0 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione1_0");

                    mUbicazione1_0 = value;

                    RaiseNotifyPropertyChanged("Ubicazione1_0");
                }
            }
        }

        private string mUbicazione1_1;
        [DataMember]
        [Column(Name = "Ubicazione1_1")]
        public string Ubicazione1_1
        {
            get
            {
                return mUbicazione1_1;
            }
            set
            {
                if (mUbicazione1_1 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione1_1");

                    mUbicazione1_1 = value;

                    RaiseNotifyPropertyChanged("Ubicazione1_1");
                }
            }
        }

        private string mUbicazione1_2;
        [DataMember]
        [Column(Name = "Ubicazione1_2")]
        public string Ubicazione1_2
        {
            get
            {
                return mUbicazione1_2;
            }
            set
            {
                if (mUbicazione1_2 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione1_2");

                    mUbicazione1_2 = value;

                    RaiseNotifyPropertyChanged("Ubicazione1_2");
                }
            }
        }

        /// <summary>
        /// First position of slot 2. Positions 2_0, 2_1 and 2_2 sit next to CodCespite2 and
        /// Matricola2.
        /// </summary>
        private string mUbicazione2_0;
        [DataMember]
        [Column(Name = "Ubicazione2_0")]
        public string Ubicazione2_0
        {
            get
            {
                return mUbicazione2_0;
            }
            set
            {
                if (mUbicazione2_0 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione2_0");

                    mUbicazione2_0 = value;

                    RaiseNotifyPropertyChanged("Ubicazione2_0");
                }
            }
        }

        private string mUbicazione2_1;
        [DataMember]
        [Column(Name = "Ubicazione2_1")]
        public string Ubicazione2_1
        {
            get
            {
                return mUbicazione2_1;
            }
            set
            {
                if (mUbicazione2_1 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione2_1");

                    mUbicazione2_1 = value;

                    RaiseNotifyPropertyChanged("Ubicazione2_1");
                }
            }
        }

        private string mUbicazione2_2;
        [DataMember]
        [Column(Name = "Ubicazione2_2")]
        public string Ubicazione2_2
        {
            get
            {
                return mUbicazione2_2;
            }
            set
            {
                if (mUbicazione2_2 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione2_2");

                    mUbicazione2_2 = value;

                    RaiseNotifyPropertyChanged("Ubicazione2_2");
                }
            }
        }

        /// <summary>
        /// First position of slot 3, the last slot.
        /// </summary>
        private string mUbicazione3_0;
        [DataMember]
        [Column(Name = "Ubicazione3_0")]
        public string Ubicazione3_0
        {
            get
            {
                return mUbicazione3_0;
            }
            set
            {
                if (mUbicazione3_0 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione3_0");

                    mUbicazione3_0 = value;

                    RaiseNotifyPropertyChanged("Ubicazione3_0");
                }
            }
        }

        private string mUbicazione3_1;
        [DataMember]
        [Column(Name = "Ubicazione3_1")]
        public string Ubicazione3_1
        {
            get
            {
                return mUbicazione3_1;
            }
            set
            {
                if (mUbicazione3_1 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione3_1");

                    mUbicazione3_1 = value;

                    RaiseNotifyPropertyChanged("Ubicazione3_1");
                }
            }
        }

        /// <summary>
        /// Last of the twelve Ubicazione columns. Slot 3 at position 2 closes the four-by-three
        /// grid.
        /// </summary>
        private string mUbicazione3_2;
        [DataMember]
        [Column(Name = "Ubicazione3_2")]
        public string Ubicazione3_2
        {
            get
            {
                return mUbicazione3_2;
            }
            set
            {
                if (mUbicazione3_2 != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione3_2");

                    mUbicazione3_2 = value;

                    RaiseNotifyPropertyChanged("Ubicazione3_2");
                }
            }
        }

        /// <summary>
        /// There is one Matricola per slot, four in all, indexed like CodCespite, so Matricola0
        /// belongs with CodCespite0. Unlike Ubicazione and Note, it has a single index.
        /// </summary>
        private string mMatricola0;
        [DataMember]
        [Column(Name = "Matricola0")]
        public string Matricola0
        {
            get
            {
                return mMatricola0;
            }
            set
            {
                if (mMatricola0 != value)
                {
                    RaiseNotifyPropertyChanging("Matricola0");

                    mMatricola0 = value;

                    RaiseNotifyPropertyChanged("Matricola0");
                }
            }
        }

        private string mMatricola1;
        [DataMember]
        [Column(Name = "Matricola1")]
        public string Matricola1
        {
            get
            {
                return mMatricola1;
            }
            set
            {
                if (mMatricola1 != value)
                {
                    RaiseNotifyPropertyChanging("Matricola1");

                    mMatricola1 = value;

                    RaiseNotifyPropertyChanged("Matricola1");
                }
            }
        }

        /// <summary>
        /// Matricola of slot 2. Like every string column, it stays null until something assigns it.
        /// </summary>
        private string mMatricola2;
        [DataMember]
        [Column(Name = "Matricola2")]
        public string Matricola2
        {
            get
            {
                return mMatricola2;
            }
            set
            {
                if (mMatricola2 != value)
                {
                    RaiseNotifyPropertyChanging("Matricola2");

                    mMatricola2 = value;

                    RaiseNotifyPropertyChanged("Matricola2");
                }
            }
        }

        /// <summary>
        /// Matricola of slot 3 and the last of the four.
        /// </summary>
        private string mMatricola3;
        [DataMember]
        [Column(Name = "Matricola3")]
        public string Matricola3
        {
            get
            {
                return mMatricola3;
            }
            set
            {
                if (mMatricola3 != value)
                {
                    RaiseNotifyPropertyChanging("Matricola3");

                    mMatricola3 = value;

                    RaiseNotifyPropertyChanged("Matricola3");
                }
            }
        }

        /// <summary>
        /// Notes have two positions per slot, not three as Ubicazione has, which gives eight Note
        /// columns (4 x 2). The first index is the slot and the second the position, so Note0_0 and
        /// Note0_1 both belong to slot 0.
        /// </summary>
        private string mNote0_0;
        [DataMember]
        [Column(Name = "Note0_0")]
        public string Note0_0
        {
            get
            {
                return mNote0_0;
            }
            set
            {
                if (mNote0_0 != value)
                {
                    RaiseNotifyPropertyChanging("Note0_0");

                    mNote0_0 = value;

                    RaiseNotifyPropertyChanged("Note0_0");
                }
            }
        }

        private string mNote0_1;
        [DataMember]
        [Column(Name = "Note0_1")]
        public string Note0_1
        {
            get
            {
                return mNote0_1;
            }
            set
            {
                if (mNote0_1 != value)
                {
                    RaiseNotifyPropertyChanging("Note0_1");

                    mNote0_1 = value;

                    RaiseNotifyPropertyChanged("Note0_1");
                }
            }
        }

        /// <summary>
        /// First note of slot 1. The naming goes straight from Note0_1 to Note1_0, because there is
        /// no Note0_2.
        /// </summary>
        private string mNote1_0;
        [DataMember]
        [Column(Name = "Note1_0")]
        public string Note1_0
        {
            get
            {
                return mNote1_0;
            }
            set
            {
                if (mNote1_0 != value)
                {
                    RaiseNotifyPropertyChanging("Note1_0");

                    mNote1_0 = value;

                    RaiseNotifyPropertyChanged("Note1_0");
                }
            }
        }

        private string mNote1_1;
        [DataMember]
        [Column(Name = "Note1_1")]
        public string Note1_1
        {
            get
            {
                return mNote1_1;
            }
            set
            {
                if (mNote1_1 != value)
                {
                    RaiseNotifyPropertyChanging("Note1_1");

                    mNote1_1 = value;

                    RaiseNotifyPropertyChanged("Note1_1");
                }
            }
        }

        /// <summary>
        /// First note of slot 2.
        /// </summary>
        private string mNote2_0;
        [DataMember]
        [Column(Name = "Note2_0")]
        public string Note2_0
        {
            get
            {
                return mNote2_0;
            }
            set
            {
                if (mNote2_0 != value)
                {
                    RaiseNotifyPropertyChanging("Note2_0");

                    mNote2_0 = value;

                    RaiseNotifyPropertyChanged("Note2_0");
                }
            }
        }

        private string mNote2_1;
        [DataMember]
        [Column(Name = "Note2_1")]
        public string Note2_1
        {
            get
            {
                return mNote2_1;
            }
            set
            {
                if (mNote2_1 != value)
                {
                    RaiseNotifyPropertyChanging("Note2_1");

                    mNote2_1 = value;

                    RaiseNotifyPropertyChanged("Note2_1");
                }
            }
        }

        private string mNote3_0;
        [DataMember]
        [Column(Name = "Note3_0")]
        public string Note3_0
        {
            get
            {
                return mNote3_0;
            }
            set
            {
                if (mNote3_0 != value)
                {
                    RaiseNotifyPropertyChanging("Note3_0");

                    mNote3_0 = value;

                    RaiseNotifyPropertyChanged("Note3_0");
                }
            }
        }

        /// <summary>
        /// Second note of slot 3, the last of the eight Note columns.
        /// </summary>
        private string mNote3_1;
        [DataMember]
        [Column(Name = "Note3_1")]
        public string Note3_1
        {
            get
            {
                return mNote3_1;
            }
            set
            {
                if (mNote3_1 != value)
                {
                    RaiseNotifyPropertyChanging("Note3_1");

                    mNote3_1 = value;

                    RaiseNotifyPropertyChanged("Note3_1");
                }
            }
        }

        /// <summary>
        /// A row-wide value not tied to any slot. Each row carries its own copy alongside the four
        /// slots.
        /// </summary>
        private string mUserName;
        [DataMember]
        [Column(Name = "UserName")]
        public string UserName
        {
            get
            {
                return mUserName;
            }
            set
            {
                if (mUserName != value)
                {
                    // Three names must stay in step here: the property name, the literal passed to
                    // both notifications, and the Column name. Renaming one without the others
                    // sends listeners or the column mapping a name that no longer matches the
                    // property.
                    RaiseNotifyPropertyChanging("UserName");

                    mUserName = value;

                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// A second row-wide string. Together with UserName and Contatore, it is one of the three
        /// columns outside the numbered slots.
        /// </summary>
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
                // Like the other string setters, this compares by content, so repeated assignments
                // of the same item name raise nothing.
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");

                    mItemName = value;

                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }
    }
}
