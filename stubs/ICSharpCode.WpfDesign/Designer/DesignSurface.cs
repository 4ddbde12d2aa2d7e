// Stand-in for ICSharpCode.WpfDesign.Designer.DesignSurface (ICSharpCode WpfDesigner, not served by
// any package registry): the control that hosts the designer.
using System.Windows.Controls;

namespace ICSharpCode.WpfDesign.Designer
{
    public class DesignSurface : ContentControl
    {
    }
}
