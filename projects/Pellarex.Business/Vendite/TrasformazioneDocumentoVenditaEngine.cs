/*
 * Adds steps shared by sales document transformations to the generic engine. When the destination
 * footer is compiled, the PA footer is copied from the source minus identity and state fields. For
 * immediate invoices with the Intrastat module licensed, the destination's IdAnagrafica is also
 * taken from the source footer's reference registry id. Each destination row created also receives
 * agent detail lines: the source row's lines are cloned in and relinked to the new row through its
 * evasion details. They are then recomputed for discount and commission, and the totals are
 * recalculated. Each step works on the lines the previous one added or relinked.
 */
using System.Linq;
using Pellarex.Common;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Agenti;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public class TrasformazioneDocumentoVenditaEngine : TrasformazioneDocumentiEngine
    {

        protected TrasformazioneDocumentoVenditaEngine(string itemName) : base(itemName)
        {
        }

        protected TrasformazioneDocumentiEntity Entity
        {
            get { return this.mEntity as TrasformazioneDocumentiEntity; }
        }
        #region Metodi protetti

        protected override void CompilaCodaDestinazione()
        {
            base.CompilaCodaDestinazione();
            // Fields listed by CampiEsclusiCodaPA are not copied, so the destination keeps its own
            // IdDocumento and state values.
            EntityMapper.Copy(((DocumentoVenditaEntity) mEntitySorgente).CodaPA, ((DocumentoVenditaEntity) mEntityDestinazione).CodaPA, CampiEsclusiCodaPA());
            // TipoDocumentoDestinazione is the one a subclass set in ImpostaTipiDocumento; the DDT
            // engine always sets FatturaImmediata, so with Intrastat enabled it always takes this
            // branch.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaImmediata && LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
            {
                mEntityDestinazione.IdAnagrafica = ((DocumentoVenditaEntity) mEntitySorgente).CodaDocumento.IdAnagraficaRiferimento;
            }
        }

        protected override R CreaRigaDocumento<R>(RigaDocumentoOperativo rigaSorgente)
        {
            R riga = base.CreaRigaDocumento<R>(rigaSorgente);
            RigaDocumentoVendita rigaDest = riga as RigaDocumentoVendita;
            // Order matters: clone the source row's agent lines, rewrite their ids to the new row,
            // recompute them (selected by the new IdRiga), then total provisions and discounts.
            AssegnaDettagliAgenti(rigaSorgente.IdDocumento, rigaSorgente.IdRiga);
            AggiornaIdRigaDettaglioAgenti(rigaDest);
            AggiornaDettaglioAgenti(rigaDest);
            ((DocumentoVenditaEntity) mEntityDestinazione).CalcolaTotaliProvvigioniSconti(riga, mEntityDestinazione.DettaglioAgentiEDI);
            return riga;
        }

        protected virtual void AssegnaDettagliAgenti(int idDoc, int idRiga)
        {
            List<RigaDettaglioAgenti> righeAgenti = new List<RigaDettaglioAgenti>();
            // Matches agent lines on both source document id and source row id; the clones are
            // added in one batch, and an empty list is passed when none match.
            foreach(RigaDettaglioAgenti rigaAgenti in mEntitySorgente.DettaglioAgentiEDI.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList())
            {
                var newRigaAgenti = rigaAgenti.Clone() as RigaDettaglioAgenti;
                righeAgenti.Add(newRigaAgenti);
            }
            ((DocumentoVenditaEntity) mEntityDestinazione).AddDettaglioAgenti(righeAgenti);
        }

        /// <summary>
        /// Aggiorna idDocumento, numero riga e idRiga
        /// </summary>
        protected virtual void AggiornaIdRigaDettaglioAgenti(RigaDocumentoVendita riga)
        {
            // Nothing to relink when the source has no agent lines.
            if(mEntitySorgente.DettaglioAgentiEDI.Count > 0)
            { 
                // Only evasion lines of this destination row that point to a linked document
                // (TipoDocumentoCollegato not zero) are used.
                IEnumerable<RigaDettaglioEvasioneCommon> righeEvase = ((DocumentoCommonEntity)mEntityDestinazione)
                                                                                        .DettaglioEvasione
                                                                                        .Cast<RigaDettaglioEvasioneCommon>()
                                                                                        .Where(evasione => evasione.IdRiga == riga.IdRiga && evasione.TipoDocumentoCollegato != 0);
                // Grouping on linked type, document and row collapses duplicates, so a source row
                // evaded in several lines yields one link.
                List<DocumentiCollegati> righeCollegate = righeEvase.GroupBy(evasione => new { evasione.TipoDocumentoCollegato, evasione.IdDocumentoCollegato, evasione.IdRigaDocumentoCollegato })
                                .Select((grouping) => new DocumentiCollegati()
                                {
                                    TipoDocumentoCollegato = grouping.Key.TipoDocumentoCollegato,
                                    IdDocumentoCollegato = grouping.Key.IdDocumentoCollegato,
                                    IdRigaDocumentoCollegato = grouping.Key.IdRigaDocumentoCollegato
                                }).ToList();

                // Clones still carry source ids, so they match a link on document and then on row.
                // Their ids and row number are rewritten to the destination row: a clone with
                // IdDocumento 40, IdRiga 3, linked to document 40 row 3, takes the new row's
                // IdDocumento, IdRiga and NumeroRiga.
                foreach (RigaDettaglioAgenti righeAgentiJoin in righeCollegate.Join(((DocumentoVenditaEntity)mEntityDestinazione).DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>(), rigaEvasa => rigaEvasa.IdDocumentoCollegato, rigaAgenti => rigaAgenti.IdDocumento, (rigaEvasa, rigaAgenti) => new { rigaEvasa, rigaAgenti }).Where(a => a.rigaEvasa.IdRigaDocumentoCollegato == a.rigaAgenti.IdRiga).Select(a => a.rigaAgenti))
                {
                    righeAgentiJoin.IdDocumento = riga.IdDocumento;
                    righeAgentiJoin.IdRiga = riga.IdRiga;
                    righeAgentiJoin.NumeroRiga = riga.NumeroRiga; 
                }
            }
        }

        protected virtual void AggiornaDettaglioAgenti(RigaDocumentoVendita riga)
        {
            if(mEntitySorgente.DettaglioAgentiEDI.Count > 0)
            { 
                // Selects by the destination row's IdRiga, so it only finds lines relinked by
                // AggiornaIdRigaDettaglioAgenti.
                foreach (RigaDettaglioAgenti rigaAgenti in ((DocumentoVenditaEntity) mEntityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga).ToList())
                {
                    // The agent discount uses the source exchange rate with the destination row's
                    // quantity and unit value. The customer row discount passed in is computed
                    // with the destination's exchange rate and settings.
                    rigaAgenti.CalcolaSconto(mEntitySorgente.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity) mEntityDestinazione).CalcolaScontoRigaCliente(riga, mEntityDestinazione.CambioDocumentoEDI, true, mEntityDestinazione.Impostazioni.NoScontoSuOmaggio, mEntityDestinazione.Impostazioni.TipoScontoListino, mEntityDestinazione.Impostazioni.ScontoAValoreUnitario));
                    // Commission is based on the row's taxable amount and CONAI amount, each with
                    // its VB counterpart.
                    rigaAgenti.CalcolaProvvigione(mEntitySorgente.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, false);
                }
            }
        }

        /// <summary>
        /// Identity and state fields kept out of the PA footer copy; derived engines can extend the
        /// list.
        /// </summary>
        protected virtual List<string> CampiEsclusiCodaPA()
        {
            return new List<string>()
                   {
                       "IdDocumento",
                       "EntityState",
                       "State"
                   };
        }
        #endregion
    }
}
