/*
 * Builds, for a document import, the SQL that selects the source document heads, choosing
 * active-cycle (ATT) or passive-cycle (PAS) tables from the entity's settings. Init stores the
 * ImportatoreEntity that every query-building branch reads, so it must run before ComponiSQLTeste.
 * ComponiSQLTeste returns three builders in order: an aggregating CTE followed by the head column
 * list, then the FROM and JOIN clauses, then the WHERE from ComponiSQLWhere. The second builder
 * refers to the CTE declared in the first, so they form one statement only when joined in that
 * order. The mSoloStruttura flag switches the result between filling mTempTesteRighe's master
 * table and creating an empty table with the same columns.
 */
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
        /// Set by Init. ComponiSQLTeste dereferences it throughout, so calling that method before
        /// Init throws a NullReferenceException.
        /// </summary>
        protected ImportatoreEntity Entity;

        public void Init(ImportatoreEntity entity)
        {
            Entity = entity;
        }

        /// <summary>
        /// When true, ComponiSQLTeste filters the CTE with WHERE 0 = 1 and emits SELECT ... INTO
        /// TempTablePlaceHolder instead of an INSERT, so the query yields a table with the head
        /// columns and no rows.
        /// </summary>
        protected bool mSoloStruttura;

        /// <summary>
        /// Its Master.TableName is the INSERT target when mSoloStruttura is false, so it must be
        /// set before ComponiSQLTeste runs in that mode.
        /// </summary>
        protected TempTable1N mTempTesteRighe;
        protected TempTable mTempSoloRighe;

        public abstract ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento);
        /// <summary>
        /// paramSoloRighe is passed by ref, so an implementation can assign a new parameter object
        /// that the caller then sees.
        /// </summary>
        public abstract TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe);
        public abstract ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento);

        /// <summary>
        /// tempTableRigheDocumento is used only to LEFT JOIN rows already listed there, by
        /// IdDocumentoLink and IdRigaLink, and to read their UnitaMisura. parWhere is handed on to
        /// ComponiSQLWhere, which builds the third part.
        /// </summary>
        protected virtual List<StringBuilder> ComponiSQLTeste(TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            var listaQuery = new List<StringBuilder>();

            #region ComponiPOPolato
            var querySelect = new StringBuilder();

            // The CTE aggregates the evasion details of each source row (IdDoc, IdRiga), reaching
            // DE through R, DR and DM on matching keys. The leading semicolon ends any earlier
            // statement, as a WITH clause requires.
            querySelect.Append("; WITH CTE AS ");
            querySelect.Append("( ");
            querySelect.Append("SELECT ");
            querySelect.Append("R.IdDoc, R.IdRiga, ");
            // For TipoRiga 3 the flag is DE.Chiusa as grouped. For other rows, details with Chiusa
            // 1 count their full QtaDettaglio and the rest count Qta, and the row is closed when
            // that total reaches the QtaDettaglio total. Example: details 10 (Chiusa 1, Qta 4) and
            // 5 (Qta 5) give 10 + 5 = 15 >= 15, so the flag is 1.
            querySelect.Append("Chiusa = CASE WHEN R.TIPORIGA = 3 ");
            querySelect.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            querySelect.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            querySelect.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            querySelect.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
            querySelect.Append("SUM(DE.QtaDettaglioBase) as QtaDettaglioBase, ");
            querySelect.Append("SUM(DE.QtaDettaglio) AS QtaDettaglio, ");
            querySelect.Append("SUM(DE.Qta) AS QtaEvasa, ");
            querySelect.Append("SUM(DE.QtaBase) AS QtaEvasaBase, ");
            // Outstanding quantity is QtaDettaglio minus Qta, summed over details: 10/4 and 5/5
            // give 6 + 0 = 6.
            querySelect.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            querySelect.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
            querySelect.Append("SUM(DE.QtaCrossAreaBase) as QtaCrossAreaBase, ");
            querySelect.Append("SUM(DE.QtaCrossArea) AS QtaCrossArea, ");
            // CicloAttivo sources add the QtaProdotta columns, and other families add the
            // QtaTerzista, QtaLavorata and ValoreEvaso columns instead, so the CTE's columns
            // differ by family.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                querySelect.Append("SUM(DE.QtaProdotta) AS QtaProdotta, ");
                querySelect.Append("SUM(DE.QtaProdottaBase) AS QtaProdottaBase, ");
            } else
            {
                querySelect.Append("SUM(DE.QtaTerzista) AS QtaTerzista, ");
                querySelect.Append("SUM(DE.QtaTerzistaBase) AS QtaTerzistaBase, ");
                querySelect.Append("SUM(DE.QtaLavorata) AS QtaLavorata, ");
                querySelect.Append("SUM(DE.QtaLavorata) AS QtaLavorataBase, ");
                querySelect.Append("SUM(DE.ValoreEvaso) AS ValoreEvaso, ");
            }
            // True when the summed TipoDocumentoLink of the row's details is positive.
            querySelect.Append("RigaImportata = CONVERT(BIT, CASE WHEN SUM(DE.TipoDocumentoLink) > 0 THEN 1 ELSE 0 END) ");
            querySelect.Append("FROM {T} AS T ");
            querySelect.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            // {NrDett} limits each row to a single detail number, chosen below.
            querySelect.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = {NrDett} ");
            querySelect.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            querySelect.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // With DDTProvenienteTerzista, each evasion detail must link through IdDocumentoLink
            // to a PASDocRighe row. The WHERE below then keeps only TipoDocumentoLink 17,
            // LinkCodArtPadre 0 and linked rows with TipoRiga 8.
            if (Entity.DDTProvenienteTerzista)
            {
                querySelect.Append("INNER JOIN {RLAV} AS RLAV ON DE.IdDocumentoLink = RLAV.IdDoc ");
            }
            if (mSoloStruttura)
            {
                querySelect.Append("WHERE 0 = 1");
            } else
            {
                // No value is bound here for @TipoDocumento, @DataDocumento or @IdAnagrafica. The
                // date filter is added only when DataDocumento is not a null date. The
                // IdAnagrafica filter is skipped when Source is Acquisto or Controparte is 0.
                querySelect.Append("WHERE T.TipoDocumento = @TipoDocumento ");
                if (!DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    querySelect.Append("AND T.DataDocumento >= @DataDocumento ");
                }
                if (Entity.Source != TipologiaDocumento.Acquisto && Entity.Controparte != 0)
                {
                    querySelect.Append("AND T.IdAnagrafica = @IdAnagrafica ");
                }
                if (Entity.DDTProvenienteTerzista)
                {
                    querySelect.Append("AND DE.TipoDocumentoLink = 17 AND R.LinkCodArtPadre = 0 ");
                    querySelect.Append("AND RLAV.TipoRiga = 8 ");
                }
            }
            // Grouping also by the TipoRiga 3 Chiusa expression splits the Chiusa 1 and Chiusa 0
            // details of such a row into separate CTE rows. The closing parenthesis ends the CTE.
            querySelect.Append("GROUP BY R.IdDoc, R.IdRiga, R.TipoRiga, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END) ");

            // The placeholders are replaced once the CTE text is complete. The column lists
            // appended afterwards use only the aliases T and A, so they need no replacement.
            querySelect.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            querySelect.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            querySelect.Replace("{DR}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            querySelect.Replace("{DM}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocDettaglioMovimentazione":"PASDocDettaglioMovimentazione");
            querySelect.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocDettaglioEvasione":"PASDocDettaglioEvasione");

            // Detail number 2 is used only when Source is ContoLavoro, Destination is DDT and
            // EntrataProdottiTerzista is false; every other case uses 1.
            if (Entity.Source == TipologiaDocumento.ContoLavoro && Entity.Destination == TipologiaDocumento.DDT && !Entity.EntrataProdottiTerzista)
            {
                querySelect.Replace("{NrDett}", "2");
            } else
            {
                querySelect.Replace("{NrDett}", "1");
            }

            // {RLAV} appears only under the same DDTProvenienteTerzista test that added its join,
            // so the two checks must stay in step.
            if (Entity.DDTProvenienteTerzista)
            {
                querySelect.Replace("{RLAV}", "PASDocRighe");
            }

            if (!mSoloStruttura)
            {
                // The INSERT column list must match the SELECT list below column for column. For
                // that reason DataInvioMatPrime and CodReparto are guarded by the same test in
                // both places.
                querySelect.AppendFormat("INSERT INTO {0} ( ", mTempTesteRighe.Master.TableName);
                querySelect.Append("Priorita, ChiusuraAValore, ");
                if (Entity.Source == TipologiaDocumento.ContoLavoro && Entity.Destination == TipologiaDocumento.RigheDDTDaImpegnare)
                {
                    querySelect.Append("DataInvioMatPrime, ");
                }
                querySelect.Append("DataEvasione, CodiceCIG, CodiceCUP, ");
                querySelect.Append("DataDocumento, NumeroDocumento, TipoDocumento, ");
                querySelect.Append("CodDivisa, RagioneSociale, IdDoc, Contatto  ");
                querySelect.Append(", CodCDC, CodSottoCDC, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, ANADettaglio, ");
                querySelect.Append("CodArea, NostroRif, VostroRif, IdAnagrafica, TipoAnagrafica  ");
                if (Entity.Source == TipologiaDocumento.Acquisto)
                {
                    querySelect.Append(", CodReparto ");
                }
                querySelect.Append(") ");
            }
            // CicloAttivo heads take Priorita from T (NULL becomes 0) and a fixed false
            // ChiusuraAValore. Other families take a fixed 0 Priorita and T.ChiusuraAValore.
            // DISTINCT removes the duplicates that the joins to rows and to the CTE create for a
            // head with several rows.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                querySelect.Append("SELECT DISTINCT ISNULL(T.Priorita,0) AS Priorita, CAST(0 AS BIT) AS ChiusuraAValore, ");
            } else
            {
                querySelect.Append("SELECT DISTINCT 0 AS Priorita, T.ChiusuraAValore, ");
            }
            if (Entity.Source == TipologiaDocumento.ContoLavoro && Entity.Destination == TipologiaDocumento.RigheDDTDaImpegnare)
            {
                querySelect.Append("T.DataInvioMatPrime, ");
            }
            // DataEvasione falls back to DataEvasioneRichiesta when NULL, and Contatto is always
            // 0.
            querySelect.Append("ISNULL(T.DataEvasione,T.DataEvasioneRichiesta) as DataEvasione, CodiceCIG, CodiceCUP, ");
            querySelect.Append("T.DataDocumento, T.NumeroDocumento, T.TipoDocumento, ");
            querySelect.Append("T.CodDivisa, A.RagioneSociale, T.IdDoc, Convert(bit,0) as Contatto  ");
            querySelect.Append(", T.CodCDC, T.CodSottoCDC, T.CodCausaleAnaCom, T.CodCommessa, T.CodSottoCommessa, T.ANADettaglio, ");
            querySelect.Append("T.CodArea, T.NostroRif, T.VostroRif, T.IdAnagrafica, T.TipoAnagrafica  ");
            if (Entity.Source == TipologiaDocumento.Acquisto)
            {
                querySelect.Append(", T.CodReparto ");
            }

            listaQuery.Add(querySelect);
            #endregion

            #region ComponiPOVuoto

            var queryFrom = new StringBuilder();
            // In structure-only mode this clause turns the statement into SELECT INTO, creating
            // the placeholder table from the selected columns.
            if (mSoloStruttura)
            {
                queryFrom.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            }
            queryFrom.Append("FROM {T} T ");
            // With Source Acquisto, a head without a matching {A} row is kept with a NULL
            // RagioneSociale; otherwise such a head is dropped. {A} becomes CRMAnagrafiche when
            // Leads is set, else STDAnagrafiche.
            if (Entity.Source == TipologiaDocumento.Acquisto)
            {
                queryFrom.Append("LEFT JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            } else
            {
                queryFrom.Append("INNER JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            }
            queryFrom.Append("INNER JOIN {R} R ON T.IdDoc = R.IdDoc ");
            // The inner join to the CTE keeps only rows whose evasion details pass the CTE
            // filters. Under WHERE 0 = 1 none pass, so no row is returned.
            queryFrom.Append("INNER JOIN CTE DE ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga ");
            queryFrom.Append("INNER JOIN {C} C ON T.IdDoc = C.IdDoc ");
            if (Entity.Source == TipologiaDocumento.OffertaDiVendita || Entity.Source == TipologiaDocumento.Ordine)
            {
                queryFrom.Append("INNER JOIN {O} O ON T.IdDoc = o.IdDoc ");
            }
            // FUNFattoreConversione is applied from R.CodUnMis to the matching temp-table entry's
            // UnitaMisura, or to R.CodUnMis itself when the row has no entry there.
            queryFrom.Append("LEFT JOIN " + tempTableRigheDocumento.TableName+ " AS TmpTableLink ON R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            queryFrom.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            queryFrom.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            // For destination OrdineMaterialiPerTerzisti the joins are inner. Only articles with a
            // MAGArticoliProduzione row and a PRDDistintaTesta whose CodDistinta equals CodArt are
            // kept; otherwise the left joins keep every row.
            if (Entity.Destination != TipologiaDocumento.OrdineMaterialiPerTerzisti)
            {
                queryFrom.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                queryFrom.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            } else
            {
                queryFrom.Append("INNER JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                queryFrom.Append("INNER JOIN MAGArticoliProduzione ON R.CodArt = MAGArticoliProduzione.CodArt ");
                queryFrom.Append("INNER JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            }
            // These inner joins drop heads whose CodProprieta has no match in PASProprieta or
            // ATTProprieta respectively.
            if (Entity.Source == TipologiaDocumento.PropostaDiAcquisto && Entity.Destination == TipologiaDocumento.Vendita)
            {
                queryFrom.Append("INNER JOIN PASProprieta ON T.CodProprieta = PASProprieta.CodProprieta ");
            }
            if (Entity.Source == TipologiaDocumento.Vendita && Entity.Destination == TipologiaDocumento.Vendita)
            {
                queryFrom.Append("INNER JOIN ATTProprieta ON T.CodProprieta = ATTProprieta.CodProprieta ");
            }
            // For Vendita sources going to Fattura, FatturaDDT or FatturaAccompagnatoria, TF is
            // matched on CodTipologiaFat without dropping heads that have no match.
            if (Entity.Source == TipologiaDocumento.Vendita)
            {
                if (Entity.Destination == TipologiaDocumento.Fattura
                    || Entity.Destination == TipologiaDocumento.FatturaDDT
                    || Entity.Destination == TipologiaDocumento.FatturaAccompagnatoria)
                {
                    queryFrom.Append(
                        "LEFT JOIN STDTipologieFatturazione TF on  T.CodTipologiaFat = TF.CodTipologia ");
                }
            }
            queryFrom.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            queryFrom.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            queryFrom.Replace("{C}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocCoda":"PASDocCoda");
            queryFrom.Replace("{O}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo?"ATTDocOfferte":"PASDocOfferte");
            queryFrom.Replace("{A}", Entity.Leads?"CRMAnagrafiche":"STDAnagrafiche");

            listaQuery.Add(queryFrom);
            #endregion

            #region ComponiWhere
            // The third part is the WHERE clause. parWhere is passed by ref, so an object assigned
            // to it there reaches this method's caller.
            listaQuery.Add(ComponiSQLWhere(ref parWhere));
            #endregion

            return listaQuery;
        }
        
        /// <summary>
        /// Takes a head query and a row query, each with its own DataParameters, plus a
        /// PropertyRelation, and returns a TempTable1N.
        /// </summary>
        protected abstract TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta,
            string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation);

        /// <summary>
        /// The constructor is protected, so only derived classes can construct this type; itemName
        /// is forwarded unchanged to DataLayerBase.
        /// </summary>
        protected ImportatoreDataLayerBase(string itemName) : base(itemName)
        {
        }
    }
}
