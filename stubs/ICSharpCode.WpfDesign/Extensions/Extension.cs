// Stand-in for ICSharpCode.WpfDesign.Extensions.Extension (ICSharpCode WpfDesigner, not served by
// any package registry): base of every designer extension.
namespace ICSharpCode.WpfDesign.Extensions
{
    public abstract class Extension
    {
    }
}
