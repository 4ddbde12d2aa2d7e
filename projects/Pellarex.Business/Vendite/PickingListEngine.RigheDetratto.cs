/*
 * Part of the picking engine. It adds deducted-service rows to a target sales document and keeps
 * the CONAI packaging-contribution data of document rows in line with the picking rows they are
 * invoiced from. RigaDocumentoPicking extends a sales row with picking columns, including the
 * contribution and registry flag that ImpostaCONAI reads.
 */
using System;
using Pellarex.Vendite;
using Pellarex.Magazzino;
using Pellarex.Enum;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Acquisti;
using Pellarex.Agenti;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine : DocumentMorphingEngine
    {
        protected void InserisciRigheDetratto(DocumentoOperativoEntity entityDestinazione)
        {
            GeneraRigheDetrattoParamEntity paramEntity = ((DocumentoVenditaEntity)entityDestinazione).GeneraParametriDetratto();
            RigheDetrattoResult result = AlbeTorVendite.GetRigheDetratto(AlbeTor, paramEntity);
            // Existing deducted rows are removed only when the service returns at least one row,
            // so they are replaced rather than duplicated. When none come back, the document is
            // left untouched.
            if (result.RigheDetratto.Count > 0)
            {
                ((DocumentoVenditaEntity)entityDestinazione).EliminaRigheDetratto();
                RigaDocumentoVendita rigaDettaglio = null;
                // New rows are numbered after the current last row, and the number advances for
                // every result, valid or not. For example, with last row 5 and three results whose
                // second is invalid, rows 6 and 8 are added.
                int nrRigaNuovoServizio = ((DocumentoVenditaEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoVendita>().Last().NumeroRiga + 1;
                for (int i = 0; i <= result.RigheDetratto.Count() - 1; i++)
                {
                    if (result.RigheDetratto[i].IsValid)
                    {
                        rigaDettaglio = (RigaDocumentoVendita)((DocumentoVenditaEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
                        rigaDettaglio.IsServizioDetratto = true;
                        ((DocumentoVenditaEntity)entityDestinazione).GetRigheDocumento<RigaDocumentoVendita>().Add(rigaDettaglio, nrRigaNuovoServizio);
                        // Values are copied into the row first, so the totals computed next use
                        // the deducted service's data together with the document's exchange rate,
                        // VAT table, agents and discount settings.
                        entityDestinazione.SetRigaDocumento(rigaDettaglio, result.RigheDetratto[i]);

                        ((DocumentoOperativoEntity)entityDestinazione).CalcolaTotaliRiga(rigaDettaglio, entityDestinazione.CambioDocumentoEDI,
                            ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento,
                            entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDettaglio.Iva), entityDestinazione.ValoreUnitarioIvato,
                            entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.TipoScontoListino,
                            ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.ScontoAValoreUnitario);
                    }
                    nrRigaNuovoServizio++;
                }
            }
        }
        /// <summary>
        /// Aligns the CONAI data of a document row with the picking row it is invoiced from. When
        /// both subject flags are true, the quantity is the non-exempt share of net weight. For
        /// example, 200 net with 25% exemption gives 150.
        /// </summary>
        private void ImpostaCONAI(RigaDocumentoOperativo riga,RigaDocumentoPicking rigaFatturazione)
        {

            // 1 - Quantita Conai
            if(rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
                riga.QuantitaConai = (riga.PesoNetto / 100m) * (100m - riga.PercentualeEsenzioneConai);



            // 2 - Esenzione Conai
            if (riga.PercentualeEsenzioneConai != 0)
            {
                // This block runs only when the row already had an exemption. If the picking row
                // is not subject on both flags, exemption, quantity and contribution are reset to
                // zero.
                if (!rigaFatturazione.FlagSoggettoConaiAnagrafico || !rigaFatturazione.SoggettoConai)
                {
                    riga.PercentualeEsenzioneConai = 0;
                    riga.QuantitaConai = 0;
                    riga.ImportoContributoConaiTONEURO = 0;
                }

                // This also runs after the reset, so the row's exemption ends up equal to the
                // picking row's whenever they differ; e.g. a reset 0 becomes 25 when the picking
                // row carries 25.
                if (riga.PercentualeEsenzioneConai != rigaFatturazione.PercentualeEsenzioneConai)
                {
                    riga.PercentualeEsenzioneConai = rigaFatturazione.PercentualeEsenzioneConai;
                }
            }

            // 3 - Aggiorna Contributo Conai
           if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
            if (riga.ImportoContributoConaiTONEURO != rigaFatturazione.MAGImportoContributoConaiTONEURO)
                 riga.ImportoContributoConaiTONEURO = rigaFatturazione.MAGImportoContributoConaiTONEURO;
         } 
    }
    /// <summary>
    /// Picking row mapped through Column attributes. It adds used and not-yet-invoiced quantities,
    /// link ids, simulated parcel count, weights and cubage, and manual movement ids.
    /// </summary>
    public class RigaDocumentoPicking : RigaDocumentoVendita
    {
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata { get; set; }
        [Column(Name = "NrColliSimulazione")]
        public int NumeroColliSimulazione { get; set; }
        [Column(Name = "PesoNettoSimulazione")]
        public decimal PesoNettoSimulazione { get; set; }
        [Column(Name = "PesoLordoSimulazione")]
        public decimal PesoLordoSimulazione { get; set; }
        [Column(Name = "CubaggioSimulazione")]
        public decimal CubaggioSimulazione { get; set; }
        [Column(Name = "IdMovCdcManuale")]
        public int IdMovCdcManuale { get; set; }
        [Column(Name = "IdMovComManuale")]
        public int IdMovComManuale { get; set; }
        [Column(Name = "IdMovCdcDettagliManuale")]
        public int IdMovCdcDettagliManuale { get; set; }
        /// <summary>
        /// ImpostaCONAI copies this contribution onto the document row when both CONAI flags are
        /// true.
        /// </summary>
        [Column(Name = "MAGImportoContributoConaiTONEURO")]
        public decimal MAGImportoContributoConaiTONEURO { get; set; }
        /// <summary>
        /// ImpostaCONAI treats the row as CONAI-subject only when this flag and SoggettoConai are
        /// both true.
        /// </summary>
        [Column(Name = "FlagSoggettoConaiAnagrafico")]
        public bool FlagSoggettoConaiAnagrafico { get; set; }
        [Column(Name = "QtaUtilizzataNonFatturata")]
        public decimal QtaUtilizzataNonFatturata { get; set; }
    }
}
