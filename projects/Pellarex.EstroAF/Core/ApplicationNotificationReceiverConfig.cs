/*
 * Links a deployment id and a name to a UserName that receives notifications.
 */
namespace Pellarex.EstroAF.Core
{
    public class ApplicationNotificationReceiverConfig
    {
        [Column]
        public int IdDeployment { get; set; }
        [Column]
        public string Name { get; set; }
        [Column]
        public string UserName { get; set; }
    }
}
