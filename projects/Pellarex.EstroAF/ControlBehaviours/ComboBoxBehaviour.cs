using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Comportamento per la gestione dei controlli ComboBox.
	/// </summary>
	public class ComboBoxBehaviour : GenericBehaviour
	{
		/// <summary>
		/// Comando specifico della gestione di un controllo Combobox.
		/// </summary>
		protected new ComboBoxCommand Command
		{
			get { return (ComboBoxCommand)base.Command; }
		}

		protected override ControlCommandBase CreateControlCommand()
		{
			// ComboBoxCommand adds no members, so only the ControlCommandBase operations are
			// available through it.
			return new ComboBoxCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
		}
	}
}
