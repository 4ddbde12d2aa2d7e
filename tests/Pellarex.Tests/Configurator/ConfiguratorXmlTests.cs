/*
 * Points the server's SearchEstroDllPath setting at the shipped web server project folder, then,
 * in a SuperUser context flagged IsConfigurator, obtains the configuration DAL through AppConfig's
 * private factory. From that DAL it reads the menu tree, the main folders, two menu items, a view
 * and an EDI configuration. The override is set before the DAL is created and cleared in finally,
 * so other tests do not run against it.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Pellarex.EstroAF;
using Pellarex.EstroAF.AppConfigDAL;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Configurator
{
    /// <summary>
    /// The shipped Configurator.xml (serve.sh copies it into the site's Estro/, the server's SearchEstroDllPath) read
    /// by the DAL the server picks for a context carrying IsConfigurator, as ContextProviderConfigurator leaves it.
    /// Only the XML readers run: the card's table schema and the list's templates come from SQL Server (none here).
    /// </summary>
    public class ConfiguratorXmlTests
    {
        /// <summary>
        /// Four levels up from the test assembly's folder, then into projects/OndaWebServer; this
        /// depends on where the build places the test output.
        /// </summary>
        private static readonly string Shipped = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ConfiguratorXmlTests).Assembly.Location), "../../../../projects/OndaWebServer"));

        /// <summary>
        /// Invokes a non-public instance method by name and rethrows the inner exception, so a
        /// failing DAL call surfaces with its own type and message rather than as a
        /// TargetInvocationException.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void The_configurator_context_reads_its_menu_and_a_card_and_an_action_view_from_the_shipped_Configurator_xml()
        {
            try
            {
                ConfigurationManager.AppSettings.SetOverride("SearchEstroDllPath", Shipped);
                using (var user = new ServerUserContext("SuperUser"))
                {
                    user.Context.SetData("IsConfigurator", true);
                    // CreateAppConfigDAL is private and static and picks the DAL from the current
                    // context, so the IsConfigurator flag must already be set.
                    var dal = typeof(AppConfig).GetMethod("CreateAppConfigDAL", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                    Assert.Equal("ConfiguratorConfigSql", dal.GetType().Name);
                    var configurator = (IAppConfigDAL)dal;

                    var menu = configurator.GetMenuTree("", "SuperUser", true, null);
                    // The configurator menu has exactly ten main folders.
                    Assert.Equal(10, configurator.GetMenuMainFolders().Count);
                    foreach (var item in menu.Where(a => a.Type != ItemType.Folder))
                    {
                        // Every screen names an engine and an entity of the configurator that the server's loader finds.
                        Assert.Equal("Configurator", TypeHelper.GetType(item.EngineQualifiedName).Assembly.GetName().Name);
                        Assert.Equal("Configurator", TypeHelper.GetType(item.EntityQualifiedName).Assembly.GetName().Name);
                    }
                    // An item can be in the tree while hidden: CreateZalnoLio is listed but not
                    // visible.
                    Assert.Contains(menu, a => a.Name == "CreateZalnoLio" && !a.Visible);

                    MenuItemConfig users = configurator.GetMenuItem("users", "SuperUser");
                    Assert.Equal(ItemType.Card, users.Type);
                    Assert.Equal("SecurityArea", users.Parent);
                    // GetViewInfo is non-public, so it goes through Call; its first row carries
                    // the table, key and engine of the users card.
                    DataTable view = (DataTable)Call(dal, "GetViewInfo", "Users");
                    Assert.Equal("Users", view.Rows[0]["TblName"]);
                    Assert.Equal("UserName", view.Rows[0]["PrimaryKey"]);
                    Assert.Equal("Configurator.UsersEngine, Configurator", view.Rows[0]["EngineQualifiedName"]);

                    MenuItemConfig logUser = configurator.GetMenuItem("LogUser", "SuperUser");
                    Assert.Equal(ItemType.ActionView, logUser.Type);
                    Assert.Equal("Configurator.LogUserEngine, Configurator", logUser.EngineQualifiedName);

                    // The ParametriEstro entry must resolve to the ParametriBelveNor type through
                    // the same loader.
                    EDIConfig parametri = configurator.GetEDIConfig("ParametriEstro");
                    Assert.Equal(typeof(ParametriBelveNor), TypeHelper.GetType(parametri.EntityQualifiedName));
                }
            }
            finally
            {
                ConfigurationManager.AppSettings.SetOverride("SearchEstroDllPath", null);
            }
        }
    }
}
