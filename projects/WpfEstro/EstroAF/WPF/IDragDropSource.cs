/*
 * Drag source: StartDrag yields DragDropData for an element, and EndDrag takes a data object.
 */
namespace Pellarex.EstroAF.WPF
{
    public interface IDragDropSource
    {
        DragDropData StartDrag(System.Windows.FrameworkElement source);
        void EndDrag(object data);
    }
}
