/*
 * Lets anonymous callers download eLauncher.exe as a byte array, read in full from the folder
 * given by the SearchEstroDllPath app setting.
 */
using System.IO;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    [AllowAnonymous]
    public class PrivateCloudDownloadController : ApiController
    {
        [HttpGet()]
        public byte[] Get()
        {
            string fileName = "eLauncher.exe";
            var filePath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], fileName);
            
            return File.ReadAllBytes(filePath);
        }

    }
}
