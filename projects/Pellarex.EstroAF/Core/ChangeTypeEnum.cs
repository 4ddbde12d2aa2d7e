/*
 * Classifies a change as unset, standard, or one of two custom kinds.
 */
namespace Pellarex.EstroAF.Core
{
    public enum ChangeTypeEnum
    {
        NotSet,
        Standard,
        CustomExisting,
        CustomNotExisting
    }
}
