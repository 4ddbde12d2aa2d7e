/*
 * Walks a WPF window's logical tree and wires each data-bound control to its UI manager.
 * RecursiveActionOnChildren finds elements that implement the control, grid, list or label binding
 * interfaces and hands each one to an action such as BindingActionRoutine or
 * CheckIsRequiredFields. BindingActionRoutine unpacks a positional argument array and dispatches
 * by control kind. For single-value controls it creates or repairs the WPF binding from the
 * control's AutoProperty text, checks the target field against the card entity and its
 * configuration, and records problems in a shared MessageList. Each bound control is registered in
 * the window's ControlList under its binding path, and its control descriptor is resolved through
 * the manager's path-to-descriptor map, where ReconciliateControlDescriptor swaps entries in
 * AutoControlDescriptors. CheckIsRequiredFields skips controls whose RealBindingName is still
 * empty, and that value is filled in during binding.
 */
using Pellarex.EstroAF.WPF.Core.ClassExtensions;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Builder;


namespace Pellarex.EstroAF.WPF.Core
{
    public static partial class WindowUtility
    {

        /// <summary>
        /// Uses a filter that accepts elements implementing any of the four binding interfaces.
        /// Matching elements go to the action and their own children are not visited, while other
        /// FrameworkElements are searched further. param is passed unchanged to every call of
        /// action, for example the MessageList that CheckIsRequiredFields expects.
        /// </summary>
        public static void RecursiveActionOnChildren(this FrameworkElement parent, Action<FrameworkElement, FrameworkElement, object> action,
                                                        object param = null)
        {
            bool filter(object c) {
                return c is IControlBinding || c is IGridBinding || c is IListBinding || c is ILabelBinding;
            }

            RecursiveActionOnChildren(parent, filter, action, param);
        }

        /// <summary>
        /// Same walk, for actions whose param is an argument array (BindingActionRoutine reads
        /// entity, messages, manager, settings, tooltips and window from it by position): the
        /// arguments are passed on as that array.
        /// </summary>
        public static void RecursiveActionOnChildren(this FrameworkElement parent, Action<FrameworkElement, FrameworkElement, object> action,
                                                        params object[] param)
        {
            // The cast to object makes the call resolve to the single-object overload. Without it
            // the object[] would match this params overload in its normal form, and the method
            // would call itself forever.
            RecursiveActionOnChildren(parent, action, (object)param);
        }

        /// <summary>
        /// Visits logical children depth-first in their order and calls action(parent, child,
        /// param) for each child the filter accepts. The parent passed is the child's immediate
        /// logical parent, not the element the walk started from.
        /// </summary>
        public static void RecursiveActionOnChildren(FrameworkElement parent, Predicate<object> filter, Action<FrameworkElement,
                                                        FrameworkElement, object> action, object param)
        {
            // A missing parent, filter or action ends the walk without throwing.
            if (parent == null || filter == null || action == null) {
                return;
            }

            // Logical children can include non-element content such as strings. Those implement
            // none of the binding interfaces and are not FrameworkElements, so the usual filter
            // skips them.
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                // A matching child is handed to the action and not descended into. If a matching
                // child is not a FrameworkElement, the action receives null as its element.
                if (filter(child))
                {
                    action(parent, child as FrameworkElement, param);
                }
                else if (child is FrameworkElement fwElement)
                {
                    RecursiveActionOnChildren(fwElement, filter, action, param);
                }
            }
        }


        /// <summary>
        /// Action for RecursiveActionOnChildren. param must be the MessageList being filled, or the
        /// cast throws. Controls without a RealBindingName are skipped, so binding must have run
        /// first.
        /// </summary>
        public static void CheckIsRequiredFields(FrameworkElement parent, FrameworkElement element, object param)
        {
            if (element is IControlBinding control && !string.IsNullOrEmpty(control.RealBindingName))
            {
                MessageList bindingErrors = (MessageList)param;

                // Counts messages already recorded for this property, comparing names
                // case-insensitively, so a field that already has an error does not get a second
                // required-value message. E.g. an existing message on 'code' blocks a new one for
                // RealBindingName 'Code'.
                int c = bindingErrors.Count(a => a.Property.ToLower() == control.RealBindingName.ToLower());

                // All four conditions must hold: the control is required, no message exists yet
                // for it, HasDefaultValue(element, control) returns true, and a Description is
                // available to fill the {0} placeholder of the message.
                if (control.IsRequired && c == 0 && HasDefaultValue(element, control)
                                       && !string.IsNullOrEmpty(control.Description))
                {
                    bindingErrors.Add(new MessageItem("{0} è un valore richiesto",
                                                      -1,
                                                      control.RealBindingName,
                                                      MessageType.Error,
                                                      control.Description));
                }
            }
        }

