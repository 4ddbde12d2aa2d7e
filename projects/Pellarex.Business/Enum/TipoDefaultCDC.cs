/*
 * Int codes 0 to 4; NessunDefault (0) is what an unset value holds.
 */
namespace Pellarex.Enum
{
    public enum TipoDefaultCDC
    {
        NessunDefault = 0,

        AnagraficaArticolo = 1,

        TestaDocumento = 2,

        PianoDeiConti = 3,
        ProdottiImpegnista = 4
    }
}
