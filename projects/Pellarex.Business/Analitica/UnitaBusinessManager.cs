/*
 * Card manager for business units that only creates its server card command on init. Entity uses a
 * direct cast, so a mismatched entity throws instead of giving null.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class UnitaBusinessManager : UIManagerBase
	{
		#region Fields

		protected CardCommand mServerCommand;

		#endregion

		#region Properties

		public UnitaBusinessEntity Entity
		{
			get { return (UnitaBusinessEntity)mEntity; }
		}

		#endregion

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

		}

	}
}
