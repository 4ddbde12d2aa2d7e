/*
 * Adds a generic result getter and a settable Exception to IAsyncResult.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public interface IActionAsyncHelperResult : IAsyncResult
    {
        TResult GetResult<TResult>();

        Exception Exception { get; set; }
    }
}
