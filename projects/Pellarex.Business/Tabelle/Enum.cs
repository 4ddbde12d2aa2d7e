/*
 * TipoOperazione takes the values 0, 1 and 2, and TipoFile takes 0 and 1.
 */
namespace Pellarex.Tabelle
{
    public enum TipoOperazione
    {
        AbiCab,
        Cambi,
        ImportaErettifica = 2,
    }

    public enum TipoFile
    {
        Globale,
        Variazioni,
    }
}
