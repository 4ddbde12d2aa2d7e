// Stand-in for the tool service of ICSharpCode.WpfDesign.Designer (ICSharpCode WpfDesigner, not
// served by any package registry): keeps the current tool of a design context.
namespace ICSharpCode.WpfDesign.Designer.Services
{
    public class DefaultToolService : IToolService
    {
        public ITool CurrentTool { get; set; }
    }
}
