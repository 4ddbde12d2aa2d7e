/*
 * Builds the SQL filter and parameters that pick source document headers (T) and rows (R) for a
 * chosen source-to-destination document pair. It also checks the tail and PA fields of the
 * selected source documents against values already carried into the target, and drives the
 * creation of the header and row temp tables. RefreshData sets the shared flag mSoloStruttura
 * before each GetTmpTable call. ComponiSQLWhere reads that flag: when true it emits a filter that
 * matches nothing, so only the table shape is built; when false it emits the real filter.
 * CheckCoda and CheckCodaPA write each query row's values back into
 * Entity.CampiTrasformazioneSorgenteList, so later rows and later calls compare against those
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    #region Importa Documenti
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        /// <summary>
        /// Returns the WHERE clause text and adds a matching DataParameter to parWhere for each
        /// placeholder it writes, in the same order. Every fragment ends with a space so the next
        /// Append joins cleanly. The text uses the aliases T, R, DE, C, FC and TmpTableLink, so the
        /// query it is appended to must define all of them. When mSoloStruttura is set, parWhere is
        /// left untouched.
        /// </summary>
        protected virtual StringBuilder ComponiSQLWhere(ref DataParameters parWhere)
        {
            var sqlWhere = new StringBuilder();
            if (mSoloStruttura)
            {
                // 0 = 1 is never true, so a query using this clause returns no rows but keeps its
                // full column list, giving an empty table with the right structure.
                sqlWhere.Append("WHERE 0 = 1 ");
            }
            else
            {
                // The source document type is always filtered, so every other condition below is
                // appended with AND after it.
                parWhere.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.Source));
                sqlWhere.Append("WHERE T.TipoDocumento = @TipoDocumento ");

                // A null date means no lower bound. Together with DataDocumentoPadre further down,
                // this can narrow the headers to a date range.
                if (!Entity.DataDocumento.IsNullDate())
                {
                    parWhere.Add(new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento));
                    sqlWhere.Append("AND T.DataDocumento >= @DataDocumento ");
                }

                // A Controparte of 0 means no counterpart filter. LavorazioneEsterna sources are
                // never filtered by counterpart, even when one is set.
                if (Entity.Source != Enum.TipologiaDocumento.LavorazioneEsterna && Entity.Controparte != 0)
                {
                    parWhere.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.Controparte));
                    sqlWhere.Append("AND T.IdAnagrafica = @IdAnagrafica ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.ProprietaSorgente))
                {
                    parWhere.Add(new DataParameter("@CodProprieta", DataType.String, Entity.ProprietaSorgente));
                    sqlWhere.Append("AND T.CodProprieta = @CodProprieta ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
                {
                    parWhere.Add(new DataParameter("@NumeroDocumento", DataType.String, Entity.NumeroDocumento));
                    // LIKE is used and no wildcards are added here, so a value without wildcards
                    // behaves as an exact match. Any wildcards must already be in NumeroDocumento.
                    sqlWhere.Append("AND T.NumeroDocumento LIKE @NumeroDocumento ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Divisa))
                {
                    parWhere.Add(new DataParameter("@CodDivisa", DataType.String, Entity.Divisa));
                    sqlWhere.Append("AND T.CodDivisa = @CodDivisa ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.CondizionePagamentoFiltro))
                {
                    parWhere.Add(new DataParameter("@CodPagamento", DataType.String, Entity.CondizionePagamentoFiltro));
                    sqlWhere.Append("AND T.CodPagamento = @CodPagamento ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Articolo))
                {
                    parWhere.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                    // This filters on the row alias R, so a header is kept only through its rows
                    // that carry this article.
                    sqlWhere.Append("AND R.CodArt = @CodArt ");
                }

                // For the four listed source/destination pairs, the pricing flags of the source
                // header are not required to match the entity.
                if (!((Entity.Source == Enum.TipologiaDocumento.OrdineAFornitore &&
                       Entity.Destination == Enum.TipologiaDocumento.DDTDiSolaMerceAcquisto) ||
                      (Entity.Source == Enum.TipologiaDocumento.OrdineAFornitore &&
                       Entity.Destination == Enum.TipologiaDocumento.FatturaRicevuta) ||
                      (Entity.Source == Enum.TipologiaDocumento.CommessaDiLavorazione &&
                       Entity.Destination == Enum.TipologiaDocumento.FatturaRicevuta) ||
                      (Entity.Source == Enum.TipologiaDocumento.Preventivo &&
                       Entity.Destination == Enum.TipologiaDocumento.OrdineAFornitore)))
                {
                    // For all other pairs, both flags must match unless the source is
                    // LavorazioneEsterna or the destination is LavorazioneInterna or DDT.
                    // Excluding DDT here means @ValoreUnitarioIvato is never added twice when the
                    // block below also runs.
                    if (Entity.Source != Enum.TipologiaDocumento.LavorazioneEsterna &&
                        Entity.Destination != Enum.TipologiaDocumento.LavorazioneInterna &&
                        Entity.Destination != Enum.TipologiaDocumento.DDT)
                    {
                        parWhere.Add(new DataParameter("@CalcoliSuImponibile", DataType.Boolean,
                            Entity.CalcoliSuImponibile));
                        sqlWhere.Append("AND T.CalcoliSuImponibile = @CalcoliSuImponibile ");

                        parWhere.Add(new DataParameter("@ValoreUnitarioIvato", DataType.Boolean,
                            Entity.ValoreUnitarioIvato));
                        sqlWhere.Append("AND T.ValoreUnitarioIvato = @ValoreUnitarioIvato ");
                    }
                }
                // A DDT destination only needs the VAT-inclusive unit price flag to match;
                // CalcoliSuImponibile is ignored.
                if (Entity.Destination == Enum.TipologiaDocumento.DDT)
                {
                    parWhere.Add(new DataParameter("@ValoreUnitarioIvato", DataType.Boolean, Entity.ValoreUnitarioIvato));
                    sqlWhere.Append("AND T.ValoreUnitarioIvato = @ValoreUnitarioIvato ");
                }

                // Keeps only rows with quantity or value still to be fulfilled. Apart from the
                // same-type order case, the text opens with AND ((residual > 0 ... AND DE.Chiusa =
                // 0) and ends with the OR clause for note rows appended after the branches. Each
                // branch below therefore supplies only the residual part, and the parentheses
                // balance only once the closing fragments are added.
                if (Entity.SoloRigheDaEvadere)
                {
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                        Entity.Destination == TipologiaDocumento.OrdineDaCliente)
                    {
                        // Order-to-order copies check no residual quantity: a row qualifies only
                        // if it has no link yet in TmpTableLink. This branch also skips the note
                        // OR clause.
                        sqlWhere.Append("AND (TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null) ");
                    }
                    else
                    {
                        // Source and target belong to different document families and the source
                        // is not a Commessa. Residuals are computed per destination as below.
                        // ROUND(...,6) > 0 stops tiny decimal leftovers from keeping a row open.
                        // For example, QtaBase 10, QtaEvasa 4 and QtaDettaglio 6 give 0, so the
                        // row is excluded; with QtaDettaglio 5 the residual is 1 and the row is
                        // kept.
                        if (Entity.TipoFamigliaSource != Entity.TipoFamiglia &&
                            Entity.Source != TipologiaDocumento.CommessaDiLavorazione)
                        {
                            if (Entity.Destination == Enum.TipologiaDocumento.LavorazioneInterna)
                            {
                                // The residual subtracts the quantity already produced. The
                                // quantity in TmpTableLink is converted to base units with
                                // FC.FattoreConversione: QtaDettaglio 2 with a factor of 12
                                // subtracts 24 base units.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.QtaBase,0) - IsNull(DE.QtaProdottaBase,0) - (IsNull(TmpTableLink.QtaDettaglio, 0) * FC.FattoreConversione),6) > 0 ");
                            }
                            else if (Entity.Destination == Enum.TipologiaDocumento.DDT ||
                                     Entity.Destination == Enum.TipologiaDocumento.FatturaImmediata ||
                                     Entity.Destination == Enum.TipologiaDocumento.FatturaAccompagnatoria)
                            {
                                // For DDT and invoice destinations, QtaEvasa and the linked
                                // quantity are subtracted as they are, with no conversion factor.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.QtaBase,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 ");
                            }
                            else if (Entity.Source == Enum.TipologiaDocumento.Preventivo &&
                                     Entity.Destination == Enum.TipologiaDocumento.OrdineAFornitore)
                            {
                                // This pair works on R.Qta in document units rather than QtaBase.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 ");
                            }
                            else if (Entity.Source == Enum.TipologiaDocumento.OrdineAFornitore &&
                                     Entity.Destination == Enum.TipologiaDocumento.DDTDiSolaMerceAcquisto)
                            {
                                // Both the fulfilled and the cross-area base quantities are
                                // deducted, plus the converted linked quantity.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.QtaBase,0) - IsNull(DE.QtaEvasaBase,0) - IsNull(DE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio, 0) * FC.FattoreConversione),6) > 0 ");
                            }
                            else
                            {
                                // Fallback for other cross-family pairs: only the cross-area base
                                // quantity and the converted linked quantity are deducted.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.QtaBase,0) - IsNull(DE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio, 0) * FC.FattoreConversione),6) > 0 ");
                            }
                            // Closes the residual group shared by all cross-family branches and
                            // also requires the row not to be closed.
                            sqlWhere.Append("AND DE.Chiusa = 0) ");
                        }
                        else if (Entity.Source == Enum.TipologiaDocumento.CommessaDiLavorazione)
                        {
                            // Commessa sources use their own residual rules, whatever the family
                            // of the destination.
                            if (Entity.Destination == Enum.TipologiaDocumento.BollaLavorazioneEOCC)
                            {
                                // TipoRiga 1 rows are measured against QtaLavorata and TipoRiga 7
                                // rows against QtaEvasa. Either kind qualifies while it still has
                                // a positive residual and is not closed.
                                if (Entity.EntrataProdottiTerzista)
                                {
                                    sqlWhere.Append(
                                        "AND (((ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 AND TipoRiga = 1 AND DE.Chiusa = 0) ");
                                    sqlWhere.Append(
                                        "OR (ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 AND TipoRiga = 7 AND DE.Chiusa = 0)) ");
                                }
                                else
                                {
                                    // The residual is the cross-area quantity minus what was
                                    // already worked, so only quantity already moved can be picked
                                    // up.
                                    sqlWhere.Append(
                                        "AND ((ROUND(IsNull(DE.QtaCrossArea,0) - IsNull(DE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 AND DE.Chiusa = 0) ");
                                }
                            }
                            else if (Entity.Destination == Enum.TipologiaDocumento.FatturaDiMerce)
                            {
                                // Besides a positive residual, the row must have a non-zero
                                // DaFatturare.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa, 0) - IsNull(TmpTableLink.QtaDettaglio,0),6) > 0 AND DaFatturare <> 0 AND DE.Chiusa = 0) ");
                            }
                            else
                            {
                                // Fallback for Commessa: the row quantity minus cross-area,
                                // subcontractor and linked quantities, restricted to TipoRiga 1.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaCrossArea,0) - IsNull(DE.QtaTerzista,0) - IsNull(TmpTableLink.QtaDettaglio,0),6) > 0 AND TipoRiga = 1 AND DE.Chiusa = 0) ");
                            }
                        }
                        else
                        {
                            // Same-family pairs where the source is not a Commessa. This source
                            // switches per header: with ChiusuraAValore = 1 the residual is a
                            // value, otherwise a quantity. For example, Totale 100, ValoreEvaso 60
                            // and a linked ValoreEvaso 40 give 0, so the row is excluded.
                            if (Entity.Source == Enum.TipologiaDocumento.DDTDiSolaMerceAcquisto)
                            {
                                sqlWhere.Append(
                                    "AND (((T.ChiusuraAValore = 1 AND ROUND(IsNull(R.Totale,0) - IsNull(DE.ValoreEvaso,0) - IsNull(TmpTableLink.ValoreEvaso, 0),6) > 0) ");
                                sqlWhere.Append(
                                    "OR (T.ChiusuraAValore = 0 AND ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0) ");
                            }
                            else if (Entity.Source == Enum.TipologiaDocumento.OrdineAFornitore &&
                                     Entity.Destination == Enum.TipologiaDocumento.FatturaRicevuta)
                            {
                                // Cross-area quantity is deducted as well as the fulfilled and
                                // linked quantities.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(DE.QtaCrossArea,0) - IsNull(TmpTableLink.QtaDettaglio,0),6) > 0 ");
                            }
                            else
                            {
                                // Default same-family residual: row quantity minus fulfilled and
                                // linked quantity.
                                sqlWhere.Append(
                                    "AND ((ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 ");
                            }
                            // Closes the residual group of the same-family branches with the
                            // not-closed condition.
                            sqlWhere.Append("AND DE.Chiusa = 0) ");
                        }

                        // Note rows have no quantity to fulfil. They are admitted through this OR
                        // while not closed and not yet linked. The note enum is written as an
                        // integer literal, so no parameter is added for it.
                        sqlWhere.Append(
                            "OR ((TipoRiga = " +
                            (int)Enum.TipoRigaDocumento.Nota + " AND DE.Chiusa = 0) ");
                        sqlWhere.Append(
                            "AND (TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null))) ");
                    }
                }

                // This AND is applied after the whole residual group, so when ConsideraNote is
                // false it also removes the note rows admitted by the OR clause above.
                if (!Entity.ConsideraNote)
                {
                    parWhere.Add(new DataParameter("@TipoRigaNota", DataType.Int,
                        Enum.TipoRigaDocumento.Nota));
                    sqlWhere.Append("AND TipoRiga <> @TipoRigaNota ");
                }


                // Upper bound on the source header date. With DataDocumento above it, this limits
                // headers to a date range.
                if (!Entity.DataDocumentoPadre.IsNullDate())
                {
                    parWhere.Add(new DataParameter("@DataDocumentoPadre", DataType.Date, Entity.DataDocumentoPadre));
                    sqlWhere.Append("AND T.DataDocumento <= @DataDocumentoPadre ");
                }

                // Zero means no shipping-address filter. These address conditions use the alias C,
                // which the calling query must join.
                if (Entity.IdIndirizzoSpedizioneMerce != 0)
                {
                    parWhere.Add(new DataParameter("@IdIndirizzoSpedMerce", DataType.Int,
                        Entity.IdIndirizzoSpedizioneMerce));
                    sqlWhere.Append("AND C.IdIndirizzoMerce = @IdIndirizzoSpedMerce ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.IndirizzoSpedizioneSpecifico))
                {
                    parWhere.Add(new DataParameter("@IndirizzoSpedMerceSpefico", DataType.String,
                        Entity.IndirizzoSpedizioneSpecifico));
                    sqlWhere.Append("AND C.IndirizzoSped = @IndirizzoSpedMerceSpefico ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Citta))
                {
                    parWhere.Add(new DataParameter("@CittaSpecifico", DataType.String,
                        Entity.Citta));
                    sqlWhere.Append("AND C.CittaSped = @CittaSpecifico ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Cap))
                {
                    parWhere.Add(new DataParameter("@CAPSpecifico", DataType.String,
                        Entity.Cap));
                    sqlWhere.Append("AND C.CapSped = @CAPSpecifico ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Provincia))
                {
                    parWhere.Add(new DataParameter("@ProvinciaSpe", DataType.String,
                        Entity.Provincia));
                    sqlWhere.Append("AND C.ProvSped = @ProvinciaSpe ");
                }

                // Always appended, whatever the entity filters: rows with R.InTrasformazione set
                // are never offered.
                sqlWhere.Append("AND R.InTrasformazione = 0 ");

                // Commessa and Sottocommessa are independent filters on the row; either can be set
                // without the other.
                if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                {
                    parWhere.Add(new DataParameter("@Commessa", DataType.String,
                        Entity.Commessa));
                    sqlWhere.Append("AND R.CodCommessa = @Commessa ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Sottocommessa))
                {
                    parWhere.Add(new DataParameter("@Sottocommessa", DataType.String,
                        Entity.Sottocommessa));
                    sqlWhere.Append("AND R.CodSottoCommessa = @Sottocommessa ");
                }
            }

            // In structure-only mode this holds only the 0 = 1 clause and parWhere has gained
            // nothing.
            return sqlWhere;
        }

        /// <summary>
        /// Runs only when Entity.ControlloIntegrita is set. It asks UtilityCriteriTrasformazione
        /// for the select and group-by field lists of the PA table under the current criterion. It
        /// reads ATTDocPA for the documents marked IsSelected in the temp table, grouped so that
        /// each distinct combination of values gives one row. For each row it compares every
        /// ATTDocPA source field with its ValoreCampo, adds a warning to result on mismatch, and
        /// then overwrites ValoreCampo with the row value.
        /// </summary>
        private void CheckCodaPA(TempTable righeSlave, MessageList result)
        {
            if (Entity.ControlloIntegrita)
            {
                var dt = new DataTable();
                var query = new StringBuilder();
                var dataDB = DataDBFactory.DBCreate();
                // The temp table name is concatenated straight into the SQL text.
                var tableName = righeSlave.TableName;


                string campiSelect = string.Empty;
                string campiGroupBy = string.Empty;
                campiSelect =
                    UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione,
                        TipoCriterio.Select, TipoTabellaCriterio.CodaPA);
                campiGroupBy =
                    UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione,
                        TipoCriterio.GroupBy, TipoTabellaCriterio.CodaPA);

                // An empty select list from the criterion means no fields are checked, and no
                // query is run.
                if (!string.IsNullOrWhiteSpace(campiSelect))
                {
                    query.Clear();
                    query.Append("SELECT ");
                    query.Append(campiSelect);
                    // campiSelect is appended directly before FROM, so the criterion text must end
                    // with a separator.
                    query.Append("FROM ATTDocPA TS ");
                    query.Append("INNER JOIN " + tableName + " As TempTable ON ");
                    query.Append("TS.IdDoc = TempTable.IdDoc ");
                    query.Append("WHERE TempTable.IsSelected <> 0 ");
                    query.Append("GROUP BY ");
                    query.Append(campiGroupBy);

                    dataDB.ExecuteRead(dt, query.ToString());

                    if (dt.Rows.Count >= 1)
                    {
                        // On the first row, copiaVuota follows TestaImportata. When it is false, a
                        // field still at zero, false or a null date is treated as unset and is not
                        // compared. From the second row on it is true, because ValoreCampo then
                        // holds the previous row's value. For example, two selected documents with
                        // values 30 and 60 give two grouped rows: the first sets 30 silently if
                        // the field was unset, and the second warns because 30 differs from 60.
                        var copiaVuota = Entity.TestaImportata;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i > 0)
                                copiaVuota = true;
                            foreach (CampoTrasformazioneSorgente c in Entity.CampiTrasformazioneSorgenteList)
                            {
                                // The table name comparison ignores case. Fields of other tables
                                // are left untouched.
                                if (c.NomeTabella.ToUpper() == ("ATTDocPA").ToUpper())
                                {
                                    switch (c.TipoCampo)
                                    {
                                        // The type name string decides which typed read and
                                        // compare is used. Any type not listed in the switch is
                                        // neither checked nor updated.
                                        case "System.Int16":
                                            if (copiaVuota || Convert.ToInt16(c.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt16(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<Int16>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            // The value is updated whether or not a warning was
                                            // raised, so the next row is compared against this
                                            // one.
                                            c.ValoreCampo = dt.Rows[i].GetField<Int16>(c.NomeCampo);
                                            break;
                                        case "System.Int32":
                                            if (copiaVuota || Convert.ToInt32(c.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt32(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<int>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<int>(c.NomeCampo);
                                            break;
                                        case "System.Decimal":
                                            if (copiaVuota || Convert.ToDecimal(c.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToDecimal(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<decimal>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<decimal>(c.NomeCampo);
                                            break;
                                        case "System.Boolean":
                                            if (copiaVuota || Convert.ToBoolean(c.ValoreCampo))
                                            {
                                                if (Convert.ToBoolean(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<bool>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<bool>(c.NomeCampo);
                                            break;
                                        case "System.String":
                                            // Strings ignore copiaVuota: a blank current value is
                                            // never compared, but it is still overwritten below.
                                            if (!string.IsNullOrWhiteSpace(Convert.ToString(c.ValoreCampo)) &&
                                                Convert.ToString(c.ValoreCampo) !=
                                                dt.Rows[i].GetField<string>(c.NomeCampo))
                                                result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                    -1, MessageType.Warning,
                                                    new string[] { c.DescrizioneCampo }));
                                            c.ValoreCampo = dt.Rows[i].GetField<string>(c.NomeCampo);
                                            break;
                                        case "System.DateTime":
                                            // Null dates are detected with DBHelper.IsNullDate, in
                                            // the same way as zero is used for numbers.
                                            if (copiaVuota || !DBHelper.IsNullDate(Convert.ToDateTime(c.ValoreCampo)))
                                            {
                                                if (Convert.ToDateTime(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<DateTime>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<DateTime>(c.NomeCampo);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same checks as CheckCodaPA, but on the tail table. The table is chosen from the source
        /// family: CicloAttivo reads ATTDocCoda and any other family reads PASDocCoda. Fields from
        /// either tail table name are compared against the grouped rows.
        /// </summary>
        private void CheckCoda(TempTable righeSlave, MessageList result)
        {
            if (Entity.ControlloIntegrita)
            {
                var dt = new DataTable();
                var query = new StringBuilder();
                var dataDB = DataDBFactory.DBCreate();
                var tableName = righeSlave.TableName;


                string campiSelect = string.Empty;
                string campiGroupBy = string.Empty;
                campiSelect =
                    UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione,
                        TipoCriterio.Select, TipoTabellaCriterio.Coda);
                campiGroupBy =
                    UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione,
                        TipoCriterio.GroupBy, TipoTabellaCriterio.Coda);

                if (!string.IsNullOrWhiteSpace(campiSelect))
                {
                    query.Clear();
                    query.Append("SELECT ");
                    query.Append(campiSelect);
                    query.Append("FROM {0} TS ");
                    query.Append("INNER JOIN " + tableName + " As TempTable ON ");
                    query.Append("TS.IdDoc = TempTable.IdDoc ");
                    query.Append("WHERE TempTable.IsSelected <> 0 ");
                    query.Append("GROUP BY ");
                    query.Append(campiGroupBy);
                    // The {0} placeholder is filled only after the whole query text is assembled,
                    // so the table name depends on TipoFamigliaSource alone.
                    query.Replace("{0}",
                        Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo
                            ? "ATTDocCoda"
                            : "PASDocCoda");

                    dataDB.ExecuteRead(dt, query.ToString());

                    if (dt.Rows.Count >= 1)
                    {
                        // The copiaVuota rule is the same as in CheckCodaPA: the first row
                        // respects TestaImportata, and later rows are always compared.
                        var copiaVuota = Entity.TestaImportata;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i > 0)
                                copiaVuota = true;
                            foreach (CampoTrasformazioneSorgente c in Entity.CampiTrasformazioneSorgenteList)
                            {
                                // Both tail table names are accepted, whichever table the query
                                // actually read.
                                if (c.NomeTabella.ToUpper() == ("ATTDocCoda").ToUpper() || c.NomeTabella.ToUpper() == ("PASDocCoda").ToUpper())
                                {
                                    switch (c.TipoCampo)
                                    {
                                        case "System.Int16":
                                            if (copiaVuota || Convert.ToInt16(c.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt16(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<Int16>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<Int16>(c.NomeCampo);
                                            break;
                                        case "System.Int32":
                                            if (copiaVuota || Convert.ToInt32(c.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt32(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<int>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<int>(c.NomeCampo);
                                            break;
                                        case "System.Decimal":
                                            if (copiaVuota || Convert.ToDecimal(c.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToDecimal(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<decimal>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<decimal>(c.NomeCampo);
                                            break;
                                        case "System.Boolean":
                                            if (copiaVuota || Convert.ToBoolean(c.ValoreCampo))
                                            {
                                                if (Convert.ToBoolean(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<bool>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<bool>(c.NomeCampo);
                                            break;
                                        case "System.String":
                                            if (!string.IsNullOrWhiteSpace(Convert.ToString(c.ValoreCampo)) &&
                                                Convert.ToString(c.ValoreCampo) !=
                                                dt.Rows[i].GetField<string>(c.NomeCampo))
                                                result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                    -1, MessageType.Warning,
                                                    new string[] { c.DescrizioneCampo }));
                                            c.ValoreCampo = dt.Rows[i].GetField<string>(c.NomeCampo);
                                            break;
                                        case "System.DateTime":
                                            if (copiaVuota || !DBHelper.IsNullDate(Convert.ToDateTime(c.ValoreCampo)))
                                            {
                                                if (Convert.ToDateTime(c.ValoreCampo) !=
                                                    dt.Rows[i].GetField<DateTime>(c.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Warning,
                                                        new string[] { c.DescrizioneCampo }));
                                            }

                                            c.ValoreCampo = dt.Rows[i].GetField<DateTime>(c.NomeCampo);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts calendar months between the two dates, ignoring the day of the month, and is
        /// symmetric in its arguments. For November of one year and February of the next: 12 * (-1)
        /// + 11 - 2 = -3, and the absolute value gives 3.
        /// </summary>
        private int DifferenzaMesi(DateTime dataInizio, DateTime dataFine)
        {
            return Math.Abs((12 * (dataInizio.Year - dataFine.Year)) + dataInizio.Month - dataFine.Month);
        }

        /// <summary>
        /// Effettua i controlli aggiuntivi per i trasporti 
        /// </summary>
        private bool ControlliTrasporto()
        {
            // Returns true for every source/destination pair except the four listed here, for
            // which it returns false.
            if (!(Entity.Source == TipologiaDocumento.BollaDiLavorazioneMerciUscita &&
                  Entity.Destination == TipologiaDocumento.BollaDiLavorazioneMerciRientro)
                && !(Entity.Source == TipologiaDocumento.BollaDiLavorazioneMerciUscita &&
                     Entity.Destination == TipologiaDocumento.BollaLavoroGiaFatturata)
                && !(Entity.Source == TipologiaDocumento.BollaLavorazioneEOCC &&
                     Entity.Destination == TipologiaDocumento.FatturaDiMerce)
                && !(Entity.Source == TipologiaDocumento.BollaLavorazioneEOCC &&
                     Entity.Destination == TipologiaDocumento.InvioATerzistaConResiPrezzati))
            { return true; }
            return false;
        }

        /// <summary>
        /// Chiama tutte le viste e i metodi che servono alla creazione delle tmp
        /// </summary>
        /// <param name="mSoloRighe">Indica che deve essere creata solo la tmp delle righe</param>
        public ImportatoreResult RefreshData(bool mSoloRighe, List<RigaDocumentoImportatore> righeDocumento,
            TipoFamigliaDocumento famigliaDocumentoSource)
        {
            // Builds the temp table of already imported rows first. Then, depending on mSoloRighe,
            // it builds either just the row temp table or the header-plus-rows pair. Each temp
            // table is made in two passes: a structure pass with mSoloStruttura true, then a data
            // pass with it false. The flag must be reset between passes, or ComponiSQLWhere would
            // emit 0 = 1 again and the executed command would select nothing.
            var result = new ImportatoreResult();
            TempTable temptableRigheDocumento = null;
            // Filled through the out parameter of PreparaTmpRigheImportate and returned in both
            // branches as TempRighePregresso.
            TempTable tmpTablePregresso = null;

            //Creo la tmp delle righe
            PreparaTmpRigheImportate(righeDocumento, UtilityGestionale.TipoFamiglia(Entity.Destination), out tmpTablePregresso,
                out temptableRigheDocumento);

            //oggetto per l'esecuzione di query
            DataDB dataDB = DataDBFactory.DBCreate();

            //Se arrivo a questo punto faccio la sola tmp delle righe
            //perchè il risultato serve in import incrementale
            if (mSoloRighe)
            {
                // First pass: the structure-only filter gives an empty table, whose TempTable is
                // kept in mTempSoloRighe. paramSQLRighe is passed by ref so the query text can be
                // filled in.
                mSoloStruttura = true;
                var paramSQLRighe = new ImportatoreTempTableParameter();
                mTempSoloRighe = GetTmpTableRighe(temptableRigheDocumento, ref paramSQLRighe);


                mSoloStruttura = false;
                // Second pass: the returned table is discarded. Only the SQL and parameters now
                // written into paramSQLRighe are used, and they are executed on the next line.
                GetTmpTableRighe(temptableRigheDocumento, ref paramSQLRighe);
                dataDB.ExecuteCommand(paramSQLRighe.SqlQuery, paramSQLRighe.ParametriWhere);

                result.TempTableSoloRighe = mTempSoloRighe;
                // In this class EliminaRigheSoloNote is an empty virtual method, so nothing is
                // removed unless a derived class overrides it.
                EliminaRigheSoloNote(result.TempTableSoloRighe);
                base.Refresh(result.TempTableSoloRighe);
            }
            else
            {
                //Tmp delle teste con quantità di righe
                //Serve in import slave perchè mi evidenzia i documenti master con righe
                //e per l'impostazione del flag seleziona tutti la cui query utilizza i dati prodotti
                //da questa view per testare l'esitenza di righe
                mSoloStruttura = true;
                // The header query is built in structure-only mode, and the row query is built
                // against a null master table.
                ImportatoreTempTableParameter tempParamTesta = GetTmpTableTeste(temptableRigheDocumento);
                TempTable tempTableRighe = null;
                ImportatoreTempTableParameter tempParamRighe = GetTmpTableRighe(tempTableRighe, temptableRigheDocumento);
                // Pairs the header and row queries on IdDoc into one header-rows temp table. This
                // result is also what the data pass uses as its master below.
                mTempTesteRighe = CreaTestaRigheImportatore(tempParamTesta.SqlQuery, tempParamTesta.ParametriWhere,
                    tempParamRighe.SqlQuery, tempParamRighe.ParametriWhere,
                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                result.TempTableTesteRighe = mTempTesteRighe;

                //Tmp delle righe con l'evasione proveniente
                //Faccio due chiamate perche viene utilizzata la tmp delle teste per la modifica
                //del campo IsSelected
                mSoloStruttura = false;
                tempParamTesta = GetTmpTableTeste(temptableRigheDocumento);
                // The row query is now built against the header temp table just created, with the
                // real filter.
                tempParamRighe = GetTmpTableRighe(mTempTesteRighe.Master, temptableRigheDocumento);

                // Headers run before rows, because the row command was built with the header temp
                // table as its master.
                dataDB.ExecuteCommand(tempParamTesta.SqlQuery, tempParamTesta.ParametriWhere);
                dataDB.ExecuteCommand(tempParamRighe.SqlQuery, tempParamRighe.ParametriWhere);

                // Removes header entries that have no rows, then refreshes the base data layer on
                // the header-rows table.
                EliminaTesteDocumentiSenzaRighe(result.TempTableTesteRighe);
                base.Refresh(result.TempTableTesteRighe);
            }

            // Set in both branches, so callers always receive the previous-import rows table
            // alongside the new ones.
            result.TempRighePregresso = tmpTablePregresso;

            return result;
        }

        /// <summary>
        /// Hook with no body: it does nothing here, and derived classes can override it to drop
        /// note-only rows from the row temp table.
        /// </summary>
        protected virtual void EliminaRigheSoloNote(TempTable testeRighe)
        {
        }
    }
    #endregion
}
