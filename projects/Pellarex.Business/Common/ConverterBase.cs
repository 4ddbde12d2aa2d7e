/*
 * Copies the row-level detail records of a source document into a destination document during
 * conversion. A subclass implements ConvertRighe and, for each destination row it builds, calls
 * ConvertDettagliMovimentazione. That method copies and renumbers the source row's movement
 * details and, for each one it keeps, calls ConvertDettagliEvasione to add fulfilment details that
 * link the new detail back to its origin. AggiornaLinkPadre is meant to run once the destination's
 * rows and fulfilment details exist, because it finds rows through those details. The two entities
 * and the protected flags, which default to false here, are state shared by all these methods.
 */
using Pellarex.Common;

#region L'oggetto per la conversione dei documenti



#region
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Enum;
#endregion



#region Converter Base

#endregion


#region Entity Converter
namespace Pellarex.Common
{
    /// <summary>
    /// Subclasses must implement ConvertRighe and can override AggiornaQuantitaDettagli to set
    /// quantities on each copied movement detail.
    /// </summary>
    public abstract class ConverterBase
    {
        #region Fields

        /// <summary>
        /// Source document; its DettaglioEvasione and DettagliMovimentazione lists are read but
        /// never changed here.
        /// </summary>
        protected DocumentoCommonEntity mEntitySorgenteBase;
        /// <summary>
        /// Destination document that receives every new movement and fulfilment detail.
        /// </summary>
        protected DocumentoCommonEntity mEntityDestinazioneBase;
        /// <summary>
        /// While false, AggiornaLinkPadre returns without changing anything.
        /// </summary>
        protected bool mRiassegnaLinkNote = false;
        /// <summary>
        /// When true, the linked document type of new fulfilment details depends on the row type
        /// instead of on the source document.
        /// </summary>
        protected bool mDDTProvienteTerzista = false;
        protected bool mAbilitaGestioneDestini = false;
        private List<string> propertiesIgnoredCom = new List<string>() { "IdMovCommessa", "LinkIdRiga", "LinkNrRiga" };

        #endregion
        #region Methods

        /// <summary>
        /// Only stores the two entities; nothing is copied until a conversion method runs.
        /// </summary>
        public ConverterBase(DocumentoCommonEntity entitySorgente, DocumentoCommonEntity entityDestinazione)
        {
            this.mEntitySorgenteBase = entitySorgente;
            this.mEntityDestinazioneBase = entityDestinazione;
        }

