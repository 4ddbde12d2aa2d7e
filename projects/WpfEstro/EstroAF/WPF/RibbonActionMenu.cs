/*
 * Models ribbon menu entries as settable data. A menu carries a name, a title, tooltip text, an
 * image name and a list of actions. The toggle and button variants inherit all of these members,
 * and the toggle adds one descriptor string.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF
{
    public class RibbonActionMenu : Pellarex.EstroAF.Core.XAMLEntryWithLicenseBase
    {
        public RibbonActionMenu()
        {
            // Starts with an empty list so callers can add actions without a null check, though
            // the public setter can still replace it.
            RibbonActions = new List<RibbonAction>();
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string TooltipTitle { get; set; }
        public string Tooltip { get; set; }
        public string ImageQualifiedName { get; set; }

        public List<RibbonAction> RibbonActions { get; set; }
    }
    
    
    public class RibbonActionToggle : RibbonActionMenu
    {
        public string ControlDescriptor { get; set; }
    }
    

    
    public class RibbonActionButton : RibbonActionMenu
    {

    }
}
