/*
 * Adjusts quantities, links and analytic rows on the document held in mDocumentoOperativoEntity
 * while an import runs, changing the entities in place. One routine reads the quantities of linked
 * parent rows from PASDocRighe and spreads each row's quantity to evade over the linked
 * received-DDT rows in proportion. Another appends the cost-centre and job expense rows kept in
 * two engine dictionaries to the document's analytic movements. The last two work on
 * movement-detail lists: one moves the link of paired return details from one side to the other,
 * and the other subtracts evaded quantities and returns the details it reduced.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Fido;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Importatore
{
    public partial class ImportatoreEngine : ModalEngineBase
    {
        /// <summary>
        /// Example: two linked parent rows with Qta 4 and 6 give a total of 10. A received-DDT row
        /// with Quantita 4 under an operative row with QuantitaDaEvadere 5 then gets 4 / 10 * 5 =
        /// 2.
        /// </summary>
        protected virtual void ImpostaQtasuLavorazioni()
        {
            decimal quantitaDaEvadere = decimal.One;
            int idRigaPadreCollegata = 0;
            int testaPadreCollegato = 0;
            foreach (RigaDocumentoOperativo rigaDocumentoOperativo in this.mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Where<RigaDocumentoOperativo>(x => x.TipoRiga == TipoRigaDocumento.Riga))
            {
                decimal totalecollegato = 0M;
                idRigaPadreCollegata = 0;
                testaPadreCollegato = 0;
                List<RigaDettaglioEvasioneCommon> list = this.mDocumentoOperativoEntity.DettaglioEvasione
                    .Where(a => a.IdDocumento == rigaDocumentoOperativo.IdDocumento && a.IdRiga == rigaDocumentoOperativo.IdRiga)
                    .ToList();

                // The builder, connection and table are shared by all the details of this row and
                // are cleared on each pass.
                StringBuilder stringBuilder = new StringBuilder();
                DataDB dbcreate = DataDBFactory.DBCreate();
                DataTable table = new DataTable();
                foreach (RigaDettaglioEvasioneCommon dettaglioEvasioneCommon in list)
                {
                    stringBuilder.Clear();
                    // Clearing the table keeps rows from the previous detail's query out of the
                    // sum.
                    table.Clear();
                    stringBuilder.Append("SELECT Qta ");
                    stringBuilder.Append("FROM PASDocRighe ");
                    // The ids are formatted straight into the SQL text, so each detail sends one
                    // query.
                    stringBuilder.AppendFormat("WHERE IdDoc = {0} ", (object)dettaglioEvasioneCommon.IdDocumentoCollegato);
                    stringBuilder.AppendFormat("AND  IdRiga = {0} ", (object)dettaglioEvasioneCommon.IdRigaDocumentoCollegato);

                    dbcreate.ExecuteRead(table, stringBuilder.ToString());
                    if (table.Rows.Count > 0)
                    {
                        // Every returned row adds to the row's total. A detail with no matching
                        // record adds nothing.
                        foreach (DataRow row in table.Rows)
                            totalecollegato += row.GetField<decimal>("Qta");
                    }

                    // Only the ids of the last detail read are kept.
                    idRigaPadreCollegata = dettaglioEvasioneCommon.IdRigaDocumentoCollegato;
                    testaPadreCollegato = dettaglioEvasioneCommon.IdDocumentoCollegato;
                }
                // This is the operative row's own quantity, which is shared out among the matching
                // DDT rows below.
                quantitaDaEvadere = rigaDocumentoOperativo.QuantitaDaEvadere;
                // The filter uses only the parent document of the last detail read, not every
                // parent the row links to.
                List<RigaDettaglioEvasioneCommon> lista = this.mDocumentoOperativoEntity.DettaglioEvasione
                    .Where(x => x.IdDocumento == testaPadreCollegato).ToList();

                foreach (RigaDettaglioEvasioneCommon rigaEvasione in lista)
                {
                    // Looks for a received-DDT row that links back to this operative row and sits
                    // on the same document and row as the evasion detail. FirstOrDefault gives
                    // null when none exists.
                    RigaDocumentoOperativo rigaDocumentoDdtRicevuto =
                        this.mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTRicevuto>()
                        .Where(a =>
                            a.IdDocumentoDdtRicevutoCollegato == rigaDocumentoOperativo.IdDocumento &&
                            a.IdRigaDdtRicevutoCollegato == rigaDocumentoOperativo.IdRiga &&
                            a.IdDocumento == rigaEvasione.IdDocumento && a.IdRiga == rigaEvasione.IdRiga).FirstOrDefault();
                    // The zero check prevents a division by zero when no linked quantity was read.
                    // Only DDT rows tied to the last parent row are changed.
                    if (rigaDocumentoDdtRicevuto != null && rigaDocumentoDdtRicevuto.RigaCollegata == idRigaPadreCollegata && totalecollegato != 0M)
                        rigaDocumentoDdtRicevuto.QuantitaDaEvadere = rigaDocumentoDdtRicevuto.Quantita / totalecollegato * quantitaDaEvadere;
                }
            }
        }

        /// <summary>
        /// The dictionary keys are ignored. Every list in each dictionary is appended in
        /// enumeration order, cost-centre rows first and then job rows.
        /// </summary>
        private void AggiungiRigheSpeseAnalitica()
        {
            if (this.mRigheSpeseCdcDettagli != null && this.mRigheSpeseCdcDettagli.Count() > 0)
            {
                foreach (KeyValuePair<int, List<Pellarex.Common.RigaMovimentoAnaliticoCdcCollegatoEntity>> righeSpeseCdcDettaglio in this.mRigheSpeseCdcDettagli)
                {
                    foreach (Pellarex.Common.RigaMovimentoAnaliticoCdcCollegatoEntity newItem in righeSpeseCdcDettaglio.Value)
                        this.mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Add(newItem);
                }
            }
            // This early return comes after the cost-centre block, so cost-centre rows are still
            // added when there are no job rows.
            if (this.mRigheSpeseCommessa == null || this.mRigheSpeseCommessa.Count() <= 0)
                return;
            foreach (KeyValuePair<int, List<Pellarex.Common.RigaMovimentoAnaliticoComCollegatoEntity>> righeSpeseCommessa in this.mRigheSpeseCommessa)
            {
                foreach (Pellarex.Common.RigaMovimentoAnaliticoComCollegatoEntity newItem in righeSpeseCommessa.Value)
                    this.mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.Add(newItem);
            }
        }

        /// <summary>
        /// For each detail with a non-zero link, its partner becomes the available (Positivo) side
        /// pointing back at it, and the detail itself becomes an Impegno with its link fields set
        /// to 0.
        /// </summary>
        private void ModificaLinkDettagliReso(
          List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione)
        {
            // ToList fixes the set before the loop. Example: A (NrDettaglioMovimentazione 1, link
            // 2) and B (2, link 0); only A is visited, after which B links to 1 and A's link is 0.
            foreach (RigaDettaglioMovimentazioneBase riga in Enumerable.Where<RigaDettaglioMovimentazioneBase>(dettaglioMovimentazione, a => a.NrDettaglioMovimentazioneLink != 0).ToList())
            {
                // FirstOrDefault gives null when no partner exists; the partner is a sibling on
                // the same document and row, with a different NrDettaglio, whose
                // NrDettaglioMovimentazione equals the link.
                RigaDettaglioMovimentazioneBase dettaglioMovimentazioneBase = Enumerable.FirstOrDefault<RigaDettaglioMovimentazioneBase>(Enumerable.Where<RigaDettaglioMovimentazioneBase>(dettaglioMovimentazione, a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio != riga.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazioneLink));
                if (dettaglioMovimentazioneBase != null)
                {
                    dettaglioMovimentazioneBase.FlagQtaDisponibile = Segno.Positivo;
                    dettaglioMovimentazioneBase.NrDettaglioMovimentazioneLink = riga.NrDettaglioMovimentazione;
                    dettaglioMovimentazioneBase.NrDettaglioMovOriginale = riga.NrDettaglioMovimentazione;
                    dettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = riga.NrDettaglioMovimentazione;
                    riga.NrDettaglioMovimentazioneLink = 0;
                    riga.NrDettaglioMovOriginale = 0;
                    riga.NrRigaDettaglioFiltrato = 0;
                    riga.FlagQtaDisponibile = Segno.Impegno;
                }
            }
        }

        /// <summary>
        /// Returns each reduced movement detail once. If dettaglioEvasione or
        /// dettagliMovimentazione is null, the list comes back empty and nothing is changed.
        /// </summary>
        private List<Pellarex.Common.RigaDettaglioMovimentazioneBase> CancellaDettagliMovimentazioneEvasi(
          List<Pellarex.Common.RigaDettaglioMovimentazioneBase> dettagliMovimentazione,
          List<Pellarex.Common.RigaDettaglioEvasioneCommon> dettaglioEvasione)
        {
            List<Pellarex.Common.RigaDettaglioMovimentazioneBase> dettaglioMovimentazioneBaseList = new List<Pellarex.Common.RigaDettaglioMovimentazioneBase>();
            if (dettaglioEvasione != null)
            {
                // Closed evasion details are skipped, so their quantities are never subtracted.
                using (IEnumerator<Pellarex.Common.RigaDettaglioEvasioneCommon> enumerator = dettaglioEvasione.Where<Pellarex.Common.RigaDettaglioEvasioneCommon>(a => !a.Chiusa).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Pellarex.Common.RigaDettaglioEvasioneCommon rigaEvasione = enumerator.Current;
                        if (rigaEvasione != null)
                        {
                            decimal qtaEvasa = 0M;
                            decimal qtaEvasaBase = 0M;

                            if (dettagliMovimentazione != null)
                            {
                                // A movement detail matches an evasion detail only when document,
                                // row, detail number and movement number all agree.
                                Pellarex.Common.RigaDettaglioMovimentazioneBase movimentazioneBase = dettagliMovimentazione
                                   .Where(a => a.IdDocumento == rigaEvasione.IdDocumento && a.IdRiga == rigaEvasione.IdRiga && a.NrDettaglio == rigaEvasione.NrDettaglio && a.NrDettaglioMovimentazione == rigaEvasione.NrDettaglioMovimentazione)
                                   .FirstOrDefault();

                                // The plain evaded quantities are used when the source and target
                                // families are the same or the destination is DDTEmesso or
                                // ResoVendite. Otherwise the cross-area quantities are used.
                                if (this.mFamigliaSource == this.mFamiglia || this.Entity.Destination == TipologiaDocumento.DDTEmesso || this.Entity.Destination == TipologiaDocumento.ResoVendite)
                                {
                                    qtaEvasa = rigaEvasione.QtaEvasa;
                                    qtaEvasaBase = rigaEvasione.QtaEvasaBase;
                                }
                                else
                                {
                                    qtaEvasa = rigaEvasione.QtaCrossAreaEvasa;
                                    qtaEvasaBase = rigaEvasione.QtaCrossAreaEvasaBase;
                                }
                                if (movimentazioneBase != null)
                                {
                                    // Example: QtaDettaglio 10 with 3 evaded leaves 7. Several
                                    // open evasion details with the same keys each subtract from
                                    // the same movement detail.
                                    movimentazioneBase.QtaDettaglio = movimentazioneBase.QtaDettaglio - qtaEvasa;
                                    movimentazioneBase.QtaDettaglioBase = movimentazioneBase.QtaDettaglioBase - qtaEvasaBase;
                                }
                                // The same movement detail can match several evasion details, so
                                // this check adds it to the result only once.
                                if (Enumerable.FirstOrDefault<Pellarex.Common.RigaDettaglioMovimentazioneBase>(Enumerable.Where<Pellarex.Common.RigaDettaglioMovimentazioneBase>(dettaglioMovimentazioneBaseList, a => a.IdDocumento == rigaEvasione.IdDocumento && a.IdRiga == rigaEvasione.IdRiga && a.NrDettaglio == rigaEvasione.NrDettaglio && a.NrDettaglioMovimentazione == rigaEvasione.NrDettaglioMovimentazione)) == null && movimentazioneBase != null)
                                    dettaglioMovimentazioneBaseList.Add(movimentazioneBase);
                            }
                        }
                    }
                }
            }
            return dettaglioMovimentazioneBaseList;
        }
    }
}
