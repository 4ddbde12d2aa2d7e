using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

using System.Windows.Input;

namespace Pellarex.EstroAF.ControlBehaviours
{
	public class ActionBehaviour : GenericBehaviour
	{
		/// <summary>
		/// The cast holds only while CreateControlCommand returns an ActionCommand.
		/// </summary>
		protected new ActionCommand Command { get { return (ActionCommand)base.Command; } }


		protected override ControlCommandBase CreateControlCommand()
		{
			return new ActionCommand(UICommandInvokerFactory.Create(CommandReceiver));
		}

		/// <summary>
		/// Permette ad un controllo (in xaml) di registarsi su una determinata azione
		/// </summary>
		/// <param name="actionName">nome dell'azione su cui registrarsi</param>
		/// <returns>comando dell'azione da invocare</returns>
		public ICommand RegisterAction(string actionName)
		{
			// The returned ICommand is what the control binds to for invoking the action.
			return Command.RegisterAction(actionName);
		}
	}
}
