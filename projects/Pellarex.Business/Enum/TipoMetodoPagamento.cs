/*
 * Int codes 0 to 4; NonIndicato (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoMetodoPagamento
    {
        NonIndicato = 0,

        TRF = 1,

        CHK = 2,

        TRA = 3,
        Recapito = 4
    }
}
