/*
 * Holds a tenant's deployment flags as read from the so/params endpoint.
 */
namespace Pellarex.EstroAF.Online
{
    public class SOTenantDeployment
    {
        public int IDOnline { get; set; }
        public bool IsActive { get; set; }
    }
}
