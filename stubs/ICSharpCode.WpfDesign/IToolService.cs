// Stand-in for ICSharpCode.WpfDesign.IToolService (ICSharpCode WpfDesigner, not served by any
// package registry): holds the tool the design panel uses for the next mouse action.
namespace ICSharpCode.WpfDesign
{
    public interface IToolService
    {
        /// <summary>
        /// Null means the pointer: a click selects.
        /// </summary>
        ITool CurrentTool { get; set; }
    }
}
