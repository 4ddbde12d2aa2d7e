/*
 * Process-wide startup helpers: one attaches a server assembly resolver, the other adds a
 * certificate callback that passes only when SslPolicyErrors is None.
 */
using System.Net;
using System.Net.Security;

namespace Pellarex.EstroAF
{
    public static class EstroGlobalConfig
    {
        public static void AttachAssemblyResolver()
        {
            ServerAssemblyResolverProxy proxy =
                new ServerAssemblyResolverProxy();

            proxy.Attach();
        }

        public static void SetCertificateValidation()
        {
            // += adds another handler on every call, so call this once.
            ServicePointManager.ServerCertificateValidationCallback +=
                (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
        }
    }
}
