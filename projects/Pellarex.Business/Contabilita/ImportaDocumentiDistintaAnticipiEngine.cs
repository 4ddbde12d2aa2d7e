/*
 * Builds the list of open customer payment rates that can be put into an advance (anticipi)
 * distinta, and hands the rows the user picked back to the caller. Read copies the incoming
 * parameters into the modal entity. The "Refresh" action builds one large SQL statement from the
 * entity filters and the bank settings. It fills the temp table Entity.Righe from that statement
 * and, for some payment conditions, recomputes due dates row by row. OnSelectAll reports the
 * running total of selected balances, and "Ok" returns the selected rows. Entity must be populated
 * by Read before Action runs, and "Ok" only returns data after a "Refresh" has created Righe.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Modal engine whose state (filters, bank settings, temp table handle) lives in the shared
    /// entity, so every action works on what earlier calls left there.
    /// </summary>
    public class ImportaDocumentiDistintaAnticipiEngine : ModalEngineBase
    {
        /// <summary>
        /// The item name is only forwarded to the base; being protected, the constructor is
        /// reachable only from derived types.
        /// </summary>
        protected ImportaDocumentiDistintaAnticipiEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Typed view of mEntity via an as-cast: it yields null if mEntity holds another type, and
        /// the members below dereference it without checking.
        /// </summary>
        protected ImportaDocumentiDistintaAnticipiEntity Entity
        {
            get
            {
                return mEntity as ImportaDocumentiDistintaAnticipiEntity;
            }
        }


        /// <summary>
        /// base.Read creates the entity, and it is stored in mEntity first so that the Entity
        /// property already points at it when the parameters are copied.
        /// </summary>
        protected override EstroAF.AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            ImportaDocumentiDaAnticipareParamEntity importaDocumentiPE = param as ImportaDocumentiDaAnticipareParamEntity;

            // With a null parameter nothing is copied and the entity keeps whatever base.Read
            // produced.
            if (param != null)
                FillEntityFromParamEntity(importaDocumentiPE);

            return Entity;
        }

        /// <summary>
        /// The base call applies the selection flag to the paged rows; the total is then read back
        /// from the same table. Deselecting reports zero without querying, e.g. selected balances
        /// 100 and 250.50 give TotaleSelezione 350.50.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            base.OnSelectAll(selected, pagedData1N);

            decimal totaleSelezione = 0;
            ResultEntity result = new ResultEntity();

            var db = DataDBFactory.DBCreate();

            if (selected)
                totaleSelezione = db.ExecuteScalar<decimal>(string.Format("SELECT SUM(Saldo) from {0} WHERE IsSelected = {1}", pagedData1N.TableName, 1));

            result.Data.Add("TotaleSelezione", totaleSelezione);

            return result;
        }

        /// <summary>
        /// The base action runs first and its result, or a fresh one, is extended; action names
        /// other than "Refresh" and "Ok" return the base result untouched.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = base.Action(actionName) ?? new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    // Becomes true only when a valid payment condition has end-of-month on its
                    // first row or uses the commercial year.
                    bool ricalcScadenzeFineMese = false;

                    DataDB db = DataDBFactory.DBCreate();
                    // Bank settings are loaded from the BancaDitta id only when Read did not
                    // already supply them, and every parameter below reads from them.
                    if (Entity.BancheDittaEDI == null)
                        Entity.BancheDittaEDI = AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta);

                    // The previous temp table is dropped before a new one is created, so repeated
                    // refreshes do not pile up tables.
                    if (Entity.Righe != null)
                        DropTempTable(Entity.Righe);

                    // The query also uses @daData, @aData, @idAnagrafica, @idBancaDitta, @partita
                    // and @Divisa, which are not added here, so this collection has to provide
                    // them.
                    DataParameters parametri = Entity.GetDataParameters(actionName);

                    // @NrGiorni shifts DataEstinzione, @ImportoMinimo is used in the final HAVING,
                    // and @PercAnticipo turns each balance into ImportoAnticipato.
                    parametri.Add(new DataParameter("@NrGiorni", DataType.Int, Entity.BancheDittaEDI.GiorniScadenza));
                    parametri.Add(new DataParameter("@ImportoMinimo", DataType.Decimal, Entity.BancheDittaEDI.ImportoMinimo));
                    parametri.Add(new DataParameter("@PercAnticipo", DataType.Decimal, Entity.BancheDittaEDI.PercentualeAnticipo));
                    parametri.Add(new DataParameter("@RicalcolaScadenza", DataType.Boolean, Entity.BancheDittaEDI.RicalcolaScadenzaFatture));
                    parametri.Add(new DataParameter("@DataDistinta", DataType.Date, Entity.DataDistinta));

                    // Due dates are recomputed only when the bank asks for it and names a payment
                    // code to recompute with; otherwise the rows keep their original dates.
                    if (Entity.BancheDittaEDI.RicalcolaScadenzaFatture && !string.IsNullOrWhiteSpace(Entity.BancheDittaEDI.CodPagamentoAnticipi))
                    {
                        CondizionePagamento condizioneP = AlbeTorCommon.GetCondizionePagamento(AlbeTor, Entity.BancheDittaEDI.CodPagamentoAnticipi);

                        // Only the first row of the payment condition is consulted. A non-zero
                        // @GiorniRata makes the SQL set DataScadenza to the earliest document date
                        // plus that many days, e.g. 10 March plus 60 gives 9 May.
                        if (condizioneP.IsValid)
                        {
                            ricalcScadenzeFineMese = condizioneP.Righe[0].FineMese || condizioneP.AnnoCommerciale;
                            parametri.Add(new DataParameter("@GiorniRata", DataType.Int, condizioneP.Righe[0].GiorniRata));
                        }
                        else
                            parametri.Add(new DataParameter("@GiorniRata", DataType.Int, 0));

                        //Creazione della tabella temporanea delle righe del documento da Anticipare
                        Entity.Righe = CreateTempTable<RigaDocumentiDaAnticipare>("Righe", GetSqlRefreshGriglia(), parametri);

                        //Setto la nuova data scadenza per ogni documento se mezzo scadenzario
                        if (ricalcScadenzeFineMese)
                        {
                            // Runs after the temp table exists because it reads and rewrites those
                            // rows in place.
                            RicalcolaScadenzeAnnoCommercialeFineMese(db, condizioneP);
                            // Reloads the grid so the dates written by the recalculation are what
                            // the caller sees.
                            Refresh(Entity.Righe);
                        }
                    }
                    else
                    {
                        // Zero makes the SQL keep the earliest original due date of each document.
                        parametri.Add(new DataParameter("@GiorniRata", DataType.Int, 0));

                        //Creazione della tabella temporanea delle righe del documento da Anticipare
                        Entity.Righe = CreateTempTable<RigaDocumentiDaAnticipare>("Righe", GetSqlRefreshGriglia(), parametri);
                    }


                    // The table is returned even when empty; the count below only adds an
                    // informational message.
                    result.Data.Add(Entity.Righe);

                    //Controlllo nel caso non ci sono documenti che rispettano i filtri di selezione
                    var cnt = db.ExecuteScalar("Select count(*) from " + Entity.Righe.TableName);
                    // The DBNull check guards the conversion before the count is compared with
                    // zero.
                    if (cnt == DBNull.Value || Convert.ToInt32(cnt) == 0)
                        result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Info));

                    break;
                // Hands back only the rows flagged as selected, ordered by DataEstinzione.
                case "Ok":

                    result.Data.Add("RigheDocumenti", GetRigheDocumentiDaAnticipare());

                    break;
            }
            return result;
        }

        /// <summary>
        /// Loads every temp row into memory, adjusts dates per row and writes the list back through
        /// the same SELECT. The order matters: commercial-year date first, then the day-31
        /// adjustment on that result, then the extinction date from the final due date.
        /// </summary>
        private void RicalcolaScadenzeAnnoCommercialeFineMese(DataDB db, CondizionePagamento condPagamento)
        {
            Scadenziario.ScadenzeDataLayer dl = CreateDataLayer<Scadenziario.ScadenzeDataLayer>("ScadenzeDataLayer");

            // No filter on selection: every row in the grid is recalculated.
            List<RigaDocumentiDaAnticipare> listaDoc = db.ExecuteRead<List<RigaDocumentiDaAnticipare>>("SELECT * FROM " + Entity.Righe.TableName);

            foreach (RigaDocumentiDaAnticipare item in listaDoc)
            {
                if (condPagamento.AnnoCommerciale)
                {
                    // A row with no explicit start date for the due-date calculation falls back to
                    // its document date.
                    DateTime dataInizioCalcoloScadenze = DBHelper.IsNullDate(item.DataInizioCalcoloScadenze) ? item.DataDocumento : item.DataInizioCalcoloScadenze;

                    item.DataScadenza = dl.CalcolaDataScadenzaAnnoCommerciale(dataInizioCalcoloScadenze, condPagamento, 0);
                }

                // When the condition is commercial-year only, the computed date is kept without
                // the day-31 adjustment.
                if (condPagamento.Righe[0].FineMese)
                    item.DataScadenza = dl.DataAlGiorno(item.DataScadenza, 31);

                //Ricalcolo del giorno effettivo di Ri.ba se anticipato previsto a data scadenza
                if (Entity.BancheDittaEDI.TipoEstinzione == TipoEstinzioneAnticipi.DataScadenza)
                {
                    // This overwrites the DataEstinzione produced by the SQL, e.g. due 31 May with
                    // GiorniScadenza 5 gives 5 June; other extinction types keep the SQL value.
                    item.DataEstinzione = item.DataScadenza.AddDays(Entity.BancheDittaEDI.GiorniScadenza);
                }
            }

            // The update is driven by the same table query, so the edited objects map back onto
            // the temp rows.
            db.ExecuteUpdate(listaDoc, "SELECT * FROM " + Entity.Righe.TableName);
        }

        /// <summary>
        /// Plain copy of the caller's filters into the entity; the fields tested below overwrite
        /// entity values only when the caller supplied one.
        /// </summary>
        private void FillEntityFromParamEntity(ImportaDocumentiDaAnticipareParamEntity importaDocumentiPE)
        {
            Entity.DataDistinta = importaDocumentiPE.DataDistinta;
            Entity.DataPresentazione = importaDocumentiPE.DataPresentazione;
            Entity.TipoPresentazione = importaDocumentiPE.TipoPresentazione;
            Entity.DallaDataScadenza = importaDocumentiPE.DallaDataScadenza;
            Entity.AllaDataScadenza = importaDocumentiPE.AllaDataScadenza;
            Entity.IdDistinta = importaDocumentiPE.IdDistinta;
            Entity.TotaleDistinta = importaDocumentiPE.TotaleDistinta;
            Entity.TotaleSelezioneDistinta = importaDocumentiPE.TotaleSelezioneDistinta;
            // The presentation bank id becomes BancaDitta, which Refresh uses to load the bank
            // settings when they are absent.
            Entity.BancaDitta = importaDocumentiPE.IdBancaPresentazione;

            // Empty strings leave the entity defaults for currency and excluded documents in
            // place.
            if (!string.IsNullOrEmpty(importaDocumentiPE.Divisa))
                Entity.Divisa = importaDocumentiPE.Divisa;
            if (!string.IsNullOrEmpty(importaDocumentiPE.DocumentiEsistenti))
                Entity.DocumentiEsistenti = importaDocumentiPE.DocumentiEsistenti;

            // When no bank settings are passed they are loaded lazily on the first Refresh.
            if (importaDocumentiPE.BancaDittaEDI != null)
                Entity.SetBancheDitta(importaDocumentiPE.BancaDittaEDI);
        }

        /// <summary>
        /// Costruisce la stringa sql di refresh della griglia, completa dei parametri di selezione impostati in edit
        /// </summary>
        /// <returns></returns>
        private string GetSqlRefreshGriglia()
        {
            StringBuilder sConnection = new StringBuilder();

            sConnection.Clear();


            #region "CTE SCADENZE"
            // The CTE has two branches joined by UNION. The first takes opening rates not linked
            // to an original rate, and the second takes reopened rates reported under the rate
            // they reopen.
            sConnection.Append(";WITH CTE_Scadenze(Effetto, DataScadenza, IdAnagrafica, IdScadenza, NrRata, IdPrimaNota, Dare, Avere, Saldo, TipoDocumento) AS  ");

            // Effetto is the rate's own value plus one when its payment type has Effetto = 1; the
            // outer query keeps only documents whose total stays zero.
            sConnection.Append("(SELECT Effetto = Effetto + CASE TP.Effetto WHEN 1 THEN 1 ELSE 0 END, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.Nrrata, ");

            sConnection.Append("COGScadenzeAperture.IdDoc as IdPrimaNota, ");
            // Amounts are the opening rate plus the sum of its closures, and Saldo is Dare minus
            // Avere. For example, opening Dare 1000 with closures Avere 400 gives Saldo 600.
            sConnection.Append("Dare =  ISNULL(COGScadenzeAperture.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0), ");
            sConnection.Append("Avere = ISNULL(COGScadenzeAperture.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0), ");
            sConnection.Append("Saldo = ");
            sConnection.Append("ISNULL(COGScadenzeAperture.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0) - ");
            sConnection.Append("(ISNULL(COGScadenzeAperture.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0)), ");
            sConnection.Append("COGScadenzeAperture.TipoDocumento ");
            sConnection.Append("FROM COGScadenze AS COGScadenzeAperture ");
            // Closures are rates with TipoRata 1 pointing back through LinkApertura/RataApertura;
            // document type 22 joins this set only when provisional entries are considered.
            sConnection.Append("LEFT OUTER JOIN COGScadenze AS COGScadenzeChiusure ON (COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeChiusure.TipoAnagrafica = 1 ");
            sConnection.Append("AND COGScadenzeAperture.IdScadenza = COGScadenzeChiusure.LinkApertura AND COGScadenzeAperture.NrRata  = COGScadenzeChiusure.RataApertura ");
            sConnection.Append("AND (COGScadenzeChiusure.TipoDocumento = 21 ");
            if (Entity.ConsideraProvvisorie)
            {
                sConnection.Append("OR COGScadenzeChiusure.TipoDocumento = 22 ");
            }

            sConnection.Append("OR COGScadenzeChiusure.TipoDocumento = 23 OR COGScadenzeChiusure.TipoDocumento = 24)) ");
            // Left joins keep rates that have no bank or payment type; TP.Effetto is then null and
            // the CASE adds zero.
            sConnection.Append("LEFT OUTER JOIN STDBancheDitta ON (COGScadenzeAperture.IdBancaDitta = STDBancheDitta.IdBanca) ");
            sConnection.Append("LEFT OUTER JOIN STDTipologiePagamento TP ON TP.IdTipologiaPagamento = COGScadenzeAperture.IdTipologiaPagamento ");

            // Restricts to rates not already in a distinta, TipoAnagrafica 1, opening rows with
            // LinkScadenzaOriginale = 0; linked rates are covered by the second branch.
            sConnection.Append("WHERE COGScadenzeAperture.IdDistinta = 0 AND COGScadenzeAperture.TipoAnagrafica = 1 ");
            if (Entity.ConsideraProvvisorie)
            {
                sConnection.Append("AND COGScadenzeAperture.TipoRata = 0 AND (COGScadenzeAperture.TipoDocumento = 21 OR COGScadenzeAperture.TipoDocumento = 22) ");
                sConnection.Append("AND COGScadenzeAperture.LinkScadenzaOriginale = 0 ");
            }
            else
            {
                sConnection.Append("AND COGScadenzeAperture.TipoRata = 0 AND COGScadenzeAperture.TipoDocumento = 21  AND COGScadenzeAperture.LinkScadenzaOriginale = 0 ");
            }

            #region "Parametri di filtro"
            //Filtro per Data scadenze
            sConnection.Append("AND ((ISNULL(@daData,0) = 0 ) OR ((ISNULL(@daData,0) != 0 ) AND COGScadenzeAperture.DataScadenza >= @daData)) ");
            // A null or zero bound disables that side of the range, so either limit can be left
            // open.
            sConnection.Append("AND ((ISNULL(@aData,0) = 0 ) OR ((ISNULL(@aData,0) != 0 ) AND  COGScadenzeAperture.DataScadenza <= @aData)) ");

            //Filtro per Cliente
            sConnection.Append("AND (@idAnagrafica = 0 OR (@idAnagrafica <> 0 AND COGScadenzeAperture.IdAnagrafica = @idAnagrafica)) ");

            //Filtro per Banca
            sConnection.Append("AND (@idBancaDitta = 0 OR (@idBancaDitta <> 0 AND COGScadenzeAperture.IdBancaDitta = @idBancaDitta ");
            // With a bank filter the rate must also match an existing STDBancheDitta row, since
            // the left join leaves IdBanca null otherwise.
            sConnection.Append("AND STDBancheDitta.IdBanca = @idBancaDitta)) ");

            //Filtro per Partita
            sConnection.Append("AND (LEN(IsNull(@partita,'')) = 0  OR (LEN(IsNull(@partita,'')) <> 0 AND COGScadenzeAperture.Partita Like @partita)) ");

            //Filtro per Divisa
            sConnection.Append("AND COGScadenzeAperture.CodDivisa = @Divisa ");

            #endregion

            // The opening amounts are grouped on, so SUM only aggregates the closures of each
            // single rate.
            sConnection.Append("GROUP BY COGScadenzeAperture.DataScadenza, COGScadenzeAperture.Partita, COGScadenzeAperture.NrRata, COGScadenzeAperture.IdDoc, ");
            sConnection.Append("COGScadenzeAperture.ImportoDareVB,COGScadenzeAperture.ImportoAvereVB, COGScadenzeAperture.IdScadenza, ");
            sConnection.Append("COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.TipoDocumento, TP.Effetto ");
            // Keeps rates whose balance is non-zero in either direction; a rate with Dare 500 and
            // Avere 500 is dropped.
            sConnection.Append("HAVING ((((ISNULL(COGScadenzeAperture.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0)) - ");
            sConnection.Append("(ISNULL(COGScadenzeAperture.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0))) > 0)  ");

            sConnection.Append("OR ((ISNULL(COGScadenzeAperture.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0)) - ");
            sConnection.Append("(ISNULL(COGScadenzeAperture.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0)) > 0))  ");

            // UNION, not UNION ALL, so identical rows produced by both branches appear once.
            sConnection.Append("UNION ");
            // Identifiers and due date come from the original rate (LinkAp) while amounts come
            // from the reopening (LinkRiap), so a reopened rate is listed under its original
            // document.
            sConnection.Append("SELECT Effetto = Effetto + CASE TP.Effetto WHEN 1 THEN 1 ELSE 0 END, LinkAp.DataScadenza, LinkAp.IdAnagrafica, LinkAp.Idscadenza, linkap.Nrrata, LinkAp.Iddoc as IdPrimaNota,  ");
            sConnection.Append("Dare = ISNULL(LinkRiap.ImportoDareVB, 0) - ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0), ");
            sConnection.Append("Avere = ISNULL(LinkRiap.ImportoAvereVB, 0) - ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0), ");
            sConnection.Append("Saldo =((ISNULL(LinkRiap.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0)) - ");
            sConnection.Append("(ISNULL(LinkRiap.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0))), ");
            sConnection.Append("LinkAp.TipoDocumento ");
            sConnection.Append("FROM COGScadenze AS LinkRiap  ");
            sConnection.Append("INNER JOIN COGScadenze AS LinkAp ON LinkRiap.LinkScadenzaOriginale = LinkAp.IdScadenza AND LinkRiap.LinkRataOriginale = LinkAp.NrRata  ");
            sConnection.Append("LEFT OUTER JOIN COGScadenze AS COGScadenzeChiusure ON (COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeChiusure.TipoAnagrafica = 1 ");
            sConnection.Append("AND LinkRiap.IdScadenza = COGScadenzeChiusure.LinkApertura AND LinkRiap.NrRata  = COGScadenzeChiusure.RataApertura ");
            sConnection.Append("AND (COGScadenzeChiusure.TipoDocumento = 21 OR COGScadenzeChiusure.TipoDocumento = 23 OR COGScadenzeChiusure.TipoDocumento = 24))  ");
            sConnection.Append("LEFT OUTER JOIN STDBancheDitta ON (LinkRiap.IdBancaDitta = STDBancheDitta.IdBanca) ");
            sConnection.Append("LEFT OUTER JOIN STDTipologiePagamento TP ON TP.IdTipologiaPagamento = LinkRiap.IdTipologiaPagamento ");

            // Pareggiata = 0 drops reopenings that are already matched.
            sConnection.Append("WHERE LinkRiap.IDDistinta = 0 AND LinkRiap.TipoAnagrafica = 1 AND LinkRiap.Pareggiata = 0 ");
            if (Entity.ConsideraProvvisorie)
            {
                sConnection.Append("AND LinkRiap.TipoRata = 0 AND (LinkRiap.TipoDocumento = 21 OR LinkRiap.TipoDocumento = 22) ");
            }
            else
            {
                sConnection.Append("AND LinkRiap.TipoRata = 0 AND LinkRiap.TipoDocumento = 21  ");
            }

            #region "Parametri di filtro"
            //Filtro per Data scadenze
            sConnection.Append(" AND ((ISNULL(@daData,0) = 0 ) OR ((ISNULL(@daData,0) != 0 ) AND LinkRiap.DataScadenza >= @daData)) ");
            sConnection.Append("AND ((ISNULL(@aData,0) = 0 ) OR ((ISNULL(@aData,0) != 0 ) AND  LinkRiap.DataScadenza <= @aData)) ");

            //Filtro per Cliente
            sConnection.Append("AND (@idAnagrafica = 0 OR (@idAnagrafica <> 0 AND LinkRiap.IdAnagrafica = @idAnagrafica)) ");

            //Filtro per Banca
            sConnection.Append("AND (@idBancaDitta = 0 OR (@idBancaDitta <> 0 AND LinkRiap.IdBancaDitta = @idBancaDitta AND STDBancheDitta.IdBanca = @idBancaDitta)) ");

            //Filtro per Partita
            sConnection.Append("AND (LEN(IsNull(@partita,'')) = 0  OR (LEN(IsNull(@partita,'')) <> 0 AND LinkRiap.Partita Like @partita)) ");

            //Filtro per Divisa
            sConnection.Append("AND LinkRiap.CodDivisa = @Divisa ");
            #endregion

            // The reopening amounts are grouped on so that SUM aggregates only its closures.
            sConnection.Append("GROUP BY LinkAp.DataScadenza, LinkAp.Partita, LinkAp.NrRata, LinkAp.IdDoc, LinkRiap.ImportoDareVB, ");
            sConnection.Append("LinkRiap.ImportoAvereVB, LinkAp.IdScadenza, LinkAp.IdAnagrafica, LinkAp.TipoDocumento, TP.Effetto ");
            // Unlike the first branch, only a strictly positive balance survives here.
            sConnection.Append("HAVING ((ISNULL(LinkRiap.ImportoDareVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoDareVB), 0)) - ");
            sConnection.Append("(ISNULL(LinkRiap.ImportoAvereVB, 0) + ISNULL(SUM(COGScadenzeChiusure.ImportoAvereVB), 0))) > 0 ");

            // This condition is appended to the reopening branch only: it keeps reopenings with no
            // closure amounts at all.
            if (Entity.SoloDocumentiTotalmenteAperti)
                //May 2017: Tolto condizione per cui l'importo abbia lo stesso segno della riapertura
                sConnection.Append("AND IsNull(Sum(CogScadenzeChiusure.ImportoDareVB), 0) + IsNull(Sum(CogScadenzeChiusure.ImportoAvereVB), 0) = 0  ");

            // Closes the CTE body; the outer SELECT follows directly.
            sConnection.Append(") ");

            #endregion

            // Rates are summed per document, so each temp row is one prima nota with its total
            // balance and its rate count in NrRate.
            sConnection.Append("SELECT CTE_Scadenze.IdAnagrafica, SUM(Saldo) as Saldo, SUM(CTE_Scadenze.Dare) as Dare, SUM(CTE_Scadenze.Avere) as Avere, ");
            sConnection.Append("CTE_Scadenze.IdPrimaNota, CTE_Scadenze.IDScadenza, ");
            sConnection.Append("T.DataDocumento, T.Partita, T.Riferimento, T.NumeroDocumento, T.CodCausale, RagioneSociale, CC.SegnoIVA AS Segno, ");
            sConnection.Append("CC.TipoRegIVA, T.IdDoc, COUNT(NrRata) as NrRate, T.TipoDocumento, ");
            // For example, a balance of 1200 at 80 percent gives 960, rounded by the currency's
            // rounding settings and cast to money.
            sConnection.Append("ImportoAnticipato = CAST(dbo.STDarrotondavalore(Divisa.TipoArrotondamento, Divisa.PrecisioneCalcolo, (SUM(Saldo) * @PercAnticipo / 100)) as money), DataManualeCalcoloScadenze, ");

            //20 Set 2019 - Nel caso in cui voglio mettere una data scadenza fissa (cod pagamento per Anticipi) associo alla prima nota questa, mentre nel caso opposto manteniamo che la nuova scadenza sarà composta dal nr giorni + la data scadenza della singola prima nota
            sConnection.Append("DataScadenza = CASE @GiorniRata WHEN 0 THEN MIN(DataScadenza) ELSE DateAdd(day, @GiorniRata, MIN(DataDocumento)) END, ");

            //7 Nov 2018 - Condizione di estinzione: DataScadenza se trovo la data di presentazione manuale o DataDistinta se non è stata impostata la data di presentazione
            //                                       Se trovo presentazioni con l'options DataScadenzaAnticipo lascio di default l'estinzione ali0l'emissione + NrGiorni dettagliati dal titolo
            if (Entity.BancheDittaEDI.TipoEstinzione == TipoEstinzioneAnticipi.DataScadenza && DBHelper.IsNullDate(Entity.DataPresentazione))
                sConnection.Append("DataEstinzione = DateAdd(day, @NrGiorni, MIN(@DataDistinta)) ");
            else
                sConnection.Append("DataEstinzione = DateAdd(day, @NrGiorni, MIN(Datascadenza)) ");

            // The placeholder turns the SELECT into SELECT INTO, so the query itself creates the
            // temp table.
            sConnection.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            sConnection.Append("FROM CTE_Scadenze ");
            sConnection.Append("LEFT JOIN COGPrimeNoteTeste T On  CTE_Scadenze.IdPrimaNota = T.Idprimanota ");
            sConnection.Append("LEFT JOIN STDAnagrafiche on STDAnagrafiche.Idanagrafica = CTE_Scadenze.IdAnagrafica ");
            sConnection.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.Idanagrafica = STDAnagraficaClienti.Idanagrafica ");
            // Inner joins drop documents whose causale is missing from COGCausaliContabili.
            sConnection.Append("INNER JOIN COGCausaliContabili CC ON T.CodCausale = CC.CodCausale ");
            sConnection.Append("INNER JOIN STDDivise Divisa ON Divisa.CodDivisa = @Divisa ");
            sConnection.Append("LEFT JOIN STDNazioni Nazione ON Nazione.CodNazione = STDAnagrafiche.CodNazione ");
            // Excludes documents already in an advance distinta and customers flagged to be
            // excluded from credit assignment.
            sConnection.Append("WHERE  T.IdDistintaAnticipi = 0 AND STDAnagraficaClienti.EscludiDaCessioneCredito = 0 ");
            // Accepts customers with no nation code or whose nation has TipoNazione 0.
            sConnection.Append("AND (ISNULL(STDAnagrafiche.CodNazione, '') = '' OR (ISNULL(STDAnagrafiche.CodNazione, '') <> '' AND Nazione.TipoNazione = 0)) ");

            //Il documento non deve essere già stato prcedentemente anticipato
            if (!string.IsNullOrEmpty(Entity.DocumentiEsistenti))
            {
                // Tokens that do not parse as numbers are skipped, e.g. "12, x,30" gives NOT
                // IN(12,30); if none parse, no clause is added.
                List<long> idDocumentiEsistenti = new List<long>();
                foreach (string idDocumento in Entity.DocumentiEsistenti.Split(','))
                {
                    long id;
                    if (long.TryParse(idDocumento.Trim(), out id))
                        idDocumentiEsistenti.Add(id);
                }

                if (idDocumentiEsistenti.Count > 0)
                    sConnection.AppendFormat("AND T.IdPrimaNota NOT IN({0}) ", string.Join(",", idDocumentiEsistenti));
            }

            // Limits the rows to causali with a positive VAT sign.
            if (Entity.SoloFatture)
                sConnection.Append("AND CC.SegnoIva > 0 ");

            sConnection.Append("GROUP BY CTE_Scadenze.IdAnagrafica,CTE_Scadenze.IdPrimaNota, CTE_Scadenze.IDScadenza, ");
            sConnection.Append("T.DataDocumento,T.Partita, T.Riferimento, T.NumeroDocumento,  t.CodCausale, RagioneSociale, CC.SegnoIVA, CC.TipoRegIVA, T.IdDoc, ");
            sConnection.Append("T.TipoDocumento, T.DataManualeCalcoloScadenze, Divisa.TipoArrotondamento, Divisa.PrecisioneCalcolo ");

            // Always true, so every following condition can start with AND.
            sConnection.Append("HAVING 1 = 1 ");

            //Sia il Dare che l'Avere non devono avere saldo maggiore di zero se istanza per sole scadenze non pareggiate
            sConnection.Append("AND SUM(Effetto) = 0 ");
            // Keeps documents with exactly one side non-zero; when only invoices are wanted, that
            // side must be Dare.
            if (Entity.SoloDocumentiTotalmenteAperti)
            {
                if (!Entity.SoloFatture)
                    //Aggiunto per ri.ba in cui il documento precedente ha la scadenza pareggiata
                    sConnection.Append("AND ((SUM(Avere) = 0 AND SUM(Dare) <> 0) OR (SUM(Dare) = 0 AND SUM(Avere) <> 0))");
                else
                    sConnection.Append("AND (SUM(Dare) <> 0 AND SUM(Avere) = 0) ");
            }

            // Negative balances pass regardless of the minimum. For example, with ImportoMinimo
            // 500 a balance of 300 is dropped and one of -200 is kept.
            if (Entity.BancheDittaEDI.ImportoMinimo > 0 && !Entity.SoloFatture)
                sConnection.Append("AND (SUM(saldo) >= @ImportoMinimo OR SUM(saldo) < 0) ");
            else
            {
                if (Entity.BancheDittaEDI.ImportoMinimo > 0)
                    sConnection.Append("AND SUM(saldo) >= @ImportoMinimo ");
                if (!Entity.SoloFatture)
                    sConnection.Append("OR SUM(saldo) < 0 ");
            }
            // Sorting by extinction date gives the grid its order at creation time.
            sConnection.Append("ORDER BY DataEstinzione ");

            return sConnection.ToString();
        }

        /// <summary>
        /// Reads the selected rows from the temp table and returns an empty list when Refresh has
        /// not created one yet.
        /// </summary>
        private List<RigaDocumentiDaAnticipare> GetRigheDocumentiDaAnticipare()
        {
            StringBuilder sConnection = new StringBuilder();
            List<RigaDocumentiDaAnticipare> documentiSelezionati = new List<RigaDocumentiDaAnticipare>();

            if (Entity.Righe != null)
            {
                sConnection.AppendFormat(@"SELECT DataEstinzione,DataScadenza, IdAnagrafica, Saldo, IdPrimaNota, IDScadenza, 
                                        DataDocumento, Partita, Riferimento, NumeroDocumento, ImportoAnticipato, 
                                        RagioneSociale, Segno, TipoDocumento, CodCausale, TipoRegIva, IdDoc
                                 FROM {0}
                                 WHERE IsSelected = @IsSelected ORDER BY DataEstinzione", Entity.Righe.TableName);

                // The selected flag is passed as the parameter @IsSelected with value 1, matching
                // how OnSelectAll reads the same flag.
                documentiSelezionati = DataDBFactory.DBCreate().ExecuteRead<List<RigaDocumentiDaAnticipare>>(sConnection.ToString(),
                                   new DataParameter("@IsSelected", DataType.Int, (short)1)); ;
            }

            return documentiSelezionati;
        }
    }
}
