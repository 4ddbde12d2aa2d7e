/*
 * Int codes 0 to 4; Nessuno (0) is the default and NonTenerne is 4.
 */
namespace Pellarex.Enum
{
    public enum TipoCriterioLeadTime
    {
        Nessuno = 0,

        LeadTimeAnagrafico = 1,

        LeadTimeFornitoreTerzista = 2,

        LeadTimeLavorazioni = 3,
        NonTenerne = 4,
    }
}
