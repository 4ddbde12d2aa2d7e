/*
 * Code-behind for a filters container based on DynamicContainerBase; its constructor only loads
 * the XAML-defined content.
 */
using Pellarex.EstroAF.Core;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for dataQuery_Filters.xaml
    /// </summary>
    public partial class DataQuery_Filters : DynamicContainerBase
    {
        public DataQuery_Filters()
        {
            InitializeComponent();
        }
    }
}
