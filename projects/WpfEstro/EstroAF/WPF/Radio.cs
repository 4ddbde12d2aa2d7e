/*
 * Option entry pairing display text with an integer value.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class Radio : XAMLEntryWithLicenseBase
    {
        public string Text { get; set; }
        public int Value { get; set; }
    }
}
