/*
 * Lets the user pick one export schema from XmlSchemas in a combo box and reports the choice to a
 * hosting container. When the control loads, the list is built with each entry's value set to its
 * position in XmlSchemas. Confirming copies the selected text and index into ResultData, sets
 * Result to OK and sets ParentContainer.ChildResult to true. Cancelling sets Cancel and false.
 * XmlSchemas must be assigned before the control loads, and ParentContainer before either button
 * is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.UserControls;

/// <summary>
/// Interaction logic for ChooseExportSchema.xaml
/// </summary>
[DesignerVisibility(DesignerVisibility.Never)]
public partial class ChooseExportSchema : UserControl, IDialogControl
{
    /// <summary>
    /// Dialog result
    /// </summary>
    public UserMessageResult Result { get; private set; }

    /// <summary>
    /// Selected schema data
    /// </summary>
    public ChooseExportSchemaResult ResultData { get; private set; }

    /// <summary>
    /// List of schemas
    /// </summary>
    public System.Collections.Generic.List<SchemaDescription> XmlSchemas { get; set; }

    public ChooseExportSchema()
    {
        InitializeComponent();
        ResultData = new ChooseExportSchemaResult();
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        // The handler removes itself the first time it runs, so the combo is filled only once even
        // if the control is loaded again.
        Loaded += ChooseXMLExportSchema_Loaded;
    }

    private void ChooseXMLExportSchema_Loaded(object sender, RoutedEventArgs e)
    {
        Loaded -= ChooseXMLExportSchema_Loaded;

        cboSchemaName.ItemsSource = CreateEnumCollectionForSchemas();
        cboSchemaName.Focus();
    }

    /// <summary>
    /// Create selection list for schemas
    /// </summary>
    public EnumCollection<ComboItem> CreateEnumCollectionForSchemas()
    {
        var enumerator = new EnumCollection<ComboItem>();

        // Example: schemas A, B and C become items with values 0, 1 and 2. An empty list gives an
        // empty combo, and a null XmlSchemas throws at the foreach.
        int i = 0;
        foreach (var schema in XmlSchemas)
        {
            enumerator.Add(new ComboItem { Value = i++, Text = schema.SchemaName });
        }

        return enumerator;
    }

    private void BtnSend_Click(object sender, RoutedEventArgs e)
    {
        // With nothing selected the click does nothing, so Result and ParentContainer.ChildResult
        // keep their previous values.
        if (cboSchemaName.SelectedItem is not ComboItem selectedItem)
            return;
        ResultData.SchemaName = selectedItem.Text;
        // Items are added in list order, so the selected index equals the item's Value and the
        // schema's position in XmlSchemas.
        ResultData.Index = cboSchemaName.SelectedIndex;
        Result = UserMessageResult.OK;
        ParentContainer.ChildResult = true;
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
        ParentContainer.ChildResult = false;
        Result = UserMessageResult.Cancel;
    }

    public TextItem Caption => new("Carica schema XML");

    public IResult ParentContainer { get; set; }

    /// <summary>
    /// Detaches handlers, bindings and command bindings and drops the template. There is no guard,
    /// so a second call repeats every step.
    /// </summary>
    public void Dispose()
    {
        WpfUtility.VisualTreeRemoveAllEventHandlers(this);

        System.Windows.Data.BindingOperations.ClearAllBindings(this);

        CommandBindings.Clear();

        Loaded -= ChooseXMLExportSchema_Loaded;

        Template = null;
    }
}

public class ChooseExportSchemaResult
{
    public string SchemaName { get; set; }

    public int Index { get; set; }
}
