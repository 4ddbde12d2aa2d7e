/*
 * Checks that EngineFactory.CreateCardEngine creates the engine type a menu item names, passing it
 * the item name and the given entity. No configuration database is used: the card configuration
 * goes straight into AppConfig's private cache under the key AppConfig computes for the item and
 * the current user. The finally block removes that entry so the cache is left as it was found. A
 * null or base type name falls back to CardEngineBase, and a type that is not a card engine ends
 * in an InvalidCastException.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>EngineFactory building a card engine from the type name its menu item configures.</summary>
    public class EngineFactoryTests
    {
        public class ListiniEngine : CardEngineBase
        {
            /// <summary>
            /// The only constructor is protected and takes the item name, and the factory still
            /// creates the engine; ItemName exposes what it received.
            /// </summary>
            protected ListiniEngine(string itemName) : base(itemName) { }

            public string ItemName => mItemName;
        }

        /// <summary>AppConfig's cache of card configurations, which holds them after their first read from the configuration database (no SQL Server here).</summary>
        private static readonly ConcurrentDictionary<string, string> CardEngineConfigCache =
            (ConcurrentDictionary<string, string>)typeof(AppConfig).GetField("mCacheCardEngineConfig", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private static string CacheCardEngineConfig(CardEngineConfig config)
        {
            // The key depends on UserContext.Current.User, so this must run inside a
            // ServerUserContext. The config is stored as JSON.
            string key = (string)typeof(AppConfig).GetMethod("GetCacheKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { config.ItemName, UserContext.Current.User });
            CardEngineConfigCache[key] = JsonHelper.Serialize(config);
            return key;
        }

        [Fact]
        public void The_configured_engine_type_is_created_with_its_item_config_and_entity()
        {
            using (new ServerUserContext("mario"))
            {
                var config = new CardEngineConfig { ItemName = "Listini", TableName = "LISListini", PrimaryKeyName = "Codice" };
                config.FieldColumns.Add("Codice", new FieldColumnInfo("Codice", typeof(string), 20));
                string key = CacheCardEngineConfig(config);
                try
                {
                    var menu = new MenuItemConfig { Name = "Listini", EngineQualifiedName = typeof(ListiniEngine).AssemblyQualifiedName, CommandTimeout = 90 };
                    var entity = new CardEntityTests.ArticoloEntity();
                    entity.Init("Listini", "Codice");

                    CardEngineBase engine = EngineFactory.CreateCardEngine(menu, entity);

                    var listini = Assert.IsType<ListiniEngine>(engine);
                    Assert.Equal("Listini", listini.ItemName);
                    Assert.Same(menu, engine.MenuItemInfo);
                    // The menu item's CommandTimeout of 90 is copied into the current user
                    // context's database info.
                    Assert.Equal(90, UserContext.Current.DatabaseInfo.CommandTimeOut);
                    // The ArticoloEntity passed in has no Codice, so the single error on Codice
                    // shows the engine works on that entity.
                    Assert.Equal("Codice", engine.ExecuteCheckEntity().Single().Property);

                    menu.EngineQualifiedName = "Pellarex.EstroAF.Engines.CardEngineBase, CoreEngines";
                    Assert.Equal(typeof(CardEngineBase), EngineFactory.CreateCardEngine(menu).GetType());

                    menu.EngineQualifiedName = null;
                    // A null type name falls back to CardEngineBase as well.
                    Assert.Equal(typeof(CardEngineBase), EngineFactory.CreateCardEngine(menu).GetType());

                    menu.EngineQualifiedName = "Pellarex.EstroAF.Engines.ReportEngineBase, CoreEngines";
                    // A type that is not a card engine fails with InvalidCastException.
                    Assert.Throws<InvalidCastException>(() => EngineFactory.CreateCardEngine(menu));
                }
                finally
                {
                    CardEngineConfigCache.TryRemove(key, out _);
                }
            }
        }
    }
}
