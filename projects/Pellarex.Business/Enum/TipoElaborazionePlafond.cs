/*
 * Int codes 0 to 9 with no gaps; NonIndicato is 0 and so the value of an unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoElaborazionePlafond
    {
        NonIndicato = 0,

        Mensile = 1,

        Annuale = 2,
        Analitica = 3,
        Liquidati = 4,
        TotaleUsato = 5,
        UsoPlafond = 6,
        Effettivo = 7,
        Provvisorio = 8,
        RegistroDefinitivo = 9
    }
}
