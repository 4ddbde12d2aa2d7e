/*
 * Second-level menu entries that mirror the top-level menu: SubMenuAction carries a name, title
 * and image name, SubMenuActionSeparator marks a divider, and IsSeparator is a constant for each
 * subclass.
 */
using Pellarex.EstroAF.Core;
namespace Pellarex.EstroAF.WPF
{
    public abstract class AbstractSubMenuAction : XAMLEntryWithLicenseBase
    {
        public abstract bool IsSeparator { get; }
    }
    public class SubMenuAction : AbstractSubMenuAction
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string ImageQualifiedName { get; set; }
        public override bool IsSeparator
        {
            get
            {
                return false;
            }
        }
    }
    public class SubMenuActionSeparator : AbstractSubMenuAction
    {
        public override bool IsSeparator
        {
            get
            {
                return true;
            }
        }
    }
}
