using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.WPF.Core.Designer;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
using System.Windows.Data;
using System.Reflection;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static partial class WindowUtility
    {


        #region Binding

        /// <summary>
        /// Returns the descriptor that ends up stored under autoCDName. A descriptor already set on
        /// the column definition wins. Otherwise the auto descriptor is reused when its type
        /// matches the definition's descriptor type, or a new instance of that type is created,
        /// with nonPublic true so a non-public parameterless constructor is accepted.
        /// </summary>
        public static ControlDescriptor ReconciliateControlDescriptor(UIManagerBase uiManager, string autoCDName, AbstractDefinition colDefinition)
        {
            ControlDescriptor autoCD = uiManager.AutoControlDescriptors[autoCDName];
            ControlDescriptor cd = colDefinition.ControlDescriptor;

            if (cd == null)
            {
                if (autoCD.GetType() == colDefinition.GetControlDescriptorType())
                {
                    cd = autoCD;
                }
                else
                {
                    cd = (ControlDescriptor)Activator.CreateInstance(colDefinition.GetControlDescriptorType(), true);
                }
                // The manager property name is set only on a descriptor reused or created here; a
                // descriptor supplied by the definition keeps its own.
                cd.ManagerPropertyName = autoCDName;
            }
            // When the auto descriptor was reused, cd equals autoCD and the dictionary is left as
            // it is. Otherwise script properties are copied from the auto descriptor, and the
            // entry is removed and re-added so the name now maps to cd.
            if (cd != autoCD)
            {
                cd.ReconciliateScriptPropertyWith(autoCD);
                uiManager.AutoControlDescriptors.Remove(autoCDName);
                uiManager.AutoControlDescriptors.Add(autoCDName, cd);
            }
            return cd;
        }


        /// <summary>
        /// Verifies the check-box list binding with the three-argument CreateAndVerifyBinding and
        /// then flags it as initialized through its IControlBinding side.
        /// </summary>
        private static void BindingActionRoutingForESCheckBoxList(MessageList bindingErrors, ItemWindowBase windowBase, ESCheckBoxList checklist)
        {
            CreateAndVerifyBinding(checklist, bindingErrors, windowBase);
            ((IControlBinding)checklist).IsDataBindingInitialized = true;
            return;
        }

        /// <summary>
        /// pars[5] is used as the window element for resource lookups in CheckListDescription.
        /// isAutoDTBinding tells ApplyUserGridDefinitions whether the list was bound automatically
        /// rather than by an explicit ItemsSource binding.
        /// </summary>
        private static void BindingActionRoutingForIListBinding(FrameworkElement element, object[] pars, MessageList bindingErrors, ItemWindowBase windowBase, Dictionary<string, string> toolTipList, WindowSettings windowSetting, Dictionary<string, FrameworkElement> controlList, IListBinding listControl)
        {
            // An ItemsSource binding declared on the element takes priority over AutoProperty and
            // designer sources.
            var bindingExpression = BindingOperations.GetBindingExpression(element, ItemsControl.ItemsSourceProperty);
            bool isAutoDTBinding = false;
            if (bindingExpression != null)
            {
                CreateAndVerifyBinding(listControl, bindingErrors, windowBase, bindingExpression);
                // The control is registered under its binding path; a later control with the same
                // path replaces it in controlList.
                controlList[listControl.PropertyPath] = element;
            }
            else
            {
                //CASO AutoDT
                if (!String.IsNullOrEmpty(listControl.AutoProperty))
                {
                    CreateAutoPropertyBinding(listControl, bindingErrors, windowBase);
                    isAutoDTBinding = true;
                    // With an auto property the control is registered under AutoProperty, because
                    // no binding path exists yet.
                    controlList[listControl.AutoProperty] = element;
                }
                else if ((element is IControlDesign))
                {
                    // Designer controls get their source binding created here. The ItemsSource
                    // expression is read again after this because it was null when checked above.
                    CreateSourceBinding(element, controlList, listControl, windowBase, bindingErrors);
                    isAutoDTBinding = true;
                    // Paths in the AutoDT[...] form are not verified; any other non-empty path
                    // goes through the same verification as a declared binding.
                    if (!String.IsNullOrEmpty(listControl.PropertyPath) && !listControl.PropertyPath.StartsWith("AutoDT["))
                    {
                        CreateAndVerifyBinding(listControl, bindingErrors, windowBase, BindingOperations.GetBindingExpression(element, ItemsControl.ItemsSourceProperty));
                    }
                }

            }

            // These diagnostic checks add warnings only when debug alerts are not ignored; the
            // binding work itself does not depend on them.
            if (!DebugSettings.IgnoreDebugAlert)
            {
                DependencyProperty controlDescriptorDependencyProperty = listControl.ControlDescriptorPropertyName;
                if (controlDescriptorDependencyProperty != null)
                {
                    CheckControlDescriptor(element, bindingErrors, controlDescriptorDependencyProperty);
                }

                if (listControl.Errors != null && listControl.Errors.Count > 0)
                {
                    bindingErrors.AddRange(listControl.Errors);
                }
            }

            // User grid definitions are applied before descriptors are bound to the column
            // definitions and before the column bindings are checked, so those later steps see the
            // user's columns.
            ApplyUserGridDefinitions(windowBase.GetUserGridDefinitions(), listControl, windowBase, bindingErrors, auto: isAutoDTBinding);
            BoundControlDescriptorOnColumnDefinition(listControl, bindingErrors);
            CheckBindingOnColumns(listControl, bindingErrors, toolTipList);
            // Window settings are optional; with null, user code-view keys and saved grid panel
            // states are not restored.
            if (windowSetting != null)
            {
                CheckGridEscode(listControl, windowSetting);

                CheckGridSettings(listControl, windowSetting);
            }
            CheckListDescription(listControl, bindingErrors, pars[5] as FrameworkElement);
            CheckControlDescriptorOnWidget(listControl);
            AppyUserFormatConditions(windowBase.GetUserFormatConditions(), listControl);

            //do not manage IControlDescriptor for DataQueryDynamicFilters
            var type = element.GetType();
            // The test compares exact types, so a subclass of DataQueryDynamicFilters still gets a
            // descriptor instance.
            if (type != typeof(DataQueryDynamicFilters))
            {
                // ControlDescriptorName is read by reflection from the element. The descriptor is
                // attached under PropertyPath, falling back to AutoProperty only when PropertyPath
                // is null, not when it is empty.
                var cdname = ReflectionHelper.EvaluatePropertyPath<string>(element, "ControlDescriptorName");
                SetControlDescriptorInstanceOnControl(element, listControl.PropertyPath ?? listControl.AutoProperty, cdname, listControl.ControlDescriptorPropertyName, windowBase);
            }
            // Set last, after every binding and check step has run.
            listControl.IsDataBindingInitialized = true;
        }



        /// <summary>
        /// Label controls get no data binding, only an auto control descriptor when a descriptor
        /// name is set.
        /// </summary>
        private static void CreateLabelBinding(FrameworkElement element, Dictionary<string, FrameworkElement> controlList, ILabelBinding control, ItemWindowBase windowBase)
        {

            if (!String.IsNullOrEmpty(control.ControlDescriptorName))
            {
                // The ControlType value is parsed from the element's runtime class name, so the
                // class name must match a ControlType member or Enum.Parse throws
                // ArgumentException.
                var aCD = windowBase.UIManager.AutoControlDescriptors.Add(control.ControlDescriptorName, (ControlType)Enum.Parse(typeof(ControlType), element.GetType().Name));
                element.SetValue(control.ControlDescriptorPropertyName, aCD);
            }
        }



        private static void CreateFieldBinding(FrameworkElement element, Dictionary<string, FrameworkElement> controlList, IControlBinding control, ItemWindowBase windowBase)
        {

            // Field, Slave and IsExtension are read by reflection from the element, so any control
            // type that exposes these properties can be bound this way.
            string field = element.EvaluatePropertyPath<string>("Field");
            string slave = element.EvaluatePropertyPath<string>("Slave");
            IsExtensionDesignEnum isExtension = element.EvaluatePropertyPath<IsExtensionDesignEnum>("IsExtension");

            if (!String.IsNullOrEmpty(field))
            {
                if (String.IsNullOrEmpty(slave))
                {
                    // Examples of the path built before GetPropertyPath: field "Code" gives
                    // "Entity.Code", or "Entity.Extensions[Code]" when IsExtension is Si.
                    if (isExtension == IsExtensionDesignEnum.Si)
                        control.PropertyPath = WindowUtility.GetPropertyPath(@"Entity.Extensions[" + field + "]");
                    else
                        control.PropertyPath = WindowUtility.GetPropertyPath("Entity." + field);

                    // Without a slave, the real binding name is just the field name.
                    control.RealBindingName = field;
                }
                else
                {
                    // With slave "Rows" and field "Code" the path is
                    // "Entity.Rows.Extensions[Code]" or "Entity.Rows.Code", depending on
                    // IsExtension.
                    if (isExtension == IsExtensionDesignEnum.Si)
                        control.PropertyPath = WindowUtility.GetPropertyPath("Entity." + slave + ".Extensions[" + field + "]");
                    else
                        control.PropertyPath = WindowUtility.GetPropertyPath("Entity." + slave + "." + field);

                    // With a slave, this name always has the ".Extensions[...]" form whatever
                    // IsExtension is: slave "Rows" and field "Code" give "Rows.Extensions[Code]".
                    control.RealBindingName = slave + ".Extensions[" + field + "]";
                }

                // Two-way binding on the control's data property, using the control's own update
                // trigger, converter and converter parameter.
                var bd = new Binding(control.PropertyPath);
                bd.Mode = BindingMode.TwoWay;
                bd.UpdateSourceTrigger = control.UpdateSourceTrigger;

                bd.Converter = control.Converter;
                bd.ConverterParameter = control.ConverterParameter;
                element.SetBinding(control.DataPropertyName, bd);
                // The control is registered under the resolved path so that other steps can find
                // it by property path.
                controlList[control.PropertyPath] = element;

                if (!String.IsNullOrEmpty(control.ControlDescriptorName))
                {

                    // The descriptor type comes from the element's class name, as for labels.
                    var aCD = windowBase.UIManager.AutoControlDescriptors.Add(control.ControlDescriptorName, (ControlType)Enum.Parse(typeof(ControlType), element.GetType().Name));
                    element.SetValue(control.ControlDescriptorPropertyName, aCD);


                }

                // Text length is limited by the card configuration for this field, but only when
                // the window is a card window.
                var txt = element as ESText;
                if (txt != null)
                {
                    var cardBase = windowBase as WindowCardBase;
                    if (cardBase != null)
                    {
                        txt.MaxLength = cardBase.Config.GetMaxLength(field);
                    }
                }

                // For script-defined cards the primary key field on the main entity is handled
                // specially. A counter key becomes read-only, through its descriptor when there is
                // one and otherwise by locking the control as a NumericBase. A key that is not a
                // counter becomes required.
                if (windowBase.MenuItemConfig.Type == ItemType.Card && windowBase.MenuItemConfig.IsFromScript)
                {

                    if (string.IsNullOrEmpty(slave))
                    {
                        // The window is cast directly to WindowCardBase because the menu item type
                        // is Card.
                        var config = ((WindowCardBase)(windowBase)).Config;
                        if (field == config.PrimaryKeyName)
                        {
                            if (config.IsCounter)
                            {
                                if (!String.IsNullOrEmpty(control.ControlDescriptorName))


                                {
                                    // The descriptor is read back from the element, where it was
                                    // stored a few lines above.
                                    var cd = element.GetValue(control.ControlDescriptorPropertyName) as ControlDescriptor;
                                    if (cd != null)
                                    {
                                        cd.IsReadOnly = true;
                                    }
                                    else
                                    {
                                        ((NumericBase)element).IsLocked = true;
                                    }

                                }
                                else
                                {
                                    ((NumericBase)element).IsLocked = true;
                                }
                            }
                            else
                            {
                                ((IControlBinding)element).IsRequired = true;
                            }
                        }
                    }

                }

                // For script-defined reports, the required flag on a main-entity field is copied
                // from the script field parameter whose ControlField matches the field name,
                // ignoring case.
                if (windowBase.MenuItemConfig.Type == ItemType.Report && windowBase.MenuItemConfig.IsFromScript)
                {

                    var reportWindow = windowBase as WindowScriptReport;
                    if (reportWindow != null)
                    {
                        if (string.IsNullOrEmpty(slave))
                        {
                            var reportField = reportWindow.GetScriptFieldParameters().FirstOrDefault(a => a.ControlField.ToLower() == field.ToLower());
                            if (reportField != null)
                            {
                                ((IControlBinding)element).IsRequired = reportField.IsRequired;
                            }
                        }
                    }

                }
            }
            else
            {
                // Without a field no binding is created; the control only gets an error message
                // saying that no database field or entity property was defined for it.
                control.ErrorMessage = new TextItem("Al controllo non è stato definito alcun campo a db o proprietà su entità").Text;
            }
        }

        /// <summary>
        /// Syncs the list's items descriptor with the widget under the list's property path. This
        /// happens only when the DataContext is an IUIManager, the descriptor property holds an
        /// IItemsControlDescriptor and the path is not empty.
        /// </summary>
        private static void CheckControlDescriptorOnWidget(IListBinding listControl)
        {
            var element = listControl as FrameworkElement;
            var uiManager = element.DataContext as IUIManager;
            var controlDescriptorDependencyProperty = listControl.ControlDescriptorPropertyName;
            var controlDescriptor = controlDescriptorDependencyProperty != null ? element.GetValue(controlDescriptorDependencyProperty) as IItemsControlDescriptor : null;
            if (uiManager != null && controlDescriptor != null)
            {
                if (!String.IsNullOrEmpty(listControl.PropertyPath))
                {
                    uiManager.SyncWidgetControlDescriptor(listControl.PropertyPath, controlDescriptor);
                }
            }
        }
        /// <summary>
        /// Restores the detail-panel and filter-operator-panel states from the first saved grid
        /// setting whose PropertyPath equals the list's path.
        /// </summary>
        private static void CheckGridSettings(IListBinding listControl, WindowSettings windowSettings)
        {
            if (listControl != null && windowSettings != null && windowSettings.GridSettings != null)
            {
                var setting = windowSettings.GridSettings.FirstOrDefault(a => a.PropertyPath == listControl.PropertyPath);
                if (setting != null)
                {
                    listControl.IsDetailPanelOpen = setting.IsDetailPanelOpen;
                    listControl.IsFilterOperatorPanelVisibile = setting.IsFilterOperatorPanelVisibile;
                }
            }
        }


        /// <summary>
        /// Adds a warning when the descriptor binding is in PathError, Unattached or Inactive
        /// state. The warning is skipped when the DataContext exposes a property at that path whose
        /// type is assignable to IControlDescriptor.
        /// </summary>
        private static void CheckControlDescriptor(FrameworkElement element, MessageList bindingErrors, DependencyProperty controlDescriptorDependencyProperty)
        {
            var bindingExpression = BindingOperations.GetBindingExpression(element, controlDescriptorDependencyProperty);
            if (bindingExpression != null)
            {
                var status = bindingExpression.Status;
                if (status == BindingStatus.PathError || status == BindingStatus.Unattached || status == BindingStatus.Inactive)
                {
                    //se la proprietà non è un controldescriptor può essere un jsonproperty che ha un binding speciale con un descriptor locale attaccato ai campi di popolamento
                    var dc = element.DataContext;
                    if (dc != null)
                    {
                        var pi = ReflectionHelper.GetProperty(dc.GetType(), bindingExpression.ParentBinding.Path.Path, -1);
                        if (pi != null && typeof(IControlDescriptor).IsAssignableFrom(pi.PropertyType)) return;
                    }

                    // When an element implements both binding interfaces, the IListBinding
                    // description is used because it is assigned last.
                    var description = "";
                    if (element is IControlBinding)
                    {
                        description = (element as IControlBinding).Description;
                    }
                    if (element is IListBinding)
                    {
                        description = (element as IListBinding).Description;
                    }
                    // Arguments fill the placeholders in order: the control description, the
                    // descriptor binding path, and the DataContext type name, or empty text when
                    // there is no DataContext.
                    bindingErrors.Add(new MessageItem("Controllo {0}: il control descriptor {1} non è definito come proprietà di {2}"
                                        , -1
                                        , MessageType.Warning
                                        , description
                                        , bindingExpression.ParentBinding.Path.Path
                                        , dc != null ? dc.GetType().Name : String.Empty));
                }
            }
        }

        /// <summary>
        /// Copies the user's saved key for each code view of the grid. Every CodeViewNames entry
        /// whose SlaveName equals the grid's path sets ViewNamesUserKeys[ViewName], so a later
        /// entry for the same view replaces an earlier one.
        /// </summary>
        private static void CheckGridEscode(IListBinding listControl, WindowSettings windowSettings)
        {
            var gridControl = listControl as IGridBinding;
            if (gridControl != null && windowSettings != null && windowSettings.CodeViewNames != null)
            {
                var escodeSettings = windowSettings.CodeViewNames.Where(item => item.SlaveName == gridControl.PropertyPath);
                foreach (CodeViewNameSetting viewName in escodeSettings)
                {
                    gridControl.ViewNamesUserKeys[viewName.ViewName] = viewName.Key;
                }
            }
        }

        private static void CheckListDescription(IListBinding listControl, MessageList bindingErrors, FrameworkElement window)
        {
            var element = listControl as FrameworkElement;
            var description = listControl.Description;
            var eSList = listControl as ESListView;
            if (eSList != null)
            {
                // A hosted ESListView, or one using the simple style resource (compared by
                // reference), gets the placeholder "-" so that it never triggers the
                // missing-description warning.
                description = (eSList.Hosted || (eSList.Style == window.TryFindResource(WpfResources.ESListViewSimpleStyleKey)))
                    ? "-"
                    : eSList.Description;
            }
            // Any other list without a description produces a warning that names the element.
            if (string.IsNullOrEmpty(description))
            {
                bindingErrors.Add(new MessageItem("Definire la descrizione sul controllo lista (name={0})", -1, MessageType.Warning, element.Name));
            }

        }

        /// <summary>
        /// Wraps a path in binding markup text, e.g. "Entity.Rows" becomes "{Binding Entity.Rows}".
        /// </summary>
        public static string GetBindingFromPropetyPath(string propertyPath)
        {
            return "{Binding " + propertyPath + "}";
        }

        /// <summary>
        /// Verifies a declared ItemsSource binding and prepares the list for the kind of data
        /// behind it. This covers rebuilding a binding in error, lazy detection, the status check,
        /// the complex binding kind, pager setup and grid field info, in that order; an early
        /// return skips the later steps.
        /// </summary>
        private static void CreateAndVerifyBinding(IListBinding listControl, MessageList bindingErrors, ItemWindowBase windowBase, BindingExpression bindingExpression)
        {

            var control = listControl as IGridBinding;
            var element = listControl as FrameworkElement;
            var uiManager = element.DataContext as IUIManager;

            // The binding path becomes the control's PropertyPath, which later steps use as the
            // key for the notifier, settings and controlList.
            listControl.PropertyPath = bindingExpression.ParentBinding.Path.Path;
            var config = windowBase.GetTemplateConfig() as CardConfig;

            // Two lookups are made with arguments -1 and 1: propertyInfos drives the lazy, paged
            // and row-type tests, and pi drives the 1N tests. When the first lookup returns null,
            // the method stops with only PropertyPath set.
            var propertyInfos = ReflectionHelper.GetProperty(element.DataContext.GetType(), listControl.PropertyPath, -1);
            if (propertyInfos == null) return;

            var pi = ReflectionHelper.GetProperty(element.DataContext.GetType(), listControl.PropertyPath, 1);

            if (IsBindingExpressionInError(bindingExpression))
            {
                //ho trovato un problema sulla bind che punta al dataContext, solitamente dovuto a un cambio dell tipo di binding tra template  che ha lasciato il controllo, nello stato errato
                // per aggirare il problema ricreo esplicitamente una binding con stessi parametri e lo applico a TextBox.ItemsBinding
                var binding = new Binding();
                binding.Mode = bindingExpression.ParentBinding.Mode;
                binding.Path = bindingExpression.ParentBinding.Path;
                binding.Converter = bindingExpression.ParentBinding.Converter;
                binding.ConverterParameter = bindingExpression.ParentBinding.ConverterParameter;
                binding.UpdateSourceTrigger = bindingExpression.ParentBinding.UpdateSourceTrigger;
                BindingOperations.ClearBinding(element, ItemsControl.ItemsSourceProperty);
                BindingOperations.SetBinding(element, ItemsControl.ItemsSourceProperty, binding);
                // The expression is read again so that the status check below sees the rebuilt
                // binding and not the failed one.
                bindingExpression = BindingOperations.GetBindingExpression(element, ItemsControl.ItemsSourceProperty);

            }

            //Eseguo questo accertamento per evitare perdita di tempo inutile sulle onlazy, (onlazy è sempre ok, l errore arriva dopo)
            var lazyCheck = false;

            //se non ho ancora caricato la lista, date le proprietà speciali online non c'è binding valiido, la considero lazy, decido dopo
            if (typeof(IPagedData1N).IsAssignableFrom(pi.PropertyType))
            {
                // A paged 1N property whose value is still null has not been loaded yet, so its
                // inactive binding is not yet an error.
                if (element.DataContext.EvaluatePropertyPath<IPagedData1N>(listControl.PropertyPath, 1) == null)
                    lazyCheck = true;
            }

            //Se è un model centrico ho sempre problemi di disponibilità del database, allora ammetto tempi infiniti di attesa
            if (typeof(LazyTempTable).IsAssignableFrom(propertyInfos.PropertyType) || typeof(LazyPagedData).IsAssignableFrom(propertyInfos.PropertyType))
            {
                lazyCheck = true;
            }
            // For a non-lazy list any status other than Active adds an error and stops, so no
            // pager or field info is set up.
            if (!lazyCheck && bindingExpression.Status != BindingStatus.Active)
            {
                bindingErrors.Add(new MessageItem("Controllo '{0}' binding error. Path: {1} - Status: {2}",
                    -1,
                    (string)null,
                    element.Name,
                    bindingExpression.ParentBinding.Path.Path,
                    bindingExpression.Status.ToString()));
                return;
            }

            //SERVER CENTRICO è un lazy data
            if (listControl.PropertyPath.EndsWith(".Master") || listControl.PropertyPath.EndsWith(".Slave"))
            {
                // A Master or Slave path whose property is an IObservableList1N is marked as a
                // bindable 1N list.
                if (typeof(IObservableList1N).IsAssignableFrom(pi.PropertyType))
                {
                    listControl.ComplexBindingObjectEnum = ComplexBindingObjectEnum.BindableList1N;
                }
            }

            // Paged data is not bound through ItemsSource. The binding is cleared and a pager
            // source, chosen by the notifier type for this path, supplies the rows instead.
            if (typeof(IPagedData).IsAssignableFrom(propertyInfos.PropertyType))
            {
                BindingOperations.ClearBinding(element, ItemsControl.ItemsSourceProperty);

                var proxy = windowBase.GetAbstractServiceClient();
                var notifier = uiManager.GetNotifier(listControl.PropertyPath);
                IPagerSource pagerSource = null;

                switch (notifier.Type)
                {

                    case NotifierType.PagedData:
                        pagerSource = new PagedDataPagerSource(proxy.Pager, notifier as PagedDataChangedNotifier);
                        listControl.ComplexBindingObjectEnum = ComplexBindingObjectEnum.PagedData;
                        break;

                    case NotifierType.PagedData1N:
                        pagerSource = new PagedData1NPagerSource(proxy.Pager, notifier, listControl.PropertyPath, windowBase.MenuItemConfig.Name, windowBase.UIManager, windowBase.CancellationToken);
                        listControl.ComplexBindingObjectEnum = ComplexBindingObjectEnum.PagedData1N;
                        break;

                    default:
                        // Notifier types other than PagedData and PagedData1N are not supported
                        // and throw.
                        throw new NotSupportedException();

                }
                listControl.PagerSource = pagerSource;
            }

            // Only grid controls get field info; other lists end here.
            if (control != null)
            {

                Type rowType = null;
                var name = propertyInfos.Name;
                // A slave defined in the card configuration takes its column info from the
                // configuration and skips type inspection.
                if (config != null && config.Slaves.ContainsKey(name))
                {
                    control.FieldInfoList = config.Slaves[name].FieldColumnInfo;
                    return;
                }

                if (typeof(IPagedData).IsAssignableFrom(propertyInfos.PropertyType))
                {
                    // For paged data the row type can only be read once data has loaded; until
                    // then the grid generates its field info automatically.
                    var iPagedData = element.DataContext.EvaluatePropertyPath<IPagedData>(listControl.PropertyPath);
                    if (iPagedData != null && iPagedData.Data != null)
                    {
                        rowType = iPagedData.Data.GetRowType();
                        control.FieldInfoList = GetFieldInfo(rowType);
                    }
                    else
                    {
                        control.AutoGenerateFieldInfoList = true;
                    }
                }
                else
                {
                    // Other collections take the row type from the first generic argument, e.g. a
                    // List of Row gives Row, so the property type must be generic.
                    rowType = propertyInfos.PropertyType.GetGenericArguments()[0];
                    control.FieldInfoList = GetFieldInfo(rowType);
                }
            }

        }

        /// <summary>
        /// Runs only for ESCode controls and marks them initialized before validating, so the flag
        /// is set even if validation fails. The view name comes from the descriptor bound to the
        /// control when one exists, otherwise from the static ViewName.
        /// </summary>
        private static void CheckESCode(IControlBinding control, MessageList bindingErrors, WindowSettings windowSettings)
        {
            if (control is ESCode)
            {
                var code = control as ESCode;
                control.IsDataBindingInitialized = true;

                BindingExpression bindingExpression = null;
                try
                {
                    var viewName = code.ViewName;
                    bindingExpression = BindingOperations.GetBindingExpression(code, code.ControlDescriptorPropertyName);
                    if (bindingExpression != null)
                    {
                        //se un controldescriptor prevede viewname questa, binding a viewname, prevarrà su quella statica
                        var escode = code.DataContext.EvaluatePropertyPath<CodeControlDescriptor>(bindingExpression.ParentBinding.Path.Path);
                        if (escode != null)
                        {
                            viewName = escode.ViewName;
                        }
                    }

                    // An error is added only when both the view name and AutoProperty are empty;
                    // an existing error message on the control is not overwritten.
                    if (String.IsNullOrEmpty(viewName) && string.IsNullOrEmpty(code.AutoProperty))
                    {
                        bindingErrors.Add(new MessageItem("Controllo '{0}' definizione non valida", -1, (string)null, code.Description));
                        if (String.IsNullOrEmpty(code.ErrorMessage))
                            code.ErrorMessage = string.Format("Controllo '{0}' ViewName non impostata", code.Description);
                    }

                    if (windowSettings != null && windowSettings.CodeViewNames != null)
                    {
                        // The saved user key is matched on the static ViewName, not the view name
                        // resolved from the descriptor, together with the real binding name and
                        // the control's PropertyPath.
                        var escodeSettinngs = windowSettings.CodeViewNames.FirstOrDefault(a => a.ViewName == code.ViewName && a.Property == code.RealBindingName && a.SlaveName == ((IControlBinding)code).PropertyPath);
                        if (escodeSettinngs != null)
                        {
                            code.UserRequestedKey = escodeSettinngs.Key;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Adds the view name, description and, when known, the descriptor binding path
                    // to the exception; the plain throw then rethrows it with its original stack
                    // trace.
                    ex.AddInfo("ViewName", code.ViewName);
                    ex.AddInfo("Description", code.Description);
                    if (bindingExpression != null)
                    {
                        ex.AddInfo("ControlDescriptor Binding", bindingExpression.ParentBinding.Path.Path);
                    }
                    throw;
                }
            }
        }
        #endregion
    }
}
