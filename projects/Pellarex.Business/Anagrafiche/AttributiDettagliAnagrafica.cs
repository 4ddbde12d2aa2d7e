/*
 * Holds a fixed set of generic attributes for a record keyed by IdLotto and IdMatricola: ten text,
 * five decimal, five date and ten boolean slots, each bound to an AttTextN, AttNumN, AttDateN or
 * AttBoolN column. Every setter follows one pattern. It compares the new value with the stored
 * field, and only on a difference raises the changing notification, stores the value, then raises
 * the changed notification. The notified name is the property name, not the column name. Each
 * type's own equality rules decide when that happens, so a value that compares equal leaves the
 * field, and the way it was stored, untouched.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AttributiDettagliAnagrafica:AbstractUpdatableEntity
    {
        #region Campi
        /// <summary>
        /// Key fields default to 0 until assigned; nothing here rejects 0 or negative ids.
        /// </summary>
        private int mIdLotto;
        private int mIdMatricola;
        /// <summary>
        /// Text slots start as null, not as empty strings.
        /// </summary>
        private string mAttributoText1;
        private string mAttributoText2;
        private string mAttributoText3;
        private string mAttributoText4;
        private string mAttributoText5;
        private string mAttributoText6;
        private string mAttributoText7;
        private string mAttributoText8;
        private string mAttributoText9;
        private string mAttributoText10;
        /// <summary>
        /// Decimal slots start at 0, so an unset number and a stored 0 look the same.
        /// </summary>
        private Decimal mAttributoNum1;
        private Decimal mAttributoNum2;
        private Decimal mAttributoNum3;
        private Decimal mAttributoNum4;
        private Decimal mAttributoNum5;
        /// <summary>
        /// Date slots start at DateTime.MinValue, which is also what an unset date reads as.
        /// </summary>
        private DateTime mAttributoDate1;
        private DateTime mAttributoDate2;
        private DateTime mAttributoDate3;
        private DateTime mAttributoDate4;
        private DateTime mAttributoDate5;
        /// <summary>
        /// Boolean slots start false, so an unset flag cannot be told apart from one set to false.
        /// </summary>
        private Boolean mAttributoBool1;
        private Boolean mAttributoBool2;
        private Boolean mAttributoBool3;
        private Boolean mAttributoBool4;
        private Boolean mAttributoBool5;
        private Boolean mAttributoBool6;
        private Boolean mAttributoBool7;
        private Boolean mAttributoBool8;
        private Boolean mAttributoBool9;
        private Boolean mAttributoBool10;
        #endregion

        #region Proprietà
        /// <summary>
        /// The id properties map to same-named columns; only the attribute slots use shortened
        /// column names.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto
        {
            get { return (mIdLotto); }
            set
            {
                // Setting the same id again raises no events, so listeners see only real changes.
                if (mIdLotto != value)
                {
                    RaiseNotifyPropertyChanging("IdLotto");
                    mIdLotto = value;
                    RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }

        /// <summary>
        /// Changing IdMatricola notifies only IdMatricola; IdLotto is neither touched nor announced
        /// again.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get { return (mIdMatricola); }
            set
            {
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        /// <summary>
        /// Maps to column AttText1 but is notified as AttributoText1, so listeners use the property
        /// name while the mapping uses the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText1")]
        public string AttributoText1
        {
            get { return (mAttributoText1); }
            set
            {
                // String != compares ordinally and case-sensitively: changing abc to ABC raises
                // both notifications, and null to empty string also counts as a change.
                if (mAttributoText1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText1");
                    mAttributoText1 = value;
                    RaiseNotifyPropertyChanged("AttributoText1");
                }
            }
        }

        /// <summary>
        /// Column AttText2; any string, null included, is accepted without trimming or length
        /// checks.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText2")]
        public string AttributoText2
        {
            get { return (mAttributoText2); }
            set
            {
                if (mAttributoText2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText2");
                    mAttributoText2 = value;
                    RaiseNotifyPropertyChanged("AttributoText2");
                }
            }
        }

        /// <summary>
        /// Column AttText3; trailing spaces count, so a value with an extra space differs from the
        /// stored one and notifies.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText3")]
        public string AttributoText3
        {
            get { return (mAttributoText3); }
            set
            {
                if (mAttributoText3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText3");
                    mAttributoText3 = value;
                    RaiseNotifyPropertyChanged("AttributoText3");
                }
            }
        }

        /// <summary>
        /// Column AttText4; a new string instance with the same characters raises nothing, because
        /// == compares content, not reference.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText4")]
        public string AttributoText4
        {
            get { return (mAttributoText4); }
            set
            {
                if (mAttributoText4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText4");
                    mAttributoText4 = value;
                    RaiseNotifyPropertyChanged("AttributoText4");
                }
            }
        }

        /// <summary>
        /// Column AttText5; setting null on a new entity raises nothing, because the field already
        /// holds null.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText5")]
        public string AttributoText5
        {
            get { return (mAttributoText5); }
            set
            {
                if (mAttributoText5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText5");
                    mAttributoText5 = value;
                    RaiseNotifyPropertyChanged("AttributoText5");
                }
            }
        }

        /// <summary>
        /// Column AttText6; RaiseNotifyPropertyChanging runs while the old value is still stored,
        /// and RaiseNotifyPropertyChanged runs after the new one is in place.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText6")]
        public string AttributoText6
        {
            get { return (mAttributoText6); }
            set
            {
                if (mAttributoText6 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText6");
                    mAttributoText6 = value;
                    RaiseNotifyPropertyChanged("AttributoText6");
                }
            }
        }

        /// <summary>
        /// Column AttText7; no length or format check is made, so any string is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText7")]
        public string AttributoText7
        {
            get { return (mAttributoText7); }
            set
            {
                if (mAttributoText7 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText7");
                    mAttributoText7 = value;
                    RaiseNotifyPropertyChanged("AttributoText7");
                }
            }
        }

        /// <summary>
        /// Column AttText8; the notified name is a string literal, so renaming the property means
        /// changing that literal to match.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText8")]
        public string AttributoText8
        {
            get { return (mAttributoText8); }
            set
            {
                if (mAttributoText8 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText8");
                    mAttributoText8 = value;
                    RaiseNotifyPropertyChanged("AttributoText8");
                }
            }
        }

        /// <summary>
        /// Column AttText9; ordinal comparison treats the composed and decomposed forms of the same
        /// accented letter as different, so switching between them notifies.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText9")]
        public string AttributoText9
        {
            get { return (mAttributoText9); }
            set
            {
                if (mAttributoText9 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText9");
                    mAttributoText9 = value;
                    RaiseNotifyPropertyChanged("AttributoText9");
                }
            }
        }

        /// <summary>
        /// Column AttText10, the last text slot; adding more text attributes needs new fields,
        /// properties and column mappings.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText10")]
        public string AttributoText10
        {
            get { return (mAttributoText10); }
            set
            {
                if (mAttributoText10 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText10");
                    mAttributoText10 = value;
                    RaiseNotifyPropertyChanged("AttributoText10");
                }
            }
        }

        /// <summary>
        /// Column AttNum1; decimal != ignores scale, so changing 1.0 to 1.00 raises nothing and the
        /// field keeps 1.0 with its original scale.
        /// </summary>
        [DataMember]
        [Column(Name = "AttNum1")]
        public decimal AttributoNum1
        {
            get { return (mAttributoNum1); }
            set
            {
                if (mAttributoNum1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum1");
                    mAttributoNum1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum1");
                }
            }
        }

        /// <summary>
        /// Column AttNum2; 0 and 0.00 compare equal, so setting either one on a new entity raises
        /// no events.
        /// </summary>
        [DataMember]
        [Column(Name = "AttNum2")]
        public decimal AttributoNum2
        {
            get { return (mAttributoNum2); }
            set
            {
                if (mAttributoNum2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum2");
                    mAttributoNum2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum2");
                }
            }
        }

        /// <summary>
        /// Column AttNum3; there is no range or sign check, so negative values are stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "AttNum3")]
        public decimal AttributoNum3
        {
            get { return (mAttributoNum3); }
            set
            {
                if (mAttributoNum3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum3");
                    mAttributoNum3 = value;
                    RaiseNotifyPropertyChanged("AttributoNum3");
                }
            }
        }

        /// <summary>
        /// Column AttNum4; the setter does no rounding, and the value is stored exactly as passed.
        /// </summary>
        [DataMember]
        [Column(Name = "AttNum4")]
        public decimal AttributoNum4
        {
            get { return (mAttributoNum4); }
            set
            {
                if (mAttributoNum4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum4");
                    mAttributoNum4 = value;
                    RaiseNotifyPropertyChanged("AttributoNum4");
                }
            }
        }

        /// <summary>
        /// Column AttNum5, the last numeric slot. Example: going from 2.5 to 2.50 does nothing,
        /// while going from 2.5 to 2.6 raises changing, stores 2.6, then raises changed.
        /// </summary>
        [DataMember]
        [Column(Name = "AttNum5")]
        public decimal AttributoNum5
        {
            get { return (mAttributoNum5); }
            set
            {
                if (mAttributoNum5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum5");
                    mAttributoNum5 = value;
                    RaiseNotifyPropertyChanged("AttributoNum5");
                }
            }
        }

        /// <summary>
        /// Column AttDate1; DateTime != compares ticks only and ignores Kind, so the same ticks set
        /// with a different Kind raise nothing and the old Kind stays.
        /// </summary>
        [DataMember]
        [Column(Name = "AttDate1")]
        public DateTime AttributoDate1
        {
            get { return (mAttributoDate1); }
            set
            {
                if (mAttributoDate1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate1");
                    mAttributoDate1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate1");
                }
            }
        }

        /// <summary>
        /// Column AttDate2; the time of day takes part in the comparison, so a value one tick apart
        /// notifies.
        /// </summary>
        [DataMember]
        [Column(Name = "AttDate2")]
        public DateTime AttributoDate2
        {
            get { return (mAttributoDate2); }
            set
            {
                if (mAttributoDate2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate2");
                    mAttributoDate2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate2");
                }
            }
        }

        /// <summary>
        /// Column AttDate3; DateTime.MinValue is both the default and a settable value, so nothing
        /// here tells an absent date apart from it.
        /// </summary>
        [DataMember]
        [Column(Name = "AttDate3")]
        public DateTime AttributoDate3
        {
            get { return (mAttributoDate3); }
            set
            {
                if (mAttributoDate3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate3");
                    mAttributoDate3 = value;
                    RaiseNotifyPropertyChanged("AttributoDate3");
                }
            }
        }

        /// <summary>
        /// Column AttDate4; the setter does no conversion between local time and UTC.
        /// </summary>
        [DataMember]
        [Column(Name = "AttDate4")]
        public DateTime AttributoDate4
        {
            get { return (mAttributoDate4); }
            set
            {
                if (mAttributoDate4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate4");
                    mAttributoDate4 = value;
                    RaiseNotifyPropertyChanged("AttributoDate4");
                }
            }
        }

        /// <summary>
        /// Column AttDate5, the last date slot; no ordering among the five date slots is enforced.
        /// </summary>
        [DataMember]
        [Column(Name = "AttDate5")]
        public DateTime AttributoDate5
        {
            get { return (mAttributoDate5); }
            set
            {
                if (mAttributoDate5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate5");
                    mAttributoDate5 = value;
                    RaiseNotifyPropertyChanged("AttributoDate5");
                }
            }
        }

        /// <summary>
        /// Column AttBool1; setting false on a new entity raises nothing, because the field already
        /// starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool1")]
        public bool AttributoBool1
        {
            get { return (mAttributoBool1); }
            set
            {
                if (mAttributoBool1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool1");
                    mAttributoBool1 = value;
                    RaiseNotifyPropertyChanged("AttributoBool1");
                }
            }
        }

        /// <summary>
        /// Column AttBool2; toggling to true and back raises two changing/changed pairs, one for
        /// each real change.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool2")]
        public bool AttributoBool2
        {
            get { return (mAttributoBool2); }
            set
            {
                if (mAttributoBool2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool2");
                    mAttributoBool2 = value;
                    RaiseNotifyPropertyChanged("AttributoBool2");
                }
            }
        }

        /// <summary>
        /// Column AttBool3; the flags are independent, and setting one never touches another.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool3")]
        public bool AttributoBool3
        {
            get { return (mAttributoBool3); }
            set
            {
                if (mAttributoBool3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool3");
                    mAttributoBool3 = value;
                    RaiseNotifyPropertyChanged("AttributoBool3");
                }
            }
        }

        /// <summary>
        /// Column AttBool4; no validation here links it to the other slots.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool4")]
        public bool AttributoBool4
        {
            get { return (mAttributoBool4); }
            set
            {
                if (mAttributoBool4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool4");
                    mAttributoBool4 = value;
                    RaiseNotifyPropertyChanged("AttributoBool4");
                }
            }
        }

        /// <summary>
        /// Column AttBool5; it is a DataMember, so it is serialized with the entity even when
        /// false.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool5")]
        public bool AttributoBool5
        {
            get { return (mAttributoBool5); }
            set
            {
                if (mAttributoBool5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool5");
                    mAttributoBool5 = value;
                    RaiseNotifyPropertyChanged("AttributoBool5");
                }
            }
        }

        /// <summary>
        /// Column AttBool6; with only two possible values, every assignment is either ignored or
        /// flips the flag.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool6")]
        public bool AttributoBool6
        {
            get { return (mAttributoBool6); }
            set
            {
                if (mAttributoBool6 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool6");
                    mAttributoBool6 = value;
                    RaiseNotifyPropertyChanged("AttributoBool6");
                }
            }
        }

        /// <summary>
        /// Column AttBool7; the changing notification runs before the flip, so code reacting to it
        /// still reads the old value.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool7")]
        public bool AttributoBool7
        {
            get { return (mAttributoBool7); }
            set
            {
                if (mAttributoBool7 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool7");
                    mAttributoBool7 = value;
                    RaiseNotifyPropertyChanged("AttributoBool7");
                }
            }
        }

        /// <summary>
        /// Column AttBool8; it is notified as AttributoBool8, not as AttBool8.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool8")]
        public bool AttributoBool8
        {
            get { return (mAttributoBool8); }
            set
            {
                if (mAttributoBool8 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool8");
                    mAttributoBool8 = value;
                    RaiseNotifyPropertyChanged("AttributoBool8");
                }
            }
        }

        /// <summary>
        /// Column AttBool9; it uses the same guard and call order as the other flags.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool9")]
        public bool AttributoBool9
        {
            get { return (mAttributoBool9); }
            set
            {
                if (mAttributoBool9 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool9");
                    mAttributoBool9 = value;
                    RaiseNotifyPropertyChanged("AttributoBool9");
                }
            }
        }

        /// <summary>
        /// Column AttBool10, the last of the ten flags; an eleventh flag would need its own field,
        /// property and Column mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool10")]
        public bool AttributoBool10
        {
            get { return (mAttributoBool10); }
            set
            {
                if (mAttributoBool10 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool10");
                    mAttributoBool10 = value;
                    RaiseNotifyPropertyChanged("AttributoBool10");
                }
            }
        }
        #endregion
    }
}
