/*
 * Minimal card manager: OnInit runs the base initialisation and then creates the card command, and
 * Entity exposes mEntity, or null when it holds another entity type.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	public class CodiciMotivazioniAnomalieManager : UIManagerBase
	{
		/// <summary>
		/// Server Command di default
		/// </summary>
		private CardCommand mServerCommand;

		/// <summary>
		/// Entità Manager
		/// </summary>
		public CodiciMotivazioniAnomalieEntity Entity
		{
			get { return mEntity as CodiciMotivazioniAnomalieEntity; }
		}

		public CodiciMotivazioniAnomalieManager() : base()
		{

		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
		}
	}
}
