/*
 * Adds a settable placement value to the core container base type.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class Container : ContainerBase
    {
        public ContainerPlacementEnum Placement { get; set; }
    }
}
