/*
 * Card manager for sub-orders that only creates its server card command on init. Entity uses a
 * direct cast, so a mismatched entity throws instead of giving null.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class SottocommesseManager : UIManagerBase
	{
		#region Fields

		protected CardCommand mServerCommand;

		#endregion

		#region Properties

		public SottocommesseEntity Entity
		{
			get { return (SottocommesseEntity)mEntity; }
		}

		#endregion

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();
		}
	}
}
