/*
 * Translates a message on a thread-pool work item. It reads locale messages through a
 * non-cancellable ConfigServiceProxy and hands the "lingua1" field of the first row to callback,
 * or null when no rows arrive.
 */
using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Proxy;

namespace Pellarex.EstroAF.Provider
{
    public class LanguageProviderClient : ILanguageProvider
    {
        public void TranslateMessageAsync(int idMessage, Action<String> callback)
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                ConfigServiceProxy proxy = new ConfigServiceProxy(System.Threading.CancellationToken.None);
                proxy.ReadLocaleMessageAsync(st =>
                {
                    if (st != null && st.Rows.Count > 0)
                        callback(st.Rows[0].GetField<string>("lingua1"));
                    else
                        callback(null);
                });
            });
        }
    }
}