        /// <summary>
        /// Re-points the destination copy of rigaSorgente to the destination copy of its parent
        /// row. Example: source row 7 has RigaCollegata 3; the destination fulfilment detail linked
        /// to source row 3 has IdRiga 12 and the one linked to row 7 has IdRiga 15, so destination
        /// row 15 gets RigaCollegata 12.
        /// </summary>
        protected void AggiornaLinkPadre(DocumentoCommonEntity entityDestinazione, RigaDocumentoBase rigaSorgente)
        {
            if (this.mRiassegnaLinkNote)
            {
                // The join key on the left is rigaSorgente.RigaCollegata, not a field of the
                // destination row, so each matching detail appears once per destination row; only
                // its IdRiga is kept, so the duplicates do not change First().
                var join = ((from righe in entityDestinazione.GetRigheDocumento<RigaDocumentoBase>().Cast<RigaDocumentoBase>()
                             join evasione in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                             on rigaSorgente.RigaCollegata equals evasione.IdRigaDocumentoCollegato
                             select new { righe, evasione }).Where(a => a.evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento
                              && rigaSorgente.RigaCollegata == a.evasione.IdRigaDocumentoCollegato)
                             .Select(a => new { Idriga = a.evasione.IdRiga })); //qui prendo la prima riga dall'evasione
                // The query is deferred, so Count() here and First() below each run it again over
                // the current destination lists.
                if (join.Count() != 0)
                {
                    // Finds the destination fulfilment detail created from rigaSorgente itself,
                    // whose IdRiga is the destination copy of that row.
                    var IdRigaEvasione = (from righe in entityDestinazione.GetRigheDocumento<RigaDocumentoBase>().Cast<RigaDocumentoBase>()
                                                           join evasione in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                                           on rigaSorgente.IdRiga equals evasione.IdRigaDocumentoCollegato
                                                           select new { righe, evasione })
                                  .Where(a => a.evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento
                                              && rigaSorgente.IdRiga == a.evasione.IdRigaDocumentoCollegato)
                                  .Select(a => new { IdRiga = a.evasione.IdRiga });

                    if (IdRigaEvasione.Count() != 0)
                    {

                        // Yields null when no destination row has that IdRiga, in which case
                        // nothing is updated.
                        var rigadaAggiornare = entityDestinazione.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == IdRigaEvasione.First().IdRiga).FirstOrDefault();

                        if (rigadaAggiornare != null)
                        {
                            rigadaAggiornare.RigaCollegata = join.First().Idriga;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one new fulfilment detail for each source detail of riga that matches the old
        /// detail and movement numbers, and attaches it to rigaDest under the new numbers.
        /// </summary>
        protected void ConvertDettagliEvasione(RigaDocumentoBase rigaDest, RigaDocumentoBase riga, decimal qtaDettaglio, decimal qtaDettaglioBase, int oldNrDettaglio, int newNrDettaglio, int oldNrDettaglioMovimentazione, int newNrDettaglioMovimentazione)
        {

            List<RigaDettaglioEvasioneCommon> dettagliEvasione = mEntitySorgenteBase.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento && a.NrDettaglio == oldNrDettaglio && a.NrDettaglioMovimentazione == oldNrDettaglioMovimentazione).ToList();
            var dettEv = new List<RigaDettaglioEvasioneCommon>();
            RigaDettaglioEvasioneCommon dett = null;
            // Numbering restarts at 1 on every call, so the new details are numbered 1, 2, 3
            // within each movement detail.
            int nrDettaglioEvasione = 1;

            foreach (RigaDettaglioEvasioneCommon det in dettagliEvasione)
            {
                dett = new RigaDettaglioEvasioneCommon();
                dett.State = Pellarex.EstroAF.EntityState.Added;
                dett.IdDocumento = 0;
                dett.IdRiga = rigaDest.IdRiga;
                dett.NrDettaglio = newNrDettaglio;
                dett.NrDettaglioMovimentazione = newNrDettaglioMovimentazione;
                dett.NrDettaglioEvasione = nrDettaglioEvasione;
                if (this.mDDTProvienteTerzista)
                {
                    // For a subcontractor delivery note, note rows link to one document type and
                    // every other row type links to another.
                    if (riga.TipoRiga == TipoRigaDocumento.Nota)
                    {
                        dett.TipoDocumentoCollegato = TipologiaDocumento.RestituzioneRegoloDaProcessare;
                    }
                    else
                    {
                        dett.TipoDocumentoCollegato = TipologiaDocumento.DDT_DiLavoro;
                    }
                }
                else
                {
                    // A provisional source passes on the link each detail already has, so the new
                    // detail points past the provisional document to the one it came from;
                    // otherwise it points at the source document.
                    dett.TipoDocumentoCollegato = mEntitySorgenteBase.Provvisoria ? det.TipoDocumentoCollegato : mEntitySorgenteBase.TipoDocumento;
                }
                // Same rule for the linked ids: provisional sources keep the old link, others link
                // to the source row and detail.
                dett.IdDocumentoCollegato = mEntitySorgenteBase.Provvisoria ? det.IdDocumentoCollegato : riga.IdDocumento;
                dett.IdRigaDocumentoCollegato = mEntitySorgenteBase.Provvisoria ? det.IdRigaDocumentoCollegato : det.IdRiga;
                dett.NrDettaglioDocumentoCollegato = mEntitySorgenteBase.Provvisoria ? det.NrDettaglioDocumentoCollegato : det.NrDettaglio;
                dett.NrDettaglioMovimentazioneDocumentoCollegato = mEntitySorgenteBase.Provvisoria ? det.NrDettaglioMovimentazioneDocumentoCollegato : det.NrDettaglioMovimentazione;
                dett.NrDettaglioEvasioneDocumentoCollegato = mEntitySorgenteBase.Provvisoria ? det.NrDettaglioEvasioneDocumentoCollegato : det.NrDettaglioEvasione;
                // Every new detail gets the same quantities passed in, whatever the source detail
                // held, and starts with nothing fulfilled and open.
                dett.QtaDettaglio = qtaDettaglio;
                dett.QtaDettaglioBase = qtaDettaglioBase;
                dett.QtaEvasa = 0;
                dett.QtaEvasaBase = 0;
                dett.QtaCrossAreaEvasa = 0;
                dett.QtaCrossAreaEvasaBase = 0;
                dett.Chiusa = false;
                nrDettaglioEvasione++;
                dettEv.Add(dett);
            }
            // When no source detail matched, an empty list is added and the destination is
            // unchanged.
            mEntityDestinazioneBase.DettaglioEvasione.AddRange(dettEv);
        }

        /// <summary>
        /// Copies riga's movement details onto rigaDest, dropping legs that do not fit the
        /// destination, renumbering within each NrDettaglio, and adding their fulfilment details.
        /// </summary>
        protected void ConvertDettagliMovimentazione(RigaDocumentoBase rigaDest, RigaDocumentoBase riga)
        {
            // With no source movement list, neither movement nor fulfilment details are created.
            if (mEntitySorgenteBase.DettagliMovimentazione != null)
            {
                // The sort by NrDettaglio and then NrDettaglioMovimentazione is what the
                // renumbering below relies on.
                List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione =
                    mEntitySorgenteBase.DettagliMovimentazione
                    .Where(a => a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento).OrderBy(a => a.NrDettaglio).ThenBy(a => a.NrDettaglioMovimentazione).ToList();
                List<RigaDettaglioMovimentazioneBase> dettCopy = new List<RigaDettaglioMovimentazioneBase>();
                RigaDettaglioMovimentazioneBase nuovaRigheDettaglioMovimentazione = null;
                int oldNrDettaglio = 1;
                int nrDettaglioMovimentazione = 0;
                if (dettagliMovimentazione != null && dettagliMovimentazione.Count() > 0)
                {
                    // Starting from the first detail's NrDettaglio with the counter at 0 gives the
                    // first kept detail number 1.
                    oldNrDettaglio = dettagliMovimentazione[0].NrDettaglio;
                }
                foreach (var dett in dettagliMovimentazione)
                {

                    // Skips the outgoing leg, NrDettaglio 1 or 2 whose causale flag is negative,
                    // when a deposit-to-deposit source row becomes a destination row that is not a
                    // transfer.
                    if (!(riga.Causale1_MovimentoDaDepositoADeposito && !rigaDest.Causale1_MovimentoDaDepositoADeposito
                        && ((dett.NrDettaglio == 1 && riga.Causale1_FlagQtaDisponibile == Pellarex.Enum.Segno.Negativo)
                           || (dett.NrDettaglio == 2 && riga.Causale2_FlagQtaDisponibile == Pellarex.Enum.Segno.Negativo))))
                    {
                        // When the source row is not a transfer, details with NrDettaglio 2 are
                        // dropped.
                        if (!(!riga.Causale1_MovimentoDaDepositoADeposito && dett.NrDettaglio == 2))
                        {
                            nuovaRigheDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();
                            // Counts up while NrDettaglio stays the same and restarts at 1 when it
                            // changes; source details (1,1), (1,3), (2,1) become 1, 2, 1.
                            if (oldNrDettaglio == dett.NrDettaglio)
                            {
                                nrDettaglioMovimentazione = nrDettaglioMovimentazione + 1;
                            }
                            else
                            {
                                nrDettaglioMovimentazione = 1;
                            }
                            oldNrDettaglio = dett.NrDettaglio;
                            List<string> propertiesIgnoredMov = new List<string>() { "IdDocumento", "IdRiga", "NrDettaglioMovimentazione", "Importato" };
                            // The listed properties are excluded from the copy and set right below
                            // for the destination row.
                            Pellarex.EstroAF.EntityMapper.Copy((object)dett, (object)nuovaRigheDettaglioMovimentazione, propertiesIgnoredMov);
                            nuovaRigheDettaglioMovimentazione.IdDocumento = 0;
                            nuovaRigheDettaglioMovimentazione.IdRiga = rigaDest.IdRiga;
                            nuovaRigheDettaglioMovimentazione.State = Pellarex.EstroAF.EntityState.Added;
                            nuovaRigheDettaglioMovimentazione.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                            // On a transfer destination row, the receiving leg links to its own
                            // movement number: detail 2 when causale 1 is negative, detail 1 when
                            // it is positive.
                            if (rigaDest.Causale1_MovimentoDaDepositoADeposito)
                            {
                                if (rigaDest.Causale1_FlagQtaDisponibile == Pellarex.Enum.Segno.Negativo && dett.NrDettaglio == 2)
                                {
                                    nuovaRigheDettaglioMovimentazione.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                                }
                                if (rigaDest.Causale1_FlagQtaDisponibile == Pellarex.Enum.Segno.Positivo && dett.NrDettaglio == 1)
                                {
                                    nuovaRigheDettaglioMovimentazione.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                                }
                            }
                            // Modifica del TipoSegno di movimentazione.
                            if (mEntitySorgenteBase.TipoFamiglia != mEntityDestinazioneBase.TipoFamiglia && mEntityDestinazioneBase.TipoDocumento != Enum.TipologiaDocumento.DDTRicevutoDaCliente)
                            {
                                if (!rigaDest.Causale1_MovimentoDaDepositoADeposito)
                                {
                                    // Inverts the availability sign between document families; any
                                    // value other than Negativo becomes Negativo.
                                    if (nuovaRigheDettaglioMovimentazione.FlagQtaDisponibile == Enum.Segno.Negativo)
                                    {
                                        nuovaRigheDettaglioMovimentazione.FlagQtaDisponibile = Enum.Segno.Positivo;
                                    }
                                    else
                                    {
                                        nuovaRigheDettaglioMovimentazione.FlagQtaDisponibile = Enum.Segno.Negativo;
                                    }
                                }
                            }
                            nuovaRigheDettaglioMovimentazione.Precompilato = (!dett.IsDettaglioFittizio);
                            // The quantity hook only runs for rows that track neither details,
                            // locations nor variants.
                            if (!(rigaDest.GestitoDettagliOrUbicazioni) && !(rigaDest.GestitoVarianti))
                            {
                                this.AggiornaQuantitaDettagli(riga, nuovaRigheDettaglioMovimentazione);
                            }
                            dettCopy.Add(nuovaRigheDettaglioMovimentazione);

                            // Runs after the quantity hook, so the fulfilment details receive the
                            // quantities it set.
                            this.ConvertDettagliEvasione(rigaDest, riga, nuovaRigheDettaglioMovimentazione.QtaDettaglio,
                                nuovaRigheDettaglioMovimentazione.QtaDettaglioBase, dett.NrDettaglio, nuovaRigheDettaglioMovimentazione.NrDettaglio
                                , dett.NrDettaglioMovimentazione, nuovaRigheDettaglioMovimentazione.NrDettaglioMovimentazione);
                        }
                    }
                }
                // Movement details are added after the loop, whereas fulfilment details were added
                // on each pass.
                mEntityDestinazioneBase.DettagliMovimentazione.AddRange(dettCopy);
            }


        }

        #endregion

        public abstract void ConvertRighe();

        /// <summary>
        /// Does nothing here; an override can change the quantities of the new detail before its
        /// fulfilment details are built.
        /// </summary>
        protected virtual void AggiornaQuantitaDettagli(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase nuovaRigheDettaglioMovimentazione)
        {

        }
    }
}
#endregion
#endregion L'oggetto per la conversione dei documenti
