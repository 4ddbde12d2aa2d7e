/*
 * Specialises the sales document transformation so that a FatturaEmessaEntity source produces a
 * NotaDiCreditoEmessaEntity destination. It sets the source and destination types and settles the
 * destination's VAT section and numbering. It also copies the header's warehouse reason and depot
 * onto article rows of accompanying documents, and adds fields to the base exclusion lists.
 * EffettuaTrasformazione runs the base step and then GeneraDocumento with these entity, engine and
 * row types; ComponiMessaggio builds the success text from the source number.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// TrasformazioneFatturaEmessaEngine
    /// </summary>
    public class TrasformazioneFatturaEmessaEngine : TrasformazioneDocumentoVenditaEngine
    {
        protected TrasformazioneFatturaEmessaEngine(string itemName)
            : base(itemName)
        { }

        protected TrasformazioneDocumentiEntity Entity
        {
            get { return mEntity as TrasformazioneDocumentiEntity; }
        }

        /// <summary>
        /// The base types are set first and then overwritten: destination FatturaImmediata, source
        /// FatturaDifferita.
        /// </summary>
        protected override void ImpostaTipiDocumento()
        {
            base.ImpostaTipiDocumento();
            Entity.TipoDocumentoDestinazione = TipologiaDocumento.FatturaImmediata;
            Entity.TipoDocumentoPartenza = TipologiaDocumento.FatturaDifferita;
        }

        protected override void CompilaTestaDestinazione()
        {
            base.CompilaTestaDestinazione();

            // A blank destination VAT section is inherited from the source. SezionaleIva is also
            // in the header exclusion list below.
            if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.SezionaleIva))
            {
                this.mEntityDestinazione.SezionaleIva = this.mEntitySorgente.SezionaleIva;
            }

            // The section is looked up for the sales register and the registration year, then
            // stored in the credit note's settings.
            SezionaliIVA sezionale = AlbeTorCommon.GetSezionaleIva(this.AlbeTor, TipoRegistro.Vendite, (short)this.mEntityDestinazione.DataRegistrazione.Year, (this.mEntityDestinazione as NotaDiCreditoEmessaEntity).SezionaleIva);
            (this.mEntityDestinazione as NotaDiCreditoEmessaEntity).Impostazioni.SetSezionaleIva(sezionale);

            var nsl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            // Numbering is computed only after the VAT section is settled; the data layer receives
            // the whole destination entity.
            this.mEntityDestinazione.SetNumerazioneDocumento(nsl.GetNumerazioneDocumento(this.mEntityDestinazione), true, true);
        }

        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            base.EffettuaTrasformazione(result);

            this.GeneraDocumento<FatturaEmessaEntity, NotaDiCreditoEmessaEntity, DocumentoVenditaEngine, DocumentoVenditaEngine, RigaDocumentoNotaDiCreditoEmessa>(result);
        }

        protected override R CreaRigaDocumento<R>(RigaDocumentoOperativo rigaSorgente)
        {
            R rigaDestinazione = base.CreaRigaDocumento<R>(rigaSorgente);
            // Warehouse data is copied only onto rows that are neither descriptive nor notes, and
            // only when the destination is accompanying and has a warehouse reason. The reason is
            // applied to the header first, and the row then copies its flags and depot data.
            if (rigaDestinazione.TipoRiga != TipoRigaDocumento.Descrittivo && rigaDestinazione.TipoRiga != TipoRigaDocumento.Nota)
            {
                if (this.mEntityDestinazione.Accompagnatoria && !String.IsNullOrWhiteSpace(this.mEntityDestinazione.CausaleMagazzino))
                {
                    CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, this.mEntityDestinazione.CausaleMagazzino);
                    this.mEntityDestinazione.SetCausaleMagazzinoTesta(causale, false);
                    rigaDestinazione.Causale1 = this.mEntityDestinazione.CausaleMagazzino;
                    rigaDestinazione.Causale1_FlagQtaDisponibile = this.mEntityDestinazione.CausaleMagazzinoEDI.FlagQtaDisponibile;
                    rigaDestinazione.Causale1_MovimentoDaDepositoADeposito = this.mEntityDestinazione.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
                    rigaDestinazione.Causale1_MovimentoAValore = this.mEntityDestinazione.CausaleMagazzinoEDI.MovimentoAValore;

                    rigaDestinazione.Deposito1 = this.mEntityDestinazione.Deposito;
                    rigaDestinazione.Deposito1_GestisceUbicazioni = this.mEntityDestinazione.CausaleMagazzinoEDI.Deposito1_GestisceUbicazioni;
                    rigaDestinazione.Deposito1_NumeroCoordinate = this.mEntityDestinazione.CausaleMagazzinoEDI.Deposito1_NumeroCoordinate;
                }
            }

            return rigaDestinazione;
        }

        protected override MessageItem ComponiMessaggio()
        {
            return new MessageItem("Fattura Emessa n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Nota di Credito Emessa con successo", -1, MessageType.Info);
        }

        /// <summary>
        /// The PA document type and status are added to the base exclusions for the PA queue.
        /// </summary>
        protected override List<string> CampiEsclusiCodaPA()
        {
            List<string> lista = base.CampiEsclusiCodaPA();
            lista.Add("TipoDocumentoPA");
            lista.Add("StatoDocumentoPA");
            return lista;
        }

        /// <summary>
        /// Extends the base header exclusions with the prima nota, due-date, attachment, warehouse
        /// movement and VAT section fields.
        /// </summary>
        protected override List<string> CampiEsclusiTesta()
        {
            List<string> lista = base.CampiEsclusiTesta();
            lista.Add("IdPrimaNota");
            lista.Add("IdScadenza");
            lista.Add("FincatoAllegatoAuto");
            lista.Add("IdMovimentoMagazzino");
            lista.Add("SezionaleIva");
            return lista;
        }
    }
}
