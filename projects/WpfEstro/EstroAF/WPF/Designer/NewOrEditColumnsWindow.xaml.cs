/*
 * A WPF modal dialog for choosing and configuring a view's columns. It keeps two lists: the chosen
 * columns and the ones still available. It moves entries between them and shows or hides the
 * editing fields that fit the selected column's type. A caller goes through IUIColumnsEditor.Open,
 * which fills both collections, selects the first entries and blocks in ShowDialog. On OK every
 * chosen column is validated and copied into mColumns, which the interface's Columns property
 * returns. Column types appear as Italian display strings through ColumnToDescriptionConveter, and
 * the type ComboBox handler converts them back to drive EnsureColumnType.
 */
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Interaction logic for NewOrEditColumnsWindow.xaml
    /// </summary>
    public partial class NewOrEditColumnsWindow : Window, IUIColumnsEditor, IDesignerPropertyTypeEditorComponent
    {
        /// <summary>
        /// Result read through IUIColumnsEditor.Columns. It is set only when OK passes validation
        /// and is reset to null by Cancel, so it stays null unless the user confirmed.
        /// </summary>
        private List<UIColumnEditorEntity> mColumns;

        /// <summary>
        /// Key passed to every DesignerWindowManager this dialog creates, so the view and enum
        /// pickers resolve against the same component.
        /// </summary>
        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }
        /// <summary>
        /// Explicit interface members are not reachable through a plain this, so this cast exposes
        /// ResolveComponentKey to the picker handlers.
        /// </summary>
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent => this as IDesignerPropertyTypeEditorComponent;

        public NewOrEditColumnsWindow()
        {
            InitializeComponent();

            // TryFindResource returns null when the style is not found, and the as cast then
            // leaves Style null rather than throwing.
            Style = TryFindResource("DesignerWindowStyle") as Style;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // These labels must match ColumnToDescriptionConveter's strings exactly, because
            // ComboBox_SelectionChanged converts the chosen label back. "Testo" has no own case
            // there and reaches TextDefinition through the default branch.
            ColumnTypes = new List<string>()
            {
                "Azione",
                "Booleano",
                "ESCode",
                "ComboBox",
                "Data",
                "Decimale",
                "Intero",
                "Modale",
                "Numero in virgola mobile",
                "Tempo",
                "Testo",
            };

            // Labels must match the strings handled by TextTypeToStringConverter; anything else is
            // read back as TextType.Text.
            TextTypes = new List<string>()
            {
                "Testo",
                "Email",
            };
        }

        /// <summary>
        /// The chosen columns. Open replaces this with a new collection, the add and remove
        /// handlers change it in place, and Cancel sets it to null.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(ObservableCollection<UIColumnEditorEntity>), typeof(NewOrEditColumnsWindow), new PropertyMetadata(null));

        public ObservableCollection<UIColumnEditorEntity> Columns
        {
            get { return (ObservableCollection<UIColumnEditorEntity>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }
        /// <summary>
        /// Returns the snapshot taken on OK, not the live Columns collection, so later edits to
        /// Columns are not seen here.
        /// </summary>
        List<UIColumnEditorEntity> IUIColumnsEditor.Columns => mColumns;

        /// <summary>
        /// Columns the user may still add. Open builds it from the caller's candidates minus those
        /// already chosen and minus PropertiesToExclude.
        /// </summary>
        public static readonly DependencyProperty AvailableColumnsProperty = DependencyProperty.Register("AvailableColumns", typeof(ObservableCollection<UIColumnEditorEntity>), typeof(NewOrEditColumnsWindow), new PropertyMetadata(null));

        public ObservableCollection<UIColumnEditorEntity> AvailableColumns
        {
            get { return (ObservableCollection<UIColumnEditorEntity>)GetValue(AvailableColumnsProperty); }
            set { SetValue(AvailableColumnsProperty, value); }
        }

        /// <summary>
        /// All the visibility properties below default to Collapsed; EnsureColumnType resets and
        /// sets them together each time a type is chosen.
        /// </summary>
        public static readonly DependencyProperty ViewNameVisibilityProperty = DependencyProperty.Register("ViewNameVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ViewNameVisibility
        {
            get { return (Visibility)GetValue(ViewNameVisibilityProperty); }
            set { SetValue(ViewNameVisibilityProperty, value); }
        }

        public static readonly DependencyProperty EnumNameVisibilityProperty = DependencyProperty.Register("EnumNameVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility EnumNameVisibility
        {
            get { return (Visibility)GetValue(EnumNameVisibilityProperty); }
            set { SetValue(EnumNameVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ItemNameVisibilityProperty = DependencyProperty.Register("ItemNameVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ItemNameVisibility
        {
            get { return (Visibility)GetValue(ItemNameVisibilityProperty); }
            set { SetValue(ItemNameVisibilityProperty, value); }
        }

        public static readonly DependencyProperty PropertyVisibilityProperty = DependencyProperty.Register("PropertyVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility PropertyVisibility
        {
            get { return (Visibility)GetValue(PropertyVisibilityProperty); }
            set { SetValue(PropertyVisibilityProperty, value); }
        }

        public static readonly DependencyProperty DescriptionVisibilityProperty = DependencyProperty.Register("DescriptionVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility DescriptionVisibility
        {
            get { return (Visibility)GetValue(DescriptionVisibilityProperty); }
            set { SetValue(DescriptionVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ActionVisibilityProperty = DependencyProperty.Register("ActionVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ActionVisibility
        {
            get { return (Visibility)GetValue(ActionVisibilityProperty); }
            set { SetValue(ActionVisibilityProperty, value); }
        }

        public static readonly DependencyProperty IsReadOnlyVisibilityProperty = DependencyProperty.Register("IsReadOnlyVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility IsReadOnlyVisibility
        {
            get { return (Visibility)GetValue(IsReadOnlyVisibilityProperty); }
            set { SetValue(IsReadOnlyVisibilityProperty, value); }
        }

        public static readonly DependencyProperty TextTypeVisibilityProperty = DependencyProperty.Register("TextTypeVisibility", typeof(Visibility), typeof(NewOrEditColumnsWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility TextTypeVisibility
        {
            get { return (Visibility)GetValue(TextTypeVisibilityProperty); }
            set { SetValue(TextTypeVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ColumnTypesProperty = DependencyProperty.Register("ColumnTypes", typeof(List<string>), typeof(NewOrEditColumnsWindow), new PropertyMetadata(null));

        public List<string> ColumnTypes
        {
            get { return (List<string>)GetValue(ColumnTypesProperty); }
            set { SetValue(ColumnTypesProperty, value); }
        }

        public static readonly DependencyProperty TextTypesProperty = DependencyProperty.Register("TextTypes", typeof(List<string>), typeof(NewOrEditColumnsWindow), new PropertyMetadata(null));
        public List<string> TextTypes
        {
            get { return (List<string>)GetValue(TextTypesProperty); }
            set { SetValue(TextTypesProperty, value); }
        }
        /// <summary>
        /// Join pairs each chosen column with the available entries of the same Property and keeps
        /// the available side. Except then removes those entries (also dropping duplicates, as
        /// Except yields distinct items), and the exclusion list is applied. Example: chosen
        /// "Code", available "Code", "Name", "State" gives Join ["Code"], Except ["Name", "State"],
        /// filter ["Name"]. ShowDialog blocks until a button sets DialogResult.
        /// </summary>
        void IUIColumnsEditor.Open(List<UIColumnEditorEntity> columns, List<UIColumnEditorEntity> columnsAvailable)
        {
            // The caller's list is copied into a new collection, so adding or removing here does
            // not change that list; the entities themselves are shared.
            Columns = new ObservableCollection<UIColumnEditorEntity>(columns);

            var availableColumns = columns
                .Join(
                    columnsAvailable,
                    a => a.Property,
                    b => b.Property,
                    (c, d) => d                            
                    )               
                .ToList();

            var pc = columnsAvailable.Except(availableColumns).Where(b => !PropertiesToExclude.Contains(b.Property)).ToList();

            // When nothing is left to add, a placeholder with Property "@" is offered;
            // BtnAdd_Click recognises it and creates a new text column instead.
            if (pc.Count==0)
            {
                pc.Insert(0, new UIColumnEditorEntity() { Description = "Nuova colonna", Property = "@"});
            }

            AvailableColumns = new ObservableCollection<UIColumnEditorEntity>(pc);

            // Selecting the first column raises LstColumns_SelectionChanged, which sets the field
            // visibility for that column's type.
            lstColumns.SelectedIndex = 0;
            lstAvailableColumns.SelectedIndex = 0;
            // Must run after both collections are assigned, because it reads their counts.
            SetIsEnabledOnMoveButton();
            ShowDialog();
        }

        /// <summary>
        /// Only a column set with no errors is copied and closes the dialog. Otherwise the error
        /// texts are shown, one per line, and the dialog stays open for correction.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            MessageList messageList = ValidateColumns();
            if (!messageList.HasErrors)
            {
                mColumns = Columns.ToList();
                DialogResult = true;
            }
            else
            {
                var sb = new StringBuilder();
                messageList.Where(a => a.Type == MessageType.Error).ToList().ForEach(b =>
                {
                    sb.AppendLine(((TextItem)b).Text);
                });
                System.Windows.MessageBox.Show(sb.ToString(), "Definizione non corretta");
                sb.Clear();
            }

        }

         /// <summary>
         /// Property names never offered in the available list. The filter is applied only in Open,
         /// not to columns the caller already chose.
         /// </summary>
         private static string[] PropertiesToExclude =
           {
                "State",
                "FromTemplate",
                "Fields",
                "Extensions",
                "Input",
                "IdColumn",
                "TempTableColumnState",
                "IsSelected",
                "DisableStateChange",
            }; 

        /// <summary>
        /// Every column is checked even after an error, so the message list gathers all problems in
        /// one pass.
        /// </summary>
        private MessageList ValidateColumns()
        {
            MessageList messages = new MessageList();
            this.Columns
                .ToList()
                .ForEach(a => ValidateColumn(messages, a));

            return messages;
        }

        private void ValidateColumn(MessageList messages, UIColumnEditorEntity col)
        {
            // Validation goes through the entity's IValidationEntity implementation. The
            // null-conditional call skips a null entry instead of throwing.
            Pellarex.EstroAF.Interfaces.IValidationEntity v = col;
            v?.CheckIsValid(messages);
        }
        /// <summary>
        /// Clearing both fields makes the interface's Columns return null. Setting DialogResult to
        /// false closes the modal window.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mColumns = null;
            Columns = null;
            DialogResult = false;
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // For the "@" placeholder, d is replaced by a new entity. Remove then finds nothing to
            // remove, so the placeholder stays available and can add further new columns.
            if (lstAvailableColumns.SelectedItem is UIColumnEditorEntity d)
            {
                if (d.Property == "@")
                {
                    d = new UIColumnEditorEntity()
                    {
                        Description = "Nuova colonna",
                        ColumnType = DesignerColumnType.TextDefinition
                    };
                }

                // The index is taken before removal so that the selection can stay at the same
                // position afterwards.
                int curSelectedIndex = lstAvailableColumns.SelectedIndex;

                AvailableColumns.Remove(d);
                Columns.Add(d);

                // Selecting the added column raises LstColumns_SelectionChanged, which updates the
                // field visibility for its type.
                lstColumns.SelectedItem = d;

                // After removal the same index holds the next item, unless the removed one was
                // last. Example with three items: removing index 0 leaves two and 0 < 1 reselects
                // index 0; removing index 2 falls to the else branch and selects index 1. On an
                // empty list Count - 1 is -1, which clears the selection.
                if ((curSelectedIndex >= 0) && (curSelectedIndex < (lstAvailableColumns.Items.Count - 1)))
                {
                    lstAvailableColumns.SelectedIndex = curSelectedIndex;
                }
                else
                {
                    lstAvailableColumns.SelectedIndex = lstAvailableColumns.Items.Count - 1;

                }
                SetIsEnabledOnMoveButton();
            }
        }

        /// <summary>
        /// Mirror of BtnAdd_Click. The removed column is appended to the end of the available list,
        /// not returned to its former position.
        /// </summary>
        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lstColumns.SelectedItem is UIColumnEditorEntity d)
            {
                int curSelectedIndex = lstColumns.SelectedIndex;

                Columns.Remove(d);
                AvailableColumns.Add(d);

                if ((curSelectedIndex >= 0) && (curSelectedIndex < (lstColumns.Items.Count - 1)))
                {
                    lstColumns.SelectedIndex = curSelectedIndex;
                }
                else
                {
                    lstColumns.SelectedIndex = lstColumns.Items.Count - 1;

                }

                SetIsEnabledOnMoveButton();
            }
        }

        /// <summary>
        /// Add is enabled only while something is available, and Remove only while something is
        /// chosen; the move handlers and Open call this after every change.
        /// </summary>
        private void SetIsEnabledOnMoveButton()
        {
            btnAdd.IsEnabled = AvailableColumns.Count > 0;
            btnRemove.IsEnabled = Columns.Count > 0;
        }

        private void LstColumns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is used, and only if it is a column entity; a
            // cleared selection leaves the field visibility unchanged.
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is UIColumnEditorEntity uice)
                {
                    EnsureColumnType(uice.ColumnType);
                }
            }
        }

        /// <summary>
        /// Starts from a fixed baseline, then hides description and read-only in SDK mode, then
        /// shows the one field that belongs to the type. The second switch writes a default format
        /// onto the selected column, replacing any format it had each time this runs.
        /// </summary>
        private void EnsureColumnType(DesignerColumnType columnType)
        {
            ViewNameVisibility = Visibility.Collapsed;
            EnumNameVisibility = Visibility.Collapsed;
            ItemNameVisibility = Visibility.Collapsed;
            ActionVisibility = Visibility.Collapsed;
            TextTypeVisibility = Visibility.Collapsed;
            DescriptionVisibility = Visibility.Visible;
            PropertyVisibility = Visibility.Visible;
            IsReadOnlyVisibility = Visibility.Visible;

            // In SDK editor mode description and read-only are never shown, whatever the column
            // type.
            if (EstroAFDesignerContext.Current.IsEditorSDK)
            {
                DescriptionVisibility = Visibility.Collapsed;
                IsReadOnlyVisibility = Visibility.Collapsed;
            }

            switch (columnType)
            {
                case DesignerColumnType.CodeDefinition:
                    ViewNameVisibility = Visibility.Visible;
                    break;
                case DesignerColumnType.ComboDefinition:
                    EnumNameVisibility = Visibility.Visible;
                    break;
                case DesignerColumnType.ModalDefinition:
                    ItemNameVisibility = Visibility.Visible;
                    break;
                // Action columns have no bound property. Their action field is shown only in SDK
                // mode, so outside it neither field is visible.
                case DesignerColumnType.ActionDefinition:
                    PropertyVisibility = Visibility.Collapsed;
                    if (EstroAFDesignerContext.Current.IsEditorSDK)
                    {
                        ActionVisibility = Visibility.Visible;
                    }
                    break;
                // The email or text choice is offered only in SDK mode; elsewhere text columns
                // show just the baseline fields.
                case DesignerColumnType.TextDefinition:
                    if (EstroAFDesignerContext.Current.IsEditorSDK)
                    {
                        TextTypeVisibility = Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }

            // The defaults go to lstColumns' current selection, so without a selection only the
            // visibility changes.
            UIColumnEditorEntity curColumn = lstColumns.SelectedItem as UIColumnEditorEntity;
            if (curColumn != null)
            {
                switch (columnType)
                {
                    case DesignerColumnType.IntegerDefinition:
                        curColumn.FormatInfoName = "Intero";
                        break;
                    case DesignerColumnType.DecimalDefinition:
                        // Decimal columns get the "Valuta" format, which differs from their
                        // "Decimale" type label.
                        curColumn.FormatInfoName = "Valuta";
                        break;
                    case DesignerColumnType.DoubleDefinition:
                        curColumn.FormatInfoName = "Numerico";
                        break;
                    case DesignerColumnType.DateDefinition:
                        curColumn.FormatInfoName = "Data";
                        break;
                    case DesignerColumnType.TimeDefinition:
                        // Time columns get an input format instead of a FormatInfoName.
                        curColumn.TimeInputFormat = TimeInputFormat.HourMinute;
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Opens the view picker with the current text. A null result leaves the text unchanged.
        /// </summary>
        private void BtnSelectViewName_Click(object sender, RoutedEventArgs e)
        {
            string viewName = tbxViewName.Text;
            ViewNameEntity ve = new DesignerWindowManager(iDesignerPropertyTypeEditorComponent.ResolveComponentKey).ShowViewName(viewName, false);
            if (ve != null)
            {
                tbxViewName.Text = ve.ViewName;
            }
        }

        private void BtnSelectEnumName_Click(object sender, RoutedEventArgs e)
        {
            // The column is taken from the enum box's DataContext, not from the list selection,
            // and the name is written to the entity, not to the text box.
            UIColumnEditorEntity curColumn = (UIColumnEditorEntity)tbxEnumName.DataContext;

            string enumName = curColumn.EnumName;
            EnumEntity ee = new DesignerWindowManager(iDesignerPropertyTypeEditorComponent.ResolveComponentKey).ShowEnum(enumName);
            if (ee != null)
            {
                curColumn.EnumName = ee.Name;
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only while a column is selected, so changing the combo with no column does not
            // touch the field visibility.
            if (lstColumns.SelectedItem is UIColumnEditorEntity uice)
            {
                if (e.AddedItems.Count > 0)
                {
                    // The display label is turned back into a DesignerColumnType through the
                    // converter resource. The type is passed directly, because the column's own
                    // ColumnType may not be updated yet when this event fires.
                    DesignerColumnType ct = (DesignerColumnType)((ColumnToDescriptionConveter)TryFindResource("ColumnToDescriptionConveter")).ConvertBack(e.AddedItems[0], typeof(DesignerColumnType), null, null);
                    EnsureColumnType(ct);
                }
            }
        }

        /// <summary>
        /// View name and control descriptor exclude each other: text in one disables the other.
        /// This handler disables the descriptor while a view name is present.
        /// </summary>
        private void tbxViewName_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool newEnableValue = string.IsNullOrEmpty(tbxViewName.Text as string);
            tbxControlDescriptor.IsEnabled = newEnableValue;
        }

        private void tbxControlDescriptor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The view picker button is disabled together with its text box, so a view cannot be
            // picked while a descriptor is set.
            tbxViewName.IsEnabled = string.IsNullOrEmpty(tbxControlDescriptor.Text as string);
            btnSelectViewName.IsEnabled = string.IsNullOrEmpty(tbxControlDescriptor.Text as string);

        }
    }

    /// <summary>
    /// Maps TextType to the labels in TextTypes and back. Unknown values fall back to "Testo" on
    /// the way out and TextType.Text on the way in.
    /// </summary>
    public class TextTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is TextType mt)
            {
                switch (mt)
                {
                    case TextType.Text:
                        return "Testo";
                    case TextType.Email:
                        return "Email";
                }
            }

            return "Testo";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string str)
            {
                switch (str)
                {
                    case "Testo":
                        return TextType.Text;
                    case "Email":
                        return TextType.Email;
                    default:
                        break;
                }
            }

            return TextType.Text;
        }
    }

    /// <summary>
    /// Maps DesignerColumnType to the labels in ColumnTypes and back. TextDefinition and any
    /// unmatched value become "Testo", and any unmatched label becomes TextDefinition, so the round
    /// trip always yields a valid type.
    /// </summary>
    public class ColumnToDescriptionConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DesignerColumnType td)
            {
                switch (td)
                {
                    case DesignerColumnType.IntegerDefinition:
                        return "Intero";
                    case DesignerColumnType.DecimalDefinition:
                        return "Decimale";
                    case DesignerColumnType.DoubleDefinition:
                        return "Numero in virgola mobile";
                    case DesignerColumnType.BooleanDefinition:
                        return "Booleano";
                    case DesignerColumnType.DateDefinition:
                        return "Data";
                    case DesignerColumnType.CodeDefinition:
                        return "ESCode";
                    case DesignerColumnType.ComboDefinition:
                        return "ComboBox";
                    case DesignerColumnType.ActionDefinition:
                        return "Azione";
                    case DesignerColumnType.TimeDefinition:
                        return "Tempo";
                    case DesignerColumnType.ModalDefinition:
                        return "Modale";
                    default:
                        return "Testo";
                }
            }

            return "Testo";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // A non-string value, such as null from an empty combo selection, also returns
            // TextDefinition.
            if (value is string str)
            {
                switch (str)
                {
                    case "Intero":
                        return DesignerColumnType.IntegerDefinition;
                    case "Decimale":
                        return DesignerColumnType.DecimalDefinition;
                    case "Numero in virgola mobile":
                        return DesignerColumnType.DoubleDefinition;
                    case "Booleano":
                        return DesignerColumnType.BooleanDefinition;
                    case "Data":
                        return DesignerColumnType.DateDefinition;
                    case "ESCode":
                        return DesignerColumnType.CodeDefinition;
                    case "ComboBox":
                        return DesignerColumnType.ComboDefinition;
                    case "Azione":
                        return DesignerColumnType.ActionDefinition;
                    case "Tempo":
                        return DesignerColumnType.TimeDefinition;
                    case "Modale":
                        return DesignerColumnType.ModalDefinition;
                    default:
                        return DesignerColumnType.TextDefinition;
                }
            }

            return DesignerColumnType.TextDefinition;
        }
    }
}
