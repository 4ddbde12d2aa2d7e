/*
 * Value type for one document row as seen by the customer importer, together with the row it links
 * to in another document: ids, row type, three detail counters for each side, the linked
 * document's type, a detail quantity, unit of measure and evaded value.
 */
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Being a struct, assigning or passing it copies every field, so changing a property on a copy
    /// leaves the original unchanged.
    /// </summary>
    public struct RigaDocumentoClienteImportatore
    {
        public int IdDocumento { get; set; }
        public int IdRiga { get; set; }
        public int NrDettaglio { get; set; }
        public int NrDettaglioMovimentazione { get; set; }
        public int NrDettaglioEvasione { get; set; }
        public TipoRigaDocumento TipoRiga { get; set; }
        public int IdDocumentoCollegato { get; set; }
        public int IdRigaDocumentoCollegato { get; set; }
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }
        public int NrDettaglioDocumentoCollegato { get; set; }
        public int NrDettaglioMovimentazioneDocumentoCollegato { get; set; }
        public int NrDettaglioEvasioneDocumentoCollegato { get; set; }
        public decimal QtaDettaglio { get; set; }
        public string UnitaMisura { get; set; }
        public decimal ValoreEvaso { get; set; }
    }
}
