/*
 * Code-behind for the pivot data query results view; the constructor only loads its XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for PivotDataQuery_Results.xaml
    /// </summary>
    public partial class PivotDataQuery_Results : DynamicContainerBase
    {
        public PivotDataQuery_Results()
        {
            InitializeComponent();
        }
    }
}
