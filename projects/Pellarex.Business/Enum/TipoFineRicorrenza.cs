/*
 * Three int codes; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoFineRicorrenza
    {
        Nessuna = 0,

        NumeroRicorrenze = 1,

        Giorno = 2
    }
}
