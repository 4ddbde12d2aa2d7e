/*
 * Exposes a settable validity flag for an entity's data.
 */
namespace Pellarex.EstroAF
{
    public interface IEntityDataInfo
    {
        bool IsValid { get; set; }
    }
}
