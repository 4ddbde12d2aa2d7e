/*
 * A list item that runs an ICommand when it is clicked and follows the command's CanExecute state
 * with its own IsEnabled. Setting Command goes through OnCommandPropertyChanged to HookUpCommand,
 * which moves the CanExecuteChanged subscription from the old command to the new one and checks
 * CanExecute at once. A left-button press followed by a release on the same item runs the command.
 * RoutedCommand is treated apart from other commands in both the check and the run. OnDispose
 * removes the subscription and clears the command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DoubleViewItemWithCommand : DoubleViewItem, ICommandSource
    {
        /// <summary>
        /// Every change of Command, including a change to null, goes through HookUpCommand.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(DoubleViewItemWithCommand), new PropertyMetadata(null, OnCommandPropertyChanged));
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(DoubleViewItemWithCommand), new PropertyMetadata(null));

        /// <summary>
        /// This is set by a left-button press on this item and cleared on release, so a release
        /// without a press on this item runs nothing.
        /// </summary>
        private bool mClickedOnMe;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void OnCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DoubleViewItemWithCommand)d).HookUpCommand((ICommand)e.OldValue, (ICommand)e.NewValue);
        }

        /// <summary>
        /// CommandParameter is a plain CLR property, so changing it does not check CanExecute again
        /// by itself.
        /// </summary>
        public object CommandParameter { get; set; }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        private void HookUpCommand(ICommand oldCommand, ICommand newCommand)
        {
            // If oldCommand is not null, then we need to remove the handlers.
            if (oldCommand != null)
            {
                RemoveCommand(oldCommand);
            }
            AddCommand(newCommand);
        }

        /// <summary>
        /// Unsubscribing works with a new delegate because delegates built from the same target and
        /// method compare equal.
        /// </summary>
        private void RemoveCommand(ICommand oldCommand)
        {
            EventHandler handler = CanExecuteChanged;
            oldCommand.CanExecuteChanged -= handler;
        }

        private void AddCommand(ICommand newCommand)
        {
            if (newCommand != null)
            {
                EventHandler handler = CanExecuteChanged;
                newCommand.CanExecuteChanged += handler;
                // Running the handler once right after subscribing makes IsEnabled match the new
                // command without waiting for its first event.
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A RoutedCommand is asked with CommandTarget, and any other command is asked with
        /// CommandParameter alone. If Command is null, IsEnabled is left as it is. The item is
        /// redrawn only when the enabled value actually flips, for example true to false, which
        /// drops the opacity to 0.5.
        /// </summary>
        private void CanExecuteChanged(object sender, EventArgs e)
        {
            if (Command != null)
            {
                RoutedCommand command = Command as RoutedCommand;
                var isEnable = IsEnabled;
                // If a RoutedCommand.
                if (command != null)
                {
                    if (command.CanExecute(CommandParameter, CommandTarget))
                    {
                        IsEnabled = true;
                    }
                    else
                    {
                        IsEnabled = false;
                    }
                }
                // If a not RoutedCommand.
                else
                {
                    if (Command.CanExecute(CommandParameter))
                    {
                        IsEnabled = true;
                    }
                    else
                    {
                        IsEnabled = false;
                    }
                }
                if (isEnable != IsEnabled)
                {
                    EnsureVisualState();
                }
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            mClickedOnMe = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (mClickedOnMe)
            {
                mClickedOnMe = false;
                if (Command != null)
                {
                    RoutedCommand command = Command as RoutedCommand;
                    // If a RoutedCommand.
                    if (command != null)
                    {
                        // A routed command runs with this item as its target, not with
                        // CommandTarget.
                        command.Execute(CommandParameter, this);
                    }
                    // If a not RoutedCommand.
                    else
                    {
                        Command.Execute(CommandParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Setting Command to null afterwards also goes through HookUpCommand with the old command,
        /// so the handler is removed a second time. Removing a handler that is no longer subscribed
        /// has no effect.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (Command != null)
            {
                RemoveCommand(Command);
            }
            Command = null;
        }
    }
}
