/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoEstinzioneAnticipi
    {
        Nessuno = 0,

        DataPresentazione = 1,

        DataScadenza = 2,
        Saldo = 3,
        Sostituzione = 4,
        Totale = 5
    }
}
