/*
 * Gives typed access to the base entity, or null on a mismatch.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	public partial class PipelineManager : UIManagerBase
	{
		public PipelineEntity Entity
		{
			get { return mEntity as PipelineEntity; }
		}
	}
}
