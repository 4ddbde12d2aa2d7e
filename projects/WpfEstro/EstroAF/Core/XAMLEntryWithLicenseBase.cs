namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base of the entries declared in XAML (menu actions, ribbon actions, containers, radio and
    /// check entries) that a licence group can switch off.
    /// </summary>
    public abstract class XAMLEntryWithLicenseBase
    {
        /// <summary>
        /// Licence group the entry belongs to; empty means the entry needs no licence.
        /// </summary>
        public string LicenseGroup { get; set; }

        /// <summary>
        /// True when the entry needs no licence or its licence group is enabled.
        /// </summary>
        public bool IsLicenseOk()
        {
            return string.IsNullOrEmpty(LicenseGroup) || LicenseHelper.IsEnabled(LicenseGroup);
        }
    }
}
