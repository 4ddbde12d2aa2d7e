/*
 * Lazily creates one shared settings object whose UseRPC is true unless appSettings contains a
 * NoRPC key.
 */
using System.Configuration;

namespace Pellarex.EstroAF.Core
{
    public class JsonVisionRPCConfig
    {
        static JsonVisionRPCConfig mCurrent;
        private JsonVisionRPCConfig()
        { }

        public static JsonVisionRPCConfig Current
        {
            get
            {
                if ( mCurrent == null )
                {
                    mCurrent = new JsonVisionRPCConfig();
                    var noRPCConnectionString = ConfigurationManager.AppSettings["NoRPC"];
                    // Only the key's presence counts: an empty NoRPC value still disables RPC,
                    // since only null means absent.
                    mCurrent.UseRPC = noRPCConnectionString == null;
                }
                return mCurrent;
            }
        }

        public bool UseRPC { get; set; }
    }
}
