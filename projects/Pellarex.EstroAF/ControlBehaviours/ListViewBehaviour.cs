/*
 * Behaviour for a list view control that lets the control close its hosting window through a
 * ListViewCommand.
 */
using System.Windows;

using Pellarex.EstroAF.Interfaces.Core;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
	public class ListViewBehaviour : ListBehaviourBase
	{
		/// <summary>
		/// The cast holds only while CreateControlCommand returns a ListViewCommand, built lazily
		/// on first use, so CommandReceiver must be set before then.
		/// </summary>
		protected new ListViewCommand Command { get{ return (ListViewCommand)base.Command; } } 
		
		protected override ControlCommandBase CreateControlCommand()
		{
			return new ListViewCommand(UICommandInvokerFactory.Create(CommandReceiver));
		}		

		public void CloseContainer()
		{
			Command.CloseWindow();
		}

	}
}
