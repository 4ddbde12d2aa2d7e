using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Static facade whose overrides take precedence over the configuration file.
    /// </summary>
    public static class ConfigurationManager
    {
        public static void ImportConfig(string fullFileConfigPath)
        {
            // Existing overrides survive an import and still take precedence.
            ConfigurationManagerReader.ImportConfig(fullFileConfigPath);
        }

        /// <summary>
        /// Gets the <see cref="AppSettings"/> object that reads the application settings of the current configuration file, with overrides.
        /// </summary>
        public static AppSettings AppSettings { get; set; } = new AppSettings();
        
        /// <summary>
        /// Gets the <see cref="ConnectionStrings"/> object that reads the connection strings of the current configuration file, with overrides.
        /// </summary>
        public static ConnectionStrings ConnectionStrings { get; set; } = new ConnectionStrings();
    }

    /// <summary>
    /// Provides access to application settings values, with overrides.
    /// </summary>
    public class AppSettings : System.Collections.Specialized.NameValueCollection
    {
        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="name">The key of the value to get.</param>
        /// <returns>
        /// The value associated with the specified key.
        /// </returns>
        public override string Get(string name)
        {
            // An override wins over the file. A missing key returns null.
            return ConfigurationManagerReader.GetAppsettings(name);
        }

        /// <summary>
        /// Sovrascrive il valore di un'impostazione.
        /// </summary>
        /// <param name="key">Impostazione con namespace</param>
        /// <param name="value">valore da impostare</param>
        public void SetOverride(string key, string value)
        {
            ConfigurationManagerReader.SetAppsettinsOverride(key, value);
        }
    }

    /// <summary>
    /// Connection strings by name, with overrides that take precedence over the file.
    /// </summary>
    public class ConnectionStrings
    {
        /// <summary>
        /// Returns null when the name is neither overridden nor configured.
        /// </summary>
        public ConnectionStringSettings this[string name] => ConfigurationManagerReader.GetConnectionString(name);

        /// <summary>
        /// Sovrascrive il valore di un'impostazione.
        /// </summary>
        /// <param name="key">Nome della stringa di connessione</param>
        /// <param name="value">valore da impostare</param>
        public void SetOverride(string key, string value)
        {
            ConfigurationManagerReader.SetConnectionStringOverride(key, value);
        }
    }

    /// <summary>
    /// A simple wrapper of ConnectionStringSettings class. 
    /// </summary> 
    public class ConnectionStringSettings
    {
        //
        // Summary:
        //     Gets or sets the connection string.
        //
        // Returns:
        //     A System.String that contains the connection string.
        public string ConnectionString { get; set; }

        //
        // Summary:
        //     Gets the logical name to associate with the connection string.
        //
        // Returns:
        //     A System.String that represents the key, or name of the connection string to
        //     associate with the configuration setting.
        public string Name { get; set; }

        public ConnectionStringSettings(string name, string connectionString)
        {
            this.Name = name;
            this.ConnectionString = connectionString;
        }

        //
        // Summary:
        //     Returns the connection string associated with the ConnectionStringSettings class.
        //
        // Returns:
        //     A string that contains connection string (if any) used to connect to the data
        //     source.
        public override string ToString()
        {
            return this.ConnectionString;
        }

        //
        // Summary:
        //     Simulates implicit cast string out of ConnectionStringSettings.
        public static implicit operator string(ConnectionStringSettings d)
        {
            return d.ConnectionString;
        }
    }

    internal static class ConfigurationManagerReader
    {
        public static Dictionary<string, string> mAppsettinsOverride = new Dictionary<string, string>();
        public static Dictionary<string, ConnectionStringSettings> mConnectionStringOverride = new Dictionary<string, ConnectionStringSettings>();

        /// <summary>
        /// Override keys are stored lowercased, so override lookup ignores case. A null key throws
        /// NullReferenceException.
        /// </summary>
        public static string GetAppsettings(string key)
        {
            if(mAppsettinsOverride.ContainsKey(key.ToLower()))
            {
                return mAppsettinsOverride[key.ToLower()];
            }
            return System.Configuration.ConfigurationManager.AppSettings[key];
        }

        public static ConnectionStringSettings GetConnectionString(string key)
        {
            if (mConnectionStringOverride.ContainsKey(key.ToLower()))
            {
                return mConnectionStringOverride[key.ToLower()];
            }
            if (System.Configuration.ConfigurationManager.ConnectionStrings[key] != null)
            {
                // A new wrapper is created on every call, so changes to it are not kept.
                return new ConnectionStringSettings(key, System.Configuration.ConfigurationManager.ConnectionStrings[key].ConnectionString);
            }
            else
            {
                return null;
            }
        }

        public static void SetAppsettinsOverride(string key, string value)
        {
            mAppsettinsOverride[key.ToLower()] = value;
        }

        public static void SetConnectionStringOverride(string key, string value)
        {
            // The original casing is kept as Name, and the lowercased form is used as the lookup
            // key.
            mConnectionStringOverride[key.ToLower()] = new ConnectionStringSettings(key, value);
        }

        public static void ImportConfig(string fullFileConfigPath)
        {
            // Points the AppDomain at another config file. RefreshSection makes the next reads of
            // these two sections load from it.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", fullFileConfigPath);
            typeof(System.Configuration.ConfigurationManager).GetField("s_initState", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, 0);
            typeof(System.Configuration.ConfigurationManager).GetField("s_configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigPaths")?.GetField("s_current", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            System.Configuration.ConfigurationManager.RefreshSection("connectionStrings");
        }
    }
}
