using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// What the format conditions change on a cell: background, foreground and font weight. A null
    /// member leaves the cell's own value.
    /// </summary>
    public class FormatConditionAspect
    {
        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        public FontWeight? FontWeight { get; set; }
    }
}
