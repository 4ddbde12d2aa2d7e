/*
 * Bundles a callback with a flag requesting the all-executed signal and a control-state snapshot,
 * and posts the bundle through a synchronization context, doing nothing when the context is null.
 */
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class DelegateExecutionArguments
    {
        public SendOrPostCallback DelegateAction { get; set; }

        public bool RaiseAllDelegateExecuted { get; set; }

        public List<ControlDescriptorState> State { get; set; }
    }

    public static class SyncContextExt
    {
        public static void SafePost(this SynchronizationContext instance, DelegateExecutionArguments arg)
        {
            if (instance == null)
            {
                return;
            }

            // The bundle itself is passed along as the state, not only its callback.
            ThreadPoolHelper.SafePost(instance, arg.DelegateAction, CancellationToken.None, arg);
        }
    }
}
