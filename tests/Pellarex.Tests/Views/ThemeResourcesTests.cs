/*
 * Checks the WPF theme resources as data, without loading WPF. It reads resource names from the
 * built assemblies' .g.resources streams, parses the theme XAML with LINQ to XML, and scans the C#
 * sources with regular expressions. Those scans run over a copy of each file whose strings and
 * comments are blanked. SourceCode builds the projects, files and classes, with their base chains,
 * default style keys, dereferenced template parts and by-key assignments. ThemeDictionaries turns
 * each project's Generic.xaml, with its merged dictionaries, and the Light and Dark themes into
 * keyed resources, and its constructor reads Code, so the static fields must initialize in the
 * order they are declared. Each rule collects every fault and asserts the list empty, so one run
 * reports them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Pellarex.Tests.Views
{
    /// <summary>
    /// The WPF theme dictionaries that the client and the Configurator load, checked as data (WPF doesn't load
    /// under Mono): the built WpfEstro.dll's resources and the XAML and C# sources.
    /// </summary>
    public class ThemeResourcesTests
    {
        /// <summary>
        /// The folder the test assembly runs from; the built DLLs are looked up next to it.
        /// </summary>
        private static readonly string TestDir = Path.GetDirectoryName(typeof(ThemeResourcesTests).Assembly.Location);
        /// <summary>
        /// Four folder levels above the output folder; every path below joins "projects" or "stubs"
        /// onto it, so it must be the folder that holds both.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestDir, "../../../.."));

        [Fact]
        public void Every_dictionary_and_file_the_code_loads_from_WpfEstro_is_in_its_build()
        {
            // LoadFile loads the DLL by its full path; only the assembly's manifest resources are
            // read from it.
            Assembly wpfEstro = Assembly.LoadFile(Path.Combine(TestDir, "WpfEstro.dll"));
            // WPF stores compiled XAML as BAML, together with its Resource items, in the
            // "<assembly>.g.resources" stream. If that stream is absent, the reader gets null and
            // the test fails with an exception rather than an assertion.
            using (var reader = new ResourceReader(wpfEstro.GetManifestResourceStream("WpfEstro.g.resources")))
            {
                // Each key is the resource's relative path in lowercase, so the names below must
                // match in that exact form.
                var names = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                foreach (string name in new[] { "themes/generic.baml", "themes/light/theme.baml", "themes/dark/theme.baml",
                    "themes/controls.baml", "themes/windows.baml", "themes/navigator.baml", "themes/graph.baml",
                    "themes/charts.baml", "compositionresources.baml", "utility/controlenum.xml" })
                {
                    // One assertion per name, so the first name that is missing stops the test.
                    Assert.Contains(name, names);
                }
            }
        }

        [Fact]
        public void Every_key_the_code_looks_up_by_name_is_in_the_light_and_the_dark_theme_or_in_the_generic_dictionary()
        {
            // The sources of the built WPF projects, in their project folders.
            var folders = new[] { "WpfEstro", "Configurator", "Pellarex.Business.Views", "Onda" }
                .Select(p => Path.Combine(Root, "projects", p)).ToList();
            // Every file matching the pattern under the four project folders, leaving out the
            // build output under obj and bin.
            Func<string, string[]> sources = pattern => folders.SelectMany(f => Directory.GetFiles(f, pattern, SearchOption.AllDirectories))
                .Where(f => !f.Contains("/obj/") && !f.Contains("/bin/")).ToArray();
            // All C# joined into one string, so a key looked up in any file is found; each match
            // below ends within a single literal, so file boundaries don't matter.
            string code = string.Concat(sources("*.cs").Select(File.ReadAllText));
            var xamls = sources("*.xaml").ToList();
            string xaml = string.Concat(xamls.Select(File.ReadAllText));

            string themes = Path.Combine(Root, "projects/WpfEstro/Themes");
            // Generic.xaml holds shared resources for both themes; a key it defines, or that a
            // dictionary it merges defines, needs no per-theme copy.
            string generic = File.ReadAllText(Path.Combine(themes, "Generic.xaml"));
            // Generic.xaml and the dictionaries it merges, found in the project that holds each.
            string shared = generic + string.Concat(Regex.Matches(generic, @"Source=""/WpfEstro;component/(Themes/\w+\.xaml)""").Cast<Match>()
                .Select(m => folders.Select(f => Path.Combine(f, m.Groups[1].Value)).FirstOrDefault(File.Exists))
                .Select(f => f == null ? "" : File.ReadAllText(f)));
            // The two theme files are read separately because a themed key must exist in both of
            // them.
            string light = File.ReadAllText(Path.Combine(themes, "Light/Theme.xaml"));
            string dark = File.ReadAllText(Path.Combine(themes, "Dark/Theme.xaml"));
            // XAML outside the Themes folder, meaning windows and controls, whose own x:Key
            // entries define local keys.
            string nonTheme = string.Concat(xamls.Where(f => !f.StartsWith(themes)).Select(File.ReadAllText));

            // The first pattern takes the literal key of a FindResource, TryFindResource or
            // SafeFindResource call, with an optional generic argument and an optional first
            // argument. For example, SafeFindResource<Brush>(this, "Accent") gives Accent. The
            // second pattern takes StaticResource and DynamicResource keys, with or without
            // ResourceKey=. A key that starts with a brace, such as an {x:Type} key, is never
            // matched.
            var keys = Regex.Matches(code, @"FindResource(?:<[\w.]+>)?\((?:[^,()""]+,\s*)?""([^""]+)""").Cast<Match>()
                .Concat(Regex.Matches(xaml, @"\{(?:Static|Dynamic)Resource (?:ResourceKey=)?([^\s,{}]+)\}").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct()
                // A window's own resources (defined in its XAML or read from its own dictionary) aren't the theme's.
                .Where(k => !nonTheme.Contains("x:Key=\"" + k + "\"") && !code.Contains("Resources.Contains(\"" + k + "\")"));

            // A key passes when Light and Dark both define it, so switching theme keeps it, or
            // when the shared set defines it. A key found in only one theme file is reported.
            var missing = keys.Where(k => !(light.Contains("x:Key=\"" + k + "\"") && dark.Contains("x:Key=\"" + k + "\""))
                && !shared.Contains("x:Key=\"" + k + "\"")).ToList();
            // Assert.Empty prints the missing keys in its failure message.
            Assert.Empty(missing);
        }

        // The rules below follow the code as WPF loads the XAML: ThemeFactory merges Light/Dark Theme.xaml (and
        // WpfEstro's Generic.xaml) into the application's resources, each assembly's Themes/Generic.xaml is its
        // ThemeInfo default-style dictionary, and the code assigns styles and templates by key.

        [Fact]
        public void Every_resource_the_code_changes_after_finding_it_is_not_shared()
        {
            // WPF seals the shared values of the application's dictionaries: the code may change only a value that
            // is created per lookup (x:Shared="False") or that it clones (SafeFindResource(..., true)).
            var faults = new List<string>();
            // Only files from the project folders (Used) are checked, and only those that mention
            // a lookup.
            foreach (SourceFile file in Code.Files.Where(f => f.Used && f.Text.Contains("FindResource")))
            {
                // The groups capture the assigned variable, the key and the rest of the statement.
                // For example, mBrush = (Brush)WpfUtility.SafeFindResource<Brush>(this, "Accent",
                // true); gives var mBrush, key Accent and rest ", true)".
                foreach (Match m in Regex.Matches(file.Text, @"\b(?<var>(?:this\.)?\w+)\s*=\s*(?:\([\w.]+\)\s*)?(?:WpfUtility\.)?(?:this\.)?(?:SafeFindResource<[\w.]+>|TryFindResource|FindResource)\(\s*(?:\w+\s*,\s*)?""(?<key>[^""]+)""(?<rest>[^;]*);"))
                {
                    // A literal true among the remaining arguments requests a clone, so the value
                    // found is the code's own copy and may be changed.
                    if (Regex.IsMatch(m.Groups["rest"].Value, @"\btrue\b"))
                        continue;
                    // The "this." prefix is dropped so that both mBrush.X and this.mBrush.X uses
                    // match below, and the name is escaped for the regex.
                    string name = Regex.Escape(m.Groups["var"].Value.Replace("this.", ""));
                    // The search runs on the masked text after the assignment; Masked has the same
                    // length as Text, so m.Index applies to it. A change is a property set
                    // (x.Opacity = but not ==), or a SetValue, BeginAnimation or
                    // ApplyAnimationClock call. The lookbehind skips other.x. If no change is
                    // found, the value is only read.
                    if (!Regex.IsMatch(file.Masked.Substring(m.Index + m.Length), @"(?<![\w.])(?:this\.)?" + name + @"\.(?:\w+\s*=(?!=)|(?:SetValue|BeginAnimation|ApplyAnimationClock)\()"))
                        continue;
                    // Every dictionary's resource under that key counts unless it is marked
                    // x:Shared="False"; a missing attribute gives null, which counts as shared. A
                    // key defined in several files gives one fault per file.
                    foreach (Resource r in Themes.All.Where(r => r.Key == m.Groups["key"].Value && r.Element.Attribute(X + "Shared")?.Value != "False"))
                        faults.Add(file.Name + " changes '" + r.Key + "', shared in " + r.File);
                }
            }
            // Distinct drops the repeats that arise when the same statement matches more than
            // once.
            Assert.True(faults.Count == 0, string.Join("\n", faults.Distinct()));
        }

        [Fact]
        public void Every_template_and_style_the_code_assigns_by_key_targets_a_type_of_the_element_it_is_assigned_to()
        {
            // The styles and templates the code assigns by key, and the default style that a control's DefaultStyleKey
            // names (its theme style, which WPF checks the same way).
            var faults = new List<string>();
            // Each entry names its element as a full source type name or as "wpf:Name", and its
            // key as a name, "type:..." or "id:...".
            foreach (Assignment a in Assignments.Concat(DefaultStyles))
            {
                // ItemContainerStyle styles the item containers, not the items control, so the
                // container type is checked. If no container is known, Container returns null and
                // the check is skipped.
                string element = a.Property == "ItemContainerStyle" ? Code.Container(a.Element) : a.Element;
                // Every resource under the key, in any dictionary, is checked; a key that nothing
                // defines yields nothing here.
                foreach (Resource r in Themes.Find(a.Key))
                {
                    // Resolved the way SourceCode names types: "Ns.Name" for a class of the
                    // sources, else "wpf:Name".
                    string target = ThemeDictionaries.TypeOf(r.Element, "TargetType");
                    // The check passes when TargetType is the element or one of its bases. For
                    // example, a Button subclass has the chain Ns.MyButton, wpf:Button,
                    // wpf:ButtonBase, wpf:ContentControl and so on, so a TargetType of
                    // wpf:ButtonBase passes and wpf:ToggleButton fails. Resources without a
                    // TargetType are skipped.
                    if (target != null && element != null && !Code.Chain(element).Contains(target))
                        faults.Add(a.Where + ": " + a.Property + " of " + element + " (" + string.Join(" < ", Code.Chain(element)) + ") gets '" + a.Key + "' of " + r.File + ", whose TargetType is " + target);
                }
            }
            Assert.True(faults.Count == 0, string.Join("\n", faults.Distinct()));
        }

        [Fact]
        public void Every_style_applied_to_a_control_holds_the_named_parts_that_its_code_dereferences()
        {
            // The styles applied to a control: those the code assigns by key, and the one of its DefaultStyleKey.
            var applied = Assignments.Concat(DefaultStyles)
                .Select(a => new { Element = a.Property == "ItemContainerStyle" ? Code.Container(a.Element) : a.Element, a.Key, a.Where });
            // Assignments with an unknown container have a null element and are dropped by the
            // filter below.
            var faults = new List<string>();
            foreach (var a in applied.Where(a => a.Element != null))
            {
                // The parts that the control's code uses without a null check, cached per type.
                var parts = Code.DereferencedParts(a.Element);
                foreach (Resource r in Themes.Find(a.Key))
                {
                    // The x:Name and Name values in the style's template, following BasedOn when
                    // the style sets no template of its own.
                    var names = Themes.TemplateNames(r);
                    // Each dereferenced part missing from the template would leave a field null
                    // when OnApplyTemplate runs, so each one is reported.
                    var missing = parts.Where(p => !names.Contains(p)).ToList();
                    if (missing.Count > 0)
                        faults.Add(a.Where + ": '" + a.Key + "' of " + r.File + " applied to " + a.Element + " lacks " + string.Join(", ", missing));
                }
            }
            Assert.True(faults.Count == 0, string.Join("\n", faults.Distinct()));
        }

        [Fact]
        public void Every_control_with_its_own_default_style_key_that_a_view_uses_finds_a_style_in_its_assemblys_theme_dictionary()
        {
            // WPF looks a DefaultStyleKey type up in the Themes/Generic.xaml of that type's assembly, which the
            // assembly declares with ThemeInfo and its build holds.
            var faults = new List<string>();
            // Classes of the project sources that a view creates, either directly or as the base
            // of a class it creates.
            foreach (SourceClass c in Code.Classes.Values.Where(c => c.File.Used && Code.IsUsed(c.FullName)))
            {
                // A key such as "type:Ns.Name", or null when the class is not a FrameworkElement
                // or sets no key.
                string key = Code.DefaultStyleKey(c.FullName);
                SourceClass keyClass;
                // Only keys that name a class of the sources are checked. A WPF key such as
                // "type:wpf:Button" is not in Classes, so WPF's own theme covers it.
                if (key == null || !Code.Classes.TryGetValue(key.Substring("type:".Length), out keyClass))
                    continue;
                // The project of the file that declared the key class's base, which ReadClasses
                // records as the class's File.
                Project project = keyClass.File.Project;
                // The check uses the masked text, so a ThemeInfo attribute inside a comment
                // doesn't count. The generic dictionary location must be SourceAssembly.
                if (!project.Code.Any(f => Regex.IsMatch(f.Masked, @"\[assembly:\s*(?:System\.Windows\.)?ThemeInfo\([^,]+,\s*(?:System\.Windows\.)?ResourceDictionaryLocation\.SourceAssembly\s*\)\]")))
                    faults.Add(project.Name + " declares no ThemeInfo with its Generic.xaml, needed by " + c.FullName);
                // A missing DLL or resource stream gives an empty list, so it is reported here as
                // well.
                if (!project.BuiltResources().Contains("themes/generic.baml"))
                    faults.Add(project.AssemblyName + ".dll holds no themes/generic.baml, needed by " + c.FullName);
                // The project's Generic.xaml, with its merges, must define a resource keyed by
                // that type, either as an implicit Style with that TargetType or through an
                // {x:Type} x:Key.
                if (!Themes.Generic(project).Any(r => r.Key == key))
                    faults.Add(c.FullName + " has DefaultStyleKey " + key + " and no style in the Themes/Generic.xaml of " + project.Name);
            }
            Assert.True(faults.Count == 0, string.Join("\n", faults.Distinct()));
        }

        /// <summary>
        /// The XAML language namespace, for x:Key, x:Name and x:Shared.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// The default namespace of the dictionaries, used for MergedDictionaries, Setter and
        /// ControlTemplate elements.
        /// </summary>
        private static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        // WPF's classes that the rules meet, each with its base class, and the items controls' item containers:
        // WPF doesn't load under Mono.
        private static readonly Dictionary<string, string> WpfBase = Pairs(
            "UIElement:Visual FrameworkElement:UIElement Control:FrameworkElement ContentControl:Control ItemsControl:Control " +
            "Selector:ItemsControl ListBox:Selector ListView:ListBox ComboBox:Selector TabControl:Selector MultiSelector:Selector " +
            "DataGrid:MultiSelector TreeView:ItemsControl HeaderedItemsControl:ItemsControl TreeViewItem:HeaderedItemsControl " +
            "MenuBase:ItemsControl Menu:MenuBase ContextMenu:MenuBase MenuItem:HeaderedItemsControl StatusBar:ItemsControl " +
            "ToolBar:HeaderedItemsControl ListBoxItem:ContentControl ListViewItem:ListBoxItem ComboBoxItem:ListBoxItem " +
            "HeaderedContentControl:ContentControl TabItem:HeaderedContentControl Expander:HeaderedContentControl " +
            "GroupBox:HeaderedContentControl Window:ContentControl NavigationWindow:Window UserControl:ContentControl " +
            "Page:FrameworkElement Label:ContentControl ToolTip:ContentControl ScrollViewer:ContentControl Frame:ContentControl " +
            "ButtonBase:ContentControl Button:ButtonBase RepeatButton:ButtonBase ToggleButton:ButtonBase CheckBox:ToggleButton " +
            "RadioButton:ToggleButton GridViewColumnHeader:ButtonBase CalendarButton:Button CalendarDayButton:Button " +
            "TextBoxBase:Control TextBox:TextBoxBase RichTextBox:TextBoxBase PasswordBox:Control Calendar:Control " +
            "DatePicker:Control RangeBase:Control ProgressBar:RangeBase Slider:RangeBase ScrollBar:RangeBase Thumb:Control " +
            "Separator:Control ResizeGrip:Control Panel:FrameworkElement Grid:Panel StackPanel:Panel DockPanel:Panel " +
            "WrapPanel:Panel Canvas:Panel VirtualizingPanel:Panel VirtualizingStackPanel:VirtualizingPanel Decorator:FrameworkElement " +
            "Border:Decorator Viewbox:Decorator AdornerDecorator:Decorator Adorner:FrameworkElement Image:FrameworkElement " +
            "TextBlock:FrameworkElement ContentPresenter:FrameworkElement ItemsPresenter:FrameworkElement Popup:FrameworkElement " +
            "Shape:FrameworkElement Path:Shape Rectangle:Shape Ellipse:Shape Line:Shape HwndHost:FrameworkElement " +
            "WindowsFormsHost:HwndHost DocumentViewerBase:Control DocumentViewer:DocumentViewerBase Ribbon:Selector " +
            "RibbonTab:HeaderedItemsControl RibbonGroup:HeaderedItemsControl RibbonWindow:Window RibbonMenuButton:MenuBase " +
            "RibbonApplicationMenu:RibbonMenuButton RibbonToggleButton:ToggleButton");
        /// <summary>
        /// Container walks the chain from the derived type upward, so a ListView subclass gets
        /// ListViewItem before ListBox's entry is reached. A plain ItemsControl wraps its items in
        /// a ContentPresenter.
        /// </summary>
        private static readonly Dictionary<string, string> WpfContainer = Pairs(
            "ItemsControl:ContentPresenter ListBox:ListBoxItem ListView:ListViewItem ComboBox:ComboBoxItem TabControl:TabItem " +
            "TreeView:TreeViewItem TreeViewItem:TreeViewItem MenuBase:MenuItem MenuItem:MenuItem");

        private static Dictionary<string, string> Pairs(string pairs)
        {
            // Pairs are separated by single spaces and split at the colon. A repeated first name
            // makes ToDictionary throw during type initialization, which fails every test in the
            // class.
            return pairs.Split(' ').Select(p => p.Split(':')).ToDictionary(p => p[0], p => p[1]);
        }

        /// <summary>
        /// These initializers run in declaration order. Code must exist before Themes, whose
        /// constructor reads Code.Projects, and both must exist before Assignments and
        /// DefaultStyles.
        /// </summary>
        private static readonly SourceCode Code = new SourceCode();
        private static readonly ThemeDictionaries Themes = new ThemeDictionaries();
        private static readonly List<Assignment> Assignments = Code.FindAssignments();
        /// <summary>
        /// One Style assignment per project-source class that has a default style key, so the key's
        /// style is checked against the control like any style assigned by key.
        /// </summary>
        private static readonly List<Assignment> DefaultStyles = Code.Classes.Values.Where(c => c.File.Used && Code.DefaultStyleKey(c.FullName) != null)
            .Select(c => new Assignment { Element = c.FullName, Property = "Style", Key = Code.DefaultStyleKey(c.FullName), Where = c.File.Name + " (DefaultStyleKey)" }).ToList();

        /// <summary>A WPF project: its assembly, its folder and the folders of its stand-ins.</summary>
        private sealed class Project
        {
            /// <summary>
            /// Name is the folder under projects; AssemblyName is read from the csproj and is ""
            /// when the csproj doesn't set one.
            /// </summary>
            public string Name, AssemblyName;
            /// <summary>
            /// The stubs folders that the csproj includes come first, and the project's own folder
            /// is added last.
            /// </summary>
            public List<string> Folders;
            /// <summary>
            /// Filled by the SourceCode constructor with every C# file read for this project,
            /// including the files under stubs.
            /// </summary>
            public List<SourceFile> Code = new List<SourceFile>();

            /// <summary>
            /// The resource names in the built assembly's .g.resources stream, or an empty list
            /// when the DLL or the stream is missing.
            /// </summary>
            public List<string> BuiltResources()
            {
                string dll = Path.Combine(TestDir, AssemblyName + ".dll");
                if (!File.Exists(dll))
                    return new List<string>();
                Stream stream = Assembly.LoadFile(dll).GetManifestResourceStream(AssemblyName + ".g.resources");
                if (stream == null)
                    return new List<string>();
                using (var reader = new ResourceReader(stream))
                    return reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            }
        }

        /// <summary>A C# file, its text with strings and comments blanked (same length), its namespace and usings.</summary>
        private sealed class SourceFile
        {
            /// <summary>
            /// Masked has the same length as Text, so an index found in either one points at the
            /// same place in the other. Name is the path relative to Root.
            /// </summary>
            public string Path, Name, Text, Masked, Namespace;
            public List<string> Usings;
            public Project Project;
            // False for the stand-ins of outside libraries: their classes only give bases.
            public bool Used;
        }

        /// <summary>
        /// One instance per full name; the partial declarations of a class share it.
        /// </summary>
        private sealed class SourceClass
        {
            /// <summary>
            /// BaseRef holds the first non-interface base as written, or "xaml:..." when only the
            /// XAML root element gives it; it is null when neither names a base.
            /// </summary>
            public string Name, Namespace, FullName, BaseRef;
            /// <summary>
            /// The file of the declaration that named the base, so the base is resolved against
            /// that file's usings; otherwise the first file seen.
            /// </summary>
            public SourceFile File;
            /// <summary>
            /// One body per declaration block, including one for each partial file.
            /// </summary>
            public List<Body> Bodies = new List<Body>();
        }

        /// <summary>A class's block in one file: where it starts and its blanked text.</summary>
        private sealed class Body
        {
            public SourceFile File;
            /// <summary>
            /// The index of the block's opening brace in File's text.
            /// </summary>
            public int Start;
            public string Masked;
            /// <summary>
            /// Cached by the Fields getter once it has been computed.
            /// </summary>
            private Dictionary<string, string> mFields;
            private string mOnApplyTemplate;

            /// <summary>The fields assigned a named part (Template.FindName, GetTemplateChild), with the part's name.</summary>
            public Dictionary<string, string> Fields
            {
                get
                {
                    // The fields are read from the raw text, because part names are string
                    // literals and the masked copy blanks them. The masked block is checked first,
                    // so calls inside comments don't count. For example, mHeader =
                    // GetTemplateChild("PART_Header") maps mHeader to PART_Header. A field
                    // assigned more than once keeps its last part.
                    return mFields ?? (mFields = Regex.Matches(Masked.Contains("FindName") || Masked.Contains("GetTemplateChild") ? File.Text.Substring(Start, Masked.Length) : "",
                        @"\b(?<f>\w+)\s*=\s*(?:\([\w.]+\)\s*)?(?:this\.)?(?:Template\.FindName|GetTemplateChild)\(\s*""(?<part>[^""]+)""")
                        .Cast<Match>().GroupBy(m => m.Groups["f"].Value).ToDictionary(g => g.Key, g => g.Last().Groups["part"].Value));
                }
            }

            /// <summary>The body of the class's OnApplyTemplate override, or "".</summary>
            public string OnApplyTemplate
            {
                get
                {
                    // Null means not yet computed; "" means the class has no override.
                    if (mOnApplyTemplate == null)
                    {
                        Match apply = Regex.Match(Masked, @"override\s+void\s+OnApplyTemplate\(\)\s*\{");
                        // The match ends at the opening brace, so Block returns the method body
                        // with its braces.
                        mOnApplyTemplate = apply.Success ? SourceCode.Block(Masked, apply.Index + apply.Length - 1) : "";
                    }
                    return mOnApplyTemplate;
                }
            }
        }

        /// <summary>A template or style that the code assigns by key to an element of a known type.</summary>
        private sealed class Assignment
        {
            /// <summary>
            /// Element is a full type name or "wpf:Name"; Property is Template, Style or
            /// ItemContainerStyle; Where is "file:line".
            /// </summary>
            public string Element, Property, Key, Where;
        }

        private sealed class Resource
        {
            /// <summary>
            /// Key takes the form that KeyOf gives; File is the dictionary's path relative to Root.
            /// </summary>
            public string Key, File;
            public XElement Element;
        }

        private sealed class SourceCode
        {
            /// <summary>
            /// The projects, in the order listed in the constructor; ThemeDictionaries gives the
            /// light and dark themes to the first of them.
            /// </summary>
            public readonly List<Project> Projects;
            public readonly List<SourceFile> Files;
            public readonly Dictionary<string, SourceClass> Classes = new Dictionary<string, SourceClass>();
            public readonly List<string> Xamls;
            /// <summary>
            /// Classes grouped by short name, for Resolve.
            /// </summary>
            private readonly Dictionary<string, List<SourceClass>> mByName;
            /// <summary>
            /// Base chains, cached per starting type.
            /// </summary>
            private readonly Dictionary<string, List<string>> mChains = new Dictionary<string, List<string>>();
            /// <summary>
            /// Built on first use by IsUsed.
            /// </summary>
            private HashSet<string> mUsed;
            /// <summary>
            /// Default style keys, cached per type, including null results.
            /// </summary>
            private readonly Dictionary<string, string> mDefaultStyleKeys = new Dictionary<string, string>();
            /// <summary>
            /// Dereferenced part names, cached per type.
            /// </summary>
            private readonly Dictionary<string, List<string>> mParts = new Dictionary<string, List<string>>();

            public SourceCode()
            {
                Projects = new[] { "WpfEstro", "Configurator", "Pellarex.Business.Views", "Onda" }.Select(p =>
                {
                    string csproj = File.ReadAllText(System.IO.Path.Combine(Root, "projects", p, p + ".csproj"));
                    // Folders under stubs/ that the csproj references through paths of the form
                    // ../../stubs/Name/; each folder is listed once.
                    var folders = Regex.Matches(csproj, @"Include=""\.\./\.\./(stubs/[\w.]+)/").Cast<Match>()
                        .Select(m => System.IO.Path.Combine(Root, m.Groups[1].Value)).Distinct().ToList();
                    folders.Add(System.IO.Path.Combine(Root, "projects", p));
                    return new Project { Name = p, AssemblyName = Regex.Match(csproj, "<AssemblyName>(.+?)</AssemblyName>").Groups[1].Value, Folders = folders };
                }).ToList();
                Files = new List<SourceFile>();
                foreach (Project project in Projects)
                {
                    // The csproj is read again for this project's Compile Remove items.
                    string csproj = File.ReadAllText(System.IO.Path.Combine(Root, "projects", project.Name, project.Name + ".csproj"));
                    // Each removed path is resolved against the project folder, so that it
                    // compares with GetFullPath of the files found on disk.
                    var removed = Regex.Matches(csproj, @"<Compile Remove=""([^""]+)""").Cast<Match>()
                        .Select(m => System.IO.Path.GetFullPath(System.IO.Path.Combine(Root, "projects", project.Name, m.Groups[1].Value))).ToList();
                    // Listed folders that don't exist are skipped.
                    foreach (string folder in project.Folders.Where(Directory.Exists))
                    {
                        var paths = Directory.GetFiles(folder, "*.cs", SearchOption.AllDirectories).Where(f => !f.Contains("/obj/") && !f.Contains("/bin/"));
                        foreach (string path in paths.Where(f => !removed.Contains(System.IO.Path.GetFullPath(f))))
                        {
                            // The file is masked once, and every structural regex below runs on
                            // the masked copy, so strings and comments can't produce false
                            // matches.
                            string text = File.ReadAllText(path), masked = Mask(text);
                            var file = new SourceFile
                            {
                                Path = path, Name = path.Substring(Root.Length).TrimStart('/'), Text = text, Masked = masked, Project = project,
                                Namespace = Regex.Match(masked, @"\bnamespace\s+([\w.]+)").Groups[1].Value,
                                Usings = Regex.Matches(masked, @"^\s*using\s+([\w.]+)\s*;", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToList(),
                                Used = !folder.Contains("/stubs/"),
                            };
                            Files.Add(file);
                            project.Code.Add(file);
                            // Classes are read as each file is added, so a class split over
                            // several files ends up with one body per file.
                            ReadClasses(file);
                        }
                    }
                }
                // XAML from the project folders only; the stubs folders hold no views.
                Xamls = Projects.SelectMany(p => p.Folders).Where(f => Directory.Exists(f) && !f.Contains("/stubs/"))
                    .SelectMany(f => Directory.GetFiles(f, "*.xaml", SearchOption.AllDirectories))
                    .Where(f => !f.Contains("/obj/") && !f.Contains("/bin/")).Distinct().ToList();
                // Built only after every file has been read. Resolve, and so Chain, depends on it,
                // so nothing may resolve before this line.
                mByName = Classes.Values.GroupBy(c => c.Name).ToDictionary(g => g.Key, g => g.ToList());
                // Partial classes whose base only their XAML names (x:Class on the root element).
                foreach (string xaml in Xamls)
                {
                    string text = File.ReadAllText(xaml);
                    // The first element in the file that carries x:Class, with its optional prefix
                    // and type name.
                    Match root = Regex.Match(text, @"<(?:(?<p>\w+):)?(?<t>\w+)\b[^>]*\bx:Class=""(?<c>[\w.]+)""");
                    SourceClass c;
                    // A base written in C# takes precedence, and the XAML root type is used only
                    // when no declaration named a base.
                    if (root.Success && Classes.TryGetValue(root.Groups["c"].Value, out c) && c.BaseRef == null)
                        c.BaseRef = "xaml:" + XamlType(text, root.Groups["p"].Value, root.Groups["t"].Value);
                }
            }

            private void ReadClasses(SourceFile file)
            {
                // Matches each class or struct header up to its opening brace, with optional
                // generic parameters and base list. A nested class is named by the namespace and
                // its own name, not by its enclosing class.
                foreach (Match m in Regex.Matches(file.Masked, @"\b(?:class|struct)\s+(?<name>\w+)\s*(?:<[^>{;]*>)?\s*(?::(?<bases>[^{;]+))?\{"))
                {
                    // The last namespace declaration before the header, or "" when there is none.
                    string ns = Regex.Matches(file.Masked.Substring(0, m.Index), @"\bnamespace\s+([\w.]+)").Cast<Match>().Select(n => n.Groups[1].Value).LastOrDefault() ?? "";
                    string name = m.Groups["name"].Value, full = ns.Length == 0 ? name : ns + "." + name;
                    SourceClass c;
                    // A repeated declaration, such as a partial class, reuses the existing class
                    // and only adds a body.
                    if (!Classes.TryGetValue(full, out c))
                        Classes[full] = c = new SourceClass { Name = name, Namespace = ns, FullName = full, File = file };
                    // The first entry of the base list, cut before any where clause, with its
                    // generic arguments removed next. For example, ": Bar<T>, IBaz where T :
                    // class" gives Bar.
                    string first = Regex.Split(m.Groups["bases"].Value, @"\bwhere\b")[0].Split(',')[0].Trim();
                    first = Regex.Replace(first, @"<.*$", "").Trim();
                    if (first.Length > 0 && c.BaseRef == null && !Regex.IsMatch(first, @"(^|\.)I[A-Z]\w*$"))
                    {
                        c.BaseRef = first;
                        // Base names are resolved with this file's usings, so File moves to the
                        // declaration that names the base.
                        c.File = file;
                    }
                    // m.Index + m.Length - 1 is the brace that ends the match, so the body starts
                    // at the class's opening brace.
                    c.Bodies.Add(new Body { File = file, Start = m.Index + m.Length - 1, Masked = Block(file.Masked, m.Index + m.Length - 1) });
                }
            }

            /// <summary>The text of the block that opens at the brace at <paramref name="open"/>.</summary>
            public static string Block(string masked, int open)
            {
                // Counts braces from the opening brace and returns the text up to the brace that
                // closes it. For example, "{a{b}c}d" opened at 0 gives "{a{b}c}". Unbalanced text
                // yields everything to the end. The caller must pass masked text, so that braces
                // in strings don't count.
                int depth = 0;
                for (int i = open; i < masked.Length; i++)
                {
                    if (masked[i] == '{') depth++;
                    else if (masked[i] == '}' && --depth == 0) return masked.Substring(open, i - open + 1);
                }
                return masked.Substring(open);
            }

            /// <summary>Blanks strings, characters and comments, keeping the length and the quotes.</summary>
            private static string Mask(string s)
            {
                // The copy keeps the quote characters and newlines, so indices and line counts
                // still match the original text.
                char[] b = s.ToCharArray();
                for (int i = 0; i < s.Length; i++)
                {
                    // A line comment is blanked up to the newline, and the newline itself is kept.
                    if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '/')
                        for (; i < s.Length && s[i] != '\n'; i++) b[i] = ' ';
                    else if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '*')
                    {
                        // A block comment without a terminator is blanked to the end of the text.
                        // The i-- undoes the loop's increment, so the next scan starts right after
                        // the comment.
                        int end = s.IndexOf("*/", i + 2);
                        end = end < 0 ? s.Length : end + 2;
                        for (; i < end; i++) if (s[i] != '\n') b[i] = ' ';
                        i--;
                    }
                    else if (s[i] == '"' || s[i] == '\'')
                    {
                        // A verbatim string is one that @" or @$" opens. It may span lines, and a
                        // backslash inside it is not an escape.
                        bool verbatim = s[i] == '"' && i > 0 && (s[i - 1] == '@' || (s[i - 1] == '$' && i > 1 && s[i - 2] == '@'));
                        int j = i + 1;
                        // Scans to the matching quote. A regular string or character literal stops
                        // at a newline, and a backslash skips the character after it, so "a\"b"
                        // ends at its last quote.
                        while (j < s.Length && s[j] != s[i] && (verbatim || s[j] != '\n'))
                            j += !verbatim && s[j] == '\\' ? 2 : 1;
                        if (verbatim && j + 1 < s.Length && s[j + 1] == '"')
                        {
                            for (int k = i + 1; k <= j + 1; k++) b[k] = ' ';
                            b[i] = ' ';
                            i = j;
                            continue;
                        }
                        // Blanks the contents but keeps the quotes and any newline. i moves to the
                        // closing quote, so the scan goes on after the literal.
                        for (int k = i + 1; k < j && k < s.Length; k++) if (s[k] != '\n') b[k] = ' ';
                        i = Math.Min(j, s.Length - 1);
                    }
                }
                return new string(b);
            }

            /// <summary>A type named in C# in a file: a class of the sources ("Ns.Name") or WPF's ("wpf:Name").</summary>
            public string Resolve(string reference, SourceFile file, string ns = null)
            {
                // A base taken from XAML was already resolved by XamlType.
                if (reference.StartsWith("xaml:")) return reference.Substring(5);
                // global:: and any generic arguments are removed, so List<int> is looked up as
                // List.
                reference = Regex.Replace(reference.Replace("global::", ""), @"<.*$", "").Trim();
                int dot = reference.LastIndexOf('.');
                string name = reference.Substring(dot + 1);
                List<SourceClass> candidates;
                if (!mByName.TryGetValue(name, out candidates)) candidates = new List<SourceClass>();
                if (dot > 0)
                {
                    // A qualified System.* name is taken as WPF's; for example,
                    // System.Windows.Controls.Button gives wpf:Button.
                    if (reference.StartsWith("System.")) return "wpf:" + name;
                    // Any other qualified name matches a source class whose full name equals it or
                    // ends with it; failing that, it is taken as WPF's.
                    SourceClass q = candidates.FirstOrDefault(c => c.FullName == reference || c.FullName.EndsWith("." + reference));
                    return q != null ? q.FullName : "wpf:" + name;
                }
                // An unqualified name is tried in the context namespace and then in each enclosing
                // namespace: "A.B.C" tries A.B.C, then A.B, then A.
                for (string n = ns ?? file.Namespace; !string.IsNullOrEmpty(n); n = n.Contains(".") ? n.Substring(0, n.LastIndexOf('.')) : null)
                {
                    SourceClass same = candidates.FirstOrDefault(c => c.Namespace == n);
                    if (same != null) return same.FullName;
                }
                // Next the file's using directives are tried; a name still not found is taken as a
                // WPF type.
                SourceClass used = candidates.FirstOrDefault(c => file.Usings.Contains(c.Namespace));
                return used != null ? used.FullName : "wpf:" + name;
            }

            /// <summary>A type named in a XAML file by prefix and name.</summary>
            public string XamlType(string xamlText, string prefix, string name)
            {
                // The xmlns for the prefix, or the default xmlns when there is no prefix, must be
                // a clr-namespace; any ;assembly= part after the namespace is ignored.
                Match ns = Regex.Match(xamlText, @"xmlns" + (prefix.Length > 0 ? ":" + prefix : "") + @"=""clr-namespace:([\w.]+)");
                // Only a class that exists in the sources gets a full name; anything else, such as
                // the presentation namespace's types, becomes "wpf:Name".
                return ns.Success && Classes.ContainsKey(ns.Groups[1].Value + "." + name) ? ns.Groups[1].Value + "." + name : "wpf:" + name;
            }

            /// <summary>A type and its bases, the sources' then WPF's.</summary>
            public List<string> Chain(string type)
            {
                List<string> chain;
                if (mChains.TryGetValue(type, out chain)) return chain;
                // The list is cached before it is filled, and the loop stops at a type already in
                // the chain, so a cycle of bases ends.
                mChains[type] = chain = new List<string>();
                while (type != null && !chain.Contains(type))
                {
                    chain.Add(type);
                    SourceClass c;
                    string wpfBase;
                    if (Classes.TryGetValue(type, out c))
                        type = c.BaseRef == null ? null : Resolve(c.BaseRef, c.File, c.Namespace);
                    else
                        type = WpfBase.TryGetValue(type.Replace("wpf:", ""), out wpfBase) ? "wpf:" + wpfBase : null;
                }
                return chain;
            }

            private IEnumerable<Body> Bodies(string type)
            {
                // Every declaration block of the type and of its source-class bases, ordered from
                // the derived class to the base.
                return Chain(type).Where(Classes.ContainsKey).SelectMany(t => Classes[t].Bodies);
            }

            /// <summary>The container an items control makes for an item.</summary>
            public string Container(string type)
            {
                // The nearest type in the chain decides the container: a source class that
                // overrides GetContainerForItemOverride, or a WPF items control in the table. The
                // result is null when neither is found.
                foreach (string t in Chain(type))
                {
                    SourceClass c;
                    string wpf;
                    if (Classes.TryGetValue(t, out c))
                    {
                        foreach (Body body in c.Bodies)
                        {
                            Match m = Regex.Match(body.Masked, @"GetContainerForItemOverride\(\)\s*\{");
                            // The first new T( or new T{ inside the override names the container
                            // type.
                            m = m.Success ? Regex.Match(Block(body.Masked, m.Index + m.Length - 1), @"\bnew\s+([\w.]+)\s*[({]") : m;
                            if (m.Success) return Resolve(m.Groups[1].Value, body.File, c.Namespace);
                        }
                    }
                    else if (WpfContainer.TryGetValue(t.Replace("wpf:", ""), out wpf))
                        return "wpf:" + wpf;
                }
                return null;
            }

            /// <summary>The key ("type:...") of the default style a control looks up: the nearest DefaultStyleKey set.</summary>
            public string DefaultStyleKey(string type)
            {
                string cached;
                if (!mDefaultStyleKeys.TryGetValue(type, out cached))
                    mDefaultStyleKeys[type] = cached = FindDefaultStyleKey(type);
                return cached;
            }

            private string FindDefaultStyleKey(string type)
            {
                // Only FrameworkElements look up a default style, so every other type gets null.
                if (!Chain(type).Contains("wpf:FrameworkElement")) return null;
                // The walk runs from the type up through its source bases, so the nearest class
                // that sets a key wins.
                foreach (string t in Chain(type).Where(Classes.ContainsKey))
                {
                    SourceClass c = Classes[t];
                    foreach (Body body in c.Bodies)
                    {
                        // The instance form, DefaultStyleKey = typeof(X).
                        Match m = Regex.Match(body.Masked, @"\bDefaultStyleKey\s*=\s*\(?\s*typeof\s*\(\s*([\w.]+)\s*\)");
                        if (m.Success) return "type:" + Resolve(m.Groups[1].Value, body.File, c.Namespace);
                        // The static form, DefaultStyleKeyProperty.OverrideMetadata(typeof(Me),
                        // new FrameworkPropertyMetadata(typeof(X))), or a variable passed in place
                        // of the typeof.
                        m = Regex.Match(body.Masked, @"DefaultStyleKeyProperty\.(?:OverrideMetadata|AddOwner)\([^,]+,\s*new\s+[\w.]*FrameworkPropertyMetadata\(\s*(?:typeof\s*\(\s*(?<t>[\w.]+)\s*\)|(?<v>\w+))");
                        if (m.Success)
                        {
                            // For a variable, the body's own assignment v = typeof(X) supplies the
                            // type.
                            string key = m.Groups["t"].Success ? m.Groups["t"].Value
                                : Regex.Match(body.Masked, @"\b" + m.Groups["v"].Value + @"\s*=\s*typeof\s*\(\s*([\w.]+)\s*\)").Groups[1].Value;
                            return "type:" + Resolve(key, body.File, c.Namespace);
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// The named parts that a control's OnApplyTemplate (its own or a base's), or a handler it attaches, dereferences
            /// without a null check: the fields assigned from Template.FindName or GetTemplateChild.
            /// </summary>
            public List<string> DereferencedParts(string type)
            {
                List<string> parts;
                if (mParts.TryGetValue(type, out parts)) return parts;
                // Maps each field to its part across the class's bodies and its bases'. When
                // several classes assign the same field, the body read last wins.
                var fields = new Dictionary<string, string>();
                foreach (Body body in Bodies(type))
                    foreach (var field in body.Fields)
                        fields[field.Key] = field.Value;
                parts = new List<string>();
                var methods = new List<string>();
                // The OnApplyTemplate override of each class in the chain; its uses are checked,
                // along with those of the handlers it attaches.
                foreach (string apply in Bodies(type).Select(b => b.OnApplyTemplate).Where(m => m.Length > 0))
                {
                    methods.Add(apply);
                    // The handlers it attaches to an element it doesn't check for null run only once the template is
                    // applied: their uses count as its own.
                    foreach (Match handler in Regex.Matches(apply, @"(?:this\.)?(?<target>\w+)\.\w+\s*\+=\s*(?:this\.)?(?<h>\w+)\s*;"))
                        foreach (Body body in Bodies(type))
                        {
                            string target = Regex.Escape(handler.Groups["target"].Value);
                            // A target that the method compares with null, or tests with is, may
                            // be absent, so its handler is not counted.
                            if (Regex.IsMatch(apply, @"\b" + target + @"\s*(?:[!=]=\s*null|is\b)|\bnull\s*[!=]=\s*(?:this\.)?" + target + @"\b"))
                                continue;
                            // The handler is looked for in every body of the chain, since a base
                            // class may define it.
                            Match m = Regex.Match(body.Masked, @"\bvoid\s+" + handler.Groups["h"].Value + @"\s*\([^)]*\)\s*\{");
                            if (m.Success) methods.Add(Block(body.Masked, m.Index + m.Length - 1));
                        }
                }
                foreach (string method in methods)
                {
                    // The if statements that check a part for null: what they hold runs only when that part is there.
                    var checkedBlocks = Regex.Matches(method, @"\bif\s*\(").Cast<Match>().Select(m =>
                    {
                        // Parentheses become braces so that Block can balance the condition;
                        // m.Index + m.Length - 1 is the condition's opening parenthesis. The
                        // replacement keeps the length, so indices still hold.
                        string condition = Block(method.Replace('(', '{').Replace(')', '}'), m.Index + m.Length - 1);
                        int end = m.Index + m.Length - 1 + condition.Length;
                        string rest = method.Substring(end).TrimStart();
                        int start = method.Length - rest.Length;
                        // The guarded statement is either a block or a single statement up to its
                        // semicolon. For example, "if (mA != null) mA.Text = x;" covers "mA.Text =
                        // x;".
                        return new { condition, start, end = start + (rest.StartsWith("{") ? Block(method, start).Length : rest.IndexOf(';') + 1) };
                    }).Where(b => fields.Keys.Any(f => Regex.IsMatch(b.condition, @"\b" + Regex.Escape(f) + @"\s*(?:!=\s*null|is\s+not\s+null)"))).ToList();
                    foreach (var field in fields)
                    {
                        string f = Regex.Escape(field.Key);
                        // A field counts when some f.x use lies outside every checked block, and
                        // the method never compares f with null or tests it with is. The
                        // lookbehind skips other.f, and f?.x never matches f followed by a dot.
                        if (Regex.Matches(method, @"(?<![\w.?])(?:this\.)?" + f + @"\.\w").Cast<Match>().Any(m => !checkedBlocks.Any(b => b.start <= m.Index && m.Index < b.end))
                            && !Regex.IsMatch(method, @"\b" + f + @"\s*(?:[!=]=\s*null|is\b)|\bnull\s*[!=]=\s*(?:this\.)?" + f + @"\b"))
                            parts.Add(field.Value);
                    }
                }
                // Each part is listed once, and the list is cached for the type.
                return mParts[type] = parts.Distinct().ToList();
            }

            /// <summary>A control that a view creates: an element of some XAML or a "new" of the code, or a subclass's.</summary>
            public bool IsUsed(string type)
            {
                if (mUsed == null)
                {
                    // The names come from prefixed XAML elements such as <local:Gauge, so
                    // unprefixed WPF elements don't count, and from new X( in the project code.
                    var names = new HashSet<string>(Xamls.SelectMany(x => Regex.Matches(File.ReadAllText(x), @"<\w+:(\w+)[\s/>]").Cast<Match>())
                        .Concat(Files.Where(f => f.Used).SelectMany(f => Regex.Matches(f.Masked, @"\bnew\s+(?:[\w.]+\.)?(\w+)\s*\(").Cast<Match>()))
                        .Select(m => m.Groups[1].Value));
                    // Each class with a matching short name counts, together with its whole chain,
                    // so a base that is created only through a subclass is counted too.
                    mUsed = new HashSet<string>(Classes.Values.Where(c => names.Contains(c.Name)).SelectMany(c => Chain(c.FullName)));
                }
                return mUsed.Contains(type);
            }

            /// <summary>
            /// The templates and styles that the code assigns by key: Template, Style and ItemContainerStyle set to
            /// a resource found by name, and the WpfResources styles that a switch on the control's type gives it.
            /// </summary>
            public List<Assignment> FindAssignments()
            {
                var result = new List<Assignment>();
                // Maps each WpfResources property that returns new
                // ComponentResourceKey(typeof(WpfResources), "Id") to "id:Id", keeping the first
                // match when a property repeats. Every file is searched, including those under
                // stubs.
                var resourceIds = Files.Where(f => f.Text.Contains("new ComponentResourceKey(typeof(WpfResources)")).SelectMany(f => Regex.Matches(f.Text, @"\b(\w+)\s*\{\s*get\s*\{\s*return\s+new\s+ComponentResourceKey\(typeof\(WpfResources\),\s*""(\w+)""\)").Cast<Match>())
                    .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => "id:" + g.First().Groups[2].Value);
                foreach (SourceFile file in Files.Where(f => f.Used))
                {
                    // Matches assignments such as mList.ItemContainerStyle =
                    // (Style)FindResource("Key"), capturing the receiver chain, the property and
                    // the literal key.
                    foreach (Match m in !file.Text.Contains("FindResource") ? Enumerable.Empty<Match>() : Regex.Matches(file.Text, @"\b(?<recv>(?:\w+\.)*)(?<prop>ItemContainerStyle|Template|Style)\s*=\s*\(?\s*(?:\((?:Style|ControlTemplate)\)\s*)?\(?\s*(?:WpfUtility\.)?(?:this\.)?(?:SafeFindResource<\w+>|TryFindResource|FindResource)\(\s*(?:\w+\s*,\s*)?""(?<key>[^""]+)""").Cast<Match>())
                    {
                        string receiver = m.Groups["recv"].Value.TrimEnd('.');
                        // With no receiver, or with this, the element is the enclosing class;
                        // otherwise it is the declared type of the receiver's last segment. For
                        // example, a.mList gives mList's type.
                        string element = receiver.Length == 0 || receiver == "this" ? EnclosingClass(file, m.Index) : DeclaredType(file, receiver.Split('.').Last());
                        if (element != null)
                            result.Add(new Assignment { Element = element, Property = m.Groups["prop"].Value, Key = m.Groups["key"].Value, Where = Where(file, m.Index) });
                    }
                    // The masked text is used so that a match inside a string or comment doesn't
                    // count.
                    foreach (Match m in !file.Text.Contains("WpfResources.") ? Enumerable.Empty<Match>() : Regex.Matches(file.Masked, @"=\s*WpfResources\.(\w+)\s*;").Cast<Match>())
                    {
                        string key;
                        // Properties that are not WpfResources keys are skipped.
                        if (!resourceIds.TryGetValue(m.Groups[1].Value, out key)) continue;
                        // The style applies to whichever control types the surrounding switch
                        // section is about.
                        foreach (string element in SwitchedTypes(file, m.Index))
                            result.Add(new Assignment { Element = element, Property = "Style", Key = key, Where = Where(file, m.Index) });
                    }
                }
                return result;
            }

            private static string Where(SourceFile file, int index)
            {
                // The line number is the count of newlines before the index, plus one.
                return file.Name + ":" + (file.Text.Take(index).Count(ch => ch == '\n') + 1);
            }

            private string EnclosingClass(SourceFile file, int index)
            {
                // The nearest class header before the point, resolved in the file's namespace.
                Match c = Regex.Matches(file.Masked.Substring(0, index), @"\bclass\s+(\w+)").Cast<Match>().LastOrDefault();
                return c == null ? null : Resolve(c.Groups[1].Value, file);
            }

            /// <summary>The declared type of a field, local or parameter, or of an element named in the file's XAML.</summary>
            private string DeclaredType(SourceFile file, string name)
            {
                string n = Regex.Escape(name);
                // First a var local assigned from new T, then a declaration T name followed by ;,
                // =, comma or ), where T starts with a capital and may carry generic arguments or
                // ?.
                Match m = Regex.Match(file.Masked, @"\bvar\s+" + n + @"\s*=\s*new\s+(?<t>[\w.]+)");
                if (!m.Success) m = Regex.Match(file.Masked, @"(?<![\w.])(?<t>[A-Z][\w.]*)(?:<[^<>;()]*>)?\??\s+" + n + @"\s*[;=,)]");
                if (m.Success) return Resolve(m.Groups["t"].Value, file);
                // Code-behind named X.xaml.cs pairs with X.xaml, whose x:Name elements also
                // declare fields.
                string xaml = file.Path.EndsWith(".xaml.cs") ? file.Path.Substring(0, file.Path.Length - 3) : null;
                if (xaml == null || !File.Exists(xaml)) return null;
                string text = File.ReadAllText(xaml);
                m = Regex.Match(text, @"<(?:(?<p>\w+):)?(?<t>\w+)\b[^<>]*?\bx:Name=""" + n + @"""");
                return m.Success ? XamlType(text, m.Groups["p"].Value, m.Groups["t"].Value) : null;
            }

            /// <summary>
            /// The controls that the switch section holding <paramref name="index"/> is about: those it creates
            /// (new, typeof) before that point, or else those its case labels name ("ESDate", nameof(ESDate)).
            /// </summary>
            private IEnumerable<string> SwitchedTypes(SourceFile file, int index)
            {
                string code = file.Masked;
                // depth[i] is the brace depth just before character i of the masked text.
                var depth = new int[index + 1];
                for (int i = 0; i < index; i++)
                    depth[i + 1] = depth[i] + (code[i] == '{' ? 1 : code[i] == '}' ? -1 : 0);
                int here = depth[index];
                // The labels of the switch whose section holds the point: same depth, and no block closed between.
                var all = Regex.Matches(code.Substring(0, index), @"\b(?:case\s+[^:;{}]+|default)\s*:(?!:)").Cast<Match>().ToDictionary(l => l.Index);
                var labels = new List<Match>();
                // The walk goes backward until it passes the enclosing block's opening brace,
                // where depth drops below the point's depth. It keeps labels at the same depth and
                // skips those in nested blocks, so labels end up in source order.
                for (int i = index - 1, low = here; i >= 0 && (low = Math.Min(low, depth[i])) >= here; i--)
                    if (depth[i] == here && all.ContainsKey(i)) labels.Insert(0, all[i]);
                if (labels.Count == 0) return new string[0];
                int first = labels.Count - 1;
                // Extends back over labels stacked with only whitespace between them, so case "A":
                // case "B": shares one section.
                while (first > 0 && code.Substring(labels[first - 1].Index + labels[first - 1].Length, labels[first].Index - labels[first - 1].Index - labels[first - 1].Length).Trim().Length == 0)
                    first--;
                int start = labels[labels.Count - 1].Index + labels[labels.Count - 1].Length;
                // The raw text from the last label's colon to the point, where the types the
                // section creates are named.
                string section = file.Text.Substring(start, index - start);
                var created = Regex.Matches(section, @"(?:new\s+|typeof\()([\w.]+)").Cast<Match>().Select(m => Resolve(m.Groups[1].Value, file))
                    .Where(t => Chain(t).Contains("wpf:Control")).ToList();
                if (created.Count > 0) return created.Distinct();
                // Otherwise the labels name the types, as case "Name": or case nameof(Name):.
                return labels.Skip(first).Select(l => Regex.Match(file.Text.Substring(l.Index, l.Length), @"case\s+(?:""(\w+)""|nameof\((\w+)\))"))
                    .Where(l => l.Success).Select(l => Resolve(l.Groups[1].Success ? l.Groups[1].Value : l.Groups[2].Value, file))
                    .Where(t => Chain(t).Contains("wpf:Control")).Distinct().ToList();
            }
        }

        /// <summary>The theme dictionaries: each project's Themes/Generic.xaml with what it merges, and Light/Dark Theme.xaml.</summary>
        private sealed class ThemeDictionaries
        {
            public readonly List<Resource> All = new List<Resource>();
            /// <summary>
            /// The resources of each project's Generic.xaml, with its merges, by project name, for
            /// the ThemeInfo rule.
            /// </summary>
            private readonly Dictionary<string, List<Resource>> mGeneric = new Dictionary<string, List<Resource>>();

            public ThemeDictionaries()
            {
                foreach (Project project in Code.Projects)
                {
                    var resources = new List<Resource>();
                    // A Generic.xaml in any of the project's folders is read, including the stubs
                    // folders.
                    foreach (string generic in project.Folders.Select(f => System.IO.Path.Combine(f, "Themes", "Generic.xaml")).Where(File.Exists))
                        Read(generic, project, resources);
                    mGeneric[project.Name] = resources;
                    All.AddRange(resources);
                }
                string themes = System.IO.Path.Combine(Root, "projects/WpfEstro/Themes");
                foreach (string theme in new[] { "Light/Theme.xaml", "Dark/Theme.xaml" })
                    Read(System.IO.Path.Combine(themes, theme), Code.Projects[0], All);
            }

            private static void Read(string path, Project project, List<Resource> into)
            {
                XElement root = XDocument.Load(path).Root;
                // Merged dictionaries are read first and recursively, so their resources come
                // before this file's own resources.
                foreach (XElement merged in root.Elements(Presentation + "ResourceDictionary.MergedDictionaries").Elements())
                {
                    // A Source of the form /Assembly;component/path selects the project by
                    // assembly name and a file relative to its folders; a source that can't be
                    // found adds nothing.
                    Match source = Regex.Match((string)merged.Attribute("Source") ?? "", @"^/([\w.]+);component/(.+)$");
                    Project owner = Code.Projects.FirstOrDefault(p => p.AssemblyName == source.Groups[1].Value);
                    string file = owner?.Folders.Select(f => System.IO.Path.Combine(f, source.Groups[2].Value)).FirstOrDefault(File.Exists);
                    if (file != null) Read(file, owner, into);
                }
                string name = path.Substring(Root.Length).TrimStart('/');
                // Only top-level resources are taken; names containing a dot, such as
                // ResourceDictionary.MergedDictionaries, are property elements.
                foreach (XElement e in root.Elements().Where(e => !e.Name.LocalName.Contains(".")))
                {
                    string key = KeyOf(e);
                    if (key != null) into.Add(new Resource { Key = key, File = name, Element = e });
                }
            }

            public List<Resource> Generic(Project project)
            {
                return mGeneric[project.Name];
            }

            public IEnumerable<Resource> Find(string key)
            {
                return All.Where(r => r.Key == key);
            }

            /// <summary>A resource's key as the code names it: "name", "type:Ns.Name" or "id:ResourceId".</summary>
            private static string KeyOf(XElement e)
            {
                string key = (string)e.Attribute(X + "Key");
                if (key == null)
                    return e.Name.LocalName == "Style" && e.Attribute("TargetType") != null ? "type:" + TypeOf(e, "TargetType") : null;
                Match id = Regex.Match(key, @"^\{ComponentResourceKey\b.*\bResourceId=(\w+)\}$");
                // A ComponentResourceKey markup key becomes "id:ResourceId", the form
                // FindAssignments gives for WpfResources properties.
                if (id.Success) return "id:" + id.Groups[1].Value;
                return key.StartsWith("{x:Type ") ? "type:" + TypeName(e, key) : key;
            }

            /// <summary>The type an attribute names ("{x:Type p:Name}" or "p:Name"), as SourceCode names types.</summary>
            public static string TypeOf(XElement e, string attribute)
            {
                string value = (string)e.Attribute(attribute);
                return value == null ? null : TypeName(e, value);
            }

            private static string TypeName(XElement e, string value)
            {
                // Accepts "{x:Type p:Name}", "p:Name" or a bare name; a missing prefix falls back
                // to the element's default namespace.
                Match m = Regex.Match(value, @"^(?:\{x:Type\s+)?(?:(\w+):)?(\w+)\}?$");
                XNamespace ns = m.Groups[1].Success ? e.GetNamespaceOfPrefix(m.Groups[1].Value) : e.GetDefaultNamespace();
                Match clr = Regex.Match(ns?.NamespaceName ?? "", @"^clr-namespace:([\w.]+)");
                string full = clr.Success ? clr.Groups[1].Value + "." + m.Groups[2].Value : null;
                // For example, {x:Type local:Gauge} with xmlns:local="clr-namespace:Ns.Controls"
                // gives Ns.Controls.Gauge if that class is in the sources, and wpf:Gauge
                // otherwise.
                return full != null && Code.Classes.ContainsKey(full) ? full : "wpf:" + m.Groups[2].Value;
            }

            /// <summary>The names in a style's template (its own setter's, else its BasedOn style's), or a template's.</summary>
            public HashSet<string> TemplateNames(Resource resource)
            {
                // A ControlTemplate resource is its own template.
                XElement template = resource.Element.Name.LocalName == "ControlTemplate" ? resource.Element : null;
                for (XElement style = resource.Element; template == null && style != null && style.Name.LocalName == "Style";)
                {
                    // The Template setter is looked for directly in the style or one level down,
                    // such as inside Style.Setters; setters deeper in triggers are not taken.
                    XElement setter = style.Descendants(Presentation + "Setter").FirstOrDefault(s => (string)s.Attribute("Property") == "Template" && (s.Parent == style || s.Parent?.Parent == style));
                    template = setter?.Descendants(Presentation + "ControlTemplate").FirstOrDefault();
                    // BasedOn is followed only through a StaticResource reference; its key is
                    // turned into the same form KeyOf gives.
                    Match basedOn = Regex.Match((string)style.Attribute("BasedOn") ?? "", @"^\{StaticResource\s+(.+)\}$");
                    if (template != null || !basedOn.Success) break;
                    string key = basedOn.Groups[1].Value.StartsWith("{x:Type ") ? "type:" + TypeName(style, basedOn.Groups[1].Value) : basedOn.Groups[1].Value;
                    // The base style is found among all resources, excluding the current style
                    // itself; when none is found, the walk ends without a template.
                    style = All.FirstOrDefault(r => r.Key == key && r.Element != style)?.Element;
                }
                // Every x:Name and Name in the template, including the template element itself; no
                // template gives an empty set.
                return new HashSet<string>(template == null ? new string[0] : template.DescendantsAndSelf()
                    .SelectMany(d => new[] { (string)d.Attribute(X + "Name"), (string)d.Attribute("Name") }).Where(n => n != null));
            }
        }
    }
}
