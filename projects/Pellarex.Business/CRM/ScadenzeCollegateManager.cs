/*
 * Shows the ScadenzeCollegate list view. After loading, it hides the Provvisoria column unless the
 * document family is Carta, and it sets the Valuta format from the document currency in CambioEDI.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	public class ScadenzeCollegateManager : UIManagerBase
	{
		#region Costruttoro
		public ScadenzeCollegateManager() : base()
		{

		}
		#endregion

		#region Properties
		public ScadenzeCollegateEntity Entity => (ScadenzeCollegateEntity)mEntity;

		public ListViewControlDescriptor ScadenzeCollegate { get; set; }

		protected ModalCommand mServerCommand;
		#endregion

		#region Eventi
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			ImpostaVisibilitaColonne();
			ImpostaSimboloDivisa();
		}
		#endregion

		#region Metodi
		private void ImpostaVisibilitaColonne()
		{
			// Only Carta keeps the Provvisoria column visible; every other family hides it.
			if (Entity.TipoFamiglia != TipoFamigliaDocumento.Carta)
			{
				ScadenzeCollegate.HiddenColumns.Add("Provvisoria");
			}
		}

		private void ImpostaSimboloDivisa()
		{
			// The Valuta entry is replaced on each load, so the list view always shows the current
			// document's currency format.
			this.FormatInfoList["Valuta"] = Entity.CambioEDI.ValutaDocumento.FormatInfoValuta;
		}
		#endregion
	}
}
