/*
 * Gives typed access to the base entity; the direct cast throws on a type mismatch.
 */
using Pellarex.EstroAF;
using Pellarex.CRM;

namespace Pellarex.CRM
{
	public partial class CalendarioAttivitaManager : UIManagerBase
	{
		public CalendarioAttivitaEntity Entity
		{
			get { return (CalendarioAttivitaEntity)mEntity; }
		}
	}
}
