/*
 * A rule that tests a row and builds its message for a position.
 */
namespace Pellarex.EstroAF
{
    public interface IRowValidation
    {
        bool Evaluate(IUpdatableEntity row);

        MessageItem GetMessage(IUpdatableEntity row, string position);
    }
}
