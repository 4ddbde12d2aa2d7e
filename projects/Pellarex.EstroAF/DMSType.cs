/*
 * Storage kind: none, application database, external database or cloud.
 */
namespace Pellarex.EstroAF
{
    public enum DMSType
    {
        None = 0,
        ApplicationDB = 1,
        ExternalDB = 2,
        Cloud = 3
    }
}
