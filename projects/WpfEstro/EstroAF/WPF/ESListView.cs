/*
 * Shows rows in a WPF ListView whose GridView columns are built from column definitions, and keeps
 * a second totals GridView aligned with them column by column. Rows come either straight from
 * ItemsSource or from a pager source whose property changes arrive through weak PropertyChanged
 * listeners. Columns are generated only once definitions exist, the behaviour's command receiver
 * is set, and the control is loaded or hosted. After that, HoldFields freezes the column set until
 * definitions change or hidden columns are edited. Double-click, Enter and FireUserSelect go
 * through RaiseUserSelect, which calls the control descriptor's delegate or raises the UserSelect
 * routed event. Much of the work is posted to the Dispatcher with the control's cancellation
 * token, and once OnDispose has run, a disposed flag makes the event handlers return early.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Handlers in this class check mDisposed first, because dispatcher callbacks and generator or
    /// layout events can still arrive after OnDispose has cleared the columns and the behaviour.
    /// </summary>
    public class ESListView : ListViewBase
    {
		/// <summary>
		/// Wraps the routed UserSelectEvent. Its routing strategy is Direct, so only handlers
		/// attached to this element receive it.
		/// </summary>
		public event EventHandler UserSelect
		{
			add { this.AddHandler(UserSelectEvent, value); }
			remove { this.RemoveHandler(UserSelectEvent, value); }
		}

		/// <summary>
		/// A control counts as hosted as soon as HostParent is set. Hosting changes which element
		/// gets the command receiver in InitBehaviour and which DataContext supplies the
		/// IUIManager.
		/// </summary>
		public bool Hosted { get { return HostParent != null; } }

		private Control mHostParent;

		internal Control HostParent
		{
			get { return mHostParent; }
			// Setting a host parent also turns off column configuration, whatever value is
			// assigned.
			set { mHostParent = value;
				EnabledColumnConfiguration = false;
			}
		}
		
		/// <summary>
		/// Registers the UserSelect routed event and overrides metadata so that this type gets its
		/// own default style, an ItemsSource change callback, minimum sizes and coerced values for
		/// selection mode, view, current-item sync and alternation.
		/// </summary>
		static ESListView() 
		{
			UserSelectEvent = EventManager.RegisterRoutedEvent("UserSelect", RoutingStrategy.Direct, typeof(EventHandler), typeof(ESListView));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(typeof(ESListView)));
			ItemsSourceProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemSourcePropertyChanged)));
			MinHeightProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(80.0));
			MinWidthProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(100.0));
			// Coercion means SelectionMode can never hold Multiple; see OnSelectionModeCoerce.
			SelectionModeProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(SelectionMode.Single, null, new CoerceValueCallback(OnSelectionModeCoerce)));
			ViewProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(ViewPropertyCoerce)));
			System.Windows.Controls.Primitives.Selector.IsSynchronizedWithCurrentItemProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(false, null, new CoerceValueCallback(IsSynchronizedWithCurrentItemPropertyCoerce)));
			AlternationCountProperty.OverrideMetadata(typeof(ESListView), new FrameworkPropertyMetadata(2, null, new CoerceValueCallback(AlternationCountPropertyCoerce)));
		}

		/// <summary>
		/// Forces AlternationCount to 2 whatever value is set, so row styling alternates every
		/// other row.
		/// </summary>
		private static object AlternationCountPropertyCoerce(DependencyObject d, object value)
		{
			return 2;
		}

		/// <summary>
		/// Forces IsSynchronizedWithCurrentItem to false even if it is set to true in XAML or code.
		/// </summary>
		private static object IsSynchronizedWithCurrentItemPropertyCoerce(DependencyObject d, object value)
		{
			return false;
		}

		/// <summary>
		/// Removes a lone placeholder column from an assigned GridView. The check uses the exact
		/// runtime type name, so a subclass such as ListViewColumn is kept. For example, a GridView
		/// declared with one plain GridViewColumn is emptied and returned, and generated columns
		/// then replace it. Any other view, or any call in design mode, passes through unchanged.
		/// </summary>
		public static object ViewPropertyCoerce(DependencyObject d, object value)
		{
			var listView = (ESListView)d;
			if (value is GridView view && !listView.IsDesignMode())
			{
				if (view.Columns.Count == 1 && view.Columns[0].GetType().Name == "GridViewColumn")
				{
					view.Columns.RemoveAt(0);
					return view;
				}
			}
			return value;
		}

		/// <summary>
		/// Once true, EnsureGenerateGridView stops rebuilding columns unless the current GridView
		/// has none left.
		/// </summary>
		private bool mHoldFields;
		/// <summary>
		/// A pending request to stretch the columns to the control's width.
		/// FitColumnWidthToControlWidth clears it only after it has applied a positive adjustment.
		/// </summary>
		private bool mFixColumnWidth;
		/// <summary>
		/// Holds the columns from the last full generation. If the list is not empty,
		/// GenerateGridView adjusts the existing view instead of building a new one. OnDispose sets
		/// it to null.
		/// </summary>
		private List<ListViewColumn> mColumns = new List<ListViewColumn>();
		private GridViewHeaderRowPresenter mHeaderRowPresenter;
		public static readonly RoutedEvent UserSelectEvent;
		private ListViewBehaviour mListViewBehaviour = new ListViewBehaviour();

		/// <summary>
		/// The base MinWidth default could be 0; the constructor sets 100 anyway, matching the
		/// metadata override.
		/// </summary>
		public ESListView() 
		{
			MinWidth = 100; // per evitare il caso in cui il predefinito sia 0.
			// mIsColumnSizeFixed starts false, so this assignment runs the setter and sets
			// mFixColumnWidth to false. A new control does not stretch its columns unless
			// IsColumnSizeFixed is later set to false.
			IsColumnSizeFixed = true;
			if (!this.IsDesignMode())
			{
				// Installs an empty GridView at once, so later code that casts View to GridView
				// has a view to work with before any columns exist.
				DefineDefautView();
				this.LayoutUpdated += ESListView_LayoutUpdated;
				this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
			}
		}

		/// <summary>
		/// mLastSelectedIndex is reset to 0 on each items source change. So once containers exist
		/// for new data, a selection at any index other than 0 is reported as a position change.
		/// </summary>
		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			if (mDisposed)
				return;

			if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated && mLastSelectedIndex != this.SelectedIndex)
			{
				OnCurrentPositionChanged();
			}
		}

		/// <summary>
		/// Until the control is loaded and data binding is initialized, each layout pass tries to
		/// fit the columns. At that point the handler detaches itself and makes one last attempt,
		/// but only if a fit is still pending. Several paths subscribe it again when they need
		/// another fit.
		/// </summary>
		private void ESListView_LayoutUpdated(object sender, EventArgs e)
		{
			if (this.IsDesignMode() || mDisposed)
				return;

			if (this.IsLoaded && IsDataBindingInitialized)
			{
				this.LayoutUpdated -= ESListView_LayoutUpdated;
				if (!mFixColumnWidth)
					return;
			}
			FitColumnWidthToControlWidth();
		}
		
		/// <summary>
		/// Gives the free width to the columns in equal parts. Example: ActualWidth 604 with three
		/// columns of 100 that all match CurrentColumnDefinitions gives controlled 300 and (604 - 4
		/// - 300) / 3 = 100, so each column grows to 200. With AllowDetail, 20 is added to
		/// controlled first, giving 280 / 3, about 93.3.
		/// </summary>
		private void FitColumnWidthToControlWidth()
		{
			if (ActualWidth > 0 && mFixColumnWidth && !this.IsDesignMode() && CurrentColumnDefinitions != null)
			{
				double controlledColumnWidth = 0;
				// View is expected to be a GridView or null; any other view type makes this cast
				// throw.
				GridView view = (GridView)View;
				GridView viewTotal = null;
				if (mViewTotal != null)
					viewTotal = mViewTotal.View as GridView;

				if (view != null)
				{
					ListViewColumn column = null;
					// The foreach casts every column to ListViewColumn, so the view is expected to
					// hold only that type. Columns are matched to definitions by RealBindingName.
					foreach (ListViewColumn col in view.Columns)
					{
						column = col;
						if (CurrentColumnDefinitions.ContainsKey(column.Definition.RealBindingName))
						{
							controlledColumnWidth += col.ActualWidth;
						}
					}
					// The positive-space check is done before the 20-pixel detail allowance is
					// added.
					if (controlledColumnWidth > 0 && (ActualWidth - controlledColumnWidth) > 0)
					{
						if (AllowDetail)
							controlledColumnWidth += 20d;

						var columnWidth = (ActualWidth - 4 - controlledColumnWidth) / view.Columns.Count;
						// Totals columns are updated by position, so the totals view must list its
						// columns in the same order as the main view.
						for (int n = view.Columns.Count - 1; n >= 0; n--)
						{
							column = view.Columns[n] as ListViewColumn;
							if (column != null)
							{
								column.Width = column.ActualWidth + columnWidth;
								if (viewTotal != null)
									viewTotal.Columns[n].Width = column.Width;
							}
						}
						// If no positive adjustment was made, the flag stays set, and the next
						// layout pass with the handler attached tries again.
						mFixColumnWidth = false;
					}
				}
			}
		}

		/// <summary>
		/// Once the columns are emptied, EnsureGenerateGridView rebuilds even when mHoldFields is
		/// true. Clearing mColumns sends GenerateGridView down its full-build path instead of the
		/// adjust path.
		/// </summary>
		protected override void OnOverrideColumnDefinitionsChanged()
		{
			base.OnOverrideColumnDefinitionsChanged();
			DisposeGridView(this.View as GridView);
			
			//Libera gli oggetti ListViewColumn)
			var view = this.View as GridView;
			if (view != null)
			{
				view.Columns.Clear();
			}
			mColumns.Clear();
			
			EnsureGenerateGridView();

			// The totals view is rebuilt only if one already existed. Its View is set to null
			// first, so EnsureTotalGridView regenerates it against the new main columns.
			if (mViewTotal != null && mViewTotal.View != null)
			{
				var viewTotal = mViewTotal.View as GridView;
				if (viewTotal != null)
				{
					viewTotal.Columns.Clear();
					mViewTotal.View = null;
					EnsureTotalGridView();
				}
			}
		}

		/// <summary>
		/// Generation needs definitions and either a loaded control or a hosted one whose column
		/// count differs from the definitions. It also needs a command receiver, which
		/// InitBehaviour attaches. After one successful run mHoldFields becomes true, which blocks
		/// further runs until the columns are cleared.
		/// </summary>
		private void EnsureGenerateGridView()
		{
			if (CurrentColumnDefinitions != null &&
				(this.IsLoaded || (Hosted && CurrentColumnDefinitions.Count != ((GridView)View).Columns.Count)))
			{
				if (mListViewBehaviour.CommandReceiver != null)
				{
					if (!mHoldFields || ((GridView)View).Columns.Count == 0)
					{
						View = GenerateGridView();
						CheckConditionOnItems();
						UpdatePageTotals();
						mHoldFields = true;
					}
				}
			}
		}

		/// <summary>
		/// Has two paths. If mColumns is not empty, the current view is kept and column visibility
		/// is updated in place; if CheckHiddenColumns reports no change, it is returned untouched.
		/// Otherwise a new GridView is built from the included definitions. Any exception is
		/// annotated and shown, and null is returned, which the callers assign to View.
		/// </summary>
		private GridView GenerateGridView()
		{
			try
			{
				if (mColumns.Count > 0)
				{
					var gView = this.View as GridView;
					if (!CheckHiddenColumns(gView))
						return gView;

					foreach (ListViewColumn column in gView.Columns)
					{
						if (!IsVisibleColumn(column.Definition.RealBindingName))
						{
							// A hidden column stays in the collection with width 0 and is
							// disabled, so column positions still match the totals view and
							// mColumns.
							column.Width = 0;
							column.IsEnabled = false;
						}
						else if (column.ActualWidth == 0)
						{
							// A visible column that was collapsed to width 0 gets its calculated
							// width back. Visible columns that already have a width keep it.
							column.Width = CalculateColumnWidth(column.Definition);
							column.IsEnabled = true;
						}

						if (mHideSelectDefinitionHeader && column.Definition is SelectDefinition)
						{
							column.ShowEmpty();
						}
					}

					UpdateActionHiddenColumns();

					EnsureSelectionDefinitionMode();
					return gView;
				}

				GridView view = new GridView();
				Style headerStyle = this.SafeFindResource<Style>("ESListView.GridViewHeaderStyle", false);
				bool isDesignMode = this.IsDesignMode();
				// Filter bar values are cleared once here and then set again for each column by
				// InitFilterBarValue below.
				ClearFilterBarValues();
				if (CurrentColumnDefinitions != null)
				{
					// While this flag is set, the dispatched refresh in SetColumnFormatInfo skips
					// the cell update, because the new columns have no rendered cells yet.
					mIsGeneratingGridView = true;
					mColumns.Clear();
					foreach (KeyValuePair<string, AbstractDefinition> pair in CurrentColumnDefinitions.GetIncluded())
					{
						AbstractDefinition columnDefinition = pair.Value;
						ListViewColumn column = new ListViewColumn(columnDefinition, this);
						// Starts from the current IsReadOnly value; EnsureReadOnly keeps it in
						// step later.
						column.IsSelectionEnabled = !IsReadOnly;
						column.CellTemplate = columnDefinition.GetDataTemplate(this);
						((IFilterColumn)column).ShowFilter = EnabledFilterBar && FilterOptions.ShowFilters;
						if (column.IsSelectionColumn && !isDesignMode)
						{
							//per evitare il multithread
							column.SelectionState = EnsureSelectAllItems;
						}

						InitFilterBarValue(columnDefinition, column);

						// The calculated width is set first, then overwritten with 0 when the
						// column is hidden, so the column still joins mColumns in definition
						// order.
						column.Width = CalculateColumnWidth(columnDefinition);
						view.Columns.Add(column);

						if (!IsVisibleColumn(columnDefinition.RealBindingName))
						{
							column.Width = 0;
							column.IsEnabled = false;
						}

						mColumns.Add(column);

						if (mHideSelectDefinitionHeader && column.Definition is SelectDefinition)
						{
							column.ShowEmpty();
						}

						// If format info fails for one numeric column, the error is annotated with
						// the property and format name and shown, and the loop continues with the
						// next column.
						try
						{
							if (columnDefinition is AbstractNumericDefinition && !isDesignMode && ((AbstractNumericDefinition)columnDefinition).FormatInfo == null)
							{
								SetColumnFormatInfo((AbstractNumericDefinition)columnDefinition);
							}
						}
						catch (Exception ex)
						{
							ex.AddInfo("Proprieta", columnDefinition.Property);

							var abstractNumericDefinition = columnDefinition as AbstractNumericDefinition;
							if (abstractNumericDefinition != null)
								ex.AddInfo("FormatInfoName", abstractNumericDefinition.FormatInfoName ?? "");

							SafeShowUserMessage(ex);
						}
					}

					if (!isDesignMode)
					{
						// Deferred to Background priority, so the scrollbar check runs after the
						// new columns have been laid out.
						this.Dispatcher.SafeBeginInvoke(EnsureHorizonalScrollBarVisibility, DispatcherPriority.Background, CancellationToken);
					}
				}
				// Reset so the deferred delegate below attaches the filter bar handler to the
				// headers of this new view.
				mFilterBoxHandlerInitialized = false;

				view.ColumnHeaderContainerStyle = headerStyle;
				this.Dispatcher.SafeBeginInvoke(delegate () 
					{ 
						try
						{
							if (!mFilterBoxHandlerInitialized && EnabledFilterBar)
							{
								EnsureFilterBarHandler(true);
							}
						}
						catch(Exception ex)
						{
							SafeShowUserMessage(ex);
						}
					}, 
					DispatcherPriority.Background, CancellationToken);
				FixBackgroundHeight();
				UpdateActionHiddenColumns();
				mIsGeneratingGridView = false;
				return view;

			}
			catch (Exception ex)
			{
				// Failures while building the diagnostic text are swallowed, so the original
				// exception is still the one shown to the user.
				try
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine("mColumns " + (mColumns == null ? "nullo" : "valido con " + mColumns.Count.ToString() + " colonne"));
					var gView = this.View as GridView;
					if (gView != null)
						sb.AppendLine("GridView: " + (gView == null ? "non definita" : "definita con " + gView.Columns.Count.ToString() + " colonne"));
					else
						sb.AppendLine("View non definita");
					sb.AppendLine("Disposed " + mDisposed.ToString());
					ex.AddDebugData(sb.ToString());
					sb.Clear();
				}
				catch { }

				SafeShowUserMessage(ex);
				return null;
			}
		}

		/// <summary>
		/// Clears the row's earlier formatting before applying the current format conditions, so
		/// conditions that no longer match leave no styling behind. Nothing happens without an item
		/// or conditions.
		/// </summary>
		internal void VerifyColumnConditionOnRow(ListViewItem item)
		{
			if (item != null && iThis.CurrentFormatConditions != null)
			{
				ConditionHelper.ResetFormats(item);
				ConditionHelper.VerifyColumnCondition<ReadOnlyCell>(item, iThis.CurrentFormatConditions);
				
			}
		}

		/// <summary>
		/// Returns null both when no descriptor is set and when it is some other descriptor type.
		/// </summary>
		private ListViewControlDescriptor GetControlDescriptor()
		{
			if (this.ControlDescriptor == null)
				return null;

			if (this.ControlDescriptor is ListViewControlDescriptor)
				return (ListViewControlDescriptor)this.ControlDescriptor;

			return null;
		}

		/// <summary>
		/// Looks up the column by RealBindingName. If none matches, IndexOf(null) returns -1 in the
		/// overload below and nothing changes.
		/// </summary>
		private void RefreshColumn(AbstractDefinition columnDefinition)
		{
			var col = ((GridView)View).Columns.FirstOrDefault(a => a is ListViewColumn && ((ListViewColumn)a).Definition.RealBindingName == columnDefinition.RealBindingName);
			RefreshColumn((ListViewColumn)col);
		}

		/// <summary>
		/// Removing the column and inserting it again at the same index makes the GridView lay it
		/// out anew without changing the column order.
		/// </summary>
		private void RefreshColumn(ListViewColumn column)
		{
			var gView = this.View as GridView;
			int index = gView.Columns.IndexOf(column);
			if (index != -1)
			{
				gView.Columns.Remove(column);
				gView.Columns.Insert(index, column);
			}
		}

		public bool HoldFields 
		{ 
			get { return mHoldFields; }
			// Setting HoldFields, to either value, also requests a width fit when column sizes are
			// not fixed.
			set 
			{ 
				mHoldFields = value;
				if (!IsColumnSizeFixed)
					mFixColumnWidth = true;
			} 
		}

		/// <summary>
		/// Removes exactly the four listeners added in OnPagerSourceChanged from the source that is
		/// being replaced. The names are compared as literal property-name strings, dotted ones
		/// included.
		/// </summary>
		protected override void OnPagerSourceChanging()
		{
			base.OnPagerSourceChanging();
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.TotalIsSelectedState");
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.Data");
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "IsFetching");
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "LastException");
		}
		
		/// <summary>
		/// The previous selected index is restored after the new rows are set, so switching sources
		/// keeps the same row position when it exists. With no PagedData the list is emptied.
		/// </summary>
		protected override void OnPagerSourceChanged()
		{
			base.OnPagerSourceChanged();

			if (PagerSource != null)
			{
				PropertyChangedEventManager.AddListener(PagerSource, this, "PagedData.TotalIsSelectedState");
				PropertyChangedEventManager.AddListener(PagerSource, this, "PagedData.Data");
				PropertyChangedEventManager.AddListener(PagerSource, this, "IsFetching");
				PropertyChangedEventManager.AddListener(PagerSource, this, "LastException");

				int selectedIndex = -1;
				if (this.SelectedIndex >= 0)
					selectedIndex = this.SelectedIndex;

				if (PagerSource.PagedData == null)
					this.ItemsSource = null;
				else
					SetItemSourceFromPagerSource();

				this.PagerVisibility = System.Windows.Visibility.Visible;
				if (selectedIndex != -1)
					this.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Deferred to Background so that the template, the view and the command receiver have had
		/// time to appear. The Cast expects every column to be a ListViewColumn. Only the first
		/// selection column gets the tri-state header value.
		/// </summary>
		protected override void EnsureIsSelectedColumnsCore(TempTableColumnIsSelected selectedState)
		{
			this.Dispatcher.SafeBeginInvoke(delegate ()
				{
					if (this.Template != null && this.View is GridView && mListViewBehaviour.CommandReceiver != null && CurrentColumnDefinitions != null && CurrentColumnDefinitions.Count > 0)
					{
						var selectionColumn = ((GridView)View).Columns.Cast<ListViewColumn>().FirstOrDefault(a => a.IsSelectionColumn);
						if (selectionColumn != null)
						{
							selectionColumn.SetIsSelected2(selectedState);
						}
					}
				}, DispatcherPriority.Background, CancellationToken);
		}

		/// <summary>
		/// Goes to page 1 synchronously on the dispatcher, and only when a pager exists.
		/// </summary>
		private void ESListView_MasterChanged(object sender, EventArgs e)
		{
			if (mListViewPager != null)
			{
				this.Dispatcher.SafeInvoke(delegate () 
					{ 
						NavigationCommands.GoToPage.Execute(1, mListViewPager); 
					}, CancellationToken);
			}
		}

		/// <summary>
		/// Copies AllowSelection and AllowFilterBar from a ListViewControlDescriptor and pushes the
		/// current item back to it. Other descriptor types are ignored.
		/// </summary>
		protected override void EnsureControlDescriptor()
		{
			var descriptor = GetControlDescriptor();
			if (descriptor != null)
			{
				AllowSelection = descriptor.AllowSelection;
				AllowFilterBar = descriptor.AllowFilterBar;
				EnsureCurrentItemOnControlDescriptor();
			}
		}

		/// <summary>
		/// Only AllowSelection is handled here; every other property name goes to the base.
		/// </summary>
		protected override void OnControlDescriptor_PropertyChanged(string propertyName)
		{
			var descriptor = GetControlDescriptor();
			if (propertyName == "AllowSelection")
			{
				if (descriptor != null)
					AllowSelection = descriptor.AllowSelection;
			}
			else
			{
				base.OnControlDescriptor_PropertyChanged(propertyName);
			}
		}

		/// <summary>
		/// A hidden control defers the rebuild until its next visibility change, through a handler
		/// that removes itself.
		/// </summary>
		protected override void OnHiddenColumnsChanged()
		{
			base.OnHiddenColumnsChanged();
			if (this.IsVisible)
				DemandUpdateView();
			else
				this.IsVisibleChanged += ESListView_IsVisibleChanged;
		}

		/// <summary>
		/// Rebuilds the view, the totals and the condition formatting at Background priority. A
		/// failure has diagnostics attached but is not rethrown or shown from here.
		/// </summary>
		private void DemandUpdateView()
		{
			this.Dispatcher.SafeBeginInvoke(delegate ()
				{
					try
					{
						View = GenerateGridView();
						EnsureTotalGridView();
						CheckConditionOnItems();
					}
					catch (Exception ex)
					{
						try
						{
							StringBuilder sb = new StringBuilder();
							sb.AppendLine(string.Format("mDisposed: {0}", mDisposed));
							sb.AppendLine(string.Format("CancellationToken.IsCancellationRequested: {0}", CancellationToken.IsCancellationRequested));
							sb.AppendLine("mColumns (dopo dispose va a null): " + (mColumns == null ? "null" : "not null"));
							ex.AddDebugData(sb.ToString());
							sb.Clear();
						}
						catch { }
					}
				}, DispatcherPriority.Background, CancellationToken);
		}

		/// <summary>
		/// Detaches itself before rebuilding, so each OnHiddenColumnsChanged that hit an invisible
		/// control causes at most one rebuild. It fires on any visibility change.
		/// </summary>
		private void ESListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (mDisposed)
				return;

			this.IsVisibleChanged -= ESListView_IsVisibleChanged;
			DemandUpdateView();
		}

		protected override object GetCurrentItemOnControlDescriptor()
		{
			var descriptor = GetControlDescriptor();
			if (descriptor != null)
			{
				return descriptor.CurrentItem;
			}

			return null;
		}

		/// <summary>
		/// Does nothing unless the descriptor has a CurrentPositionChanged delegate or a script
		/// name stored under "Script@CurrentPositionChanged". The IUIManager is read through the
		/// Dispatcher, so this may run off the UI thread. A hosted control uses its host's
		/// DataContext instead. DataSlave drops every "Entity." from the property path; for example
		/// "Entity.Orders.Master" becomes "Orders.Master".
		/// </summary>
		protected override void NotifyControlDescriptorCurrentPositionChanged(object currentItem)
		{
			ListViewControlDescriptor descriptor = GetControlDescriptor();
			if (descriptor != null)
			{
				var gDesc = ((ITrustedSetterDescriptor)descriptor);
				string vbCurrentPositionChanged = (string)gDesc.Get("Script@CurrentPositionChanged");
				if (descriptor.CurrentPositionChanged != null || !String.IsNullOrEmpty(vbCurrentPositionChanged))
				{
					IUIManager uiManager = this.Dispatcher.SafeInvoke(delegate ()
						{
							return this.DataContext as IUIManager;
						}, CancellationToken);
					if (this.Hosted)
						uiManager = this.Dispatcher.SafeInvoke(delegate
							{
								return HostParent.DataContext as IUIManager;
							});

					if (uiManager != null)
					{
						var arg = new CurrentPositionArg() { DataSlave = iThis.PropertyPath.Replace("Entity.", ""), CurrentItem = WpfUtility.GetItemObject(currentItem) };
						// Runs the descriptor delegate, then the script, both inside the UI
						// manager's call.
						uiManager.CallControlDescriptorDelegate(delegate
							{
								descriptor?.CurrentPositionChanged?.Invoke(arg);

								if (!String.IsNullOrEmpty(vbCurrentPositionChanged))
								{
									uiManager.CallScriptCurrentPositionChanged(vbCurrentPositionChanged, arg);
								}

							}, CancellationToken);
					}
				}
			}
		}

		/// <summary>
		/// Becomes false after OnDispose sets the behaviour to null.
		/// </summary>
		protected override bool HasBehaviour()
		{
			return mListViewBehaviour != null;
		}

		protected override bool IsHosted()
		{
			return Hosted;
		}

		/// <summary>
		/// Hosted controls, null items and behaviours without a command receiver are skipped, as
		/// are calls before data binding is initialized.
		/// </summary>
		protected override void BehaviourCurrentChanged(object currentItem, string propertyPath)
		{
			if (!this.IsDesignMode() && !String.IsNullOrEmpty(propertyPath) && IsDataBindingInitialized && mListViewBehaviour != null)
			{
				if (!Hosted && currentItem != null && mListViewBehaviour.CommandReceiver != null)
				{
					mListViewBehaviour.CurrentChanged(currentItem, propertyPath);
				}
			}
		}

		/// <summary>
		/// For each column in view order, scans the header row's visual children for the header
		/// bound to the same RealBindingName, and returns the first enabled TextBox found. It
		/// expects the header presenter to exist and to have at least as many children as there are
		/// columns.
		/// </summary>
		private TextBox FindFirstFilter()
		{
			if (this.View == null)
				return null;

			TextBox box = null;
			var view = (GridView)View;
			var headerRowPresenter = this.FindVisualChild<GridViewHeaderRowPresenter>();
			GridViewColumnHeader c = null;

			for (int n = 0; n < view.Columns.Count; n++)
			{
				for (int i = 0; i < view.Columns.Count; i++)
				{
					c = VisualTreeHelper.GetChild(headerRowPresenter, i) as GridViewColumnHeader;
					if (c != null && c.Column != null && (c != null && (((ListViewColumn)view.Columns[n]).Definition.RealBindingName == ((ListViewColumn)c.Column).Definition.RealBindingName)))
					{
						box = c.FindVisualChild<TextBox>();
						if (box != null && box.IsEnabled)
							return box;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Ignored until data binding is initialized; OnIsDataBindingInitializedChanged then does
		/// the items source work. A null source only resets the selection header.
		/// </summary>
		private static void OnItemSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var p = (ESListView)d;
			if (p.mDisposed)
				return;

			if (!p.IsDataBindingInitialized)
				return;

			if (e.NewValue != null && p.IsDataBindingInitialized)
			{
				p.ItemsSourceChangedOnBindableView();
			}
			else
			{
				p.EnsureSelectColumnDefinition();
			}

			// HoldFields becomes true only if columns and definitions both exist. Its setter may
			// request a width fit, and LayoutUpdated is subscribed so that fit can run.
			if (!p.HoldFields)
			{
				var gView = p.View as GridView;
				p.HoldFields = gView != null && gView.Columns.Count > 0 && p.CurrentColumnDefinitions != null && p.CurrentColumnDefinitions.Count > 0;
				p.LayoutUpdated += p.ESListView_LayoutUpdated;
			}
		}

		/// <summary>
		/// On the first data, before columns are held, this generates the columns and totals and
		/// requests a width fit. After that, a new source resets the filter box editing, unless a
		/// pager filter is running or the pager is still fetching or asks to keep control state.
		/// The remaining steps run in both cases.
		/// </summary>
		private void ItemsSourceChangedOnBindableView()
		{
			if (mDisposed)
				return;

			if (!mHoldFields)
			{
				EnsureGenerateGridView();
				EnsureTotalGridView();
				if (!IsColumnSizeFixed)
					mFixColumnWidth = true;
				this.LayoutUpdated += ESListView_LayoutUpdated;
			}
			else if (!mExecutingFilterOnPagerSource)
			{
				if (PagerSource == null || (!PagerSource.IsFetching && PagerSource.PagedData != null && !PagerSource.PagedData.KeepControlState))
				{
					ResetFilterBoxEditingControl();
				}
			}

			LoadLazyTempTableIfAny();

			PagerVisibility = (PagerSource == null ? Visibility.Collapsed : Visibility.Visible);
			// Reset so that ItemContainerGenerator_StatusChanged reports the position once the new
			// containers are generated.
			mLastSelectedIndex = 0;

			EnsureCurrentItemOnControlDescriptor();
			BehaviourCurrentChanged(SelectedItem, iThis.PropertyPath);
			EnsureHorizonalScrollBarVisibility();
			EnsureSelectColumnDefinition();
			EnsureIsSelectedColumns();
			
			if (iThis.CurrentFormatConditions != null && iThis.CurrentFormatConditions.Count > 0 && !this.IsDesignMode())
			{
				// Conditional formatting is applied once the containers exist, since the cells are
				// not available before.
				ItemContainerGenerator.StatusChanged += CheckConditionsOnItemContainerGeneratorStatusChanged;
			}

			EnsureConfigurationButton();
			EnsureConditionFormattingButton();
			EnsureExcelExportMenuItem();
		}

		/// <summary>
		/// Uses the default collection view of ItemsSource and returns -1 when the row is not in
		/// it. ItemsSource must not be null.
		/// </summary>
		private int GetRowIndex(object row)
		{
			return ((CollectionView)CollectionViewSource.GetDefaultView(ItemsSource)).IndexOf(row);
		}

		/// <summary>
		/// AllowSelection forces Single. Otherwise Multiple becomes Extended and Single or Extended
		/// pass through; for example, assigning Multiple with AllowSelection false yields Extended.
		/// </summary>
		private static object OnSelectionModeCoerce(DependencyObject d, object value)
		{
			if (((ESListView)d).AllowSelection)
				return SelectionMode.Single;
			
			if ((SelectionMode)value == SelectionMode.Multiple)
				return SelectionMode.Extended;

			return (SelectionMode)value;
		}

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			if (!e.Handled)
			{
				// Only double-clicks above the pager's top edge (negative Y relative to the pager)
				// are treated as row clicks.
				var hitPoint = e.GetPosition(this.mListViewPager);
				if (hitPoint.Y < 0 && !this.IsDesignMode())
				{
					hitPoint = e.GetPosition(this);
					var visualHit = this.InputHitTest(hitPoint) as DependencyObject;
					if (visualHit != null)
					{
						var item = visualHit.GetVisualParent<ListViewItem>();
						// Totals rows (RowTotal) never trigger a user select.
						if (item != null && item.DataContext.GetType() != typeof(RowTotal))
						{
							var clickedItem = this.ItemContainerGenerator.ItemFromContainer(item);

							// A double-click on an action cell goes only to the base handler, so
							// the action column's own double-click handling runs and no user
							// select is raised.
							if (visualHit.GetVisualParent<ReadOnlyCell>() is ReadOnlyCell cell && cell.ColumnDefinition is ActionDefinition)
                            {
								//Check se la colonna e' la tipo AzioniDefinition, in quel caso gestisce il doppio click sulla condizione
								base.OnMouseDoubleClick(e);
								return;
                            }
							e.Handled = true;
							RaiseUserSelect(clickedItem, null);
						}
					}
				}
			}
			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// Uses the same hit test as OnMouseDoubleClick and returns the ReadOnlyCell containing the
		/// click, or null.
		/// </summary>
		private ReadOnlyCell GetClickedCell(MouseButtonEventArgs e)
		{
			var hitPoint = e.GetPosition(this.mListViewPager);
			if (hitPoint.Y < 0)
			{
				hitPoint = e.GetPosition(this);
				var visualHit = this.InputHitTest(hitPoint) as DependencyObject;
				if (visualHit != null)
				{
					var cell = visualHit.GetVisualParent<ReadOnlyCell>();
					if (cell != null)
					{
						return cell;

					}
				}
			}
			return null;
		}

		/// <summary>
		/// Resets the selection column header when no row in an IList source is marked Selected, or
		/// when ItemsSource is not an IList. It needs a loaded, editable control outside design
		/// mode.
		/// </summary>
		private void EnsureSelectColumnDefinition()
		{
			if (this.View is GridView view && view.Columns.Count > 0 && CurrentColumnDefinitions != null && IsLoaded && !IsReadOnly && !this.IsDesignMode())
			{
				SelectDefinition entry = CurrentColumnDefinitions.FirstOrDefault(a => a.Type == typeof(SelectDefinition)) as SelectDefinition;
				if (entry != null)
				{
					ListViewColumn column = view.Columns.FirstOrDefault(a => ((ListViewColumn)a).Definition == entry) as ListViewColumn;
					if (column != null)
					{
						IList list = this.ItemsSource as IList;
						if (list != null)
						{
							var itemsTT = list.Cast<object>();

							if (itemsTT != null && itemsTT.Count(a => ListViewBase.GetValueFromItem<TempTableColumnIsSelected>(a, column.Definition.RealBindingName) == TempTableColumnIsSelected.Selected) == 0)
							{
								column.ResetIsSelected();
							}
						} else
                        {
							column.ResetIsSelected();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// When the descriptor has a UserSelect delegate and a row is given, the delegate runs
		/// through the UI manager with CloseWindow defaulting to true. Afterwards, on the
		/// dispatcher, a true CloseWindow closes the container through the behaviour, and the
		/// callback receives the final CloseWindow. Without a delegate, the routed event is raised
		/// and the callback receives true.
		/// </summary>
		private void RaiseUserSelect(object rowDataContext, Action<bool> callback)
		{
			ListViewControlDescriptor descriptor = GetControlDescriptor();
			if (descriptor != null && descriptor.UserSelect != null && rowDataContext != null)
			{
				EnsureCurrentItemOnControlDescriptor();
				var arg = new UserSelectArg() { DataSlave = iThis.PropertyPath.Replace("Entity.", ""), CurrentItem = WpfUtility.GetItemObject(rowDataContext), CloseWindow = true };

				((IUIManager)this.DataContext).CallControlDescriptorDelegate(delegate(object x)
					{
						descriptor.UserSelect((UserSelectArg)x);
						this.Dispatcher.SafeInvoke(delegate () { 
							if (arg.CloseWindow)
							{
								if (mListViewBehaviour != null)
								{
									mListViewBehaviour.CloseContainer();
									StopCurrentChangedTimerIfRunning();
								}
								else
									this.RaiseEvent(new RoutedEventArgs(UserSelectEvent));
							}
							if (callback != null)
							{
								callback(arg.CloseWindow);
							}
						}, CancellationToken);

					}, arg, true, CancellationToken);
			}
			else
			{
				this.RaiseEvent(new RoutedEventArgs(UserSelectEvent));
				if (callback != null)
				{
					callback(true);
				}
			}
		}

		/// <summary>
		/// Looks up format info by the definition's FormatInfoName in the container settings and
		/// applies it if found. Then, synchronously on the dispatcher, it refreshes the text of
		/// rendered cells for that definition. That refresh is skipped during generation, after
		/// dispose, or before data binding is initialized.
		/// </summary>
		internal void SetColumnFormatInfo(AbstractNumericDefinition columnDefinition)
		{
			if (this.IsDesignMode())
				return;

			var fInfo = mContainerSettings.FormatInfoList[columnDefinition.FormatInfoName];
			if (fInfo != null)
			{
				columnDefinition.SetFormatInfo(fInfo);
			}
			this.Dispatcher.SafeInvoke(delegate () 
				{ 
					if (!mDisposed && !mIsGeneratingGridView && IsDataBindingInitialized)
					{
						var gView = this.View as GridView;
						if (gView != null && gView.Columns.Count > 0)
						{
							foreach (var item in this.Items)
							{
								var li = this.ItemContainerGenerator.ContainerFromItem(item) as ListItem;
								if (li != null)
								{
									var cell = li.FindVisualChild<ReadOnlyCell>(a => a.ColumnDefinition == columnDefinition);
									cell?.UpdateUIText();
								}
							}
						}
					}
				}, CancellationToken);
		}

		/// <summary>
		/// Uses the same teardown as OnOverrideColumnDefinitionsChanged, then stores the new
		/// definitions and rebuilds. A width fit is tried at once and again on layout passes,
		/// because the columns may not have an ActualWidth yet.
		/// </summary>
		protected override void OnSetColumnDefinitions(ColumnDefinitions definitions)
		{
			DisposeGridView(this.View as GridView);

			//Libera gli oggetti ListViewColumn)
			var view = this.View as GridView;
			if (view != null)
			{
				view.Columns.Clear();
			}
			mColumns.Clear();

			ColumnDefinitions = definitions;
			EnsureGenerateGridView();
			EnsureTotalGridView();
			view = this.View as GridView;
			if (view != null && view.Columns.Count > 0 && mFixColumnWidth)
			{
				FitColumnWidthToControlWidth();
			}
			LayoutUpdated += ESListView_LayoutUpdated;
		}

		protected override void OnIsReadOnlyChanged()
		{
			base.OnIsReadOnlyChanged();
			EnsureReadOnly();
		}

		/// <summary>
		/// The first selection column's checkbox is enabled only when the control is not read-only.
		/// </summary>
		private void EnsureReadOnly()
		{
			if (View is GridView view)
			{
				var selectionColumn = view.Columns.OfType<ListViewColumn>().Where(a => a.Definition is SelectDefinition).FirstOrDefault();
				if (selectionColumn != null)
				{
					selectionColumn.IsSelectionEnabled = !IsReadOnly;
				}
			}
		}

		/// <summary>
		/// Events the base handles are left to it. For the rest this method returns true, including
		/// event types and senders it does not recognise.
		/// </summary>
		protected override bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (base.OnReceiveWeakEvent(managerType, sender, e))
				return true;

			if (managerType == typeof(PropertyChangedEventManager))
			{
				PropertyChangedEventArgs epc = e as PropertyChangedEventArgs;
				if (sender is IPagerSource)
				{
					if (epc.PropertyName == "PagedData.TotalIsSelectedState")
					{
						if (PagerSource.PagedData != null)
							EnsureIsSelectedColumnsCore(PagerSource.PagedData.TotalIsSelectedState);
					}

					if (epc.PropertyName == "LastException")
					{
						// Pager errors raised while a sort is being applied on the pager source
						// are not shown here. Otherwise the error is checked again on the
						// dispatcher, because it may have changed by then.
						if (PagerSource.LastException != null && !mIsApplingSortOnPagerSource)
						{
							this.Dispatcher.SafeInvoke(delegate ()
								{
									if (this.mListViewBehaviour != null && this.PagerSource != null && this.PagerSource.LastException != null)
										SafeShowUserMessage(this.PagerSource.LastException);

								}, CancellationToken);
						}
					}

					if (epc.PropertyName == "PagedData.Data")
					{
						this.Dispatcher.SafeInvoke(delegate () 
							{ 
								// nStep records how far the reload got for the diagnostics: 1
								// during SetItemSourceFromPagerSource, 3 after it, then 20, 30 and
								// 40. For example, a failure in UpdatePageTotals is logged as
								// "step: 40" and rethrown.
								int nStep = 0;
								try
								{
									if (PagerSource != null && PagerSource.PagedData != null)
									{
										nStep = 1;
										SetItemSourceFromPagerSource();

										nStep = 3;
										// Cleared only after SetItemSourceFromPagerSource returns,
										// so an ItemsSource change raised during that call still
										// sees the flag set and skips
										// ResetFilterBoxEditingControl.
										mExecutingFilterOnPagerSource = false;
									}
									else
										this.ItemsSource = null;

									nStep = 20;
									if (mListViewPager != null)
										mListViewPager.UpdatePageNumber();

									nStep = 30;
									UpdateHeaderSelectDefinition();

									nStep = 40;
									UpdatePageTotals();

								}
								catch (Exception ex)
								{
									StringBuilder sb = new StringBuilder();
									sb.AppendLine("step: " + nStep.ToString());
									sb.AppendLine("PagerSource: " + (PagerSource == null ? "null" : "not null"));
									if (PagerSource != null)
										sb.AppendLine("PagerSource.PagedData: " + (PagerSource.PagedData == null ? "null" : "not null"));
									sb.AppendLine("mListViewPager: " + (mListViewPager == null ? "null" : "not null"));
									ex.AddDebugData(sb.ToString());
									sb.Clear();
									throw;
								}
							}, CancellationToken);
					}

					if (epc.PropertyName == "IsFetching")
					{
						this.IsLoadingPage = PagerSource.IsFetching;
					}
				}

				if (sender is ListViewColumn)
				{
					if (epc.PropertyName == "ActualWidth")
					{
						// Keeps the totals column for the same definition as wide as the main
						// column. The lookup expects a matching ViewTotalColumn to exist.
						if (mViewTotal != null)
						{
							var column = sender as ListViewColumn;
							var viewColumn = ((GridView)mViewTotal.View).Columns.OfType<ViewTotalColumn>().FirstOrDefault(a => a.Definition == column.Definition);
							viewColumn.Width = column.ActualWidth;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Only lists bound to a path ending in ".Master" allow three-state cells; for example
		/// "Entity.Orders.Master" qualifies and "Entity.Orders" does not.
		/// </summary>
		internal bool CanCellSupportThreeStates()
		{
			return !string.IsNullOrEmpty(this.iThis.PropertyPath) && iThis.PropertyPath.EndsWith(".Master");
		}

		/// <summary>
		/// Row actions need a selected item, grid actions do not; in both cases the behaviour has
		/// the final say. Always false after dispose.
		/// </summary>
		protected override bool CanExecuteAction(string action, bool isRowAction)
		{
			if (mListViewBehaviour == null || mDisposed)
				return false;

			return ((isRowAction && this.SelectedItem != null) || !isRowAction) && mListViewBehaviour.CanExecuteAction(action);
		}

		/// <summary>
		/// Pending selection changes are applied first, so the behaviour judges the row the user
		/// sees as selected.
		/// </summary>
		internal bool AllowAction(string action)
		{
			if (this.SelectedItem == null || mDisposed)
				return false;

			ExecutePendingSelectionChanged();

			return CanExecuteAction(action, true);
		}

		/// <summary>
		/// The descriptor's current item is synced before the action runs, so the action sees the
		/// same row it receives as an argument.
		/// </summary>
		protected override void ExecuteAction(string action, Action callback = null)
		{
			if (mDisposed)
				return;

			EnsureCurrentItemOnControlDescriptor();
			this.mListViewBehaviour.ExecuteAction(action, WpfUtility.GetItemObject(this.SelectedItem), callback);
		}

		/// <summary>
		/// Grid actions run only while the control is visible and has an items source.
		/// </summary>
		protected override void ExecuteGridAction(string action)
		{
			if (mDisposed)
				return;

			if (this.IsVisible && ItemsSource != null)
				mListViewBehaviour.ExecuteGridAction(action, null);
		}

		/// <summary>
		/// The action is posted through PostExecuteAction and checked again when it runs, because
		/// the selection or the behaviour may change in between.
		/// </summary>
		internal void Action(string action, Action callback = null)
		{
			if (this.SelectedItem == null || mDisposed)
				return;

			ExecutePendingSelectionChanged();

			PostExecuteAction(delegate
				{
					this.Dispatcher.SafeInvoke(delegate ()
						{
							if (CanExecuteAction(action, true))
							{
								ExecuteAction(action, callback);
							}
						}, CancellationToken);

				});
		}

		/// <summary>
		/// Runs at Background priority. If the row's container is realized, it is selected,
		/// scrolled into view and focused at Input priority. If not, the item becomes SelectedItem
		/// and the list pages down, and the next scroll change calls this method again, which
		/// repeats until a container exists.
		/// </summary>
		public void SelectItem(object item)
		{
			this.Dispatcher.SafeBeginInvoke(delegate ()
				{
					if (this.Items.Contains(item) && this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
					{
						var viewItem = this.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
						if (viewItem != null)
						{
							viewItem.IsSelected = true;
							this.SelectedItem = viewItem;
							this.SelectedIndex = this.ItemContainerGenerator.IndexFromContainer(viewItem);
							viewItem.BringIntoView();
							this.Dispatcher.SafeBeginInvoke(delegate () { viewItem.Focus(); }, DispatcherPriority.Input, CancellationToken);
						}
						else
                        {
							if (mMainScrollViewer != null)
                            {
								this.SelectedItem = item;
								mMainScrollViewer.ScrollChanged += mHeaderScrollViewer_ScrollChanged;
								mMainScrollViewer.PageDown();
                            }
                        }
					}
				}, DispatcherPriority.Background, CancellationToken);
		}

        /// <summary>
        /// Detaches itself before retrying, so each PageDown leads to exactly one retry.
        /// </summary>
        private void mHeaderScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
			mMainScrollViewer.ScrollChanged -= mHeaderScrollViewer_ScrollChanged;
			SelectItem(this.SelectedItem);
        }

        protected override DependencyProperty GetControlDescriptorPropertyName()
		{
			return ControlDescriptorProperty;
		}

		/// <summary>
		/// Runs the items source handling that OnItemSourcePropertyChanged skipped while binding
		/// was not yet initialized.
		/// </summary>
		protected override void OnIsDataBindingInitializedChanged()
		{
			base.OnIsDataBindingInitializedChanged();
			ItemsSourceChangedOnBindableView();
		}

        #region Free Resource

        /// <summary>
        /// Event handlers and weak listeners are detached before resources are released, so no
        /// callback runs against half-disposed state. After this, mColumns and the behaviour are
        /// null.
        /// </summary>
        protected override void OnDispose()
		{
			Loaded -= ESListView_GenerateView_Loaded;
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.TotalIsSelectedState");
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.Data");
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "IsFetching");
			PropertyChangedEventManager.RemoveListener(PagerSource, this, "LastException");
			IsVisibleChanged -= ESListView_IsVisibleChanged;

			LayoutUpdated -= ESListView_LayoutUpdated;
			this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;

			WpfUtility.VisualTreeRemoveAllEventHandlers(this);

			// Only realized rows have containers; virtualized rows return null and are skipped.
			for (int n = 0; n < this.Items.Count; n++)
			{
				var item = this.ItemContainerGenerator.ContainerFromIndex(n) as ListViewItem;
				if (item != null)
				{
					var rowPresenter = item.FindVisualChild<GridViewRowPresenter>();
					rowPresenter.ApplyAllChildren<ReadOnlyCell>(d => d.Dispose());

				}
			}
			if (mColumns != null)
				mColumns.Clear();
			mColumns = null;

			// An IDisposable ItemsSource is disposed here, even if other code also uses it.
			var idisposable = ItemsSource as IDisposable;
			if (idisposable != null)
				idisposable.Dispose();

			var gView = View as GridView;
			if (gView != null && gView.Columns != null)
			{
				DisposeGridView(gView);
			}

			if (ColumnDefinitions != null)
				ColumnDefinitions.Clear();
			ColumnDefinitions = null;

			if (mOverrideColumnDefinitions != null)
				mOverrideColumnDefinitions.Clear();
			mOverrideColumnDefinitions = null;

			base.OnDispose();

			BindingOperations.ClearAllBindings(this);

			// With the behaviour null, HasBehaviour and CanExecuteAction return false, and
			// RaiseUserSelect falls back to the routed event.
			if (mListViewBehaviour != null)
				((IDisposable)mListViewBehaviour).Dispose();
			mListViewBehaviour = null;
			this.Template = null;

		}

		/// <summary>
		/// Removing the format info lets the next generation resolve it again through
		/// SetColumnFormatInfo, which runs only when FormatInfo is null. The ActualWidth listeners
		/// are removed only when a totals view exists, which matches when GenerateTotalGridView
		/// adds them.
		/// </summary>
		private void DisposeGridView(GridView gView)
		{
			DisposeFilterBar(gView);

			foreach (var column in gView.Columns.OfType<ListViewColumn>())
			{
				var abstractNumericDefinition = column.Definition as AbstractNumericDefinition;
				if (abstractNumericDefinition != null)
				{
					abstractNumericDefinition.SetFormatInfo(null);
				}

				if (mViewTotal != null && mViewTotal.View != null)
				{
					PropertyChangedEventManager.RemoveListener(column, this, "ActualWidth");
				}

				column.Dispose();
			}
			gView.Columns.Clear();
		}
		#endregion

		/// <summary>
		/// Caches the first header row presenter found inside the main scroll viewer. It returns
		/// null until that scroll viewer exists.
		/// </summary>
		private GridViewHeaderRowPresenter GetHeaderRowPresenter()
		{
			if (mHeaderRowPresenter == null && mMainScrollViewer != null)
			{
				mHeaderRowPresenter = mMainScrollViewer.FindVisualChild<GridViewHeaderRowPresenter>();
			}
			return mHeaderRowPresenter;
		}	

		/// <summary>
		/// Hands the between-values filter request to the behaviour; after dispose the callback is
		/// never called.
		/// </summary>
		internal void RequireLimits(object currentValue, AbstractDefinition definition, Action<Tuple<object, object>> callback)
		{
			if (mListViewBehaviour!= null)
				mListViewBehaviour.OpenBetweenFilterRequest(currentValue, definition, callback);
		}

		protected override void OnCheckBindingProperties()
		{
			base.OnCheckBindingProperties();

			// A true AllowSelection is reported as a configuration error with the control's
			// description.
			if (AllowSelection)
			{
				mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà AllowSelection che ControlDescriptor assegnate", -1, MessageType.Error, this.Description));
			}
		}
		
		private bool mAllowSelection;
		/// <summary>
		/// A change posts SelectionMode = Single to the dispatcher, which runs
		/// OnSelectionModeCoerce again.
		/// </summary>
		public bool AllowSelection
		{
			get { return mAllowSelection; }
			set
			{ 
				if (mAllowSelection != value)
					this.Dispatcher.SafeBeginInvoke(delegate () 
						{ 
							this.SelectionMode = SelectionMode.Single; 
						}, CancellationToken);
			}
		}

		private bool mIsGeneratingGridView;
		private bool mIsColumnSizeFixed;
		
		/// <summary>
		/// Setting false requests a width fit, and setting true cancels a pending one; assigning
		/// the current value does nothing.
		/// </summary>
		public bool IsColumnSizeFixed
		{
			get { return mIsColumnSizeFixed; }
			set
			{
				if (mIsColumnSizeFixed != value)
				{
					mIsColumnSizeFixed = value;
					mFixColumnWidth = !value;
				}
			}
		}

		/// <summary>
		/// One-shot: it detaches itself, so generation is tried only on the first Loaded.
		/// </summary>
		private void ESListView_GenerateView_Loaded(object sender, RoutedEventArgs e)
		{
			this.Loaded -= ESListView_GenerateView_Loaded;
			EnsureGenerateGridView();
		}

		/// <summary>
		/// The header style lookup does not require the resource to exist.
		/// </summary>
		private void DefineDefautView()
		{
			var view = new GridView();
			view.ColumnHeaderContainerStyle = this.SafeFindResource<Style>("ESListView.GridViewHeaderStyle", false);
			View = view;
		}

		/// <summary>
		/// Paging keys are ignored while a page is loading, for input from the detail area, while
		/// focus is inside a FilterBox, and whenever Shift is held. Up on the first row goes to the
		/// previous page and selects its last row. Down on the last row goes to the next page.
		/// Space toggles the selection column, and Enter on a row raises a user select.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (!IsLoadingPage)
			{
				if (!IsMyInputForMyDetailArea(e.OriginalSource as DependencyObject))
				{
					var filterBox = (Keyboard.FocusedElement as DependencyObject).GetVisualParent<FilterBox>();

					if (this.ItemsSource != null && filterBox == null && ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift))
					{
						switch (e.Key)
						{
							case Key.Up:
								if (SelectedIndex == 0 && PagerVisibility == Visibility.Visible && NavigationCommands.PreviousPage.CanExecute(null, mListViewPager))
								{
									// Declared null first so the handler can remove itself. It
									// waits until the new page's containers are generated before
									// selecting the last row.
									EventHandler placeAtLast = null;
									placeAtLast = delegate (object obj, EventArgs ev)
									{
										if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
										{
											this.ItemContainerGenerator.StatusChanged -= placeAtLast;

											this.Dispatcher.SafeBeginInvoke(delegate ()
												{
													this.SelectedIndex = this.Items.Count - 1;
													this.BringListItemIntoView();
												}, CancellationToken);
										}
									}; 
									this.ItemContainerGenerator.StatusChanged += placeAtLast;
									NavigationCommands.PreviousPage.Execute(null, mListViewPager);
									e.Handled = true;
								}
								else if (SelectedIndex == 0)
								{
									// When there is no previous page, Up on the first row is
									// swallowed on page 1 or when no pager is shown, so the focus
									// does not leave the list.
									if (PagerVisibility == Visibility.Visible)
									{
										if (PagerSource.PagedData.Page == 1)
										{
											e.Handled = true;
										}
									} else
                                    {
										e.Handled = true;
                                    }
								}
								break;

							case Key.Down:
								// At the last row with a pager shown, Down turns the page instead
								// of moving within the list.
								if (PagerVisibility == Visibility.Visible && SelectedIndex >= this.Items.Count - 1)
								{
									NavigationCommands.NextPage.Execute(null, mListViewPager);
									BringListItemIntoView();
									if (PagerVisibility == Visibility.Visible)
										e.Handled = true;
								}
								break;

							case Key.PageDown:
								if (PagerVisibility == Visibility.Visible && NavigationCommands.NextPage.CanExecute(null, mListViewPager))
								{
									NavigationCommands.NextPage.Execute(null, mListViewPager);
									e.Handled = true;
								}
								break;

							case Key.PageUp:
								if (PagerVisibility == Visibility.Visible && NavigationCommands.PreviousPage.CanExecute(null, mListViewPager))
								{
									NavigationCommands.PreviousPage.Execute(null, mListViewPager);
									e.Handled = true;
								}
								break;

							case Key.Home:
								if (PagerVisibility == Visibility.Visible)
								{
									NavigationCommands.FirstPage.Execute(null, mListViewPager);
									BringListItemIntoView();
									e.Handled = true;
								}
								break;

							case Key.End:
								if (PagerVisibility == Visibility.Visible)
								{
									// Same self-removing handler as for Up: it selects the last
									// row of the last page once its containers exist.
									EventHandler placeAtLast = null;
									placeAtLast = delegate (object obj, EventArgs ev)
									{
										if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
										{
											this.ItemContainerGenerator.StatusChanged -= placeAtLast;

											this.Dispatcher.SafeBeginInvoke(delegate () 
												{ 
													this.SelectedIndex = this.Items.Count - 1;
													this.BringListItemIntoView();
			
												}, CancellationToken);

										}
									};
									this.ItemContainerGenerator.StatusChanged += placeAtLast;
									NavigationCommands.LastPage.Execute(null, mListViewPager);
									e.Handled = true;
								}
								break;

							case Key.Space:
								var item = Keyboard.FocusedElement as ListViewItem;
								if (item != null)
								{
									var selectionDef = CurrentColumnDefinitions.FirstOrDefault(a => a is SelectDefinition) as SelectDefinition;
									if (selectionDef != null && !IsReadOnly)
									{
										var model = this.ItemContainerGenerator.ItemFromContainer(item);
										if (model != null)
										{
											var value = ListViewBase.GetValueFromItem<TempTableColumnIsSelected>(model, selectionDef.RealBindingName);
											// Unselected and PartiallySelected both become
											// Selected, and Selected becomes Unselected.
											if (value == TempTableColumnIsSelected.Unselected || value == TempTableColumnIsSelected.PartiallySelected)
												ListViewBase.SetValueOnItem(model, selectionDef.RealBindingName, TempTableColumnIsSelected.Selected);
											else
												ListViewBase.SetValueOnItem(model, selectionDef.RealBindingName, TempTableColumnIsSelected.Unselected);

											e.Handled = true;
										}
									}
								}
								break;
						}

						// Enter is handled only when no key case above has consumed it and a row
						// has focus.
						if (!e.Handled && e.Key == Key.Return && Keyboard.FocusedElement is ListViewItem)
						{
							e.Handled = true;
							FireUserSelect(null);
						}
					}
				}
			}
			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// Runs synchronously on the dispatcher. With nothing selected the callback is still
		/// called, with true.
		/// </summary>
		public void FireUserSelect(Action<bool> callback)
		{
			this.Dispatcher.SafeInvoke(delegate () 
				{ 
					if (SelectedItem != null)
					{
						RaiseUserSelect(SelectedItem, callback);
					}
					else if (callback != null)
					{
						callback(true);
					}
				}, CancellationToken);
		}

		/// <summary>
		/// Focuses the container at SelectedIndex if it is realized; otherwise it does nothing.
		/// </summary>
		private void BringListItemIntoView()
		{
			var item = ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as ListBoxItem;
			item?.Focus();
		}

		/// <summary>
		/// A hosted control attaches the command receiver to its host, so commands from the host's
		/// context reach this behaviour.
		/// </summary>
		protected override void InitBehaviour()
		{
			if (Hosted)
				WpfUtility.InitCommandReceiver(HostParent, mListViewBehaviour);
			else
				WpfUtility.InitCommandReceiver(this, mListViewBehaviour);
		}

		/// <summary>
		/// Column definitions from XAML are read before the first generation attempt. If generation
		/// is still not possible and the GenerateColumnsOnLoaded attached property is set, a
		/// one-shot Loaded handler tries again.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			ReadColumnDefinitionFromXAML();

			if (!this.IsDesignMode())
			{
				if (mContainerSettings != null)
					this.SetCancellationTokenOnBusyIndicator(mContainerSettings.CancellationToken);

				if (mListViewPager != null)
					mListViewPager.ContainerSettings = mContainerSettings; 

				BehaviourCurrentChanged(this.SelectedItem, iThis.PropertyPath);
				EnsureCurrentItemOnControlDescriptor();
				EnsureReadOnly();
				ReadContextMenuFromXAML();
			}
			else if (CurrentColumnDefinitions != null)
			{
				GenerateViewForDesigner();
			}

			EnsureGenerateGridView();
			
			if (!IsLoaded && ListViewElement.GetGenerateColumnsOnLoaded(this) && CurrentColumnDefinitions != null)
			{
				if (View is GridView view && view.Columns.Count == 0)
				{
					Loaded += ESListView_GenerateView_Loaded;
				}
			}
		}

		/// <summary>
		/// Builds one ViewTotalColumn per included definition, in the same order as the main view.
		/// Each one takes its width from the matching ListViewColumn and listens to that column's
		/// ActualWidth, so the main columns must already exist for every included definition.
		/// </summary>
		protected override GridView GenerateTotalGridView()
		{
			var totalView = new GridView();
			if (CurrentColumnDefinitions != null && View != null)
			{
				var columnsCache = ((GridView)View).Columns.OfType<ListViewColumn>().ToList();

				foreach (KeyValuePair<string, AbstractDefinition> pair in CurrentColumnDefinitions.GetIncluded())
				{
					AbstractDefinition columnDefinition = pair.Value;
					var column = new ViewTotalColumn();
					column.Definition = columnDefinition;
					column.CellTemplate = this.TryFindResource(WpfResources.ViewTotalCellTemplateKey) as DataTemplate;
					var col = columnsCache.FirstOrDefault(a => a.Definition == columnDefinition);
					PropertyChangedEventManager.AddListener(col, this, "ActualWidth");
					column.Width = col.ActualWidth;
					totalView.Columns.Add(column);
				}
			}
			totalView.ColumnHeaderContainerStyle = null;
			return totalView;
		}

		protected override ListBehaviourBase GetBehaviour()
		{
			return mListViewBehaviour;
		}

		/// <summary>
		/// Design time only: sample data from the definitions is bound, and mColumns is cleared so
		/// GenerateGridView does a full build.
		/// </summary>
		protected override void GenerateViewForDesigner()
		{
			if (!this.IsDesignMode())
				return;

			var itemsSource = WpfUtility.GenerateDataForDesign(this.CurrentColumnDefinitions);
			this.ItemsSource = itemsSource.DefaultView;
			mColumns.Clear();
			this.View = GenerateGridView();
			this.PagerVisibility = Visibility.Visible;
		}

		private bool mHideSelectDefinitionHeader = false;

		/// <summary>
		/// The flag affects later generations, and the current selection column's header is blanked
		/// at once.
		/// </summary>
		public void HideSelectDefinitionHeader()
		{
			mHideSelectDefinitionHeader = true;
			if (View is GridView view)
			{
				var selectionColumn = view.Columns.OfType<ListViewColumn>().FirstOrDefault(a => a.Definition is SelectDefinition);
				if (selectionColumn != null)
				{
					selectionColumn.ShowEmpty();
				}
			}
		}

		/// <summary>
		/// Applies the current format conditions from columnIndex onward without resetting earlier
		/// formats; the conditions argument is not read.
		/// </summary>
		internal override void VerifyColumnConditionOnRow(ListViewItem item, List<AbstractEvaluateCondition> conditions, int columnIndex = 0)
		{
			ConditionHelper.VerifyColumnCondition<ReadOnlyCell>(item, iThis.CurrentFormatConditions, columnIndex);
		}
    }
}
