/*
 * Tears down the list view and keeps its caption area, pager, busy indicator and column settings
 * in step with property values. Most setters compare the new value with a backing field, store it,
 * and only on a change call an Ensure method that updates template parts, often through
 * DispatcherExt.SafeBeginInvoke with CancellationToken. Dispose is guarded by mDisposed and
 * detaches handlers, stops timers, disposes child parts and nulls references. Column visibility
 * combines HiddenColumns with mScriptHiddenColumns, and column widths come from either a pixel
 * width or a character count.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using ICSharpCode.AvalonEdit;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        /// <summary>
        /// Teardown runs in a fixed order: own and data-source events, then timers, then descriptor
        /// and total-row state, then the OnDispose hook, then caption buttons, designer parts,
        /// detail controls and data, and last a handler sweep over the visual tree. Because
        /// OnDispose runs before the caption buttons, designer parts and detail panel are released,
        /// an override can still reach them.
        /// </summary>
        public void Dispose()
        {
            // mDisposed is set before any teardown starts, so a second call returns at once;
            // CheckHiddenColumns also reads it and returns false once disposal has begun.
            if (mDisposed)
                return;

            mDisposed = true;

            LayoutUpdated -= ListViewBase_LayoutUpdated;
            IsVisibleChanged -= ListViewBase_IsVisibleChanged;
            IsVisibleChanged -= LoadLazyTableWhenIsVisibleChanged;
            Loaded -= LoadLazyTableWhenIsLoadedChanged;

            // Only a binding list that GetBindingList actually returns is unhooked; when it
            // returns null there is no ListChanged handler to remove.
            IBindingList bindingList = GetBindingList(null);
            if (bindingList != null)
            {
                bindingList.ListChanged -= ListViewBase_BindingListChanged;
            }
            
            if (PagerSource != null)
            {
                // The weak-event listener is removed with the same property name it is keyed by,
                // "MasterCurrentPosition"; a different name would leave that registration in
                // place.
                PropertyChangedEventManager.RemoveListener(PagerSource, this, "MasterCurrentPosition");
            }
         
            if (mFilterBoxTimer != null)
            {
                // The Tick handler is removed before the timer is stopped, and the field is nulled
                // so later code sees no filter timer.
                mFilterBoxTimer.Tick -= mFilterBoxTimer_Tick;
                mFilterBoxTimer.Stop();
                mFilterBoxTimer = null;
            }

            if (mActionTimer != null)
            {
                mActionTimer.Stop();
                mActionTimer.Elapsed -= mActionTimer_Elapsed;
                mActionTimer.Dispose();
            }
            // Both fields are cleared even when no timer was ever created; mActionTimer_Elapsed is
            // assigned here, so it holds a handler delegate rather than naming a method.
            mActionTimer = null;
            mActionTimer_Elapsed = null;

            if (mHiddenColumnsChangedTimer != null)
            {
                mHiddenColumnsChangedTimer.Stop();
                mHiddenColumnsChangedTimer.Elapsed -= HiddenColumnsChanged_Elapsed;
                mHiddenColumnsChangedTimer.Dispose();
                mHiddenColumnsChangedTimer = null;
            }
            else
            {
                mHiddenColumnsChangedTimer = null;
            }

            // This timer is only stopped and dropped; no handler is detached from it in this
            // method.
            if (mCurrentChangedTimer != null)
            {
                mCurrentChangedTimer.Stop();
                mCurrentChangedTimer = null;
            }

            if (mConditionTimer != null)
            {
                mConditionTimer.Stop();
                mConditionTimer.Elapsed -= ConditionTimer_Elapsed;
                mConditionTimer.Dispose();
                mConditionTimer = null;
            }

            if (mBindingCellStoryboardTimer != null)
            {
                mBindingCellStoryboardTimer.Elapsed -= BindingCellStoryboardTimer_Elapsed;
                mBindingCellStoryboardTimer.Dispose();
            }
            // The storyboard that is waiting to run is released separately, through
            // DisposeBindingCellStoryboardToExecute, and only when one is pending.
            mBindingCellStoryboardTimer = null;

            if (mBindingCellStoryboardToExecute != null)
            {
                DisposeBindingCellStoryboardToExecute();
            }
            
            if (mCalcRangeConditionMinMaxTimer != null)
            {
                mCalcRangeConditionMinMaxTimer.Stop();
                mCalcRangeConditionMinMaxTimer.Dispose();
                mCalcRangeConditionMinMaxTimer.Elapsed -= CalcRangeConditionMinMaxTimer_Elapsed;
                mCalcRangeConditionMinMaxTimer = null;
                // The queued range conditions and their callback are cleared together with the
                // timer, so no pending min/max calculation is left to process.
                mRangeConditionsToCheck = null;
                mRangeConditionsToCheckCallback = null;
            }

            if (mItemToEvaluate != null)
            {
                mItemToEvaluate.Clear();
            }

            if (ControlDescriptor != null)
            {
                // For list descriptors, the handler on HiddenColumns is removed before Clear, so
                // emptying the list does not reach ListViewBaseHiddenColumns_ListChanged.
                ControlDescriptor.PropertyChanged -= ListViewBaseControlDescriptor_PropertyChanged;
                if (ControlDescriptor is ListControlDescriptorBase)
                {
                    ListControlDescriptorBase listControlDescriptor = (ListControlDescriptorBase)ControlDescriptor;

                    if (listControlDescriptor.HiddenColumns != null)
                    {
                        listControlDescriptor.HiddenColumns.ListChanged -= ListViewBaseHiddenColumns_ListChanged;
                        listControlDescriptor.HiddenColumns.Clear();
                    }
                }
            }

            // This is a second weak-event registration on PagerSource, keyed by "PagedData.Data",
            // and it is removed separately from the "MasterCurrentPosition" one.
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.Data");
            
            if (mViewTotal != null)
            {
                // Both scroll handlers for the total row are removed in this branch, the main
                // viewer's handler included, so they come off only when a total scroll viewer
                // exists.
                if (null != mTotalScrollViewer)
                {
                    //Per le icone espanso/ridotto 
                    mTotalScrollViewer.ScrollChanged -= scrollbarTotal_ScrollChanged;
                    mMainScrollViewer.ScrollChanged -= mMainScrollViewer_ScrollChanged;
                }

                if (mViewTotal.View is GridView)
                {
                    // The foreach casts every column of a GridView total view to ViewTotalColumn,
                    // so each column there must be of that type for the loop to complete.
                    foreach (ViewTotalColumn header in ((GridView)mViewTotal.View).Columns)
                    {
                        header.Dispose();
                    }
                }
                mViewTotal.View = null;
            }

            if (ItemsTotal != null)
            {
                // Each total row is disposed before the collection is dropped.
                foreach (RowTotal t in ItemsTotal)
                {
                    t.Dispose();
                }
            }
            ItemsTotal = null;

            if (mMainScrollViewer != null)
            {
                // This handler, used while a detail is open, is removed on its own because it can
                // be attached even without a total view.
                mMainScrollViewer.ScrollChanged -= DetailOpenedMainScrollViewer_ScrollChanged;
            }

            OnDispose();

            if (mPartBtnGridConfiguration != null)
            {
                mPartBtnGridConfiguration.Click -= PartBtnGridConfiguration_Click;
                // A new RoutedEventHandler still matches the one that was added, because delegate
                // equality compares the target object and the method, not the instance.
                mPartBtnGridConfiguration?.ContextMenu?.RemoveHandler(MenuItem.ClickEvent, new RoutedEventHandler(GridConfiguration_ContextMenu_Click));
                ((IDisposable)mPartBtnGridConfiguration).Dispose();
            }
            mPartBtnGridConfiguration = null;

            (mSourceBeforeShowFilters as IDisposable)?.Dispose();
            // The source saved before filters were shown is disposed only if it implements
            // IDisposable, then dropped.
            mSourceBeforeShowFilters = null;

            DisposeFilterBarValue();

            // Filter state is released after DisposeFilterBarValue has released the filter bar's
            // value.
            mFilters = null;
            mFilterParameters = null;
            mExternalFilters = null;

            if (mErrors != null)
            {
                mErrors.Clear();
            }
            mErrors = null;

            if (this.ContextMenu != null)
            {
                /*
                 * Essendo che una referenza MenuItem è stabile ma cambia il contenuto, c'è bisogno di disiscriversi correttamente annullando ripetizioni di sottoscrizioni 
                 * Se i dispose delle risorse sono disponibile si può avere una leaks alta quando si interagisce con detail 
                 */
                ContextMenuHelper.DisposeContextMenu(this.ContextMenu, CommandExecuted, RowActionCommandCanExecute);
            }
            // The menu reference is cleared after ContextMenuHelper has removed the command
            // handlers from its items.
            ContextMenu = null;

            if (mPartExportExcel != null)
            {
                mPartExportExcel.Click -= PartExportExcel_Click;
                mPartExportExcel.DisposeIfPossible();
            }
            mPartExportExcel = null;

            if (mBtnGridAction != null)
            {
                if (mBtnGridAction.ContextMenu != null)
                {
                    // The Closed handler is removed first, then the menu items are released with
                    // the grid-action command handlers that were attached to them.
                    mBtnGridAction.ContextMenu.Closed -= mGriActionButtonContextMenu_ContextMenuClosed;
                    /*
                     * Essendo che una referenza MenuItem è stabile ma cambia il contenuto, c'è bisogno di disiscriversi correttamente annullando ripetizioni di sottoscrizioni 
                     * Se i dispose delle risorse sono disponibile si può avere una leaks alta quando si interagisce con detail 
                     */
                    ContextMenuHelper.DisposeContextMenu(mBtnGridAction.ContextMenu, GridActionCommandExecuted, GridActionCommandCanExecute);
                }
                mBtnGridAction.Checked -= mGridActionButton_Checked;
            }
            mBtnGridAction = null;

            if (mListViewPager != null)
            {
                // This removes the PreviewKeyDown handler that EnsureListViewPager attaches.
                mListViewPager.PreviewKeyDown -= mListViewPager_PreviewKeyDown;
                ((IDisposable)mListViewPager)?.Dispose();
            }

            if (mBtnDesignerOk != null)
            {
                mBtnDesignerOk.Checked -= BtnDesignerOk_Checked;
                ((IDisposable)mBtnDesignerOk).Dispose();
            }
            mBtnDesignerOk = null;

            if (mBtnDesignerCancel != null)
            {
                mBtnDesignerCancel.Checked -= BtnDesignerCancel_Checked;
                ((IDisposable)mBtnDesignerCancel).Dispose();
            }
            mBtnDesignerCancel = null;

            if (mBtnDesignerOptions != null)
            {
                mBtnDesignerOptions.Click -= BtnDesignerOptions_Click;
                mBtnDesignerOptions.ContextMenuOpening -= BtnDesignerOptions_ContextMenuOpening;
                mBtnDesignerOptions.DisposeIfPossible();
            }
            mBtnDesignerOptions = null;

            mCtxDesignerOpenDetailInModalWindow?.DisposeIfPossible();
            mCtxDesignerOpenDetailInModalWindow = null;

            if (mCtxDesignerDelete != null)
            {
                mCtxDesignerDelete.Click -= CtxDesignerDelete_Clicked;
                mCtxDesignerDelete.DisposeIfPossible();
            }
            mCtxDesignerDelete = null;

            if (mCtxDesignerOtherUserOk != null)
            {
                mCtxDesignerOtherUserOk.Click -= CtxDesignerOtherUserOk_Click;
                mCtxDesignerOtherUserOk.DisposeIfPossible();
            }
            mCtxDesignerOtherUserOk = null;

            if (mDesignerInfo != null)
            {
                // The designer info object keeps no callback, adorner or owner that points back
                // into this control.
                mDesignerInfo.CustomizationOwner = null;
                mDesignerInfo.Adorner = null;
                mDesignerInfo.CloseCallback = null;
            }
            mDesignerInfo = null;
            mDetailUCForDesigner = null;
            mDetailColumnConfiguratorEndOperationCallback = null;
            mDetailUCForFormatConditionEditor = null;

            if (mDesignerCustomizationOwner != null)
            {
                mDesignerCustomizationOwner.Checked -= DesignerCustomizationOwner_Checked;
                mDesignerCustomizationOwner.Unchecked -= DesignerCustomizationOwner_Unchecked;
                ((IDisposable)mDesignerCustomizationOwner).Dispose();
                mDesignerCustomizationOwner = null;
            }

            if (mPopupDesignerUserWithCustomization != null)
            {
                mPopupDesignerUserWithCustomization.Closed -= PopupDesignerCustomizationUsers_Closed;
                // Only Panel children that implement IDisposable are disposed; a child that is not
                // a Panel is left as it is.
                if (mPopupDesignerUserWithCustomization.Child is Panel)
                {
                    foreach (IDisposable item in ((Panel)mPopupDesignerUserWithCustomization.Child).Children.OfType<IDisposable>())
                    {
                        item.Dispose();
                    }
                }
            }
            mPopupDesignerUserWithCustomization = null;

            if (mPopupDesignerSaveForUser != null)
            {
                // The OK button's handler is removed only inside this branch, so it comes off only
                // while the save popup exists.
                if (mPopupDesignerSaveForUserBtnOk != null)
                {
                    mPopupDesignerSaveForUserBtnOk.Click -= PopupDesignerSaveForUserBtnOk_Click;
                }
                if (mPopupDesignerSaveForUser.Child is Panel)
                {
                    foreach (var item in ((Panel)mPopupDesignerSaveForUser.Child).Children.OfType<IDisposable>())
                    {
                        item.Dispose();
                    }
                }
            }
            mPopupDesignerSaveForUser = null;
            mPopupDesignerSaveForUserBtnOk = null;

            if (mBtnDesignerSqlAvandanced != null)
            {
                mBtnDesignerSqlAvandanced.Click -= BtnDesignerSqlAvandanced_Clicked;
            }

            DetailColumns = null;
            if (mDetailPanel != null)
            {
                // Each detail child is cast to Control; only those that implement IControlBinding
                // had handlers attached, and each of those subscriptions is reversed here before
                // the binding is disposed.
                foreach (Control item in mDetailPanel.Children)
                {
                    IControlBinding controlBindig = item as IControlBinding;
                    if (controlBindig != null)
                    {
                        item.DataContextChanged -= DetailControlDataContextChanged;
                        // The value-changed subscription is found by name, so the descriptor used
                        // is the control property named by DataPropertyName.Name; for example a
                        // name of "Text" selects the control's Text property descriptor.
                        PropertyDescriptor descriptor = TypeDescriptor.GetProperties(item).OfType<PropertyDescriptor>().FirstOrDefault(a => a.Name == controlBindig.DataPropertyName.Name);
                        if (descriptor != null)
                        {
                            descriptor.RemoveValueChanged(item, DetailControlValueChanged);
                        }
                        item.PreviewKeyDown -= DetailControl_PreviewKeyDown;
                        item.PreviewMouseLeftButtonDown -= DetailControl_PreviewMouseLeftButtonDown;
                        item.LostKeyboardFocus -= DetailControl_LostKeyboardFocus;
                        item.PreviewMouseLeftButtonUp -= DetailESAction_PreviewMouseLeftButtonUp;
                        controlBindig.Dispose();
                    }
                }
                // The detail panel's DataContext is cleared after its children are unhooked, so
                // any DataContextChanged it raises no longer reaches
                // DetailControlDataContextChanged.
                mDetailPanel.DataContext = null;
            }

            ItemsSource = null;

            if (mUnloadedFromVirtualization.Count > 0)
            {
                // Rows that virtualization unloaded are kept in this list until now, when each one
                // is disposed and the list emptied.
                mUnloadedFromVirtualization.ForEach(a => { a.Dispose(); });
            }
            mUnloadedFromVirtualization.Clear();

            PagerSource = null;

            if (mListener != null)
            {
                mListener.Clear();
            }

            if (mBusyIndicator != null)
            {
                mBusyIndicator.Dispose();
            }
            mBusyIndicator = null;

            HiddenColumns = null;

            FormatConditions = null;

            mExternalFilters = null;

            mDefinitionUnderContextMenu = null;

            if (this.FilterOptions != null)
            {
                this.FilterOptions.PropertyChanged -= FilterOptions_PropertyChanged;
            }

            // The final sweep over the visual tree runs last, after every handler detached by name
            // above.
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
        }

        /// <summary>
        /// The hook called from Dispose while caption, designer and detail parts are still alive;
        /// it is empty here.
        /// </summary>
        protected virtual void OnDispose()
        {

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ColumnDefinitions ColumnDefinitions
        {
            get
            {
                return mColumnDefinitions;
            }
            set
            {
                // Only a different reference triggers a rebuild; assigning the same collection
                // again does nothing.
                if (this.mColumnDefinitions != value)
                {
                    this.mColumnDefinitions = value;
                    // The queued action reads mColumnDefinitions when it runs rather than when it
                    // is queued, so two quick assignments both apply the latest collection.
                    DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                    {
                        // A null collection clears View; an empty one leaves the current view
                        // untouched.
                        if (this.mColumnDefinitions != null)
                        {
                            // The new collection is compared with CurrentColumnDefinitions, which
                            // returns mOverrideColumnDefinitions whenever that is set.
                            if (mColumnDefinitions.Count > 0 && mColumnDefinitions != CurrentColumnDefinitions)
                            {
                                if (!WpfUtility.IsDesignMode(this))
                                {
                                    iThis.SetColumnDefinitions(mColumnDefinitions);
                                }
                                else
                                {
                                    // In design mode no definitions are applied; the view is built
                                    // by GenerateViewForDesigner, which is empty here.
                                    GenerateViewForDesigner();
                                }
                            }
                        }
                        else
                        {
                            View = null;
                        }

                    }, CancellationToken);
                }
            }
        }

        protected virtual void GenerateViewForDesigner()
        {

        }

        protected ColumnDefinitions CurrentColumnDefinitions
        {
            // An override, when set, takes precedence over ColumnDefinitions for the columns in
            // effect.
            get
            {
                if (mOverrideColumnDefinitions != null)
                {
                    return mOverrideColumnDefinitions;
                }
                return ColumnDefinitions;
            }
        }

        public bool IsLoadingPage
        {
            get
            {
                return mIsLoadingPage;
            }
            set
            {
                if (mIsLoadingPage != value)
                {
                    // The busy indicator changes only when the flag really changes.
                    mIsLoadingPage = value;
                    EnsureIsLoadingPage();
                }
            }
        }

        private void EnsureIsLoadingPage()
        {
            // The queued action reads IsLoadingPage when it runs, so setting true then false
            // leaves the indicator unset; in design mode the indicator is not changed.
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                if (!WpfUtility.IsDesignMode(this))
                {
                    if (IsLoadingPage)
                        SetBusyIndicator();
                    else
                        UnsetBusyIndicator();
                }

            }, CancellationToken);
        }

        public Visibility PagerVisibility
        {
            get
            {
                return mPagerVisibility;
            }
            set
            {
                if (mPagerVisibility != value)
                {
                    // Setting the value before the pager template part exists only stores it;
                    // EnsurePagerVisibility skips a null mListViewPager.
                    mPagerVisibility = value;
                    EnsurePagerVisibility();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPagerSource PagerSource
        {
            get
            {
                // Both accessors forward to iThis.PagerSource; this property keeps no value of its
                // own.
                return iThis.PagerSource;
            }
            set
            {
                iThis.PagerSource = value;
            }
        }

        private void EnsurePagerVisibility()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                if (mListViewPager != null)
                {
                    mListViewPager.Visibility = PagerVisibility;
                }
            }, CancellationToken);
        }

        protected void EnsureListViewPager()
        {
            // The handler is attached only when both the pager part and mPagerSource exist; it is
            // the handler that Dispose removes.
            if (mListViewPager != null && mPagerSource != null)
            {
                mListViewPager.PagerSource = PagerSource;
                mListViewPager.PreviewKeyDown += mListViewPager_PreviewKeyDown;
            }
        }

        private void mListViewPager_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Passo il focus alla lista quando schiaccio la freccia in alto sul totale pagine
            if (e.Key == Key.Up && SelectedItem != null)
            {
                // With virtualization the selected row may have no container yet;
                // ContainerFromItem then returns null, the focus step is skipped, and the key is
                // still marked handled.
                ListViewItem item = (ListViewItem)this.ItemContainerGenerator.ContainerFromItem(SelectedItem);
                item?.Focus();
                e.Handled = true;
            }
        }

        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    // A new description is pushed to the caption element only when the text
                    // changes.
                    mDescription = value;
                    EnsureDescription();
                }
            }
        }

        private void EnsureDescription()
        {
            // This uses SafeInvoke rather than SafeBeginInvoke, and does nothing until the caption
            // element exists.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mCaptionElement != null)
                {
                    mCaptionElement.Text = Description;
                    mCaptionElement.Visibility = string.IsNullOrEmpty(Description) && IsCaptionAreaVisible ? Visibility.Collapsed : Visibility.Visible;
                }
            }, CancellationToken);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string LicenseGroup
        {
            get
            {
                return mLicenseGroup;
            }
            set
            {
                // The license check runs only after the control is initialized and only for a
                // non-empty group; before that the value is only stored.
                if (mLicenseGroup != value)
                {
                    mLicenseGroup = value;
                    if (IsInitialized && !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(mLicenseGroup))
                    {
                        WpfUtility.CheckLicenseGroup(this, mLicenseGroup);
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Items.ItemList<string> HiddenColumns { get; set; }


        /// <summary>
        /// Verifica se le colonne visibili e quelle nascoste sono uguali
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        protected bool CheckHiddenColumns(GridView view)
        {
            // After disposal the method reports no difference without reading any column lists.
            if (mDisposed)
            {
                return false;
            }
            // Returns true when the column sets differ, not when they match: the requested hidden
            // columns and those actually hidden are lowercased and compared both ways, and
            // script-hidden columns must all be among the actually hidden ones. Example:
            // HiddenColumns {"Name"} and actual {"name"} match, but script {"code"} is not in
            // actual, so the result is true. Except works on sets, so duplicates do not count.
            List<string> lowerHiddenColumns = HiddenColumns.Select(a => a.ToLower()).ToList();
            List<string> lowerActualHiddenColumns = mActualHiddenColumn.Select(a => a.ToLower()).ToList();

            var differenceQuerySet = lowerActualHiddenColumns.Except(lowerHiddenColumns);
            var differenceQueryGet = lowerHiddenColumns.Except(lowerActualHiddenColumns);
            var differenceQueryScript = mScriptHiddenColumns.Except(lowerActualHiddenColumns);

            return (differenceQuerySet.Count() > 0 || differenceQueryGet.Count() > 0 || differenceQueryScript.Count() > 0);
        }

        /// <summary>
        /// Torna true se la colonna è visibile
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        protected bool IsVisibleColumn(string columnName)
        {
            // A column is visible unless it is listed in HiddenColumns or its lowercased name is
            // in mScriptHiddenColumns. Example: "Code" with script entry "code" is hidden. When
            // HiddenColumns is null, only the script list applies.
            bool result = true;

            if (HiddenColumns != null)
            {
                result = !HiddenColumns.Contains(columnName);
            }

            if (result && mScriptHiddenColumns != null && mScriptHiddenColumns.Contains(columnName.ToLower()))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Modifica l'area nella quale vengono visualizzati i vari ToggleButton
        /// </summary>
        private void EnsureIsCaptionAreaVisible()
        {
            // Visibility of each caption part depends on IsCaptionAreaVisible: the configuration
            // button is also hidden while design mode is active, and the show-detail button also
            // needs at least one detail column. The button updates and the
            // OnEnsureIsCaptionAreaVisible hook follow, so overrides see the final state.
            if (mCaptionElement != null)
            {
                mCaptionElement.Visibility = IsCaptionAreaVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            if (mPartBtnGridConfiguration != null)
            {
                mPartBtnGridConfiguration.Visibility = (IsCaptionAreaVisible && !IsDesignModeActive) ? Visibility.Visible : Visibility.Collapsed;
            }
            if (mBtnShowDetail != null)
            {
                mBtnShowDetail.Visibility = IsCaptionAreaVisible && DetailColumns.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }

            EnsureGridActionButton();
            EnsureConfigurationButton();
            EnsureConditionFormattingButton();

            OnEnsureIsCaptionAreaVisible();
        }

        private void EnsureGridActionButton()
        {
            if (mBtnGridAction != null)
            {
                // The button is shown only with the caption area visible and a menu holding at
                // least one item.
                mBtnGridAction.Visibility = IsCaptionAreaVisible && mBtnGridAction.ContextMenu != null && mBtnGridAction.ContextMenu.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

                if (mBtnGridAction.Visibility == Visibility.Visible && mBtnGridAction.ContextMenu != null && mBtnGridAction.ContextMenu.Items.Count == 1)
                {
                    // When the menu holds exactly one item, the button's visibility is taken from
                    // IsExcelExportMenuItemVisibility.
                    mBtnGridAction.Visibility = IsExcelExportMenuItemVisibility;
                }
            }
        }

        /// <summary>
        /// Extension point called at the end of EnsureIsCaptionAreaVisible; it is empty here.
        /// </summary>
        protected virtual void OnEnsureIsCaptionAreaVisible()
        {

        }

        public bool EnableConditionFormatting
        {
            get
            {
                return mEnableConditionFormatting;
            }
            set
            {
                if (mEnableConditionFormatting != value)
                {
                    mEnableConditionFormatting = value;
                    // The formatting button is refreshed only on a real change of the flag.
                    EnsureConditionFormattingButton();
                }
            }
        }

        public bool EnabledColumnConfiguration
        {
            get
            {
                return mEnabledColumnConfiguration;
            }
            set
            {
                if (mEnabledColumnConfiguration != value)
                {
                    mEnabledColumnConfiguration = value;
                    // Only a real change re-evaluates the configuration button, which applies the
                    // caption-area and security checks itself.
                    EnsureConfigurationButton();
                }
            }
        }

        public bool EnabledFilterBar
        {
            get
            {
                return mEnabledFilterBar;
            }
            set
            {
                if (mEnabledFilterBar != value)
                {
                    mEnabledFilterBar = value;
                    // The new value is passed straight to ShowFilterEditingControls, so turning
                    // the bar off hides the editing controls as well.
                    ShowFilterEditingControls(value);
                }
            }
        }

        protected void EnsureExcelExportMenuItem()
        {
            // Export is visible only when enabled and the caption area is visible. It is enabled
            // only with a current user context, a bound ItemsSource and no ExportDeny.
            this.SetValue(IsExcelExportMenuItemVisibilityPropertyKey, (mEnableExcelExport && IsCaptionAreaVisible) ? Visibility.Visible : Visibility.Collapsed);
            if (UserContextCore.Current != null)
            {
                this.SetValue(IsExcelExportMenuItemEnabledPropertyKey, ItemsSource != null && !UserContextCore.Current.UserSecurity.ExportDeny);
            }
            else
            {
                this.SetValue(IsExcelExportMenuItemEnabledPropertyKey, false);
            }

            // This check comes after the security check so it overrides it: a DataView coming from
            // a script always disables export.
            if (ItemsSource is DataView && IsFromScript())
            {
                this.SetValue(IsExcelExportMenuItemEnabledPropertyKey, false);
            }

            // The grid action button is re-evaluated last because, with one menu item, it copies
            // the export visibility set above.
            EnsureGridActionButton();
        }

        protected void EnsureConfigurationButton()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                bool enabled = true;

                // The button needs EnabledColumnConfiguration and a visible caption area; outside
                // design mode it also needs a bound ItemsSource and a user without
                // GridPersonalizationDeny.
                enabled = (EnabledColumnConfiguration && IsCaptionAreaVisible);

                if (enabled && !WpfUtility.IsDesignMode(this))
                {
                    enabled = ItemsSource != null && !UserContextCore.Current.UserSecurity.GridPersonalizationDeny;
                }
                this.SetValue(IsColumnConfigurationEnabledPropertyKey, enabled);
            }, CancellationToken);
        }

        private void OpenColumnGridConfigurator()
        {
            try
            {
                // A user without grid personalization rights gets a message and the designer is
                // not opened.
                if (UserContextCore.Current.UserSecurity.GridPersonalizationDeny)
                {
                    this.GetBehaviour().ShowMessage(new TextItem("L'utente non abilitato alla personalizzazione"), new MessageList(new MessageItem[] { new MessageItem("Utente non abilitato") }));
                    return;
                }

                // Holding Left Ctrl skips opening the grid designer; any exception is reported
                // through the behaviour's ShowMessage instead of propagating.
                if (!Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    PrepareWindowForGridDesigner(null);
                }
            }
            catch (Exception ex)
            {
                this.GetBehaviour().ShowMessage(ex);
            }
        }

        protected double CharWidth { get; set; }

        protected double CalculateColumnWidth(AbstractDefinition definition)
        {
            // A positive PixelWidth wins; otherwise the width is CharWidth times CharNumber.
            // Example: CharWidth 7 and CharNumber 12 give 84, and a PixelWidth of 0 or less falls
            // back to that calculation.
            if (definition.PixelWidth > 0)
            {
                return Convert.ToDouble(definition.PixelWidth);
            }
            else
            {
                return Convert.ToDouble(CharWidth * definition.CharNumber);
            }
        }
    }
}
