// Stand-in for ICSharpCode.AvalonEdit.Editing.Selection (AvalonEdit, not served by any package
// registry): a simple range selection of a TextArea, between two document offsets.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// Start and end are put in order here, so StartPosition never comes after EndPosition;
    /// AvalonEdit's simple selection keeps them as given and orders only SurroundingSegment.
    /// </summary>
    public class Selection
    {
        readonly TextArea mTextArea;

        Selection(TextArea textArea, int startOffset, int endOffset)
        {
            mTextArea = textArea;
            StartOffset = System.Math.Min(startOffset, endOffset);
            EndOffset = System.Math.Max(startOffset, endOffset);
        }

        public static Selection Create(TextArea textArea, int startOffset, int endOffset)
        {
            return new Selection(textArea, startOffset, endOffset);
        }

        internal int StartOffset { get; private set; }

        internal int EndOffset { get; private set; }

        public int Length
        {
            get { return EndOffset - StartOffset; }
        }

        public bool IsEmpty
        {
            get { return Length == 0; }
        }

        public ISegment SurroundingSegment
        {
            get { return new Segment(StartOffset, Length); }
        }

        public TextViewPosition StartPosition
        {
            get { return new TextViewPosition(mTextArea.Document.GetLocation(StartOffset)); }
        }

        public TextViewPosition EndPosition
        {
            get { return new TextViewPosition(mTextArea.Document.GetLocation(EndOffset)); }
        }

        public string GetText()
        {
            return mTextArea.Document.GetText(StartOffset, Length);
        }

        public void ReplaceSelectionWithText(string newText)
        {
            mTextArea.Document.Replace(StartOffset, Length, newText ?? string.Empty);
            mTextArea.Owner.Select(StartOffset + (newText ?? string.Empty).Length, 0);
        }
    }
}
