/*
 * Builds the withholding and social-security lines of a payment journal entry for one closed
 * schedule. ImpostaRighePagamento compares the entity's ScadenzeChiusura rows with the schedule
 * rows already present to decide whether existing lines may be updated in place. It then calls the
 * IRPEF, ENASARCO, INPS and INAIL helpers in that order, each only when its totals are nonzero.
 * Each helper searches GetRigheContabili by account code, and usually by currency, and updates the
 * line it finds when updating is allowed; otherwise it adds a new line with type Previdenziale.
 * The accounting section chooses which amount pair of the add and update calls receives each
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    public abstract partial class PrimaNotaEntity : DocumentoEntityBase
    {
        /// <summary>
        /// The plain and VB totals act only as gates for each category. The IRPEF and ENASARCO
        /// amounts come from their TotaliChiusuraPercipienti lists, and the INPS and INAIL amounts
        /// come from the plain and VB totals. idAnagrafica is passed on only to the ENASARCO
        /// helper.
        /// </summary>
        public void ImpostaRighePagamento(
            TipoSezioneContabile sezioneContabile, decimal totaleIrpef, decimal totaleIrpefVB, decimal totaleEnasarco,
            decimal totaleEnasarcoVB, decimal totaleInps, decimal totaleInpsVB, decimal totaleInail,
            decimal totaleInailVB, List<TotaliChiusuraPercipienti> totaleChiusureIrpef,
            List<TotaliChiusuraPercipienti> totaleChiusureEnasarco, decimal contributiInpsAzienda,
            decimal contributiInpsAziendaVB, decimal contributiInailAzienda, decimal contributiInailAziendaVB,
            string codiceDivisa, Cambio cambioEDI, int idAnagrafica, int idScadenzaRiga, int idRigaFornitore,
            string partita, string commento, List<RigaScadenza> scadenzeGiaPresenti)
        {
            // Keeps only the closing rows of this schedule that carry at least one nonzero VB
            // withholding or contribution amount. Rows whose VB amounts are all zero take no part
            // in the checks below.
            var righeScadenzaFiltrate = ScadenzeChiusura.Where(
                a => a.IdScadenza == idScadenzaRiga && (a.ImportoIrpefVB != 0 || a.ImportoInpsVB != 0 ||
                                                        a.ImportoInailVB != 0 || a.ImportoEnasarcoVB != 0)).ToList();
            // More than one such row means several closings share the supplier row. The helpers
            // then limit their lookup to lines whose IdRiga is above the supplier row's.
            var chiusuraFornitoreStessaRiga = righeScadenzaFiltrate.Count() > 1;
            // True when both lists have the same count and the same set of (IdScadenza,
            // IdDocumento, IdAnagrafica, ImportoChiusura) tuples. Anonymous types compare by
            // value, and Except checks both directions. Except yields distinct elements, so
            // duplicates collapse and only the count check sees them.
            var righeEdit = righeScadenzaFiltrate.Count == scadenzeGiaPresenti.Count &&
                            !righeScadenzaFiltrate.Select(x => new { x.IdScadenza, x.IdDocumento, x.IdAnagrafica, x.ImportoChiusura })
                                .Except(scadenzeGiaPresenti.Select(y => new { y.IdScadenza, y.IdDocumento, y.IdAnagrafica, y.ImportoChiusura }))
                                .Any() &&
                            !scadenzeGiaPresenti.Select(y => new { y.IdScadenza, y.IdDocumento, y.IdAnagrafica, y.ImportoChiusura })
                                .Except(righeScadenzaFiltrate.Select(x => new { x.IdScadenza, x.IdDocumento, x.IdAnagrafica, x.ImportoChiusura }))
                                .Any();
            // Same test without ImportoChiusura, so it still holds when only the closed amount
            // changed. For example, one filtered row and one present row with equal ids but
            // amounts 100 and 120 give righeEdit false and cambioDeleted true.
            var cambioDeleted = righeScadenzaFiltrate.Count == scadenzeGiaPresenti.Count &&
                                !righeScadenzaFiltrate.Select(x => new { x.IdScadenza, x.IdDocumento, x.IdAnagrafica })
                                    .Except(scadenzeGiaPresenti.Select(y => new { y.IdScadenza, y.IdDocumento, y.IdAnagrafica }))
                                    .Any() &&
                                !scadenzeGiaPresenti.Select(y => new { y.IdScadenza, y.IdDocumento, y.IdAnagrafica })
                                    .Except(righeScadenzaFiltrate.Select(x => new { x.IdScadenza, x.IdDocumento, x.IdAnagrafica }))
                                    .Any();
            // With detailed withholding registrations off this is always true. With them on, it is
            // true only if at least one of chiusuraFornitoreStessaRiga, cambioDeleted or righeEdit
            // holds. In the example above (setting on, one row each, amounts 100 and 120),
            // cambioDeleted makes it true, so the helpers update the lines they find instead of
            // adding new ones.
            var aggiornaRigheEdit = !Impostazioni.RegistrazioniRitenuteDettagliate ? true : Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga ? true : Impostazioni.RegistrazioniRitenuteDettagliate & cambioDeleted ? true : Impostazioni.RegistrazioniRitenuteDettagliate & righeEdit ? true : false;
            // Each helper reassigns this parameter before reading it, so the null passed here does
            // not affect the lookups.
            PrimaNotaRigaContabileBase rigacontabile = null;

            // IRPEF runs first and writes one line per entry of totaleChiusureIrpef.
            if (totaleIrpef != 0 || totaleIrpefVB != 0)
                ImpostaRigheIRPEF(sezioneContabile, totaleChiusureIrpef, codiceDivisa, cambioEDI, idRigaFornitore,
                    partita, commento, chiusuraFornitoreStessaRiga, aggiornaRigheEdit, rigacontabile);

            // ENASARCO reads elements 0 and possibly 1 of its list, so the list must be non-empty
            // whenever these totals are nonzero.
            if (totaleEnasarco != 0 || totaleEnasarcoVB != 0)
                ImpostaRigheENASARCO(sezioneContabile, totaleChiusureEnasarco, codiceDivisa, cambioEDI, idAnagrafica,
                    idRigaFornitore, partita, commento, chiusuraFornitoreStessaRiga, aggiornaRigheEdit, rigacontabile);
            // INPS and INAIL share the same two-line pattern: a withholding line on the fund
            // account, plus a cost line when the company contribution differs.
            if (totaleInps != 0 || totaleInpsVB != 0)
                ImpostaRigheINPS(sezioneContabile, totaleInps, totaleInpsVB, contributiInpsAzienda, contributiInpsAziendaVB,
                    codiceDivisa, cambioEDI, idRigaFornitore, partita, commento, chiusuraFornitoreStessaRiga,
                    aggiornaRigheEdit, rigacontabile);
            if (totaleInail != 0 || totaleInailVB != 0)
                ImpostaRigheINAIL(sezioneContabile, totaleInail, totaleInailVB, contributiInailAzienda,
                    contributiInailAziendaVB, codiceDivisa, cambioEDI, idRigaFornitore, partita, commento,
                    chiusuraFornitoreStessaRiga, aggiornaRigheEdit, rigacontabile);
        }

        /// <summary>
        /// totaleInail goes on ContoInail. contributiInailAzienda goes on ContoCostoInail, but only
        /// when it differs from totaleInail. Dare places the withholding in the third and fourth
        /// amount arguments and the cost in the first and second; the other section swaps them.
        /// </summary>
        private void ImpostaRigheINAIL(TipoSezioneContabile sezioneContabile, decimal totaleInail, decimal totaleInailVB,
            decimal contributiInailAzienda, decimal contributiInailAziendaVB, string codiceDivisa, Cambio cambioEDI,
            int idRigaFornitore, string partita, string commento, bool chiusuraFornitoreStessaRiga,
            bool aggiornaRigaDettagliata, PrimaNotaRigaContabileBase rigacontabile)
        {
            // In detailed mode with a shared supplier row, only lines after
            // Math.Abs(idRigaFornitore) match. A supplier id of -5, for instance, restricts
            // matches to IdRiga 6 and above. FirstOrDefault takes the first match in the order
            // GetRigheContabili returns.
            if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                rigacontabile = GetRigheContabili().Where(r =>
                    r.CodiceConto == Impostazioni.ContoInail && r.CodiceDivisa == codiceDivisa &&
                    r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
            else
                rigacontabile = GetRigheContabili().Where(r =>
                    r.CodiceConto == Impostazioni.ContoInail && r.CodiceDivisa == codiceDivisa).FirstOrDefault();

            // Any section other than Dare goes to the else branch with the amount pairs mirrored.
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                if (rigacontabile != null && aggiornaRigaDettagliata)
                    AggiornaRigaContabilePercipienti(0, 0, totaleInail, totaleInailVB, rigacontabile,
                        chiusuraFornitoreStessaRiga);
                else
                    AggiungiRigaContabilePercipienti(0, 0, totaleInail, totaleInailVB, TipoRigaPrimaNota.Previdenziale,
                        Impostazioni.ContoInail, commento, codiceDivisa, cambioEDI, partita);


                // The comparison uses the plain amounts, not the VB ones. Equal values, such as 50
                // and 50, skip the cost line entirely.
                if (totaleInail != contributiInailAzienda)
                {
                    // The cost line lookup filters by account only, without currency. The update
                    // call passes an extra true, which the withholding line update does not pass.
                    if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInail && r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
                    else
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInail).FirstOrDefault();

                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(contributiInailAzienda, contributiInailAziendaVB, 0, 0,
                            rigacontabile, chiusuraFornitoreStessaRiga, true);
                    else
                        AggiungiRigaContabilePercipienti(contributiInailAzienda, contributiInailAziendaVB, 0,
                            0, TipoRigaPrimaNota.Previdenziale, Impostazioni.ContoCostoInail, commento, codiceDivisa, cambioEDI, partita);
                }
            }
            else
            {
                // Mirror of the Dare branch: the withholding amount moves to the first pair.
                if (rigacontabile != null && aggiornaRigaDettagliata)
                    AggiornaRigaContabilePercipienti(totaleInail, totaleInailVB, 0, 0, rigacontabile, chiusuraFornitoreStessaRiga);
                else
                    AggiungiRigaContabilePercipienti(totaleInail, totaleInailVB, 0, 0, TipoRigaPrimaNota.Previdenziale,
                        Impostazioni.ContoInail, commento, codiceDivisa, cambioEDI, partita);

                // Same cost line step as in Dare, with the company contribution in the second
                // pair.
                if (totaleInail != contributiInailAzienda)
                {
                    if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInail && r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
                    else
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInail).FirstOrDefault();

                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(0, 0, contributiInailAzienda, contributiInailAziendaVB,
                            rigacontabile, chiusuraFornitoreStessaRiga, true);
                    else
                        AggiungiRigaContabilePercipienti(0, 0, contributiInailAzienda,
                            contributiInailAziendaVB,
                            TipoRigaPrimaNota.Previdenziale, Impostazioni.ContoCostoInail, commento, codiceDivisa, cambioEDI, partita);
                }
            }
        }

        /// <summary>
        /// Same structure as the INAIL helper, using ContoInps for the withholding line and
        /// ContoCostoInps for the cost line.
        /// </summary>
        private void ImpostaRigheINPS(TipoSezioneContabile sezioneContabile, decimal totaleInps, decimal totaleInpsVB,
            decimal contributiInpsAzienda, decimal contributiInpsAziendaVB, string codiceDivisa, Cambio cambioEDI,
            int idRigaFornitore, string partita, string commento, bool chiusuraFornitoreStessaRiga,
            bool aggiornaRigaDettagliata, PrimaNotaRigaContabileBase rigacontabile)
        {
            // The lookup rules are identical to INAIL's: account and currency, plus the IdRiga
            // bound only in detailed mode with a shared supplier row.
            if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                rigacontabile = GetRigheContabili().Where(r =>
                    r.CodiceConto == Impostazioni.ContoInps && r.CodiceDivisa == codiceDivisa &&
                    r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
            else
                rigacontabile = GetRigheContabili().Where(r =>
                    r.CodiceConto == Impostazioni.ContoInps && r.CodiceDivisa == codiceDivisa).FirstOrDefault();

            // Dare places totaleInps in the third and fourth amount arguments.
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                if (rigacontabile != null && aggiornaRigaDettagliata)
                    AggiornaRigaContabilePercipienti(0, 0, totaleInps, totaleInpsVB, rigacontabile,
                        chiusuraFornitoreStessaRiga);
                else
                    AggiungiRigaContabilePercipienti(0, 0, totaleInps, totaleInpsVB,
                        TipoRigaPrimaNota.Previdenziale, Impostazioni.ContoInps, commento, codiceDivisa, cambioEDI, partita);

                // The cost line is written only when the plain INPS total differs from the company
                // contribution, and its lookup ignores currency.
                if (totaleInps != contributiInpsAzienda)
                {
                    if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInps && r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
                    else
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInps).FirstOrDefault();

                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(contributiInpsAzienda, contributiInpsAziendaVB, 0, 0,
                            rigacontabile, chiusuraFornitoreStessaRiga, true);
                    else
                        AggiungiRigaContabilePercipienti(contributiInpsAzienda, contributiInpsAziendaVB, 0, 0,
                            TipoRigaPrimaNota.Previdenziale, Impostazioni.ContoCostoInps, commento, codiceDivisa, cambioEDI, partita);
                }
            }
            else
            {
                if (rigacontabile != null && aggiornaRigaDettagliata)
                    AggiornaRigaContabilePercipienti(totaleInps, totaleInpsVB, 0, 0, rigacontabile, chiusuraFornitoreStessaRiga);
                else
                    AggiungiRigaContabilePercipienti(totaleInps, totaleInpsVB, 0, 0, TipoRigaPrimaNota.Previdenziale,
                        Impostazioni.ContoInps, commento, codiceDivisa, cambioEDI, partita);

                if (totaleInps != contributiInpsAzienda)
                {
                    if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInps && r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
                    else
                        rigacontabile = GetRigheContabili().Where(r =>
                            r.CodiceConto == Impostazioni.ContoCostoInps).FirstOrDefault();

                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(0, 0, contributiInpsAzienda, contributiInpsAziendaVB, rigacontabile,
                            chiusuraFornitoreStessaRiga, true);
                    else
                        AggiungiRigaContabilePercipienti(0, 0, contributiInpsAzienda,
                            contributiInpsAziendaVB, TipoRigaPrimaNota.Previdenziale, Impostazioni.ContoCostoInps, commento, codiceDivisa, cambioEDI, partita);
                }
            }
        }

        /// <summary>
        /// The first list entry gives the account and amounts of the main ENASARCO line. A second
        /// entry, if present, produces a counter line in the opposite amount pair.
        /// </summary>
        private void ImpostaRigheENASARCO(TipoSezioneContabile sezioneContabile,
            List<TotaliChiusuraPercipienti> totaleChiusureEnasarco, string codiceDivisa, Cambio cambioEDI, int idAnagrafica,
            int idRigaFornitore, string partita, string commento, bool chiusuraFornitoreStessaRiga,
            bool aggiornaRigaDettagliata, PrimaNotaRigaContabileBase rigacontabile)
        {
            // Indexing [0] throws ArgumentOutOfRangeException on an empty list.
            if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                rigacontabile = GetRigheContabili().Where(r =>
                    r.CodiceConto == totaleChiusureEnasarco[0].Conto && r.CodiceDivisa == codiceDivisa &&
                    r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
            else
                rigacontabile = GetRigheContabili().Where(r =>
                    r.CodiceConto == totaleChiusureEnasarco[0].Conto && r.CodiceDivisa == codiceDivisa).FirstOrDefault();

            // In Dare, entry 0 fills the third and fourth amount arguments and entry 1 fills the
            // first and second.
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                // A new line also receives idAnagrafica and the ContoEnasarco of the first entry
                // that has one. First throws InvalidOperationException if no entry does.
                if (rigacontabile != null && aggiornaRigaDettagliata)
                    AggiornaRigaContabilePercipienti(0, 0, totaleChiusureEnasarco[0].Totale,
                        totaleChiusureEnasarco[0].TotaleVB, rigacontabile, chiusuraFornitoreStessaRiga);
                else
                    AggiungiRigaContabilePercipienti(0, 0, totaleChiusureEnasarco[0].Totale,
                        totaleChiusureEnasarco[0].TotaleVB, TipoRigaPrimaNota.Previdenziale,
                        totaleChiusureEnasarco[0].Conto, commento, codiceDivisa, cambioEDI, partita, idAnagrafica,
                        totaleChiusureEnasarco.First(r => r.ContoEnasarco != null).ContoEnasarco);

                // Any count other than 1 reads entry 1, so entries beyond index 1 are never
                // written.
                if (totaleChiusureEnasarco.Count != 1)
                {
                    // This lookup filters on the account only, ignoring both currency and the
                    // IdRiga bound used for entry 0.
                    rigacontabile = GetRigheContabili().Where(r =>
                        r.CodiceConto == totaleChiusureEnasarco[1].Conto).FirstOrDefault();
                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(totaleChiusureEnasarco[1].Totale,
                            totaleChiusureEnasarco[1].TotaleVB, 0, 0, rigacontabile, chiusuraFornitoreStessaRiga);
                    else
                        AggiungiRigaContabilePercipienti(totaleChiusureEnasarco[1].Totale,
                            totaleChiusureEnasarco[1].TotaleVB, 0, 0, TipoRigaPrimaNota.Previdenziale,
                            totaleChiusureEnasarco[1].Conto, commento, codiceDivisa, cambioEDI, partita);
                }
            }
            else
            {
                // Mirror of the Dare branch: entry 0 moves to the first amount pair and keeps the
                // idAnagrafica and ContoEnasarco arguments.
                if (rigacontabile != null && aggiornaRigaDettagliata)
                    AggiornaRigaContabilePercipienti(totaleChiusureEnasarco[0].Totale, totaleChiusureEnasarco[0].TotaleVB, 0, 0, rigacontabile, chiusuraFornitoreStessaRiga);
                else
                    AggiungiRigaContabilePercipienti(totaleChiusureEnasarco[0].Totale,
                        totaleChiusureEnasarco[0].TotaleVB, 0, 0, TipoRigaPrimaNota.Previdenziale,
                        totaleChiusureEnasarco[0].Conto, commento, codiceDivisa, cambioEDI, partita, idAnagrafica,
                        totaleChiusureEnasarco.First(r => r.ContoEnasarco != null).ContoEnasarco);

                // Entry 1 goes to the third and fourth amount arguments in this section.
                if (totaleChiusureEnasarco.Count != 1)
                {
                    rigacontabile = GetRigheContabili().Where(r =>
                        r.CodiceConto == totaleChiusureEnasarco[1].Conto).FirstOrDefault();
                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(0, 0, totaleChiusureEnasarco[1].Totale,
                            totaleChiusureEnasarco[1].TotaleVB, rigacontabile, chiusuraFornitoreStessaRiga);
                    else
                        AggiungiRigaContabilePercipienti(0, 0, totaleChiusureEnasarco[1].Totale,
                            totaleChiusureEnasarco[1].TotaleVB, TipoRigaPrimaNota.Previdenziale,
                            totaleChiusureEnasarco[1].Conto, commento, codiceDivisa, cambioEDI, partita);
                }
            }
        }

        /// <summary>
        /// Unlike the other helpers, IRPEF has no cost line and handles any number of accounts.
        /// </summary>
        private void ImpostaRigheIRPEF(TipoSezioneContabile sezioneContabile,
            List<TotaliChiusuraPercipienti> totaleChiusureIrpef, string codiceDivisa, Cambio cambioEDI,
            int idRigaFornitore, string partita, string commento, bool chiusuraFornitoreStessaRiga,
            bool aggiornaRigaDettagliata, PrimaNotaRigaContabileBase rigacontabile)
        {
            // Each entry is looked up and written on its own, so two entries with the same account
            // and currency find the same existing line.
            foreach (var totaleChiusura in totaleChiusureIrpef)
            {
                // Same lookup rule as the other helpers: the IdRiga bound applies only in detailed
                // mode with a shared supplier row.
                if (Impostazioni.RegistrazioniRitenuteDettagliate & chiusuraFornitoreStessaRiga)
                    rigacontabile = GetRigheContabili().Where(r =>
                        r.CodiceConto == totaleChiusura.Conto && r.CodiceDivisa == codiceDivisa &&
                        r.IdRiga > Math.Abs(idRigaFornitore)).FirstOrDefault();
                else
                    rigacontabile = GetRigheContabili().Where(r =>
                        r.CodiceConto == totaleChiusura.Conto && r.CodiceDivisa == codiceDivisa).FirstOrDefault();

                // Dare places Totale and TotaleVB in the third and fourth amount arguments.
                if (sezioneContabile == TipoSezioneContabile.Dare)
                {
                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(0, 0, totaleChiusura.Totale, totaleChiusura.TotaleVB,
                            rigacontabile, chiusuraFornitoreStessaRiga);
                    else
                        AggiungiRigaContabilePercipienti(0, 0, totaleChiusura.Totale, totaleChiusura.TotaleVB,
                            TipoRigaPrimaNota.Previdenziale, totaleChiusura.Conto, commento, codiceDivisa, cambioEDI, partita);
                }
                else
                {
                    // In the other section the amounts move to the first pair, and a line is added
                    // when none is found or updating is not allowed.
                    if (rigacontabile != null && aggiornaRigaDettagliata)
                        AggiornaRigaContabilePercipienti(totaleChiusura.Totale, totaleChiusura.TotaleVB, 0, 0,
                            rigacontabile, chiusuraFornitoreStessaRiga);
                    else
                        AggiungiRigaContabilePercipienti(totaleChiusura.Totale, totaleChiusura.TotaleVB, 0, 0,
                            TipoRigaPrimaNota.Previdenziale, totaleChiusura.Conto, commento, codiceDivisa, cambioEDI, partita);
                }
            }
        }
    }

}
