/*
 * Card manager for sub cost centres that only creates its server card command on init. Entity uses
 * a direct cast, so a mismatched entity throws rather than giving null.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class SottoCentriDiCostoManager : UIManagerBase
	{
		#region Fields

		protected CardCommand mServerCommand;

		#endregion

		#region Properties

		public SottoCentriDiCostoEntity Entity
		{
			get { return (SottoCentriDiCostoEntity)mEntity; }
		}

		#endregion

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

		}
	}
}
