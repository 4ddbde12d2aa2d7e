/*
 * Fills a purchase-request document row from a needs-analysis proposal row. The base class fills
 * the shared fields first, then the supplier ID, the supplier's company name and the provenance
 * are copied onto the request row.
 */
using Pellarex.Acquisti;
using Pellarex.EstroAF.Factories;
using Pellarex.ProduzioneAvanzata;

namespace Pellarex.Common
{
    public class RichiestaDiAcquistoPrepare: DocumentoAcquistoPrepare
    {
        protected RichiestaDiAcquistoPrepare(string itemName) : base(itemName) { }

        protected override void CompilaRiga(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            // The row passed in must really be a RigaDocumentoRichiestaDiAcquisto, or each as-cast
            // below gives null and the assignment throws.
            base.CompilaRiga(rigaDocumento, rigaMaterialiDocumento);
            (rigaDocumento as RigaDocumentoRichiestaDiAcquisto).IdAnagraficaFornitore = rigaMaterialiDocumento.IdAnagraficaFornitore;
            (rigaDocumento as RigaDocumentoRichiestaDiAcquisto).RagioneSociale = rigaMaterialiDocumento.RagioneSocialeFornitore;
            (rigaDocumento as RigaDocumentoRichiestaDiAcquisto).Provenienza = rigaMaterialiDocumento.TipoProvenienza;
        }
    }
}
