/*
 * Entity change states; CreatedByParent (5) extends the unchanged, modified, added, deleted and
 * detached set.
 */
namespace Pellarex.EstroAF
{
    public enum EntityState
    {
        Unchanged = 0,
        Modified = 1,
        Added = 2,
        Deleted = 3,
        Detached = 4,
        CreatedByParent = 5,
    }
}
