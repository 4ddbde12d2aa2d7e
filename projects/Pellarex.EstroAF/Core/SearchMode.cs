/*
 * Search modes: full-text, by class or by metadata, numbered from 0.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public enum SearchMode
    {
        ByFullTextSearch = 0,
        ByClass,
        ByMetadata,
    }
}
