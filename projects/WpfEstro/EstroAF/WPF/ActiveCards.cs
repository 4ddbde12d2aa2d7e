/*
 * Name-keyed registry of active-card wrappers.
 */
namespace Pellarex.EstroAF.WPF
{
    public sealed class ActiveCards : ItemList<ActiveCardItem>
    {
        internal ActiveCards()
        {
        }
    }
}
