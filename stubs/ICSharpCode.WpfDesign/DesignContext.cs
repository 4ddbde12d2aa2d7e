// Stand-in for ICSharpCode.WpfDesign.DesignContext (ICSharpCode WpfDesigner, not served by any
// package registry): one loaded design, its root item and its services.
namespace ICSharpCode.WpfDesign
{
    public abstract class DesignContext
    {
        private readonly ServiceContainer mServices = new ServiceContainer();

        public ServiceContainer Services
        {
            get { return mServices; }
        }

        /// <summary>
        /// The item of the root element of the design.
        /// </summary>
        public DesignItem RootItem { get; protected set; }
    }
}
