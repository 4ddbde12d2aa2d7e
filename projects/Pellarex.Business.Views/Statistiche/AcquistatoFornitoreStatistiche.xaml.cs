/*
 * Report window built on WindowReportBase and defined in XAML; the code here holds only the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AcquistatoFornitoreStatistiche.xaml
    /// </summary>
    public partial class AcquistoFornitoreStatistiche : WindowReportBase
    {
        public AcquistoFornitoreStatistiche()
        {
            // Must run before any XAML-named element of this window is used.
            InitializeComponent();
        }
    }
}
