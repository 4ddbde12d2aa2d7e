/*
 * Int codes 0 to 5; Cliente is 0, so an unset value means Cliente.
 */
namespace Pellarex.Enum
{
    public enum TipoNote
    {
        Cliente = 0,

        Fornitore = 1,

        Articolo = 2,
        DistintaBaseProduzione = 3,
        DocumentoCommerciale = 4,
        NoteDocumenti = 5
    }
}
