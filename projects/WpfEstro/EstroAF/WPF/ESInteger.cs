/*
 * An integer edit control on NumericBase that keeps its value in the shared DataValue dependency
 * property and exposes it as 16-, 32- or 64-bit views. InitBehaviour attaches an IntegerBehaviour
 * and copies its limits. Outside design mode it also wires up formatting and change events. Min
 * and max changes pass through FixMinValue and FixMaxValue, which clamp them to the range of the
 * stored value's runtime type. OnInitialized records the limits, and
 * OnIsDataBindingInitializedChanged falls back to them when a limit reads zero once binding is
 * done.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Pellarex.EstroAF.ControlBehaviours;

namespace Pellarex.EstroAF.WPF
{
  public class ESInteger : NumericBase
  {
    static ESInteger()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESInteger), new FrameworkPropertyMetadata(typeof(ESInteger)));

      // The default is a boxed int 0; the Data getters convert on read, so any integral value
      // stored there reads back through all three views.
      NumericBase.DataValueProperty.AddOwner(typeof(ESInteger), new FrameworkPropertyMetadata(0, null, null));
    }

    public ESInteger()
      : base()
    {
      // Resolves to "Intero" through the override below.
      this.FormatInfoName = this.GetDefautFormatInfoName();
    }

    [TypeConverter(typeof(Pellarex.EstroAF.WPF.Design.Converter.Int64ValueConverter))]
    public new Int64 MinValue
    {
      // Convert.ToInt64 throws OverflowException if the base holds a decimal outside long range,
      // such as decimal.MaxValue.
      get { return Convert.ToInt64(base.MinValue); }
      set
      {
        base.MinValue = value;

      }
    }

    [TypeConverter(typeof(Pellarex.EstroAF.WPF.Design.Converter.Int64ValueConverter))]
    public new Int64 MaxValue
    {
      get { return Convert.ToInt64(base.MaxValue); }
      set
      {
        base.MaxValue = value;
      }
    }

    [TypeConverter(typeof(Pellarex.EstroAF.WPF.Design.Converter.Int16ValueConverter))]
    public Int16 DataShort
    {
      // Throws OverflowException when the stored value is outside Int16 range, e.g. 40000.
      get { return Convert.ToInt16(this.GetValue(NumericBase.DataValueProperty)); }
      // The boxed Int16 is stored as given, so its runtime type decides later min and max
      // clamping.
      set { this.SetValue(DataValueProperty, value); }
    }

    [TypeConverter(typeof(Pellarex.EstroAF.WPF.Design.Converter.Int32ValueConverter))]
    public Int32 DataInt
    {
      get { return Convert.ToInt32(this.GetValue(NumericBase.DataValueProperty)); }
      set { this.SetValue(DataValueProperty, value); }
    }

    [TypeConverter(typeof(Pellarex.EstroAF.WPF.Design.Converter.Int64ValueConverter))]
    public Int64 DataLong
    {
      get { return Convert.ToInt64(this.GetValue(NumericBase.DataValueProperty)); }
      set { this.SetValue(DataValueProperty, value); }
    }

    protected override void InitBehaviour()
    {
      var iBehavior = new IntegerBehaviour();
      mBehaviour = iBehavior;
      MaxValue = iBehavior.MaxValue;
      MinValue = iBehavior.MinValue;

      // In design mode the behaviour exists and supplies limits, but no value is set and no events
      // are subscribed.
      if (!this.IsDesignMode())
      {
        ((IntegerBehaviour)mBehaviour).DataValue = 0L;
        mBehaviour.FormatText += new FormatTextHandler(FormatText);
        mBehaviour.PropertyChanged += new PropertyChangedEventHandler(NumericBehaviour_PropertyChanged);
      }
    }

    protected override ValueType OnMaxValueChanging(ValueType value)
    {
      var valueTypeName = DataValue.GetType().Name.ToLower();
      return FixMaxValue(value, valueTypeName);
    }

    internal static ValueType FixMaxValue(ValueType value, string dataValueType)
    {
      // decimal.MaxValue is mapped to Int64.MaxValue first, because Convert.ToInt64 would overflow
      // on it. For example, 100000 with "int16" becomes 32767, and unknown type names keep the
      // full long.
      if (value is decimal && (decimal)value == decimal.MaxValue)
      {
        value = Int64.MaxValue;
      }

      var v = Convert.ToInt64(value);
      switch (dataValueType)
      {
        case "int16":
          value = Math.Min(v, Int16.MaxValue);
          break;
        case "int32":
          value = Math.Min(v, Int32.MaxValue);
          break;
        case "int64":
        default:
          value = v;
          break;
      }
      return value;
    }

    protected override ValueType OnMinValueChanging(ValueType value)
    {
      var valueTypeName = DataValue.GetType().Name.ToLower();
      return FixMinValue(value, valueTypeName);
    }

    internal static ValueType FixMinValue(ValueType value, string dataValueType)
    {
      // Mirrors FixMaxValue: decimal.MinValue becomes Int64.MinValue, then e.g. -100000 with
      // "int16" becomes -32768.
      if (value is decimal && (decimal)value == decimal.MinValue)
      {
        value = Int64.MinValue;
      }
      var v = Convert.ToInt64(value);
      switch (dataValueType)
      {
        case "int16":
          value = Math.Max(v, Int16.MinValue);
          break;
        case "int32":
          value = Math.Max(v, Int32.MinValue);
          break;
        case "int64":
        default:
          value = v;
          break;
      }
      return value;
    }

    /// <summary>
    /// Limits captured in OnInitialized and used below when a limit is zero after binding.
    /// </summary>
    long mXAMLMinValue, mXAMLMaxValue;

    protected override void OnIsDataBindingInitializedChanged()
    {
      base.OnIsDataBindingInitializedChanged();

      // Without a bound value there is no type to clamp against.
      if (DataValue == null) return;

      var valueType = DataValue.GetType().Name.ToLower();

      // Decimal extremes are swapped for long extremes so the Int64 getters used below do not
      // overflow.
      if (Convert.ToDecimal(base.MinValue) == decimal.MinValue)
        base.MinValue = (ValueType)Int64.MinValue;

      if (Convert.ToDecimal(base.MaxValue) == decimal.MaxValue)
        base.MaxValue = (ValueType)Int64.MaxValue;

      // A nonzero min is clamped to the type's range. A zero min is rebuilt from mXAMLMinValue
      // under the same clamp, and int64 leaves it untouched.
      if (Convert.ToInt64(MinValue) != 0)
      {
        switch (valueType)
        {
          case "int64":
            //max sup is 9223372036854775807
            //min inf is -9223372036854775808
            break;
          case "int16":
            MinValue = Math.Max(MinValue, Int16.MinValue);
            break;
          case "int32":
            MinValue = Math.Max(MinValue, Int32.MinValue);
            break;
        }
      }
      else
      {
        switch (valueType)
        {
          case "int16":
            MinValue = Math.Max(Int16.MinValue, mXAMLMinValue);
            break;
          case "int32":
            MinValue = Math.Max(Int32.MinValue, mXAMLMinValue);
            break;
          case "int64":
            break;
        }
      }

      // Same rule for max: for int32, 5000000000 becomes 2147483647.
      if (Convert.ToInt64(MaxValue) != 0)
      {
        switch (valueType)
        {
          case "int16":
            MaxValue = Math.Min(MaxValue, Int16.MaxValue);
            break;
          case "int32":
            MaxValue = Math.Min(MaxValue, Int32.MaxValue);
            break;
          case "int64":
            break;
        }
      }
      else
      {
        switch (valueType)
        {
          case "int16":
            MaxValue = Math.Min(Int16.MaxValue, mXAMLMaxValue);
            break;
          case "int32":
            MaxValue = Math.Min(Int32.MaxValue, mXAMLMaxValue);
            break;
          case "int64":
            break;
        }
      }
    }
    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);
      // Runs after base initialization, once properties set in markup have been applied.
      mXAMLMaxValue = MaxValue;
      mXAMLMinValue = MinValue;
    }

    protected override string GetDefautFormatInfoName()
    {
      return "Intero";
    }

    protected override void Dispose()
    {
      base.Dispose();
      // Detaches the handler before disposing the behaviour, and nulls the field so a repeated
      // Dispose skips this block.
      if (mBehaviour != null)
      {
        mBehaviour.PropertyChanged -= new PropertyChangedEventHandler(NumericBehaviour_PropertyChanged);
        ((IDisposable)mBehaviour).Dispose();
        mBehaviour = null;
      }
    }
  }
}
