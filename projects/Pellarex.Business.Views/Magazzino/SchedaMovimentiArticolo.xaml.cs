/*
 * Code-behind for a WindowReportBase window whose constructor only loads its XAML markup and adds
 * no logic here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for SchedaMovimentiArticolo.xaml
    /// </summary>
    public partial class SchedaMovimentiArticolo : Pellarex.EstroAF.WPF.WindowReportBase
    {
        public SchedaMovimentiArticolo()
        {
            InitializeComponent();
        }
    }
}
