/*
 * Settings for one scheduled executable: program name, description, arguments, an int start time
 * and an ExeFrequency, server path, enabled and override flags, user and database source. Each
 * property carries a Column attribute with its own name.
 */
namespace Pellarex.EstroAF.Core
{
    public class ExecutableConfig
    {
        [Column("ExecutableName")]
        public string ExecutableName { get; set; }
        [Column("Description")]
        public string Description { get; set; }
        [Column("Arguments")]
        public string Arguments { get; set; }
        [Column("StartTime")]
        public int StartTime { get; set; }
        [Column("FrequencyHour")]
        public ExeFrequency FrequencyHour { get; set; }
        [Column("ServerPath")]
        public string ServerPath { get; set; }
        [Column("Enabled")]
        public bool Enabled { get; set; }
        [Column("Override")]
        public bool Override { get; set; }
        [Column("User")]
        public string User { get; set; }
        [Column("DBSource")]
        public string DBSource { get; set; }
    }
}
