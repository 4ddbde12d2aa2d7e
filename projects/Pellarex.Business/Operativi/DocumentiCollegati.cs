/*
 * Identifies one linked document, or one of its rows, by document type and numeric ids.
 */
using Pellarex.Enum;
namespace Pellarex.Operativi
{
    public struct DocumentiCollegati
    {
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }

        public int IdDocumentoCollegato { get; set; }

        public int IdRigaDocumentoCollegato { get; set; }

    }

}
