/*
 * UI contract with a single parameterless Open method and no result.
 */
namespace Pellarex.EstroAF.Designer
{
    public interface IUIModulesEditor
    {
        void Open();
    }
}
