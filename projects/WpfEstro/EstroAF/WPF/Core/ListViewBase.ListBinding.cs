/*
 * Connects a ListView to its binding infrastructure. It resolves the underlying binding list,
 * exports grid contents to Excel through the list behaviour, applies control descriptor settings
 * and reacts to their changes, tracks the pager source, closes row details, drives the busy
 * indicator, and blocks user input while a page is loading. Setting IsDataBindingInitialized to
 * true starts the descriptor setup: EnsureControlDescriptorCore applies it at once, defers it to
 * the dispatcher, or waits until the control becomes visible. CoreEnsureControlDescriptor then
 * subscribes to descriptor and hidden-column changes; hidden-column changes pass through a 200 ms
 * timer and come back to the UI thread. EnsureControlDescriptor, OnSetColumnDefinitions,
 * GetControlDescriptorPropertyName and GetBehaviour throw NotImplementedException here, so a
 * derived class has to override them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Items;
using System.ComponentModel;
using System.Data;
using System.Xml.Linq;
using ListControlDescriptorBase = Pellarex.EstroAF.Core.ListControlDescriptorBase;
using System.Timers;

namespace Pellarex.EstroAF.WPF.Core
{
	/// <summary>
	/// Base class of all list view element
	/// </summary>
	public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
	{
		#region Protected Members
        #endregion

		/// <summary>
		/// Resolves the IBindingList behind a source and returns null when none is found. An
		/// IListSource is unwrapped first, then the source itself is tried. For example, a
		/// DataTable yields its default DataView, and a DataView is returned as it is.
		/// </summary>
		protected IBindingList GetBindingList(object source = null)
		{
			// With no argument, the control's current ItemsSource is inspected.
			if (source == null)
				source = this.ItemsSource;

			IBindingList bindingList = null;
			var listSource = source as IListSource;
			if (listSource != null)
				bindingList = listSource.GetList() as IBindingList;
			else
				bindingList = source as IBindingList;

			// Only reached when the earlier checks found nothing: a ListCollectionView whose
			// SourceCollection is itself an IBindingList returns that collection.
			if (bindingList == null && source is ListCollectionView collectionView)
				bindingList = collectionView.SourceCollection as IBindingList;

			return bindingList;
		}

		/// <summary>
		/// Chooses what to hand to the behaviour's Excel export: a DataView's table, rows taken
		/// from a collection view, a list re-read from the DataContext, the raw ItemsSource, or the
		/// pager's paged data with its filters. Every exception is caught and shown as a message.
		/// </summary>
		private void ExceuteExportExcel()
		{
			try
			{
				// A warning is shown only when neither a pager nor an ItemsSource is present.
				if (PagerSource == null && this.ItemsSource == null)
				{
					MessageList messages = new MessageList();
					messages.Add(new MessageItem("Nessun dato da esportare", -1, MessageType.Warning));
					ShowMessage(new TextItem("Avviso", -1), messages);
					return;
				}

				// A missing behaviour or missing current columns ends the export without any
				// message.
				var behaviour = GetBehaviour();
				if (behaviour == null)
					return;

				var currentColumns = CurrentColumnDefinitions;
				if (currentColumns == null)
					return;

				// Only columns that are included, not hidden by name and not action columns are
				// exported. The action test compares the exact type.
				var exportColumns = new ColumnDefinitions(currentColumns
					.Where(a => a.Include && !HiddenColumns.Contains(a.RealBindingName) && a.GetType() != typeof(ActionDefinition))
					.ToArray());

				var pagerSource = PagerSource;
				// Unpaged data: the export works on what is bound directly to the control.
				if (pagerSource == null)
				{
					// An empty item list gives an info message instead of an empty file.
					if (this.Items.Count == 0)
					{
						behaviour.ShowMessage(new TextItem("Esportazione Excel", -1),
							new MessageList(new[] { new MessageItem("Nessun dato da esportare", -1, MessageType.Info) }));
						return;
					}

					// The export receives empty parameters unless the filter bar has values to
					// convert.
					DataParameters filters = new DataParameters();
					if (mFilters != null)
						filters = GetDataParametersFromFilter(mFilters);

					// For a DataView, the whole underlying DataTable is exported.
					var dataView = this.ItemsSource as DataView;
					if (dataView != null)
					{
						behaviour.GetExportedGridFile(Description, dataView.Table, exportColumns, filters, ExceptionHandler);
					}
					else if (FilterOptions != null && FilterOptions.ShowFilters)
					{
						// With filters shown, the collection view itself is passed to CastList.
						// The element type is worked out from the view's source collection.
						var collectionView = this.ItemsSource as ListCollectionView;
						if (collectionView != null)
						{
							Type rowType = Pellarex.EstroAF.Core.TypeHelper.GetRowType(collectionView.SourceCollection as IList);
							IList rows = Pellarex.EstroAF.Core.TypeHelper.CastList(collectionView, rowType);
							behaviour.GetExportedGridFile(Description, rows, exportColumns, filters, ExceptionHandler);
						}
						else
						{
							// When filters are shown but the ItemsSource is not a
							// ListCollectionView, the source is read again from the DataContext
							// through PropertyPath.
							var source = Pellarex.EstroAF.Core.ReflectionHelper.EvaluatePropertyPath<IEnumerable>(this.DataContext, iThis.PropertyPath, -1, false);
							behaviour.GetExportedGridFile(Description, source, exportColumns, filters, ExceptionHandler);
						}
					}
					else
					{
						// Filters hidden: the ItemsSource goes to the export unchanged.
						behaviour.GetExportedGridFile(Description, this.ItemsSource, exportColumns, filters, ExceptionHandler);
					}
				}
				else if (pagerSource.PagedData != null && pagerSource.PagedData.IsEmpty)
				{
					// A paged source that reports IsEmpty gets the same no-data info message as an
					// empty unpaged list.
					behaviour.ShowMessage(new TextItem("Esportazione Excel", -1),
						new MessageList(new[] { new MessageItem("Nessun dato da esportare", -1, MessageType.Info) }));
				}
				else if (!string.IsNullOrEmpty(iThis.PropertyPath) && iThis.PropertyPath.EndsWith(".Slave"))
				{
					// For a detail ("Slave") path, the export adds a filter that ties rows to the
					// current master row. The pager's own filters are used if present.
					DataParameters parameters = pagerSource.Filters ?? new DataParameters();
					IPagedData1N pagedData1N = Pellarex.EstroAF.Core.ReflectionHelper.EvaluatePropertyPath<AbstractPagedData1N>(this.DataContext, iThis.PropertyPath, 1, false);
					// A negative MasterCurrentPosition means no master row is current, so the
					// filters go out unmodified.
					if (pagedData1N.MasterCurrentPosition >= 0)
					{
						// The parameters are cloned before merging, so the pager's Filters object
						// is not changed by the export.
						parameters = (DataParameters)parameters.Clone();
						object masterItem = ((IListSource)pagedData1N.Master).GetList()[pagedData1N.MasterCurrentPosition];
						object masterValue;
						// The master value is read through IFieldAccessor when the row supports
						// it, and otherwise by evaluating the property path by reflection.
						var fieldAccessor = masterItem as IFieldAccessor;
						if (fieldAccessor != null)
							masterValue = fieldAccessor.Fields[pagedData1N.Relation.PropertyMaster];
						else
							masterValue = Pellarex.EstroAF.Core.ReflectionHelper.EvaluatePropertyPath<object>(masterItem, pagedData1N.Relation.PropertyMaster, -1, false);

						// The column type comes from the runtime type of the master value. A null
						// master value throws here, and the catch block reports it.
						DataType dataType = DBHelper.GetDbColumnType(masterValue.GetType());
						// Adds an equality condition on the slave property. For example, a master
						// value of 42 exports only detail rows whose PropertySlave equals 42.
						Pellarex.EstroAF.Core.DataParametersExtenstion.Merge(parameters,
							new DataParameters(new DataParameter("MasterValue", pagedData1N.Relation.PropertySlave, null, dataType, Operator.Equal, masterValue)));
					}
					behaviour.GetExportedGridFile(Description, pagerSource.PagedData, exportColumns, parameters, ExceptionHandler);
				}
				else
				{
					behaviour.GetExportedGridFile(Description, pagerSource.PagedData, exportColumns, pagerSource.Filters, ExceptionHandler);
				}
			}
			catch (Exception ex)
			{
				// Errors are shown through the behaviour on the calling thread.
				GetBehaviour().ShowMessage(ex);
			}
		}

		/// <summary>
		/// Shows the message directly on the calling thread. ShowUserMessage, by contrast, marshals
		/// to the dispatcher.
		/// </summary>
		protected void ShowMessage(TextItem title, MessageList messages)
		{
			GetBehaviour().ShowMessage(title, messages);
		}

		#region IListBinding implemetation

		string IListBinding.AutoProperty
		{
			get => mAutoProperty;
			set => mAutoProperty = value;
		}

		/// <summary>
		/// Acts only on a real change, and only the switch to true starts any work.
		/// </summary>
		bool IListBinding.IsDataBindingInitialized
		{
			get => mIsDataBindingInitialized;
			set
			{
				if (mIsDataBindingInitialized != value)
				{
					mIsDataBindingInitialized = value;
					if (mIsDataBindingInitialized)
					{
						// The descriptor is set up synchronously. The detail panel and the
						// subclass hook wait until the dispatcher reaches Background priority, and
						// CancellationToken can cancel them.
						EnsureControlDescriptorCore();

						DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
						{
							EnsureDetailPanel();
							OnIsDataBindingInitializedChanged();

                        }, DispatcherPriority.Background, CancellationToken);
                    }
				}
			}
		}
        #endregion

        protected virtual void OnIsDataBindingInitializedChanged()
		{
		}

        /// <summary>
        /// If a descriptor exists, it is applied immediately. If none exists, is visible and has no
        /// binding on ControlDescriptorProperty, it is applied later on the dispatcher. If a
        /// binding exists, nothing happens here. If the control is hidden, setup waits for the
        /// first visibility change.
        /// </summary>
        protected virtual void EnsureControlDescriptorCore()
		{
			if (ControlDescriptor == null)
			{
				if (IsVisible)
				{
					if (BindingOperations.GetBindingExpression(this, ControlDescriptorProperty) == null)
					{
						DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
						{
							CoreEnsureControlDescriptor();

                        }, DispatcherPriority.Background, CancellationToken);
                    }
				}
				else
				{
					// ListViewBase_IsVisibleChanged removes itself on its first call, so this wait
					// is one-shot.
					IsVisibleChanged += ListViewBase_IsVisibleChanged;
				}
			}
			else
				CoreEnsureControlDescriptor();
		}
		
		/// <summary>
		/// Applies descriptor settings to the control. Calling it more than once is safe because
		/// each handler is removed before it is added again.
		/// </summary>
		private void CoreEnsureControlDescriptor()
		{
			if (ControlDescriptor != null)
			{
				ControlDescriptor.PropertyChanged -= ListViewBaseControlDescriptor_PropertyChanged;
				ControlDescriptor.PropertyChanged += ListViewBaseControlDescriptor_PropertyChanged;
			}

			// A scripted description, when present as a string, replaces the current Description.
			if (ControlDescriptor is ITrustedSetterDescriptor script)
			{
				var descr = script.Get("Script@Description") as string;
				if (descr != null)
					Description = descr;
			}

			if (ControlDescriptor is ListControlDescriptorBase listDescriptor)
			{
				// HiddenColumns is assigned the descriptor's own list object, so later edits to
				// that list are seen here and reported through ListChanged.
				HiddenColumns = listDescriptor.HiddenColumns;
				listDescriptor.HiddenColumns.ListChanged -= ListViewBaseHiddenColumns_ListChanged;
				listDescriptor.HiddenColumns.ListChanged += ListViewBaseHiddenColumns_ListChanged;
				DetailItemName = listDescriptor.DetailItemName;

				if (ControlDescriptor != null)
				{
					// Both lists are copied before the deferred call, so the detail panel gets the
					// columns as they are at this moment.
					var detailColumns = this.DetailColumns.ToList();
					var hiddenColumns = this.HiddenColumns.ToList();

					DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
					{
						this.UpdateDetailPanel(detailColumns, hiddenColumns);

                    }, DispatcherPriority.Background, CancellationToken);
                }

				// The hidden-column hook runs here only when something is hidden, binding is
				// initialized and the control is not disposed.
				if (HiddenColumns.Count != 0 && ((IListBinding)this).IsDataBindingInitialized && !mDisposed)
				{
					OnHiddenColumnsChanged();
				}
			}

			// The derived class applies its own descriptor settings last. The base version throws.
			EnsureControlDescriptor();
		}

		private void ListViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			IsVisibleChanged -= ListViewBase_IsVisibleChanged;
			CoreEnsureControlDescriptor();
		}

		/// <summary>
		/// Each change restarts the 200 ms timer. A burst of edits, such as hiding three columns in
		/// quick succession, produces a single update 200 ms after the last edit.
		/// </summary>
		private void ListViewBaseHiddenColumns_ListChanged(object sender, ListChangedEventArg<string> e)
		{
			if (mDisposed)
				return;

            var column = e.Item;

            EnsureHiddenColumnsTimer();
			mHiddenColumnsChangedTimer.Stop();
			mHiddenColumnsChangedTimer.Start();
		}

		private void EnsureHiddenColumnsTimer()
		{
			if (mHiddenColumnsChangedTimer == null)
			{
				// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
				// handler marshals its UI work to the dispatcher.
				mHiddenColumnsChangedTimer = new System.Timers.Timer();
				mHiddenColumnsChangedTimer.Interval = 200;
				mHiddenColumnsChangedTimer.Elapsed += HiddenColumnsChanged_Elapsed;
			}
		}

		private void HiddenColumnsChanged_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Stopping the timer first makes each restart fire only once, even though the timer
			// would otherwise repeat.
			mHiddenColumnsChangedTimer.Stop();

			var detailColumns = this.DetailColumns.ToList();
			var hiddenColumns = this.HiddenColumns.ToList();

			// The disposed check is repeated inside the callback because disposal can happen
			// between the timer tick and dispatcher execution.
			DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
			{
				if (mDisposed)
					return;

                // The cast assumes View is a GridView. Any other view type throws here.
                var gridView = (GridView)this.View;
				// The hook runs only when CheckHiddenColumns reports a change, but the detail
				// panel is refreshed on every tick.
				if (CheckHiddenColumns(gridView))
				{
					OnHiddenColumnsChanged();
				}
				this.UpdateDetailPanel(detailColumns, hiddenColumns);
            }, CancellationToken);
		}

        /// <summary>
        /// Called when hidden columns changed.
        /// </summary>
        protected virtual void OnHiddenColumnsChanged()
		{
		}

		#region bool IsDataBindingInitialized
		/// <summary>
		/// Delegates to the explicit interface property, so the public setter goes through the same
		/// transition logic.
		/// </summary>
		public bool IsDataBindingInitialized { get => iThis.IsDataBindingInitialized; set => iThis.IsDataBindingInitialized = value; }
        #endregion

		/// <summary>
		/// Rebuilds mActualHiddenColumn from scratch: descriptor hidden columns first, then script
		/// hidden columns.
		/// </summary>
		protected void UpdateActionHiddenColumns()
		{
			mActualHiddenColumn.Clear();
			HiddenColumns.ToList().ForEach(a => mActualHiddenColumn.Add(a));
			mScriptHiddenColumns.ToList().ForEach(a => mActualHiddenColumn.Add(a));
		}

		/// <summary>
		/// Descriptor notifications can arrive on any thread. They are handled synchronously on the
		/// dispatcher, and nothing is done after disposal.
		/// </summary>
		private void ListViewBaseControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (mDisposed)
				return;

			DispatcherExt.SafeInvoke(this.Dispatcher, () =>
			{
				if (e.PropertyName == "AllowDetail")
				{
					// AllowDetail follows whether the descriptor names a detail item. An empty or
					// null DetailItemName, or a descriptor that is not an
					// IDetailControlDescriptor, gives false.
					AllowDetail = !string.IsNullOrEmpty((ControlDescriptor as IDetailControlDescriptor)?.DetailItemName);
				}
				OnControlDescriptor_PropertyChanged(e.PropertyName);

            }, CancellationToken);
        }

        protected virtual void OnControlDescriptor_PropertyChanged(string propertyName)
        {
        }

        protected virtual void EnsureControlDescriptor()
		{
			throw new NotImplementedException("EnsureControlDescriptor");
		}

		ColumnDefinitions IListBinding.GetCurrentColumnDefinitions()
		{
			return CurrentColumnDefinitions;
		}

		ColumnDefinitions IListBinding.GetOriginalColumnDefinitions()
		{
			// Never returns null. An empty set is returned when no definitions are assigned.
			if (ColumnDefinitions != null)
                return ColumnDefinitions;
			return new ColumnDefinitions();
		}

		List<string> IListBinding.GetHiddenDefinitions()
		{
			// Returns a copy, so callers can change it without affecting HiddenColumns.
			return HiddenColumns.ToList();
		}

		void IListBinding.SetColumnDefinitions(ColumnDefinitions definitions)
		{
			// Passing the current definitions again does nothing, which keeps the filter bar from
			// being torn down needlessly.
			if (CurrentColumnDefinitions != definitions)
			{
				SetColumnDefinitions(definitions);
			}
		}

		/// <summary>
		/// The filter bar is detached and its values disposed before the derived class builds the
		/// new columns.
		/// </summary>
		private void SetColumnDefinitions(ColumnDefinitions definitions)
		{
			EnsureFilterBarHandler(false);
            this.DisposeFilterBarValue();
            this.OnSetColumnDefinitions(definitions);
		}

		protected virtual void OnSetColumnDefinitions(ColumnDefinitions definitions)
		{
			throw new NotImplementedException("SetColumnDefinitions");
		}

		ColumnDefinitions IListBinding.OverrideColumnDefinitions
		{
			get => mOverrideColumnDefinitions;
			// The change notification is deferred to the dispatcher and only runs when the value
			// actually differs.
			set
			{
				if (mOverrideColumnDefinitions != value)
				{
					mOverrideColumnDefinitions = value;
					DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
					{
						OverrideColumnDefinitionsChanged();
                    }, CancellationToken);
                }
            }
		}

        /// <summary>
        /// Filter values are cleared and are rebuilt for the current columns only when filters are
        /// shown. The subclass hook runs last.
        /// </summary>
        private void OverrideColumnDefinitionsChanged()
        {
            EnsureFilterBarHandler(false);
			this.ClearFilterBarValues();

			if (FilterOptions != null && FilterOptions.ShowFilters)
				InitFilterBarValueOnCurrentColumns();
            this.OnOverrideColumnDefinitionsChanged();
        }

        protected virtual void OnOverrideColumnDefinitionsChanged()
        {
        }

        DependencyProperty IListBinding.ControlDescriptorPropertyName
		{
			get
			{
				return GetControlDescriptorPropertyName();
			}
		}

		protected virtual DependencyProperty GetControlDescriptorPropertyName()
		{
			throw new NotImplementedException("GetControlDescriptorPropertyName");
		}
		
		/// <summary>
		/// The listener list is created on first use. Adding the same listener twice stores it
		/// twice.
		/// </summary>
		void IListBinding.AddListener(IWeakEventListener listener)
		{
			if (mListener == null)
				mListener = new List<IWeakEventListener>();
			mListener.Add(listener);
		}

		bool IListBinding.IsBrowsing
		{
			get => mIsBrowsing;
			set
			{
				// Browsing and read-only move together: entering browse mode makes the list
				// read-only, and leaving it clears read-only.
				if (mIsBrowsing != value)
				{
					mIsBrowsing = value;
					iThis.IsReadonly = value;
				}
			}
		}

		string IListBinding.PropertyPath { get; set; }

		IPagerSource IListBinding.PagerSource
		{
			get => mPagerSource;
            set
            {
                // Order matters: the changing hook runs, the key handler is removed from the pager
                // control while it still has a source, the new source is stored, pager visibility
                // follows null or non-null, and IsLoadingPage is copied from the new source's
                // IsFetching.
                if (mPagerSource != value)
                {
                    OnPagerSourceChanging();

                    if (mListViewPager != null)
                    {
                        if (mListViewPager.PagerSource != null)
                        {
                            mListViewPager.PreviewKeyDown -= mListViewPager_PreviewKeyDown;
                        }
                    }
                    mPagerSource = value;

                    if (value != null)
                        PagerVisibility = Visibility.Visible;
                    else
                        PagerVisibility = Visibility.Collapsed;

                    this.PagerSourceChanged();
                    EnsureListViewPager();
                    if (PagerSource != null)
                        IsLoadingPage = PagerSource.IsFetching;
                    else
                        IsLoadingPage = false;
                }
            }
		}

        protected virtual void OnPagerSourceChanging()
        {
        }
        
        private void PagerSourceChanged()
		{
			if (PagerSource != null)
			{
				// Any listener on the new source is removed before being added, so a source set
				// again does not get two listeners.
				PropertyChangedEventManager.RemoveListener(PagerSource, this, "MasterCurrentPosition");
				DataParameters parameters = new DataParameters();
				// The pager filters are copied into a fresh DataParameters, so mFilterParameters
				// does not share the pager's object.
				WpfUtility.Copy(PagerSource.Filters, parameters);
				mFilterParameters = parameters;

                PropertyChangedEventManager.AddListener(PagerSource, this, "MasterCurrentPosition");
                EnsureSelectionDefinitionMode();
                
            }

			OnPagerSourceChanged();
		}

        /// <summary>
        /// The first column whose definition is a SelectDefinition sets the pager's selection mode.
        /// With no columns or no such column, the mode is left unchanged.
        /// </summary>
        protected void EnsureSelectionDefinitionMode()
        {
            if (PagerSource != null)
            {
                var gridView = View as GridView;
                if (gridView != null && gridView.Columns.Count > 0)
                {
                    var col = gridView.Columns.OfType<IBindingColumn>().FirstOrDefault(a => a.Definition is SelectDefinition);
                    if (col != null)
                    {
                        PagerSource.Mode = ((SelectDefinition)col.Definition).Mode;
                    }
                }
            }
        }

        protected virtual void OnPagerSourceChanged()
        {
        }

        /// <summary>
        /// Binds the current page and, when KeepControlState is set, restores the previous
        /// selection. For example, index 7 is restored on a 20-row page, but a 5-row page selects
        /// row 0 instead.
        /// </summary>
        protected void SetItemSourceFromPagerSource()
        {
            var data = ((System.ComponentModel.IListSource)PagerSource.PagedData).GetList();
            mSelectedIndexBeforeItemsSourceChanged = -1;

            if (PagerSource.PagedData.KeepControlState &&
                this.SelectedIndex >= 0)
            {
                mSelectedIndexBeforeItemsSourceChanged = this.SelectedIndex;
            }

            // The variable is declared before the lambda so the handler can unsubscribe itself.
            EventHandler focusElement = null;

            focusElement = (object obj, EventArgs x) =>
            {
                // Runs once containers are generated, so setting SelectedIndex applies to realized
                // rows. The handler then removes itself.
                if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    this.ItemContainerGenerator.StatusChanged -= focusElement;
                    if (this.Items.Count > 0)
                    {
                        if (mSelectedIndexBeforeItemsSourceChanged > -1 &&
                            this.SelectedIndex != mSelectedIndexBeforeItemsSourceChanged &&
                            mSelectedIndexBeforeItemsSourceChanged < data.Count)
                        {
                            this.SelectedIndex = mSelectedIndexBeforeItemsSourceChanged;
                            mSelectedIndexBeforeItemsSourceChanged = -1;
                            OnCurrentPositionChanged();
                            OnRestoredSelectedIndexAfterPagedItemsSourceChanged();
                        }
                        else
                        {
                            this.SelectedIndex = 0;
                        }
                    }
                }
            };
            // Subscribed before ItemsSource changes so that the generation triggered by the new
            // source is not missed.
            this.ItemContainerGenerator.StatusChanged += focusElement;

            this.ItemsSource = data;

            // The flag is cleared so the next page load does not restore the selection unless
            // asked to again.
            PagerSource.PagedData.KeepControlState = false;
        }

        protected virtual void OnRestoredSelectedIndexAfterPagedItemsSourceChanged()
        {
        }

        ComplexBindingObjectEnum IListBinding.ComplexBindingObjectEnum { get; set; }

        bool IListBinding.IsDetailPanelOpen
        {
            get => mIsDetailPanelOpen;
            set
            {
                // Setting the value always updates the toggle button, but the button only changes
                // when it is enabled and detail columns exist.
                mIsDetailPanelOpen = value;
                EnsureIsDetailPanelOpen();
            }
        }

        bool IListBinding.IsFilterOperatorPanelVisibile
        {
            get => mIsFilterOperatorPanelVisibile;
            set
            {
                mIsFilterOperatorPanelVisibile = value;
                EnsureIsFilterOperatorPanelVisibile();
            }
        }

        void IListBinding.CloseOpenedRowDetails(Action callback, Action<Exception> errorCallback)
        {
            List<ListItem> detailBehaviours = new List<ListItem>();
            // Only realized item containers are checked. ContainerFromIndex returns null for rows
            // that are not generated, so their details are not closed.
            for (int ndx = 0; ndx < this.Items.Count; ndx++)
            {
                var itemContainer = this.ItemContainerGenerator.ContainerFromIndex(ndx);
                ListItem item = itemContainer as ListItem;
                if (item != null && item.IsDetailOpen)
                {
                    detailBehaviours.Add(item);
                }
            }
            if (detailBehaviours.Count > 0)
            {
                CloseOpenedDetailCore(detailBehaviours, callback, errorCallback);
            }
            else
            {
                callback();
            }
        }

        public bool DisableBusyIndicator { get; set; }

        protected virtual Pellarex.EstroAF.ControlBehaviours.Core.ListBehaviourBase GetBehaviour()
		{
			throw new NotImplementedException("GetBehaviour");
		}

        bool IListBinding.OpenDetailInModalWindow
        {
            get; set;
        }

        /// <summary>
        /// Closes details one at a time: each completion removes the closed item and recurses, and
        /// the final callback runs once the list is empty.
        /// </summary>
        private void CloseOpenedDetailCore(List<ListItem> openedDetails, Action callback, Action<Exception> errorCallback)
        {
            var first = openedDetails.FirstOrDefault();
            if (first != null)
            {
                first.ForceCloseDetail(() =>
                {
                    openedDetails.Remove(first);
                    CloseOpenedDetailCore(openedDetails, callback, errorCallback);

                }, errorCallback);
            }
            else
            {
                callback();
            }
        }

        List<MessageItem> IListBinding.Errors
        {
            get
            {
                // Returns the live error list, not a copy.
                return mErrors;
            }
        }
		#region IDisposable implementation
			void IDisposable.Dispose()
			{
				this.Dispose();
			}
		#endregion

		private void EnsureIsDetailPanelOpen()
        {
            if (mBtnShowDetail != null && mBtnShowDetail.IsEnabled && DetailColumns != null && DetailColumns.Count > 0)
            {
                mBtnShowDetail.IsChecked = mIsDetailPanelOpen;
            }
        }

        private void EnsureIsFilterOperatorPanelVisibile()
        {
            this.FilterOptions.ShowFilterOperators = mIsFilterOperatorPanelVisibile;
        }
        
        /// <summary>
        /// When DisableBusyIndicator is set, both showing and hiding the indicator are skipped.
        /// </summary>
        protected void SetBusyIndicator()
		{
			if(mBusyIndicator != null && DisableBusyIndicator == false)
			{
				mBusyIndicator.IsBusy = true;
			}
		}

        protected void UnsetBusyIndicator()
        {
            if (mBusyIndicator != null && DisableBusyIndicator == false)
            {
                mBusyIndicator.IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the two methods above, this one expects mBusyIndicator to exist.
        /// </summary>
        protected void SetCancellationTokenOnBusyIndicator(CancellationToken cancellationToken)
        {
            mBusyIndicator.SetCancellationToken(cancellationToken);
        }

        /// <summary>
        /// While a page is loading, key input is swallowed. Otherwise Ctrl runs advanced copy and
        /// paste, and Ctrl with plus or minus (without Alt) opens or closes the detail when details
        /// are allowed.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (IsLoadingPage)
			{
				e.Handled = true;
				return;
			}

            bool isControlKeyDown = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            bool isAltKeyDown = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
            if (isControlKeyDown && IsAdvancedCopyAndPasteOperation())
			{
                e.Handled = true;
                return;
			}

            if (AllowDetail)
            {
                // Excluding Alt leaves Ctrl+Alt combinations, which Windows also reports for
                // AltGr, to normal processing.
                if (isControlKeyDown && !isAltKeyDown)
                {
                    if (e.Key == Key.OemPlus || e.Key == Key.Add)
                    {
                        OpenDetail();
                        e.Handled = true;
                    }
                    if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
                    {
                        CloseDetail();
                        e.Handled = true;
                    }
                }
            }

			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// Like the other preview overrides below, this stops the event while IsLoadingPage is true
		/// so no interaction reaches a page that is still loading.
		/// </summary>
		protected override void OnPreviewKeyUp(KeyEventArgs e)
		{
			if (IsLoadingPage)
			{
				e.Handled = true;
				return;
			}

            base.OnPreviewKeyUp(e);
        }

		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			if (IsLoadingPage)
			{
				e.Handled = true;
				return;
			}

            // Advanced copy and paste sees the click before the base ListView handles selection.
            HandleAdvancedCopyAndPaste(e);

			base.OnPreviewMouseLeftButtonDown(e);
		}

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			if (IsLoadingPage)
			{
				e.Handled = true;
				return;
			}

			base.OnPreviewMouseLeftButtonUp(e);
		}

		protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
		{
			if (IsLoadingPage)
			{
				e.Handled = true;
				return;
			}

			base.OnPreviewMouseDoubleClick(e);
		}
        
        /// <summary>
        /// Gets the property from item.
        /// </summary>
        /// <param name="rowDataContext">The row data context.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        internal static object GetValueFromItem(object rowDataContext, string propertyName)
        {
            // Non-generic form of the accessor that follows.
            return ListViewBase.GetValueFromItem<object>(rowDataContext, propertyName);
        }

        internal static T GetValueFromItem<T>(object rowDataContext, string propertyName)
        {
            return Pellarex.EstroAF.Core.TypeHelper.GetValue<T>(rowDataContext, propertyName);
        }

        /// <summary>
        /// Sets the property from item.
        /// </summary>
        /// <param name="rowDataContext">The row data context.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        internal static void SetValueOnItem(object rowDataContext, string propertyName, object value)
        {
            Pellarex.EstroAF.Core.TypeHelper.SetValue(rowDataContext, propertyName, value);
        }

        /// <summary>
        /// Gets the property type from item
        /// </summary>
        /// <param name="rowDataContext"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        internal static Type GetPropertyTypeFromItem(object rowDataContext, string propertyName)
        {
            return Pellarex.EstroAF.Core.TypeHelper.GetPropertyType(rowDataContext, propertyName);
        }

        /// <summary>
        /// Gets property descriptor from item
        /// </summary>
        /// <param name="rowDataContext"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        internal static PropertyDescriptor GetPropertyDescriptorFromItem(object rowDataContext, string propertyName)
        {
            return Pellarex.EstroAF.Core.TypeHelper.GetPropertyDescriptor(rowDataContext, propertyName);
        }

        /// <summary>
        /// Marshals synchronously to the dispatcher so callers on background threads can report
        /// errors.
        /// </summary>
        internal void ShowMessage(Exception ex)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, () => SafeShowUserMessage(ex), CancellationToken);
        }

        internal void ShowUserMessage(TextItem title, MessageList messageItems)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, () => GetBehaviour().ShowMessage(title, messageItems), CancellationToken);
        }

        /// <summary>
        /// Passed as the error callback to exports, and it may be called from other threads, so it
        /// marshals before showing the exception.
        /// </summary>
        protected void ExceptionHandler(Exception ex)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, () => ShowMessage(ex), CancellationToken);
        }

        /// <summary>
        /// Builds a single total row from the pager's totals. Without a pager, data or totals, an
        /// empty list is set instead. Both paths refresh the total views.
        /// </summary>
        protected void UpdatePageTotals()
        {
            if (PagerSource != null)
            {
                System.ComponentModel.IListSource data = PagerSource.PagedData;

                if (data != null && PagerSource.Totals != null)
                {
                    List<PagedDataTotal> totals = PagerSource.Totals;

                    if (totals != null && totals.Count > 0)
                    {
                        RowTotal rowTotal = new RowTotal(totals);
                        List<RowTotal> itemsTotal = new List<RowTotal>();
                        itemsTotal.Add(rowTotal);
                        ItemsTotal = itemsTotal;
                        EnsureTotal();
                        EnsureTotalGridView();
                        return;
                    }
                }
            }

            ItemsTotal = new List<RowTotal>();
            EnsureTotal();
            EnsureTotalGridView();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The part panel's width is limited to the control's new width on every resize.
            if (mPartPanel != null)
                mPartPanel.MaxWidth = sizeInfo.NewSize.Width;
        }

        #region SelectDefinition
        /// <summary>
        /// Expects PagerSource to be non-null. The header select state follows the page's
        /// TotalIsSelectedState only when a SelectDefinition column exists, and otherwise is
        /// Unselected.
        /// </summary>
        protected void UpdateHeaderSelectDefinition()
        {
			if(PagerSource.PagedData != null && CurrentColumnDefinitions != null)
			{
				if(CurrentColumnDefinitions.FirstOrDefault(a => a is SelectDefinition) != null)
				{
					EnsureIsSelectedColumnsCore(PagerSource.PagedData.TotalIsSelectedState);
					return;
				}
			}

			EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
        }
		#endregion

		/// <summary>
		/// Attaches ListViewBase_LayoutUpdated, which then runs after every layout pass until it is
		/// removed.
		/// </summary>
		protected void FixBackgroundHeight()
		{
			this.LayoutUpdated += ListViewBase_LayoutUpdated;
		}
	}
}
