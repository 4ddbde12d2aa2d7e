/*
 * Validates any entity object and returns the findings as a MessageList.
 */
namespace Pellarex.EstroAF.WPF.Designer
{
    public interface IInputValidationService
    {
        MessageList Validate(object entity);
    }
}
