/*
 * Builds the menu tree of the configuration tool: one root menu and, for each area listed on it, a
 * submenu of tiles. GetMainMenu returns the root, and the Type of each of its ten items matches
 * one case of the switch in GetMenuArea(MenuItemType), which hands off to a private builder for
 * that area. The class keeps no state. Every call builds a new MenuArea, so the results follow the
 * current settings. Several builders read the IsMultiTenant app setting and
 * UserContextCore.Current.IsPrivateCloud on each call, and these decide which tiles come out
 * read-only.
 */
using Pellarex.EstroAF.WPF;
using System;
using static Pellarex.EstroAF.ConfigurationManager;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    /// <summary>
    /// A static factory with no fields. Callers can call any builder at any time and in any order,
    /// and each call returns a MenuArea they own outright.
    /// </summary>
    public static class MenuAreaFactory
    {
        /// <summary>
        /// Maps an area type to its submenu. Only the ten area types that appear on the root menu
        /// are handled. Leaf types such as Users, Agent or DBSources fall through to null, so a
        /// caller that passes a tile's Type straight in must check for null.
        /// </summary>
        public static MenuArea GetMenuArea(MenuItemType menuItemType)
        {
            switch (menuItemType)
            {
                case MenuItemType.DBSourceArea:
                    return GetDBSourceArea();
                case MenuItemType.AutoArea:
                    return GetAutoArea();
                case MenuItemType.DataQueryArea:
                    return GetDataQueryArea();
                case MenuItemType.ExtensionArea:
                    return GetExtensionArea();
                case MenuItemType.MenuArea:
                    // Overload resolution picks the private parameterless GetMenuArea, which
                    // builds the "Personalizzazione menu" area, so this is not a recursive call to
                    // the public method.
                    return GetMenuArea();
                case MenuItemType.SecurityArea:
                    return GetSecurityArea();
                case MenuItemType.SystemArea:
                    return GetSystemArea();
                case MenuItemType.CloudArea:
                    return GetCloudArea();
                case MenuItemType.OnlineArea:
                    return GetOnlineArea();
                case MenuItemType.TaskSchedulerArea:
                    return GetTaskSchedulerArea();
            }
            // Reached for every value that has no case above, including all leaf item types. No
            // exception is thrown.
            return null;
        }

        /// <summary>
        /// Builds the scheduler submenu. Four of its six tiles share a single read-only flag; the
        /// two SQL tiles (Notification and SqlCommands) never set IsReadOnly.
        /// </summary>
        private static MenuArea GetTaskSchedulerArea()
        {
            // AppSettings returns strings, as the string.Equals call in GetCloudArea requires.
            // Convert.ToBoolean therefore maps null to false, accepts "true" or "false" in any
            // case, and throws FormatException for any other text.
            bool isMultitenant = Convert.ToBoolean(AppSettings["IsMultiTenant"]);
            bool isUpgradeFromBoToCloud = Convert.ToBoolean(AppSettings["CloudPremise"]);
            bool isReadOnlyForcloudAndCloudPremise = false;
            // Read-only here means multi-tenant without CloudPremise. With IsMultiTenant "true"
            // and CloudPremise "false" the flag becomes true; with CloudPremise "true" it stays
            // false whatever IsMultiTenant says.
            if (!isUpgradeFromBoToCloud)
            {
                isReadOnlyForcloudAndCloudPremise = isMultitenant;
            }

            bool isEnabledByCloudServices = UserContextCore.Current.IsPrivateCloud;
            // A private-cloud user clears the flag even when the earlier check set it. The net
            // rule is IsMultiTenant && !CloudPremise && !IsPrivateCloud, so true, false and false
            // gives read-only, and any other combination leaves the tiles editable.
            if (isEnabledByCloudServices)
                isReadOnlyForcloudAndCloudPremise = false;

            var menuArea = new MenuArea();

            // Each submenu uses back.png as its title image, while the root menu built by
            // GetMainMenu uses Gear.png.
            menuArea.Title = "Schedulatore";
            menuArea.TitleImage = @"/Images/back.png";

            // Read-only whenever the combined flag above is true, as are Executables,
            // ReportScheduler and SCHAccountProc below.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.Agent,
                Name = "Agente di sistema",
                Description = "Gestione servizi di sistema",
                IsReadOnly = isReadOnlyForcloudAndCloudPremise,
                IconCode = IconImages.System,
            });

            // IsReadOnly is not set on this tile, so it keeps MenuItem's default whatever the
            // tenant settings are.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.Notification,
                Name = "Notifiche SQL",
                Description =
                    "Notifiche di eventi applicativi da database (SQL)",
                IconCode = IconImages.Code,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SqlCommands,
                Name = "Comandi SQL",
                Description =
                    "Esecuzione di comandi database (SQL)",
                IconCode = IconImages.LayerGroup,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.Executables,
                Name = "Eseguibili",
                Description =
                    "Esecuzione eseguibile esterno",
                IsReadOnly = isReadOnlyForcloudAndCloudPremise,
                IconCode = IconImages.Bars,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ReportScheduler,
                Name = "Schedulazioni",
                Description =
                    "Gestione schedulazioni report",
                IsReadOnly = isReadOnlyForcloudAndCloudPremise,
                IconCode = IconImages.StickyNote,
            });

            // Uses the same icon as the SQL commands tile, so the two are told apart only by name
            // and description.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SCHAccountProc,
                Name = "Processi",
                Description =
                    "Processi Gestionali",
                IsReadOnly = isReadOnlyForcloudAndCloudPremise,
                IconCode = IconImages.LayerGroup,
            });

            return menuArea;
        }

        /// <summary>
        /// Public entry point for the root menu. It reads no settings and marks no tile read-only,
        /// so its content is the same on every call. Items are added in the order written here, and
        /// each Type is one that GetMenuArea(MenuItemType) turns into a submenu.
        /// </summary>
        public static MenuArea GetMainMenu()
        {
            var menuArea = new MenuArea();

            menuArea.Title = "Sistema";
            menuArea.TitleImage = @"/Images/Gear.png";

            // The Type here is an area code rather than a leaf command, so selecting this tile
            // leads to GetDBSourceArea through the dispatcher.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.DBSourceArea,
                Name = "Aziende",
                Description = "Anagrafica aziende, gestione database",
                IconCode = IconImages.Company,
            });

            // The embedded CR LF puts a line break inside the description text. Other descriptions
            // in this file use it the same way.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SecurityArea,
                Name = "Sicurezza",
                Description =
                    "Anagrafica utenti,\r\ngruppi e sicurezza",
                IconCode = IconImages.Lock,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.DataQueryArea,
                Name = "Visualizzazione dati",
                Description =
                    "Personalizzazione elenchi dati e servizi OData",
                IconCode = IconImages.Table,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.AutoArea,
                Name = "Maschere automatiche",
                Description =
                    "Personalizzazione nuove maschere dati e report",
                IconCode = IconImages.Link,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ExtensionArea,
                Name = "Estensione maschere",
                Description =
                    "Pers. maschere dati e report esistenti",
                IconCode = IconImages.ExchangeAlt,
            });

            // The root menu and its System submenu share the title "Sistema", so a title alone
            // cannot tell the two MenuArea instances apart.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SystemArea,
                Name = "Sistema",
                Description =
                    "Opzioni di sistema, licenza, sessioni di lavoro",
                IconCode = IconImages.ChartLine,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.MenuArea,
                Name = "Personalizzazione menu",
                Description =
                    "Personalizzazione voci di menu e timeout",
                IconCode = IconImages.Square,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.CloudArea,
                Name = "Servizi Cloud",
                Description =
                    "Gestione\r\nservizi cloud",
                IconCode = IconImages.CloudUploadAlt,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.OnlineArea,
                Name = "Servizi Online",
                Description =
                    "Gestione\r\nservizi online",
                IconCode = IconImages.CalendarAlt,
            });

            // Last root item. It leads to GetTaskSchedulerArea, the only builder that also reads
            // the CloudPremise setting.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.TaskSchedulerArea,
                Name = "Schedulatore",
                Description = "Schedulazione processi, agente di sistema",
                IconCode = IconImages.Clock,
            });

            return menuArea;
        }

        /// <summary>
        /// Builds the companies submenu. The list of companies is always editable, while backup and
        /// restore are gated by tenant mode.
        /// </summary>
        private static MenuArea GetDBSourceArea()
        {
            bool isMultitenant = Convert.ToBoolean(AppSettings["IsMultiTenant"]);
            bool isEnabledByCloudServices = UserContextCore.Current.IsPrivateCloud;
            var menuArea = new MenuArea();

            menuArea.Title = "Aziende";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.DBSources,
                Name = "Aziende",
                Description = "Anagrafica delle aziende gestionali",
                IconCode = IconImages.Company,
            });

            // Read-only when the install is multi-tenant and the user is not on a private cloud.
            // IsMultiTenant "true" with IsPrivateCloud false gives read-only; the same setting
            // with IsPrivateCloud true leaves the tile editable.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.BackupDBSource,
                Name = "Salva azienda",
                Description = "Gestione dei backup di Sql server per le aziende",
                IsReadOnly = isMultitenant && !isEnabledByCloudServices,
                IconCode = IconImages.Save,
            });

            // Same condition as the backup tile, so backup and restore are always enabled or
            // disabled together.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.RestoreDBSource,
                Name = "Ripristina azienda",
                Description = "Gestione dei ripristini di Sql server per le aziende",
                IsReadOnly = isMultitenant && !isEnabledByCloudServices,
                IconCode = IconImages.Undo,
            });

            return menuArea;
        }

        /// <summary>
        /// Builds the cloud submenu with a nested collection initializer. Items = { ... } calls Add
        /// on the Items collection the MenuArea already has rather than assigning a new one, so the
        /// six tiles end up in the written order.
        /// </summary>
        private static MenuArea GetCloudArea()
        {
            bool isMultitenant = Convert.ToBoolean(AppSettings["IsMultiTenant"]);
            bool isEnabledByCloudServices = UserContextCore.Current.IsPrivateCloud;
            // Unlike the other flags, this one is a case-insensitive comparison against "true". A
            // missing or malformed value yields false instead of throwing.
            bool IsUtfPrivateCloud = string.Equals(AppSettings["UtfPrivateCloud"], "true", StringComparison.OrdinalIgnoreCase);

            var menuArea = new MenuArea()
            {
                Title = "Servizi Cloud",
                TitleImage = @"/Images/back.png",
                Items =
                {
                    new MenuItem
                    {
                        // & binds tighter than &&, so the flag reads (IsMultiTenant &
                        // IsPrivateCloud) && !UtfPrivateCloud. With all three true, true, false
                        // the tile is read-only. Setting UtfPrivateCloud to "true" makes it
                        // editable, and so does a non-multi-tenant install.
                        Type = MenuItemType.CloudBackupZip,
                        Name = "Download Database",
                        Description = "Permette la creazione di una copia su un server locale dei database attualmente sul cloud",
                        IsReadOnly = isMultitenant & isEnabledByCloudServices && !IsUtfPrivateCloud,
                        IconCode = IconImages.Save,
                    },
                    new MenuItem
                    {
                        Type = MenuItemType.CloudImportDB,
                        Name = "Upload Database",
                        Description = "Permette la pubblicazione di un database locale sul cloud",
                        IsReadOnly = isMultitenant & isEnabledByCloudServices,
                        IconCode = IconImages.Undo,
                    },
                    new MenuItem
                    {
                        Type = MenuItemType.CloudDBQuery,
                        Name = "Lettura da SQL",
                        Description = "Permette di eseguire una query SQL per leggere dei dati",
                        IconCode = IconImages.Search,
                    },
                    new MenuItem
                    {
                        Type = MenuItemType.CloudDBCommand,
                        Name = "Esegui Comando SQL",
                        Description = "Permette di eseguire un comando SQL sul database",
                        IconCode = IconImages.LayerGroup,
                    },
                    new MenuItem
                    {
                        Type = MenuItemType.EditSDPConfig,
                        Name = "File delle Estensioni SDP",
                        Description = "Permette la visualizzazione e la modifica del file contente le estensioni SDP situato sul server",
                        IconCode = IconImages.Edit,
                    },
                    new MenuItem
                    {
                        Type = MenuItemType.EditSDKConfig,
                        Name = "File delle Estensioni SDK",
                        Description = "Permette la visualizzazione e la modifica del file contente le estensioni SDK situato sul server",
                        IsReadOnly = isMultitenant && !isEnabledByCloudServices,
                        IconCode = IconImages.ExchangeAlt,
                    }

                }
            };

            return menuArea;
        }

        /// <summary>
        /// Returns a one-tile submenu built fresh on each call. Its single tile sets neither
        /// IconCode nor IsReadOnly, so both keep MenuItem's defaults.
        /// </summary>
        private static MenuArea GetOnlineArea()
        {
            bool isMultitenant = Convert.ToBoolean(AppSettings["IsMultiTenant"]);

            return new MenuArea()
            {
                Title = "Servizi Online",
                TitleImage = @"/Images/back.png",
                Items =
                    {
                        new MenuItem
                        {
                            Type = MenuItemType.SOMapDBSource,
                            Name = "Configura Servizi Online",
                            Description = "Permette l'associazione aziende",
                        }
                    }
            };
        }

        /// <summary>
        /// Builds the system submenu with nine tiles. Only the license import tile depends on
        /// tenant mode.
        /// </summary>
        private static MenuArea GetSystemArea()
        {
            bool isMultitenant = Convert.ToBoolean(AppSettings["IsMultiTenant"]);
            bool isEnabledByCloudServices = UserContextCore.Current.IsPrivateCloud;
            var menuArea = new MenuArea();

            menuArea.Title = "Sistema";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ApplicationParameters,
                Name = "Parametri",
                Description = "Impostazione parametri applicazione",
                IconCode = IconImages.Cog,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.UserSessions,
                Name = "Sessioni di lavoro",
                Description = "Visualizazione\r\nsessioni di lavoro",
                IconCode = IconImages.Group,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.License,
                Name = "Licenza",
                Description = "Visualizzazione\r\nlicenza",
                IconCode = IconImages.Key,
            });

            // Read-only for a multi-tenant install when the user is not on a private cloud.
            // Viewing the license on the tile above stays available in every case.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.LicenseAdd,
                Name = "Aggiorna licenza",
                Description = "Importazione\r\nlicenza",
                IsReadOnly = isMultitenant && !isEnabledByCloudServices,
                IconCode = IconImages.Undo,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.LogUser,
                Name = "Log utenti",
                Description = "Visualizzazione log\r\naccessi utente",
                IconCode = IconImages.UserClock,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.LogServices,
                Name = "Log operazioni",
                Description = "Visualizzazione log\r\noperazioni",
                IconCode = IconImages.Clock,
            });

            // Export and import of SDK packages are not gated by tenant mode, unlike the license
            // import.
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ExportSDK,
                Name = "Esportazione Package",
                Description = "Esportazione personalizzazioni SDK",
                IconCode = IconImages.Save,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ImportSDK,
                Name = "Installazione Package",
                Description = "Importazione personalizzazioni SDK",
                IconCode = IconImages.Undo,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ServerFiles,
                Name = "File sul server",
                Description = "Gestione cartelle\r\nsul server",
                IconCode = IconImages.Square,
            });

            return menuArea;
        }

        /// <summary>
        /// Builds the security submenu from fixed content. No settings are read and no tile is
        /// read-only, so every call yields the same five items.
        /// </summary>
        private static MenuArea GetSecurityArea()
        {
            var menuArea = new MenuArea();

            menuArea.Title = "Sicurezza";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.Users,
                Name = "Utenti",
                Description = "Utenti, permessi ed associazione ai gruppi",
                IconCode = IconImages.User,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.Groups,
                Name = "Gruppi",
                Description = "Gruppi e permessi di accesso",
                IconCode = IconImages.Group,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.RESTSecurity,
                Name = "Sicurezza REST",
                Description = "Gestione\r\n permessi servizi REST",
                IconCode = IconImages.Lock,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ExportSecurity,
                Name = "Esportazione sicurezza",
                Description = "Esportazione xml impostazioni di sicurezza",
                IconCode = IconImages.Save,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ImportSecurity,
                Name = "Importazione sicurezza",
                Description = "Importazione xml impostazioni di sicurezza",
                IconCode = IconImages.Undo,
            });

            return menuArea;
        }

        /// <summary>
        /// Private parameterless overload that builds the menu-customization area. It differs from
        /// the public dispatcher only by arity, so renaming either one changes which method the
        /// switch case calls.
        /// </summary>
        private static MenuArea GetMenuArea()
        {
            var menuArea = new MenuArea();

            menuArea.Title = "Personalizzazione menu";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPMenuFolder,
                Name = "Cartelle",
                Description = "Definizione nuove\r\ncartelle",
                IconCode = IconImages.Folder,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPMenuExe,
                Name = "Eseguibili",
                Description = "Definizione nuovi\r\neseguibili",
                IconCode = IconImages.LayerGroup,
            });


            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPTimeout,
                Name = "Tempo di attesa",
                Description = "Definizione tempi\r\ndi timeout",
                IconCode = IconImages.Clock,
            });

            return menuArea;
        }

        /// <summary>
        /// Builds the extension submenu with three tiles. The first tile sets no IconCode, so it
        /// shows MenuItem's default icon while its siblings set theirs.
        /// </summary>
        private static MenuArea GetExtensionArea()
        {
            var menuArea = new MenuArea();

            menuArea.Title = "Estensione maschere";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPCardExt,
                Name = "Inserimento dati",
                Description = "Personalizzazione\r\nmaschere dati",
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPReportExt,
                Name = "Stampe",
                Description = "Personalizzazione\r\nreport",
                IconCode = IconImages.StickyNote,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPPeldero,
                Name = "Peldero",
                Description = "Personalizzazione\r\npeldero documenti",
                IconCode = IconImages.BookOpen,
            });


            return menuArea;
        }

        /// <summary>
        /// Builds the data-query submenu with four fixed tiles. None reads settings or sets
        /// IsReadOnly.
        /// </summary>
        private static MenuArea GetDataQueryArea()
        {
            var menuArea = new MenuArea();

            menuArea.Title = "Visualizzazione dati";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.DataQuery,
                Name = "Analisi dati",
                Description = "Gestione elenchi di analisi dati",
                IconCode = IconImages.UserClock,
            });
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.PivotDataQuery,
                Name = "Analisi dati pivot",
                Description = "Gestione pivot di analisi dati",
                IconCode = IconImages.ChartPie,
            });
            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ODataFeeds,
                Name = "OData Feeds",
                Description = "Definizione dei Feeds OData",
                IconCode = IconImages.NewspaperOutlined,
            });

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.ExcelDataQuery,
                Name = "Analisi dati Excel",
                Description = "Gestione excel per analisi dati",
                IconCode = IconImages.Table,
            });
            return menuArea;
        }

        /// <summary>
        /// Builds the automatic-forms submenu with two fixed tiles. Their names match the first two
        /// tiles of GetExtensionArea, but their Types differ (SDPCardAuto and SDPReportAuto against
        /// SDPCardExt and SDPReportExt), so only the Type tells them apart.
        /// </summary>
        private static MenuArea GetAutoArea()
        {
            var menuArea = new MenuArea();

            menuArea.Title = "Maschere automatiche";
            menuArea.TitleImage = @"/Images/back.png";

            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPCardAuto,
                Name = "Inserimento dati",
                Description = "Maschere automatiche inserimento dati ",
                IconCode = IconImages.UserClock,
            });


            menuArea.Items.Add(new MenuItem
            {
                Type = MenuItemType.SDPReportAuto,
                Name = "Stampe",
                Description = "Maschere automatiche report",
                IconCode = IconImages.StickyNote,
            });

            return menuArea;
        }
    }
}
