/*
 * Code-behind for a results container based on DynamicContainerBase; its constructor does nothing
 * beyond loading the XAML-defined content.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for dataQuery_Results.xaml
    /// </summary>
    public partial class DataQuery_Results : DynamicContainerBase
    {

        public DataQuery_Results()
        {
            InitializeComponent();
        }

    }
}
