/*
 * Opens a modal and, once its data loads, sets the Valuta number format from the document currency
 * held in the entity's CambioEDI.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	public class RighePNCollegateManager : UIManagerBase
	{

		#region Costruttoro
		public RighePNCollegateManager() : base()
		{

		}
		#endregion

		#region Properties
		public RighePNCollegateEntity Entity => (RighePNCollegateEntity)mEntity;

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

			ImpostaSimboloDivisa();
		}
		#endregion

		#region Metodi
		private void ImpostaSimboloDivisa()
		{
			// This overwrites any Valuta format set before, on every load.
			this.FormatInfoList["Valuta"] = Entity.CambioEDI.ValutaDocumento.FormatInfoValuta;
		}
		#endregion
	}
}
