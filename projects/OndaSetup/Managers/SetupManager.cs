/*
 * Drives the setup wizard through one SetupEntity that it shares with the engine. It picks an
 * install or uninstall step list and moves through that list by index. Next first runs, on a
 * worker thread, the checks or the install tied to the page being left, then shows their messages.
 * It then advances, stays on the page, or jumps to the last step on failure, and afterwards loads
 * the data the new page needs. Navigation and cancel flags are recomputed after every entity
 * property change, a compare-exchange keeps step changes from overlapping, and a confirmed cancel
 * blocks any further navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using OndaSetup.Engines;
using OndaSetup.Entities;
using OndaSetup.Helpers;
using OndaSetup.Properties;

namespace OndaSetup.Managers
{
    public class SetupManager : UIManagerBase
    {
        /// <summary>
        /// The same entity instance is handed to the engine, so the engine works on the state this
        /// manager reads. Uninstall selects both the three-step list and the uninstall welcome
        /// text. EnsureFlags runs last so the first flags match the Welcome step.
        /// </summary>
        public SetupManager(SetupParameters setupPars, SetupEngine setupEngine,
            ShowUserMessageDelegate showUserMessage) : base(showUserMessage)
        {
            Entity = new SetupEntity()
            {
                Steps = setupPars.Uninstall ? GetUninstallSteps() : GetInstallSteps(),
                WelcomeText = setupPars.Uninstall ? Resources.UninstallWelcomeText : Resources.InstallWelcomeText,
                CurrentStep = SetupStep.Welcome,

                SetupFolder = setupPars.SetupFolder,
                LicensePath = setupPars.LicensePath,
                SqlServerServerName = setupPars.SqlServerServerName,
                SqlServerUserID = setupPars.SqlServerUserID,
                SqlServerCryptedPassword = setupPars.SqlServerCryptedPassword,
                LogFilePath = setupPars.LogFilePath,
                InstallLatestFix = setupPars.InstallLatestFix,
                SendTelemetryData = setupPars.SendTelemetryData,

                AcceptLicense = setupPars.AcceptLicense,
                AcceptPrivacyPolicy = setupPars.AcceptPrivacyPolicy,

                Upgrade = setupPars.Upgrade,
                Uninstall = setupPars.Uninstall,

                YesToAllQuestions = setupPars.YesToAllQuestions,

                HttpPort = setupPars.HttpPort,
                HttpsPort = setupPars.HttpsPort,

                StartConfigurator = true
            };
            Entity.PropertyChanged += Entity_PropertyChanged;

            mSetupEngine = setupEngine;
            mSetupEngine.Entity = Entity;

            mSetupEngine.SubStepChanged += SetupEngine_SubStepChanged;

            EnsureFlags();
        }

        #region Members

        public SetupEntity Entity { get; private set; }

        private readonly SetupEngine mSetupEngine;

        private readonly CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();

        public CancellationToken CancellationToken => mCancellationTokenSource.Token;

        /// <summary>
        /// List order is the navigation order, and positions double as step indices. Welcome must
        /// be first and Ending last: back moves never go below Welcome, and Fail jumps to the last
        /// index to reach the ending page.
        /// </summary>
        private static List<StepEntity<SetupStep>> GetInstallSteps()
        {
            return new List<StepEntity<SetupStep>>
            {
                new StepEntity<SetupStep> { Step = SetupStep.Welcome, Description = "Benvenuto" },
                new StepEntity<SetupStep> { Step = SetupStep.Requirements, Description = "Requisiti" },
                new StepEntity<SetupStep> { Step = SetupStep.SqlServerInfo, Description = "Connessione SQL Server" },
                new StepEntity<SetupStep> { Step = SetupStep.InstallInfo, Description = "Impostazioni" },
                new StepEntity<SetupStep> { Step = SetupStep.License, Description = "Licenza" },
                new StepEntity<SetupStep> { Step = SetupStep.Confirmation, Description = "Riepilogo" },
                new StepEntity<SetupStep> { Step = SetupStep.Execution, Description = "Installazione" },
                new StepEntity<SetupStep> { Step = SetupStep.Ending, Description = "Conclusione" },
            };
        }

        /// <summary>
        /// There are no data-entry pages here: Next from Welcome runs CheckUninstall, and Next from
        /// Execution runs the uninstall.
        /// </summary>
        private static List<StepEntity<SetupStep>> GetUninstallSteps()
        {
            return new List<StepEntity<SetupStep>>
            {
                new StepEntity<SetupStep> { Step = SetupStep.Welcome, Description = "Benvenuto" },
                new StepEntity<SetupStep> { Step = SetupStep.Execution, Description = "Disinstallazione" },
                new StepEntity<SetupStep> { Step = SetupStep.Ending, Description = "Conclusione" },
            };
        }

        /// <summary>
        /// Turns engine progress into the text shown for the current sub-step. For
        /// InstallRequirements with details "setup.exe" the text is "Installazione prerequisiti:
        /// setup.exe...", and with blank details it is "Installazione prerequisiti...". An unlisted
        /// sub-step gives an empty string, and nothing is appended to it.
        /// </summary>
        private void SetupEngine_SubStepChanged(object sender, SubStepChangedEventArgs args)
        {
            string detailsText, separator;
            if (string.IsNullOrWhiteSpace(args.Details))
            {
                detailsText = string.Empty;
                separator = "...";
            }
            else
            {
                detailsText = args.Details + "...";
                separator = ": ";
            }

            string subStepDescription;

            switch (args.SubStep)
            {
                case SetupSubStep.CheckWindowsVersion:
                    subStepDescription = "Verifica versione Windows";
                    break;
                case SetupSubStep.CheckNetFrameworkVersion:
                    subStepDescription = "Verifica versione .NET Framework";
                    break;
                case SetupSubStep.CheckSetupFolder:
                    subStepDescription = "Verifica percorso installazione";
                    break;
                case SetupSubStep.CheckLicensePath:
                    subStepDescription = "Verifica file licenza";
                    break;
                case SetupSubStep.CheckUpgrade:
                // Both checks share one label.
                case SetupSubStep.CheckUninstall:
                    subStepDescription = "Verifica installazione Onda";
                    break;
                case SetupSubStep.CheckSqlServerConnection:
                    subStepDescription = "Verifica connessione SQL Server";
                    break;
                case SetupSubStep.ReadLicense:
                    subStepDescription = "Apertura licenza";
                    break;
                case SetupSubStep.ReadRequirements:
                    subStepDescription = "Lettura prerequisiti";
                    break;
                case SetupSubStep.InstallRequirements:
                    subStepDescription = "Installazione prerequisiti";
                    break;
                case SetupSubStep.Execution:
                    // Uninstall takes precedence; otherwise Upgrade chooses between the update
                    // wording and the install wording.
                    subStepDescription = Entity.Uninstall ? "Disinstallazione prodotto" :
                        (Entity.Upgrade == true ? "Aggiornamento prodotto" : "Installazione prodotto");
                    break;
                default:
                    subStepDescription = string.Empty;
                    break;
            }

            if (!string.IsNullOrWhiteSpace(subStepDescription))
            {
                subStepDescription = subStepDescription + separator + detailsText;
            }

            Entity.SubStepDescription = subStepDescription;
        }

        /// <summary>
        /// Asks for confirmation when the user turns off the latest fix or telemetry. Answering No
        /// sets the value back to true, so if the change is raised again the value is true and no
        /// second prompt appears.
        /// </summary>
        private void Entity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(Entity.InstallLatestFix):
                    if (!Entity.InstallLatestFix)
                    {
                        var r = mShowUserMessage(new MessageItem($"{Resources.InstallLatestFixWarning}. Confermi la scelta?",
                            -1, MessageType.Warning), UserMessageButton.YesNo);
                        if (r == UserMessageResult.No) Entity.InstallLatestFix = true;
                    }
                    break;
                case nameof(Entity.SendTelemetryData):
                    if (!Entity.SendTelemetryData)
                    {
                        var r = mShowUserMessage(new MessageItem($"{Resources.SendTelemetryDataWarning}. Confermi la scelta?",
                            -1, MessageType.Warning), UserMessageButton.YesNo);
                        if (r == UserMessageResult.No) Entity.SendTelemetryData = true;
                    }
                    break;
            }

            // Flag properties are skipped so that the writes inside EnsureFlags do not start
            // another recompute from here.
            if (!mFlagPropertyNames.Contains(args.PropertyName)) EnsureFlags();
        }

        public Task GoToPrevStep()
        {
            // Both checks stay outside the try, so a call that returns here does not clear the
            // lock that another change in progress holds.
            if (!CanGoToPrevStep()) return Task.CompletedTask;
            // Only the caller that flips StepIsChangingRef from 0 to 1 goes on; a concurrent
            // caller returns at once.
            if (Interlocked.CompareExchange(ref Entity.StepIsChangingRef, 1, 0) != 0) return Task.CompletedTask;

            try
            {
                // Single throws if CurrentStep is missing from the list or appears twice.
                // CanGoToPrevStep refuses Welcome, which sits at index 0, so the previous index is
                // never negative.
                var currentStepIndex = Entity.Steps.IndexOf(Entity.Steps.Single(s => s.Step == Entity.CurrentStep));
                var nextStepIndex = currentStepIndex - 1;
                Entity.CurrentStep = Entity.Steps[nextStepIndex].Step;
                Entity.CurrentStepIndex = nextStepIndex;

                return Task.CompletedTask;
            }
            finally
            {
                Entity.StepIsChanging = false;
            }
        }

        /// <summary>
        /// The leaving-page work runs before CurrentStep changes and the entering-page work runs
        /// after, so each hook sees its own step. The lock is held across both awaits, so repeated
        /// Next calls during long checks or the install return without effect.
        /// </summary>
        public async Task GoToNextStep()
        {
            if (!CanGoToNextStep()) return;
            if (Interlocked.CompareExchange(ref Entity.StepIsChangingRef, 1, 0) != 0) return;

            try
            {
                var currentStepIndex = Entity.Steps.IndexOf(Entity.Steps.Single(s => s.Step == Entity.CurrentStep));

                // Returns the following index, the current index (stay on the page) or the last
                // index (failure).
                var nextStepIndex = await OnBeforeNextStep();

                Entity.CurrentStep = Entity.Steps[nextStepIndex].Step;
                Entity.CurrentStepIndex = nextStepIndex;

                await OnAfterNextStep();
            }
            finally
            {
                Entity.StepIsChanging = false;
            }
        }

        /// <summary>
        /// Only an OK answer cancels the token. That token is passed to every RunAsync call, and
        /// once it is cancelled all three Can checks return false.
        /// </summary>
        public Task Cancel()
        {
            if (!CanCancel()) return Task.CompletedTask;

            var r = mShowUserMessage(new MessageItem($"L'installazione verrà interrotta. Si vuole confermare?",
                -1, MessageType.Warning), UserMessageButton.OKCancel);
            if (r == UserMessageResult.OK) mCancellationTokenSource.Cancel();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called from the constructor and after each non-flag property change.
        /// </summary>
        private void EnsureFlags()
        {
            Entity.CanGoToPrevStep = CanGoToPrevStep();
            Entity.CanGoToNextStep = CanGoToNextStep();
            Entity.CanCancel = CanCancel();
        }

        private static readonly HashSet<string> mFlagPropertyNames = new HashSet<string>
        {
            "CanGoToPrevStep", "CanGoToNextStep", "CanCancel"
        };

        private bool CanGoToPrevStep()
        {
            if (mCancellationTokenSource.IsCancellationRequested || Entity.StepIsChanging) return false;

            // In the uninstall list every page falls in these cases, so back is never offered
            // there.
            switch (Entity.CurrentStep)
            {
                case SetupStep.Welcome:
                case SetupStep.Execution:
                case SetupStep.Ending:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Blocks Next until the page's required fields are filled; for example, on SqlServerInfo a
        /// server name with a blank user ID keeps Next disabled. Welcome, Requirements,
        /// Confirmation and Execution fall to the default and allow it.
        /// </summary>
        private bool CanGoToNextStep()
        {
            if (mCancellationTokenSource.IsCancellationRequested || Entity.StepIsChanging) return false;

            switch (Entity.CurrentStep)
            {
                case SetupStep.SqlServerInfo:
                    return !string.IsNullOrWhiteSpace(Entity.SqlServerServerName) && !string.IsNullOrWhiteSpace(Entity.SqlServerUserID);
                case SetupStep.InstallInfo:
                    return !string.IsNullOrWhiteSpace(Entity.SetupFolder) && !string.IsNullOrWhiteSpace(Entity.LicensePath);
                case SetupStep.License:
                    return Entity.AcceptLicense && Entity.AcceptPrivacyPolicy;
                case SetupStep.Ending:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Unlike the navigation checks, this ignores StepIsChanging, so cancel stays available
        /// while a step change is running.
        /// </summary>
        private bool CanCancel()
        {
            if (mCancellationTokenSource.IsCancellationRequested) return false;
            if (Entity.CurrentStep == SetupStep.Ending) return false;
            return true;
        }

        /// <summary>
        /// The default target is the following index. On SqlServerInfo or InstallInfo, an error
        /// result keeps the current index, but any Error-type message then calls Fail. So a result
        /// with only warnings leaves the user on the page after the messages are shown, while an
        /// Error ends the wizard.
        /// </summary>
        private async Task<int> OnBeforeNextStep()
        {
            var nextStepIndex = Entity.CurrentStepIndex + 1;
            ResultEntity result;

            // Fail is a local function so it can rewrite nextStepIndex; it points at the last
            // step, which is Ending in both lists, and sets the failure state and text.
            void Fail()
            {
                Entity.SetupSucceeded = false;
                Entity.EndingText = OndaSetup.Properties.Resources.FailureEndingText;
                nextStepIndex = Entity.Steps.Count - 1;
            }

            switch (Entity.CurrentStep)
            {
                case SetupStep.Welcome:
                    result = await this.RunAsync(() =>
                    {
                        var r = new ResultEntity();
                        if (Entity.Uninstall)
                        {
                            MergeResults(r, mSetupEngine.CheckUninstall());
                        }
                        else
                        {
                            MergeResults(r, mSetupEngine.CheckWindowsVersion());
                            MergeResults(r, mSetupEngine.CheckNetFrameworkVersion());
                            MergeResults(r, mSetupEngine.CheckUpgrade());
                        }
                        return r;
                    }, CancellationToken);
                    // Read after the checks have run, so any value the engine set is used.
                    // Answering No ends the wizard through Fail. With nothing installed there is
                    // nothing to confirm: CheckUninstall's error ends the wizard.
                    if (Entity.Upgrade == true)
                    {
                        var r = mShowUserMessage(new MessageItem($"Il setup ha individuato la presenza della versione {Entity.PreviousSetup.Version} " +
                                                                 $"di Onda Vision. Procedere con l'aggiornamento?", -1,
                            MessageType.Info),
                            UserMessageButton.YesNo);
                        if (r == UserMessageResult.No) Fail();
                    }
                    else if (Entity.Uninstall && Entity.PreviousSetup != null)
                    {
                        var r = mShowUserMessage(new MessageItem($"Il setup ha individuato la presenza della versione {Entity.PreviousSetup.Version} " +
                                                                 $"di Onda Vision. Procedere con la disinstallazione?", -1,
                            MessageType.Info),
                            UserMessageButton.YesNo);
                        if (r == UserMessageResult.No) Fail();
                    }
                    break;
                case SetupStep.SqlServerInfo:
                    result = await this.RunAsync(() =>
                    {
                        return mSetupEngine.CheckSqlServerConnection();
                    }, CancellationToken);
                    // Here HasErrors treats warnings as errors, so a single Warning is enough to
                    // keep the user on this page.
                    if (HasErrors(result)) nextStepIndex = Entity.CurrentStepIndex;
                    break;
                case SetupStep.InstallInfo:
                    result = await this.RunAsync(() =>
                    {
                        var r = new ResultEntity();
                        MergeResults(r, mSetupEngine.CheckSetupFolder());
                        MergeResults(r, mSetupEngine.CheckLicensePath());
                        return r;
                    }, CancellationToken);
                    if (HasErrors(result)) nextStepIndex = Entity.CurrentStepIndex;
                    break;
                // Any Error from the install or uninstall sends the wizard to Ending through Fail.
                // Without one, the following index is Ending anyway, because it comes after
                // Execution in both lists.
                case SetupStep.Execution:
                    result = await this.RunAsync(() =>
                    {
                        return Entity.Uninstall ? mSetupEngine.Uninstall() : mSetupEngine.Install();
                    }, CancellationToken);
                    break;
                default:
                    // Requirements, License and Confirmation have no checks, so an empty result
                    // just advances.
                    result = new ResultEntity();
                    break;
            }

            if (result.HasMessages)
            {
                // When the data holds an engine exception, only the last Error message is shown,
                // together with the exception, instead of the whole list. Last throws if the
                // exception comes without any Error message.
                if (result.HasData && result.Data.Contains("EngineException"))
                {
                    var ex = (Exception)result.Data["EngineException"];
                    mShowUserMessage(result.MessageList.Last(m => m.Type == MessageType.Error), UserMessageButton.OK, ex);
                }
                else ShowUserMessages(result.MessageList);

                // This runs after the per-page choices, so an Error overrides a stay-on-page
                // index.
                if (result.MessageList.Any(m => m.Type == MessageType.Error)) Fail();
            }

            return nextStepIndex;
        }

        /// <summary>
        /// Runs after CurrentStep has changed and loads, on a worker thread, the data the page just
        /// entered shows; other pages need nothing.
        /// </summary>
        private async Task OnAfterNextStep()
        {
            switch (Entity.CurrentStep)
            {
                case SetupStep.Requirements:
                    Entity.Requirements = await this.RunAsync(() => mSetupEngine.ReadRequirements(), CancellationToken);
                    break;
                case SetupStep.License:
                    Entity.License = await this.RunAsync(() => mSetupEngine.ReadLicense(), CancellationToken);
                    break;
            }
        }

        /// <summary>
        /// Messages are appended in order. A data key present in both results takes the source's value.
        /// </summary>
        private ResultEntity MergeResults(ResultEntity target, ResultEntity source)
        {
            if (source.HasMessages) target.MessageList.AddRange(source.MessageList);
            if (source.HasData)
            {
                foreach (var item in source.Data.Cast<System.Collections.Generic.KeyValuePair<string, object>>()) target.Data[item.Key] = item.Value;
            }
            return target;
        }

        /// <summary>
        /// Any message that is not Info counts, so both warnings and errors return true; a result
        /// without messages returns false.
        /// </summary>
        internal static bool HasErrors(ResultEntity r)
        {
            if (r.HasMessages) return r.MessageList.Any(m => m.Type != MessageType.Info);
            return false;
        }
        #endregion
    }
}
