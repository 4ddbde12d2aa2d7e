/*
 * Runs the setup from the command line, with no window. The arguments become SetupParameters,
 * which are checked before a file log is opened. The SetupManager is then driven by calling
 * GoToNextStep in a loop until it reaches Ending, is cancelled or stops moving, and each of these
 * outcomes maps to an exit code. Questions the manager asks come back through ShowUserMessage and
 * Ask, which read Y/N from the console or answer yes at once when mYesToAllQuestions is set, so
 * that field must be set before the first question. Sub-step texts are printed as the entity
 * raises PropertyChanged.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using OndaSetup.Engines;
using OndaSetup.Entities;
using OndaSetup.Helpers;
using OndaSetup.Managers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OndaSetup
{
    /// <summary>
    /// Avvio della setup da console: legge i parametri, li valida ed esegue gli step del SetupManager
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Risponde si a tutte le domande (modalità quiet o parametro /y)
        /// </summary>
        private static bool mYesToAllQuestions;

        public static int Main(string[] args)
        {
            try
            {
                SetupParameters setupPars;
                MessageList messageList = new MessageList();

                try
                {
                    // A non-numeric port makes int.Parse throw FormatException and lands here. A
                    // port too large for int throws OverflowException, which this filter lets
                    // through to the outer catch and UnhandledException.
                    setupPars = ParseArgs(args);
                }
                catch (Exception ex) when (ex is NotSupportedException || ex is FormatException)
                {
                    ConsoleHelper.Error(ex.Message);
                    return (int)ExitCodes.InvalidArguments;
                }

                // Quiet runs have nobody to ask, so they answer yes to every question.
                mYesToAllQuestions = setupPars.QuietMode || setupPars.YesToAllQuestions;

                // Any messages the check adds are printed whether or not it passes, so warnings
                // also show on a valid run.
                bool isValid = setupPars.CheckIsValid(messageList);
                foreach (MessageItem message in messageList)
                {
                    WriteMessage(message);
                }
                if (!isValid)
                {
                    ConsoleHelper.WaitForExitKey(mYesToAllQuestions);
                    return (int)ExitCodes.InvalidArguments;
                }

                // RunAsync hands the log of this thread to the threads that run the checks.
                ILogHelper logger = new FileLogHelper(setupPars.LogFilePath, true);
                LogHelper.Init(logger);
                logger.Write("Avvio OndaSetup", LogLevel.SectionTitle);
                logger.Write($"Args:\t{string.Join(" ", args)}");

                SetupManager manager = new SetupManager(setupPars, new SetupEngine(logger), ShowUserMessage);
                SetupEntity entity = manager.Entity;

                // SetupManager sets an empty description for sub-steps it has no text for, and
                // those are not printed.
                entity.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(SetupEntity.SubStepDescription) && !string.IsNullOrWhiteSpace(entity.SubStepDescription))
                        ConsoleHelper.Info(entity.SubStepDescription);
                };
                // Setting e.Cancel keeps the process alive after Ctrl+C, so the manager can ask
                // for confirmation. With mYesToAllQuestions set, Ask answers yes at once and the
                // token is tripped without waiting for input. Cancel's task is already complete
                // when it returns.
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    manager.Cancel();
                };

                ConsoleHelper.Info(entity.WelcomeText);

                ExitCodes exitCode;
                while (true)
                {
                    // Saved before the move so the Stuck test below can tell whether GoToNextStep
                    // advanced.
                    int stepIndex = entity.CurrentStepIndex;
                    // Main is synchronous, so it blocks on the task. Each pass leaves one step,
                    // starting from Welcome, and any exception the step throws is rethrown here.
                    manager.GoToNextStep().GetAwaiter().GetResult();

                    // Tested first: a failure jumps straight to Ending, and it must be reported as
                    // Failure, not as Stuck or Cancelled.
                    if (entity.CurrentStep == SetupStep.Ending)
                    {
                        // Only an explicit true counts as success. The false set by Fail, or any
                        // other value, gives Failure.
                        exitCode = entity.SetupSucceeded == true ? ExitCodes.Success : ExitCodes.Failure;
                        if (exitCode == ExitCodes.Success) ConsoleHelper.Info(entity.EndingText);
                        else ConsoleHelper.Error(entity.EndingText);
                        break;
                    }
                    // Once cancelled, CanGoToNextStep refuses every move and the index stays put.
                    // Testing this before the Stuck check keeps a cancel from being reported as
                    // Stuck.
                    if (manager.CancellationToken.IsCancellationRequested)
                    {
                        exitCode = ExitCodes.Cancelled;
                        ConsoleHelper.Warning("Setup annullato");
                        break;
                    }
                    // The step did not move: a window would wait for the user to change its values.
                    if (entity.CurrentStepIndex == stepIndex)
                    {
                        // Reached when required values are missing, for example no /sqlServer
                        // leaves CanGoToNextStep false on SqlServerInfo. It is also reached when a
                        // check returns only a warning, which HasErrors treats as blocking.
                        exitCode = ExitCodes.Stuck;
                        ConsoleHelper.Error($"Impossibile proseguire oltre lo step \"{entity.Steps[stepIndex].Description}\"");
                        break;
                    }
                }

                logger.Write("Esito: " + exitCode, LogLevel.Info);
                ConsoleHelper.WaitForExitKey(mYesToAllQuestions);
                return (int)exitCode;
            }
            catch (Exception ex)
            {
                LogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                ConsoleHelper.Error(ExceptionHelper.ToString(ex));
                return (int)ExitCodes.UnhandledException;
            }
        }

        /// <summary>
        /// Legge gli argomenti nella forma /nome oppure /nome=valore (nomi senza distinzione tra maiuscole e minuscole)
        /// </summary>
        private static SetupParameters ParseArgs(string[] args)
        {
            // A switch given without a value is kept as an empty string, which ParseBooleanArg reads as true.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Arguments not starting with '/' are ignored. A repeated name keeps its last value,
            // because the dictionary entry is overwritten.
            foreach (string arg in args.Where(a => a.StartsWith("/")))
            {
                // Only the first '=' splits, so "/logFile=a=b.log" gives the name "logFile" and
                // the value "a=b.log".
                int separator = arg.IndexOf('=');
                if (separator < 0) values[arg.Substring(1)] = string.Empty;
                else values[arg.Substring(1, separator - 1)] = arg.Substring(separator + 1);
            }

            // Absent names give null, which the defaults below rely on.
            string Value(string name) => values.TryGetValue(name, out string value) ? value : null;
            bool Switch(string name) => ConsoleHelper.ParseBooleanArg(Value(name), string.Empty);

            // Upgrade stays null when /upgrade is absent, keeping "not given" apart from false.
            // The ports default to 80 and 443.
            return new SetupParameters()
            {
                RawArgs = args,
                QuietMode = Switch("quiet"),
                Restart = Switch("restart"),
                Upgrade = Value("upgrade") == null ? (bool?)null : Switch("upgrade"),
                Uninstall = Switch("uninstall"),
                SetupFolder = Value("setupFolder"),
                LicensePath = Value("licensePath"),
                SqlServerServerName = Value("sqlServer"),
                SqlServerUserID = Value("sqlUser"),
                SqlServerCryptedPassword = Value("sqlPassword"),
                LogFilePath = Value("logFile") ?? "OndaSetup.log",
                InstallLatestFix = Switch("installLatestFix"),
                SendTelemetryData = Switch("sendTelemetryData"),
                AcceptLicense = Switch("acceptLicense"),
                AcceptPrivacyPolicy = Switch("acceptPrivacyPolicy"),
                YesToAllQuestions = Switch("y"),
                // IIS's default site is the one bound on port 80.
                HttpPort = int.Parse(Value("httpPort") ?? "80"),
                HttpsPort = int.Parse(Value("httpsPort") ?? "443")
            };
        }

        private static void WriteMessage(MessageItem message)
        {
            switch (message.Type)
            {
                case MessageType.Error:
                    ConsoleHelper.Error(message.Text);
                    break;
                case MessageType.Warning:
                    ConsoleHelper.Warning(message.Text);
                    break;
                // Info and any other message type print as info.
                default:
                    ConsoleHelper.Info(message.Text);
                    break;
            }
        }

        /// <summary>
        /// Mostra sulla console i messaggi del SetupManager e ne raccoglie la risposta
        /// </summary>
        private static UserMessageResult ShowUserMessage(MessageItem message, UserMessageButton button, Exception exception = null)
        {
            WriteMessage(message);
            if (exception != null)
                ConsoleHelper.Error(exception.Message);

            // OK messages return at once without reading input. OKCancel and YesNo wait for an
            // answer, and any other button value is handled like YesNo.
            switch (button)
            {
                case UserMessageButton.OK:
                    return UserMessageResult.OK;
                case UserMessageButton.OKCancel:
                    return Ask() ? UserMessageResult.OK : UserMessageResult.Cancel;
                default:
                    return Ask() ? UserMessageResult.Yes : UserMessageResult.No;
            }
        }

        /// <summary>
        /// Domanda sì/no sulla console. Senza più input (console chiusa) la risposta è no.
        /// </summary>
        private static bool Ask()
        {
            // The automatic answer is echoed so the console shows what was chosen for each
            // question.
            if (mYesToAllQuestions)
            {
                ConsoleHelper.Info("[Y/N] Y");
                return true;
            }

            // The loop repeats only on NotSupportedException. Any other exception from reading or
            // parsing leaves Ask.
            while (true)
            {
                Console.Write("[Y/N] ");
                try
                {
                    // Null answers no; an empty or unknown answer is asked again.
                    return ConsoleHelper.ParseBooleanArg(Console.ReadLine(), null);
                }
                catch (NotSupportedException)
                {
                }
            }
        }
    }
}
