namespace OnlineGateway
{
    public class Const
    {
        /// <summary>
        /// Compared case-insensitively with whole arguments.
        /// </summary>
        public const string APP_QUIETMODE = "/Q";
    

    }
}
