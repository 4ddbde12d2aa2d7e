/*
 * Behaviour for controls that open modal windows: the lazily built base command is a ModalCommand,
 * and ShowModalWindow passes its arguments to it unchanged.
 */
using System;
using System.Windows;

using Pellarex.EstroAF.Interfaces.Core;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;


namespace Pellarex.EstroAF.ControlBehaviours
{
	public class ModalBehaviour : GenericBehaviour
	{
		/// <summary>
		/// Valid only while CreateControlCommand returns a ModalCommand; changing one without the
		/// other makes the cast here throw.
		/// </summary>
		protected new ModalCommand Command { get { return (ModalCommand)base.Command; } }

		protected override ControlCommandBase CreateControlCommand()
		{
			return new ModalCommand(UICommandInvokerFactory.Create(CommandReceiver));
		}



		public void ShowModalWindow(string itemName, AbstractModalEntity inputEntity, object clientParam, GenericParamEntity serverParam, bool isReadonly, Action<object> resultCallback)
		{
			Command.ShowModal(itemName, inputEntity, clientParam, serverParam, isReadonly, resultCallback);
		}
	}
}
