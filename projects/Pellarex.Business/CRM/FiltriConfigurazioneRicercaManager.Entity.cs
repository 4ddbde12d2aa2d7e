/*
 * Gives typed access to the base entity, returning null on a mismatch.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	public partial class FiltriConfigurazioneRicercaManager : UIManagerBase
	{
		public FiltriConfigurazioneRicercaEntity Entity
		{
			get { return mEntity as FiltriConfigurazioneRicercaEntity; }
		}
	}
}
