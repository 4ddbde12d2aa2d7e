/*
 * Lets the user pick one RigheSAL row and returns its IdRiga as Result. This happens either
 * through Ok, which reads the current row, or by choosing a row in the list, which also closes the
 * window.
 */
namespace Pellarex.Analitica
{
	using Pellarex.EstroAF;

	public class PreventiviSelezioneSALManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public PreventiviSelezioneSALManager()
		{
		}

		public new PreventiviSelezioneSALEntity Entity
		{
			get { return (PreventiviSelezioneSALEntity)this.mEntity; }
		}
		public ListViewControlDescriptor RigheSAL { get; protected set; }
		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ModalCommand>();
			this.RigheSAL.UserSelect = this.RigheCanoni_UserSelect;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "Ok":
					{

						RigaPreventivoSAL riga = this.RigheSAL.CurrentItem as RigaPreventivoSAL;
						if (riga != null)
						{
							this.Entity.Result = riga.IdRiga;
						}
					}
					break;
			}
		}
		private void RigheCanoni_UserSelect(UserSelectArg arg)
		{
			// Closing is requested even when the chosen item is not a RigaPreventivoSAL; in that
			// case Result is left unchanged.
			arg.CloseWindow = true;
			if (arg.CurrentItem != null)
			{
				RigaPreventivoSAL riga = arg.CurrentItem as RigaPreventivoSAL;
				if (riga != null)
				{
					this.Entity.Result = riga.IdRiga;
				}
			}
		}


	}
}
