/*
 * Builds the warehouse movement lines for a production order when the advancement type is
 * Versamento, by running two T-SQL reads into RigaDocumentoAvanzamento lists. The first read
 * always yields at most one line for the finished product from the order head, using the head's
 * load depot and reason code. The second read yields one line per selected component line from the
 * order rows, using their unload depot and reason code. The two methods differ only in where
 * quantities come from: summed movement details, or a maximum producible quantity derived from
 * worked phases and spread across component lines. In both methods, the head read must run before
 * the component read, because it replaces Righe and the component read appends to it.
 */
using System;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.EstroAF;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class ComandoProduzioneDataLayer
    {
        /// <summary>
        /// Fills Righe from the quantities recorded in the movement detail tables. For any
        /// TipoAvanzamento other than Versamento it does nothing and Righe keeps its previous
        /// value.
        /// </summary>
        protected void CompilaRighe_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento tipoAvanzamento, ComandoProduzioneEntity comandoProduzioneEntity, MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            // One builder is cleared and reused for both queries, and one database object runs
            // both.
            var query = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            if (tipoAvanzamento == TipoAvanzamento.Versamento)
            {
                #region PF

                // The CTE sums QtaDettaglio per document, so a head with detail rows of 3 and 4.5
                // gets Qta 7.5; the inner join means a head with no detail rows yields no
                // finished-product line.
                query.Clear();
                // Costruisco il CTE delle quantità
                query.Append(";WITH CTE_Summary AS (SELECT IdDoc, Qta = SUM(QtaDettaglio), QtaBase = SUM(QtaDettaglioBase) From " + DettagliMovimentazioneTeste.TableName + " GROUP BY IdDoc) ");
                // The head becomes a single line with IdRiga fixed to 1 and TipoRiga 0; its unit
                // of measure is reused as the base unit.
                query.Append("SELECT  T.IdDoc As IdMovMag, 1 AS IdRiga, 0 AS TipoRiga, T.CodArt, T.Descrizione, T.CodUnMis, T.CodUnMis As CodUnMisBase, ");
                query.Append("T.CodDepCaricoPF As CodDep1, T.CodDepCaricoPF_GestisceUbicazioni As Deposito1_GestisceUbicazioni, T.CodDepCaricoPF_NumeroCoordinate As Deposito1_NumeroCoordinate, T.CodDepCaricoPF_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
                query.Append("T.CodCausaleCaricoPF As CodCausale1, T.CodCausaleCaricoPF_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, T.CodCausaleCaricoPF_MovDaDepADep As Causale1_MovDaDepADep, ");
                // Qta and QtaBase both take the summed detail quantity, with a fixed conversion
                // factor of 1 and a unit value of 0 for the finished product.
                query.Append("S.Qta As Qta, S.Qta AS QtaBase, T.QtaNonFatturata, CAST(1 AS Decimal(19,8)) As FattoreConversione, CAST(0 AS bit) As FattoreConversioneVariabile, CAST(0 AS Decimal(19,8)) As ValUnit, T.TipoValCostoPF AS TipoValorizzazione, ");
                // LottiAutomatici is 1 when either automatic load or automatic unload of lots is
                // nonzero, and 0 only when both are 0; MatricoleAutomatiche follows the same rule
                // on the next line.
                query.Append("T.GestitoLotti, LottiAutomatici = CASE WHEN (T.LottiCaricoAutomatico <> 0 OR T.LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, T.GeneraCodiceLottoPreSalvataggio, T.LottiCaricoAutomatico, T.LottiScaricoAutomatico, T.CodClasseNumerazioneLotti, ");
                query.Append("T.GestitoMatricole, MatricoleAutomatiche = CASE WHEN (T.MatricoleCaricoAutomatico <> 0 OR T.MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, T.GeneraCodiceMatricolaPreSalvataggio, T.MatricoleCaricoAutomatico, T.MatricoleScaricoAutomatico, T.CodClasseNumerazioneMatricole, ");
                query.Append("T.GestitoVarianti, T.NrVarianti, T.CodCommessa, T.CodSottoCommessa ");
                query.AppendFormat("FROM {0} T ", OrdiniProduzione.Master.TableName);
                query.Append("INNER JOIN CTE_Summary S ON T.IdDoc = S.IdDoc  ");
                // Only a selected head with a positive summed quantity is returned, so the result
                // holds zero or one row.
                query.Append("WHERE T.IsSelected <> 0 AND T.IdDoc = @IdDoc AND S.Qta > 0 ");
                // Assigning here discards any earlier Righe; the component query below appends to
                // this list, so the two reads must keep this order.
                movimentoMagazzinoAvanzamentoOrdineProduzione.Righe = db.ExecuteRead<List<RigaDocumentoAvanzamento>>(query.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));

                #endregion

                #region Semilavorato

                // Only detail rows with NrDettaglio = 1 are summed, so grouping by IdDoc, IdRiga
                // and NrDettaglio gives one total per component line.
                query.Clear();
                // Costruisco il CTE delle quantità
                query.Append(";WITH CTE_Summary AS (SELECT IdDoc, IdRiga, NrDettaglio, Qta = SUM(QtaDettaglio), QtaBase = SUM(QtaDettaglioBase) FROM " + DettagliMovimentazioneRighe.TableName + " WHERE NrDettaglio = 1 GROUP BY IdDoc, IdRiga, NrDEttaglio) ");
                query.Append("SELECT  R.IdDoc As IdMovMag, R.IdRiga, R.TipoRiga, R.CodArt, R.Descrizione, R.CodUnMis, R.CodUnMisBase, ");
                query.Append("R.CodDepScarico As CodDep1, R.CodDepScarico_GestisceUbicazioni As Deposito1_GestisceUbicazioni, R.CodDepScarico_NumeroCoordinate As Deposito1_NumeroCoordinate, R.CodDepScarico_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
                query.Append("R.CodCausaleScarico As CodCausale1, R.CodCausaleScarico_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, R.CodCausaleScarico_MovDaDepADep As Causale1_MovDaDepADep, ");
                // Unlike the head line, conversion factor, waste percentage and unit value come
                // from the row itself.
                query.Append("S.Qta As Qta, S.Qta As QtaBase, R.FattoreConversione, R.FattoreConversioneVariabile, R.PercSfrido, ");
                query.Append("R.ValUnit, R.TipoValCostoMP AS TipoValorizzazione, ");
                query.Append("R.GestitoLotti, LottiAutomatici = CASE WHEN (R.LottiCaricoAutomatico <> 0 OR R.LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, R.GeneraCodiceLottoPreSalvataggio, R.LottiCaricoAutomatico, R.LottiScaricoAutomatico, R.CodClasseNumerazioneLotti, ");
                query.Append("R.GestitoMatricole, MatricoleAutomatiche = CASE WHEN (R.MatricoleCaricoAutomatico <> 0 OR R.MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, R.GeneraCodiceMatricolaPreSalvataggio, R.MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, R.CodClasseNumerazioneMatricole, ");
                query.Append("R.GestitoVarianti, R.NrVarianti, R.CodCommessa, R.CodSottoCommessa ");
                query.AppendFormat("FROM {0} R ", OrdiniProduzione.Slave.TableName);
                query.Append("INNER JOIN CTE_Summary S ON R.IdDoc = S.IdDoc AND R.IdRiga = S.IdRiga ");
                // Rows marked with TempTableColumnState 3 are excluded along with unselected rows
                // and rows whose summed quantity is not positive.
                query.Append("WHERE R.IsSelected <> 0 AND R.IdDoc = @IdDoc AND S.Qta > 0 AND R.TempTableColumnState <> 3 ");
                // The ordering keeps appended component lines in row order after the
                // finished-product line.
                query.Append("ORDER BY R.IdDoc, R.IdRiga");
                movimentoMagazzinoAvanzamentoOrdineProduzione.Righe.AddRange(db.ExecuteRead<List<RigaDocumentoAvanzamento>>(query.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento)));
                #endregion
            }
        }

        /// <summary>
        /// Fills Righe for a deposit driven by phase advancement, where every quantity derives from
        /// the maximum finished-product quantity the worked phases allow.
        /// </summary>
        protected void CompilaRighe_MovimentoMagazzinoVersamentoDaAvanzamentoFase(TipoAvanzamento tipoAvanzamento, ComandoProduzioneEntity comandoProduzioneEntity, MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            var query = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            // Cerco la qta massima del PF producibile in riferimento a tutte le qta prodotte nelle fasi lavorate
            var maxQtaPFProducibilePerFasiLavorate = GetMaxQtaPFProducibilePerFasiLavorate(comandoProduzioneEntity);

            // The same parameter set serves both queries, so both see the same document id and the
            // same maximum quantity.
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));
            parameters.Add(new DataParameter("MaxQtaPFProducibilePerFasiLavorate", DataType.Decimal, maxQtaPFProducibilePerFasiLavorate));

            // As in the method above, any type other than Versamento leaves Righe unchanged,
            // although the maximum quantity has already been computed.
            if (tipoAvanzamento == TipoAvanzamento.Versamento)
            {
                #region PF

                query.Clear();
                query.Append("SELECT  T.IdDoc As IdMovMag, 1 AS IdRiga, 0 AS TipoRiga, T.CodArt, T.Descrizione, T.CodUnMis, T.CodUnMis As CodUnMisBase, ");
                query.Append("T.CodDepCaricoPF As CodDep1, T.CodDepCaricoPF_GestisceUbicazioni As Deposito1_GestisceUbicazioni, T.CodDepCaricoPF_NumeroCoordinate As Deposito1_NumeroCoordinate, T.CodDepCaricoPF_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
                query.Append("T.CodCausaleCaricoPF As CodCausale1, T.CodCausaleCaricoPF_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, T.CodCausaleCaricoPF_MovDaDepADep As Causale1_MovDaDepADep, ");
                // The finished-product quantity is the computed maximum itself rather than a sum
                // of detail rows.
                query.Append("Qta = @MaxQtaPFProducibilePerFasiLavorate, QtaBase = @MaxQtaPFProducibilePerFasiLavorate, T.QtaNonFatturata, CAST(1 AS Decimal(19,8)) As FattoreConversione, CAST(0 AS bit) As FattoreConversioneVariabile, CAST(0 AS Decimal(19,8)) As ValUnit, T.TipoValCostoPF AS TipoValorizzazione, ");
                query.Append("T.GestitoLotti, LottiAutomatici = CASE WHEN (T.LottiCaricoAutomatico <> 0 OR T.LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, T.GeneraCodiceLottoPreSalvataggio, T.LottiCaricoAutomatico, T.LottiScaricoAutomatico, T.CodClasseNumerazioneLotti, ");
                query.Append("T.GestitoMatricole, MatricoleAutomatiche = CASE WHEN (T.MatricoleCaricoAutomatico <> 0 OR T.MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, T.GeneraCodiceMatricolaPreSalvataggio, T.MatricoleCaricoAutomatico, T.MatricoleScaricoAutomatico, T.CodClasseNumerazioneMatricole, ");
                query.Append("T.GestitoVarianti, T.NrVarianti, T.CodCommessa, T.CodSottoCommessa ");
                query.AppendFormat("FROM {0} T ", OrdiniProduzione.Master.TableName);
                // There is no positive-quantity filter here, so a selected head is returned even
                // when the maximum is 0.
                query.Append("WHERE T.IsSelected <> 0 AND T.IdDoc = @IdDoc ");
                // Assigning replaces Righe; the component read below appends, so this read must
                // come first.
                movimentoMagazzinoAvanzamentoOrdineProduzione.Righe = db.ExecuteRead<List<RigaDocumentoAvanzamento>>(query.ToString(), parameters);

                #endregion

                #region Semilavorato

                query.Clear();
                // Proporziono le qta delle righe della DB
                query.Append(";WITH CTE_QtaRighe AS ( ");
                // Each row's quantity is scaled by its share of the head's QtaDaProdurre: a row
                // needing 20 for an order of 100, with a maximum of 40, gets 20 / 100 * 40 = 8. A
                // head with QtaDaProdurre of 0 makes this division fail the query.
                query.Append("SELECT R.IdDoc, R.IdRiga, Qta = (R.Qta / T.QtaDaProdurre) * @MaxQtaPFProducibilePerFasiLavorate, QtaBase = (R.QtaBase / T.QtaDaProdurre) * @MaxQtaPFProducibilePerFasiLavorate ");
                query.Append("FROM PRDDocRighe R ");
                query.Append("INNER JOIN PRDDocTeste T ON R.IdDoc = T.IdDoc ");
                // The CTE does not filter on selection or row state; those filters are applied in
                // the outer select.
                query.Append("WHERE R.IdDoc = @IdDoc) ");
                // Costruisco la Select delle righe da produrre
                query.Append("SELECT  R.IdDoc As IdMovMag, R.IdRiga, R.TipoRiga, R.CodArt, R.Descrizione, R.CodUnMis, R.CodUnMisBase, ");
                query.Append("R.CodDepScarico As CodDep1, R.CodDepScarico_GestisceUbicazioni As Deposito1_GestisceUbicazioni, R.CodDepScarico_NumeroCoordinate As Deposito1_NumeroCoordinate, R.CodDepScarico_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
                query.Append("R.CodCausaleScarico As CodCausale1, R.CodCausaleScarico_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, R.CodCausaleScarico_MovDaDepADep As Causale1_MovDaDepADep, ");
                // Qta and QtaBase both take the scaled quantity from the CTE.
                query.Append("S.Qta As Qta, S.Qta As QtaBase, R.FattoreConversione, R.FattoreConversioneVariabile, R.PercSfrido, ");
                query.Append("R.ValUnit, R.TipoValCostoMP AS TipoValorizzazione, ");
                query.Append("R.GestitoLotti, LottiAutomatici = CASE WHEN (R.LottiCaricoAutomatico <> 0 OR R.LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, R.GeneraCodiceLottoPreSalvataggio, R.LottiCaricoAutomatico, R.LottiScaricoAutomatico, R.CodClasseNumerazioneLotti, ");
                query.Append("R.GestitoMatricole, MatricoleAutomatiche = CASE WHEN (R.MatricoleCaricoAutomatico <> 0 OR R.MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, R.GeneraCodiceMatricolaPreSalvataggio, R.MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, R.CodClasseNumerazioneMatricole, ");
                query.Append("R.GestitoVarianti, R.NrVarianti, R.CodCommessa, R.CodSottoCommessa ");
                query.AppendFormat("FROM {0} R ", OrdiniProduzione.Slave.TableName);
                query.Append("INNER JOIN CTE_QtaRighe S ON R.IdDoc = S.IdDoc AND R.IdRiga = S.IdRiga ");
                // Scaled quantities of 0 or less are dropped, so a maximum of 0 leaves only the
                // finished-product line.
                query.Append("WHERE R.IsSelected <> 0 AND R.IdDoc = @IdDoc AND S.Qta > 0 AND R.TempTableColumnState <> 3 ");
                query.Append("ORDER BY R.IdDoc, R.IdRiga");
                // The scaled component lines are appended after the finished-product line, in row
                // order.
                movimentoMagazzinoAvanzamentoOrdineProduzione.Righe.AddRange(db.ExecuteRead<List<RigaDocumentoAvanzamento>>(query.ToString(), parameters));
                #endregion
            }
        }
    }
}
