/*
 * Int codes 0 to 10; Nessuno (0) is the default. VENDITA is spelled in upper case, so a
 * case-sensitive parse of names must match it exactly.
 */
namespace Pellarex.Enum
{
    public enum TipoDichiarazioneIntento
    {
        Nessuno = 0,

        SingolaOperazione = 1,

        Importo = 2,

        Periodica = 3,
        Progressiva = 4,
        LetteraIntento = 5,
        ProceduraSemplificata = 6,
        Importazione = 7,
        Secondaria = 8,
        Principale = 9,
        VENDITA = 10,
    }
}
