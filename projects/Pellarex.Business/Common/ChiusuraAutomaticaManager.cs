/*
 * Supports a modal form for automatic-closing parameters. After loading, it sets the Valuta
 * display format from the document currency of the exchange data, if that data is present, and Ok
 * returns the entity itself as the form result.
 */
#region using


using Pellarex.Enum;

using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
	#region ChiusuraAutomaticaManager
	public class ChiusuraAutomaticaManager : UIManagerBase
	{
		#region Fields
		protected ModalCommand mServerCommand;
		#endregion

		#region Properties
		public ChiusuraAutomaticaEntity Entity
		{
			get { return mEntity as ChiusuraAutomaticaEntity; }
		}
		#endregion
		#region ChiusuraAutomaticaManager
		public ChiusuraAutomaticaManager()
		{
		}
		#endregion
		#region OnInit
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}
		#endregion
		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Without CambioEDI, the Valuta entry in FormatInfoList keeps whatever value it
			// already had.
			if (Entity.ParametriChiusuraAutomatica.CambioEDI != null)
				FormatInfoList["Valuta"] = Entity.ParametriChiusuraAutomatica.CambioEDI.ValutaDocumento.FormatInfoValuta;
		}
		#endregion OnDataLoaded

		#region OnAction
		protected override void OnAction(string action)
		{
			// Only Ok sets a result; any other action leaves Result as it was.
			switch (action)
			{
				case "Ok":
					Entity.Result = Entity;
					break;
			}
		}
		#endregion // OnAction
	}
	#endregion // ChiusuraAutomaticaManager
}
