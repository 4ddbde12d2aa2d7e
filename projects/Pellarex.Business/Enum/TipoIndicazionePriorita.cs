/*
 * Three int codes; NonIndicato (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoIndicazionePriorita
    {
        NonIndicato = 0,

        HIGH = 1,

        NORM = 2
    }
}
