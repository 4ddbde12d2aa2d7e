/*
 * Int codes 0 to 5; Importazione is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoMenuBudget
    {
        Importazione = 0,

        Esportazione = 1,

        Consultazione = 2,

        Cancellazione = 3,
        Nuovo = 4,
        GenerazioneBudget = 5
    }
}
