/*
 * Exposes the PagedDataTotal list through a getter only.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IPagedDataTotal
    {
        List<PagedDataTotal> Totals { get; }
    }
}
