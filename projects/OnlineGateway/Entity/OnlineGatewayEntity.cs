/*
 * Gateway configuration types: the tenant setup with its data-source list, and the parameters
 * assembled for a Vision server call.
 */
using System.Collections.Generic;

namespace OnlineGateway.Entity
{
    public class OnlineGatewayConfig
    {
        public int IDTenant { get; set; }   //id dell'azienda su cloud
        public int IDCloud { get; set; }    //id dell'utente locale
        public List<Dbsource> LstDbsource { get; set; } // lista dei database che bisogna sincronizzare 
        public bool IsActive { get; set; }
    }

    public class Dbsource
    {
        public string dbsource { get; set; }

    }



    public class VisionServerParameters
    {
        public string ServerUrl { get; set; }

        public string UserName { get; set; }
        public string Password { get; set; }
        public string DbSource { get; set; }
        public int IdTenant { get; set; }
        public string ItemName { get; set; }

        public string Action { get; set; }
        public string CloudUserName { get; set; }

        /// <summary>
        /// Copies credentials, data source, item, action and cloud user name from the
        /// SendMessageParam, while IdTenant takes the config's IDCloud, not its IDTenant. Both
        /// arguments must be non-null, since their members are read directly.
        /// </summary>
        public VisionServerParameters(string visionServerUrl, SendMessageParam smp, OnlineGatewayConfig onlineGatewayConfig)
        {
            ServerUrl = visionServerUrl;
            UserName = smp.UserName;
            Password = smp.Password;
            DbSource = smp.DBSource;
            IdTenant = onlineGatewayConfig.IDCloud;
            ItemName = smp.ItemName;
            Action = smp.Action;
            CloudUserName = smp.CloudUserName;
        }
    }
}
