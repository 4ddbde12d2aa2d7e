/*
 * Dialog that picks accounts for an allocation model: on Ok, Result becomes the RigheConti rows
 * with Selezionato set, before the base class handles the action.
 */
namespace Pellarex.Analitica
{
	using Pellarex.EstroAF;
	using System.Linq;

	public class ContiModelloDiRipartoManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public new ContiModelloDiRipartoEntity Entity
		{
			get { return this.mEntity as ContiModelloDiRipartoEntity; }
		}

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ModalCommand>();
		}

		protected override void OnAction(string action)
		{
			if (action == "Ok")
			{
				Entity.Result = Entity.RigheConti.Where(a => a.Selezionato).ToList();
			}
			base.OnAction(action);
		}
	}
}
