/*
 * Int codes 0 to 5; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoMacroClasse
    {
        Nessuna = 0,

        AltroDocumentoCicloAttivo = 1,

        AltroDocumentoCicloPassivo = 2,

        AltroDocumento = 3,

        LibroContabile = 4,
        Fornitori = 5
    }
}
