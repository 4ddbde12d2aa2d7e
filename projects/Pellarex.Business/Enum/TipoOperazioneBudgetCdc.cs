/*
 * Three int codes; Importazione is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneBudgetCdc
    {
        Importazione = 0,

        Esportazione = 1,
        ImportaCentriDiCosto = 2,
    }
}
