/*
 * Table roles with explicit codes 0 to 3; NotDefined is the default.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public enum TableTypeEnum
    {
        NotDefined = 0,
        Master = 1,
        Slave1N = 2,
        Slave11 = 3
    }
}
