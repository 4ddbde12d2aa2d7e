/*
 * Holds the config connection string and the server files path as settable strings.
 */
namespace OnlineGateway
{
    public class OnPremiseParameters
    {
        public string AppConfigCnn { get; set; }
        public string ServerFilesPath { get; set; }
    }
}
