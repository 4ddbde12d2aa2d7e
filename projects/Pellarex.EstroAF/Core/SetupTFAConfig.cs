/*
 * Carries a QR image URL and a manual entry key, both data members.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class SetupTFAConfig
    {
        [DataMember]
        public string QRImageUrl { get; set; }

        [DataMember]
        public string ManualEntryKey { get; set; }
    }
}
