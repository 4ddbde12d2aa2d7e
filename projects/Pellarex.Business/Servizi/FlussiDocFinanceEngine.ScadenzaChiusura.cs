/*
 * Builds the closing entries of the payment schedule for an accounting entry, plus the header of
 * that entry and of a bill batch. CreaScadenzaChiusura creates one closing RigaScadenza for an
 * accounting row and links it to the opening instalment named by GetIdScadenzaChiaveCoge and
 * GetNrRataChiaveCoge. It copies the instalment's details from GetInfoScadenzaOriginale and may
 * call CalcolaSplitPayment, which adds split-payment VAT to both the schedule row and the
 * accounting row. The fields mTotaleImpostaSP and mTotaleImpostaSPVB carry that VAT between calls:
 * FillTesta clears them, CalcolaSplitPayment sets them, and later negative closures without a
 * withholding amount add them to their credit side. GetTotaliRitenuta queries the residual balance
 * and withholdings of the same opening instalment.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public partial class FlussiDocFinanceEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Reads the opening instalment for the key pair, together with its closures returned by
        /// the COGChiusureScadenze function through OUTER APPLY, and returns residual figures. Each
        /// Irpef, Enasarco, Inps and Inail column is the opening value minus the closed value, and
        /// IsNull turns missing closures into zero. For TipoAnagrafica 1, SaldoNetto is the
        /// absolute opening difference less ImportoChiusuraNoProvv. For other types, when Avere is
        /// at least Dare, it also subtracts the residual Irpef, the Enasarco percipient share and
        /// the rounded thirds.
        /// </summary>
        private DataTable GetTotaliRitenuta()
        {
            // GetInfoScadenzaOriginale and CreaScadenzaChiusura read the same key pair, so all
            // three address the same opening instalment.
            int idscadenza = GetIdScadenzaChiaveCoge();
            int nrrata = GetNrRataChiaveCoge();
            // TotaleRitenuta is residual Irpef plus residual Enasarco percipient plus one third
            // each of residual Inps and Inail. Each third goes through
            // dbo.STDArrotondaValoreUnitario with the header currency. In Saldo and SaldoVB, both
            // CASE branches reduce to opening Dare minus Avere plus closed Dare minus Avere,
            // negated only for TipoAnagrafica 2. For example, Dare 1000 with closed Avere 400
            // gives 600, or -600 for type 2. The header join matches only document types 21 and
            // 22, so for other types CodDivisa is null.
            string sql = string.Format(@"Select 
                            TotaleRitenuta = cast((Aperture.ImportoIrpef - IsNull(Chiusure.ImportoIrpef,0)) 
				                                        + (Aperture.EnasarcoPerc - IsNull(Chiusure.EnasarcoPerc,0)) 
				                                        + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInps - IsNull(Chiusure.ImportoInps, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
				                                        + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInail - IsNull(Chiusure.ImportoInail, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8)),
                            Saldo  = CASE 
                            WHEN Aperture.ImportoDare >= Aperture.ImportoAvere THEN 
                                (CASE Aperture.TipoAnagrafica 
                                    WHEN 1 THEN Aperture.ImportoDare - Aperture.ImportoAvere + (IsNull(Chiusure.ImportoDare,0) - IsNull(Chiusure.ImportoAvere,0))
                                    WHEN 2 THEN ((Aperture.ImportoDare - Aperture.ImportoAvere + (IsNull(Chiusure.ImportoDare,0) - IsNull(Chiusure.ImportoAvere,0)))*-1) 
                                    ELSE Aperture.ImportoDare - Aperture.ImportoAvere + (IsNull(Chiusure.ImportoDare,0) - IsNull(Chiusure.ImportoAvere,0))
                                    END)
                            ELSE 
                                (CASE Aperture.TipoAnagrafica 
                                    WHEN 1 THEN ((Aperture.ImportoAvere - Aperture.ImportoDare - (IsNull(Chiusure.ImportoDare,0) - IsNull(Chiusure.ImportoAvere,0)))*-1) 
                                    WHEN  2 THEN Aperture.ImportoAvere - Aperture.ImportoDare - (IsNull(Chiusure.ImportoDare,0) - IsNull(Chiusure.ImportoAvere,0)) 
                                    ELSE ((Aperture.ImportoAvere - Aperture.ImportoDare - (IsNull(Chiusure.ImportoDare,0) - IsNull(Chiusure.ImportoAvere,0)))*-1) 
                                END)
                            END, 
                            SaldoVB  = CASE 
                            WHEN Aperture.ImportoDareVB >= Aperture.ImportoAvereVB THEN 
                                (CASE Aperture.TipoAnagrafica 
                                    WHEN 1 THEN Aperture.ImportoDareVB - Aperture.ImportoAvereVB + (IsNull(Chiusure.ImportoDareVB,0) - IsNull(Chiusure.ImportoAvereVB,0))
                                    WHEN 2 THEN ((Aperture.ImportoDareVB - Aperture.ImportoAvereVB + (IsNull(Chiusure.ImportoDareVB,0) - IsNull(Chiusure.ImportoAvereVB,0)))*-1) 
                                    ELSE Aperture.ImportoDareVB - Aperture.ImportoAvereVB + (IsNull(Chiusure.ImportoDareVB,0) - IsNull(Chiusure.ImportoAvereVB,0))
                                    END)
                            ELSE 
                                (CASE Aperture.TipoAnagrafica 
                                    WHEN 1 THEN ((Aperture.ImportoAvereVB - Aperture.ImportoDareVB - (IsNull(Chiusure.ImportoDareVB,0) - IsNull(Chiusure.ImportoAvereVB,0)))*-1) 
                                    WHEN  2 THEN Aperture.ImportoAvereVB - Aperture.ImportoDareVB - (IsNull(Chiusure.ImportoDareVB,0) - IsNull(Chiusure.ImportoAvereVB,0)) 
                                    ELSE ((Aperture.ImportoAvereVB - Aperture.ImportoDareVB - (IsNull(Chiusure.ImportoDareVB,0) - IsNull(Chiusure.ImportoAvereVB,0)))*-1) 
                                END)
                            END,   
                             SaldoNetto = CASE WHEN Aperture.TipoAnagrafica = 1 
                                    THEN 
				                                    CASE WHEN Aperture.ImportoDare >= Aperture.ImportoAvere 
				                                    THEN (Aperture.ImportoDare - Aperture.ImportoAvere) - IsNull(Chiusure.ImportoChiusuraNoProvv,0)
				                                    ELSE (Aperture.ImportoAvere - Aperture.ImportoDare) -  IsNull(Chiusure.ImportoChiusuraNoProvv,0)
				                                    END
                                    ELSE
				                                    CASE WHEN Aperture.ImportoAvere >= Aperture.ImportoDare 
				                                    THEN 
						                                    cast(((Aperture.ImportoAvere - Aperture.ImportoDare) - IsNull(Chiusure.ImportoChiusuraNoProvv,0)) - (Aperture.ImportoIrpef - IsNull(Chiusure.ImportoIrpef,0)) 
							                                    - (Aperture.EnasarcoPerc - IsNull(Chiusure.EnasarcoPerc,0)) 
							                                    - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInps - IsNull(Chiusure.ImportoInps, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
							                                    - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInail - IsNull(Chiusure.ImportoInail, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8))
				                                    ELSE 
						                                    cast(((Aperture.ImportoAvere - Aperture.ImportoDare) + IsNull(Chiusure.ImportoChiusuraNoProvv,0)) + (Aperture.ImportoIrpef + IsNull(Chiusure.ImportoIrpef,0)) 
							                                    + (Aperture.EnasarcoPerc + IsNull(Chiusure.EnasarcoPerc,0)) 
							                                    + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInps + IsNull(Chiusure.ImportoInps, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
							                                    + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInail + IsNull(Chiusure.ImportoInail, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8)) 
				                                    END
                                   END,
                            SaldoNettoVB =  CASE WHEN Aperture.TipoAnagrafica = 1 
                                    THEN 
				                                    CASE WHEN Aperture.ImportoDareVB >= Aperture.ImportoAvereVB 
				                                    THEN (Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)
				                                    ELSE (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) -  IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)
				                                    END
				                                    ELSE
                                        CASE WHEN Aperture.ImportoAvereVB >= Aperture.ImportoDareVB 
                                        THEN 
                                            cast(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) 
                                                - (Aperture.ImportoIrpefVB - IsNull(Chiusure.ImportoIrpefVB,0)) - (Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcoPercVB,0)) 
                                                - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInpsVB - IsNull(Chiusure.ImportoInpsVB, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
                                                - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInailVB - IsNull(Chiusure.ImportoInailVB, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8))
                                        ELSE 
                                            cast(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) 
                                                + (Aperture.ImportoIrpefVB + IsNull(Chiusure.ImportoIrpefVB,0)) + (Aperture.EnasarcoPercVB + IsNull(Chiusure.EnasarcopercVB,0)) 
                                                + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInpsVB + IsNull(Chiusure.ImportoInpsVB, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
                                                + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInailVB + IsNull(Chiusure.ImportoInailVB, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8)) 
                                        END
                                   END,
                            (Aperture.ImportoIrpef - IsNull(Chiusure.ImportoIrpef,0)) as ImportoIrpef,
                            (Aperture.ImportoIrpefVB - IsNull(Chiusure.ImportoIrpefVB,0)) as ImportoIrpefVB,
                            (Aperture.ImportoEnasarco - IsNull(Chiusure.ImportoEnasarco,0)) as ImportoEnasarco,
                            (Aperture.ImportoEnasarcoVB - IsNull(Chiusure.ImportoEnasarcoVB,0)) as ImportoEnasarcoVB,
                            (Aperture.EnasarcoPerc - IsNull(Chiusure.EnasarcoPerc,0)) as EnasarcoPerc,  
                            (Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcoPercVB,0)) as EnasarcoPercVB,  
                            (Aperture.ImportoInps - IsNull(Chiusure.ImportoInps,0)) as ImportoInps,    
                            (Aperture.ImportoInpsVB - IsNull(Chiusure.ImportoInpsVB,0)) as ImportoInpsVB,    
                            --dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInps + IsNull(Chiusure.ImportoInps, 0))/3*2), COGPrimeNoteTeste.CodDivisa) as InpsAzienda,
                            --dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInpsVB + IsNull(Chiusure.ImportoInpsVB, 0))/3*2), COGPrimeNoteTeste.CodDivisa) as InpsAziendaVB,
                            (Aperture.ImportoInail - IsNull(Chiusure.ImportoInail,0)) as ImportoInail, 
                            (Aperture.ImportoInailVB - IsNull(Chiusure.ImportoInailVB,0)) as ImportoInailVB
                            --, 
                            --dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInail + IsNull(Chiusure.ImportoInail, 0))/3*2), COGPrimeNoteTeste.CodDivisa) as InailAzienda
                            from COGScadenze Aperture
                            LEFT JOIN COGPrimeNoteTeste ON Aperture.IdDoc = COGPrimeNoteTeste.IdPrimaNota AND Aperture.TipoDocumento IN (21, 22) AND Aperture.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                            OUTER APPLY COGChiusureScadenze (Aperture.IdScadenza, Aperture.NrRata, 0, null, -1) Chiusure
                            WHERE (IdScadenza = {0} AND NrRata = {1})", idscadenza, nrrata);

            DataTable table = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(table, sql);
            return table;
        }
        /// <summary>
        /// Creates one closing schedule row for rigaPN against the opening instalment and appends
        /// it to mPrimaNotaContabileEntity.ScadenzeChiusura. segno picks the Dare side (Positivo)
        /// or the Avere side. ritenuta is read only when mImportoConRitenuta is non-zero. The
        /// amounts must be set before the split-payment step, because that step reads them and may
        /// enlarge both this row and rigaPN.
        /// </summary>
        private void CreaScadenzaChiusura(Contabilita.PrimaNotaRigaContabile rigaPN, string rigaMovimento, Segno segno, RitenutaDF ritenuta)
        {
            Scadenziario.RigaScadenza rigaScadenza = new Scadenziario.RigaScadenza();
            rigaScadenza.LinkApertura = GetIdScadenzaChiaveCoge();
            rigaScadenza.RataApertura = (short)GetNrRataChiaveCoge();
            rigaScadenza.TipoRata = TipoRata.Ordinaria;
            rigaScadenza.State = EntityState.Added;
            // The negated accounting row id becomes the row's IdScadenza, so row 7 yields -7 and
            // closures of different accounting rows get distinct keys. The rata numbering below
            // groups by this value.
            rigaScadenza.IdScadenza = -rigaPN.IdRiga;
            rigaScadenza.IdRiga = rigaPN.IdRiga;
            rigaScadenza.Divisa = rigaPN.CodiceDivisa;
            rigaScadenza.BancaDitta = GetBancaDittaDaAlias();
            // ImportoModificato starts true and is set back to false further down, just before the
            // amounts are assigned.
            rigaScadenza.AnnotazioneModificata = true;
            rigaScadenza.ImportoModificato = true;

            // Details are copied from the opening instalment. GetInfoScadenzaOriginale inner-joins
            // the payment type, so an opening without a matching payment type returns no row and
            // takes the else branch.
            var apertura = GetInfoScadenzaOriginale();
            if (apertura.Rows.Count > 0)
            {
                rigaScadenza.BancaCliente = apertura.Rows[0].Field<int>("IdBancaCliente");
                rigaScadenza.Annotazioni = apertura.Rows[0].Field<string>("Annotazioni");
                rigaScadenza.TipologiaPagamento = apertura.Rows[0].Field<short>("IdTipologiaPagamento");
                rigaScadenza.NumeroDocumento = apertura.Rows[0].Field<string>("NumeroDocumento");
                rigaScadenza.DataDocumento = apertura.Rows[0].Field<DateTime>("DataDoc");
                rigaScadenza.Partita = apertura.Rows[0].Field<string>("Partita");
                rigaScadenza.DataDocumentoModificata = false;
                rigaScadenza.NumeroDocumentoModificato = false;

                // When no bill batch is being built, a customer opening paid by bill (Effetto) is
                // marked as a bill closure. It records the amount closed now and the opening
                // balance, Dare minus Avere, from GetInfoScadenzaOriginale.
                if (!mDistintaEffetti && apertura.Rows[0].Field<bool>("Effetto") && rigaPN.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    rigaScadenza.ChiusuraTipologiaEffetto = true;
                    rigaScadenza.ImportoChiusura = GetImportoDivisa();
                    rigaScadenza.ImportoChiusuraVB = GetControvaloreVB();
                    rigaScadenza.SaldoChiusura = apertura.Rows[0].Field<decimal>("Saldo");
                    rigaScadenza.SaldoChiusuraVB = apertura.Rows[0].Field<decimal>("SaldoVB");
                }
            }
            else
            {
                // Without an opening row, only the document number is filled, taken from the entry
                // header.
                rigaScadenza.NumeroDocumento = mPrimaNotaContabileEntity.NumeroDocumento;
            }

            // Rata numbers continue from the highest one already in ScadenzeChiusura for the same
            // IdScadenza and IdRiga. The first row gets 1, and with 1 and 2 present the next gets
            // 3. The lookup runs before the new row is added, so the row never counts itself.
            short numeroRata = 0;
            var lastRigaScadenza = mPrimaNotaContabileEntity.ScadenzeChiusura.Where(a => a.IdScadenza == rigaScadenza.IdScadenza && a.IdRiga == rigaScadenza.IdRiga).OrderByDescending(a => a.NumeroRata).FirstOrDefault();
            if (lastRigaScadenza != null)
                numeroRata = lastRigaScadenza.NumeroRata;
            rigaScadenza.NumeroRata = ++numeroRata;

            // The key carries the document type as text, and short.Parse throws if it is not a
            // whole number within the short range.
            rigaScadenza.TipoDocumento = (TipologiaDocumento)short.Parse(GetTipoDocChiaveCoge());
            rigaScadenza.IdDocumento = rigaPN.IdPrimaNota;
            // The closure falls due on the header's registration date, which FillTesta sets, so
            // this relies on FillTesta having run for the entry.
            rigaScadenza.DataScadenza = mPrimaNotaContabileEntity.DataRegistrazione;
            rigaScadenza.TipoAnagrafica = rigaPN.TipoAnagrafica;
            rigaScadenza.IdAnagrafica = GetIdAnagrafica();
            rigaScadenza.ImportoModificato = false;

            // A pending withholding amount takes precedence. It is written unchanged to both the
            // currency and VB columns, together with the Inps, Inail, Enasarco and Irpef shares
            // from ritenuta.
            if (mImportoConRitenuta != 0)
            {
                if (segno == Segno.Positivo)
                {
                    rigaScadenza.ImportoDare = mImportoConRitenuta;
                    rigaScadenza.ImportoDareVB = mImportoConRitenuta;
                }
                else
                {
                    rigaScadenza.ImportoAvere = mImportoConRitenuta;
                    rigaScadenza.ImportoAvereVB = mImportoConRitenuta;
                }

                // Clearing the field makes the withholding amount apply to a single closure. The
                // next call, finding it zero, uses the normal amounts below.
                mImportoConRitenuta = 0;

                rigaScadenza.ImportoInps = ritenuta.Inps;
                rigaScadenza.ImportoInpsVB = ritenuta.Inps;
                rigaScadenza.ImportoInail = ritenuta.Inail;
                rigaScadenza.ImportoInailVB = ritenuta.Inail;
                rigaScadenza.EnasarcoAzienda = ritenuta.EnasarcoAzienda;
                rigaScadenza.EnasarcoAziendaVB = ritenuta.EnasarcoAzienda;
                rigaScadenza.EnasarcoPercipienti = ritenuta.EnasarcoPerc;
                rigaScadenza.EnasarcoPercipientiVB = ritenuta.EnasarcoPerc;
                // The Enasarco total is the percipient share plus the company share, so 10 plus 15
                // gives 25.
                rigaScadenza.ImportoEnasarco = ritenuta.EnasarcoPerc + ritenuta.EnasarcoAzienda;
                rigaScadenza.ImportoEnasarcoVB = ritenuta.EnasarcoPerc + ritenuta.EnasarcoAzienda;
                rigaScadenza.ImportoIrpef = ritenuta.Irpef;
                rigaScadenza.ImportoIrpefVB = ritenuta.Irpef;
            }
            else if (segno == Segno.Positivo)
            {
                // Without a withholding amount, a positive sign puts the document-currency amount
                // in Dare and its base-currency countervalue in ImportoDareVB.
                rigaScadenza.ImportoDare = GetImportoDivisa();
                rigaScadenza.ImportoDareVB = GetControvaloreVB();
            }
            else
            {
                // The credit side also adds the split-payment VAT left in mTotaleImpostaSP by an
                // earlier CalcolaSplitPayment call on this entry. Right after FillTesta that value
                // is zero, so nothing is added.
                rigaScadenza.ImportoAvere = GetImportoDivisa() + mTotaleImpostaSP;
                rigaScadenza.ImportoAvereVB = GetControvaloreVB() + mTotaleImpostaSPVB;
            }

            // Split payment is applied only when the company setting is VeicolaSoloScCorr, the row
            // is a customer, and that customer is marked SoggettoSplitPayment.
            ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);
            bool abilitaSplitPayment = false;
            // For a supplier the flag is the negation of NoSoggettoSplitPayment; for any other
            // type it stays false.
            if (rigaPN.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                abilitaSplitPayment = AlbeTorCommon.GetAnagraficaCliente(base.AlbeTor, GetIdAnagrafica()).SoggettoSplitPayment;
            else if (rigaPN.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                abilitaSplitPayment = !AlbeTorCommon.GetAnagraficaFornitore(base.AlbeTor, GetIdAnagrafica()).NoSoggettoSplitPayment;

            if (parametriAzienda.GestioneSplitPayment == TipoGestioneSplitPayment.VeicolaSoloScCorr && rigaScadenza.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && abilitaSplitPayment)
                CalcolaSplitPayment(rigaPN, rigaScadenza);
            else
            {
                mTotaleImpostaSPVB += 0;
                mTotaleImpostaSP += 0;
            }

            // The row is appended last, after split payment may have raised its amounts, so the
            // stored row carries the same VAT as rigaPN.
            mPrimaNotaContabileEntity.ScadenzeChiusura.Add(rigaScadenza);
        }
        /// <summary>
        /// Adds the split-payment VAT share of the opening document to a customer closure and to
        /// its accounting row. It reads the opening's document totals and net balance and works out
        /// what percentage of the document that balance is. It applies that percentage to the
        /// document VAT, then scales the VAT to the part of the balance being closed. The results
        /// go to mTotaleImpostaSP, mTotaleImpostaSPVB and mSegnoSplitPayment.
        /// </summary>
        private void CalcolaSplitPayment(Contabilita.PrimaNotaRigaContabile rigaPN, Scadenziario.RigaScadenza rigaScadenza)
        {
            // Reads the totals of the accounting entry that created the opening instalment;
            // Rows[0] below needs this join to return a row.
            string sql = string.Format(@"SELECT S.ImportoDareVB, S.ImportoAvereVB, T.TotImpostaVB, T.TotDocumentoVB, T.TotImposta
                                FROM COGScadenze S 
                                INNER JOIN COGPrimeNoteTeste T ON T.IdPrimaNota = S.IdDoc
                                WHERE IdScadenza = {0} 
                                AND NrRata = {1} ", rigaScadenza.LinkApertura, rigaScadenza.RataApertura);

            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable totDoc = new DataTable();
            dataDb.ExecuteRead(totDoc, sql);

            // SaldoNetto of the first opening is the net balance; it is taken as an absolute value
            // so the Dare or Avere sign does not matter.
            Scadenziario.Scadenze scadenzeApertura = Scadenziario.AlbeTorScadenze.GetScadenzeApertura(base.AlbeTor, rigaScadenza.LinkApertura, rigaScadenza.RataApertura);

            // Worked example: a net balance of 610 over TotDocumentoVB 1220 gives 50.00 percent.
            // With TotImpostaVB and TotImposta both 220, each VAT share is 110.00, rounded to two
            // decimals.
            decimal percentuale = Math.Round((Math.Abs(scadenzeApertura.Aperture[0].SaldoNetto)) / totDoc.Rows[0].Field<decimal>("TotDocumentoVB") * 100, 2);
            decimal totImpVB = Math.Round(totDoc.Rows[0].Field<decimal>("TotImpostaVB") * (percentuale) / 100, 2);
            decimal totImp = Math.Round(totDoc.Rows[0].Field<decimal>("TotImposta") * (percentuale) / 100, 2);
            // The taxable part is the absolute net balance less the VB VAT share, so 610 - 110 =
            // 500 in the example. The VB figure subtracts the same share from SaldoNettoVB.
            decimal importoRigaScadenza = Math.Abs(scadenzeApertura.Aperture[0].SaldoNetto) - totImpVB;
            decimal importoRigaScadenzaVB = Math.Abs(scadenzeApertura.Aperture[0].SaldoNettoVB) - totImpVB;
            percentuale = 0;
            // Base-currency amounts round to two decimals. For another currency, the decimals come
            // from the exchange rate of rigaPN's currency at the registration date and fixing.
            // They apply only to the prorated mTotaleImpostaSP below.
            short numeroDecimaliImporti = 2;
            if (rigaPN.CodiceDivisa != CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current))
                numeroDecimaliImporti = AlbeTorCommon.GetCambio(base.AlbeTor, rigaPN.CodiceDivisa, mPrimaNotaContabileEntity.DataRegistrazione, rigaPN.Fixing).ValutaDocumento.NumeroDecimali;

            // A credit-side closure is handled here and a debit-side one in the else branch; both
            // follow the same steps.
            if (rigaScadenza.ImportoAvere != 0)
            {
                // A closure equal to the whole taxable part takes the full VAT share. Otherwise
                // the share is prorated, so 250 of 500 with a share of 110 gives 55.
                if (rigaScadenza.ImportoAvere == importoRigaScadenza)
                {
                    this.mTotaleImpostaSPVB = totImpVB;
                    this.mTotaleImpostaSP = totImp;
                }
                else
                {
                    // The VB share is prorated on the VB amounts and rounded to two decimals; the
                    // currency share is rounded to numeroDecimaliImporti.
                    decimal importoImpostaSPA = totImp * (rigaScadenza.ImportoAvere) / importoRigaScadenza;
                    decimal importoImpostaSPVBA = totImpVB * (rigaScadenza.ImportoAvereVB) / importoRigaScadenzaVB;
                    this.mTotaleImpostaSPVB = Math.Round(importoImpostaSPVBA, 2);
                    this.mTotaleImpostaSP = Math.Round(importoImpostaSPA, numeroDecimaliImporti);
                }

                // mSegnoSplitPayment records which side received the VAT. The same VAT is added to
                // the schedule row and to rigaPN so their amounts stay equal.
                mSegnoSplitPayment = Segno.Positivo;
                rigaScadenza.ImportoAvere = rigaScadenza.ImportoAvere + this.mTotaleImpostaSP;
                rigaScadenza.ImportoAvereVB = rigaScadenza.ImportoAvereVB + this.mTotaleImpostaSPVB;
                rigaPN.ImportoAvere = rigaPN.ImportoAvere + this.mTotaleImpostaSP;
                rigaPN.ImportoAvereVB = rigaPN.ImportoAvereVB + this.mTotaleImpostaSPVB;
            }
            else
            {
                // Debit-side mirror of the branch above: it compares ImportoDare and sets the sign
                // to Negativo.
                if (rigaScadenza.ImportoDare == importoRigaScadenza)
                {
                    this.mTotaleImpostaSPVB = totImpVB;
                    this.mTotaleImpostaSP = totImp;
                }
                else
                {
                    decimal importoImpostaSPA = totImp * (rigaScadenza.ImportoDare) / importoRigaScadenza;
                    decimal importoImpostaSPVBA = totImpVB * (rigaScadenza.ImportoDareVB) / importoRigaScadenzaVB;
                    this.mTotaleImpostaSPVB = Math.Round(importoImpostaSPVBA, 2);
                    this.mTotaleImpostaSP = Math.Round(importoImpostaSPA, numeroDecimaliImporti);
                }

                mSegnoSplitPayment = Segno.Negativo;
                rigaScadenza.ImportoDare = rigaScadenza.ImportoDare + this.mTotaleImpostaSP;
                rigaScadenza.ImportoDareVB = rigaScadenza.ImportoDareVB + this.mTotaleImpostaSPVB;
                rigaPN.ImportoDare = rigaPN.ImportoDare + this.mTotaleImpostaSP;
                rigaPN.ImportoDareVB = rigaPN.ImportoDareVB + this.mTotaleImpostaSPVB;
            }
        }
        /// <summary>
        /// Returns the opening instalment's payment type, document data, customer bank and notes.
        /// It also returns the Effetto flag of its payment type and its balance as Dare minus
        /// Avere, in currency and VB.
        /// </summary>
        private DataTable GetInfoScadenzaOriginale()
        {
            string sql = string.Format(@"SELECT S.IdTipologiaPagamento, S.DataDoc, S.NumeroDocumento, S.Partita, P.Effetto, S.ImportoDare - S.ImportoAvere AS Saldo, 
                                S.ImportoDareVB - S.ImportoAvereVB AS SaldoVB, IdBancaCliente, Annotazioni
                            FROM COGScadenze S
                            INNER JOIN STDTipologiePagamento P on S.IdTipologiaPagamento = P.IdTipologiaPagamento 
                            WHERE IdScadenza = {0} AND NrRata = {1}", GetIdScadenzaChiaveCoge(), GetNrRataChiaveCoge());

            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable tipologiaPagamento = new DataTable();
            dataDb.ExecuteRead(tipologiaPagamento, sql);
            return tipologiaPagamento;
        }

        /// <summary>
        /// Fills the header of the accounting entry, using the registration date as the document
        /// and accounting competence dates too. It clears the split-payment totals so VAT from a
        /// previous entry is not added to this entry's closures.
        /// </summary>
        private void FillTesta(string rigaMovimento)
        {
            mPrimaNotaContabileEntity.DataRegistrazione = GetDataRegistrazione();
            mPrimaNotaContabileEntity.DataDocumento = mPrimaNotaContabileEntity.DataRegistrazione;
            mPrimaNotaContabileEntity.DataCompetenzaContabile = mPrimaNotaContabileEntity.DataRegistrazione;
            // When the entity has no property code configured, the default DFPN is used, and its
            // full definition is loaded through SetProprieta.
            mPrimaNotaContabileEntity.Proprieta = string.IsNullOrEmpty(Entity.ProprietaPrimaNotaDF) ? "DFPN" : Entity.ProprietaPrimaNotaDF;
            mPrimaNotaContabileEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(base.AlbeTor, mPrimaNotaContabileEntity.Proprieta), true);
            mPrimaNotaContabileEntity.CausaleContabile = GetCausaleContabile();
            // The header comment is the description of the chosen accounting causal.
            mPrimaNotaContabileEntity.Commento = Pellarex.Common.AlbeTorCommon.GetCausaliContabili(base.AlbeTor, mPrimaNotaContabileEntity.CausaleContabile).Descrizione;
            mPrimaNotaContabileEntity.RiferimentoDF = GetNumeratoreAnnoMovimento();
            mPrimaNotaContabileEntity.Divisa = GetDivisaDaIso();
            mTotaleImpostaSP = 0;
            mTotaleImpostaSPVB = 0;
        }
        /// <summary>
        /// Prepares the header of a bill batch: the bank comes from the alias, both dates equal the
        /// registration date, and the batch is marked as registered with its file already
        /// generated.
        /// </summary>
        private void CreaTestaDistinta(Distinte.DistinteEffettiEntity mDistintaEffettiEntity)
        {
            mDistintaEffettiEntity.StatoDistinta = TipologieDistinte.Registrata;
            mDistintaEffettiEntity.DaDocFinance = true;
            mDistintaEffettiEntity.BancaDitta = GetBancaDittaDaAlias();
            mDistintaEffettiEntity.DataDistinta = GetDataRegistrazione();
            mDistintaEffettiEntity.DataPresentazione = mDistintaEffettiEntity.DataDistinta;
            mDistintaEffettiEntity.FileGenerato = true;
            var banca = AlbeTorCommon.GetBancheDitta(base.AlbeTor, mDistintaEffettiEntity.BancaDitta);
            // Presentation type and grouping are copied from the company bank only when it is
            // valid. A bank that manages acceptance moves the batch to DaAccettare instead of
            // Registrata.
            if (banca.IsValid)
            {
                mDistintaEffettiEntity.TipoPresentazione = banca.TipoEffetti;
                mDistintaEffettiEntity.DistintaAccorpata = banca.DistintaAccorpata;
                if (banca.GestisceAccettazione)
                    mDistintaEffettiEntity.StatoDistinta = TipologieDistinte.DaAccettare;
            }
        }
    }
}
