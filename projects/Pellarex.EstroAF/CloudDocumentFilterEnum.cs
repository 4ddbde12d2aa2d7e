/*
 * Filter choices for cloud documents: all, starred, owned, collection or shared.
 */
namespace Pellarex.EstroAF
{
    public enum CloudDocumentFilterEnum
    {
        All = 0,
        Starred = 1,
        Owned = 2,
        Collection = 3,
        Shared = 4
    }
}
