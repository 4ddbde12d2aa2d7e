/*
 * Report window built on WindowReportBase; this class adds no logic of its own and relies on its
 * XAML and base class.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per FatturatoAgenteStatistiche.xaml
    /// </summary>
    public partial class FatturatoAgenteStatistiche : WindowReportBase
    {
        public FatturatoAgenteStatistiche()
        {
            // Creates the controls declared in the paired XAML before the window is shown.
            InitializeComponent();
        }     
    }
}
