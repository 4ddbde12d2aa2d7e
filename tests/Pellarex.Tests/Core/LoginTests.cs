/*
 * Covers two steps of the login. The first is ContextProviderServer's licence check, invoked by
 * reflection on a provider that ContextProviderFactory builds from overridden app settings. The
 * second is ExtensionConfig's group check against the GroupList kept in the user context. The
 * licence test points both DLL search paths at an empty temp folder and expects NotFound, then
 * writes an unsigned licence there and expects a refusal. It then checks that neither refusal left
 * a licence or module string in the context. Settings, the thread principal and the folder are
 * restored in finally.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Provider;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>
    /// The login's licence step. ContextProviderServer.Create checks the user against the configuration database
    /// (none here) before it reaches the licence, so the test runs the step Create runs next, VerifyLicense, on the
    /// provider the login's own factory builds from its configured type name. The group list the login leaves in the
    /// context is what ExtensionConfig checks a menu item's groups against.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// Calls the private instance VerifyLicense and rethrows the inner exception, so
        /// Assert.Throws sees the licence exception instead of TargetInvocationException. The
        /// rethrow resets that exception's stack trace, which no assertion reads.
        /// </summary>
        private static void VerifyLicense(AbstractContextProvider provider, IUserContext context)
        {
            try
            {
                typeof(ContextProviderServer).GetMethod("VerifyLicense", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(provider, new object[] { context });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void The_login_refuses_a_missing_or_unsigned_licence_before_it_fills_the_context()
        {
            // Saved so that finally can restore whatever principal the test leaves on the thread.
            var previous = Thread.CurrentPrincipal;
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pellarex-licence-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The factory builds the provider from this assembly-qualified name. The test
                // relies on the licence being searched for in the folder set below: once
                // license.xml is written there, the second call fails with a different outcome.
                ConfigurationManager.AppSettings.SetOverride("ContextProviderAssembly", typeof(ContextProviderServer).AssemblyQualifiedName);
                ConfigurationManager.AppSettings.SetOverride("SearchEstroDllPath", dir);
                ConfigurationManager.AppSettings.SetOverride("SearchAppDllPath", dir);
                AbstractContextProvider provider = ContextProviderFactory.Create();

                using (var user = new ServerUserContext("mario"))
                {
                    // No license.xml exists in the folder yet.
                    var missing = Assert.Throws<InvalidLicenseException>(() => VerifyLicense(provider, user.Context));
                    Assert.Equal(InvalidLicenseType.NotFound, missing.Reson);

                    // Edizione 0 and module SCHPROCESSI at position 89, with no signature.
                    File.WriteAllText(Path.Combine(dir, "license.xml"),
                        "<SoftwareRegistration><Prodotto>Pellarex</Prodotto><Edizione>0</Edizione><ValidityDate Start=\"01/01/2020\" End=\"31/12/2099\" /><Modules><Module Codice=\"SCHPROCESSI\" Pos=\"89\" /></Modules></SoftwareRegistration>");
                    // Record.Exception captures whatever is thrown. Both a typed licence exception
                    // and a plain exception with the generic licence-error message are accepted.
                    Exception unsigned = Record.Exception(() => VerifyLicense(provider, user.Context));
                    Assert.NotNull(unsigned);
                    Assert.True(unsigned is InvalidLicenseException || unsigned.Message == "Errore di licenza", unsigned.ToString());

                    // Both refusals came before the context was filled: it holds no License object
                    // and no ModuleInfo entry.
                    Assert.Null(((IUserContext)user.Context).License);
                    Assert.False(user.Context.ExistData("ModuleInfo"));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so later tests see no overrides. The folder
                // and the written licence are deleted last.
                ConfigurationManager.AppSettings.SetOverride("ContextProviderAssembly", null);
                ConfigurationManager.AppSettings.SetOverride("SearchEstroDllPath", null);
                ConfigurationManager.AppSettings.SetOverride("SearchAppDllPath", null);
                Thread.CurrentPrincipal = previous;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void A_menu_item_for_some_groups_is_open_only_to_a_user_the_login_put_in_one_of_them()
        {
            // ExtensionConfig is looked up by name in UserContext's assembly and built through its
            // non-public constructor, which the true argument allows.
            Type config = typeof(UserContext).Assembly.GetType("Pellarex.EstroAF.Core.ExtensionConfig");
            object extensions = Activator.CreateInstance(config, true);
            MethodInfo check = config.GetMethod("CheckGroupsSecurity", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var user = new ServerUserContext("mario"))
            {
                // GroupList is one semicolon-joined string, here "ADMIN;SALESMGR".
                user.Context.SetData("GroupList", string.Join(";", new[] { "ADMIN", "SALESMGR" }));

                // Lowercase admin matches ADMIN, so case is ignored. SALES is refused although
                // SALESMGR contains it, so a group must match whole, not as a substring.
                Assert.True((bool)check.Invoke(extensions, new object[] { "<Groups><G>admin</G></Groups>" }));
                Assert.False((bool)check.Invoke(extensions, new object[] { "<Groups><G>SALES</G></Groups>" }));
            }
        }
    }
}
