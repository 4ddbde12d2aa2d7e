/*
 * Checklist descriptor whose behaviour comes entirely from the enum descriptor base, typed to
 * CheckItem.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del ChecklistControl.
    /// </summary>
    public class ChecklistControlDescriptor : EnumControlDescriptorBase<CheckItem>
    {
        public ChecklistControlDescriptor()
        {
        }
    }
}
