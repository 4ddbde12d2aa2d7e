/*
 * Drives a manual Intrastat editing view. Read fills the filters with the application year and the
 * period type that the year's Intrastat parameters set for the current month. "Refresh" copies the
 * matching Intrastat rows into a temporary table, and "Save" writes that table's changes back.
 * CheckEntity runs before each action; for "Save" its warnings stop the save while
 * WarningBloccanti is true. Saving is one transaction: rows marked Deleted are read first, then
 * modified headers or call-off-stock rows are written, then the deleted rows are removed.
 * Call-off-stock rows get new IDs above the current maximum IdIntra, and the SysCounters row is
 * advanced to match.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Engine dell' Action View per la Gestione Manuale Intrastat
    /// </summary>
    public class GestioneManualeIntrastatEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Costruttore dell'oggetto
        /// </summary>
        /// <param name="itemName">Nome dell'item</param>
        protected GestioneManualeIntrastatEngine(string itemName)
            : base(itemName) { }

        /// <summary>
        /// Entità collegata all'engine
        /// </summary>
        protected GestioneManualeIntrastatEntity Entity
        {
            get
            {
                // This is a direct cast, so an mEntity of another type throws InvalidCastException
                // rather than giving null.
                return (GestioneManualeIntrastatEntity)mEntity;
            }
        }

        /// <summary>
        /// Metodo per la lettura dei dati dall’Entità.
        /// </summary>
        /// <param name="param">Dati passati dall'Entità</param>
        /// <returns>AbstractActionViewEntity</returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first, so the defaults set below overwrite whatever it put in the
            // entity.
            base.Read(param);

            // Warnings from the save checks block saving by default; see the "Save" case of
            // CheckEntity.
            Entity.WarningBloccanti = true;
            // The default year comes from the application date, not from the system clock.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            // An invalid result means no Intrastat parameters exist for that year; the else branch
            // handles it.
            ParametriIntrastat parametri = AlbeTorIntrastat.GetParametriIntrastat(base.AlbeTor, Entity.Anno);
            if (parametri.IsValid)
            {
                int m = UserContext.Current.DataApplicazione.Month;
                // Periodicita(Elenco) is indexed by month minus one, so the period type can differ
                // month by month; with a May application date, element 4 is read.
                Entity.Periodicita = parametri.Periodicita(Entity.Elenco)[m - 1];
                // Only one of Mese and Trimestre is non-zero, and the Refresh checks test
                // whichever one the period type needs.
                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
                {
                    Entity.Mese = (short)m;
                    Entity.Trimestre = 0;
                }
                else
                {
                    Entity.Mese = 0;
                    // Any non-monthly type, not only quarterly, takes the quarter derived from the
                    // month.
                    Entity.Trimestre = (short)Common.DateUtility.PeriodoTrimestre(m);
                }
            }
            else
            {
                Entity.MessageList = new MessageList();
                // The year goes into the message before it is reset to 0 on the next line.
                Entity.MessageList.Add(new MessageItem("Non stati definiti i parametri Intrastat per l'anno {0}", -1, "Anno", MessageType.Error, Entity.Anno.ToString()));
                // With Anno at 0, the Refresh check reports "Anno non valido" until a year is
                // chosen.
                Entity.Anno = 0;
            }

            return Entity;
        }

        /// <summary>
        /// Metodo per la validazione dei dati presenti nell’Entità 
        /// </summary>
        /// <param name="messageList">Lista per il salvataggio dei messaggi</param>
        /// <param name="action">Azione eseguita</param>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            // Messages from the base checks land in the same list and count in the
            // messageList.Count test below.
            base.CheckEntity(messageList, action);
            // One data layer instance serves both action cases.
            IntrastatDataLayer intrastatDAL = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
            switch (action)
            {
                case "Refresh":
                    if (Entity.Anno == 0)
                        messageList.Add(new MessageItem("Anno non valido", -1, "Anno", MessageType.Error));

                    // A monthly filter needs a month and a quarterly one needs a quarter; other
                    // period types skip both checks.
                    if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile && Entity.Mese == 0)
                        messageList.Add(new MessageItem("Mese non valido", -1, "Mese", MessageType.Error));

                    if (Entity.Periodicita == TipoPeriodicitaIntrastat.Trimestrale && Entity.Trimestre == 0)
                        messageList.Add(new MessageItem("Trimestre non valido", -1, "Trimestre", MessageType.Error));

                    // The deeper checks run only when the list holds no message at all, including
                    // any added by base.CheckEntity.
                    if (messageList.Count == 0)
                    {
                        // CheckAllowAction always receives a month: the chosen one for monthly
                        // filters, or the first month of the quarter from PrimoMeseTrimestre for
                        // quarterly ones.
                        short mese = Entity.Mese;
                        if (Entity.Periodicita == TipoPeriodicitaIntrastat.Trimestrale)
                            mese = (short)Common.DateUtility.PrimoMeseTrimestre(Entity.Trimestre);

                        intrastatDAL.CheckAllowAction(messageList, Entity.Anno, mese, Entity.Elenco);

                        // The parameters are read again for the year now in the filters, which may
                        // differ from the one Read used.
                        ParametriIntrastat parametri = AlbeTorIntrastat.GetParametriIntrastat(base.AlbeTor, Entity.Anno);
                        if (parametri.IsValid)
                        {
                            // The Annuale start value is always overwritten by one of the two
                            // branches below.
                            TipoPeriodicitaIntrastat periodicita = TipoPeriodicitaIntrastat.Annuale;
                            if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
                                periodicita = parametri.Periodicita(Entity.Elenco)[Entity.Mese - 1];
                            else
                                periodicita = parametri.Periodicita(Entity.Elenco)[Common.DateUtility.PrimoMeseTrimestre(Entity.Trimestre) - 1];

                            // The period type stored in the parameters for the selected month, or
                            // for the quarter's first month, must equal the type chosen in the
                            // filters.
                            if (periodicita != Entity.Periodicita)
                                messageList.Add(new MessageItem("La periodicità indicata nei filtri non è congruente con quella imposta nei parametri intrastat per l'anno {0}", -1, MessageType.Error, Entity.Anno.ToString()));
                        }
                        else
                            messageList.Add(new MessageItem("Parametri Intrastat non impostati per l'anno {0}", -1, MessageType.Error, Entity.Anno.ToString()));
                    }
                    break;
                case "Save":
                    MessageList warningList = new MessageList();
                    // Ordinary lists are checked header by header; a call-off-stock list is
                    // checked as the whole temporary table.
                    if (Entity.Elenco != TipoElencoIntrastat.CallOffStock)
                    {
                        if (Entity.TesteIntrastatModificate.Count > 0)
                        {
                            // Every header goes through PrepareUpdate before any CheckUpdate runs,
                            // because the two loops are separate; merging them would interleave
                            // the calls.
                            foreach (var item in Entity.TesteIntrastatModificate)
                            {
                                intrastatDAL.PrepareUpdate(item.Value);
                            }

                            foreach (var item in Entity.TesteIntrastatModificate)
                            {
                                // Each header is checked against its own total and year, with zero
                                // and an empty string as the remaining arguments.
                                intrastatDAL.CheckUpdate(warningList, item.Value.Totale, decimal.Zero, item.Value.Anno, item.Value, string.Empty);
                            }
                        }
                    }
                    else
                    {
                        // The call-off-stock check uses its own DataDB instance, separate from the
                        // one Action creates for the save.
                        DataDB db = DataDBFactory.DBCreate();
                        intrastatDAL.CheckUpdateCallOffStock(db, warningList, Entity.Anno, Entity.TabellaIntrastat.TableName);
                    }

                    // This reduces to: any error, or any warning while WarningBloccanti is true.
                    // For example, warnings alone with WarningBloccanti false let the save go
                    // ahead.
                    if (warningList.HasErrors || (!warningList.HasErrors && warningList.HasWarnings && Entity.WarningBloccanti))
                    {
                        messageList.Add(new MessageItem("Salvataggio interrotto", -1, MessageType.Error));

                        foreach (MessageItem item in warningList)
                        {
                            // Each collected message is copied with its text as an Error, so
                            // blocking warnings also stop the action.
                            MessageItem newWarningItem = new MessageItem(item.Text, -1, MessageType.Error);
                            messageList.Add(newWarningItem);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Esecuzione di una determinata azione
        /// </summary>
        /// <param name="actionName">Nome dell'azione</param>
        /// <returns>ResultEntity</returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity rr = new ResultEntity();

            // The parameters are built from the entity for this action; only "Refresh" passes them
            // on, to the query.
            DataParameters parameters = mEntity.GetDataParameters(actionName);
            // A DataDB is created for every action but only "Save" uses it; SalvataggioIntrastat
            // opens and closes it.
            DataDB db = DataDBFactory.DBCreate();
            switch (actionName)
            {
                case "Refresh":
                    // The temporary table built by LeggiDatiIntrastat becomes the action's result
                    // data.
                    rr.Data.Add(LeggiDatiIntrastat(parameters));
                    break;
                case "Save":
                    // Save failures come back in rr.MessageList rather than as an exception.
                    SalvataggioIntrastat(rr.MessageList, db);
                    break;
            }

            return rr;
        }

        /// <summary>
        /// Salvataggio degli elenchi intrastat
        /// </summary>
        /// <param name="messageList">Eventuali messaggi</param>
        /// <param name="db">Gestore dei dati</param>
        private void SalvataggioIntrastat(MessageList messageList, DataDB db)
        {
            IntrastatDataLayer intrastatDAL = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
            try
            {
                db.Open();
                // Every write below, deletions included, shares this one transaction.
                db.BeginTransaction();

                DataTable dtDeleted = new DataTable();
                DataParameters param = new DataParameters();
                param.Add(new DataParameter("TempTableColumnState", DataType.Int, (int)TempTableColumnState.Deleted));
                // The rows marked Deleted are read before any update runs, so the delete loop
                // works on the rows marked when the save began. The table name is joined into the
                // SQL text; the state is passed as a parameter.
                db.ExecuteRead(dtDeleted, "SELECT * FROM " + Entity.TabellaIntrastat.TableName + " WHERE TempTableColumnState = @TempTableColumnState", param);

                if (Entity.Elenco != TipoElencoIntrastat.CallOffStock)
                {
                    if (Entity.TesteIntrastatModificate.Count > 0)
                    {
                        foreach (var item in Entity.TesteIntrastatModificate)
                        {
                            // Each modified header is deleted and written again by
                            // UpdateCessioniAcquisti.
                            UpdateCessioniAcquisti(db, intrastatDAL, item);
                        }
                    }
                }
                else
                {
                    // Call-off-stock data is written with set-based statements straight from the
                    // temporary table.
                    UpdateCallOffStock(db);
                }

                // Cancello le righe eliminate
                if (dtDeleted.Rows.Count > 0)
                {
                    foreach (DataRow row in dtDeleted.Rows)
                    {
                        // Rows are removed by IdIntra; the flag is true only for the
                        // call-off-stock list.
                        intrastatDAL.Delete(db, (int)row["IdIntra"], Entity.Elenco == TipoElencoIntrastat.CallOffStock);
                    }
                }

                // The commit is reached only when every step above succeeded.
                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any exception rolls back all the work, including deletions. Its message becomes
                // one error in the list and the exception is not rethrown.
                db.RollbackTransaction();
                messageList.Add(new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString()));
            }
            finally
            {
                // The connection is closed on both success and failure.
                db.Close();
            }
        }

        #region Update
        /// <summary>
        /// Funzione per effettuare l'update o il salvataggio del call off stock
        /// </summary>
        /// <param name="db">Gestore dei dati</param>
        private void UpdateCallOffStock(DataDB db)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT MAX(IdIntra) from COGIntrastat");

            // The maximum IdIntra is read once, before either insert, and is the base for the new
            // IDs in both of them.
            int maxId = db.ExecuteScalar<int>(sql.ToString(), (DataParameters)null);
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@maxId", DataType.Int, maxId));
            // One parameter set is shared by every statement below; each statement uses only the
            // names it needs.
            param.Add(new DataParameter("@modified", DataType.Int, (int)TempTableColumnState.Modified));
            param.Add(new DataParameter("@added", DataType.Int, (int)TempTableColumnState.Added));
            param.Add(new DataParameter("@anno", DataType.Int, Entity.Anno));
            param.Add(new DataParameter("@mese", DataType.Int, Entity.Mese));
            param.Add(new DataParameter("@trimestre", DataType.Int, Entity.Trimestre));
            param.Add(new DataParameter("@tipoRegIntra", DataType.Int, (int)TipoElencoIntrastat.CallOffStock));

            sql.Clear();
            // Existing call-off-stock rows take the values of their Modified temporary rows,
            // matched on IdIntra.
            sql.Append("UPDATE COS ");
            sql.Append("SET CodPaeseDestinatario = Tmp.CodPaeseDestinatario, CodiceIvaDestinatario = Tmp.CodiceIvaDestinatario, TipoOperazione = Tmp.TipoOperazione, ");
            sql.Append("CodPaeseNuovoDestinatario = Tmp.CodPaeseNuovoDestinatario, CodiceIvaNuovoDestinatario = Tmp.CodiceIvaNuovoDestinatario ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.TabellaIntrastat.TableName);
            sql.Append("INNER JOIN COGIntrastatCallOffStock COS ");
            sql.Append("ON Tmp.IdIntra = COS.IdIntra ");
            sql.Append("WHERE TempTableColumnState = @modified ");
            db.ExecuteCommand(sql.ToString(), param);

            sql.Clear();
            // Nel call off stock non ho né il tipo Documento né altri campi obbligatori dell'intrastat
            sql.AppendFormat("INSERT INTO COGIntrastat (IdIntra, TipoRegIntra, Anno, Trimestre, Mese) ");
            // One COGIntrastat header is added for each distinct five-column key among Added rows,
            // with ID maxId plus its rank in that ordering. For example, maxId 100 and three
            // groups give 101, 102 and 103.
            sql.Append("SELECT @maxId + ROW_NUMBER() OVER(ORDER BY CodPaeseDestinatario, CodiceIvaDestinatario, TipoOperazione, CodPaeseNuovoDestinatario, CodiceIvaNuovoDestinatario), @tipoRegIntra, @anno, @trimestre, @mese ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.TabellaIntrastat.TableName);
            sql.Append("WHERE Tmp.TempTableColumnState = @added ");
            sql.Append("GROUP BY Tmp.CodPaeseDestinatario, Tmp.CodiceIvaDestinatario, Tmp.TipoOperazione, Tmp.CodPaeseNuovoDestinatario, Tmp.CodiceIvaNuovoDestinatario ");
            db.ExecuteCommand(sql.ToString(), param);

            sql.Clear();
            sql.AppendFormat("INSERT INTO COGIntrastatCallOffStock (IdIntra, CodPaeseDestinatario, CodiceIvaDestinatario, TipoOperazione, CodPaeseNuovoDestinatario, CodiceIvaNuovoDestinatario) ");
            // The same GROUP BY and ORDER BY as the header insert give each detail row the IdIntra
            // of its header. Changing one ordering without the other would pair details with the
            // wrong headers.
            sql.AppendFormat("SELECT @maxId + ROW_NUMBER() OVER(ORDER BY CodPaeseDestinatario, CodiceIvaDestinatario, TipoOperazione, CodPaeseNuovoDestinatario, CodiceIvaNuovoDestinatario), CodPaeseDestinatario, CodiceIvaDestinatario, TipoOperazione, CodPaeseNuovoDestinatario, CodiceIvaNuovoDestinatario ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.TabellaIntrastat.TableName);
            sql.Append("WHERE TempTableColumnState = @added ");
            sql.Append("GROUP BY Tmp.CodPaeseDestinatario, Tmp.CodiceIvaDestinatario, Tmp.TipoOperazione, Tmp.CodPaeseNuovoDestinatario, Tmp.CodiceIvaNuovoDestinatario ");
            db.ExecuteCommand(sql.ToString(), param);

            // Riaggiorno il contatoreIntrastat
            sql.Clear();
            // This counts the same key groups as the inserts, so it equals the number of IDs just
            // used.
            sql.Append("SELECT COUNT(*) FROM (SELECT 1 AS N ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.TabellaIntrastat.TableName);
            sql.Append("WHERE Tmp.TempTableColumnState = @added ");
            sql.Append("GROUP BY Tmp.CodPaeseDestinatario, Tmp.CodiceIvaDestinatario, Tmp.TipoOperazione, Tmp.CodPaeseNuovoDestinatario, Tmp.CodiceIvaNuovoDestinatario) G ");
            // The counter advances by the number of distinct Added key groups in the temporary table.
            int daAggiungere = db.ExecuteScalar<int>(sql.ToString(), param);

            // The counter row is advanced within the caller's transaction on db.
            AggiornaSysCounter(db, daAggiungere);
        }

        public void AggiornaSysCounter(DataDB db, int daAggiungere)
        {
            // Riaggiorno il contatoreIntrastat
            if (daAggiungere > 0)
            {
                // The current counter is read from the COGIntrastat row of SysCounters; with no
                // such row it stays 0.
                DataTable dtCountres = new DataTable();
                string sql = "SELECT IDCounter FROM SysCounters WHERE TableName = 'COGIntrastat'";
                db.ExecuteRead(dtCountres, sql);

                int curentCounter = 0;
                if (dtCountres.Rows.Count > 0)
                {
                    curentCounter = dtCountres.Rows[0].GetField<int>("IDCounter");
                }

                DataParameters param = new DataParameters();
                // The stored value is increased by the count, not set from MAX(IdIntra). For
                // example, a counter of 250 and 3 new groups gives 253.
                param.Add(new DataParameter("IdCounter", DataType.Int, curentCounter + daAggiungere));
                sql = "UPDATE SysCounters SET IDCounter = @IdCounter WHERE  TableName = 'COGIntrastat'";
                // With no COGIntrastat row in SysCounters, this UPDATE changes nothing; for zero
                // or negative counts no query runs at all.
                db.ExecuteCommand(sql, param);
            }
        }

        /// <summary>
        /// Funzione per l'update delle righe delle fatture/note credito
        /// </summary>
        /// <param name="db">Gestore dei dati</param>
        /// <param name="intrastatDAL">Data layer degli elenchi intrastat</param>
        /// <param name="testa">Testa dell'intrastat</param>
        private static void UpdateCessioniAcquisti(DataDB db, IntrastatDataLayer intrastatDAL, KeyValuePair<int, TestaIntrastat> testa)
        {
            // The header's existing data is removed first and written again by the Update calls
            // below.
            intrastatDAL.Delete(db, testa.Key, false);

            // Prima nota and asset register documents take their sign from the SegnoIva of the
            // entry's accounting causale.
            if (testa.Value.TipoDocumento == TipologiaDocumento.ContabPrimaNotaAcqVE || testa.Value.TipoDocumento == TipologiaDocumento.ContabRegistroCespiti)
            {
                StringBuilder sqlselect = new StringBuilder();
                sqlselect.AppendFormat("SELECT SegnoIva FROM COGPrimeNoteTeste INNER JOIN COGCAusaliContabili ON (COGPrimeNoteTeste.CodCausale = COGCAusaliContabili.CodCausale) WHERE (IdPrimaNota = @IdPrimaNota)");

                DataTable dtMovimentiSegnoContabile = new DataTable();
                // The document ID is used as the IdPrimaNota of the entry head.
                db.ExecuteRead(dtMovimentiSegnoContabile, sqlselect.ToString(), new DataParameter("@IdPrimaNota", DataType.Int, testa.Value.IdDocumento));
                // When no entry is found, no Update follows, so the header stays deleted within
                // the transaction.
                if (dtMovimentiSegnoContabile.Rows.Count > 0)
                    intrastatDAL.Update(db, testa.Value, testa.Value.TipoDocumento, testa.Value.IdDocumento, testa.Value.NumeroDocumento, testa.Value.DataDocumento, dtMovimentiSegnoContabile.Rows[0].GetField<short>("SegnoIva"));
            }
            else
            {
                // Cessioni and Acquisti both get sign 1; any other list keeps 0.
                int segno = 0;
                switch (testa.Value.Elenco)
                {
                    case TipoElencoIntrastat.Cessioni:
                        segno = 1;
                        break;
                    case TipoElencoIntrastat.Acquisti:
                        segno = 1;
                        break;
                }

                if (testa.Value.Rettifica)
                {
                    // A Rettifica header negates the sign, so 1 becomes -1 while 0 stays 0.
                    segno = segno * -1;
                }

                intrastatDAL.Update(db, testa.Value, testa.Value.TipoDocumento, testa.Value.IdDocumento, testa.Value.NumeroDocumento, testa.Value.DataDocumento, segno);
            }
        }
        #endregion;

        /// <summary>
        /// Funzione per l'esecuzione della query per l'estrazione dei dati dell'elenco intrastat
        /// </summary>
        /// <param name="parameters">Parametri della query</param>
        private TempTable LeggiDatiIntrastat(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();

            // Any previous temporary table is dropped, so each Refresh replaces the data being
            // edited.
            if (Entity.TabellaIntrastat != null)
                DropTempTable(Entity.TabellaIntrastat);

            // The list type is read from the query parameter "Elenco", not from the entity.
            if ((int)parameters.FindByName("Elenco").Value == (int)TipoElencoIntrastat.CallOffStock)
            {
                // The LEFT JOIN keeps headers that have no call-off-stock row; their call-off
                // columns come back null.
                sql.Append("SELECT I.TipoRegIntra,I.Anno,I.Trimestre,I.Mese, COST.* ");
                sql.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
                sql.Append("FROM COGIntrastat I ");
                sql.Append("LEFT JOIN COGIntrastatCallOffStock COST on I.IdIntra = COST.IdIntra ");
                // Here TipoRegIntra is compared with the literal 2, while year and period are
                // parameters.
                sql.Append("WHERE I.TipoRegIntra = 2 AND I.Anno = @Anno ");
                // Monthly filters match on Mese; any other period type matches on Trimestre.
                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
                    sql.Append(" AND I.Mese = @Mese");
                else
                    sql.Append(" AND I.Trimestre = @Trimestre");
            }
            else
            {
                sql.Append("SELECT IdIntra,I.Rettifica,TipoRegIntra,Anno,Trimestre,Mese,Stato,CodiceIva,I.DataDocumento,I.NumeroDocumento,I.CodDivisa,Totale, ");
                // The reference date, number and registry record come from the first head found,
                // in the order prima nota, ATT document, PAS document.
                sql.Append("DataDocumentoRiferimento = ISNULL(PN.DataDocumento,ISNULL(A.DataDocumento,P.DataDocumento)), ");
                sql.Append("NumeroDocumentoRiferimento = ISNULL(PN.NumeroDocumento,ISNULL(A.NumeroDocumento,P.NumeroDocumento)), AN.RagioneSociale ");
                sql.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
                sql.Append("FROM COGIntrastat I ");

                sql.Append(" LEFT JOIN COGPrimeNoteTeste PN ");
                sql.Append("	ON I.IdDoc = PN.IdPrimaNota ");
                // The prima nota head is joined only for ContabPrimaNotaAcqVE rows; the two
                // document heads must also match TipoDocumento.
                sql.AppendFormat("\tAND I.TipoDocumento = {0} ", ((int)TipologiaDocumento.ContabPrimaNotaAcqVE).ToString());

                sql.Append("LEFT JOIN ATTDocTeste A ");
                sql.Append("	ON I.IdDoc = A.IdDoc  ");
                sql.Append("	AND I.TipoDocumento = A.TipoDocumento ");

                sql.Append("LEFT JOIN PASDocTeste P ");
                sql.Append("	ON I.IdDoc = P.IdDoc  ");
                sql.Append("	AND I.TipoDocumento = P.TipoDocumento ");

                sql.Append("LEFT JOIN STDAnagrafiche AN ");
                sql.Append("	ON AN.IdAnagrafica = ISNULL(PN.IdAnagrafica,ISNULL(A.IdAnagrafica,P.IdAnagrafica)) ");

                sql.Append("WHERE I.Anno = @Anno ");
                sql.Append("AND I.TipoRegIntra = @Elenco ");
                // The Rettifica flag must equal the @Presentazione parameter.
                sql.Append("AND I.Rettifica = @Presentazione ");

                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
                    sql.Append(" AND I.Mese = @Mese");
                else
                    sql.Append(" AND I.Trimestre = @Trimestre");

                // The VAT number and state filters are added only when the entity fields are not
                // blank; their values come from the parameters.
                if (!string.IsNullOrWhiteSpace(Entity.CodiceIva))
                {
                    sql.Append(" AND I.CodiceIva = @CodiceIva");
                }

                if (!string.IsNullOrWhiteSpace(Entity.Stato))
                {
                    sql.Append(" AND I.Stato = @Stato");
                }

                // Rows from ContabRegistroCespiti documents are left out of the list.
                sql.AppendFormat(" AND I.TipoDocumento <> {0} ", ((int)TipologiaDocumento.ContabRegistroCespiti).ToString());
            }

            // The query result becomes a temporary table named "TabellaIntrastat", with rows
            // mapped to TestaDatiIntrastatManuali.
            return CreateTempTable<TestaDatiIntrastatManuali>("TabellaIntrastat", sql.ToString(), parameters);
        }
    }
}
