/*
 * Converts a FormatColorsEnum value to a WPF brush or colour by its member name; ToColor reads the
 * Color of that brush.
 */
using Pellarex.EstroAF.Core;

using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
	public static class FormatColorEnumExt
	{
		public static Color ToColor(this FormatColorsEnum instance)
		{
			return (Color)instance.ToBrush().GetValue(SolidColorBrush.ColorProperty);
		}

		public static Brush ToBrush(this FormatColorsEnum instance)
		{
			if (instance == FormatColorsEnum.Transparent)
			{
				return Brushes.Transparent;
			}
			BrushConverter converter = new BrushConverter();
			// The member name is parsed as a WPF colour name.
			return (Brush)converter.ConvertFromString(instance.ToString());
		}
	}
}
