/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoDeposito
    {
        Nessuno = 0,

        Interno = 1,

        ContoTerzi = 2,

        PressoTerzi = 3,
        Terzista = 4,
        Fisico = 5,
    }
}
