/*
 * Three int codes; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoEffetto
    {
        Nessuno = 0,

        Emesso = 1,

        Incassato = 2
    }
}
