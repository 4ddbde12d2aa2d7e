/*
 * Dialog content for choosing one list row whose value filters a dashboard part. The host sets
 * FilterColumn, DialogHelper and ParentContainer. Picking a row in the list, or pressing OK with a
 * row selected, adds a typed parameter for FilterColumn to Filter and stores display text in
 * FilterLabel. It then closes the dialog with ChildResult true. Close returns false and leaves
 * Filter and FilterLabel unchanged.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
  public partial class UCDashboardSelectFilter : UserControl, IDialogControl, IDisposable
  {
    public UCDashboardSelectFilter()
    {
      this.InitializeComponent();
      // Starts with an empty label and an empty parameter set, so callers can read both even if
      // nothing was chosen.
      this.FilterLabel = string.Empty;
      this.Filter = new DataParameters();
    }

    public DataParameters Filter { get; private set; }

    public string FilterLabel { get; private set; }

    public DialogHelper DialogHelper { get; set; }

    public string FilterColumn { get; set; }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      if (WpfUtility.IsDesignMode(this))
        return;
      // The list's binding is marked initialized only after the UserSelect handler is attached,
      // and never in the designer.
      this.lstDshFilter.UserSelect += new System.EventHandler(this.lstDshFilter_UserSelect);
      ((IListBinding) this.lstDshFilter).IsDataBindingInitialized = true;
    }

    private void lstDshFilter_UserSelect(object sender, System.EventArgs e) => this.FilterDashboardPart();

    private void FilterDashboardPart()
    {
      DataRowView selectedItem = this.lstDshFilter.SelectedItem as DataRowView;
      // If the row's table has no FilterColumn, nothing is added and the dialog stays open with a
      // configuration message.
      if (selectedItem.Row.Table.Columns.Contains(this.FilterColumn))
      {
        // The parameter takes its database type from the column's .NET data type through DBHelper,
        // and its value from the selected row.
        this.Filter.Add(new DataParameter(this.FilterColumn, DBHelper.GetDbColumnType(selectedItem.Row.Table.Columns[this.FilterColumn].DataType), selectedItem[this.FilterColumn]));
        // The label comes from the first column definition's RealBindingName. With definitions
        // Name then Code, it is the selected row's Name value, converted to text.
        this.FilterLabel = System.Convert.ToString(selectedItem[((System.Collections.IEnumerable) this.lstDshFilter.ColumnDefinitions).OfType<AbstractDefinition>().First<AbstractDefinition>().RealBindingName]);
        this.ParentContainer.ChildResult = new bool?(true);
      }
      else
        this.DialogHelper.ShowMessage(new TextItem("Configurazione non valida, la colonna filtro ha nome diverso dal parametro"), UserMessageButton.OK, icon: MessageBoxImage.Asterisk);
    }

    public IResult ParentContainer { get; set; }

    public TextItem Caption => new TextItem("Seleziona il filtro da applicare");

    public void Dispose()
    {
      // The UserSelect handler is detached before the general handler sweep. Bindings and content
      // are released after it.
      this.lstDshFilter.UserSelect -= new System.EventHandler(this.lstDshFilter_UserSelect);
      this.CommandBindings.Clear();
      WpfUtility.VisualTreeRemoveAllEventHandlers(this);
      BindingOperations.ClearAllBindings(this);
      this.CommandBindings.Clear();
      this.Content = (object) null;
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      if (this.lstDshFilter.SelectedItem != null)
        this.FilterDashboardPart();
      else
        this.DialogHelper.ShowMessage(new TextItem("Selezionare un elemento per applicare il filtro"), UserMessageButton.OK, icon: MessageBoxImage.Asterisk);
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      this.ParentContainer.ChildResult = new bool?(false);
    }
  }
}
