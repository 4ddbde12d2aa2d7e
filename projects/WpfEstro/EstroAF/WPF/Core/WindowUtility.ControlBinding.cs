using Pellarex.EstroAF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
using Newtonsoft.Json.Converters;
using ControlDescriptor = Pellarex.EstroAF.ControlDescriptor;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Utilities per funzionalità UI/Window
    /// </summary>
    public static partial class WindowUtility
    {
        private static void CreateAndVerifyBinding(IControlBinding control
                                                  ,MessageList bindingErrors
                                                  ,ItemWindowBase windowBase
                                                  ,BindingExpression bindingExpression)
        {
            // Precondition: control is a FrameworkElement with a non-null DataContext, since both
            // are dereferenced without checks. card is null for windows that are not a
            // WindowCardBase, and that skips every card-config step.
            FrameworkElement element = control as FrameworkElement;
            WindowCardBase card = windowBase as WindowCardBase;

            // Per ricreare il binding correttamente ho bisogno degli oggetti string esatti usati per il binding
            string[] bindingSource = bindingExpression.ParentBinding.Path.Path.Split('.');
            // Example: "Entity.Extensions[Code]" becomes "Entity.Code". The rebuilt binding and
            // the reflection lookups below then target Code directly.
            string propertyPath = GetPropertyPath(bindingExpression.ParentBinding.Path.Path);
            control.PropertyPath = propertyPath;
            // RealBindingName keeps the last segment of the original path. It can still hold the
            // "Extensions[...]" wrapper that GetPropertyPath removed from PropertyPath.
            control.RealBindingName = bindingSource[bindingSource.Length - 1];

            // Ricreo il binding con l'entity coinvolta
            Binding binding = new Binding(propertyPath) { Mode = BindingMode.TwoWay, Converter = control.Converter, ConverterParameter = control.ConverterParameter, UpdateSourceTrigger = control.UpdateSourceTrigger };
            // The expression passed in is discarded here. bindingExpression is read again after
            // SetBinding, so the checks below see the rebuilt binding.
            BindingOperations.ClearBinding(element, control.DataPropertyName);
            BindingOperations.SetBinding(element, control.DataPropertyName, binding);

            // Recupero l'espressione del binding
            bindingExpression = BindingOperations.GetBindingExpression(element, control.DataPropertyName);

            // Se il binding è nel default, devo verificare se la proprietà su cui è collegato è TwoWay by default
            if (bindingExpression.ParentBinding.Mode != BindingMode.TwoWay)
            {
                if (bindingExpression.ParentBinding.Mode == BindingMode.Default)
                {
                    FrameworkPropertyMetadata metaData = control.DataPropertyName.GetMetadata(element) as FrameworkPropertyMetadata;
                    if (metaData != null)
                    {
                        if (!metaData.BindsTwoWayByDefault)
                        {
                            bindingErrors.Add(new MessageItem("Il binding sul controllo '{0}' utilizza come Default come BindingMode. Definire il binding come TwoWay", -1, null, control.Description));
                            control.ErrorMessage = new TextItem("Il binding sul controllo '{0}' utilizza come Default come BindingMode. Definire il binding come TwoWay", -1, control.Description).Text;
                        }
                    }
                }
                else
                {
                    bindingErrors.Add(new MessageItem("Il binding sul controllo '{0}' non è definito TwoWay", -1, null, control.Description));
                    control.ErrorMessage = new TextItem("Il binding non è definito TwoWay", -1).Text;
                }
            }

            // Controllo se il binding fallisce
            if (bindingExpression.Status != BindingStatus.Active)
            {
                bindingErrors.Add(new MessageItem("Controllo '{0}' binding error. Path: {1} - Status: {2}", -1, null, control.Description, bindingExpression.ParentBinding.Path.Path, bindingExpression.Status.ToString()));
                control.ErrorMessage = new TextItem("Controllo '{0}' binding error. Path: {1} - Status: {2}", -1, control.Description, bindingExpression.ParentBinding.Path.Path, bindingExpression.Status.ToString()).Text;
            }

            // Verifico che il path del binding sia coerente con il tipo dell'owner
            PropertyInfo bindingProperty = ReflectionHelper.GetProperty(element.DataContext.GetType(), control.PropertyPath);

            // Se il binding è su una textbox ed il tipo del binding è di tipo stringa coerente, allora aggiorno la MaxLength
            TextboxBase textbox = element as TextboxBase;
            if (textbox != null)
            {
                if (bindingProperty != null && typeof(string).IsAssignableFrom(bindingProperty.PropertyType))
                {
                    // cerco il tipo Attribute che richiede la lunghezza specificata per la proprietà corrente
                    StringLenAttribute stringLenAttribute = bindingProperty.GetCustomAttributes(typeof(StringLenAttribute), true).Cast<StringLenAttribute>().Where(a => a.Len > 0).FirstOrDefault();

                    // A StringLen attribute with Len greater than 0 wins over the card
                    // configuration. Attributes with zero or negative Len are ignored.
                    if (stringLenAttribute != null)
                    {
                        // se trovo il tipo Attribute aggiorno la proprietà MaxLength
                        textbox.MaxLength = stringLenAttribute.Len;
                    }
                    else if (card != null)
                    {
                        // Verifico se ho :
                        // padre Master Entity identificata dal master name ( se non valorizzato entityName ) con il FieldName Bindato
                        // padre Slave Entity identificata dallo slave name e il FieldName Bindato
                        PropertyInfo masterProperty = ReflectionHelper.GetProperty(element.DataContext.GetType(), control.PropertyPath, 1);
                        // Only a one-to-one slave gets the slave-specific length. A one-to-many
                        // slave, or a name not in Slaves, falls back to the master lookup.
                        // masterProperty must resolve, because its Name is read unchecked.
                        if (card.Config.Slaves.ContainsKey(masterProperty.Name) && !card.Config.Slaves[masterProperty.Name].OneToMany)
                        {
                            textbox.MaxLength = card.Config.GetMaxLength(bindingProperty, masterProperty.Name);
                        }
                        else
                        {
                            // padre Master Entity identificata dal NB master name ( se non valorizzato entityName ) con il FieldName Bindato
                            textbox.MaxLength = card.Config.GetMaxLength(bindingProperty, null);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(textbox.Property))
                {
                    // Example: "Extensions[Code]" becomes "Code", the name passed to GetMaxLength.
                    string propertyName = textbox.Property.Replace("Extensions[", "").Replace("]", "");

                    if (card != null)
                    {
                        // Verifico se ho :
                        // padre Master Entity identificata dal master name ( se non valorizzato entityName ) con il FieldName Bindato
                        // padre Slave Entity identificata dallo slave name e il FieldName Bindato
                        textbox.MaxLength = card.Config.GetMaxLength(propertyName);
                        // The slave lookup is tried only when the master lookup returned 0 and the
                        // textbox names a Slave.
                        if (textbox.MaxLength == 0 && !string.IsNullOrEmpty(textbox.Slave))
                        {
                            textbox.MaxLength = card.Config.GetMaxLength(propertyName, textbox.Slave);
                        }
                    }
                }
            }
            if (card != null && textbox != null && bindingProperty != null)
            {
                PropertyInfo masterProperty = ReflectionHelper.GetProperty(element.DataContext.GetType(), control.PropertyPath, 1);
                // Fields of any configured slave, one-to-one or one-to-many, are skipped. Only
                // master fields are compared with the primary key name.
                if (!card.Config.Slaves.ContainsKey(masterProperty.Name))
                {
                    // se non c'è posso fare dei controlli sulla presenza del PK
                    string name = bindingProperty.Name;
                    // A property without ColumnAttribute is never marked required here. The column
                    // name, or the property name when Name is null, is compared case-insensitively
                    // with PrimaryKeyName, which must not be null.
                    var mia = bindingProperty.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault() as ColumnAttribute;
                    if (mia != null)
                    {
                        name = mia.Name ?? name;
                        if (name.ToLower() == card.Config.PrimaryKeyName.ToLower())
                        {
                            textbox.IsRequired = true;
                        }
                    }
                }
            }

            // Controllo se il binding inizia con "Entity." e se ereditato dalla classe Extension
            if (!bindingExpression.ParentBinding.Path.Path.StartsWith("Entity."))
            {
                // Paths not starting with "Entity." must have their first segment resolved by the
                // owning IUIManager.
                IUIManager owner = bindingExpression.DataItem as IUIManager;
                if (owner != null)
                {
                    string[] bindingParts = bindingExpression.ParentBinding.Path.Path.Split('.');
                    PropertyInfo realOwnerProperty = owner.GetPropertyInfo(bindingParts[0]);

                    // Se c'è un match di path ma non di tipo della proprietà segnalo l'errore
                    if (realOwnerProperty == null)
                    {
                        bindingErrors.Add(new MessageItem("Controllo '{0}' binding error. Path: {1} - No match with {2} property", -1, null, control.Description, bindingExpression.ParentBinding.Path.Path, owner.GetType().Name));
                        control.ErrorMessage = string.Format("Controllo '{0}' binding error. Path: {1} - No match with {2} property", control.Description, bindingExpression.ParentBinding.Path.Path, owner.GetType().Name);
                        // Returning here also skips the override handling below for this control.
                        return;
                    }
                }
            }

            if (card != null)
            {
                CardConfig config = card.GetTemplateConfig() as CardConfig;
                if (config != null)
                {
                    // Overrides are applied only when the template config defines an Extension.
                    if (config.Extension != null)
                    {
                        // Builds the key matched against OverrideControls. Example: original path
                        // "Entity.Slave.Extensions[Code]" gives RealBindingName "Extensions[Code]"
                        // and PropertyPath "Entity.Slave.Code". The brackets are stripped to
                        // "Code", and because the path has three parts the key becomes
                        // "Slave.Code". For "Entity.Extensions[Code]" the key is just "Code".
                        string realFieldName = control.RealBindingName;
                        realFieldName = realFieldName.Replace("Extensions[", "");
                        realFieldName = realFieldName.Replace("]", "");

                        string[] propertyPathParts = control.PropertyPath.Split('.');
                        if (propertyPathParts.Length > 2)
                        {
                            realFieldName = propertyPathParts[1]+"."+realFieldName;
                        }

                        // Only the first override with a matching Property is applied.
                        var overrideControl = windowBase.UIManager.OverrideControls.Where(a => a.Property == realFieldName).FirstOrDefault();


                        if (overrideControl != null)
                        {
                            switch (overrideControl.Action)
                            {
                                case ControlOverrideAction.Required:
                                    control.OverrideIsRequired = true;
                                    break;
                                case ControlOverrideAction.Disabled:
                                    // Invisible does not hide the control; it disables it.
                                    OverrideIsEnabledProperty(control, element);
                                    break;
                                case ControlOverrideAction.ReadOnly:
                                    control.OverrideIsReadOnly = true;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo che sovrascrive la proprietà IsEnabled di un controllo da WPF. Questo di solito se arriva come indicazione dal manager / config.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="element"></param>
        private static void OverrideIsEnabledProperty(IControlBinding control, FrameworkElement element)
        {
            // Looked up by reflection so that any IControlBinding exposing IsEnabled is covered.
            // If the type has no such property, nothing changes.
            var pi = ReflectionHelper.GetProperty(control.GetType(), "IsEnabled");
            if (pi != null)
            {
                pi.SetValue(control, false);
            }
        }

        /// <summary>
        /// Metodo che restituisce il propertyPath controllando anche gli extended fields
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string GetPropertyPath(string path)
        {
            // Only a path containing ".Extensions[" is rewritten, and then every ']' in it is
            // removed. A path starting with "Extensions[" and no leading segment is returned
            // unchanged.
            string result = path;
            if (result.Contains(".Extensions["))
            {
                result = result.Replace(".Extensions[", ".").Replace("]", "");
            }
            return result;
        }

        /// <summary>
        /// Metodo che esegue il binding sulle variabili automatiche e le gestioni avviate dalla lazy action
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="element"></param>
        /// <param name="param"></param>
        public static void AutoEntityBindingActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            // Precondition: param is an object[] with at least six items. Index 0 is the entity, 1
            // the message list and 5 the window. Items 2 to 4 are not read here.
            object[] parameters = param as object[];

            // Recupero i parametri
            AbstractBindableEntity relatedEntity = parameters[0] as AbstractBindableEntity;
            MessageList bindingErrors = parameters[1] as MessageList;
            ItemWindowBase windowBase = parameters[5] as ItemWindowBase;

            windowBase.GetAbstractServiceClient();

            // A null entity also fails this check and throws.
            if (!(relatedEntity is IAutoBindableEntity))
            {
                throw new Exception("L'entità utilizzata non è una AutoBindableEntity");
            }


            // Se è un control di input devo aggiungere un eventuale valore di input
            if (element is IControlBinding && !(element is ESCheckBoxList))
            {
                // ESCheckBoxList never gets here. It is handled by the list branch below only if
                // it implements IListBinding.
                IControlBinding control = (IControlBinding)element;

                // Applico il property path ed incollo il binding sulla entity automatica
                if (!string.IsNullOrEmpty(control.AutoProperty))
                {
                    CreateAutoPropertyBinding(control, bindingErrors, windowBase);
                }
                else
                {
                    bindingErrors.Add(new MessageItem("Controllo '{0}' con AutoProperty non valorizzato", -1, control.Description));
                    control.ErrorMessage = string.Format("Controllo '{0}' con AutoProperty non valorizzato", control.Description);
                }

                // Quì devo avere il controldescriptor istanziato correttamente
                if (!DebugSettings.IgnoreDebugAlert)
                {
                    CheckControlDescriptor(element, bindingErrors, control.ControlDescriptorPropertyName);
                }

                // The flag is set even when errors were recorded above. The early return keeps an
                // element implementing both interfaces out of the list branch.
                control.IsDataBindingInitialized = true;
                return;
            }

            // Se è il controllo gruppo devo creare l'entity in funzione delle proprietà Entity, AutoProperty e AutoPropertyPath eventualmente valorizzati
            if (element is IListBinding)
            {
                IListBinding control = (IListBinding)element;
                CreateAutoPropertyBinding(control, bindingErrors, windowBase);

                // Quì devo avere il controldescriptor istanziato correttamente
                if (!DebugSettings.IgnoreDebugAlert)
                {
                    CheckControlDescriptor(element, bindingErrors, control.ControlDescriptorPropertyName);
                }

                // User grid definitions are applied before the column steps that follow.
                // BoundControlDescriptorOnColumnDefinition reads the current column definitions.
                ApplyUserGridDefinitions(windowBase.GetUserGridDefinitions(), control, windowBase, bindingErrors, true);
                BoundControlDescriptorOnColumnDefinition(control, bindingErrors);

                CheckBindingOnColumns(control, bindingErrors, windowBase.TooltipList);
                CheckGridEscode(control,windowBase.Settings);
                CheckGridSettings(control, windowBase.Settings);
                AppyUserFormatConditions(windowBase.GetUserFormatConditions(), control);

                control.IsDataBindingInitialized = true;
            }
        }

        internal static void CheckWidgetDefinitions(IEnumerable<IWidget> widgetList, UIManagerBase uiWindowManager, MessageList messages)
        {
            foreach (var item in widgetList)
            {
                // Widgets without a config are skipped, and ModelView must not be null.
                var config = item.ModelView.Config;
                if (config != null)
                {
                    var configLinks = config.PropertyLinks;
                    if (configLinks != null && configLinks.Count > 0)
                    {
                        // controllo su widget link properties
                        string[] arParts = null;
                        // Each reported problem continues to the next link, so one link produces
                        // at most one warning. A link whose parent property has none of the listed
                        // types falls through to the widget property check only.
                        foreach (var link in configLinks)
                        {
                            // Controllo il match della Entity property del widget
                            arParts = link.EntityProperty.Split('.');
                            // Only paths with three or more segments get the entity-side checks,
                            // e.g. "Master.Slave.Field". Shorter paths go straight to the widget
                            // property check.
                            if (arParts.Length > 2)
                            {
                                //se è uno Slave1N verifico che il path corrisponda alla relazione 1N
                                PropertyInfo fatherEntityProperty = ReflectionHelper.GetProperty(uiWindowManager.GetType(), link.EntityProperty, 1);

                                if (fatherEntityProperty != null)
                                {
                                    if (typeof(IObservableList1N).IsAssignableFrom(fatherEntityProperty.PropertyType)
                                        || typeof(AbstractBindableEntity).IsAssignableFrom(fatherEntityProperty.PropertyType)
                                        ||typeof(IPagedData).IsAssignableFrom(fatherEntityProperty.PropertyType)
                                        || typeof(IPagedData1N).IsAssignableFrom(fatherEntityProperty.PropertyType)
                                        )
                                    {

                                        IList columnsSource = null;
                                        if (typeof(IPagedData1N).IsAssignableFrom(fatherEntityProperty.PropertyType)
                                            || typeof(IObservableList1N).IsAssignableFrom(fatherEntityProperty.PropertyType))
                                        {
                                            // Any mapping through a one-to-many relation is
                                            // reported and skipped, whatever its remaining
                                            // segments are.
                                            messages.Add(new MessageItem("Widget '{0}': controllare il mapping '{1}' espresso per lo Slave1N '{2}', il path non è corretto", -1, MessageType.Warning, item.ModelView.Config.Name, link.EntityProperty, fatherEntityProperty.Name));
                                            continue;
                                        }
                                        else if (typeof(AbstractBindableEntity).IsAssignableFrom(fatherEntityProperty.PropertyType))
                                        {
                                            PropertyInfo slaveProperty = ReflectionHelper.GetProperty(uiWindowManager.GetType(), link.EntityProperty, -1);
                                            if (slaveProperty == null)
                                            {
                                                messages.Add(new MessageItem("Widget '{0}': controllare il mapping '{1}', la proprietà dello Slave {2} non esiste", -1, MessageType.Warning, item.ModelView.Config.Name, link.EntityProperty, fatherEntityProperty.Name));
                                                continue;
                                            }
                                        }

                                        // Se contiene MASTER o SLAVE, provo a recuperare la lista sorgente
                                        if (link.EntityProperty.ToLower().Contains("master") || link.EntityProperty.ToLower().Contains("slave"))
                                        {
                                            // Verifico se è uno slave, se contiene proprio il testo slave, utilizzo il metodo ad hoc
                                            columnsSource = ReflectionHelper.EvaluatePropertyPath<IList>(uiWindowManager, link.EntityProperty, 2);
                                        }

                                        // columnsSource is evaluated only for paths containing
                                        // "master" or "slave" in any case. Otherwise it stays null
                                        // and the field check is skipped.
                                        if (columnsSource != null)
                                        {
                                            IEnumerable<PropertyDescriptorMini> columnProperties = GetItemPropertyDescriptorFromSlave(columnsSource);
                                            // The last segment must match an item property of the
                                            // source list. Example: "Master.Slave.Code" needs a
                                            // "Code" descriptor.
                                            if (columnProperties != null && columnProperties.FirstOrDefault(a => a.Name == arParts[arParts.Length - 1]) == null)
                                            {
                                                // With four segments the message uses the third and
                                                // fourth parts. With three it uses the second and
                                                // third.
                                                if (arParts.Length == 4)
                                                {
                                                    messages.Add(new MessageItem("Widget '{0}': controllare il mapping '{1}', la proprietà {2} dello Slave {3}{4} non esiste", -1, MessageType.Warning, item.ModelView.Config.Name, link.EntityProperty, arParts[3], arParts[2], arParts[3]));
                                                    continue;
                                                }
                                                else
                                                {
                                                    messages.Add(new MessageItem("Widget '{0}': controllare il mapping '{1}', la proprietà {2} dello Slave {3} non esiste", -1, MessageType.Warning, item.ModelView.Config.Name, link.EntityProperty, arParts[2], arParts[1]));
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // propriet inesistente nell'entity
                                    messages.Add(new MessageItem("Widget '{0}': controllare il mapping '{1}', la proprietà dell'entità principale non esiste", -1, MessageType.Warning, item.ModelView.Config.Name, link.EntityProperty));
                                    // The parent path does not resolve, so the link is reported
                                    // and its widget property check is skipped.
                                    continue;
                                }
                            }

                            // Controllo il match della Widget property
                            if (ReflectionHelper.GetProperty(item.ModelView.GetType(), link.WidgetProperty) == null)
                            {
                                messages.Add(new MessageItem("Widget '{0}': controllare il mapping '{1}', la proprietà dell'entità Widget non esiste", -1, MessageType.Warning, item.ModelView.Config.Name, link.WidgetProperty));
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Metodo che valuta la proprietà richiesta settando la proprietà corretta sul controllo
        /// </summary>
        /// <param name="control"></param>
        public static void EvaluateRequiredAttribute(IControlBinding control)
        {
            // Needs RealBindingName and PropertyPath, which CreateAndVerifyBinding sets. Before
            // that, this method does nothing.
            if (control != null && !string.IsNullOrEmpty(control.RealBindingName) && !string.IsNullOrEmpty(control.PropertyPath))
            {
                FrameworkElement element = control as FrameworkElement;
                PropertyInfo prop = null;
                if(control.PropertyPath.StartsWith("Entity.Extensions["))
                {
                    // Non devo fare niente. Le estensioni non sono obbligatorie a livello di attributo standard ( che altrimenti fallirebbe )
                    return;
                }
                else if (control.PropertyPath.StartsWith("Entity.") && !control.PropertyPath.Contains("Extensions"))
                {
                    // se il path inizia per Entity. allora faccio evaluate direttamente sull'Entity e path creato togliendo dalla partenza Entity.
                    // in questo modo posso comprendere se il campo è a NotNull o meno
                    AbstractBindableEntity entity = ReflectionHelper.EvaluatePropertyPath<AbstractBindableEntity>(element.DataContext, "Entity");
                    // The DataContext must expose a non-null Entity. The property is then looked
                    // up on the entity type with the "Entity." prefix removed.
                    prop = ReflectionHelper.GetProperty(entity.GetType(), control.PropertyPath.Replace("Entity.", ""));
                }
                else
                {
                    // altrimenti partendo da dataContext
                    prop = ReflectionHelper.GetProperty(element.DataContext.GetType(), control.PropertyPath);
                }

                SetRequiredOnControlDescriptor(prop, control);
            }
        }

        /// <summary>
        /// Metodo che evalua la proprietà in funzione dell'attributo Required e la assegna sul controllo
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <param name="control"></param>
        private static void SetRequiredOnControlDescriptor(PropertyInfo propertyInfo, IControlBinding control)
        {
            if (propertyInfo != null && control != null)
            {
                // This only ever sets IsRequired to true. A missing attribute never clears a flag
                // set elsewhere.
                if (ReflectionHelper.GetAttribute<RequiredAttribute>(propertyInfo) != null)
                {
                    control.IsRequired = true;
                }
            }
        }


        /// <summary>
        /// Restituisce il ControlDescriptor dal controllo in funzione del tipo di IControlBinding del controllo
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static ControlDescriptor GetControlDescriptorFromElement(FrameworkElement element)
        {
            // IControlBinding is tested first, so an element implementing both interfaces uses its
            // control descriptor property. Other elements get null.
            if (element is IControlBinding control)
            {
                return element.GetValue(control.ControlDescriptorPropertyName) as ControlDescriptor;
            }
            else if (element is IListBinding list)
            {
                return element.GetValue(list.ControlDescriptorPropertyName) as ControlDescriptor;
            }
            return null;
        }

        /// <summary>
        /// Metodo che scorre i column del controllo e crea l'eventuale message di debug
        /// </summary>
        /// <param name="listControl"></param>
        public static void BoundControlDescriptorOnColumnDefinition(IListBinding listControl, MessageList messages)
        {
            // Recupero il ColumnDefinition corrente
            ColumnDefinitions definition = listControl.GetCurrentColumnDefinitions();
            // Without column definitions there is nothing to link, and no warning is raised.
            if (definition == null)
            {
                return;
            }

            // Recupero il manager dal DataContext del Control
            UIManagerBase manager = (listControl as Control).DataContext as UIManagerBase;

            // Se non trovo il manager, interrompo
            if (manager == null)
            {
                // Reached when the DataContext is not a UIManagerBase. listControl itself must be
                // a Control, or the lookup above throws.
                messages.Add(new MessageItem("Nel contesto del controllo associato alla proprietà {0} non è assegnato alcun manager", -1, MessageType.Warning, listControl.PropertyPath));
                return;
            }

            // Itero le proprietà del tipo Manager alla ricerca dei ControlDescriptor
            SetControlDescriptorInstanceOnColumnDefiniton(listControl, definition, manager, messages);

            // Il ListControl ESGrid prevede dei dettagli per creare ciascun controllo di dettaglio
            // Anche per questi devo creare le righe di info dei controlDescriptor mancanti della definizione
            IEnumerable<PropertyInfo> pis = ReflectionHelper.GetProperties(manager.GetType()).Where(a => typeof(ControlDescriptor).IsAssignableFrom(a.PropertyType));
            // Only ESGrid detail columns with a ControlDescriptorName are linked. Names are
            // matched case-insensitively to manager properties of ControlDescriptor type.
            if (listControl is ESGrid list)
            {
                if (list.DetailColumns.Count > 0)
                {
                    foreach (var definitionDetail in list.DetailColumns.Where(a => !string.IsNullOrEmpty(a.ControlDescriptorName)))
                    {
                        var pi = pis.FirstOrDefault(a => a.Name.ToLower() == definitionDetail.ControlDescriptorName.ToLower());
                        if (pi != null)
                        {
                            // The descriptor is assigned even when the property value is null. A
                            // missing property is warned about only when debug alerts are on.
                            ControlDescriptor descriptor = pi.GetValue(manager, null) as ControlDescriptor;
                            ((ITrustedColumnDefinitionAccessor)definitionDetail).Set("ControlDescriptor", descriptor);
                        }
                        else if (!DebugSettings.IgnoreDebugAlert)
                            messages.Add(new MessageItem("Definizione dettaglio {0}: nel manager {1} non è definito un ControlDescriptor con nome {2}", -1, MessageType.Warning, definitionDetail.Description, manager.GetType().Name, definitionDetail.ControlDescriptorName));
                    }
                }
            }
        }

        // END CLASS
    }
}
