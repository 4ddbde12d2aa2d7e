/*
 * Quick-insert modal for a processing item, with the base unit of measure lookup bound to the
 * "UnitaMisura" view. OK sends the entity to the server, and when no messages come back, Codice
 * becomes both the key and the edit value while Descrizione becomes the label. OK is allowed only
 * on a writable entity.
 */
namespace Pellarex.Anagrafiche
{
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.Enum;

	public class QuickInsertAnagraficaLavorazioniManager : UIManagerBase
	{
		#region View elements
		public TextControlDescriptor Prodotto { get; set; }
		public ComboControlDescriptor TipoRiga { get; set; }
		public CodeControlDescriptor CodUnMisBase { get; set; }
		#endregion

		#region Data property

		public QuickInsertAnagraficaLavorazioniEntity Entity => (QuickInsertAnagraficaLavorazioniEntity)this.mEntity;

		protected ModalCommand mServerCommand;
		#endregion

		#region View events

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<ModalCommand>();
			this.CodUnMisBase.ViewName = "UnitaMisura";
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			if (action == UIActions.Command.Ok)
			{
				// Messages from the server go into Result, and the pick values are then not
				// filled.
				ResultEntity res = this.mServerCommand.ExecuteAction(action, Entity);

				if (res.HasMessages)
					Entity.Result = res;
				else
				{
					Entity.PkValue = Entity.Codice;
					Entity.EditValue = Entity.Codice;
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
