/*
 * Holds number and date formatting settings that can be serialized, bound to a UI through change
 * notifications and passed straight to ToString as an IFormatProvider. Each setter writes its
 * backing field and raises PropertyChanged only when the value really changes, and Clone and
 * Import both go through those setters. GetFormat is where the settings take effect: it copies the
 * current culture's number or date format and lays these fields over the copy.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FormatInfo : ICloneable, INotifyPropertyChanged, IFormatProvider
    {
        #region "definizione dei membri della classe"

        /// <summary>
        /// The fields themselves are the contract members, under short fixed names.
        /// DataContractSerializer builds objects without running constructors or field
        /// initializers, so a member missing from the data leaves its field null or 0 instead of
        /// the default written here.
        /// </summary>
        [DataMember(Name = "C1")]
        private string mSymbol = "";

        [DataMember(Name = "C3")]
        private string mNumberGroupSeparator = ".";

        [DataMember(Name = "C4")]
        private string mNumberDecimalSeparator = ",";

        /// <summary>
        /// Defaults for the currency patterns; GetFormat passes them unchanged to
        /// CurrencyNegativePattern and CurrencyPositivePattern.
        /// </summary>
        [DataMember(Name = "C5")]
        private int mNegativePattern = 9;

        [DataMember(Name = "C6")]
        private int mPositivePattern = 2;

        /// <summary>
        /// In GetFormat, an empty date or time value means the current culture's own value is kept.
        /// </summary>
        [DataMember(Name = "C7")]
        private string mDateSeparator = "";

        [DataMember(Name = "C8")]
        private string mShortDatePattern = "";

        [DataMember(Name = "C9")]
        private string mTimeSeparator = "";

        [DataMember(Name = "C10")]
        private string mShortTimePattern = "";

        [DataMember(Name = "C11")]
        private string mName = "";

        /// <summary>
        /// Digits after the decimal separator. The default is 0, so a fresh object formats N and C
        /// values with no decimals.
        /// </summary>
        [DataMember(Name = "C2")]
        private int mDecimalNumber;

        #endregion

        #region "definizione delle proprietà"

        //======================================================
        // PropName: Name
        //======================================================
        public string Name
        {
            get { return mName; }
            // Only code in the same assembly can rename a format.
            internal set
            {
                // The equality check stops a repeated assignment of the same value from raising
                // PropertyChanged; every setter below follows the same rule.
                if (mName != value)
                {
                    mName = value; OnPropertyChanged("Name");
                }
            }
        }

        //======================================================
        // PropName: Symbol
        //======================================================
        public string Symbol
        {
            get { return mSymbol; }
            set
            {
                if (mSymbol != value) { mSymbol = value; OnPropertyChanged("Symbol"); }
            }
        }




        //======================================================
        // PropName: DecimalNumber
        //======================================================
        public int DecimalNumber
        {
            get
            {
                return mDecimalNumber;
            }
            set
            {
                if (mDecimalNumber != value)
                {
                    mDecimalNumber = value;
                    OnPropertyChanged("DecimalNumber");
                }
            }
        }

    
        //======================================================
        // PropName: NumberGroupSeparator
        //======================================================
        public string NumberGroupSeparator
        {
            get
            {
                return mNumberGroupSeparator;
            }
            set
            {
                if (mNumberGroupSeparator != value)
                {
                    mNumberGroupSeparator = value;  OnPropertyChanged("NumberGroupSeparator");
                }
            }
        }

        //======================================================
        // PropName: NumberDecimalSeparator
        //======================================================
        public string NumberDecimalSeparator
        {
            get
            {
                return mNumberDecimalSeparator;
            }
            set
            {
                if (mNumberDecimalSeparator != value)
                {
                    mNumberDecimalSeparator = value; OnPropertyChanged("NumberDecimalSeparator");
                }
            }
        }

        //======================================================
        // PropName: NegativePattern
        //======================================================
        public int NegativePattern
        {
            get
            {
                return mNegativePattern;
            }
            set
            {
                if (mNegativePattern != value) { mNegativePattern = value; OnPropertyChanged("NegativePattern"); }
            }
        }

        //======================================================
        // PropName: PositivePattern
        //======================================================
        public int PositivePattern
        {
            get
            {
                return mPositivePattern;
            }
            set
            {
                if (mPositivePattern != value)
                {
                    mPositivePattern = value; OnPropertyChanged("PositivePattern");
                }
            }
        }

  

        //======================================================
        // PropName: DateSeparator
        //======================================================
        public string DateSeparator
        {
            get
            {
                return mDateSeparator;
            }
            set
            {
                if (mDateSeparator != value)
                {
                    mDateSeparator = value; OnPropertyChanged("DateSeparator"); 
                }
            }
        }



        //======================================================
        // PropName: ShortDatePattern
        //======================================================
        public string ShortDatePattern
        {
            get
            {
                return mShortDatePattern;
            }
            set
            {
                if (mShortDatePattern != value)
                {
                    mShortDatePattern = value; OnPropertyChanged("ShortDatePattern");
                }
            }
        }

        //======================================================
        // PropName: TimeSeparator
        //======================================================
        public string TimeSeparator
        {
            get
            {
                return mTimeSeparator;
            }
            set
            {
                if (mTimeSeparator != value)
                {
                    mTimeSeparator = value; OnPropertyChanged("TimeSeparator");
                }
            }
        }

        //======================================================
        // PropName: ShortTimePattern
        //======================================================
        public string ShortTimePattern
        {
            get
            {
                return mShortTimePattern;
            }
            set
            {
                if (mShortTimePattern != value)
                {
                    mShortTimePattern = value; OnPropertyChanged("ShortTimePattern");
                }
            }
        }

        #endregion

        #region "Metodi Pubblici"

        /// <summary>
        /// Builds the copy through the setters. The new object has no handlers yet, so no events
        /// reach anyone. Name is not set, so the copy keeps an empty Name.
        /// </summary>
        public object Clone()
        {
            return new FormatInfo
            {
                DecimalNumber = mDecimalNumber,
                Symbol = this.mSymbol,
                NegativePattern = this.mNegativePattern,
                DateSeparator = this.mDateSeparator,
                NumberDecimalSeparator = this.mNumberDecimalSeparator,
                NumberGroupSeparator = this.mNumberGroupSeparator,
                PositivePattern = this.mPositivePattern,
                ShortDatePattern = this.mShortDatePattern,
                ShortTimePattern = this.mShortTimePattern,
                TimeSeparator = this.mTimeSeparator
            };
        }

        /// <summary>
        /// Used as the provider of ToString: numbers take the separators, decimals, symbol and
        /// patterns of this format, dates its separators and patterns; what is left blank stays as
        /// in the current culture.
        /// </summary>
        public object GetFormat(Type formatType)
        {
            // Clone gives a writable copy, so the current culture's own format is not changed and
            // a read-only culture does not throw. The number values are set even when they are
            // empty, and NumberFormatInfo throws for an empty separator or for a digit count or
            // pattern outside its ranges, such as DecimalNumber -1.
            if (formatType == typeof(NumberFormatInfo))
            {
                NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                // Number and currency formats share separators and digits. With the defaults and
                // DecimalNumber 2, 1234.56 prints as 1.234,56 under both N and C, and C also adds
                // Symbol where the patterns place it.
                nfi.NumberGroupSeparator = nfi.CurrencyGroupSeparator = mNumberGroupSeparator;
                nfi.NumberDecimalSeparator = nfi.CurrencyDecimalSeparator = mNumberDecimalSeparator;
                nfi.NumberDecimalDigits = nfi.CurrencyDecimalDigits = mDecimalNumber;
                nfi.CurrencySymbol = mSymbol;
                nfi.CurrencyNegativePattern = mNegativePattern;
                nfi.CurrencyPositivePattern = mPositivePattern;
                return nfi;
            }
            if (formatType == typeof(DateTimeFormatInfo))
            {
                DateTimeFormatInfo dfi = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
                // Only non-empty values replace the culture's, so the empty defaults leave its
                // date and time formats as they are.
                if (!string.IsNullOrEmpty(mDateSeparator)) dfi.DateSeparator = mDateSeparator;
                if (!string.IsNullOrEmpty(mShortDatePattern)) dfi.ShortDatePattern = mShortDatePattern;
                if (!string.IsNullOrEmpty(mTimeSeparator)) dfi.TimeSeparator = mTimeSeparator;
                if (!string.IsNullOrEmpty(mShortTimePattern)) dfi.ShortTimePattern = mShortTimePattern;
                return dfi;
            }
            // Any other type gets null, and the formatting code then falls back to its own default
            // provider.
            return null;
        }

        #endregion

        #region "eventi e metodi di handling"
        /// <summary>
        /// The event is not a data member, so handlers are never serialized and a deserialized
        /// object starts with none.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when someone listens. The argument is the property name as a
        /// string, so it must match the property exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        #endregion

        /// <summary>
        /// Copies another format's settings into this object through the setters, so bound views
        /// see one PropertyChanged for each value that differs. Name is not copied, so this object
        /// keeps its own.
        /// </summary>
        internal void Import(FormatInfo formatInfo)
        {
            this.DateSeparator = formatInfo.DateSeparator;
            this.DecimalNumber = formatInfo.DecimalNumber;
            this.NegativePattern = formatInfo.NegativePattern;
            this.NumberDecimalSeparator = formatInfo.NumberDecimalSeparator;
            this.NumberGroupSeparator = formatInfo.NumberGroupSeparator;
            this.PositivePattern = formatInfo.PositivePattern;
            this.ShortDatePattern = formatInfo.ShortDatePattern;
            this.ShortTimePattern = formatInfo.ShortTimePattern;
            this.Symbol = formatInfo.Symbol;
            this.TimeSeparator = formatInfo.TimeSeparator;
        }
    }
}
