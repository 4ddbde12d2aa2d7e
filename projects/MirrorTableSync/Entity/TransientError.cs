/*
 * Per-pair record of the repeat count and text of the first transient failure.
 */
namespace MirrorTableSync.Entity
{
	public class TransientError
	{
		public int Count { get; set; }

		public string Exception { get; set; }
	}
}
