// Stand-in for ToastNotifications.Notifier (ToastNotifications, not served by any package registry):
// shows toasts in borderless windows stacked from a corner, closed by the lifetime supervisor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Position;

namespace ToastNotifications
{
    public class Notifier : IDisposable
    {
        private readonly NotifierConfiguration mConfiguration;
        private readonly Dispatcher mDispatcher;
        private readonly List<KeyValuePair<INotification, Window>> mShown = new List<KeyValuePair<INotification, Window>>();
        private INotificationsLifetimeSupervisor mLifetimeSupervisor;

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            mConfiguration = new NotifierConfiguration();
            configureAction?.Invoke(mConfiguration);
            mDispatcher = mConfiguration.Dispatcher ?? Dispatcher.CurrentDispatcher;
            mLifetimeSupervisor = mConfiguration.LifetimeSupervisor
                ?? new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(5), MaximumNotificationCount.UnlimitedNotifications());
            mLifetimeSupervisor.UseDispatcher(mDispatcher);
            mLifetimeSupervisor.ShowNotificationRequested += OnShowNotificationRequested;
            mLifetimeSupervisor.CloseNotificationRequested += OnCloseNotificationRequested;
        }

        /// <summary>
        /// Makes the toast on the notifier's dispatcher and hands it to the lifetime supervisor.
        /// </summary>
        public void Notify<TNotification>(Func<TNotification> createNotification) where TNotification : INotification
        {
            mDispatcher.Invoke(() =>
            {
                if (mLifetimeSupervisor == null)
                    return;
                mLifetimeSupervisor.PushNotification(createNotification());
            });
        }

        public void ClearMessages(IClearStrategy clearStrategy)
        {
            mDispatcher.Invoke(() => mLifetimeSupervisor?.ClearMessages(clearStrategy));
        }

        private void OnShowNotificationRequested(INotification notification)
        {
            notification.Bind(n => mLifetimeSupervisor?.CloseNotification(n));
            // Each toast gets a borderless window of its own here, stacked by Reposition, whereas
            // ToastNotifications itself shows all toasts together in one shared notifications
            // window.
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = mConfiguration.DisplayOptions.TopMost,
                Width = mConfiguration.DisplayOptions.Width,
                SizeToContent = SizeToContent.Height,
                Content = notification.DisplayPart,
            };
            window.SizeChanged += (s, e) => Reposition();
            mShown.Add(new KeyValuePair<INotification, Window>(notification, window));
            window.Show();
            Reposition();
        }

        private void OnCloseNotificationRequested(INotification notification)
        {
            var entry = mShown.FirstOrDefault(a => a.Key == notification);
            if (entry.Value == null)
                return;
            mShown.Remove(entry);
            entry.Value.Content = null;
            entry.Value.Close();
            Reposition();
        }

        /// <summary>
        /// The oldest toast sits in the corner and each newer one next to it, away from the corner.
        /// </summary>
        private void Reposition()
        {
            var positionProvider = mConfiguration.PositionProvider;
            if (positionProvider == null)
                return;
            bool fromBottom = positionProvider.Corner == Corner.BottomLeft || positionProvider.Corner == Corner.BottomRight;
            double shift = 0;
            foreach (var entry in mShown)
            {
                var window = entry.Value;
                var position = positionProvider.GetPosition(window.ActualWidth, window.ActualHeight);
                window.Left = position.X;
                window.Top = fromBottom ? position.Y - shift : position.Y + shift;
                shift += window.ActualHeight;
            }
        }

        public void Dispose()
        {
            if (!mDispatcher.CheckAccess())
            {
                mDispatcher.Invoke(Dispose);
                return;
            }
            if (mLifetimeSupervisor == null)
                return;
            mLifetimeSupervisor.ShowNotificationRequested -= OnShowNotificationRequested;
            mLifetimeSupervisor.CloseNotificationRequested -= OnCloseNotificationRequested;
            mLifetimeSupervisor.Dispose();
            mLifetimeSupervisor = null;
            foreach (var entry in mShown)
            {
                entry.Value.Content = null;
                entry.Value.Close();
            }
            mShown.Clear();
        }
    }
}
