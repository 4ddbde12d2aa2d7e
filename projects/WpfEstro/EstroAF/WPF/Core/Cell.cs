/*
 * Displays one property of a row item inside a grid row, enters editing through an adorner that
 * hosts the editing control, and drives keyboard and mouse navigation between cells and rows. The
 * cell finds its column in OnApplyTemplate by locating its parent ContentPresenter among the
 * GridViewRowPresenter children. Column, format and parent-grid lookups therefore only work once
 * the template is applied inside a ListViewItem. Values are read and written through a property
 * descriptor named by the column definition's RealBindingName, passing through
 * ESGridCellValueConverter. Text, check box and image parts are refreshed by EnsureText. Colors
 * come from EnsureVisualState and EnsureForeground, and most deferred work is queued on the
 * Dispatcher with the parent grid's cancellation token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Each instance is bound to one column, found from the visual tree. It talks to its ESGrid for
    /// current-cell tracking, selection, format conditions and before-edit approval. The edit
    /// adorner owns the real editing control; the cell commits that control's value back into the
    /// data item when it leaves edit mode.
    /// </summary>
    public class Cell : ContentControl, INotifyPropertyChanged, IBindingCell, IDisposable
    {                                      
        /// <summary>
        /// Template part named PART_Border; receives the error message and background brush, and is
        /// disposed in Dispose.
        /// </summary>
        protected Border mBorder;
        protected Path mCellImage;
        protected Image mImageControl;
        /// <summary>
        /// Local copies of the Foreground and Background dependency property values, kept by the
        /// change callbacks. Format-condition aspects and descriptor script colors can override
        /// them when the parts are painted.
        /// </summary>
        private Brush mForeground;
        private Brush mBackground;
        /// <summary>
        /// Stored by OnFontWeightPropertyChanged and copied to the text block by EnsureForeground
        /// unless the format-condition aspect sets its own weight.
        /// </summary>
        private FontWeight mFontWeight = FontWeights.Normal;
        /// <summary>
        /// Assigned in OnApplyTemplate from the row presenter's column at this cell's position. It
        /// stays null until then, so ColumnDefinition also returns null before the template is
        /// applied.
        /// </summary>
        private GridColumn mGridColumn;
        internal GridColumn GridColumn
        {
            get { return mGridColumn; }
        }

        /// <summary>
        /// Set on a left press over an action column and cleared on release, so the action fires
        /// only when both press and release land on this cell.
        /// </summary>
        private bool mActionCellClicked = false;
        protected System.Windows.Controls.Grid mPartPanel;
        /// <summary>
        /// Raw edit permission set through the internal CanBeEdit setter; the public getter also
        /// factors in IsReadOnly.
        /// </summary>
        private bool mCanBeEdit = true;
        protected FormatInfo mFormatInfo;
        private System.Windows.Shapes.Rectangle mPartErrorBounds;
        private TextBlock mPART_TextBlockPart;
        /// <summary>
        /// Created lazily the first time IsEditing is set on a cell with a data item and a parent
        /// grid. Key handlers dereference it without a null check, so they rely on that first edit
        /// having happened.
        /// </summary>
        internal CellEditAdorner mCellEditAdorner;
        /// <summary>
        /// Used both to convert the raw property value for display (Convert) and to turn edited
        /// values back into the property's type (ConvertBack).
        /// </summary>
        private ESGridCellValueConverter mConverter = new ESGridCellValueConverter();
        /// <summary>
        /// Cached by the ParentGrid getter; CancellationToken and a few handlers read the field
        /// directly, so they see null until ParentGrid has been read once.
        /// </summary>
        private ESGrid mParentGrid;
        /// <summary>
        /// Row presenter found in OnApplyTemplate; column indexes used to find sibling cells are
        /// positions in its full Columns collection, hidden columns included.
        /// </summary>
        private GridViewRowPresenter mRowPresenter;
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(
           "TextAlignment", typeof(TextAlignment), typeof(Cell), new FrameworkPropertyMetadata(TextAlignment.Left, OnTextAlignmentChanged));

        /// <summary>
        /// Snapshot taken when edit mode starts. ValueHasChanged compares it, as a string, with the
        /// editing control's value to decide whether leaving edit must write back.
        /// </summary>
        private object mLastValue = null;
        /// <summary>
        /// True only while IsEditing writes the adorner's value into the data item.
        /// EnsureDataContextValueChanged then skips pushing that same value back into the editing
        /// control.
        /// </summary>
        private bool mIsChangedValue = false;
        /// <summary>
        /// Starts empty rather than null. The setter only reacts to real changes and then updates
        /// the border, editing control and error rectangle.
        /// </summary>
        private string mErrorMessage = string.Empty;
        private bool mIsEditing = false;
        private bool mHasError = false;
        /// <summary>
        /// Set through IBindingCell.SetFormatConditionBrush. Its non-null Background, Foreground
        /// and FontWeight take precedence over the cell's own values when painting.
        /// </summary>
        private FormatConditionAspect mFormatConditionAspect;
        /// <summary>
        /// Points the default style key at Cell so the theme's Cell template is used. It also
        /// attaches change callbacks to Foreground, Background and FontWeight so template parts are
        /// repainted. Background's default is replaced with null, so an unset background falls
        /// through to the transparent or format-condition brush.
        /// </summary>
        static Cell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Cell),
                new FrameworkPropertyMetadata(typeof(Cell)));

            ForegroundProperty.OverrideMetadata(typeof(Cell), new FrameworkPropertyMetadata(
                ForegroundProperty.DefaultMetadata.DefaultValue,
                OnForegroundPropertyChanged));

            BackgroundProperty.OverrideMetadata(typeof(Cell), new FrameworkPropertyMetadata(
                 (object)null, OnBackgroundPropertyChanged));

            FontWeightProperty.OverrideMetadata(typeof(Cell), new FrameworkPropertyMetadata(
                FontWeightProperty.DefaultMetadata.DefaultValue,
                OnFontWeightPropertyChanged));

        }
        /// <summary>
        /// Event handlers are attached only outside the designer; Dispose detaches the same set.
        /// </summary>
        public Cell()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                this.GotFocus += this.Cell_GotFocus;
                this.KeyDown += this.Cell_KeyDown;
                this.PreviewKeyDown += this.Cell_PreviewKeyDown;
                this.PreviewLostKeyboardFocus += this.Cell_PreviewLostKeyboardFocus;
                this.DataContextChanged += this.Cell_DataContextChanged;
                this.PreviewGotKeyboardFocus += this.Cell_PreviewGotKeyboardFocus;
            }
        }
        /// <summary>
        /// Brushes are compared by their ToString text, not by reference. For example, a new
        /// SolidColorBrush whose text is #FF000000 replacing another with the same text causes no
        /// repaint. A null on either side compares null with a string and so does repaint.
        /// </summary>
        private static void OnForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Cell lResult = d as Cell;
            Brush lNewBrush = e.NewValue as Brush;
            Brush lOldBrush = e.OldValue as Brush;
            string lNewBrushName = null;
            string lOldBrushName = null;
            if (lNewBrush != null)
            {
                lNewBrushName = lNewBrush.ToString();
            }
            if (lOldBrush != null)
            {
                lOldBrushName = lOldBrush.ToString();
            }
            // Only a real change updates mForeground and repaints the text block with the font and
            // color rules in EnsureForeground.
            if (lNewBrushName != lOldBrushName)
            {
                lResult.mForeground = lNewBrush;
                lResult.EnsureForeground();
            }
        }

        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // background 
            Cell lResult = d as Cell;
            Brush lNewBrush = e.NewValue as Brush;
            Brush lOldBrush = e.OldValue as Brush;
            string lNewBrushName = null;
            string lOldBrushName = null;
            if (lNewBrush != null)
            {
                lNewBrushName = lNewBrush.ToString();
            }
            if (lOldBrush != null)
            {
                lOldBrushName = lOldBrush.ToString();
            }
            // Same text comparison as for the foreground; EnsureVisualState repaints the border
            // and then calls EnsureForeground.
            if (lNewBrushName != lOldBrushName)
            {
                lResult.mBackground = lNewBrush;
                lResult.EnsureVisualState();
            }
        }
        private static void OnFontWeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Cell lResult = d as Cell;

            if (lResult != null)
            {
                FontWeight lNewFontWeight = (FontWeight)e.NewValue;
                FontWeight lOldFontWeight = (FontWeight)e.OldValue;
                // FontWeight is a struct, so the unboxed old and new values compare by value.
                if (lNewFontWeight != lOldFontWeight)
                {
                    lResult.mFontWeight = lNewFontWeight;
                    lResult.EnsureForeground();
                }
            }
        }
        /// <summary>
        /// When the grid has queued a target column (NextColumnIndex zero or more), focus arriving
        /// at this row is redirected to that column's cell. The index counts only visible columns,
        /// so it is mapped back to the full Columns position that FindVisualChildAtIndex expects.
        /// Example: columns A (width 0), B and C with NextColumnIndex 1 select C, full index 2.
        /// ElementAt requires the index to be below the visible-column count.
        /// </summary>
        private void Cell_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.ParentGrid.NextColumnIndex >= 0)
            {
                int lIndex = this.ParentGrid.NextColumnIndex;
                GridViewColumn column = GetVisibileColumnList().ElementAt(this.ParentGrid.NextColumnIndex);
                if (column != null)
                {
                    lIndex = mRowPresenter.Columns.IndexOf(column);
                }
                Cell lCell = WpfUtility.FindVisualChildAtIndex<Cell>(mRowPresenter, lIndex);
                // Reset before focusing so the redirect happens once and the focus call on the
                // target cell is not redirected again.
                this.ParentGrid.NextColumnIndex = -1;
                if (lCell != null)
                {
                    // Marking the event handled stops this cell from taking the focus the target
                    // cell is about to get.
                    e.Handled = true;
                    lCell.Focus();
                }                
            }
        }
        /// <summary>
        /// A column with ActualWidth 0 counts as hidden; the result is evaluated lazily over the
        /// presenter's current columns.
        /// </summary>
        private IEnumerable<GridViewColumn> GetVisibileColumnList()
        {
            return mRowPresenter.Columns.Where(a => a.ActualWidth > 0);
        }
        /// <summary>
        /// When set, this format overrides the numeric column's own FormatInfo in Text. Assigning a
        /// different instance re-renders the text at once.
        /// </summary>
        public FormatInfo FormatInfo
        {
            get
            {
                return mFormatInfo;
            }
            set
            {
                if (mFormatInfo != value)
                {
                    mFormatInfo = value;
                    this.EnsureText();
                }
            }
        }
        public bool ExternalFormatImposed
        {
            get;
            set;
        }
        public Object ImposingValue
        {
            get;
            set;
        }

        /// <summary>
        /// A recycled or detached container gets the DisconnectedSource sentinel as its data
        /// context, and only the listener on the old item is removed. For a real change, the listener moves from the old
        /// item to the new one. It is removed before being added, so an item seen twice keeps a
        /// single subscription.
        /// </summary>
        private void Cell_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == BindingOperations.DisconnectedSource)
            {
                INotifyPropertyChanged oldNotifyPropertyChanged = e.OldValue as INotifyPropertyChanged;
                if (oldNotifyPropertyChanged != null)
                {
                    oldNotifyPropertyChanged.PropertyChanged -= this.DataContext_PropertyChanged;
                }
                return;
            }

            // New data can change conditional formatting for the whole row, so the row is
            // re-verified synchronously via SafeInvoke before the listener moves to the new item.
            if (this.ColumnDefinition != null && this.ParentGrid != null && this.FormatConditions.Count > 0)
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    this.ParentGrid.VerifyColumnConditionOnRow(this.ItemContainer, 0);
                }, this.CancellationToken);
            }

            INotifyPropertyChanged notifyPropertyChanged = e.OldValue as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= this.DataContext_PropertyChanged;
            }

            INotifyPropertyChanged newNotifyPropertyChanged = e.NewValue as INotifyPropertyChanged;
            if (newNotifyPropertyChanged != null)
            {
                newNotifyPropertyChanged.PropertyChanged -= this.DataContext_PropertyChanged;
                newNotifyPropertyChanged.PropertyChanged += this.DataContext_PropertyChanged;

                // Action columns take their text from the definition, not the item, so they are
                // not re-rendered here.
                if (this.ColumnDefinition != null && this.ColumnDefinition.Type != typeof(ActionDefinition))
                {
                    this.EnsureText();
                }
                // Any error shown for the previous item is cleared once the cell holds a new
                // notifying item.
                ErrorMessage = string.Empty;
            }
        }
        /// <summary>
        /// Returns null until OnApplyTemplate has assigned mGridColumn, which is why many members
        /// test it before use.
        /// </summary>
        public AbstractDefinition ColumnDefinition
        {
            get
            {
                if (mGridColumn != null)
                {
                    return mGridColumn.Definition;
                }
                return null;
            }
        }
        public bool CanBeEdit
        {
            get
            {
                // Editing requires both the internal flag and a non-read-only state; IsReadOnly
                // needs ParentGrid and ColumnDefinition to be available.
                return mCanBeEdit && !IsReadOnly;
            }
            internal set
            {
                if (mCanBeEdit != value)
                {
                    mCanBeEdit = value;
                }
            }
        }
        /// <summary>
        /// The lookup goes through the ListViewItem container; if that is not yet in the visual
        /// tree the result is null and the lookup is retried on the next read.
        /// </summary>
        internal ESGrid ParentGrid
        {
            get
            {
                if (mParentGrid == null)
                {
                    mParentGrid = ItemsControl.ItemsControlFromItemContainer(this.ItemContainer) as ESGrid;
                }
                return mParentGrid;
            }
        }
        /// <summary>
        /// Walks up the visual tree on every read; nothing is cached.
        /// </summary>
        internal ListViewItem ItemContainer
        {
            get
            {
                return WpfUtility.GetVisualParent<ListViewItem>(this);
            }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        private static void OnTextAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Cell)d as Cell).EnsureTextAlignment();
        }

        /// <summary>
        /// Virtual so derived cells can snapshot a different representation before editing starts;
        /// called when IsEditing turns true.
        /// </summary>
        protected virtual void ReadLastValue()
        {
            mLastValue = this.Value;
        }

        /// <summary>
        /// Returns null without a column or data item, and for action columns. Otherwise it reads
        /// the property through TypeHelper's descriptor and passes the value through the converter.
        /// DBNull is mapped to DBHelper's default for the property type. Each read repeats the
        /// descriptor lookup, so callers reading Value several times pay for it each time.
        /// </summary>
        public Object Value
        {
            get
            {
                if (this.ColumnDefinition == null || this.DataContext == null)
                {
                    return null;
                }

                if (this.ColumnDefinition.Type == typeof(ActionDefinition))
                {
                    return null;
                }

                try
                {
                    PropertyDescriptor lPropertyDescriptor = TypeHelper.GetPropertyDescriptor(this.DataContext, this.ColumnDefinition.RealBindingName);
                    object lValue = lPropertyDescriptor.GetValue(this.DataContext);

                    if (this.mConverter != null)
                    {
                        lValue = this.mConverter.Convert(lValue, null, null, null);
                    }
                    return lValue == DBNull.Value ? DBHelper.GetDefaultValue(lPropertyDescriptor.PropertyType) : lValue;
                }
                catch (Exception ex)
                {
                    this.ErrorMessage = new TextItem("Non è stato possibile recuperare il valore della proprietà {0}, controllare la definzione della colonna per tale proprietà, errore: ",
                        -1,
                        new String[] { this.ColumnDefinition.RealBindingName, ex.Message }).Text;
                    return DBHelper.GetDefaultValue(this.ColumnDefinition.GetDataType());
                }
            }

            // Requires ColumnDefinition to be set. Writes to action or read-only columns are
            // ignored. The value is converted back to the property's type before SetValue, and the
            // text is refreshed afterwards. Failures are reported through ErrorMessage rather than
            // thrown.
            set
            {
                if (this.ColumnDefinition.Type == typeof(ActionDefinition))
                {
                    return;
                }

                if (!this.ColumnDefinition.IsReadOnly)
                {
                    try
                    {
                        object lValue = value;

                        PropertyDescriptor lPropertyDescriptor = TypeHelper.GetPropertyDescriptor(this.DataContext, this.ColumnDefinition.RealBindingName);
                        if (this.mConverter != null)
                        {
                            lValue = this.mConverter.ConvertBack(value, lPropertyDescriptor.PropertyType, null, null);
                        }
                        lPropertyDescriptor.SetValue(this.DataContext, lValue);
                        this.EnsureText();
                    }
                    catch (Exception ex)
                    {
                        this.ErrorMessage = new TextItem("Non è stato possibile impostare il valore richiesto sulla proprietà {0}, controllare la definzione della colonna per tale proprietà, errore: ",
                            -1,
                            new String[] { this.ColumnDefinition.RealBindingName, ex.Message }).Text;
                    }
                }
            }
        }
        /// <summary>
        /// True if the grid, the column definition or the column's control descriptor is read-only;
        /// a missing control descriptor counts as writable.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (this.ParentGrid.IsReadOnly || this.ColumnDefinition.IsReadOnly ||
                    (this.ColumnDefinition.ControlDescriptor != null ?
                        (this.ColumnDefinition.ControlDescriptor.IsReadOnly)
                        : false));
            }
        }
        private bool IsNewLine
        {
            get
            {
                IUpdatableEntity entity = this.DataContext as IUpdatableEntity;
                // A row counts as new only when its item implements IUpdatableEntity and is in the
                // Added state; other item types are never new.
                return entity != null && entity.State == EntityState.Added;
            }
        }
        private bool IsLastRow
        {
            get
            {
                // Compares with the last item index; for example with 5 items, RowIndex 4 is the
                // last row.
                return RowIndex == ParentGrid.Items.Count - 1;
            }
        }
        private bool IsFirstRow
        {
            get
            {
                return RowIndex == 0;
            }
        }
        public int RowIndex
        {
            get
            {
                // ItemContainerGenerator.IndexFromContainer returns -1 when the container is not
                // one of the grid's, so RowIndex can be -1.
                return ParentGrid.ItemContainerGenerator.IndexFromContainer(ItemContainer);
            }
        }
        /// <summary>
        /// Turning this on selects the row, snapshots the value and makes this cell the grid's
        /// CurrentCell. Turning it off commits the editing control's value when it differs from the
        /// snapshot. In both directions another cell that is still editing is closed first, so one
        /// grid has at most one editing cell.
        /// </summary>
        public virtual bool IsEditing
        {
            get
            {
                return mIsEditing;
            }
            internal set
            {
                // Cells without a real data item, including recycled ones holding the disconnected
                // sentinel, do not change edit state.
                if (this.DataContext == null || this.DataContext == BindingOperations.DisconnectedSource)
                {
                    return;
                }

                ESGrid grid = this.ParentGrid;
                ListViewItem lvItem = this.ItemContainer;
                if (grid == null)
                {
                    return;
                }

                // The adorner is built once per cell. EditFinished lets it end the edit. Its
                // PreviewKeyDown is routed to this cell's handler, so keys typed in the editing
                // control go through the same navigation rules. It is added to the adorner layer
                // only if one exists above the cell.
                if (mCellEditAdorner == null)
                {
                    this.mCellEditAdorner = new CellEditAdorner(this, this.mGridColumn);
                    this.mCellEditAdorner.ReDefineContextMenu = ForwardContextMenuOpening;

                    this.mCellEditAdorner.EditFinished += mCellEditAdorner_EditFinished;
                    this.mCellEditAdorner.PreviewKeyDown += Cell_PreviewKeyDown;
                    
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                    if (adornerLayer != null)
                    {
                        adornerLayer.Add(mCellEditAdorner);
                    }
                    this.mCellEditAdorner.ContextMenu = this.ContextMenu;
                }

                // The previous current cell leaves edit mode first through its own setter, which
                // commits its value before this cell takes over.
                Cell lastFocusedCell = grid.CurrentCell;
                if (lastFocusedCell != null && lastFocusedCell != this && lastFocusedCell.IsEditing)
                {
                    lastFocusedCell.IsEditing = false;
                    var cnxCell = lastFocusedCell.GridColumn;
                    if (cnxCell != null)
                        cnxCell.IsFocusWithInCell = false;
                }
                // The row is selected before CurrentCell is set, and the grid's row error is reset
                // as editing begins.
                if (value) // Entering on edit mode
                {
                    if (!lvItem.IsSelected)
                    {
                        lvItem.IsSelected = true;
                    }
                    this.ReadLastValue();
                    grid.CurrentCell = this;
                    grid.CurrentCell.GridColumn.IsFocusWithInCell = true;
                    grid.ResetError(lvItem);
                }
                else // uscita dal controllo
                {
                    // Nothing is written when the string forms of the snapshot and the editing
                    // control's value match.
                    bool lHasChangeValue = this.ValueHasChanged();
                    if (lHasChangeValue)
                    {
                        this.ErrorMessage = string.Empty;
                        this.BeforeChangeValue();
                        // The Added state is captured before the write. The deferred verification
                        // then verifies a new row directly, while an existing row has its formats
                        // reset first.
                        bool isDetachedItem = false;
                        IUpdatableEntity entity = this.DataContext as IUpdatableEntity;
                        if (entity != null && entity.State == EntityState.Added)
                        {
                            isDetachedItem = true;
                        }

                        // mIsChangedValue wraps the write so the item's PropertyChanged does not
                        // push the value straight back into the editing control.
                        if (mCellEditAdorner.EditingControl != null)
                        {
                            this.mIsChangedValue = true;
                            this.Value = this.mCellEditAdorner.Value;
                            this.mIsChangedValue = false;
                        }

                        // A new DataRowView row is committed with EndEdit as soon as one value has
                        // been written.
                        var rowView = this.DataContext as DataRowView;
                        if (rowView != null && rowView.IsNew)
                        {
                            rowView.EndEdit();
                        }

                        // AfterDataEditEvent is raised with this cell as source, after the value
                        // is in the item.
                        var data = new RoutedEventArgs(ESGrid.AfterDataEditEvent, this);
                        this.RaiseEvent(data);

                        if (this.FormatConditions != null && this.FormatConditions.Count > 0)
                        {
                            // Condition re-verification is deferred at Background priority and can
                            // be cancelled by the grid's token.
                            this.Dispatcher.SafeBeginInvoke(() =>
                            {
                                if (isDetachedItem)
                                {
                                    if (grid != null)
                                    {
                                        grid.VerifyColumnConditionOnRow(lvItem, 0);
                                    }
                                }
                                else
                                {
                                    ConditionHelper.ResetFormats(lvItem);
                                    grid.VerifyColumnConditionOnRow(lvItem, 0);
                                }
                            }, DispatcherPriority.Background, this.CancellationToken);
                        }
                    }
                }
                // The state flag is stored after the commit, and adorner visibility follows it.
                mIsEditing = value;
                this.mCellEditAdorner.UpdateVisibilty(value);
            }
        }
        /// <summary>
        /// Compares through Convert.ToString, so an int 5 and the string "5" count as equal, and so
        /// do null and an empty string. Editing controls that are not IControlBinding never report
        /// a change, so leaving edit does not write their value.
        /// </summary>
        protected virtual bool ValueHasChanged()
        {
            if (this.mCellEditAdorner.EditingControl is IControlBinding editControl)
            {
                object editingControlValue = this.mCellEditAdorner.EditingControl.GetValue(editControl.DataPropertyName);
                return System.Convert.ToString(mLastValue) != System.Convert.ToString(editingControlValue);
            }
            return false;
        }
        /// <summary>
        /// Hook for derived cells, called after the error is cleared and before the new value is
        /// written.
        /// </summary>
        protected virtual void BeforeChangeValue()
        {
        }
        /// <summary>
        /// Shown when BeforeDataEdit is cancelled, and shown again when the user presses a typing
        /// key while it is set.
        /// </summary>
        internal string UserCancelMessage
        {
            get;
            set;
        }
        internal bool HasError
        {
            get
            {
                return mHasError;
            }
            // PropertyChanged is raised only on an actual change. While true, the cell will not
            // enter edit from the keyboard, commit Return on the last row, or run its action.
            set
            {
                if (mHasError != value)
                {
                    mHasError = value;
                    RaiseNotifyPropertyChanged(nameof(HasError));
                }
            }
        }
        internal bool HasFocus
        {
            get
            {
                // While editing, focus lives in the adorner's control, so its focus state is
                // reported instead of the cell's.
                if (this.IsEditing)
                {
                    return mCellEditAdorner.HasFocus;
                }
                return (this.IsFocused || this.IsKeyboardFocused || this.IsKeyboardFocusWithin);
            }
        }
        /// <summary>
        /// Beeps, shows the cancel message, then clears it after the default delay of
        /// ResetErrorMessageAfter.
        /// </summary>
        internal void ShowUserCancelMessage()
        {
            this.ErrorMessage = this.UserCancelMessage;
            ControlHelper.Beep();
            this.ResetErrorMessageAfter();
        }
        internal void SetErrorOnEditingControl(TextItem textItem)
        {
            ErrorMessage = textItem.Text;
            this.ResetErrorMessageAfter();
        }
        /// <summary>
        /// Hands the delay (2000 ms by default) and a clearing action to Dispatcher.SafeSleep with
        /// the grid's token, so a cancelled grid does not clear the message.
        /// </summary>
        private void ResetErrorMessageAfter(int milliseconds = 2000)
        {
            this.Dispatcher.SafeSleep(milliseconds, () =>
            {
                this.ErrorMessage = string.Empty;
            }, this.CancellationToken);
        }
        /// <summary>
        /// Collects template parts, then finds this cell's column by matching its parent
        /// ContentPresenter among the row presenter's visual children. If no child matches, column
        /// 0 is used. The row presenter must exist in the visual tree, since its children and
        /// Columns are read without a null check.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Some parts are looked up in the template and others through the cell's own name
            // scope; a missing part stays null and the members using it skip that work.
            this.mBorder = (this.Template.FindName("PART_Border", this) as Border);
            this.mPartErrorBounds = (this.Template.FindName("PART_ErrorBounds", this) as System.Windows.Shapes.Rectangle);
            this.mPART_TextBlockPart = this.FindName("PART_TextBlockPart") as TextBlock;
            this.mPartPanel = this.Template.FindName("PART_Panel", this) as System.Windows.Controls.Grid;
            this.mCellImage = this.FindName("CellImage") as Path;
            this.mImageControl = this.FindName("PART_Image") as Image;
            base.OnApplyTemplate();
            ContentPresenter parentPresenter = WpfUtility.GetVisualParent<ContentPresenter>(this);
            mRowPresenter = WpfUtility.GetVisualParent<GridViewRowPresenter>(this);
            int columnIndex = 0;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(mRowPresenter); i++)
            {
                if (VisualTreeHelper.GetChild(mRowPresenter, i).Equals(parentPresenter))
                {
                    columnIndex = i;
                    break;
                }
            }
            mGridColumn = mRowPresenter.Columns[columnIndex] as GridColumn;
            IBindingColumn columnBinding = mRowPresenter.Columns[columnIndex] as IBindingColumn;
            if (!WpfUtility.IsDesignMode(this))
            {
                // The presenter's margin is removed and it is stretched so the cell fills the
                // whole column slot.
                parentPresenter.Margin = new Thickness(0);
                parentPresenter.HorizontalAlignment = HorizontalAlignment.Stretch;
                parentPresenter.VerticalAlignment = VerticalAlignment.Stretch;
                if (this.ColumnDefinition.GetType() != typeof(ActionDefinition))
                {
                    // Action columns show no item data, so they do not listen to the item.
                    INotifyPropertyChanged notifyPropertyChanged = this.DataContext as INotifyPropertyChanged;
                    if (notifyPropertyChanged != null)
                    {
                        // The subscription made here may overlap the one made in
                        // Cell_DataContextChanged, so both remove before adding.
                        notifyPropertyChanged.PropertyChanged -= DataContext_PropertyChanged;
                        notifyPropertyChanged.PropertyChanged += DataContext_PropertyChanged;
                    }
                }
                // Numeric columns are right aligned, except DateDefinition columns and modal
                // columns editing a Date, which stay left. For example, an integer column without
                // a modal definition gets Right, and a modal whose EditType is Date gets Left.
                if (this.ColumnDefinition is AbstractNumericDefinition && this.ColumnDefinition.Type != typeof(DateDefinition))
                {
                    ModalDefinition lModal = this.ColumnDefinition as ModalDefinition;
                    if (lModal == null)
                    {
                        this.TextAlignment = System.Windows.TextAlignment.Right;
                    }
                    else if (lModal.EditType == DataType.Date)
                    {
                        this.TextAlignment = System.Windows.TextAlignment.Left;
                    }
                    else
                    {
                        this.TextAlignment = System.Windows.TextAlignment.Right;
                    }

                }
                // Text columns get the theme's content height as minimum height; multiline ones
                // may grow up to three content heights, e.g. 60 when ContentHeight is 20.
                if (this.ColumnDefinition.GetType() == typeof(TextDefinition))
                {
                    if (this.mPART_TextBlockPart != null)
                    {
                        this.mPART_TextBlockPart.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                        if (((TextDefinition)this.ColumnDefinition).IsMultiline) 
                        {
                            this.MaxHeight = ControlTheme.ThemedResources.ContentHeight * 3;
                        }
                    }
                }
                this.EnsureTextAlignment();

                // Every cell shares the grid's context menu; the adorner receives the same menu
                // and gets it on demand through ForwardContextMenuOpening.
                this.ContextMenu = this.ParentGrid.ContextMenu;

                // Changes to the column's shared FormatInfo re-render this cell; Dispose and
                // UpdateColumnDefinition remove this subscription.
                if (columnBinding.Definition is AbstractNumericDefinition numericDefinition)
                {
                    if (numericDefinition.FormatInfo != null)
                    {
                        numericDefinition.FormatInfo.PropertyChanged += new PropertyChangedEventHandler(FormatInfo_PropertyChanged);
                    }
                }

                // An action with both an image file and an image name shows the image and hides
                // the text. The Space key is then handled on the image, or on the text block when
                // the template has no image part.
                if (columnBinding.Definition is ActionDefinition action)
                {
                    if (!string.IsNullOrEmpty(action.ImageAssemblyFile) && !string.IsNullOrEmpty(action.Image))
                    {
                        if (mImageControl != null)
                        {
                            BitmapImage bitmapImage = (BitmapImage)Pellarex.EstroAF.Builder.BuilderUtil.GetUri(action.ImageAssemblyFile, action.Image, ControlTheme.Instance.ThemeName).Convert();
                            mImageControl.Source = bitmapImage;
                            mImageControl.Width = bitmapImage.PixelWidth;
                            mImageControl.Height = bitmapImage.PixelHeight;
                            mImageControl.Visibility = System.Windows.Visibility.Visible;
                            mPART_TextBlockPart.Visibility = System.Windows.Visibility.Collapsed;
                            mImageControl.KeyUp += ActionControlKeyUp;
                        }
                        else
                        {
                            mPART_TextBlockPart.KeyUp += ActionControlKeyUp;
                        }
                    }
                }

                // Select columns become three-state check boxes when the grid reports
                // IsRoleMaster.
                if (columnBinding.Definition is SelectDefinition)
                {
                    if (this.ParentGrid.IsRoleMaster())
                    {
                        CheckBox partCheckBox = this.FindName("PART_CheckBox") as CheckBox;
                        if (partCheckBox != null)
                        {
                            partCheckBox.IsThreeState = true;
                        }
                    }
                }
                if (mBorder != null)
                {
                    mBorder.CancellationToken = this.CancellationToken;
                }
            }

            // The first render happens once the template parts are known; condition verification
            // waits for Background priority so layout can complete first.
            EnsureText();
            EnsureVisualState();
            if (!WpfUtility.IsDesignMode(this))
            {
                this.Dispatcher.SafeBeginInvoke(() =>
                {
                    ConditionHelper.VerifyColumnCondition(this);
                }, DispatcherPriority.Background, this.CancellationToken);
            }
        }
        /// <summary>
        /// Runs on the dispatcher when the bound property changes. For a select column being
        /// edited, the new value is mirrored into the ESCheckBox with its three-state setter. The
        /// text is refreshed in every case. The editing control is reloaded only if the user has
        /// not typed and the cell is not itself writing the value.
        /// </summary>
        private void EnsureDataContextValueChanged()
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                if (this.IsEditing && this.ColumnDefinition is SelectDefinition)
                {
                    ESCheckBox checkBox = this.mCellEditAdorner.EditingControl as ESCheckBox;
                    if (checkBox != null)
                    {                        
                        TempTableIsSelectedConverter lConverter = new TempTableIsSelectedConverter();
                        checkBox.SetIsCheckedWithThreeState((bool?)lConverter.Convert(Value, typeof(bool?), null, null));
                    }
                }
                this.EnsureText();
                if (IsEditing)
                {
                    if (!this.mCellEditAdorner.UserHasTypesSomething && !this.mIsChangedValue)
                    {
                        this.mCellEditAdorner.UpdateDataValueOnEditingControl();
                    }
                }
            }, this.CancellationToken);
        }
        /// <summary>
        /// Only the bound property refreshes the value, but a change to any property of the item
        /// re-verifies the row's format conditions.
        /// </summary>
        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ColumnDefinition != null && e.PropertyName == this.ColumnDefinition.RealBindingName)
            {
                this.EnsureDataContextValueChanged();
            }

            this.Dispatcher.SafeInvoke(() =>
            {
                if (this.ParentGrid != null)
                {
                    List<AbstractEvaluateCondition> conditions = this.FormatConditions;
                    if (conditions.Count > 0)
                    {
                        // With a RangeCondition, the grid first updates the range bounds from this
                        // value and verifies the row in the callback; otherwise the row is
                        // verified directly.
                        RangeCondition condition = conditions.OfType<RangeCondition>().FirstOrDefault();
                        if (condition != null)
                        {
                            this.ParentGrid.UpdateRangeConditionBounds(this.Value, condition, () =>
                            {
                                this.ParentGrid.VerifyColumnConditionOnRow(this.ItemContainer, 0);
                            });
                        }
                        else
                        {
                            this.ParentGrid.VerifyColumnConditionOnRow(this.ItemContainer, 0);
                        }
                    }
                }
            }, this.CancellationToken);
        }
        /// <summary>
        /// Space triggers the column action unless the grid is browsing; every key reaching this
        /// handler is marked handled.
        /// </summary>
        private void ActionControlKeyUp(object sender, KeyEventArgs e)
        {
            if (!e.Handled && e.Key == Key.Space)
            {
                if (!this.mParentGrid.IsBrowsing)
                {
                    this.EnsureActionColumn();
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// Only the text block part receives the alignment; without the part the property has no
        /// visible effect.
        /// </summary>
        private void EnsureTextAlignment()
        {
            if (mPART_TextBlockPart != null)
            {
                mPART_TextBlockPart.TextAlignment = this.TextAlignment;
            }
        }
        /// <summary>
        /// Refreshes all value-driven parts: the text block, the check box for boolean and select
        /// columns, and the image for graphic combo columns. It does nothing without a column
        /// definition.
        /// </summary>
        private void EnsureText()
        {
            if (this.ColumnDefinition == null)
            {
                return;
            }

            if (mPART_TextBlockPart != null)
            {
                this.mPART_TextBlockPart.Text = this.Text;
            }

            if (this.ColumnDefinition.Type == typeof(BooleanDefinition) || this.ColumnDefinition.Type == typeof(SelectDefinition))
            {
                CheckBox partCheckBox = this.FindName("PART_CheckBox") as CheckBox;
                if (partCheckBox != null)
                {
                    // TempTableIsSelectedConverter turns the stored value into a nullable bool, so
                    // a select column can show an indeterminate check box.
                    TempTableIsSelectedConverter lConverter = new TempTableIsSelectedConverter();
                    partCheckBox.IsChecked = (bool?)lConverter.Convert(this.Value, typeof(bool?), null, null);
                }
            }
            GraphicComboDefinition graphicCombo = this.ColumnDefinition as GraphicComboDefinition;
            if (graphicCombo != null)
            {
                Image partImage = this.FindName("PART_Image") as Image;
                if (partImage != null)
                {
                    // ContainsValue returns the index of the image matching the Int32 value, or a
                    // negative number. In that case the previous image source is left as it was.
                    int imageIndex = graphicCombo.ImageDefinition.ContainsValue(Convert.ToInt32(this.Value));
                    if (imageIndex >= 0)
                    {
                        BitmapImage bitmapImage = (BitmapImage)graphicCombo.ImageDefinition[imageIndex].Convert();
                        if (bitmapImage != null)
                        {
                            partImage.Source = bitmapImage;
                            partImage.Width = bitmapImage.PixelWidth;
                            // Height is capped to the row's content height; for example a 32-pixel
                            // image with ContentHeight 20 is shown 20 high, while its width stays
                            // the pixel width.
                            partImage.Height = Math.Min(ControlTheme.ThemedResources.ContentHeight, bitmapImage.PixelHeight); // relative to the row height
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies font settings to the text block, letting the format-condition aspect override the
        /// weight. A selected row whose selection is active gets the theme's selected font color.
        /// Otherwise the aspect's brush wins over the cell's own, with a theme fallback (black in
        /// the designer). A non-empty Script@ColumnForeColor value from the control descriptor
        /// overrides both.
        /// </summary>
        protected virtual void EnsureForeground()
        {
            if (mPART_TextBlockPart != null)
            {
                this.mPART_TextBlockPart.FontSize = this.FontSize;
                this.mPART_TextBlockPart.FontFamily = this.FontFamily;
                this.mPART_TextBlockPart.FontWeight = this.mFontWeight;

                if (this.mFormatConditionAspect != null)
                {
                    if (this.mFormatConditionAspect.FontWeight.HasValue)
                    {
                        this.mPART_TextBlockPart.FontWeight = this.mFormatConditionAspect.FontWeight.Value;
                    }
                }
                ListViewItem lvItem = WpfUtility.GetVisualParent<ListViewItem>(this);
                Brush lBrush = mForeground;

                if (this.mFormatConditionAspect != null && this.mFormatConditionAspect.Foreground != null)
                {
                    lBrush = this.mFormatConditionAspect.Foreground;
                }

                if ((lvItem != null) && lvItem.IsSelected && Selector.GetIsSelectionActive(lvItem))
                {
                    this.mPART_TextBlockPart.Foreground = ControlTheme.ThemedResources.FontColorSelected;
                }
                else
                {
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        this.mPART_TextBlockPart.Foreground = lBrush ?? ControlTheme.ThemedResources.FontColor;
                    }
                    else
                    {
                        this.mPART_TextBlockPart.Foreground = lBrush ?? Brushes.Black;
                    }

                    if (this.ColumnDefinition != null)
                    {
                        ITrustedSetterDescriptor trusted = this.ColumnDefinition.ControlDescriptor;
                        if (trusted != null)
                        {
                            string value = trusted.Get("Script@ColumnForeColor") as string;
                            if (value != null && value != string.Empty)
                            {
                                // BrushConverter accepts color names and hex strings; a string it
                                // cannot parse makes ConvertFromString throw.
                                BrushConverter converter = new BrushConverter();
                                this.mPART_TextBlockPart.Foreground = (Brush)converter.ConvertFromString(value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The text refresh runs at Input priority and the condition check later at Background,
        /// both on the dispatcher with the grid's token.
        /// </summary>
        private void FormatInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                EnsureText();
            }, DispatcherPriority.Input, this.CancellationToken);

            if (this.ColumnDefinition != null && this.ParentGrid != null && this.FormatConditions.Count > 0)
            {
                this.Dispatcher.SafeBeginInvoke(() =>
                {
                    ConditionHelper.VerifyColumnCondition(this);
                }, DispatcherPriority.Background, this.CancellationToken);
            }
        }
        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The handler does nothing while the grid is in design mode or before the parent grid
            // is known.
            if (ParentGrid == null || ParentGrid.IsDesignModeActive) return;

            // Any keystroke clears the error shown on the editing control.
            HideErrorMessage();
            
            // On read-only cells every non-navigation key beeps and is swallowed. Grid shortcuts,
            // Shift+F4 on code columns, and Ctrl+C or Ctrl+Insert are let through.
            if (IsReadOnly && !IsNavigationKey(e.Key)) {
                if (ParentGrid.IsShortcut(e.Key, System.Windows.Input.Keyboard.Modifiers)) {
                    // pass ctrl modifier
                    return;
                }
                if (this.GridColumn.Definition is CodeDefinition && e.Key == System.Windows.Input.Key.F4 && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == System.Windows.Input.ModifierKeys.Shift) {
                    return;
                }
                if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control) {
                    if (e.Key == System.Windows.Input.Key.C || e.Key == System.Windows.Input.Key.Insert) {
                        return;
                    }
                }
                ControlHelper.Beep();
                e.Handled = true;
                return;
            }

            // While a cancel message is set, typing keys show it again; modifier keys, F2,
            // Alt-system keys and navigation keys do not.
            if (!string.IsNullOrEmpty(this.UserCancelMessage))
            {
                if (!IsNavigationKey(e.Key) && e.Key != Key.F2 && e.Key != Key.System
                    && e.Key != Key.LeftShift && e.Key != Key.RightShift
                    && e.Key != Key.LeftAlt && e.Key != Key.RightAlt
                    && e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl)
                {
                    this.ErrorMessage = this.UserCancelMessage;
                }
            }

            // Any key other than F2 or a navigation key switches the adorner into active edit, so
            // typing starts editing straight away.
            if (e.Key != Key.F2 && !IsNavigationKey(e.Key) && !mCellEditAdorner.IsEditActive)
            {
                mCellEditAdorner.IsEditActive = true;
            }

            switch (e.Key)
            {
                // Return ends active edit. If the adorner can give up focus, on the last editable
                // row without error the editing control is validated and focus returns to the
                // cell; an ESCode editor is validated only when its value changed. On other rows,
                // multiline text columns let Return through for a new line, while other columns
                // move to the first editable cell of the next row.
                case Key.Return:
                    if (mCellEditAdorner.IsEditActive)
                    {
                        mCellEditAdorner.IsEditActive = false;
                    }
                    if (mCellEditAdorner.CanLooseFocus)
                    {
                        e.Handled = true;
                        // Example: with 5 items the last-row branch runs only when RowIndex is 4.
                        int index = ParentGrid.Items.Count;
                        if (RowIndex == index - 1 && CanBeEdit && !HasError)
                        {
                            if (this.mCellEditAdorner.EditingControl is IControlBinding binding)
                            {
                                object value = this.Value;
                                if (this.mCellEditAdorner.EditingControl is ESCode)
                                {
                                    ESCode editor = this.mCellEditAdorner.EditingControl as ESCode;
                                    if (editor.DataValueHasChanged)
                                    {
                                        binding.Validate(delegate (bool isValid)
                                        {
                                            this.Focus();
                                        });                                        
                                    }
                                }
                                else
                                {
                                    binding.Validate(delegate (bool valid) { this.Focus(); });
                                }
                            }
                        }
                        else
                        {
                            TextDefinition textDefinition = this.ColumnDefinition as TextDefinition;
                            if (textDefinition != null && textDefinition.IsMultiline)
                            {
                                e.Handled = false;
                            }
                            else
                            {
                                MoveFocusOnFirstCellDown();
                            }
                        }
                    }
                    return;

                // F2 toggles active edit. It only reaches here on writable cells, because on a
                // read-only cell the non-navigation F2 was already swallowed above.
                case Key.F2:
                    {
                        if (this.mCanBeEdit)
                        {
                            this.mCellEditAdorner.IsEditActive = !this.mCellEditAdorner.IsEditActive;
                            this.mCellEditAdorner.SetEditingCursor();
                            e.Handled = true;
                        }
                        break;
                    }

                default:
                    {
                        // Keys the adorner accepts are left for the editing control. Up and Down
                        // are left unhandled here.
                        if (mCellEditAdorner.CanAcceptKey(e.Key))
                        {
                        }
                        else
                        {
                            switch (e.Key)
                            {
                                case Key.Up:
                                    break;

                                case Key.Down:
                                    break;

                                // Left and Right move only when no active edit is under way and
                                // the adorner can give up focus. They may wrap to the previous or
                                // next row.
                                case Key.Left:
                                    {
                                        if (mCellEditAdorner.IsEditActive || !mCellEditAdorner.CanLooseFocus)
                                        {
                                        }
                                        else
                                        {
                                            MoveFocusLeft();
                                            e.Handled = true;
                                        }
                                    }
                                    break;

                                case Key.Right:
                                    {
                                        if (mCellEditAdorner.IsEditActive || !mCellEditAdorner.CanLooseFocus)
                                        {
                                            break;
                                        }
                                        e.Handled = true;
                                        MoveFocusRight();                                                                           
                                        break;
                                    }

                                // Tab ends any active edit, then HandleTab picks the target; the
                                // key is always marked handled.
                                case Key.Tab:

                                    if (mCellEditAdorner.IsEditActive)
                                    {
                                        mCellEditAdorner.IsEditActive = false;
                                    }
                                    HandleTab(e);
                                    e.Handled = true;
                                    break;

                                // Home and End jump to the first or last visible column of the
                                // same row unless an active edit is under way.
                                case Key.Home:
                                    {
                                        if (mCellEditAdorner.IsEditActive)
                                        {
                                            break;
                                        }
                                        MoveFocusFirst();
                                        e.Handled = true;
                                        break;
                                    }

                                case Key.End:
                                    {
                                        if (!mCellEditAdorner.IsEditActive)
                                        {
                                            MoveFocusLast();
                                            e.Handled = true;
                                        }
                                        break;
                                    }
                            }
                        }
                        break;
                    }
            }
        }
        private void Cell_KeyDown(object sender, KeyEventArgs e)
        {
            // Return or F2 enters edit mode only when the cell is not editing, may be edited and
            // carries no error.
            if (!this.IsEditing && CanBeEdit && !this.HasError)
            {
                if (e.Key == Key.Return || e.Key == Key.F2)
                {
                    IsEditing = true;
                }
            }
            // Escape and navigation keys leave the cancel message hidden; other keys show it
            // again.
            if (!string.IsNullOrEmpty(this.UserCancelMessage))
            {
                if (Key.Escape != e.Key && !this.IsNavigationKey(e.Key))
                {
                    this.ErrorMessage = this.UserCancelMessage;
                }
            }
        }
        /// <summary>
        /// Focusing a cell highlights it, forces a layout pass and then enters edit mode, so focus
        /// and editing start together.
        /// </summary>
        private void Cell_GotFocus(object sender, RoutedEventArgs e)
        {
            HightLight();
            this.UpdateLayout();
            IsEditing = true;
            Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Grid, "Cell MoveDown");
        }
        private void Cell_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The error stays visible when focus moves into the adorner's editing control and is
            // hidden for any other target.
            if ((mCellEditAdorner != null) && (e.NewFocus != mCellEditAdorner.EditingControl))
            {
                HideErrorMessage();
            }
        }
        private void HideErrorMessage()
        {
            if (this.mCellEditAdorner.EditingControl is IControlBinding binding)
            {
                binding.ErrorMessage = string.Empty;
            }
        }
        internal bool IsNavigationKey(Key key)
        {
            // The grid's navigation keys plus Return count as navigation, which exempts them from
            // read-only blocking and from starting an active edit.
            IEnumerable<Key> iKeys = WpfUtility.ItemsNavigationKeys;
            return iKeys.Contains(key) || key == Key.Return;
        }
        /// <summary>
        /// If keyboard focus already sits on a different cell, that cell is just highlighted.
        /// Otherwise Shift reverses direction and the adjacent visible column in the same row is
        /// tried first. At the row edge the grid's PredictFocus picks the next element: an open
        /// detail panel takes focus instead, an element across the grid origin is focused, or focus
        /// goes down or up, falling back to the grid's first element.
        /// </summary>
        private Cell HandleTab(KeyEventArgs e)
        {
            Cell dt = null;
            Cell fe = System.Windows.Input.Keyboard.FocusedElement as Cell;
            if ((fe != null) && (fe != this))
            {
                if (fe.CanBeEdit && !HasError)
                {
                    fe.HightLight();
                }
                return null;
            }
            bool tabReverse = ((System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);
            if (tabReverse)
            {
                dt = MoveFocusOnCell(-1, false);
            }
            else
            {
                dt = MoveFocusOnCell(1, false);
            }
            if (dt == null)
            {
                FocusNavigationDirection direction = FocusNavigationDirection.Right;
                if (tabReverse)
                {
                    direction = FocusNavigationDirection.Left;
                }
                IInputElement vellInControl = ParentGrid.PredictFocus(direction) as IInputElement;
                if (vellInControl != null)
                {
                    if (mParentGrid.IsDetailPanelOpen)
                    {
                        mParentGrid.FocusDetailPanel();
                        return null;
                    }
                    // The predicted element's origin is translated into grid coordinates. For
                    // example, x = 150 on a forward Tab lies to the right, so it is focused
                    // directly; otherwise the search turns to the row below or above.
                    Point location = ((UIElement)vellInControl).TranslatePoint(new Point(0, 0), ParentGrid);

                    if ((location.X > 0 && direction == FocusNavigationDirection.Right) ||
                        (location.X < 0 && direction == FocusNavigationDirection.Left))
                    {
                        vellInControl.Focus();
                    }
                    else
                    {
                        direction = FocusNavigationDirection.Down;
                        if (tabReverse)
                        {
                            direction = FocusNavigationDirection.Up;
                        }
                        vellInControl = ParentGrid.PredictFocus(direction) as IInputElement;
                        if (vellInControl != null)
                        {
                            this.FocusCell(vellInControl);
                        }
                        else if (WpfUtility.FindBaseContainer(ParentGrid) != null)
                        {
                            ParentGrid.SetFocusOnFirstElement();
                        }
                    }
                }
                else
                {
                    direction = FocusNavigationDirection.Down;
                    if (tabReverse)
                    {
                        direction = FocusNavigationDirection.Up;
                    }
                    vellInControl = ParentGrid.PredictFocus(direction) as IInputElement;
                    if (vellInControl != null)
                    {
                        vellInControl.Focus();
                    }
                }
            }
            else if (dt != null)
            {
                FocusCell(dt);
            }
            return dt;
        }

        /// <summary>
        /// Focus is deferred to Background priority so it happens after the current input handling
        /// has finished.
        /// </summary>
        private void FocusCell(IInputElement nextCell)
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                nextCell.Focus();
            }, DispatcherPriority.Background, this.CancellationToken);
        }
        /// <summary>
        /// Clears the focus flag of the previously current cell's column when it differs from this
        /// one, then lets the grid highlight. ParentGrid must be available for the last call.
        /// </summary>
        private void HightLight()
        {
            if (this.ParentGrid != null && this.ParentGrid.CurrentCell != null)
            {
                if (this.ParentGrid.CurrentCell.GridColumn != null && this.ParentGrid.CurrentCell.GridColumn != this.mGridColumn)
                {
                    this.ParentGrid.CurrentCell.GridColumn.IsFocusWithInCell = false;
                }
            }
            this.ParentGrid.HighLight(true);
        }
        /// <summary>
        /// Moves one visible column left, wrapping to the last column of the previous row when
        /// needed.
        /// </summary>
        private Cell MoveFocusLeft()
        {
            Cell nextElement = MoveFocusOnCell(-1, true);
            if (nextElement != null)
            {
                this.FocusCell(nextElement);
            }

            return nextElement;
        }
        /// <summary>
        /// Moves one visible column right, wrapping to the first column of the next row when
        /// needed.
        /// </summary>
        private Cell MoveFocusRight()
        {
            Cell nextElement = MoveFocusOnCell(1, true);
            if (nextElement != null)
            {
                this.FocusCell(nextElement);
            }

            return nextElement;
        }
        private void MoveFocusLast()
        {
            Cell cell = null;
            if (this.mRowPresenter != null)
            {
                // The last visible column is mapped back to its index in the full Columns
                // collection to find the sibling cell.
                GridViewColumn column = GetVisibileColumnList().LastOrDefault();
                if (column != null)
                {
                    cell = WpfUtility.FindVisualChildAtIndex<Cell>(this.mRowPresenter, this.mRowPresenter.Columns.IndexOf(column));
                }
            }
            if (cell != null)
            {
                this.FocusCell(cell);
            }
        }
        private void MoveFocusFirst()
        {
            Cell cell = null;
            if (this.mRowPresenter != null)
            {
                // The first visible column is mapped the same way as in MoveFocusLast.
                GridViewColumn column = GetVisibileColumnList().FirstOrDefault();
                if (column != null)
                {
                    cell = WpfUtility.FindVisualChildAtIndex<Cell>(this.mRowPresenter, this.mRowPresenter.Columns.IndexOf(column));
                }
            }
            if (cell != null)
            {
                this.FocusCell(cell);
            }
        }
        /// <summary>
        /// Right and middle clicks, and clicks before the cell sits in a row container, are
        /// ignored. A click on a cell that is not editing selects its row, syncs SelectedIndex and
        /// then focuses the cell toward edit mode. Clicking the check-box area of a writable
        /// boolean or select cell toggles the value instead, once BeforeDataEdit approves.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.ChangedButton == MouseButton.Right || e.ChangedButton == MouseButton.Middle || this.ItemContainer == null)
            {
                return;
            }
            if (!this.IsEditing)
            {
                if (!this.ItemContainer.IsSelected) {
                    this.ItemContainer.IsSelected = true;
                }
                if (this.ParentGrid.CanEdit && !this.IsEditing && !e.Handled)
                {
                    int rowIndex = this.ParentGrid.ItemContainerGenerator.IndexFromContainer(this.ItemContainer);
                    if (this.ParentGrid.SelectedIndex != rowIndex)
                    {
                        this.ParentGrid.SelectedIndex = rowIndex;
                    }
                    // A null Value skips the toggle path, as does any read-only cell.
                    if (!this.IsReadOnly && this.Value != null)
                    {

                        if (this.ColumnDefinition is SelectDefinition || this.ColumnDefinition is BooleanDefinition)
                        {

                            Point point = e.GetPosition(this);
                            FrameworkElement hitTestResult = this.InputHitTest(point) as FrameworkElement;

                            // Only a hit on the grid named PART_CheckboxContainer itself counts; a
                            // hit on another element inside it does not match.
                            if ((hitTestResult is Grid) && ((Grid)hitTestResult).Name == "PART_CheckboxContainer")
                            {

                                bool actualValue = false;
                                // A boolean value that parses is snapshotted into mLastValue and
                                // replaced by its negation. The return skips the trailing
                                // AfterMouseDown, which the approval callback runs instead.
                                if (this.ColumnDefinition is BooleanDefinition && bool.TryParse(Convert.ToString(this.Value), out actualValue))
                                {
                                    this.BeforeDataEditOnBooleanTypeCell(e,
                                        () =>
                                    {
                                        this.Dispatcher.SafeInvoke(() =>
                                        {
                                            this.AfterMouseDown();
                                            mLastValue = actualValue;
                                            this.Value = !actualValue;
                                        }, this.CancellationToken);
                                    });
                                    return;
                                }
                                else
                                {
                                    if (this.ColumnDefinition is SelectDefinition)
                                    {
                                        this.BeforeDataEditOnBooleanTypeCell(e,
                                            () =>
                                        {
                                            this.Dispatcher.SafeInvoke(() =>
                                            {
                                                this.AfterMouseDown();
                                                this.mParentGrid.EnsureSelectedItemOn1N(DataContext);
                                                TempTableColumnIsSelected result = TempTableColumnIsSelected.Unselected;
                                                // A select value that parses flips between Selected
                                                // and Unselected; any other parsed value becomes
                                                // Selected. EnsureSelectedItemOn1N runs first with
                                                // the row item.
                                                if (Enum.TryParse<TempTableColumnIsSelected>(Convert.ToString(this.Value), out result))
                                                {
                                                    mLastValue = this.Value;
                                                    if (result == TempTableColumnIsSelected.Selected)
                                                    {
                                                        this.Value = TempTableColumnIsSelected.Unselected;
                                                    }
                                                    else
                                                    {
                                                        this.Value = TempTableColumnIsSelected.Selected;
                                                    }
                                                }
                                            }, this.CancellationToken);
                                        });
                                        return;
                                    }

                                }
                            }
                        }
                    }
                    this.AfterMouseDown();
                }
            }
            else
            {
                // A click on a cell already editing but not focused reselects the row and moves
                // keyboard focus to the cell.
                if (!this.IsFocused && !e.Handled)
                {
                    this.ItemContainer.IsSelected = true;
                    System.Windows.Input.Keyboard.Focus(this);
                }
            }
        }

        /// <summary>
        /// Focuses the cell, then enters edit mode only if the grid's current cell exists and its
        /// adorner lets focus leave.
        /// </summary>
        private void AfterMouseDown()
        {
            if (!this.IsFocused)
            {
                this.Focus();
            }
            if (!this.IsEditing)
            {
                if (this.ParentGrid.CurrentCell != null)
                {
                    if (this.ParentGrid.CurrentCell.mCellEditAdorner.CanLooseFocus)
                    {
                        this.IsEditing = true;
                    }
                }
            }
        }

        /// <summary>
        /// Asks the grid whether editing may start. On approval without error the callback runs.
        /// Otherwise the mouse event is marked handled, the cell is put into edit mode and focused,
        /// and the error text captured beforehand is set again at ContextIdle, after the work
        /// queued ahead of it.
        /// </summary>
        private void BeforeDataEditOnBooleanTypeCell(RoutedEventArgs e, Action canProcedeCallback)
        {
            this.BeforeDataEdit(proceed =>
            {
                if (proceed && !this.HasError)
                {
                    canProcedeCallback();
                }
                else
                {
                    string currentError = this.ErrorMessage ?? this.UserCancelMessage;
                    e.Handled = true;
                    this.Dispatcher.SafeInvoke(() =>
                    {

                        if (!this.IsEditing)
                        {
                            if (this.ParentGrid.CurrentCell != null)
                            {
                                if (this.ParentGrid.CurrentCell.mCellEditAdorner.CanLooseFocus)
                                {
                                    this.IsEditing = true;
                                }
                            }
                        }
                        if (!this.IsFocused)
                        {
                            this.Focus();
                        }
                        this.Dispatcher.SafeBeginInvoke(() =>
                        {
                            ErrorMessage = currentError;
                        }, DispatcherPriority.ContextIdle, this.CancellationToken);
                    }, this.CancellationToken);
                }
            });
        }

        /// <summary>
        /// The press is remembered only for action columns, so the release can tell a full click on
        /// this cell apart.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (this.ColumnDefinition is ActionDefinition)
            {
                mActionCellClicked = true;
            }
            base.OnMouseLeftButtonDown(e);
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (this.ColumnDefinition is ActionDefinition && mActionCellClicked)
            {
                this.EnsureActionColumn();
                mActionCellClicked = false;
            }
            // Every left release is marked handled, whatever the column type.
            e.Handled = true;
        }

        /// <summary>
        /// The action runs synchronously through the grid's EnsureAction, and only when the cell
        /// has no error and the action string is not empty.
        /// </summary>
        internal void EnsureActionColumn()
        {
            ActionDefinition action = ColumnDefinition as ActionDefinition;
            if (!this.HasError)
            {
                if (action != null && !string.IsNullOrEmpty(action.Action))
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        ParentGrid.EnsureAction(action.Action, null);
                    }, this.CancellationToken);
                }
            }
        }
        private void ParentGridBeforeDataEdit(Action<BeforeDataEditEventArgs> callback)
        {
            // Uses the cached grid field, so ParentGrid must have been read before; the grid
            // reports its decision through the callback.
            mParentGrid.OnBeforeDataEdit(this, callback);
        }
        private void mCellEditAdorner_EditFinished(object sender, System.EventArgs e)
        {
            // Leaving edit through the setter commits any changed value.
            this.IsEditing = false;
        }
        /// <summary>
        /// Finds the current column by RealBindingName in the visible list and moves by offset
        /// within it. With canChangeRow, an edge wraps to the first column of the next row or the
        /// last of the previous one. SelectedIndex changes only if that row's container exists. The
        /// target cell is then found by the column's full index in the chosen row presenter.
        /// Example: visible A, B, C, current C, offset 1 on row 2 of 5 gives A on row 3.
        /// </summary>
        private Cell MoveFocusOnCell(int offset, bool canChangeRow)
        {
            Cell lResult = null;
            ESGrid lGrid = this.ParentGrid;
            int rowIndex = lGrid.SelectedIndex;
            string lColumnName = ColumnDefinition.RealBindingName;
            GridView lGridView = (GridView)lGrid.View;
            // Zero offset or no selected row gives no target.
            if (offset == 0 || rowIndex < 0)
            {
                return null;
            }
            string nextColumnName = null;
            int newRowIndex = 0;
            GridViewRowPresenter lRowPresenter = this.mRowPresenter;
            nextColumnName = System.String.Empty;

            List<GridViewColumn> columns = GetVisibileColumnList().ToList();
            for (int i = 0; i < columns.Count; i++)
            {
                IBindingColumn columnBinding = columns[i] as IBindingColumn;
                if (columnBinding != null && columnBinding.Definition != null && columnBinding.Definition.RealBindingName == lColumnName)
                {
                    if (offset > 0)
                    {
                        if (i + offset < columns.Count)
                        {
                            nextColumnName = ((IBindingColumn)columns[i + offset]).Definition.RealBindingName;

                        }
                        else if (canChangeRow)
                        {
                            nextColumnName = ((IBindingColumn)columns.First()).Definition.RealBindingName;
                            newRowIndex = lGrid.SelectedIndex + 1;
                            if (newRowIndex < lGrid.Items.Count)
                            {
                                ListViewItem lvItem = (ListViewItem)lGrid.ItemContainerGenerator.ContainerFromIndex(newRowIndex);
                                if (lvItem != null)
                                {
                                    lGrid.SelectedIndex = newRowIndex;
                                    lRowPresenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(lvItem);
                                }
                            }
                            else
                            {                                
                                // last row
                                break;
                            }

                        }
                    }
                    else
                    {
                        if ((i + offset) >= 0)
                        {
                            nextColumnName = ((IBindingColumn)columns[i + offset]).Definition.RealBindingName;
                        }
                        else if (canChangeRow)
                        {
                            nextColumnName = ((IBindingColumn)columns.Last()).Definition.RealBindingName;

                            newRowIndex = lGrid.SelectedIndex - 1;
                            if (newRowIndex >= 0)
                            {
                                ListViewItem lvItem = (ListViewItem)lGrid.ItemContainerGenerator.ContainerFromIndex(newRowIndex);
                                if (lvItem != null)
                                {
                                    lGrid.SelectedIndex = newRowIndex;
                                    lRowPresenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(lvItem);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // The column is matched by binding name, so two visible columns sharing a
                    // RealBindingName resolve to the first.
                    GridColumn nextColumn = columns.OfType<GridColumn>().FirstOrDefault(a => { return a.Definition.RealBindingName == nextColumnName; });

                    if (nextColumn != null)
                    {
                        lResult = WpfUtility.FindVisualChildAtIndex<Cell>(lRowPresenter, mRowPresenter.Columns.IndexOf(nextColumn));
                    }
                    break;
                }
            }
            return lResult;

        }
        /// <summary>
        /// Walks from startIndex by direction (1 or -1) and returns the binding name of the first
        /// column with non-zero width, or an empty string. Each visited column is cast to
        /// GridColumn.
        /// </summary>
        private string GetNextVisibleColumn(int startIndex, int direction, GridViewColumnCollection columns)
        {
            for (int j = startIndex; j >= 0 && j < columns.Count; j = j + direction)
            {
                if (columns[j].ActualWidth != 0)
                {
                    return ((GridColumn)columns[j]).Definition.RealBindingName;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Moves to the next cell the same way the Right key does, including row wrap.
        /// </summary>
        internal void GoToNextCell()
        {
            MoveFocusRight();


        }
        /// <summary>
        /// Moves to the previous cell the same way the Left key does, including row wrap.
        /// </summary>
        internal void GoToPreviousCell()
        {
            MoveFocusLeft();
        }
        /// <summary>
        /// Moves to the first editable cell of the next row, as Return does.
        /// </summary>
        internal void GoToFirstCell()
        {
            this.MoveFocusOnFirstCellDown();
        }
        /// <summary>
        /// If a next row exists, asks the grid to bring it into view and, in the callback, shows
        /// its first editable cell. If that row's container is not generated and it is the last
        /// row, a one-shot StatusChanged handler is attached and DemandLineDown is called. The cell
        /// is shown once containers exist. nextElement is set only inside these callbacks, so the
        /// returned value reflects only work completed before return.
        /// </summary>
        private Cell MoveFocusOnFirstCellDown()
        {
            Cell nextElement = null;
            ESGrid lGrid = this.ParentGrid;
            int rowIndex = lGrid.SelectedIndex;
            string lColumnName = ColumnDefinition.RealBindingName;
            GridView lGridView = (GridView)lGrid.View;

            ListViewItem currentItem = this.ItemContainer;
            GridViewRowPresenter lRowPresenter = this.mRowPresenter;
            int newRowIndex = lGrid.SelectedIndex + 1;
            if (newRowIndex >= 0 && newRowIndex < lGrid.Items.Count)
            {
                lGrid.FocusNextItemVisible(1, currentItem, (ListViewItem nextItem) =>
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        nextItem = (ListViewItem)lGrid.ItemContainerGenerator.ContainerFromIndex(newRowIndex);
                        if (nextItem != null)
                        {
                            nextElement = lGrid.GetFirstEditableCell(nextItem);
                            if (nextElement != null)
                            {
                                lGrid.ShowCell(nextElement);
                            }
                        }
                        else if (newRowIndex == lGrid.Items.Count - 1)
                        {
                            EventHandler handler = null;
                            handler = (object sender, EventArgs args) =>
                            {
                                if (lGrid.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                                {
                                    // The handler removes itself before doing anything, so it runs
                                    // once even though StatusChanged can fire repeatedly.
                                    lGrid.ItemContainerGenerator.StatusChanged -= handler;
                                    this.Dispatcher.SafeBeginInvoke(() =>
                                    {
                                        ListViewItem generatedItem = lGrid.ItemContainerGenerator.ContainerFromIndex(newRowIndex) as ListViewItem;
                                        if (generatedItem != null)
                                        {
                                            nextElement = lGrid.GetFirstEditableCell(generatedItem);
                                            if (nextElement != null)
                                            {
                                                lGrid.ShowCell(nextElement);
                                            }
                                        }
                                    }, lGrid.CancellationToken);
                                }
                            };
                            lGrid.ItemContainerGenerator.StatusChanged += handler;
                            lGrid.DemandLineDown();
                        }
                    }, DispatcherPriority.Normal, this.ParentGrid.CancellationToken);
                });
            }
            return nextElement;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised for HasError changes.
        /// </summary>
        private void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Gives the adorner the grid's context menu whenever it is about to open one.
        /// </summary>
        private void ForwardContextMenuOpening(object sender, out ContextMenu menu)
        {
            menu = ParentGrid.ContextMenu as ContextMenu;
        }
        /// <summary>
        /// In the designer, sample text comes from the designer's named format entries. At runtime
        /// the cell's FormatInfo wins, then the numeric column's own format, which the grid fills
        /// in lazily. Time columns format their integer value with TimeInputFormat. Combo columns
        /// show the matching item's text, action columns show their text unless they have an image,
        /// and file columns show only the file name unless ShowFullPath is set. Value types are
        /// formatted, password-described text columns are masked, and anything else uses
        /// Convert.ToString.
        /// </summary>
        public string Text
        {
            get
            {
                if (WpfUtility.IsDesignMode(this))
                {
                    if (ColumnDefinition is ModalDefinition)
                    {
                        return string.Empty;
                    }
                    else if (ColumnDefinition is DecimalDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Valuta"]);
                    }
                    else if (ColumnDefinition is IntegerDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Intero"]);
                    }
                    else if (ColumnDefinition is DoubleDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Numerico"]);
                    }
                    else if (ColumnDefinition is DateDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Data"]);
                    }
                    else if (ColumnDefinition is ComboDefinition)
                    {
                        ComboItem item = ((ComboDefinition)ColumnDefinition).Items.FirstOrDefault();
                        if (item != null)
                        {
                            return item.Text;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else if (ColumnDefinition is ActionDefinition)
                    {
                        ActionDefinition action = (ActionDefinition)ColumnDefinition;
                        if (string.IsNullOrEmpty(action.Image) || string.IsNullOrEmpty(action.ImageAssemblyFile))
                        {
                            return action.Text;
                        }
                        return string.Empty;
                    }
                    return Convert.ToString(Value);
                }
                FormatInfo format = null;
                string text = string.Empty;
                if (this.FormatInfo != null)
                {
                    format = this.FormatInfo;
                }
                else if (ColumnDefinition != null && ColumnDefinition is AbstractNumericDefinition)
                {
                    TimeDefinition timeDefinition = ColumnDefinition as TimeDefinition;
                    if (timeDefinition != null)
                    {
                        int position = 0;

                        // A reference-type or null value counts as position 0.
                        if (Value != null && Value.GetType().IsValueType)
                        {
                            position = (int)Convert.ToInt32(Value);
                        }
                        return ConvertHelper.ToString(position, timeDefinition.TimeInputFormat);
                    }
                    else
                    {
                        if (((AbstractNumericDefinition)ColumnDefinition).FormatInfo == null)
                        {
                            ParentGrid.SetColumnFormatInfo((AbstractNumericDefinition)ColumnDefinition);
                        }
                        format = ((AbstractNumericDefinition)ColumnDefinition).FormatInfo;
                    }
                }

                if (ColumnDefinition != null && ColumnDefinition is ComboDefinition)
                {
                    // Items are matched on the Int32 conversion of Value; no match yields an empty
                    // string.
                    ComboItem results = (ColumnDefinition as ComboDefinition).Items.FirstOrDefault(a => a.Value == System.Convert.ToInt32(Value));
                    if (results != null)
                    {
                        return results.Text;
                    }
                    return text;
                }
                else if (ColumnDefinition is ActionDefinition)
                {
                    ActionDefinition action = (ActionDefinition)ColumnDefinition;
                    if (string.IsNullOrEmpty(action.Image) || string.IsNullOrEmpty(action.ImageAssemblyFile))
                    {
                        return action.Text;
                    }
                    return string.Empty;
                }
                else if (ColumnDefinition is SelectFileDefinition)
                {
                    SelectFileDefinition selectFile = (SelectFileDefinition)ColumnDefinition;
                    string fileName = Value as string;
                    if (!selectFile.ShowFullPath && !string.IsNullOrEmpty(fileName))
                    {
                        // For example, a value of dir\a.txt is shown as a.txt; a null or empty
                        // name falls through to the general formatting below.
                        return System.IO.Path.GetFileName(fileName);
                    }
                }
                // Formatting applies only to value types with a format; for example a decimal in a
                // currency column is formatted, while a string is just converted.
                if (Value != null && Value.GetType().IsValueType && format != null)
                {
                    text = WpfUtility.FormatValue((ValueType)Value, format);
                }
                else if (this.ColumnDefinition is TextDefinition && this.ColumnDefinition.Description.StartsWith("Password"))
                {
                    // One asterisk per character, e.g. "abc" shows as "***"; the check uses the
                    // definition's Description prefix.
                    return new string('*', Convert.ToString(Value).Length);
                }
                else
                {
                    text = Convert.ToString(Value);
                }

                return text;
            }
        }

        /// <summary>
        /// Restores edit permission and clears any error before asking the grid. A cancel sets
        /// HasError and shows the cancel message when one exists. The callback receives true only
        /// when the grid did not cancel.
        /// </summary>
        internal void BeforeDataEdit(Action<bool> callback)
        {
            this.CanBeEdit = true;
            this.HasError = false;
            this.ParentGridBeforeDataEdit((BeforeDataEditEventArgs arg) =>
            {
                if (arg.Cancel)
                {
                    this.HasError = true;
                    if (!string.IsNullOrEmpty(this.UserCancelMessage))
                    {
                        this.ShowUserCancelMessage();
                    }
                }
                callback(!arg.Cancel);
            });
        }
        /// <summary>
        /// Detaches in order: key handlers on action parts, handlers across the visual subtree, the
        /// item listener, then the adorner (removed from its layer and disposed). After that it
        /// removes the FormatInfo listener, disposes the border and releases references. FormatInfo
        /// is cleared while mGridColumn is still set, so the EnsureText it triggers still sees the
        /// column. Bindings and the template are dropped last.
        /// </summary>
        public void Dispose()
        {
            if (mPART_TextBlockPart != null)
            {
                mPART_TextBlockPart.KeyUp -= ActionControlKeyUp;
            }
            if (mImageControl != null)
            {
                mImageControl.KeyUp -= ActionControlKeyUp;
            }

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            INotifyPropertyChanged notifyPropertyChanged = this.DataContext as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= DataContext_PropertyChanged;
            }

            if (this.mCellEditAdorner != null)
            {
                this.mCellEditAdorner.ReDefineContextMenu = null;
                this.mCellEditAdorner.PreviewKeyDown -= this.Cell_PreviewKeyDown;
                this.mCellEditAdorner.EditFinished -= mCellEditAdorner_EditFinished;

                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (adornerLayer != null)
                {
                    adornerLayer.Remove(this.mCellEditAdorner);
                }
                this.mCellEditAdorner.Dispose();
            }

            if (this.ColumnDefinition != null)
            {
                if (this.ColumnDefinition is AbstractNumericDefinition numericDefinition)
                {
                    if (numericDefinition.FormatInfo != null)
                    {
                        // A newly created delegate still removes the earlier subscription, because
                        // delegates compare by target and method.
                        numericDefinition.FormatInfo.PropertyChanged -= new PropertyChangedEventHandler(FormatInfo_PropertyChanged);
                    }
                }
            }
            if (this.mBorder != null)
            {
                this.mBorder.Dispose();
            }
            this.mBorder = null;
            if (this.FormatInfo != null)
            {
                this.FormatInfo = null;
            }

            GotFocus -= Cell_GotFocus;
            KeyDown -= Cell_KeyDown;
            PreviewKeyDown -= Cell_PreviewKeyDown;
            PreviewLostKeyboardFocus -= Cell_PreviewLostKeyboardFocus;
            DataContextChanged -= Cell_DataContextChanged;

            this.ImposingValue = null;



            this.mBorder = null;
            this.mParentGrid = null;
            this.mGridColumn = null;
            this.mCellEditAdorner = null;
            
            BindingOperations.ClearAllBindings(this);
            this.Template = null;
        }

        public string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            // Only a real change is applied, and the visual update is marshalled through the
            // dispatcher with the grid's token.
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        this.OnErrorPropertyChanged();
                    }, this.CancellationToken);
                }
            }
        }
        /// <summary>
        /// Pushes the message to the border and, when the column has an editing panel, to whichever
        /// supported editing control the adorner hosts. The error rectangle is shown for a
        /// non-empty message and collapsed otherwise.
        /// </summary>
        private void OnErrorPropertyChanged()
        {
            if (this.mBorder != null)
            {
                mBorder.ErrorMessage = ErrorMessage;
                if (this.mGridColumn != null && this.mGridColumn.EditingPanel != null && this.mCellEditAdorner != null)
                {
                    if (this.mCellEditAdorner.EditingControl is TextboxBase editingControl)
                    {
                        editingControl.ErrorMessage = ErrorMessage;
                    }
                    if (this.mCellEditAdorner.EditingControl is ESComboBox editingCombo)
                    {
                        editingCombo.ErrorMessage = ErrorMessage;
                    }
                    if (this.mCellEditAdorner.EditingControl is ESGraphicComboBox editingImageCombo)
                    {
                        editingImageCombo.ErrorMessage = ErrorMessage;
                    }
                    if (this.mCellEditAdorner.EditingControl is ESCheckBox checkBox)
                    {
                        checkBox.ErrorMessage = ErrorMessage;
                    }

                    if (this.mCellEditAdorner.EditingControl is ESModal modal)
                    {
                        modal.ErrorMessage = ErrorMessage;
                    }
                }
            }

            if (this.mPartErrorBounds != null)
            {
                this.mPartErrorBounds.Visibility = string.IsNullOrEmpty(mErrorMessage) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public bool IsEditActive
        {
            get
            {
                // Reads false before any adorner exists; the setter is ignored in that case.
                return this.mCellEditAdorner != null && this.mCellEditAdorner.IsEditActive;
            }
            set
            {
                if (this.mCellEditAdorner != null)
                {
                    this.mCellEditAdorner.IsEditActive = value;
                }
            }
        }
        public bool CanLooseFocus
        {
            get
            {
                // With no adorner yet, nothing holds the focus, so the cell reports that focus may
                // leave.
                return this.mCellEditAdorner == null || this.mCellEditAdorner.CanLooseFocus;
            }
        }
        internal void RejectChanges()
        {
            if (this.mCellEditAdorner != null)
            {
                // Only editing controls implementing IControlBinding can discard their pending
                // changes.
                if (this.mCellEditAdorner.EditingControl is IControlBinding binding)
                {
                    binding.RejectChanges();
                }
            }
        }

        public List<AbstractEvaluateCondition> FormatConditions
        {
            get
            {
                // Recomputed from the cell and grid on each read; callers reading Count and then
                // the list fetch it twice.
                return WpfUtility.ExtractCondition(this, this.ParentGrid);
            }
        }
        private CancellationToken CancellationToken
        {
            get
            {
                // Reads the cached field, so the token is None until ParentGrid has been looked up
                // and again after Dispose.
                return mParentGrid != null ? mParentGrid.CancellationToken : CancellationToken.None;
            }
        }

        /// <summary>
        /// Font properties are initialised as soon as the control is initialised, before any
        /// template is applied.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.InitResources();
        }

        /// <summary>
        /// Does nothing before initialisation. In the designer it applies fixed gray and
        /// transparent colors. Otherwise a selected row gets a transparent background; a
        /// non-selected row uses the aspect background over the cell's own, overridden by a
        /// non-empty Script@ColumnBackColor. Icon brushes use the focused color when the cell has
        /// focus or its row is actively selected, and the method ends by repainting the foreground.
        /// </summary>
        protected virtual void EnsureVisualState()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            if (WpfUtility.IsDesignMode(this))
            {
                if (this.mBorder != null)
                {
                    Brush background = mBackground;
                    mBorder.BorderBrush = Brushes.LightGray;
                    mBorder.Background = background ?? Brushes.Transparent;
                }
                if (this.mCellImage != null)
                {
                    this.mCellImage.Fill = Brushes.DarkGray;
                }
                return;
            }
            ListViewItem lvItem = WpfUtility.GetVisualParent<ListViewItem>(this);
            if (this.mBorder != null)
            {
                Brush lBrush = mBackground;

                if (this.mFormatConditionAspect != null && this.mFormatConditionAspect.Background != null)
                {
                    lBrush = this.mFormatConditionAspect.Background;
                }

                this.mBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                if ((lvItem != null) && lvItem.IsSelected)
                {
                    mBorder.Background = Brushes.Transparent;
                }
                else
                {
                    this.mBorder.Background = lBrush ?? Brushes.Transparent;
                    if (this.ColumnDefinition != null)
                    {
                        ITrustedSetterDescriptor trusted = this.ColumnDefinition.ControlDescriptor;
                        if (trusted != null)
                        {
                            string value = trusted.Get("Script@ColumnBackColor") as string;
                            if (value != null && value != string.Empty)
                            {
                                BrushConverter converter = new BrushConverter();
                                mBorder.Background = (Brush)converter.ConvertFromString(value);
                            }
                        }
                    }
                }
            }

            if (this.mCellImage != null)
            {
                this.mCellImage.Fill = ControlTheme.ThemedResources.FontColorAlternative;
            }
            if (this.mPartErrorBounds != null)
            {
                this.mPartErrorBounds.Stroke = ControlTheme.ThemedResources.ControlErrorBrush;
            }

            if (this.ColumnDefinition is GraphicComboDefinition)
            {
                if (this.mImageControl != null)
                {
                    // The image may not exceed the content height minus its top margin; for
                    // example 20 minus a margin of 2 gives 18.
                    this.mImageControl.MaxHeight = ControlTheme.ThemedResources.ContentHeight - this.mImageControl.Margin.Top;
                }
            }
            if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
            {
                ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButtonFocused);
            }
            else
            {

                if ((lvItem != null) && lvItem.IsSelected && Selector.GetIsSelectionActive(lvItem))
                {
                    ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButtonFocused);
                }
                else
                {
                    ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButton);
                }

            }
            this.EnsureForeground();
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }
        /// <summary>
        /// While an active edit is under way, the text typed in the adorner is returned instead of
        /// the formatted value.
        /// </summary>
        internal string GetActualText()
        {
            if (this.IsEditActive)
            {
                return this.mCellEditAdorner.GetActualText();
            }
            return this.Text;
        }

        /// <summary>
        /// When the new definition has the same type and is numeric with a different format name,
        /// the shared FormatInfo is swapped for the named entry in the user's list. The listener
        /// moves with it. The text is refreshed in every case.
        /// </summary>
        internal void UpdateColumnDefinition(AbstractDefinition definition)
        {
            if (this.ColumnDefinition != null && definition != null && definition.GetType() == this.ColumnDefinition.GetType())
            {
                if (definition is AbstractNumericDefinition def)
                {
                    var col = this.ColumnDefinition as AbstractNumericDefinition;
                    if (col.FormatInfo != null && col.FormatInfo.Name != def.FormatInfoName)
                    {
                        col.FormatInfo.PropertyChanged -= new PropertyChangedEventHandler(FormatInfo_PropertyChanged);
                        col.FormatInfo = UserContext.Current.FormatInfoList[def.FormatInfoName];
                        col.FormatInfoName = def.FormatInfoName;
                        col.FormatInfo.PropertyChanged += new PropertyChangedEventHandler(FormatInfo_PropertyChanged);
                    }
                }
            }
            this.EnsureText();
        }

        #region IBindingCell
        bool IBindingCell.HasFormatConditionBrush
        {
            get
            {
                // True whenever an aspect has been set, even if all its parts are null.
                return this.mFormatConditionAspect != null;
            }
        }
        public void UpdateUIState()
        {
            this.EnsureVisualState();
        }
        /// <summary>
        /// A null aspect removes the override and repaints with the cell's own brushes.
        /// </summary>
        void IBindingCell.SetFormatConditionBrush(FormatConditionAspect formatConditionAspect)
        {
            this.mFormatConditionAspect = formatConditionAspect;
            this.EnsureVisualState();
        }
        FormatConditionAspect IBindingCell.GetFormatConditionBrush()
        {
            // Callers always get an aspect; when none is set, a new one with a null FontWeight is
            // returned.
            return this.mFormatConditionAspect ?? new FormatConditionAspect() { FontWeight = null };
        }

        /// <summary>
        /// Shows a bar named RangeRectangle sized by offset. It is created once when offset is
        /// above 0 and inserted right after the panel's first child, so it is drawn over that child
        /// but under later ones. An existing bar is recolored and animated again, or collapsed when
        /// offset is 0. A zero offset with no bar does nothing. The grid runs the storyboard when
        /// the cell has a parent grid.
        /// </summary>
        public void ShowRangeBar(double offset, FormatColorsEnum colorEnum)
        {
            if (this.mPART_TextBlockPart != null && this.mPartPanel != null)
            {
                Rectangle rangeBar = this.mPartPanel.Children.OfType<Rectangle>().FirstOrDefault(a => a.Name == "RangeRectangle");
                if (rangeBar == null && offset > 0)
                {
                    rangeBar = this.CreateRangeRectangle("RangeRectangle", colorEnum);
                    this.UpdateRangeRectangleFill(rangeBar, colorEnum);
                    UIElement existingElement = this.mPartPanel.Children.OfType<UIElement>().FirstOrDefault();
                    int index = this.mPartPanel.Children.IndexOf(existingElement);
                    this.mPartPanel.Children.Insert(index + 1, rangeBar);
                    Storyboard storyboard = this.CreateRangeBarAnimation(offset, rangeBar);
                    if (storyboard != null)
                    {
                        ListViewBase parentBase = this.ParentGrid;
                        if (parentBase != null)
                        {
                            parentBase.Run(this, storyboard, rangeBar);
                        }
                    }
                }
                else if (rangeBar != null)
                {
                    rangeBar.Visibility = Visibility.Visible;
                    if (offset == 0)
                    {
                        rangeBar.Visibility = Visibility.Collapsed;
                        return;
                    }
                    this.UpdateRangeRectangleFill(rangeBar, colorEnum);
                    Storyboard storyboard = this.CreateRangeBarAnimation(offset, rangeBar);
                    if (storyboard != null)
                    {
                        ListViewBase parentBase = this.ParentGrid;
                        if (parentBase != null)
                        {
                            parentBase.Run(this, storyboard, rangeBar);
                        }
                    }
                }
            }
        }
        public void RemoveRangeBar()
        {
            if (this.mPartPanel != null)
            {
                // Only the first rectangle named RangeRectangle is removed; the next ShowRangeBar
                // with a positive offset creates it again.
                Rectangle rangeBar = this.mPartPanel.Children.OfType<Rectangle>().FirstOrDefault(a => a.Name == "RangeRectangle");
                if (rangeBar != null)
                {
                    this.mPartPanel.Children.Remove(rangeBar);
                }
            }
        }

        /// <summary>
        /// Updates only the text block, leaving the check box and image parts that EnsureText also
        /// refreshes.
        /// </summary>
        internal void UpdateUIText()
        {
            if (this.mPART_TextBlockPart != null)
            {
                this.mPART_TextBlockPart.Text = this.Text;
            }
        }

        #endregion IBindingCell
    }
}