        /// <summary>
        /// Builds the two-way binding for a single-value control from its AutoProperty text. On
        /// card windows that text has the form '{Binding Entity.Extensions[Field]}' or '{Binding
        /// Entity.Slave.Extensions[Field]}'; elsewhere it has the form '{Binding Path}'. On card
        /// windows the method first extracts the bare field and slave names, applies configured
        /// overrides and checks that the field exists. A missing field records an error and returns
        /// without creating a binding. On success RealBindingName is set to the final path, and
        /// tooltip, required and primary-key lookups later use it.
        /// </summary>
        private static void CreateAutoPropertyBinding(IControlBinding control,
                                                      MessageList bindingErrors,
                                                      ItemWindowBase windowBase)
        {
            FrameworkElement element = control as FrameworkElement;
            // Without AutoProperty there is nothing to parse. The error goes both to the shared
            // list and to the control's own ErrorMessage, and no binding is created.
            if (string.IsNullOrEmpty(control.AutoProperty))
            {
                bindingErrors.Add(new MessageItem("Controllo '{0}' senza binding definito", -1, null, control.Description));
                control.ErrorMessage = string.Format("Controllo '{0}' senza binding definito", control.Description);
                return;
            }
         
            // Only card windows get field parsing, override handling and validation. Any other
            // ItemWindowBase takes the simple-binding branch at the end.
            WindowCardBase windowCardBase = windowBase as WindowCardBase;
            if (windowCardBase != null)
            {
                string realFieldName = control.AutoProperty;
                string slaveName = string.Empty;

                // Strips the markup around the path. E.g. '{Binding Entity.Extensions[Code]}'
                // becomes 'Entity.Extensions[Code]' once the spaces, '{Binding' and '}' are
                // removed.
                realFieldName = realFieldName.Replace(" ", "");
                realFieldName = realFieldName.Replace("{Binding", "");
                realFieldName = realFieldName.Replace("}", "");
             
                // Main-entity extension: 'Entity.Extensions[Code]' reduces to 'Code', and
                // slaveName stays empty.
                if (realFieldName.Contains("Entity.Extensions"))
                {
                    realFieldName = realFieldName.Replace("Entity.Extensions[", "");
                    realFieldName = realFieldName.Replace("]", "");

                }
                else
                {
                    // Slave path: 'Entity.Addr.Extensions[City]' splits into three tokens. The
                    // second-to-last token, 'Addr', becomes slaveName and is removed. The
                    // 'Entity.', 'Extensions[' and ']' pieces are then stripped, leaving 'City'.
                    // With two or fewer tokens no slave is assumed.
                    var tokens = realFieldName.Split('.');
                    if (tokens.Length > 2)
                    {
                        slaveName = tokens[tokens.Length - 2];
                        realFieldName = realFieldName.Replace(slaveName + ".", "");
                    }

                    realFieldName = realFieldName.Replace("Entity.", "");
                    realFieldName = realFieldName.Replace("Extensions[", "");
                    realFieldName = realFieldName.Replace("]", "");
                }

                // Overrides are looked up only when the template config is a CardConfig. The match
                // on Property is exact and case-sensitive, and only the first matching override is
                // applied.
                if(windowCardBase.GetTemplateConfig() is CardConfig config)
                {
                    var overrideControl = windowBase.UIManager.OverrideControls.Where(a => a.Property == realFieldName).FirstOrDefault();
                    if(overrideControl != null)
                    {
                        // Required and ReadOnly set override flags on the control, and Disabled
                        // goes through OverrideIsEnabledProperty. Any other action leaves the
                        // control unchanged.
                        switch(overrideControl.Action)
                        {
                            case ControlOverrideAction.Required:
                                control.OverrideIsRequired = true;
                                break;
                            case ControlOverrideAction.Disabled:
                                OverrideIsEnabledProperty(control, element);
                                break;
                            case ControlOverrideAction.ReadOnly:
                                control.OverrideIsReadOnly = true;
                                break;
                        }
                    }
                }
                    


                // On card windows the manager's entity must be an AbstractCardEntity, or this cast
                // throws.
                AbstractCardEntity entity = (AbstractCardEntity)windowBase.UIManager.Entity;
                // For the main entity, the field check runs only when the entity has an Extensions
                // collection. A null collection lets the binding be created without a check.
                if (string.IsNullOrEmpty(slaveName))
                {
                    if( windowBase.UIManager.Entity.Extensions!=null &&
                        !entity.Extensions.Contains(realFieldName))
                    {
                        bindingErrors.Add(new MessageItem("Controllo '{0}': campo {1} non trovato. Verificare associazione nelle maschere del configuratore", 
                                      -1,
                                      control.AutoProperty,
                                      control.Description, realFieldName));
                        control.ErrorMessage = string.Format("Campo {0} non trovato. Verificare associazione nelle maschere del configuratore", realFieldName);
                        return;
                    }
                }
                else
                {
                    // A slave name that is not present in AutoSlaves11 leaves slave11 null and
                    // skips the field check, so the binding is still built.
                    AutoCardSlave11 slave11 = null;
                    if (entity.AutoSlaves11.Keys.Contains(slaveName))
                    {
                        slave11 = entity.AutoSlaves11[slaveName];
                    }

                    if (slave11 != null && slave11 != null && !slave11.Extensions.Contains(realFieldName))
                    {
                        bindingErrors.Add(new MessageItem("Controllo '{0}': campo {1} non trovato. Verificare associazione nelle maschere del configuratore", 
                                      -1,
                                      control.AutoProperty,
                                      control.Description, realFieldName));
                        control.ErrorMessage = string.Format("Campo {0} non trovato. Verificare associazione nelle maschere del configuratore", realFieldName);
                        return;
                    }

                }

                string realBindingName = string.Empty;
                // The path is rebuilt from the original AutoProperty rather than from
                // realFieldName, so slave fields get an AutoSlaves11 indexer path from
                // ParseExtensionBindingExpression.
                realBindingName = ParseExtensionBindingExpression(control.AutoProperty, windowBase);


                // Converter, converter parameter and update trigger are taken from the control, so
                // its own settings apply to the generated binding.
                Binding bin = new Binding(realBindingName);
                bin.Mode = BindingMode.TwoWay;
                bin.Converter = control.Converter;
                bin.ConverterParameter = control.ConverterParameter;
                bin.UpdateSourceTrigger = control.UpdateSourceTrigger;

                // DataPropertyName is the dependency property that carries the value, so the
                // binding targets whichever property this control type exposes for it.
                BindingOperations.SetBinding(element, control.DataPropertyName, bin);
                control.RealBindingName = realBindingName;

                //Applica maxlength ai campi testo
                if (element is ESText)
                {
                    // Length limits come from the card config, looked up per slave when a slave is
                    // involved. A result of zero or less leaves MaxLength unchanged.
                    int maxLength = 0;
                    if (!string.IsNullOrEmpty(slaveName))
                        maxLength = windowCardBase.Config.GetMaxLength(realFieldName, slaveName);
                    else
                        maxLength = windowCardBase.Config.GetMaxLength(realFieldName);


                    if (maxLength > 0)
                    {
                        (element as TextBox).MaxLength = maxLength;
                    }

                }

                //Se il binding è la chiave primaria della tabella, lo imposta come required di default
                if(control.RealBindingName == windowCardBase.Config.PrimaryKeyName)
                {
                    // Compared with the full binding path just assigned, so only a path exactly
                    // equal to the configured PrimaryKeyName makes the control required.
                    control.IsRequired = true;
                }

            }
            else
            {

                // Non-card windows bind straight to the path inside the braces, e.g. '{Binding
                // Name}' gives 'Name', with no validation or overrides.
                string tokenName = ParseExtensionBindingExpression(control.AutoProperty, windowBase, true);
                
                Binding bin = new Binding(tokenName);

                bin = new Binding(tokenName);
                bin.Mode = BindingMode.TwoWay;
                bin.Converter = control.Converter;
                bin.ConverterParameter = control.ConverterParameter;
                bin.UpdateSourceTrigger = control.UpdateSourceTrigger;

                BindingOperations.SetBinding(element, control.DataPropertyName, bin);
                control.RealBindingName = tokenName;

            }

        }

