/*
 * Int codes 0 to 5; Tutte is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoProfilazione
    {
        Tutte = 0,

        Anagrafiche = 1,

        Ticket = 2,
        ALTERNATIVA = 3,
        Gara = 4,
        Tecnica = 5,
    }
}
