/*
 * Lets the user choose which columns of a set of column definitions to export to an Excel file and
 * which export template to use, and also sets the target path and row limit. Init copies the
 * source definitions and proposes a file name in the Excel repository folder that does not already
 * exist. It then binds one selectable row per column. OnApplyTemplate fills the template radio
 * group. On OK the unselected columns are removed from CurrentDefinitions, ExcelTemplateName is
 * set and the parent container is signalled. On Cancel CurrentDefinitions becomes null, and the
 * caller reads the public properties afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;


namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Interaction logic for ExcelColumnSelector.xaml
    /// </summary>
    public partial class ExcelColumnSelector : UserControl, IDialogControl, IDisposable, IUICommandReceiver
    {
        /// <summary>
        /// Default for MaxRowNumber; the value is captured in the property metadata when the static
        /// fields initialise, so changing this field later does not change that default.
        /// </summary>
        public static int MAX_ROWNUMBER = 10000;
        public static readonly DependencyProperty MaxRowNumberProperty = DependencyProperty.Register("MaxRowNumber", typeof(int), typeof(ExcelColumnSelector), new FrameworkPropertyMetadata(MAX_ROWNUMBER));
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register("FilePath", typeof(string), typeof(ExcelColumnSelector), new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Cancelled in Dispose; its token is used for the dispatcher call in ParentWindow and is
        /// handed to child controls through container settings.
        /// </summary>
        protected CancellationTokenSource mCTS;
        private List<string> mExcelTemplateNames;
        private ColumnDefinitions mCurrentDefinitions;
        /// <summary>
        /// One row per column of mCurrentDefinitions, bound to the list; the IsSelected value of
        /// each row decides which definitions ParseColumnDefinitions removes.
        /// </summary>
        private List<UserColumnDefinitionInfo> mDefinition;
        private string standardFilePath = string.Empty;
        private string mDefaultTemplate = string.Empty;
        public ExcelColumnSelector()
        {
            InitializeComponent();
            this.mCTS = new CancellationTokenSource();
        }

        /// <summary>
        /// Becomes true only on a confirmed OK; it stays false after Cancel, or when the
        /// large-export warning is cancelled.
        /// </summary>
        public bool Continue { get; set; }

        public ColumnDefinitions CurrentDefinitions { get { return this.mCurrentDefinitions; } }

        public int MaxRowNumber {
            get { return (int)GetValue(MaxRowNumberProperty); }
            set { SetValue(MaxRowNumberProperty, value); }
        }


        public string FilePath {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public string ExcelTemplateName { get; set; }
        /// <summary>
        /// Looked up again on each read through the dispatcher, using the control's cancellation
        /// token; Execute checks the result for null before forwarding to it.
        /// </summary>
        private WindowBase ParentWindow {
            get {
                return this.Dispatcher.SafeInvoke(() => {
                    return (WindowBase)WpfUtility.GetVisualParent<WindowBase>(this);
                }, this.mCTS.Token);
            }
        }

        /// <summary>
        /// Only names that fail the validity check are changed, by stripping forbidden characters;
        /// valid names are returned unchanged.
        /// </summary>
        private string GetSafeFileName(string name)
        {
            var fileName = name;
            if (!FileHelper.IsValidName(fileName))
            {
                fileName = FileHelper.RemoveForbiddenCharacters(fileName);
            }
            return fileName;
        }

        public void Init(ColumnDefinitions sourceColumnDefinition, string description, List<string> excelTemplateNames, string defaultTemplate = "")
        {
            var folderPath = EstroHelper.GetRepositoryExcelPath();
            var name = description + ".xlsx";
            name = GetSafeFileName(name);
            var fullName = System.IO.Path.Combine(folderPath, name);
            // Evito sovrascrittura aggiungendo un indice incrementale
            var idx = 1;
            while (System.IO.File.Exists(fullName))
            {
                name = GetSafeFileName(description + idx.ToString() + ".xlsx");
                fullName = System.IO.Path.Combine(folderPath, name);
                idx++;
            }
            this.FilePath = System.IO.Path.Combine(folderPath, name);

            var definitions = new List<AbstractDefinition>();
            foreach (var item in sourceColumnDefinition)
            {
                definitions.Add(item);
            }
            // The definitions are gathered into a new ColumnDefinitions held by this control, and
            // OK later removes entries from this collection.
            mCurrentDefinitions = new ColumnDefinitions(definitions.ToArray());
            // GetUserColumnDefinitionInfoList reads mCurrentDefinitions, so this call must come
            // after the assignment above.
            mDefinition = GetUserColumnDefinitionInfoList(this.mCurrentDefinitions);
            var entity = new ColumnListEntity() { ColumnList = new ObservableList<UserColumnDefinitionInfo>(mDefinition) };
            var binding = new Binding("ColumnList");
            binding.Mode = BindingMode.OneWay;
            this.lstProperties.DataContext = entity;
            // The list is bound one way to ColumnList on a private holder object, and the list
            // view is also given the property path and told that its binding is ready.
            this.lstProperties.SetBinding(ESListView.ItemsSourceProperty, binding);
            ((IListBinding)lstProperties).PropertyPath = "ColumnList";
            ((IListBinding)lstProperties).IsDataBindingInitialized = true;
            // Kept for OnApplyTemplate, which builds the template radio items from these names and
            // preselects defaultTemplate.
            this.mExcelTemplateNames = excelTemplateNames;
            this.mDefaultTemplate = defaultTemplate;
            Continue = false;
        }

        /// <summary>
        /// Every row starts selected, with Index counting from 1 in definition order and ItemName
        /// fixed to "Excel"; the rows are built from the mCurrentDefinitions field.
        /// </summary>
        private List<UserColumnDefinitionInfo> GetUserColumnDefinitionInfoList(ColumnDefinitions colDefinition)
        {
            var retVal = new List<UserColumnDefinitionInfo>();
            var k = 1;
            foreach (var item in this.mCurrentDefinitions)
            {
                retVal.Add(new UserColumnDefinitionInfo() { ItemName = "Excel", Index = k, Property = item.Property, Type = this.GetColumnType(item), IsSelected = TempTableColumnIsSelected.Selected, Description = item.Description } );
                k = k + 1;
            }
            return retVal;
        }

        private ColumnType GetColumnType(Type propertyType)
        {
            // The CLR type is first mapped to a database data type; any data type not listed here
            // falls back to BooleanDefinition.
            switch (DBHelper.GetDbColumnType(propertyType))
            {
            case DataType.Boolean:
                return ColumnType.BooleanDefinition;
            case DataType.Date:
                return ColumnType.DateDefinition;
            case DataType.Decimal:
                return ColumnType.DecimalDefinition;
            case DataType.Int:
                return ColumnType.IntegerDefinition;
            case DataType.String:
                return ColumnType.TextDefinition;
            case DataType.Double:
                return ColumnType.DoubleDefinition;
            default:
                return ColumnType.BooleanDefinition;
            }
        }

        /// <summary>
        /// Four definition class names are mapped explicitly; any other class name must match a
        /// ColumnType member name exactly, or Enum.Parse throws ArgumentException.
        /// </summary>
        private ColumnType GetColumnType(AbstractDefinition cd)
        {
            if (cd.GetType().Name == "GraphicComboDefinition")
                return ColumnType.ComboDefinition;
            if (cd.GetType().Name == "ModalDefinition")
                return ColumnType.BooleanDefinition;
            if (cd.GetType().Name == "SelectDefinition")
                return ColumnType.DecimalDefinition;
            if (cd.GetType().Name == "TimeDefinition")
                return ColumnType.TimeDefinition;

            return (ColumnType)Enum.Parse(typeof(ColumnType), cd.GetType().Name);
        }

        class ColumnListEntity
        {

            public ObservableList<UserColumnDefinitionInfo> ColumnList { get; set; }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WpfUtility.InitFontProperties(this);
            BtnOk.Click += new RoutedEventHandler(BtnOk_Click);
            BtnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
        }

        /// <summary>
        /// Skipped in design mode. Otherwise the first column is selected and the template radio
        /// group is filled, starting on "Standard" (value 0) unless an item's text equals the
        /// default template name. ReadExportTemplateName then sets an initial ExcelTemplateName.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                lstProperties.IsDataBindingInitialized = true;
                lstProperties.SelectedIndex = 0;
                var items = this.GetExportTemplateCollection();
                rdBtnTemplate.ItemsSource = items;
                rdBtnTemplate.DataValue = 0;
                if (this.mDefaultTemplate != string.Empty)
                {
                    var defTemplate = items.FirstOrDefault(x => x.Text == this.mDefaultTemplate);
                    if (defTemplate != null)
                        rdBtnTemplate.DataValue = defTemplate.Value;
                }
                this.ReadExportTemplateName();
            }
        }

        /// <summary>
        /// The two built-in choices take values 0 and 1, and extra template names are numbered from
        /// 2 in list order; for example, names ["A","B"] become A=2 and B=3.
        /// </summary>
        private EnumCollection<RadioItem> GetExportTemplateCollection()
        {
            EnumCollection<RadioItem> items = new EnumCollection<RadioItem>();
            items.Add(new RadioItem { Value = 0, Text = "Standard", IsSelected = true});
            items.Add(new RadioItem { Value = 1, Text = "Solo Dati"});

            if (this.mExcelTemplateNames != null)
            {
                var idx = items.Count;
                foreach (var name in this.mExcelTemplateNames)
                {
                    items.Add(new RadioItem { Text = name, Value = idx++});
                }    
            }
            return items;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // A path that is empty or only whitespace keeps the dialog open and shows a message.
            if (string.IsNullOrWhiteSpace(this.FilePath))
            {
                this.ParentWindow.ShowUserMessage(new TextItem("Impostare il percorso del file per l'esportazione"), UserMessageButton.OK, null, null);
                return;
            }

            // At 20000 rows or more the user must confirm: Cancel leaves the dialog open with
            // Continue false, and OK follows the same path as below. The default of 10000 skips
            // the prompt.
            if(this.MaxRowNumber >= 20000)
            {
                ParentWindow.ShowUserMessage(new TextItem("Impostando un numero elevato di record da esportare si può generare instabilità nel sistema"), UserMessageButton.OKCancel,
                    (UserMessageResult userMessageResult) => 
                    {
                        if (userMessageResult == UserMessageResult.Cancel)
                            return;

                        this.Continue = true;
                        ReadUserExcelPreference();
                        HideModal();
                }, null);
            }
            else
            {
                this.Continue = true;
                ReadUserExcelPreference();
                HideModal();
            }

        }

        private void ReadUserExcelPreference()
        {
            // Columns are removed before the template name is read; the caller reads both results
            // after HideModal.
            this.ParseColumnDefinitions();
            this.ReadExportTemplateName();
        }

        private void ReadExportTemplateName()
        {
            // Values 0 and 1 map to fixed internal names. Any other value is looked up in the
            // radio items and that item's text becomes the name. If nothing matches, the previous
            // ExcelTemplateName stays.
            switch (rdBtnTemplate.DataValue)
            {
            case 0:
                ExcelTemplateName = "EXCEL|STANDARD";
                break;
            case 1:
                ExcelTemplateName = "EXCEL|ONLYDATA";
                break;
            default:
                var items = rdBtnTemplate.ItemsSource as EnumCollection<RadioItem>;
                if (items != null)
                {
                    var value = items.FirstOrDefault(a => a.Value == this.rdBtnTemplate.DataValue);
                    if (value != null)
                    {
                        ExcelTemplateName = value.Text;
                    }
                }
                break;
            }

        }

        private void ParseColumnDefinitions()
        {
            // Properties are matched without regard to case, and only the first matching
            // definition is removed for each unselected row.
            var unSelectedList = mDefinition.Where(a => a.IsSelected == TempTableColumnIsSelected.Unselected).ToList();
            foreach (var unSelected in unSelectedList)
            {
                var item = mCurrentDefinitions.Where(a => a.Property.ToLower() == unSelected.Property.ToLower()).FirstOrDefault();
                if (item != null)
                    mCurrentDefinitions.Remove(item);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DoCancel();
        }

        private void DoCancel()
        {
            // A null CurrentDefinitions is how Cancel differs from OK, because HideModal reports
            // the same result in both cases.
            this.mCurrentDefinitions = null;
            HideModal();
        }

        private void HideModal()
        {
            // Setting ChildResult signals the parent container; OK and Cancel both set it to true.
            ParentContainer.ChildResult = true;
        }




        //  IDialogControl Interface
        public IResult ParentContainer { get; set; }

        //  IDialogControl Interface
        public TextItem Caption {
            get {
                return new TextItem("Personalizzazione esportazione excel");
            }
        }

        // IDisposable interface
        public void Dispose()
        {
            // Cancelled first, so work holding this token can see the cancellation before the
            // buttons, list and bindings are torn down.
            this.mCTS.Cancel();
            
            //  Controlli atipici
            this.BtnOk.Click -= new RoutedEventHandler(BtnOk_Click);
            this.BtnCancel.Click -= new RoutedEventHandler(BtnCancel_Click);
            this.BtnOk.DisposeIfPossible();
            this.BtnCancel.DisposeIfPossible();
            // The list's binding and data context are cleared before the list itself is disposed.
            BindingOperations.ClearBinding(this.lstProperties, ESListView.ItemsSourceProperty);
            this.lstProperties.DataContext = null;
            this.lstProperties.DisposeIfPossible();

            //  Questo pezzo deve sempre esserci
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);
            this.CommandBindings.Clear();
            this.Template = null;
        }

        object IUICommandReceiver.Execute(IUICommand command)
        {
            switch (command.Key)
            {
            // Params must be an object array whose first item is the format name; that name
            // indexes the current user's format list.
            case "CtrlGetFormatInfo":
                var formatName = ((object[])command.Params)[0] as string;
                return UserContext.Current.FormatInfoList[formatName];
            case "CtrlGetContainerSettings":
                // Child controls receive the control's cancellation token and the current user's
                // format list.
                var settings = new ContainerSettings();
                if (mCTS != null)
                    settings.CancellationToken = mCTS.Token;
                settings.FormatInfoList = UserContext.Current.FormatInfoList;
                return settings;

            default:
                // Any other key is forwarded to the parent window when one is found; otherwise the
                // method returns null.
                if (this.ParentWindow != null)
                    return ((IUICommandReceiver)this.ParentWindow).Execute(command);
                break;
            }
            return null;
        }

    }
}
