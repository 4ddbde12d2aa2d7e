/*
 * Name-keyed registry of card wrappers.
 */
namespace Pellarex.EstroAF.WPF
{
    public sealed class Cards : ItemList<CardItem>
    {
        internal Cards()
        {
        }
    }
}
