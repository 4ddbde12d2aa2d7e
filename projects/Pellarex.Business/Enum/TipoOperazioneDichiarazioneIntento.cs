/*
 * Three int codes; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneDichiarazioneIntento
    {
        Nessuno = 0,

        Acquisto = 1,

        Importazione = 2,
    }
}
