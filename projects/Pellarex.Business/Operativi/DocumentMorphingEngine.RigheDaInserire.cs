/*
 * Builds and runs one SQL SELECT over the selection table named by Entity.TabellaSelezioni,
 * aliased TS. It returns the selected source rows to transform, each tagged with grouping numbers.
 * OrdinamentoRottura numbers each group of rows sharing a break key, Rottura numbers the rows
 * inside that group, and RotturaArticolo gives rows that may be merged a shared rank. The break
 * key, columns, joins, filter, GROUP BY and ORDER BY all depend on the source and destination
 * document types and on entity flags. The caller's break-criteria string is spliced into several
 * places, and the result is read into a new DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Motore di gestione per le trasformazioni di documenti
    /// </summary>
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        #region Private Methods
        /// <summary>
        /// Legge il dettaglio dei documenti da trasformare
        /// </summary>
        /// <param name="criteriRotturaSelect">stringa con criteri di rottura</param>
        /// <param name="criteriRotturaGroupBy">stringa group by</param>
        /// <returns>DataTable con dettaglio documenti da trasformare</returns>
        private DataTable LeggiRigheDaInserire(string criteriRotturaSelect, string criteriRotturaGroupBy, TipologiaDocumento tipoDocumentoDestinazione)
        {
            StringBuilder sb = new StringBuilder();

            #region Query di creazione
            //------------------------------------------

            sb.Clear();

            // Righe calcolate
            sb.Append("SELECT OrdinamentoRottura = CAST (DENSE_RANK() OVER (ORDER BY  ");

            // && binds tighter than ||, so this branch runs for supplier orders turned into
            // received delivery notes, or for any OrdineFrutta source. The same test recurs in
            // each clause below and must stay identical so that SELECT, GROUP BY and ORDER BY
            // agree.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append("RagioneSocialeFornitore, NrProgressivoRiga ");
            }
            else if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
            {
                // Invoicing with destinations enabled keys on both the TS company name and the
                // name read through the Anag join on IdAnagraficaRiferimento.
                sb.Append("TS.RagioneSociale, Anag.RagioneSociale ");
            }
            else
            {
                sb.Append("NrProgressivoRiga ");
            }

            // No branch ends with a comma, so one is added only when criteria follow; empty
            // criteria, allowed for invoices, leave a valid list.
            if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy)) { sb.Append(", "); }

            // The caller's criteria are used as a format string, with the selection table name
            // passed as argument {0}.
            sb.AppendFormat(criteriRotturaGroupBy, Entity.TabellaSelezioni);

            // Se la destinazione è fattura devo verificare se il parametro fatture riepilogate è attivo
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                        Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                // The CASE adds IdDoc to the key when the registry's FattureRiepilogate is 0, and
                // a constant 0 otherwise. Two orders 10 and 11 of the same partner give keys 10
                // and 11, and so two ranks, when FattureRiepilogate is 0; when it is not, both
                // give 0 and share one rank.
                if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.ConOrdineLibero)
                {
                    sb.Append(", CASE A.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
                }
            }

            // DENSE_RANK returns bigint in SQL Server, so the cast yields an int column; equal
            // keys share a rank with no gaps, e.g. keys A, A, B rank 1, 1, 2.
            sb.Append(")As INT), NrProgressivoRiga, ");
            // Rottura restarts at 1 in each partition, ordered by IdDoc, NrRiga, IdRiga, so the
            // row with Rottura 1 is the lowest document line of its group. The partition mirrors
            // the OrdinamentoRottura key, but the supplier branch uses IdAnagraficaFornitore
            // instead of the name.
            sb.Append("Rottura = CAST(ROW_NUMBER() OVER (PARTITION BY ");

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append("IdAnagraficaFornitore, NrProgressivoRiga ");
            }
            else if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
            {
                sb.Append("TS.RagioneSociale, Anag.RagioneSociale ");
            }
            else
            {
                sb.Append("NrProgressivoRiga ");
            }

            if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy)) { sb.Append(", "); }

            sb.AppendFormat(criteriRotturaGroupBy);

            // Se la destinazione è fattura devo verificare se il parametro fatture riepilogate è attivo
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                        Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.ConOrdineLibero)
                {
                    sb.Append(", CASE A.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
                }
            }

            sb.Append("ORDER BY IdDoc, NrRiga, IdRiga ");
            sb.Append(")As INT), ");

            // Se la destinazione è fattura devo verificare se il parametro fatture riepilogate è attivo
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                // For invoices a row gets a nonzero rank only if its registry enables merging for
                // its type (AccorpaArticoli for TipoRiga 1 or 4, AccorpaServizi for TipoRiga 2)
                // and RigheAgenti, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale and
                // DettagliManuali are all 0. Rows with equal rank match on the break key and every
                // listed column such as article, price, VAT and discounts; all other rows get 0.
                sb.Append("RotturaArticolo = ");
                sb.Append("CASE WHEN (((A.AccorpaArticoli = 1 AND TipoRiga IN (1,4)) OR (A.AccorpaServizi = 1 AND TipoRiga = 2)) AND " +
                          "RigheAgenti = 0 AND IdMovCdcManuale = 0 AND IdMovComManuale = 0 AND IdMovCdcDettagliManuale = 0 AND DettagliManuali = 0) THEN " +

                          "CAST(DENSE_RANK() OVER (ORDER BY ");

                // Unlike the first two keys, here the criteria come before NrProgressivoRiga and
                // the comma follows them.
                if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
                {
                    sb.AppendFormat(criteriRotturaGroupBy, Entity.TabellaSelezioni);
                    sb.Append(", ");
                }
                sb.Append("NrProgressivoRiga");

                if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.ConOrdineLibero)
                {
                    sb.AppendFormat(", CASE A.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
                }

                sb.Append(", CodArt, ValoreUnitario, TS.CodConto, CodIva, TS.PercEsenzConai, ImportoContributoConaiTONEURO, ");
                sb.AppendFormat("TS.CodCausaleAnaCom, TS.PercSconto1, TS.PercSconto2, TS.PercSconto3, TS.PercSconto4, TS.ScontoAValore, TS.IdListino, TS.IdListinoAcquisto, TS.IdAnagraficaFornitore, NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, TipoRiga, TS.CodCommessa, TS.CodSottocommessa, TS.CodCDC, TS.CodSottoCDC, TS.SoggettoARitenutaAccontoAttivaRighe, TS.ServizioPrepagato ) As INT) ELSE 0 END,  ");
            }
            else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto)
            {
                // With NoRotturaRiordinoArticoli every row gets 0, so no article-level split is
                // made. Otherwise rows share a rank when the break key, article, Deposito, job and
                // CDC columns all match.
                if (Entity.NoRotturaRiordinoArticoli)
                {
                    sb.Append("RotturaArticolo = 0, ");
                }
                else
                {
                    sb.Append("RotturaArticolo = CAST(DENSE_RANK() OVER (ORDER BY ");
                    if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
                    {
                        sb.AppendFormat(criteriRotturaGroupBy, Entity.TabellaSelezioni);
                        sb.Append(", ");
                    }

                    sb.AppendFormat(" NrProgressivoRiga, CodArt, Deposito, CodCommessa, CodSottocommessa, TS.CodCDC, TS.CodSottoCDC) As INT), ");
                }
            }
            else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append("RotturaArticolo = 0, ");
            }
            else
            {
                sb.Append("RotturaArticolo = 0, ");
            }

            // These columns are added in every case. When GROUP BY is present, SQL Server rejects
            // any selected column that is not grouped, so a column added here must also be added
            // to the GROUP BY list.
            sb.Append(" CodUnMis, CodIva, ValoreUnitarioIvato, ");

            sb.Append("IdRigaElaborazione, IdDoc, IdRiga, NrRiga, NumeroDocumento, DataDocumento, NrColli, PesoNetto, PesoLordo, Cubaggio, ");
            sb.Append("ImballaggioAutomatico, CodClasse, CodBollettario, TS.IdAnagrafica, QtaEvadibile, Qta,TipoRiga, TS.CodDivisa, Fixing, CodArt, ValoreUnitario ");

            // CONAI columns are read only for active-cycle and active credit-note source families;
            // the same test guards them in GROUP BY.
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo ||
                UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.AttivoNC)
            {
                sb.Append(", TS.PercEsenzConai, ImportoContributoConaiTONEURO ");
            }

            sb.Append(", ImportoScontoRiga ");

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append(", IdAnagraficaFornitore ");
            }

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                sb.Append(",NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti ");
            }

            sb.Append(", QtaNonFatturata ");

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
            {
                sb.Append(", CodCommessa, CodSottocommessa ");
            }

            // Every TS. prefix in the query relies on this alias.
            sb.AppendFormat("FROM {0} TS ", Entity.TabellaSelezioni);

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                // {A} is appended literally, not formatted, and replaced at the end with a
                // registry table name. The A columns used in the invoice CASE expressions exist
                // only through this join, which is added only for invoice destinations.
                sb.Append("LEFT JOIN {A} A ON TS.IdAnagrafica = A.IdAnagrafica ");

                if (Entity.IsFatturazione)
                {
                    if (Entity.AbilitaGestioneDestini)
                    {
                        sb.AppendFormat("LEFT JOIN STDAnagrafiche Anag ON TS.IdAnagraficaRiferimento = Anag.IdAnagrafica ");
                    }
                }
            }
            // Aggiunto criterio per bypassare le note di consegna (BOLLA NON EVADIBILE)
            if (Entity.ConsideraNoteDocumento)
            {
                // With ConsideraNoteDocumento, rows with TipoRiga 3 pass even when QtaEvadibile is
                // not positive; otherwise only selected rows with a positive quantity are read.
                sb.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
            }
            else
            {
                sb.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
            }

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                // The method's tipoDocumentoDestinazione parameter is used only here, compared by
                // its integer value with each row's own destination column, so OrdineFrutta rows
                // are read one destination type at a time.
                sb.AppendFormat(" AND TS.TipoDocumentoDestinazione = {0} ", (int)tipoDocumentoDestinazione);
            }

            // GROUP BY collapses identical rows. It must list every non-windowed SELECT column and
            // every column used in the window clauses, which is why the conditional columns above
            // reappear below under matching conditions.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append("GROUP BY IdAnagraficaFornitore, RagioneSocialeFornitore, NrProgressivoRiga, CodCommessa, CodSottocommessa, ");
            }
            else if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
            {
                sb.Append("GROUP BY TS.RagioneSociale, Anag.RagioneSociale, NrProgressivoRiga, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, ");
            }
            else
            {
                sb.Append("GROUP BY RagioneSociale, NrProgressivoRiga, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, ");
            }
            sb.Append(" IdRigaElaborazione, IdDoc, IdRiga, NrRiga ");

            // Se la destinazione è fattura devo verificare se il parametro fatture riepilogate è attivo
            if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
            {
                sb.Append(", ");
            }
            sb.AppendFormat(criteriRotturaGroupBy);

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.ConOrdineLibero)
                {
                    sb.Append(", CASE A.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
                }
            }

            sb.AppendFormat(", NumeroDocumento, DataDocumento, NrColli, PesoNetto, PesoLordo, Cubaggio, ImballaggioAutomatico, CodClasse, CodBollettario, TS.IdAnagrafica, QtaEvadibile, Qta, TipoRiga, TS.CodDivisa, Fixing, CodArt, ValoreUnitario ");

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
            {
                sb.Append(", TS.Deposito, TS.DepositoTerzista ");
            }

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto)
            {
                sb.Append(", TS.Deposito, TS.CodCDC, TS.CodSottoCDC ");
            }

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append(", TS.Deposito ");
            }

            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo ||
                UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.AttivoNC)
            {
                sb.AppendFormat(", TS.PercEsenzConai, ImportoContributoConaiTONEURO ");
            }

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
            {
                sb.AppendFormat(", A.AccorpaArticoli, A.AccorpaServizi, TS.RigheAgenti, TS.IdMovCdcManuale, TS.IdMovComManuale, TS.IdMovCdcDettagliManuale, TS.DettagliManuali, TS.CodConto, CodIva, TS.PercEsenzConai, ImportoContributoConaiTONEURO, TS.IdListino, TS.IdListinoAcquisto, TS.IdAnagraficaFornitore ");

                sb.Append(",NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, TS.TipoOrdine, TS.CodCausaleAnaCom, CodCommessa, CodSottocommessa, TS.CodCDC, TS.CodSottoCDC, TS.SoggettoARitenutaAccontoAttivaRighe, TS.ServizioPrepagato ");
            }

            sb.AppendFormat(",TS.PercSconto1, TS.PercSconto2, TS.PercSconto3, TS.PercSconto4, TS.ScontoAValore, ImportoScontoRiga, CodUnMis , CodIva, ValoreUnitarioIvato, QtaNonFatturata ");

            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
            {
                sb.Append(", CodCommessa, CodSottocommessa ");
            }

            // Rows are sorted by partner name, then group, then merge rank, so the lines of one
            // group come out contiguous and in document and line order. SQL Server allows the
            // SELECT aliases OrdinamentoRottura and RotturaArticolo in ORDER BY.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineFrutta)
            {
                sb.Append("ORDER BY RagioneSocialeFornitore, CodCommessa, CodSottocommessa, ");
            }
            else if (Entity.IsFatturazione && Entity.AbilitaGestioneDestini)
            {
                sb.Append("ORDER BY TS.RagioneSociale, Anag.RagioneSociale, ");
            }
            else
            {
                sb.Append("ORDER BY TS.RagioneSociale, ");
            }

            sb.Append(" OrdinamentoRottura, RotturaArticolo, ");

            // With ConOrdineLibero, TipoOrdine sorts rows ahead of IdDoc within the same group and
            // merge rank.
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConOrdineLibero)
            {
                sb.Append(" TS.TipoOrdine, ");
            }

            sb.Append("TS.IdDoc, TS.NrRiga, TS.IdRiga ");

            // Active-cycle and active credit-note sources read flags from STDAnagraficaClienti;
            // every other family reads them from STDAnagraficaFornitori.
            sb.Replace("{A}", UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo ||
            UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.AttivoNC ? "STDAnagraficaClienti" : "STDAnagraficaFornitori");

            DataTable dtResult = new DataTable();
            // The text is sent as built, with the table name and criteria concatenated in and no
            // parameters, and the filled table is returned.
            DataDBFactory.DBCreate().ExecuteRead(dtResult, sb.ToString());
            return dtResult;
            //------------------------------------------
            #endregion Query di creazione
        }
        #endregion Private Methods
    }
}
