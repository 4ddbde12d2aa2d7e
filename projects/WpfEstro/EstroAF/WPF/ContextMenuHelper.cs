/*
 * Builds WPF context menus from either ContextItem collections or ScriptAction lists, and tears
 * them down again. Each item with an identifier becomes a RoutedUICommand. A CommandBinding wires
 * that command to the caller's executed and can-execute handlers. The collected identifiers are
 * then declared to the IDeclareAction behaviour. ContextItem menus keep all their bindings on the
 * root menu, while nested ScriptAction items keep theirs on the parent submenu item.
 * DisposeContextMenu walks the built tree, detaching the same handlers and clearing commands,
 * bindings and items.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ContextMenu = Pellarex.EstroAF.WPF.Core.ContextMenu;
using MenuItem = Pellarex.EstroAF.WPF.Core.MenuItem;

namespace Pellarex.EstroAF.WPF
{
    public class ContextMenuHelper
    {
        /// <summary>
        /// Appends the collection to an existing menu, or builds a new one through Create when none
        /// is given. The actions are declared to the behaviour before any item is built, and an
        /// empty collection leaves the menu unchanged.
        /// </summary>
        internal static ContextMenu AppenContextMenuItems(ContextMenu ctxMenu,EnumCollection<ContextItem> collection,
            IDeclareAction behaviour, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            if (ctxMenu == null)
            {
                return Create(collection,behaviour,commandExecuted, commandCanExecute);
            }
            if (collection.Count() > 0)
            {
                var list= GetCtxActions(collection);
                behaviour.DeclareActions(list);
                // A separator is inserted only when the menu already has items and its last item
                // is not exactly a Separator. Appended groups are therefore divided once, and an
                // empty menu never starts with a divider.
                if (ctxMenu.Items.Count > 0 && ctxMenu.Items[ctxMenu.Items.Count - 1].GetType() != typeof(Separator))
                {
                    ctxMenu.Items.Add(new Separator());
                }
                collection.ToList().ForEach((a) =>
                {
                    ctxMenu.Items.Add(CreateFrom(a, ctxMenu.CommandBindings, commandExecuted, commandCanExecute));
                });
            }
            return ctxMenu;
        }
        /// <summary>
        /// Returns null for an empty collection and also when the built menu ends up with no items,
        /// so callers must handle a missing menu.
        /// </summary>
        internal static ContextMenu Create(EnumCollection<ContextItem> collection, IDeclareAction behaviour, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            ContextMenu menu = null;
            if (collection.Count() > 0)
            {
                var list = GetCtxActions(collection);
                behaviour.DeclareActions(list);
                menu = new ContextMenu();
                collection.ToList().ForEach((a) =>
                {
                    menu.Items.Add(CreateFrom(a, menu.CommandBindings, commandExecuted, commandCanExecute));
                });
                if (menu.HasItems)
                {
                    return menu;
                }

            }
            return null;
        }

        private static object CreateFrom(ContextItem item, CommandBindingCollection commandBindings,
           ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            switch (item.ItemType)
            {
                // The enum's default value is handled like Action, so an item whose type was never
                // set still becomes a menu entry.
                case default(MenuItemType):
                case MenuItemType.Action:
                    MenuItem menuItem = new MenuItem();
                    menuItem.DataContext = item;
                    // Only items with an Id get a command, and the Id serves as both the element
                    // Name and the command name. Items without an Id still show their sub items.
                    if (!string.IsNullOrEmpty(item.Id))
                    {
                        menuItem.Name = item.Id;
                        RoutedUICommand cmd = new RoutedUICommand(item.Text, item.Id, typeof(ContextItem));
                        // A Key adds a keyboard gesture to the command, built from Key and
                        // Modifiers.
                        if (!string.IsNullOrEmpty(item.Key))
                        {
                            cmd.InputGestures.Add(WpfUtility.GetKeyGesture(item.Key, item.Modifiers));
                        }
                        menuItem.Command = cmd;
                        commandBindings.Add(new CommandBinding(cmd, commandExecuted, commandCanExecute));
                    }
                    item.SubItems.ForEach((a) =>
                    {
                        menuItem.Items.Add(CreateFrom(a, commandBindings, commandExecuted, commandCanExecute));
                    });
                    return menuItem;
                case MenuItemType.Separator:
                    return new Separator();
            }
            // Any other item type yields null.
            return null;
        }
        public static void Append(ContextMenu menu, List<ScriptAction> actions, IDeclareAction behaviour, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            var list = AppendCore(menu, actions, menu.CommandBindings, commandExecuted, commandCanExecute);
            behaviour.DeclareActions(list);
        }

        /// <summary>
        /// Builds menu items recursively and returns every action name it bound, nested ones
        /// included. Example: Copy, a separator, and a submenu with an empty Action holding Paste
        /// give two commands and the list Copy, Paste.
        /// </summary>
        private static List<string> AppendCore(ItemsControl menu, List<ScriptAction> actions,
            CommandBindingCollection commandBindings, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            List<string> list = new List<string>();
            foreach (var a in actions)
            {
                // Only an action whose Action and Description are both "-" becomes a separator.
                if (a.Action == "-" && a.Description == "-")
                {
                    menu.Items.Add(new Separator());
                }
                else
                {
                    MenuItem menuItem = new MenuItem() { Header = a.Description };
                    // An empty Action marks a submenu header. Its children bind into the header
                    // item's own CommandBindings. With no children it stays a plain header with no
                    // command.
                    if (string.IsNullOrEmpty(a.Action))
                    {
                        if (a.ChildrenAction.Count > 0)
                        {
                            list.AddRange(AppendCore(menuItem, a.ChildrenAction, menuItem.CommandBindings, commandExecuted, commandCanExecute));
                        }
                    }
                    else
                    {
                        RoutedUICommand cmd = new RoutedUICommand(a.Description, a.Action, typeof(ContextItem));
                        menuItem.Command = cmd;
                        commandBindings.Add(new CommandBinding(cmd, commandExecuted, commandCanExecute));
                        list.Add(a.Action);
                    }
                    menu.Items.Add(menuItem);
                }
            }
            return list;
        }

        /// <summary>
        /// Detaches the handlers from the whole item tree first, then disposes the menu itself if
        /// it implements IDisposable. Pass the same handler instances used when building, because
        /// removing a different delegate has no effect.
        /// </summary>
        public static void DisposeContextMenu(System.Windows.Controls.ContextMenu contentMenu, ExecutedRoutedEventHandler commandExecuted,
            CanExecuteRoutedEventHandler commandCanExecute)
        {
            DisposeContextMenu(contentMenu.Items, commandExecuted, commandCanExecute);
            if (contentMenu is IDisposable d)
            {
                d.Dispose();
            }
        }
        private static void DisposeContextMenu(ItemCollection menuItemCollection, ExecutedRoutedEventHandler commandExecuted,
            CanExecuteRoutedEventHandler commandCanExecute)
        {
            // Recursion happens before Clear so nested items are detached while still reachable.
            // Items that are not MenuItem, such as separators, are simply removed by Clear.
            foreach (var a in menuItemCollection)
            {
                if (a is System.Windows.Controls.MenuItem menuItem)
                {
                    if (menuItem.CommandBindings.Count > 0)
                    {
                        foreach (CommandBinding binding2 in menuItem.CommandBindings)
                        {
                            binding2.CanExecute -= commandCanExecute;
                            binding2.Executed -= commandExecuted;
                        }
                    }
                    if (menuItem.Command != null)
                    {
                        menuItem.Command = null;
                    }
                    if (menuItem.HasItems)
                    {
                        DisposeContextMenu(menuItem.Items, commandExecuted, commandCanExecute);
                    }
                    BindingOperations.ClearAllBindings(menuItem);
                    if (menuItem is IDisposable d)
                    {
                        d.Dispose();
                    }
                }
            }
            menuItemCollection.Clear();
        }
        /// <summary>
        /// Collects Ids of all items that are not Separator, recursing into their sub items.
        /// </summary>
        private static List<string> GetCtxActions(IEnumerable<ContextItem> list)
        {
            List<string> actions = new List<string>();
            foreach (ContextItem item in list)
            {
                // Separators contribute nothing. Every other item adds its Id, even an empty one,
                // followed by its sub items' Ids in depth-first order.
                if (item.ItemType != MenuItemType.Separator)
                {
                    actions.Add(item.Id);
                    if (item.SubItems.Count > 0)
                    {
                        actions.AddRange(GetCtxActions(item.SubItems));
                    }
                }
            }
            return actions;
        }
    }
}
