/*
 * Three int codes; Nessuno is 0, EPL is 1 and ZPL is 2.
 */
namespace Pellarex.Enum
{
    public enum TipoLinguaggioStampante
    {
        Nessuno = 0,

        EPL = 1,

        ZPL = 2
    }
}
