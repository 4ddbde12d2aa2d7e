/*
 * Report window built on WindowReportBase; its content comes from the paired XAML, and the code
 * adds only a constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AcquistatoAziendaStatistiche.xaml
    /// </summary>
    public partial class AcquistatoAziendaStatistiche : WindowReportBase
    {
        public AcquistatoAziendaStatistiche()
        {
            // Loads the XAML layout; elements named there stay unset until this call returns.
            InitializeComponent();
        }
    }
}
