/*
 * Two SQL check modes: Sql is 0 and SqlDetail is implicitly 1.
 */
namespace Configurator
{
    public enum VerifySQLType
    {
        Sql = 0,
        SqlDetail
    }
}
