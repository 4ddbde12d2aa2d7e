/*
 * Creates cancellation token sources and records, for each new token, the item name and two flags
 * passed at creation, so code that later holds only the token can look them up with GetInfo.
 * Entries go into one shared concurrent dictionary, and this class only ever adds to it.
 */
using System.Collections.Concurrent;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public static class CancellationTokenSourceFactory
    {
        private static ConcurrentDictionary<CancellationToken, CancellationTokenInfo> mList = new ConcurrentDictionary<CancellationToken, CancellationTokenInfo>();
        public static CancellationTokenSource Create(string ItemName, bool IsCustom, bool IsFromScript)
        {
            var res = new CancellationTokenSource();
            // TryAdd leaves an existing entry for an equal token unchanged and returns false; that
            // result is discarded.
            mList.TryAdd(res.Token, new CancellationTokenInfo() { ItemName = ItemName, IsCustom = IsCustom, IsFromScript = IsFromScript });
            return res;
        }

        public static CancellationTokenInfo GetInfo(CancellationToken token)
        {
            if (mList.TryGetValue(token, out var value))
            {
                return value;
            }
            // Tokens that did not come from Create, such as a default token, give null, so callers
            // must check for it.
            return null;
        }
    }

    public class CancellationTokenInfo
    {
        public string ItemName { get; set; }
        public bool IsCustom { get; set; }
        public bool IsFromScript { get; set; }
    }
}
