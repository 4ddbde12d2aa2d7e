/*
 * Container view built on DynamicContainerBase; all it does in code is load the controls described
 * in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for FatturatoProdottoStatisticheAvanzate.xaml
    /// </summary>
    public partial class FatturatoProdottoStatisticheAvanzate : DynamicContainerBase
    {
        public FatturatoProdottoStatisticheAvanzate()
        {
            // Instantiates the markup and wires the elements it names to this view.
            InitializeComponent();
        }
    }
}
