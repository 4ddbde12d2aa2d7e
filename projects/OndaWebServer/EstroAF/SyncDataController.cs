/*
 * Anonymous GET syncdata/{id} that returns sync parameters only when the X-ONLINE-VERKEY header,
 * decrypted with CryptHelper and a fixed key, equals the MAC address of this server's fastest
 * network adapter; otherwise it answers 400.
 */
using System.Linq;
using System.Web.Http;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [AllowAnonymous]
    public class SyncDataController : ApiController
    {
        [Route("syncdata/{idAttivazione:int}")]
        [HttpGet]
        public IHttpActionResult ReadData(int idAttivazione)
        {
            if (Request.Headers.TryGetValues("X-ONLINE-VERKEY", out var enumerable))
            {
                // Only the first value of the header is checked, and a missing header or value
                // gives 400.
                string encKey = enumerable.FirstOrDefault();
                if (encKey != null)
                {
                    string test = CryptHelper.DecryptStringAES(encKey, "<SYNC_DATA_AES_KEY>");
                    string mac = NetworkHelper.GetMacAddressOfFastestNetworkAdapter();
                    if (test == mac)
                        return Ok(GetData(idAttivazione));
                }
            }

            return BadRequest();
        }

        private string GetData(int idAttivazione)
        {
            RestServiceProxy proxy = new RestServiceProxy();
            // The proxy's parameters are passed through Base64Helper.Encrypt before being
            // returned.
            return Base64Helper.Encrypt(proxy.GetSyncDataPremiseParameters(idAttivazione));
        }
    }

}
