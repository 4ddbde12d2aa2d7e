/*
 * Provides the in-place editor for a grid cell: an adorner over the cell that hosts the editing
 * panel owned by the cell's column. The panel is built lazily by CreateEditingControl and moved
 * between adorners, with EditingControl.Tag recording which visual collection currently holds it.
 * UpdateVisibilty(true) runs ShowEditingControl, which subscribes per-type handlers, configures
 * the control from the column definition and pushes the cell value. Hiding and Dispose run
 * HideEditingControl, which removes those handlers, so the two must stay paired. Focus, key and
 * property handlers track edit mode and raise EditFinished when focus really leaves; Value
 * converts the edited value back.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Questa classe viene utilizzata come template per la modifica delle celle
    /// di tipo testo.
    /// </summary>
    internal sealed class CellEditAdorner : System.Windows.Documents.Adorner, IDisposable
    {
        #region Member

        /// <summary>
        /// Visual children of the adorner. While the editor is shown it contains the column's
        /// editing panel, and VisualChildrenCount and GetVisualChild expose it to layout and
        /// rendering. The same collection is stored in EditingControl.Tag, so the next adorner that
        /// shows the editor can detach the panel from it.
        /// </summary>
        private VisualCollection mVisualChildren;

        /// <summary>
        /// Indica se l'editor è visibile o no
        /// </summary>
        private bool mIsVisible;

        /// <summary>
        /// La colonna per la quale viene definito l'editor
        /// </summary>
        private GridColumn mGridColumn;

        /// <summary>
        /// La cella per la quale viene definito l'editor
        /// </summary>
        public Cell mCell;

        /// <summary>
        /// Indica se il controllo in fase di eliminazione
        /// </summary>
        private bool IsDisposingEditingControl;

        /// <summary>
        /// Inidica se l'editor è attivo
        /// </summary>
        private bool mIsEditActive;

        #endregion

        #region Delegate Handlers
        /// <summary>
        /// Delegate per la gestione del menu contestuale per l'editor.
        /// <b>N.B.</b> il controllo viene studiato solo all'apertura del menu, pertanto non
        /// è possibile gestire questo processo per via visuale
        /// </summary>
        internal ForwardContextMenuHandler ReDefineContextMenu;

        /// <summary>
        /// Istanzia l'evento che viene generato alla chiusura della finestra
        /// modale
        /// </summary>
        internal EventHandler ModalCloseHandler;
        #endregion

        #region Events
        /// <summary>
        /// Istanzia l'evento che viene generato al termine della modifica dei dati
        /// </summary>
        public event EventHandler<EventArgs> EditFinished;
        #endregion

        #region Properties

        /// <summary>
        /// Cleared by ShowEditingControl each time the editor is shown, and set to true by
        /// AdornerBeforeDataEdit when the cell's BeforeDataEdit callback runs on a cell that has no
        /// error.
        /// </summary>
        public bool UserHasTypesSomething { get; set; }

        /// <summary>
        /// Restituisce il controllo di modifica per la cella corrente
        /// </summary>
        internal Control EditingControl
        {
            get
            {
                // After Dispose sets this flag the getter returns null instead of rebuilding the
                // panel through CreateEditingControl.
                if (IsDisposingEditingControl)
                    return null;

                // The editing panel lives on the GridColumn, so it is built by the first adorner
                // of that column that needs it and then reused by the column's other adorners.
                if (mGridColumn.EditingPanel == null)
                    CreateEditingControl();

                // The control is the panel's first child because CreateEditingControl adds it as
                // the only child of a freshly created Grid or WrapPanel.
                return (Control)mGridColumn.EditingPanel.Children[0];
            }
        }

        /// <summary>
        /// Gets a value indicating whether this adorner currently has focus.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the adorner has focus; otherwise, <c>false</c>.
        /// </value>
        public bool HasFocus
        {
            get
            {
                // True when the control itself or any element inside it holds focus;
                // IsKeyboardFocusWithin covers inner elements of composite editors.
                return EditingControl.IsFocused
                       || EditingControl.IsKeyboardFocused
                       || EditingControl.IsKeyboardFocusWithin;
            }
        }

        private AbstractDefinition ColumnDefinition
        {
            get
            {
                return mGridColumn.Definition;
            }
        }

        /// <summary>
        /// Tells whether the editor may give up focus now: false while a dropdown is open, or for
        /// ESCode while it requires validation. A missing control and every type not listed give
        /// true.
        /// </summary>
        public bool CanLooseFocus
        {
            get
            {
                if (EditingControl is null)
                {
                    return true;
                }

                bool lIsValid = true;
                // Dispatches on the runtime type name, so a subclass of one of these controls has
                // a different name, falls to the default case and reports true.
                switch (EditingControl.GetType().Name)
                {
                    case nameof(ESCode):
                        if (((ESCode)EditingControl).IsDropDownOpen || ((ESCode)EditingControl).RequireValidation)
                        {
                            lIsValid = false;
                        }
                        else
                        {
                            // does not control hasError
                            lIsValid = true;
                        }

                        break;

                    case nameof(ESDate):
                        lIsValid = !((ESDate)EditingControl).IsDropDownOpen;
                        break;

                    case nameof(ESComboBox):
                        lIsValid = !((ESComboBox)EditingControl).IsDropDownOpen;
                        break;

                    case nameof(ESGraphicComboBox):
                        lIsValid = !((ESGraphicComboBox)EditingControl).IsDropDownOpen;
                        break;

                    case nameof(ESCheckBox):
                        lIsValid = true;
                        break;

                    case nameof(ESAutoComplete):
                        lIsValid = !((ESAutoComplete)EditingControl).IsDropDownOpen;
                        break;

                    default:
                        lIsValid = true;
                        break;
                }

                return lIsValid;
            }
        }

        /// <summary>
        /// Indica se l'editor è attivo
        /// </summary>
        public bool IsEditActive
        {
            get
            {
                return mIsEditActive;
            }
            set
            {
                // The value passed in only counts for controls outside this list. A checkbox never
                // enters edit mode, and for the two combo boxes and the date picker the stored
                // state is derived from the dropdown instead: assigning false to a closed
                // ESComboBox still stores true, and assigning true while its dropdown is open
                // stores false.
                if (EditingControl is ESCheckBox)
                {
                    mIsEditActive = false;
                }
                else if (EditingControl is ESComboBox)
                {
                    mIsEditActive = !((ESComboBox)EditingControl).IsDropDownOpen;
                }
                else if (EditingControl is ESGraphicComboBox)
                {
                    mIsEditActive = !((ESGraphicComboBox)EditingControl).IsDropDownOpen;
                }
                else if (EditingControl is ESDate)
                {
                    mIsEditActive = !((ESDate)EditingControl).IsDropDownOpen;
                }
                else
                {
                    mIsEditActive = value;
                }
            }
        }

        #endregion

        #region Overridden methods
        // EXP: questo handler permette la gestione delle perdite di fuoco alternativa rispetto alla select col mouse.
        private void CellEditAdorner_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // LostKeyboardFocus bubbles, so this runs whenever any element inside the adorner
            // loses focus, including moves between inner parts of the control. Each case returns
            // without raising EditFinished while an open dropdown, modal or file dialog, an ESCode
            // browser, key selection or quick insert, or an inner element still holding focus
            // shows the user is still inside the editor. Types without a case, such as ESText and
            // the numeric editors, end the edit on every loss of keyboard focus.
            switch (EditingControl.GetType().Name)
            {
                case nameof(ESDate):
                    ESDate lDate = (ESDate)EditingControl;
                    if (lDate.IsDropDownOpen || lDate.IsKeyboardFocusWithin)
                    {
                        return;
                    }

                    break;
                case nameof(ESCode):
                    ESCode lCode = EditingControl as ESCode;
                    if (lCode.IsOpeningBrowser || lCode.UserIsSelectingKey || lCode.IsQuickInsertRunning)
                    {
                        return;
                    }

                    break;
                case nameof(ESComboBox):
                    ESComboBox lComboBox = EditingControl as ESComboBox;
                    // Unlike the other cases this checks IsKeyboardFocused on the combo box itself
                    // rather than focus anywhere within it.
                    if (lComboBox.IsDropDownOpen || lComboBox.IsKeyboardFocused)
                    {
                        return;
                    }

                    break;
                case nameof(ESGraphicComboBox):
                    ESGraphicComboBox lCombo = EditingControl as ESGraphicComboBox;
                    if (lCombo.IsDropDownOpen || lCombo.IsKeyboardFocusWithin)
                    {
                        return;
                    }

                    break;
                case nameof(ESModal):
                    ESModal lModal = EditingControl as ESModal;
                    if (lModal.IsOpen || lModal.IsKeyboardFocusWithin)
                    {
                        return;
                    }

                    break;
                case nameof(ESSelectFile):
                    ESSelectFile txt = EditingControl as ESSelectFile;
                    if (txt.IsKeyboardFocusWithin || txt.IsOpen)
                    {
                        return;
                    }

                    break;
            }

            // Reached only when no case above returned early.
            if (EditFinished != null)
            {
                EditFinished(this, new EventArgs());
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The adorned element is the cell itself. The handler subscribed here is removed in
        /// Dispose; the editing control is not touched until EditingControl is first read.
        /// </summary>
        public CellEditAdorner(Cell cell, GridColumn column) : base(cell)
        {
            mVisualChildren = new VisualCollection(this);
            mCell = cell;
            mGridColumn = column;
            LostKeyboardFocus += CellEditAdorner_LostKeyboardFocus;
        }
        #endregion

        /// <summary>
        /// Reads the edited value back from the control. For a code column with LinkedDataValue the
        /// control displays the linked value, so the cell's own value is taken from
        /// ESCode.EditValue, where SetDataValueOnEditingControl stored it. For a select column an
        /// indeterminate checkbox yields the integer 2 without conversion. Otherwise the dependency
        /// property named by DataPropertyName is read and, when a converter is set, converted back
        /// to EditingControlBoundType.
        /// </summary>
        public object Value
        {
            get
            {
                CodeDefinition lCodeDefinition = this.mCell.GridColumn.Definition as CodeDefinition;
                if (lCodeDefinition != null)
                {
                    if (!string.IsNullOrEmpty(lCodeDefinition.LinkedDataValue))
                        return ((ESCode)this.EditingControl).EditValue;
                }

                IControlBinding lControl = this.EditingControl as IControlBinding;
                if (this.mCell.GridColumn.Definition is SelectDefinition && !((ESCheckBox)this.EditingControl).IsChecked.HasValue)
                {
                    return 2;
                }

                object lValue = EditingControl.GetValue(lControl.DataPropertyName);
                if (lControl.Converter != null)
                {
                    lValue = lControl.Converter.ConvertBack(lValue, mGridColumn.EditingControlBoundType, lControl.ConverterParameter, null);
                }

                return lValue;
            }
        }
        /// <summary>
        /// Showing does not check mIsVisible, so every call with true runs ShowEditingControl
        /// again. Hiding happens only while the editor is visible; for ESCode it is skipped while a
        /// browser is opening or a key is being selected, leaving mIsVisible true so a later call
        /// can still hide it.
        /// </summary>
        internal void UpdateVisibilty(bool isVisible)
        {
            if (isVisible)
            {
                mIsVisible = true;
                ShowEditingControl();
                // Invalidating measure makes MeasureOverride run again with mIsVisible set, so the
                // adorner takes the control's size.
                InvalidateMeasure();
            }
            else
            {
                if (EditingControl != null && mIsVisible)
                {
                    // Exact type comparison, so only ESCode itself gets this deferral.
                    if (EditingControl.GetType() == typeof(ESCode))
                    {
                        ESCode lCode = (ESCode)EditingControl;
                        if (!lCode.IsOpeningBrowser && !lCode.UserIsSelectingKey)
                        {
                            mIsVisible = false;
                            HideEditingControl();
                        }
                    }
                    else
                    {
                        mIsVisible = false;
                        HideEditingControl();
                        InvalidateMeasure();
                    }
                }
            }
        }

        /// <summary>
        /// Rimuova l'editor dall'array di Adorner
        /// </summary>
        private void HideEditingControl()
        {
            // Dispatches on the editing control type named by the column definition, the same key
            // ShowEditingControl switches on, so each case removes the handlers its Show
            // counterpart added. Every specific case jumps with goto case to the shared block
            // under the ESText label; a type without a case throws NotSupportedException.
            switch (this.ColumnDefinition.GetEditingControlType().Name)
            {
                case nameof(ESCode):
                    var lCode = EditingControl as ESCode;

                    lCode.PreviewLostKeyboardFocus -= ESCode_PreviewLostKeyboardFocus;
                    lCode.LostKeyboardFocus -= mEditingControl_LostKeyboardFocus;
                    goto case nameof(ESText);

                case nameof(ESDate):
                    var lDateTimePicker = EditingControl as ESDate;

                    lDateTimePicker.PreviewLostKeyboardFocus -= mEditingControl_PreviewLostKeyboardFocus;
                    lDateTimePicker.LostKeyboardFocus -= mEditingControl_LostKeyboardFocus;
                    goto case nameof(ESText);

                case nameof(ESComboBox):
                    var lxComboBox = EditingControl as ESComboBox;
                    lxComboBox.PreviewLostKeyboardFocus -= mEditingControl_PreviewLostKeyboardFocus;
                    lxComboBox.PropertyChanged -= CellEditAdorner_PropertyChanged;

                    lxComboBox.LostKeyboardFocus -= mEditingControl_LostKeyboardFocus;
                    goto case nameof(ESText);

                case nameof(ESGraphicComboBox):
                    var lComboBox = EditingControl as ESGraphicComboBox;

                    lComboBox.LostKeyboardFocus -= mEditingControl_LostKeyboardFocus;
                    lComboBox.PropertyChanged -= CellEditAdorner_PropertyChanged;
                    goto case nameof(ESText);

                case nameof(ESModal):
                    var lModal = EditingControl as ESModal;

                    lModal.Close -= modalControl_Close;
                    goto case nameof(ESText);
                case nameof(ESAction):
                    EditingControl.IsEnabled = true;
                    goto case nameof(ESText);
                case nameof(ESCheckBox):
                    var lCheckBox = EditingControl as ESCheckBox;

                    lCheckBox.Checked -= CheckedChanged;
                    lCheckBox.Unchecked -= CheckedChanged;
                    goto case nameof(ESText);

                case nameof(ESAutoComplete):
                    var lDescribableControl = EditingControl as ESAutoComplete;

                    var lDefinition = this.ColumnDefinition as AutoCompleteDefinition;
                    // Puts back the QueryName of this column's definition, the value
                    // ShowEditingControl assigns when no ControlDescriptor is present.
                    lDescribableControl.QueryName = lDefinition.QueryName;
                    goto case nameof(ESText);

                default:
                    throw new NotSupportedException();
                case nameof(ESText):
                case nameof(ESTime):
                case nameof(ESPassword):
                case nameof(ESDouble):
                case nameof(ESInteger):
                case nameof(ESDecimal):
                case nameof(ESSelectFile):
                case "TristateCheckBox":
                    // Shared teardown for every supported type: removes the common handlers added
                    // at the end of ShowEditingControl. Removing a handler that was never added,
                    // such as the mouse handler on non-text controls, has no effect.
                    EditingControl.PreviewKeyDown -= mEditingControl_PreviewKeyDown;
                    EditingControl.LayoutUpdated -= OnEditingControlLayoutUpdated;
                    EditingControl.ContextMenuOpening -= mEditingControl_ContextMenuOpening;
                    EditingControl.PreviewMouseLeftButtonDown -= EditingControl_PreviewMouseLeftButtonDown;

                    // Detaches the editing panel from this adorner so another cell's adorner can
                    // add it to its own visual collection.
                    mVisualChildren.Clear();
                    // Reset on the field directly, because the IsEditActive setter derives its
                    // result from the control type and dropdown state.
                    mIsEditActive = false;

                    // elimina il limite impostato in precedenza
                    EditingControl.Width = double.NaN;
                    EditingControl.Height = double.NaN;

                    // A null Tag tells AddEditingControlToVisualCollection that no collection
                    // holds the panel any more.
                    EditingControl.Tag = null;

                    var lDataBoundParent = EditingControl as IControlBinding;
                    if (lDataBoundParent != null)
                    {
                        // Clears error text on the shared control so it does not carry over to the
                        // next cell that shows it.
                        lDataBoundParent.ErrorMessage = string.Empty;
                    }

                    var lTextBoxEditControl = EditingControl as TextboxBase;
                    if (lTextBoxEditControl != null)
                    {
                        var lTextDefinition = ColumnDefinition as TextDefinition;
                        // Multiline text editors grow their row through EditingTextbox_Loaded;
                        // stopping the scroll listener and setting the row container height back
                        // to NaN returns the row to automatic height.
                        if (lTextDefinition != null && lTextDefinition.IsMultiline)
                        {
                            lTextBoxEditControl.ListenScrollChanged(null);
                            if (mCell != null)
                            {
                                if (mCell.ItemContainer != null)
                                {
                                    mCell.ItemContainer.Height = double.NaN;
                                }
                            }

                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Before the panel exists, or while hidden, the adorner measures as a plain adorner. When
        /// visible, the control is measured against the adorned cell's rendered size with the
        /// height rounded, e.g. 100 x 20.6 becomes 100 x 21, and the adorner requests the control's
        /// desired size.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (mGridColumn.EditingPanel == null)
            {
                return base.MeasureOverride(constraint);
            }

            if (mIsVisible)
            {
                EditingControl.Measure(new Size(AdornedElement.RenderSize.Width, Math.Round(AdornedElement.RenderSize.Height)));
                return new Size(EditingControl.DesiredSize.Width, EditingControl.DesiredSize.Height);
            }

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (!mIsVisible)
            {
                return finalSize;
            }

            if (EditingControl != null && mGridColumn.EditingPanel != null)
            {
                UIElement lCellContent = (UIElement)VisualTreeHelper.GetParent(AdornedElement);
                if (lCellContent != null)
                {
                    // The control is placed one pixel up and left of the adorner origin and made
                    // one pixel wider and taller than the adorned element's visual parent, with
                    // the height rounded. For a parent of 120 x 22.4 the rectangle is (-1, -1,
                    // 121, 23); the control's resulting render size becomes the adorner's size.
                    EditingControl.Arrange(new Rect(-1, -1, lCellContent.RenderSize.Width + 1, Math.Round(lCellContent.RenderSize.Height + 1)));
                    return EditingControl.RenderSize;
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// These two overrides expose mVisualChildren as the adorner's visual children; without
        /// them WPF would not render or hit-test the editing panel.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return mVisualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return mVisualChildren[index];
        }

        #region Show e Hide
        /// <summary>
        /// Prepares the shared control for this cell. Per-type cases subscribe handlers and copy
        /// settings from the column definition, then jump with goto case to the shared
        /// TristateCheckBox block, which subscribes common handlers, sets binding name and browsing
        /// mode, pushes the value and attaches the panel. lCellValue starts as the cell value and
        /// is replaced only for code columns with a LinkedDataValue. Any exception is enriched with
        /// column, control and grid details and rethrown.
        /// </summary>
        private void ShowEditingControl()
        {
            try
            {
                // Reading EditingControl here creates the column's panel on first use, so every
                // case below works on that same instance.
                var lControl = this.EditingControl as IControlBinding;
                object lCellValue = mCell.Value;
                var lUseLinkedDataValue = false;
                UserHasTypesSomething = false;
                switch (this.ColumnDefinition.GetEditingControlType().Name)
                {
                    #region Case Entra o DoppiaProduzione
                    case nameof(ESCode):
                        var lCode = this.EditingControl as ESCode;
                        var lDefinition = this.ColumnDefinition as CodeDefinition;
                        lCode.PreviewLostKeyboardFocus += ESCode_PreviewLostKeyboardFocus;
                        lCode.LostKeyboardFocus += mEditingControl_LostKeyboardFocus;
                        //N.B.: se la definizione viene dal file xml deve ereditare le caratteristiche del controllo, in caso contrario dal control definition
                        if (lDefinition.ControlDescriptor == null && lDefinition.ViewName != lCode.ViewName)
                        {
                            lCode.ViewName = lDefinition.ViewName;
                        }

                        //N.B.: se la definizione viene dal file xml deve ereditare le caratteristiche del controllo, in caso contrario dal control definition
                        if (lDefinition.ControlDescriptor == null && lDefinition.Mask != lCode.Mask)
                        {
                            lCode.Mask = lDefinition.Mask;
                        }

                        // The view name used for the user key lookup comes from the descriptor
                        // when there is one, otherwise from the control after the copies above.
                        var lCodeViewName = lCode.ViewName;
                        if (lDefinition.ControlDescriptor != null)
                        {
                            lCodeViewName = ((CodeControlDescriptor)lDefinition.ControlDescriptor).ViewName;
                        }

                        // ViewNamesUserKeys maps a view name to a user key on the parent grid; a
                        // match pre-sets UserRequestedKey on the control.
                        if (!string.IsNullOrEmpty(lCodeViewName) && mCell.ParentGrid.ViewNamesUserKeys != null && mCell.ParentGrid.ViewNamesUserKeys.ContainsKey(lCodeViewName))
                        {
                            lCode.UserRequestedKey = mCell.ParentGrid.ViewNamesUserKeys[lCodeViewName];
                        }

                        // N.B.: lDefinition.LinkedDataValue ha una nomenclatura Item.Field (da verificare) 
                        if (!string.IsNullOrEmpty(lDefinition.LinkedDataValue))
                        {
                            // The displayed value is read from the row through the LinkedDataValue
                            // path instead of the bound field; lUseLinkedDataValue makes
                            // SetDataValueOnEditingControl also store the cell's own value in
                            // EditValue.
                            lCellValue = ListViewBase.GetValueFromItem(mCell.DataContext, lDefinition.LinkedDataValue);
                            lUseLinkedDataValue = true;
                        }

                        lCode.LostFocusPolicy = lDefinition.LostFocusPolicy;
                        // MaxLength comes from the grid's field definition for the bound name and
                        // is set again each time the editor is shown.
                        lCode.MaxLength = mCell.ParentGrid.GetMaxLenghtFromFieldDefinition(ColumnDefinition.RealBindingName);
                        goto case "TristateCheckBox";
                    #endregion

                    #region case ESDate
                    case nameof(ESDate):
                        var lDateTimePicker = this.EditingControl as ESDate;
                        lDateTimePicker.PreviewLostKeyboardFocus += mEditingControl_PreviewLostKeyboardFocus;
                        lDateTimePicker.LostKeyboardFocus += mEditingControl_LostKeyboardFocus;
                        goto case "TristateCheckBox";
                    #endregion

                    #region case EsComboBox
                    case nameof(ESComboBox):
                        var lComboBox = this.EditingControl as ESComboBox;
                        lComboBox.PreviewLostKeyboardFocus += mEditingControl_PreviewLostKeyboardFocus;
                        lComboBox.PropertyChanged += CellEditAdorner_PropertyChanged;

                        lComboBox.LostKeyboardFocus += mEditingControl_LostKeyboardFocus;
                        goto case "TristateCheckBox";
                    #endregion

                    #region case ESGraphicComboBox
                    case nameof(ESGraphicComboBox):
                        var lImageComboBox = this.EditingControl as ESGraphicComboBox;
                        lImageComboBox.LostKeyboardFocus += mEditingControl_LostKeyboardFocus;
                        lImageComboBox.PropertyChanged += CellEditAdorner_PropertyChanged;
                        goto case "TristateCheckBox";
                    #endregion

                    #region case ESModal
                    case nameof(ESModal):
                        var lModal = this.EditingControl as ESModal;
                        var lModalDefinition = this.ColumnDefinition as ModalDefinition;
                        lModal.Close += this.modalControl_Close;
                        //N.B.: se la definizione viene dal file xml deve ereditare le caratteristiche del controllo, in caso contrario dal control definition
                        if (lModalDefinition.ControlDescriptor == null && lModalDefinition.ItemName != lModal.ItemName)
                        {
                            lModal.ItemName = lModalDefinition.ItemName;
                        }

                        lModal.FormatInfo = lModalDefinition.FormatInfo;
                        lModal.MaxLength = mCell.ParentGrid.GetMaxLenghtFromFieldDefinition(ColumnDefinition.RealBindingName);
                        goto case "TristateCheckBox";
                    #endregion

                    #region case ESAction
                    case nameof(ESAction):
                        var lESAction = EditingControl as ESAction;
                        var lActionDefinition = (ActionDefinition)this.ColumnDefinition;
                        lESAction.Action = lActionDefinition.Action;
                        goto case "TristateCheckBox";
                    #endregion

                    case nameof(ESCheckBox):
                        var lCheckBox = this.EditingControl as ESCheckBox;
                        lCheckBox.Checked += CheckedChanged;
                        lCheckBox.Unchecked += CheckedChanged;
                        goto case "TristateCheckBox";

                    case nameof(ESPassword):
                    case nameof(ESText):
                        ((ESText)EditingControl).MaxLength = mCell.ParentGrid.GetMaxLenghtFromFieldDefinition(ColumnDefinition.RealBindingName);
                        goto case "TristateCheckBox";

                    case nameof(ESDouble):
                    case nameof(ESInteger):
                    case nameof(ESDecimal):
                        var lNumericEditingControl = EditingControl as NumericBase;
                        var lNumericDefinition = mCell.ColumnDefinition as AbstractNumericDefinition;
                        if (lNumericDefinition == null)
                        {
                            goto case "TristateCheckBox";
                        }

                        // The number format comes from the cell when it has one, otherwise from
                        // the column's numeric definition.
                        if (mCell.FormatInfo == null)
                        {
                            lNumericEditingControl.FormatInfo = lNumericDefinition.FormatInfo;
                        }
                        else
                        {
                            lNumericEditingControl.FormatInfo = mCell.FormatInfo;
                        }

                        // With a ControlDescriptor the definition's limits are not applied, and
                        // only a DecimalDefinition carries the limits used below.
                        if (lNumericDefinition.ControlDescriptor != null)
                        {
                            goto case "TristateCheckBox";
                        }

                        DecimalDefinition lDecimalDefinition = mCell.ColumnDefinition as DecimalDefinition;
                        if (lDecimalDefinition == null)
                        {
                            goto case "TristateCheckBox";
                        }

                        // ESInteger needs the bound field's CLR type name, lowercased, so
                        // FixMinValue and FixMaxValue can fit the decimal limits to it. The name
                        // comes from the DataTable column for a DataRowView, otherwise from the
                        // property type, otherwise from the extended entity's definitions matched
                        // case-insensitively; an extended entity with no matching definition
                        // continues with a null type name.
                        if (lNumericEditingControl is ESInteger)
                        {
                            string lType = null;
                            if (mCell.DataContext.GetType() == typeof(DataRowView))
                            {
                                lType = ((DataRowView)mCell.DataContext).Row.Table.Columns[mCell.ColumnDefinition.RealBindingName].DataType.Name.ToLower();
                            }
                            else
                            {
                                Type lPropertyType = TypeHelper.GetPropertyType(mCell.DataContext, mCell.ColumnDefinition.RealBindingName);
                                if (lPropertyType == null)
                                {
                                    if (mCell.DataContext is IEntityExtensions lEntityExtension && lEntityExtension.IsExtended)
                                    {
                                        var lColumnDef = lEntityExtension.Definitions.FirstOrDefault(a => a.Name.ToLower() == mCell.ColumnDefinition.RealBindingName.ToLower());
                                        if (lColumnDef != null)
                                        {
                                            lType = lColumnDef.ColumnType.Name.ToLower();
                                        }
                                    }
                                    else
                                    {
                                        // When the type cannot be resolved and the context is not
                                        // an extended entity, the cell receives an error message
                                        // and the method returns before the shared block, so the
                                        // control is neither wired up nor added for this cell.
                                        mCell.ErrorMessage = new TextItem("Impossibile recuperare il dato '{0}' in base al contesto di riga", -1, new string[] { mCell.ColumnDefinition.RealBindingName }).Text;
                                        return;
                                    }
                                }
                                else
                                {
                                    lType = lPropertyType.Name.ToLower();
                                }
                            }

                            // decimal.MinValue and decimal.MaxValue in the definition leave the
                            // control's current limit in place; any other value is applied.
                            if (lDecimalDefinition.MinValue != decimal.MinValue)
                            {
                                lNumericEditingControl.MinValue = ESInteger.FixMinValue(lDecimalDefinition.MinValue, lType);
                            }

                            if (lDecimalDefinition.MaxValue == decimal.MaxValue)
                            {
                                goto case "TristateCheckBox";
                            }

                            lNumericEditingControl.MaxValue = ESInteger.FixMaxValue(lDecimalDefinition.MaxValue, lType);
                            goto case "TristateCheckBox";
                        }

                        // Non-integer numeric controls take the definition's limits unchanged.
                        if (lDecimalDefinition.MinValue != decimal.MinValue)
                        {
                            lNumericEditingControl.MinValue = lDecimalDefinition.MinValue;
                        }

                        if (lDecimalDefinition.MaxValue == decimal.MaxValue)
                        {
                            goto case "TristateCheckBox";
                        }

                        lNumericEditingControl.MaxValue = lDecimalDefinition.MaxValue;
                        goto case "TristateCheckBox";

                    case nameof(ESTime):
                        var lTimeEditingControl = EditingControl as ESTime;
                        var lTimeDefinition = mCell.ColumnDefinition as TimeDefinition;
                        if (lTimeDefinition == null)
                        {
                            goto case "TristateCheckBox";
                        }

                        lTimeEditingControl.TimeInputFormat = lTimeDefinition.TimeInputFormat;
                        // The minimum is clamped at zero before conversion, e.g. a definition
                        // minimum of -30 gives 0 and 90 stays 90; Convert.ToInt32 rounds a
                        // fractional decimal to the nearest integer, with halves going to the even
                        // one.
                        lTimeEditingControl.MinValue = Convert.ToInt32(Math.Max(decimal.Zero, lTimeDefinition.MinValue));
                        lTimeEditingControl.MaxValue = Convert.ToInt32(lTimeDefinition.MaxValue);
                        goto case "TristateCheckBox";

                    case nameof(ESAutoComplete):
                        var lAutoCompleteEditingControl = EditingControl as ESAutoComplete;
                        var lAutoCompleteDefinition = mCell.ColumnDefinition as AutoCompleteDefinition;
                        if (lAutoCompleteDefinition == null)
                        {
                            goto case "TristateCheckBox";
                        }

                        // QueryName comes from the ControlDescriptor when one is set, otherwise
                        // from the definition.
                        if (lAutoCompleteDefinition.ControlDescriptor != null)
                        {
                            lAutoCompleteEditingControl.QueryName = ((AutoCompleteControlDescriptor)lAutoCompleteDefinition.ControlDescriptor).QueryName;
                            goto case "TristateCheckBox";
                        }

                        lAutoCompleteEditingControl.QueryName = lAutoCompleteDefinition.QueryName;
                        goto case "TristateCheckBox";

                    case nameof(ESSelectFile):
                        var lFileEditingControl = EditingControl as ESSelectFile;
                        var lFileDefinition = mCell.ColumnDefinition as SelectFileDefinition;
                        if (lFileDefinition == null)
                        {
                            goto case "TristateCheckBox";
                        }

                        lFileEditingControl.ShowFullPath = lFileDefinition.ShowFullPath;
                        lFileEditingControl.DialogType = lFileDefinition.DialogType;
                        goto case "TristateCheckBox";

                    default:
                        throw new NotSupportedException();

                    // Shared final step reached from every supported case through goto case, and
                    // also matched directly when the editing control type is named
                    // TristateCheckBox.
                    case "TristateCheckBox":
                        EditingControl.PreviewKeyDown += mEditingControl_PreviewKeyDown;
                        EditingControl.LayoutUpdated += OnEditingControlLayoutUpdated;

                        EditingControl.ContextMenuOpening += mEditingControl_ContextMenuOpening;

                        // Only text-box based controls and ESModal get the click handler, which
                        // works on their selected text.
                        if (this.EditingControl is TextboxBase || this.EditingControl is ESModal)
                        {
                            this.EditingControl.PreviewMouseLeftButtonDown += EditingControl_PreviewMouseLeftButtonDown;
                        }

                        //cancello il controllo di tipo menù di default, perché forza l'imposta di menù soddisfacendo qualsiasi ridefinizione utente
                        EditingControl.ContextMenu = null;
                        // IsBrowsing is forced on while the grid is browsing, otherwise it follows
                        // the cell's CanBeEdit; a browsing control stops key presses from starting
                        // edit mode in the key handler.
                        if (lControl != null)
                        {
                            lControl.RealBindingName = ColumnDefinition.RealBindingName;
                            if (!mCell.ParentGrid.IsBrowsing)
                            {
                                lControl.IsBrowsing = !mCell.CanBeEdit;
                            }
                            else
                            {
                                lControl.IsBrowsing = true;
                            }

                            // The value is pushed after RealBindingName and IsBrowsing are set and
                            // before the panel is attached to this adorner.
                            SetDataValueOnEditingControl(lControl, lCellValue, lUseLinkedDataValue);
                        }

                        AddEditingControlToVisualCollection();

                        break;
                }
            }
            catch (Exception ex)
            {
                // Diagnostic text attached to the exception: column, control type, number format,
                // descriptor, how the bound name resolves on the adorner's own DataContext, and
                // the parent grid's description and paths.
                StringBuilder lSb = new StringBuilder();
                if (ColumnDefinition is not null)
                {
                    lSb.AppendLine(String.Format("Column: {0}", ColumnDefinition.RealBindingName));
                    lSb.AppendLine(String.Format("EditingControlType: {0}", ColumnDefinition.GetEditingControlType().Name));
                    if (ColumnDefinition is AbstractNumericDefinition lNumericDefinition)
                    {
                        lSb.AppendLine(String.Format("Column.FormatInfo: {0}", lNumericDefinition.FormatInfo == null ? "null" : lNumericDefinition.FormatInfo.Name));
                    }
                    lSb.AppendLine(String.Format("ControlDescriptor: {0}", ColumnDefinition.ControlDescriptor == null ? "null" : ColumnDefinition.ControlDescriptor.GetType().Name));
                    if (!string.IsNullOrEmpty(ColumnDefinition.RealBindingName) && DataContext != null)
                    {
                        PropertyInfo lProperty = ReflectionHelper.GetProperty(DataContext.GetType(), ColumnDefinition.RealBindingName, -1);
                        if (lProperty is not null)
                        {
                            lSb.AppendLine("Proprietà " + lProperty.Name + " di tipo: " + lProperty.PropertyType.Name);
                        }
                        else
                        {
                            if (DataContext is IEntityExtensions lIExt)
                            {
                                Pellarex.EstroAF.Core.FieldColumnInfo lExtendedDefinition = lIExt.Definitions.FirstOrDefault(a => a.Name.ToLower() == ColumnDefinition.RealBindingName.ToLower());
                                if (lExtendedDefinition is not null)
                                {
                                    lSb.AppendLine("ExtensionDefinition: " + lExtendedDefinition.Name + " definita");
                                }
                            }
                            else
                            {
                                lSb.AppendLine("Non è possibile recuperare informazioni dal contesto");
                            }
                        }
                    }
                }
                else
                {
                    lSb.AppendLine("ColumnDefinition null");
                }

                if (this.EditingControl is not null)
                {
                    lSb.AppendLine(String.Format("EditingControl: {0}", this.EditingControl.GetType().Name));
                }
                else
                {
                    lSb.AppendLine("EditingControl null");
                }

                if (this.mCell is not null)
                {
                    IGridBinding lGrid = this.mCell.ParentGrid;
                    if (lGrid is not null)
                    {
                        lSb.AppendLine("mCell.ParentGrid definito con description " + ((ListViewBase)lGrid).Description);
                        if (lGrid is not null)
                        {
                            lSb.AppendLine("mCell.ParentGrid PropertyPath " + Convert.ToString(lGrid.PropertyPath) + " o AutoProperty " + Convert.ToString(lGrid.AutoProperty));
                        }
                    }
                    else
                    {
                        lSb.AppendLine("mCell.ParentGrid null");
                    }
                }
                else
                {
                    lSb.AppendLine("mCell null");
                }
                ex.AddDebugData(lSb.ToString());
                lSb.Clear();

                // throw without an operand rethrows the same exception with its original stack
                // trace and the added debug data.
                throw;
            }
        }

        /// <summary>
        /// Turns on edit mode when the user clicks a field whose whole non-empty text is selected,
        /// the state SetEditingCursor leaves while not editing. Text "125" with 3 selected
        /// characters switches to editing; an empty field or a partial selection does not. The
        /// event is not marked handled, so the click still reaches the control.
        /// </summary>
        private void EditingControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string lText = string.Empty;
            int lSelectionLength = 0;
            {
                var withBlock = EditingControl as TextboxBase;
                if (withBlock != null)
                {
                    lText = withBlock.Text;
                    lSelectionLength = withBlock.SelectedText.Length;
                }
            }
            {
                var withBlock = EditingControl as ESModal;
                if (withBlock != null)
                {
                    lText = Convert.ToString(withBlock.DataValue);
                    lSelectionLength = withBlock.SelectedText.Length;
                }
            }
            if (lText.Length > 0 && lSelectionLength == lText.Length)
            {
                IsEditActive = true;
            }
        }

        /// <summary>
        /// Writes the value into the dependency property named by DataPropertyName. With a
        /// converter the value is converted to EditingControlBoundType; without one it is written
        /// as is. For a linked value the converter receives cellValue, otherwise mCell.Value, which
        /// is where cellValue was read from in that case.
        /// </summary>
        private void SetDataValueOnEditingControl(IControlBinding controlBinding, object cellValue, bool isLinkedValue)
        {
            if (controlBinding.Converter != null)
            {
                if (mCell.ColumnDefinition is SelectDefinition)
                {
                    var lESCheckBox = EditingControl as ESCheckBox;
                    if (lESCheckBox != null)
                    {
                        // uso il converter di tipo TempTableColumnIsSelectedToBoolConverter per transformare il valore booleano in 3 stati
                        lESCheckBox.SetIsCheckedWithThreeState((bool?)controlBinding.Converter.Convert(cellValue, typeof(bool?), null, null));
                        // The select column's checkbox is first set in three-state mode from the
                        // converted value; when that comes out null the checkbox stays
                        // indeterminate and nothing else is written.
                        if (!lESCheckBox.IsChecked.HasValue)
                        {
                            return;
                        }
                    }
                }
                object lValue;
                if (isLinkedValue)
                    lValue = controlBinding.Converter.Convert(cellValue, mGridColumn.EditingControlBoundType, controlBinding.ConverterParameter, null);
                else
                    lValue = controlBinding.Converter.Convert(mCell.Value, mGridColumn.EditingControlBoundType, controlBinding.ConverterParameter, null);

                EditingControl.SetValue(controlBinding.DataPropertyName, lValue);
            }
            else
            {
                EditingControl.SetValue(controlBinding.DataPropertyName, cellValue);
            }

            // For a linked ESCode the display property holds the linked value while EditValue
            // keeps the cell's own value, which the Value getter returns.
            if (isLinkedValue && controlBinding is ESCode)
            {
                EditingControl.SetValue(ESCode.EditValueProperty, mCell.Value);
            }
        }

        /// <summary>
        /// A visual can have only one visual parent, so the shared panel is first removed from the
        /// collection of whichever adorner held it last, found through EditingControl.Tag, and Tag
        /// then points to this adorner's collection. Multiline text editors get a one-shot Loaded
        /// handler that starts the row-growing scroll listener. The closing invalidate and
        /// UpdateLayout calls make the adorner measure, arrange and render with its new child at
        /// once.
        /// </summary>
        private void AddEditingControlToVisualCollection()
        {
            TextboxBase lTextBoxEditControl = EditingControl as TextboxBase;
            if (lTextBoxEditControl != null)
            {
                lTextBoxEditControl.ForceEnsureVisualStateAfterLoaded();
            }

            if (EditingControl.Tag != null)
            {
                var lVisualChildren = (VisualCollection)EditingControl.Tag;
                EditingControl.Tag = null;
                lVisualChildren.Clear();
            }

            mVisualChildren.Add(mGridColumn.EditingPanel);
            EditingControl.Tag = mVisualChildren;
            if (lTextBoxEditControl is not null)
            {
                if (ColumnDefinition is TextDefinition lTextDefinition)
                {
                    if (lTextDefinition.IsMultiline)
                    {
                        lTextBoxEditControl.Loaded += EditingTextbox_Loaded;
                    }
                }
            }

            InvalidateArrange();
            InvalidateVisual();
            InvalidateMeasure();
            UpdateLayout();
        }

        private void ForceRefreshUI()
        {
            // Runs the same invalidate and layout sequence through Dispatcher.SafeSleep with 10
            // and the grid's cancellation token; it is called once the control has first taken
            // keyboard focus.
            Dispatcher.SafeSleep(10, () =>
            {
                // N.B.: fixa problemi di grafica in quanto alcune informazioni non vengono correttamente aggiornate
                InvalidateArrange();
                InvalidateVisual();
                InvalidateMeasure();
                UpdateLayout();
            }, mCell.ParentGrid.CancellationToken);
        }


        /// <summary>
        /// Runs once: it unsubscribes itself and listens for scroll changes of the multiline
        /// editor. Only a positive delta counts: the row container grows to the control's height
        /// plus delta when that exceeds the cell's height, capped at three themed content heights.
        /// With a content height of 20, a 40-high editor and a delta of 30, 70 exceeds a 40-high
        /// cell and the row becomes Min(70, 60) = 60.
        /// </summary>
        private void EditingTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            var lEditText = sender as TextboxBase;
            if (lEditText is not null)
            {
                lEditText.Loaded -= EditingTextbox_Loaded;
                lEditText.ListenScrollChanged(delta =>
                {
                    if (delta > 0)
                    {
                        var lActualHeight = EditingControl.ActualHeight + delta;
                        if (lActualHeight > mCell.ActualHeight)
                        {
                            mCell.ItemContainer.Height = Math.Min(lActualHeight, 3 * ControlTheme.ThemedResources.ContentHeight);
                        }
                    }
                });
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// aggiorna la cella corrente in coerenza con lo stato selezionato
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Writes the checkbox state into the cell as soon as it changes, without waiting for
            // EditFinished. Select columns store the converter's TempTableColumnIsSelected result;
            // boolean columns store the nullable IsChecked.
            var lESCheckBox = EditingControl as ESCheckBox;
            if (lESCheckBox != null)
            {
                if (mCell.ColumnDefinition is SelectDefinition)
                {
                    var lConverter = lESCheckBox as IControlBinding;
                    mCell.Value = (TempTableColumnIsSelected)lConverter.Converter.ConvertBack(lESCheckBox.IsChecked, typeof(TempTableColumnIsSelected), lConverter.ConverterParameter, null);
                }

                if (mCell.ColumnDefinition is BooleanDefinition)
                {
                    mCell.Value = lESCheckBox.IsChecked;
                }
            }
        }

        /// <summary>
        /// E' stata definita una gestione di tipo ri-define by behaviour
        /// che costringe a creare il menu solo all'ultimo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mEditingControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // In the grid's design mode the menu is suppressed by marking the event handled.
            // Otherwise the control's current menu, or a new empty one, is passed to
            // ReDefineContextMenu, which can replace it through its out parameter, and the result
            // is assigned only when it has items. Because ShowEditingControl sets ContextMenu to
            // null, the first opening after each show starts from a new menu.
            if (mCell.ParentGrid.IsDesignModeActive)
            {
                e.Handled = true;
                base.OnContextMenuOpening(e);
                return;
            }

            var lContextMenu = EditingControl.ContextMenu as ContextMenu;
            if (lContextMenu == null)
            {
                lContextMenu = new ContextMenu();
            }

            lContextMenu.HorizontalAlignment = HorizontalAlignment.Left;
            if (ReDefineContextMenu != null)
            {
                ReDefineContextMenu.Invoke(this, out lContextMenu);
            }

            if (lContextMenu is not null && lContextMenu.Items.Count > 0)
            {
                EditingControl.ContextMenu = lContextMenu;
            }

            base.OnContextMenuOpening(e);
        }

        private void mEditingControl_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus leaves the date editor for its own dropdown ToggleButton, handling the
            // preview event cancels the focus change, and the editor switches to edit mode with
            // the caret placed by SetEditingCursor.
            if (e.OldFocus.GetType() == typeof(ESDate) && e.NewFocus != null && e.NewFocus.GetType() == typeof(ToggleButton))
            {
                var lParentControl = WpfUtility.GetVisualParent<ESDate>(e.NewFocus as ToggleButton);
                if (lParentControl != null && lParentControl == EditingControl)
                {
                    e.Handled = true;
                    mIsEditActive = true;
                    SetEditingCursor();
                }
            }

            // A move from the control to a ComboBoxItem sets edit mode directly on the field,
            // bypassing the IsEditActive setter.
            if (e.OldFocus != null && e.OldFocus == EditingControl && e.NewFocus is ComboBoxItem)
            {
                mIsEditActive = true;
            }
        }

        /// <summary>
        /// Keeps keyboard focus in ESCode while it shows an error message, because handling the
        /// preview event cancels the focus change.
        /// </summary>
        private void ESCode_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var lControl = EditingControl as ESCode;
            if (lControl != null && !string.IsNullOrEmpty(lControl.ErrorMessage))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tells whether the editor, rather than the grid, should take a key, and only while edit
        /// mode is on. Normally that means non-navigation keys; while a date dropdown is open it is
        /// reversed and navigation keys go to the editor.
        /// </summary>
        internal bool CanAcceptKey(Key key)
        {
            if (EditingControl is ESDate && ((ESDate)EditingControl).IsDropDownOpen)
            {
                return IsEditActive && mCell.IsNavigationKey(key);
            }
            else
            {
                return IsEditActive && !mCell.IsNavigationKey(key);
            }
        }

        /// <summary>
        /// Reacts only to IsDropDownOpen: opening either combo box's dropdown requests edit mode
        /// when it is off. The request goes through the IsEditActive setter, which for these combo
        /// boxes stores the negation of IsDropDownOpen.
        /// </summary>
        private void CellEditAdorner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ESGraphicComboBox.IsDropDownOpen))
            {
                if (IsEditActive == false && sender.GetType().Name == nameof(ESGraphicComboBox))
                {
                    if (((ESGraphicComboBox)sender).IsDropDownOpen)
                    {
                        IsEditActive = true;
                        return;
                    }
                }

                if (IsEditActive == false && sender.GetType().Name == nameof(ESComboBox))
                {
                    if (((ESComboBox)sender).IsDropDownOpen)
                    {
                        IsEditActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// gestore di iscrizione all'evento HasFocus; usato per usare la lista di binding e rinfrescare
        /// il contenuto della cella. importante per le Date che visual non riesce a risolvere
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mEditingControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Acts only when focus comes back to the date editor from a list item, combo box item
            // or calendar day button, matched by type name; SetEditingCursor then restores the
            // caret or selection for the current edit state.
            if (e.OldFocus == null)
                return;
            if (e.OldFocus.GetType().Name == "ListBoxItem" || e.OldFocus.GetType().Name == "ComboBoxItem" || e.OldFocus.GetType().Name == "CalendarDayButton")
            {
                if (e.NewFocus != null && e.NewFocus.GetType() == typeof(ESDate))
                {
                    SetEditingCursor();
                }
            }
        }

        private bool EditingControlIsBrowsing
        {
            get
            {
                // False when there is no control or it does not implement IControlBinding.
                return EditingControl != null && EditingControl is IControlBinding && ((IControlBinding)EditingControl).IsBrowsing;
            }
        }

        private void mEditingControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key.System is reported while Alt is held, so Alt combinations neither start editing
            // nor reach the per-type handling. Any other key that is not F2 or a navigation key
            // starts edit mode unless the control is browsing or the cell is read-only. Left and
            // Right close an open combo dropdown, and Shift+F4 in a code field opens the column's
            // card and is handled.
            if (e.Key != Key.System)
            {
                if (!IsEditActive && e.Key != Key.F2 && !mCell.IsNavigationKey(e.Key) && !EditingControlIsBrowsing && !mCell.IsReadOnly)
                {
                    IsEditActive = true;
                }

                if (EditingControl != null)
                {
                    switch (EditingControl.GetType().Name)
                    {
                        case nameof(ESGraphicComboBox):
                            var lGraphicComboBox = (ESGraphicComboBox)EditingControl;
                            if (lGraphicComboBox.IsDropDownOpen && (e.Key == Key.Left || e.Key == Key.Right))
                            {
                                lGraphicComboBox.IsDropDownOpen = false;
                            }
                            break;
                        case nameof(ESComboBox):
                            var lComboBox = (ESComboBox)EditingControl;
                            if (lComboBox.IsDropDownOpen && (e.Key == Key.Left || e.Key == Key.Right))
                            {
                                lComboBox.IsDropDownOpen = false;
                            }
                            break;
                        case nameof(ESCode):
                            // combinazione Shift+F4
                            if (e.Key == Key.F4 && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                            {
                                mGridColumn.ShowCardOrActiveCard();
                                e.Handled = true;
                            }
                            break;
                    }
                }
            }

            // PATCH: funzione per controllare se il controllo è ridimensionato nel modo corretto
            if (e.Key == Key.F11)
            {
                // F11 is handled for every control, with or without Alt, and only forces a new
                // measure, arrange and render pass.
                e.Handled = true;
                InvalidateArrange();
                InvalidateVisual();
                InvalidateMeasure();
                UpdateLayout();
            }
        }

        /// <summary>
        /// Asks the cell through BeforeDataEdit whether editing may start. In the callback the
        /// input event is marked handled when the cell has an error, otherwise
        /// UserHasTypesSomething is set; the caller's callback then receives the cell's proceed
        /// flag unchanged.
        /// </summary>
        private void AdornerBeforeDataEdit(InputEventArgs e, Action<bool> callback)
        {
            // verifica se posso effettuare le operazioni di modifica della cella
            mCell.BeforeDataEdit((bool proceed) =>
            {
                e.Handled = mCell.HasError;
                if (!e.Handled)
                {
                    UserHasTypesSomething = true;
                }

                callback(proceed);
            });
        }

        private void OnEditingControlLayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires on layout passes anywhere in the dispatcher, so this pulls focus
            // into the shown control repeatedly until it holds both logical and keyboard focus,
            // except while its context menu is visible, a dropdown or modal is open, or ESCode is
            // opening its browser or selecting a key. It then unsubscribes itself, schedules
            // ForceRefreshUI and, at Background priority, copies the cell's error message to the
            // control. ESModal unsubscribes right after focusing its inner editor.
            if (mIsVisible && EditingControl != null)
            {
                // sulle stampe lente devono rimanere con il popup aperto
                if (EditingControl.ContextMenu != null && EditingControl.ContextMenu.IsVisible)
                {
                    return;
                }

                switch (EditingControl.GetType().Name)
                {
                    case nameof(ESDate):
                        if (!((ESDate)EditingControl).IsDropDownOpen)
                        {
                            EditingControl.Focus();
                        }
                        break;
                    case nameof(ESComboBox):
                        if (!((ESComboBox)EditingControl).IsDropDownOpen)
                        {
                            EditingControl.Focus();
                        }
                        break;
                    case nameof(ESGraphicComboBox):
                        if (!((ESGraphicComboBox)EditingControl).IsDropDownOpen)
                        {
                            EditingControl.Focus();
                        }
                        break;
                    case nameof(ESModal):
                        if (!((ESModal)EditingControl).IsOpen && !EditingControl.IsKeyboardFocusWithin)
                        {
                            ((ESModal)EditingControl).SetFocusOnEditingControl();
                            EditingControl.LayoutUpdated -= OnEditingControlLayoutUpdated;
                        }
                        break;
                    case nameof(ESCode):
                        ESCode lCode = EditingControl as ESCode;
                        if (!lCode.IsOpeningBrowser && !lCode.UserIsSelectingKey)
                        {
                            EditingControl.Focus();
                        }
                        break;
                    default:
                        EditingControl.Focus();
                        break;
                }

                if (EditingControl.IsFocused && EditingControl.IsKeyboardFocused)
                {
                    EditingControl.LayoutUpdated -= OnEditingControlLayoutUpdated;
                    // PATCH: fixa problemi di grafica in quanto alcune informazioni non vengono correttamente aggiornate
                    ForceRefreshUI();

                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        var ci = EditingControl as IControlBinding;
                        if(ci != null)
                        {
                            ci.ErrorMessage = mCell.ErrorMessage;
                        }
                    }, DispatcherPriority.Background, mCell.ParentGrid.CancellationToken);
                }
            }
        }

        /// <summary>
        /// Builds the column's shared panel around mGridColumn.EditingControl and stores it in
        /// mGridColumn.EditingPanel; it does nothing when column, definitions, cell or data context
        /// are missing. The bound CLR type is resolved only while the column has none, from the
        /// DataTable column, the property type or the entity's extensions, and is skipped for
        /// action columns and empty binding names.
        /// </summary>
        private void CreateEditingControl()
        {
            try
            {
                if (mGridColumn == null || ColumnDefinition == null || mCell == null || mCell.ColumnDefinition == null || mCell.DataContext == null)
                    return;
            
                var lEditingControl = mGridColumn.EditingControl;
                if (mGridColumn.EditingControlBoundType == null && !string.IsNullOrEmpty(ColumnDefinition.RealBindingName) && this.mCell.ColumnDefinition.GetType() != typeof(ActionDefinition))
                {
                    if (mCell.DataContext is DataRowView)
                    {
                        DataRowView lRow = (DataRowView)mCell.DataContext;
                        mGridColumn.EditingControlBoundType = lRow.Row.Table.Columns[ColumnDefinition.RealBindingName].DataType;
                    }
                    else
                    {
                        Type lType = TypeHelper.GetPropertyType(mCell.DataContext, ColumnDefinition.RealBindingName);
                        if (lType != null)
                        {
                            mGridColumn.EditingControlBoundType = lType;
                        }
                        else
                        {
                            AbstractBindableEntity lBindableEntity = mCell.DataContext as AbstractBindableEntity;
                            mGridColumn.EditingControlBoundType = lBindableEntity.Extensions.GetPropertyType(ColumnDefinition.RealBindingName);
                        }
                    }
                }

                // pre-assegno le definizioni di controllo
                {
                    var withBlock = lEditingControl as IControlBinding;
                    if (withBlock != null)
                    {
                        // assegnazione delle definizioni del controllo
                        if (ColumnDefinition.ControlDescriptor != null)
                        {
                            // A ControlDescriptor on the definition is handed to the control
                            // through the dependency property named by
                            // ControlDescriptorPropertyName, before the control is placed in its
                            // panel.
                            lEditingControl.SetValue(withBlock.ControlDescriptorPropertyName, ColumnDefinition.ControlDescriptor);
                        }
                    }
                }

                Panel lPanel = null;
                // Multiline text uses a Grid and switches the ESText into multiline mode; any
                // other editor sits in a WrapPanel.
                if (ColumnDefinition is TextDefinition lTextDefinition && lTextDefinition.IsMultiline)
                {
                    lPanel = new Grid();
                   ((ESText)lEditingControl).EnableMultiline();
                }
                else
                {
                    lPanel = new WrapPanel();
                }
                lPanel.Children.Add(lEditingControl);
                mGridColumn.EditingPanel = lPanel;

                if (lEditingControl is IControlBinding lControlBinding)
                {
                    // Marks the binding set-up as done once the control is in its panel.
                    lControlBinding.IsDataBindingInitialized = true;
                }
            }
            catch (Exception lEx)
            {
                // Adds the bound name, data context type, extension names and container settings
                // to the exception, then rethrows it unchanged.
                if (mCell != null)
                {
                    if (mCell.ColumnDefinition is not null)
                    {
                        lEx.AddInfo("PropertyName", mCell.ColumnDefinition.RealBindingName);
                    }

                    if (mCell.DataContext is not null)
                    {
                        var lDataContext = mCell.DataContext;
                        lEx.AddInfo("Cell.DataContext.GetType()", lDataContext.GetType());
                        if (lDataContext is AbstractBindableEntity lABE)
                        {
                            if (lABE.Extensions is not null)
                            {
                                if(lABE.Extensions.Definitions is not null)
                                {
                                    lEx.AddInfo("Cell.DataContext.Extension", string.Join(", ", lABE.Extensions.Definitions.Select(a => a.Name).ToArray()));
                                }
                            }
                        }
                    }

                    if (mCell.ParentGrid is not null && mCell.ParentGrid.ContainerSettings is not null)
                    {
                        lEx.AddInfo("ItemName", mCell.ParentGrid.ContainerSettings.ItemName);
                        lEx.AddInfo("Personalizzato", mCell.ParentGrid.ContainerSettings.IsCustom);
                    }
                    else
                    {
                        lEx.AddInfo("ItemName", "not defined");
                    }
                }
                else
                {
                    lEx.AddInfo("Cell", "null");
                }
                throw;
            }
        }

        /// <summary>
        /// Gestisce la chiusura della finestra modale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modalControl_Close(object sender, EventArgs e)
        {
            // The owner's ModalCloseHandler runs first, then the adorner updates its layout.
            OnModalCloseHandler(sender, e);
            UpdateLayout();
        }

        private void OnModalCloseHandler(object sender, EventArgs e)
        {
            if (ModalCloseHandler != null)
            {
                ModalCloseHandler(sender, e);
            }
        }
        #endregion

        #region Gestori
        /// <summary>
        /// Gestisce i caratteri di visulizazione che vengono posti correttamente
        /// solo all'apertura dell'editing. Se si esguisse su tutti i movimenti
        /// di cella, verrebbero mantenute solo le selezioni sulle altre celle.
        /// </summary>
        internal void SetEditingCursor()
        {
            // Only text-box based controls are affected. In edit mode the caret goes to the end
            // with no selection; otherwise all text is selected from position 0, e.g. for "abc"
            // CaretIndex 0 and SelectionLength 3, the state the click handler recognises to switch
            // into edit mode.
            if (EditingControl == null)
                return;
            if (EditingControl is TextboxBase)
            {
                if (mIsEditActive)
                {
                    ((TextboxBase)EditingControl).CaretIndex = ((TextboxBase)EditingControl).Text.Length;
                    ((TextboxBase)EditingControl).SelectionLength = 0;
                }
                else
                {
                    ((TextboxBase)EditingControl).CaretIndex = 0;
                    ((TextboxBase)EditingControl).SelectionLength = ((TextboxBase)EditingControl).Text.Length;
                }
            }
        }
        #endregion
        #region IDisposable Support
        /// <summary>
        /// Removes the constructor's handler, the adorner's bindings and the handlers in its visual
        /// tree, then runs HideEditingControl while EditingControl still returns the control.
        /// IsDisposingEditingControl is set afterwards, so later reads of EditingControl give null
        /// instead of rebuilding the panel.
        /// </summary>
        public void Dispose()
        {
            LostKeyboardFocus -= CellEditAdorner_LostKeyboardFocus;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            if (EditingControl != null)
            {
                HideEditingControl();
                IsDisposingEditingControl = true;

                var lBind = EditingControl as IControlBinding;
                if (lBind != null && !string.IsNullOrEmpty(lBind.ControlDescriptorName))
                {
                    EditingControl.SetValue(lBind.ControlDescriptorPropertyName, null);
                }

                var lDispose = EditingControl as IDisposable;
                if (lDispose != null)
                {
                    lDispose.Dispose();
                }
            }

            // Clears any visual children still attached, including when no editing control was
            // available to hide.
            if (mVisualChildren.Count > 0)
            {
                mVisualChildren.Clear();
            }
        }

        /// <summary>
        /// Re-pushes the current cell value into an already shown control, resolving a code
        /// column's LinkedDataValue as ShowEditingControl does, without re-subscribing handlers or
        /// touching the visual tree.
        /// </summary>
        internal void UpdateDataValueOnEditingControl()
        {
            var lControl = EditingControl as IControlBinding;
            if (lControl != null)
            {
                object lCellValue = mCell.Value;
                bool lUseLinkedDataValue = false;
                CodeDefinition lCodeDefinition = mCell.ColumnDefinition as CodeDefinition;
                if (lCodeDefinition != null)
                {
                    // N.B.: lDefinition.LinkedDataValue ha una nomenclatura Item.Field (da verificare) 
                    if (!string.IsNullOrEmpty(lCodeDefinition.LinkedDataValue))
                    {
                        lCellValue = ListViewBase.GetValueFromItem(mCell.DataContext, lCodeDefinition.LinkedDataValue);
                        lUseLinkedDataValue = true;
                    }
                }

                SetDataValueOnEditingControl(lControl, lCellValue, lUseLinkedDataValue);
            }
        }

        /// <summary>
        /// Returns the text the control currently shows. It reads mGridColumn.EditingControl
        /// directly, so it never creates the editing panel, and returns empty when column, control
        /// or cell is missing. Text-based editors read TextBox.TextProperty, combo boxes the Text
        /// of the selected item, checkboxes IsChecked as "True", "False" or an empty string when
        /// indeterminate, and action columns the definition's Text.
        /// </summary>
        internal string GetActualText()
        {
            if (mGridColumn != null && mGridColumn.EditingControl != null && mCell != null)
            {
                var lControl = mGridColumn.EditingControl;
                switch (mGridColumn.EditingControl.GetType().Name)
                {
                    case nameof(ESCode):
                    case nameof(ESDate):
                    case nameof(ESTime):
                    case nameof(ESText):
                    case nameof(ESInteger):
                    case nameof(ESDecimal):
                    case nameof(ESDouble):
                    case nameof(ESAutoComplete):
                    case nameof(ESSelectFile):
                        return (string)lControl.GetValue(TextBox.TextProperty);
                    case nameof(ESComboBox):
                        return ((ComboItem)((ESComboBox)lControl as ESComboBox).SelectedItem).Text;
                    case nameof(ESCheckBox):
                        return ((ESCheckBox)lControl as ESCheckBox).IsChecked.ToString();
                    case "TristateCheckBox":
                        return ((ESCheckBox)lControl as ESCheckBox).IsChecked.ToString();
                    case nameof(ESGraphicComboBox):
                        return ((GraphicComboItem)((ESGraphicComboBox)lControl as ESGraphicComboBox).SelectedItem).Text;
                    case nameof(ESModal):
                        return string.Empty;
                    case nameof(ESAction):
                        ActionDefinition lActionDefinition = mCell.ColumnDefinition as ActionDefinition;
                        if (!string.IsNullOrEmpty(lActionDefinition.Text))
                            return lActionDefinition.Text;
                        else
                            return string.Empty;

                    default:
                        return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }


        #endregion
    }
}
