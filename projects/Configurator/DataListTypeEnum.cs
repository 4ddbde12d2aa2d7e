/*
 * Kinds of data list with implicit values 0 to 3; Standard is the default.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public enum DataListTypeEnum
    {
        Standard,
        Custom,
        CustomNew,
        Nessuna
    }
}
