using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Design.Converter
{
    /// <summary>
    /// Knows how to convert Date values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(DateTime))]
    public class DateValueConverter : NumericValueConverter
    {
        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Date.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // DateTime input is returned as is. Strings are parsed with this converter's own
            // culture date format, not the culture argument. A failed parse returns the input
            // unchanged, so callers must check the result type. Null gives null, and any other
            // non-string type makes the cast throw.
            if (value is DateTime) return value;
            var outOfBandValue = DateTime.MinValue;
            // Attempt to parse the string as an Date.  Return the original
            // string value if the parsing fails.
            if (DateTime.TryParse((string)value, mCultureInfo.DateTimeFormat, DateTimeStyles.None, out outOfBandValue))
                return outOfBandValue;

            return value;
        }
        /// <summary>
        /// Called from the base constructor, so it must not rely on state set in a derived
        /// constructor body.
        /// </summary>
        protected override void CreateBehaviour()
        {
            this.mBehaviour = new ControlBehaviours.DateBehaviour();
        }

        #endregion
    }
    /// <summary>
    /// Knows how to convert Decimal values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(decimal))]
    public class DecimalValueConverter : NumericValueConverter
    {
        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Decimal.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Parses with mStyle and mCultureInfo as built from the behaviour's format. The
            // MinValue start is never returned, because success returns the parsed value and
            // failure returns the input.
            if (value is decimal) return value;
            var outOfBandValue = decimal.MinValue;
            // Attempt to parse the string as an Decimal.  Return the original
            // string value if the parsing fails.
            if (decimal.TryParse((string)value, this.mStyle, mCultureInfo, out outOfBandValue))
                return outOfBandValue;
            return value;
        }

        protected override void CreateBehaviour()
        {
            this.mBehaviour = new EstroAF.ControlBehaviours.CurrencyBehaviour();
        }

        #endregion
    }
    /// <summary>
    /// Knows how to convert Double values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(double))]
    public class DoubleValueConverter : NumericValueConverter
    {

        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Double.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is double) return value;
            var outOfBandValue = double.MinValue;
            // Attempt to parse the string as an Double.  Return the original
            // string value if the parsing fails.
            if (double.TryParse((string)value, this.mStyle, mCultureInfo, out outOfBandValue))
                return outOfBandValue;
            return value;
        }
        protected override void CreateBehaviour()
        {
            this.mBehaviour = new EstroAF.ControlBehaviours.DoubleBehaviour();
        }


        #endregion
    }
    /// <summary>
    /// Knows how to convert short values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(short))]
    public class Int16ValueConverter : NumericValueConverter
    {
        /// <summary>
        /// The three integer converters share IntegerBehaviour. They differ only in range, so
        /// "40000" fails for short and comes back as the original string, but parses for int.
        /// </summary>
        protected override void CreateBehaviour()
        {
            this.mBehaviour = new EstroAF.ControlBehaviours.IntegerBehaviour();
        }

        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Short.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is short) return value;
            short outOfBandValue = short.MinValue;
            // Attempt to parse the string as an Short.  Return the original
            // string value if the parsing fails.
            if (short.TryParse((string)value, this.mStyle, mCultureInfo, out outOfBandValue))
                return outOfBandValue;

            return value;
        }


        #endregion
    }
    /// <summary>
    /// Knows how to convert long values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(long))]
    public class Int64ValueConverter : NumericValueConverter
    {
        protected override void CreateBehaviour()
        {
            this.mBehaviour = new EstroAF.ControlBehaviours.IntegerBehaviour();
        }

        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Long.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is long) return value;
            long outOfBandValue = long.MinValue;
            // Attempt to parse the string as an Long.  Return the original
            // string value if the parsing fails.
            if (long.TryParse((string)value, this.mStyle, mCultureInfo, out outOfBandValue))
                return outOfBandValue;

            return value;
        }


        #endregion
    }
    /// <summary>
    /// Knows how to convert int values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(int))]
    public class Int32ValueConverter : NumericValueConverter
    {
        protected override void CreateBehaviour()
        {
            this.mBehaviour = new EstroAF.ControlBehaviours.IntegerBehaviour();
        }
        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Int32.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is int) return value;
            int outOfBandValue = int.MinValue;
            // Attempt to parse the string as an Int32.  Return the original
            // string value if the parsing fails.
            if (int.TryParse((string)value, this.mStyle, mCultureInfo, out outOfBandValue))
                return outOfBandValue;

            return value;
        }
        #endregion
    }
    /// <summary>
    /// Knows how to convert Numeric values between the source and target
    /// </summary>
    public abstract class NumericValueConverter : TypeConverter
    {
        /// <summary>
        /// Each subclass must assign mBehaviour in CreateBehaviour. ConvertTo reads it
        /// unconditionally.
        /// </summary>
        protected ControlBehaviours.NumericBehaviour mBehaviour;
        protected System.Globalization.NumberStyles mStyle;

        protected abstract void CreateBehaviour();

        /// <summary>
        /// Each instance builds its own writable culture, so the separator changes below stay local
        /// to this converter.
        /// </summary>
        protected System.Globalization.CultureInfo mCultureInfo = new System.Globalization.CultureInfo("it-IT");

        /// <summary>
        /// Derives the parse style from the behaviour's format. Decimal point is allowed when a
        /// decimal separator exists. Thousands are allowed when a group separator exists. A leading
        /// sign is allowed only when NegativePattern equals 9. Currency style applies when a symbol
        /// exists, and that style already includes sign, decimal point and thousands. Without a
        /// behaviour, the style stays None and the culture stays stock.
        /// </summary>
        internal NumericValueConverter()
        {
            this.CreateBehaviour();
            if (this.mBehaviour != null)
            {
                this.mStyle = System.Globalization.NumberStyles.None;

                if (this.mBehaviour.FormatInfo.NumberDecimalSeparator.Length > 0)
                    this.mStyle = System.Globalization.NumberStyles.AllowDecimalPoint;
                if (this.mBehaviour.FormatInfo.NumberGroupSeparator.Length > 0)
                    this.mStyle |= System.Globalization.NumberStyles.AllowThousands;
                if (this.mBehaviour.FormatInfo.NegativePattern == 9)
                    this.mStyle |= System.Globalization.NumberStyles.AllowLeadingSign;
                if (this.mBehaviour.FormatInfo.Symbol.Length > 0)
                    this.mStyle |= System.Globalization.NumberStyles.Currency;

                // Number, currency and percent formats get the same separators and digit count, so
                // a parse agrees with the format whichever style matches.
                mCultureInfo.NumberFormat.NumberDecimalSeparator = this.mBehaviour.FormatInfo.NumberDecimalSeparator;
                mCultureInfo.NumberFormat.NumberGroupSeparator = this.mBehaviour.FormatInfo.NumberGroupSeparator;
                // The negative sign is fixed to "-" regardless of the behaviour.
                mCultureInfo.NumberFormat.NegativeSign = "-";
                mCultureInfo.NumberFormat.NumberDecimalDigits = this.mBehaviour.FormatInfo.DecimalNumber;

                mCultureInfo.NumberFormat.CurrencyDecimalDigits = this.mBehaviour.FormatInfo.DecimalNumber;

                mCultureInfo.NumberFormat.CurrencyDecimalSeparator = this.mBehaviour.FormatInfo.NumberDecimalSeparator;
                mCultureInfo.NumberFormat.CurrencyGroupSeparator = this.mBehaviour.FormatInfo.NumberGroupSeparator;
                mCultureInfo.NumberFormat.CurrencySymbol = this.mBehaviour.FormatInfo.Symbol;
                mCultureInfo.NumberFormat.CurrencyNegativePattern = this.mBehaviour.FormatInfo.NegativePattern;
                mCultureInfo.NumberFormat.CurrencyPositivePattern = this.mBehaviour.FormatInfo.PositivePattern;

                mCultureInfo.NumberFormat.PercentDecimalDigits = this.mBehaviour.FormatInfo.DecimalNumber;

                mCultureInfo.NumberFormat.PercentDecimalSeparator = this.mBehaviour.FormatInfo.NumberDecimalSeparator;
                mCultureInfo.NumberFormat.PercentGroupSeparator = this.mBehaviour.FormatInfo.NumberGroupSeparator;
            }
        }

        /// <summary>
        /// Overridden to convert a value to a formatted string.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null and reference-type values format as 0, e.g. the string "12" yields the
            // formatted zero. destinationType is ignored.
            ValueType retValue = 0;
            if ((value != null) && (value.GetType().IsValueType))
                retValue = (ValueType)value;
            return ConvertHelper.ToFormattedString(retValue, this.mBehaviour.FormatInfo);
        }

        /// <summary>
        /// Overridden to allow conversion from strings.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted beyond the base converter's types, because every
            // ConvertFrom override casts its input to string.
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// Overridden to allow conversion to strings.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

    }
    /// <summary>
    /// Knows how to convert float values between the source and target
    /// </summary>
    [ValueConversion(typeof(string), typeof(float))]
    public class SingleValueConverter : NumericValueConverter
    {

        #region TypeConverter Implementation

        /// <summary>
        /// Overridden to convert from a string to a Single.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is float) return value;
            float outOfBandValue = float.MinValue;
            // Attempt to parse the string as an Single.  Return the original
            // string value if the parsing fails.
            if (float.TryParse((string)value, this.mStyle, mCultureInfo, out outOfBandValue))
                return outOfBandValue;
            return value;
        }

        /// <summary>
        /// Shares DoubleBehaviour with DoubleValueConverter, so float and double use the same
        /// separators and digits.
        /// </summary>
        protected override void CreateBehaviour()
        {
            this.mBehaviour = new EstroAF.ControlBehaviours.DoubleBehaviour();
        }

        #endregion

    }
}
