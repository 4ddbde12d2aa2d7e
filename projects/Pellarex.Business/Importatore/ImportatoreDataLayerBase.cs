using System.Collections.Generic;
using System.Text;
using Pellarex.Enum;
using DBHelper=Pellarex.EstroAF.DBHelper;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Importatore
{
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        /// <summary>
        /// Set by Init. It must be assigned before any query is built, because every branch reads
        /// it.
        /// </summary>
        protected ImportatoreEntity Entity;

        public void Init(ImportatoreEntity entity)
        {
            Entity = entity;
        }

        /// <summary>
        /// When true, queries only produce the empty temp table structure and insert nothing.
        /// </summary>
        protected bool mSoloStruttura;

        protected TempTable1N mTempTesteRighe;
        protected TempTable mTempSoloRighe;

        public abstract ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento);
        public abstract TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe);
        public abstract ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento);

        protected virtual List<StringBuilder> ComponiSQLTeste(TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            var listaQuery = new List<StringBuilder>();

            #region ComponiPOPolato
            var query3 = new StringBuilder();

            // The leading semicolon ends any statement placed before this one, because T-SQL needs
            // that before a WITH. The CTE gives one row per source line with its fulfilment totals
            // summed over all its evasion details.
            query3.Append("; WITH CTE AS ");
            query3.Append("( ");
            query3.Append("SELECT ");
            query3.Append("R.IdDoc, R.IdRiga, ");
            query3.Append("Chiusa = CASE WHEN R.TIPORIGA = 3 ");
            query3.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            query3.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            // A line other than type 3 counts as closed when the closed details' full quantity
            // plus the open details' fulfilled quantity reaches the total. Example: details of 10
            // and 10, the first closed after 4 and the second with 6 fulfilled, give 10 + 6 = 16 <
            // 20, so the line stays open.
            query3.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            query3.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
            query3.Append("SUM(DE.QtaDettaglioBase) as QtaDettaglioBase, ");
            query3.Append("SUM(DE.QtaDettaglio) AS QtaDettaglio, ");
            query3.Append("SUM(DE.Qta) AS QtaEvasa, ");
            query3.Append("SUM(DE.QtaBase) AS QtaEvasaBase, ");
            query3.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            query3.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
            query3.Append("SUM(DE.QtaCrossAreaBase) as QtaCrossAreaBase, ");
            query3.Append("SUM(DE.QtaCrossArea) AS QtaCrossArea, ");
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                query3.Append("SUM(DE.QtaProdotta) AS QtaProdotta, ");
                query3.Append("SUM(DE.QtaProdottaBase) AS QtaProdottaBase, ");
            } else
            {
                query3.Append("SUM(DE.QtaTerzista) AS QtaTerzista, ");
                query3.Append("SUM(DE.QtaTerzistaBase) AS QtaTerzistaBase, ");
                query3.Append("SUM(DE.QtaLavorata) AS QtaLavorata, ");
                query3.Append("SUM(DE.QtaLavorata) AS QtaLavorataBase, ");
                query3.Append("SUM(DE.ValoreEvaso) AS ValoreEvaso, ");
            }
            // The line is flagged as imported as soon as any of its evasion details carries a link
            // type above zero.
            query3.Append("RigaImportata = CONVERT(BIT, CASE WHEN SUM(DE.TipoDocumentoLink) > 0 THEN 1 ELSE 0 END) ");
            query3.Append("FROM {T} AS T ");
            query3.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            query3.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = {NrDett} ");
            query3.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            query3.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            if (Entity.DDTProvenienteTerzista)
            {
                query3.Append("INNER JOIN {RLAV} AS RLAV ON DE.IdDocumentoLink = RLAV.IdDoc ");
            }
            // WHERE 0 = 1 returns no rows but keeps the column shape, so the temp table's
            // structure can be built without reading any data.
            if (mSoloStruttura)
            {
                query3.Append("WHERE 0 = 1");
            } else
            {
                query3.Append("WHERE T.TipoDocumento = @TipoDocumento ");
                if (!DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    query3.Append("AND T.DataDocumento >= @DataDocumento ");
                }
                // A counterpart of 0 means no counterpart filter. Purchase sources never filter on
                // it here.
                if (Entity.Source != TipologiaDocumento.Acquisto && Entity.Controparte != 0)
                {
                    query3.Append("AND T.IdAnagrafica = @IdAnagrafica ");
                }
                if (Entity.DDTProvenienteTerzista)
                {
                    query3.Append("AND DE.TipoDocumentoLink = 17 AND R.LinkCodArtPadre = 0 ");
                    query3.Append("AND RLAV.TipoRiga = 8 ");
                }
            }
            // Type 3 lines are also grouped by their closed flag, so each of them can give two CTE
            // rows, one open and one closed.
            query3.Append("GROUP BY R.IdDoc, R.IdRiga, R.TipoRiga, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END) ");

            query3.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            query3.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            query3.Replace("{DR}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            query3.Replace("{DM}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocDettaglioMovimentazione":"PASDocDettaglioMovimentazione");
            query3.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocDettaglioEvasione":"PASDocDettaglioEvasione");

            // Conto lavoro sent to a DDT without products coming back from the subcontractor reads
            // detail number 2. Every other case reads detail 1.
            if (Entity.Source == TipologiaDocumento.ContoLavoro && Entity.Destination == TipologiaDocumento.DDT && !Entity.EntrataProdottiTerzista)
            {
                query3.Replace("{NrDett}", "2");
            } else
            {
                query3.Replace("{NrDett}", "1");
            }

            if (Entity.DDTProvenienteTerzista)
            {
                query3.Replace("{RLAV}", "PASDocRighe");
            }

            // The column list must follow the same order and the same conditions as the SELECT
            // list below. DataInvioMatPrime and CodReparto are added under matching conditions in
            // both lists.
            if (!mSoloStruttura)
            {
                query3.AppendFormat("INSERT INTO {0} ( ", mTempTesteRighe.Master.TableName);
                query3.Append("Priorita, ChiusuraAValore, ");
                if (Entity.Source == TipologiaDocumento.ContoLavoro && Entity.Destination == TipologiaDocumento.RigheDDTDaImpegnare)
                {
                    query3.Append("DataInvioMatPrime, ");
                }
                query3.Append("DataEvasione, CodiceCIG, CodiceCUP, ");
                query3.Append("DataDocumento, NumeroDocumento, TipoDocumento, ");
                query3.Append("CodDivisa, RagioneSociale, IdDoc, Contatto  ");
                query3.Append(", CodCDC, CodSottoCDC, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, ANADettaglio, ");
                query3.Append("CodArea, NostroRif, VostroRif, IdAnagrafica, TipoAnagrafica  ");
                if (Entity.Source == TipologiaDocumento.Acquisto)
                {
                    query3.Append(", CodReparto ");
                }
                query3.Append(") ");
            }
            // DISTINCT folds the one-row-per-line join down to one row per document header.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                query3.Append("SELECT DISTINCT ISNULL(T.Priorita,0) AS Priorita, CAST(0 AS BIT) AS ChiusuraAValore, ");
            } else
            {
                query3.Append("SELECT DISTINCT 0 AS Priorita, T.ChiusuraAValore, ");
            }
            if (Entity.Source == TipologiaDocumento.ContoLavoro && Entity.Destination == TipologiaDocumento.RigheDDTDaImpegnare)
            {
                query3.Append("T.DataInvioMatPrime, ");
            }
            query3.Append("ISNULL(T.DataEvasione,T.DataEvasioneRichiesta) as DataEvasione, CodiceCIG, CodiceCUP, ");
            query3.Append("T.DataDocumento, T.NumeroDocumento, T.TipoDocumento, ");
            query3.Append("T.CodDivisa, A.RagioneSociale, T.IdDoc, Convert(bit,0) as Contatto  ");
            query3.Append(", T.CodCDC, T.CodSottoCDC, T.CodCausaleAnaCom, T.CodCommessa, T.CodSottoCommessa, T.ANADettaglio, ");
            query3.Append("T.CodArea, T.NostroRif, T.VostroRif, T.IdAnagrafica, T.TipoAnagrafica  ");
            if (Entity.Source == TipologiaDocumento.Acquisto)
            {
                query3.Append(", T.CodReparto ");
            }

            // The list is joined in order: SELECT, then FROM/JOIN, then WHERE. Each part depends
            // on the one before it.
            listaQuery.Add(query3);
            #endregion

            #region ComponiPOVuoto

            var query4 = new StringBuilder();
            // In structure-only mode the empty result is selected INTO the placeholder table
            // instead of being inserted into the master temp table.
            if (mSoloStruttura)
            {
                query4.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            }
            query4.Append("FROM {T} T ");
            // Purchase documents are kept even without a matching registry record, while other
            // sources drop documents that have no counterpart. Entity.Leads picks the CRM
            // registry.
            if (Entity.Source == TipologiaDocumento.Acquisto)
            {
                query4.Append("LEFT JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            } else
            {
                query4.Append("INNER JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            }
            query4.Append("INNER JOIN {R} R ON T.IdDoc = R.IdDoc ");
            // The CTE is aliased DE here, so lines with no evasion details drop out of the result.
            query4.Append("INNER JOIN CTE DE ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga ");
            query4.Append("INNER JOIN {C} C ON T.IdDoc = C.IdDoc ");
            if (Entity.Source == TipologiaDocumento.OffertaDiVendita || Entity.Source == TipologiaDocumento.Ordine)
            {
                query4.Append("INNER JOIN {O} O ON T.IdDoc = o.IdDoc ");
            }
            // Links each source line to a line of the document being filled, when there is one, so
            // its unit of measure can be used.
            query4.Append("LEFT JOIN " + tempTableRigheDocumento.TableName+ " AS TmpTableLink ON R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            query4.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            // The conversion factor turns the source unit into the destination line's unit. With
            // no linked line it falls back to the source unit.
            query4.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            // For materials orders to subcontractors, only articles that have production data and
            // a bill of materials are kept.
            if (Entity.Destination != TipologiaDocumento.OrdineMaterialiPerTerzisti)
            {
                query4.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                query4.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            } else
            {
                query4.Append("INNER JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                query4.Append("INNER JOIN MAGArticoliProduzione ON R.CodArt = MAGArticoliProduzione.CodArt ");
                query4.Append("INNER JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            }
            if (Entity.Source == TipologiaDocumento.PropostaDiAcquisto && Entity.Destination == TipologiaDocumento.Vendita)
            {
                query4.Append("INNER JOIN PASProprieta ON T.CodProprieta = PASProprieta.CodProprieta ");
            }
            if (Entity.Source == TipologiaDocumento.Vendita && Entity.Destination == TipologiaDocumento.Vendita)
            {
                query4.Append("INNER JOIN ATTProprieta ON T.CodProprieta = ATTProprieta.CodProprieta ");
            }
            if (Entity.Source == TipologiaDocumento.Vendita)
            {
                if (Entity.Destination == TipologiaDocumento.Fattura
                    || Entity.Destination == TipologiaDocumento.FatturaDDT
                    || Entity.Destination == TipologiaDocumento.FatturaAccompagnatoria)
                {
                    query4.Append(
                        "LEFT JOIN STDTipologieFatturazione TF on  T.CodTipologiaFat = TF.CodTipologia ");
                }
            }
            query4.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            query4.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            query4.Replace("{C}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocCoda":"PASDocCoda");
            query4.Replace("{O}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocOfferte":"PASDocOfferte");
            query4.Replace("{A}", Entity.Leads?"CRMAnagrafiche":"STDAnagrafiche");

            listaQuery.Add(query4);
            #endregion

            #region ComponiWhere
            // The WHERE part also fills parWhere, which the caller passes along with the joined
            // query.
            listaQuery.Add(ComponiSQLWhere(ref parWhere));
            #endregion

            return listaQuery;
        }
        
        protected abstract TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta,
            string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation);

        protected ImportatoreDataLayerBase(string itemName) : base(itemName)
        {
        }
    }
}
