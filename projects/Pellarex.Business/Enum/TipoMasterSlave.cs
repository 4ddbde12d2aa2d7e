/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoMasterSlave
    {
        Nessuno = 0,

        Master = 1,

        Slave = 2,
        Both = 3
    }
}
