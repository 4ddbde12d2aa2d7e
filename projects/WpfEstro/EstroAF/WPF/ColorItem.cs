/*
 * Holds a Color together with a display name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pellarex.EstroAF.WPF;



namespace Pellarex.EstroAF.WPF
{
    public class ColorItem
    {
        public ColorItem(Color color, string name)
        {
            Color = color;
            Name = name;
        }

        public Color Color { get; set; }
        public string Name { get; set; }
    }
}
