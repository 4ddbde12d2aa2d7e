/*
 * Code-behind for a XAML view derived from DynamicContainerBase; its constructor only loads the
 * markup.
 */
namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for DisponibilitaArticoli_Avanzate.xaml
    /// </summary>
    public partial class DisponibilitaArticoli_Avanzate : Pellarex.EstroAF.WPF.DynamicContainerBase
    {
        public DisponibilitaArticoli_Avanzate()
        {
            // Elements declared in the paired XAML exist only after this call.
            InitializeComponent();
        }
    }
}
