// Stand-in for ICSharpCode.AvalonEdit.TextEditor (AvalonEdit, not served by any package registry):
// a multi-line TextBox whose TextArea gives the document, caret and selection views the project calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            TextArea = new TextArea(this);
        }

        public TextArea TextArea { get; private set; }

        /// <summary>Kept for the callers; a TextBox draws no highlighting.</summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        /// <summary>Kept for the callers; a TextBox draws no line numbers.</summary>
        public bool ShowLineNumbers { get; set; }

        public Brush LineNumbersForeground { get; set; }

        public bool WordWrap
        {
            get { return TextWrapping != TextWrapping.NoWrap; }
            set { TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }
    }
}
