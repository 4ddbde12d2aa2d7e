/*
 * Container view built on DynamicContainerBase; its code does nothing beyond loading the layout
 * declared in its XAML.
 */
using System.Windows;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per AcquistatoFornitoreAvanzateStat.xaml
    /// </summary>
    public partial class AcquistatoFornitoreAvanzateStat : DynamicContainerBase
    {
        public AcquistatoFornitoreAvanzateStat()
        {
            // Builds the element tree declared in the XAML and assigns its named fields.
            InitializeComponent();
        }
    }
}
