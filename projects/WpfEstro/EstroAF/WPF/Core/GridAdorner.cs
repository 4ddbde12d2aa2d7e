/*
 * Lays an editable copy of a list control over the original list. The copy is a separate grid
 * built from the source list's column definitions, data context and at most ten items, or one
 * placeholder row when the source is empty. It is drawn inside a bordered background rectangle.
 * When ShowColumnButtons receives a column, a highlight bar with add-left, add-right and remove
 * buttons is placed above it. A text box edits a column's header description, and right-clicking
 * an editing cell opens an option popup; closing the popup can replace or refresh that column. All
 * these visuals live in one VisualCollection that Measure and Arrange position from the stored
 * column origin, and Dispose unhooks every handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Pellarex.EstroAF.Core;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Implements IDisposable because the constructor subscribes to the host window, the copy and
    /// its buttons. Those subscriptions are only removed by Dispose.
    /// </summary>
    public class GridAdorner : Adorner, IDisposable
    {
        /// <summary>
        /// Borrows the source list's token for dispatcher calls. Once Dispose has nulled
        /// mSourceList, it falls back to CancellationToken.None.
        /// </summary>
        CancellationToken CancellationToken => mSourceList?.CancellationToken ?? CancellationToken.None;

        private VisualCollection mCollection;
        private ESGrid? mDesignerList;
        private ListViewBase? mSourceList;
        private Window? mWindow;
        private Rectangle? mOverlayLeft;
        private Rectangle? mOverlayRect;
        private Rectangle? mButtonOverlayRect;
        /// <summary>
        /// One size is shared by all three column buttons in both Measure and Arrange. The
        /// right-button offset in ArrangeOverride subtracts the same width of 20.
        /// </summary>
        private Size mButtonSize = new Size(20, 20);
        private Size mMinItemSize;
        private Size mSourceListSize;
        private Size mOverlaySize;
        private Storyboard? mGridDesignerAnimation;
        private ToggleButton? mAddColumnLeft;
        private ToggleButton? mAddColumnRight;
        private ToggleButton? mRemoveColumn;
        /// <summary>
        /// Column the buttons and header editor currently act on. ShowColumnButtons and
        /// ShowDescriptionEditor set it; Dispose clears it.
        /// </summary>
        private BaseListColumnControl? mCurrentColumn;
        private TextBox? mHeaderText;
        /// <summary>
        /// Top-left of mCurrentColumn in the copy's coordinates. It stays null until a column is
        /// shown, and ArrangeOverride places the buttons only when X is greater than 0.
        /// </summary>
        private Point? mCurrentColumnPosition;
        private Point mAddColumnLeftOrigin;
        private Point mAddColumnRightOrigin;
        private Point mRemoveColumnOrigin;
        private Point mButtonOverlayRectOrigin;
        private DesignerOptionPopup? mOptionPopup;
        private GridDesignerParameters? mDesignerParameters;
        private Timer? mTimer;

        /// <summary>
        /// The order of steps matters. CloneListViewBase stores this adorner in the parameters
        /// before the copy enters designer mode. The later additions to mCollection fix drawing
        /// order, so each visual added later is painted over the ones before it.
        /// </summary>
        internal GridAdorner(ListViewBase list, GridDesignerParameters designerParameters) : base(list)
        {
            mSourceList = list;
            mDesignerParameters = designerParameters;
            mDesignerList = CloneListViewBase(list, designerParameters);
            mOverlayLeft = new Rectangle { Fill = Brushes.Transparent };
            mOverlayRect = new Rectangle
            {
                Fill = ControlTheme.ThemedResources.ApplicationBackground,
                Stroke = ControlTheme.ThemedResources.FontColor,
                StrokeThickness = 1.5,
            };

            mButtonOverlayRect = new Rectangle
            {
                Fill = ControlTheme.ThemedResources.OverlayBackgroundAlternative,
                Stroke = ControlTheme.ThemedResources.FontColor,
                StrokeThickness = 0.2
            };
            // The list must already sit inside a Window, because the next line subscribes to the
            // result without a null check.
            mWindow = Window.GetWindow(list);
            mWindow.SizeChanged += Window_SizeChanged;
            mCollection = new VisualCollection(this);
            // Example for a 400x300 list: the copy gets 400x300, the border rectangle gets 402x302
            // and is arranged at (-1,-1) so its stroke frames the copy, and the left strip is
            // 20x308 at (-20,-4). These sizes are captured once here; Window_SizeChanged later
            // refreshes only the first two.
            mSourceListSize = new Size(list.ActualWidth, list.ActualHeight);
            mOverlaySize = new Size(list.ActualWidth + 2, list.ActualHeight + 2);
            mMinItemSize = new Size(20, list.ActualHeight + 8);
            mAddColumnLeft = CreateColumnsButton(IconImages.Plus, ControlTheme.ThemedResources.IconColorDarkBlue, new TextItem("Aggiungi colonna a sinistra", -1));

            mAddColumnRight = CreateColumnsButton(IconImages.Plus, ControlTheme.ThemedResources.IconColorDarkBlue, new TextItem("Aggiungi colonna a destra", -1));

            mRemoveColumn = CreateColumnsButton(IconImages.Minus, ControlTheme.ThemedResources.IconColorDarkBlue, new TextItem("Rimuovi la colonna", -1));

            mAddColumnLeft.Click += AddColumnLeft_Click;
            mAddColumnRight.Click += AddColumnRight_Click;
            mRemoveColumn.Click += RemoveColumn_Click;

            // Drawing order is left strip, border, copy, highlight bar, the three buttons, then
            // the header text box on top.
            mCollection.Add(mOverlayLeft);
            mCollection.Add(mOverlayRect);
            mCollection.Add(mDesignerList);
            mCollection.Add(mButtonOverlayRect);
            mCollection.Add(mAddColumnLeft);
            mCollection.Add(mAddColumnRight);
            mCollection.Add(mRemoveColumn);

            // Starts collapsed and is shown only by ShowDescriptionEditor. Measure and Arrange
            // skip it unless its Visibility is Visible.
            mHeaderText = new TextBox
            {
                BorderBrush = Brushes.Transparent,
                Background = ControlTheme.ThemedResources.ControlBackground,
                FontSize = ControlTheme.ThemedResources.FontSize,
                FontWeight = FontWeights.Normal,
                Foreground = ControlTheme.ThemedResources.FontColor,
                Focusable = true,
                Visibility = Visibility.Collapsed,
                Name = nameof(GridAdorner) + "_DesignerHeader"
            };

            mCollection.Add(mHeaderText);

            // The storyboard is optional. The timer exists only when the resource is found, and
            // DesignerList_Loaded checks both before animating.
            Storyboard? gridDesignerAnimation = TryFindResource("GridDesignerAnimation") as Storyboard;

            if (gridDesignerAnimation != null)
            {
                // A clone is started on the copy, so Begin acts on a separate instance rather than
                // on the object held in resources.
                mGridDesignerAnimation = gridDesignerAnimation.Clone();
                mTimer = new Timer();
                // One-shot 500 ms timer. AutoReset false means Start raises Elapsed once.
                mTimer.Interval = 500;
                mTimer.AutoReset = false;
                mTimer.Elapsed += Timer_Elapsed;
            }
        }

        /// <summary>
        /// Buttons start Hidden, and ShowColumnButtons makes them Visible. ClickMode.Press raises
        /// Click on mouse down rather than on release.
        /// </summary>
        private ImageIconToggleButton CreateColumnsButton(IconImages icon, Brush iconColor, TextItem tooltip)
        {
            return new ImageIconToggleButton
            {
                Visibility = Visibility.Hidden,
                ToolTip = tooltip.Text,
                Icon = icon,
                ClickMode = ClickMode.Press,
                IconHeight = 14,
                IconWidth = 14,
                Padding = new Thickness(0),
                IconBrush = iconColor,
                Cursor = Cursors.Hand,
            };
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the stroke change is
        /// marshalled to the dispatcher. The handler unsubscribes itself, so the border is restored
        /// only on the first elapse.
        /// </summary>
        private void Timer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            mTimer!.Elapsed -= Timer_Elapsed;
            this.Dispatcher.SafeInvoke(() => mOverlayRect!.StrokeThickness = 1.5, this.CancellationToken);
        }

        /// <summary>
        /// Null-safe because Dispose sets mCollection to null, after which the adorner reports no
        /// children.
        /// </summary>
        protected override int VisualChildrenCount => mCollection?.Count ?? 0;

        protected override Visual? GetVisualChild(int index)
        {
            if (mCollection != null && (index < mCollection.Count))
            {
                return mCollection[index];
            }
            return null;
        }

        /// <summary>
        /// Places every child at fixed offsets relative to the adorned list rather than from
        /// finalSize. It returns early when there is no copy, which is also the state after
        /// Dispose.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (mDesignerList == null)
                return base.ArrangeOverride(finalSize);

            mOverlayLeft!.Arrange(new Rect(new Point(-20, -4), mMinItemSize));
            mOverlayRect!.Arrange(new Rect(new Point(-1, -1), mOverlaySize));
            mDesignerList!.Arrange(new Rect(new Point(0, 0), mSourceListSize));

            // The copy's data-binding flag is switched on during the first arrange pass, after the
            // copy has been measured and arranged at least once.
            if (!mDesignerList.IsDataBindingInitialized)
                mDesignerList.IsDataBindingInitialized = true;

            // Buttons are laid out only for a current column whose origin is right of the list's
            // left edge. A column at X 0 or less falls to the else branch and loses its buttons.
            if (mCurrentColumn != null && mCurrentColumnPosition.HasValue && mCurrentColumnPosition.Value.X > 0)
            {
                mButtonOverlayRectOrigin.X = mCurrentColumnPosition.Value.X;
                // Y minus 24 puts the bar above the column header. The bar is as wide as the
                // column and 4 units taller than it.
                mButtonOverlayRectOrigin.Y = mCurrentColumnPosition.Value.Y - 24;
                mButtonOverlayRect!.Arrange(new Rect(mButtonOverlayRectOrigin, new Size(mCurrentColumn.ActualWidth, mCurrentColumn.ActualHeight + 4)));

                // Columns narrower than 50 units get only the remove button. For example,
                // ActualWidth 49.6 floors to 49, so both add buttons are hidden.
                if (Math.Floor(mCurrentColumn.ActualWidth) >= 50)
                {
                    mAddColumnLeftOrigin.X = mCurrentColumnPosition.Value.X + 4;
                    mAddColumnLeftOrigin.Y = mCurrentColumnPosition.Value.Y - 24;
                    mAddColumnLeft!.Arrange(new Rect(mAddColumnLeftOrigin, mButtonSize));

                    // Puts the right button 4 units inside the column's right edge. With X 100 and
                    // width 120, it starts at 100 + 120 - 20 - 4 = 196 and ends at 216.
                    mAddColumnRightOrigin.X = mCurrentColumnPosition.Value.X + mCurrentColumn.ActualWidth - 20 - 4;
                    mAddColumnRightOrigin.Y = mCurrentColumnPosition.Value.Y - 24;
                    mAddColumnRight!.Arrange(new Rect(mAddColumnRightOrigin, mButtonSize));
                }
                else
                {
                    mAddColumnLeft!.Visibility = Visibility.Hidden;
                    mAddColumnRight!.Visibility = Visibility.Hidden;
                }

                // Centres the remove button horizontally. With X 100 and width 120, its X is 100 +
                // (120 - 16) / 2 = 152.
                mRemoveColumnOrigin.X = mCurrentColumnPosition.Value.X + (mCurrentColumn.ActualWidth - 16) / 2;
                mRemoveColumnOrigin.Y = mCurrentColumnPosition.Value.Y - 24;
                mRemoveColumn!.Arrange(new Rect(mRemoveColumnOrigin, mButtonSize));

                if (mHeaderText!.Visibility == Visibility.Visible)
                {
                    // The editor covers the column header exactly, at the same origin and size.
                    mHeaderText.Arrange(new Rect(mCurrentColumnPosition.Value, new Size(mCurrentColumn.ActualWidth, mCurrentColumn.ActualHeight)));
                }
            }
            else
            {
                mAddColumnLeft!.Visibility = Visibility.Hidden;
                mAddColumnRight!.Visibility = Visibility.Hidden;
                mRemoveColumn!.Visibility = Visibility.Hidden;
                // The bar is arranged at zero size at its last origin, so nothing of it shows when
                // no column is current.
                mButtonOverlayRect!.Arrange(new Rect(mButtonOverlayRectOrigin, new Size(0, 0)));
            }
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Measures children with the stored sizes instead of the constraint, so their desired
        /// sizes follow the source list and the current column. Buttons are measured only while
        /// Visible.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (mDesignerList == null)
                return base.MeasureOverride(constraint);

            mOverlayLeft!.Measure(mMinItemSize);
            mOverlayRect!.Measure(mOverlaySize);
            mDesignerList!.Measure(mSourceListSize);
            if (mCurrentColumn != null && mCurrentColumnPosition.HasValue)
            {
                if (mCurrentColumnPosition.Value.X > 0)
                {
                    if (mAddColumnLeft!.Visibility == Visibility.Visible)
                    {
                        mAddColumnLeft!.Measure(mButtonSize);
                    }

                    if (mAddColumnRight!.Visibility == Visibility.Visible)
                    {
                        mAddColumnRight!.Measure(mButtonSize);
                    }

                    if (mRemoveColumn!.Visibility == Visibility.Visible)
                    {
                        mRemoveColumn!.Measure(mButtonSize);
                    }

                    // The bar is measured 8 units larger than the column in each direction.
                    // ArrangeOverride then gives it the column width and height plus 4.
                    mButtonOverlayRect!.Measure(new Size(mCurrentColumn.ActualWidth + 8, mCurrentColumn.ActualHeight + 8));
                }
            }

            if (mHeaderText!.Visibility == Visibility.Visible && mCurrentColumn != null)
            {
                mHeaderText.Measure(new Size(mCurrentColumn.ActualWidth, mCurrentColumn.ActualHeight));
            }

            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Builds the copy from the source list. It copies binding settings, description, detail
        /// options and a clone of the current column definitions, then data context and sample
        /// items. The copy's own mouse and load handlers are hooked to this adorner.
        /// </summary>
        private ESGrid CloneListViewBase(ListViewBase list, GridDesignerParameters designerInfo)
        {
            ESGrid designerList = new ESGrid();
            IListBinding listBinding = list;
            designerInfo.Adorner = this;
            designerList.ActiveDesignerMode(designerInfo);
            ((IListBinding)designerList).OpenDetailInModalWindow = listBinding.OpenDetailInModalWindow;
            ((IListBinding)designerList).PropertyPath = listBinding.PropertyPath;
            ((IListBinding)designerList).AutoProperty = listBinding.AutoProperty;
            designerList.Description = list.Description;
            designerList.AllowDetail = list.AllowDetail;
            designerList.DetailItemName = list.DetailItemName;
            ColumnDefinitions columnDefinitions = listBinding.GetCurrentColumnDefinitions();
            // Works on the cloned definitions, so Include changes and ViewName copies below go to
            // the copy's definitions rather than the list returned by the source. The as-cast
            // yields null if Clone returns another type.
            designerList.ColumnDefinitions = columnDefinitions.Clone() as ColumnDefinitions;

            if (designerInfo.ShowNotIncluded)
            {
                // When not-included columns are to be shown, every excluded definition in the copy
                // is switched to included.
                designerList.ColumnDefinitions.OfType<AbstractDefinition>().Where(a => !a.Include).ToList().ForEach(a => a.Include = true);
            }

            ListControlDescriptorBase? listControlDescriptor = list.ControlDescriptor as ListControlDescriptorBase;

            if (listControlDescriptor != null)
            {
                // A list-control descriptor's DetailItemName overrides the value copied from the
                // list a few lines earlier.
                designerList.DetailItemName = listControlDescriptor.DetailItemName;
            }

            // Iterates the source's definitions and finds each clone by Property. Code columns
            // whose descriptor is a CodeControlDescriptor then get their ViewName copied onto the
            // cloned definition. A missing clone is skipped.
            foreach (CodeDefinition codeDefinition in columnDefinitions.OfType<CodeDefinition>().Where(a => a.ControlDescriptor != null))
            {
                CodeControlDescriptor? codeControlDescriptor = codeDefinition.ControlDescriptor as CodeControlDescriptor;

                if (codeControlDescriptor != null)
                {
                    CodeDefinition? clonedCodeDefinition = designerList.ColumnDefinitions[codeDefinition.Property] as CodeDefinition;
                    if (clonedCodeDefinition != null)
                    {
                        clonedCodeDefinition.ViewName = codeControlDescriptor.ViewName;
                    }
                }
            }
            designerList.DataContext = list.DataContext;

            IEnumerable? baseItemSource = list.ItemsSource;
            if (baseItemSource != null)
            {
                // Materialises the source so it can be counted. An empty source is replaced by a
                // one-row placeholder, and the preview is capped at ten rows. If no placeholder
                // can be built, the null from CreateFakeSource leaves ItemsSource null.
                List<object>? sourceList = baseItemSource.Cast<object>().ToList();

                if (sourceList.Count == 0)
                    sourceList = CreateFakeSource(baseItemSource);

                designerList.ItemsSource = (sourceList)?.Take(10).ToList();
            }
            designerList.IsBrowsing = true;
            designerList.Loaded += DesignerList_Loaded;
            // Gives the copy an identity ScaleTransform, with the transform origin at its centre,
            // so any scaling of the render transform acts about the middle of the grid.
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform(1, 1));
            designerList.RenderTransform = transformGroup;
            designerList.RenderTransformOrigin = new Point(0.5, 0.5);
            // Removes the copy's context menu. Right-button-up is handled by
            // Clone_PreviewMouseRightButtonUp, which opens the option popup instead.
            designerList.ContextMenu = null;
            designerList.PreviewMouseRightButtonUp += Clone_PreviewMouseRightButtonUp;
            return designerList;
        }

        /// <summary>
        /// Creates the popup lazily on the first right-click. It then hit-tests under the mouse and
        /// walks up the visual tree to a Cell, or through a CellEditAdorner to its cell. Only a
        /// cell that is being edited opens the popup.
        /// </summary>
        private void Clone_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mOptionPopup == null)
                CreateOptionPopup();

            Cell? clickedCell = null;
            DependencyObject? dependencyObject = mDesignerList!.InputHitTest(e.GetPosition(mDesignerList)) as DependencyObject;
            if (dependencyObject != null)
            {
                clickedCell = dependencyObject.GetVisualParent<Cell>();

                if (clickedCell == null)
                {
                    CellEditAdorner? cellEditAdorner = dependencyObject.GetVisualParent<CellEditAdorner>();

                    if (cellEditAdorner != null)
                    {
                        clickedCell = cellEditAdorner.mCell;
                    }
                }

                if (clickedCell != null && clickedCell.IsEditing)
                {
                    ShowOptionPopupContent(clickedCell);
                }
            }
        }

        private void ShowOptionPopupContent(Cell clickedCell)
        {
            // The popup opens only for definitions it reports as supported. Other cells ignore the
            // right-click.
            if (mOptionPopup!.IsSupported(clickedCell.ColumnDefinition!))
            {
                mOptionPopup.Definition = clickedCell.ColumnDefinition!;
                mOptionPopup.IsOpen = true;
            }
        }

        private void CreateOptionPopup()
        {
            // StaysOpen false closes the popup when focus or a click goes outside it, and Closed
            // then applies its result. It opens at the mouse position.
            mOptionPopup = new DesignerOptionPopup
            {
                StaysOpen = false,
                Width = 250,
                Height = 200,
                Placement = PlacementMode.Mouse,
                Host = mDesignerList
            };

            mOptionPopup.Closed += OptionPopup_Closed;
        }

        /// <summary>
        /// Applies the popup's edit when it closes. A changed definition type replaces the whole
        /// column. Otherwise, for a numeric definition whose FormatInfo name differs from
        /// FormatInfoName, the column is refreshed and focus goes back to the current cell.
        /// </summary>
        private void OptionPopup_Closed(object? sender, EventArgs e)
        {
            if (mOptionPopup!.DefinitionTypeHasChanged())
            {
                mDesignerList!.ReplaceColumn(mOptionPopup.Definition);
            }
            else if (mOptionPopup.Definition is AbstractNumericDefinition abstractNumericDefinition && abstractNumericDefinition.FormatInfo != null &&
                     abstractNumericDefinition.FormatInfo.Name != abstractNumericDefinition.FormatInfoName)
            {
                mDesignerList!.RefreshColumn(abstractNumericDefinition);

                if (mDesignerList!.CurrentCell != null)
                {
                    mDesignerList.CurrentCell.Focus();
                }
            }
        }

        /// <summary>
        /// Builds a single placeholder row so an empty source still previews its columns. It tries
        /// three shapes in order: an observable list with extensions, a DataView, then any row type
        /// with a public parameterless constructor. It returns null when none apply.
        /// </summary>
        private List<object>? CreateFakeSource(IEnumerable source)
        {
            if (source is IObservableList)
            {
                var listExtensions = source as IListExtensions;

                if (listExtensions != null)
                {
                    // Creates a new observable list of the same row type, initialised with the
                    // source's definitions. Its one row is marked Added when it supports entity
                    // state.
                    IObservableList list = (IObservableList)TypeHelper.CreateGenericList(typeof(ObservableList<>), TypeHelper.GetRowType(source.GetType()));
                    IList result = (IList)list;
                    ((IListExtensions)list).Create(listExtensions.Definitions);

                    var row = list.CreateRow();
                    if (row is IUpdatableEntity)
                        ((IUpdatableEntity)row).State = EntityState.Added;

                    result.Add(row);

                    return result.OfType<object>().ToList();
                }
            }

            DataView? dataView = source as DataView;
            if (dataView != null)
            {
                // DataTable.Clone copies the schema but no rows, so the placeholder is one blank
                // row of the same table shape.
                var newTable = dataView.Table.Clone();
                newTable.Rows.Add(newTable.NewRow());
                return newTable.DefaultView.OfType<object>().ToList();
            }

            // Last resort: the row type's public parameterless constructor. When no such
            // constructor exists, the method returns null.
            ConstructorInfo? rowConstructor = TypeHelper.GetRowType(source.GetType()).GetConstructors().FirstOrDefault(a => a.IsPublic && a.GetParameters().Length == 0);

            if (rowConstructor != null)
            {
                object? row = rowConstructor.Invoke(null);
                return new List<object> { row };
            }

            return null;
        }

        /// <summary>
        /// Runs once because it unsubscribes itself. While the storyboard plays, the border stroke
        /// is 0, and the timer restores it 500 ms later. Focus moves to the first available cell at
        /// Background priority, after pending layout work.
        /// </summary>
        private void DesignerList_Loaded(object sender, RoutedEventArgs e)
        {
            mDesignerList!.Loaded -= DesignerList_Loaded;

            if (mGridDesignerAnimation != null && mTimer != null)
            {
                mOverlayRect!.StrokeThickness = 0;
                mTimer.Start();
                mGridDesignerAnimation.Begin(mDesignerList, mDesignerList.Template, true);
            }
            mDesignerList.Dispatcher.SafeBeginInvoke(() =>
            {
                mDesignerList.FocusFirstCellAvailable();
            }, DispatcherPriority.Background, mDesignerList.CancellationToken);
        }

        /// <summary>
        /// Re-reads the source list's actual size for the copy and the border, which is 2 units
        /// larger. The left strip keeps the size it got in the constructor.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            mSourceListSize = new Size(mSourceList!.ActualWidth, mSourceList!.ActualHeight);
            mOverlaySize = new Size(mSourceList!.ActualWidth + 2, mSourceList!.ActualHeight + 2);
            InvalidateMeasure();
            InvalidateArrange();
        }

        /// <summary>
        /// A SelectDefinition column gets no buttons. Any description being edited is committed
        /// first, then the column's origin is computed in the copy's coordinates.
        /// TransformToAncestor requires the column to be inside the copy's visual tree.
        /// </summary>
        internal void ShowColumnButtons(BaseListColumnControl baseListColumn)
        {
            if (baseListColumn == null)
                return;

            if (baseListColumn?.Definition is SelectDefinition)
                return;

            SetDescriptionIfEditorVisible();
            mCurrentColumn = baseListColumn;
            mCurrentColumnPosition = mCurrentColumn!.TransformToAncestor(mDesignerList).Transform(new Point(0, 0));
            mButtonOverlayRect!.Visibility = Visibility.Visible;
            mAddColumnLeft!.Visibility = Visibility.Visible;
            mAddColumnRight!.Visibility = Visibility.Visible;
            mRemoveColumn!.Visibility = Visibility.Visible;
            InvalidateMeasure();
            InvalidateArrange();
        }

        /// <summary>
        /// Commits the header text to the current column's Description and hides the editor, but
        /// only while the editor is Visible.
        /// </summary>
        public void SetDescriptionIfEditorVisible()
        {
            if (mHeaderText!.Visibility == Visibility.Visible && mCurrentColumn != null)
            {
                mCurrentColumn.Description = mHeaderText.Text;
                HideDescriptionEditor();
            }
        }

        /// <summary>
        /// While any control inside the option popup has keyboard focus, the buttons stay shown so
        /// the popup's context is kept. Otherwise all four button visuals are hidden.
        /// </summary>
        internal void HideColumnButtons()
        {
            if (mOptionPopup != null)
            {
                DependencyObject? result1 = WpfUtility.FindVisualChild<DependencyObject>(mOptionPopup.Child, a => a is Control && (((Control)a).IsKeyboardFocused || ((Control)a).IsKeyboardFocusWithin));
                if (result1 != null)
                {
                    return;
                }
            }

            mButtonOverlayRect!.Visibility = Visibility.Hidden;
            mAddColumnLeft!.Visibility = Visibility.Hidden;
            mAddColumnRight!.Visibility = Visibility.Hidden;
            mRemoveColumn!.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// With a remove delegate present, removal needs simple mode; otherwise it shows an info
        /// message and stops. The delegate receives the column's property and the definitions of
        /// all other columns, then answers through a callback. Without a delegate, the column is
        /// removed at once.
        /// </summary>
        private void RemoveColumn_Click(object sender, RoutedEventArgs e)
        {
            if (mCurrentColumn != null)
            {
                if (mDesignerParameters!.RemoveColumnDelegate != null)
                {
                    if (!mDesignerParameters.UseSimpleMode)
                    {
                        MessageList messageList = new MessageList();
                        messageList.Add(new MessageItem("Utilizzare 'Sql Avanzata' per eliminare colonne", -1, MessageType.Info));
                        mDesignerList!.ShowUserMessage(new TextItem("Modalità Sql Avanzata attiva", -1), messageList);
                        return;
                    }

                    List<AbstractDefinition> fieldsAlreadyInGrid = new();
                    var otherColumns = ((GridView)mDesignerList!.View).Columns.OfType<GridColumn>().Where(a => a.Definition != mCurrentColumn.Definition);

                    foreach (GridColumn item in otherColumns)
                    {
                        fieldsAlreadyInGrid.Add(item.Definition);
                    }

                    mDesignerParameters.RemoveColumnDelegate(mCurrentColumn.Definition.Property, fieldsAlreadyInGrid, canRemove =>
                    {
                        if (canRemove)
                        {
                            // The callback may run on another thread, so removal is marshalled to
                            // the dispatcher. The definition is also removed from the copy's
                            // current column definitions.
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                mDesignerList.RemoveColumn(mCurrentColumn.Definition);
                                ((IListBinding)mDesignerList).GetCurrentColumnDefinitions().Remove(mCurrentColumn.Definition);
                                HideColumnButtons();
                            }, this.CancellationToken);
                        }
                    });

                }
                else
                {
                    mDesignerList!.RemoveColumn(mCurrentColumn.Definition);
                    HideColumnButtons();
                }
            }
        }

        private void AddColumnRight_Click(object sender, RoutedEventArgs e)
        {
            AddColumnCore(1);
        }

        private void AddColumnLeft_Click(object sender, RoutedEventArgs e)
        {
            AddColumnCore(-1);
        }

        /// <summary>
        /// A delta of -1 adds to the left and +1 to the right. Outside simple mode an info message
        /// is shown instead. In simple mode the copy's column selector opens for the current
        /// column.
        /// </summary>
        private void AddColumnCore(int delta)
        {
            if (mCurrentColumn != null)
            {
                if (!mDesignerParameters!.UseSimpleMode)
                {
                    MessageList messageList = new MessageList();
                    if (delta > 0)
                    {
                        messageList.Add(new MessageItem("Utilizzare 'Sql Avanzata' per aggiungere colonne", -1, MessageType.Info));
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Utilizzare 'Sql Avanzata' per eliminare colonne", -1, MessageType.Info));
                    }
                    mDesignerList!.ShowUserMessage(new TextItem("Modalità Sql Avanzata attiva", -1), messageList);
                    return;

                }
                mDesignerList!.OpenColumnSelector(delta, mCurrentColumn);
            }
        }

        /// <summary>
        /// Hides the buttons and positions the editor over the column. It fills the editor with the
        /// current description and shows it. Focus and select-all are queued on the dispatcher, so
        /// they run after this method returns.
        /// </summary>
        public void ShowDescriptionEditor(BaseListColumnControl currentColumn)
        {
            HideColumnButtons();
            mCurrentColumn = currentColumn;
            mCurrentColumnPosition = currentColumn.TransformToAncestor(mDesignerList).Transform(new Point(0, 0));
            mHeaderText!.Text = mCurrentColumn.Description;
            mHeaderText.Visibility = Visibility.Visible;
            mHeaderText.PreviewKeyDown += HeaderText_PreviewKeyDown;
            InvalidateMeasure();
            InvalidateArrange();

            this.Dispatcher.SafeBeginInvoke(() =>
            {
                mHeaderText.Focus();
                mHeaderText.SelectAll();
            }, mDesignerList!.CancellationToken);
        }

        /// <summary>
        /// Return commits the text, and Escape hides the editor without changing Description. Tab
        /// is swallowed, so focus stays in the editor.
        /// </summary>
        private void HeaderText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                mCurrentColumn!.Description = mHeaderText!.Text;
                HideDescriptionEditor();
            }

            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }

            if (e.Key == Key.Escape)
            {
                HideDescriptionEditor();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hidden, not Collapsed. Measure, Arrange and SetDescriptionIfEditorVisible act on the
        /// editor only when it is Visible, so a hidden editor is ignored and not committed.
        /// </summary>
        public void HideDescriptionEditor()
        {
            mHeaderText!.Visibility = Visibility.Hidden;
        }

        #region IDisposable Support
        private bool disposedValue = false; // Per rilevare chiamate ridondanti

        /// <summary>
        /// The disposedValue guard makes repeated calls do nothing. When disposing, every event
        /// subscription made in the constructor and CloneListViewBase is removed and the owned
        /// controls are disposed. The collection is cleared, so VisualChildrenCount drops to 0.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mDesignerList != null)
                    {
                        mDesignerList!.PreviewMouseRightButtonUp -= Clone_PreviewMouseRightButtonUp;
                        mDesignerList.Loaded -= DesignerList_Loaded;
                        mDesignerList.Dispose();
                    }

                    mDesignerList = null;
                    mSourceList = null;

                    if (mWindow != null)
                    {
                        mWindow.SizeChanged -= Window_SizeChanged;
                    }
                    mWindow = null;

                    if (mHeaderText != null)
                    {
                        mHeaderText.PreviewKeyDown -= HeaderText_PreviewKeyDown;
                    }

                    mHeaderText = null;

                    if (mAddColumnLeft != null)
                    {
                        mAddColumnLeft!.Click -= AddColumnLeft_Click;
                        mAddColumnLeft.DisposeIfPossible();
                    }
                    mAddColumnLeft = null;

                    if (mAddColumnRight != null)
                    {
                        mAddColumnRight!.Click -= AddColumnRight_Click;
                        mAddColumnRight.DisposeIfPossible();
                    }
                    mAddColumnRight = null;


                    if (mRemoveColumn != null)
                    {
                        mRemoveColumn!.Click -= RemoveColumn_Click;
                        mRemoveColumn.DisposeIfPossible();
                    }
                    mRemoveColumn = null;

                    if (mHeaderText != null)
                    {
                        mHeaderText!.PreviewKeyDown -= HeaderText_PreviewKeyDown;
                    }
                    mHeaderText = null;

                    mCurrentColumn = null;
                    mCurrentColumnPosition = null;

                    mCollection!.Clear();
                    mCollection = null;

                    if (mOptionPopup != null)
                    {
                        mOptionPopup.Closed -= OptionPopup_Closed;
                        mOptionPopup.Dispose();
                    }
                    mOptionPopup = null;

                    mDesignerParameters = null;

                    // The timer is unhooked, stopped and disposed. The mTimer reference itself is
                    // kept.
                    if (mTimer != null)
                    {
                        mTimer.Elapsed -= Timer_Elapsed;
                        mTimer.Stop();
                        mTimer.Dispose();
                    }

                    // Finally clears bindings on the adorner and removes its visual-tree event
                    // handlers.
                    BindingOperations.ClearAllBindings(this);
                    this.VisualTreeRemoveAllEventHandlers();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Non modificare questo codice. Inserire il codice di pulizia nel metodo Dispose(bool disposing) sopra.
            Dispose(true);
        }
        #endregion
    }
}
