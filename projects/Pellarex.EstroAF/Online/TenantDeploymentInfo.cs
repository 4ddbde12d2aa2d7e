/*
 * Pairs a remote deployment result with the activation and tenant IDs used to fetch it.
 */
namespace Pellarex.EstroAF.Online
{
    public class TenantDeploymentInfo
    {
        public SOTenantDeployment CloudTenantDeployment { get; set; }
        public int IDTenant { get; set; }
        public int IDAttivazione { get; set; }
    }
}
