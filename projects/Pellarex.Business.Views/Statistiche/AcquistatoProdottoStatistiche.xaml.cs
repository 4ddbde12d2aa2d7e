/*
 * Report window built on WindowReportBase, with its layout declared in XAML rather than built in
 * code.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AcquistatoProdottoStatistiche.xaml
    /// </summary>
    public partial class AcquistatoProdottoStatistiche : WindowReportBase
    {
        public AcquistatoProdottoStatistiche()
        {
            // Loads the compiled markup and connects the elements it names to this instance.
            InitializeComponent();
        }
    }
}
