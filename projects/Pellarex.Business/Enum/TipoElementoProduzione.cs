/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoElementoProduzione
    {
        Nessuno = 0,

        ProdottoFinito = 1,

        Materiale = 2,
        Fase = 3,
        TC = 4,
    }
}
