// Stand-in for ICSharpCode.AvalonEdit.Document.TextDocument (AvalonEdit, not served by any package
// registry): the text of a TextEditor, read and changed through its TextBox. Lines and columns are 1-based.
using System.Collections.Generic;
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Keeps no text of its own but reads and writes the TextBox, and builds a new line list on
    /// every call to Lines. Only "\n" and "\r\n" end a line here, while AvalonEdit also takes a
    /// lone "\r" as a line break; the mapping type passed to Replace is ignored.
    /// </summary>
    public class TextDocument
    {
        readonly TextBox mOwner;

        internal TextDocument(TextBox owner)
        {
            mOwner = owner;
        }

        public string Text
        {
            get { return mOwner.Text ?? string.Empty; }
            set { mOwner.Text = value; }
        }

        public IList<DocumentLine> Lines
        {
            get
            {
                var lines = new List<DocumentLine>();
                string text = Text;
                int start = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '\n')
                    {
                        int end = (i > start && text[i - 1] == '\r') ? i - 1 : i;
                        lines.Add(new DocumentLine(lines.Count + 1, start, end - start));
                        start = i + 1;
                    }
                }
                lines.Add(new DocumentLine(lines.Count + 1, start, text.Length - start));
                return lines;
            }
        }

        public string GetText(int offset, int length)
        {
            return Text.Substring(offset, length);
        }

        public string GetText(ISegment segment)
        {
            return GetText(segment.Offset, segment.Length);
        }

        public int IndexOf(char c, int startIndex, int count)
        {
            return Text.IndexOf(c, startIndex, count);
        }

        public int IndexOf(string searchText, int startIndex, int count, System.StringComparison comparisonType)
        {
            return Text.IndexOf(searchText, startIndex, count, comparisonType);
        }

        public char GetCharAt(int offset)
        {
            return Text[offset];
        }

        public void Replace(ISegment segment, string text)
        {
            Replace(segment.Offset, segment.Length, text);
        }

        public void Insert(int offset, string text)
        {
            Replace(offset, 0, text);
        }

        public void Replace(int offset, int length, string text)
        {
            int caret = mOwner.CaretIndex;
            Text = Text.Remove(offset, length).Insert(offset, text ?? string.Empty);
            mOwner.CaretIndex = caret <= offset ? caret : System.Math.Max(offset, caret - length) + (text ?? string.Empty).Length;
        }

        public void Replace(int offset, int length, string text, OffsetChangeMappingType offsetChangeMappingType)
        {
            Replace(offset, length, text);
        }

        public DocumentLine GetLineByNumber(int number)
        {
            return Lines[number - 1];
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            DocumentLine found = null;
            foreach (var line in Lines)
            {
                if (line.Offset > offset)
                    break;
                found = line;
            }
            return found;
        }

        public TextLocation GetLocation(int offset)
        {
            DocumentLine line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        public int GetOffset(int line, int column)
        {
            DocumentLine documentLine = GetLineByNumber(line);
            int column0 = System.Math.Max(column, 1) - 1;
            return documentLine.Offset + System.Math.Min(column0, documentLine.Length);
        }
    }
}
