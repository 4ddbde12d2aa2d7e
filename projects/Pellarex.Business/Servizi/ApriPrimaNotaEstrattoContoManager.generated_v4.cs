/*
 * Handles a modal list of prima nota rows. After the base action runs, the CMSApriPrimaNota action
 * opens the PrimeNoteContabili card for the selected row's IdPrimaNota.
 */
using Pellarex.EstroAF;					
namespace Pellarex.Servizi
{
    public class ApriPrimaNotaEstrattoContoManager : UIManagerBase
    {
		protected ModalCommand mServerCommand;

		public ApriPrimaNotaEstrattoContoEntity Entity => (ApriPrimaNotaEstrattoContoEntity)mEntity;

		public ListViewControlDescriptor RighePrimaNota { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<ModalCommand>();

		}

		protected override void OnAction(string action)
		{

			base.OnAction(action);

			if (action == "CMSApriPrimaNota")
			{

				// The cast assumes the current item is a RigaPrimaNota. Any other type raises an
				// InvalidCastException.
				RigaPrimaNota currentDetail = (RigaPrimaNota)this.RighePrimaNota.CurrentItem;

				this.ClientCommand.ShowCard("PrimeNoteContabili", currentDetail.IdPrimaNota);

			}

		}

	}
}
