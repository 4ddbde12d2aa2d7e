// Stand-in for ICSharpCode.AvalonEdit.Editing.Caret (AvalonEdit, not served by any package registry):
// the caret of a TextArea, as the caret index of its TextBox; Line and Column are 1-based.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class Caret
    {
        readonly TextArea mTextArea;

        internal Caret(TextArea textArea)
        {
            mTextArea = textArea;
        }

        public int Offset
        {
            get { return mTextArea.Owner.CaretIndex; }
            set { mTextArea.Owner.CaretIndex = value; }
        }

        public int Line
        {
            get { return mTextArea.Document.GetLocation(Offset).Line; }
            set { Offset = mTextArea.Document.GetOffset(value, Column); }
        }

        public int Column
        {
            get { return mTextArea.Document.GetLocation(Offset).Column; }
            set { Offset = mTextArea.Document.GetOffset(Line, value); }
        }

        public void BringCaretToView()
        {
            var box = mTextArea.Owner;
            int line = box.GetLineIndexFromCharacterIndex(box.CaretIndex);
            if (line >= 0)
                box.ScrollToLine(line);
        }
    }
}
