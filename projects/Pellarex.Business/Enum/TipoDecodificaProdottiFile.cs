/*
 * Int codes 0 to 4; AnagraficaProdotti is 0, so an unset value means it.
 */
namespace Pellarex.Enum
{
    public enum TipoDecodificaProdottiFile
    {
        AnagraficaProdotti = 0,

        ProdottiClienti = 1,

        ProdottiFornitori = 2,

        Tutti = 3,
        Ristampe = 4,
    }
}
