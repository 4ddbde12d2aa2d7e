/*
 * Settings for one application notification: an int start time and a frequency, SQL for the
 * condition and the detail rows, message text, mail addresses and flags, plus lists of receivers
 * and per-database-source security entries.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class ApplicationNotificationConfig
    {
		[Column("Name")]
		public string Name { get; set; }
		[Column("Description")]
		public string Description { get; set; }
		[Column("StartTime")]
        public int StartTime { get; set; }
		[Column("FrequencyHour")]
		public NotificationFrequency FrequencyHour { get; set; }
		[Column("ConditionSql")]
		public string ConditionSql { get; set; }
		[Column("NotificationMessage")]
		public string NotificationMessage { get; set; }
		[Column("DetailSql")]
		public string DetailSql { get; set; }
		[Column("MailAddresses")]
		public string MailAddresses { get; set; }
		[Column("Override")]
		public bool Override { get; set; }
		[Column("Standard")]
		public bool Standard { get; set; }
		[Column("Enabled")]
		public bool Enabled { get; set; }
		[Column("SDP")]
		public bool SDP { get; set; }

		/// <summary>
		/// Receivers and Security have no Column attribute and start null, because no constructor
		/// fills them.
		/// </summary>
		public List<ApplicationNotificationReceiverConfig> Receivers { get; set; }
        public List<ApplicationNotificationSecurityConfig> Security { get; set; }
    }
}
