/*
 * Tells whether a tenant's license includes a module by passing its License string, encoded as
 * UTF-8, to LicenseReader.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Engines.Jobs
{
    public static class JobExtensions
    {
        public static bool HasModule(this TenantDeploymentEntity tenant, string code)
        {
            return LicenseReader.HasModule(System.Text.Encoding.UTF8.GetBytes(tenant.License), code);
        }
    }
}
