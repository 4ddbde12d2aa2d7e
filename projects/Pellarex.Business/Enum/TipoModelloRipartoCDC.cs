/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoModelloRipartoCDC
    {
        Nessuno = 0,

        ArticoloServizio = 1,

        PianoDeiConti = 2,

        Proprieta = 3,

        TestaDocumento = 4
    }
}
