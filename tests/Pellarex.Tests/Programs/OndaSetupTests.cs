/*
 * Runs the OndaSetup program through ProgramRunner with several argument sets and checks its exit
 * codes, the Italian messages on its error and output streams, and its log. Invalid or missing
 * arguments end in -2, and a failed requirement check or a missing install ends in 1. The last
 * test drives SetupManager directly, with its step-change flag already set, to see that navigation
 * leaves the flag and the step as they are.
 */
using OndaSetup.Engines;
using OndaSetup.Entities;
using OndaSetup.Managers;
using Pellarex.EstroAF;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class OndaSetupTests
    {
        [Fact]
        public void OndaSetup_exits_minus_2_with_the_messages_of_invalid_arguments()
        {
            using (var runner = new ProgramRunner())
            {
                // A quiet fresh install with none of the values it needs.
                int code = runner.Run("OndaSetup", null, "/quiet");

                // Both required values are missing, so the error stream carries one message for
                // each.
                Assert.Equal(ProgramRunner.ExitCode(-2), code);
                Assert.Contains("Specificare il nome dell'istanza SQL Server tramite il parametro /sqlServer", runner.Error.Result);
                Assert.Contains("Accettare la licenza tramite il parametro /acceptLicense", runner.Error.Result);
                // The fix notice goes to standard output, not to the error stream, so a missing
                // /installLatestFix is reported without being treated as an error.
                Assert.Contains("Non verrà installata l'ultima fix disponibile", runner.Output.Result);

                // A switch with a value ParseBooleanArg does not know.
                code = runner.Run("OndaSetup", null, "/quiet", "/acceptLicense=maybe");

                Assert.Equal(ProgramRunner.ExitCode(-2), code);
                Assert.Contains("Valore \"maybe\" non valido per un parametro di tipo booleano", runner.Error.Result);
            }
        }

        [Fact]
        public void OndaSetup_quiet_install_runs_the_requirement_checks_and_exits_1_on_the_Windows_version()
        {
            using (var runner = new ProgramRunner())
            {
                // All required values are given here, so setup gets past argument validation and
                // fails at the operating-system check instead.
                int code = runner.Run("OndaSetup", null, "/quiet", "/y", "/sqlServer=127.0.0.1", "/sqlUser=sa", "/sqlPassword=x",
                    "/setupFolder=" + runner.WorkDir + "/Onda", "/licensePath=" + runner.WorkDir + "/license.xml",
                    "/acceptLicense", "/acceptPrivacyPolicy", "/installLatestFix=false", "/sendTelemetryData=n");

                string error = runner.Error.Result;
                Assert.Equal(ProgramRunner.ExitCode(1), code);
                Assert.Contains("Verifica versione .NET Framework...", runner.Output.Result);
                Assert.Contains("Rilevata una versione non compatibile di Windows", error);
                Assert.Contains("La procedura non è stata completata a causa di errori", error);
                // The failure must arrive as the setup's own message, with no exception text in
                // the error stream.
                Assert.DoesNotContain("Exception", error);
                Assert.Contains("Verifica versione sistema operativo", runner.ReadFile("OndaSetup.log"));
            }
        }

        [Fact]
        public void OndaSetup_quiet_uninstall_with_nothing_installed_exits_1_with_the_check_message()
        {
            using (var runner = new ProgramRunner())
            {
                int code = runner.Run("OndaSetup", null, "/quiet", "/y", "/uninstall");

                Assert.Equal(ProgramRunner.ExitCode(1), code);
                Assert.Contains("non risulta installata una versione precedente", runner.Error.Result);
                // With nothing installed, the check must produce its message rather than end in a
                // null dereference.
                Assert.DoesNotContain("NullReferenceException", runner.Error.Result);
            }
        }

        [Fact]
        public void A_Next_or_Back_click_while_a_step_change_is_pending_keeps_that_change_locked()
        {
            // The message callback always answers OK, so no step waits on a user's choice.
            var manager = new SetupManager(new SetupParameters(), new SetupEngine(null), (message, button, exception) => UserMessageResult.OK);
            // A Next still awaiting the checks of the step it leaves holds the lock.
            manager.Entity.StepIsChanging = true;

            // The call is awaited synchronously because the test method is not async.
            manager.GoToNextStep().GetAwaiter().GetResult();
            Assert.True(manager.Entity.StepIsChanging);

            manager.GoToPrevStep().GetAwaiter().GetResult();
            Assert.True(manager.Entity.StepIsChanging);
            // After both clicks the step is still Welcome.
            Assert.Equal(SetupStep.Welcome, manager.Entity.CurrentStep);
        }
    }
}
