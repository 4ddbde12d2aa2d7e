/*
 * Container placements are numbered from 1, so the default zero matches no member.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum ContainerPlacementEnum
    {
        Tab = 1,

        FixedBottom = 2,

        Header = 3
    }
}
