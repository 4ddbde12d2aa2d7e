/*
 * Int codes 0 to 4; the first three match the names and numbers of TipoFornitore.
 */
namespace Pellarex.Enum
{
    public enum TipoFornitoreAcquisto
    {
        Nessuno = 0,

        Preferenziale = 1,

        Ultimo = 2,

        MinorPrezzo = 3,
        TuttiIFonitori = 4,
    }
}
