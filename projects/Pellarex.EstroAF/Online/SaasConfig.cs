/*
 * Declares SaasConfig, an internal class in this namespace with no members.
 */
namespace Pellarex.EstroAF.Online
{
    class SaasConfig
    {
    }
}
