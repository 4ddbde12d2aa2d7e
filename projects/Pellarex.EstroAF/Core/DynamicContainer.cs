/*
 * Placement options and an accessor interface for dynamic containers.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DynamicContainerPlacement
    {
        /// <summary>
        /// Zero, hence the default value.
        /// </summary>
        None = 0,
        Tab = 1,
        FixedBottom = 2,
        Header = 3,
        SideLeft = 4,
        SideRight = 5,
    }

    public interface IAccordionControlDescriptorController
    {
        EnumDyamicContainerCollection Items { get; }
    }
}
