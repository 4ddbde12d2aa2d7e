/*
 * Decimal entry control that hands text input to a CurrencyBehaviour and exposes the shared
 * DataValue and its limits as decimals. InitBehaviour creates the behaviour. Outside design mode
 * it wires the behaviour's FormatText and PropertyChanged to the base handlers and seeds the
 * behaviour with zero. Limits pass through OnMinOrMaxValueChanging, which returns them as decimal,
 * and the getters convert them back. Dispose detaches the change handler, disposes the behaviour
 * and clears the field.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Design.Converter;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Decimal amount box whose input is handled by CurrencyBehaviour.
    /// </summary>
    public class ESDecimal : NumericBase
    {
        static ESDecimal()
        {
            // Makes ESDecimal its own default style key, so the theme style for this type applies
            // instead of the base type's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESDecimal), new FrameworkPropertyMetadata(typeof(ESDecimal)));
        }

        public ESDecimal() : base()
        {
        }

        [TypeConverter(typeof(DecimalValueConverter))]
        public new decimal MinValue
        {
            get
            {
                // Convert.ToDecimal of null gives 0, so an unset limit reads as 0.
                return Convert.ToDecimal(base.MinValue);
            }
            set
            {
                base.MinValue = value;
            }
        }

        [TypeConverter(typeof(DecimalValueConverter))]
        public new decimal MaxValue
        {
            get
            {
                return Convert.ToDecimal(base.MaxValue);
            }
            set
            {
                base.MaxValue = value;
            }
        }

        [TypeConverter(typeof(DecimalValueConverter))]
        public decimal DataDecimal
        {
            get
            {
                // The cast needs DataValue to hold a boxed decimal. Any other numeric type throws.
                return (decimal)GetValue(DataValueProperty);
            }
            set
            {
                SetValue(DataValueProperty, value);
            }
        }

        protected override void InitBehaviour()
        {
            mBehaviour = new ControlBehaviours.CurrencyBehaviour();
            // At design time the behaviour is created but neither wired nor seeded with zero.
            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour.FormatText += this.FormatText;
                ((DecimalBehaviour)mBehaviour).DataValue = 0M;
                mBehaviour.PropertyChanged += NumericBehaviour_PropertyChanged;
            }
        }

        /// <summary>
        /// Stores limits as decimal so the MinValue and MaxValue getters read them back without
        /// loss.
        /// </summary>
        private ValueType OnMinOrMaxValueChanging(ValueType value)
        {
            if (value is decimal)
            {
                return value;
            }
            // Other numeric types are converted. A double outside decimal's range, such as 1e30,
            // makes Convert throw.
            return Convert.ToDecimal(value);
        }

        protected override ValueType OnMaxValueChanging(ValueType value)
        {
            return OnMinOrMaxValueChanging(value);
        }

        protected override ValueType OnMinValueChanging(ValueType value)
        {
            return OnMinOrMaxValueChanging(value);
        }

        protected override void Dispose()
        {
            base.Dispose();
            // Because the field is cleared afterwards, a second Dispose skips this block.
            if (mBehaviour != null)
            {
                mBehaviour.PropertyChanged -= NumericBehaviour_PropertyChanged;
                ((IDisposable)mBehaviour).Dispose();
                mBehaviour = null;
            }
        }
    }

}
