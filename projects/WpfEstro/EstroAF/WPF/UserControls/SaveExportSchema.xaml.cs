/*
 * Asks the user for a name under which to save an export schema and hands it to a hosting
 * container. Enter or the send button runs SaveOperation. When the text box is required,
 * SaveOperation rejects an empty name; otherwise it copies the name into ResultData, sets Result
 * to OK and sets ParentContainer.ChildResult to true. Escape or the cancel button sets Cancel and
 * false instead. The key and focus handlers are attached only outside design mode and are removed
 * in Dispose. ParentContainer must be set before any of these paths run.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF.UserControls;

/// <summary>
/// Interaction logic for SaveExportSchema.xaml
/// </summary>
[DesignerVisibility(DesignerVisibility.Never)]
public partial class SaveExportSchema : UserControl, IDialogControl
{
    /// <summary>
    /// Dialog result
    /// </summary>
    public UserMessageResult Result { get; private set; }

    /// <summary>
    /// Selected schema data
    /// </summary>
    public SaveSchemaResult ResultData { get; private set; }

    /// <summary>
    /// Selected schema after save
    /// </summary>
    public string CurrentSchema
    {
        get
        {
            // Both accessors go through the control's Dispatcher via SafeInvoke. Only the setter
            // passes CancellationToken.
            return this.Dispatcher.SafeInvoke(() => { return txtSchemaName.Text; });
        }
        set
        {
            this.Dispatcher.SafeInvoke(() => { txtSchemaName.Text = value; }, CancellationToken);
        }
    }

    /// <summary>
    /// Cancellation Token
    /// </summary>
    public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

    public SaveExportSchema()
    {
        InitializeComponent();
        ResultData = new SaveSchemaResult();
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        if (!WpfUtility.IsDesignMode(this))
        {
            Loaded += SaveExportSchema_Loaded;

            // Register preview key down
            Keyboard.AddPreviewKeyDownHandler(this, SaveExportSchemaPreviewKeyDown);
        }
    }

    private void SaveExportSchemaPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The handler sits on the control's preview key path. While the control is hidden, keys
        // pass through unhandled.
        if (!IsVisible)
        {
            return;
        }

        if (e.Key == Key.Escape)
        {
            // Marking the key handled keeps Escape and Return from reaching later handlers once
            // the dialog has acted on them.
            e.Handled = true;

            CancelOperation();
        }
        else if (e.Key == Key.Return)
        {
            e.Handled = true;

            SaveOperation();
        }
    }

    private void SaveExportSchema_Loaded(object sender, RoutedEventArgs e)
    {
        Loaded -= SaveExportSchema_Loaded;

        txtSchemaName.Focus();
    }

    private void BtnSend_Click(object sender, RoutedEventArgs e)
    {
        SaveOperation();
    }

    private void SaveOperation()
    {
        // Example: if the field is required and empty, the error message is shown and Result and
        // ParentContainer stay unchanged. A field that is not required accepts an empty name. A
        // name of only spaces is not empty, so it passes this check.
        if (txtSchemaName.IsRequired && string.IsNullOrEmpty(txtSchemaName.Text))
        {
            txtSchemaName.ErrorMessage = new TextItem("Inserire il nome della schema!").Text;
            return;
        }
        // CurrentSchema reads the same text box through the dispatcher, so the value saved is the
        // text currently typed.
        ResultData.SchemaName = CurrentSchema;
        Result = UserMessageResult.OK;
        ParentContainer.ChildResult = true;
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
        CancelOperation();
    }

    private void CancelOperation()
    {
        ParentContainer.ChildResult = false;
        Result = UserMessageResult.Cancel;
    }

    public TextItem Caption => new("Salva schema XML");

    public IResult ParentContainer { get; set; }

    public void Dispose()
    {
        // Removes the handler that OnInitialized added with Keyboard.AddPreviewKeyDownHandler
        // before the general handler and binding cleanup runs. Dispose has no guard against
        // repeated calls.
        Keyboard.RemovePreviewKeyDownHandler(this, SaveExportSchemaPreviewKeyDown);

        Loaded -= SaveExportSchema_Loaded;

        WpfUtility.VisualTreeRemoveAllEventHandlers(this);

        System.Windows.Data.BindingOperations.ClearAllBindings(this);

        CommandBindings.Clear();

        Template = null;
    }
}

public class SaveSchemaResult
{
    public string SchemaName { get; set; }
}
