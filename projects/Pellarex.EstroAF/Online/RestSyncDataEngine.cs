/*
 * Serializes this process's AppConfig connection string and its ServerFilesPath app setting into
 * one JSON object.
 */
using Pellarex.EstroAF.Online;
using System.Configuration;

namespace Pellarex.EstroAF.Online
{
    public class RestSyncDataEngine
    {
        public string GetPremiseParameters(int idAttivazione)
        {
            return JsonHelper.Serialize(new { AppConfigCnn = ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString, ServerFilesPath = ConfigurationManager.AppSettings["ServerFilesPath"] });
        }
    }
}
