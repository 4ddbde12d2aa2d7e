/*
 * Code-behind for the pivot data query filter view; the constructor only loads its XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for PivotDataQuery_Filters.xaml
    /// </summary>
    public partial class PivotDataQuery_Filters : DynamicContainerBase
    {
        public PivotDataQuery_Filters()
        {
            InitializeComponent();
        }
    }
}
