/*
 * Lets the user edit an SQL statement, run it for a preview and return the edited text. The test
 * button resolves an executor with ResolveComponentKey, runs the statement on a worker thread and
 * then either fills the grid with the returned rows or shows the error text. OK stores the editor
 * text in SQL and closes; Cancel closes and leaves SQL unset.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class TestSQLWindow : Window, IDesignerPropertyTypeEditorComponent
    {
        public string SQL { get; private set; }
        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return (IDesignerPropertyTypeEditorComponent)this; } }

        public TestSQLWindow(string sql) : base()
        {
            InitializeComponent();
            editor.Text = sql;
            TypeEditorHelper.ActivateSqlSyntax(editor);
        }

        private void BtnTest_Click(object sender, RoutedEventArgs e)
        {
            // An empty editor runs no test.
            if (!string.IsNullOrEmpty(editor.Text))
            {
                var test = EstroAFDesignerContext.Current.Resolve<ITestSQLEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                // The text is copied on the UI thread because the editor cannot be read from the
                // worker thread.
                string sql2Test = editor.Text;
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    ScriptSQLEditorResult result = test.Execute(sql2Test);
                    this.Dispatcher.Invoke(() =>
                    {
                        // A null ErrorMessage marks success; only then is DataTable used to fill
                        // the grid.
                        if (result.ErrorMessage == null)
                            dgData.ItemsSource = result.DataTable.DefaultView;
                        else
                            MessageBox.Show(result.ErrorMessage.Text, "Verifica SQL");
                    });
                });
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.SQL = editor.Text;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
