/*
 * Int codes 0 to 4 with no "none" member, so an unset value means DataDocumento.
 */
namespace Pellarex.Enum
{
    public enum TipoDataCalcoloIndiciMagazzino
    {
        DataDocumento = 0,

        DataRegistrazione = 1,

        DataApplicazione = 2,
        DataDocumentoODataRegistrazione = 3,
        DataRegistrazioneFatturaDDT = 4
    }
}
