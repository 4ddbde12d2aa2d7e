/*
 * Contract for an item shown by primary key, with an optional extra parameter.
 */
namespace Pellarex.EstroAF.WPF
{
    public interface ICardItem
    {
        void Show(object primaryKey, object param = null);
    }
}
