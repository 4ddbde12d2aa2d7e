/*
 * Contract for a picker opened with an item name and exposing an ItemName.
 */
namespace Pellarex.EstroAF.Designer
{
    public interface IUISelectCardItemName
    {
        string ItemName { get; }

        void Open(string itemName);
    }
}
