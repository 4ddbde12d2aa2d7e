/*
 * Unknown is 0; OneToMany and OneToOne implicitly take 1 and 2.
 */
namespace Pellarex.EstroAF.Online
{
    public enum XafTemplateType
    {
        Unknown = 0,
        OneToMany,
        OneToOne
    }
}
