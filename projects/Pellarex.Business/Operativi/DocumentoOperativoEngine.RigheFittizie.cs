/*
 * For imported rows, builds the list of detail entries that need placeholder movement details, and
 * removes a document's dependent data before it is saved again. GetRigheFittizie2 yields one
 * record per distinct detail entry of qualifying rows. GetRigheDaInserire takes one such record
 * and returns the movement-detail numbers already flagged as placeholders from import.
 * DeletePreviousData first reverses linked-row updates with a negative sign, then runs the base
 * deletion, then clears counterpart products, due dates, Intrastat rows, facilitated-tax data,
 * cost centres, jobs and intent declarations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : Common.DocumentoCommonEngine
    {
        /// <summary>
        /// The first join is an inner join whose key fixes NrDettaglio to 2, so a row with no
        /// detail number 2 produces nothing. The evasion join is a left join, so a missing evasion
        /// row gives null. Rows pass the filter only if they are imported, of Articolo or Generico
        /// type, and manage details, locations or variants. The detail itself must not be a
        /// substitute or already fictitious.
        /// </summary>
        protected override IEnumerable<Common.RigheFittizie> GetRigheFittizie2() =>
            from righeDocumento in Entity.GetRigheDocumento<Common.RigaDocumentoBase>()
            join dettaglioRighe in Entity.DettagliMovimentazione
                on new { righeDocumento.IdDocumento, righeDocumento.IdRiga, NrDettaglio = 2 }
                equals new { dettaglioRighe.IdDocumento, dettaglioRighe.IdRiga, dettaglioRighe.NrDettaglio }
                into dettaglioRigheJoin
            from dettaglioRighe in dettaglioRigheJoin
            join dettaglioEvasione in Entity.DettaglioEvasione
                on new { dettaglioRighe.IdDocumento, dettaglioRighe.IdRiga, dettaglioRighe.NrDettaglio, dettaglioRighe.NrDettaglioMovimentazione }
                equals new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione }
                into dettaglioEvasioneJoin
            from dettaglioEvasione in dettaglioEvasioneJoin.DefaultIfEmpty()
            where righeDocumento.RigaImportata &&
                (righeDocumento.GestitoDettagliOrUbicazioni || righeDocumento.GestitoVarianti) &&
                (righeDocumento.TipoRiga == Enum.TipoRigaDocumento.Articolo || righeDocumento.TipoRiga == Enum.TipoRigaDocumento.Generico) &&
                dettaglioRighe.DettaglioSostituzione == 0 && !dettaglioRighe.IsDettaglioFittizio
            select new Common.RigheFittizie
            {
                // Each linked field is chosen on its own: the evasion value wins unless it is
                // missing, 0 or NL, in which case the movement detail's value is used. For
                // example, an evasion IdDocumentoCollegato of 0 falls back to
                // dettaglioRighe.IdDocumentoCollegato, while its non-zero IdRigaDocumentoCollegato
                // is still taken, so one record can mix both sources.
                IdDocumento = righeDocumento.IdDocumento,
                IdRiga = righeDocumento.IdRiga,
                NrDettaglio = dettaglioRighe.NrDettaglio,
                GestitoMatricole = righeDocumento.GestitoMatricole,
                NrDettaglioMovimentazione = dettaglioRighe.NrDettaglioMovimentazione,
                IdDocumentoCollegato = dettaglioEvasione == null || dettaglioEvasione.IdDocumentoCollegato == 0
                    ? dettaglioRighe.IdDocumentoCollegato
                    : dettaglioEvasione.IdDocumentoCollegato,
                IdRigaDocumentoCollegato = dettaglioEvasione == null || dettaglioEvasione.IdRigaDocumentoCollegato == 0
                    ? dettaglioRighe.IdRigaDocumentoCollegata
                    : dettaglioEvasione.IdRigaDocumentoCollegato,
                TipoDocumentoCollegato = dettaglioEvasione == null || dettaglioEvasione.TipoDocumentoCollegato == Enum.TipologiaDocumento.NL
                    ? dettaglioRighe.TipoDocumentoCollegato
                    : dettaglioEvasione.TipoDocumentoCollegato,
                State = righeDocumento.State
            } into p
            group p by new
            {
                // Grouping on every projected field and taking the first of each group removes
                // identical records, for example when several evasion rows resolve to the same
                // linked values.
                p.IdDocumento,
                p.IdRiga,
                p.NrDettaglio,
                p.GestitoMatricole,
                p.NrDettaglioMovimentazione,
                p.IdDocumentoCollegato,
                p.IdRigaDocumentoCollegato,
                p.TipoDocumentoCollegato,
                p.State,
            }
            into g
            select g.First();

        /// <summary>
        /// Matches on the record's document, row, detail and movement numbers, keeping only
        /// non-substitute details flagged DettaglioFittizioDaImportazione. Because the filter pins
        /// NrDettaglioMovimentazione to the record's value, the result has at most one element. The
        /// left join to evasion rows can only repeat that value, and the grouping folds the repeats
        /// back to one.
        /// </summary>
        protected override IEnumerable<int> GetRigheDaInserire(Common.RigheFittizie riga)
            => from dettaglioMovimentazione in Entity.DettagliMovimentazione
                join dettaglioEvasione in Entity.DettaglioEvasione
                on new { dettaglioMovimentazione.IdDocumento, dettaglioMovimentazione.IdRiga, dettaglioMovimentazione.NrDettaglio, dettaglioMovimentazione.NrDettaglioMovimentazione }
                    equals new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione }
                into dettaglioEvasioneJoin
                from dettaglioEvasione in dettaglioEvasioneJoin.DefaultIfEmpty()
                where dettaglioMovimentazione.IdDocumento == riga.IdDocumento
                    && dettaglioMovimentazione.IdRiga == riga.IdRiga
                    && dettaglioMovimentazione.DettaglioSostituzione == 0
                    && dettaglioMovimentazione.DettaglioFittizioDaImportazione
                    && dettaglioMovimentazione.NrDettaglio == riga.NrDettaglio
                    && dettaglioMovimentazione.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione
                select dettaglioMovimentazione.NrDettaglioMovimentazione into p
                group p by p into g
                select g.First();

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            // The third argument to AggiornaRigheDocLink is true only for a BD document that has
            // at least one evasion detail linked to a DL document. Every other case passes false,
            // always with a negative sign to reverse the earlier update.
            if (Entity.TipoDocumento == Enum.TipologiaDocumento.BD)
            {
                if (Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == Enum.TipologiaDocumento.DL).Count() > 0)
                    AggiornaRigheDocLink(db, Enum.Segno.Negativo, true, Entity.IdDocumento);
                else
                    AggiornaRigheDocLink(db, Enum.Segno.Negativo, false, Entity.IdDocumento);
            }
            else
                AggiornaRigheDocLink(db, Enum.Segno.Negativo, false, Entity.IdDocumento);

            // Base deletion runs after the link reversal and before the cleanups below, which
            // still read their keys and flags from Entity.
            base.DeletePreviousData(db, primaryKeyValue);

            if (Entity.ProprietaEDI.AggiornaProdottiControparte)
                UpdateProdottiClienteFornitore(db, Enum.Segno.Negativo);

            if (Entity.GeneraScadenze)
            {
                // Due dates are removed under two keys: the linked-entity type and id, then the
                // document's own type and id.
                var scadenze = CreateDataLayer<Scadenziario.ScadenzeDataLayer>("ScadenzeDataLayer");
                scadenze.EliminaScadenze(db, Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
                scadenze.EliminaScadenze(db, Entity.TipoDocumento, Entity.IdDocumento);
            }
            // Intrastat rows are removed for the same two keys, whatever the value of
            // GeneraScadenze.
            var intrastat = CreateDataLayer<Intrastat.IntrastatDataLayer>("IntrastatDataLayer");
            intrastat.Delete(db, Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
            intrastat.Delete(db, Entity.TipoDocumento, Entity.IdDocumento);

            if (Entity.GeneraFiscalitaAgevolata)
            {
                var datiFiscalitaAgevolataDL =
                    CreateDataLayer<Common.DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
                // Unlike the two blocks above, only the linked-entity key is used here.
                datiFiscalitaAgevolataDL.EliminaFiscalitaAgevolata(db, Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
            }
            // These three cleanups run on every call, after all the conditional steps.
            DeletePreviousData_CentriDiCosto(db);
            DeletePreviousData_Commesse(db);
            DeletePreviousData_DichiarazioneIntento(db);
        }
    }
}
