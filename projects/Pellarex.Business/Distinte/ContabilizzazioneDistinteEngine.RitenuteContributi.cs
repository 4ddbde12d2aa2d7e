/*
 * Builds the totals and the contribution and withholding rows that a prima nota gets when a
 * distinta is posted. CalcolaTotaliPN and CalcolaTotaliEnasarcoCompetenza read amounts from the
 * database and return them through the passed prima nota or ref arguments.
 * CreaRigheRitenutaAccontoAttiva adds a mirrored pair of rows between two sales-parameter
 * accounts. CreaRigheContributi gets the INPS and INAIL accounts through RecuperaContiContributi,
 * then adds one row per chiusura through CreaRigaContributi. That method also keeps the running
 * mScostamento and mScostamentoVB totals that the rest of the engine shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
    public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
    {
        private void CalcolaTotaliPN(RigaTemporaneoPrimeNoteDaContabilizzare primaNotaDaContabilizzare, DataParameters par)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} ", Entity.DistinteDaContabilizzare.Slave.TableName);
            // Rows whose IsSelected equals @UnSelected are left out, so only the rows picked in
            // the wizard count toward the totals.
            sql.Append("WHERE IdDistinta = @idDistinta AND IsSelected <> @UnSelected ");
            // The infragruppo filter is added only when the entity handles infragruppo, and it
            // narrows the totals to a single soggetto.
            if (Entity.GestioneInfragruppo())
                sql.Append("AND SoggettoInfragruppo = @soggettoInfragruppo ");

            // The rows are read straight into RigaScadenzaDistinteRaggruppata objects, which the
            // Sum calls below read from.
            List<RigaScadenzaDistinteRaggruppata> listaRighe = EstroAF.DataDBFactory.DBCreate().ExecuteRead<List<RigaScadenzaDistinteRaggruppata>>(sql.ToString(), par);

            // Payment distinte keep the sign of the stored amounts, and every other type negates
            // them. For example, SaldoNetto 100, ImportoChiusura 30 and ImportoIncassatoPagato 10
            // give SaldoNetto 100 and Totale 80 here, but SaldoNetto -100 and Totale -80 in the
            // else branch.
            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti)
            {
                primaNotaDaContabilizzare.SaldoNetto = listaRighe.Sum(r => r.SaldoNetto);
                primaNotaDaContabilizzare.Totale = listaRighe.Sum(r => r.SaldoNetto - r.ImportoChiusura + r.ImportoIncassatoPagato);
            }
            else
            {
                primaNotaDaContabilizzare.SaldoNetto = listaRighe.Sum(r => r.SaldoNetto * -1);
                primaNotaDaContabilizzare.Totale = listaRighe.Sum(r => (r.SaldoNetto - r.ImportoChiusura + r.ImportoIncassatoPagato) * -1);
            }
        }

        /// <summary>
        /// Sums the ENASARCO percipienti amounts for one anagrafica in one distinta and writes them
        /// into the two ref arguments, replacing whatever values they held before.
        /// </summary>
        private void CalcolaTotaliEnasarcoCompetenza(ref decimal totaleEnasarcoPercipienti, ref decimal totaleEnasarcoPercipientiVB, int idDistinta, int idAnagrafica)
        {
            //Verifico che la distinta contiene righe di competenza con percipiente enasarco
            DataDB dbVar = DataDBFactory.DBCreate();
            // The single DataTable receives the two SUM columns under the aliases that the lookups
            // below read.
            DataTable dt = new DataTable();
            StringBuilder sqlVar = new StringBuilder();
            DataParameters parVar = new DataParameters();
            parVar.Add(new DataParameter("@idDistinta", DataType.Int, idDistinta));
            parVar.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));

            sqlVar.Append("SELECT SUM(A.EnasarcoPerc) as TotaleEnasarco, ");
            sqlVar.Append("SUM(A.EnasarcoPercVB) as TotaleEnasarcoVB ");
            sqlVar.Append("FROM COGScadenze ");
            // Alias A is the opening scadenza that each row of the distinta points to through
            // LinkApertura and RataApertura. The ENASARCO amounts are read from A, not from the
            // closing row.
            sqlVar.Append("INNER JOIN COGSCadenze A ON COGScadenze.LinkApertura = A.IdScadenza AND COGScadenze.RataApertura = A.NrRata ");
            sqlVar.Append("INNER JOIN COGPrimeNoteRCont ON A.IdDoc = COGPrimeNoteRCont.IdPrimaNota ");
            sqlVar.Append("INNER JOIN PRCDatiParcelle ON COGPrimeNoteRCont.IdParcella = PRCDatiParcelle.IdParcella ");
            sqlVar.Append("INNER JOIN PRCCausaliPerc ON PRCDatiParcelle.CodCausale = PRCCausaliPerc.CodCausale ");
            sqlVar.Append("WHERE COGScadenze.IdAnagrafica = @idAnagrafica ");
            sqlVar.Append("AND COGScadenze.IdDistinta = @idDistinta ");
            // Only prima note rows linked to a parcella are counted, and the join through
            // PRCCausaliPerc keeps only parcelle whose causale exists there.
            sqlVar.Append("AND COGPrimeNoteRCont.IdParcella <> 0 ");
            dbVar.ExecuteRead(dt, sqlVar.ToString(), parVar);
            // An aggregate query without GROUP BY returns one row, so the first row holds both
            // totals.
            if (dt.Rows.Count > 0)
            {
                totaleEnasarcoPercipienti = dt.Rows[0].GetField<decimal>("TotaleEnasarco");
                totaleEnasarcoPercipientiVB = dt.Rows[0].GetField<decimal>("TotaleEnasarcoVB");
            }
            else {
                totaleEnasarcoPercipienti = 0;
                totaleEnasarcoPercipientiVB = 0;
            }
        }

        /// <summary>
        /// Adds two rows that cancel out. The account CodRitenutaAccontoAttivaDaAccertare gets the
        /// total in Avere, and the account CodRitenutaAccontoAttivaAccertata gets the same total in
        /// Dare. Because the pair nets to zero, it leaves the balance of the prima nota unchanged.
        /// Both account codes come from the sales company parameters.
        /// </summary>
        private void CreaRigheRitenutaAccontoAttiva(decimal totaleIrpefRitenutaAccontoAttiva, decimal totaleIrpefRitenutaAccontoAttivaVB, PrimaNotaContabileEntity primaNota)
        {
            ParametriAziendaVendite parAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            string codDaAccertare = parAziendaVendite.CodRitenutaAccontoAttivaDaAccertare;
            string codAccertata = parAziendaVendite.CodRitenutaAccontoAttivaAccertata;

            PrimaNotaRigaContabile rigaRitenuteDare = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaRitenuteDare);

            rigaRitenuteDare.TipoRiga = TipoRigaPrimaNota.Conto;
            rigaRitenuteDare.CodiceConto = codDaAccertare;
            rigaRitenuteDare.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaRitenuteDare.IdAnagrafica = 0;
            // GetRigaContabileResult reads the account and anagrafica fields of this row, so those
            // must be assigned before this call.
            rigaRitenuteDare.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaRitenuteDare.CodiceConto, rigaRitenuteDare.TipoAnagrafica, rigaRitenuteDare.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            // The analytic settings come from the piano dei conti entry for the account, combined
            // with the prima nota flags for commessa and centro di costo movements.
            rigaRitenuteDare.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, codDaAccertare), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            rigaRitenuteDare.ImportoDare = Decimal.Zero;
            rigaRitenuteDare.ImportoDareVB = Decimal.Zero;
            // Although this variable is named for the Dare side, its amount goes in Avere, and the
            // Dare side stays zero.
            rigaRitenuteDare.ImportoAvere = totaleIrpefRitenutaAccontoAttiva;
            rigaRitenuteDare.ImportoAvereVB = totaleIrpefRitenutaAccontoAttivaVB;
            rigaRitenuteDare.CodiceDivisa = primaNota.Divisa;
            // Currency and fixing are copied from the prima nota, so these rows always use the
            // header exchange rate.
            rigaRitenuteDare.Fixing = primaNota.CambioEDI.Fixing;

            PrimaNotaRigaContabile rigaRitenuteAvere = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaRitenuteAvere);

            rigaRitenuteAvere.TipoRiga = TipoRigaPrimaNota.Conto;
            rigaRitenuteAvere.CodiceConto = codAccertata;
            rigaRitenuteAvere.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaRitenuteAvere.IdAnagrafica = 0;
            rigaRitenuteAvere.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaRitenuteAvere.CodiceConto, rigaRitenuteAvere.TipoAnagrafica, rigaRitenuteAvere.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaRitenuteAvere.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, codAccertata), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            // This is the mirror entry: the same totals on the accertata account in Dare, which
            // offsets the row above.
            rigaRitenuteAvere.ImportoDare = totaleIrpefRitenutaAccontoAttiva;
            rigaRitenuteAvere.ImportoDareVB = totaleIrpefRitenutaAccontoAttivaVB;
            rigaRitenuteAvere.ImportoAvere = Decimal.Zero;
            rigaRitenuteAvere.ImportoAvereVB = Decimal.Zero;
            rigaRitenuteAvere.CodiceDivisa = primaNota.Divisa;
            rigaRitenuteAvere.Fixing = primaNota.CambioEDI.Fixing;
        }

        /// <summary>
        /// Posts the withholding and contribution rows for a distinta. Percipienti shares (IRPEF,
        /// ENASARCO, INPS, INAIL) go in Avere, and the company INPS and INAIL shares go in Dare.
        /// IRPEF and ENASARCO rows take their account and analytic settings from each chiusura
        /// entry. INPS and INAIL rows use the accounts from the company percipienti parameters.
        /// </summary>
        private void CreaRigheContributi(decimal totaleIrpef, decimal totaleIrpefVB, decimal totaleEnasarco, decimal totaleEnasarcoVB,
            decimal totaleInps, decimal totaleInpsVB, decimal totaleInpsAzienda, decimal totaleInpsAziendaVB, decimal totaleInail,
            decimal totaleInailVB, decimal totaleInailAzienda, decimal totaleInailAziendaVB, List<TotaliChiusuraPercipienti> totaliChiusureIrpef,
            List<TotaliChiusuraPercipienti> totaliChiusureEnasarco, List<TotaliChiusuraPercipienti> totaliChiusuraInps, List<TotaliChiusuraPercipienti> totaliChiusuraInail,
            List<TotaliChiusuraPercipienti> totaliChiusuraInpsAzienda, List<TotaliChiusuraPercipienti> totaliChiusuraInailAzienda,
            PrimaNotaContabileEntity primaNota)
        {
            //Recupero i conti contributi
            string contoInps = string.Empty;
            bool contoInpsGeneraCdc = false;
            bool contoInpsGeneraCom = false;
            SezioneBilancio contoInpsSezioneBilancio = SezioneBilancio.Nessuno;
            string contoInpsModelloRiparto = string.Empty;
            string contoCostoInps = string.Empty;
            bool contoCostoInpsGeneraCdc = false;
            bool contoCostoInpsGeneraCom = false;
            SezioneBilancio contoCostoInpsSezioneBilancio = SezioneBilancio.Nessuno;
            string contoCostoInpsModelloRiparto = string.Empty;
            string contoInail = string.Empty;
            bool contoInailGeneraCdc = false;
            bool contoInailGeneraCom = false;
            SezioneBilancio contoInailSezioneBilancio = SezioneBilancio.Nessuno;
            string contoInailModelloRiparto = string.Empty;
            string contoCostoInail = string.Empty;
            bool contoCostoInailGeneraCdc = false;
            bool contoCostoInailGeneraCom = false;
            SezioneBilancio contoCostoInailSezioneBilancio = SezioneBilancio.Nessuno;
            string contoCostoInailModelloRiparto = string.Empty;
            // If those parameters are not valid, every INPS and INAIL account stays an empty
            // string, the flags stay false and the sections stay Nessuno. The rows below are then
            // still created, with an empty account code.
            RecuperaContiContributi(ref contoInps, ref contoInpsGeneraCdc, ref contoInpsGeneraCom, ref contoInpsSezioneBilancio, ref contoInpsModelloRiparto, ref contoCostoInps, ref contoCostoInpsGeneraCdc, ref contoCostoInpsGeneraCom, ref contoCostoInpsSezioneBilancio, ref contoCostoInpsModelloRiparto, ref contoInail, ref contoInailGeneraCdc, ref contoInailGeneraCom, ref contoInailSezioneBilancio, ref contoInailModelloRiparto, ref contoCostoInail, ref contoCostoInailGeneraCdc, ref contoCostoInailGeneraCom, ref contoCostoInailSezioneBilancio, ref contoCostoInailModelloRiparto);
            //IRPEF
            if (totaleIrpef != 0 || totaleIrpefVB != 0)
            {
                // Each block runs only when its total or its VB total is not zero. Once it runs,
                // it adds one row for each entry in its list, even for an entry whose own amounts
                // are zero.
                foreach (var riga in totaliChiusureIrpef)
                    CreaRigaContributi(0, 0, riga.Totale, riga.TotaleVB, primaNota, riga.Conto, riga.GeneraAnaliticaCdc, riga.GeneraAnaliticaCom, riga.SezioneBilancio, riga.ModelloRiparto, riga.Divisa, riga.Commento, riga.Partita);
            }

            //ENASARCO
            if (totaleEnasarco != 0 || totaleEnasarcoVB != 0)
            {
                // This is the only block that passes an anagrafica id, so only ENASARCO rows can
                // end up tied to a customer or supplier.
                foreach (var riga in totaliChiusureEnasarco)
                    CreaRigaContributi(0, 0, riga.Totale, riga.TotaleVB, primaNota, riga.Conto, riga.GeneraAnaliticaCdc, riga.GeneraAnaliticaCom, riga.SezioneBilancio, riga.ModelloRiparto, riga.Divisa, riga.IdAnagraficaEnasarco, riga.Commento, riga.Partita);
            }

            //INPS PERCIPIENTI
            if (totaleInps != 0 || totaleInpsVB != 0)
            {
                foreach (var riga in totaliChiusuraInps)
                    CreaRigaContributi(0, 0, riga.Totale, riga.TotaleVB, primaNota, contoInps, contoInpsGeneraCdc, contoInpsGeneraCom, contoInpsSezioneBilancio, contoInpsModelloRiparto, riga.Divisa, riga.Commento, riga.Partita);
            }

            //INPS AZIENDA
            if (totaleInpsAzienda != 0 || totaleInpsAziendaVB != 0)
            {
                // The company share is a cost, so the amounts go in Dare on the cost account, and
                // the Avere side is 0.
                foreach (var riga in totaliChiusuraInpsAzienda)
                    CreaRigaContributi(riga.Totale, riga.TotaleVB, 0, 0, primaNota, contoCostoInps, contoCostoInpsGeneraCdc, contoCostoInpsGeneraCom, contoCostoInpsSezioneBilancio, contoCostoInpsModelloRiparto, riga.Divisa, riga.Commento, riga.Partita);
            }

            //INAIL PERCIPIENTI
            if (totaleInail != 0 || totaleInailVB != 0)
            {
                foreach (var riga in totaliChiusuraInail)
                    CreaRigaContributi(0, 0, riga.Totale, riga.TotaleVB, primaNota, contoInail, contoInailGeneraCdc, contoInailGeneraCom, contoInailSezioneBilancio, contoInailModelloRiparto, riga.Divisa, riga.Commento, riga.Partita);
            }

            //INAIL AZIENDA
            if (totaleInailAzienda != 0 || totaleInailAziendaVB != 0)
            {
                foreach (var riga in totaliChiusuraInailAzienda)
                    CreaRigaContributi(riga.Totale, riga.TotaleVB, 0, 0, primaNota, contoCostoInail, contoCostoInailGeneraCdc, contoCostoInailGeneraCom, contoCostoInailSezioneBilancio, contoCostoInailModelloRiparto, riga.Divisa, riga.Commento, riga.Partita);
            }
        }

        /// <summary>
        /// Copies the four account groups (INPS percipienti, INPS company cost, INAIL percipienti,
        /// INAIL company cost) from the company percipienti parameters. When IsValid is false,
        /// nothing is assigned, and the caller keeps its own starting values.
        /// </summary>
        private void RecuperaContiContributi(ref string contoInps, ref bool contoInpsGeneraCdc, ref bool contoInpsGeneraCom, ref SezioneBilancio contoInpsSezioneBilancio, ref string contoInpsModelloRiparto, ref string contoCostoInps, ref bool contoCostoInpsGeneraCdc, ref bool contoCostoInpsGeneraCom, ref SezioneBilancio contoCostoInpsSezioneBilancio, ref string contoCostoInpsModelloRiparto, ref string contoInail, ref bool contoInailGeneraCdc, ref bool contoInailGeneraCom, ref SezioneBilancio contoInailSezioneBilancio, ref string contoInailModelloRiparto, ref string contoCostoInail, ref bool contoCostoInailGeneraCdc, ref bool contoCostoInailGeneraCom, ref SezioneBilancio contoCostoInailSezioneBilancio, ref string contoCostoInailModelloRiparto)
        {
            ParametriAziendaPercipienti parAziendaPerc = AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor);
            if (parAziendaPerc.IsValid)
            {
                contoInps = parAziendaPerc.ContoInps;
                contoInpsGeneraCdc = parAziendaPerc.ContoInpsGeneraCdc;
                contoInpsGeneraCom = parAziendaPerc.ContoInpsGeneraCom;
                contoInpsSezioneBilancio = parAziendaPerc.ContoInpsSezioneBilancio;
                contoInpsModelloRiparto = parAziendaPerc.ContoInpsModelloRiparto;
                // The company cost account comes from ContoContributiInpsAzienda, while its
                // analytic flags, section and riparto model come from the ContoCostoInps fields.
                contoCostoInps = parAziendaPerc.ContoContributiInpsAzienda;
                contoCostoInpsGeneraCdc = parAziendaPerc.ContoCostoInpsGeneraCdc;
                contoCostoInpsGeneraCom = parAziendaPerc.ContoCostoInpsGeneraCom;
                contoCostoInpsSezioneBilancio = parAziendaPerc.ContoCostoInpsSezioneBilancio;
                contoCostoInpsModelloRiparto = parAziendaPerc.ContoCostoInpsModelloRiparto;
                contoInail = parAziendaPerc.ContoInail;
                contoInailGeneraCdc = parAziendaPerc.ContoInailGeneraCdc;
                contoInailGeneraCom = parAziendaPerc.ContoInailGeneraCom;
                contoInailSezioneBilancio = parAziendaPerc.ContoInailSezioneBilancio;
                contoInailModelloRiparto = parAziendaPerc.ContoInailModelloRiparto;
                contoCostoInail = parAziendaPerc.ContoContributiInailAzienda;
                contoCostoInailGeneraCdc = parAziendaPerc.ContoCostoInailGeneraCdc;
                contoCostoInailGeneraCom = parAziendaPerc.ContoCostoInailGeneraCom;
                contoCostoInailSezioneBilancio = parAziendaPerc.ContoCostoInailSezioneBilancio;
                contoCostoInailModelloRiparto = parAziendaPerc.ContoCostoInailModelloRiparto;
            }

        }

        /// <summary>
        /// This overload passes anagrafica id 0, so its rows never carry an anagrafica and never
        /// generate scadenze.
        /// </summary>
        private void CreaRigaContributi(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, PrimaNotaContabileEntity primaNota, string conto, bool generaCdc, bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto, string divisa, string commento, string partita)
        {
            CreaRigaContributi(importoDare, importoDareVB, importoAvere, importoAvereVB, primaNota, conto, generaCdc, generaCom, sezioneBilancio, modelloRiparto, divisa, 0, commento, partita);
        }

        /// <summary>
        /// Creates one account row on the prima nota and looks up the piano dei conti entry for the
        /// account to get its anagrafica type, DataBlocco and infragruppo value. It also moves the
        /// running scostamento by the amount of the row.
        /// </summary>
        private void CreaRigaContributi(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, PrimaNotaContabileEntity primaNota, string conto, bool generaCdc, bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto, string divisa, int idAnagraficaRiga, string commento, string partita)
        {
            PrimaNotaRigaContabile rigaContributi = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContributi);

            rigaContributi.TipoRiga = TipoRigaPrimaNota.Conto;
            rigaContributi.CodiceConto = conto;
            var pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContributi.CodiceConto);
            // An anagrafica is attached only when the account has an operative type and a nonzero
            // id is passed. For example, an account typed for suppliers with id 15 gets anagrafica
            // 15 and scadenze. The same account with id 0, or an account with type Nessuna, gets
            // no anagrafica and no scadenze.
            if (pdc.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna && idAnagraficaRiga != 0)
            {
                rigaContributi.IdAnagrafica = idAnagraficaRiga;
                // The type is taken from the operative type the account carries.
                rigaContributi.TipoAnagrafica = pdc.TipoAnagrafica;
                rigaContributi.GeneraScadenze = true;
                // Once set, this entity flag is not cleared here, so a single such row marks the
                // whole posting.
                Entity.EnasarcoGestitoCliFor = true;            //Se ho riga con anagrafica significa che Enasarco è calcolato per cliente/fornitore, quindi ho bisogno di avere la percipienti collegata e non solo il codice conto
            }
            else
            {
                rigaContributi.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                rigaContributi.GeneraScadenze = false;
            }

            rigaContributi.GeneraMovimentoAnaliticoCDC = generaCdc;
            rigaContributi.GeneraMovimentoAnaliticoCom = generaCom;
            rigaContributi.SezioneBilancio = sezioneBilancio;
            rigaContributi.CodModelloRiparto = modelloRiparto;
            rigaContributi.ImportoDare = importoDare;
            rigaContributi.ImportoDareVB = importoDareVB;
            rigaContributi.ImportoAvere = importoAvere;
            rigaContributi.ImportoAvereVB = importoAvereVB;
            rigaContributi.CodiceDivisa = divisa;
            rigaContributi.DataBlocco = pdc.DataBlocco;
            rigaContributi.Partita = partita;
            // commento must not be null, because Length is read. Text at or above
            // MAX_LENGTH_COMMENTO is cut to exactly that length.
            rigaContributi.Commento = commento.Length < MAX_LENGTH_COMMENTO ? commento : commento.Substring(0, MAX_LENGTH_COMMENTO);
            rigaContributi.Fixing = primaNota.CambioEDI.Fixing;

            // The side is chosen by ImportoDareVB alone. A nonzero value adds the Dare amounts,
            // and otherwise the Avere amounts are subtracted. For example, a Dare row of 50
            // followed by an Avere row of 20 leaves the scostamento 30 higher. A row whose
            // ImportoDareVB is 0 takes the else branch, even if ImportoDare is not 0.
            if (rigaContributi.ImportoDareVB != 0)
            {
                mScostamentoVB += rigaContributi.ImportoDareVB;
                mScostamento += rigaContributi.ImportoDare;
            }
            else
            {
                mScostamentoVB -= rigaContributi.ImportoAvereVB;
                mScostamento -= rigaContributi.ImportoAvere;
            }

            // The infragruppo account comes from the piano dei conti entry only when the entity
            // handles infragruppo, and otherwise it is left as it is.
            if (Entity.GestioneInfragruppo())
                rigaContributi.ContoInfragruppo = pdc.Infragruppo;
        }
    }
}
