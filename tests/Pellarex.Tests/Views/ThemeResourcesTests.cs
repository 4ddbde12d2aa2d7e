using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace Pellarex.Tests.Views
{
    /// <summary>
    /// The WPF theme dictionaries that the client and the Configurator load, checked as data (WPF doesn't load
    /// under Mono): the built WpfEstro.dll's resources and the XAML and C# sources.
    /// </summary>
    public class ThemeResourcesTests
    {
        private static readonly string TestDir = Path.GetDirectoryName(typeof(ThemeResourcesTests).Assembly.Location);
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestDir, "../../../.."));

        [Fact]
        public void Every_dictionary_and_file_the_code_loads_from_WpfEstro_is_in_its_build()
        {
            Assembly wpfEstro = Assembly.LoadFile(Path.Combine(TestDir, "WpfEstro.dll"));
            using (var reader = new ResourceReader(wpfEstro.GetManifestResourceStream("WpfEstro.g.resources")))
            {
                var names = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                foreach (string name in new[] { "themes/generic.baml", "themes/light/theme.baml", "themes/dark/theme.baml",
                    "themes/controls.baml", "themes/windows.baml", "themes/navigator.baml", "themes/graph.baml",
                    "themes/charts.baml", "compositionresources.baml", "utility/controlenum.xml" })
                {
                    Assert.Contains(name, names);
                }
            }
        }

        [Fact]
        public void Every_key_the_code_looks_up_by_name_is_in_the_light_and_the_dark_theme_or_in_the_generic_dictionary()
        {
            // The sources of the built WPF projects, as their project files include them.
            var folders = new[] { "WpfEstro", "Configurator", "Pellarex.Business.Views", "Onda" }
                .SelectMany(p => Regex.Matches(File.ReadAllText(Path.Combine(Root, "projects", p, p + ".csproj")), @"\.\./\.\./(\d{3}_\w+/src)")
                    .Cast<Match>().Select(m => m.Groups[1].Value))
                .Concat(new[] { "projects/Onda" }).Distinct().Select(f => Path.Combine(Root, f)).ToList();
            string code = string.Concat(folders.SelectMany(f => Directory.GetFiles(f, "*.cs", SearchOption.AllDirectories)).Select(File.ReadAllText));
            var xamls = folders.SelectMany(f => Directory.GetFiles(f, "*.xaml", SearchOption.AllDirectories)).ToList();
            string xaml = string.Concat(xamls.Select(File.ReadAllText));

            string themes = Path.Combine(Root, "180_PellarexEstroAFWPF/src/Themes");
            string generic = File.ReadAllText(Path.Combine(themes, "Generic.xaml"));
            // Generic.xaml and the dictionaries it merges, found in the WpfEstro part that holds each.
            string shared = generic + string.Concat(Regex.Matches(generic, @"Source=""/WpfEstro;component/(Themes/\w+\.xaml)""").Cast<Match>()
                .Select(m => folders.Select(f => Path.Combine(f, m.Groups[1].Value)).FirstOrDefault(File.Exists))
                .Select(f => f == null ? "" : File.ReadAllText(f)));
            string light = File.ReadAllText(Path.Combine(themes, "Light/Theme.xaml"));
            string dark = File.ReadAllText(Path.Combine(themes, "Dark/Theme.xaml"));
            string nonTheme = string.Concat(xamls.Where(f => !f.StartsWith(themes)).Select(File.ReadAllText));

            var keys = Regex.Matches(code, @"FindResource(?:<[\w.]+>)?\((?:[^,()""]+,\s*)?""([^""]+)""").Cast<Match>()
                .Concat(Regex.Matches(xaml, @"\{(?:Static|Dynamic)Resource (?:ResourceKey=)?([^\s,{}]+)\}").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct()
                // A window's own resources (defined in its XAML or read from its own dictionary) aren't the theme's.
                .Where(k => !nonTheme.Contains("x:Key=\"" + k + "\"") && !code.Contains("Resources.Contains(\"" + k + "\")"));

            var missing = keys.Where(k => !(light.Contains("x:Key=\"" + k + "\"") && dark.Contains("x:Key=\"" + k + "\""))
                && !shared.Contains("x:Key=\"" + k + "\"")).ToList();
            Assert.Empty(missing);
        }
    }
}
