using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The button bar of a modal window and of the dialogs built like one. Its children are the
    /// buttons (or a panel holding them), declared in XAML or added to Items by the window.
    /// Windows that stack the bar over their content reserve DEFAULT_TOOLBAR_HEIGHT for it: one
    /// row of ESButtons with a margin of 4 on each side.
    /// </summary>
    public class ModalToolbar : ItemsControl, IDisposable
    {
        public const double DEFAULT_TOOLBAR_HEIGHT = 40d;

        /// <summary>
        /// The owner window's token, set when the window applies its template.
        /// </summary>
        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        /// <summary>
        /// Rebuilds the view of the items after a theme change, so their texts and brushes are
        /// read again.
        /// </summary>
        public void UIRefresh()
        {
            Items.Refresh();
        }

        /// <summary>
        /// Releases the buttons: each item is disposed when it can be, then the list is emptied.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in Items.OfType<object>().ToList())
            {
                item.DisposeIfPossible();
            }
            Items.Clear();
        }
    }
}
