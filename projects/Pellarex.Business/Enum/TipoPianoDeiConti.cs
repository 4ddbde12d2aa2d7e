/*
 * Int codes 0 to 3; Indifferente is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoPianoDeiConti
    {
        Indifferente = 0,

        Contabile = 1,

        AnaliticoPerCommessa = 2,

        AnaliticoPerCdc = 3,
    }
}
