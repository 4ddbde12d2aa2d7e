// Stand-in for ICSharpCode.AvalonEdit.Document.DocumentLine (AvalonEdit, not served by any package
// registry): one line of a TextDocument, without its line break.
namespace ICSharpCode.AvalonEdit.Document
{
    public class DocumentLine : ISegment
    {
        internal DocumentLine(int lineNumber, int offset, int length)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
        }

        public int LineNumber { get; private set; }

        public int Offset { get; private set; }

        public int Length { get; private set; }

        public int EndOffset
        {
            get { return Offset + Length; }
        }
    }
}
