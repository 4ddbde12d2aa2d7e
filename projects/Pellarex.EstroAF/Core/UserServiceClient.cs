/*
 * Runs the current user's calls: postits, reminders, notifications, feed, UI settings, two-factor
 * setup, version upgrade and login. Most of them use ConfigServiceProxy, while login and
 * GetUserPassowrd use SupportServiceProxy. Most methods share one pattern: a new proxy per call, a
 * per-call handler that falls back to the stored one, and a result wrapper that drops results
 * after Dispose or cancellation. DoVersionUpgradeAsync, LoginAsync and the two-factor methods do
 * not follow it. They pass the exceptionCallback exactly as given, with no fallback, and hand the
 * caller's callback straight to the proxy without the disposal check.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class UserServiceClient : IDisposable
    {
        protected Action<Exception> mExceptionCallback;

        CancellationToken mToken = CancellationToken.None;

        private Boolean mIsDisposed = false;

        /// <summary>
        /// Internal, so instances are created only within this assembly.
        /// </summary>
        internal UserServiceClient(CancellationToken token, Action<Exception> exceptionCallback = null)
        {
            mToken = token;
            mExceptionCallback = exceptionCallback;
        }


        #region Postit

        /// <summary>
        /// Returns the user's postits as a list through the guarded callback.
        /// </summary>
        public void ReadPostitAsync(Action<List<UserPostit>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UserReadPostitAsync((list) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(list);
            });
        }

        public void UpdatePostitAsync(UserPostit postit, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UserUpdatePostitAsync(postit, (r) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }
        #endregion Postit

        #region Reminders And Notifications

        /// <summary>
        /// Despite the missing Async suffix, it is callback-based like the rest.
        /// </summary>
        public void ReadReminder(Action<List<UserReminder>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UserReadReminder((reminders) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(reminders);
            });
        }
        /// <summary>
        /// Returns reminders and notifications together in one entity from a single call.
        /// </summary>
        public void ReadReminderAndNotificationsAsync(Action<ReminderAndNotificationEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.GetUserReminderAndNotificationsAsync((userReminderAndNotification) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(userReminderAndNotification);
            });
        }

        public void UpdateReminderAsync(UserReminder reminder, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            //set user name
            reminder.UserName = UserContext.Current.User;

            signalR.UserUpdateReminderAsync(reminder, (r) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }

        /// <summary>
        /// One server call removes expired reminders and returns the remaining list.
        /// </summary>
        public void DeleteExpiredAndReadReminderAsync(Action<List<UserReminder>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UserDeleteExpiredAndReadReminderAsync((l) => {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(l);
            });

        }

        /// <summary>
        /// The callback gets a list of notifications back, not a ResultEntity.
        /// </summary>
        public void DismissNotification(NotificationUserEntity notification, Action<List<NotificationUserEntity>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.DismissNotificationAsync(notification, (r) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }

        /// <summary>
        /// Takes no notification argument; the callback gets a notification list as in
        /// DismissNotification.
        /// </summary>
        public void DismissAllNotification(Action<List<NotificationUserEntity>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.DismissAllNotificationAsync((r) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }
        #endregion

        #region Feed
        /// <summary>
        /// Returns the user's feed entries through the guarded callback.
        /// </summary>
        public void ReadUserFeedAsync(Action<List<UserFeed>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UserReadFeedAsync((l) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(l);

            });
        }

        /// <summary>
        /// Sends one feed entry and reports through a ResultEntity.
        /// </summary>
        public void UpdateFeedAsync(UserFeed feed, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UserUpdateFeedAsync(feed, (r) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }
        #endregion

        #region UIUserSettings
        /// <summary>
        /// Unlike most methods here, exceptionCallback defaults to null, so callers may omit it and
        /// rely on the stored handler.
        /// </summary>
        public void ReadUIUserSettingsAsync(Action<UIUserSettings> callback, Action<Exception> exceptionCallback = null)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ReadUIUserSettingsAsync((r) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }
        /// <summary>
        /// The callback takes no arguments; it only signals completion after the settings are sent.
        /// </summary>
        public void UpdateUIUserSettingsAsync(UIUserSettings settings, Action callback, Action<Exception> exceptionCallback = null)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.UpdateUIUserSettingsAsync(settings, () =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke();
            });
        }
        #endregion

        public void DoVersionUpgradeAsync(int idTenant, String dbSource, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            // Only the per-call exceptionCallback is used, so a null here leaves the proxy with no
            // handler even if one was stored.
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback);
            signalR.DoVersionUpgradeAsync(idTenant, dbSource, callback);
        }

        public void LoginAsync(Int32 idTenant, string user, string password, string dbSource, DateTime dataApp, Action<UserContext> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.SupportServiceProxy(mToken, exceptionCallback);
            // The fourth proxy argument is always null here. The UserContext is delivered to
            // callback even after Dispose or cancellation, unless the proxy itself checks the
            // token.
            signalR.LoginAsync(idTenant, user, password, null, dbSource, dataApp, callback);
        }

        /// <summary>
        /// Synchronous: it blocks on the proxy and returns its string directly, with no callback or
        /// disposal check.
        /// </summary>
        public string GetUserPassowrd()
        {
            var signalR = new Pellarex.EstroAF.Proxy.SupportServiceProxy(mToken, mExceptionCallback);
            return signalR.GetUserPassword();
        }

        /// <summary>
        /// Affects only the guarded methods; the unguarded ones still deliver their callbacks.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }

        #region TwoStepAuthentication



        /// <summary>
        /// Returns the two-factor setup configuration from the proxy directly to callback.
        /// </summary>
        public void SetupTFAAsync(Action<SetupTFAConfig> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback);
            signalR.SetupTFAAsync(callback);
        }

       

        /// <summary>
        /// Sends the one-time code; the proxy reports success as a bool.
        /// </summary>
        public void EnableTFA(string OTP, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback);
            signalR.EnableTFAAsync(OTP,callback);
        }
        public void DisableTFAAsync(string OTP,Action<bool> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ConfigServiceProxy(mToken, exceptionCallback);
            // Calls the proxy member DisableTFAASync with the one-time code.
            signalR.DisableTFAASync(OTP, callback);
        }
        #endregion
    }
}
