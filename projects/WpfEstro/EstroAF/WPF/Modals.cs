/*
 * Registry of modal wrappers.
 */
namespace Pellarex.EstroAF.WPF
{
    public sealed class Modals : ItemList<ModalItem>
    {
        internal Modals()
        {
        }
    }
}
