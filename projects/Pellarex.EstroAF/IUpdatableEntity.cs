/*
 * Exposes an entity's settable EntityState for change tracking.
 */
namespace Pellarex.EstroAF
{
    public interface IUpdatableEntity
    {
        EntityState State { get; set; }
    }
}