        /// <summary>
        /// Turns AutoProperty markup into a binding path. The path is taken as the second
        /// space-separated token minus its last character, so the text must have one space after
        /// 'Binding' and end with '}'. Other shapes give a wrong path or an index exception.
        /// Results that are not 1:1 slave paths pass through GetPropertyPath before being returned.
        /// </summary>
        private static string ParseExtensionBindingExpression(string bindingExpression, ItemWindowBase windowBase, bool isSimpleBinding = false)
        {
            string property = string.Empty;
            if (isSimpleBinding)
            {
                property = bindingExpression.Split(' ')[1];
                property = property.Substring(0, property.Length - 1);
            }
            else
            {
                // Splitting '{Binding Entity.Addr.Extensions[City]}' on dots gives '{Binding
                // Entity', 'Addr' and 'Extensions[City]}'. When 'Addr' is a key of AutoSlaves11,
                // the result is 'Entity.AutoSlaves11[Addr].Extensions[City]', returned without
                // GetPropertyPath.
                var tokens = bindingExpression.Split('.');
                if (tokens.Length > 1)
                {
                    var slaveName = tokens[1];
                    var entity = ((AbstractCardEntity)windowBase.UIManager.Entity);
                    if (entity.AutoSlaves11.Keys.Contains(slaveName))
                    {
                        var slave11 = entity.AutoSlaves11[slaveName];

                        return $"Entity.AutoSlaves11[{slaveName}].{tokens[2].Substring(0, tokens[2].Length - 1)}";
                    }

                    // Here the second token is not a 1:1 slave, for example 'Extensions[Code]}' in
                    // a main-entity path, so the plain path 'Entity.Extensions[Code]' is used.
                    property = bindingExpression.Split(' ')[1];
                    property = property.Substring(0, property.Length - 1);

                }
                else
                {
                    property = bindingExpression.Split(' ')[1];
                    property = property.Substring(0, property.Length - 1);
                }

            }

            return GetPropertyPath(property);
        }

