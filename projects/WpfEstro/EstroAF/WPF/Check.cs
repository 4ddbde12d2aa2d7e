/*
 * Entry pairing display text with the name of a property.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class Check : XAMLEntryWithLicenseBase
    {
        public string Text { get; set; }
        public string Property { get; set; }
    }
}
