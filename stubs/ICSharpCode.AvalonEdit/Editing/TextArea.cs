// Stand-in for ICSharpCode.AvalonEdit.Editing.TextArea (AvalonEdit, not served by any package registry):
// the editing view of a TextEditor, over the TextBox that the stand-in TextEditor is.
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
        internal TextArea(TextBox owner)
        {
            Owner = owner;
            Document = new TextDocument(owner);
            Caret = new Caret(this);
        }

        internal TextBox Owner { get; private set; }

        public TextDocument Document { get; private set; }

        public Caret Caret { get; private set; }

        public Selection Selection
        {
            get { return Selection.Create(this, Owner.SelectionStart, Owner.SelectionStart + Owner.SelectionLength); }
            set { Owner.Select(value.StartOffset, value.Length); }
        }

        public void ClearSelection()
        {
            Owner.Select(Owner.CaretIndex, 0);
        }

        public bool Focus()
        {
            return Owner.Focus();
        }

        /// <summary>Raised before typed text goes into the document.</summary>
        public event TextCompositionEventHandler TextEntering
        {
            add { Owner.PreviewTextInput += value; }
            remove { Owner.PreviewTextInput -= value; }
        }

        /// <summary>Raised after typed text went into the document (handled events included, as the TextBox handles them).</summary>
        public event TextCompositionEventHandler TextEntered
        {
            add { Owner.AddHandler(UIElementTextInput, value, true); }
            remove { Owner.RemoveHandler(UIElementTextInput, value); }
        }

        public event KeyEventHandler PreviewKeyDown
        {
            add { Owner.PreviewKeyDown += value; }
            remove { Owner.PreviewKeyDown -= value; }
        }

        static readonly System.Windows.RoutedEvent UIElementTextInput = System.Windows.UIElement.TextInputEvent;
    }
}
