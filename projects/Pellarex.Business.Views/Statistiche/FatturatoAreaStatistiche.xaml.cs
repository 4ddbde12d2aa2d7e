/*
 * Report window built on WindowReportBase, defined by its XAML, with no members beyond the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per FatturatoAreaStatistiche.xaml
    /// </summary>
    public partial class FatturatoAreaStatistiche : WindowReportBase
    {
        public FatturatoAreaStatistiche()
        {
            // Loads the layout and assigns the fields for elements named in XAML.
            InitializeComponent();
        }     
    }
}
