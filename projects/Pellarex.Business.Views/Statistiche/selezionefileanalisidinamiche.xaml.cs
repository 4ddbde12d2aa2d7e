/*
 * Code-behind for a modal window that only builds the components declared in its XAML.
 */
using Pellarex.EstroAF.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Statistiche {
    /// <summary>
    /// Logica di interazione per SelezioneFileAnalisiDinamiche.xaml
    /// </summary>
    public partial class SelezioneFileAnalisiDinamiche : WindowModalBase {

        public SelezioneFileAnalisiDinamiche() {
            InitializeComponent();
        }
    }
}
