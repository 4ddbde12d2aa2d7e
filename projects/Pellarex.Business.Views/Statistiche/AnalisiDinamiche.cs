using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Data-view window of the item AnalisiDinamiche. It hosts AnalisiDinamiche_Pivot, which read its ClientCommand and
    /// Entity and register here the handlers of its actions and UI commands.
    /// </summary>
    public class AnalisiDinamiche : WindowDataViewBase
    {
        /// <summary>
        /// The manager's ClientCommand, received with the "SetClientCommand" command after each load.
        /// </summary>
        public ClientCommand ClientCommand { get; private set; }

        public AnalisiDinamicheEntity Entity
        {
            get { return GetEntity<AnalisiDinamicheEntity>(); }
        }

        /// <summary>
        /// Called with the action name after each action (Refresh ...).
        /// </summary>
        public Action<string> OnActionDelegate { get; set; }

        /// <summary>
        /// Called with the key of each UI command the manager sends.
        /// </summary>
        public Action<string> OnUICommandExecuteDelegate { get; set; }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            OnActionDelegate?.Invoke(action);
        }

        protected override object OnUICommandExecute(IUICommand command)
        {
            // The manager passes its own ClientCommand as the first parameter.
            if (command.Key == "SetClientCommand" && command.Params != null && command.Params.Length > 0)
            {
                ClientCommand = command.Params[0] as ClientCommand;
            }

            OnUICommandExecuteDelegate?.Invoke(command.Key);

            switch (command.Key)
            {
                case "SetClientCommand":
                case "ChangeChart":
                case "ShowFieldList":
                case "HideFieldList":
                case "ShowFilterEditor":
                    command.Processed = true;
                    return null;
            }

            return base.OnUICommandExecute(command);
        }
    }
}
