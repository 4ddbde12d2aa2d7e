/*
 * Dialog body for building or editing one value-based formatting condition: an entity property, an
 * operator, one or two comparison values, cell or whole row, an optional target property, a font
 * weight and foreground and background colours. The host must call Init with the property
 * descriptors, an optional existing condition and per-property numeric formats before the user
 * works with it; Init fills every combo, hooks the selection handlers and restores an existing
 * condition. Picking a property shows the operator combo and value editor for its CLR type.
 * Picking Between shows a second value editor. OK turns the selections into invariant text in
 * Result and reports to ParentContainer.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    using Pellarex.EstroAF.Core;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for AddGraphicWithValueFormatCondition.xaml
    /// </summary>
    public partial class AddGraphicWithValueFormatCondition : UserControl, IDisposable, IDialogControl
    {
        /// <summary>
        /// Descriptors of the entity's properties; the Value of each property combo item is used as
        /// an index into this list, so the list and the combo items built from it must stay in the
        /// same order.
        /// </summary>
        private List<PropertyDescriptor> mEntityPropertyDescriptors;
        /// <summary>
        /// Per-property numeric formats, matched by case-insensitive property name when a decimal
        /// or double property is chosen; must be non-null once such a property can be selected.
        /// </summary>
        private List<NumericFormats> mNumericFormats;
        /// <summary>
        /// Set by the first Dispose(true) call so later calls do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Only builds the XAML tree; the control is not usable until Init has supplied descriptors
        /// and formats.
        /// </summary>
        public AddGraphicWithValueFormatCondition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigned only when OK passes validation and the '%' check; stays null after Cancel or a
        /// rejected OK.
        /// </summary>
        public AddGraphicWithValueFormatConditionResult Result { get; private set; }

        /// <summary>
        /// Handlers are attached only outside design mode, so the designer never runs dialog logic
        /// that depends on Init having been called.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (WpfUtility.IsDesignMode(this) == false)
            {
                BtnOk.Click += BtnOk_Click;
                BtnCancel.Click += BtnCancel_Click;
                this.Loaded += AddGraphicWithValueFormatCondition_Loaded;
            }
        }

        /// <summary>
        /// The handler removes itself first, so focus goes to the property combo only on the first
        /// load, not each time the control is reloaded into a visual tree.
        /// </summary>
        private void AddGraphicWithValueFormatCondition_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= AddGraphicWithValueFormatCondition_Loaded;

            cbxProperty.Focus();
        }

        /// <summary>
        /// Reports a negative outcome to the host and leaves Result untouched.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ParentContainer.ChildResult = false;
        }

        /// <summary>
        /// Without a property or a font weight the click is ignored silently; GetResult casts both
        /// selections, so it needs them set.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (cbxProperty.SelectedItem == null || cbxFont.SelectedItem == null)
                return;
            // Validation finishes through the callback, and the result is only built and reported
            // when it passes.
            WindowUtility.ValidateCurrentControl(this, delegate (bool validated)
            {
                if (validated)
                {
                    AddGraphicWithValueFormatConditionResult result = GetResult();

                    // With the Like operator the value may not contain '%'; the message goes onto
                    // the text editor and the dialog stays open with Result unchanged.
                    if (result.Operator == Operator.Like && result.Value.Contains("%"))
                    {
                        this.txtValue.ErrorMessage = new TextItem("Carattere '%' non consentito").Text;
                        return;
                    }

                    this.Result = result;
                    ParentContainer.ChildResult = true;
                }
            });
        }

        /// <summary>
        /// Reads every editor into a new result. Property and font weight are stored by display
        /// text. WholeRow is true only for the "Riga" item (Value 1). The blank target item with
        /// Value -1 becomes a null TargetProperty. Foreground and background take the combos'
        /// DataValue cast to FormatColorsEnum. The cbxApplyTo and cbxTargetProperty casts rely on
        /// Init having selected an item in each.
        /// </summary>
        private AddGraphicWithValueFormatConditionResult GetResult()
        {
            return new AddGraphicWithValueFormatConditionResult()
            {
                Property = ((ComboItem)cbxProperty.SelectedItem).Text,
                Operator = GetOperator(),
                Value = GetValue(),
                OtherValue = GetOtherValue(),
                WholeRow = ((ComboItem)cbxApplyTo.SelectedItem).Value == 1,
                TargetProperty = ((ComboItem)cbxTargetProperty.SelectedItem).Value == -1 ? null : ((ComboItem)cbxTargetProperty.SelectedItem).Text,
                FontWeight = ((ComboItem)cbxFont.SelectedItem).Text,
                Foreground = (FormatColorsEnum)this.cbxForeground.DataValue,
                Background = (FormatColorsEnum)this.cbxBackground.DataValue
            };
        }

        /// <summary>
        /// Replaces an operator combo's enum-driven items with a ComboItem list. It reads EnumName,
        /// copies each entry's Value and Text, then clears EnumName. A second call on the same
        /// combo would therefore no longer see the enum name, so each operator combo is passed in
        /// once. The shared handler is attached here, so every operator combo reacts to Between the
        /// same way.
        /// </summary>
        private void InitComboBoxWithEnum(ESComboBox cbx)
        {
            EnumCollection<ComboItem> items = new EnumCollection<ComboItem>();
            foreach (EnumEntry entry in EnumHelper.GetEnums(cbx.EnumName))
            {
                items.Add(new ComboItem() { Value = entry.Value, Text = entry.Text });
            }
            cbx.EnumName = string.Empty;
            cbx.ItemsSource = items;
            cbx.SelectionChanged += ComboBoxOperator_SelectionChanged;
            ((IControlBinding)cbx).IsDataBindingInitialized = true;
        }

        /// <summary>
        /// Must run before the user can pick anything. The handlers and the helpers below read
        /// mEntityPropertyDescriptors and mNumericFormats, which are set here first. The property
        /// combo's handler is attached before the other combos are filled, and InitUI runs last,
        /// once every ItemsSource exists.
        /// </summary>
        internal void Init(List<PropertyDescriptor> entityPropertyDescriptors, UserFormatCondition condition, List<NumericFormats> numericFormats)
        {
            this.mEntityPropertyDescriptors = entityPropertyDescriptors;
            this.mNumericFormats = numericFormats;

            this.cbxProperty.ItemsSource = FormatConditionDialogHelper.CreatePropertyEnumCollection(mEntityPropertyDescriptors);
            ((IControlBinding)this.cbxProperty).IsDataBindingInitialized = true;
            this.cbxProperty.SelectionChanged += CbxProperty_SelectionChanged;

            InitComboBoxWithEnum(this.cbxStringOperator);
            InitComboBoxWithEnum(this.cbxNumericOperator);
            InitComboBoxWithEnum(this.cbxDateOperator);
            InitComboBoxWithEnum(this.cbxBoolOperator);

            // The target-property list is a fresh copy of the property list with a blank " " item
            // at index 0 holding Value -1. Setting DataValue to -1 selects that blank item, which
            // GetResult turns into a null target.
            EnumCollection<ComboItem> propertyCollection = FormatConditionDialogHelper.CreatePropertyEnumCollection(mEntityPropertyDescriptors);
            propertyCollection.Insert(0, new ComboItem() { Value = -1, Text = " " });
            this.cbxTargetProperty.ItemsSource = propertyCollection;
            this.cbxTargetProperty.DataValue = -1;
            ((IControlBinding)this.cbxTargetProperty).IsDataBindingInitialized = true;

            // Nothing in the property combo has been chosen here unless the combo picks an item by
            // itself, so in that case this collapses every operator combo and main value editor.
            DefineOperatorAndValueControl();

            EnumCollection<ComboItem> itemCollection = new EnumCollection<ComboItem>()
            {
                new ComboItem() { Value = 0, Text = "Cella" },
                new ComboItem() { Value = 1, Text = "Riga" }
            };

            this.cbxApplyTo.ItemsSource = itemCollection;
            // The handler is attached before "Riga" is selected, so it fires immediately: Value 1
            // is not 0, so the target-property combo starts disabled.
            this.cbxApplyTo.SelectionChanged += CbxApplyTo_SelectionChanged;
            this.cbxApplyTo.SelectedItem = itemCollection[1];

            this.cbxFont.ItemsSource = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FontWeightFormatCondition));
            ((IControlBinding)this.cbxFont).IsDataBindingInitialized = true;

            // The foreground and background lists come from the same enum and are sorted through
            // ColorNameConverter. The first item after sorting is selected as the default.
            ColorNameConverter converter = new ColorNameConverter();
            EnumCollection<ComboItem> foregroundCollection = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            foregroundCollection = converter.SortCollection(foregroundCollection);
            this.cbxForeground.ItemsSource = foregroundCollection;
            this.cbxForeground.SelectedItem = foregroundCollection[0];
            ((IControlBinding)this.cbxForeground).IsDataBindingInitialized = true;

            EnumCollection<ComboItem> backgroundCollection = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            backgroundCollection = converter.SortCollection(backgroundCollection);
            this.cbxBackground.ItemsSource = backgroundCollection;
            this.cbxBackground.SelectedItem = backgroundCollection[0];
            ((IControlBinding)this.cbxBackground).IsDataBindingInitialized = true;

            ((IControlBinding)this.txtValue).IsDataBindingInitialized = true;
            ((IControlBinding)this.dtValue).IsDataBindingInitialized = true;
            ((IControlBinding)this.intValue).IsDataBindingInitialized = true;
            ((IControlBinding)this.decValue).IsDataBindingInitialized = true;
            ((IControlBinding)this.dblValue).IsDataBindingInitialized = true;
            ((IControlBinding)this.cbxValue).IsDataBindingInitialized = true;

            // A null condition means a new condition, so the controls keep the defaults set above.
            if (condition != null)
            {
                InitUI(condition);
            }
        }

        /// <summary>
        /// A target property only makes sense for a single cell: Value 0 ("Cella") enables the
        /// combo and Value 1 ("Riga") disables it. The selected target is not cleared when the
        /// combo is disabled.
        /// </summary>
        private void CbxApplyTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.cbxTargetProperty.IsEnabled = ((ComboItem)cbxApplyTo.SelectedItem).Value == 0;
        }

        /// <summary>
        /// Restores a saved condition into the editors. Selecting the property triggers
        /// CbxProperty_SelectionChanged, which shows the editors for that type. Values are then
        /// parsed back from the text GetValue and GetOtherValue produce, and the operator is
        /// selected by matching (int)condition.Operator against the item Values. An empty
        /// OtherValue leaves the second editor as it is. If the property name is not in the list,
        /// only the target, scope, font and colours are restored.
        /// </summary>
        private void InitUI(UserFormatCondition condition)
        {
            ComboItem foundItem = (this.cbxProperty.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.Property);
            if (foundItem != null)
            {
                this.cbxProperty.SelectedItem = foundItem;
                // foundItem.Value is the descriptor index; this only works while the combo was
                // built from the same descriptor list.
                PropertyDescriptor pDescr = this.mEntityPropertyDescriptors[foundItem.Value];
                // This is true when the property type's direct base type is Enum, that is, for
                // enum properties. Their stored values are parsed as Int16 into the integer
                // editor, and the numeric operator combo is used.
                if (typeof(Enum).IsAssignableFrom(pDescr.PropertyType.BaseType))
                {
                    this.intValue.DataValue = short.Parse(condition.Value, CultureInfo.InvariantCulture);
                    if (string.IsNullOrEmpty(condition.OtherValue) == false)
                        this.intOtherValue.DataValue = short.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                    this.cbxNumericOperator.Visibility = Visibility.Visible;
                    foundItem = (this.cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                    if (foundItem != null)
                        this.cbxNumericOperator.SelectedItem = foundItem;
                }
                else
                {
                    // Type names are lower-cased, so "Int32" matches "int32". A type not listed in
                    // the switch restores no value or operator.
                    switch (pDescr.PropertyType.Name.ToLower())
                    {
                        case "string":
                            this.txtValue.DataValue = condition.Value;
                            this.txtOtherValue.DataValue = condition.OtherValue;
                            this.cbxStringOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxStringOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxStringOperator.SelectedItem = foundItem;
                            break;
                        case "datetime":
                            // Dates are stored as eight digits in year, month, day order and
                            // parsed with that exact pattern; any other text makes ParseExact
                            // throw.
                            this.dtValue.DataValue = DateTime.ParseExact(condition.Value, "yyyyMMdd", CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.dtOtherValue.DataValue = DateTime.ParseExact(condition.OtherValue, "yyyyMMdd", CultureInfo.InvariantCulture);
                            this.cbxDateOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxDateOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxDateOperator.SelectedItem = foundItem;
                            break;
                        case "int16":
                            this.intValue.DataValue = short.Parse(condition.Value, CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.intOtherValue.DataValue = short.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                            this.cbxNumericOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxNumericOperator.SelectedItem = foundItem;
                            break;
                        case "int32":
                            this.intValue.DataValue = int.Parse(condition.Value, CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.intOtherValue.DataValue = int.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                            this.cbxNumericOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxNumericOperator.SelectedItem = foundItem;
                            break;
                        case "int64":
                            this.intValue.DataValue = long.Parse(condition.Value, CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.intOtherValue.DataValue = long.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                            this.cbxNumericOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxNumericOperator.SelectedItem = foundItem;
                            break;
                        case "decimal":
                            // Decimal and double values are parsed with the invariant culture,
                            // matching the "F8" invariant text written by GetValue, so a stored
                            // "12.50000000" reads back as 12.5 in any UI culture.
                            this.decValue.DataValue = decimal.Parse(condition.Value, CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.decOtherValue.DataValue = decimal.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                            this.cbxNumericOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxNumericOperator.SelectedItem = foundItem;
                            break;
                        case "double":
                            this.dblValue.DataValue = double.Parse(condition.Value, CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.dblOtherValue.DataValue = double.Parse(condition.OtherValue, CultureInfo.InvariantCulture);
                            this.cbxNumericOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxNumericOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxNumericOperator.SelectedItem = foundItem;
                            break;
                        case "boolean":
                            // Booleans are stored as "1" or "0"; any text other than "1" restores
                            // false.
                            this.cbxValue.DataValue = condition.Value == "1";
                            if (string.IsNullOrEmpty(condition.OtherValue) == false)
                                this.cbxOtherValue.DataValue = condition.OtherValue == "1";
                            this.cbxBoolOperator.Visibility = Visibility.Visible;
                            foundItem = (this.cbxBoolOperator.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Value == (int)condition.Operator);
                            if (foundItem != null)
                                this.cbxBoolOperator.SelectedItem = foundItem;
                            break;
                    }
                }
            }

            // The target is matched by display text; a null TargetProperty matches no item, so the
            // blank item chosen in Init stays selected.
            foundItem = (this.cbxTargetProperty.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.TargetProperty);
            if (foundItem != null)
                this.cbxTargetProperty.SelectedItem = foundItem;

            // Setting DataValue fires CbxApplyTo_SelectionChanged, so the target combo's enabled
            // state follows the restored scope.
            this.cbxApplyTo.DataValue = condition.WholeRow ? 1 : 0;

            foundItem = (this.cbxFont.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.FontWeight);
            if (foundItem != null)
                this.cbxFont.SelectedItem = foundItem;

            this.cbxForeground.DataValue = (int)condition.ForegroundColor;
            this.cbxBackground.DataValue = (int)condition.BackgroundColor;
        }

        /// <summary>
        /// Shared by all four operator combos. GetOperator reads the combo that matches the
        /// selected property's type, not the sender, so a change in a hidden combo is judged by the
        /// visible one. With Between, only the second editor for that type is shown. Any other
        /// operator, or no property, collapses all six second-value editors.
        /// </summary>
        private void ComboBoxOperator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboItem item = this.cbxProperty.SelectedItem as ComboItem;
            if (item != null && this.GetOperator() == Operator.Between)
            {
                PropertyDescriptor pDescr = this.mEntityPropertyDescriptors[item.Value];
                // Int16, Int32 and Int64 share the integer editor, so the three cases fall through
                // to one branch.
                switch (pDescr.PropertyType.Name.ToLower())
                {
                    case "string":
                        this.txtOtherValue.Visibility = Visibility.Visible;
                        break;
                    case "datetime":
                        this.dtOtherValue.Visibility = Visibility.Visible;
                        break;
                    case "int16":
                    case "int32":
                    case "int64":
                        this.intOtherValue.Visibility = Visibility.Visible;
                        break;
                    case "decimal":
                        this.decOtherValue.Visibility = Visibility.Visible;
                        break;
                    case "double":
                        this.dblOtherValue.Visibility = Visibility.Visible;
                        break;
                    case "boolean":
                        this.cbxOtherValue.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                this.txtOtherValue.Visibility = Visibility.Collapsed;
                this.dtOtherValue.Visibility = Visibility.Collapsed;
                this.intOtherValue.Visibility = Visibility.Collapsed;
                this.decOtherValue.Visibility = Visibility.Collapsed;
                this.dblOtherValue.Visibility = Visibility.Collapsed;
                this.cbxOtherValue.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A new property needs a different operator combo and value editor, so the layout is
        /// rebuilt on every selection change.
        /// </summary>
        private void CbxProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DefineOperatorAndValueControl();
        }

        /// <summary>
        /// Turns the visible value editor into storage text, using the same type switch as
        /// GetOperator. Enums count as int32. Dates become eight-digit year-month-day text. Decimal
        /// and double use "F8" in the invariant culture, so 12.5 becomes "12.50000000". Booleans
        /// become "1" or "0". An unlisted type throws, and no selected property gives null.
        /// </summary>
        private string GetValue()
        {
            ComboItem item = this.cbxProperty.SelectedItem as ComboItem;
            if (item != null)
            {
                PropertyDescriptor pDescr = this.mEntityPropertyDescriptors[item.Value];
                string propType = pDescr.PropertyType.Name.ToLower();
                if (pDescr.PropertyType.IsEnum)
                    propType = "int32";

                switch (propType)
                {
                    case "string":
                        return this.txtValue.DataValue;
                    case "datetime":
                        return this.dtValue.DateTimeValue.ToString("yyyyMMdd");
                    case "int16":
                    case "int32":
                    case "int64":
                        return this.intValue.DataValue.ToString();
                    case "decimal":
                        return this.decValue.DataDecimal.ToString("F8", CultureInfo.InvariantCulture);
                    case "double":
                        return this.dblValue.DataDouble.ToString("F8", CultureInfo.InvariantCulture);
                    case "boolean":
                        return this.cbxValue.DataValue ? "1" : "0";
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non attenso", pDescr.PropertyType.Name));
                }
            }
            return null;
        }

        /// <summary>
        /// Same mapping as GetValue, but for the second editor. It is read even when the operator
        /// is not Between. An unset second date, as judged by DBHelper.IsNullDate, gives null.
        /// Every other type returns the editor's text.
        /// </summary>
        private string GetOtherValue()
        {
            ComboItem item = this.cbxProperty.SelectedItem as ComboItem;
            if (item != null)
            {
                PropertyDescriptor pDescr = this.mEntityPropertyDescriptors[item.Value];
                string propType = pDescr.PropertyType.Name.ToLower();
                if (pDescr.PropertyType.IsEnum)
                    propType = "int32";

                switch (propType)
                {
                    case "string":
                        return this.txtOtherValue.DataValue;
                    case "datetime":
                        if (DBHelper.IsNullDate(this.dtOtherValue.DateTimeValue))
                            return null;
                        else
                            return this.dtOtherValue.DateTimeValue.ToString("yyyyMMdd");
                    case "int16":
                    case "int32":
                    case "int64":
                        return this.intOtherValue.DataValue.ToString();
                    case "decimal":
                        return this.decOtherValue.DataDecimal.ToString("F8", CultureInfo.InvariantCulture);
                    case "double":
                        return this.dblOtherValue.DataDouble.ToString("F8", CultureInfo.InvariantCulture);
                    case "boolean":
                        return this.cbxOtherValue.DataValue ? "1" : "0";
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non attenso", pDescr.PropertyType.Name));
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the operator combo for the property's type and casts its DataValue to Operator;
        /// the combo item Values are the Operator values. Enums, integers, decimals and doubles
        /// share the numeric combo. With no property it returns Operator.Equal, so
        /// ComboBoxOperator_SelectionChanged falls into its collapse branch.
        /// </summary>
        private Operator GetOperator()
        {
            ComboItem item = this.cbxProperty.SelectedItem as ComboItem;
            if (item != null)
            {
                PropertyDescriptor pDescr = this.mEntityPropertyDescriptors[item.Value];
                string propType = pDescr.PropertyType.Name.ToLower();
                if (pDescr.PropertyType.IsEnum)
                    propType = "int32";

                switch (propType)
                {
                    case "string":
                        return (Operator)this.cbxStringOperator.DataValue;
                    case "datetime":
                        return (Operator)this.cbxDateOperator.DataValue;
                    case "int16":
                    case "int32":
                    case "int64":
                    case "decimal":
                    case "double":
                        return (Operator)this.cbxNumericOperator.DataValue;
                    case "boolean":
                        return (Operator)this.cbxBoolOperator.DataValue;
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non atteso", pDescr.PropertyType.Name));
                }
            }
            return Operator.Equal;
        }

        /// <summary>
        /// Resets the layout for the current property: all four operator combos and six main value
        /// editors are collapsed, then only the pair for the property's type is shown. The
        /// second-value editors are left to ComboBoxOperator_SelectionChanged. An unlisted type
        /// throws from inside the selection handler.
        /// </summary>
        private void DefineOperatorAndValueControl()
        {
            //nascondo tutti i controlli dati e operatore
            this.cbxStringOperator.Visibility = Visibility.Collapsed;
            this.cbxNumericOperator.Visibility = Visibility.Collapsed;
            this.cbxDateOperator.Visibility = Visibility.Collapsed;
            this.cbxBoolOperator.Visibility = Visibility.Collapsed;

            this.txtValue.Visibility = Visibility.Collapsed;
            this.dtValue.Visibility = Visibility.Collapsed;
            this.intValue.Visibility = Visibility.Collapsed;
            this.decValue.Visibility = Visibility.Collapsed;
            this.dblValue.Visibility = Visibility.Collapsed;
            this.cbxValue.Visibility = Visibility.Collapsed;

            //Abilito i controlli in base alla selezione
            ComboItem item = this.cbxProperty.SelectedItem as ComboItem;
            if (item != null)
            {
                PropertyDescriptor pDescr = this.mEntityPropertyDescriptors[item.Value];
                string propType = pDescr.PropertyType.Name.ToLower();
                if (pDescr.PropertyType.IsEnum)
                    propType = "int32";

                switch (propType)
                {
                    case "string":
                        this.txtValue.Visibility = Visibility.Visible;
                        this.cbxStringOperator.Visibility = Visibility.Visible;
                        break;
                    case "datetime":
                        this.dtValue.Visibility = Visibility.Visible;
                        this.cbxDateOperator.Visibility = Visibility.Visible;
                        break;
                    case "int16":
                    case "int32":
                    case "int64":
                        this.intValue.Visibility = Visibility.Visible;
                        this.cbxNumericOperator.Visibility = Visibility.Visible;
                        break;
                    case "decimal":
                        this.decValue.Visibility = Visibility.Visible;
                        // The property's numeric format is looked up by case-insensitive name. If
                        // none is found, the editor keeps its current format.
                        NumericFormats format = this.mNumericFormats.FirstOrDefault(a => a.Property.ToLower() == pDescr.Name.ToLower());
                        // The name comparison skips reapplying a format the editor already shows
                        // when the user switches among properties that share it.
                        if (format != null && format.FormatInfo.Name != this.decValue.FormatInfoName)
                        {
                            decValue.FormatInfoName = format.FormatInfo.Name;
                            // FormatInfo has no public setter, so its non-public setter is found
                            // and invoked through reflection with the format's FormatInfo.
                            decValue.GetType().GetMethod("set_FormatInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(decValue, new object[] { format.FormatInfo });
                        }
                        this.cbxNumericOperator.Visibility = Visibility.Visible;
                        break;
                    case "double":
                        this.dblValue.Visibility = Visibility.Visible;
                        NumericFormats numericFormat = this.mNumericFormats.FirstOrDefault(a => a.Property.ToLower() == pDescr.Name.ToLower());
                        if (numericFormat != null && numericFormat.FormatInfo.Name != this.dblValue.FormatInfoName)
                        {
                            dblValue.FormatInfoName = numericFormat.FormatInfo.Name;
                            // Same reflective call as for the decimal editor, applied to the
                            // double editor.
                            dblValue.GetType().GetMethod("set_FormatInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(dblValue, new object[] { numericFormat.FormatInfo });
                        }
                        this.cbxNumericOperator.Visibility = Visibility.Visible;
                        break;
                    case "boolean":
                        this.cbxValue.Visibility = Visibility.Visible;
                        this.cbxBoolOperator.Visibility = Visibility.Visible;
                        break;
                    default:
                        throw new Exception(string.Format("Tipo di dato {0} non atteso", pDescr.PropertyType.Name));
                }
            }
        }

        #region IDialogControl Members

        /// <summary>
        /// Set by the host before the dialog is used; OK and Cancel report their outcome through
        /// its ChildResult.
        /// </summary>
        public IResult ParentContainer { get; set; }

        /// <summary>
        /// Title shown by the host; a new TextItem is built on every read.
        /// </summary>
        public TextItem Caption
        {
            get { return new TextItem("Formattazione su valore"); }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// With disposing true, it drops the two lists and detaches every handler this class
        /// attached. It then clears the remaining visual-tree handlers and all bindings. The flag
        /// makes repeated calls do nothing, and the control should not be reused afterwards, since
        /// the handlers index a list that is now null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mNumericFormats = null;
                    mEntityPropertyDescriptors = null;

                    this.Loaded -= AddGraphicWithValueFormatCondition_Loaded;
                    BtnOk.Click -= BtnOk_Click;
                    BtnCancel.Click -= BtnCancel_Click;
                    this.cbxStringOperator.SelectionChanged -= ComboBoxOperator_SelectionChanged;
                    this.cbxNumericOperator.SelectionChanged -= ComboBoxOperator_SelectionChanged;
                    this.cbxDateOperator.SelectionChanged -= ComboBoxOperator_SelectionChanged;
                    this.cbxBoolOperator.SelectionChanged -= ComboBoxOperator_SelectionChanged;
                    this.cbxProperty.SelectionChanged -= CbxProperty_SelectionChanged;
                    this.cbxApplyTo.SelectionChanged -= CbxApplyTo_SelectionChanged;

                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    BindingOperations.ClearAllBindings(this);
                }

                disposedValue = true;
            }
        }

        // Questo codice viene aggiunto per implementare in modo corretto il criterio Disposable.
        public void Dispose()
        {
            // Runs the managed cleanup path once.
            this.Dispose(true);
        }

        #endregion
    }
}
