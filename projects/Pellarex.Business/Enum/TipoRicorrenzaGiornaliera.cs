/*
 * Three int codes; NumeroGiorni is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoRicorrenzaGiornaliera
    {
        NumeroGiorni = 0,

        GiorniLavorativi = 1,
        ogni_giorno = 2
    }
}
