/*
 * Int codes 0 to 4; Ignora is 0 and the default, while None is 4.
 */
namespace Pellarex.Enum
{
    public enum TipoImportazioneLeads
    {
        Ignora = 0,

        Scarta = 1,

        Forza = 2,
        Modifica = 3,
        None = 4
    }
}
