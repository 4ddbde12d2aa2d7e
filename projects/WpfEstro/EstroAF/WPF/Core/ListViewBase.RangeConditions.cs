/*
 * Computes the minimum and maximum bounds of range-based conditional formats and applies
 * user-defined formatting conditions to the list. It also lets the user pick which list inside a
 * detail user control to customize, and schedules per-cell storyboards. Range bounds come from
 * three sources: the bound list in memory, the current page of paged data, or a server-side
 * calculation for the first page that is debounced by a timer. Results pass through callbacks that
 * re-evaluate conditions on the generated rows. Pending work lives in instance fields that each
 * path reads and clears.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ListViewBase : System.Windows.Controls.ListView, System.Windows.IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        /// <summary>
        /// Works only in design mode. It finds the grid column whose definition has the same
        /// Property, removes it from the GridView, and sets Include to false on that same
        /// definition instance in the current definitions.
        /// </summary>
        internal void RemoveColumn(AbstractDefinition definition)
        {
            if (this.IsDesignModeActive)
            {
                if (this.View is System.Windows.Controls.GridView gridView)
                {
                    var column = gridView.Columns.OfType<GridColumn>().FirstOrDefault(a => a.Definition.Property == definition.Property);
                    if (column != null)
                    {
                        gridView.Columns.Remove(column);
                        var definitionColumn = this.CurrentColumnDefinitions.FirstOrDefault(a => a == column.Definition);
                        if(definitionColumn != null)
                        {
                            definitionColumn.Include = false;
                        }
                    }
                }
            }
        }

        internal void ReplaceColumn(AbstractDefinition definition)
        {
            // Edits a clone and then assigns it as the override, so the current definitions object
            // is never changed in place.
            var newColumnDefinitions = this.CurrentColumnDefinitions.Clone() as ColumnDefinitions;
            var definitionToRemove = newColumnDefinitions.FirstOrDefault(a => a.RealBindingName == definition.RealBindingName);
            var indexOfDefinitionToRemove = newColumnDefinitions.IndexOf(definitionToRemove);
            // The definition is inserted at the index of the one it replaces, which keeps the
            // column order. When the index is -1, the definitions are left untouched.
            if (indexOfDefinitionToRemove != -1)
            {
                newColumnDefinitions.Remove(definitionToRemove);
                newColumnDefinitions.Insert(indexOfDefinitionToRemove, definition);
                this.iThis.OverrideColumnDefinitions = newColumnDefinitions;
            }
        }

        /// <summary>
        /// Finds every ListViewBase inside the detail's content. A null result ends the operation
        /// at once through the callback. With exactly one list, its designer opens directly.
        /// Otherwise the user is asked to click the list to customize, and the choice is handled by
        /// Window_PreviewMouseLeftButtonDown.
        /// </summary>
        internal void OpenDetailColumnConfigurator(System.Windows.Controls.UserControl detailUC, Action endOperationCallback)
        {
            var listSetting = WpfUtility.FindChildrenControls<ListViewBase>(detailUC.Content as DependencyObject);
            if (listSetting == null)
            {
                endOperationCallback.Invoke();
            }
            else
            {
                if (listSetting.Length == 1)
                {
                    listSetting[0].OpenDesigner(endOperationCallback);
                }
                else
                {
                    var oWindow = Window.GetWindow(this);
                    GetBehaviour().ShowMessage(new Pellarex.EstroAF.TextItem("Personalizzazione colonne"),
                        new MessageList { new Pellarex.EstroAF.MessageItem("Cliccare sulla elenco da personalizzare", -1, MessageType.Info) });
                    // The detail control and the callback are stored so the one-shot click handler
                    // can match the clicked list and end the operation later.
                    this.mDetailUCForDesigner = detailUC;
                    oWindow.PreviewMouseLeftButtonDown += Window_PreviewMouseLeftButtonDown;
                    this.mDetailColumnConfiguratorEndOperationCallback = endOperationCallback;
                }
            }
        }

        /// <summary>
        /// One-shot handler for the click that picks a list. It swallows the click and unsubscribes
        /// itself first, so it runs for exactly one click whatever the outcome.
        /// </summary>
        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            var oWindow = Window.GetWindow(this);
            oWindow.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.Window_PreviewMouseLeftButtonDown);
            var p = e.GetPosition(oWindow);
            // The nearest UserControl ancestor of the clicked element must be the stored detail
            // control itself. A list inside a nested UserControl therefore does not match.
            if (oWindow.InputHitTest(p) is DependencyObject ctrClicked)
            {
                var listSelected = WpfUtility.GetVisualParent<ListViewBase>(ctrClicked);
                if (listSelected != null)
                {
                    var parentUC = WpfUtility.GetVisualParent<System.Windows.Controls.UserControl>(ctrClicked);
                    if (parentUC == this.mDetailUCForDesigner)
                    {
                        // The field is cleared before the designer opens, so the cleanup below
                        // does not also invoke the callback. The designer receives the callback
                        // instead.
                        this.mDetailUCForDesigner = null; //per chiudere correttamente l'operazione                        
                        listSelected.OpenDesigner(this.mDetailColumnConfiguratorEndOperationCallback);
                        return;
                    }
                    else if (parentUC == this.mDetailUCForFormatConditionEditor)
                    {
                        this.mDetailUCForFormatConditionEditor = null;
                        listSelected.OpenFormatConditionEditor();
                    }
                }
            }
            // The designer field is still set when the click missed a list or hit a different
            // control. The callback is then invoked so the caller's operation still ends.
            if (this.mDetailUCForDesigner != null)
            {
                this.mDetailUCForDesigner = null; //per chiudere correttamente l'operazione
                if (this.mDetailColumnConfiguratorEndOperationCallback != null)
                {
                    this.mDetailColumnConfiguratorEndOperationCallback.Invoke();
                }
            }
            this.mDetailUCForFormatConditionEditor = null;
        }

        private void OpenDesigner(Action endOperationCallback)
        {
            this.PrepareWindowForGridDesigner(endOperationCallback);
        }

        /// <summary>
        /// Returns Size.Empty until the main scroll viewer exists, so callers must check IsEmpty
        /// before using the dimensions.
        /// </summary>
        internal System.Windows.Size GetViewportSize()
        {
            if (this.mMainScrollViewer != null)
            {
                return new System.Windows.Size(this.mMainScrollViewer.ViewportWidth, this.mMainScrollViewer.ViewportHeight);
            }
            return System.Windows.Size.Empty;
        }

        internal ListViewBase GetDesignerSource()
        {
            // The designer adorner is attached to the list being designed. Its adorned element is
            // cast back to get the source list.
            return (ListViewBase)this.mDesignerInfo.Adorner.AdornedElement;
        }

        /// <summary>
        /// Replaces the override format conditions and re-applies formatting. Passing null or an
        /// empty list while an override exists clears the override and falls back to
        /// FormatConditions.
        /// </summary>
        void IListBinding.SetOverrideFormatConditions(List<UserFormatCondition> userConditions)
        {
            if (this.mOverrideFormatConditions != null && (userConditions == null || userConditions.Count == 0))
            {
                if (userConditions != null)
                {
                    // Any new range condition that matches a previous override range by Property
                    // takes over its bounds and BoundKnown flag, so known bounds are not
                    // recalculated.
                    var ranges = this.mOverrideFormatConditions.OfType<RangeCondition>();
                    foreach (var newRangeCond in userConditions.OfType<RangeCondition>())
                    {
                        var previousRangeCond = ranges.FirstOrDefault(a => a.Property == newRangeCond.Property);
                        if (previousRangeCond != null)
                        {
                            newRangeCond.MinValue = previousRangeCond.MinValue;
                            newRangeCond.MaxValue = previousRangeCond.MaxValue;
                            newRangeCond.BoundKnown = previousRangeCond.BoundKnown;
                        }
                    }
                }
                // Once cleared, the override is null, so the block below is skipped and items are
                // re-checked only once, here.
                this.mOverrideFormatConditions = null;
                CheckConditionOnItems(true, 0);
            }
            else
            {
                this.mOverrideFormatConditions = ConverToEvaluateCondition(userConditions);
            }
            if(this.mOverrideFormatConditions != null)
            {
                var ranges = this.mOverrideFormatConditions.OfType<RangeCondition>().ToList();
                // Range conditions need their bounds before rows can be formatted. Item checking
                // therefore runs in the bounds callback, possibly after a timer and an
                // asynchronous calculation.
                if (ranges.Count > 0)
                {
                    this.CheckRangeConditionOnListView(ranges, new Action<List<AbstractEvaluateCondition>>((List<AbstractEvaluateCondition> l) =>
                    {
                        CheckConditionOnItems(true, 0);
                    }));
                }
                else
                {
                    CheckConditionOnItems(true, 0);
                }
            }
        }

        /// <summary>
        /// Fires after the debounce interval. It stops the timer so it does not repeat, then moves
        /// the bounds calculation to the dispatcher, honoring the cancellation token.
        /// </summary>
        private void CalcRangeConditionMinMaxTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mCalcRangeConditionMinMaxTimer.Stop();
            this.Dispatcher.SafeInvoke(() =>
            {
                this.CheckRangeConditionOnPagerSource();
            }, this.CancellationToken);
        }

        /// <summary>
        /// Chooses how to compute bounds. Without a PagerSource it uses the in-memory binding list.
        /// On page 1 of paged data, when no condition has known bounds, it defers to the
        /// server-side calculation. In every other case it uses the rows of the current page. It
        /// does nothing for an empty list, before data binding is initialized, or after
        /// cancellation.
        /// </summary>
        private void CheckRangeConditionOnListView(List<RangeCondition> rangeConditions, Action<List<AbstractEvaluateCondition>> callback)
        {
            if (rangeConditions.Count > 0 && this.iThis.IsDataBindingInitialized)
            {
                if (!this.CancellationToken.IsCancellationRequested)
                {
                    if (this.PagerSource == null)
                    {
                        CheckRangeConditionOnBindingList(rangeConditions, callback);
                    }
                    else
                    {
                        if (this.PagerSource.PagedData != null && this.PagerSource.PagedData.Page == 1)
                        {
                            var haveBoundsKnow = rangeConditions.Count(a => a.BoundKnown);
                            // Example: on page 1, two ranges with BoundKnown false give a count of
                            // 0, so the timer path is taken. If either one is known, the current
                            // page's rows are used instead.
                            if (haveBoundsKnow == 0)
                            {
                                // The timer is stopped and restarted with the latest conditions
                                // and callback. Repeated calls within the interval overwrite the
                                // pending work, so only the last one is calculated.
                                mCalcRangeConditionMinMaxTimer.Stop();
                                this.mRangeConditionsToCheck = rangeConditions;
                                this.mRangeConditionsToCheckCallback = callback;
                                mCalcRangeConditionMinMaxTimer.Start();
                                return;
                            }
                            else
                            {
                                CheckRangeConditionOnPagedData(rangeConditions, callback);
                            }
                        }
                        else
                        {
                            CheckRangeConditionOnPagedData(rangeConditions, callback);
                        }
                    }
                }
            }
        }

        private void CheckRangeConditionOnBindingList(List<RangeCondition> rangeConditions, Action<List<AbstractEvaluateCondition>> callback)
        {
            var t = this.GetBindingList();
            if (t != null)
            {
                Type rowType = null;
                // A DataView enumerates DataRowView items, so that row type is used. For any other
                // list, TypeHelper.GetRowType resolves the row type.
                if (t is DataView view)
                {
                    rowType = typeof(DataRowView);
                }
                else
                {
                    rowType = TypeHelper.GetRowType(t);
                }
                // Bounds are reset first, so the result reflects only the current list and not
                // values widened by earlier data.
                rangeConditions.ForEach(a =>
                {
                    a.MinValue = null;
                    a.MaxValue = null;
                });
                var conditionsToEvaluate = ExtractRangeConditionToEvaluate(rangeConditions, t.Cast<object>(), rowType);
                callback(conditionsToEvaluate);
            }
        }

        /// <summary>
        /// Takes the pending conditions and callback and clears the fields, so a later timer tick
        /// cannot process them twice. It returns early if either is missing or cancellation was
        /// requested.
        /// </summary>
        private void CheckRangeConditionOnPagerSource()
        {
            var rangeConditions = this.mRangeConditionsToCheck;
            var callback = this.mRangeConditionsToCheckCallback;
            this.mRangeConditionsToCheck = null;
            this.mRangeConditionsToCheckCallback = null;
            if (rangeConditions == null || callback == null || this.CancellationToken.IsCancellationRequested)
                return;

            var fieldsName = rangeConditions.Select(a => a.Property).ToList();
            if (fieldsName.Count > 0)
            {
                // The bounds query uses the pager's base filters, cloned so the source is not
                // altered, merged with the filters of the current paged data. The bounds therefore
                // cover the whole filtered result set and not just one page.
                DataParameters filters = new DataParameters();
                if (this.PagerSource.Filters != null)
                {
                    filters = this.PagerSource.Filters.Clone() as DataParameters;
                }
                if (this.PagerSource.PagedData != null && this.PagerSource.PagedData.Filters != null)
                {
                    filters.Merge(this.PagerSource.PagedData.Filters);
                }
                this.GetBehaviour().CalculateRangeConditionBounds(this.PagerSource.PagedData, fieldsName, filters, listOfRangeBounds =>
                 {
                     foreach (var rc in rangeConditions)
                     {
                         // Property names match case-insensitively. Setting BoundKnown stops later
                         // page-1 checks from starting the timer again. The callback receives
                         // every range condition, not only those whose bounds changed.
                         var rangeBound = listOfRangeBounds.FirstOrDefault(a => a.Property.ToLower() == rc.Property.ToLower());
                         if (rangeBound != null)
                         {
                             rc.MinValue = rangeBound.MinValue;
                             rc.MaxValue = rangeBound.MaxValue;
                             rc.BoundKnown = true;
                         }
                     }
                     callback(rangeConditions.OfType<AbstractEvaluateCondition>().ToList());
                 });
            }
            else
            {
                CheckRangeConditionOnPagedData(rangeConditions, callback);
            }
        }

        /// <summary>
        /// Page rows are not reset, so the bounds only widen as more pages are seen. Nothing
        /// happens, and the callback is not invoked, when there is no PagedData.
        /// </summary>
        private void CheckRangeConditionOnPagedData(List<RangeCondition> rangeConditions, Action<List<AbstractEvaluateCondition>> callback)
        {
            if (this.PagerSource.PagedData != null)
            {
                var list = ((IListSource)this.PagerSource.PagedData).GetList();
                List<AbstractEvaluateCondition> conditionsToEvaluate = null;

                // Only an exact DataView takes the column-indexer overload. Other lists, including
                // classes derived from DataView, use the reflection-based overload.
                if (list.GetType() == typeof(DataView))
                {
                    conditionsToEvaluate = ExtractRangeConditionToEvaluate(rangeConditions, (DataView)list);
                }
                else
                {
                    var rowType = TypeHelper.GetRowType(list);
                    conditionsToEvaluate = ExtractRangeConditionToEvaluate(rangeConditions, list.Cast<object>(), rowType);
                }
                callback(conditionsToEvaluate);
            }
        }

        /// <summary>
        /// Widens each condition's bounds with the values in the list and returns only the
        /// conditions whose bounds changed. The lookup tries a reflected property first, then the
        /// IFieldAccessor properties, and then DataRowView columns.
        /// </summary>
        private List<AbstractEvaluateCondition> ExtractRangeConditionToEvaluate(List<RangeCondition> rangeConditions, IEnumerable<object> list, Type rowType)
        {
            var conditionsToEvaluate = new List<AbstractEvaluateCondition>();
            foreach (var rangeCondition in rangeConditions)
            {
                // Bounds are compared as strings. Convert.ToString turns null into an empty
                // string. Example: a previous min of null ("") becoming 5 ("5") counts as a
                // change.
                var prevMinValue = Convert.ToString(rangeCondition.MinValue);
                var prevMaxValue = Convert.ToString(rangeCondition.MaxValue);
                PropertyInfo propInfo = ReflectionHelper.GetProperty(rowType, rangeCondition.Property);
                if (propInfo != null)
                {
                    // Min and Max over object values rely on the default comparer, so the values
                    // must be mutually comparable. An empty list yields null.
                    var min = list.Min(a => propInfo.GetValue(a, null));
                    var max = list.Max(a => propInfo.GetValue(a, null));
                    rangeCondition.SetMinValueIfSmaller(min);
                    rangeCondition.SetMaxValueIfGrater(max);
                }
                else
                {
                    // Both checks run independently, so a row type that is both an IFieldAccessor
                    // and a DataRowView is measured twice. Widening keeps the result consistent.
                    if (typeof(IFieldAccessor).IsAssignableFrom(rowType))
                    {
                        var min = list.Min(a => ((IFieldAccessor)a).Properties[rangeCondition.Property]);
                        var max = list.Max(a => ((IFieldAccessor)a).Properties[rangeCondition.Property]);
                        rangeCondition.SetMinValueIfSmaller(min);
                        rangeCondition.SetMaxValueIfGrater(max);
                    }
                    if (typeof(DataRowView).IsAssignableFrom(rowType))
                    {
                        var min = list.OfType<DataRowView>().Min(a => a[rangeCondition.Property]);
                        var max = list.OfType<DataRowView>().Max(a => a[rangeCondition.Property]);
                        rangeCondition.SetMinValueIfSmaller(min);
                        rangeCondition.SetMaxValueIfGrater(max);
                    }
                }
                var newMinValue = Convert.ToString(rangeCondition.MinValue);
                var newMaxValue = Convert.ToString(rangeCondition.MaxValue);
                if (prevMinValue != newMinValue || prevMaxValue != newMaxValue)
                {
                    conditionsToEvaluate.Add(rangeCondition);
                }
            }
            return conditionsToEvaluate;

        }

        /// <summary>
        /// Same change detection as the other overload, but reads each value through the
        /// DataRowView column indexer by the condition's Property name.
        /// </summary>
        private List<AbstractEvaluateCondition> ExtractRangeConditionToEvaluate(List<RangeCondition> rangeConditions, DataView dataView)
        {
            var conditionsToEvaluate = new List<AbstractEvaluateCondition>();
            var rows = dataView.OfType<DataRowView>();
            foreach (var rangeCondition in rangeConditions)
            {
                var prevMinValue = Convert.ToString(rangeCondition.MinValue);
                var prevMaxValue = Convert.ToString(rangeCondition.MaxValue);
                var min = rows.Min(a => a[rangeCondition.Property]);
                var max = rows.Max(a => a[rangeCondition.Property]);
                rangeCondition.SetMinValueIfSmaller(min);
                rangeCondition.SetMaxValueIfGrater(max);
                var newMinValue = Convert.ToString(rangeCondition.MinValue);
                var newMaxValue = Convert.ToString(rangeCondition.MaxValue);
                if (prevMinValue != newMinValue || prevMaxValue != newMaxValue)
                {
                    conditionsToEvaluate.Add(rangeCondition);
                }
            }
            return conditionsToEvaluate;

        }

        /// <summary>
        /// Maps user conditions to evaluable conditions. GraphicFormat becomes an unconditional
        /// TrueCondition. The two WithCondition types become EvaluateCondition with Value,
        /// OtherValue and Operator. GraphicRange becomes a RangeCondition. Other types are skipped.
        /// Returns null for null or empty input, which the caller treats as no override.
        /// </summary>
        private List<AbstractEvaluateCondition> ConverToEvaluateCondition(List<UserFormatCondition> userConditions)
        {
            if (userConditions != null && userConditions.Count > 0)
            {
                var fontConvert = new System.Windows.FontWeightConverter();

                List<AbstractEvaluateCondition> conditionSetter = new List<AbstractEvaluateCondition>();
                foreach (var condition in userConditions)
                {
                    switch (condition.ConditionType)
                    {
                        case FormatConditionType.GraphicFormat:
                            var trueCondition = new TrueCondition() { Property = condition.Property };
                            var trueAction = new FormatAction();
                            if (!string.IsNullOrEmpty(condition.FontWeight))
                            {
                                // The FontWeightConverter parses names such as "Bold". An empty
                                // string leaves the action's font weight unset.
                                trueAction.FontWeight = (System.Windows.FontWeight)fontConvert.ConvertFromString(condition.FontWeight);
                            }
                            // NotDefined means the color is not overridden.
                            if (condition.ForegroundColor != FormatColorsEnum.NotDefined)
                            {
                                trueAction.Foreground = condition.ForegroundColor;
                            }
                            if (condition.BackgroundColor != FormatColorsEnum.NotDefined)
                            {
                                trueAction.Background = condition.BackgroundColor;
                            }
                            trueCondition.Actions.Add(trueAction);
                            conditionSetter.Add(trueCondition);
                            break;
                        case FormatConditionType.GraphicFormatWithCondition:
                            var conditionSetter1 = new EvaluateCondition() { Property = condition.Property, Value = condition.Value, Value1 = condition.OtherValue, Operator = condition.Operator };
                            var action = new FormatAction();
                            action.Property = condition.TargetProperty;
                            action.WholeRow = condition.WholeRow;
                            if (!string.IsNullOrEmpty(condition.FontWeight))
                            {
                                action.FontWeight = (FontWeight)fontConvert.ConvertFromString(condition.FontWeight);
                            }
                            if (condition.ForegroundColor != FormatColorsEnum.NotDefined)
                            {
                                action.Foreground = condition.ForegroundColor;
                            }
                            if (condition.BackgroundColor != FormatColorsEnum.NotDefined)
                            {
                                action.Background = condition.BackgroundColor;
                            }

                            conditionSetter1.Actions.Add(action);
                            conditionSetter.Add(conditionSetter1);
                            break;
                        case FormatConditionType.DecimalFormatWithCondition:
                            var conditionSetter2 = new EvaluateCondition() { Property = condition.Property, Value = condition.Value, Value1 = condition.OtherValue, Operator = condition.Operator };
                            var actionDisplay = new FormatInfoAction();
                            actionDisplay.Property = condition.TargetProperty;
                            if (!string.IsNullOrEmpty(condition.FormatInfo))
                            {
                                actionDisplay.OverrideName = condition.FormatInfo;
                            }
                            if (!string.IsNullOrEmpty(condition.Symbol))
                            {
                                actionDisplay.OverrideSymbol = condition.Symbol;
                            }
                            // A negative NumberOfDecimal leaves the decimal count unchanged.
                            // Example: 2 sets OverrideDecimalNumber to "2".
                            if (condition.NumberOfDecimal >= 0)
                            {
                                actionDisplay.OverrideDecimalNumber = condition.NumberOfDecimal.ToString();
                            }
                            conditionSetter2.Actions.Add(actionDisplay);
                            conditionSetter.Add(conditionSetter2);
                            break;
                        case FormatConditionType.GraphicRange:
                            var conditionSetter3 = new RangeCondition() { Property = condition.Property, BarColor = condition.BarColor };
                            // Background and foreground go into two separate FormatActions and are
                            // assigned without the NotDefined check used by the other types.
                            conditionSetter3.Actions.Add(new FormatAction() { Background = condition.BackgroundColor });
                            conditionSetter3.Actions.Add(new FormatAction() { Foreground = condition.ForegroundColor });
                            conditionSetter.Add(conditionSetter3);
                            break;
                    }
                }

                return conditionSetter;
            }
            return null;
        }

        /// <summary>
        /// The override conditions, when present, take precedence over FormatConditions.
        /// </summary>
        List<AbstractEvaluateCondition> IListBinding.CurrentFormatConditions
        {
            get
            {
                var f = FormatConditions;
                if (this.mOverrideFormatConditions != null)
                {
                    f = this.mOverrideFormatConditions;
                }
                return f;
            }
        }

        private void OpenFormatConditionEditor()
        {
            this.GetBehaviour().ShowConditionalFormattingEditor(this.iThis);
        }

        protected void EnsureConditionFormattingButton()
        {
            // Runs on the dispatcher because it sets a dependency property. The button is shown
            // only when formatting is enabled, the control is not in design mode, the caption area
            // is visible, ItemsSource is set and is not an empty DataView, and the list is not
            // from a script.
            this.Dispatcher.SafeInvoke(() =>
            {
                bool showButton = true;

                showButton = EnableConditionFormatting && !this.IsDesignModeActive && IsCaptionAreaVisible;
                if (showButton)
                {
                    showButton = this.ItemsSource != null;
                    if (this.ItemsSource is DataView table)
                    {
                        if (table.Count == 0)
                            showButton = false;
                    }
                }
                if (this.IsFromScript())
                    showButton = false;
                this.SetValue(IsConditionFormattingEnabledPropertyKey, showButton);
            }, this.CancellationToken);
        }

        /// <summary>
        /// Like OpenDetailColumnConfigurator but without a completion callback. A null search
        /// result simply returns.
        /// </summary>
        internal void OpenDetailFormatConditions(System.Windows.Controls.UserControl detailUC)
        {
            var listSetting = WpfUtility.FindChildrenControls<ListViewBase>(detailUC.Content as DependencyObject);
            if (listSetting == null)
            {
                return;
            }
            if (listSetting.Length == 1)
            {
                listSetting[0].OpenFormatConditionEditor();
            }
            else
            {
                var oWindow = Window.GetWindow(this);
                GetBehaviour().ShowMessage(new Pellarex.EstroAF.TextItem("Personalizzazione formattazione condizionale"), new MessageList { new Pellarex.EstroAF.MessageItem("Cliccare sulla elenco da personalizzare", -1, MessageType.Info) });
                // The click handler opens the format editor when the clicked list belongs to this
                // detail control.
                this.mDetailUCForFormatConditionEditor = detailUC;
                oWindow.PreviewMouseLeftButtonDown += Window_PreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Recalculates the bounds of a single range condition. If its bounds changed, rows are
        /// re-verified against it. Otherwise the callback is invoked.
        /// </summary>
        internal void UpdateRangeConditionBounds(object value, RangeCondition condition, Action callback)
        {
            if (this.iThis.IsDataBindingInitialized)
            {
                if (!this.CancellationToken.IsCancellationRequested)
                {
                    this.CheckRangeConditionOnListView(new List<RangeCondition> { condition }, 
                        new Action<List<AbstractEvaluateCondition>>((List<AbstractEvaluateCondition> listOfConditionToEvaluate) =>
                    {
                        if (listOfConditionToEvaluate.Count == 1)
                            VerifyConditionOnItems(listOfConditionToEvaluate);
                        else
                            callback();
                    }));
                }
            }
        }

        /// <summary>
        /// Queues a storyboard for a cell, keeping at most one entry per cell. An existing entry is
        /// stopped if it has started and then removed. A null storyboard only cancels that entry.
        /// Stopping the timer before and restarting it after means queued storyboards begin
        /// together after a quiet interval.
        /// </summary>
        internal void Run(IBindingCell cell, Storyboard storyboard, FrameworkElement target)
        {
            mBindingCellStoryboardTimer.Stop();
            // The lock guards the pending list, which the timer handler reads on another thread.
            lock (mSyncBindingCellStoryboardToRun)
            {
                var s = this.mBindingCellStoryboardToExecute.FirstOrDefault(a => a.Cell == cell);
                if (s != null)
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        var _ = s.Started;
                        if (s.Started)
                        {
                            s.Storyboard.Completed -= RangeConditionAnimation_Completed;
                            s.Storyboard.Stop(s.UIElement);
                        }
                    }, this.CancellationToken);
                    this.mBindingCellStoryboardToExecute.Remove(s);
                }
                if (storyboard != null)
                {
                    this.mBindingCellStoryboardToExecute.Add(new BindingCellAnimation(cell, storyboard, target));
                }
            }
            mBindingCellStoryboardTimer.Start();
        }

        /// <summary>
        /// Copies the pending list under the lock and then begins each storyboard on the
        /// dispatcher, outside the lock.
        /// </summary>
        private void BindingCellStoryboardTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mBindingCellStoryboardTimer.Stop();
            List<BindingCellAnimation> animations = null;
            lock (mSyncBindingCellStoryboardToRun)
            {
                animations = this.mBindingCellStoryboardToExecute.ToList();
            }
            foreach (var item in animations)
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    item.Started = true;
                    item.Storyboard.Completed += RangeConditionAnimation_Completed;
                    // Begin is called with isControllable true, which lets Run later stop the
                    // storyboard on the same element.
                    item.Storyboard.Begin(item.UIElement, true);
                }, this.CancellationToken);
            }
        }

        /// <summary>
        /// Uses the current conditions, override or default. It recalculates range bounds and
        /// re-verifies rows only for the conditions whose bounds changed. When no range conditions
        /// exist, nothing happens.
        /// </summary>
        private void CheckRangeConditionOnUserFormatConditions()
        {
            if (iThis.IsDataBindingInitialized)
            {
                var rangeConditions = iThis.CurrentFormatConditions;
                if (rangeConditions != null)
                {
                    var ranges = rangeConditions.OfType<RangeCondition>().ToList();
                    CheckRangeConditionOnListView(ranges, listOfConditionToEvaluate =>
                    {
                        VerifyConditionOnItems(listOfConditionToEvaluate);
                    });

                }
            }
        }

        private void VerifyConditionOnItems(List<AbstractEvaluateCondition> rangeConditionToEvaluate)
        {
            // Runs only after item containers are generated. Items without a container, such as
            // virtualized rows, return null and are skipped.
            if (rangeConditionToEvaluate.Count > 0 &&
                this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < this.Items.Count; i++)
                {
                    var item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                    if (item != null)
                    {
                        // Formats are reset before the conditions are applied again, so styles
                        // from a previous evaluation do not remain.
                        ConditionHelper.ResetFormats(item);
                        VerifyColumnConditionOnRow(item, rangeConditionToEvaluate, 0);
                    }
                }
            }

        }
    }
}
