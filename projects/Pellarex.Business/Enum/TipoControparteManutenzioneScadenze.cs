/*
 * Int codes 0 to 3; Nessuno (0) is what an unset value holds.
 */
namespace Pellarex.Enum
{
    public enum TipoControparteManutenzioneScadenze
    {
        Nessuno = 0,

        Clienti = 1,

        Fornitori = 2,

        Tutti = 3,
    }
}
