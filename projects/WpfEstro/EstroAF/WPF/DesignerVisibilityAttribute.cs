/*
 * Attribute carrying a DesignerVisibility setting, which defaults to Always when constructed
 * without an argument.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class DesignerVisibilityAttribute : Attribute
    {
        public DesignerVisibility Visibility { get; set; }

        public DesignerVisibilityAttribute() {
            this.Visibility = DesignerVisibility.Always;
        }

        public DesignerVisibilityAttribute(DesignerVisibility visibility) {
            this.Visibility = visibility;
        }
    }
}
