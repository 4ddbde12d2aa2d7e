/*
 * Marks a document information record as valid or deleted.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    public enum DMSDocInfoState
    {
        Valid,
        Deleted
    }
}
