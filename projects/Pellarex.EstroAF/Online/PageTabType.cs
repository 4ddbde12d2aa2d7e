/*
 * Three tab kinds numbered 0 to 2; OneToOne is the default.
 */
namespace Pellarex.EstroAF.Online
{
    public enum PageTabType
    {
        OneToOne = 0,
        OneToMany = 1,
        OneToManyWithTemplate = 2
    }
}
