/*
 * The first four members take implicit values 0 to 3, and Storno is set explicitly to 4.
 */
namespace Pellarex.Enum
{
    public enum TipoMovimentazioneSemilavorati
    {
        Nessuna,

        Carico,

        CaricoScarico,

        Scarico,
        Storno = 4,
    }
}
