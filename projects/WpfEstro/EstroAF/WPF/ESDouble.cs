/*
 * ESDouble is a floating-point entry box on NumericBase. It adds DataValue with a default of 0.0
 * and uses a DoubleBehaviour for limits and formatting. DataDouble and DataSingle read and write
 * the same DataValue, and incoming limits are normalised to double.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Design.Converter;

namespace Pellarex.EstroAF.WPF
{
    public class ESDouble : NumericBase
    {
        static ESDouble()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESDouble), new FrameworkPropertyMetadata(typeof(ESDouble)));
            // Registers the type as an owner of DataValue with a default of 0.0 and no change or
            // coerce callbacks.
            DataValueProperty.AddOwner(typeof(ESDouble), new FrameworkPropertyMetadata(0.0, null, null));
        }

        public ESDouble() : base()
        {
            // Always "Numerico", because GetDefautFormatInfoName is overridden below.
            FormatInfoName = GetDefautFormatInfoName();
        }

        [TypeConverter(typeof(DoubleValueConverter))]
        public new double MinValue
        {
            get
            {
                return Convert.ToDouble(base.MinValue);
            }
            set
            {
                base.MinValue = value;
            }
        }

        [TypeConverter(typeof(DoubleValueConverter))]
        public new double MaxValue
        {
            get
            {
                return Convert.ToDouble(base.MaxValue);
            }
            set
            {
                base.MaxValue = value;
            }
        }


        [TypeConverter(typeof(DoubleValueConverter))]
        public double DataDouble
        {
            get
            {
                return (double)GetValue(DataValueProperty);
            }
            set
            {
                SetValue(DataValueProperty, value);
            }
        }

        /// <summary>
        /// Reads DataValue through Convert.ToSingle, so a stored double is narrowed to float. The
        /// setter stores a float.
        /// </summary>
        [TypeConverter(typeof(SingleValueConverter))]
        public float DataSingle
        {
            get
            {
                return Convert.ToSingle(GetValue(DataValueProperty));
            }
            set
            {
                SetValue(DataValueProperty, value);
            }
        }

        protected override void InitBehaviour()
        {
            var b = new DoubleBehaviour();
            mBehaviour = b;
            // The behaviour's default limits are copied onto the control before any XAML or
            // descriptor values change them.
            MaxValue = b.MaxValue;
            MinValue = b.MinValue;
            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour.FormatText += this.FormatText;
                ((DoubleBehaviour)mBehaviour).DataValue = 0;
                mBehaviour.PropertyChanged += NumericBehaviour_PropertyChanged;
            }
        }

        protected override ValueType OnMaxValueChanging(ValueType value)
        {
            if(value is double)
            {
                return value;
            }
            return Convert.ToDouble(value);
        }

        protected override ValueType OnMinValueChanging(ValueType value)
        {
            if (value is double)
            {
                return value;
            }
            return Convert.ToDouble(value);
        }

        protected override string GetDefautFormatInfoName()
        {
            return "Numerico";
        }

        protected override void Dispose()
        {
            // The base is disposed first, then the behaviour is unhooked, disposed and released.
            base.Dispose();
            if (mBehaviour != null)
            {
                mBehaviour.PropertyChanged -= NumericBehaviour_PropertyChanged;
                ((IDisposable)mBehaviour).Dispose();
                mBehaviour = null;
            }
        }

    }
}
