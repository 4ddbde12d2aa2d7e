// Stand-in for ICSharpCode.WpfDesign.Designer.DesignPanel (ICSharpCode WpfDesigner, not served by
// any package registry): the panel inside the design surface that shows the designed items.
using System.Windows.Controls;

namespace ICSharpCode.WpfDesign.Designer
{
    public class DesignPanel : Decorator, IDesignPanel
    {
        /// <summary>
        /// The surface that holds this panel.
        /// </summary>
        public DesignSurface DesignSurface { get; set; }

        /// <summary>
        /// The context of the design shown in the panel.
        /// </summary>
        public DesignContext Context { get; set; }
    }
}
