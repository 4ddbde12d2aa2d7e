using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using System.Diagnostics;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.Core;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Windows.Data;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Un oggetto che prevede i metodi necessari alla gestione degli oggetti di tipo IViewMessage.
    /// </summary>
    public static partial class WindowUtility
    {
        #region Metodi pubblici

        /// <summary>
        /// Build della lista degli azioni selezionate che devono essere intercettate a ModalClose, così da non chiamare la validazione e la action execute quando viene premuto il pulsante
        /// </summary>
        /// <param name="commandDescriptorList">CommandDescriptorList</param>
        /// <returns>IList<string></returns>
        public static IList<string> ListCustomClosingAction(List<CommandDescriptor> commandDescriptorList)
        {
            // Names are returned in list order; duplicates are kept.
            return commandDescriptorList.Where(item => { return item.ModalCloseAction == true; }).Select(item => item.Name).ToList();
        }

        /// <summary>
        /// Questo semplice metodo permette di ottenere, se esistono, le routed command su un command binding.
        /// </summary>
        /// <param name="actionName">Nome dell'azione da ricercare</param>
        /// <param name="ownerType">Classe da associare come owner di comando, per funzionare il comando deve avere un ownertype definito</param>
        /// <param name="commandBindings">Command binding su cui effettuare il match</param>
        /// <param name="commandExecuted">Evento da agganciare nel caso in cui sia necessario creare il relativo CommandBinding. Nel caso sia null non fa nulla</param>
        /// <param name="commandCanExecute">Evento da agganciare nel caso in cui sia necessario creare il relativo CommandBinding. Nel caso sia null non fa nulla</param>
        /// <returns>Il RoutedCommand cercato tra i command bindings</returns>
        public static RoutedCommand GetActionCommandBinding(string actionName, Type ownerType, CommandBindingCollection commandBindings, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            //ESBC Reale cercando nei command bindings il command corrispondente
            var commandBinding = commandBindings.OfType<CommandBinding>().FirstOrDefault(a => ((RoutedCommand)a.Command).Name.ToLower() == actionName.ToLower());
            // Every binding in the collection must carry a RoutedCommand with a non-null Name,
            // otherwise the cast or ToLower in the search above throws.
            RoutedCommand myCommand = null;
            if (commandBinding == null)
            {
                //ESBC creo un nuovo
                myCommand = new RoutedCommand(actionName, ownerType);
                // The new binding is added to the collection, so a later call with the same name
                // in any letter case finds it and returns the same command instead of creating
                // another.
                commandBinding = new CommandBinding(myCommand, commandExecuted, commandCanExecute);
                commandBindings.Add(commandBinding);
            }
            else
            {
                myCommand = (RoutedCommand)commandBinding.Command;
            }
            return myCommand;
        }

        /// <summary>
        /// Istanzia l'oggetto da una stringa xaml
        /// </summary>
        /// <param name="xamlContent">Definizione xaml</param>
        /// <returns>Un oggetto di tipo Panel, il quale incorpora la definizione xaml</returns>
        public static Panel LoadContentFromXaml(string xamlContent)
        {
            Panel retValue = null;
            try
            {
                ParserContext pc = new ParserContext();
                // Mapping the default and "x" prefixes lets stored markup omit its xmlns
                // declarations. "WpfControls" maps to the Pellarex.EstroAF.WPF namespace in the
                // WpfEstro assembly.
                pc.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                pc.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                pc.XmlnsDictionary.Add("WpfControls", "clr-namespace:Pellarex.EstroAF.WPF;assembly=WpfEstro");

                // UnicodeEncoding.Unicode yields UTF-16 little-endian bytes. Trim drops leading
                // whitespace so the markup starts with its root element or XML declaration, which
                // must come first.
                MemoryStream memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(xamlContent.Trim()));
                memoryStream.Seek(0, SeekOrigin.Begin);
                // A root element that is not a Panel fails this cast and also ends in the error
                // grid below, so the caller gets a Panel for any outcome that reaches the catch.
                retValue = (Panel)XamlReader.Load(memoryStream, pc);
                retValue.Background = Brushes.Transparent;
                try
                {
                    memoryStream.Close();
                    memoryStream.Dispose();
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                // Parse or cast failures are shown inside the returned panel with the exception
                // message instead of being thrown to the caller.
                TextBlock tb = new TextBlock();
                tb.Text = @"ERRORE IN CARICAMENTO: "+ex.Message;
                tb.Foreground = ThemedResources.FontColor;
                tb.Margin = new Thickness(8);
                retValue = new Grid();
                retValue.Children.Add(tb);
                retValue.Background = Brushes.WhiteSmoke;
            }
            return retValue;
        }

        /// <summary>
        /// Istanzia l'oggetto da un oggetto UIContainer
        /// </summary>
        /// <param name="uiContainer">Definizione xaml</param>
        /// <param name="uiManager">Richiama l'estensione in oggetto di tipo IUIManager</param>
        /// <returns>Un oggetto di tipo Panel, il quale incorpora la definizione xaml</returns>
        public static Panel LoadUIExtension(UIContainer uiContainer, IUIManager uiManager)
        {
            List<UIControl> ctrls = uiContainer.Controls;
            Panel pnl = null;
            try
            {
                switch (uiContainer.Panel)
                {
                    case PanelType.Grid: pnl = new Grid(); break;
                    case PanelType.Stack: pnl = new StackPanel(); break;
                    case PanelType.Wrap: pnl = new WrapPanel(); break;
                    default: break;
                }
                pnl.Margin = new Thickness(0, 0, 8, 8);
                pnl.HorizontalAlignment = HorizontalAlignment.Stretch;
                pnl.FlowDirection = FlowDirection.LeftToRight;
                pnl.VerticalAlignment = VerticalAlignment.Top;

                FrameworkElement uiElem = null;

                foreach (UIControl ctrlDef in ctrls)
                {
                    // Enum.Parse with two arguments is case-sensitive; a name not in ControlType
                    // throws and the whole panel is replaced by the error grid below.
                    ControlType ctrlEnum = (ControlType)Enum.Parse(typeof(ControlType), ctrlDef.ControlType);
                    uiElem = ESControlFactory(ctrlEnum, ctrlDef);
                    uiElem.Name = ctrlDef.ControlName;
                    uiElem.Margin = new Thickness(8, 8, 0, 0);
                    // A width of NaN or 0 in the definition falls back to 200.
                    uiElem.Width = Double.IsNaN(ctrlDef.Width) || ctrlDef.Width == 0 ? 200 : ctrlDef.Width;
                    uiElem.HorizontalAlignment = HorizontalAlignment.Left;
                    uiElem.VerticalAlignment = VerticalAlignment.Top;

                    if (!string.IsNullOrEmpty(ctrlDef.Margin))
                    {
                        var split = ctrlDef.Margin.Split(",".ToCharArray());
                        uiElem.Margin = new Thickness(Convert.ToDouble(split[0]), Convert.ToDouble(split[1]), Convert.ToDouble(split[2]), Convert.ToDouble(split[3]));
                    }
                    // SE RICHIESTO MODIFICO IL COMPORTAMENTO (per le text modifico VerticalAlignment in relazione al numero di righe!)
                    if (ctrlEnum == ControlType.ESText)
                    {
                        // The casts to ESText hold because ESControlFactory creates an ESText for
                        // ControlType.TextBox.
                        if (ctrlDef.Rows > 1)
                        {
                            ((ESText)uiElem).OverrideVerticalAlignment = true;
                            ((ESText)uiElem).Rows = ctrlDef.Rows;
                        }
                        ((ESText)uiElem).TextType = ctrlDef.TextType;
                    }

                    // A failure while binding the control descriptor only marks this control with
                    // an error message; the control is still added and the loop goes on.
                    try
                    {
                        if (!string.IsNullOrEmpty(ctrlDef.ControlDescriptor))
                        {
                            Binding bind = new Binding(ParseExtensionBindingExpression(ctrlDef.ControlDescriptor, null, true));
                            uiElem.SetBinding(((IControlBinding)uiElem).ControlDescriptorPropertyName, bind);
                        }
                    }
                    catch
                    {
                        ((IControlBinding)uiElem).ErrorMessage = new TextItem("Errore in binding del Control Descriptor", -1).Text;
                    }

                    pnl.Children.Add(uiElem);
                }
            }
            catch (Exception ex)
            {
                // Any other failure while building the controls discards the partly filled panel
                // and returns a grid that shows the exception message.
                TextBlock tb = new TextBlock();
                tb.Text = @"ERRORE IN CARICAMENTO: " + ex.Message;
                pnl = new Grid();
                pnl.Children.Add(tb);
                pnl.Background = Brushes.Transparent;
            }
            return pnl;
        }

        #region UI Estension Grid Auto Version

        /// <summary>
        /// Istanzia l'oggetto da un oggetto UIContainer relativo ad una griglia
        /// </summary>
        /// <param name="uiGridContainer">Definizione xaml</param>
        /// <param name="uiManager">Richiama l'estensione in oggetto di tipo IUIManager</param>
        /// <returns>Un oggetto di tipo Panel, il quale incorpora la definizione xaml</returns>
        public static Grid LoadUIExtensionGridAuto(UIGridContainer uiGridContainer, IUIManager uiManager)
        {
            // The grid is created before the try, and the catch swaps in a new grid, so the method
            // returns a Grid whichever way it ends.
            Grid pnl = new Grid();
            try
            {
                pnl.Margin = new Thickness(8);
                pnl.VerticalAlignment = VerticalAlignment.Stretch;
                pnl.HorizontalAlignment = HorizontalAlignment.Stretch;
                pnl.FlowDirection = FlowDirection.LeftToRight;

                ESGrid grid = new ESGrid();
                // The grid is configured from the container's ItemsSource and Description.
                grid.AutoProperty = uiGridContainer.ItemsSource;
                grid.Description = uiGridContainer.Description;
                grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                grid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                if (!string.IsNullOrEmpty(uiGridContainer.ControlDescriptor))
                {
                    var bind = new Binding(uiGridContainer.ControlDescriptor);
                    grid.SetBinding(((IListBinding)grid).ControlDescriptorPropertyName, bind);
                }
                pnl.Children.Add(grid);
            }
            catch (Exception ex)
            {
                TextBlock tb = new TextBlock();
                tb.Text = @"ERRORE IN CARICAMENTO: " + ex.Message;
                pnl = new Grid();
                pnl.Children.Add(tb);
                pnl.Background = Brushes.Transparent;
            }
            return pnl;
        }

        #endregion

        #region Metodi privati

        private static FrameworkElement ESControlFactory(ControlType type, UIControl definition)
        {
            FrameworkElement uiElem = null;

            switch (type)
            {
                case ControlType.ESCheckBox:
                    uiElem = new ESCheckBox();
                    break;
                case ControlType.ESCode:
                    uiElem = new ESCode()
                    {
                        ViewName = definition.ViewName,
                        EditWidthPerc = definition.EditWidthPerc,
                        IsLabelVisible = definition.IsLabelVisible
                    };
                    break;
                case ControlType.ESDate:
                    var esd = new ESDate();
                    // FormatInfoName is set only when the definition provides one, so an empty
                    // value leaves the control's own format in place.
                    if(!string.IsNullOrEmpty(definition.FormatInfo))
                    {
                        esd.FormatInfoName = definition.FormatInfo;
                    }
                    uiElem = esd;
                    break;
                case ControlType.ESDecimal:
                    var esdec = new ESDecimal();
                    if (!string.IsNullOrEmpty(definition.FormatInfo))
                    {
                        esdec.FormatInfoName = definition.FormatInfo;
                    }
                    uiElem = esdec;
                    break;
                case ControlType.ESDouble:
                    var desdou = new ESDouble();
                    if (!string.IsNullOrEmpty(definition.FormatInfo))
                    {
                        desdou.FormatInfoName = definition.FormatInfo;
                    }
                    uiElem = desdou;
                    break;
                case ControlType.ESInteger:
                    var desi = new ESInteger();
                    if (!string.IsNullOrEmpty(definition.FormatInfo))
                    {
                        desi.FormatInfoName = definition.FormatInfo;
                    }
                    uiElem = desi;
                    break;
                case ControlType.ESTime:
                    var dest = new ESTime();
                    if (!string.IsNullOrEmpty(definition.FormatInfo))
                    {
                        dest.FormatInfoName = definition.FormatInfo;
                    }
                    uiElem = dest;
                    break;
                case ControlType.ESText:
                    uiElem = new ESText();
                    break;
                case ControlType.ESLabel:
                    uiElem = new ESLabel(){ Text = definition.Description};
                    break;
                case ControlType.ESPassword:
                    uiElem = new ESPassword();
                    break;
                case ControlType.ESRadioButtonList:
                    uiElem = new ESRadioButtonList();
                    break;
                case ControlType.ESCheckBoxList:
                    uiElem = new ESCheckBoxList();
                    break;
                case ControlType.ESComboBox:
                    uiElem = new ESComboBox() { EnumName = definition.EnumName};
                    break;
                default:
                    return null;
            };

            // Controls that implement IControlBinding receive the bound property, description and
            // required flag from the definition; others keep their own defaults.
            var casted = uiElem as IControlBinding;
            if (casted != null)
            {
                casted.AutoProperty = definition.DataValue;
                casted.Description = definition.Description;
                casted.IsRequired = definition.IsRequired;
            }

            return uiElem;
        }

        #endregion

        #endregion
        #region Helper methods

        /// <summary>
        /// Individua la proprieta' che e' in modifica
        /// </summary>
        /// <returns>La proprieta che e' in modifica, null se non trova alcun elemento valido</returns>
        public static IControlBinding GetFocusedIControlBinding()
        {
            return WpfUtility.GetFocusedIControlBinding();
        }

        /// <summary>
        /// Metodo da richiamare per validare il campo in modifica, utilizzato per raccogliere i controlli in cache
        /// </summary>
        /// <param name="parent">Contenitore da verificare</param>
        /// <param name="callback">Funzione di callback che viene passato il valore che determina se il controllo ha raccolto valori non validi</param>
        /// <remarks>
        /// I controlli devono implementare l'interfaccia IControlBinding
        /// </remarks>
        public static void ValidateCurrentControl(ContentControl parent, Action<bool> callback)
        {
            WpfUtility.ValidateCurrentControl(parent, callback);
        }

        /// <summary>
        /// Metodo da richiamare per eliminare il campo in modifica, utilizzato per reimpostare i controlli in cache
        /// </summary>
        public static void RejectChangesOnCurrentControl(bool isClosingWindow = false)
        {
            var currentControl = WindowUtility.GetFocusedIControlBinding();
            if (currentControl != null)
            {
                if (isClosingWindow)
                {
                    //sbindo manualmente!
                    currentControl.IsDataBindingInitialized = false;
                    // Order matters: the binding is removed before RejectChanges, so the value
                    // restored from the cache is not pushed back through the binding to the source
                    // while the window closes.
                    BindingOperations.ClearBinding(currentControl as DependencyObject, currentControl.DataPropertyName);
                }
                currentControl.RejectChanges();
            }
        }

        /// <summary>
        /// Individua l'elemento successivo all'UIElement corrente se esiste la relativa griglia, oppure null se non è possibile individuare l'elemento successivo tramite la griglia
        /// </summary>
        /// <param name="shiftPressed">Individua se si è premuto il tasto SHIFT della tastiera</param>
        /// <returns>Individua l'elemento successivo all'UIElement corrente se esiste la relativa griglia, oppure null se non è possibile individuare l'elemento successivo tramite la griglia</returns>
        internal static UIElement FindNextElementFromESGrid(bool shiftPressed)
        {
            UIElement retValue = null;
            //Nel caso di ESGrid che si trova dentro un oggetto di tipo ESFilter, il movimento sopra/sotto deve partire in ESGrid.
            //Quindi selezioniamo il predecessore dell'elemento che ha il focus (ES) all'interno del ESGrid.
            UIElement currentElement = Keyboard.FocusedElement as UIElement;
            // Returns null unless the focused element is an IControlBinding placed inside an
            // ESGrid.
            if (currentElement is IControlBinding)
            {
                //Individua il currentEditElement all'interno del massimo livello possibile
                ESGrid gridParent = WpfUtility.GetVisualParent<ESGrid>(currentElement as DependencyObject);
                if (gridParent != null)
                {
                    //Predizione del focus su ESGrid
                    DependencyObject gridParentElem = gridParent.PredictFocus(!shiftPressed ? FocusNavigationDirection.Right : FocusNavigationDirection.Left);
                    // Only data controls, list controls and ESButton are accepted as targets; any
                    // other predicted element counts as not found.
                    if (gridParentElem is IControlBinding || gridParentElem is IListBinding || gridParentElem is ESButton)
                    {
                        retValue = gridParentElem as UIElement;
                    }

                    // Only when no accepted element lies sideways is focus moved out of the grid:
                    // Down normally, Up with Shift.
                    if (retValue == null)
                    {
                        //Predizione del focus per uscire dalla griglia, anche nel caso in cui abbiamo una grid al di fuori
                        DependencyObject parentKeyboardFocus = gridParent.PredictFocus(!shiftPressed ? FocusNavigationDirection.Down : FocusNavigationDirection.Up);
                        if (parentKeyboardFocus is IControlBinding || parentKeyboardFocus is IListBinding || parentKeyboardFocus is ESButton)
                        {
                            retValue = parentKeyboardFocus as UIElement;
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Questo metodo aggiorna una proprietà di tipo entity, quando questa implementa IPagedData1N
        /// </summary>
        /// <param name="entity">Entità da aggiornare</param>
        /// <param name="tempMasterSlave">Nuovo riferimento master slave da aggiornare all'entità passata come parametro. È necessario che il Name coincida con quello della proprietà che definisce il master slave</param>
        internal static void UpdateMasterSlaveProperty(AbstractBindableEntity entity, IPagedData1N tempMasterSlave)
        {
            var masterSlaveCollection = ((ICustomTypeDescriptor)entity).GetProperties().Cast<PropertyDescriptor>().Where(a => typeof(IPagedData1N).IsAssignableFrom(a.PropertyType)).Select(a => new { PagedData = a.GetValue(entity) as TempTable1N, PropertyDescriptor = a });
            if (masterSlaveCollection != null)
            {
                var currentPropertyDescriptor = masterSlaveCollection.FirstOrDefault(b => b.PagedData is AbstractPagedData1N && ((AbstractPagedData1N)b.PagedData).Name == tempMasterSlave.Name);
                if (currentPropertyDescriptor != null)
                {
                    //Nuovo collegamento PagedData (con relome NameProperty - InizialName)
                    currentPropertyDescriptor.PropertyDescriptor.SetValue(entity, tempMasterSlave);
                }
                else
                {
                    throw new Exception(string.Format("Non esiste nell'entità una proprietà di tipo IPagedData1N che si identifichi come IPagedData1N richiesto = {0}", tempMasterSlave.Name));
                }
            }
        }

        /// <summary>
        /// Individua se l'elemento può essere visibile per l'utente
        /// </summary>
        /// <param name="element">Elemento da analizzare</param>
        /// <param name="editable">Individua se l'elemento è in editable mode</param>
        /// <returns>Individua se l'elemento può essere visibile per l'utente</returns>
        internal static bool CheckFocusableUIElement(UIElement element, bool editable)
        {
            IControlBinding controlBinding = element as IControlBinding;
            if (controlBinding != null)
            {
                // True only for enabled controls whose read-only state is the opposite of the
                // requested mode: editable needs IsReadonly false, not editable needs IsReadonly
                // true.
                return controlBinding.IsReadonly == !editable && element.IsEnabled;
            }
            IListBinding listBinding = element as IListBinding;
            if (listBinding != null)
            {
                return element.IsEnabled && listBinding.IsReadonly == !editable;
            }
            // Elements that are neither IControlBinding nor IListBinding are never treated as
            // focusable here.
            return false;
        }

        #endregion
        #region Informazioni per il campo e traduzioni nomi campi

        /// <summary>
        /// Individua le informazioni di traduzione basandosi sulle dichiarazioni di colonna fornite
        /// </summary>
        /// <param name="objectType">Tipo ienttità da analizzare</param>
        /// <param name="dictionary">Definizione delle informazioni di traduzione dei campi</param>
        /// <returns></returns>
        internal static Dictionary<string, FieldColumnInfo> TranslateFieldInfo(Type objectType, Dictionary<string, FieldColumnInfo> dictionary)
        {

            // Non-public instance properties are searched as well, so a ColumnAttribute on a
            // private property still matches.
            var customAttributes = objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var retValue = new Dictionary<string, FieldColumnInfo>();
            string newKey = null;
            FieldColumnInfo newValue = null;
            //Raccolta
            foreach (var item in dictionary)
            {
                // Matching order: first a property whose ColumnAttribute Name equals the key. Only
                // if none matches, a property with a ColumnAttribute that has no Name and whose
                // own name equals the key.
                var prop = customAttributes.FirstOrDefault(a => a.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault(b => ((ColumnAttribute)b).Name == item.Key) != null);
                if (prop == null)
                {
                    prop = customAttributes.FirstOrDefault(a => a.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault(b => string.IsNullOrEmpty(((ColumnAttribute)b).Name) && a.Name == item.Key) != null);
                }
                if (prop != null)
                {
                    //Record valido, modifico le chiavi, riaggiungo l'info nel dictionary
                    newKey = prop.Name;
                    // Values are cloned, so later changes to the result do not reach the caller's
                    // dictionary.
                    newValue = item.Value.Clone() as FieldColumnInfo;
                    retValue.Add(newKey, newValue);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Questo metodo restituisce le proprietà che sono richiede per la raccolta delle informazioni di campo
        /// </summary>
        /// <param name="objectType">Tipo da analizzare</param>
        /// <returns>Dictionary delle informazioni di base</returns>
        internal static Dictionary<string, FieldColumnInfo> GetFieldInfo(Type objectType)
        {
            var customAttributes = ReflectionHelper.GetPropertiesByAttribute<StringLenAttribute>(objectType);
            var retValue = new Dictionary<string, FieldColumnInfo>();
            foreach(var item in customAttributes)
            {
                retValue.Add(item.Name, new FieldColumnInfo(item.Name, item.DeclaringType, ReflectionHelper.GetAttribute<StringLenAttribute>(item).Len));
            }
            return retValue;
        }

        #endregion

        internal static object FindControlDescriptor(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Questo metodo richiama la finestra di apertura di un file per il caricamento dati, restituendo il path del file selezionato
        /// </summary>
        /// <returns></returns>
        public static string OpenFileDialog(string initialPath, string filters)
        {

            // Create OpenFileDialog 
            OpenFileDialog dlg = new OpenFileDialog();
            // An empty initial path leaves the dialog's default folder, while an empty filter
            // string is still assigned because only null is skipped.
            if (!string.IsNullOrEmpty(initialPath))
            {
                dlg.InitialDirectory = initialPath;
            }
            if (filters != null)
            {
                dlg.Filter = filters;
            }

            // Query user for filename to use
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                return dlg.FileName;
            }
            else
            {
                // Null means the user cancelled the dialog.
                return null;
            }
        }

        /// <summary>
        /// Gestisce l'avvio e la chiamata di visualizzazione dell'export, se non può visualizzare il file perchè non esiste il programma per elaborarlo visualizza un messaggio alternativo, se il file è utilizzato da un processo non lo scrive.
        /// </summary>
        /// <param name="win">Finestra chiamante</param>
        /// <param name="fileName">File da aprire</param>
        /// <param name="result">Contenuto binario del file</param>
        public static void SaveExportedFile(ItemWindowBase win, string fileName, BinaryResultEntity result)
        {
            try
            {
                // Only an IOException, such as the file being in use, is reported and stops here;
                // other exceptions from the write reach the caller.
                result.BytesToFile(fileName);
            }
            catch (IOException)
            {
                win.ShowUserMessage(new TextItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, fileName), UserMessageButton.OK, (button) => { return; }, (ex) => { return; }, DialogWindowMode.OnlyExternal);
                return;
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        // Starting a Process with a document path opens it in the program
                        // associated with its extension; when there is none, Start throws and the
                        // message below is shown.
                        Process prc = new Process { StartInfo = { FileName = fileName } };
                        prc.Start();
                    }
                    catch (Exception)
                    {
                        win.ShowUserMessage(new TextItem("Non è stato possibile visualizzare il file esportato \"{0}\". Verificare sia installato un programma per la visualizzazione", -1, fileName), UserMessageButton.OK, (message) => { return; }, (ex) => { return; }, DialogWindowMode.OnlyExternal);
                    }
                }
            }
        }

        /// <summary>
        /// Questo metodo richiama la finestra di impostazione di un file per la scrittura del file
        /// </summary>
        /// <param name="win">Finestra da cui viene chiamata la funzione</param>
        /// <param name="initialPath">Path iniziale da aprire</param>
        /// <param name="filters">Filtri di selezione</param>
        /// <returns></returns>
        public static string SaveFileDialog(WindowBase win, string initialPath, string filters)
        {

            // Create SaveFileDialog 
            SaveFileDialog dlg = new SaveFileDialog();

            if (!string.IsNullOrEmpty(initialPath))
            {
                dlg.InitialDirectory = initialPath;
            }
            if (filters != null)
            {
                dlg.Filter = filters;
            }

            // ShowDialog returns a nullable bool; Value makes a null result throw instead of
            // counting as cancel.
            var x = dlg.ShowDialog().Value;
            // Process save file dialog box results 
            if (x)
            {
                MessageList messages = new MessageList();
                // Save document 
                string filename = dlg.FileName;
                FileInfo f = new FileInfo(filename);
                // The chosen folder is stored as "LastDialogPath" as soon as the user confirms,
                // before any write check, so it is kept even when null is returned below.
                UserContext.Current.SetData("LastDialogPath", f.DirectoryName);
                if (File.Exists(filename))
                {
                    // An existing file is only checked for the read-only flag; it is not opened or
                    // probed here.
                    if (f.IsReadOnly)
                    {
                        messages.Add(new MessageItem("Il file <{0}> non è scrivibile", -1, MessageType.Error, filename));
                        win.ShowUserMessage(new TextItem("Attenzione", -1), messages);
                        return null;
                    }
                }
                else
                {
                    // Write access to a new file is checked by writing and deleting a sibling file
                    // with the chosen name prefixed by "tc_" and a unique identifier, e.g.
                    // "C:\out\data.csv" is probed as "C:\out\tc_<guid>_data.csv". The finally block
                    // removes the probe whether or not the write succeeded.
                    string probeFilename = Path.Combine(f.DirectoryName, "tc_" + Guid.NewGuid().ToString("N") + "_" + f.Name);
                    try
                    {
                        StreamWriter sw = new StreamWriter(probeFilename, false);
                        sw.Write("test");
                        sw.Flush();
                        sw.Close();
                        //si puo' fare
                    }
                    catch (Exception)
                    {
                        messages.Add(new MessageItem("Non è possibile scrivere al path selezionato", -1, MessageType.Error, filename));
                        win.ShowUserMessage(new TextItem("Attenzione", -1), messages);
                        filename = null;
                    }
                    finally
                    {
                        File.Delete(probeFilename);
                    }
                }
                return filename;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Scrive un file di testo tramite UTF-8 Encoding
        /// </summary>
        /// <param name="filePath">File da scrivere</param>
        /// <param name="fileContent">Contenuto dil file</param>
        /// <param name="callback">Passa true se l'operazione si è conclusa con successo, false se l'operazione non si è conclusa positivamente</param>
        public static void WriteTextFile(ItemWindowBase win, string filePath, string fileContent, Action<bool> callback)
        {
            WriteTextFile(win, filePath, fileContent, null, callback);
        }

        /// <summary>
        /// Scrive un file di testo tramite la codifica di encoding
        /// </summary>
        /// <param name="filePath">File da scrivere</param>
        /// <param name="fileContent">Contenuto dil file</param>
        /// <param name="encoding">Codifica da usare</param>
        /// <param name="callback">Passa true se l'operazione si è conclusa con successo, false se l'operazione non si è conclusa positivamente</param>
        public static void WriteTextFile(ItemWindowBase win, string filePath, string fileContent, Encoding encoding, Action<bool> callback)
        {
            // An empty path or empty content never writes anything and reports false at once.
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(fileContent))
            {
                callback(false);
                return;
            }
            StreamWriter sw = null;
            TextItem msg = null;
            try
            {
                if (encoding == null)
                {
                    // Without an encoding StreamWriter writes UTF-8 without a byte order mark.
                    sw = new StreamWriter(filePath, false);
                }
                else
                {
                    sw = new StreamWriter(filePath, false, encoding);
                }
                sw.Write(fileContent);
                sw.Flush();
            }
            catch (Exception ex)
            {
                msg = new TextItem("Non è stato possibile accedere al file <{0}>, si è verificato l'errore <{1}>. Vuoi riprovare?", -1, filePath, ex.Message);
            }
            finally
            {
                // The writer is closed before any message is shown, so the file handle is released
                // before the user chooses to retry.
                if (sw != null)
                {
                    sw.Close();
                }
            }
            if (msg != null)
            {
                win.ShowUserMessage(msg, UserMessageButton.YesNo, (result) =>
                {
                    if (result == UserMessageResult.Yes)
                    {
                        //Richiama il salvataggio del file
                        WriteTextFile(win, filePath, fileContent, encoding, callback);
                    }
                    else
                    {
                        callback(false);
                    }
                }, (ex) =>
                {
                    win.ShowUserMessage(ex, () => { return; }, DialogWindowMode.OnlyExternal);
                }, DialogWindowMode.OnlyExternal);
            }
            else
            {
                callback(true);
            }
        }

        /// <summary>
        /// Setta l'icona ereditata come quella ella windows master
        /// </summary>
        /// <param name="win">Finestra su cui impostare il valore</param>
        public static void SetApplicationIcon(IItemWindow win)
        {
            SetApplicationIcon(win as Window);
        }
        /// <summary>
        /// Setta l'icona ereditata come quella ella windows master
        /// </summary>
        /// <param name="win">Finestra su cui impostare il valore</param>
        public static void SetApplicationIcon(Window win)
        {
            // An icon already set on the window is kept; only a missing one is taken from the main
            // window.
            if (win.Icon == null)
            {
                win.Icon = Application.Current.MainWindow.Icon;
            }
        }
    }
}
