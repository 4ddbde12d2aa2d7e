/*
 * Creates a new RestSyncDataEngine for each call and returns its premise-parameter JSON unchanged.
 */
namespace Pellarex.EstroAF.Online
{
    public class RestSyncDataService
    {
        public string GetPremiseParameters(int idAttivazione)
        {
            RestSyncDataEngine restSyncDataEngine = new RestSyncDataEngine();
            return restSyncDataEngine.GetPremiseParameters(idAttivazione);
        }
    }
}
