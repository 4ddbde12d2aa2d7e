/*
 * Base for UI managers: it keeps the message callback subclasses use for prompts and results, and
 * runs work on the thread pool through RunAsync. The caller's current log is captured before the
 * task starts and passed to LogHelper.Init on the worker thread, so logging inside the work goes
 * to that log.
 */
using Pellarex.EstroAF;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OndaSetup.Managers
{
    public abstract class UIManagerBase
    {
        protected readonly ShowUserMessageDelegate mShowUserMessage;

        protected UIManagerBase(ShowUserMessageDelegate showUserMessage)
        {
            mShowUserMessage = showUserMessage;
        }

        protected Task RunAsync(Action action, CancellationToken cancellationToken)
        {
            var logger = LogHelper.GetCurrentLog();
            return Task.Run(() =>
            {
                LogHelper.Init(logger);
                action();
            }, cancellationToken);
        }

        protected Task<T> RunAsync<T>(Func<T> action, CancellationToken cancellationToken)
        {
            var logger = LogHelper.GetCurrentLog();
            return Task.Run(() =>
            {
                LogHelper.Init(logger);
                return action();
            }, cancellationToken);
        }

        /// <summary>
        /// Shows each message in its own OK dialog, in list order.
        /// </summary>
        protected void ShowUserMessages(MessageList messageList)
        {
            foreach (var message in messageList)
            {
                mShowUserMessage(message, UserMessageButton.OK);
            }
        }
    }
}
