/*
 * Applies conditional formatting to the cells of ListView rows. For each format condition it reads
 * a property from the row's data item, evaluates the condition, and where it holds, sets a brush,
 * numeric format info or a range bar on the matching cells. Single cells come in through the
 * generic VerifyColumnCondition. If the enclosing list has not generated its containers yet, one
 * shared listener subscribes weakly to the generator's status; once containers exist, it resets
 * and re-verifies every realized row. VerifyConditionCore evaluates the conditions and passes the
 * actions to the Apply methods, which choose target cells by binding name.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Implements IWeakEventListener so StatusChangedEventManager can call back into the shared
    /// Instance when a list finishes generating its row containers.
    /// </summary>
    internal class ConditionHelper : IWeakEventListener
    {
        #region static メソッド

        #region static プロパティ

        /// <summary>
        /// Created on first use of Instance and reused afterwards. The same object is passed to
        /// RemoveListener and AddListener, so a registration made by one cell can be found and
        /// removed by another.
        /// </summary>
        private static ConditionHelper mInstance;
        private static ConditionHelper Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ConditionHelper();
                }
                return mInstance;
            }
        }
        #endregion

        /// <summary>
        /// セルコントロールを書式設定する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cell"></param>
        internal static void VerifyColumnCondition<T>(T cell) where T : ContentControl, IBindingCell
        {
            // In the designer there is no real data item, so formatting is skipped.
            if (WpfUtility.IsDesignMode(cell))
            {
                return;
            }
            var di = cell.DataContext as IUpdatableEntity;
            if (cell.ColumnDefinition == null)
            {
                return;
            }
            // Rows whose entity is in the Added state receive no conditional formatting.
            if (di != null && di.State == EntityState.Added)
            {
                return;
            }

            var conditions = cell.FormatConditions;

            // With no conditions there is nothing to apply, and earlier formatting on the cell is
            // left as it is.
            if (conditions != null && conditions.Count() > 0)
            {
                // The nearest ancestor ItemsControl that implements IListBinding owns the rows; a
                // cell outside such a list is not formatted.
                var items = WpfUtility.GetVisualParent<ItemsControl>(cell, a => a is IListBinding);
                if (items == null)
                {
                    return;
                }
                // Containers are not ready yet, so formatting is deferred to ReceiveWeakEvent,
                // which formats all rows at once. Removing before adding keeps one registration
                // even when many cells of the same list reach this point during generation.
                if (items.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    StatusChangedEventManager.RemoveListener(items.ItemContainerGenerator, Instance);
                    StatusChangedEventManager.AddListener(items.ItemContainerGenerator, Instance);
                    return;
                }

                var item = WpfUtility.GetVisualParent<ListViewItem>(cell);
                var presenter= WpfUtility.GetVisualParent<GridViewRowPresenter>(cell);
                // Collects the cells of type T in this cell's row; when the row has none, the cell
                // is not formatted.
                var childs = WpfUtility.FindVisualChilds<T>(presenter, (a)=>a!=null);

                if ( childs == null || childs != null && childs.Length==0)
                {
                    return;
                }

                // Only this one cell is passed as the row's cells. Whole-row actions and actions
                // aimed at another column can therefore reach only this cell, while condition
                // values still come from the whole data item.
                VerifyConditionCore(conditions, new[] { cell }, cell.DataContext);
            }
        }

        /// <summary>
        /// Receives events from the centralized event manager.
        /// </summary>
        /// <param name="managerType">The type of the WeakEventManager calling this method.</param>
        /// <param name="sender">Object that originated the event.</param>
        /// <param name="e">Event data.</param>
        /// <returns>
        /// true if the listener handled the event. It is considered an error by the WeakEventManager handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.
        /// </returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only status changes are handled; every event, recognised or not, returns true.
            if (managerType == typeof(StatusChangedEventManager))
            {
                var generator = sender as ItemContainerGenerator;
                // Intermediate generator statuses are ignored and the listener stays registered
                // until generation completes.
                if (generator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    // Unregistered first, so each deferral triggers exactly one formatting pass.
                    StatusChangedEventManager.RemoveListener(generator, Instance);
                    var columnIndex = 0;
                    // The first container is used to find the owning list and its current
                    // conditions.
                    var item = generator.ContainerFromIndex(0) as ListViewItem;

                    var listview = ItemsControl.ItemsControlFromItemContainer(item) as IListBinding;
                    if (listview != null)
                    {
                        var conditions = listview.CurrentFormatConditions;
                        if (conditions.Count > 0)
                        {
                            // Lists implementing IGridBinding hold editable Cell controls; other
                            // lists hold ReadOnlyCell controls.
                            var isCellEditable = listview is IGridBinding;

                            // Walks containers by index (the counter below) until
                            // ContainerFromIndex returns null, which ends the loop at the first
                            // index without a realized container.
                            while (item != null)
                            {
                                // Clears earlier formatting first, so a row whose condition no
                                // longer holds loses its old colours, format info and range bar.
                                ResetFormats(item);
                                if (isCellEditable)
                                {
                                    VerifyColumnCondition<Cell>(item, conditions);
                                }
                                else
                                {
                                    VerifyColumnCondition<ReadOnlyCell>(item, conditions);
                                }
                                columnIndex++;
                                item = generator.ContainerFromIndex(columnIndex) as ListViewItem;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Row-level entry point. A positive columnIndex skips that many leading cells: with five
        /// cells and columnIndex 2, only the last three are checked.
        /// </summary>
        internal static void VerifyColumnCondition<T>(ListViewItem item, List<AbstractEvaluateCondition> formatConditions, int columnIndex=0) where T : ContentControl, IBindingCell
        {

            if (item == null || formatConditions == null || formatConditions!=null && formatConditions.Count == 0)
            {
                return;
            }

            // Row cells sit under the GridViewRowPresenter inside the ListViewItem; without one
            // there is nothing to format.
            var rowpresenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
            if (rowpresenter == null)
            {
                return;
            }

            var cells = WpfUtility.FindVisualChilds<T>(rowpresenter, (a) => a != null);
            if (columnIndex>0)
            {
                cells = cells.Skip(columnIndex).ToArray();
            }


            if (cells == null || cells != null && cells.Length == 0)
            {
                return;
            }

            VerifyConditionCore(formatConditions, cells, item.DataContext);
        }

        /// <summary>
        /// For each condition, finds the named property on the data item; a condition whose
        /// property is not found is skipped. The action list is chosen by the condition's concrete
        /// type: EvaluateCondition, TrueCondition or RangeCondition. Each action then runs when
        /// Evaluate returns true. Any exception gets diagnostic entries attached and is rethrown
        /// unchanged.
        /// </summary>
        private static void VerifyConditionCore<T>(List<AbstractEvaluateCondition> formatConditions, T[] rowCells, object dataContext) where T : ContentControl, IBindingCell
        {
            PropertyDescriptor prop = null;
            DataType dataType = DataType.String;

            foreach (var condition in formatConditions)
            {
                prop = TypeHelper.GetPropertyDescriptor(dataContext, condition.Property);
                if (prop != null)
                {
                    object value = prop.GetValue(dataContext);
                    // The database column type is derived from the property's CLR type, and
                    // Evaluate uses it to compare the value.
                    dataType = DBHelper.GetDbColumnType(prop.PropertyType);
                    if (value != null)
                    {
                        if (value.GetType().IsEnum)
                        {
                            // Enum values are compared as numbers. Unboxing to int requires the
                            // enum's underlying type to be int.
                            value = (int)value;
                        }
                    }

                    List<AbstractFormatAction> actions = null;
                    {
                        var evCondition = condition as EvaluateCondition;
                        if (evCondition != null)
                        {
                            actions = evCondition.Actions;
                        }
                    }

                    {
                        var trueCondition = condition as TrueCondition;
                        if (trueCondition != null)
                        {
                            actions = trueCondition.Actions.Cast<AbstractFormatAction>().ToList();
                        }
                    }

                    {
                        var rangeCondition = condition as RangeCondition;
                        if (rangeCondition != null)
                        {
                            actions = rangeCondition.Actions.Cast<AbstractFormatAction>().ToList();
                        }
                    }

                    foreach (var action in actions)
                    {
                        try
                        {
                            // Evaluate sits inside the action loop, so it runs once per action
                            // with the same value and type.
                            var result = condition.Evaluate(value, dataType);
                            if (result == false)
                            {
                                continue;
                            }
                            {
                                var rangeCondition = condition as RangeCondition;
                                if (rangeCondition != null)
                                {
                                    // Range formatting needs both bounds. For range conditions,
                                    // FormatAction colours and the range bar are applied, and
                                    // FormatInfoAction entries are not.
                                    if (rangeCondition.MinValue != null && rangeCondition.MaxValue != null)
                                    {
                                        var formatAction = action as FormatAction;
                                        if (formatAction != null)
                                        {
                                            ApplyFormatAction(rowCells, condition.Property, formatAction);
                                        }

                                        // The bar is drawn on the cells bound to the condition's
                                        // property, using that cell's own value.
                                        ApplyRangeConditionBarColor(rowCells, condition.Property, rangeCondition);
                                    }


                                }
                                else
                                {
                                    {
                                        var formatAction = action as FormatAction;
                                        if (formatAction != null)
                                        {
                                            ApplyFormatAction(rowCells, condition.Property, formatAction);
                                        }
                                    }

                                    {
                                        var formatAction = action as FormatInfoAction;
                                        if (formatAction != null)
                                        {
                                            ApplyFormatInfoAction(rowCells, condition.Property, formatAction);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Records the property, data type, value and, for EvaluateCondition,
                            // the comparison operand and operator. The bare throw keeps the
                            // original stack trace.
                            ex.AddInfo("Property", action.Property);
                            ex.AddInfo("dataType", dataType);
                            ex.AddInfo("value", Convert.ToString(value));
                            var evCondition= condition as EvaluateCondition;
                            if (evCondition != null)
                            {
                                ex.AddInfo("value1", Convert.ToString(evCondition.Value1));
                                ex.AddInfo("Operator", evCondition.Operator);
                            }

                            throw;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Looks for cells whose binding name equals the property exactly, including case, unlike
        /// the case-insensitive matching elsewhere. Calculate turns the cell's value into the bar
        /// measure passed to ShowRangeBar. Convert.ToDecimal throws if the cell value is not
        /// numeric.
        /// </summary>
        private static void ApplyRangeConditionBarColor<T>(T[] rowCells, string property, RangeCondition rangeCondition) where T : ContentControl, IBindingCell
        {
            for (int i = 0; i < rowCells.Length; i++)
            {
                var cell = rowCells[i];
                if (cell.ColumnDefinition.RealBindingName == property)
                {
                    var value = Convert.ToDecimal(cell.Value);
                    var p = rangeCondition.Calculate(cell.Value);
                    cell.ShowRangeBar(p, rangeCondition.BarColor);
                }
            }
        }

        /// <summary>
        /// 書式の設定をリセットする
        /// </summary>
        /// <param name="item"></param>
        public static void ResetFormats(ListViewItem item)
        {
            // Clears brushes, numeric format info and range bars on every binding cell in the row,
            // whatever its column type or condition.
            if (item == null)
            {
                return;
            }
            var rowpresenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);

            if (rowpresenter == null)
            {
                return;
            }

            // Searches for ContentControl filtered by IBindingCell, so both Cell and ReadOnlyCell
            // rows are covered by one call.
            var leftcell = WpfUtility.FindVisualChilds<ContentControl>(rowpresenter, (a) => a is IBindingCell);

            if (leftcell != null && leftcell.Length != 0)
            {
                foreach (var cell in leftcell)
                {
                    ResetFormatAction(cell);
                    {
                        var bindingCell = cell as IBindingCell;
                        if (bindingCell != null)
                        {
                            bindingCell.FormatInfo = null;
                            bindingCell.RemoveRangeBar();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Targets the same cells that ApplyFormatAction would for the given action: all cells for
        /// WholeRow, cells bound to the condition's property when the action names no property,
        /// otherwise the first cell bound to the action's property.
        /// </summary>
        private static void ResetFormatAction<T>(T[] rowCells, string propertyName, FormatAction action) where T : ContentControl, IBindingCell
        {
            foreach (var cell in rowCells)
            {
                if (action.WholeRow)
                {
                    ResetFormatAction(cell);
                }
                else
                {
                    if (String.IsNullOrEmpty(action.Property))
                    {
                        if (propertyName.ToLower() == cell.ColumnDefinition.RealBindingName.ToLower())
                        {
                            ResetFormatAction(cell);
                        }
                    }
                    else
                    {

                        var item = rowCells.FirstOrDefault(a => a.ColumnDefinition.RealBindingName.ToLower() == action.Property.ToLower());
                        if (item != null)
                        {
                            ResetFormatAction(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the brush only when the cell reports that one is set.
        /// </summary>
        private static void ResetFormatAction(ContentControl cell)
        {
            {
                var item = cell as IBindingCell;
                if (item != null && item.HasFormatConditionBrush)
                {
                    item.SetFormatConditionBrush(null);
                }
            }
        }

        /// <summary>
        /// Targets cells the same way as ApplyFormatInfoAction and clears their numeric format
        /// info.
        /// </summary>
        private static void ResetFormatInfoAction<T>(T[] rowCells, string propertyName, FormatInfoAction action) where T : ContentControl, IBindingCell
        {
            foreach (var cell in rowCells)
            {
                if (String.IsNullOrEmpty(action.Property))
                {
                    if (propertyName.ToLower() == cell.ColumnDefinition.RealBindingName.ToLower())
                    {
                        ResetFormatInfoAction(cell);
                    }
                }
                else
                {
                    if (cell.ColumnDefinition.RealBindingName.ToLower() == propertyName.ToLower())
                    {
                        var item = rowCells.FirstOrDefault(a => a.ColumnDefinition.RealBindingName.ToLower() == action.Property.ToLower());
                        if (item != null)
                        {
                            ResetFormatInfoAction(item);
                        }
                    }
                }
            }
        }

        private static void ResetFormatInfoAction<T>(T cell) where T : IBindingCell
        {
            // Only numeric columns carry a FormatInfo override, so other cells are left untouched.
            if (cell.ColumnDefinition is AbstractNumericDefinition && cell.FormatInfo != null)
            {
                cell.FormatInfo = null;
            }

        }

        /// <summary>
        /// Starts from the cell's current brush and overwrites only the fields this action sets, so
        /// several matching actions build on one another. A default colour or Normal weight means
        /// "leave unchanged". Colour enum names are parsed by BrushConverter, so each member name
        /// must be a colour name it accepts, such as Red.
        /// </summary>
        private static void ApplyFormatAction<T>(T cell, FormatAction action) where T : ContentControl, IBindingCell
        {
            var converter = new BrushConverter();
            var brush = cell.GetFormatConditionBrush();

            if (action.Background != default(FormatColorsEnum))
            {
                brush.Background = (Brush)converter.ConvertFromString(action.Background.ToString());
            }
            if (action.Foreground != default(FormatColorsEnum))
            {
                brush.Foreground = (Brush)converter.ConvertFromString(action.Foreground.ToString());
            }
            if (action.FontWeight != System.Windows.FontWeights.Normal)
            {
                brush.FontWeight = action.FontWeight;
            }
            // Writing the brush back is what makes the change visible; editing the returned brush
            // alone is not relied on.
            cell.SetFormatConditionBrush(brush);
        }

        /// <summary>
        /// Chooses targets for a FormatAction. WholeRow formats every cell. An empty action
        /// Property formats the cells bound to the condition's property, ignoring case. Otherwise
        /// it formats the first cell bound to the action's property. For example, a condition on
        /// Amount with action Property Name colours the Name cell when the Amount condition holds.
        /// </summary>
        private static void ApplyFormatAction<T>(T[] rowCells, string propertyName, FormatAction action) where T : ContentControl, IBindingCell
        {

            foreach (var cell in rowCells)
            {
                if (action.WholeRow)
                {
                    ApplyFormatAction(cell, action);
                }
                else
                {
                    if (String.IsNullOrEmpty(action.Property))
                    {
                        if (propertyName.ToLower() == cell.ColumnDefinition.RealBindingName.ToLower())
                        {
                            ApplyFormatAction(cell, action);
                        }
                    }
                    else
                    {
                        var item = rowCells.FirstOrDefault(a => a.ColumnDefinition.RealBindingName.ToLower() == action.Property.ToLower());
                        if (item != null)
                        {
                            // Local Background, Foreground and FontWeight values are cleared
                            // before the cross-column action is applied.
                            item.ClearValue(Control.BackgroundProperty);
                            item.ClearValue(Control.ForegroundProperty);
                            item.ClearValue(Control.FontWeightProperty);
                            ApplyFormatAction(item, action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to numeric columns, and only when at least one override is given. The base
        /// format comes from a named entry in UserContext.Current.FormatInfoList (cloned). Without
        /// a name, it comes from the cell's existing FormatInfo (used as is). Failing that, it
        /// comes from a clone of the column's FormatInfo. The symbol and decimal count are then
        /// overwritten.
        /// </summary>
        private static void ApplyFormatInfoAction<T>(T cell, FormatInfoAction action) where T : ContentControl, IBindingCell
        {
            var b = cell.ColumnDefinition as Pellarex.EstroAF.Core.AbstractNumericDefinition;
            if (b != null)
            {
                if (!string.IsNullOrEmpty(action.OverrideName) || !string.IsNullOrEmpty(action.OverrideSymbol) || !string.IsNullOrEmpty(action.OverrideDecimalNumber))
                {
                    FormatInfo info = null;

                    if (!string.IsNullOrEmpty(action.OverrideName ))
                    {
                        info = (FormatInfo)UserContext.Current.FormatInfoList[action.OverrideName].Clone();
                    }

                    info = info ?? cell.FormatInfo ?? (FormatInfo)b.FormatInfo.Clone();

                    if (!string.IsNullOrEmpty(action.OverrideSymbol))
                    {
                        info.Symbol = action.OverrideSymbol;
                    }
                    if (!string.IsNullOrEmpty(action.OverrideDecimalNumber))
                    {
                        // OverrideDecimalNumber is text; Convert.ToInt32 throws a FormatException
                        // unless it holds an integer, such as "2".
                        info.DecimalNumber = Convert.ToInt32(action.OverrideDecimalNumber);
                    }
                    cell.FormatInfo = info;
                }
            }
        }

        /// <summary>
        /// Unlike ApplyFormatAction, there is no whole-row case. When the action names a property,
        /// the lookup runs only at the cell bound to the condition's property, so the target is
        /// formatted only if that cell is among rowCells.
        /// </summary>
        private static void ApplyFormatInfoAction<T>(T[] rowCells, string propertyName, FormatInfoAction action) where T : ContentControl, IBindingCell
        {
            foreach (var cell in rowCells)
            {
                if (String.IsNullOrEmpty(action.Property))
                {
                    if (propertyName.ToLower() == cell.ColumnDefinition.RealBindingName.ToLower())
                    {
                        ApplyFormatInfoAction(cell, action);
                    }
                }
                else
                {
                    if (cell.ColumnDefinition.RealBindingName.ToLower() == propertyName.ToLower())
                    {
                        var item = rowCells.FirstOrDefault(a => a.ColumnDefinition.RealBindingName.ToLower() == action.Property.ToLower());
                        if (item != null)
                        {

                            ApplyFormatInfoAction(item, action);
                        }
                    }
                }
            }
        }
        #endregion
    }

}
