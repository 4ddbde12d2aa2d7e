using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Panel of the point of sale that takes the place of the categories (UCCategorie) when the
    /// window does not show them: PuntoVendita only switches it between visible and collapsed.
    /// </summary>
    public class UCArticoloCorrente : UserControl
    {
    }
}
