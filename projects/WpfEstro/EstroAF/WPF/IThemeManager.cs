/*
 * Theme contracts: a manager loads resources, scales font sizes from a base value, has a settable
 * ThemeName and raises ThemeChanged through RaiseThemeChanged; a resource collection initializes
 * and scales fonts.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.WPF
{
    public interface IThemeManager
    {
        void SetFontSizes(double baseValue);

        void LoadResources();

        string ThemeName { get; set; }
        event EventHandler ThemeChanged;
        void RaiseThemeChanged();
    }

    public interface IThemeResourcesCollection
    {
        void Initialize();

        void SetFontSizes(double baseValue);
    }
}
