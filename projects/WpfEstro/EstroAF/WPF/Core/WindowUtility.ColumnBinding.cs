/*
 * Attaches control descriptors to the column definitions of list and grid controls, checks column
 * bindings against the data those controls show, and routes validation messages to the controls
 * they concern. Descriptor lookup runs through two maps held on the UI manager: one keyed by
 * "descriptor.column" and one keyed by the list's property path plus the column. Both maps are
 * updated here, so later lookups see any new entries or changed names. Column checks find the item
 * properties of a generic list, a paged source or a DataTable, and compare them with each column's
 * real binding name and type. Failures are added to a MessageList rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    public static partial class WindowUtility
    {
        /// <summary>
        /// For every column except select and action columns, settles which control descriptor name
        /// the column uses, keeps the two manager maps in step with that name, and assigns the
        /// matching descriptor instance from AutoControlDescriptors. The column's own
        /// ControlDescriptorName wins over a name stored in the maps. When the column has none, a
        /// name from the grid map is used, or one from the property-path map for lists bound under
        /// "Entity.".
        /// </summary>
        private static void SetControlDescriptorInstanceOnColumnDefiniton(IListBinding listControl, ColumnDefinitions definitions, UIManagerBase uiManager, MessageList messages)
        {
            // Stays null when there is no binding and the list has a non-AutoDT property path. The
            // patterns below then start with a bare dot, for example ".Price".
            String controlDescriptor = null;

            // A binding on ControlDescriptorProperty gives the descriptor name through its path
            // text; the bound value is not read.
            Binding itemBinding = BindingOperations.GetBinding((FrameworkElement)(object)listControl, ListViewBase.ControlDescriptorProperty);
            if (itemBinding != null)
            {
                controlDescriptor = itemBinding.Path.Path;
            }
            else if (String.IsNullOrEmpty(listControl.PropertyPath) || listControl.PropertyPath.StartsWith("AutoDT["))
            {
                // Reads the list control's own ControlDescriptorName through a property-path
                // evaluation. This only runs for unbound lists or auto data tables.
                controlDescriptor = ReflectionHelper.EvaluatePropertyPath<string>(listControl, "ControlDescriptorName", -1, false);
            }

            // Select and action columns are not bound to data, so they get no descriptor.
            foreach (AbstractDefinition definition in definitions.Where(a => a.Type != typeof(SelectDefinition) && a.Type != typeof(ActionDefinition)))
            {
                // For example, descriptor "Orders" and column "Price" give the grid-map key
                // "Orders.Price", and list path "Entity.Rows" gives the property-path key
                // "Entity.Rows.Price". Both maps compare keys without regard to case.
                var pattern = $"{controlDescriptor}.{definition.Property}";
                var columnPath = $"{listControl.PropertyPath}.{definition.Property}";
                // After the maps are updated, the column's descriptor is taken from
                // AutoControlDescriptors by its own name. If that name is missing there, the
                // exception from GetControlDescriptorFromAutoControlDescriptor stops the whole
                // loop.
                if (!String.IsNullOrEmpty(definition.ControlDescriptorName))
                {
                    // An existing grid-map entry with a different name is treated as stale and is
                    // rewritten to the column's name.
                    var item = uiManager.GridColumnToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == pattern.ToLower());
                    if (item != null)
                    {
                        if (item.ControlDescriptorName != definition.ControlDescriptorName)
                        {
                            // The old and new descriptors are reconciled only when the new name
                            // already exists as an auto descriptor.
                            if (uiManager.AutoControlDescriptors.Contains(definition.ControlDescriptorName))
                            {
                                ReconciliateControlDescriptor(uiManager, item.ControlDescriptorName, definition.ControlDescriptorName);
                            }
                            // Updating the shared item changes the entry in the manager's list, so
                            // later grids that use the same descriptor see the new name.
                            item.ControlDescriptorName = definition.ControlDescriptorName;
                        }
                        else
                        {
                            // When the grid map already agrees, only the property-path entry is
                            // brought into line.
                            var propertyPathItem = uiManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == columnPath.ToLower());
                            if (propertyPathItem != null && propertyPathItem.ControlDescriptorName != definition.ControlDescriptorName)
                            {
                                propertyPathItem.ControlDescriptorName = definition.ControlDescriptorName;
                            }
                        }
                    }
                    else
                    {
                        // A new grid-map entry records the column's name so later lookups with the
                        // same pattern find it.
                        uiManager.GridColumnToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem() { PropertyPath = pattern, ControlDescriptorName = definition.ControlDescriptorName });

                        // The property-path map is only kept for lists bound under "Entity.".
                        if (!String.IsNullOrEmpty(listControl.PropertyPath) && listControl.PropertyPath.StartsWith("Entity."))
                        {
                            var propertyPathItem = uiManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == columnPath.ToLower());
                            if (propertyPathItem != null)
                            {
                                if (propertyPathItem.ControlDescriptorName != definition.ControlDescriptorName)
                                {
                                    // Here the check is on the old name, not the new one, and this
                                    // reconcile overload takes the definition itself.
                                    if (uiManager.AutoControlDescriptors.Contains(propertyPathItem.ControlDescriptorName))
                                    {
                                        ReconciliateControlDescriptor(uiManager, propertyPathItem.ControlDescriptorName, definition);
                                    }
                                    propertyPathItem.ControlDescriptorName = definition.ControlDescriptorName;
                                }
                            }
                            else
                            {
                                uiManager.PropertyPathToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem() { PropertyPath = columnPath, ControlDescriptorName = definition.ControlDescriptorName });
                            }

                        }
                    }
                    ((ITrustedColumnDefinitionAccessor)definition).Set("ControlDescriptor", GetControlDescriptorFromAutoControlDescriptor(uiManager, definition.ControlDescriptorName));
                }
                else
                {
                    //caso in cui la colonna non ha ControlDescriptorName
                    //devopno associare quella trovata nella config se c'è

                    var item = uiManager.GridColumnToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == pattern.ToLower());
                    // Without its own name, the column takes the descriptor recorded in the grid
                    // map. This requires that name to exist in AutoControlDescriptors, or the
                    // lookup throws.
                    if (item != null)
                    {
                        // Reconciliation runs before the descriptor instance is assigned to the
                        // column.
                        if (uiManager.AutoControlDescriptors.Contains(item.ControlDescriptorName))
                        {
                            ReconciliateControlDescriptor(uiManager, item.ControlDescriptorName, definition);
                        }
                        ((ITrustedColumnDefinitionAccessor)definition).Set("ControlDescriptor", GetControlDescriptorFromAutoControlDescriptor(uiManager, item.ControlDescriptorName));

                        // Keeps the property-path map in line with the name taken from the grid
                        // map.
                        var propertyPathItem = uiManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == columnPath.ToLower());
                        if (propertyPathItem != null && propertyPathItem.ControlDescriptorName != item.ControlDescriptorName)
                        {
                            propertyPathItem.ControlDescriptorName = item.ControlDescriptorName;
                        }
                    }
                    else
                    {
                        // Used only when the grid map has no entry; the property-path map is a
                        // second source. If neither map has an entry, the column keeps whatever
                        // descriptor it already had.
                        if (!String.IsNullOrEmpty(listControl.PropertyPath) && listControl.PropertyPath.StartsWith("Entity."))
                        {
                            var propertyPathItem = uiManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == columnPath.ToLower());
                            if (propertyPathItem != null)
                            {
                                // The descriptor is assigned even when the name is not an auto
                                // descriptor, which makes the lookup throw.
                                if (uiManager.AutoControlDescriptors.Contains(propertyPathItem.ControlDescriptorName))
                                {
                                    ReconciliateControlDescriptor(uiManager, propertyPathItem.ControlDescriptorName, definition);
                                }
                                ((ITrustedColumnDefinitionAccessor)definition).Set("ControlDescriptor", GetControlDescriptorFromAutoControlDescriptor(uiManager, propertyPathItem.ControlDescriptorName));
                            }
                        }
                    }
                }

                // A plain background colour on the descriptor becomes the "Script@ColumnBackColor"
                // setting and the plain value is cleared. The column colour is then only carried
                // by the script setting.
                if (!String.IsNullOrEmpty(definition.ControlDescriptor?.BackColor))
                {
                    var backColor = definition.ControlDescriptor.BackColor;
                    // Cleared before the script value is set, so the colour does not also apply
                    // through the plain property.
                    definition.ControlDescriptor.BackColor = String.Empty;
                    ((ITrustedSetterDescriptor)definition.ControlDescriptor).Set($"Script@ColumnBackColor", backColor);
                }

                // Foreground colour follows the same move, into "Script@ColumnForeColor".
                if (!String.IsNullOrEmpty(definition.ControlDescriptor?.ForeColor))
                {
                    var foreColor = definition.ControlDescriptor.ForeColor;
                    definition.ControlDescriptor.ForeColor = String.Empty;
                    ((ITrustedSetterDescriptor)definition.ControlDescriptor).Set($"Script@ColumnForeColor", foreColor);
                }



            }
        }

        /// <summary>
        /// Looks up a descriptor by name. A missing name throws an exception whose text says the
        /// manager defines no ControlDescriptor with that name; it never returns null.
        /// </summary>
        private static ControlDescriptor GetControlDescriptorFromAutoControlDescriptor(UIManagerBase uiManager, string name)
        {
            if (uiManager.AutoControlDescriptors.Contains(name))
            {
                return uiManager.AutoControlDescriptors[name];
            }
            else
            {
                // The name is passed as the format argument of the TextItem, so it shows in the
                // message.
                throw new Exception(new TextItem("Nel manager non è definito un ControlDescriptor con nome {0}", -1, new string[] { name }).Text);
            }
        }

        /// <summary>
        /// For lists bound under "Entity.", makes the property-path entry for this column match the
        /// column's own descriptor name. It reconciles first when the new name is an auto
        /// descriptor. No entry is created when none exists.
        /// </summary>
        private static void SearchAutoControlDescriptorOnPropertyPathMap(IListBinding listControl,UIManagerBase uiManager, AbstractDefinition definition)
        {
            if (!String.IsNullOrEmpty(listControl.PropertyPath) && listControl.PropertyPath.StartsWith("Entity."))
            {
                var columnPath = $"{listControl.PropertyPath}.{definition.Property}";
                var propertyPathItem = uiManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == columnPath.ToLower());
                if (propertyPathItem != null && propertyPathItem.ControlDescriptorName != definition.ControlDescriptorName)
                {
                    // The old name from the map and the new name from the column go to the
                    // name-based reconcile overload.
                    if (uiManager.AutoControlDescriptors.Contains(definition.ControlDescriptorName))
                    {
                        ReconciliateControlDescriptor(uiManager, propertyPathItem.ControlDescriptorName, definition.ControlDescriptorName);
                    }
                    propertyPathItem.ControlDescriptorName = definition.ControlDescriptorName;
                }
            }
        }

        /// <summary>
        /// Checks a list control's columns against the item properties of its bound data and adds
        /// one message per problem. Auto data tables, a missing DataContext and lazy data not yet
        /// loaded are skipped without a message, because there is nothing to compare yet.
        /// </summary>
        private static void CheckBindingOnColumns(IListBinding listControl, MessageList bindingErrors, Dictionary<string,string> tooltipList)
        {
            var frameElement = listControl as FrameworkElement;

            // An empty property path is only an error when AutoProperty is also empty.
            if (String.IsNullOrEmpty(listControl.PropertyPath))
            {
                if (String.IsNullOrEmpty(listControl.AutoProperty))
                {
                    bindingErrors.Add(new MessageItem("Controllo '{0}' privo di binding", -1, null, new string[] { frameElement.GetType().Name }));
                }
            }
            else
            {
                if (listControl.PropertyPath.StartsWith("AutoDT["))
                    return;

                // Before a DataContext is set the binding cannot be resolved, so the check is left
                // for a later call.
                if (frameElement.DataContext == null)
                {
                    return;
                }

                IEnumerable entityList = null;
                bool paged = false;
                // The property is resolved on the DataContext type first, so a wrong path is
                // reported before any value is read.
                var prop = ReflectionHelper.GetProperty(frameElement.DataContext, listControl.PropertyPath, -1, true);
                if (prop == null)
                {
                    bindingErrors.Add(new MessageItem("Controllo '{0}' binding su proprietà non esistente", -1, null, new string[] { frameElement.GetType().Name }));
                    return;
                }
                // Paged sources expose their rows through Data. A LazyTempTable source leaves
                // entityList null, so the DataTable branch below handles it.
                if (typeof(IPagedData).IsAssignableFrom(prop.PropertyType))
                {
                    paged = true;
                    var pagedData = ReflectionHelper.EvaluatePropertyPath<IPagedData>(frameElement.DataContext, listControl.PropertyPath, -1, true);
                    if (prop.PropertyType == typeof(LazyTempTable) || pagedData is LazyTempTable)
                    {
                        entityList = null;
                    }
                    else if (pagedData != null)
                    {
                        entityList = pagedData.Data;
                    }
                    // Lazy data that has not loaded has no rows or columns to compare yet.
                    var lazy = pagedData as ILazyData;
                    if (lazy != null && !lazy.Loaded)
                    {
                        return;
                    }
                }
                else
                {
                    // Non-paged properties are read as a plain sequence.
                    entityList = ReflectionHelper.EvaluatePropertyPath<IEnumerable>(frameElement.DataContext, listControl.PropertyPath, -1, true);
                }
                if (entityList != null)
                {
                    // Only IList sources are checked. A sequence that is not a list passes with no
                    // message.
                    var slaveListObjFromMaster = entityList as IList;
                    if (slaveListObjFromMaster != null)
                    {
                        var slaveDescriptors = GetItemPropertyDescriptorFromSlave(slaveListObjFromMaster);
                        // A null result means the list is not generic, so the row type, and with
                        // it the columns to compare, is unknown.
                        if (slaveDescriptors == null)
                        {
                            return;
                        }
                        List<PropertyDescriptorMini> arProperties = new List<PropertyDescriptorMini>(slaveDescriptors);

                        var dataExt = slaveListObjFromMaster as IListExtensions;
                        // Extended lists add their extra definitions as properties, so columns
                        // bound to extensions can be found by name.
                        if (dataExt != null && dataExt.IsExtended)
                        {
                            arProperties.AddRange(dataExt.Definitions.Select(a => new PropertyDescriptorMini() { Name = a.Name, Type = a.ColumnType }));
                        }

                        CheckBindingOnColumnsCore(listControl, bindingErrors, tooltipList, arProperties);
                        return;
                    }
                }
                else if (paged)
                {
                    // Reached only for paged sources without usable Data, such as a LazyTempTable.
                    // Their DataTable columns stand in for item properties.
                    var pagedData = ReflectionHelper.EvaluatePropertyPath<IPagedData>(frameElement.DataContext, listControl.PropertyPath, -1, false);
                    if (pagedData?.DataTable != null)
                    {
                        entityList = pagedData.DataTable.DefaultView;
                        var arProperties = GetItemPropertyDescriptorFromSlave(pagedData.DataTable);
                        CheckBindingOnColumnsCore(listControl, bindingErrors, tooltipList, arProperties);

                    }
                }
            }
        }

        /// <summary>
        /// Compares each current column definition with the given property list: the bound property
        /// must exist, a code column's LinkedDataValue must exist and its ViewName must be set, and
        /// the property type must be supported by the definition. Names match exactly, with case.
        /// Where a tooltip list is given, the column tooltip is also filled.
        /// </summary>
        private static void CheckBindingOnColumnsCore(IListBinding listControl, MessageList bindingErrors,Dictionary<string,string> tooltipList, IEnumerable<PropertyDescriptorMini> arProperties)
        {
            var frameElement = listControl as FrameworkElement;

            // No current definitions means there is nothing to check.
            var currents = listControl.GetCurrentColumnDefinitions();
            if (currents != null)
            {
                foreach (AbstractDefinition aCol in currents)
                {
                    var realFieldName = aCol.RealBindingName;

                    // Extension bindings hold the name inside a wrapper. Taking the text from
                    // index 11 and dropping the last character turns "Extensions[Note]" (15
                    // characters) into the 3 characters "Note".
                    if (realFieldName.StartsWith("Extensions"))
                    {
                        realFieldName = realFieldName.Substring(11, realFieldName.Length - 12);
                    }

                    if (aCol.Type != typeof(SelectDefinition) && aCol.Type != typeof(ActionDefinition))
                    {
                        // The first property whose name equals the real field name counts as the
                        // bound property.
                        var field = arProperties.FirstOrDefault(a => a.Name == realFieldName);
                        if (field == null)
                        {
                            // A missing property under a user override drops the whole override
                            // and adds a message telling the user how to remove it.
                            if (listControl.OverrideColumnDefinitions != null)
                            {
                                listControl.OverrideColumnDefinitions = null;
                                bindingErrors.Add(new MessageItem("La personalizzazione utente è stata scartata a causa di errori nella definizione delle colonne. Per eliminarla utilizzare l'apposita opzione della griglia in alto a destra", -1));

                                // The full check is run again after the override is cleared. Since
                                // the override is now null, this branch cannot come back, and the
                                // recursion ends.
                                CheckBindingOnColumns(listControl, bindingErrors, tooltipList);
                                return;
                            }
                            // Without an override, the missing property is reported and the code
                            // and type checks for this column are skipped.
                            bindingErrors.Add(new MessageItem("Controllo '{0}' binding error. Proprietà {1} non esistente, controllare definizione di colonna {2} ", -1, null, new string[] { frameElement.GetType().Name, aCol.RealBindingName, aCol.Description }));
                            continue;
                        }


                        // Code columns need a second bound property for LinkedDataValue and, with
                        // a CodeControlDescriptor, a view name.
                        var codeDef = aCol as CodeDefinition;
                        if (codeDef != null)
                        {
                            if (!String.IsNullOrEmpty(codeDef.LinkedDataValue) && arProperties.FirstOrDefault(a => a.Name == codeDef.LinkedDataValue) == null)
                            {
                                bindingErrors.Add(new MessageItem("Controllo '{0}' binding error. Proprietà {1} non esistente, controllare definizione di colonna {2} per il valore di LinkedDataValue ", -1, null, new string[] { frameElement.GetType().Name, codeDef.LinkedDataValue, aCol.Description }));
                            }

                            var cdo = codeDef.ControlDescriptor as CodeControlDescriptor;
                            if (cdo != null && String.IsNullOrEmpty(cdo.ViewName))
                            {
                                bindingErrors.Add(new MessageItem("Controllo '{0}' config error. La ViewName sul control descriptor della colonna {1} non è stata impostata", -1, null, new string[] { frameElement.GetType().Name, codeDef.Description }));
                            }
                        }

                        // A column with a type its definition does not support gets a message but
                        // is still kept.
                        if (!aCol.IsSupported(field.Type))
                        {
                            bindingErrors.Add(new MessageItem("Controllo '{0}' binding error. La definizione {3} della colonna {2} non è coerente con il tipo assegnato {1}", -1, null, new string[] { frameElement.GetType().Name, field.Type.Name, aCol.Description, aCol.Type.Name }));
                        }
                    }

                    // The tooltip key is built from the untrimmed RealBindingName, so extension
                    // columns keep their wrapper here. Select and action columns also get
                    // tooltips.
                    var compoundPropName = $"{listControl.PropertyPath}.{aCol.RealBindingName}";
                    if (!String.IsNullOrEmpty(aCol.RealBindingName) && tooltipList != null)
                    {
                        
                        // A tooltip stored under the full path is used first.
                        if (tooltipList.ContainsKey(compoundPropName))
                        {
                            aCol.Tooltip = tooltipList[compoundPropName];
                        }

                        // A key without "Entity." is checked afterwards and overwrites the first
                        // when both exist. For example, "Entity.Rows.Qty" also tries "Rows.Qty".
                        if (tooltipList.ContainsKey(compoundPropName.Replace("Entity.", "")))
                        {
                            aCol.Tooltip = tooltipList[compoundPropName.Replace("Entity.", "")];
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Builds name and type pairs from the row type of a generic list. A list that is not
        /// generic gives null, not an empty sequence. The Select is deferred, so properties are
        /// read when the result is enumerated.
        /// </summary>
        private static IEnumerable<PropertyDescriptorMini> GetItemPropertyDescriptorFromSlave(IList entityList)
        {
            IEnumerable<PropertyDescriptorMini> arProperties = null;
            if (entityList.GetType().IsGenericType)
            {
                arProperties = ReflectionHelper.GetProperties(TypeHelper.GetRowType(entityList)).Select(a => new PropertyDescriptorMini() { Name = a.Name, Type = a.PropertyType });
            }
            return arProperties;
        }

        /// <summary>
        /// Public entry point that checks a control's columns against a DataTable's columns and
        /// returns the messages. No tooltip list is passed, so tooltips stay unchanged.
        /// </summary>
        public static MessageList CheckColumnDefinitionInDataTable(IListBinding listControl, DataTable dataTable)
        {
            MessageList bindingErrors = new MessageList();

            var arProperties = GetItemPropertyDescriptorFromSlave(dataTable);
            // The DataTable overload never returns null, so the core check always receives a
            // sequence.
            CheckBindingOnColumnsCore(listControl, bindingErrors,null, arProperties);
            return bindingErrors;
        }

        /// <summary>
        /// Each DataColumn gives its name and data type. A null table gives an empty list, so every
        /// bound column is then reported as missing.
        /// </summary>
        private static List<PropertyDescriptorMini> GetItemPropertyDescriptorFromSlave(DataTable dataTable)
        {
            List<PropertyDescriptorMini> arProperties = new List<PropertyDescriptorMini>();
            if (dataTable != null)
            {
                arProperties = dataTable.Columns.OfType<DataColumn>().Select(a => new PropertyDescriptorMini() { Name = a.ColumnName, Type = a.DataType }).ToList();
            }
            return arProperties;
        }
        /// <summary>
        /// Rebinds each checkbox in a checkbox list to the list's DataContext, using the path in
        /// the item's Property, and records a message for any checkbox whose binding is missing or
        /// not active. Matching tooltips are copied from the window's tooltip list.
        /// </summary>
        private static void CreateAndVerifyBinding(ESCheckBoxList checklistControl, MessageList errorList, ItemWindowBase windowBase)
        {
            FrameworkElement frameElement = checklistControl as FrameworkElement;
            // Containers must already be generated, because the checkboxes are found inside them.
            // The check also runs only when the control asks for verification.
            if (checklistControl.Items.Count > 0 && checklistControl.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated && checklistControl.VerifyBinding)
            {
                ContentPresenter cp = null;
                ESCheckBox cb = null;
                for (int i = 0; i < checklistControl.Items.Count; i++)
                {
                    cp = checklistControl.ItemContainerGenerator.ContainerFromIndex(i) as ContentPresenter;
                    if (cp != null)
                    {
                        cb = WpfUtility.FindVisualChild<ESCheckBox>(cp);
                        if (cb != null)
                        {
                            // The old binding is cleared first, so an item without a Property ends
                            // up unbound and is reported below.
                            BindingOperations.ClearBinding(cb, cb.DataPropertyName);
                            CheckItem currentElement = (CheckItem)cb.DataContext;
                            Binding newBinding = null;
                            // RealBindingName drops "Entity." so it matches message and tooltip
                            // keys, for example "Entity.IsActive" becomes "IsActive".
                            if (!string.IsNullOrEmpty(currentElement.Property))
                            {
                                newBinding = new Binding(currentElement.Property);
                                ((IControlBinding)cb).RealBindingName = currentElement.Property.Replace("Entity.", "");
                            }

                            if (newBinding != null)
                            {
                                newBinding.Mode = BindingMode.TwoWay;
                                // The source is the list's DataContext, not the item's, because
                                // the item carries only the path.
                                newBinding.Source = frameElement.DataContext;
                                newBinding.UpdateSourceTrigger = cb.UpdateSourceTrigger;

                                BindingOperations.SetBinding(cb, cb.DataPropertyName, newBinding);
                            }

                            // The binding is checked through DataValueProperty. A null expression
                            // means no binding, and a status other than Active means the path did
                            // not resolve.
                            BindingExpression be = cb.GetBindingExpression(ESCheckBox.DataValueProperty);
                            if (be == null)
                            {
                                errorList.Add(new MessageItem("Controllo '{0}' senza binding definito", -1, null, new string[] { cb.Description }));
                                cb.ErrorMessage = string.Format("Controllo '{0}' senza binding definito", cb.Description);
                            }

                            else if (be.Status != BindingStatus.Active)
                            {
                                // The message names the checkbox by its description, or by the
                                // item text when the description is empty.
                                String dis = "";
                                if (!string.IsNullOrEmpty(cb.Description))
                                    dis = cb.Description;
                                else
                                    dis = currentElement.Text;
                                // The message is tied to the item's RealBindingName, and the same
                                // text is shown on the checkbox itself.
                                errorList.Add(new MessageItem("Controllo '{0}' binding error. Path: {1} - Status: {2}", -1, currentElement.RealBindingName, new string[] { dis, be.ParentBinding.Path.Path, be.Status.ToString() }));
                                cb.ErrorMessage = string.Format("Controllo '{0}' binding error. Path: {1} - Status: {2}", dis, be.ParentBinding.Path.Path, be.Status.ToString());
                            }

                            // Tooltip keys use the name without "Entity.", as set above.
                            if (!String.IsNullOrEmpty(cb.RealBindingName) && windowBase.TooltipList != null && windowBase.TooltipList.ContainsKey(cb.RealBindingName))
                            {
                                cb.ToolTip = windowBase.TooltipList[cb.RealBindingName];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the parent's DataContext onto each generated checkbox of a checkbox list. Other
        /// elements, and lists whose containers are not yet generated, are left unchanged.
        /// </summary>
        public static void RefreshBindingSourceOnESCheckBoxList(FrameworkElement parent, FrameworkElement element, object param)
        {
            if (element is ESCheckBoxList)
            {
                ESCheckBoxList checklistControl = (ESCheckBoxList)element;
                // Without generated containers, ContainerFromIndex has no checkboxes to reach.
                if (checklistControl.Items.Count > 0 && checklistControl.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                {
                    ContentPresenter cp = null;
                    for (int i = 0; i < checklistControl.Items.Count; i++)
                    {
                        cp = checklistControl.ItemContainerGenerator.ContainerFromIndex(i) as ContentPresenter;
                        if (cp != null)
                        {
                            ESCheckBox cb = WpfUtility.FindVisualChild<ESCheckBox>(cp);
                            if (cb != null)
                            {
                                // This overwrites the item DataContext that CreateAndVerifyBinding
                                // reads as a CheckItem.
                                cb.DataContext = parent.DataContext;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places validation messages on one element. param must be a sequence of MessageItem, and
        /// null does nothing. A bound control gets the first message for its RealBindingName, and a
        /// grid gets every message under its path; an element that is both gets both.
        /// </summary>
        public static void MessageActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            // A param that is not such a sequence makes the cast throw.
            IEnumerable<MessageItem> allMessages = (IEnumerable<MessageItem>)param;
            if (allMessages == null)
                return;

            // Checkbox lists spread the messages over their items; other bound controls take a
            // single message.
            if (element is IControlBinding)
            {
                IControlBinding ctrl = (IControlBinding)element;
                MessageItem m = null;
                if (ctrl is ESCheckBoxList)
                {
                    ((ESCheckBoxList)ctrl).SetErroMessageOnItem(allMessages);
                }
                else
                {
                    // Only messages without a LinkedSource set the error. Existing errors are not
                    // cleared when nothing matches.
                    m = allMessages.Cast<MessageItem>().Where(i => i.Property == ctrl.RealBindingName && !String.IsNullOrEmpty(ctrl.RealBindingName)).FirstOrDefault();
                    if (m != null && String.IsNullOrEmpty(m.LinkedSource))
                    {
                        ctrl.ErrorMessage = m.Text;
                    }
                }
            }


            // Grids are handled separately, so an element can take part in both steps.
            if (element is IGridBinding)
            {
                IGridBinding gridElement = element as IGridBinding;
                if (gridElement.PropertyPath != null)
                {
                    // Prefix match without regard to case: path "Entity.Rows" becomes "rows.",
                    // which matches "Rows.Qty" but not "RowsTotal".
                    var filteredMessages = allMessages.Where(m => !String.IsNullOrEmpty(m.Property) && m.Property.ToLower().StartsWith(String.Format("{0}.", gridElement.PropertyPath.Replace("Entity.", "").ToLower())));
                    // The grid is only called when at least one message matches, so an existing
                    // grid error stays when none does.
                    if (filteredMessages.Count() > 0)
                    {
                        IList<MessageItem> allMessages2 = filteredMessages.ToList();
                        gridElement.SetErrorOnControl(allMessages2);
                    }
                }
            }
        }

    }

}
