/*
 * Builds T-SQL SELECT text over COGScadenze for one distinta, with one row per anagrafica, per
 * rata or per partita depending on the entity's criteria. SqlScadenze picks one of three builders
 * from CriterioRigaAnagrafica, while SqlScadenzeDiffCambi and GetSqlScadenzePerApertura choose
 * their variant inside their own switch. Every query joins the selection table named by
 * Entity.DistinteDaContabilizzare.Slave.TableName and keeps only rows whose ISSelected differs
 * from @UnSelected. Callers must bind @idDistinta and @UnSelected, plus @soggettoInfragruppo
 * whenever GestioneInfragruppo() is true, and @divisaBase for the exchange-difference query. A
 * criterion value that no case handles produces empty text.
 */
using System.Text;
using Pellarex.Entity;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Distinte {
    public partial class ContabilizzazioneDistinteEngine : WizardEngineBase {
        private StringBuilder SqlScadenzeDiffCambi() {
            StringBuilder builder = new StringBuilder();
            switch (Entity.CriterioRigaCambi) {
                case TipoCriterioGenerazioneRiga.UnaRigaPerCliente:
                    // The leading semicolon ends any preceding statement, which T-SQL requires
                    // before WITH. The CTE collects rows with TipoRata = 1 and zero
                    // document-currency amounts, so they carry only VB amounts. Those amounts are
                    // keyed by the opening they point to and later added to that opening's VB
                    // totals.
                    builder.Append("; WITH BilanciaValutaria(ImportoDareVB, ImportoAvereVB, LinkAPertura, RataApertura) AS ( ");
                    builder.Append("SELECT ImportoDareVB, ImportoAvereVB, LinkApertura, RataAPertura FROM COGScadenze Chiu WHERE Chiu.TipoRata = 1 And Chiu.ImportoDare = 0 And Chiu.ImportoAvere = 0 ) ");

                    builder.Append("SELECT Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Sum(Ape.ImportoDare) as ApertureDare, Sum(Ape.ImportoAvere) as ApertureAvere, ");
                    builder.Append("Sum(Chiu.ImportoDare) as ChiusureDare, Sum(Chiu.ImportoAvere) as ChiusureAvere, ");
                    // The closed share is a percentage of the opening total. For example, openings
                    // summing to 1000 in dare and 0 in avere, against closings of 0 in dare and
                    // 400 in avere, give (0 + 400) * 100 / (1000 + 0) = 40.
                    builder.Append("((Sum(Chiu.ImportoDare) + Sum(Chiu.ImportoAvere))*100/(Sum(Ape.ImportoDare)+ Sum(Ape.ImportoAvere))) as PercentualeChiusura, ");
                    // This scales the opening VB total by the closed percentage. Continuing the
                    // example, an opening ImportoDareVB of 900 with no CTE match (ISNULL turns the
                    // missing sum into 0) gives (900 + 0) * 40 / 100 = 360.
                    builder.Append("((Sum(Ape.ImportoDareVB) + ISNULL(SUM(BilanciaValutaria.ImportoDareVB),0)) * (((Sum(Chiu.ImportoDare) + Sum(Chiu.ImportoAvere))*100/(Sum(Ape.ImportoDare)+ Sum(Ape.ImportoAvere))))/100) as ApertureDareVB, ");
                    builder.Append("((Sum(Ape.ImportoAvereVB) + ISNULL(SUM(BilanciaValutaria.ImportoAvereVB),0)) * (((Sum(Chiu.ImportoDare) + Sum(Chiu.ImportoAvere))*100/(Sum(Ape.ImportoDare)+ Sum(Ape.ImportoAvere))))/100) as ApertureAvereVB, R.CodConto,  ");
                    builder.Append("SL.CodDivisa, ");
                    // Without group management the constant 0 keeps the SoggettoInfragruppo column
                    // present, so readers of the result see the same column set either way.
                    if (Entity.GestioneInfragruppo())
                        builder.Append("SL.SoggettoInfragruppo ");
                    else
                        builder.Append("0 as SoggettoInfragruppo ");

                    builder.Append("FROM COGScadenze as Chiu ");
                    builder.Append("LEFT JOIN COGScadenze as Ape ON (Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata) ");
                    builder.Append("LEFT JOIN COGPRIMENOTERCONT R ON Ape.IdScadenza = r.IdScadenza ");
                    // The selection row is matched on distinta, anagrafica and currency. The table
                    // name is inserted as literal SQL text, not as a parameter.
                    builder.AppendFormat("LEFT JOIN {0} SL ON Chiu.iddistinta = SL.IdDistinta AND Chiu.idanagrafica = SL.IdAnagrafica AND Chiu.CodDivisa = SL.CodDivisa ", Entity.DistinteDaContabilizzare.Slave.TableName);
                    builder.Append("LEFT JOIN BilanciaValutaria ON Ape.Idscadenza = BilanciaValutaria. LinkApertura and Ape.NrRata = BilanciaValutaria.RataApertura ");
                    // The tests on SL and R columns in WHERE drop rows that the left joins left
                    // unmatched, because comparisons with NULL are never true. R.CodConto =
                    // SL.CodConto ties the opening's accounting line to the selected account.
                    builder.Append("WHERE Chiu.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected  AND R.CodConto = SL.CodConto AND SL.CodDivisa <> @divisaBase ");
                    // @soggettoInfragruppo appears in the text only inside this branch, so the
                    // parameter is needed only when group management is active.
                    if (Entity.GestioneInfragruppo()) {
                        builder.Append("AND SL.SoggettoInfragruppo = @soggettoInfragruppo ");
                    }
                    // This produces one row per anagrafica, account and currency. An ORDER BY is
                    // added only with group management, so otherwise the row order is left to the
                    // server.
                    builder.Append("GROUP BY Chiu.TipoAnagrafica, Chiu.IdAnagrafica, R.CodConto, SL.CodDivisa");
                    if (Entity.GestioneInfragruppo()) {
                        builder.Append(", SL.SoggettoInfragruppo ");
                        builder.Append("ORDER BY SL.SoggettoInfragruppo ");
                    }
                    break;

                // In the per-rata variant nothing is aggregated. The percentage and the scaled VB
                // amounts are computed from each single closing row and its own opening, with the
                // same arithmetic as the grouped variants.
                case TipoCriterioGenerazioneRiga.UnaRigaPerRata:
                    builder.Append("; WITH BilanciaValutaria(ImportoDareVB, ImportoAvereVB, LinkAPertura, RataApertura) AS ( ");
                    builder.Append("SELECT ImportoDareVB, ImportoAvereVB, LinkApertura, RataAPertura FROM COGScadenze Chiu WHERE Chiu.TipoRata = 1 And Chiu.ImportoDare = 0 And Chiu.ImportoAvere = 0 ) ");

                    builder.Append("SELECT Chiu.NrRata, Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Ape.ImportoDare as ApertureDare, Ape.ImportoAvere as ApertureAvere, ");
                    builder.Append("Chiu.ImportoDare as ChiusureDare, Chiu.ImportoAvere as ChiusureAvere, ");
                    builder.Append("((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)) as PercentualeChiusura, ");
                    builder.Append("((Ape.ImportoDareVB  + ISNULL(BilanciaValutaria.ImportoDareVB, 0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureDareVB, ");
                    builder.Append("((Ape.ImportoAvereVB  + ISNULL(BilanciaValutaria.ImportoAvereVB, 0))  * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureAvereVB, r.CodConto, SL.CodDivisa, ");
                    if (Entity.GestioneInfragruppo())
                        builder.Append("SL.SoggettoInfragruppo ");
                    else
                        builder.Append("0 as SoggettoInfragruppo ");

                    builder.Append("FROM CogScadenze as Chiu ");
                    builder.Append("LEFT JOIN COGScadenze as Ape ON (Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata) ");
                    builder.Append("LEFT JOIN COGPRIMENOTERCONT R ON Ape.IdScadenza = r.IdScadenza ");
                    builder.AppendFormat("LEFT JOIN {0} SL ON Chiu.iddistinta = SL.IdDistinta AND Chiu.idanagrafica = SL.IdAnagrafica AND Chiu.CodDivisa = SL.CodDivisa ", Entity.DistinteDaContabilizzare.Slave.TableName);
                    builder.Append("LEFT JOIN BilanciaValutaria ON Ape.Idscadenza = BilanciaValutaria.LinkApertura and Ape.NrRata = BilanciaValutaria.RataApertura ");
                    builder.Append("WHERE Chiu.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected  AND R.CodConto = SL.CodConto AND SL.CodDivisa <> @divisaBase ");
                    if (Entity.GestioneInfragruppo()) {
                        builder.Append("AND SL.SoggettoInfragruppo = @soggettoInfragruppo  ");
                    }
                    // Ordering by anagrafica keeps the rows of one subject adjacent; the
                    // SoggettoInfragruppo filter above does not change the order.
                    builder.Append("ORDER BY Chiu.IdAnagrafica");
                    break;

                // The per-partita variant uses the same formulas as the per-anagrafica one, but
                // Chiu.Partita in both SELECT and GROUP BY splits each anagrafica's totals by
                // partita.
                case TipoCriterioGenerazioneRiga.UnaRigaPerPartita:
                    builder.Append("; WITH BilanciaValutaria(ImportoDareVB, ImportoAvereVB, LinkAPertura, RataApertura) AS ( ");
                    builder.Append("SELECT ImportoDareVB, ImportoAvereVB, LinkApertura, RataAPertura FROM COGScadenze Chiu WHERE Chiu.TipoRata = 1 And Chiu.ImportoDare = 0 And Chiu.ImportoAvere = 0 ) ");

                    builder.Append("SELECT Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Chiu.Partita, Sum(Ape.ImportoDare) as ApertureDare, Sum(Ape.ImportoAvere) as ApertureAvere, ");
                    builder.Append("Sum(Chiu.ImportoDare) as ChiusureDare, Sum(Chiu.ImportoAvere) as ChiusureAvere, ");
                    builder.Append("((Sum(Chiu.ImportoDare) + Sum(Chiu.ImportoAvere))*100/(Sum(Ape.ImportoDare)+ Sum(Ape.ImportoAvere))) as PercentualeChiusura, ");
                    builder.Append("((Sum(Ape.ImportoDareVB) + ISNULL(SUM(BilanciaValutaria.ImportoDareVB), 0))* (((Sum(Chiu.ImportoDare) + Sum(Chiu.ImportoAvere))*100/(Sum(Ape.ImportoDare)+ Sum(Ape.ImportoAvere))))/100) as ApertureDareVB, ");
                    builder.Append("((Sum(Ape.ImportoAvereVB)  + ISNULL(SUM(BilanciaValutaria.ImportoAvereVB), 0)) * (((Sum(Chiu.ImportoDare) + Sum(Chiu.ImportoAvere))*100/(Sum(Ape.ImportoDare)+ Sum(Ape.ImportoAvere))))/100) as ApertureAvereVB, R.CodConto,  ");
                    builder.Append("SL.CodDivisa, ");
                    if (Entity.GestioneInfragruppo())
                        builder.Append("SL.SoggettoInfragruppo ");
                    else
                        builder.Append("0 as SoggettoInfragruppo ");

                    builder.Append("FROM COGScadenze as Chiu ");
                    builder.Append("LEFT JOIN COGScadenze as Ape ON (Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata) ");
                    builder.Append("LEFT JOIN COGPRIMENOTERCONT R ON Ape.IdScadenza = r.IdScadenza ");
                    builder.AppendFormat("LEFT JOIN {0} SL ON Chiu.iddistinta = SL.IdDistinta AND Chiu.idanagrafica = SL.IdAnagrafica AND Chiu.CodDivisa = SL.CodDivisa ", Entity.DistinteDaContabilizzare.Slave.TableName);
                    builder.Append("LEFT JOIN BilanciaValutaria ON Ape.Idscadenza = BilanciaValutaria.LinkApertura and Ape.NrRata = BilanciaValutaria.RataApertura ");
                    builder.Append("WHERE Chiu.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected  AND R.CodConto = SL.CodConto AND SL.CodDivisa <> @divisaBase ");
                    // SoggettoInfragruppo must join the GROUP BY whenever it is selected as a real
                    // column. Without group management only the constant is selected, so the
                    // shorter GROUP BY is enough.
                    if (Entity.GestioneInfragruppo()) {
                        builder.Append("AND SL.SoggettoInfragruppo = @soggettoInfragruppo ");
                        builder.Append("GROUP BY Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Chiu.Partita, R.CodConto, SL.SoggettoInfragruppo, SL.CodDivisa ");
                    } else
                        builder.Append("GROUP BY Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Chiu.Partita, R.CodConto, SL.CodDivisa ");

                    builder.Append("ORDER BY Chiu.IdAnagrafica ");
                    break;
                default: break;
            }
            return builder;
        }

        /// <summary>
        /// Dispatches on CriterioRigaAnagrafica to one of the three builders below. For any other
        /// value it returns an empty string, which callers must not run as a query.
        /// </summary>
        private string SqlScadenze()
        {
            switch (Entity.CriterioRigaAnagrafica)
            {
                case TipoCriterioGenerazioneRiga.UnaRigaPerCliente:
                    return this.GetSqlScadenzeUnaRigaPerCliente();

                case TipoCriterioGenerazioneRiga.UnaRigaPerRata:
                    return this.GetSqlScadenzeUnaRigaPerRata();

                case TipoCriterioGenerazioneRiga.UnaRigaPerPartita:
                    return this.GetSqlScadenzeUnaRigaPerPartita();
            }
            return string.Empty;
        }

        /// <summary>
        /// Sums the distinta's rows per document, date, anagrafica, partita, account and currency.
        /// Withholding and contribution amounts take the sign of the causale's SegnoIVA when that
        /// sign is negative. Each row is linked to its opening accounting line R through
        /// linkApertura, and from there to the prima nota header and its causale.
        /// </summary>
        private string GetSqlScadenzeUnaRigaPerPartita()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT S.NumeroDocumento, S.DataDoc, SUM(S.ImportoDare) as ImportoDare, SUM(S.ImportoAvere) as ImportoAvere, ");
            builder.Append("SUM(S.ImportoDareVB) as ImportoDareVB, SUM(S.ImportoAvereVB) as ImportoAvereVB, S.TipoAnagrafica, S.IdAnagrafica, S.Partita, ");

            builder.Append("SUM(S.Arrotondamento) as Arrotondamento, SUM(S.ArrotondamentoVB) as ArrotondamentoVB, ");
            // cc.SegnoIVA is in the GROUP BY, so each CASE sees a single sign per group. For
            // example, Irpef amounts of 50 and 30 under a causale with SegnoIVA -1 give SUM(50 *
            // -1 + 30 * -1) = -80. A zero or positive sign leaves the plain sum of 80.
            builder.Append(@"CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoIrpef * cc.SegnoIVA)) ELSE SUM(S.ImportoIrpef) END as ImportoIrpef, 
                    CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoIrpefVB * cc.SegnoIVA)) ELSE SUM(S.ImportoIrpefVB) END as ImportoIrpefVB, 
                    CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoEnasarco * cc.SegnoIVA)) ELSE SUM(S.ImportoEnasarco) END as ImportoEnasarco, 
                    CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoEnasarcoVB * cc.SegnoIVA)) ELSE SUM(S.ImportoEnasarcoVB) END as ImportoEnasarcoVB, ");
            // Enasarco percentages and company shares are summed without applying the causale
            // sign.
            builder.Append("SUM(S.EnasarcoPerc) as EnasarcoPerc, SUM(S.EnasarcoPercVB) as EnasarcoPercVB, SUM(S.EnasarcoAZ) as EnasarcoAzienda, SUM(S.EnasarcoAZVB) as EnasarcoAziendaVB, ");
            builder.Append(@"CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoInps * cc.SegnoIVA)) ELSE SUM(S.ImportoInps) END as ImportoInps, 
                    CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoInpsVB * cc.SegnoIVA)) ELSE SUM(S.ImportoInpsVB) END as ImportoInpsVB, 
                    CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoInail * cc.SegnoIVA)) ELSE SUM(S.ImportoInail) END as ImportoInail, 
                    CASE WHEN cc.SegnoIVA < 0 THEN SUM((S.ImportoInailVB * cc.SegnoIVA)) ELSE SUM(S.ImportoInailVB) END as ImportoInailVB, ");
            builder.Append("R.CodConto, R.CodDivisa, SL.SoggettoSplitPayment, ");
            if (Entity.GestioneInfragruppo())
                builder.Append("SL.SoggettoInfragruppo ");
            else
                builder.Append("0 as SoggettoInfragruppo ");

            // The inner joins keep only rows whose opening line, prima nota header and causale all
            // exist.
            builder.Append("FROM COGScadenze s INNER JOIN COGPRIMENOTERCONT R ON s.linkApertura = r.IdScadenza ");
            builder.Append("Inner join COGPrimeNoteTeste T on R.IdPrimaNota = T.IdPrimaNota ");
            builder.Append("inner join COGCausaliContabili cc on T.CodCausale = cc.CodCausale ");
            // Here the selection row is matched on document type through
            // TipoScadenzaContabilizzata, not on currency; currency equality is enforced in WHERE
            // instead.
            builder.AppendFormat("LEFT JOIN {0} SL ON s.iddistinta = SL.IdDistinta AND s.idanagrafica = SL.IdAnagrafica AND s.TipoDocumento = SL.TipoScadenzaContabilizzata ", Entity.DistinteDaContabilizzare.Slave.TableName);
            builder.Append("WHERE s.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected  AND R.CodConto = SL.CodConto AND SL.CodDivisa = s.CodDivisa ");
            // Only when the AutorizzazioneScadenze module is licensed and the distinta is of type
            // EstinzioneEffetti must the authorization state match the selection row. In that case
            // the document type is also restricted to the enum value SpecialeRischioBancario, cast
            // to short and written into the SQL as a literal.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.EstinzioneEffetti)
            {
                builder.Append("AND SL.StatoAutorizzScad = S.StatoAutorizzScad ");
                builder.AppendFormat("AND S.TipoDocumento = {0} ", (short)TipologiaDocumento.SpecialeRischioBancario);
            }
            if (Entity.GestioneInfragruppo())
            {
                builder.Append("AND SL.SoggettoInfragruppo = @soggettoInfragruppo ");
                // SoggettoSplitPayment and cc.SegnoIVA are grouping keys, so one partita booked
                // under causali with different signs produces separate rows.
                builder.Append("GROUP BY S.NumeroDocumento, S.DataDoc, S.TipoAnagrafica, S.IdAnagrafica, S.Partita,R.CodConto, R.CodDivisa, SL.SoggettoInfragruppo, SL.SoggettoSplitPayment, cc.SegnoIVA ");
                builder.Append("ORDER BY SL.SoggettoInfragruppo, s.IdAnagrafica ");
            }
            else
            {
                builder.Append("GROUP BY S.NumeroDocumento, S.DataDoc, S.TipoAnagrafica, S.IdAnagrafica, S.Partita,R.CodConto, R.CodDivisa, SL.SoggettoSplitPayment, cc.SegnoIVA ");
                builder.Append("ORDER BY s.IdAnagrafica ");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns one unaggregated row per scadenza with no sign handling. It adds the payment
        /// fields: bank ids, opening link, annotation and the Effetto flag of the payment type.
        /// </summary>
        private string GetSqlScadenzeUnaRigaPerRata()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT NrRata, S.NumeroDocumento, S.DataDoc, S.ImportoDare, S.ImportoAvere, S.ImportoDareVB, S.ImportoAvereVB, S.TipoAnagrafica, S.IdAnagrafica, ");
            builder.Append("S.Partita, S.Arrotondamento, S.ArrotondamentoVB, ");

            builder.Append("S.ImportoIrpef, S.ImportoIrpefVB, S.ImportoEnasarco, S.ImportoEnasarcoVB, ");
            builder.Append("S.EnasarcoPerc, S.EnasarcoPercVB as EnasarcoPercVB, S.EnasarcoAZ as EnasarcoAzienda, S.EnasarcoAZVB as EnasarcoAziendaVB, ");
            builder.Append("S.ImportoInps, S.ImportoInpsVB, S.ImportoInail, S.ImportoInailVB, R.CodConto, R.CodDivisa, SL.SoggettoSplitPayment, ");
            builder.Append("s.IdTipologiaPagamento, s.Annotazioni, s.LinkApertura , s.RataApertura, s.IdBancaCliente, s.IdBancaDitta, s.IdDistinta, STDTipologiePagamento.Effetto,  ");

            if (Entity.GestioneInfragruppo())
                builder.Append("SL.SoggettoInfragruppo ");
            else
                builder.Append("0 as SoggettoInfragruppo ");


            // Unlike the other two builders, this one does not join COGCausaliContabili, because
            // no sign is applied here.
            builder.Append("FROM CogScadenze s ");
            builder.Append("INNER JOIN COGPRIMENOTERCONT R ON s.linkApertura = r.IdScadenza ");
            builder.Append("Inner join COGPrimeNoteTeste T on R.IdPrimaNota = T.IdPrimaNota ");
            builder.AppendFormat("LEFT JOIN {0} SL ON s.iddistinta = SL.IdDistinta AND s.idanagrafica = SL.IdAnagrafica AND s.TipoDocumento = SL.TipoScadenzaContabilizzata ", Entity.DistinteDaContabilizzare.Slave.TableName);
            // The left join keeps scadenze whose payment type has no match, with Effetto returned
            // as NULL for them.
            builder.Append("LEFT JOIN STDTipologiePagamento ON S.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
            builder.Append("WHERE s.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected  AND R.CodConto = SL.CodConto AND SL.CodDivisa = s.CodDivisa ");
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.EstinzioneEffetti)
            {
                builder.Append("AND SL.StatoAutorizzScad = S.StatoAutorizzScad ");
                builder.AppendFormat("AND S.TipoDocumento = {0} ", (short)TipologiaDocumento.SpecialeRischioBancario);
            }
            if (Entity.GestioneInfragruppo())
            {
                builder.Append("AND SL.SoggettoInfragruppo = @soggettoInfragruppo ");
            }
            // Ordering by anagrafica and then by currency of the opening line keeps one subject's
            // rows contiguous.
            builder.Append("ORDER BY S.IdAnagrafica, R.CodDivisa");
            return builder.ToString();
        }

        /// <summary>
        /// Collapses all of one anagrafica's rows for an account and currency into a single row.
        /// Document number, date and partita are reported only when they are the same on every row
        /// of the group.
        /// </summary>
        private string GetSqlScadenzeUnaRigaPerCliente()
        {
            StringBuilder builder = new StringBuilder();
            // COUNT(distinct) ignores NULLs. With two different document numbers the result is ''.
            // If every row has a NULL number the count is 0, so the result is also ''.
            builder.Append("SELECT NumeroDocumento = case when COUNT(distinct S.NumeroDocumento) = 1 then max(S.NumeroDocumento) else '' end, ");
            builder.Append("DataDoc = case when COUNT(distinct S.DataDoc) = 1 then max(S.DataDoc) else NULL end, SUM(S.ImportoDare) as ImportoDare, ");
            builder.Append("SUM(S.ImportoAvere) as ImportoAvere, SUM(S.ImportoDareVB) as ImportoDareVB, SUM(S.ImportoAvereVB) as ImportoAvereVB, S.TipoAnagrafica, S.idanagrafica, ");
            builder.Append("Partita = case when COUNT(distinct S.Partita) = 1 then max(S.Partita) else '' end, SUM(s.Arrotondamento) as Arrotondamento, ");
            builder.Append("SUM(S.ArrotondamentoVB) as ArrotondamentoVB,  ");
            // SegnoIVA is not grouped here, so each row is multiplied by its own causale's sign,
            // with a zero or NULL sign treated as 1. For example, 100 under sign -1 plus 40 under
            // sign 0 gives -100 + 40 = -60.
            builder.Append(@"ImportoIrpef = SUM(S.ImportoIrpef * ISNULL(NULLIF(cc.SegnoIVA,0),1)),
		                ImportoIrpefVB = SUM(S.ImportoIrpefVB * ISNULL(NULLIF(cc.SegnoIVA,0),1)),
		                ImportoEnasarco = SUM(S.ImportoEnasarco * ISNULL(NULLIF(cc.SegnoIVA,0),1)),
		                ImportoEnasarcoVB = SUM(S.ImportoEnasarcoVB * ISNULL(NULLIF(cc.SegnoIVA,0),1)), ");
            builder.Append("SUM(S.EnasarcoPerc) as EnasarcoPerc, SUM(S.EnasarcoPercVB) as EnasarcoPercVB, ");
            builder.Append("SUM(S.EnasarcoAZ) as EnasarcoAzienda, SUM(S.EnasarcoAZVB) as EnasarcoAziendaVB, ");
            builder.Append(@"ImportoInps = SUM(S.ImportoInps * ISNULL(NULLIF(cc.SegnoIVA,0),1)),
		                ImportoInpsVB = SUM(S.ImportoInpsVB * ISNULL(NULLIF(cc.SegnoIVA,0),1)),
		                ImportoInail = SUM(S.ImportoInail * ISNULL(NULLIF(cc.SegnoIVA,0),1)),
		                ImportoInailVB = SUM(S.ImportoInailVB * ISNULL(NULLIF(cc.SegnoIVA,0),1)), ");
            builder.Append("R.CodConto, SL.SoggettoSplitPayment, ");
            builder.Append("R.CodConto, R.CodDivisa, ");
            if (Entity.GestioneInfragruppo())
            {
                builder.Append("SL.SoggettoInfragruppo ");
            }
            else
            {
                builder.Append("0 as SoggettoInfragruppo ");
            }
            builder.Append("FROM COGScadenze s ");
            builder.Append("INNER JOIN COGPRIMENOTERCONT R ON s.LinkApertura = r.IdScadenza ");
            builder.Append("Inner join COGPrimeNoteTeste T on R.IdPrimaNota = T.IdPrimaNota ");
            builder.Append("inner join COGCausaliContabili cc on T.CodCausale = cc.CodCausale ");
            builder.AppendFormat("LEFT JOIN {0} SL ON s.iddistinta = SL.IdDistinta AND s.idanagrafica = SL.IdAnagrafica AND s.TipoDocumento = SL.TipoScadenzaContabilizzata ", Entity.DistinteDaContabilizzare.Slave.TableName);
            builder.Append("WHERE s.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected  AND R.CodConto = SL.CodConto AND SL.CodDivisa = s.CodDivisa ");
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.EstinzioneEffetti)
            {
                builder.Append("AND SL.StatoAutorizzScad = S.StatoAutorizzScad ");
                builder.AppendFormat("AND S.TipoDocumento = {0} ", (short)TipologiaDocumento.SpecialeRischioBancario);
            }
            // Only the group-management branch adds an ORDER BY. Without it the row order is not
            // fixed by the query.
            if (Entity.GestioneInfragruppo())
            {
                builder.Append("AND SL.SoggettoInfragruppo = @soggettoInfragruppo ");
                builder.Append("GROUP BY s.TipoAnagrafica, s.IdAnagrafica, R.CODCONTO, R.CodDivisa, SL.SoggettoInfragruppo, SL.SoggettoSplitPayment ");
                builder.Append("ORDER BY SL.SoggettoInfragruppo ");
            }
            else
            {
                builder.Append("GROUP BY s.TipoAnagrafica, s.IdAnagrafica, R.CODCONTO, SL.SoggettoSplitPayment, R.CodDivisa ");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds the per-criterion query for scadenze whose TipoDocumento is 24, inside the join
        /// condition. Amounts are summed or listed without any causale sign, and s.LinkApertura is
        /// kept as a column (and, in the grouped variants, as a grouping key), so rows pointing to
        /// different openings stay apart.
        /// </summary>
        private string GetSqlScadenzePerApertura()
        {
            StringBuilder builder = new StringBuilder();
            switch (Entity.CriterioRigaAnagrafica)
            {
                case TipoCriterioGenerazioneRiga.UnaRigaPerCliente:
                    builder.Append("SELECT NumeroDocumento = case when COUNT(distinct s.NumeroDocumento) = 1 then max(s.NumeroDocumento) else '' end, ");
                    builder.Append("DataDoc = case when COUNT(distinct s.DataDoc) = 1 then max(s.DataDoc) else NULL end, SUM(s.ImportoDare) as ImportoDare, ");
                    builder.Append("SUM(s.ImportoAvere) as ImportoAvere, SUM(s.ImportoDareVB) as ImportoDareVB, SUM(s.ImportoAvereVB) as ImportoAvereVB, s.TipoAnagrafica, s.idanagrafica, ");
                    builder.Append("Partita = case when COUNT(distinct s.Partita) = 1 then max(s.Partita) else '' end, SUM(s.Arrotondamento) as Arrotondamento, ");
                    builder.Append("SUM(s.ArrotondamentoVB) as ArrotondamentoVB, s.LinkApertura, ");
                    builder.Append("SUM(s.ImportoIrpef) as ImportoIrpef, SUM(s.ImportoIrpefVB) as ImportoIrpefVB, SUM(s.ImportoEnasarco) as ImportoEnasarco, SUM(s.ImportoEnasarcoVB) as ImportoEnasarcoVB, ");
                    builder.Append("SUM(s.EnasarcoPerc) as EnasarcoPerc, SUM(s.EnasarcoPercVB) as EnasarcoPercVB, SUM(s.EnasarcoAZ) as EnasarcoAzienda, SUM(s.EnasarcoAZVB) as EnasarcoAziendaVB, ");
                    builder.Append("SUM(s.ImportoInps) as ImportoInps, SUM(s.ImportoInpsVB) as ImportoInpsVB, SUM(s.importoInail) as ImportoInail, SUM(s.ImportoInailVB) as ImportoInailVB, R.Codconto, R.CodDivisa ");
                    // Because this is an inner join, putting the TipoDocumento test in ON filters
                    // exactly as a WHERE condition would.
                    builder.Append("FROM COGScadenze s INNER JOIN COGPRIMENOTERCONT R ON s.TipoDocumento IN (24) AND s.linkApertura = r.IdScadenza ");
                    // This selection join matches only distinta and anagrafica. There is no test
                    // on account, currency or document type, so all of an anagrafica's rows share
                    // one selection row's state.
                    builder.AppendFormat("LEFT JOIN {0} SL ON s.iddistinta = SL.IdDistinta AND s.idanagrafica = SL.IdAnagrafica ", Entity.DistinteDaContabilizzare.Slave.TableName);
                    builder.Append("WHERE s.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected ");
                    // Here the authorization-state match depends only on the license, with no
                    // check on the distinta type.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                        builder.AppendFormat("AND SL.StatoAutorizzScad = S.StatoAutorizzScad ");
                    builder.Append("GROUP BY s.TipoAnagrafica, s.IdAnagrafica, s.LinkApertura, R.CodConto, R.CodDivisa");
                    break;

                case TipoCriterioGenerazioneRiga.UnaRigaPerRata:
                    // Per-rata variant: one row per scadenza, ordered like
                    // GetSqlScadenzeUnaRigaPerRata.
                    builder.Append("SELECT s.NrRata, s.NumeroDocumento, s.DataDoc, s.ImportoDare, s.ImportoAvere, s.ImportoDareVB, s.ImportoAvereVB, s.TipoAnagrafica, s.IdAnagrafica, ");
                    builder.Append("s.Partita, s.Arrotondamento, s.ArrotondamentoVB, s.LinkApertura, ");
                    builder.Append("s.ImportoIrpef, s.ImportoIrpefVB, s.ImportoEnasarco, s.ImportoEnasarcoVB, ");
                    builder.Append("s.EnasarcoPerc, s.EnasarcoPercVB as EnasarcoPercVB, s.EnasarcoAZ as EnasarcoAzienda, s.EnasarcoAZVB as EnasarcoAziendaVB, ");
                    builder.Append("s.ImportoInps, s.ImportoInpsVB, s.ImportoInail, s.ImportoInailVB, R.CodConto, R.CodDivisa ");
                    builder.Append("FROM CogScadenze s INNER JOIN COGPRIMENOTERCONT R ON s.TipoDocumento IN (24) AND s.linkApertura = r.IdScadenza  ");
                    builder.AppendFormat("LEFT JOIN {0} SL ON s.iddistinta = SL.IdDistinta AND s.idanagrafica = SL.IdAnagrafica ", Entity.DistinteDaContabilizzare.Slave.TableName);
                    builder.Append("WHERE s.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected ");
                    if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                        builder.AppendFormat("AND SL.StatoAutorizzScad = S.StatoAutorizzScad ");
                    builder.Append("ORDER BY s.IdAnagrafica, R.CodDivisa");
                    break;

                case TipoCriterioGenerazioneRiga.UnaRigaPerPartita:

                    // Per-partita variant: R.codconto is a grouping key but is not selected, so
                    // rows for different accounts come out separately without the account column.
                    builder.Append("SELECT s.NumeroDocumento, s.DataDoc, SUM(s.ImportoDare) as ImportoDare, SUM(s.ImportoAvere) as ImportoAvere, ");
                    builder.Append("SUM(s.ImportoDareVB) as ImportoDareVB, SUM(s.ImportoAvereVB) as ImportoAvereVB, s.TipoAnagrafica, s.IdAnagrafica, s.Partita, ");
                    builder.Append("SUM(s.Arrotondamento) as Arrotondamento, SUM(s.ArrotondamentoVB) as ArrotondamentoVB, s.LinkApertura, ");
                    builder.Append("SUM(s.ImportoIrpef) as ImportoIrpef, SUM(s.ImportoIrpefVB) as ImportoIrpefVB, SUM(s.ImportoEnasarco) as ImportoEnasarco, SUM(s.ImportoEnasarcoVB) as ImportoEnasarcoVB, ");
                    builder.Append("SUM(s.EnasarcoPerc) as EnasarcoPerc, SUM(s.EnasarcoPercVB) as EnasarcoPercVB, SUM(s.EnasarcoAZ) as EnasarcoAzienda, SUM(s.EnasarcoAZVB) as EnasarcoAziendaVB, ");
                    builder.Append("SUM(s.ImportoInps) as ImportoInps, SUM(s.ImportoInpsVB) as ImportoInpsVB, SUM(s.importoInail) as ImportoInail, SUM(s.ImportoInailVB) as ImportoInailVB, R.CodDivisa ");
                    builder.Append("FROM COGScadenze s INNER JOIN COGPRIMENOTERCONT R ON s.TipoDocumento IN (24) AND s.linkApertura = r.IdScadenza  ");
                    builder.AppendFormat("LEFT JOIN {0} SL ON s.iddistinta = SL.IdDistinta AND s.idanagrafica = SL.IdAnagrafica ", Entity.DistinteDaContabilizzare.Slave.TableName);
                    builder.Append("WHERE s.IdDistinta = @idDistinta AND SL.ISSelected <> @UnSelected ");
                    if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                        builder.AppendFormat("AND SL.StatoAutorizzScad = S.StatoAutorizzScad ");
                    builder.Append("GROUP BY s.NumeroDocumento, s.DataDoc, s.TipoAnagrafica, s.IdAnagrafica, s.Partita, s.LinkApertura, R.codconto, R.CodDivisa ORDER BY s.IdAnagrafica ");
                    break;
                default:
                    break;
            }

            return builder.ToString();
        }
    }
}
