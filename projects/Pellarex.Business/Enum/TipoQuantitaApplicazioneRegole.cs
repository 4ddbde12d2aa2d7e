/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoQuantitaApplicazioneRegole
    {
        Nessuno = 0,

        Quantita = 1,

        QuantitaBase = 2,
        Lotti = 3,
    }
}
