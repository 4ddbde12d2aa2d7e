/*
 * Pairs a deployment id and a name with a DBSource; every property has a parameterless Column.
 */
namespace Pellarex.EstroAF.Core
{
    public class ApplicationNotificationSecurityConfig
    {
        [Column]
        public int IdDeployment { get; set; }
        [Column]
        public string Name { get; set; }
        [Column]
        public string DBSource { get; set; }
    }
}
