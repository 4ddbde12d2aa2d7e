/*
 * Three int codes; Aperture is 0, so an unset value means Aperture.
 */
namespace Pellarex.Enum
{
    public enum TipoInterrogazioneScadenzari
    {
        Aperture = 0,

        Estratto = 1,

        Chiusure = 2
    }
}
