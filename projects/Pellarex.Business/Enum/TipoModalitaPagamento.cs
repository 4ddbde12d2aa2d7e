/*
 * Int codes 0 to 3; NonIndicato (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoModalitaPagamento
    {
        NonIndicato = 0,

        ImportoNonFrazionato = 1,

        ImportoFrazionato = 2,

        CorrispettivoPeriodico = 3,
    }
}
