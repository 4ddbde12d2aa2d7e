// Stand-in for ICSharpCode.AvalonEdit.TextViewPosition (AvalonEdit, not served by any package registry):
// a 1-based line and column.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public struct TextViewPosition
    {
        public TextViewPosition(TextLocation location)
        {
            Line = location.Line;
            Column = location.Column;
        }

        public int Line { get; set; }

        public int Column { get; set; }
    }
}
