/*
 * Computes the split payment VAT share that corresponds to one or more installment rows, returning
 * totals in document currency and base currency. Input arrives either as a serialized list of
 * closing rows or as a single link, installment and set of amounts. Each one is routed to
 * GetTotali for the active side or GetTotaliPassivo for the passive side. Both helpers query the
 * journal header joined to the deadlines and VAT numbering tables. They then apportion the
 * document's tax to the row amount in proportion to the document total, and the passive helper
 * first removes reverse charge tax.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Scadenziario
{
    public class SplitPaymentDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(SplitPayment);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Every input is optional. Missing parameters leave zeros, a null list, false for
            // passivo and the null date, which the later branches treat as no start date.
            List<RigaScadenza> listaChiusure = null;
            int linkApertura = 0;
            short rataApertura = 0;
            decimal importoDare = 0, importoDareVB = 0;
            decimal importoAvere = 0, importoAvereVB = 0;
            decimal totaleImposta = 0, totaleImpostaVB = 0;
            Boolean passivo = false;
            DateTime dataInizioSplitPayment = DBHelper.NullDateValue;
            SplitPayment splitPayment = new SplitPayment();

            // One DataDB instance is created here and shared by every query of this call,
            // including those for each row of the closing list.
            DataDB db = DataDBFactory.DBCreate();

            if (Parameters.FindByName("ScadenzeChiusura") != null)
            {
                listaChiusure = (List<RigaScadenza>)SerializeHelper.DataContractDeserialize((Parameters["ScadenzeChiusura"].Value).ToString());
            }
            if (Parameters.FindByName("LinkApertura") != null)
            {
                linkApertura = (int)Parameters["LinkApertura"].Value;
            }
            if (Parameters.FindByName("RataApertura") != null)
            {
                rataApertura = (short)Parameters["RataApertura"].Value;
            }
            if (Parameters.FindByName("ImportoDare") != null)
            {
                importoDare = (decimal)Parameters["ImportoDare"].Value;
            }
            if (Parameters.FindByName("ImportoDareVB") != null)
            {
                importoDareVB = (decimal)Parameters["ImportoDareVB"].Value;
            }
            if (Parameters.FindByName("ImportoAvere") != null)
            {
                importoAvere = (decimal)Parameters["ImportoAvere"].Value;
            }
            if (Parameters.FindByName("ImportoAvereVB") != null)
            {
                importoAvereVB = (decimal)Parameters["ImportoAvereVB"].Value;
            }
            if (Parameters.FindByName("Passivo") != null)
            {
                passivo = (Boolean)Parameters["Passivo"].Value;
            }
            // The split payment start date is read from the company accounting parameters only for
            // the passive side; the active side never filters by date.
            if (passivo)
            {
                dataInizioSplitPayment = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DataInizioSplitPayment;
            }
            // A non-null closing list takes precedence, and the single-installment parameters are
            // then ignored.
            if (listaChiusure != null)
            {
                foreach (RigaScadenza rigaScadenza in listaChiusure)
                {
                    // Resetting per row keeps a row skipped by the date test from adding the
                    // previous row's tax a second time.
                    totaleImposta = 0;
                    totaleImpostaVB = 0;
                    if (passivo)
                    {
                        // A passive row counts only when no start date is configured or its
                        // DataDocumento is on or after that date. The filter is applied here in
                        // code, so the overload without a date is called and the query adds no
                        // date condition.
                        if (DBHelper.IsNullDate(dataInizioSplitPayment) || (!DBHelper.IsNullDate(dataInizioSplitPayment) && rigaScadenza.DataDocumento >= dataInizioSplitPayment)) GetTotaliPassivo(db, rigaScadenza.LinkApertura, rigaScadenza.RataApertura, rigaScadenza.ImportoDare, rigaScadenza.ImportoDareVB, rigaScadenza.ImportoAvere, rigaScadenza.ImportoAvereVB, ref totaleImposta, ref totaleImpostaVB);
                    }
                    else
                    {
                        GetTotali(db, rigaScadenza.LinkApertura, rigaScadenza.RataApertura, rigaScadenza.ImportoDare, rigaScadenza.ImportoDareVB, rigaScadenza.ImportoAvere, rigaScadenza.ImportoAvereVB, ref totaleImposta, ref totaleImpostaVB);
                    }
                    // Row results are summed, so the returned totals cover the whole list.
                    splitPayment.TotaleImposta += totaleImposta;
                    splitPayment.TotaleImpostaVB += totaleImpostaVB;
                }
            }
            else
            {
                if (passivo)
                {
                    // The single-installment passive path instead passes the start date into the
                    // query, which then filters on PNT.DataDocumento itself.
                    GetTotaliPassivo(db, linkApertura, rataApertura, importoDare, importoDareVB, importoAvere, importoAvereVB, dataInizioSplitPayment, ref totaleImposta, ref totaleImpostaVB);
                }
                else
                {
                    GetTotali(db, linkApertura, rataApertura, importoDare, importoDareVB, importoAvere, importoAvereVB, ref totaleImposta, ref totaleImpostaVB);
                }
                splitPayment.TotaleImposta = totaleImposta;
                splitPayment.TotaleImpostaVB += totaleImpostaVB;
            }
            return splitPayment;
        }

        /// <summary>
        /// Computes the active-side share in two queries. It reads the balance of installment zero
        /// for the same deadline, then the document totals for the requested installment. It scales
        /// the row amount (Avere minus Dare) by the tax over the document total less that balance.
        /// Both queries keep only VAT numberings flagged SplitPayment for the registration year.
        /// </summary>
        private void GetTotali(DataDB db, int linkApertura, short rataApertura, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, ref decimal totaleImposta, ref decimal totaleImpostaVB)
        {
            totaleImposta = 0;
            totaleImpostaVB = 0;

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("LinkApertura", DataType.Int, linkApertura));
            // Installment zero is queried first, whatever rataApertura is, and its Dare minus
            // Avere is subtracted from the document total below.
            par.Add(new DataParameter("RataApertura", DataType.Int, 0));

            decimal totaleRataZero = 0, totaleRataZeroVB = 0;

            StringBuilder cmd = new StringBuilder();
            cmd.Append("SELECT (S.ImportoDare - S.ImportoAvere) AS TotaleRataZero, (S.ImportoDareVB - S.ImportoAvereVB) AS TotaleRataZeroVB ");
            cmd.Append("FROM COGPrimeNoteTeste PNT LEFT JOIN COGScadenze S ON PNT.IdPrimanota = S.IdDoc ");
            cmd.Append("LEFT JOIN COGNumerazioniIva NI ON PNT.SezionaleIva= NI.SezionaleIva AND PNT.TipoRegIva = NI.TipoRegIva ");
            cmd.Append("WHERE S.IdScadenza = @LinkApertura AND S.NrRata = @RataApertura AND NI.Anno = YEAR(PNT.DataRegistrazione) AND NI.SplitPayment <> 0 ");
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, cmd.ToString(), par);
            // If installment zero has no row, the balance stays zero and the full document total
            // is used.
            if (dt.Rows.Count > 0)
            {
                totaleRataZero = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleRataZero");
                totaleRataZeroVB = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleRataZeroVB");
            }
            // A fresh parameter set is built because the second query needs the caller's
            // installment number instead of zero.
            par = new DataParameters();
            par.Add(new DataParameter("LinkApertura", DataType.Int, linkApertura));
            par.Add(new DataParameter("RataApertura", DataType.Int, rataApertura));
            cmd.Clear();
            cmd.Append("SELECT ISNULL(PNT.TotImposta,0) AS TotaleImposta, ISNULL(PNT.TotDocumento,0) AS TotaleDocumento, ");
            cmd.Append("ISNULL(PNT.TotImpostaVB,0) AS TotaleImpostaVB, ISNULL(PNT.TotDocumentoVB,0) AS TotaleDocumentoVB, S.CodDivisa ");
            cmd.Append("FROM COGPrimeNoteTeste PNT LEFT JOIN COGScadenze S ON PNT.IdPrimanota = S.IdDoc ");
            cmd.Append("LEFT JOIN COGNumerazioniIva NI ON PNT.SezionaleIva= NI.SezionaleIva AND PNT.TipoRegIva = NI.TipoRegIva ");
            cmd.Append("WHERE S.IdScadenza = @LinkApertura AND S.NrRata = @RataApertura AND NI.Anno = YEAR(PNT.DataRegistrazione) AND NI.SplitPayment <> 0 ");
            SplitPayment splitPayment = db.ExecuteRead<SplitPayment>(cmd.ToString(), par);
            // The row's currency selects the rounding rules for ValutaDocumento and ValutaBase,
            // and the lookup uses the current date.
            Pellarex.Common.Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, splitPayment.DivisaDocumento, DateTime.Now);
            // Both the total and the reduced divisor must be non-zero, otherwise the tax stays
            // zero. For example, Avere 1000, Dare 0, tax 220, total 1220 and an installment-zero
            // balance of 0 give 1000*220/1220 = 180.33 after rounding. With a balance of 220 the
            // divisor becomes 1000 and the result is 220.
            if (splitPayment.TotaleDocumento != 0 && splitPayment.TotaleDocumento - totaleRataZero != 0)
            {
                totaleImposta = cambio.ValutaDocumento.Arrotonda((importoAvere - importoDare) * splitPayment.TotaleImposta / (splitPayment.TotaleDocumento - totaleRataZero));
            }
            // The same apportionment is repeated in base currency, using the VB columns and the VB
            // balance of installment zero.
            if (splitPayment.TotaleDocumentoVB != 0 && splitPayment.TotaleDocumentoVB - totaleRataZeroVB != 0)
            {
                totaleImpostaVB = cambio.ValutaBase.Arrotonda((importoAvereVB - importoDareVB) * splitPayment.TotaleImpostaVB / (splitPayment.TotaleDocumentoVB - totaleRataZeroVB));
            }
        }

        /// <summary>
        /// This passive overload has no start date and passes the null date, so neither query adds
        /// the DataDocumento filter.
        /// </summary>
        private void GetTotaliPassivo(DataDB db, int linkApertura, short rataApertura, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, ref decimal totaleImposta, ref decimal totaleImpostaVB)
        {
            GetTotaliPassivo(db, linkApertura, rataApertura, importoDare, importoDareVB, importoAvere, importoAvereVB, DBHelper.NullDateValue, ref totaleImposta, ref totaleImpostaVB);
        }

        /// <summary>
        /// Computes the passive-side share. It reads document totals for the installment, excluding
        /// Intra registrations, reverse charge VAT lines and registrations before 2015. It then
        /// removes reverse charge tax from both the tax and the total before scaling the row
        /// amount.
        /// </summary>
        private void GetTotaliPassivo(DataDB db, int linkApertura, short rataApertura, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, DateTime dataInizioSplitPayment, ref decimal totaleImposta, ref decimal totaleImpostaVB)
        {
            totaleImposta = 0;
            totaleImpostaVB = 0;
            decimal totaleImpostaRC = 0;
            decimal totaleImpostaVBRC = 0;

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("LinkApertura", DataType.Int, linkApertura));
            par.Add(new DataParameter("RataApertura", DataType.Int, rataApertura));
            // The date parameter is added only for a real start date.
            // GetTotaleImpostaReverseCharge checks for this same parameter to apply the matching
            // filter, so both queries see the same documents.
            if (!DBHelper.IsNullDate(dataInizioSplitPayment)) { par.Add(new DataParameter("DataInizioSplitPayment", DataType.Date, dataInizioSplitPayment)); }            

            StringBuilder cmd = new StringBuilder();
            cmd.Append("SELECT ISNULL(PNT.TotImposta,0) AS TotaleImposta, ISNULL(PNT.TotDocumento,0) AS TotaleDocumento, ");
            cmd.Append("ISNULL(PNT.TotImpostaVB,0) AS TotaleImpostaVB, ISNULL(PNT.TotDocumentoVB,0) AS TotaleDocumentoVB, S.CodDivisa ");
            cmd.Append("FROM COGPrimeNoteTeste PNT LEFT JOIN COGScadenze S ON PNT.IdPrimanota = S.IdDoc ");
            cmd.Append("LEFT OUTER JOIN COGPrimeNoteRiva PNRI ON  PNT.IdPrimanota = PNRI.IdPrimanota ");
            cmd.Append("LEFT JOIN COGNumerazioniIva NI ON PNT.SezionaleIva= NI.SezionaleIva AND PNT.TipoRegIva = NI.TipoRegIva ");
            cmd.Append("WHERE S.IdScadenza = @LinkApertura AND S.NrRata = @RataApertura AND NI.Anno = YEAR(PNT.DataRegistrazione) AND ");
            cmd.Append("YEAR(PNT.DataRegistrazione)>= 2015 AND ISNULL(PNT.Intra,0) = 0 AND ISNULL(PNRI.ReverseCharge,0) = 0 ");
            if (!DBHelper.IsNullDate(dataInizioSplitPayment)) { cmd.Append("AND PNT.DataDocumento >= @DataInizioSplitPayment "); }
            SplitPayment splitPayment = db.ExecuteRead<SplitPayment>(cmd.ToString(), par);

            // codice aggiunto per determinare cosa rimanga in ogni caso come imposta e relativo importo in VB
            GetTotaleImpostaReverseCharge(db, par, out totaleImpostaRC, out totaleImpostaVBRC);
            
            // For example, tax 300, reverse charge tax 80, total 1300 and a row amount of 1220
            // give 1220*(300-80)/(1300-80) = 220 before rounding.
            Pellarex.Common.Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, splitPayment.DivisaDocumento, DateTime.Now);
            // The tax stays zero when the document total is zero.
            if (splitPayment.TotaleDocumento != 0)
            {
                totaleImposta = cambio.ValutaDocumento.Arrotonda((importoAvere - importoDare) * (splitPayment.TotaleImposta-totaleImpostaRC) / ( splitPayment.TotaleDocumento-totaleImpostaRC));
            }
            if (splitPayment.TotaleDocumentoVB != 0)
            {
                totaleImpostaVB = cambio.ValutaBase.Arrotonda((importoAvereVB - importoDareVB) * (splitPayment.TotaleImpostaVB - totaleImpostaVBRC) / (splitPayment.TotaleDocumentoVB-totaleImpostaVBRC));
            }
        }
        /// <summary>
        /// Restituisce gli importi totali totaleImpostaRC e TotaleImpostaVBRC che rappresentano l'ammontare delle imposte dei codici iva legate al reverse charge e che corrispondono alla parte non oggetto dello split payment ma rimangono come imposta da versare
        /// </summary>
        /// <param name="db">il livello del database in cui l'istruzione viene eseguita</param>
        /// <param name="par">i parametri relativi all'istruzione</param>
        /// <param name="totaleImpostaRC">il totale in valuta documento dell'iva relativa alla parte del documento oggetto del reverse charge</param>
        /// <param name="totaleImpostaVBRC">il totale in valuta base dell'iva relativa alla parte del documento oggetto del reverse charge</param>
        private void GetTotaleImpostaReverseCharge(DataDB db, DataParameters par, out decimal totaleImpostaRC, out decimal totaleImpostaVBRC)
        {
            // Both outputs start at zero, so an empty result leaves no reverse charge deduction.
            totaleImpostaRC = 0;
            totaleImpostaVBRC = 0;
            DataTable dt = new DataTable();
            StringBuilder cmd = new StringBuilder();
            // Sums Imposta and ImpostaVB over the VAT lines flagged ReverseCharge. It uses the
            // same installment, year, 2015 and Intra conditions as the caller's query.
            cmd.Append("SELECT  SUM(PNRI.Imposta) AS TotaleImposta, SUM(PNRI.ImpostaVB) AS TotaleImpostaVB ");
            cmd.Append("FROM COGPrimeNoteTeste PNT LEFT JOIN COGScadenze S ON PNT.IdPrimanota = S.IdDoc ");
            cmd.Append("LEFT OUTER JOIN COGPrimeNoteRiva PNRI ON  PNT.IdPrimanota = PNRI.IdPrimanota ");
            cmd.Append("LEFT JOIN COGNumerazioniIva NI ON PNT.SezionaleIva= NI.SezionaleIva AND PNT.TipoRegIva = NI.TipoRegIva ");
            cmd.Append("WHERE S.IdScadenza = @LinkApertura AND S.NrRata = @RataApertura AND NI.Anno = YEAR(PNT.DataRegistrazione) AND ");
            cmd.Append("YEAR(PNT.DataRegistrazione)>= 2015 AND ISNULL(PNT.Intra,0) = 0 AND ISNULL(PNRI.ReverseCharge,0) <> 0 ");
            if (par.FindByName("DataInizioSplitPayment") != null) { cmd.Append("AND PNT.DataDocumento >= @DataInizioSplitPayment "); }
            db.ExecuteRead(dt, cmd.ToString(), par);
            if (dt.Rows.Count >0)
            {
                totaleImpostaRC = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImposta");
                totaleImpostaVBRC = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImpostaVB");
            }
        }
    }
}
