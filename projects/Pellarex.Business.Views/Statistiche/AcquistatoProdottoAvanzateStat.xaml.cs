using System.Windows;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per AcquistatoProdottoAvanzateStat.xaml
    /// </summary>
    public partial class AcquistatoProdottoAvanzateStat : DynamicContainerBase
    {
        public AcquistatoProdottoAvanzateStat()
        {
            // Builds the XAML tree. The group box Fornitore and the code field Fornitore1 need
            // distinct x:Name values.
            InitializeComponent();
        }
    }
}
