/*
 * Holds a thread id together with a flag that says whether WCF is enabled.
 */
namespace Pellarex.EstroAF
{
    internal class ThreadWCFChannel {
        public int ThreadId { get; set; }
        public bool EnableWCF { get; set; }
    }
}
