/*
 * Wraps a single GridServiceClient for a code browser, addressed by the item name prefixed with
 * "CODE@". Disposing releases that grid and clears the reference, so a second Dispose does
 * nothing.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class CodeBrowserServiceClient: IDisposable
    {
        string mItemName = null;
        #region Proprietà pubbliche

        public GridServiceClient Grid { get; private set; }

        #endregion

        public CodeBrowserServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionCallback = null)
        {
            mItemName = itemName;
            Grid = new GridServiceClient("CODE@" + itemName, token, exceptionCallback);
        }

        public void Dispose()
        {
            Grid?.Dispose();
            Grid = null;
        }        
    }
}
