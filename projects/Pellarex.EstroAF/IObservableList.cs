/*
 * Lets a list create a new row, returned as an untyped object.
 */
namespace Pellarex.EstroAF
{
    public interface IObservableList
    {
        object CreateRow();
    }
}
