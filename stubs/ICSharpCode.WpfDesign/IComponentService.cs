// Stand-in for ICSharpCode.WpfDesign.IComponentService (ICSharpCode WpfDesigner, not served by any
// package registry): makes the design items for the objects placed on the surface.
namespace ICSharpCode.WpfDesign
{
    public interface IComponentService
    {
        /// <summary>
        /// Returns the design item that wraps component, created below parent when it has none yet.
        /// </summary>
        DesignItem RegisterComponentForDesigner(DesignItem parent, object component);
    }
}
