/*
 * Gives typed access to the base entity, or null on a mismatch.
 */
using Pellarex.EstroAF;


namespace Pellarex.CRM
{
	public partial class DatiIstatManager : UIManagerBase
	{
		public DatiIstatEntity Entity
		{
			get { return mEntity as DatiIstatEntity; }
		}
	}
}
