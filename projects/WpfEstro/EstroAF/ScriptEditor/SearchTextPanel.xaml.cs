/*
 * Find-and-replace panel for an AvalonEdit TextEditor. TextEditor must be set before the panel
 * loads, and CloseAction before Close is clicked. Searches ignore case and run forward from
 * StartIndex, which moves past each hit. A miss wraps once to the document start, and
 * mEndOfLineReached records the wrap. A message box appears when the text is nowhere in the
 * document. Replace next and replace all reuse the same search and replace the selection it
 * leaves.
 */
using Pellarex.EstroAF.CoreFramework;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.ScriptEditor
{
    /// <summary>
    /// Logica di interazione per SearchTextPanel.xaml
    /// </summary>
    public partial class SearchTextPanel : UserControl
    {
        public static readonly DependencyProperty EnableReplaceProperty = DependencyProperty.Register("EnableReplace", typeof(bool), typeof(SearchTextPanel), new FrameworkPropertyMetadata(false));

        public SearchTextPanel()
        {
            InitializeComponent();

            Loaded += SearchTextPanel_Loaded;
        }

        /// <summary>
        /// Set when a forward search misses and wraps. It stays set after the wrap until the panel
        /// loads, a search finds nothing at all, or replace all begins.
        /// </summary>
        private bool mEndOfLineReached = false;

        private void SearchTextPanel_Loaded(object sender, RoutedEventArgs e)
        {
            tbxSearch.Focus();
            // An existing selection is searched for at once. StartIndex is then reset to the caret
            // whatever that search did, and the wrap flag is cleared.
            if (TextEditor.TextArea.Selection.Length > 0)
            {
                SearchText(TextEditor.TextArea.Selection.GetText());
            }
            StartIndex = TextEditor.TextArea.Caret.Offset;
            mEndOfLineReached = false;

        }

        public TextEditor TextEditor { get; set; }

        public Action CloseAction { get; set; }


        public int StartIndex { get; set; }

        public bool EnableReplace
        {
            get { return (bool)GetValue(EnableReplaceProperty); }
            set { SetValue(EnableReplaceProperty, value); }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            string searchText = tbxSearch.Text;
            SearchText(searchText);
        }

        /// <summary>
        /// Trace for 'abc abc' with StartIndex 5 and 'abc': the search from 5 misses, so StartIndex
        /// becomes 0, the flag is set, and the call recurses. The hit at 0 is selected and
        /// StartIndex becomes 3. A second full miss clears the flag and shows the message.
        /// </summary>
        private void SearchText(string searchText)
        {
            if (searchText.Length > 0)
            {
                int index = TextEditor.TextArea.Document.IndexOf(searchText, StartIndex, TextEditor.TextArea.Document.Text.Length - StartIndex, StringComparison.OrdinalIgnoreCase);
                if (index == -1)
                {
                    StartIndex = 0;
                    // After an earlier wrap, a whole-document search decides whether the text
                    // still exists before wrapping again.
                    if (mEndOfLineReached)
                    {
                        index = TextEditor.TextArea.Document.IndexOf(searchText,0, TextEditor.TextArea.Document.Text.Length , StringComparison.OrdinalIgnoreCase);
                        if (index == -1)
                        {
                            mEndOfLineReached = false;
                            MessageBox.Show($"Impossibile trovare '{searchText}'","Ricerca",MessageBoxButton.OK,MessageBoxImage.Asterisk);
                            return;
                        }
                    }
                    mEndOfLineReached = true;
                    SearchText(searchText);
                    
                    return;
                }
                
                // Selects the hit, scrolls its line into view, and moves StartIndex past the hit
                // so the next click finds the following occurrence.
                TextEditor.TextArea.Selection = ICSharpCode.AvalonEdit.Editing.Selection.Create(TextEditor.TextArea, index, index + searchText.Length);
                TextEditor.TextArea.Focus();
                DocumentLine documentLine = TextEditor.TextArea.Document.GetLineByOffset(index);
                TextEditor.ScrollToLine(documentLine.LineNumber);
                StartIndex = index + searchText.Length;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseAction.Invoke();
        }

        private void BtnReplaceNext_Click(object sender, RoutedEventArgs e)
        {
            // Both boxes must be non-empty, so an empty replacement does nothing.
            if (tbxSearch.Text.Length > 0 && tbxReplace.Text.Length>0)
            {
                SearchText(tbxSearch.Text);
                if (TextEditor.TextArea.Selection.Length>0)
                {
                    int replaceStart = TextEditor.TextArea.Selection.SurroundingSegment.Offset;
                    TextEditor.TextArea.Selection.ReplaceSelectionWithText(tbxReplace.Text);
                    // Points past the inserted text, so a replacement that contains the search
                    // text, such as 'a' replaced by 'aa', is not matched again.
                    StartIndex = replaceStart + tbxReplace.Text.Length;
                }
            }
        }

        private void BtnReplaceAll_Click(object sender, RoutedEventArgs e)
        {
            if (tbxSearch.Text.Length > 0 && tbxReplace.Text.Length > 0)
            {
                // The loop ends when SearchText resets StartIndex to 0 after a miss, or when the
                // search wraps back to the start of the document.
                StartIndex = 0;
                mEndOfLineReached = false;
                do
                {
                    SearchText(tbxSearch.Text);
                    // When every occurrence has been replaced, the last search shows the not-found
                    // message before StartIndex 0 stops the loop. If the replacement contains the
                    // search text, the wrap finds it and the set flag stops the loop, leaving that
                    // hit selected but not replaced.
                    if (mEndOfLineReached || StartIndex == 0)
                    {
                        break;
                    }
                    if (TextEditor.TextArea.Selection.Length > 0)
                    {
                        int replaceStart = TextEditor.TextArea.Selection.SurroundingSegment.Offset;
                        TextEditor.TextArea.Selection.ReplaceSelectionWithText(tbxReplace.Text);
                        StartIndex = replaceStart + tbxReplace.Text.Length;
                    }
                } while (StartIndex != 0);
            }
        }
    }
}
