/*
 * Menu entry types read as XAML entries: MenuAction holds a name, title, image name and a list of
 * sub-menu actions, and MenuActionSeparator marks a divider. Callers tell them apart through the
 * fixed IsSeparator value each subclass returns.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public abstract class AbstractMenuAction : XAMLEntryWithLicenseBase
    {
        public abstract bool IsSeparator { get; }
    }
    public class MenuAction : AbstractMenuAction
    {
        public MenuAction()
        {
            // Starts empty, so callers can add without a null check.
            this.SubMenuActions = new List<AbstractSubMenuAction>();
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string ImageQualifiedName { get; set; }
        public List<AbstractSubMenuAction> SubMenuActions { get; set; }
        public override bool IsSeparator
        {
            get
            {
                return false;
            }
        }
    }
    public class MenuActionSeparator : AbstractMenuAction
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
