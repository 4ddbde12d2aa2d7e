/*
 * Hosts one quick-filter cell. From its AbstractDefinition it builds an editing control (text,
 * numeric, date, combo or tri-state box), places it in the template's PART_ContentPresenter, and
 * works out which operator families apply and which operator is the default. OnApplyTemplate
 * drives this setup, so Definition must be set before the template is applied. On focus, a
 * FilterBoxAdorner panel lets the user pick an operator, which comes back through ApplyOperator
 * and is mapped onto Operator, LikePattern and, for date shortcuts, Value and OtherValue. Checkbox
 * and combo changes ask the parent ListViewBase to start its filter timer, and FilterChanged
 * compares current values with the LastValue baseline.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// 快速查詢的Control
    /// </summary>
    public class FilterBox : Control, IFilterBox, IDisposable
    {
        /// <summary>
        /// Operator panel overlay, created lazily on first keyboard focus or by
        /// OpenFilterOperatorPanel and null until then, which is why most members test it for null
        /// before use.
        /// </summary>
        private FilterBoxAdorner mAdorner = null;

        private AbstractDefinition mDefinition = null;
        /// <summary>
        /// Backing value for ShowFilter; it alone decides whether the control is Visible or
        /// Collapsed.
        /// </summary>
        private bool mShowFilter = false;

        /// <summary>
        /// Current query operator. PrepareForExecution writes this field directly, bypassing the
        /// Operator setter, so the adorner panel is not pushed back the operator the user just
        /// chose there.
        /// </summary>
        private Operator mOperator = Operator.Equal;

        /// <summary>
        /// Template part that shows the editing control; it stays null if the applied template has
        /// no element named PART_ContentPresenter, and then the editing control is created but
        /// never displayed.
        /// </summary>
        private ContentPresenter mPartContentPresenter = null;

        /// <summary>
        /// Per-control baseline used by FilterChanged to ignore operator changes on an untouched
        /// control: null for text and numeric boxes and the checkbox, 0 for both combo kinds, and
        /// DBHelper.NullDateValue for the date box.
        /// </summary>
        private object mControlDefaultValue = null;


        /// <summary>
        /// Cache for ParentControl; cleared by Dispose.
        /// </summary>
        private ItemsControl mParentControl;

        static FilterBox()
        {
            // Points the default style key at FilterBox so the theme style for this type is used,
            // and that style supplies the template searched for PART_ContentPresenter.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterBox), new FrameworkPropertyMetadata(typeof(FilterBox)));
        }

        #region public property

        public AbstractDefinition Definition
        {
            get { return mDefinition; }
            set { mDefinition = value; }
        }

        public Control EditingControl { get; private set; }

        public bool IsReadOnly
        {
            get
            {
                // Reports false, and the setter does nothing, when there is no editing control or
                // it does not implement IControlBinding.
                return EditingControl is IControlBinding ? ((IControlBinding)EditingControl).IsBrowsing : false;
            }
            set
            {
                if (EditingControl is IControlBinding)
                {
                    ((IControlBinding)EditingControl).IsBrowsing = value;
                }
            }
        }

        public bool ShowFilter
        {
            get { return mShowFilter; }
            set
            {
                // Only a real change updates the visibility, so assigning the same value
                // repeatedly has no effect.
                if (mShowFilter != value)
                {
                    mShowFilter = value;
                    EnsureVisibility();
                }
            }
        }

        /// <summary>
        /// Baseline value that FilterChanged compares against; set from the new control's initial
        /// value, the combo sentinel or minimum item, or a matching external filter.
        /// </summary>
        internal object LastValue
        {
            get;
            set;
        }
        
        /// <summary>
        /// Second baseline for Between filters, compared with OtherValue in FilterChanged.
        /// </summary>
        internal object LastOtherValue
        {
            get;
            set;
        }

        public object Value
        {
            get
            {
                // Reads the dependency property the editing control names as its DataPropertyName,
                // so the filter value always lives in the control itself rather than in this
                // class.
                if (EditingControl != null && EditingControl is IControlBinding)
                {
                    return EditingControl.GetValue(((IControlBinding)EditingControl).DataPropertyName);
                }
                return null;
            }
            set
            {
                // The test uses reference inequality on object, so an equal number boxed anew
                // still counts as different and is written to the control.
                if (EditingControl != null && EditingControl is IControlBinding && value != Value)
                {
                    EditingControl.SetValue(((IControlBinding)EditingControl).DataPropertyName, value);
                }
            }
        }
        
        /// <summary>
        /// Upper bound of a Between filter; CreateEditingControl seeds it with the data type's
        /// default value, and an external Between filter or a date-range shortcut replaces it.
        /// </summary>
        public object OtherValue
        {
            get;
            set;
        }

        public Operator Operator
        {
            get { return mOperator; }
            set
            {
                // Mirrors the operator onto the open panel when one exists;
                // CreateFilterCriteriaPanel copies mOperator for a panel created later.
                mOperator = value;
                if (mAdorner != null)
                {
                    mAdorner.FilterPanel.Operator = ToFilterOperator(value);
                }
            }
        }

        /// <summary>
        /// Composite format for Like and NotLike: "{0}%" matches a prefix and "%{0}%" a substring,
        /// so a value "ab" becomes "ab%" or "%ab%".
        /// </summary>
        public string LikePattern
        {
            get;
            set;
        }
        internal FilterOperator FilterOperator
        {
            get
            {
                // Falls back to FilterOperator.None while no panel has been created.
                if (mAdorner != null && mAdorner.FilterPanel != null)
                {
                    return mAdorner.FilterPanel.Operator;
                }
                return FilterOperator.None;
            }
        }

        /// <summary>
        /// The five Is…Operator flags are only ever set to true in OnApplyTemplate and never reset,
        /// so more than one may be true at once; SetDefaultOperator resolves them in a fixed order.
        /// </summary>
        public bool IsNumericOperator
        {
            get;
            private set;
        }

        public bool IsDateOperator
        {
            get;
            private set;
        }

        public bool IsStringOperator
        {
            get;
            private set;
        }
        public bool IsComboOperator
        {
            get;
            private set;
        }
        public bool IsBooleanOperator
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Passed to FilterBoxAdorner when the panel is created, so setting it afterwards does not
        /// reach an existing panel.
        /// </summary>
        internal CancellationToken CancellationToken
        {
            get;
            set;
        }

        #region override

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The presenter is looked up first because CreateEditingControl, called below, places
            // the new control into it.
            mPartContentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            // In the designer only the presenter is located; no editing control or operator flags
            // are set up.
            if (WpfUtility.IsDesignMode(this))
            {
                return;
            }
            if (Definition != null)
            {
                CreateEditingControl();
                // An exact type test, so a subclass of ModalDefinition takes the general branch
                // below instead.
                if (Definition.GetType() == typeof(ModalDefinition))
                {
                    // Modal fields are numeric for Int, Decimal and Double edit types and are
                    // treated as strings for every other edit type.
                    switch (((ModalDefinition)Definition).EditType)
                    {
                        case DataType.Int:
                        case DataType.Decimal:
                        case DataType.Double:
                            IsNumericOperator = true;
                            break;
                        default:
                            IsStringOperator = true;
                            break;
                    }
                    
                }
                else
                {
                    // A definition can support several types, so several flags can end up true,
                    // for example numeric and string for a definition that accepts both int and
                    // string.
                    if (Definition.IsSupported(typeof(short)) ||
                        Definition.IsSupported(typeof(int)) ||
                        Definition.IsSupported(typeof(long)) ||
                        Definition.IsSupported(typeof(decimal)) ||
                        Definition.IsSupported(typeof(double))) 
                    {
                        // Combo definitions keep IsNumericOperator false even when they support
                        // numeric types, since they are filtered by item equality.
                        IsNumericOperator = Definition.GetType() != typeof(ComboDefinition) && Definition.GetType() != typeof(GraphicComboDefinition);
                    }
                    if (Definition.IsSupported(typeof(bool)) ||
                        Definition is SelectDefinition) 
                    {
                        IsBooleanOperator = true;
                    }
                    if (Definition is ComboDefinition || Definition is GraphicComboDefinition) 
                    {
                        IsComboOperator = true;
                    }
                    if (Definition is DateDefinition) 
                    {
                        IsDateOperator = true;
                    }
                    if (Definition.IsSupported(typeof(string))) 
                    {
                        IsStringOperator = true;
                    }
                }
                // Operator defaults depend on the flags just computed, and visibility is refreshed
                // because ShowFilter may have been set before the template existed.
                SetDefaultOperator();
                EnsureVisibility();
            }
        }

        #endregion

        private void EnsureVisibility()
        {
            Visibility = ShowFilter ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Each later flag overrides earlier ones: with numeric and string both set, the result is
        /// Like with "{0}%"; with combo set, Equal wins over everything before it.
        /// </summary>
        internal void SetDefaultOperator()
        {
            if (IsNumericOperator)
            {
                Operator = Operator.GreatEqual;
                // Exact type test: IntegerDefinition fields start with Equal while other numeric
                // definitions start with GreatEqual.
                if (Definition.GetType() == typeof(IntegerDefinition))
                {
                    Operator = Operator.Equal;
                }
            }
            if (IsBooleanOperator)
            {
                Operator = Operator.Equal;
            }
            if (IsDateOperator)
            {
                Operator = Operator.GreatEqual;
            }
            if (IsStringOperator)
            {
                Operator = Operator.Like;
                LikePattern = "{0}%";
            }
            if (IsComboOperator)
            {
                Operator = Operator.Equal;
            }
        }
        internal ItemsControl ParentControl
        {
            get
            {
                // Looked up lazily from the visual tree on first access; if no ItemsControl
                // ancestor is found, null is not cached and the lookup is repeated next time.
                if (mParentControl == null)
                {
                    mParentControl = this.GetVisualParent<ItemsControl>();
                }
                return mParentControl;
            }
        }

        internal void CreateEditingControl()
        {
            // The editing type is chosen in three steps: numeric definitions (subject to the
            // Definition.Type test against DateDefinition) use FilterTextbox, boolean and select
            // definitions use TristateCheckBox, and everything else asks the definition for its
            // own editing control type.
            Type lEditingType = null;
            if (Definition is AbstractNumericDefinition && Definition.Type != typeof(DateDefinition))
            {
                lEditingType = typeof(FilterTextbox);
            }
            else if (Definition is BooleanDefinition || Definition is SelectDefinition)
            {
                lEditingType = typeof(TristateCheckBox);
            }
            else
            {
                lEditingType = Definition.GetEditingControlType();
            }

            // The type must have a public parameterless constructor; in the ESModal and default
            // cases below this instance is discarded and replaced.
            var lBindingControl = (Control)Activator.CreateInstance(lEditingType);
            ComponentResourceKey lResourceKey = null;
            Style lStyle = null;

            // The switch matches on the simple type name, so a subclass of ESDate or ESComboBox
            // falls through to the default branch and becomes a plain ESText.
            switch (lEditingType.Name)
            {
                // Date
                case nameof(ESDate):
                    lResourceKey = WpfResources.ESDateSimpleStyle;
                    ESDate lDate = (ESDate)lBindingControl;
                    lDate.HostParent = ParentControl;
                    lDate.InsideFilterBar = true;
                    // The date box's empty value is DBHelper.NullDateValue rather than null, and
                    // FilterChanged treats it as the untouched state.
                    mControlDefaultValue = DBHelper.NullDateValue;
                    break;

                //Select
                case nameof(TristateCheckBox):
                    TristateCheckBox lCheckbox = (TristateCheckBox)lBindingControl;
                    lCheckbox.Padding = new Thickness(0, 1, 0, 2);
                    lCheckbox.ShowBorder = true;
                    lCheckbox.HostParent = ParentControl;
                    lCheckbox.InsideFilterBar = true;
                    mControlDefaultValue = null;
                    // Starts indeterminate, meaning no filter; each of the three state events
                    // restarts the parent's filter timer.
                    lCheckbox.IsChecked = null;
                    lCheckbox.Checked += CheckboxFilter_CheckedOrUncheckedOrIndeterminate;
                    lCheckbox.Unchecked += CheckboxFilter_CheckedOrUncheckedOrIndeterminate;
                    lCheckbox.Indeterminate += CheckboxFilter_CheckedOrUncheckedOrIndeterminate;
                    break;

                // Combobox
                case nameof(ESComboBox):
                    lResourceKey = WpfResources.ESComboBoxSimpleStyle;
                    ESComboBox lCombo = (ESComboBox)lBindingControl;
                    lCombo.HostParent = ParentControl;
                    lCombo.InsideFilterBar = true;
                    // Combos report property changes so that an open dropdown can take keyboard
                    // focus through ComboBoxControl_PropertyChanged.
                    lCombo.PropertyChanged += ComboBoxControl_PropertyChanged;
                    mControlDefaultValue = 0;
                    break;
                case nameof(ESGraphicComboBox):
                    lResourceKey = WpfResources.ESGraphicComboBoxSimpleStyle;
                    ESGraphicComboBox lGraphicCombo = (ESGraphicComboBox)lBindingControl;
                    lGraphicCombo.HostParent = ParentControl;
                    lGraphicCombo.InsideFilterBar = true;
                    lGraphicCombo.PropertyChanged += ComboBoxControl_PropertyChanged;
                    mControlDefaultValue = 0;
                    break;

                // Text
                case nameof(ESText):
                case nameof(ESInteger):
                case nameof(ESDecimal):
                    lResourceKey = WpfResources.TextboxBaseSimpleStyle;
                    TextboxBase lTextBase = (TextboxBase)lBindingControl;
                    lTextBase.HostParent = ParentControl;
                    lTextBase.InsideFilterBar = true;
                    mControlDefaultValue = null;
                    break;
                // Numeric
                case nameof(FilterTextbox):
                    ((FilterTextbox)lBindingControl).Definition = (AbstractNumericDefinition)Definition;
                    mControlDefaultValue = null;
                    break;
                // The editing control depends on EditType, mirroring the numeric and string flags
                // set in OnApplyTemplate for modal definitions.
                case nameof(ESModal):
                    var lModelDefinition = (ModalDefinition)Definition;
                    switch (lModelDefinition.EditType)
                    {
                        case DataType.Int:
                            lBindingControl = new ESInteger();
                            break;
                        case DataType.Double:
                            lBindingControl = new ESDouble();
                            break;
                        case DataType.Decimal:
                            lBindingControl = new ESDecimal();
                            break;
                        default:
                            lBindingControl = new ESText();
                            break;
                    }
                    lResourceKey = WpfResources.TextboxBaseSimpleStyle;
                    TextboxBase lTextBase2 = (TextboxBase)lBindingControl;
                    lTextBase2.HostParent = ParentControl;
                    lTextBase2.InsideFilterBar = true;
                    mControlDefaultValue = null;
                    break;
                default:
                    // Any type not named above is replaced by an ESText, which is read-only when
                    // the definition is an ActionDefinition.
                    lBindingControl = new ESText();
                    lResourceKey = WpfResources.TextboxBaseSimpleStyle;
                    TextboxBase lTextBase3 = (TextboxBase)lBindingControl;
                    lTextBase3.IsReadOnly = Definition is ActionDefinition;
                    lTextBase3.HostParent = ParentControl;
                    lTextBase3.InsideFilterBar = true;
                    mControlDefaultValue = null;
                    break;


            }
            // Only cases that set a resource key get a themed style; the tri-state checkbox and
            // FilterTextbox keep their default styles.
            if (lResourceKey != null)
            {
                lStyle = this.SafeFindResource<Style>(lResourceKey, false);
                lBindingControl.SetValue(StyleProperty, lStyle);
            }

            lBindingControl.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            lBindingControl.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            // Min and max height are both set to the theme's content height, so every filter
            // control has exactly that height.
            lBindingControl.SetValue(MaxHeightProperty, ControlTheme.ThemedResources.ContentHeight);
            lBindingControl.SetValue(MinHeightProperty, ControlTheme.ThemedResources.ContentHeight);
            AbstractNumericDefinition lNumDef = Definition as AbstractNumericDefinition;
            if (lNumDef != null && lBindingControl is NumericBase)
            {
                ((NumericBase)lBindingControl).FormatInfoName = lNumDef.FormatInfoName;
            }
            if (lBindingControl is IControlBinding)
            {
                // The untouched value becomes the first LastValue baseline, so FilterChanged
                // reports false until the user edits.
                LastValue = lBindingControl.GetValue(((IControlBinding)lBindingControl).DataPropertyName);
            }

            // The ComboDefinition and GraphicComboDefinition branches below cast the control to
            // ESComboBox and ESGraphicComboBox; this relies on GetEditingControlType returning
            // those types for those definitions.
            ComboDefinition lDef = Definition as ComboDefinition;
            if (lDef != null)
            {
                ((ESComboBox)lBindingControl).SelectionChanged -= FilterBox_SelectionChanged;
                // If no item has blank text, a blank item with value short.MinValue (-32768) is
                // put first to mean no filter; for items "A"=1 and "B"=2 the list becomes "
                // "=-32768, "A", "B" and LastValue is -32768.
                if (lDef.Items.FirstOrDefault(a => string.IsNullOrEmpty(a.Text.Trim())) == null)
                {
                    // Trim is called on every item's Text, so each combo item must have non-null
                    // text.
                    short lMinValue = short.MinValue;
                    ComboItem lMinItem = EnumCollectionBuilder.CreateEnumItem<ComboItem>(lMinValue.ToString(), lMinValue, " ");

                    var lItems = new EnumCollection<ComboItem>();
                    lItems.Add(lMinItem);
                    foreach (ComboItem item in lDef.Items)
                    {
                        lItems.Add(item);
                    }

                    ((ESComboBox)lBindingControl).ItemsSource = lItems;
                    LastValue = short.MinValue;
                }
                else
                {
                    ((ESComboBox)lBindingControl).ItemsSource = lDef.Items;
                    // With a blank item already present the list is used as is and LastValue
                    // becomes the smallest item value, e.g. items 0, 3 and 7 give 0; Min throws if
                    // the list is empty.
                    int lValue = lDef.Items.Min(a => a.Value);
                    LastValue = lValue;
                }
                ((ESComboBox)lBindingControl).Padding = new Thickness(5, 0, 0, 0);
                ((ESComboBox)lBindingControl).SelectedIndex = 0;
                ((ESComboBox)lBindingControl).SelectionChanged += FilterBox_SelectionChanged;
            }
            GraphicComboDefinition lImageItem = Definition as GraphicComboDefinition;
            if (lImageItem != null)
            {

                // Graphic combos always get the short.MinValue blank item first, whatever their
                // items contain.
                short lMinValue = short.MinValue;
                GraphicComboItem lImageItemMin = EnumCollectionBuilder.CreateEnumItem<GraphicComboItem>(lMinValue.ToString(), lMinValue, " ");
                EnumCollection<GraphicComboItem> lItems = new EnumCollection<GraphicComboItem>();
                lItems.Add(lImageItemMin);
                foreach (var item in lImageItem.ImageDefinition)
                {
                    lItems.Add(item);
                }
                ((ESGraphicComboBox)lBindingControl).ItemsSource = lItems;
                ((ESGraphicComboBox)lBindingControl).Padding = new Thickness(5, 0, 0, 0);
                ((ESGraphicComboBox)lBindingControl).SelectedIndex = 0;
                ((ESGraphicComboBox)lBindingControl).SelectionChanged += FilterBox_SelectionChanged;
                // LastValue becomes the smallest real item value, not the sentinel, while index 0
                // (the sentinel) is selected; Min throws for an empty ImageDefinition.
                int lValue = lImageItem.ImageDefinition.Min(a => a.Value);
                LastValue = lValue;
            }

            if (mPartContentPresenter != null)
            {
                mPartContentPresenter.Content = lBindingControl;
            }
            EditingControl = lBindingControl;
            // Default upper bound for a Between filter, taken from the definition's data type.
            OtherValue = DBHelper.GetDefaultValue(Definition.GetDataType());

            ListViewBase lList = ParentControl as ListViewBase;
            if (lList != null && lList.ExternalFilters != null)
            {
                // Picks the first external DataParameter whose FieldName matches the definition's
                // RealBindingName ignoring case, so a filter set from outside the list is shown in
                // this box.
                DataParameter lParam = lList.ExternalFilters.OfType<DataParameter>().FirstOrDefault(a => !string.IsNullOrEmpty(a.FieldName) && a.FieldName.ToLower() == Definition.RealBindingName.ToLower());
                if (lParam != null)
                {
                    LastValue = lParam.Value;
                    // For Between the parameter value must be an object array whose first element
                    // goes to the control and whose second goes to OtherValue.
                    if (lParam.Operator != Operator.Between)
                    {
                        lBindingControl.SetValue(((IControlBinding)lBindingControl).DataPropertyName, lParam.Value);
                    }
                    else
                    {
                        object[] lValues = ((object[])lParam.Value);
                        lBindingControl.SetValue(((IControlBinding)lBindingControl).DataPropertyName, lValues[0]);
                        OtherValue = lValues[1];
                    }
                    // Set through the property so an existing panel reflects it; a panel created
                    // later copies it in CreateFilterCriteriaPanel.
                    Operator = lParam.Operator;
                }
            }
        }

        private void CheckboxFilter_CheckedOrUncheckedOrIndeterminate(object sender, RoutedEventArgs e)
        {
            // Every checkbox state change, including back to indeterminate, asks the parent list
            // to restart its filter timer.
            StartFilterTimer();
        }

        private void ComboBoxControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ESComboBox lCombo = sender as ESComboBox;
            ESGraphicComboBox lGCombo = sender as ESGraphicComboBox;
            // Any property change while a dropdown is open moves keyboard focus onto that combo.
            if (lCombo != null && lCombo.IsDropDownOpen)
            {
                lCombo.Focus();
            }
            if (lGCombo != null && lGCombo.IsDropDownOpen)
            {
                lGCombo.Focus();
            }
        }
        void FilterBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes that only remove a selection; the timer starts only when a new item
            // is selected.
            if (e.AddedItems.Count > 0)
            {
                if (ParentControl != null)
                {
                    StartFilterTimer();
                }
            }
        }
        private void StartFilterTimer()
        {
            // Only a ListViewBase parent can run filters; with any other parent, or none, this
            // does nothing.
            ListViewBase lBase = ParentControl as ListViewBase;
            if (lBase != null)
            {
                lBase.StartFilterTimer(this);
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Read-only boxes and the designer never get an operator panel.
            if (IsReadOnly || WpfUtility.IsDesignMode(this))
            {
                return;
            }
            if (mAdorner == null)
            {
                // The panel is created before the ShowFilterPanel check, so it exists even when
                // the list has the panel switched off.
                mAdorner = CreateFilterCriteriaPanel();
            }
            ListViewBase lList = ParentControl as ListViewBase;
            if (lList != null && !lList.ShowFilterPanel)
            {
                return;
            }
            // Combos, checkboxes and action fields have no panel on focus; dates are handled just
            // below.
            if (!IsComboOperator && !IsDateOperator && !IsBooleanOperator && Definition.GetType() != typeof(ActionDefinition))
            {
                mAdorner.ShowPanel();
            }
            if (Definition is DateDefinition)
            {
                ESDate lDate = EditingControl as ESDate;
                // Subscribed on every focus and removed in OnLostKeyboardFocus, so the panel hides
                // while the calendar dropdown is open; EditingControl must be an ESDate for a
                // DateDefinition.
                lDate.IsDrowDownOpenChanged += ESDate_IsDrowDownOpenChanged;
                if (!lDate.IsDropDownOpen)
                {
                    mAdorner.ShowPanel();
                }
            }
        }

        private void ESDate_IsDrowDownOpenChanged(object sender, EventArgs e)
        {
            ESDate lDate = sender as ESDate;
            // Opening the calendar hides the panel and clears any error message; closing it shows
            // the panel again. mAdorner is non-null here because the handler is attached only
            // after the panel exists.
            if (lDate.IsDropDownOpen)
            {
                HideFilterCriteriaPanel();
                return;
            }
            mAdorner.ShowPanel();
        }

        private FilterBoxAdorner CreateFilterCriteriaPanel()
        {
            // The panel goes into the adorner layer of the nearest ItemsControl ancestor that
            // implements IListBinding, which may be a different ancestor from ParentControl, and
            // starts with the current operator.
            var lAdorner = new FilterBoxAdorner(this, CancellationToken);
            lAdorner.FilterPanel.Operator = ToFilterOperator(mOperator);
            var lAdornerLayer = AdornerLayer.GetAdornerLayer(WpfUtility.GetVisualParent<ItemsControl>(this, a => a is IListBinding));
            lAdornerLayer.Add(lAdorner);
            return lAdorner;
        }
        private void HideFilterCriteriaPanel()
        {
            if (mAdorner != null)
            {
                mAdorner.HidePanel();
            }
            // The error message is cleared even when no panel was ever created.
            ResetErrorMessageOnControl();
        }


        private void ResetErrorMessageOnControl()
        {
            IControlBinding lBinding = EditingControl as IControlBinding;
            if (lBinding != null)
            {
                lBinding.ErrorMessage = string.Empty;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Focus moving into this box's own panel returns early: the panel stays open, and
            // neither the date unsubscription below nor the base call runs.
            if (mAdorner != null && mAdorner.IsVisible && e.NewFocus != null)
            {
                FilterBoxAdorner lAdorner = ((DependencyObject)e.NewFocus).GetVisualParent<FilterBoxAdorner>();
                if (lAdorner != null && lAdorner == mAdorner)
                {
                    return;
                }
                HideFilterCriteriaPanel();
            }
            if (Definition is DateDefinition)
            {
                ESDate lDate = EditingControl as ESDate;
                // Pairs with the subscription made in OnGotKeyboardFocus, so each focus cycle
                // leaves one handler attached at most.
                lDate.IsDrowDownOpenChanged -= ESDate_IsDrowDownOpenChanged;
            }
            var lImageCombo = EditingControl as ESGraphicComboBox;
            // A graphic combo left open would keep its popup after focus has moved away, so it is
            // closed here.
            if (lImageCombo != null && lImageCombo.IsDropDownOpen)
            {
                lImageCombo.IsDropDownOpen = false;
            }

            base.OnLostKeyboardFocus(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (mAdorner != null && mAdorner.IsVisible)
            {
                ESDate lDateControl = EditingControl as ESDate;
                ESComboBox lComboControl = EditingControl as ESComboBox;
                // While a date or combo dropdown is open, keys go to the dropdown instead of
                // changing the operator.
                if ((lDateControl != null && lDateControl.IsDropDownOpen) ||
                    (lComboControl != null && lComboControl.IsDropDownOpen))
                {
                    base.OnPreviewKeyDown(e);
                    return;
                }
                // Up and Down step through the panel's operators and are marked handled so the
                // editing control does not also act on them.
                if (e.Key == Key.Up)
                {
                    mAdorner.FilterPanel.PreviousOperator();
                    e.Handled = true;
                }
                if (e.Key == Key.Down)
                {
                    mAdorner.FilterPanel.NextOperator();
                    e.Handled = true;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// 依呼叫此方法關閉快速查詢功能的小視窗
        /// </summary>
        internal void HideCriteria()
        {
            // Used by callers outside this class, such as the parent list, to close the panel.
            HideFilterCriteriaPanel();
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Handlers and bindings are removed first, then each editing control subscription made
            // in this class is undone before the control itself is disposed.
            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            Definition = null;
            mParentControl = null;
            ESDate lDateControl = EditingControl as ESDate;
            if (lDateControl != null)
            {
                lDateControl.IsDrowDownOpenChanged -= ESDate_IsDrowDownOpenChanged;
            }
            ESComboBox lComboControl = EditingControl as ESComboBox;
            if (lComboControl != null)
            {
                lComboControl.PropertyChanged -= ComboBoxControl_PropertyChanged;
            }
            ESGraphicComboBox lGComboControl = EditingControl as ESGraphicComboBox;
            if (lGComboControl != null)
            {
                lGComboControl.PropertyChanged -= ComboBoxControl_PropertyChanged;
            }
            TristateCheckBox lCheckControl = EditingControl as TristateCheckBox;
            if (lCheckControl != null)
            {
                lCheckControl.Checked -= CheckboxFilter_CheckedOrUncheckedOrIndeterminate;
                lCheckControl.Unchecked -= CheckboxFilter_CheckedOrUncheckedOrIndeterminate;
                lCheckControl.Indeterminate -= CheckboxFilter_CheckedOrUncheckedOrIndeterminate;
            }
            IDisposable lDisposable = EditingControl as IDisposable;
            if (lDisposable != null)
            {
                lDisposable.Dispose();
            }

            // The control is detached from the presenter, then the panel is disposed and the
            // template dropped, so the box cannot be shown again afterwards.
            if (mPartContentPresenter != null)
            {
                mPartContentPresenter.Content = null;
            }

            if (mAdorner != null)
            {
                mAdorner.Dispose();
            }
            mAdorner = null;
            EditingControl = null;
            Template = null;
        }

        #region IFilterBox Members

        /// <summary>
        /// The flag is passed through to PrepareForExecution, where it decides whether the date
        /// shortcuts overwrite Value and OtherValue.
        /// </summary>
        internal void ApplyOperator(FilterOperator filterOperator, bool operatorSelectedByUser)
        {
            PrepareForExecution(filterOperator, operatorSelectedByUser);
        }

        private FilterOperator ToFilterOperator(Operator op)
        {
            // Several operators map to one panel choice: Greater and GreatEqual both give
            // GreatEqual, Less and LessEqual give LessEqual, Like gives StartWith, and anything
            // unlisted gives Equal.
            switch (op)
            {
                case Operator.Equal:
                    return FilterOperator.Equal;
                case Operator.NotEqual:
                    return FilterOperator.NotEqual;
                case Operator.Greater:
                case Operator.GreatEqual:
                    return FilterOperator.GreatEqual;
                case Operator.Less:
                case Operator.LessEqual:
                    return FilterOperator.LessEqual;
                case Operator.Like:
                    return FilterOperator.StartWith;
                case Operator.In:
                    return FilterOperator.In;
                case Operator.Between:
                    return FilterOperator.Between;
                default:
                    return FilterOperator.Equal;
            }
        }
        private void PrepareForExecution(FilterOperator filterOperator, bool operatorSelectedByUser)
        {
            // Cleared first so only StartWith, NotStartWith, Contains and NotContains leave a
            // pattern behind.
            LikePattern = null;
            switch (filterOperator)
            {
                case FilterOperator.NotEqual:
                    mOperator = Operator.NotEqual;
                    break;
                case FilterOperator.StartWith:
                    mOperator = Operator.Like;
                    LikePattern = "{0}%";
                    break;
                case FilterOperator.NotStartWith:
                    mOperator = Operator.NotLike;
                    LikePattern = "{0}%";
                    break;
                case FilterOperator.Contains:
                    mOperator = Operator.Like;
                    LikePattern = "%{0}%";
                    break;
                case FilterOperator.NotContains:
                    mOperator = Operator.NotLike;
                    LikePattern = "%{0}%";
                    break;
                case FilterOperator.GreatEqual:
                    mOperator = Operator.GreatEqual;
                    break;
                case FilterOperator.LessEqual:
                    mOperator = Operator.LessEqual;
                    break;
                // Date shortcuts change the operator and values only when the user picked them;
                // otherwise mOperator keeps its previous value.
                case FilterOperator.Yesterday:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Equal;
                        Value = DateTime.Now.Date.AddDays(-1);
                    }
                    break;
                case FilterOperator.Today:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Equal;
                        Value = DateTime.Now.Date;
                    }
                    break;
                case FilterOperator.Tomorrow:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Equal;
                        Value = DateTime.Now.Date.AddDays(1);
                    }
                    break;
                // Each range shortcut sets Between with Value and OtherValue at the start and end
                // of the period, e.g. ThisMonth spans from DateHelper.FirstDayOfMonth to
                // LastDayOfTheMonth of today; the period boundaries come from DateHelper.
                case FilterOperator.PreviousWeek:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfWeek(DateTime.Now.Date.AddDays(-7));
                        OtherValue = DateHelper.LastDayOfTheWeek(DateTime.Now.Date.AddDays(-7));
                    }
                    break;
                case FilterOperator.ThisWeek:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfWeek(DateTime.Now.Date);
                        OtherValue = DateHelper.LastDayOfTheWeek(DateTime.Now.Date);
                    }
                    break;
                case FilterOperator.NextWeek:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfWeek(DateTime.Now.Date.AddDays(7));
                        OtherValue = DateHelper.LastDayOfTheWeek(DateTime.Now.Date.AddDays(7));
                    }
                    break;
                case FilterOperator.PreviousMonth:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfMonth(DateTime.Now.Date.AddMonths(-1));
                        OtherValue = DateHelper.LastDayOfTheMonth(DateTime.Now.Date.AddMonths(-1));
                    }
                    break;
                case FilterOperator.ThisMonth:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfMonth(DateTime.Now.Date);
                        OtherValue = DateHelper.LastDayOfTheMonth(DateTime.Now.Date);
                    }
                    break;
                case FilterOperator.NextMonth:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfMonth(DateTime.Now.Date.AddMonths(1));
                        OtherValue = DateHelper.LastDayOfTheMonth(DateTime.Now.Date.AddMonths(1));
                    }
                    break;
                case FilterOperator.PreviousYear:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfYear(DateTime.Now.Date.AddYears(-1));
                        OtherValue = DateHelper.LastDayOfTheYear(DateTime.Now.Date.AddYears(-1));
                    }
                    break;
                case FilterOperator.ThisYear:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfYear(DateTime.Now.Date);
                        OtherValue = DateHelper.LastDayOfTheYear(DateTime.Now.Date);
                    }
                    break;
                case FilterOperator.NextYear:
                    if (operatorSelectedByUser)
                    {
                        mOperator = Operator.Between;
                        Value = DateHelper.FirstDayOfYear(DateTime.Now.Date.AddYears(1));
                        OtherValue = DateHelper.LastDayOfTheYear(DateTime.Now.Date.AddYears(1));
                    }
                    break;
                 
                case FilterOperator.Between:
                    mOperator = Operator.Between;
                    break;
                case FilterOperator.In:
                    mOperator = Operator.In;
                    break;
                // Empty filters for a missing value as Equal with a null value; FilterChanged has
                // a branch that detects this combination.
                case FilterOperator.Empty:
                    mOperator = Operator.Equal;
                    Value = null;
                    break;
                case FilterOperator.Equal:
                default:
                    mOperator = Operator.Equal;
                    break;
            }
        }

        /// <summary>
        /// Hides the panel and asks the parent ListViewBase for limits for the current value; with
        /// no such parent the callback is never called.
        /// </summary>
        internal void RequireLimits(Action<Tuple<object, object>> callback)
        {
            ListViewBase lList = ParentControl as ListViewBase;
            if (lList != null)
            {
                if (mAdorner != null)
                {
                    mAdorner.HidePanel();
                }
                object lValue = Value;
                // An empty FilterTextbox sends the data type's default value instead of null.
                if (EditingControl is FilterTextbox && lValue == null)
                {
                    lValue = DBHelper.GetDefaultValue(Definition.GetDataType());                
                }
                lList.RequireLimits(lValue, Definition, callback);
            }
        }

        public bool FilterChanged
        {
            get
            {
                // Values are compared as strings, so 5 and "5" count as equal and null matches an
                // empty string.
                if (Convert.ToString(LastValue) != Convert.ToString(Value))
                {
                    return true;
                }
                else if (mAdorner != null && mAdorner.FilterPanel != null && mAdorner.FilterPanel.OperatorChanged &&
                    (Convert.ToString(Value) != Convert.ToString(mControlDefaultValue)))
                {
                    return true;
                }
                else if ((mOperator == Operator.Between && (Convert.ToString(LastValue) != Convert.ToString(Value) || Convert.ToString(LastOtherValue) != Convert.ToString(OtherValue))) ||
                    (mOperator == Operator.Equal && Value == null && mAdorner != null && mAdorner.FilterPanel != null && mAdorner.FilterPanel.OperatorChanged &&
                     mAdorner.FilterPanel.Operator == FilterOperator.Empty))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only when a panel exists and its FilterPanel reports ResetToDefault.
        /// </summary>
        public bool ForceReadValues => mAdorner?.FilterPanel != null && mAdorner.FilterPanel.ResetToDefault;

        #endregion

        public void OpenFilterOperatorPanel()
        {
            // Creates the panel on demand like OnGotKeyboardFocus does, but shows it without the
            // read-only, ShowFilterPanel or control-type checks.
            if (mAdorner == null)
            {
                mAdorner = CreateFilterCriteriaPanel();
            }
            mAdorner.ShowPanel();
        }
        
        public void CloseFilterOperatorPanel()
        {
            // Also clears the editing control's error message, as every hide in this class does.
            HideFilterCriteriaPanel();
        }

        #endregion
    }
}
