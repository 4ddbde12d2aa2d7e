/*
 * Decides which columns, row and grid actions and modal-detail setting a list control gets inside
 * a window. ApplyUserGridDefinitions starts from a clone of the control's original columns. For
 * item windows it layers template grid containers on top, merges actions and lets an init script
 * rebuild the columns. It then looks up the user's saved grid entry under a key that depends on
 * the window kind and merges it through MergeColumnDefinitions, which uses
 * PlaceColumnWithAnchorDefinition to move anchored columns. If nothing was merged, card grids may
 * instead get slave columns. The AppyUserFormatConditions methods hand a control its matching
 * format conditions, ordered by Position.
 */
#define TRACE
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core.ClassExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    public static partial class WindowUtility
    {
        /// <summary>
        /// Wird so verwendet, dass auch abgeleiteten Fenster von WindowBase verwendet werden können
        /// </summary>
        public static void ApplyUserGridDefinitions(UserGridDefinitions userGridDefinitions, IListBinding listControl, WindowBase window, MessageList bindingErrors, bool auto = false)
        {
            // Set to true only when a saved user grid entry matches; it picks between the final
            // override assignment and the slave-column fallback at the end.
            bool IsApplied = false;
            // Working set of columns. Every later branch either adds to it or replaces it, and the
            // result is written back to the control.
            ColumnDefinitions OpenedColumnsDefinition = (ColumnDefinitions)listControl.GetOriginalColumnDefinitions().Clone();
            // For any other window kind this is null, so the whole template section is skipped and
            // cardConfig stays null.
            ItemWindowBase itemWindowBase = window as ItemWindowBase;
            CardConfig cardConfig = null;

            if (itemWindowBase != null)
            {
                cardConfig = itemWindowBase.GetTemplateConfig() as CardConfig;
                UIGridContainer uiGridContainer = null;
                if (cardConfig != null)
                {
                    // Auto-bound grids are matched by AutoProperty against UIGridContainers and
                    // get their columns through SetColumnDefinitions. Other grids are matched by
                    // binding path against UIOverrideGridContainers and get
                    // OverrideColumnDefinitions instead.
                    if (auto)
                    {
                        // The match ignores case because both sides are lowercased.
                        uiGridContainer = cardConfig.Extension.UIGridContainers.FirstOrDefault(a => a.ItemsSource.ToLower() == listControl.AutoProperty.ToLower());
                        if (uiGridContainer != null)
                        {
                            // A container's own column definitions win. If it has none, columns
                            // are built from the items source's Definitions plus the container's
                            // advanced columns.
                            if (uiGridContainer.ColumnDefinitions.Count > 0)
                                OpenedColumnsDefinition = ColumnDefinitionBuilder.CreateDefinitions(uiGridContainer.ColumnDefinitions, true);
                            else
                            {
                                if (listControl is ListViewBase lvb)
                                {
                                    OpenedColumnsDefinition = ColumnDefinitionBuilder.CreateDefinitions((lvb.GetValue(ItemsControl.ItemsSourceProperty) as IListExtensions).Definitions, uiGridContainer.AdvancedColumnDefinitions, 20, cardConfig.PrimaryKeyName);
                                }
                                else
                                    OpenedColumnsDefinition = new ColumnDefinitions();
                            }
                        }
                        // This runs even when no container matched, so the control then receives
                        // the cloned original definitions.
                        listControl.SetColumnDefinitions(OpenedColumnsDefinition);
                    }
                    else
                    {
                        // The path is lowercased once, so the lambda compares it against
                        // lowercased container names.
                        string CurrentPropertyPath = GetBindingFromPropetyPath(listControl.PropertyPath).ToLower();
                        uiGridContainer = cardConfig.Extension.UIOverrideGridContainers.FirstOrDefault(a => a.ItemsSource.ToLower() == CurrentPropertyPath);
                        if (uiGridContainer != null)
                        {
                            // Advanced columns are appended after the original ones and are not
                            // merged with them.
                            var uiColumns = ColumnDefinitionBuilder.ConvertToColumnDefinition2(uiGridContainer.AdvancedColumnDefinitions);
                            foreach (AbstractDefinition item in uiColumns)
                            {
                                OpenedColumnsDefinition.Add(item);
                            }
                            listControl.OverrideColumnDefinitions = OpenedColumnsDefinition;
                        }
                    }
                }
                else
                {
                    // Without a CardConfig, the override containers are asked from the window
                    // itself. The matching then works the same way as in the card branch.
                    string CurrentPropertyPath = GetBindingFromPropetyPath(listControl.PropertyPath).ToLower();
                    uiGridContainer = itemWindowBase.GetOverrideGridsAdvancedColumns().FirstOrDefault(a => a.ItemsSource.ToLower() == CurrentPropertyPath);
                    if (uiGridContainer != null)
                    {
                        var uiColumns = ColumnDefinitionBuilder.ConvertToColumnDefinition2(uiGridContainer.AdvancedColumnDefinitions);
                        foreach (AbstractDefinition item in uiColumns)
                        {
                            OpenedColumnsDefinition.Add(item);
                        }
                        listControl.OverrideColumnDefinitions = OpenedColumnsDefinition;
                    }
                }
                // Actions are merged even when no container matched, with empty lists in that
                // case.
                if (listControl is ListViewBase listViewBase)
                {
                    if (uiGridContainer != null)
                    {
                        listViewBase.MergeRowActions(uiGridContainer.RowActionDefinitions);
                        listViewBase.MergeGridActions(uiGridContainer.GridActionDefinitions);
                    }
                    else
                    {
                        listViewBase.MergeRowActions(new List<ContextMenuInfo>());
                        listViewBase.MergeGridActions(new List<ContextMenuInfo>());
                    }
                }

                // When the init script reports true, the working set is re-read from the control's
                // current columns, so the user merge below starts from what the script produced.
                if (itemWindowBase.RecursiveScriptOnInitGrid(listControl))
                {
                    OpenedColumnsDefinition = (ColumnDefinitions)listControl.GetCurrentColumnDefinitions().Clone();
                }

            }
            // If userGridDefinitions is null, IsApplied stays false and only the slave fallback
            // can run.
            if (userGridDefinitions != null)
            {
                // This is the key for the user entry. Item windows use the control's path,
                // WindowDataList uses its current list name, and WindowDataQueryBase uses its menu
                // item name. When more than one check matches, the later assignment wins.
                string propertyPath = null;
                if (itemWindowBase != null)
                {
                    propertyPath = listControl.GetPropertyPath()?.ToLower();
                }

                WindowDataList windowDataList = window as WindowDataList;
                if (windowDataList != null)
                {
                    propertyPath = windowDataList.CurrentListName.ToLower();
                    // List windows start the merge from the control's live ColumnDefinitions, not
                    // from the working set built above.
                    OpenedColumnsDefinition = ((ListViewBase)listControl).ColumnDefinitions;
                }
                var windowDataQueryBase = window as WindowDataQueryBase;
                if (windowDataQueryBase != null)
                {
                    propertyPath = windowDataQueryBase.MenuItemConfig.Name.ToLower();
                    if (listControl is ListViewBase lb)
                    {
                        OpenedColumnsDefinition = lb.ColumnDefinitions;
                    }
                    else
                        OpenedColumnsDefinition = new ColumnDefinitions();
                }
                // If no window kind set propertyPath, the comparison is against null. A lowercased
                // string never equals null, so nothing matches.
                var x = userGridDefinitions.GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath.ToLower() == propertyPath);
                if (x != null)
                {
                    OpenedColumnsDefinition = MergeColumnDefinitions(OpenedColumnsDefinition, x);
                    if ((window is WindowDataList || window is WindowDataQueryBase) && OpenedColumnsDefinition != null)
                    {
                        // After the merge, list and query windows drop the column whose property
                        // is exactly "N°".
                        var columnDef = OpenedColumnsDefinition.FirstOrDefault(a => a.Property == "N°");
                        if (columnDef != null)
                            OpenedColumnsDefinition.Remove(columnDef);
                    }
                    // The newer format list is preferred, and V1 is used only when it is null.
                    List<UserColumnDefinitionInfo> userColumnDefInfoList = x.UserColumnDefinition ?? x.UserColumnDefinitionV1;

                    if (itemWindowBase != null)
                    {
                        OpenedColumnsDefinition = itemWindowBase.OrderNewScriptColumnInfo(listControl, userColumnDefInfoList, OpenedColumnsDefinition);
                    }
                    IsApplied = true;
                }

                // Settings are looked up on their own, whether or not a grid entry matched.
                UserGridSettings userGridSettings = userGridDefinitions.UserGridSettings.FirstOrDefault(a => a.PropertyPath.ToLower() == propertyPath);
                if (userGridSettings != null)
                {
                    listControl.OpenDetailInModalWindow = userGridSettings.OpenDetailInModalWindow;
                }


            }

            // A matched user entry replaces any override assigned earlier in the template section.
            if (IsApplied)
            {
                listControl.OverrideColumnDefinitions = OpenedColumnsDefinition;
            }
            else
            {
                // The fallback applies only to ESGrid controls in card windows that are not
                // auto-bound.
                ESGrid grid = listControl as ESGrid;
                WindowCardBase windowCardBase = itemWindowBase as WindowCardBase;
                if (grid == null || windowCardBase == null)
                    return;
                if (!string.IsNullOrEmpty(grid.AutoProperty))
                    return;

                // Example: the path "Entity.Positions" gives the slave key "Positions".
                string slaveName = listControl.PropertyPath.Replace("Entity.", "");
                if (!cardConfig.Slaves.ContainsKey(slaveName))
                    return;

                Slave slaveInfo = cardConfig.Slaves[slaveName];
                // The container is found by the slave's TableName, ignoring case.
                UIGridContainer slaveGridContainer = cardConfig.Extension.UIGridContainers.Where(a => a.ItemsSource.ToLower().Equals(slaveInfo.TableName.ToLower())).FirstOrDefault();
                if (slaveGridContainer != null)
                {
                    CustomColumnDefinitions customColumnDefinitions = new CustomColumnDefinitions() { Table = slaveGridContainer.ItemsSource, Definitions = slaveGridContainer.ColumnDefinitions };
                    ColumnDefinitions slaveColumnDefinitions = ColumnDefinitionBuilder.CreateDefinitions(customColumnDefinitions.Definitions, false);
                    if (slaveColumnDefinitions.Count() > 0)
                    {
                        // Slave columns are appended to the grid's own ColumnDefinitions
                        // collection.
                        ColumnDefinitions gridColumnDefinitions = grid.ColumnDefinitions;
                        int index = 0;
                        foreach (AbstractDefinition definition in slaveColumnDefinitions)
                        {
                            gridColumnDefinitions.Add(definition);
                            // The index check happens after each Add, so the loop stops once the
                            // sixth column is added. A slave with ten columns therefore
                            // contributes six.
                            if (index++ == 5)
                                break;
                        }
                        listControl.OverrideColumnDefinitions = gridColumnDefinitions;
                    }
                }
            }
        }


        /// <summary>
        /// Combines the control's columns with one saved user entry in either of two formats, and
        /// returns a new collection that keeps FirstFocusableProperty. The user's order wins in the
        /// newer format. In V1 the original order is kept and anchored columns are moved.
        /// </summary>
        public static ColumnDefinitions MergeColumnDefinitions(ColumnDefinitions originalColumnDefinitions, GridDefinitionInfo gridDefinitionInfo)
        {

            // A null entry returns the input unchanged, and so does an entry whose two lists are
            // both null or empty.
            if (gridDefinitionInfo == null)
                return originalColumnDefinitions;

            List<AbstractDefinition> mergedColumnDefinitions = new List<AbstractDefinition>();


            List<UserColumnDefinitionInfo> userColumnDefInfoList = gridDefinitionInfo.UserColumnDefinition;
            List<UserColumnDefinitionInfo> userColumnDefInfoListV1 = gridDefinitionInfo.UserColumnDefinitionV1;

            // Newer format: the result follows the user list, and original columns the user never
            // mentioned follow in their original order. Example: originals A, B, C with user list
            // C, A give C, A, B.
            if (userColumnDefInfoList != null && userColumnDefInfoList.Count > 0)
            {
                foreach (var cdInfo in userColumnDefInfoList)
                {
                    // Properties are matched here ignoring case.
                    var originalColumnDef = originalColumnDefinitions.FirstOrDefault(a => a.Property.ToLower() == cdInfo.Property.ToLower());

                    if (originalColumnDef == null)
                    {
                        // For a column the originals lack, a definition is built from the user
                        // info. If none can be built, the entry is skipped.
                        originalColumnDef = CreateNewColumnDefinition(cdInfo);
                        if (originalColumnDef == null)
                            continue;
                    }
                    else
                    {
                        // An integer column is rebuilt when the user typed it as a combo with an
                        // enum name or as a boolean. Otherwise the user values below are written
                        // to the result of Clone.
                        if (originalColumnDef is IntegerDefinition intDef)
                        {
                            if (cdInfo.Type == ColumnType.ComboDefinition && !String.IsNullOrEmpty(cdInfo.EnumName))
                                originalColumnDef = CreateNewColumnDefinition(cdInfo);
                            else if (cdInfo.Type == ColumnType.BooleanDefinition)
                                originalColumnDef = CreateNewColumnDefinition(cdInfo);
                            else
                                originalColumnDef = originalColumnDef.Clone() as AbstractDefinition;
                            
                        }
                        else
                            originalColumnDef = originalColumnDef.Clone() as AbstractDefinition;
                    }

                    // The user's description, widths, read-only flag and visibility overwrite the
                    // definition.
                    originalColumnDef.Description = cdInfo.Description;
                    originalColumnDef.CharNumber = cdInfo.CharNumber;
                    originalColumnDef.PixelWidth = cdInfo.PixelWidth;
                    originalColumnDef.IsReadOnly = cdInfo.IsReadOnly;
                    originalColumnDef.Include = cdInfo.IsVisible;
                    // A format name is applied only to numeric columns and only when the user gave
                    // one.
                    if (originalColumnDef is AbstractNumericDefinition numericDefinition && !string.IsNullOrEmpty(cdInfo.FormatInfoName))
                    {
                        numericDefinition.FormatInfoName = cdInfo.FormatInfoName;
                    }
                    mergedColumnDefinitions.Add(originalColumnDef);
                }

                // Columns left out of the user list are matched ignoring case and keep their
                // relative order.
                foreach (var unMergedColumnDef in originalColumnDefinitions.Where(a => !mergedColumnDefinitions.Exists(b => a.Property.ToLower() == b.Property.ToLower())))
                {
                    mergedColumnDefinitions.Add(unMergedColumnDef);
                }
            }

            else if (userColumnDefInfoListV1 != null && userColumnDefInfoListV1.Count > 0)
            {
                // V1: every original column is cloned in its original order, and user entries then
                // only change or move these or add new ones.
                foreach (var columnDef in originalColumnDefinitions)
                {
                    mergedColumnDefinitions.Add(columnDef.Clone() as AbstractDefinition);
                }
                List<UserColumnDefinitionInfo> leftColumns = userColumnDefInfoListV1.ToList();
                List<Tuple<int, UserColumnDefinitionInfo>> orphans = new List<Tuple<int, UserColumnDefinitionInfo>>();
                // Hidden entries (sort key 0) come before visible ones (1). OrderBy is stable, so
                // the user's order is kept within each group.
                foreach (var userColumn in leftColumns.OrderBy(a => a.IsVisible == true ? 1 : 0))
                {
                    // V1 matches properties case-sensitively. An entry with no matching column
                    // becomes an orphan, with priority 0 if its anchor column already exists and 1
                    // otherwise.
                    var definitionToModify = mergedColumnDefinitions.FirstOrDefault(a => a.Property == userColumn.Property);
                    if (definitionToModify != null)
                    {
                        definitionToModify.Description = userColumn.Description;
                        definitionToModify.CharNumber = userColumn.CharNumber;
                        definitionToModify.IsReadOnly = userColumn.IsReadOnly;
                        definitionToModify.Include = userColumn.IsVisible;
                        if (!String.IsNullOrEmpty(userColumn.AnchorProperty))
                        {
                            // If the anchor cannot be found, the entry is queued as an orphan with
                            // priority 1 so it is tried again later.
                            bool success = PlaceColumnWithAnchorDefinition(mergedColumnDefinitions, userColumn, definitionToModify);
                            if (!success)
                                orphans.Add(new Tuple<int, UserColumnDefinitionInfo>(1, userColumn));
                        }
                    }
                    else
                        orphans.Add(new Tuple<int, UserColumnDefinitionInfo>(mergedColumnDefinitions.Exists(a => a.Property == userColumn.AnchorProperty) ? 0 : 1, userColumn));
                }
                // Each orphan anchored on another orphan's property gets an extra copy at priority
                // plus one. Example: X anchored on orphan Y, both at 1, adds X at 2, so X is
                // placed again after Y exists. ToList fixes the set before adding, so new copies
                // are not scanned.
                orphans.Where(a => orphans.FirstOrDefault(b => b.Item2.Property == a.Item2.AnchorProperty) != null).ToList().ForEach(c => orphans.Add(new Tuple<int, UserColumnDefinitionInfo>(c.Item1 + 1, c.Item2)));

                foreach (var userColumn in orphans.OrderBy(a => a.Item1).Select(b => b.Item2))
                {
                    // On a repeat pass the column already exists, so it is not inserted again and
                    // is only repositioned.
                    var definitionToModify = mergedColumnDefinitions.FirstOrDefault(a => a.Property == userColumn.Property);
                    bool exists = definitionToModify != null;
                    if (!exists)
                    {
                        definitionToModify = CreateNewColumnDefinition(userColumn);
                        if (definitionToModify == null)
                            continue;
                    }

                    definitionToModify.Description = userColumn.Description;
                    definitionToModify.CharNumber = userColumn.CharNumber;
                    definitionToModify.IsReadOnly = userColumn.IsReadOnly;
                    // A new Before orphan is put at the front and is not anchored. Any other
                    // anchor type is appended, or left in place if it exists, and is then moved
                    // next to its anchor if that is present.
                    if (userColumn.AnchorType == AnchorType.Before)
                    {
                        if (!exists)
                            mergedColumnDefinitions.Insert(0, definitionToModify);
                    }
                    else
                    {
                        if (!exists)
                            mergedColumnDefinitions.Add(definitionToModify);
                        PlaceColumnWithAnchorDefinition(mergedColumnDefinitions, userColumn, definitionToModify);
                    }
                }
            }

            // A fresh collection is built, so the caller's input collection is not reordered by
            // this method.
            ColumnDefinitions finalColumnDefinition = new ColumnDefinitions();
            finalColumnDefinition.FirstFocusableProperty = originalColumnDefinitions.FirstFocusableProperty;
            mergedColumnDefinitions.ForEach(a => finalColumnDefinition.Add(a));

            return finalColumnDefinition;
        }


        /// <summary>
        /// Moves definitionToPlace before or after the anchor named by the user entry. It returns
        /// false and leaves the list untouched when the anchor is absent.
        /// </summary>
        private static bool PlaceColumnWithAnchorDefinition(List<AbstractDefinition> definitions, UserColumnDefinitionInfo userColumn, AbstractDefinition definitionToPlace)
        {
            var anchorDefinition = definitions.FirstOrDefault(a => a.Property == userColumn.AnchorProperty);
            if (anchorDefinition != null)
            {
                int indexOfAncor = definitions.IndexOf(anchorDefinition);

                int indexOfParentDefinition = definitions.IndexOf(definitionToPlace);

                // The placeholder holds the moving column's old slot, so the anchor's index stays
                // valid during the insert. Example: [A,B,C] with A after C becomes [P,B,C], then
                // [P,B,C,A], then [B,C,A] once P is removed.
                var placeHolder = CreateNewColumnDefinition(userColumn) ?? new TextDefinition();
                placeHolder.Description = "#PLACEHOLDER#";
                definitions[indexOfParentDefinition] = placeHolder;

                if (userColumn.AnchorType == AnchorType.After)
                {
                    // If the anchor is last, the column is appended.
                    if ((indexOfAncor + 1) < definitions.Count)
                        definitions.Insert(indexOfAncor + 1, definitionToPlace);
                    else
                        definitions.Add(definitionToPlace);
                }
                else
                {
                    // Before: the column takes the anchor's index, which pushes the anchor one
                    // place right.
                    definitions.Insert(indexOfAncor, definitionToPlace);
                }
                //Entferne den Platzhalter wenn Referenz gefunden wurde
                definitions.Remove(placeHolder);
                // If definitionToPlace is missing from the list, IndexOf returns -1 and the
                // indexer throws before this point.
                return true;
            }
            return false;
        }
        #region
        /// <summary>
        /// Uses the binding path, unless AutoProperty is set. Example: "{Binding Positions}" gives
        /// "Positions". With null conditions, nothing is set on the control.
        /// </summary>
        private static void AppyUserFormatConditions(List<UserFormatCondition> conditions, IListBinding listControl)
        {
            string CurrentPropertyPath = listControl.PropertyPath;
            if (!String.IsNullOrEmpty(listControl.AutoProperty))
            {
                CurrentPropertyPath = listControl.AutoProperty.Replace(@"{Binding ", "").Replace(@"}", "");
            }
            if (conditions != null)
            {
                AppyUserFormatConditions(conditions, listControl, CurrentPropertyPath);
            }
        }
        #endregion


        /// <summary>
        /// Takes the conditions whose path matches, ignoring case, sorts them by Position and hands
        /// them to the control. Any exception gets the control's description, the path and the auto
        /// flag attached, then is rethrown with its stack intact.
        /// </summary>
        public static void AppyUserFormatConditions(List<UserFormatCondition> conditions, IListBinding listControl, string propertyPath)
        {
            try
            {
                var uc = conditions.Where(a => a.PropertyPath.ToLower() == propertyPath.ToLower()).OrderBy(a => a.Position).ToList();

                listControl.SetOverrideFormatConditions(uc);
            }
            catch (Exception ex)
            {
                if (listControl != null)
                    ex.AddInfo("listControl.Description", listControl.Description);
                else
                    ex.AddInfo("listControl", "null");
                ex.AddInfo("propertyPath", propertyPath??"null");
                // If the control is null, this reports false instead of reading AutoProperty.
                ex.AddInfo("isAuto", listControl != null && !string.IsNullOrEmpty(listControl.AutoProperty));
                throw;
            }


        }

    }
}
