/*
 * Holds a tenant id, database source, credentials and server address as plain settable properties.
 */
namespace Pellarex.EstroAF.Proxy
{
    public class RestSetting
    {
        public int IdTenant { get; set; }
        public string DBSource { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string ServerAddress { get; set; }
    }
}
