/*
 * Builds the withholding and contribution totals used to close the payee ledger entries, and
 * adjusts the bank or cash line of a journal entry. CalcolaTotaliPercipienti reads the open-item
 * rows returned by GetSqlScadenzePerApertura and spreads each row's IRPEF, Enasarco, INPS and
 * INAIL amounts over six caller-owned lists, either one entry per row or one entry per account and
 * currency. CreaRigaSpeseBancarieBanca adds a bank-charges line and subtracts its amounts from the
 * shared fields mScostamento and mScostamentoVB. AggiornaRigaCassaBancaConScostamento later
 * applies whatever those two fields hold to the existing line for the same cash or bank account.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;


using Pellarex.Common;
using Pellarex.Contabilita;
using System.Data.SqlClient;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
    public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
    {
        /// <summary>
        /// Fills the six lists in place and returns nothing, so the caller must pass lists it owns.
        /// Entries already in a list when this runs are matched and updated just like entries added
        /// here. Amounts are signed by side: a row with a non-zero ImportoAvereVB adds negated
        /// amounts, and any other row adds them as they are.
        /// </summary>
        private void CalcolaTotaliPercipienti(List<TotaliChiusuraPercipienti> totaliChiusuraIrpef,
                                              List<TotaliChiusuraPercipienti> totaliChiusuraEnasarco,
                                              List<TotaliChiusuraPercipienti> totaliChiusuraInps,
                                              List<TotaliChiusuraPercipienti> totaliChiusuraInail,
                                              List<TotaliChiusuraPercipienti> totaliChiusuraInpsAzienda,
                                              List<TotaliChiusuraPercipienti> totaliChiusuraInailAzienda,
                                              DataParameters parameters)
        {

            DataTable dataTable = new DataTable();
            // The query text comes from GetSqlScadenzePerApertura and is run with the caller's
            // parameters, so the column names read below must match what that query returns.
            DataDBFactory.DBCreate().ExecuteRead(dataTable, this.GetSqlScadenzePerApertura(), parameters);

            // When the query returns no rows, the lists are left untouched, and the absolute-value
            // step at the end does not run either.
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow rigaChiusura in dataTable.Rows)
                {
                    // A row is skipped only when all eight worker-side and withholding amounts are
                    // zero. The company INPS and INAIL contributions worked out further down are
                    // therefore never posted for such a row, even if its invoice has them.
                    if (rigaChiusura.GetField<decimal>("ImportoIrpef") != 0.0m ||
                        rigaChiusura.GetField<decimal>("ImportoIrpefVB") != 0.0m ||
                        rigaChiusura.GetField<decimal>("EnasarcoPerc") != 0.0m ||
                        rigaChiusura.GetField<decimal>("EnasarcoPercVB") != 0.0m ||
                        rigaChiusura.GetField<decimal>("ImportoInps") != 0.0m ||
                        rigaChiusura.GetField<decimal>("ImportoInpsVB") != 0.0m ||
                        rigaChiusura.GetField<decimal>("ImportoInail") != 0.0m ||
                        rigaChiusura.GetField<decimal>("ImportoInailVB") != 0.0m)
                    {
                        // The withholding causal is looked up through the row's LinkApertura. It
                        // supplies the IRPEF and Enasarco accounts, together with their
                        // cost-centre, job, balance-section and allocation-model settings.
                        CausaliPercipienti C = AlbeTorCommon.GetCausaliPercipienti(base.AlbeTor, rigaChiusura.GetField<int>("LinkApertura"));
                        // A row whose causal is not valid adds nothing to any list.
                        if (C.IsValid == true)
                        {
                            decimal importo = 0.0m;
                            decimal importoVB = 0.0m;

                            string descrizione = string.Empty;
                            FormatInfo C1 = CurrentUserContext.Data(UserContext.Current);
                            DateTime dataDoc = rigaChiusura.GetField<DateTime>("DataDoc");
                            // The description holds the document number and the document date. The
                            // date is formatted with the current user's format settings. Only
                            // entries created from this row keep the description; merged totals
                            // keep the text of the first entry.
                            descrizione = new TextItem("Doc. Nr. {0} del {1} ", -1,
                                                       rigaChiusura.GetField<string>("NumeroDocumento"),
                                                       dataDoc.ToString(C1)).ToString();

                            // IRPEF entries are keyed on the tax authority account plus the row's
                            // currency. The same account in two currencies therefore produces two
                            // separate totals.
                            TotaliChiusuraPercipienti totIrpef = totaliChiusuraIrpef.Find(a => a.Conto == C.ContoErario &&
                                                                                               a.Divisa == rigaChiusura.GetField<string>("CodDivisa"));
                            #region "IRPEF"
                            importo = rigaChiusura.GetField<decimal>("ImportoIrpef");
                            importoVB = rigaChiusura.GetField<decimal>("ImportoIrpefVB");

                            if (importo != 0.0m || importoVB != 0.0m)
                            {
                                // When detailed withholding postings are on, or no entry with this
                                // key exists yet, a new entry is added carrying its own
                                // description and Partita. Otherwise the amount is merged into the
                                // existing entry.
                                if (totIrpef == null || Entity.RegistrazioniRitenuteDettagliate == true)
                                {
                                    // The side is decided by ImportoAvereVB, the base-currency
                                    // credit amount, and never by the document-currency amount. A
                                    // credit row goes in with a negative sign.
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totaliChiusuraIrpef.Add(new TotaliChiusuraPercipienti(C.ContoErario, -importo, -importoVB,
                                                                                               C.ContoErarioGeneraCdc, C.ContoErarioGeneraCom,
                                                                                               C.ContoErarioSezioneBilancio, C.ContoErarioModelloRiparto,
                                                                                               rigaChiusura.GetField<string>("CodDivisa"),
                                                                                               descrizione,
                                                                                               rigaChiusura.GetField<string>("Partita")));
                                    }
                                    else
                                    {
                                        totaliChiusuraIrpef.Add(new TotaliChiusuraPercipienti(C.ContoErario, importo, importoVB,
                                                                                               C.ContoErarioGeneraCdc, C.ContoErarioGeneraCom,
                                                                                               C.ContoErarioSezioneBilancio, C.ContoErarioModelloRiparto,
                                                                                               rigaChiusura.GetField<string>("CodDivisa"),
                                                                                               descrizione,
                                                                                               rigaChiusura.GetField<string>("Partita")));
                                    }
                                }
                                else
                                {

                                    // Merging changes only Totale and TotaleVB, so the existing
                                    // entry keeps its Partita and description. For example, a
                                    // credit row of 100 followed by a debit row of 30 on the same
                                    // key gives a total of -70.
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totIrpef.Totale -= rigaChiusura.GetField<decimal>("ImportoIrpef");
                                        totIrpef.TotaleVB -= rigaChiusura.GetField<decimal>("ImportoIrpefVB");
                                    }
                                    else
                                    {
                                        totIrpef.Totale += rigaChiusura.GetField<decimal>("ImportoIrpef");
                                        totIrpef.TotaleVB += rigaChiusura.GetField<decimal>("ImportoIrpefVB");
                                    }
                                }
                            }
                            #endregion
                            #region "Enasarco"

                            // Enasarco entries are keyed on the payee Enasarco account plus
                            // currency. They use the constructor overload that also receives
                            // IdAnagrafica.
                            TotaliChiusuraPercipienti totEnasarco = totaliChiusuraEnasarco.Find(a => a.Conto == C.ContoEnasarcoPercipiente &&
                                                                                        a.Divisa == rigaChiusura.GetField<string>("CodDivisa"));
                            importo = rigaChiusura.GetField<decimal>("EnasarcoPerc");
                            importoVB = rigaChiusura.GetField<decimal>("EnasarcoPercVB");

                            if (importo != 0.0m || importoVB != 0.0m)
                            {
                                // New entries and merges follow the same rules as IRPEF, including
                                // the ImportoAvereVB sign test.
                                if (totEnasarco == null || Entity.RegistrazioniRitenuteDettagliate == true)
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        // IdAnagrafica is taken only from the row that creates the
                                        // entry. When totals are merged, later rows from other
                                        // registry records add their amounts under this first
                                        // record.
                                        totaliChiusuraEnasarco.Add(new TotaliChiusuraPercipienti(C.ContoEnasarcoPercipiente, -importo, -importoVB,
                                                                                                  C.ContoEnasarcoPercipienteGeneraCdc, C.ContoEnasarcoPercipienteGeneraCom,
                                                                                                  C.ContoEnasarcoPercipienteSezioneBilancio, C.ContoEnasarcoPercipienteModelloRiparto,
                                                                                                  rigaChiusura.GetField<string>("CodDivisa"), rigaChiusura.GetField<int>("IdAnagrafica"),
                                                                                                  descrizione,
                                                                                                  rigaChiusura.GetField<string>("Partita")));
                                    }
                                    else
                                    {
                                        totaliChiusuraEnasarco.Add(new TotaliChiusuraPercipienti(C.ContoEnasarcoPercipiente, importo, importoVB,
                                                                                                C.ContoEnasarcoPercipienteGeneraCdc, C.ContoEnasarcoPercipienteGeneraCom,
                                                                                                C.ContoEnasarcoPercipienteSezioneBilancio, C.ContoEnasarcoPercipienteModelloRiparto,
                                                                                                rigaChiusura.GetField<string>("CodDivisa"), rigaChiusura.GetField<int>("IdAnagrafica"),
                                                                                                descrizione,
                                                                                                rigaChiusura.GetField<string>("Partita")));
                                    }
                                }
                                else
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totEnasarco.Totale -= importo;
                                        totEnasarco.TotaleVB -= importoVB;
                                    }
                                    else
                                    {
                                        totEnasarco.Totale += importo;
                                        totEnasarco.TotaleVB += importoVB;
                                    }
                                }
                            }

                            #endregion
                            #region "Inps Lavoratore"

                            // Worker INPS entries are keyed only on currency. Every causal's INPS
                            // amount in the same currency is therefore merged into one entry when
                            // detailed postings are off.
                            TotaliChiusuraPercipienti totINPs = totaliChiusuraInps.Find(a => a.Divisa == rigaChiusura.GetField<string>("CodDivisa"));
                            importo = rigaChiusura.GetField<decimal>("ImportoInps");
                            importoVB = rigaChiusura.GetField<decimal>("ImportoInpsVB");

                            if (importo != 0.0m || importoVB != 0.0m)
                            {
                                if (totINPs == null || Entity.RegistrazioniRitenuteDettagliate == true)
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        // INPS and INAIL entries carry an empty account, no
                                        // cost-centre or job generation, the BilancioEsercizio
                                        // section and an empty allocation model.
                                        totaliChiusuraInps.Add(new TotaliChiusuraPercipienti(string.Empty, -importo, -importoVB,
                                                                                              false, false,
                                                                                              SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                              rigaChiusura.GetField<string>("CodDivisa"), descrizione,
                                                                                              rigaChiusura.GetField<string>("Partita")));
                                    }
                                    else
                                    {
                                        totaliChiusuraInps.Add(new TotaliChiusuraPercipienti(string.Empty, importo, importoVB,
                                                                                               false, false,
                                                                                               SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                               rigaChiusura.GetField<string>("CodDivisa"), descrizione,
                                                                                               rigaChiusura.GetField<string>("Partita")));
                                    }
                                }
                                else
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totINPs.Totale -= importo;
                                        totINPs.TotaleVB -= importoVB;
                                    }
                                    else
                                    {
                                        totINPs.Totale += importo;
                                        totINPs.TotaleVB += importoVB;
                                    }
                                }
                            }
                            #endregion
                            #region "Inail Lavoratore"

                            // Worker INAIL is keyed only on currency and follows the same
                            // new-entry, merge and sign rules as worker INPS.
                            TotaliChiusuraPercipienti totInail = totaliChiusuraInail.Find(a => a.Divisa == rigaChiusura.GetField<string>("CodDivisa"));
                            importo = rigaChiusura.GetField<decimal>("ImportoInail");
                            importoVB = rigaChiusura.GetField<decimal>("ImportoInailVB");

                            if (importo != 0.0m || importoVB != 0.0m)
                            {
                                if (totInail == null || Entity.RegistrazioniRitenuteDettagliate == true)
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totaliChiusuraInail.Add(new TotaliChiusuraPercipienti(string.Empty, -importo, -importoVB,
                                                                                               false, false,
                                                                                               SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                               rigaChiusura.GetField<string>("CodDivisa"),
                                                                                               descrizione,
                                                                                               rigaChiusura.GetField<string>("Partita")));
                                    }
                                    else
                                    {
                                        totaliChiusuraInail.Add(new TotaliChiusuraPercipienti(string.Empty, importo, importoVB,
                                                                                                false, false,
                                                                                                SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                                rigaChiusura.GetField<string>("CodDivisa"),
                                                                                                descrizione,
                                                                                                rigaChiusura.GetField<string>("Partita")));
                                    }
                                }
                                else
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totInail.Totale -= importo;
                                        totInail.TotaleVB -= importoVB;
                                    }
                                    else
                                    {
                                        totInail.Totale += importo;
                                        totInail.TotaleVB += importoVB;
                                    }
                                }
                            }
                            #endregion
                            #region "Inps Azi"

                            // Company INPS is not read from the row. It is worked out as a share
                            // of the invoice's company contribution, in proportion to the part of
                            // the invoice this row settles.
                            TotaliChiusuraPercipienti totINpsAzienda = totaliChiusuraInpsAzienda.Find(a => a.Divisa == rigaChiusura.GetField<string>("CodDivisa"));

                            // The exchange data for the row's currency is read at the entry's
                            // registration date and is used only to round the worked-out company
                            // contributions.
                            Cambio CambioFisso = AlbeTorCommon.GetCambio(base.AlbeTor, rigaChiusura.GetField<string>("CodDivisa"), Entity.DataRegistrazione);
                            // Invoice data is read through the same LinkApertura used for the
                            // causal.
                            Parcella parcella = AlbeTorCommon.GetDatiParcella(base.AlbeTor, rigaChiusura.GetField<int>("LinkApertura"));

                            decimal tot = 0.0m;
                            decimal totVB = 0.0m;

                            // When the invoice is not valid, tot and totVB stay at zero, so both
                            // company contribution amounts come out as zero and nothing is posted
                            // for them.
                            if (parcella.IsValid == true)
                            {
                                // tot is the share of the invoice settled by this row. The row's
                                // debit amount is used if it is non-zero, otherwise its credit
                                // amount. A zero invoice total gives a share of zero instead of a
                                // division by zero. For example, a debit of 500 on an invoice
                                // totalling 1000 gives 0.5.
                                tot = parcella.TotaleDocumento != 0 ? ((rigaChiusura.GetField<decimal>("ImportoDare") != 0 ?
                                                                       rigaChiusura.GetField<decimal>("ImportoDare") :
                                                                       rigaChiusura.GetField<decimal>("ImportoAvere")) / parcella.TotaleDocumento) : 0.0m;
                                // totVB is the same share worked out on the base-currency amounts
                                // and the base-currency invoice total.
                                totVB = parcella.TotaleDocumentoVB != 0 ? ((rigaChiusura.GetField<decimal>("ImportoDareVB") != 0 ?
                                                                            rigaChiusura.GetField<decimal>("ImportoDareVB") :
                                                                            rigaChiusura.GetField<decimal>("ImportoAvereVB")) / parcella.TotaleDocumentoVB) : 0.0m;
                            }

                            // The share is applied to the invoice's company contribution and
                            // rounded. For example, a contribution of 40 with a share of 0.5 gives
                            // 20 before rounding. The base-currency amount here is also rounded
                            // with the document currency.
                            importo = CambioFisso.ValutaDocumento.Arrotonda(parcella.ContributoAzienda * tot);
                            importoVB = CambioFisso.ValutaDocumento.Arrotonda(parcella.ContributoAziendaVB * totVB);

                            if (importo != 0.0m || importoVB != 0.0m)
                            {
                                // Company INPS is keyed only on currency. As in the blocks above,
                                // a non-zero ImportoAvereVB posts the amounts negated.
                                if (totINpsAzienda == null || Entity.RegistrazioniRitenuteDettagliate == true)
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totaliChiusuraInpsAzienda.Add(new TotaliChiusuraPercipienti(string.Empty, -importo, -importoVB,
                                                                                         false, false,
                                                                                         SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                         rigaChiusura.GetField<string>("CodDivisa"), descrizione,
                                                                                         rigaChiusura.GetField<string>("Partita")));
                                    }
                                    else
                                    {
                                        totaliChiusuraInpsAzienda.Add(new TotaliChiusuraPercipienti(string.Empty, importo, importoVB,
                                                                                         false, false,
                                                                                         SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                         rigaChiusura.GetField<string>("CodDivisa"), descrizione,
                                                                                         rigaChiusura.GetField<string>("Partita")));
                                    }
                                }
                                else
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totINpsAzienda.Totale -= importo;
                                        totINpsAzienda.TotaleVB -= importoVB;
                                    }
                                    else
                                    {
                                        totINpsAzienda.Totale += importo;
                                        totINpsAzienda.TotaleVB += importoVB;
                                    }
                                }
                            }
                            #endregion
                            #region "Inail Azi"

                            // Company INAIL uses the same share as company INPS, applied to the
                            // invoice's INAIL contribution.
                            TotaliChiusuraPercipienti totInailAzienda = totaliChiusuraInailAzienda.Find(a => a.Divisa == rigaChiusura.GetField<string>("CodDivisa"));

                            // Here the document amount is rounded with the document currency and
                            // the base-currency amount with the base currency.
                            importo = CambioFisso.ValutaDocumento.Arrotonda(parcella.ContributoInailAzienda * tot);
                            importoVB = CambioFisso.ValutaBase.Arrotonda(parcella.ContributoInailAziendaVB * totVB);

                            if (importo != 0.0m || importoVB != 0.0m)
                            {
                                // The new-entry, merge and sign rules are the same as for the
                                // other currency-keyed lists.
                                if (totInailAzienda == null || Entity.RegistrazioniRitenuteDettagliate == true)
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totaliChiusuraInailAzienda.Add(new TotaliChiusuraPercipienti(string.Empty, -importo, -importoVB,
                                                                                               false, false,
                                                                                               SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                               rigaChiusura.GetField<string>("CodDivisa"),
                                                                                               descrizione,
                                                                                               rigaChiusura.GetField<string>("Partita")));
                                    }
                                    else
                                    {
                                        totaliChiusuraInailAzienda.Add(new TotaliChiusuraPercipienti(string.Empty, importo, importoVB,
                                                                                                false, false,
                                                                                                SezioneBilancio.BilancioEsercizio, string.Empty,
                                                                                                rigaChiusura.GetField<string>("CodDivisa"),
                                                                                                descrizione,
                                                                                                rigaChiusura.GetField<string>("Partita")));
                                    }
                                }
                                else
                                {
                                    if (rigaChiusura.GetField<decimal>("ImportoAvereVB") != 0)
                                    {
                                        totInailAzienda.Totale -= importo;
                                        totInailAzienda.TotaleVB -= importoVB;
                                    }
                                    else
                                    {
                                        totInailAzienda.Totale += importo;
                                        totInailAzienda.TotaleVB += importoVB;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }

                // Only the first IRPEF entry is made positive, and the same holds for Enasarco
                // just below. Other entries in these lists, and every entry in the four INPS and
                // INAIL lists, keep their signs. For example, a first entry of -70 becomes 70.
                if (totaliChiusuraIrpef.Count > 0)
                {
                    totaliChiusuraIrpef[0].Totale = Math.Abs(totaliChiusuraIrpef[0].Totale);
                    totaliChiusuraIrpef[0].TotaleVB = Math.Abs(totaliChiusuraIrpef[0].TotaleVB);
                }

                // The same normalisation is applied to the first Enasarco entry, for both the
                // document-currency and base-currency totals.
                if (totaliChiusuraEnasarco.Count > 0)
                {
                    totaliChiusuraEnasarco[0].Totale = Math.Abs(totaliChiusuraEnasarco[0].Totale);
                    totaliChiusuraEnasarco[0].TotaleVB = Math.Abs(totaliChiusuraEnasarco[0].TotaleVB);
                }
            }
        }

        /// <summary>
        /// Applies the mScostamento and mScostamentoVB differences to the first journal line posted
        /// on the given cash or bank account. If no line has that account code, nothing changes.
        /// The fields are read but not reset here.
        /// </summary>
        private void AggiornaRigaCassaBancaConScostamento(PrimaNotaContabileEntity primaNota, string contoCassaBanca)
        {
            // Only the first line with a matching account code is adjusted, even if several lines
            // use the same account.
            PrimaNotaRigaContabile riga = primaNota.GetRigheContabili<PrimaNotaRigaContabile>().FirstOrDefault(a => a.CodiceConto == contoCassaBanca);

            if (riga != null)
            {
                // A positive difference reduces a debit line or increases a credit line. For
                // example, with mScostamentoVB at 2, a debit of 100 becomes 98 and a credit of 100
                // becomes 102.
                if (mScostamentoVB > 0.0m)
                {
                    // The side is chosen by whether the line's base-currency debit is non-zero. A
                    // line with zero debit is treated as a credit line.
                    if (riga.ImportoDareVB != 0.0m)
                    {
                        riga.ImportoDareVB -= Math.Abs(mScostamentoVB);
                    }
                    else
                    {
                        riga.ImportoAvereVB += Math.Abs(mScostamentoVB);
                    }
                }
                else
                {
                    // A zero or negative difference works the other way round: with -2, a debit of
                    // 100 becomes 102 and a credit of 100 becomes 98. With zero, Math.Abs gives
                    // zero and the line stays as it was.
                    if (riga.ImportoDareVB != 0.0m)
                    {
                        riga.ImportoDareVB += Math.Abs(mScostamentoVB);
                    }
                    else
                    {
                        riga.ImportoAvereVB -= Math.Abs(mScostamentoVB);
                    }
                }

                // Counts the distinct non-blank currency codes among the entry's lines. More than
                // one currency means the document-currency amounts cannot be adjusted on their
                // own.
                if (primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Where(a => string.IsNullOrWhiteSpace(a.CodiceDivisa) == false).
                                                                          GroupBy(a => a.CodiceDivisa).
                                                                          Select(b => new { b.First().CodiceDivisa }).
                                                                          ToList().Count() > 1)
                {
                    // In the mixed-currency case, the document-currency debit and credit are set
                    // to the adjusted base-currency values. The method then returns, so
                    // mScostamento itself is never applied.
                    riga.ImportoDare = riga.ImportoDareVB;
                    riga.ImportoAvere = riga.ImportoAvereVB;
                    return;
                }

                // In a single-currency entry, the document-currency difference is applied with the
                // same sign and side rules used for the base-currency one.
                if (mScostamento > 0.0m)
                {
                    if (riga.ImportoDare != 0.0m)
                    {
                        riga.ImportoDare -= Math.Abs(mScostamento);
                    }
                    else
                    {
                        riga.ImportoAvere += Math.Abs(mScostamento);
                    }
                }
                else
                {
                    if (riga.ImportoDare != 0.0m)
                    {
                        riga.ImportoDare += Math.Abs(mScostamento);
                    }
                    else
                    {
                        riga.ImportoAvere -= Math.Abs(mScostamento);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a credit line on the cash or bank account for the transfer charges held in
        /// testaPrimaNota.SpeseBonifico. Both amounts of the new line are subtracted from the
        /// shared difference fields. For example, charges of 5 starting from a difference of 0
        /// leave mScostamento at -5. AggiornaRigaCassaBancaConScostamento uses whatever value has
        /// built up in these fields when it runs.
        /// </summary>
        private void CreaRigaSpeseBancarieBanca(PrimaNotaContabileEntity primaNota, RigaTemporaneoPrimeNoteDaContabilizzare testaPrimaNota,
                                                 string contoCassaBanca,
                                                 bool docInDivisaBase, bool contoCassaBancaGeneraCdc, bool contoCassaBancaGeneraCom, SezioneBilancio contoCassaBancaSezioneBilancio,
                                                 string contoCassaBancaModelloRiparto, Cambio cambioDocumento)
        {
            // The line is created from the entry's line collection and then added to it, so it is
            // part of the entry from this point on.
            PrimaNotaRigaContabile riga = (PrimaNotaRigaContabile)RigheContabiliExt.CreateRow(primaNota.GetRigheContabili<PrimaNotaRigaContabile>());
            RigheContabiliExt.Add(primaNota.GetRigheContabili<PrimaNotaRigaContabile>(), riga);

            // The chart-of-accounts record supplies the lock date and, where it applies, the
            // intercompany account for the new line.
            PianoDeiConti contoCassaBancaPianoConti = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, contoCassaBanca);

            riga.TipoRiga = TipoRigaPrimaNota.Classica;
            riga.CodiceConto = contoCassaBanca;
            // Cost-centre and job movements are generated only when both the account and the
            // journal entry allow them.
            riga.GeneraMovimentoAnaliticoCDC = (contoCassaBancaGeneraCdc == true && primaNota.GeneraMovimentoCentroDiCosto == true);
            riga.GeneraMovimentoAnaliticoCom = (contoCassaBancaGeneraCom == true && primaNota.GeneraMovimentoCommessa == true);
            riga.SezioneBilancio = contoCassaBancaSezioneBilancio;
            riga.CodModelloRiparto = contoCassaBancaModelloRiparto;
            riga.Commento = new TextItem("Spese bancarie bonifico").ToString();
            riga.DataBlocco = contoCassaBancaPianoConti.DataBlocco;
            // The intercompany account is copied only when intercompany handling is enabled for
            // the entry.
            if (Entity.GestioneInfragruppo())
            {
                riga.ContoInfragruppo = contoCassaBancaPianoConti.Infragruppo;
            }

            // The charges are always posted as a credit in the document currency.
            riga.ImportoAvere = testaPrimaNota.SpeseBonifico;

            // For a document already in the base currency, the same amount is used as is.
            // Otherwise it is converted with the document's exchange data through ControvaloreVB.
            if (docInDivisaBase == true)
            {
                riga.ImportoAvereVB = testaPrimaNota.SpeseBonifico;
            }
            else
            {
                riga.ImportoAvereVB = cambioDocumento.ControvaloreVB(testaPrimaNota.SpeseBonifico);
            }

            // Both differences are lowered by the amounts just posted, so a later
            // AggiornaRigaCassaBancaConScostamento takes the charges into account.
            mScostamentoVB -= riga.ImportoAvereVB;
            mScostamento -= riga.ImportoAvere;
            // The line takes its currency code and fixing from the journal entry header, not from
            // the exchange data passed in.
            riga.CodiceDivisa = primaNota.Divisa;
            riga.Fixing = primaNota.CambioEDI.Fixing;
        }
    }
}
