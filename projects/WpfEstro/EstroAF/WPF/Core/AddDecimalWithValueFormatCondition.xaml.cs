/*
 * Dialog content for building a value-based formatting condition on a numeric entity property. The
 * user picks a property, an operator, one or two comparison values, an optional target property, a
 * format, and a symbol with a number of decimals. Init filters the descriptors, fills the combo
 * boxes and, for an existing condition, restores its values through InitUI. The property combo's
 * handler then swaps which value editor is shown, and the operator combo's handler reveals the
 * second editor for Between. On OK, GetResult reads the controls back into a result object and the
 * parent container is signalled through ChildResult.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Logica di interazione per AddDecimalWithValueFormatCondition.xaml
    /// </summary>
    public partial class AddDecimalWithValueFormatCondition : UserControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// Every handler indexes this list with the Value of the selected property ComboItem, so
        /// the combo items and this list must stay in the same order.
        /// </summary>
        private List<PropertyDescriptor> mEntityPropertyDescriptors;
        /// <summary>
        /// Per-property format settings, matched case-insensitively by property name in
        /// DefineOperatorAndValueControl; a property without an entry keeps the editor's current
        /// format.
        /// </summary>
        private List<NumericFormats> mNumericFormats;
        /// <summary>
        /// Assigned only by a successful OK click; it stays null after Cancel or before any
        /// confirmation.
        /// </summary>
        public AddDecimalWithValueFormatConditionResult Result { get; private set; }

        public AddDecimalWithValueFormatCondition()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Handlers are wired only at run time, so the designer never runs the dialog logic.
            if (!WpfUtility.IsDesignMode(this))
            {
                BtnOk.Click += BtnOk_Click;
                BtnCancel.Click += BtnCancel_Click;
                Loaded += AddDecimalWithValueFormatCondition_Loaded;
            }
        }

        private void AddDecimalWithValueFormatCondition_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching here makes the initial focus happen once, even if Loaded fires again when
            // the control re-enters the visual tree.
            Loaded -= AddDecimalWithValueFormatCondition_Loaded;
            cbxProperty.Focus();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reports a negative outcome to the container; Result is left as it was.
            ParentContainer.ChildResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected property the click is ignored, and GetResult relies on this
            // guard.
            if (cbxProperty.SelectedItem == null)
                return;
            // Result is filled before ChildResult is set, so it is already available when the
            // container is told the outcome.
            Result = GetResult();
            ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Combo entries whose Value is -1 (the blank target row and the Standard format inserted
        /// by Init) map to null, e.g. leaving the target at the blank row gives TargetProperty
        /// null.
        /// </summary>
        private AddDecimalWithValueFormatConditionResult GetResult()
        {
            // OK returns before this while no property is selected, because the direct cast below
            // throws on a null SelectedItem.
            return new AddDecimalWithValueFormatConditionResult()
            {
                Property = ((ComboItem)cbxProperty.SelectedItem).Text,
                Operator = GetOperator(),
                Value = GetValue(),
                OtherValue = GetOtherValue(),
                TargetProperty = ((ComboItem)((ESComboBox)cbxTargetProperty).SelectedItem).Value == -1 ? null : ((ComboItem)((ESComboBox)cbxTargetProperty).SelectedItem).Text,
                FormatInfo = ((ComboItem)((ESComboBox)cbxFormatInfo).SelectedItem).Value == -1 ? null : ((ComboItem)((ESComboBox)cbxFormatInfo).SelectedItem).Text,
                Symbol = txtSymbol.DataValue,
                NumberOfDecimal = intNumberOfDecimal.DataInt
            };
        }

        /// <summary>
        /// Populates every combo, sets the defaults and subscribes the property handler before
        /// InitUI runs, so restoring a saved property also updates which editors are visible.
        /// </summary>
        internal void Init(List<PropertyDescriptor> entityPropertyDescriptors, UserFormatCondition condition, List<NumericFormats> numericFormats)
        {
            // The filtered list replaces the caller's, and all later indexing by combo Value uses
            // this filtered list.
            mEntityPropertyDescriptors = FormatConditionDialogHelper.FilterNumericType(entityPropertyDescriptors,
                new Type[] { typeof(short), typeof(int), typeof(long) });
            mNumericFormats = numericFormats;
            cbxProperty.ItemsSource = FormatConditionDialogHelper.CreatePropertyEnumCollection(mEntityPropertyDescriptors);
            ((IControlBinding)cbxProperty).IsDataBindingInitialized = true;
            cbxProperty.SelectionChanged += CbxProperty_SelectionChanged;
            InitComboBoxWithEnum(cbxNumericOperator);
            EnumCollection<ComboItem> propertyDecEvalList = FormatConditionDialogHelper.CreatePropertyEnumCollection(mEntityPropertyDescriptors);
            // A blank row with Value -1 lets the user choose no target property; it is selected by
            // default just below.
            propertyDecEvalList.Insert(0, new ComboItem() { Value = -1, Text = " " });
            cbxTargetProperty.ItemsSource = propertyDecEvalList;
            cbxTargetProperty.DataValue = -1;
            ((IControlBinding)cbxTargetProperty).IsDataBindingInitialized = true;
            // No property is selected yet at this point, so this call only collapses the operator
            // combo and the value editors.
            DefineOperatorAndValueControl();
            EnumCollection<ComboItem> formatInfoList = WpfUtility.GetFormatInfoList();
            // Standard, with Value -1, stands for no specific format and is the default selection.
            formatInfoList.Insert(0, new ComboItem() { Text = "Standard", Value = -1 });
            cbxFormatInfo.ItemsSource = formatInfoList;
            cbxFormatInfo.DataValue = -1;
            ((IControlBinding)cbxFormatInfo).IsDataBindingInitialized = true;
            ((IControlBinding)txtSymbol).IsDataBindingInitialized = true;
            ((IControlBinding)intNumberOfDecimal).IsDataBindingInitialized = true;
            ((IControlBinding)decValue).IsDataBindingInitialized = true;
            ((IControlBinding)dblValue).IsDataBindingInitialized = true;
            ((IControlBinding)decOtherValue).IsDataBindingInitialized = true;
            ((IControlBinding)dblOtherValue).IsDataBindingInitialized = true;

            // With no condition the controls keep the defaults set above.
            if (condition != null)
            {
                InitUI(condition);
            }
        }

        /// <summary>
        /// Builds the item list from the enum named in the combo's EnumName, then clears that name
        /// and assigns the list directly; it also wires the operator handler that shows or hides
        /// the second value editor.
        /// </summary>
        private void InitComboBoxWithEnum(ESComboBox cbx)
        {
            EnumCollection<ComboItem> list = new EnumCollection<ComboItem>();
            var entries = EnumHelper.GetEnums(cbx.EnumName);
            foreach (var item in entries)
            {
                list.Add(new ComboItem() {Value = item.Value, Text = item.Text});
            }
            cbx.EnumName = "";
            cbx.ItemsSource = list;
            cbx.SelectionChanged += ComboBoxOperator_SelectionChanged;
            ((IControlBinding)cbx).IsDataBindingInitialized = true;
        }

        private void InitUI(UserFormatCondition condition)
        {
            // Saved conditions are matched by property text; if no filtered descriptor has that
            // name, nothing is selected and the values are not restored. Selecting the item fires
            // CbxProperty_SelectionChanged, which shows the editor for its type.
            ComboItem item = (cbxProperty.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault((a) => { return a.Text == condition.Property; });
            if (item != null)
            {
                cbxProperty.SelectedItem = item;
                switch (mEntityPropertyDescriptors[item.Value].PropertyType.Name.ToLower())
                {
                    case "decimal":
                        // Values are stored by GetValue as invariant F8 strings, so parsing with
                        // the invariant culture reads them back, e.g. "12.50000000" parses to the
                        // value 12.5.
                        decValue.DataValue = decimal.Parse(condition.Value, CultureInfo.InvariantCulture);
                        // An empty or null OtherValue leaves the second editor at its current
                        // value instead of failing to parse.
                        if (!String.IsNullOrEmpty(condition.OtherValue))
                        {
                            decOtherValue.DataValue = decimal.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "double":
                        dblValue.DataValue = double.Parse(condition.Value, CultureInfo.InvariantCulture);
                        if (!String.IsNullOrEmpty(condition.OtherValue))
                        {
                            dblOtherValue.DataValue = double.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }
            // A null TargetProperty matches no item, since the blank row's text is a space, so the
            // blank default set in Init stays selected.
            item = (cbxTargetProperty.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault((a) => { return a.Text == condition.TargetProperty; });
            if (item != null)
            {
                cbxTargetProperty.SelectedItem = item;
            }
            // Likewise, a FormatInfo with no matching entry leaves Standard selected.
            item = (cbxFormatInfo.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.FormatInfo);
            if (item != null)
            {
                cbxFormatInfo.SelectedItem = item;
            }
            txtSymbol.DataValue = condition.Symbol;
            intNumberOfDecimal.DataValue = condition.NumberOfDecimal;
            // The operator is restored last, after the property, because its selection handler
            // looks up the selected property's type to decide whether to show the second value
            // editor.
            item = (cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault((a) => { return a.Value == (int)condition.Operator; });
            if (item != null)
            {
                cbxNumericOperator.SelectedItem = item;
            }
        }

        /// <summary>
        /// Shows the second value editor matching the property's type only when the operator is
        /// Between and a property is selected; in every other case both second editors are
        /// collapsed. For Between on a type other than decimal or double, the method returns
        /// without changing their visibility.
        /// </summary>
        private void ComboBoxOperator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboItem cbxOperatorCurrentItem = cbxNumericOperator.SelectedItem as ComboItem;
            if (cbxOperatorCurrentItem != null)
            {
                ComboItem cbxPropertyCurrentItem = cbxProperty.SelectedItem as ComboItem;
                if (cbxPropertyCurrentItem != null)
                {
                    if (cbxOperatorCurrentItem.Value == (int)Operator.Between)
                    {
                        switch (mEntityPropertyDescriptors[cbxPropertyCurrentItem.Value].PropertyType.Name.ToLower())
                        {
                            case "decimal":
                                decOtherValue.Visibility = Visibility.Visible;
                                break;
                            case "double":
                                dblOtherValue.Visibility = Visibility.Visible;
                                break;
                            default:
                                break;
                        }
                        return;
                    }
                }
            }
            decOtherValue.Visibility = Visibility.Collapsed;
            dblOtherValue.Visibility = Visibility.Collapsed;
        }

        private void CbxProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each property change re-decides which value editor and whether the operator combo
            // are visible.
            DefineOperatorAndValueControl();
        }

        /// <summary>
        /// Serialises the first comparison value with format F8 and the invariant culture, so the
        /// string always has eight decimals and a dot separator, e.g. 3.14159 becomes "3.14159000".
        /// Returns null with no property selected and throws for types other than decimal and
        /// double.
        /// </summary>
        private string GetValue()
        {
            ComboItem cbxPropertyCurrentItem = cbxProperty.SelectedItem as ComboItem;
            if (cbxPropertyCurrentItem != null)
            {
                PropertyDescriptor propertyDescriptor = mEntityPropertyDescriptors[cbxPropertyCurrentItem.Value];
                switch (propertyDescriptor.PropertyType.Name.ToLower())
                {
                    case "decimal":
                        return decValue.DataDecimal.ToString("F8", CultureInfo.InvariantCulture);
                    case "double":
                        return dblValue.DataDouble.ToString("F8", CultureInfo.InvariantCulture);
                    default:
                        throw new Exception(String.Format("Tipo di dato {0} non attenso", propertyDescriptor.PropertyType.Name));
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetValue but reads the second editor; a value is written even when that
        /// editor is collapsed, that is for operators other than Between.
        /// </summary>
        private string GetOtherValue()
        {
            ComboItem cbxPropertyCurrentItem = cbxProperty.SelectedItem as ComboItem;
            if (cbxPropertyCurrentItem != null)
            {
                PropertyDescriptor propertyDescriptor = mEntityPropertyDescriptors[cbxPropertyCurrentItem.Value];
                switch (propertyDescriptor.PropertyType.Name.ToLower())
                {
                    case "decimal":
                        return decOtherValue.DataDecimal.ToString("F8", CultureInfo.InvariantCulture);
                    case "double":
                        return dblOtherValue.DataDouble.ToString("F8", CultureInfo.InvariantCulture);
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non attenso", propertyDescriptor.PropertyType.Name));
                }
            }
            return null;
        }

        /// <summary>
        /// The operator is read only for decimal and double properties; with no property selected,
        /// 0 converted to Operator is returned.
        /// </summary>
        private Operator GetOperator()
        {
            ComboItem cbxPropertyCurrentItem = cbxProperty.SelectedItem as ComboItem;
            if (cbxPropertyCurrentItem != null)
            {
                PropertyDescriptor propertyDescriptor = mEntityPropertyDescriptors[cbxPropertyCurrentItem.Value];
                switch (propertyDescriptor.PropertyType.Name.ToLower())
                {
                    case "decimal":
                    case "double":
                        return (Operator)cbxNumericOperator.DataValue;
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non atteso", propertyDescriptor.PropertyType.Name));
                }
            }
            return 0;
        }

        /// <summary>
        /// Integer types and enums (mapped to int32) get only the operator combo, decimal and
        /// double get the operator combo plus their own value editor, and any other type throws.
        /// The second value editors are not touched here.
        /// </summary>
        private void DefineOperatorAndValueControl()
        {
            // Nascondo tutti i controlli
            cbxNumericOperator.Visibility = Visibility.Collapsed;
            decValue.Visibility = Visibility.Collapsed;
            dblValue.Visibility = Visibility.Collapsed;

            ComboItem cbxPropertyCurrentItem = cbxProperty.SelectedItem as ComboItem;
            if (cbxPropertyCurrentItem != null)
            {
                PropertyDescriptor propertyDescriptor = mEntityPropertyDescriptors[cbxPropertyCurrentItem.Value];
                string propertyType = propertyDescriptor.PropertyType.Name.ToLower();
                if (propertyDescriptor.PropertyType.IsEnum) { propertyType = "int32"; }
                switch (propertyType)
                {
                    case "int16":
                    case "int32":
                    case "int64":
                        cbxNumericOperator.Visibility = Visibility.Visible;
                        break;
                    case "decimal":
                        decValue.Visibility = Visibility.Visible;
                        // A format registered for this property is applied only if its name
                        // differs from the editor's current one, so the same format is not
                        // reapplied on every selection change.
                        var numericFormats = mNumericFormats.FirstOrDefault(a => a.Property.ToLower() == propertyDescriptor.Name.ToLower());
                        if (numericFormats != null)
                        {
                            if (numericFormats.FormatInfo.Name != decValue.FormatInfoName)
                            {
                                decValue.FormatInfoName = numericFormats.FormatInfo.Name;
                                // The FormatInfo setter is non-public, so it is invoked by
                                // reflection; if GetMethod finds no such method it returns null
                                // and the Invoke call throws.
                                var mi = decValue.GetType().GetMethod("set_FormatInfo", BindingFlags.Instance | BindingFlags.NonPublic);
                                mi.Invoke(decValue, new object[] { numericFormats.FormatInfo });
                            }
                        }
                        cbxNumericOperator.Visibility = Visibility.Visible;
                        break;
                    case "double":
                        dblValue.Visibility = Visibility.Visible;
                        var numericFormat = mNumericFormats.FirstOrDefault(a => a.Property.ToLower() == propertyDescriptor.Name.ToLower());
                        if (numericFormat != null)
                        {
                            if (numericFormat.FormatInfo.Name != dblValue.FormatInfoName)
                            {
                                dblValue.FormatInfoName = numericFormat.FormatInfo.Name;
                                // Same reflective update as for the decimal editor, applied to the
                                // double editor.
                                var mi = dblValue.GetType().GetMethod("set_FormatInfo", BindingFlags.Instance | BindingFlags.NonPublic);
                                mi.Invoke(dblValue, new object[] { numericFormat.FormatInfo });
                            }
                        }
                        cbxNumericOperator.Visibility = Visibility.Visible;
                        break;
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non atteso", propertyDescriptor.PropertyType.Name));
                }
            }
        }

        #region IDialogControl
        /// <summary>
        /// Receives the OK or Cancel outcome through ChildResult, so it must be set before either
        /// button is clicked.
        /// </summary>
        public IResult ParentContainer { get; set; }
        /// <summary>
        /// A new caption item is created on every read.
        /// </summary>
        public TextItem Caption { get { return new TextItem("Formattazione decimali su valore", -1); } }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Drops the data lists, detaches each handler this control wired, then strips remaining
        /// handlers and bindings from the visual tree; disposedValue makes further calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mNumericFormats = null;
                    mEntityPropertyDescriptors = null;
                    Loaded -= AddDecimalWithValueFormatCondition_Loaded;
                    BtnOk.Click -= BtnOk_Click;
                    BtnCancel.Click -= BtnCancel_Click;
                    cbxNumericOperator.SelectionChanged -= ComboBoxOperator_SelectionChanged;
                    cbxProperty.SelectionChanged -= CbxProperty_SelectionChanged;
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    BindingOperations.ClearAllBindings(this);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
