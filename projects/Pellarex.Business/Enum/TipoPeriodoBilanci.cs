/*
 * Three int codes; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoPeriodoBilanci
    {
        Nessuno = 0,

        InfraAnnuale = 1,

        Completo = 2
    }
}
