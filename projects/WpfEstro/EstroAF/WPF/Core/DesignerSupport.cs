/*
 * The shared instance comes from Current, which builds it on first read. Building it loads both
 * theme dictionaries. Only in a designer process does the constructor also set up the light
 * control theme and hook assembly resolution. On the first failed load, the resolve handler reads
 * a design config file to fill ApplicationBin and FrameworkBin, then probes those folders for the
 * missing assembly. Resource lookups and the fixed format table are served separately, with no
 * dependency on the resolver.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Lets the controls run inside a designer process: it loads the controls' theme, supplies
    /// fixed number and date formats and resolves assemblies from configured bin folders.
    /// </summary>
    public class DesignerSupport
    {
        /// <summary>
        /// Backing field for Current; stays null until the first read of Current creates the
        /// instance.
        /// </summary>
        private static DesignerSupport mCurrent = null;
        public static readonly Uri LightThemeUri = new Uri("/WpfEstro;component/Themes/Light/Theme.xaml", UriKind.Relative);

        public static readonly Uri LibraryUri = new Uri("/WpfEstro;component/Themes/Generic.xaml", UriKind.Relative);

        /// <summary>
        /// These dictionaries load when the instance is built, so the WpfEstro assembly must
        /// already be resolvable through its pack URI.
        /// </summary>
        private ResourceDictionary LightThemeResource = new ResourceDictionary { Source = DesignerSupport.LightThemeUri };
        /// <summary>
        /// Fallback dictionary: FindEstroResource looks here only when the light theme gives
        /// nothing for a key.
        /// </summary>
        private ResourceDictionary GenericResource = new ResourceDictionary { Source = DesignerSupport.LibraryUri };

        private TextBlock mTestInstance;

        private Dictionary<String, FormatInfo> mFormatInfo;

        /// <summary>
        /// Created on first use only so that WpfUtility.IsDesignMode has a DependencyObject to
        /// inspect; it is never shown.
        /// </summary>
        private TextBlock TestInstance
        {
            get
            {
                if (this.mTestInstance == null)
                {
                    this.mTestInstance = new TextBlock();
                }
                return this.mTestInstance;
            }
        }

        public DesignerSupport()
        {
            // Field initializers have already run here, so both dictionaries are loaded even when
            // neither designer condition holds.
            bool isDesignMode = IsDesignMode();
            // The name is lowercased so the comparison below ignores case.
            String processName = Process.GetCurrentProcess().ProcessName.ToLower();

            if (isDesignMode || processName == "xdesproc")
            {
                ControlThemeManager mgr = ThemeFactory.Create<ControlThemeManager>((int)UIUserSettings.ThemeCode.LightTheme, "WpfControls");
                // Each instance built in a designer registers its own handler; Current builds one.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.CurrentDomain_AssemblyResolve);
            }
        }

        public static DesignerSupport Current
        {
            get
            {
                if (mCurrent == null)
                {
                    mCurrent = new DesignerSupport();
                }
                return mCurrent;
            }
        }

        /// <summary>
        /// Built lazily on first read and then reused. "Intero" has zero decimals and an empty
        /// group separator, while "Data" sets only date and time fields and leaves the numeric ones
        /// unset.
        /// </summary>
        public Dictionary<String, FormatInfo> FormatInfo
        {
            get
            {
                if (this.mFormatInfo == null)
                {
                    this.mFormatInfo = new Dictionary<string, FormatInfo>()
                    {
                        {"Percentuale", new FormatInfo { DecimalNumber = 2, Symbol="%", NumberDecimalSeparator=",", NumberGroupSeparator="."}},
                        {"Valuta", new FormatInfo { DecimalNumber = 2, Symbol="€", NumberDecimalSeparator=",", NumberGroupSeparator="."}},
                        {"Numerico", new FormatInfo { DecimalNumber = 2, Symbol="", NumberDecimalSeparator=",", NumberGroupSeparator="."}},
                        {"Intero", new FormatInfo { DecimalNumber = 0, Symbol="", NumberDecimalSeparator=",", NumberGroupSeparator=""}},
                        {"Data", new FormatInfo { DateSeparator="/", ShortDatePattern="dd/MM/yyyy", TimeSeparator="-", ShortTimePattern="HH:mm:ss"}},
                    };
                }
                return mFormatInfo;
            }
        }

        public String FrameworkBin { get; set; }

        /// <summary>
        /// Comma-separated list of folders, probed in order before FrameworkBin, which is a single
        /// folder.
        /// </summary>
        public String ApplicationBin { get; set; }

        internal bool IsDesignMode()
        {
            return WpfUtility.IsDesignMode(this.TestInstance);
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The config file is read only while ApplicationBin is empty. If neither config
            // location exists, every later resolve request repeats this check and returns null.
            if (String.IsNullOrEmpty(this.ApplicationBin))
            {
                String configFileName = "Design.config";
                String configFile = Path.Combine(@"c:\inetpub\wwwroot\estroaf", configFileName);

                if (!File.Exists(configFile))
                {
                    configFile = Path.Combine(@"D:\PrjEdi\EstroAF\bin", configFileName);
                }

                if (!File.Exists(configFile))
                {
                    return null;
                }

                String customBin = String.Empty;
                String fxBin = String.Empty;
                ConfigurationManagerDesignerSupportHelper.Current.PrepareDesignerSupport(configFile, out customBin, out fxBin);

                this.ApplicationBin = customBin;
                this.FrameworkBin = fxBin;
            }

            // Entries are used exactly as written between commas, with no trimming.
            String[] dirCollection = this.ApplicationBin.Split(',');
            String assemblyPath = null;

            foreach (string dir in dirCollection)
            {
                assemblyPath = Path.Combine(dir, args.Name.Split(',')[0] + ".dll");
                if (File.Exists(assemblyPath))
                {
                    return Assembly.LoadFrom(assemblyPath);
                }
            }

            // Reached only after every ApplicationBin folder misses.
            assemblyPath = Path.Combine(this.FrameworkBin, args.Name.Split(',')[0] + ".dll");
            if (File.Exists(assemblyPath))
            {
                return Assembly.LoadFrom(assemblyPath);
            }

            // Null lets the runtime report its normal load failure.
            return null;
        }

        internal object FindEstroResource(Object key)
        {
            // A key that is present in the light theme but holds null also falls through to the
            // generic dictionary.
            Object foundLightThemeResource = LightThemeResource.Contains(key) ? LightThemeResource[key] : null;

            if (foundLightThemeResource == null)
            {
                foundLightThemeResource = GenericResource.Contains(key) ? GenericResource[key] : null;
            }

            return foundLightThemeResource;

        }
    }
}
