/*
 * Shared enumerations and string constants for the launcher: connection modes with display
 * descriptions, launcher actions, upgrade and pre-update options, plus command-line switches, file
 * names and shortcut folder names.
 */
using System.ComponentModel;

namespace Pellarex.EstroAF
{
    public enum ConnectionMode
    {
        /// <summary>
        /// Each member's Description attribute holds its display text. WCFHelper parses mode names
        /// back into this enum with Enum.Parse, so renaming a member changes which names the
        /// service must return.
        /// </summary>
        [Description("Automatico")]
        Auto,     
        [Description("Net TCP")]
        WTcp,
        [Description("")]
        WHttp,
        [Description("Http compresso")]
        WGZipHttp,
        [Description("")]
        Https,
        [Description("Https compresso")]
        WGZipHttps,
        [Description("")]
        STcp
    }

    public enum LauncherActionEnum
    {
        Install,
		Update,		
		Uninstall,
        Restart
    }

    public enum UpgradeOperation : byte
	{
		None,
		/// <summary>
		/// The values are separate bits (2 and 4), so they can be OR-ed together.
		/// </summary>
		AdminPrivilege = 1 << 1,
		AllFiles = 1 << 2
	}

    public enum PreupdateOperation
    {
        None,
        VerBeta
    }

    public static class Const
    {
        public const string APP_UNINSTALL = "/UNINSTALL";
        public const string APP_UPDATE = "/UPDATE";
        public const string APP_RESTART = "/RESTART";
        public const string LAUNCHER_XML = "eLauncher.xml";
        public const string LAUNCHER_EXE = "eLauncher.exe";
		public const string START_MENU_FOLDER = @"Programs\Pellarex Gestionale";
		public const string DESKTOP_FOLDER = @"Desktop";
		public const string START_PRG_GESTIONALE = "GESTIONALE";
		public const string START_PRG_CONFIGURATORE = "CONFIGURATORE";
    }
}
