/*
 * Holds the settings read from the command line in one process-wide instance, reached through
 * Current. The constructor is private, so Current is the only way to get an instance.
 */
namespace OnlineGateway
{
    public class OnlineGatewayState
    {
        private static OnlineGatewayState mCurrent;
        public bool QuietMode { get; set; } = false;

        public string UrlServiziOnline { get; set; }

        public string UrlVision { get; set; }

        public int IdAttivazione { get; set; }

        public string AppConfigOverride { get; set; }

        public string ServerPathOverride { get; set; } = @"D:\drareRen\Vision\Main\ServerFiles";

        public bool UseSignalR { get; set; } = true;

        public static OnlineGatewayState Current
        {
            get
            {
                // The instance is created lazily on first access, with no locking.
                if (mCurrent == null)
                {
                    mCurrent = new OnlineGatewayState();
                }
                return mCurrent;
            }
        }

        private OnlineGatewayState()
        {
        }
    }
}
