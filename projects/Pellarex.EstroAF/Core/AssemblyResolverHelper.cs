using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Pellarex.EstroAF.Core
{
    public static class AssemblyResolverHelper
    {
        private const string AppConfigConnectionStringName = "AppConfig";

        /// <summary>
        /// Replaces $(Name) placeholders with values from Directory.Build.props. It covers the
        /// given appSettings keys and the AppConfig connection string. Any exception is swallowed,
        /// leaving settings unchanged or only partly overridden.
        /// </summary>
        public static void SafeReplaceMSBuildProperties(params string[] appSettings)
        {
            //This is a safe method, never show error on screen
            try
            {
                // Step 1. Check which MSBuild Properties need to be T4-replaced
                var properties = new[]
                {
                    "AppRootPath", // Directory.Build.props location
                    "EstroRootPath", // Estro Root Path, equal to $(AppRootPath)\Estro by default
                    "ExtensionsRootPath", //Extensions Root Path, $(AppRootPath)\Extensions by default
                    "AppConfigConnectionString", // AppConfig Connection String with MSBuild placeholders
                }.Select(x => new MSBuildProperty { Property = x }).ToArray();

                // Returns early only when neither the settings nor the connection string contain a
                // placeholder. A placeholder in either place leads on to the file search.
                if (!properties.Any(p => appSettings.Any(s => ConfigurationManager.AppSettings[s]?.Contains(p.Placeholder) == true)))
                {
                    // Shortcircuit: if there are no suspected placeholders anywhere in relevant settings, skip computation.
                    if (!properties.Any(p => ConfigurationManager.ConnectionStrings[AppConfigConnectionStringName]?.ConnectionString.Contains(p.Placeholder) == true))
                    {
                        // Same as above, but for AppConfig connection string: if there are no suspected placeholders, skip computation.
                        return; // All the following setting are for sure ok, due to the shortcircuit evaluation
                    }
                }

                if (!TrySearchDirectoryBuildPropsFile(out var directoryBuildProps))
                {
                    // .props file not found, giving up.
                    return;
                }

                // Step 2. Get values from the relevant MSBuild Properties
                FillMSBuildPropertiesValues(properties, directoryBuildProps);

                // Step 3. Apply overrides to relevant settings' values
                ReplaceMSBuildPropertiesCore(properties, appSettings);
            }
            catch
            {
            }
        }


        private static bool TrySearchDirectoryBuildPropsFile(out XDocument directoryBuildProps)
        {
            // This method will search the Directory.Build.props file in an upward fashion:
            // Start from AppDomain.BaseDirectory, then check the parent dir, and so on...

            var directory = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the base directory. GetParent returns null above the root, which ends
            // the loop.
            while (directory != null
                && !File.Exists(Path.Combine(directory, "Directory.Build.props"))
                && !File.Exists(Path.Combine(directory, "Onda", "Directory.Build.props")))
            {
                directory = Directory.GetParent(directory)?.FullName;
            }

            if (directory == null)
            {
                // File Not Found
                directoryBuildProps = default;
                return false;
            }

            // When both files exist in the same directory, the one under Onda wins.
            var propsPath = Path.Combine(directory, "Onda", "Directory.Build.props");
            if (File.Exists(propsPath))
            {
                directoryBuildProps = XDocument.Load(propsPath);
                return true;
            }

            // Otherwise, the .props file in the found directory is loaded
            propsPath = Path.Combine(directory, "Directory.Build.props");
            directoryBuildProps = XDocument.Load(propsPath);
            return true;
        }

        private static void FillMSBuildPropertiesValues(IEnumerable<MSBuildProperty> properties, XDocument directoryBuildProps)
        {
            foreach (var p in properties)
            {
                // Single throws when a property is missing or repeated. All four must appear
                // exactly once, or the outer catch abandons every replacement, since filling runs
                // before any override.
                p.Value = directoryBuildProps.Descendants(p.Property).Single().Value;
            }
        }

        private static void ReplaceMSBuildPropertiesCore(MSBuildProperty[] properties, string[] appSettings)
        {
            foreach (var p in properties)
            {
                foreach (var q in properties)
                {
                    if (q != p && p.Value.Contains(q.Placeholder))
                    {
                        p.Value = p.Value.Replace(q.Placeholder, q.Value);
                    }
                }
            }

            foreach (var prop in properties)
            {
                foreach (var key in appSettings)
                {
                    if (ConfigurationManager.AppSettings[key] is var setting
                        && (setting?.Contains(prop.Placeholder) == true))
                    {
                        // Replaces every occurrence: "$(AppRootPath)\Bin" with AppRootPath
                        // "D:\App" becomes "D:\App\Bin".
                        setting = setting.Replace(prop.Placeholder, prop.Value);
                        ConfigurationManager.AppSettings.SetOverride(key, setting);
                    }
                }

                if (ConfigurationManager.ConnectionStrings[AppConfigConnectionStringName] is var connStr
                    && connStr?.ConnectionString.Contains(prop.Placeholder) == true)
                {
                    var connString = connStr.ConnectionString.Replace(prop.Placeholder, prop.Value);
                    ConfigurationManager.ConnectionStrings.SetOverride(AppConfigConnectionStringName, connString);
                }
            }
        }

        private class MSBuildProperty
        {
            public string Property { get; set; }
            /// <summary>
            /// For the property AppRootPath, the placeholder is "$(AppRootPath)".
            /// </summary>
            public string Placeholder => $"$({Property})";
            public string Value { get; set; }
        }
    }
}
