// Stand-in for ICSharpCode.WpfDesign.IDesignPanel (ICSharpCode WpfDesigner, not served by any
// package registry): the panel on which the designed items are shown, registered as a service.
namespace ICSharpCode.WpfDesign
{
    public interface IDesignPanel
    {
    }
}
