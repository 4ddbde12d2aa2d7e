/*
 * Builds and maintains the reference rows in COGPrimeNoteRiferimenti that tie a prima nota which
 * collects or pays scadenze back to the opening documents, each with its share of the paid amount
 * and of the tax, and carries the related work on balances, distinte and bonifici.
 * SaveIncassiInSospensione reads one row per linked opening through one of two query shapes,
 * chosen by Entity.RiaperturaRateInSospensione. For each row it picks the IVA date, using
 * VerificaInsolutiIvaChiusa for scadenze inside a distinta. It then computes the signed paid
 * amount and the tax from totals given by GetTotaliIncassiInSosp, GetTotaliNC and
 * CheckIsDocumentoSplitpayment, and writes all rows in one batch at the end.
 * StornaIncassiInSospensione deletes those rows again.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;
using System.Data.SqlClient;

namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        # region VerificaInsolutiIvaChiusa

        /// <summary>
        /// Returns true only when the VAT liquidation found for the date's year and chosen month is
        /// valid and marked definitive. When the IVA parameters for that date are valid and
        /// quarterly, the month is first replaced by the value DateUtility gives for the last month
        /// of the month's quarter. The year is always the date's own year.
        /// </summary>
        private bool VerificaInsolutiIvaChiusa(DateTime dataScadenza)
        {
            int mese = dataScadenza.Month;
            ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(this.AlbeTor, dataScadenza);
            if (parametriIva.IsValid && parametriIva.IvaTrimestrale)
            {
                mese = (short)(DateUtility.UltimoMeseTrimestre(DateUtility.PeriodoTrimestre(mese)));
            }

            // Year and month are narrowed to short because the liquidation lookup takes them that
            // way. A missing period comes back as not valid, so the method then returns false.
            LiquidazioneIva periodoLiqIva = AlbeTorContabilita.GetLiquidazioneIva(this.AlbeTor, (short)dataScadenza.Year, (short)mese);
            return (periodoLiqIva.IsValid && periodoLiqIva.PeriodoDefinitivo);
        }

        #endregion

        private static readonly decimal SOGLIA_MIN = 0.001m;

        /// <summary>
        /// Sums the paid amount and the tax of every reference row whose IdLinkPrimanota is
        /// idLinkPN. Only rows whose own prima nota head has register type Vendite, Acquisti or
        /// Corrispettivi are counted. Both outputs start at zero and are overwritten only when the
        /// query returns a row.
        /// </summary>
        private void GetTotaliNC(DataDB db, int idLinkPN, out decimal totDocNCVB, out decimal totImpostaNCVB)
        {
            totDocNCVB = 0m;
            totImpostaNCVB = 0m;

            StringBuilder commandText = new StringBuilder();
            commandText.Append("SELECT SUM (ImportoPagatoVB) as TotalePagato, SUM (ImpostaVB) as TotaleImposta FROM COGPrimeNoteRiferimenti ");
            // The join to the heads exists only so the WHERE clause can filter on the register
            // type of the prima nota that owns each reference row.
            commandText.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRiferimenti.IDPrimaNota = COGPrimeNoteTeste.IDPrimaNota ");
            commandText.Append("WHERE COGPrimeNoteRiferimenti.IdLinkPrimanota = @idLinkPN AND ");
            commandText.Append("(COGPrimeNoteTeste.TipoRegIva = @trgVendite OR ");
            commandText.Append("COGPrimeNoteTeste.TipoRegIva = @trgAcquisti OR ");
            commandText.Append("COGPrimeNoteTeste.TipoRegIva = @trgCorrispettivi)");
            
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idLinkPN", DataType.Int, idLinkPN));
            parameters.Add(new DataParameter("@trgVendite", DataType.Int, (int)TipoRegistro.Vendite));
            parameters.Add(new DataParameter("@trgAcquisti", DataType.Int, (int)TipoRegistro.Acquisti));
            parameters.Add(new DataParameter("@trgCorrispettivi", DataType.Int, (int)TipoRegistro.Corrispettivi));

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, commandText.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {
                totDocNCVB = (dt.Rows[0].GetField<decimal>("TotalePagato"));
                totImpostaNCVB = (dt.Rows[0].GetField<decimal>("TotaleImposta"));
            }
        }   

        /// <summary>
        /// Like GetTotaliNC but with no register filter: it gives everything already paid and taxed
        /// against the opening document idLinkPN. The new rows are written only at the end of
        /// SaveIncassiInSospensione, so these totals never include rows built earlier in the same
        /// call.
        /// </summary>
        private void GetTotaliIncassiInSosp(DataDB db, int idLinkPN, out decimal totalePagato, out decimal totaleImposta)
        {
            totalePagato = 0m;
            totaleImposta = 0m;

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, "SELECT SUM (ImportoPagatoVB) as TotalePagato, SUM (ImpostaVB) as TotaleImposta FROM COGPrimeNoteRiferimenti WHERE IdLinkPrimanota = @idLinkPN", new DataParameter("@idLinkPN", DataType.Int, idLinkPN));
            if (dt.Rows.Count > 0)
            {
                totalePagato = (dt.Rows[0].GetField<decimal>("TotalePagato"));
                totaleImposta = (dt.Rows[0].GetField<decimal>("TotaleImposta"));
            }
        }

        /// <summary>
        /// Delegates the balance update for prima nota idPN to the stored procedure COGUpdateSaldi.
        /// The sign is sent as its decimal value and the balance type as its integer value.
        /// </summary>
        protected void AggiornaSaldi(DataDB db, int idPN, TipoSaldoContabile tipoSaldo, short esercizio, bool infragruppo, Segno segno)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@NumeroPrimaNota", DataType.Int, idPN));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));
            parameters.Add(new DataParameter("@Infragruppo", DataType.Decimal, infragruppo));
            parameters.Add(new DataParameter("@Segno", DataType.Decimal, (decimal)segno));
            parameters.Add(new DataParameter("@TipoSaldo", DataType.Int, (int)tipoSaldo));

            db.ExecuteStoredProc("COGUpdateSaldi", parameters);
        }

        /// <summary>
        /// Recomputes StatoDistinta from three counts over the grouped scadenze of the distinta.
        /// For example, with 5 scadenze: 5 with type 23 or 24 gives ContabilizzataDefinitiva and 3
        /// gives ContabilizzataProvvisoria. With none of type 23 or 24, at least one of type 22
        /// gives Insoluta (provisional path only), otherwise Nuova. A zero id means the scadenza
        /// has no distinta, which is why the method returns at once.
        /// </summary>
        private void AggiornaDatiDistinta(DataDB db, int idDistinta, bool daContabilizzazioneProvvisorie)
        {
            if (idDistinta == 0)
                return;

            // The same parameter set serves all three counts and the final UPDATE. @statoDistinta
            // is appended only after the counts, once the state is known.
            DataParameters parameters = new DataParameters(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
            TipoStatoDistinteIncassiPagamenti statoDistinta;
            int numScadenze = db.ExecuteScalar<int>("SELECT COUNT(*) FROM COGDistinteRaggruppate WHERE IdDistinta = @IdDistinta ", parameters);
            int numScadenzeGenerate = db.ExecuteScalar<int>("SELECT COUNT(*) FROM COGDistinteRaggruppate WHERE IdDistinta = @IdDistinta AND TipoScadenzaContabilizzata IN (23, 24) ", parameters); //Generate o insolute
            int numScadenzeInsoluteNoSosp = db.ExecuteScalar<int>("SELECT COUNT(*) FROM COGDistinteRaggruppate WHERE IdDistinta = @IdDistinta AND TipoScadenzaContabilizzata = 22 ", parameters); //Insolute no sospensione e Spese da addebitare

            if (daContabilizzazioneProvvisorie)
            {
                if (numScadenzeGenerate > 0)
                {
                    if (numScadenze == numScadenzeGenerate)
                    {
                        statoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva;
                    }
                    else
                    {
                        statoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria;
                    }
                }
                else if (numScadenzeInsoluteNoSosp > 0)
                {
                    statoDistinta = TipoStatoDistinteIncassiPagamenti.Insoluta;
                }
                else
                {
                    statoDistinta = TipoStatoDistinteIncassiPagamenti.Nuova;
                }
            }
            else
            {
                //le provvisorie non le devo passare in contabilità, quindi se sono presenti
                //significa che la distina ha stato 'Provvisoria'
                statoDistinta = numScadenze == numScadenzeGenerate ? TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva : TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria;
            }
            parameters.Add(new DataParameter("@statoDistinta", DataType.Int, statoDistinta));
            db.ExecuteCommand("UPDATE COGDistinte SET StatoDistinta = @statoDistinta WHERE IdDistinta = @IdDistinta ", parameters);
        }

        /// <summary>
        /// Rebuilds the reference rows of prima nota idPN from its scadenze. Each result row is one
        /// opening being paid, and it becomes one COGPrimeNoteRiferimenti row carrying the IVA
        /// date, the signed paid amount and the tax share. All rows are inserted together at the
        /// end, and nothing is written when no row qualifies.
        /// </summary>
        protected void SaveIncassiInSospensione(DataDB db, int idPN)
        {
            StringBuilder SqlCommand = new StringBuilder("");
    
            // Reopening shape: starts from this prima nota's scadenze (LinkRiap) and reaches the
            // original scadenza and rata through LinkScadenzaOriginale and LinkRataOriginale.
            // Amounts are summed per group, and SegnoIVA comes from the opening's causale for the
            // sign rules below. The document total comes from the opening head for type 21, from
            // ATTDocTeste for types 4, 5 and 6, and from PASDocTeste otherwise, always as
            // TotDaPagareVB plus AccontoVB.
            if (Entity.RiaperturaRateInSospensione)
            {
                SqlCommand.Append("SELECT ");
                SqlCommand.Append("SUM(LinkRiap.ImportoAvereVB) as ImportoAvereVB, SUM(LinkRiap.ImportoDareVB) as ImportoDareVB, TestaChiusura.DataRegistrazione, ");
                SqlCommand.Append("CASE TestaApertura.TipoDocumento WHEN 21 THEN TestaApertura.TotDocumentoVB ");
                SqlCommand.Append("WHEN 4 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB "); // CLIENTI
                SqlCommand.Append("WHEN 5 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ");
                SqlCommand.Append("WHEN 6 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ");
                SqlCommand.Append("ELSE PASDocTeste.TotDaPagareVB + PASDocTeste.AccontoVB "); // FORNITORI
                SqlCommand.Append(" END AS TotDocumentoVB, ");
                SqlCommand.Append("TestaApertura.TotImpostaVB AS TotImpostaVB ");
                SqlCommand.Append(", TestaApertura.InSospensione AS InSospensione ");
                SqlCommand.Append(", LinkAp.IdDoc AS IdDoc ");
                SqlCommand.Append(", LinkAp.StatoEffetto AS StatoEffetto, ");
                SqlCommand.Append("TestaApertura.TipoRegIva, Causali.SegnoIVA, LinkAp.DataScadenza, ISNULL(LinkAp.IdDistinta,0) AS IdDistinta, ");
                SqlCommand.Append("LinkRiap.LinkScadenzaOriginale, LinkRiap.LinkRataOriginale ");
                SqlCommand.Append("FROM COGScadenze AS LinkRiap ");
                SqlCommand.Append("INNER JOIN COGScadenze AS LinkAp ON LinkRiap.LinkScadenzaOriginale = LinkAp.IdScadenza AND LinkRiap.LinkRataOriginale = LinkAp.NrRata ");
                SqlCommand.Append("INNER JOIN COGPrimeNoteTeste AS TestaApertura ON LinkAp.IdDoc = TestaApertura.IdPrimaNota ");
  
                SqlCommand.Append("INNER JOIN COGPrimeNoteTeste AS TestaChiusura ON LinkRiap.IdDoc = TestaChiusura.IdPrimaNota ");
                SqlCommand.Append("INNER JOIN COGCausaliContabili AS Causali ON TestaApertura.CodCausale = Causali.CodCausale ");
                SqlCommand.Append("LEFT OUTER JOIN ATTDocTeste ON TestaApertura.IdDoc = ATTDocTeste.IdDoc ");
                SqlCommand.Append("LEFT OUTER JOIN PASDocTeste ON TestaApertura.IdDoc = PASDocTeste.IdDoc ");
               
                SqlCommand.Append("WHERE LinkRiap.IdDoc = @idPN ");
                SqlCommand.Append("GROUP BY LinkRiap.LinkApertura, TestaApertura.TipoDocumento, TestaApertura.TotDocumentoVB, ATTDocTeste.TotDaPagareVB, ");
                SqlCommand.Append("PASDocTeste.TotDaPagareVB, TestaApertura.TotImpostaVB, TestaChiusura.DataRegistrazione, ");
                SqlCommand.Append("TestaApertura.InSospensione, LinkAp.IdDoc, TestaApertura.TipoRegIva,  Causali.SegnoIVA, ATTDocTeste.AccontoVB, PASDocTeste.AccontoVB ");
                SqlCommand.Append(", LinkAp.DataScadenza, LinkAp.IdDistinta, LinkRiap.LinkScadenzaOriginale, LinkRiap.LinkRataOriginale, LinkAp.StatoEffetto ");
            }
            else
            {
                //Prima di sommare l'imponibile è necessario controllare se su COGScadenze, a questa PN non è associato un insoluto associato allo stesso documento!!!
                SqlCommand.Append("SELECT ");
                // Plain shape: starts from the closing scadenze (LinkCh) and reaches the opened
                // scadenza through LinkApertura and RataApertura. When that opened scadenza itself
                // points to an earlier original scadenza, each ISNULL prefers the earlier
                // document's head. Document type, totals, tax, suspension flag and IdDoc then
                // describe that earlier document, while TipoRegIva, DataScadenza, StatoEffetto and
                // IdDistinta stay those of the direct opening.
                SqlCommand.Append("SUM(LinkCh.ImportoAvereVB) as ImportoAvereVB, SUM(LinkCh.ImportoDareVB) as ImportoDareVB, TestaChiusura.DataRegistrazione, ");
                SqlCommand.Append("CASE ISNULL(TestaAperturaInsoluto.TipoDocumento,TestaApertura.TipoDocumento) WHEN 21 THEN ");
                SqlCommand.Append("ISNULL(TestaAperturaInsoluto.TotDocumentoVB , TestaApertura.TotDocumentoVB) ");
                SqlCommand.Append("WHEN 4 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ");  //CLIENTI
                SqlCommand.Append("WHEN 5 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ");
                SqlCommand.Append("WHEN 6 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ");
                SqlCommand.Append("ELSE PASDocTeste.TotDaPagareVB + PASDocTeste.AccontoVB "); //FORNITORI
                SqlCommand.Append("END AS TotDocumentoVB, ");
                SqlCommand.Append("ISNULL(TestaAperturaInsoluto.TotImpostaVB,TestaApertura.TotImpostaVB) AS TotImpostaVB, ");
                SqlCommand.Append("ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.InSospensione) AS InSospensione, ");
                SqlCommand.Append("ISNULL(LinkApInsoluto.IdDoc,LinkAp.IdDoc) AS IdDoc, LinkAp.StatoEffetto AS StatoEffetto, ");
                SqlCommand.Append("LinkAp.DataScadenza, ISNULL(LinkAp.IdDistinta,0) as IdDistinta, TestaApertura.TipoRegIva ");
                SqlCommand.Append("FROM COGScadenze AS LinkCh ");
                SqlCommand.Append("INNER JOIN COGScadenze AS LinkAp ON (LinkCh.LinkApertura = LinkAp.IdScadenza AND LinkCh.RataApertura = LinkAp.NrRata) ");
                SqlCommand.Append("INNER JOIN COGPrimeNoteTeste AS TestaApertura ON LinkAp.IdDoc = TestaApertura.IdPrimaNota ");
                SqlCommand.Append("INNER JOIN COGPrimeNoteTeste AS TestaChiusura ON LinkCh.IdDoc = TestaChiusura.IdPrimaNota ");
                SqlCommand.Append("LEFT OUTER JOIN ATTDocTeste ON TestaApertura.IdDoc = ATTDocTeste.IdDoc ");
                SqlCommand.Append("LEFT OUTER JOIN PASDocTeste ON TestaApertura.IdDoc = PASDocTeste.IdDoc ");
                SqlCommand.Append("LEFT OUTER JOIN COGScadenze AS LinkApInsoluto ON (LinkAp.LinkScadenzaOriginale = LinkApInsoluto.IdScadenza AND LinkAp.LinkRataOriginale = LinkApInsoluto.NrRata) ");
                SqlCommand.Append("LEFT OUTER JOIN COGPrimeNoteTeste AS TestaAperturaInsoluto ON LinkApInsoluto.IdDoc = TestaAperturaInsoluto.IdPrimaNota ");
                SqlCommand.Append("WHERE LinkCh.IdDoc = @idPN ");
                // Openings flagged InsolutoNoSosp are left out entirely, so they never receive a
                // reference row.
                SqlCommand.Append("AND LinkAp.InsolutoNoSosp = 0 ");
                SqlCommand.Append("GROUP BY LinkCh.LinkApertura, TestaApertura.TipoDocumento, TestaApertura.TotDocumentoVB, ATTDocTeste.TotDaPagareVB, ");
                SqlCommand.Append("PASDocTeste.TotDaPagareVB, TestaApertura.TotImpostaVB , TestaChiusura.DataRegistrazione, TestaApertura.InSospensione, LinkAp.IdDoc, ");
                SqlCommand.Append("TestaAperturaInsoluto.TipoDocumento,TestaAperturaInsoluto.TotDocumentoVB, ");
                SqlCommand.Append("TestaAperturaInsoluto.TotImpostaVB , TestaAperturaInsoluto.Insospensione, LinkApInsoluto.IdDoc, ATTDocTeste.AccontoVB, PASDocTeste.AccontoVB ");
                SqlCommand.Append(", LinkAp.DataScadenza, LinkAp.IdDistinta, TestaApertura.TipoRegIva, LinkAp.StatoEffetto");
            }
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, SqlCommand.ToString(), new DataParameter("@idPN", DataType.Int, idPN));
            DataTable dtRiferimenti = new DataTable();
            // The 0 = 1 filter returns no rows but gives dtRiferimenti the table's columns. New
            // rows can then be built here and sent at the end through ExecuteUpdate using the same
            // select.
            db.ExecuteRead(dtRiferimenti, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");
            DataRow newRow;
            // numRiga starts at 1 and advances only for rows actually added, so row numbers stay
            // consecutive even when result rows are skipped.
            int numRiga = 0;
            // totPagareVB and impostaVB live across iterations, but every path below assigns both
            // before they are stored.
            decimal totPagareVB = 0;
            decimal impostaVB = 0; 
            decimal totDocNCVB = 0;
            decimal impostaNCVB = 0;
            decimal totalePagatoIn;
            decimal totaleImpostaIn;
            bool isSplitpayment = false;
            foreach (DataRow row in dt.Rows)
            {
                // Split payment is checked on the opening document IdDoc.
                // CheckIsDocumentoSplitpayment creates its own DataDB instead of using db.
                isSplitpayment = CheckIsDocumentoSplitpayment(row.GetField<int>("IdDoc"));
                // In reopening mode, counts the aperture that share the same original scadenza and
                // rata and have exactly the same Avere and Dare amounts.
                if (Entity.RiaperturaRateInSospensione)
                {
                    SqlCommand.Clear();
                    SqlCommand.Append("SELECT COUNT(*) AS NrAperture ");
                    SqlCommand.Append("FROM COGScadenze ");
                    SqlCommand.Append("WHERE LinkScadenzaOriginale = @LinkScadenzaOriginale ");
                    SqlCommand.Append("AND LinkRataOriginale = @LinkRataOriginale ");
                    SqlCommand.Append("AND ImportoAvereVB = @ImportoAvereVB ");
                    SqlCommand.Append("AND ImportoDareVB = @ImportoDareVB ");
                    SqlCommand.Append("AND TipoRata = @Apertura ");

                    DataTable dtVerifica = new DataTable();
                    DataParameters scadenzaParams = new DataParameters();
                    scadenzaParams.Add(new DataParameter("@LinkScadenzaOriginale", DataType.Int, row.GetField<int>("LinkScadenzaOriginale")));
                    scadenzaParams.Add(new DataParameter("@LinkRataOriginale", DataType.Int, row.GetField<short>("LinkRataOriginale")));
                    scadenzaParams.Add(new DataParameter("@ImportoAvereVB", DataType.Decimal, row.GetField<decimal>("ImportoAvereVB")));
                    scadenzaParams.Add(new DataParameter("@ImportoDareVB", DataType.Decimal, row.GetField<decimal>("ImportoDareVB")));
                    scadenzaParams.Add(new DataParameter("@Apertura", DataType.Int, TipoRata.Apertura));
                    
                    db.ExecuteRead(dtVerifica, SqlCommand.ToString(), scadenzaParams);

                    // When more than one such apertura exists, the row's DataScadenza is
                    // overwritten with the date of the one with the highest IdScadenza. For
                    // example, two aperture of 100 on the same rata give the later one's date.
                    // That overwritten date is what the DataIva choice below then uses.
                    if (dtVerifica.Rows.Count != 0 && dtVerifica.Rows[0].GetField<int>("NrAperture") > 1)
                    {
                        // Se ci sono scadenze uguali, aggiorno la data con l'ultima
                        SqlCommand.Clear();
                        SqlCommand.Append("SELECT TOP 1 DataScadenza ");
                        SqlCommand.Append("FROM COGScadenze ");
                        SqlCommand.Append("WHERE LinkScadenzaOriginale = @LinkScadenzaOriginale ");
                        SqlCommand.Append("AND LinkRataOriginale = @LinkRataOriginale ");
                        SqlCommand.Append("AND ImportoAvereVB = @ImportoAvereVB ");
                        SqlCommand.Append("AND ImportoDareVB = @ImportoDareVB ");
                        SqlCommand.Append("AND TipoRata = @Apertura ");
                        SqlCommand.Append("ORDER BY IdScadenza DESC ");

                        dtVerifica.Clear();
                        db.ExecuteRead(dtVerifica, SqlCommand.ToString(), scadenzaParams);
                        if (dtVerifica.Rows.Count != 0)
                        {
                            row["DataScadenza"] = dtVerifica.Rows[0].GetField<DateTime>("DataScadenza");
                        }
                    }

                }
                // In reopening mode every row gets a reference. Otherwise only rows whose
                // InSospensione, resolved as above, is nonzero are recorded.
                if (Entity.RiaperturaRateInSospensione || (!Entity.RiaperturaRateInSospensione && (decimal)row.GetField<short>("InSospensione") != 0))
                {
                    newRow = dtRiferimenti.NewRow();
                    numRiga++;
                    newRow["IdPrimaNota"] = idPN;
                    newRow["NumeroRiga"] = numRiga;
                    // For the IVA register, DataIva is the closing prima nota's registration date.
                    // Otherwise that same date is used when there is no distinta or the effetto is
                    // Incassato. If not, the day after DataScadenza is used, unless that day's VAT
                    // period is already definitively closed, in which case DataIva stays
                    // unassigned. A scadenza on a month's last day is thus checked against the
                    // next month's liquidation.
                    if ((TipoRegistro)row.GetField<short>("TipoRegIva") == TipoRegistro.IVA)
                    {
                        newRow["DataIva"] = row.GetField<DateTime>("DataRegistrazione");
                    }
                    else
                    {
                        if(row.GetField<int>("IdDistinta") == 0)
                            newRow["DataIva"] = row.GetField<DateTime>("DataRegistrazione");
                        else if (row.GetField<short>("StatoEffetto") == (short)StatoEffetto.Incassato)
                            newRow["DataIva"] = row.GetField<DateTime>("DataRegistrazione");
                        else if (!VerificaInsolutiIvaChiusa(row.GetField<DateTime>("DataScadenza").AddDays(1)))
                            newRow["DataIva"] = row.GetField<DateTime>("DataScadenza").AddDays(1);
                    }
                    // IdLinkPrimaNota is the opening document. GetTotaliIncassiInSosp and
                    // GetTotaliNC sum on this link, and StornaIncassiInSospensione deletes rows
                    // where it differs from the owner.
                    newRow["IdLinkPrimaNota"] = row.GetField<int>("IdDoc");
                    GetTotaliIncassiInSosp(db, row.GetField<int>("IdDoc"), out totalePagatoIn, out totaleImpostaIn);

                    if (Entity.RiaperturaRateInSospensione)
                    {
                        // Reopening sign rules: on the IVA register with a positive SegnoIva, an
                        // Avere amount is negated and a Dare amount kept. A negative SegnoIva
                        // flips both. Other registers use the mirror table. For example, IVA
                        // register, positive sign, Avere 120 gives -120; on another register the
                        // same row gives +120.
                        if (row.GetField<TipoRegistro>("TipoRegIva") == TipoRegistro.IVA)
                        {
                            if (row.GetField<Segno>("SegnoIva") == Segno.Positivo)
                            {
                                if (row.GetField<decimal>("ImportoAvereVB") != 0)
                                {
                                    totPagareVB = (-row.GetField<decimal>("ImportoAvereVB"));
                                }
                                else
                                {
                                    totPagareVB = row.GetField<decimal>("ImportoDareVB");
                                }
                            }
                            else
                            {
                                if (row.GetField<decimal>("ImportoAvereVB") != 0)
                                {
                                    totPagareVB = row.GetField<decimal>("ImportoAvereVB");
                                }
                                else
                                {
                                    totPagareVB = (-row.GetField<decimal>("ImportoDareVB"));
                                }
                            }
                        }
                        else
                        {
                            if (row.GetField<Segno>("SegnoIva") == Segno.Positivo)
                            {
                                if (row.GetField<decimal>("ImportoAvereVB") != 0)
                                {
                                    totPagareVB = row.GetField<decimal>("ImportoAvereVB");
                                }
                                else
                                {
                                    totPagareVB = (-row.GetField<decimal>("ImportoDareVB"));
                                }
                            }
                            else
                            {
                                if (row.GetField<decimal>("ImportoAvereVB") != 0)
                                {
                                    totPagareVB = (-row.GetField<decimal>("ImportoAvereVB"));
                                }
                                else
                                {
                                    totPagareVB = row.GetField<decimal>("ImportoDareVB");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without reopening, the nonzero side is taken as is, and Avere wins when
                        // both are nonzero.
                        if (row.GetField<decimal>("ImportoAvereVB") != 0)
                        {
                            totPagareVB = row.GetField<decimal>("ImportoAvereVB");
                        }
                        else
                        {
                            totPagareVB = row.GetField<decimal>("ImportoDareVB");
                        }
                    }
                    newRow["ImportoPagatoVB"] = totPagareVB;
                    
                    //la percentuale del documento rimane la stessa e quindi l'imposta la calcolo proporzionalmente all'importo pagato
                    if ((totPagareVB + totalePagatoIn) >= row.GetField<decimal>("TotDocumentoVB") || (isSplitpayment == true && ((totPagareVB + totalePagatoIn) == ( row.GetField<decimal>("TotDocumentoVB") - row.GetField<decimal>("TotImpostaVB")) ) ) )
                    {
                        impostaVB = (row.GetField<decimal>("TotImpostaVB") - totaleImpostaIn);
                    }
                    else if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.NotaCredito)
                    {
                        // For a nota credito, the NC totals against the opening are fetched first.
                        // If all the opening's tax has already been referenced and this payment is
                        // positive, no further tax is assigned.
                        GetTotaliNC(db, row.GetField<int>("IdDoc"), out totDocNCVB, out impostaNCVB);
                        if (row.GetField<decimal>("TotImpostaVB") == totaleImpostaIn && totaleImpostaIn != 0 && totPagareVB > 0)
                        {
                            impostaVB = 0;
                        }
                        else
                        {
                            // Proportional tax: paid × (TotImpostaVB − NC tax) / (TotDocumentoVB −
                            // NC total), rounded in base currency. With split payment the tax is
                            // also taken out of the base. Example: total 122, tax 22, NC totals 0,
                            // paid 61 gives 61 × 22 / 122 = 11. A zero base gives the whole tax,
                            // negated when the payment is negative.
                            decimal saldoApertura = (row.GetField<decimal>("TotDocumentoVB") - totDocNCVB);
                            // Gestione splitpayment
                            if (isSplitpayment == true)
                            {
                                saldoApertura = (saldoApertura - row.GetField<decimal>("TotImpostaVB"));
                            }

                            if (saldoApertura != 0)
                                impostaVB = Entity.CambioEDI.ValutaBase.Arrotonda(totPagareVB * (row.GetField<decimal>("TotImpostaVB") - impostaNCVB) / saldoApertura);
                            else if(totPagareVB < 0)
                                impostaVB = row.GetField<decimal>("TotImpostaVB") * (-1);
                            else
                                impostaVB = row.GetField<decimal>("TotImpostaVB");
                        }
                    }
                    else
                    {
                        // In all other cases the tax is the entity's whole TotaleImpostaVB, which
                        // needs Entity to be a PrimaNotaDocumentoEntity.
                        impostaVB = ((PrimaNotaDocumentoEntity)Entity).TotaleImpostaVB;
                    }
                    newRow["ImpostaVB"] = impostaVB;

                    dtRiferimenti.Rows.Add(newRow);                    
                }                
            }
            // The same empty select is handed to ExecuteUpdate as the command source for inserting
            // the collected rows.
            if(dtRiferimenti.Rows.Count !=0)
                db.ExecuteUpdate(dtRiferimenti, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");           
        }

        /// <summary>
        /// Verifica se il documento in contabilizzazione utilizza la scissione del pagamento
        /// </summary>
        /// <param name="idPN">Identificativo del documento da contabilizzare</param>
        /// <returns>True se l'aliquota utilizzata era in splitpayment, false in caso contrario.</returns>
        protected bool CheckIsDocumentoSplitpayment(int idPN)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder SqlCommand = new StringBuilder();
            DataTable dtTeste = new DataTable();

            SqlCommand.Clear();
            SqlCommand.Append("SELECT IdLink  ");
            SqlCommand.Append("FROM COGPrimeNoteTeste ");
            SqlCommand.Append("WHERE IdPrimanota = @idPrimaNota AND Intra = 0 AND ReverseCharge = 0 AND GeneraAutofattura = 0 ");

            dataDB.ExecuteRead(dtTeste, SqlCommand.ToString(), new DataParameter("idPrimaNota", DataType.Int, idPN));

            return (dtTeste.Rows.Count > 0 && dtTeste.Rows[0].GetField<int>("IdLink") != 0);
        }

        /// <summary>
        /// Deletes the reference rows owned by idPN, except any row whose link points to idPN
        /// itself.
        /// </summary>
        protected void StornaIncassiInSospensione(DataDB db, int idPN)
        {
            db.ExecuteCommand("DELETE COGPrimeNoteRiferimenti WHERE IdPrimaNota = @NumeroPrimaNota AND IdLinkPrimaNota <> @NumeroPrimaNota", new DataParameter("@NumeroPrimaNota", DataType.Int, idPN));
        }

        /// <summary>
        /// Every bonifico head generated by idPN gets Stato 1 and loses its link, because
        /// IdPNGenerata is reset to 0.
        /// </summary>
        protected void AggiornaStatoBonifico(DataDB db, int idPN)
        {
            db.ExecuteCommand("UPDATE COGBonificiLiberiTeste SET Stato = 1, IdPNGenerata = 0 WHERE idPNGenerata = @idPrimaNota ", new DataParameter("@idPrimaNota", DataType.Int, idPN));
        }

        /// <summary>
        /// Uses the document date when the company accounting parameter DataCambioDaDataDocumento
        /// is set and that date is not the null date. Otherwise it uses the registration date. Both
        /// need Entity to be a DocumentoEntityBase.
        /// </summary>
        protected DateTime GetDataCambio()
        {
            if (AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DataCambioDaDataDocumento && !DBHelper.IsNullDate(((DocumentoEntityBase)Entity).DataDocumento))
            {
                return ((DocumentoEntityBase)Entity).DataDocumento;
            }
            else
            {
                return ((DocumentoEntityBase)Entity).DataRegistrazione;
            }
        }
    }
}
