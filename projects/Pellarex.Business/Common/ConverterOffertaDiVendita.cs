/*
 * Copies one OffertaDiVendita entity into another through the shared sales converter base. Convert
 * applies the parameters, then runs header, rows, tail, the offer-specific tail and transport rows
 * in that order, or only the rows when soloRighe is set. The header is converted only when the
 * destination has no IdAnagrafica yet, and several header and tail values are taken from the
 * source only where the destination field is blank.
 */
namespace Pellarex.Common
{
    using System;
    using System.Linq;
    using Pellarex.Acquisti;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Operativi;
    using Pellarex.Vendite;

    /// <summary>
    /// The converter offerta di vendita.
    /// </summary>
    public class ConverterOffertaDiVendita : ConverterDocumentoVendita
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterOffertaDiVendita"/> class.
        /// </summary>
        /// <param name="entitySorgente">The entity sorgente.</param>
        /// <param name="entityDestinazione">The entity destinazione.</param>
        public ConverterOffertaDiVendita(OffertaDiVenditaEntity entitySorgente, OffertaDiVenditaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// Converter: Conversione dell'entity.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        /// <returns>
        /// Ritorna la nuova entity destinazione convertita.
        /// </returns>
        public OffertaDiVenditaEntity Convert(DataParameters param)
        {
            // Runs before any conversion step, so the steps below see the settings taken from
            // param.
            this.SetParametriCoverter(param);

            // testo solo le righe e converto le righe, anche se la testa è in errore.
            if (!this.soloRighe)
            {
                this.ConvertTesta();
                this.ConvertRighe();
                this.ConvertCoda();
                // Runs after ConvertCoda, so the blank checks on the notes see what the base tail
                // conversion already wrote.
                this.ConvertCodaOfferta();
                this.ConvertRigheTrasporto();
            }
            else
            {
                this.ConvertRighe();
            }

            return (OffertaDiVenditaEntity)this.mEntityDestinazione;
        }

        /// <summary>
        /// Converte A L_ OFF C_ ORD.
        /// </summary>
        public override void ConvertTesta()
        {
            // An IdAnagrafica of 0 marks a destination with no header yet; a destination that
            // already has one keeps its whole header.
            if (this.mEntityDestinazione.IdAnagrafica == 0)
            {
                base.ConvertTesta();
                if (this.importaDatiTestaCodaDocumento)
                {
                    // References are filled from the source only when the destination value is
                    // null, empty or whitespace, so values already on the destination are kept.
                    if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.NostroRiferimento))
                    {
                        this.mEntityDestinazione.NostroRiferimento = this.mEntitySorgente.NostroRiferimento;
                    }

                    if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.VostroRiferimento))
                    {
                        this.mEntityDestinazione.VostroRiferimento = this.mEntitySorgente.VostroRiferimento;
                    }

                    // TipologiaFatturazione is copied only when the source TipoDocumento is
                    // Cliente.
                    if (this.mEntitySorgente.TipoDocumento == TipologiaDocumento.Cliente)
                    {
                        ((OffertaDiVenditaEntity)this.mEntityDestinazione).TipologiaFatturazione = ((OffertaDiVenditaEntity)this.mEntitySorgente).TipologiaFatturazione;
                    }
                }
            }
        }

        /// <summary>
        /// Converte A L_ OFF C_ ORD.
        /// </summary>
        public override void ConvertRighe()
        {
            base.ConvertRighe();
            // First() throws InvalidOperationException when the source has no rows, so this method
            // needs at least one source row.
            RigaDocumentoOperativo firstRow = ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocument = firstRow.IdDocumento;
            string preNumeroDocumento = firstRow.ImportatoreNumeroDocumento;
            DateTime preDataDocumento = firstRow.ImportatoreDataDocumento;
            string preCodiceNumerazione = firstRow.ImportatoreCodiceNumerazione;

            RigaDocumentoOfferteDiVendita newRow = null;
            foreach (RigaDocumentoOperativo row in ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // The new row is added to the destination before its fields are filled from the
                // source row.
                newRow = (RigaDocumentoOfferteDiVendita)this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().CreateRow();
                this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().Add(newRow);
                // RigaCollegata is carried over only for source rows with a positive IdRiga.
                if (row.IdRiga > 0)
                {
                    newRow.RigaCollegata = row.RigaCollegata;
                }

                if (!this.crossArea)
                {
                    if (row.TipoRiga != TipoRigaDocumento.Nota)
                    {
                        this.CopiaRigaEntity(newRow, row);
                    }
                    else
                    {
                        this.CopiaRigaNota(newRow, row);
                    }
                }
                else
                {
                    // In cross-area mode every row, whatever its TipoRiga, is copied through
                    // CopiaRigaNota.
                    this.CopiaRigaNota(newRow, row);
                }

                this.ConvertDettagliMovimentazione(newRow, row);
                this.AssegnaDettagliAgenti(row.IdDocumento, row.IdRiga);
                this.AggiornaIdRigaDettaglioAgenti(newRow, row.IdDocumento, row.IdRiga);
                this.RicalcoliRiga(newRow, row);
                // Agent details and provision totals are updated only outside cross-area mode.
                if (!this.crossArea)
                {
                    this.AggiornaDettaglioAgenti(newRow);
                    this.mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(newRow, ((DocumentoOperativoEntity)this.mEntityDestinazioneVendita).DettaglioAgentiEDI);
                }
            }

            // Runs after all destination rows exist, so AggiornaLinkPadre works on the complete
            // destination row set.
            foreach (RigaDocumentoOperativo row in ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                this.AggiornaLinkPadre(this.mEntityDestinazione, row);
            }
        }

        /// <summary>
        /// Converte A L_ OFF C_ ORD.
        /// </summary>
        public override void ConvertCoda()
        {
            base.ConvertCoda();
        }

        /// <summary>
        /// The convert coda offerta.
        /// </summary>
        private void ConvertCodaOfferta()
        {
            // Head and tail notes are taken from the source only when the destination note is
            // blank, the two print flags are always overwritten from the source, and
            // DataFineValidita is always copied from the source offer tail.
            CodaOffertaOfferteDiVendita destination = ((OffertaDiVenditaEntity)this.mEntityDestinazione).CodaOfferta;
            CodaOffertaOfferteDiVendita source = ((OffertaDiVenditaEntity)this.mEntitySorgente).CodaOfferta;
            CodaDocumentoVendita destinationCode = ((DocumentoVenditaEntity)this.mEntityDestinazione).CodaDocumento;
            CodaDocumentoVendita sourceCode = ((DocumentoVenditaEntity)this.mEntitySorgente).CodaDocumento;

            if (string.IsNullOrWhiteSpace(destinationCode.NoteTesta))
            {
                destinationCode.NoteTesta = sourceCode.NoteTesta;
            }

            if (string.IsNullOrWhiteSpace(destinationCode.NoteCoda))
            {
                destinationCode.NoteCoda = sourceCode.NoteCoda;
            }

            destinationCode.StampaNoteTesta = sourceCode.StampaNoteTesta;
            destinationCode.StampaNoteCoda = sourceCode.StampaNoteCoda;

            destination.DataFineValidita = source.DataFineValidita;
        }
    }
}
