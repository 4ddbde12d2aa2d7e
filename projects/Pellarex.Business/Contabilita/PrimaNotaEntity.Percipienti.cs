/*
 * The code builds and adjusts the journal rows for withholding-tax payees (Percipiente) and
 * social-security items (Previdenziale) in an accounting entry. AggiungiRigheContabiliPercipienti
 * drives regeneration. It first removes the existing Percipiente/Previdenziale rows that have no
 * operational anagrafica type, together with their linked analytic movements. It then rebuilds
 * rows from the parcel data: one per grouped parcel account, a combined cassa/rivalsa row, a
 * stamp-duty row and the Enasarco rows, and finally recomputes the totals. Every generated row
 * goes on the avere side when CausaleEDI.SegnoIVA is Positivo and on the dare side otherwise.
 * SettaImportoDare/SettaImportoAvere fill an empty row with the entry's imbalance. The other
 * members convert due-date amounts to base currency and build parcel parameters.
 */
using Pellarex.Analitica;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Intrastat;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entità contenente i dati di testa di qualsiasi documento contabile e le righe di prima nota corrispondenti
    /// </summary>
    public abstract partial class PrimaNotaEntity : DocumentoEntityBase
    {
        #region metodi Generici Invocati esternamente

        /// <summary>
        /// Fills the dare side of a Percipiente or Previdenziale row with the absolute value of a
        /// negative imbalance (Scostamento). Other row types are left untouched. For example, with
        /// Scostamento -150 and ImportoDare 0, ImportoDare becomes 150 and ImportoAvere is set to
        /// 0.
        /// </summary>
        public void SettaImportoDare(PrimaNotaRigaContabileBase riga)
        {
            // A row that already has any avere amount, in document or base currency, is not
            // touched, so this method never turns an avere row into a dare row.
            if (riga.ImportoAvere != 0 || riga.ImportoAvereVB != 0) { return; }
            switch (riga.TipoRiga)
            {
                case TipoRigaPrimaNota.Percipiente:
                case TipoRigaPrimaNota.Previdenziale:
                    // The document-currency side is filled only when it is still empty, so an
                    // amount the user already typed is kept.
                    if (riga.ImportoDare == 0 && this.Scostamento < 0)
                    {
                        riga.ImportoDare = Math.Abs(this.Scostamento);
                        riga.ImportoAvere = 0;
                    }
                    // The base-currency (VB) side is handled separately from the document-currency
                    // side. It is filled when it is empty and either imbalance is negative.
                    if (riga.ImportoDareVB == 0)
                    {
                        if (ScostamentoVB < 0 || this.Scostamento < 0)
                        {
                            // In a foreign-currency document the VB amount comes from
                            // ScostamentoVB, unless DivisaSuRighe is set, in which case the VB
                            // dare is left as it is. Otherwise VB simply mirrors Scostamento, e.g.
                            // Scostamento -80 gives ImportoDareVB 80.
                            if (this.DocumentoInDivisa)
                            {
                                if (!this.Impostazioni.DivisaSuRighe)
                                {
                                    riga.ImportoDareVB = Math.Abs(this.ScostamentoVB);
                                }
                            }
                            else
                            {
                                riga.ImportoDareVB = Math.Abs(this.Scostamento);
                            }
                            // The VB avere is cleared in every branch that reaches this point,
                            // including the DivisaSuRighe case where the VB dare was not assigned.
                            riga.ImportoAvereVB = 0;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of SettaImportoDare for a positive imbalance: the avere side of a Percipiente or
        /// Previdenziale row receives Scostamento. For example, with Scostamento 200 and an empty
        /// row, ImportoAvere becomes 200 and ImportoDare becomes 0.
        /// </summary>
        public void SettaImportoAvere(PrimaNotaRigaContabileBase riga)
        {
            // Rows that already carry a dare amount in either currency are skipped, which keeps a
            // row from holding both sides.
            if (riga.ImportoDare != 0 || riga.ImportoDareVB != 0) { return; }
            switch (riga.TipoRiga)
            {
                case TipoRigaPrimaNota.Percipiente:
                case TipoRigaPrimaNota.Previdenziale:
                    if (riga.ImportoAvere == 0 && this.Scostamento > 0)
                    {
                        // No Math.Abs is needed here because this branch is reached only when
                        // Scostamento is greater than zero.
                        riga.ImportoAvere = Scostamento;
                        riga.ImportoDare = 0;
                    }
                    if (riga.ImportoAvereVB == 0)
                    {
                        // The VB side is filled if either imbalance is positive. In a non-foreign
                        // document it takes |Scostamento|, even when only ScostamentoVB triggered
                        // the branch.
                        if (ScostamentoVB > 0 || this.Scostamento > 0)
                        {
                            if (DocumentoInDivisa)
                            {
                                if (!this.Impostazioni.DivisaSuRighe)
                                {
                                    riga.ImportoAvereVB = Math.Abs(this.ScostamentoVB);
                                }
                            }
                            else
                            {
                                riga.ImportoAvereVB = Math.Abs(this.Scostamento);
                            }
                            // The VB dare is zeroed whenever this branch runs, even when
                            // DivisaSuRighe leaves the VB avere unassigned.
                            riga.ImportoDareVB = 0;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Collega le scadenze di testa o le scadenze chiusure alle righe contabili cliente/fornitori o percipiente corrispondenti
        /// prendendo come base il codice scadenza (contropartita/partitacontropartita)
        /// </summary>
        public void CollegaScadenzeARighe()
        {
            // Only rows flagged GeneraScadenze are passed to the per-row overload; the other rows
            // are ignored.
            foreach (PrimaNotaRigaContabileBase riga in from r in this.GetRigheContabili() where r.GeneraScadenze == true select r)
            {
                this.CollegaScadenzeARighe(riga);
            }
        }

        /// <summary>
        /// Calcola i cambi delle scadenze di testa.
        /// </summary>
        public void CalcolaCambiScadenzeApertura()
        {
            // Opening due dates are converted with the header exchange rate CambioEDI.
            CalcolaCambiScadenzeRiga(this.ScadenzeApertura, this.CambioEDI);
        }

        /// <summary>
        /// Recomputes the base-currency amounts of each due-date row from its document-currency
        /// dare, avere and rounding, using cambioEdiRiga.ControvaloreVB. It then copies the new VB
        /// dare and avere into the Old fields.
        /// </summary>
        public void CalcolaCambiScadenzeRiga(List<RigaScadenza> scadenzeRiga, Cambio cambioEdiRiga)
        {
            // An empty list returns at once without touching cambioEdiRiga.
            if (scadenzeRiga.Count() == 0) { return; }
            foreach (RigaScadenza riga in scadenzeRiga)
            {
                riga.ImportoDareVB = cambioEdiRiga.ControvaloreVB(riga.ImportoDare);
                riga.ImportoAvereVB = cambioEdiRiga.ControvaloreVB(riga.ImportoAvere);
                riga.ArrotondamentoVB = cambioEdiRiga.ControvaloreVB(riga.Arrotondamento);
                // The Old values are assigned after the conversion, so they hold the freshly
                // computed VB amounts rather than the previous ones.
                riga.OldImportoDareVB = riga.ImportoDareVB;
                riga.OldImportoAvereVB = riga.ImportoAvereVB;
            }
        }

        /// <summary>
        /// Calcola i cambi delle scadenze di chiusura.
        /// </summary>
        public void CalcolaCambiScadenzeChiusura()
        {
            // Same conversion as for the opening due dates, applied to ScadenzeChiusura with the
            // header exchange rate.
            this.CalcolaCambiScadenzeRiga(this.ScadenzeChiusura, this.CambioEDI);
        }

        /// <summary>
        /// Convenience overload that uses the entry's own Divisa and CambioEDI.
        /// </summary>
        public ParametriDatiParcelle GetDatiParcelle(int idAnagrafica, int idRiga)
        {
            return this.GetDatiParcelle(idAnagrafica, idRiga, this.Divisa, this.CambioEDI);
        }

        public ParametriDatiParcelle GetDatiParcelle(int idAnagrafica, int idRiga, string divisa, Cambio cambioEDI)
        {
            // The parameter object combines header data (document type and id, registration date)
            // with the three default payee contropartita types and the property contropartita from
            // Impostazioni. It also carries the current parcel data and the caller's anagrafica
            // and row ids. PrimaNotaIva is true only for IVA-type entries.
            return new ParametriDatiParcelle
            {
                TipoDocumento = this.TipoDocumento,
                IdDocumento = this.IdDocumento,
                IdAnagrafica = idAnagrafica,
                PrimaNotaIva = TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Iva,
                Divisa = divisa,
                CambioEDI = cambioEDI,
                TipoContropartitaPercipiente = Impostazioni.PrimoDefaultContropartitaPercipiente,
                TipoContropartitaPercipiente2 = Impostazioni.SecondoDefaultContropartitaPercipiente,
                TipoContropartitaPercipiente3 = Impostazioni.TerzoDefaultContropartitaPercipiente,
                ContropartitaPercipienteProprieta = Impostazioni.ContropartitaProprietaPercipiente,
                Parcella = this.GetDatiParcelle(),
                IdRigaContabile = idRiga,
                DataRegistrazione = this.DataRegistrazione,
                ParcellaGenerataDaProforma = this.ParcellaFromProforma
            };
        }

        /// <summary>
        /// Aggiungi Righe Contabili Percipienti In caso di rigenerazione le righe sono precedentemente cancellate in base all'anagrafica di default
        /// </summary>
        public void AggiungiRigheContabiliPercipienti(ImpostazioniPercipienti impostazioni, int idAnagrafica, bool enasarcoTotaleGeneraScadenze, bool enasarcoPercipienteGeneraScadenze)
        {
            // Regenerates with the entry's own currency and exchange rate.
            this.AggiungiRigheContabiliPercipienti(impostazioni, this.Divisa, this.CambioEDI, idAnagrafica, enasarcoTotaleGeneraScadenze, enasarcoPercipienteGeneraScadenze);
        }

        /// <summary>
        /// Aggiunge Righe Contabili Percipienti.
        /// In caso di rigenerazione le righe sono precedentemente cancellate in base all'anagrafica passata come parametro.
        /// </summary>
        /// <param name="impostazioni">Parametri di generazione</param>
        public void AggiungiRigheContabiliPercipienti(ImpostazioniPercipienti impostazioni, string divisa, Cambio cambioEDI, int idAnagrafica, bool enasarcoTotaleGeneraScadenze, bool enasarcoPercipienteGeneraScadenze)
        {
            // Working totals shared with the helpers: the regeneration step receives them by ref,
            // and the cassa/rivalsa and bolli steps reassign them through out parameters.
            decimal importo = 0;
            decimal importoVB = 0;
            //pulisco le righe percipienti
            foreach (PrimaNotaRigaContabileBase riga in (from a in this.GetRigheContabili() where (a.TipoRiga == TipoRigaPrimaNota.Percipiente || a.TipoRiga == TipoRigaPrimaNota.Previdenziale) && a.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna select a).ToList())
            {
                // Linked analytic movements are cleared for each removed row. The query is
                // materialised with ToList because RigheContabiliExt.Remove changes the row
                // collection while the loop runs. Only rows with TipoAnagrafica Nessuna are
                // removed; Percipiente/Previdenziale rows with another type survive regeneration.
                this.AggiungiRigheContabiliPercipienti_DeleteMovAnalitici(riga);
                RigheContabiliExt.Remove(this.GetRigheContabili(), riga);
            }

            // Rows are generated in this order: grouped parcel accounts, cassa/rivalsa, bolli,
            // then Enasarco.
            this.AggiungiRigheContabiliPercipienti_AddrigheDaRigenerare(impostazioni, divisa, cambioEDI, ref importo, ref importoVB);
            // The cassa/rivalsa step runs only if at least one of the two amounts is non-zero in
            // document currency.
            if (this.GetDatiParcelle().Cassa != 0 || this.GetDatiParcelle().Rivalsa != 0)
            {
                this.AggiungiRigheContabiliPercipienti_AddRigaCassaRivalsa(impostazioni, divisa, cambioEDI, out importo, out importoVB);
            }
            // Always called; the helper adds a row only when the stamp-duty total is non-zero.
            this.AggiungiRigheContabiliPercipienti_AddRigaBolli(impostazioni, divisa, cambioEDI, out importo, out importoVB);

            // Enasarco rows are created only when the settings enable Enasarco on the invoice and
            // the parcel's total Enasarco contribution is non-zero.
            if (impostazioni.EnasarcoFattura && this.GetDatiParcelle().ContributoEnasarcoTotale != 0)
            {
                this.AggiungiRigheContabiliPercipienti_AddRigheEnasarco(impostazioni, divisa, cambioEDI, idAnagrafica, enasarcoTotaleGeneraScadenze, enasarcoPercipienteGeneraScadenze);
            }

            // Totals are recalculated only after all rows have been removed and re-added, so they
            // reflect the final row set.
            this.CalcolaTotaliContabili();
        }

        /// <summary>
        /// Groups the parcel rows of type Percipiente, Previdenziale and Indetraibile by account
        /// code, cli/for flag and account anagrafica type, summing the unit values in both
        /// currencies. For example, two rows on the same account worth 100 and 50 produce one
        /// journal row of 150. Each group becomes a row of type Percipiente with partita "Da
        /// Assegnare".
        /// </summary>
        private void AggiungiRigheContabiliPercipienti_AddrigheDaRigenerare(ImpostazioniPercipienti impostazioni, string divisa, Cambio cambioEDI, ref decimal importo, ref decimal importoVB)
        {
            foreach (var rigaDaGenerare in from rigaParcella in this.GetDatiParcelle().Righe.Cast<RigaParcellaEntity>()
                                           where rigaParcella.TipoRiga == TipoRigaParcella.Percipiente
                                               || rigaParcella.TipoRiga == TipoRigaParcella.Previdenziale
                                               || rigaParcella.TipoRiga == TipoRigaParcella.Indetraibile
                                           group rigaParcella
                          by new { rigaParcella.CodiceConto, rigaParcella.CodiceContoGestitoCliFor, rigaParcella.CodiceContoTipoAnagrafica } into c
                          select new { Importo = c.Sum(a => a.ValoreUnitario), ImportoVB = c.Sum(a => a.ValoreUnitarioVB), ContoContabile = c.Key.CodiceConto, c.Key.CodiceContoGestitoCliFor, c.Key.CodiceContoTipoAnagrafica })
            {
                importo = rigaDaGenerare.Importo;
                importoVB = rigaDaGenerare.ImportoVB;
                // In IVA entries without manual calculations, the non-deductible and at-cost
                // totals recorded for the same account in impostazioni.TotaliIndetrailiConto are
                // added to the group amount in both currencies.
                if (this.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Iva && this.GetDatiParcelle().CalcoliManuali == false)
                {
                    var indetraibile = impostazioni.TotaliIndetrailiConto.Find(a => a.Conto == rigaDaGenerare.ContoContabile);
                    importo += indetraibile.TotaleIndetraibile + indetraibile.TotaleACosto;
                    importoVB += indetraibile.TotaleIndetraibileVB + indetraibile.TotaleACostoVB;
                }
                // When the Percipienti module is licensed and the account is managed as
                // customer/supplier, the row is bound to an anagrafica and receives the group's
                // anagrafica type.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Percipienti) && rigaDaGenerare.CodiceContoGestitoCliFor)
                {
                    int idAnagraficaRiga = 0;
                    // IVA entries use the header anagrafica. Other entries take the anagrafica of
                    // the first row flagged Percipiente, and fall back to 0 when there is none.
                    if (this.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Iva)
                    {
                        idAnagraficaRiga = this.IdAnagrafica;
                    }
                    else
                    {
                        //trovo la anagrafica percipiente
                        var rigaInteressata = GetRigheContabili().FirstOrDefault(a => a.Percipiente);
                        if (rigaInteressata != null)
                        {
                            idAnagraficaRiga = rigaInteressata.IdAnagrafica;
                        }
                    }
                    // A positive IVA sign puts the amount in avere; Negativo and Nessuno put it in
                    // dare.
                    if (this.CausaleEDI.SegnoIVA == Segno.Positivo)
                    {
                        this.AggiungiRigaContabilePercipienti(0, 0, importo, importoVB, TipoRigaPrimaNota.Percipiente, rigaDaGenerare.ContoContabile, string.Empty, divisa, cambioEDI, "Da Assegnare", idAnagraficaRiga, rigaDaGenerare.CodiceContoTipoAnagrafica);
                    }
                    else
                    {
                        this.AggiungiRigaContabilePercipienti(importo, importoVB, 0, 0, TipoRigaPrimaNota.Percipiente, rigaDaGenerare.ContoContabile, string.Empty, divisa, cambioEDI, "Da Assegnare", idAnagraficaRiga, rigaDaGenerare.CodiceContoTipoAnagrafica);
                    }
                }
                else
                {
                    // Without the license or a cli/for account, the shorter overload is used,
                    // which passes anagrafica 0 and a default PianoDeiContiSemplificato.
                    if (this.CausaleEDI.SegnoIVA == Segno.Positivo)
                    {
                        this.AggiungiRigaContabilePercipienti(0, 0, importo, importoVB, TipoRigaPrimaNota.Percipiente, rigaDaGenerare.ContoContabile, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    }
                    else
                    {
                        this.AggiungiRigaContabilePercipienti(importo, importoVB, 0, 0, TipoRigaPrimaNota.Percipiente, rigaDaGenerare.ContoContabile, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    }
                }
            }
        }

        /// <summary>
        /// Overload chain: this one passes idAnagrafica 0 to the next overload.
        /// </summary>
        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB
                                                     , TipoRigaPrimaNota tipoRiga, string conto, string commento, string divisa, Cambio cambioEDI, string partita)
        {
            this.AggiungiRigaContabilePercipienti(importoDare, importoDareVB, importoAvere, importoAvereVB
                                                     , tipoRiga, conto, commento, divisa, cambioEDI, partita, 0);
        }

        /// <summary>
        /// Passes a newly constructed PianoDeiContiSemplificato as the last argument of the full
        /// overload.
        /// </summary>
        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB
                                                     , TipoRigaPrimaNota tipoRiga, string conto, string commento, string divisa, Cambio cambioEDI, string partita
                                                     , int idAnagrafica)
        {
            this.AggiungiRigaContabilePercipienti(importoDare, importoDareVB, importoAvere, importoAvereVB
                                                     , tipoRiga, conto, commento, divisa, cambioEDI, partita
                                                     , idAnagrafica, new PianoDeiContiSemplificato());
        }

        /// <summary>
        /// Writes three Previdenziale rows on the Enasarco accounts from settings: total
        /// contribution, company share and payee share. With a positive sign the total goes in dare
        /// and both shares in avere; with Nessuno or Negativo the sides are swapped. For example, a
        /// total of 100 with shares of 60 and 40 gives dare 100 against avere 60 and 40.
        /// </summary>
        private void AggiungiRigheContabiliPercipienti_AddRigheEnasarco(ImpostazioniPercipienti impostazioni, string divisa, Cambio cambioEDI, int idAnagrafica, bool enasarcoTotaleGeneraScadenze, bool enasarcoPercipienteGeneraScadenze)
        {
            switch (this.CausaleEDI.SegnoIVA)
            {
                case Segno.Positivo:
                    // The flag decides whether the total row carries idAnagrafica or goes through
                    // the overload that passes 0.
                    if (enasarcoTotaleGeneraScadenze)
                    {
                        this.AggiungiRigaContabilePercipienti(this.GetDatiParcelle().ContributoEnasarcoTotale, this.GetDatiParcelle().ContributoEnasarcoTotaleVB, 0, 0, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoTotale, string.Empty, divisa, cambioEDI, "Da Assegnare", idAnagrafica);
                    }
                    else
                    {
                        this.AggiungiRigaContabilePercipienti(this.GetDatiParcelle().ContributoEnasarcoTotale, this.GetDatiParcelle().ContributoEnasarcoTotaleVB, 0, 0, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoTotale, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    }
                    // The company-share row never carries an anagrafica, whatever the flags say.
                    this.AggiungiRigaContabilePercipienti(0, 0, this.GetDatiParcelle().EnasarcoAzienda, this.GetDatiParcelle().EnasarcoAziendaVB, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoAzienda, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    // The payee-share row is bound to idAnagrafica only when
                    // enasarcoPercipienteGeneraScadenze is true.
                    if (enasarcoPercipienteGeneraScadenze)
                    {
                        this.AggiungiRigaContabilePercipienti(0, 0, this.GetDatiParcelle().EnasarcoPercipienti, this.GetDatiParcelle().EnasarcoPercipientiVB, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoPercipiente, string.Empty, divisa, cambioEDI, "Da Assegnare", idAnagrafica);

                    }
                    else
                    {
                        this.AggiungiRigaContabilePercipienti(0, 0, this.GetDatiParcelle().EnasarcoPercipienti, this.GetDatiParcelle().EnasarcoPercipientiVB, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoPercipiente, string.Empty, divisa, cambioEDI, "Da Assegnare");

                    }
                    break;
                case Segno.Nessuno:
                // Nessuno falls through to the Negativo handling, so both produce the same rows.
                case Segno.Negativo:
                    if (enasarcoTotaleGeneraScadenze)
                    {
                        this.AggiungiRigaContabilePercipienti(0, 0, this.GetDatiParcelle().ContributoEnasarcoTotale, this.GetDatiParcelle().ContributoEnasarcoTotaleVB, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoTotale, string.Empty, divisa, cambioEDI, "Da Assegnare", idAnagrafica);
                    }
                    else
                    {
                        this.AggiungiRigaContabilePercipienti(0, 0, this.GetDatiParcelle().ContributoEnasarcoTotale, this.GetDatiParcelle().ContributoEnasarcoTotaleVB, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoTotale, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    }
                    this.AggiungiRigaContabilePercipienti(this.GetDatiParcelle().EnasarcoAzienda, this.GetDatiParcelle().EnasarcoAziendaVB, 0, 0, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoAzienda, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    if (enasarcoPercipienteGeneraScadenze)
                    {
                        this.AggiungiRigaContabilePercipienti(this.GetDatiParcelle().EnasarcoPercipienti, this.GetDatiParcelle().EnasarcoPercipientiVB, 0, 0, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoPercipiente, string.Empty, divisa, cambioEDI, "Da Assegnare", idAnagrafica);
                    }
                    else
                    {
                        this.AggiungiRigaContabilePercipienti(this.GetDatiParcelle().EnasarcoPercipienti, this.GetDatiParcelle().EnasarcoPercipientiVB, 0, 0, TipoRigaPrimaNota.Previdenziale, impostazioni.ContoEnasarcoPercipiente, string.Empty, divisa, cambioEDI, "Da Assegnare");
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the stamp-duty row on impostazioni.ContoBolli from the parcel's Bolli amount. In
        /// IVA entries the non-deductible stamp-duty total from the settings is added in both
        /// currencies.
        /// </summary>
        private void AggiungiRigheContabiliPercipienti_AddRigaBolli(ImpostazioniPercipienti impostazioni, string divisa, Cambio cambioEDI, out decimal importo, out decimal importoVB)
        {
            importo = this.GetDatiParcelle().Bolli;
            if (this.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Iva)
            {
                importo += impostazioni.TotaleIndetraibileBolli;
            }

            importoVB = this.GetDatiParcelle().BolliVB;
            if (this.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Iva)
            {
                importoVB += impostazioni.TotaleIndetraibileBolliVB;
            }

            // The test uses only the document-currency amount, so a non-zero VB amount alone does
            // not create a row.
            if (importo != 0)
            {
                if (this.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    this.AggiungiRigaContabilePercipienti(0, 0, importo, importoVB, TipoRigaPrimaNota.Percipiente, impostazioni.ContoBolli, string.Empty, divisa, cambioEDI, "Da Assegnare");
                }
                else
                {
                    this.AggiungiRigaContabilePercipienti(importo, importoVB, 0, 0, TipoRigaPrimaNota.Percipiente, impostazioni.ContoBolli, string.Empty, divisa, cambioEDI, "Da Assegnare");
                }
            }
        }

        /// <summary>
        /// Sums cassa and rivalsa in both currencies. In IVA entries without manual calculations it
        /// also adds the non-deductible and at-cost totals of the compensation account.
        /// </summary>
        private void AggiungiRigheContabiliPercipienti_AddRigaCassaRivalsa(ImpostazioniPercipienti impostazioni, string divisa, Cambio cambioEDI, out decimal importo, out decimal importoVB)
        {
            importo = this.GetDatiParcelle().Cassa + this.GetDatiParcelle().Rivalsa;
            importoVB = this.GetDatiParcelle().CassaVB + this.GetDatiParcelle().RivalsaVB;
            if (this.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Iva && this.GetDatiParcelle().CalcoliManuali == false)
            {
                importo += impostazioni.TotaleIndetraibileContoCompensi + impostazioni.TotaleACostoContoCompensi;
                importoVB += impostazioni.TotaleIndetraibileContoCompensiVB + impostazioni.TotaleACostoContoCompensiVB;
            }
            // If a row already exists on the cassa account, the amount is added to its side
            // instead of creating a second row. For example, an existing avere of 30 plus a new 70
            // gives avere 100, and the out values end at 100. Only the first matching row is
            // updated.
            string codContoCassa = this.GetCodiceContoCassa();
            var rigaCassa = this.GetRigheContabili().Where(a => a.CodiceConto == codContoCassa).FirstOrDefault();
            if (rigaCassa != null)
            {
                if (this.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    importo += rigaCassa.ImportoAvere;
                    importoVB += rigaCassa.ImportoAvereVB;
                    rigaCassa.ImportoAvere = importo;
                    rigaCassa.ImportoAvereVB = importoVB;
                }
                else
                {
                    importo += rigaCassa.ImportoDare;
                    importoVB += rigaCassa.ImportoDareVB;
                    rigaCassa.ImportoDare = importo;
                    rigaCassa.ImportoDareVB = importoVB;
                }
            }
            else
            {
                // No row on the cassa account exists yet, so a new Percipiente row is created on
                // the side given by the IVA sign.
                if (this.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    this.AggiungiRigaContabilePercipienti(0, 0, importo, importoVB, TipoRigaPrimaNota.Percipiente, codContoCassa, string.Empty, divisa, cambioEDI, "Da Assegnare");
                }
                else
                {
                    this.AggiungiRigaContabilePercipienti(importo, importoVB, 0, 0, TipoRigaPrimaNota.Percipiente, codContoCassa, string.Empty, divisa, cambioEDI, "Da Assegnare");
                }
            }
        }

        /// <summary>
        /// Removes the in-memory analytic data linked to a journal row through its IdRiga: the
        /// cost-centre head with its slave rows, commessa rows and cost-centre detail rows. Each
        /// collection is processed only if it is loaded (non-null).
        /// </summary>
        private void AggiungiRigheContabiliPercipienti_DeleteMovAnalitici(PrimaNotaRigaContabileBase riga)
        {
            if (this.mMovimentiAnaliticiCDC != null)
            {
                //Controllo se ho una testa analitica collegata
                TestaMovimentoAnaliticoCdcCollegatoEntity testaAnalitica = this.mMovimentiAnaliticiCDC.Master.Where(a => a.IdRigaContabile == riga.IdRiga).FirstOrDefault();
                // Only the first head linked to the row is handled.
                if (testaAnalitica != null)
                {
                    // Only heads with a positive IdMovCDC are queued in
                    // MovimentiAnaliticiCDCDaCancellare. The head and its slave rows are removed
                    // from memory in either case.
                    if (testaAnalitica.IdMovCDC > 0)
                    {
                        this.MovimentiAnaliticiCDCDaCancellare.Add(testaAnalitica.IdMovCDC);
                    }
                    // Slave rows are matched by the head's IdMovCDC and snapshotted with ToList
                    // before removal from UnfilteredSlave.
                    foreach (var rigaAnalitica in (from a in this.mMovimentiAnaliticiCDC.UnfilteredSlave where a.IdMovCDC == testaAnalitica.IdMovCDC select a).ToList())
                    {
                        this.mMovimentiAnaliticiCDC.UnfilteredSlave.Remove(rigaAnalitica);
                    }
                    this.mMovimentiAnaliticiCDC.Master.Remove(testaAnalitica);
                }
            }
            // Commessa rows are matched by LinkIdRigaPrimaNota against the row's IdRiga.
            if (this.mMovimentoAnaliticoCom != null)
            {
                //Controllo se ho righe di movimenti analitici per commessa collegate
                foreach (var rigaCommessaCollegata in (from r in this.mMovimentoAnaliticoCom.Righe where r.LinkIdRigaPrimaNota == riga.IdRiga select r).ToList())
                {
                    this.mMovimentoAnaliticoCom.Righe.Remove(rigaCommessaCollegata);
                }
            }
            // Cost-centre detail rows are matched the same way, through LinkIdRigaPrimaNota.
            if (this.mMovimentoAnaliticoCdcDettagli != null)
            {
                //Controllo se ho righe di movimenti analitici per centro di costo collegate
                foreach (var rigaCdcCollegata in (from r in this.mMovimentoAnaliticoCdcDettagli.Righe where r.LinkIdRigaPrimaNota == riga.IdRiga select r).ToList())
                {
                    this.mMovimentoAnaliticoCdcDettagli.Righe.Remove(rigaCdcCollegata);
                }
            }
        }

        #endregion metodi Generici Invocati esternamente

        /// <summary>
        /// Shorter overload of ImpostaRighePagamento. It forwards every argument unchanged to the
        /// fuller overload.
        /// </summary>
        public void ImpostaRighePagamento(TipoSezioneContabile sezioneContabile
                                         , decimal totaleIrpef
                                         , decimal totaleIrpefVB
                                         , decimal totaleEnasarco
                                         , decimal totaleEnasarcoVB
                                         , decimal totaleInps
                                         , decimal totaleInpsVB
                                         , decimal totaleInail
                                         , decimal totaleInailVB
                                         , List<TotaliChiusuraPercipienti> totaleChiusureIrpef
                                         , List<TotaliChiusuraPercipienti> totaleChiusureEnasarco
                                         , decimal contributiInpsAzienda
                                         , decimal contributiInpsAziendaVB
                                         , decimal contributiInailAzienda
                                         , decimal contributiInailAziendaVB
                                         , string codiceDivisa
                                         , Cambio cambioEDI
                                         , int idAnagrafica
                                         , int idRigaFornitore
                                         , List<RigaScadenza> scadenzeGiaPresenti)
        {
            // Adds 0 right after idAnagrafica and two empty strings right after idRigaFornitore;
            // all other arguments keep their order.
            this.ImpostaRighePagamento(sezioneContabile
                                     , totaleIrpef
                                     , totaleIrpefVB
                                     , totaleEnasarco
                                     , totaleEnasarcoVB
                                     , totaleInps
                                     , totaleInpsVB
                                     , totaleInail
                                     , totaleInailVB
                                     , totaleChiusureIrpef
                                     , totaleChiusureEnasarco
                                     , contributiInpsAzienda
                                     , contributiInpsAziendaVB
                                     , contributiInailAzienda
                                     , contributiInailAziendaVB
                                     , codiceDivisa
                                     , cambioEDI
                                     , idAnagrafica
                                     , 0
                                     , idRigaFornitore
                                     , string.Empty
                                     , string.Empty
                                     , scadenzeGiaPresenti);
        }
    }
}
