/*
 * Three int codes; OrdiniClienti is 0, so an unset value means OrdiniClienti.
 */
namespace Pellarex.Enum
{
    public enum TipoImportazioneIQCloud
    {
        OrdiniClienti = 0,

        AnagraficaClienti = 1,

        PostIT = 2
    }
}
