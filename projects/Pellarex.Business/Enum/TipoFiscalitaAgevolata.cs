/*
 * Three int codes; NonPartecipa is 0, so an unset value means NonPartecipa.
 */
namespace Pellarex.Enum
{
    public enum TipoFiscalitaAgevolata
    {
        NonPartecipa = 0,

        Beni = 1,

        Servizi = 2
    }
}
