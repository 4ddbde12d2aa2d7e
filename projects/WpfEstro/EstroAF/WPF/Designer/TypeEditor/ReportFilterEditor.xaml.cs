/*
 * Shows and edits the filter parameters of a DesignerReportFilters. On the first PropertyNode data
 * context, tbx gets a summary of the current script field parameters. The button opens the report
 * filter editor with those parameters and stores whatever list it returns.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Core.Designer;
using ICSharpCode.WpfDesign.PropertyGrid;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(DesignerReportFilters), nameof(DesignerReportFilters.Filters))]
    public partial class ReportFilterEditor
    {
        public ReportFilterEditor()
        {
            InitializeComponent();
            DataContextChanged += ReportFilterEditor_DataContextChanged;
        }
        private void ReportFilterEditor_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                DataContextChanged -= ReportFilterEditor_DataContextChanged;

                SetTextFromPropertyNode(propertyNode);
            }     
        }

        /// <summary>
        /// A count of 3 shows "3 Filtri"; a count of zero shows "Nessuno filtro".
        /// </summary>
        private void SetTextFromPropertyNode(PropertyNode propertyNode)
        {
            var filters = propertyNode.GetScriptFieldParameters();
            if (filters.Count > 0)
            {
                tbx.Text = $"{filters.Count} Filtri";
            }
            else
            {
                tbx.Text = $"Nessuno filtro";
            }

        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {                
                string key = propertyNode.GetResolveComponentKey();
                var parameters = propertyNode.GetScriptFieldParameters();

                var newParameters = new DesignerWindowManager(key).ShowReportFilterEditor(parameters);
                // Null means the editor returned no list. Any list, even an empty one, replaces
                // the parameters and sets Value to its count, so zero becomes "0 Filtri".
                if (newParameters != null)
                {
                    propertyNode.SetScriptFieldParameters(newParameters);
                    propertyNode.Value = $"{newParameters.Count} Filtri";
                }
            }
        }
    }
}
