// Stand-in for ICSharpCode.AvalonEdit.Document.TextLocation (AvalonEdit, not served by any package
// registry): a 1-based line and column.
namespace ICSharpCode.AvalonEdit.Document
{
    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; private set; }

        public int Column { get; private set; }
    }
}
