/*
 * Holds installer and uninstall entry values, all as strings.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class InstallerSetting
    {
        public InstallerSetting()
        {
            // Each new instance defaults InstallDate to the local date at construction, as an
            // eight-digit year-month-day string.
            InstallDate = DateTime.Now.ToString("yyyyMMdd");
        }
        public string InstallLocation { get; set; }
        public string DisplayName { get; set; }
        public string DisplayIcon { get; set; }
        public string UninstallString { get; set; }
        public string QuietUninstallString { get; set; }
        public string Publisher { get; set; }
        public string URLInfoAbout { get; set; }
        public string HelpLink { get; set; }
        public string URLUpdateInfo { get; set; }
        public string NoModify { get; set; }
        public string NoRepair { get; set; }
        public string InstallDate { get; set; }
    }
}
