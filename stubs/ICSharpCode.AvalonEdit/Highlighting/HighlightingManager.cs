// Stand-in for ICSharpCode.AvalonEdit.Highlighting.HighlightingManager (AvalonEdit, not served by any
// package registry): the single resolver passed to HighlightingLoader.Load.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingManager
    {
        static readonly HighlightingManager mInstance = new HighlightingManager();

        public static HighlightingManager Instance
        {
            get { return mInstance; }
        }
    }
}
