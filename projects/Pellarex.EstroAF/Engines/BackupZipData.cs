/*
 * Plain holder grouping a zip version, data file names and version number string.
 */
namespace Pellarex.Engines
{
    internal class BackupZipData
    {
        public ZipVersion Version { get; set; }
        /// <summary>
        /// No initialiser, so null until a caller assigns it.
        /// </summary>
        public string[] DataFiles { get; set; }
        public string VersionNumber { get; set; }
    }
}
