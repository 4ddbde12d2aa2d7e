/*
 * Code-behind for a WindowReportBase window; its constructor does nothing beyond loading the
 * paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for SituazioneEntrateUscite.xaml
    /// </summary>
    public partial class SituazioneEntrateUscite : Pellarex.EstroAF.WPF.WindowReportBase
    {
        public SituazioneEntrateUscite()
        {
            InitializeComponent();
        }
    }
}
