/*
 * Gives a control typed calls to the command receiver it lives under. Instances come only from
 * Create, which builds a UICommandInvoker from the receiver through UICommandInvokerFactory. Each
 * method builds a UICommand with a fixed string key and an object array of arguments and runs it
 * through that one invoker. Methods that expect an answer cast the invoker's return value to their
 * declared type. Most methods do not wait for the work. Instead they pass Action callbacks inside
 * Params, so any follow-up step belongs in the callback.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF
{
    internal class NavigatorCommand
    {
        /// <summary>
        /// The single invoker that every method sends through, fixed at construction.
        /// </summary>
        private readonly UICommandInvoker mCommandInvoker;

        /// <summary>
        /// Private, so callers must go through Create and cannot supply an invoker built some other
        /// way.
        /// </summary>
        private NavigatorCommand(UICommandInvoker commandInvoker)
        {
            this.mCommandInvoker = commandInvoker;
        }

        public static NavigatorCommand Create(IUICommandReceiver navigator)
        {
            return new NavigatorCommand(UICommandInvokerFactory.Create(navigator));
        }

        public ContainerSettings GetContainerSettings()
        {
            // Explicit cast: if the invoker returns an object of another type, this throws
            // InvalidCastException.
            return (ContainerSettings)mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlGetContainerSettings",
                Params = null
            });
        }

        public void ShowException(Exception ex)
        {
            // The exception is the only element of Params.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "ShowUserMessage1",
                Params = new object[] { ex }
            });
        }

        public void RefreshMyMenu()
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_RefreshMyMenu",
                Params = null
            });
        }

        public ClientCommand CreateClientCommand()
        {
            // Same cast rule as GetContainerSettings: the returned object must be a ClientCommand.
            return (ClientCommand)mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_CreateClientCommand",
                Params = null
            });
        }

        public List<UserReminder> GetReminders()
        {
            // The cast needs the returned object to actually be a List<UserReminder>; an array or
            // another collection of reminders would throw.
            return (List<UserReminder>)mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_GetReminders",
                Params = null
            });
        }

        public List<NotificationUserEntity> GetNotifications()
        {
            // Same as GetReminders: the result must be a List<NotificationUserEntity>.
            return (List<NotificationUserEntity>)mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_GetNotifications",
                Params = null
            });
        }

        public void ShowReminder(UserReminder reminder, Action callback)
        {
            // The reminder comes first and the callback second. UserReminderExpiredUC passes null
            // as the callback here.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_ShowReminder",
                Params = new object[] { reminder, callback }
            });
        }

        public void ShowNotification(NotificationUserEntity notification, Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_ShowNotification",
                Params = new object[] { notification, callback }
            });
        }

        public void StopRemindersAndNotificationsTimer()
        {
            // The key text is not the method name: the string
            // Nvg_StopReadRemindersAndNotificationsTimer is what gets sent.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_StopReadRemindersAndNotificationsTimer",
                Params = null
            });
        }

        public void ForceReadRemindersAndNotifications(Action callback)
        {
            // Callers chain their final UI step inside this callback, after an update or dismiss
            // callback has fired.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_ForceReadRemindersAndNotifications",
                Params = new object[] { callback }
            });
        }

        public void DismissReminder(UserReminder reminder, Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_DismissReminder",
                Params = new object[] { reminder, callback }
            });
        }

        public void DismissAllReminders(Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_DismissAllReminders",
                Params = new object[] { callback }
            });
        }

        public void DismissNotification(NotificationUserEntity notification, Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_DismissNotification",
                Params = new object[] { notification, callback }
            });
        }

        public void NewReminder(DateTime date, Action<UserReminder> callback)
        {
            // The date is boxed into Params with a callback that takes the resulting UserReminder.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_NewReminder",
                Params = new object[] { date, callback }
            });
        }

        public void UpdateReminder(UserReminder reminder, Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_UpdateReminder",
                Params = new object[] { reminder, callback }
            });
        }

        public void ExecuteLogin(Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_ExecuteLogin",
                Params = new object[] { callback }
            });
        }

        public void UpdateUISettings(UIUserSettings settings, Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_UpdateUISettings",
                Params = new object[] { settings, callback }
            });
        }

        public void ToggleTFA(bool newValue, Action<bool> setNewValue, Action exceptionCallback)
        {
            // Three values in this order: the requested flag, a setter for the resulting flag, and
            // a callback used on exception.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_ToggleTFA",
                Params = new object[] { newValue, setNewValue, exceptionCallback }
            });
        }

        public void SendMail(
            string itemName,
            AbstractBindableEntity entity,
            Action<Action<string>> getFilePath,
            Func<UserControls.SendBaseMailDialogParameters> baseMailComposition,
            Action<EMailEntity> mailComposition,
            Action callback)
        {
            // All six arguments go into Params in parameter order. getFilePath is itself handed a
            // callback that takes the file path string.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "Nvg_SendMail",
                Params = new object[] { itemName, entity, getFilePath, baseMailComposition, mailComposition, callback }
            });
        }
    }
}
