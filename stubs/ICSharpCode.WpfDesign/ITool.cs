// Stand-in for ICSharpCode.WpfDesign.ITool (ICSharpCode WpfDesigner, not served by any package
// registry): what a mouse action on the design panel does (select, create a control, ...).
namespace ICSharpCode.WpfDesign
{
    public interface ITool
    {
    }
}
