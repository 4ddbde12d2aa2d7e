// Stand-in for ICSharpCode.AvalonEdit.Highlighting.IHighlightingDefinition (AvalonEdit, not served by
// any package registry).
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }
}
