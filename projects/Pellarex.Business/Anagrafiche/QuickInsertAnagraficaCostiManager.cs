/*
 * Quick-insert modal for a cost record. OK sends the entity to the server, and when no messages
 * come back, the Costo value becomes both the key and the edit value while Descrizione becomes the
 * label. OK is allowed only when the entity is not read-only, and other actions defer to the base.
 */
namespace Pellarex.Anagrafiche
{
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.Enum;

	public class QuickInsertAnagraficaCostiManager : UIManagerBase
	{
		#region Data property

		public QuickInsertAnagraficaCostiEntity Entity => (QuickInsertAnagraficaCostiEntity)this.mEntity;

		protected ModalCommand mServerCommand;
		#endregion

		#region View events

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<ModalCommand>();
		}


		protected override void OnAction(string action)
		{
			base.OnAction(action);
			if (action == UIActions.Command.Ok)
			{
				// A server reply with messages is placed in Result, and the key values are left
				// unset.
				ResultEntity res = this.mServerCommand.ExecuteAction(action, Entity);

				if (res.HasMessages)
					Entity.Result = res;
				else
				{
					Entity.PkValue = Entity.Costo;
					Entity.EditValue = Entity.Costo;
					Entity.LabelValue = Entity.Descrizione;
				}
			}

			Entity.Result = this.Entity;
		}


		protected override bool OnAllowAction(string action)
		{
			if (action == UIActions.Command.Ok)
				return this.Entity.IsReadOnly == false;
			else
				return base.OnAllowAction(action);
		}

		#endregion
	}
}
