namespace MirrorTableSync
{
    /// <summary>
    /// Application constants for MirrorTableSync
    /// </summary>
    public class Const
    {
        /// <summary>
        /// Command line argument for debug mode
        /// </summary>
        public const string APP_DEBUGMODE = "/DEBUGMODE";
    }
}
