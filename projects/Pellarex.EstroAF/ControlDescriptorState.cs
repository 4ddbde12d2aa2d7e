/*
 * Pairs a control descriptor store with the item currently associated with it.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class ControlDescriptorState
    {
        public IControlDescriptorStore Instance { get; set; }
        public object CurrentItem { get; set; }
    }
}
