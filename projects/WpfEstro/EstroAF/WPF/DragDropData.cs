/*
 * Holds a dragged element together with an arbitrary context object.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class DragDropData
	{
        public DependencyObject DraggedObject { get; set; }
        public object DraggedContext { get; set; }
	}
}
