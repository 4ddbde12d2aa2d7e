/*
 * Internal forwarding delegates with the same shape as the public before-open and browser
 * handlers, a context-menu delegate, and view and search types.
 */
using System;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    internal delegate void ForwardBeforeOpen(Object sender, BeforeOpenArg e);
    internal delegate void ForwardBrowserHandler<T>(Object sender, T e) where T : BrowserBaseArg;
    /// <summary>
    /// The menu is returned through an out parameter, so every handler must assign it, null
    /// included.
    /// </summary>
    internal delegate void ForwardContextMenuHandler(Object sender, out ContextMenu menu);
    public enum ViewType
    {
        BigItems = 0,
        SmallItems = 1
    }
    public delegate void SearchRoutedEventHandler(Object sender, System.Windows.RoutedEventArgs arg);
    




}
