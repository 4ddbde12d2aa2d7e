/*
 * Base for conversions that produce a purchase document, either from another purchase document or,
 * as a cross-area conversion, from a sales document. Within an area, ConvertTesta runs the common
 * head conversion and carries over parcel data. When enabled, it also copies references, reverse
 * charge, VAT section and PA type. Across areas it copies only the comment, partita, area, deposit
 * and matching extension fields. Row hooks adjust unit values taken from supplier orders and
 * duplicate parcel rows for each converted row, while ConvertRighe is left to subclasses.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Acquisti;
using System.Linq;
using Pellarex.Vendite;
using Pellarex.Enum;
using Pellarex.Terzisti;
using Pellarex.Common;


namespace Pellarex.Common
{
    public class ConverterDocumentoAcquisto : ConverterOperativo
    {
        protected DocumentoAcquistoEntity mEntityDestinazioneAcquisto
        {
            get { return (DocumentoAcquistoEntity)mEntityDestinazione; }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the source is not a purchase document, as with
        /// the sales source of the second constructor. The members below read this property only on
        /// paths where crossArea is false.
        /// </summary>
        protected DocumentoAcquistoEntity mEntitySorgenteAcquisto
        {
            get { return (DocumentoAcquistoEntity)mEntitySorgente; }
        }

        public ConverterDocumentoAcquisto(DocumentoAcquistoEntity entitySorgente, DocumentoAcquistoEntity entityDestinazione) : base(entitySorgente, entityDestinazione) {}
        /// <summary>
        /// A sales source marks the conversion as cross-area, which switches ConvertTesta and
        /// AggiornaLinkRigaParcella to their reduced paths.
        /// </summary>
        public ConverterDocumentoAcquisto(DocumentoVenditaEntity entitySorgente, DocumentoAcquistoEntity entityDestinazione) : base(entitySorgente, entityDestinazione) {
            crossArea = true;
        }

        public override void ConvertTesta()
        {
            if (!crossArea)
            {
                base.ConvertTesta();

                // Parcel data is created only when the source has it and the destination has none.
                // Its rows are left out here because AggiornaLinkRigaParcella adds them one
                // converted row at a time.
                if (mEntitySorgenteAcquisto.GetDatiParcelle() != null && mEntityDestinazioneAcquisto.GetDatiParcelle() == null)
                {
                    DatiParcelle datiParcellaTrasf = new DatiParcelle();
                    EntityMapper.Copy(mEntitySorgenteAcquisto.GetDatiParcelle(), datiParcellaTrasf, new List<String>() { "Righe" });
                    datiParcellaTrasf.TipoDocumento = mEntityDestinazione.TipoDocumento;
                    mEntityDestinazioneAcquisto.Impostazioni.IsPercipiente = mEntitySorgenteAcquisto.Impostazioni.IsPercipiente;

                    DatiParcellaResult res = new DatiParcellaResult()
                    {
                        DatiParcella = datiParcellaTrasf,
                        ImpostazioniPercipienti = mEntitySorgenteAcquisto.ImpostazioniPercipienti
                    };
                     
                    mEntityDestinazioneAcquisto.SetDatiParcelleResult(res); 
                }

                if (importaDatiTestaCodaDocumento)
                {
                    // References are filled only when blank, so values already on the destination
                    // are kept.
                    if (String.IsNullOrWhiteSpace(mEntityDestinazione.NostroRiferimento))
                        mEntityDestinazione.NostroRiferimento = mEntitySorgente.NostroRiferimento;

                    if (String.IsNullOrWhiteSpace(mEntityDestinazione.VostroRiferimento))
                        mEntityDestinazione.VostroRiferimento = mEntitySorgente.VostroRiferimento;

                    mEntityDestinazione.GeneraAutofattura = mEntitySorgente.GeneraAutofattura;

                    // Reverse charge is not taken from a provisional source, nor written into an
                    // Intrastat destination.
                    if (!mEntitySorgente.Provvisoria && !mEntityDestinazione.Intrastat)
                        mEntityDestinazioneAcquisto.ReverseCharge = mEntitySorgenteAcquisto.ReverseCharge;

                    // The VAT section moves only from a non-provisional source that has one into a
                    // destination that has none, and never into deferred invoices or deferred
                    // credit notes. Proforma destinations also take the source numbering when it
                    // exists.
                    if (!mEntitySorgente.Provvisoria && mEntityDestinazione.TipoDocumento != TipologiaDocumento.FatturaDifferita && mEntityDestinazione.TipoDocumento != TipologiaDocumento.NotaCreditoDifferita
                     && !String.IsNullOrWhiteSpace(mEntitySorgente.SezionaleIva) && String.IsNullOrWhiteSpace(mEntityDestinazione.SezionaleIva))
                    {
                        mEntityDestinazione.SezionaleIva = mEntitySorgente.SezionaleIva;
                        if (mEntityDestinazione.TipoDocumento == TipologiaDocumento.FatturaProforma || mEntityDestinazione.TipoDocumento == TipologiaDocumento.NotaDiCreditoProForma)
                        {
                            if (mEntitySorgenteAcquisto.NumerazioneDocumentoEDI != null)
                                mEntityDestinazione.SetNumerazioneDocumento(mEntitySorgenteAcquisto.NumerazioneDocumentoEDI, true, false);
                        }
                    }
                    mEntityDestinazioneAcquisto.TipoDocumentoPA = mEntitySorgenteAcquisto.TipoDocumentoPA;
                }
            }
            else
            {
                // On the cross-area path the base head conversion is not run. The comment is
                // filled only when blank, the partita is overwritten only by a non-blank source
                // value, and area and deposit are always copied.
                if (String.IsNullOrWhiteSpace(mEntityDestinazione.Commento))
                    mEntityDestinazione.Commento = mEntitySorgente.Commento;

                if (!String.IsNullOrWhiteSpace(mEntitySorgente.Partita))
                    mEntityDestinazione.Partita = mEntitySorgente.Partita;

                mEntityDestinazione.Area = mEntitySorgente.Area;
                mEntityDestinazione.Deposito = mEntitySorgente.Deposito;
                if (mImportaCampiNCPCrossArea && mEntityDestinazione.Extensions != null && mEntitySorgente.Extensions != null)
                {
                    foreach (FieldColumnInfo column in mEntitySorgente.Extensions.Definitions)
                    {
                        if (mEntityDestinazione.Extensions.Contains(column.Name))
                            mEntityDestinazione.Extensions[column.Name] = mEntitySorgente.Extensions[column.Name];
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing here; the DDT converters supply their own row loop.
        /// </summary>
        public override void ConvertRighe()
        {
        }

        public override void ConvertCoda()
        {
            base.ConvertCoda();
        }

        protected override void CopiaRigaEntity(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            base.CopiaRigaEntity(rigaDest, riga);

            // Applies only to supplier order sources with a non-zero evaded value. The unit value
            // then comes from that value, and all discounts are cleared.
            if (mEntitySorgente.TipoDocumento == TipologiaDocumento.OrdineAFornitore && ((RigaDocumentoOrdineAFornitore)riga).ValoreEvaso != 0)
            {   
                // With VAT-inclusive unit prices the evaded value is used as it is. Otherwise the
                // amount from ScorporaImposta is subtracted and the rest is divided by the
                // quantity: if it returns 22 for 122 evaded with quantity 4, the unit value is
                // (122 - 22) / 4 = 25.
                if (mEntityDestinazione.ValoreUnitarioIvato)
                    rigaDest.ValoreUnitario = ((RigaDocumentoOrdineAFornitore)riga).ValoreEvaso;
                else
                    rigaDest.ValoreUnitario = (((RigaDocumentoOrdineAFornitore)riga).ValoreEvaso - mEntityDestinazione.ValutaDocumento.ScorporaImposta(((RigaDocumentoOrdineAFornitore)riga).ValoreEvaso, ((RigaDocumentoOrdineAFornitore)riga).PercentualeAliquota)) / riga.Quantita;
                rigaDest.Sconto1 = 0;
                rigaDest.Sconto2 = 0;
                rigaDest.Sconto3 = 0;
                rigaDest.Sconto4 = 0;
                rigaDest.ScontoAValore = 0;
                rigaDest.ImportoSconto = 0;
            }

        }

        protected void AggiornaLinkRigaParcella(RigaDocumentoOperativo rigaOrigine, RigaDocumentoOperativo rigaDestinazione)
        {
            // Runs only within an area, with the parcel module licensed and source parcel data
            // present. The destination's parcel data is used without a null check, so it must
            // already exist, as ConvertTesta arranges.
            if (!crossArea && LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && mEntitySorgenteAcquisto.GetDatiParcelle() != null)
            {
                // Source parcel rows are matched by comparing their LinkIdRiga with the origin
                // row's NumeroRiga, and each copy is relinked to the destination row's IdRiga.
                foreach (RigaParcellaEntity rigaSorgente in mEntitySorgenteAcquisto.GetDatiParcelle().Righe.Where(r => r.LinkIdRiga == rigaOrigine.NumeroRiga))
                {
                    RigaParcellaEntity rigaDestinazioneParcella = mEntityDestinazioneAcquisto.GetDatiParcelle().Righe.CreateRow();
                    EntityMapper.Copy(rigaSorgente, rigaDestinazioneParcella, new List<String>() { "IdParcella", "LinkIdRiga" });
                    rigaDestinazioneParcella.LinkIdRiga = rigaDestinazione.IdRiga;
                    // New ids continue from the highest existing IdRiga and start at 1 on an empty
                    // list. With rows 1 and 2 present the next copy gets 3. Each copy is added
                    // before the next maximum is read, so several matches get consecutive ids.
                    Int32 maxIdRiga = mEntityDestinazioneAcquisto.GetDatiParcelle().Righe.Count() == 0 ? 0 : mEntityDestinazioneAcquisto.GetDatiParcelle().Righe.Max(r => r.IdRiga);
                    rigaDestinazioneParcella.IdRiga = maxIdRiga + 1;
                    rigaDestinazioneParcella.NumeroRiga = maxIdRiga + 1;
                    rigaDestinazioneParcella.State = EntityState.Added;
                    mEntityDestinazioneAcquisto.GetDatiParcelle().Righe.Add(rigaDestinazioneParcella);
                }
                // The parcel's head totals are recomputed once per origin row, even when no parcel
                // row matched.
                mEntityDestinazioneAcquisto.GetDatiParcelle().AggiornaImportiTestaParcella();
            }
        }
    }
}
