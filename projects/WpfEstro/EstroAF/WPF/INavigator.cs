/*
 * Contract for the main navigator: it is shown over a parent window with a manager, displays text
 * messages, exceptions and notifications, and can shut down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public interface INavigator
    {
        void Show(Window parent, UINavigatorManager navigatorManager);

        void ShowMessage(TextItem text, Action callbac = null);

        void ShowMessage(Exception ex);

        void Shutdown();

        void ShowNotification(TextItem title, MessageItem message);
    }
}
