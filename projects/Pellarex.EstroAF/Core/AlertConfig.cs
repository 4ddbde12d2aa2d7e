/*
 * Plain settings holder for an alert: item, description, text, file, database sources, groups and
 * an enabled flag.
 */
namespace Pellarex.EstroAF.Core
{
    public class AlertConfig
    {
        public string Item { get; set; }
        public string Description { get; set; }
        public string Text { get; set; }
        public string File { get; set; }
        public string DBSources { get; set; }
        public string Groups { get; set; }
        public bool Enabled { get; set; }
    }
}
