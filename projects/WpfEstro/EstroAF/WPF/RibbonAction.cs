/*
 * Describes one ribbon action as plain settable data: a name, a title, and the CloseModal and
 * ValidateEditing flags, on top of XAMLEntryWithLicenseBase.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class RibbonAction : XAMLEntryWithLicenseBase
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public bool CloseModal { get; set; }
        public bool ValidateEditing{ get; set; }
    }
}
