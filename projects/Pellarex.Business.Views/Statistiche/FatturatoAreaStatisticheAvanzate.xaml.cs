/*
 * Container view built on DynamicContainerBase whose visible structure lives entirely in its XAML;
 * the constructor only loads it.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for FatturatoAreaStatisticheAvanzate.xaml
    /// </summary>
    public partial class FatturatoAreaStatisticheAvanzate : DynamicContainerBase
    {
        public FatturatoAreaStatisticheAvanzate()
        {
            // Must stay first so the XAML-declared elements exist for later code.
            InitializeComponent();
        }
    }
}
