/*
 * Contract between a UI control's behaviour and its host window. Commands flow through
 * CommandReceiver, CanExecuteAction reports whether an action may run, and message display,
 * shortcut matching, focus and container settings are left to the implementer.
 */
using System;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Items;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public interface IUIControlBehaviour : IDisposable
    {
        IUICommandReceiver CommandReceiver { get; set; }
        /// <summary>
        /// Esegue un azione sullla griglia.
        /// </summary>
        void ExecuteAction(string action, object row, Action callback);
        /// <summary>
        /// Verifica se un azione può essere eseguita
        /// </summary>
        bool CanExecuteAction(string action);

        /// <summary>
        /// Key and modifiers arrive as strings, not as key enums.
        /// </summary>
        bool IsWindowShortcut(string keyAsString, string modifiersAsString);

        bool IsWindowActive();

        void ShowMessage(TextItem title, MessageList messages);

        void ShowMessage(Exception ex);

        ContainerSettings GetContainerSettings();

        bool SetFocusOnFirstElement(bool shiftPressed);
    }
}
