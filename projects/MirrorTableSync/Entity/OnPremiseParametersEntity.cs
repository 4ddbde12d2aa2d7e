/*
 * Holds the app-config connection string and the server file root.
 */
using Pellarex.Engines;
using Pellarex.EstroAF;


namespace MirrorTableSync.Entity
{
    public class OnPremiseParametersEntity
    {
        public string AppConfigCnn { get; set; }
        public string ServerFilesPath { get; set; }
    }
}