        /// <summary>
        /// Binds a list control to the 1:N slave of the card entity named by its AutoProperty. E.g.
        /// '{Binding Entity.Lines}' yields slave name 'Lines' and the path
        /// 'Entity.AutoSlaves1N[Lines]'. Controls whose manager entity is not an AbstractCardEntity
        /// are left unbound.
        /// </summary>
        private static void CreateAutoPropertyBinding(IListBinding listControl,
                                                      MessageList bindingErrors,
                                                      ItemWindowBase windowBase)
        {
            FrameworkElement listElement = listControl as FrameworkElement;

            // The list element's DataContext must be a UIManagerBase, or this cast throws.
            if (((UIManagerBase)listElement.DataContext).Entity is AbstractCardEntity)
            {
                // Casting via object lets the compiler accept the conversion. At run time a config
                // of another type throws, while null passes and is handled by the null checks
                // below.
                CardConfig cardConfig = (CardConfig)(object)windowBase.GetTemplateConfig();
                UIGridContainer gridContainer = cardConfig?.Extension.UIGridContainers.Where(a => a.ItemsSource.ToLower().Equals(listControl.AutoProperty.ToLower())).FirstOrDefault();
                var bindingText = listControl.AutoProperty.Split(' ')[1];
                bindingText = bindingText.Substring(0, bindingText.Length - 1);

                // The slave name is the second dot-separated token, so the path needs at least two
                // parts or this index throws.
                var tokenSlaveName = bindingText.Split('.')[1];


                Binding bin = new Binding($"Entity.AutoSlaves1N[{tokenSlaveName}]");
                bin.Mode = BindingMode.Default;
 
                BindingExpression b = (BindingExpression) BindingOperations.SetBinding(listElement, ItemsControl.ItemsSourceProperty, bin);
                // Grids also receive the slave's field information, but only when the config has
                // an entry for that slave.
                if(listElement is ESGrid grid)
                {
                    if(cardConfig!=null && cardConfig.Slaves.ContainsKey(tokenSlaveName))                        
                    {
                        grid.FieldInfoList = cardConfig.Slaves[tokenSlaveName].FieldColumnInfo;
                    }
                }

            }
        }

        /// <summary>
        /// Binds the items of a list control declared with Source, PropertySource or neither; these
        /// and ControlDescriptorName are read from the element by property path through
        /// ReflectionHelper. Source names a 1:N slave, and PropertySource names either a 1:N slave
        /// or a plain entity property. With neither, the manager creates an automatic DataTable
        /// named after the control descriptor. The element is registered in controlList under its
        /// path, and a control descriptor is added when a name is given.
        /// </summary>
        private static void CreateSourceBinding(FrameworkElement element,
                                                Dictionary<string, FrameworkElement> controlList,
                                                IListBinding control,
                                                ItemWindowBase windowBase,
                                                MessageList errors)
        {
            string realControlName = ReflectionHelper.EvaluatePropertyPath<string>(element, "ControlDescriptorName", -1, false);
            string slaveKey = string.Empty;

            string source = ReflectionHelper.EvaluatePropertyPath<string>(element, "Source", -1, false);
            string propertySource = ReflectionHelper.EvaluatePropertyPath<string>(element, "PropertySource", -1, false);

            if(!string.IsNullOrEmpty(source) || !string.IsNullOrEmpty(propertySource))
            {
	            UIManagerBase manager = (UIManagerBase)element.DataContext;
	            if (!string.IsNullOrEmpty(source))
	            {
	                // Source always binds to the 1:N slave of that name, without checking that it
	                // exists in AutoSlaves1N.
	                control.AutoProperty = "Entity.AutoSlaves1N[" + source + "]";
	                element.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(control.AutoProperty));
	                controlList[control.AutoProperty] = element;
	                slaveKey = source;
	            }
	            else
	            {
	                AbstractCardEntity entity = manager.Entity as AbstractCardEntity;
	                // PropertySource is treated as a slave only when the card entity has a 1:N
	                // slave with that exact key. Otherwise it becomes the path
	                // 'Entity.<PropertySource>'.
	                if (entity != null && entity.AutoSlaves1N.ContainsKey(propertySource))
	                {
	                    control.AutoProperty = "Entity.AutoSlaves1N[" + propertySource + "]";
	                    element.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(control.AutoProperty));
	                    controlList[control.AutoProperty] = element;
	                }
	                else
	                {
	                    control.PropertyPath = "Entity." + propertySource;
	                    element.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(control.PropertyPath));
	                    controlList[control.PropertyPath] = element;
	                }
	
