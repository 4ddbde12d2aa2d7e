// Stand-in for ICSharpCode.WpfDesign.Extensions.DesignItemInitializer (ICSharpCode WpfDesigner, not
// served by any package registry): an extension that sets the first values of a newly placed item.
namespace ICSharpCode.WpfDesign.Extensions
{
    public abstract class DesignItemInitializer : Extension
    {
        public abstract void InitializeDesignItem(DesignItem item);
    }
}
