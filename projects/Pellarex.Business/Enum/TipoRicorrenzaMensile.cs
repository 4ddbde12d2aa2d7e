/*
 * Two int codes; Giorno is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoRicorrenzaMensile
    {
        Giorno = 0,

        GiornoSettimana = 1
    }
}
