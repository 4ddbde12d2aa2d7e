/*
 * Holds the activation, tenant and online identifiers for one gateway launch.
 */
namespace Pellarex.EstroAF.Online
{
	public class MultiTenantIdentifiers
	{
		public int IdAttivazione { get; set; }

		public int IdTenant { get; set; }

		public int IdOnline { get; set; }
	}
}