	                // slaveKey is set in both branches, so the config lookup below also tries it
	                // when it named a plain property.
	                slaveKey = propertySource;
	            }
	
	            if (manager.Entity is AbstractCardEntity)
	            {
	                CardConfig cardConfig = (CardConfig)(object)windowBase.GetTemplateConfig();
                    Slave slaveConfig = null;
                    if (cardConfig != null)
	                {
	                    // Slave keys in the config are matched case-insensitively, so 'lines'
	                    // finds a 'Lines' entry.
	                    string slaveKeyInConfig = cardConfig.Slaves.Keys.FirstOrDefault(a => a.ToLower() == slaveKey.ToLower());
	                    if (slaveKeyInConfig != null)
	                    {
	                        slaveConfig = cardConfig.Slaves[slaveKeyInConfig];
	                        // Column definitions are regenerated from the slave's field info for
	                        // every Source binding. For PropertySource they are regenerated only
	                        // when the control has none yet, so columns already defined on the
	                        // control are kept.
	                        if (!string.IsNullOrEmpty(source) ||
	                            (!string.IsNullOrEmpty(propertySource) && (control.GetCurrentColumnDefinitions()==null || control.GetCurrentColumnDefinitions().Count==0)))
	                        {
	                            var slaveFields = (from x in slaveConfig.FieldColumnInfo
	                                               select x.Value).ToList<FieldColumnInfo>();
	
	                            ColumnDefinitions definition = ColumnDefinitionBuilder.CreateDefinitions(slaveFields,
	                                                                                                     new List<ColumnDefintionInfo>(), 
	                                                                                                     slaveFields.Count,
	                                                                                                     cardConfig.PrimaryKeyName);
	
	                            control.SetColumnDefinitions(definition);
	                        }
	                    }
	                }
	
	                // Grid field info is assigned only on card windows, and only when a slave
	                // config was found above.
	                if(windowBase is WindowCardBase)
	                {
	                    var grid = element as ESGrid;
	                    if (grid != null)
	                    {
	                        if (grid != null && slaveConfig!=null)
	                        {
	                            grid.FieldInfoList = slaveConfig.FieldColumnInfo;
	                        }
	                    }
	                }
	            }
            }
            else
            {
                // With neither Source nor PropertySource, the DataContext must implement
                // IUIManager and also be a UIManagerBase, given the cast below. CreateAutoDT is
                // asked for a table named after the control descriptor, and the items bind to
                // 'AutoDT[name].Table'.
                IUIManager uiManager = (IUIManager)element.DataContext;
                uiManager.CreateAutoDT(realControlName);
                control.PropertyPath = "AutoDT[" + realControlName + "].Table";

                element.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(control.PropertyPath));
                controlList[control.PropertyPath] = element;
                DataTable dt = ((UIManagerBase)uiManager).AutoDT[realControlName].Table;
                if (dt != null)
                {
                    ListViewBase listView = control as ListViewBase;
                    // Columns are generated from the DataTable only when the table exists and the
                    // control is a ListViewBase with no columns yet.
                    if (listView != null && listView.Columns.Count == 0)
                    {
                        ColumnDefinitions definition = ColumnDefinitionBuilder.CreateDefinitions(dt.Columns);
                        control.SetColumnDefinitions(definition);
                    }
                }
            }

            if (!string.IsNullOrEmpty(realControlName))
            {
                // Enum.Parse maps the element's class name to a ControlType member, so the class
                // name must match a member exactly or this throws ArgumentException.
                ControlDescriptor cd = windowBase.UIManager.AutoControlDescriptors.Add(realControlName, (ControlType)Enum.Parse(typeof(ControlType), element.GetType().Name));
                element.SetValue(control.ControlDescriptorPropertyName, cd);
            }
            else
            {

                // A missing descriptor name is reported only when no PropertySource was given.
                // PropertySource bindings without a descriptor name are not reported.
                if (string.IsNullOrEmpty(propertySource))
                {
                    errors.Add(new MessageItem("Al controllo <{0}> non è stato definito alcun ControlDescriptor", -1, MessageType.Error, control.Description));
                }
            }

        }

        /// <summary>
        /// Action passed to RecursiveActionOnChildren. param must be the argument array, with index
        /// 1 read as the MessageList and index 5 as the ItemWindowBase. A param that is not an
        /// array of at least six items throws. Without a window, an empty tooltip map and control
        /// list are used and the settings stay null.
        /// </summary>
        public static void BindingActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            object[] args = param as object[];
            MessageList bindingErrors = args[1] as MessageList;

            ItemWindowBase windowBase = args[5] as ItemWindowBase;

            Dictionary<string, string> toolTipList = new Dictionary<string, string>();
            WindowSettings windowSetting = null;
            Dictionary<string, FrameworkElement> controlList = new Dictionary<string, FrameworkElement>();

            try
            {
                if (windowBase != null)
                {
                    toolTipList = windowBase.TooltipList;
                    windowSetting = windowBase.Settings;
                    controlList = windowBase.ControlList;
                }



                // Checkbox lists are tested first, then labels, then single-value controls, then
                // list controls. Each branch returns, so an element matching several kinds is
                // handled once, by the first matching branch.
                if (element is ESCheckBoxList)
                {
                    ESCheckBoxList checkBoxList = element as ESCheckBoxList;
                    BindingActionRoutingForESCheckBoxList(bindingErrors, windowBase, checkBoxList);
                    return;

                }
                else if (element is ILabelBinding)
                {
                    ILabelBinding label = (ILabelBinding)element;
                    CreateLabelBinding(element, controlList, label, windowBase);
                    return;
                }



                IControlBinding control = element as IControlBinding;
                if (control != null)
                {
                    BindingActionRoutineForIControlBinding(element,
                                                   bindingErrors,
                                                   windowBase,
                                                   toolTipList,
                                                   windowSetting,
                                                   controlList,
                                                   control);

                    return;
                }



                IListBinding listControl = element as IListBinding;
                if (listControl != null)
                {
                    BindingActionRoutingForIListBinding(element,
                                                        args,
                                                        bindingErrors,
                                                        windowBase,
                                                        toolTipList,
                                                        windowSetting,
                                                        controlList,
                                                        listControl);

                }

            }
            catch (Exception ex)
            {
                // Context is attached to the exception: the menu item's name and whether it is
                // customized, or a not-known name when no menu config is available. throw; then
                // rethrows the same exception with its original stack trace.
                if (windowBase != null && windowBase.MenuItemConfig!=null)
                {
                    ex.AddInfo("ItemName", windowBase.MenuItemConfig.Name);
                    ex.AddInfo("Personalizzato", windowBase.MenuItemConfig.IsCustomized());
                }
                else
                {
                    ex.AddInfo("ItemName", "non noto");
                }
   
                throw;
            }

        }

        /// <summary>
        /// Binds one single-value control, then applies tooltips, the control descriptor, debug
        /// checks and ESCode checks. If the control has no binding yet, it is built from
        /// AutoProperty or, for design controls, from their field settings. An existing binding
        /// that is in error on a design control with a Property value is replaced: it is cleared,
        /// an AutoProperty string is composed, and the method runs again.
        /// </summary>
        private static void BindingActionRoutineForIControlBinding(FrameworkElement element,
                                                                   MessageList bindingErrors,
                                                                   ItemWindowBase windowBase,
                                                                   Dictionary<string, String> toolTipList,
                                                                   WindowSettings windowSetting,
                                                                   Dictionary<string, FrameworkElement> controlList,
                                                                   IControlBinding control)
        {
            BindingExpression b = BindingOperations.GetBindingExpression(element,
                                                                         control.DataPropertyName);
            
            if (b == null)
            {
                if (!String.IsNullOrEmpty(control.AutoProperty))
                {
                    CreateAutoPropertyBinding(control, bindingErrors, windowBase);
                    // Registered under the raw AutoProperty text, even when
                    // CreateAutoPropertyBinding reported an error and created no binding.
                    controlList[control.AutoProperty] = element;
                }
                else
                {
                    if (element is IControlDesign)
                    {
                        CreateFieldBinding(element, controlList, control, windowBase);
                    }
                }

            }
            else
            {

                if (IsBindingExpressionInError(b) && element is IControlDesign)
                {
                    var propertyName = ReflectionHelper.EvaluatePropertyPath<string>(element, "Property", -1, false);
                    var slaveName = ReflectionHelper.EvaluatePropertyPath<string>(element, "Slave", -1, false);
                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        //Se la proprietà di DataBiding su controlDesign è definita, crea a runtime
                        //la proprietà di binding su autoProperty per processarla normalmente
                        BindingOperations.ClearBinding(element,control.DataPropertyName);
                        // E.g. Property 'City' with Slave 'Addr' gives '{Binding
                        // Entity.Addr.Extensions[City]}', which CreateAutoPropertyBinding later
                        // parses back to field 'City' and slave 'Addr'.
                        if (!string.IsNullOrEmpty(slaveName))
                        {
                            control.AutoProperty = "{Binding Entity." + slaveName + ".Extensions[" + propertyName + "]}";
                        }
                        else
                        {
                            control.AutoProperty = "{Binding Entity.Extensions[" + propertyName + "]}";
                        }

                        // The binding was cleared above, so the recursive call finds no binding
                        // and takes the AutoProperty path. That call also runs the tooltip and
                        // descriptor steps, so this one returns straight after it.
                        BindingActionRoutineForIControlBinding(element,
                                                               bindingErrors,
                                                               windowBase,
                                                               toolTipList,
                                                               windowSetting,
                                                               controlList,
                                                               control);
                        return;

                    }
                }

                // A control whose binding is valid, or is not a design control with a Property
                // value, is verified and has its required flag evaluated. It is then registered
                // under PropertyPath.
                CreateAndVerifyBinding(control, bindingErrors, windowBase, b);
                EvaluateRequiredAttribute(control);

                controlList[control.PropertyPath] = element;
            }

            // The PropertyPath lookup runs second, so when both keys exist the PropertyPath
            // tooltip wins.
            if (toolTipList != null)
            {
                if (!string.IsNullOrEmpty(control.RealBindingName) && toolTipList.ContainsKey(control.RealBindingName))
                {
                    control.ToolTip = toolTipList[control.RealBindingName];
                }

                if (!string.IsNullOrEmpty(control.PropertyPath) && toolTipList.ContainsKey(control.PropertyPath))
                {
                    control.ToolTip = toolTipList[control.PropertyPath];
                }
            }



            // The descriptor map is keyed by PropertyPath when it is set, and otherwise by the
            // AutoProperty text.
            SetControlDescriptorInstanceOnControl(element,
	                                              control.PropertyPath ?? control.AutoProperty,
	                                              control.ControlDescriptorName,
	                                              control.ControlDescriptorPropertyName,
	                                              windowBase);

            // Descriptor checks and the control's own errors are collected only when debug alerts
            // are not ignored.
            if (!DebugSettings.IgnoreDebugAlert)
            {
                CheckControlDescriptor(element,
                                       bindingErrors,
                                       control.ControlDescriptorPropertyName);
                if (control.Errors.Count > 0)
                {
                    bindingErrors.AddRange(control.Errors);
                }
            }

           
            CheckESCode(control,
                        bindingErrors,
                        windowSetting);

            control.IsDataBindingInitialized = true;

        }

        /// <summary>
        /// Keeps the manager's PropertyPathToControlDescriptorName map in step with this element.
        /// When the element's descriptor property is bound, the bound path gives the descriptor
        /// name unless one was passed in. An existing entry with another name is switched to that
        /// name, and the two auto descriptors are merged first when the new name exists. When the
        /// property is not bound, a mapped auto descriptor is adapted to the element's expected
        /// type and assigned. With no mapping, a UIManager property named ControlDescriptorName is
        /// read by reflection and its value assigned.
        /// </summary>
        private static void SetControlDescriptorInstanceOnControl(FrameworkElement element,
                                                                  string propertyPath,
                                                                  string controlDescriptorName,
                                                                  DependencyProperty controlDescriptorPropertyName,
                                                                  ItemWindowBase windowBase)
        {
            // Without a window there is no UIManager to hold descriptors, so nothing is set.
            if (windowBase == null)
            {
                return;
            }

            BindingExpression b = BindingOperations.GetBindingExpression(element,
                                                                         controlDescriptorPropertyName);



            if (b != null)
            {
                if (string.IsNullOrEmpty(controlDescriptorName))
                {
                    controlDescriptorName = b.ParentBinding.Path.Path;
                }

                // Paths are compared case-insensitively, so 'Entity.Code' and 'entity.code' share
                // one entry.
                PropertyPathToContorlDescriptNameItem pathToCDItem =
                    windowBase.UIManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == propertyPath.ToLower());

                if (pathToCDItem != null)
                {
                    if (pathToCDItem.ControlDescriptorName != controlDescriptorName)
                    {
                        if (windowBase.UIManager.AutoControlDescriptors.Contains(controlDescriptorName))
                        {
                            // Argument order matters. The descriptor stored under the new name
                            // takes over the script properties of the old name's descriptor and
                            // replaces it under the old name.
                            ReconciliateControlDescriptor(windowBase.UIManager, pathToCDItem.ControlDescriptorName, controlDescriptorName);
                        }

                        pathToCDItem.ControlDescriptorName = controlDescriptorName;
                    }
                }
                else
                {
                    windowBase.UIManager.PropertyPathToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem()
                    {
                        PropertyPath = propertyPath,
                        ControlDescriptorName = controlDescriptorName
                    });
                }
            }
            else
            {
                PropertyPathToContorlDescriptNameItem pathToCDItem =
                 windowBase.UIManager.PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == propertyPath.ToLower());

                if (pathToCDItem != null)
                {
                    if (windowBase.UIManager.AutoControlDescriptors.Contains(pathToCDItem.ControlDescriptorName))
                    {
                        ControlDescriptor cd = windowBase.UIManager.AutoControlDescriptors[pathToCDItem.ControlDescriptorName];
                        // Passing null as the element's descriptor makes the reconciler compare
                        // the auto descriptor's type with the type the element expects, and
                        // replace the descriptor if they differ.
                        cd = ReconciliateControlDescriptor(windowBase.UIManager, pathToCDItem.ControlDescriptorName, null, element);
                        element.SetValue(controlDescriptorPropertyName, cd);
                    }
                }
                else
                {
                    if(element is IControlBinding controlBinding)
                    {
                        if(!string.IsNullOrEmpty(controlBinding.ControlDescriptorName))
                        {
                            // The UIManager may expose the descriptor as a property named after
                            // ControlDescriptorName. If no such property is found, the element's
                            // descriptor is left as it is.
                            var cdProperty = ReflectionHelper.GetProperty(windowBase.UIManager.GetType(),
                                                                          controlBinding.ControlDescriptorName);

                            if(cdProperty!=null)
                            {
                                element.SetValue(controlBinding.ControlDescriptorPropertyName,
                                                 cdProperty.GetValue(windowBase.UIManager, null));
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns the descriptor that should serve both the auto entry autoCDName and the element.
        /// When an element descriptor is given, the three-argument overload merges the two.
        /// Otherwise the type the element's binding interface expects is compared with the auto
        /// descriptor's type. On a mismatch, a new instance of the expected type takes over the old
        /// descriptor's script properties and replaces it under the same name.
        /// </summary>
        public static ControlDescriptor ReconciliateControlDescriptor(UIManagerBase uiManager,
                                                                      string autoCDName,
                                                                      ControlDescriptor cdFromElement,
                                                                      FrameworkElement element)
        {
            ControlDescriptor autoCD = uiManager.AutoControlDescriptors[autoCDName];
            if (cdFromElement != null)
            {
                return ReconciliateControlDescriptor(uiManager, autoCDName, cdFromElement);
            }

            Type cdType = null;
            if (element is IControlBinding controlBinding)
            {
                cdType = IControlBindingExt.GetControlDescriptorType(controlBinding);
            }
            else if (element is IListBinding listBinding)
            {
                cdType = IListBindingExt.GetControlDescriptorType(listBinding);
            }

            if (cdType != autoCD.GetType())
            {
                // Passing true to CreateInstance allows a non-public parameterless constructor.
                cdFromElement = (ControlDescriptor)Activator.CreateInstance(cdType, true);
                cdFromElement.ReconciliateScriptPropertyWith(autoCD);
                uiManager.AutoControlDescriptors.Remove(autoCDName);
                uiManager.AutoControlDescriptors.Add(autoCDName, cdFromElement);
                return cdFromElement;
            }

            return autoCD;
        }

        /// <summary>
        /// Merges the descriptor stored under cdName into the entry for autoCDName; both names are
        /// looked up in AutoControlDescriptors.
        /// </summary>
        public static ControlDescriptor ReconciliateControlDescriptor(UIManagerBase uiManager,
                                                                      string autoCDName,
                                                                      string cdName)
        {
            ControlDescriptor cd = uiManager.AutoControlDescriptors[cdName];
            return ReconciliateControlDescriptor(uiManager, autoCDName, cd);
        }

        /// <summary>
        /// Makes cdFromElement the descriptor for autoCDName. If it is already that instance
        /// nothing changes. Otherwise it takes over the auto descriptor's script properties and
        /// replaces it, so reads of that name now return the element's instance. When called with a
        /// cdName, that entry stays in place, so one instance can end up registered under two
        /// names.
        /// </summary>
        private static ControlDescriptor ReconciliateControlDescriptor(UIManagerBase uiManager,
                                                                       string autoCDName,
                                                                       ControlDescriptor cdFromElement)
        {
            ControlDescriptor autoCD = uiManager.AutoControlDescriptors[autoCDName];
            if (cdFromElement == autoCD)
            {
                return autoCD;
            }

            cdFromElement.ReconciliateScriptPropertyWith(autoCD);
            uiManager.AutoControlDescriptors.Remove(autoCDName);
            uiManager.AutoControlDescriptors.Add(autoCDName, cdFromElement);
            return cdFromElement;
        }

    }


}
