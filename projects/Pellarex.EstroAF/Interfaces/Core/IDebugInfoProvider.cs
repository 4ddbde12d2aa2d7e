/*
 * Reports an item's name and whether it is custom.
 */
namespace Pellarex.EstroAF.Interfaces.Core
{
    public interface IDebugInfoProvider
    {
        string ItemName { get; }

        bool IsCustom { get; }
    }
}
