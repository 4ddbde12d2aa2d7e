/*
 * Posts one payment or receipt batch (distinta) into an accounting journal entry (prima nota). It
 * reads the batch's due items and picks the cash or bank account with its analytic settings. It
 * then builds the header and the cash/bank rows, either one for the whole batch or one per item,
 * plus a customer or supplier row for each item. Optional rows follow for rounding (abbuoni),
 * split-payment transfers, exchange differences, bank charges, contributions and withholdings. The
 * instance fields carry abbuoni and scostamento amounts between helper calls;
 * AggiungiRigaSplitPayment adds to the scostamento, which at the end can adjust the cash/bank row.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
    {
        /// <summary>
        /// Reset to zero at the start of each CreaPrimaNotaContabile call, together with the
        /// abbuoni fields.
        /// </summary>
        private decimal mDifferenzaCambi;
        /// <summary>
        /// Reset to zero at the start of each posting. When abbuoni do not follow the counterparty
        /// break, a nonzero pair at the end produces a single abbuono row for the whole batch.
        /// </summary>
        private decimal mAbbuoni;
        private decimal mAbbuoniVB;
        /// <summary>
        /// Shared running offset, in document currency. Each split-payment Dare row adds to it and
        /// each Avere row subtracts from it; if it is nonzero at the end, the cash/bank row is
        /// adjusted through AggiornaRigaCassaBancaConScostamento.
        /// </summary>
        private decimal mScostamento;
        /// <summary>
        /// Base-currency counterpart of mScostamento. For batches not in foreign currency it is the
        /// only value checked before adjusting the cash/bank row.
        /// </summary>
        private decimal mScostamentoVB;
        private const int MAX_LENGTH_COMMENTO = 50;

        /// <summary>
        /// Protected, so instances come from derived or partial code; the item name is passed
        /// straight to WizardEngineBase.
        /// </summary>
        protected ContabilizzazioneDistinteEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity; the explicit cast throws InvalidCastException if mEntity
        /// holds another type.
        /// </summary>
        protected ContabilizzazioneDistinteEntity Entity
        {
            get
            {
                return (ContabilizzazioneDistinteEntity)this.mEntity;
            }
        }

        /// <summary>
        /// Builds every row of the journal entry for one batch. CalcolaTotaliPN and
        /// CreaTestaPrimaNota run before any row is added. The per-item loop then fills the
        /// customer/supplier rows and the running totals. Exchange differences, bank charges,
        /// contributions and withholdings are added after the loop, and the scostamento adjustment
        /// comes last, so it sees every split-payment row.
        /// </summary>
        private void CreaPrimaNotaContabile(DistinteIncassiPagamentiEntity distintaDaContabilizzare
                                          , TipologiaDocumento tipoDocumento
                                          , PrimaNotaContabileEntity primaNota
                                          , RigaTemporaneoPrimeNoteDaContabilizzare primaNotaDaContabilizzare)
        {
            DataDB dbConn = DataDBFactory.DBCreate();
            string contoCassaBanca = string.Empty;
            bool generaCDDC = false;
            bool generaCOM = false;
            SezioneBilancio sezione = SezioneBilancio.Nessuno;
            string modelloRiparto = string.Empty;
            // The abbuoni and exchange fields are instance state, so they are cleared here so that
            // a previous batch does not leak into this one.
            this.mDifferenzaCambi = 0;
            this.mAbbuoni = 0;
            this.mAbbuoniVB = 0;
            bool abbuonoSegueRotturaCliente = false;

            decimal totaleIrpef = 0;
            decimal totaleIrpefVB = 0;
            decimal totaleInpsAz = 0;
            decimal totaleInailAz = 0;
            decimal totaleInpsAzVB = 0;
            decimal totaleInailAzVB = 0;
            decimal totaleIrpefAzi = 0;
            decimal totaleIrpefAziVB = 0;
            decimal totaleEnasarco = 0;
            decimal totaleEnasarcoVB = 0;
            decimal totaleInps = 0;
            decimal totaleInpsVB = 0;
            decimal totaleInail = 0;
            decimal totaleInailVB = 0;
            decimal totaleInpsAziVB = 0;
            decimal totaleInailAziVB = 0;
            decimal totaleInailAzi = 0;
            decimal totaleInpsAzi = 0;

            List<TotaliChiusuraPercipienti> totaleNetto = new List<TotaliChiusuraPercipienti>();
            List<TotaliChiusuraPercipienti> totaleIrpefVariaCausale = new List<TotaliChiusuraPercipienti>();
            List<TotaliChiusuraPercipienti> totaleEnasarcoVariaCausale = new List<TotaliChiusuraPercipienti>();
            List<TotaliChiusuraPercipienti> totaleInpsVariaCausale = new List<TotaliChiusuraPercipienti>();
            List<TotaliChiusuraPercipienti> totaleInailVariaCausale = new List<TotaliChiusuraPercipienti>();
            List<TotaliChiusuraPercipienti> totaleEnasarcoAziendale = new List<TotaliChiusuraPercipienti>();
            Cambio cambioPN = null;
            Cambio cambioFixing = null;
            decimal totaleCreditoImpostaSP = 0;
            decimal totaleCreditoImpostaSPVB = 0;

            decimal totaleImponibileEnasarco = 0;
            decimal totaleImponibileEnasarcoVB = 0;

            DataTable tmpDataTable = new DataTable();
            // The same parameter set is reused later by CalcolaTotaliPercipienti, CalcolaTotaliPN
            // and CreaRigheDifferenzeCambi, so all of them work on the same batch, selection
            // state, infragroup flag and base currency.
            DataParameters dpPrimanota = new DataParameters(
                new DataParameter("@idDistinta", DataType.Int, distintaDaContabilizzare.IdDistinta));

            dpPrimanota.Add(new DataParameter("@UnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
            dpPrimanota.Add(new DataParameter("@soggettoInfragruppo", DataType.Boolean, primaNotaDaContabilizzare.Infragruppo));
            dpPrimanota.Add(new DataParameter("@divisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));

            dbConn.ExecuteRead(tmpDataTable, this.SqlScadenze(), dpPrimanota);

            // If the batch has no due items, the method returns before creating the header or any
            // row, and primaNota is left untouched.
            if (tmpDataTable.Rows.Count == 0)
                return;

            abbuonoSegueRotturaCliente = this.Entity.ParametriAziendaEDI.AbbuonoSegueRotturaCliente;

            // Withholding-recipient totals are computed only when that module is licensed;
            // otherwise the six lists stay empty and are passed empty to CreaRigheContributi.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Percipienti))
            {
                this.AddFeedback("Calcolo totali Percipienti");
                this.CalcolaTotaliPercipienti(totaleNetto 
                                            , totaleIrpefVariaCausale 
                                            , totaleEnasarcoVariaCausale 
                                            , totaleInpsVariaCausale 
                                            , totaleInailVariaCausale
                                            , totaleEnasarcoAziendale 
                                            , dpPrimanota);
            }

            // prendo info conto contabile cassa/banca
            if (distintaDaContabilizzare.UsaContoCassa)
            {
                // A cash-account batch takes the account and its cost-centre, job, balance-section
                // and allocation settings from the batch's own settings.
                contoCassaBanca = distintaDaContabilizzare.ContoCassa;
                generaCDDC = distintaDaContabilizzare.Impostazioni.ContoCassaGeneraMovCdc;
                generaCOM = distintaDaContabilizzare.Impostazioni.ContoCassaGeneraMovCom;
                sezione = distintaDaContabilizzare.Impostazioni.ContoCassaSezioneBilancio;
                modelloRiparto = distintaDaContabilizzare.Impostazioni.ContoCassaModelloRiparto;
            }
            else
            {
                // Otherwise the same five values come from the company bank linked to the batch.
                BancaDitta banca = Common.AlbeTorCommon.GetBancheDitta(this.AlbeTor, distintaDaContabilizzare.BancaDitta);

                contoCassaBanca = banca.CodiceContoContabile;
                generaCDDC = banca.ContoContabileGeneraCdc;
                generaCOM = banca.ContoContabileGeneraCom;
                sezione = banca.ContoContabileSezioneBilancio;
                modelloRiparto = banca.ContoContabileModelloRiparto;
            }

            this.AddFeedback("Calcolo Totali Prima Nota ");
            this.CalcolaTotaliPN(primaNotaDaContabilizzare, dpPrimanota);
            this.CreaTestaPrimaNota(distintaDaContabilizzare, primaNota, distintaDaContabilizzare.TipoDocumento, primaNotaDaContabilizzare, contoCassaBanca);

            // A fixing date set on the entity wins; the batch's own date is used only when the
            // entity's date is the null date.
            DateTime dataFixing = !DBHelper.IsNullDate(this.Entity.DataFixing) ? this.Entity.DataFixing : distintaDaContabilizzare.DataFixing;

            // With manual fixing the user's rate is passed to GetCambio; otherwise the rate is
            // looked up for the batch currency and date.
            if (this.Entity.FixingManuale)
                cambioPN = Common.AlbeTorCommon.GetCambio(this.AlbeTor, distintaDaContabilizzare.Divisa, dataFixing, this.Entity.Fixing);
            else
                cambioPN = Common.AlbeTorCommon.GetCambio(this.AlbeTor, distintaDaContabilizzare.Divisa, dataFixing);

            // When abbuoni do not follow the counterparty break, one cash/bank row is written for
            // the whole batch total. Its counterparty fields are zero or empty because it is not
            // tied to a single item.
            if (!abbuonoSegueRotturaCliente)
            {
                string causale;
                if (this.Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                {
                    TextItem temp = new TextItem("Incasso distinta {0}", -1, distintaDaContabilizzare.NumeroDistinta);
                    causale = temp.ToString();
                }
                else
                {
                    TextItem temp = new TextItem("Pagamento distinta {0}", -1, distintaDaContabilizzare.NumeroDistinta);
                    causale = temp.ToString();
                }


                if (distintaDaContabilizzare.UsaContoCassa)
                    this.AddFeedback("Creazione riga Conto Cassa totale distinta");
                else
                    this.AddFeedback("Creazione riga Conto Banca totale distinta");

                this.CreaRigaCassaBanca(distintaDaContabilizzare
                                      , primaNota
                                      , contoCassaBanca
                                      , causale
                                      , primaNotaDaContabilizzare.Totale
                                      , cambioPN.ControvaloreVB(primaNotaDaContabilizzare.Totale)
                                      , generaCDDC
                                      , generaCOM
                                      , sezione
                                      , modelloRiparto
                                      , abbuonoSegueRotturaCliente
                                      , 0
                                      , 0
                                      , ""
                                      , 0
                                      , TipoAnagraficaOperativa.Nessuna
                                      , 0
                                      , ""
                                      , "");
            }


            // creo le righe contabili dei debitori
            foreach (DataRow dr in tmpDataTable.Rows)
            {
                // When the entry allows a currency per row, each item gets its own rate for its
                // currency on the fixing date; otherwise every row uses the batch rate.
                if (primaNota.Impostazioni.DivisaSuRighe)
                    cambioFixing = Common.AlbeTorCommon.GetCambio(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodDivisa"), dataFixing);
                else
                    cambioFixing = cambioPN;

                // One item in a currency other than the base one is enough to mark the whole batch
                // as foreign-currency, which later enables the exchange-difference rows.
                if (DataTableHelper.GetField<string>(dr, "CodDivisa") != CurrentUserContext.DivisaBase(UserContext.Current))
                    this.Entity.DistintaInDivisa = true;

                switch (DataTableHelper.GetField<TipoAnagraficaOperativa>(dr, "TipoAnagrafica"))
                {
                    case TipoAnagraficaOperativa.Cliente:
                        this.AddFeedback("Creazione riga Cliente");
                        break;
                    case TipoAnagraficaOperativa.Fornitore:
                        this.AddFeedback("Creazione riga Fornitore");
                        break;
                }


                // CreaRigaCliFor adds this item's split-payment credit to the two running totals,
                // passed by ref. They are consumed per item or once for the batch, depending on
                // abbuonoSegueRotturaCliente.
                this.CreaRigaCliFor(primaNota, cambioFixing, dr, distintaDaContabilizzare.IdDistinta, tipoDocumento, distintaDaContabilizzare.Divisa, dataFixing
                , ref totaleCreditoImpostaSP
                , ref totaleCreditoImpostaSPVB);


                // For customers only the IRPEF withholding is totalled; every other anagrafica
                // type goes through the supplier contribution branch.
                if (DataTableHelper.GetField<short>(dr, "TipoAnagrafica") == (short)TipoAnagraficaOperativa.Cliente)
                {
                    totaleIrpef = totaleIrpef + DataTableHelper.GetField<decimal>(dr, "ImportoIrpef");
                    totaleIrpefVB = totaleIrpefVB + DataTableHelper.GetField<decimal>(dr, "ImportoIrpefVB");
                }
                else
                {
                    // In one-row-per-instalment mode, the company's INPS and INAIL shares are the
                    // parcel's contributions scaled by this instalment's weight. Example: Dare 500
                    // on a parcel total of 2000 gives 0.25, so a ContributoAzienda of 80 becomes
                    // 20 after rounding.
                    if (this.Entity.CriterioRigaAnagrafica == TipoCriterioGenerazioneRiga.UnaRigaPerRata)
                    {
                        Parcella parcella = Common.AlbeTorCommon.GetDatiParcella(this.AlbeTor, DataTableHelper.GetField<int>(dr, "LinkApertura"));
                        decimal importoSplit = 0;
                        decimal importoSplitVB = 0;

                        // If the parcel is not valid, or its total is zero, the split factor stays
                        // 0 and the company shares computed below become zero.
                        if (parcella.IsValid)
                        {
                            importoSplit = parcella.TotaleDocumento != 0 ? (DataTableHelper.GetField<decimal>(dr, "ImportoDare") != 0 ? DataTableHelper.GetField<decimal>(dr, "ImportoDare") : DataTableHelper.GetField<decimal>(dr, "ImportoAvere")) / parcella.TotaleDocumento : 0;
                            importoSplitVB = parcella.TotaleDocumentoVB != 0 ? (DataTableHelper.GetField<decimal>(dr, "ImportoDareVB") != 0 ? DataTableHelper.GetField<decimal>(dr, "ImportoDareVB") : DataTableHelper.GetField<decimal>(dr, "ImportoAvereVB")) / parcella.TotaleDocumentoVB : 0;

                        }
                        // These four values are overwritten for each item rather than accumulated.
                        // They are summed at the lines below and also reused for this same item
                        // when the payment amount is recomputed.
                        totaleInpsAz = cambioFixing.ValutaDocumento.Arrotonda(parcella.ContributoAzienda * importoSplit);
                        totaleInailAz = cambioFixing.ValutaDocumento.Arrotonda(parcella.ContributoInailAzienda * importoSplit);
                        totaleInpsAzVB = cambioFixing.ValutaBase.Arrotonda(parcella.ContributoAziendaVB * importoSplitVB);
                        totaleInailAzVB = cambioFixing.ValutaBase.Arrotonda(parcella.ContributoInailAziendaVB * importoSplitVB);

                    }
                    else
                    {
                        // Outside per-instalment mode, the company share is two thirds of the
                        // item's amount: for example, ImportoInps 90 gives 60, rounded in the
                        // document currency.
                        totaleInpsAz = cambioFixing.ValutaDocumento.Arrotonda(DataTableHelper.GetField<decimal>(dr, "ImportoInps") * 2 / 3);
                        totaleInailAz = cambioFixing.ValutaDocumento.Arrotonda(DataTableHelper.GetField<decimal>(dr, "ImportoInail") * 2 / 3);
                        totaleInpsAzVB = cambioFixing.ValutaBase.Arrotonda(DataTableHelper.GetField<decimal>(dr, "ImportoInpsVB") * 2 / 3);
                        totaleInailAzVB = cambioFixing.ValutaBase.Arrotonda(DataTableHelper.GetField<decimal>(dr, "ImportoInailVB") * 2 / 3);
                    }

                    // Batch-wide supplier totals, in document and base currency, later passed to
                    // CreaRigheContributi.
                    totaleIrpefAzi = totaleIrpefAzi + DataTableHelper.GetField<decimal>(dr, "ImportoIrpef");
                    totaleEnasarco = totaleEnasarco + DataTableHelper.GetField<decimal>(dr, "ImportoEnasarco");
                    totaleInps = totaleInps + DataTableHelper.GetField<decimal>(dr, "ImportoInps");
                    totaleInail = totaleInail + DataTableHelper.GetField<decimal>(dr, "ImportoInail");
                    totaleInpsAzi = totaleInpsAzi + totaleInpsAz;
                    totaleInailAzi = totaleInailAzi + totaleInailAz;

                    totaleIrpefAziVB = totaleIrpefAziVB + DataTableHelper.GetField<decimal>(dr, "ImportoIrpefVB");
                    totaleEnasarcoVB = totaleEnasarcoVB + DataTableHelper.GetField<decimal>(dr, "ImportoEnasarcoVB");
                    totaleInpsVB = totaleInpsVB + DataTableHelper.GetField<decimal>(dr, "ImportoInpsVB");
                    totaleInailVB = totaleInailVB + DataTableHelper.GetField<decimal>(dr, "ImportoInailVB");
                    totaleInpsAziVB = totaleInpsAziVB + totaleInpsAzVB;
                    totaleInailAziVB = totaleInailAziVB + totaleInailAzVB;
                }

                // In per-counterparty mode, each item gets its own cash/bank row, and its own
                // abbuono row if it carries rounding.
                if (abbuonoSegueRotturaCliente)
                {
                    DateTime dataDoc = DataTableHelper.GetField<DateTime>(dr, "DataDoc");
                    string causale, causaleAbbuono;

                    // Items with a null document date get descriptions based on the batch number.
                    // Otherwise the document number and a date formatted with the current user's
                    // format are used.
                    if (DBHelper.IsNullDate(dataDoc))
                    {
                        if (this.Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                        {
                            TextItem temp = new TextItem("Incasso distinta {0}", -1, distintaDaContabilizzare.NumeroDistinta);
                            causale = temp.ToString();
                        }
                        else
                        {
                            TextItem temp = new TextItem("Pagamento distinta {0}", -1, distintaDaContabilizzare.NumeroDistinta);
                            causale = temp.ToString();
                        }

                        TextItem tempc = new TextItem("Abbuoni distinta {0}", -1, distintaDaContabilizzare.NumeroDistinta);
                        causaleAbbuono = tempc.ToString();
                    }
                    else
                    {
                        FormatInfo info = CurrentUserContext.Data(UserContext.Current);

                        if (this.Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                        {
                            TextItem temp = new TextItem("Incasso doc. {0} del {1}", -1, DataTableHelper.GetField<string>(dr, "NumeroDocumento"), dataDoc.ToString(info));
                            causale = temp.ToString();
                        }
                        else
                        {
                            TextItem temp = new TextItem("Pagamento doc. {0} del {1}", -1, DataTableHelper.GetField<string>(dr, "NumeroDocumento"), dataDoc.ToString(info));
                            causale = temp.ToString();
                        }

                        TextItem tempc = new TextItem("Abbuoni doc. {0} del {1}", -1, DataTableHelper.GetField<string>(dr, "NumeroDocumento"), dataDoc.ToString(info));
                        causaleAbbuono = tempc.ToString();
                    }

                    // Amount for the receipt case. Example: Avere 1000, Dare 0, Arrotondamento 2
                    // and split-payment credit 100 give 902. The credit total holds only this
                    // item's credit because it is reset after each item.
                    decimal tmpImportoScadenza = DataTableHelper.GetField<decimal>(dr, "ImportoAvere") - DataTableHelper.GetField<decimal>(dr, "ImportoDare") + DataTableHelper.GetField<decimal>(dr, "Arrotondamento") - totaleCreditoImpostaSP;

                    // The base-currency value uses the batch rate cambioPN, not the per-row rate
                    // cambioFixing.
                    decimal tmpImportoScadenzaVB = cambioPN.ControvaloreVB(tmpImportoScadenza);

                    // The split-payment transfer is written per item in this mode, then the totals
                    // are zeroed so the next item starts from nothing.
                    if (totaleCreditoImpostaSP != 0 || totaleCreditoImpostaSPVB != 0)
                    {
                        this.AddFeedback("Impostazione giroconto splitPayment");
                        this.ImpostaGirocontoSplitPayment(totaleCreditoImpostaSP, totaleCreditoImpostaSPVB, primaNota);
                    }
                    
                    totaleCreditoImpostaSP = 0;
                    totaleCreditoImpostaSPVB = 0;
                    // For payments, the amount set above is discarded and recomputed net of
                    // withholdings. Example: Dare 1000, Avere 0, Arrotondamento 0, company INPS
                    // 60, INPS 90, IRPEF 200 and Enasarco 50 give 720.
                    if (this.Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti)
                    {
                        // Fills the Enasarco amounts by ref for this anagrafica in this batch;
                        // only the document-currency value enters the formula below.
                        this.CalcolaTotaliEnasarcoCompetenza(ref totaleImponibileEnasarco
                                                           , ref totaleImponibileEnasarcoVB
                                                           , distintaDaContabilizzare.IdDistinta
                                                           , DataTableHelper.GetField<int>(dr, "IdAnagrafica"));

                        tmpImportoScadenza = DataTableHelper.GetField<decimal>(dr, "ImportoDare")
                                           - DataTableHelper.GetField<decimal>(dr, "ImportoAvere")
                                           - DataTableHelper.GetField<decimal>(dr, "Arrotondamento")
                                           + totaleInpsAz
                                           + totaleInailAz
                                           - DataTableHelper.GetField<decimal>(dr, "ImportoInps")
                                           - DataTableHelper.GetField<decimal>(dr, "ImportoInail")
                                           - DataTableHelper.GetField<decimal>(dr, "ImportoIrpef")
                                           - totaleImponibileEnasarco;

                        tmpImportoScadenzaVB = cambioPN.ControvaloreVB(tmpImportoScadenza);
                    }

                    if (distintaDaContabilizzare.UsaContoCassa)
                        this.AddFeedback("Creazione riga Conto Cassa");
                    else
                        this.AddFeedback("Creazione riga Banca");

                    // The link to the opening item and its instalment number are passed only in
                    // per-instalment mode; otherwise both are 0.
                    int linkApertura = this.Entity.CriterioRigaAnagrafica == TipoCriterioGenerazioneRiga.UnaRigaPerRata ? DataTableHelper.GetField<int>(dr, "LinkApertura") : 0;
                    short numRata = (short)(this.Entity.CriterioRigaAnagrafica == TipoCriterioGenerazioneRiga.UnaRigaPerRata ? DataTableHelper.GetField<short>(dr, "RataApertura") : 0);

                    this.CreaRigaCassaBanca(distintaDaContabilizzare
                                            , primaNota
                                            , contoCassaBanca
                                            , causale
                                            , tmpImportoScadenza
                                            , tmpImportoScadenzaVB
                                            , generaCDDC
                                            , generaCOM
                                            , sezione
                                            , modelloRiparto
                                            , abbuonoSegueRotturaCliente
                                            , linkApertura
                                            , numRata
                                            , DataTableHelper.GetField<string>(dr, "CodDivisa")
                                            , distintaDaContabilizzare.IdDistinta
                                            , DataTableHelper.GetField<TipoAnagraficaOperativa>(dr, "TipoAnagrafica")
                                            , DataTableHelper.GetField<int>(dr, "IdAnagrafica")
                                            , DataTableHelper.GetField<string>(dr, "Partita")
                                            , DataTableHelper.GetField<string>(dr, "CodConto"));

                    // The abbuono row uses the item's own rounding amounts and the abbuono
                    // description built above.
                    if (DataTableHelper.GetField<decimal>(dr, "Arrotondamento") != 0)
                    {
                        this.AddFeedback("Creazione riga Abbuono");
                        this.CreaRigaAbbuono(primaNota, causaleAbbuono, DataTableHelper.GetField<decimal>(dr, "Arrotondamento"), DataTableHelper.GetField<decimal>(dr, "ArrotondamentoVB"));
                    }
                }
            }

            // In batch mode, the abbuono and split-payment rows are written once, after all items,
            // from the accumulated amounts.
            if (!abbuonoSegueRotturaCliente)
            {
                // A batch abbuono row needs both a nonzero base-currency rounding on the batch and
                // nonzero accumulated abbuoni.
                if (distintaDaContabilizzare.ArrotondamentoValutaBase != 0)
                {
                    if (this.mAbbuoni != 0 || this.mAbbuoniVB != 0)
                    {
                        TextItem temp = new TextItem("Abbuoni distinta {0}", -1, distintaDaContabilizzare.NumeroDistinta);

                        this.AddFeedback("Creazione riga Abbuono");
                        this.CreaRigaAbbuono(primaNota, temp.ToString(), mAbbuoni, mAbbuoniVB);
                    }
                }
                if (totaleCreditoImpostaSP != 0 || totaleCreditoImpostaSPVB != 0)
                {
                    this.AddFeedback("Impostazione giroconto splitPayment");
                    this.ImpostaGirocontoSplitPayment(totaleCreditoImpostaSP, totaleCreditoImpostaSPVB, primaNota);
                }
                totaleCreditoImpostaSP = 0;
                totaleCreditoImpostaSPVB = 0;
            }

            // creo le righe di differenza cambi
            if (this.Entity.DistintaInDivisa)
            {
                // Exchange-difference rows run after all item rows and use the batch rate and
                // fixing date.
                this.AddFeedback("Creazione righe differenza cambio");
                this.CreaRigheDifferenzeCambi(tipoDocumento, distintaDaContabilizzare.IdDistinta, primaNota, distintaDaContabilizzare.NumeroDistinta, cambioPN, dpPrimanota, dataFixing);
            }

            // Bank charges are posted only for payment batches linked to a company bank with a
            // nonzero transfer fee. Two rows are written: the expense and its bank counterpart,
            // both using the cash/bank settings chosen earlier.
            if (this.Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti)
            {
                if (distintaDaContabilizzare.BancaDitta != 0)
                {
                    if (primaNotaDaContabilizzare.SpeseBonifico != 0)
                    {
                        this.AddFeedback("Creazione righe spese bancarie");

                        // spese
                        this.CreaRigaSpeseBancarieSpese(primaNota, primaNotaDaContabilizzare, distintaDaContabilizzare.Divisa == CurrentUserContext.DivisaBase(UserContext.Current), cambioPN);

                        // banca
                        this.CreaRigaSpeseBancarieBanca(primaNota, primaNotaDaContabilizzare, contoCassaBanca, distintaDaContabilizzare.Divisa == CurrentUserContext.DivisaBase(UserContext.Current), generaCDDC, generaCOM, sezione,
                            modelloRiparto, cambioPN);
                    }
                }
            }

            // scarico contributi
            if (totaleIrpefAzi != 0 || totaleIrpefAziVB != 0 || totaleEnasarco != 0 || totaleEnasarcoVB != 0 ||
                totaleInps != 0 || totaleInpsVB != 0 || totaleInail != 0 || totaleInailVB != 0)
            {
                // The condition looks only at withheld supplier amounts. Company shares and the
                // recipient lists are passed along, but alone they do not trigger these rows.
                this.AddFeedback("Creazione righe contributi");
                this.CreaRigheContributi(totaleIrpefAzi, totaleIrpefAziVB, totaleEnasarco, totaleEnasarcoVB, totaleInps, totaleInpsVB, totaleInpsAzi, totaleInpsAziVB, totaleInail, totaleInailVB, totaleInailAzi, totaleInailAziVB, totaleNetto, totaleIrpefVariaCausale, totaleEnasarcoVariaCausale, totaleInpsVariaCausale, totaleInailVariaCausale, totaleEnasarcoAziendale, primaNota);
            }

            // scarico ritenuta d'acconto attiva
            if (totaleIrpef != 0 || totaleIrpefVB != 0)
            {
                this.AddFeedback("Creazione righe Ritenuta acconto");
                // Customer-side IRPEF collected over the batch is posted as active withholding
                // rows.
                this.CreaRigheRitenutaAccontoAttiva(totaleIrpef, totaleIrpefVB, primaNota);
            }

            // For foreign-currency batches, a nonzero offset in either currency triggers the
            // adjustment; otherwise only the base-currency offset is considered.
            if (this.Entity.DistintaInDivisa)
            {
                if (this.mScostamento != 0 || this.mScostamentoVB != 0)
                {
                    this.AddFeedback("Aggiornamento scostamento");
                    this.AggiornaRigaCassaBancaConScostamento(primaNota, contoCassaBanca);
                }
            }
            else
            {
                if (this.mScostamentoVB != 0)
                {
                    if (this.mScostamentoVB <= 0.1M || this.mScostamentoVB >= -0.1M)
                    {
                        this.AddFeedback("Aggiornamento scostamento");
                        this.AggiornaRigaCassaBancaConScostamento(primaNota, contoCassaBanca);
                    }
                }
            }

            // Runs last, after every row has been added, so the infragroup check sees the complete
            // entry.
            primaNota.VerificaPresenzaRigheInfragruppo();
        }

        /// <summary>
        /// The Dare or Avere side comes from the sign of the base-currency amount: positive goes to
        /// Dare, zero or negative to Avere, and both amounts are posted as absolute values.
        /// Example: -50 and -50 become an Avere row of 50. Zero totals in both currencies add
        /// nothing.
        /// </summary>
        private void ImpostaGirocontoSplitPayment(decimal totaleImpostaSP
                                             , decimal totaleImpostaSPVB
                                             , PrimaNotaContabileEntity primaNota)
        {
            if (totaleImpostaSP != 0 || totaleImpostaSPVB != 0)
            {
                TipoSezioneContabile sezioneInput;
                if (totaleImpostaSPVB > 0)
                {
                    sezioneInput = TipoSezioneContabile.Dare;
                }
                else { sezioneInput = TipoSezioneContabile.Avere; }

                totaleImpostaSP = Math.Abs(totaleImpostaSP);
                totaleImpostaSPVB = Math.Abs(totaleImpostaSPVB);
                if (sezioneInput == TipoSezioneContabile.Dare)
                {
                    this.AggiungiRigaSplitPayment(totaleImpostaSP, totaleImpostaSPVB, 0, 0, primaNota);
                }
                else
                {
                    this.AggiungiRigaSplitPayment(0, 0, totaleImpostaSP, totaleImpostaSPVB, primaNota);
                }
            }
        }

        /// <summary>
        /// Payments use the supplier split-payment debt account, or ContoIvaCredito when that is
        /// empty. Receipts use ContoIvaSplitPayment, or ContoIvaDebito when that is empty.
        /// </summary>
        private void AggiungiRigaSplitPayment(decimal importoDare
                                             , decimal importoDareVB
                                             , decimal importoAvere
                                             , decimal importoAvereVB
                                             , PrimaNotaContabileEntity primaNota)
        {
            string ContoGiroconto = string.Empty;
            if (this.Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti)
            {
                ContoGiroconto = string.IsNullOrEmpty(this.Entity.ParametriAziendaEDI.ContoDebitoFornitoreSplitPayment) ?
                                                                                                   this.Entity.ParametriAziendaEDI.ContoIvaCredito :
                                                                                                   this.Entity.ParametriAziendaEDI.ContoDebitoFornitoreSplitPayment;
            }
            else
            {
                ContoGiroconto = string.IsNullOrEmpty(this.Entity.ParametriAziendaEDI.ContoIvaSplitPayment) ?
                                                                                                   this.Entity.ParametriAziendaEDI.ContoIvaDebito :
                                                                                                   this.Entity.ParametriAziendaEDI.ContoIvaSplitPayment;
            }
            // The row is created from the collection but added only at the end, after every field
            // has been set.
            PrimaNotaRigaContabile riga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            riga.TipoRiga = TipoRigaPrimaNota.Normale;
            riga.IdAnagrafica = 0;
            riga.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            riga.CodiceConto = ContoGiroconto;
            // The account lookup depends on the account code, anagrafica and both entry dates, so
            // CodiceConto must be set before this call.
            riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor
                                                                              , riga.CodiceConto
                                                                              , riga.TipoAnagrafica
                                                                              , riga.IdAnagrafica
                                                                              , primaNota.DataCompetenzaContabile
                                                                              , primaNota.DataRegistrazione));

            riga.SetInfoAnalitica(Common.AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, ContoGiroconto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            // Amounts are rounded with the entry's own exchange, using the document currency for
            // the plain amounts and the base currency for the VB ones.
            riga.ImportoDare = primaNota.CambioEDI.ValutaDocumento.Arrotonda(importoDare);
            riga.ImportoDareVB = primaNota.CambioEDI.ValutaBase.Arrotonda(importoDareVB);
            riga.ImportoAvere = primaNota.CambioEDI.ValutaDocumento.Arrotonda(importoAvere);
            riga.ImportoAvereVB = primaNota.CambioEDI.ValutaBase.Arrotonda(importoAvereVB);

            riga.Commento = new TextItem("Giroconto automatico per Split Payment", -1).ToString();
            riga.CodiceDivisa = primaNota.Divisa;
            riga.Fixing = primaNota.CambioEDI.Fixing;

            // A row with a base Dare amount raises the scostamento by the Dare amounts; any other
            // row lowers it by the Avere amounts. The cash/bank row can then absorb the
            // difference.
            if (riga.ImportoDareVB != 0)
            {
                this.mScostamentoVB += riga.ImportoDareVB;
                this.mScostamento += riga.ImportoDare;
            }
            else
            {
                this.mScostamentoVB -= riga.ImportoAvereVB;
                this.mScostamento -= riga.ImportoAvere;
            }

            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga);
        }
    }
}
