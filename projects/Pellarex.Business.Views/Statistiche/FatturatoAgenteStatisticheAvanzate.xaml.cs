/*
 * Container view built on DynamicContainerBase; its code only loads the layout from the paired
 * XAML and adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for FatturatoAgenteStatisticheAvanzate.xaml
    /// </summary>
    public partial class FatturatoAgenteStatisticheAvanzate : DynamicContainerBase
    {
        public FatturatoAgenteStatisticheAvanzate()
        {
            // Builds the XAML content; named elements are null until this returns.
            InitializeComponent();
        }
    }
}
