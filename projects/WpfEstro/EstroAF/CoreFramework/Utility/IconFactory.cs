using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.CoreFramework.Utility
{
    /// <summary>
    /// Text element that draws the icon named by Glyph with the controls' icon font. The name is
    /// matched, ignoring case, against the IconImages members ("search" is IconImages.Search); a
    /// name with no match shows nothing.
    /// </summary>
    public class IconFactory : TextBlock
    {
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(string), typeof(IconFactory),
            new FrameworkPropertyMetadata(null, OnGlyphChanged));

        public IconFactory()
        {
            this.TextAlignment = TextAlignment.Center;
            this.Loaded += (s, e) => EnsureGlyph();
        }

        public string Glyph
        {
            get { return (string)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IconFactory)d).EnsureGlyph();
        }

        private void EnsureGlyph()
        {
            IconImages icon;
            if (!string.IsNullOrEmpty(Glyph) && Enum.TryParse(Glyph, true, out icon) && icon != IconImages.None)
                this.Text = ((char)(int)icon).ToString();
            else
                this.Text = string.Empty;

            var theme = WpfUtility.IsDesignMode(this) ? null : ControlTheme.ThemedResources;
            if (theme?.IconFontSolidTypeface != null)
                this.FontFamily = theme.IconFontSolidTypeface.FontFamily;
        }
    }
}
