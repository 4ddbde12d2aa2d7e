/*
 * Kinds of SQL object, coded 0 to 4, with None as the default.
 */
namespace Configurator
{
    public enum SQLStandardType
    {
        None = 0,
        Function = 1,
        StoredProcedure = 2,
        TableValueFunction = 3,
        View = 4
    }
}
