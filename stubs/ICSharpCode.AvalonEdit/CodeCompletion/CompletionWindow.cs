// Stand-in for ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow (AvalonEdit, not served by any
// package registry): a window with a CompletionList that completes the text from StartOffset to the caret.
using System;
using System.Windows;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>
    /// Unlike AvalonEdit's window, this stub neither filters the entries as the user types nor
    /// handles Enter or Tab; only a double-click or RequestInsertion inserts the selected entry.
    /// </summary>
    public class CompletionWindow : Window
    {
        readonly TextArea mTextArea;

        public CompletionWindow(TextArea textArea)
        {
            mTextArea = textArea;
            StartOffset = EndOffset = textArea.Caret.Offset;
            WindowStyle = WindowStyle.None;
            ShowActivated = false;
            SizeToContent = SizeToContent.Height;
            MaxHeight = 300;
            CompletionList = new CompletionList();
            CompletionList.InsertionRequested += CompletionList_InsertionRequested;
            CompletionList.MouseDoubleClick += (s, e) => CompletionList.RequestInsertion(e);
            Content = CompletionList;
        }

        public CompletionList CompletionList { get; private set; }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        void CompletionList_InsertionRequested(object sender, EventArgs e)
        {
            var item = CompletionList.SelectedItem as ICompletionData;
            if (item == null)
                return;
            int end = Math.Max(EndOffset, mTextArea.Caret.Offset);
            Close();
            item.Complete(mTextArea, new Segment(StartOffset, end - StartOffset), e);
        }
    }
}
