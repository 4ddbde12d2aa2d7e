/*
 * Adapts a column definition into a WPF GridView column of an ESGrid. The constructor derives the
 * header and, outside design mode, subscribes through weak PropertyChanged listeners to
 * script-driven values on the definition's control descriptor, which ReceiveWeakEvent later
 * re-applies to the header, to column visibility and to numeric format info. Selection, enabled,
 * focus, filter and mode state live here and are pushed to the header control in UIControl once
 * one is assigned. The editing control is built lazily by PrepareEditingControl. Card and mail
 * actions locate the selected row's cell for this definition and hand its value to the grid.
 * Dispose detaches listeners and clears the definition and grid references.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.DescriptorExt;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The IFilterColumn.UIControl and the internal UIControl property share the single mUIControl
    /// field, so assigning through either one runs the same setter logic.
    /// </summary>
    public class GridColumn : GridViewColumn, IBindingColumn, IUIBindingColumn, IDisposable, IWeakEventListener, IFilterColumn
    {
        /// <summary>
        /// Set in the constructor and cleared by Dispose; many members check it or mParentGrid for
        /// null first, so those calls do nothing after disposal.
        /// </summary>
        private AbstractDefinition mDefinition;
        private bool mIsDesignMode;
        private GridViewColumnControl mUIControl;
        private bool mIsFocusWithInCell;
        private bool mIsSelectionColumn;
        private bool mIsSelectionEnabled;
        /// <summary>
        /// Gate for OnSelectionStateChanged. It starts true only for selection columns, and
        /// SetIsSelected2 and ResetIsSelected lower it while they update UIControl themselves.
        /// </summary>
        private bool FireSelectionState;        

        #region "Dispose und Load"

        /// <summary>
        /// Lets Dispose run its cleanup at most once.
        /// </summary>
        private bool disposedValue;
        #endregion

        private ESGrid mParentGrid { get; set; }

        public AbstractDefinition Definition
        {
            get { return mDefinition; }
        }

        /// <summary>
        /// With no header control attached yet, the getter reports Normal and the setter is
        /// ignored.
        /// </summary>
        public UIMode UIMode
        {
            get
            {
                if (UIControl != null)
                    return UIControl.UIMode;
                return WPF.UIMode.Normal;
            }
            set
            {
                if (UIControl != null)
                    UIControl.SwitchUIMode(value);
            }
        }

        /// <summary>
        /// The ShowFilter assignment goes through the explicit interface so its setter stores the
        /// grid's filter-bar flag. UIControl is still null here, so no filter box is touched yet.
        /// </summary>
        internal GridColumn(AbstractDefinition definition, ESGrid parent)
        {
            mDefinition = definition;
            mParentGrid = parent;
            (this as IFilterColumn).ShowFilter = parent.EnabledFilterBar;

            // Only a SelectDefinition makes a selection column, and such a column starts with
            // selection enabled.
            mIsSelectionColumn = definition is SelectDefinition;
            mIsSelectionEnabled = mIsSelectionColumn;
            // The filter is disabled only for the column whose RealBindingName is exactly "N°";
            // every other column allows filtering.
            mFilterIsEnabled = !(mDefinition.RealBindingName == "N°");

            // Selection columns keep the default header. Other columns get the description split
            // into words by PrepareHeader, and a script description may override it later.
            if (!mIsSelectionColumn)
            {
                Header = PrepareHeader(definition.Description);
            } 
            else
            {
                FireSelectionState = true;
            }

            mIsDesignMode = WpfUtility.IsDesignMode(parent);
            //Bei Designer kommt es zu diesem Zeitpunkt noch zu NullReferenzenException, da die Controldefinition noch gar nicht gesetzt wurde.
            if (!mIsDesignMode)
            {
                // If the descriptor is not set yet, the column waits for its ControlDescriptor
                // change. The "ControlDescriptor" case in ReceiveWeakEvent then removes this
                // listener and runs the initialisation once.
                if (definition.ControlDescriptor == null)
                {
                    PropertyChangedEventManager.AddListener(definition, this, "ControlDescriptor");
                }
                else
                {
                    InitAndRegisterForScriptColumnProperties(definition);
                }
            }
        }

        /// <summary>
        /// Applies the current script values once, then subscribes to later changes of the same
        /// five names. Both steps are skipped when the descriptor is null.
        /// </summary>
        private void InitAndRegisterForScriptColumnProperties(AbstractDefinition definition)
        {
            var controlDescriptor = definition.ControlDescriptor;
            if (controlDescriptor != null)
            {
                if (controlDescriptor.Get("Script@Description") is string description)
                {
                    Header = description;
                }
                // Script@ColumnDescription is read after Script@Description, so when both hold
                // strings the column description ends up as the header.
                if (controlDescriptor.Get("Script@ColumnDescription") is string columDescription)
                {
                    Header = columDescription;
                }

                if (controlDescriptor.Get("Script@IsVisible") is bool isVisible)
                {
                    mParentGrid.SetScriptColumnVisibility(mDefinition.Property, isVisible);
                }
                // Both visibility values are passed to the grid when set, and
                // Script@ColumnIsVisible is applied last. Values that are not bool are ignored.
                if (controlDescriptor.Get("Script@ColumnIsVisible") is bool columnIsVisible)
                {
                    mParentGrid.SetScriptColumnVisibility(mDefinition.Property, columnIsVisible);
                }
                // The format name is written only into numeric definitions and only when it
                // differs, so an unchanged name does not trigger SetColumnFormatInfo.
                if (controlDescriptor.Get("Script@ColumnFormatInfoName") is string columnFormatInfoName)
                {
                    if (mDefinition is AbstractNumericDefinition numDefinition && numDefinition.FormatInfoName != columnFormatInfoName)
                    {
                        numDefinition.FormatInfoName = columnFormatInfoName;
                        mParentGrid.SetColumnFormatInfo(numDefinition);
                    }
                }
                // Weak-event listeners do not let the descriptor keep this column alive. Dispose
                // removes some of these names explicitly.
                PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@Description");
                PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@ColumnDescription");
                PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@IsVisible");
                PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@ColumnIsVisible");
                PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@ColumnFormatInfoName");
            }
        }

        /// <summary>
        /// Acts only for a CodeDefinition whose own ViewName or descriptor ViewName is non-empty,
        /// and only with a selected item outside design mode. Every missing piece along the way
        /// ends the call silently.
        /// </summary>
        internal void ShowCardOrActiveCard()
        {
            var codeDefinition = mDefinition as CodeDefinition;
            var codeControlDescriptor = codeDefinition?.ControlDescriptor as CodeControlDescriptor;
            if (codeDefinition != null)
            {
                if (!string.IsNullOrEmpty(codeDefinition.ViewName) || (codeControlDescriptor != null && !string.IsNullOrEmpty(codeControlDescriptor.ViewName)))
                {
                    if (mParentGrid != null && mParentGrid.SelectedItem != null && !mParentGrid.IsDesignModeActive)
                    {
                        // ContainerFromItem gives null when the selected item has no generated row
                        // container, for example one scrolled out of a virtualized list.
                        var item = mParentGrid.ItemContainerGenerator.ContainerFromItem(mParentGrid.SelectedItem) as ListViewItem;
                        if (item != null)
                        {
                            GridViewRowPresenter rowPres = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                            if (rowPres != null)
                            {
                                // The cell is matched by reference to this column's definition,
                                // not by position, so reordered columns still resolve to the right
                                // cell.
                                var cell = WpfUtility.FindVisualChildInList<Cell>(rowPres, a => a.ColumnDefinition == mDefinition);
                                if (cell != null)
                                {
                                    var value = cell.Value;
                                    // When LinkedDataValue names a member, that member is read
                                    // from the row's DataContext and replaces the cell's own value
                                    // as the card key.
                                    if (!string.IsNullOrEmpty(codeDefinition.LinkedDataValue))
                                    {
                                        value = TypeHelper.GetValue<object>(item.DataContext, codeDefinition.LinkedDataValue);
                                    }
                                    var viewName = codeDefinition.ViewName;
                                    // Whenever a CodeControlDescriptor is present, its ViewName
                                    // takes precedence over the definition's.
                                    if (codeControlDescriptor != null)
                                    {
                                        viewName = codeControlDescriptor.ViewName;
                                    }
                                    mParentGrid.ShowCardOrActiveCard(viewName, value, codeDefinition);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works only on TextDefinition columns and uses the same row and cell lookup as
        /// ShowCardOrActiveCard.
        /// </summary>
        internal void OpenMailComposer()
        {

            if (mDefinition is TextDefinition && mParentGrid != null && mParentGrid.SelectedItem != null && !mParentGrid.IsDesignModeActive)
            {
                var item = mParentGrid.ItemContainerGenerator.ContainerFromItem(mParentGrid.SelectedItem) as ListViewItem;
                if (item != null)
                {
                    GridViewRowPresenter rowPres = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                    if (rowPres != null)
                    {
                        var cell = WpfUtility.FindVisualChildInList<Cell>(rowPres, a => a.ColumnDefinition == mDefinition);
                        if (cell != null)
                        {
                            // The address is the cell's actual text. An empty or null text opens
                            // nothing.
                            var mailAddress = cell.GetActualText();
                            if (!string.IsNullOrEmpty(mailAddress))
                            {
                                mParentGrid.OpenMailComposer(mailAddress);
                            }
                        }
                    }
                }
            }
        }

        internal ESGrid ParentList
        {
            get
            {
                return mParentGrid;
            }
        }

        /// <summary>
        /// Assigning a different control re-reads the code configuration of code columns. The
        /// descriptor's view name wins over the definition's, and nothing is read in design mode or
        /// when the name is empty.
        /// </summary>
        internal GridViewColumnControl UIControl
        {
            get { return mUIControl; }
            set
            {
                if (mUIControl != value)
                {
                    mUIControl = value;
                    var cd = mDefinition as CodeDefinition;
                    if (cd != null)
                    {
                        var viewName = cd.ViewName;
                        var controlDescriptor = mDefinition.ControlDescriptor as CodeControlDescriptor;
                        if (controlDescriptor != null)
                        {
                            viewName = controlDescriptor.ViewName;
                        }
                        if (!string.IsNullOrEmpty(viewName) && !mIsDesignMode)
                            ReadCodeConfig(viewName);
                    }
                }
            }
        }

        /// <summary>
        /// The setter always writes the value to UIControl.IsSelected, even when the stored flag is
        /// unchanged.
        /// </summary>
        public bool IsFocusWithInCell
        {
            get { return mIsFocusWithInCell; }
            set
            {
                if (value != mIsFocusWithInCell)
                {
                    mIsFocusWithInCell = value;
                }
                if (UIControl != null)
                    UIControl.IsSelected = value;
            }
        }

        public bool IsSelectionColumn
        {
            get { return mIsSelectionColumn; }
        }

        internal Action<bool> SelectionState { get; set; }

        /// <summary>
        /// The value is forwarded to the header control only on a change. Its initial value equals
        /// IsSelectionColumn.
        /// </summary>
        public bool IsSelectionEnabled
        {
            get { return mIsSelectionEnabled; }
            set
            {
                if (mIsSelectionEnabled != value)
                {
                    mIsSelectionEnabled = value;
                    if (UIControl != null)
                    {
                        UIControl.SetEnableOnSelectDefinitionColumn(value);
                    }
                }
            }
        }

        bool mIsEnabled = true;
        /// <summary>
        /// Starts true. A change enables or disables the header control's thumb gripper.
        /// </summary>
        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                if (mIsEnabled != value)
                {
                    mIsEnabled = value;
                    if (UIControl != null)
                    {
                        UIControl.EnableThumbGripper(value);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a checkbox change to SelectionState only while FireSelectionState is true. That
        /// is never the case for columns that are not selection columns until ResetIsSelected runs.
        /// </summary>
        internal void OnSelectionStateChanged(bool isChecked)
        {
            if (SelectionState != null && FireSelectionState)
                SelectionState(isChecked);
        }

        /// <summary>
        /// Lowers FireSelectionState while the header control is updated, so a state change raised
        /// during the update is not passed back to SelectionState. It does nothing when the gate is
        /// already false or no control is attached.
        /// </summary>
        internal void SetIsSelected2(TempTableColumnIsSelected selectedState)
        {
            if (FireSelectionState && UIControl != null)
            {
                FireSelectionState = false;
                UIControl.SetIsSelected(selectedState);
                FireSelectionState = true;
            }
        }

        /// <summary>
        /// Unlike SetIsSelected2, this runs without checking the gate and always leaves
        /// FireSelectionState true afterwards, whatever it was before.
        /// </summary>
        internal void ResetIsSelected()
        {
            FireSelectionState = false;
            {
                if (UIControl != null)
                {
                    UIControl.ResetSelection();
                }
            }
            FireSelectionState = true;
        }

        public Panel EditingPanel { get; set; }

        /// <summary>
        /// PrepareEditingControl sets it to bool for the checkbox editors; otherwise it keeps
        /// whatever was assigned from outside, null by default.
        /// </summary>
        System.Type mEditingControlBoundType;
        public System.Type EditingControlBoundType
        {
            get
            {
                return mEditingControlBoundType;
            }
            set
            {
                mEditingControlBoundType = value;
            }
        }

        /// <summary>
        /// With disposing false, only the flag is set. The listener removal needs the descriptor,
        /// so a column whose descriptor is still null skips that block.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mDefinition != null && mDefinition.ControlDescriptor != null)
                    {
                        PropertyChangedEventManager.RemoveListener(mDefinition.ControlDescriptor, this, "Script@ColumnDescription");
                        PropertyChangedEventManager.RemoveListener(mDefinition.ControlDescriptor, this, "Script@ColumnIsVisible");
                        PropertyChangedEventManager.RemoveListener(mDefinition.ControlDescriptor, this, "Script@ColumnFormatInfoName");
                        PropertyChangedEventManager.RemoveListener(mDefinition, this, "ControlDescriptor");
                    }
                    // Undoes the strong subscription that PrepareEditingControl adds for ESCode
                    // editors.
                    CodeControlDescriptor cd = mDefinition.ControlDescriptor as CodeControlDescriptor;
                    if (cd != null)
                        cd.PropertyChanged -= CodeCD_PropertyChanged;
                    // The editing control is disposed only if it implements IDisposable.
                    // mEditingControl itself keeps its reference.
                    var disposable = this.EditingControl as System.IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                    disposable = null;
                    EventHelper.RemoveAllEventHandlers(this);
                    // Clearing these makes later calls to the card, mail, code-config and
                    // weak-event paths fall through their null checks.
                    mDefinition = null;
                    mParentGrid = null;
                }

                // Set even when disposing is false, so a later Dispose(true) skips the managed
                // cleanup.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in der Methode "Dispose (bool disposing)" ein.
            Dispose(true);
        }

        public string Tooltip
        {
            get { return mDefinition.Tooltip; }
        }

        /// <summary>
        /// Created once by PrepareEditingControl and only readable from outside through
        /// EditingControl.
        /// </summary>
        Control mEditingControl;
        internal Control EditingControl
        {
            get
            {
                return mEditingControl;
            }
        }

        bool mShowFilter;
        /// <summary>
        /// Stores the flag and pushes a change to the header control's filter box when one exists.
        /// Before a control is attached, only the field changes.
        /// </summary>
        bool IFilterColumn.ShowFilter
        { 
            get
            {
                return mShowFilter;
            }
            set
            {
                if (mShowFilter != value)
                {
                    mShowFilter = value;
                    var _this = this as IFilterColumn;
                    if (_this.UIControl != null && _this.UIControl.FilterBox != null)
                        _this.UIControl.FilterBox.ShowFilter = value;
                }
            }
        }
        /// <summary>
        /// A value that is not a GridViewColumnControl is stored as null because of the as-cast.
        /// </summary>
        IFilterBarContainer IFilterColumn.UIControl
        {
            get
            {
                return UIControl;
            }
            set
            {
                UIControl = value as GridViewColumnControl;
            }
        }
        /// <summary>
        /// Fixed in the constructor; there is no setter.
        /// </summary>
        bool mFilterIsEnabled;
        bool IFilterColumn.FilterIsEnabled
        {
            get
            {
                return mFilterIsEnabled;
            }
        }

        /// <summary>
        /// Lazy, one-time creation. Once mEditingControl is set, further calls return at once.
        /// </summary>
        internal void PrepareEditingControl()
        {
            if (mEditingControl != null)
                return;
            System.Type controlType = null;
            try
            {
                controlType = mDefinition.GetEditingControlType();
                Control ctrl = (Control)Activator.CreateInstance(controlType);
                ComponentResourceKey resourceStyleKey = null;
                Style style = null;                
                // Dispatch is on the exact runtime type name, so a type whose name is not listed
                // throws NotSupportedException even if it derives from a listed control.
                switch (controlType.Name)
                {
                    case "ESCode":
                        ESCode esEdit = ctrl as ESCode;
                        resourceStyleKey = WpfResources.ESCodeSimpleStyle;
                        esEdit.HostParent = mParentGrid;
                        esEdit.MaxLength = GetMaxLenghtFromFieldDefinition();
                        var codeDescriptor = mDefinition.ControlDescriptor as CodeControlDescriptor;
                        if (codeDescriptor != null)
                        {
                            // A strong subscription so that a view name change on the descriptor
                            // re-reads the code configuration; Dispose removes it.
                            codeDescriptor.PropertyChanged += CodeCD_PropertyChanged;
                        }
                        break;
                    case "ESDate":
                        ESDate esDate = ctrl as ESDate;
                        resourceStyleKey = WpfResources.ESDateSimpleStyle;
                        esDate.HostParent = mParentGrid;
                        break;
                    case "ESComboBox":
                        ESComboBox esCombo = ctrl as ESComboBox;
                        ComboDefinition comboDefinition = mDefinition as ComboDefinition;
                        resourceStyleKey = WpfResources.ESComboBoxSimpleStyle;
                        esCombo.Background = System.Windows.Media.Brushes.Transparent;
                        esCombo.HostParent = mParentGrid;
                        // A combo with no definition items is disabled, though it can still get
                        // items from EnumName below.
                        if (comboDefinition.Items == null || comboDefinition.Items.Count == 0)
                        {
                            esCombo.IsEnabled = false;
                        }
                        // The definition's items are cloned before use. If the clone is not a
                        // non-empty EnumCollection<ComboItem>, EnumName is used instead, when it
                        // is set.
                        var comboItems = (comboDefinition.Items as ICloneable)?.Clone() as EnumCollection<ComboItem>;
                        if (comboItems != null && comboItems.Count > 0)
                        {
                            esCombo.ItemsSource = comboItems;
                        }
                        else if (!string.IsNullOrEmpty(comboDefinition.EnumName))
                        {
                            esCombo.EnumName = comboDefinition.EnumName;
                        }
                        break;
                    case "ESCheckBox":
                        ESCheckBox esCheck = ctrl as ESCheckBox;
                        resourceStyleKey = WpfResources.ESCheckBoxSimpleStyle;
                        esCheck.HostParent = mParentGrid;
                        // Both checkbox variants bind to bool; TristateCheckBox is configured as
                        // an ESCheckBox.
                        this.EditingControlBoundType = typeof(bool);
                        break;
                    case "TristateCheckBox":
                        ESCheckBox triCheck = ctrl as ESCheckBox;
                        resourceStyleKey = WpfResources.ESCheckBoxSimpleStyle;
                        triCheck.HostParent = mParentGrid;
                        this.EditingControlBoundType = typeof(bool);
                        break;
                    case "ESGraphicComboBox":
                        ESGraphicComboBox esGraphCombo = ctrl as ESGraphicComboBox;
                        GraphicComboDefinition graphicComboDefinition = mDefinition as GraphicComboDefinition;
                        resourceStyleKey = WpfResources.ESGraphicComboBoxSimpleStyle;
                        esGraphCombo.HostParent = mParentGrid;
                        if (graphicComboDefinition.ImageDefinition == null || graphicComboDefinition.ImageDefinition.Count == 0)
                        {
                            esGraphCombo.IsEnabled = false;
                        }
                        var gComboItems = (graphicComboDefinition.ImageDefinition as ICloneable)?.Clone() as EnumCollection<GraphicComboItem>;
                        if (gComboItems != null && gComboItems.Count > 0)
                        {
                            esGraphCombo.ItemsSource = gComboItems;
                        }
                        else if (!string.IsNullOrEmpty(graphicComboDefinition.EnumName))
                        {
                            esGraphCombo.EnumName = graphicComboDefinition.EnumName;
                        }
                        break;
                    case "ESModal":
                        ESModal esMod = ctrl as ESModal;
                        ModalDefinition modalDefinition = mDefinition as ModalDefinition;
                        resourceStyleKey = WpfResources.ESModalSimpleStyle;
                        esMod.HostParent = mParentGrid;
                        esMod.ItemName = modalDefinition.ItemName;
                        esMod.EditType = modalDefinition.EditType;
                        esMod.FormatInfo = modalDefinition.FormatInfo;
                        esMod.MaxLength = GetMaxLenghtFromFieldDefinition();
                        if (modalDefinition.FormatInfo == null)
                        {
                            esMod.FormatInfo = modalDefinition.FormatInfo;
                        }
                        break;
                    case "ESAction":
                        ESAction esAction = ctrl as ESAction;
                        ActionDefinition act = mDefinition as ActionDefinition;
                        resourceStyleKey = WpfResources.ESActionSimpleStyle;
                        esAction.HostParent = mParentGrid;
                        // The image URI is resolved with the current theme name, so it follows
                        // whatever theme is active when the editor is first built.
                        esAction.ImageUri = BuilderUtil.GetUri(act.ImageAssemblyFile, act.Image, ControlTheme.Instance.ThemeName);
                        esAction.Description = act.Text;
                        esAction.Action = esAction.Action;
                        break;
                    case "ESText":
                    case "ESPassword":
                        ESText esTxt = ctrl as ESText;
                        TextDefinition textDefinition = mDefinition as TextDefinition;
                        resourceStyleKey = WpfResources.TextboxBaseSimpleStyle;
                        esTxt.HostParent = mParentGrid;
                        // A mask is applied only when the definition has a non-empty one.
                        var mask = textDefinition.Mask;
                        if (!string.IsNullOrEmpty(mask))
                        {
                            esTxt.Mask = mask;
                        }
                        esTxt.MaxLength = GetMaxLenghtFromFieldDefinition();
                        break;
                    case "ESTime":
                        NumericBase esTimeNum = ctrl as NumericBase;
                        AbstractNumericDefinition timeNumDefinition = mDefinition as AbstractNumericDefinition;
                        resourceStyleKey = WpfResources.TextboxBaseSimpleStyle;
                        esTimeNum.HostParent = mParentGrid;
                        esTimeNum.FormatInfo = timeNumDefinition.FormatInfo;
                        break;
                    case "ESDouble":
                    case "ESInteger":
                        NumericBase esNum = ctrl as NumericBase;
                        AbstractNumericDefinition numDefinition = mDefinition as AbstractNumericDefinition;
                        resourceStyleKey = WpfResources.TextboxBaseSimpleStyle;
                        esNum.HostParent = mParentGrid;
                        esNum.FormatInfo = numDefinition.FormatInfo;
                        break;
                    case "ESDecimal":
                        ESDecimal esDec = ctrl as ESDecimal;
                        DecimalDefinition decimalDefinition = mDefinition as DecimalDefinition;
                        resourceStyleKey = WpfResources.TextboxBaseSimpleStyle;
                        esDec.HostParent = mParentGrid;
                        esDec.FormatInfo = decimalDefinition.FormatInfo;
                        // A bound of 0 is treated as unset. With MinValue 0 and MaxValue 100, only
                        // MaxValue is set and the control keeps its own minimum.
                        if (decimalDefinition.MinValue != 0) esDec.MinValue = decimalDefinition.MinValue;
                        if (decimalDefinition.MaxValue != 0) esDec.MaxValue = decimalDefinition.MaxValue;
                        break;
                    case "ESAutoComplete":
                        ESAutoComplete esAutoComplete = ctrl as ESAutoComplete;
                        resourceStyleKey = WpfResources.ESAutoCompleteSimpleStyle;
                        esAutoComplete.HostParent = mParentGrid;
                        break;
                    case "ESSelectFile":
                        ESSelectFile esSelectFile = ctrl as ESSelectFile;
                        resourceStyleKey = WpfResources.ESSelectFileSimpleStyle;
                        esSelectFile.HostParent = mParentGrid;
                        break;
                    // An editing control type without a case here is rejected, which leads to the
                    // catch block below.
                    default:
                        throw new NotSupportedException();
                }

                // Each case chose a style key, and the style is looked up on the new control. The
                // editor is then stretched to fill the cell.
                style = ctrl.SafeFindResource<Style>(resourceStyleKey, false);
                ctrl.SetValue(Control.StyleProperty, style);
                ctrl.SetValue(Control.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                ctrl.SetValue(Control.VerticalAlignmentProperty, VerticalAlignment.Stretch);
                // Assigned only after full setup, so a failure leaves mEditingControl null and a
                // later call tries again.
                mEditingControl = ctrl;
            }
            catch (Exception ex)
            {
                // Collects context for the failure: the definition as XML, the descriptor's type
                // name, any numeric format name and the control type. Each entry reads "n.a." when
                // its source is missing.
                StringBuilder input = new StringBuilder();
                if (mDefinition != null)
                {
                    input.AppendLine("mDefinition ");
                    input.AppendLine(ColumnDefinitionBuilder.ToXml(mDefinition));
                    if (mDefinition.ControlDescriptor != null)
                    {
                        input.AppendLine("mDefinition.ControlDescriptor: " + mDefinition.ControlDescriptor.GetType().Name);
                    }
                    else
                    {
                        input.AppendLine("mDefinition.ControlDescriptor: n.a.");
                    }

                    if ((mDefinition as AbstractNumericDefinition)?.FormatInfo != null)
                    {
                        input.AppendLine("mDefinition.FormatInfo.Name: " + (mDefinition as AbstractNumericDefinition).FormatInfo.Name);
                    }
                }
                else
                {
                    input.AppendLine("mDefinition n.a.");
                }
                if (controlType != null)
                {
                    // controlType stays null when GetEditingControlType itself threw.
                    input.AppendLine("controlType: " + controlType.Name);
                }
                else
                {
                    input.AppendLine("controlType: n.a.");
                }
                ex.AddDebugData(input.ToString());
                input.Clear();
                // A bare rethrow keeps the original exception and its stack trace, now carrying
                // the debug data.
                throw;
            }
        }

        /// <summary>
        /// Reacts only to ViewName changes, and only while a header control and grid are present
        /// outside design mode.
        /// </summary>
        private void CodeCD_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ViewName" && UIControl != null && mParentGrid != null && !mIsDesignMode)
            {
                var cd = (CodeControlDescriptor)sender;
                ReadCodeConfig(cd.ViewName);
            }
        }

        /// <summary>
        /// The lookup runs through the column's dispatcher with the grid's cancellation token. The
        /// open-card button is shown when the configuration names a linked card and hidden when
        /// LinkedCard is empty. A null configuration leaves the button as it was.
        /// </summary>
        private void ReadCodeConfig(string viewName)
        {
            if (mParentGrid != null && UIControl != null && !mParentGrid.IsDesignModeActive)
            {
                this.Dispatcher.SafeInvoke(
                    () =>
                    {
                        var codeConfig = mParentGrid.GetCodeConfig(viewName);
                        if (codeConfig != null)
                        {
                            this.UIControl?.SetOpenCardButtonVisibility(!string.IsNullOrEmpty(codeConfig.LinkedCard));
                        }
                    }, mParentGrid.CancellationToken);
            }
        }

        /// <summary>
        /// Asks the grid for the field length of the column's RealBindingName. Without a grid it
        /// returns 0.
        /// </summary>
        private int GetMaxLenghtFromFieldDefinition()
        {
            if (mParentGrid != null)
            {
                return mParentGrid.GetMaxLenghtFromFieldDefinition(mDefinition.RealBindingName);
            }
            return 0;
        }

        /// <summary>
        /// Inserts a space before each capitalised word that does not start the string. "FirstName"
        /// gives "First Name", "customerName" gives "customer Name", and "customerID" is unchanged
        /// because "ID" has no lowercase letter. Null or empty input is returned as is.
        /// </summary>
        public static string PrepareHeader(string columnName)
        {
            if (!String.IsNullOrEmpty(columnName))
            {
                string header = (String)columnName.Clone();
                // A word is one uppercase ASCII letter followed by at least one lowercase ASCII
                // letter. Accented letters and digits never start or extend a match.
                MatchCollection mc = Regex.Matches(header, @"[A-Z]{1}[a-z]{1,}");
                StringBuilder sb = new StringBuilder();
                int tmpIndex = 0;
                foreach (Match m in mc)
                {
                    if (m.Success)
                    {
                        // A match at index 0 adds no text or space. It only marks where the first
                        // word begins.
                        if (m.Index >= 1)
                        {
                            sb.Append(header.Substring(tmpIndex, m.Index - tmpIndex));
                            sb.Append(" ");
                        }
                        tmpIndex = m.Index;
                    }
                }

                // Appends the text from the last word start to the end, or the whole string when
                // there were no matches.
                if (tmpIndex < header.Length)
                {
                    sb.Append(header.Substring(tmpIndex));
                }

                header = sb.ToString();
                sb.Remove(0, sb.Length);

                return header;
            }
            return columnName;
        }
        /// <summary>
        /// Die maximal mögliche Zeichenzahl für Eingaben,
        /// kann je nach Inhalt der Felddefinition neu gesetzt
        /// werden. 
        /// </summary>
        public void UpdateEditingControlMaxLength()
        {
            // Re-queries the grid for the current length and updates only ESCode, ESModal and
            // ESText editors, again by exact type name. Other editors, or a column that has no
            // editor yet, are left alone.
            if (mEditingControl != null)
            {
                var typeName = mEditingControl.GetType().Name;
                switch (typeName)
                {
                    case "ESCode":
                        (mEditingControl as ESCode).MaxLength = GetMaxLenghtFromFieldDefinition();
                        break;
                    case "ESModal":
                        (mEditingControl as ESModal).MaxLength = GetMaxLenghtFromFieldDefinition();
                        break;
                    case "ESText":
                        (mEditingControl as ESText).MaxLength = GetMaxLenghtFromFieldDefinition();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles every weak PropertyChanged subscription of this column: the five script names
        /// and the deferred ControlDescriptor wait.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events from any other manager type are ignored but still reported as handled.
            if (managerType == typeof(PropertyChangedEventManager))
            {
                switch ((e as PropertyChangedEventArgs).PropertyName)
                {
                    case "Script@Description":
                    case "Script@ColumnDescription":
                        // Either description name triggers a re-read. Script@ColumnDescription wins
                        // over Script@Description, as in initialisation. Header and header control are
                        // updated on the column's dispatcher, cancelled with the grid's token.
                        if (mParentGrid != null && mDefinition != null)
                        {
                            var desc = mDefinition.ControlDescriptor;
                            if (desc != null)
                            {
                                if ((desc.Get("Script@ColumnDescription") as string ?? desc.Get("Script@Description") as string) is string userDescription)
                                {
                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        Header = userDescription;
                                        if (mUIControl != null)
                                        {
                                            mUIControl.SetDescriptionOnHeader(userDescription);
                                        }

                                    }, mParentGrid.CancellationToken);
                                }
                            }
                        }
                        break;
                    case "Script@IsVisible":
                    case "Script@ColumnIsVisible":
                        if (mParentGrid != null && mDefinition != null)
                        {
                            var desc = mDefinition.ControlDescriptor;
                            if (desc != null)
                            {
                                // Either visibility name triggers a re-read. Script@ColumnIsVisible
                                // wins over Script@IsVisible, and this happens without
                                // dispatcher marshalling.
                                if ((desc.Get("Script@ColumnIsVisible") as bool? ?? desc.Get("Script@IsVisible") as bool?) is bool isVisible)
                                {
                                    mParentGrid.SetScriptColumnVisibility(mDefinition.Property, isVisible);
                                }
                            }
                        }
                        break;
                    // As in initialisation, the format name is applied only to numeric definitions
                    // and only when it differs from the current one.
                    case "Script@ColumnFormatInfoName":
                        if (mParentGrid != null && mDefinition != null)
                        {
                            var desc = mDefinition.ControlDescriptor;
                            if (desc != null)
                            {
                                if (desc.Get("Script@ColumnFormatInfoName") is string columnFormatInfoName)
                                {

                                    if (mDefinition is AbstractNumericDefinition numDefinition && numDefinition.FormatInfoName != columnFormatInfoName)
                                    {
                                        numDefinition.FormatInfoName = columnFormatInfoName;
                                        mParentGrid.SetColumnFormatInfo(numDefinition);
                                    }
                                }
                            }
                        }
                        break;
                    // The first time a descriptor appears, this stops the wait and switches to the
                    // script-property subscriptions. A change back to null keeps the listener in
                    // place.
                    case "ControlDescriptor":
                        if (mDefinition != null && mDefinition.ControlDescriptor != null)
                        {
                            PropertyChangedEventManager.RemoveListener(mDefinition, this, "ControlDescriptor");
                            InitAndRegisterForScriptColumnProperties(mDefinition);
                        }
                        break;
                    default:
                        break;
                }
            }
            // Every event is reported as handled, whether or not it was acted on.
            return true;
        }

        /// <summary>
        /// Exposes the same header control as UIControl, or null before one is assigned.
        /// </summary>
        BaseListColumnControl IUIBindingColumn.GetUIControl()
        {
            return this.UIControl;
        }
    }
}
