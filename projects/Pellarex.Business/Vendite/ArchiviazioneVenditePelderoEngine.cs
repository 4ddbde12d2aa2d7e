/*
 * Finds sales document headers in ATTDocTeste that match the wizard's filters and have
 * FincatoAllegatoAuto = 0. For each one it prints the document's fincato to a PDF in the temp
 * folder, attaches the PDF to the document's DMS card and sets the flag to 1. It also records the
 * document's id, number and date in a temporary table, which is returned in the result. Moving
 * forward or to the last state runs the whole process, while the first and previous states return
 * an empty result. The query is built in two stages: SqlComune writes the base SELECT and common
 * filters, then a per-type builder appends more AND conditions, all sharing one DataParameters
 * collection.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Operativi;
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Pellarex.Vendite
{
    public partial class ArchiviazioneVenditePelderoEngine : WizardEngineBase
    {
        /// <summary>
        /// Only derived classes can create this engine, and the item name is passed straight to the
        /// wizard base.
        /// </summary>
        protected ArchiviazioneVenditePelderoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity. It returns null if the entity is of another type, and
        /// the members below would then fail on the first property access.
        /// </summary>
        protected ArchiviazioneVenditePelderoEntity Entity
        {
            get
            {
                return this.mEntity as ArchiviazioneVenditePelderoEntity;
            }
        }
        /// <summary>
        /// Validation runs only for SaveState and Automatic. Other operations accept the entity
        /// without checks, including one with TipoDocumento still Nessuno.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (operation == WizardOperation.SaveState || operation == WizardOperation.Automatic)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
                {
                    messageList.Add(new MessageItem("Selezionare un Tipo Documento.", -1, MessageType.Error));
                }
            }
        }
        /// <summary>
        /// The first state does no work, so going back to the start produces an empty result with
        /// no messages.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// Jumping to the last state runs the same full process as stepping forward once.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            EseguiExecute(result);
            return result;
        }
        /// <summary>
        /// The single forward step runs the whole process, so this wizard has no intermediate
        /// states.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            EseguiExecute(result);
            return result;
        }
        /// <summary>
        /// Going back has no side effects. PDFs already attached and flags already set are not
        /// undone.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #region SQL

        /// <summary>
        /// Builds the query, reads the matching headers and then processes each row in sequence.
        /// Any exception from the attach step propagates and stops the loop, so later rows stay
        /// unprocessed.
        /// </summary>
        private void EseguiExecute(ResultEntity result)
        {
            // This starts as the entity's table but is replaced by a fresh temp table when rows
            // are found.
            TempTable esitoPositivo = Entity.EsitoPositivo;
            DataParameters parametri = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            // Filled by ExecuteRead with every column of each matching header row.
            DataTable t = new DataTable();

            //*************************************//
            // Prima creo la parte comune in SQL.  //
            //*************************************//
            sql = SqlComune(ref parametri);

            //**********************************************//
            // E POI in base al tipo di documento scelto //
            // attribuisco un comportamento diverso.     //
            //**********************************************//

            switch (Entity.TipoDocumento)
            {
                // Every builder appends conditions that begin with AND, so they extend the WHERE
                // clause from SqlComune. A TipoDocumento not listed here gets no case and keeps
                // only the common filters.
                case TipologiaDocumento.OffertaDiVendita:
                    sql.Append(WhereOffertaDiVendita(ref parametri).ToString());
                    break;

                case TipologiaDocumento.OrdineDaCliente:
                    sql.Append(WhereOrdineDaCliente(ref parametri).ToString());
                    break;

                // Both DDT variants share one filter set, which includes the Magazzino condition.
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.DDTDiCartaCredito:
                    sql.Append(WhereDDTEmesso(ref parametri).ToString());
                    break;

                // The invoice, credit note and receipt cases all differ only in where Numerazione
                // is matched. Each then adds the shared WhereDocumentoVendita filters.
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.FatturaImmediata:
                    sql.Append(WhereFatturaEmessa(ref parametri).ToString());
                    break;

                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.NotaDiCreditoImmediata:
                    sql.Append(WhereNotaDiCreditoEmessa(ref parametri).ToString());
                    break;

                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.RicevutaCartaCredito:
                    sql.Append(WhereRicevutaFiscale(ref parametri).ToString());
                    break;
            }

            //*************************
            // Popolo il datatable    *
            //*************************
            db.ExecuteRead(t, sql.ToString(), parametri);

            // The temp table is created only when at least one document matches. With zero rows,
            // result.Data gets nothing.
            if (t.Rows.Count > 0)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                foreach (DataRow dr in t.Rows)
                {
                    // Attaching comes before recording. If the export or DMS save throws, this
                    // document never reaches the temp table.
                    AllegaFincatoDocumento(db, dr);
                    RiempiTabellaEsitoPositivo(esitoPositivo, dr);
                }
                // The row count fills the {0} placeholder, so 3 rows give "Sono stati elaborati 3
                // documenti".
                result.MessageList.Add(new MessageItem("Sono stati elaborati {0} documenti", -1, MessageType.Info, new string[] { t.Rows.Count.ToString() }));
                this.Refresh(esitoPositivo);
                // Callers find the processed-documents table as an entry of result.Data.
                result.Data.Add(esitoPositivo);
                return;
            }

            // Reached only when the query returns no rows. It is reported as an error, not as
            // info.
            result.MessageList.Add(new MessageItem("Non sono stati trovati documenti", -1, MessageType.Error));
        }

        /// <summary>
        /// Returns a fresh builder holding the SELECT and common WHERE, and adds its parameters to
        /// parametri. The caller must append the type-specific part afterwards.
        /// </summary>
        private StringBuilder SqlComune(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();

            // TipoDocumento is always bound and filtered, whatever else is set, so only headers of
            // the chosen type are read.
            parametri.Add(new DataParameter("@TipoDocumento", Pellarex.EstroAF.DataType.Int, (int)Entity.TipoDocumento));

            sql.Clear();

            // Rows come back with all columns. RiempiTabellaEsitoPositivo later reads some of them
            // by position, so their order in ATTDocTeste matters.
            sql.Append("SELECT T.*  ");
            sql.Append("FROM ATTDocTeste T ");
            // FincatoAllegatoAuto = 0 skips headers already handled. AllegaFincatoDocumento sets
            // it to 1, so rerunning with the same filters picks only new or failed documents.
            sql.Append("WHERE T.FincatoAllegatoAuto = 0 AND T.TipoDocumento = @TipoDocumento ");

            // An IdAnagrafica of 0 means no customer filter. The same test decides in
            // AssegnaLingua whether the customer's language is used.
            if (Entity.IdAnagrafica != 0)
            {
                sql.Append(" AND  T.IdAnagrafica  = @IdAnagrafica ");
                parametri.Add(new DataParameter("IdAnagrafica", Pellarex.EstroAF.DataType.Int, Entity.IdAnagrafica));
            }
            // Each date bound is optional and inclusive. Leaving one at the null date opens that
            // end of the range.
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa))
            {
                sql.Append(" AND T.DataDocumento >= @DataDocumentoDa ");
                parametri.Add(new DataParameter("@DataDocumentoDa", Pellarex.EstroAF.DataType.Date, Entity.DataDocumentoDa));
            }
            if (!DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                sql.Append(" AND T.DataDocumento <= @DataDocumentoA ");
                parametri.Add(new DataParameter("@DataDocumentoA", Pellarex.EstroAF.DataType.Date, Entity.DataDocumentoA));
            }
            // Document numbers are compared as strings, so the range is lexical. With bounds "1"
            // and "2", "10" is included but "3" is not.
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
            {
                sql.Append(" AND T.NumeroDocumento >= @NumeroDocumentoDa ");
                parametri.Add(new DataParameter("@NumeroDocumentoDa", Pellarex.EstroAF.DataType.String, Entity.NumeroDocumentoDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
            {
                sql.Append(" AND T.NumeroDocumento <= @NumeroDocumentoA ");
                parametri.Add(new DataParameter("@NumeroDocumentoA", Pellarex.EstroAF.DataType.String, Entity.NumeroDocumentoA));
            }
            // An empty or whitespace-only Proprieta adds no condition on CodProprieta.
            if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
            {
                sql.Append(" AND T.CodProprieta = @Proprieta ");
                parametri.Add(new DataParameter("@Proprieta", Pellarex.EstroAF.DataType.String, Entity.Proprieta));
            }

            return sql;
        }
        /// <summary>
        /// Offer filters match Numerazione against SezionaleIva and add emission, sending and
        /// closure-state conditions.
        /// </summary>
        private StringBuilder WhereOffertaDiVendita(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                sql.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", Pellarex.EstroAF.DataType.String, Entity.Numerazione));
            }
            // A state value of 2 leaves the column unfiltered. Any other value is bound as a
            // Boolean and must match T.Emesso.
            if (Entity.StatoEmissione != 2)
            {
                sql.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", Pellarex.EstroAF.DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoInvio != 2)
            {
                sql.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", Pellarex.EstroAF.DataType.Boolean, Entity.StatoInvio));
            }
            // StatoDocumento 0 excludes rows whose StatoChiusura is 2, and 1 keeps only those
            // rows. Any other value adds no closure condition.
            switch (Entity.StatoDocumento)
            {
                case 0:
                    sql.Append(" AND T.StatoChiusura <> 2 ");
                    break;
                case 1:
                    sql.Append(" AND T.StatoChiusura = 2 ");
                    break;
            }
            return sql;
        }
        /// <summary>
        /// For customer orders, Numerazione is matched against CodClasse. The registration, print,
        /// sending and closure filters follow the same rule where 2 means no filter.
        /// </summary>
        private StringBuilder WhereOrdineDaCliente(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                sql.Append(" AND T.CodClasse = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", Pellarex.EstroAF.DataType.String, Entity.Numerazione));
            }
            if (Entity.StatoEmissione != 2)
            {
                sql.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", Pellarex.EstroAF.DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoRegistrazione != 2)
            {
                sql.Append(" AND T.Registrato = @StatoRegistrazione ");
                parametri.Add(new DataParameter("@StatoRegistrazione", Pellarex.EstroAF.DataType.Boolean, Entity.StatoRegistrazione));
            }
            if (Entity.StatoStampa != 2)
            {
                sql.Append(" AND T.Stampato = @StatoStampa ");
                parametri.Add(new DataParameter("@StatoStampa", Pellarex.EstroAF.DataType.Boolean, Entity.StatoStampa));
            }
            if (Entity.StatoInvio != 2)
            {
                sql.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", Pellarex.EstroAF.DataType.Boolean, Entity.StatoInvio));
            }
            switch (Entity.StatoDocumento)
            {
                case 0:
                    sql.Append(" AND T.StatoChiusura <> 2 ");
                    break;
                case 1:
                    sql.Append(" AND T.StatoChiusura = 2 ");
                    break;
            }
            return sql;
        }
        /// <summary>
        /// For DDTs, Numerazione is matched against CodBollettario. The checks here add a Magazzino
        /// condition that the order builder does not have.
        /// </summary>
        private StringBuilder WhereDDTEmesso(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                sql.Append(" AND T.CodBollettario = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", Pellarex.EstroAF.DataType.String, Entity.Numerazione));
            }
            if (Entity.StatoEmissione != 2)
            {
                sql.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", Pellarex.EstroAF.DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoStampa != 2)
            {
                sql.Append(" AND T.Stampato = @StatoStampa ");
                parametri.Add(new DataParameter("@StatoStampa", Pellarex.EstroAF.DataType.Boolean, Entity.StatoStampa));
            }
            if (Entity.StatoMagazzino != 2)
            {
                sql.Append(" AND T.Magazzino = @StatoMagazzino ");
                parametri.Add(new DataParameter("@StatoMagazzino", Pellarex.EstroAF.DataType.Boolean, Entity.StatoMagazzino));
            }
            if (Entity.StatoInvio != 2)
            {
                sql.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", Pellarex.EstroAF.DataType.Boolean, Entity.StatoInvio));
            }
            switch (Entity.StatoDocumento)
            {
                case 0:
                    sql.Append(" AND T.StatoChiusura <> 2 ");
                    break;
                case 1:
                    sql.Append(" AND T.StatoChiusura = 2 ");
                    break;
            }
            return sql;
        }
        /// <summary>
        /// Invoices match Numerazione on SezionaleIva and then append the shared state filters.
        /// </summary>
        private StringBuilder WhereFatturaEmessa(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                sql.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", Pellarex.EstroAF.DataType.String, Entity.Numerazione));
            }

            // The shared part adds its own parameters to the same parametri, so all names in the
            // final SQL are bound.
            sql.Append(WhereDocumentoVendita(ref parametri));

            return sql;
        }
        /// <summary>
        /// Credit notes build the same conditions as invoices. Only the call site differs.
        /// </summary>
        private StringBuilder WhereNotaDiCreditoEmessa(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                sql.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", Pellarex.EstroAF.DataType.String, Entity.Numerazione));
            }

            sql.Append(WhereDocumentoVendita(ref parametri));

            return sql;
        }

        /// <summary>
        /// Receipts use the same SezionaleIva match and shared filters as invoices and credit
        /// notes.
        /// </summary>
        private StringBuilder WhereRicevutaFiscale(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                sql.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", Pellarex.EstroAF.DataType.String, Entity.Numerazione));
            }

            sql.Append(WhereDocumentoVendita(ref parametri));

            return sql;
        }
        /// <summary>
        /// Shared state filters for invoices, credit notes and receipts. Each one applies only when
        /// its value is not 2, and unlike the other builders there is no StatoChiusura condition.
        /// </summary>
        private StringBuilder WhereDocumentoVendita(ref DataParameters parametri)
        {
            StringBuilder sql = new StringBuilder();
            if (Entity.StatoEmissione != 2)
            {
                sql.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", Pellarex.EstroAF.DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoRegistrazione != 2)
            {
                sql.Append(" AND T.Registrato = @StatoRegistrazione ");
                parametri.Add(new DataParameter("@StatoRegistrazione", Pellarex.EstroAF.DataType.Boolean, Entity.StatoRegistrazione));
            }
            if (Entity.StatoStampa != 2)
            {
                sql.Append(" AND T.Stampato = @StatoStampa ");
                parametri.Add(new DataParameter("@StatoStampa", Pellarex.EstroAF.DataType.Boolean, Entity.StatoStampa));
            }
            if (Entity.StatoMagazzino != 2)
            {
                sql.Append(" AND T.Magazzino = @StatoMagazzino ");
                parametri.Add(new DataParameter("@StatoMagazzino", Pellarex.EstroAF.DataType.Boolean, Entity.StatoMagazzino));
            }
            if (Entity.StatoInvio != 2)
            {
                sql.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", Pellarex.EstroAF.DataType.Boolean, Entity.StatoInvio));
            }
            return sql;
        }

        #endregion

        #region Peldero documenti vendita

        /// <summary>
        /// Imposta la reportEntity del Fincato
        /// </summary>
        /// <summary>
        /// Prints the document's layout (fincato) to PDF, attaches the file to the document's card
        /// in the DMS as its primary attachment and marks the document FincatoAllegatoAuto, so a
        /// later run does not pick it again.
        /// </summary>
        private void AllegaFincatoDocumento(DataDB db, System.Data.DataRow dr)
        {
            // The document id comes from the IdDoc column of the header row, as read by the main
            // query.
            int idDocumento = dr.GetField<int>("IdDoc");
            // A report engine is created for every document. The fincato name depends on the
            // wizard's TipoDocumento, not on the row.
            var engineReport = CreateEngine<FincatoDocumentoVenditaEngine>(UtilityGestionale.GetNomeFincato(Entity.TipoDocumento));
            // Reading with empty generic parameters gives a default report entity, which the next
            // call narrows to this document.
            var reportEntity = (FincatoDocumentiVenditaEntity)engineReport.ExecuteRead(new GenericParamEntity());
            ImpostaReportEntityFincato(reportEntity, idDocumento, dr.GetField<int>("IdAnagrafica"));
            string filePath = EsportoFincatoDocumentoPDF(dr, engineReport, reportEntity);
            new DMSEngine().SaveCardAttachment(ItemName.GetItemName(Entity.TipoDocumento), idDocumento.ToString(), filePath, true);

            var parametri = new DataParameters();
            parametri.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));
            // The flag is set only after the PDF has been attached. If the export or save throws
            // first, the document keeps flag 0 and is selected again on the next run.
            db.ExecuteCommand("UPDATE ATTDocTeste SET FincatoAllegatoAuto = 1 WHERE IdDoc = @IdDoc", parametri);
        }

        /// <summary>
        /// Points the report at a single document, sets both date bounds to the null date value and
        /// picks the printout language for the row's customer.
        /// </summary>
        private void ImpostaReportEntityFincato(FincatoDocumentiVenditaEntity reportEntity, int idDocumento, int idAnagrafica)
        {
            reportEntity.IdDocumento = idDocumento;
            reportEntity.DaDataDocumento = DBHelper.NullDateValue;
            reportEntity.ADataDocumento = DBHelper.NullDateValue;
            reportEntity.Lingua = AssegnaLingua(idAnagrafica);
        }

        /// <summary>
        /// Restituisce la fincatura del documento in un formato specificato (al momento solo PDF previsto).
        /// </summary>
        protected virtual string EsportoFincatoDocumentoPDF(DataRow dr, FincatoDocumentoVenditaEngine engineReport, FincatoDocumentiVenditaEntity reportEntity)
        {
            // Files go to the process temp folder and are not removed here. Their path is what the
            // DMS save receives.
            string tempPath = System.IO.Path.GetTempPath();
            string path;

            string filename = GetFileName(dr);

            path = Path.Combine(tempPath, filename);

            // Renders the PDF bytes and writes them to the path. An existing file with the same
            // name is replaced.
            GetFilePDF(engineReport, reportEntity).BytesToFile(path);

            return path;
        }

        /// <summary>
        /// Runs the fincato report with PDF output and returns the binary result used for the file.
        /// </summary>
        private static BinaryResultEntity GetFilePDF(FincatoDocumentoVenditaEngine engineReport, FincatoDocumentiVenditaEntity reportEntity)
        {
            return engineReport.Execute(reportEntity, ReportOuputType.PdfFormat);
        }
        /// <summary>
        /// Builds the type description, then " N.", the number, " del ", the date and ".pdf". A
        /// number such as "12/A" becomes "12-A", and slashes in the formatted date become dashes,
        /// so neither can act as a path separator. Two documents with the same type, number and
        /// date get the same name.
        /// </summary>
        private string GetFileName(DataRow dr)
        {
            string numeroDocumento = DataTableHelper.GetField<string>(dr, "NumeroDocumento").Replace("/", "-");

            // The date is formatted with the current user's format settings, so the file name
            // follows that user's date layout.
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            //il documento si presume essere di vendita
            return UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true) + " N." + numeroDocumento.Replace(@"\", "-") +
                " del " + TypeExtensions.ToString(DataTableHelper.GetField<DateTime>(dr, "DataDocumento"), formatInfo).Replace("/", "-") + ".pdf";
        }

        /// <summary>
        /// Assegna la lingua del documento
        /// </summary>
        private string AssegnaLingua(int idAnagrafica)
        {
            string lingua = "IT";
            // The printout uses the customer's language only when all three hold: the wizard's
            // customer filter is set, the company parameter PelderoInLingua is on, and the row's
            // customer id is non-zero. Otherwise, or when the customer is not found, it stays
            // "IT".
            if (Entity.IdAnagrafica != 0 && AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor).PelderoInLingua && idAnagrafica != 0)
            {
                AnagraficaCliente cliente = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, idAnagrafica);
                if (cliente != null)
                {
                    // The customer's stored language replaces "IT" only when the customer record
                    // is found.
                    lingua = cliente.Lingua;
                }
            }
            return lingua;
        }

        #endregion

        #region TempTable

        /// <summary>
        /// The SELECT INTO with WHERE 0 = 1 copies no rows. It creates an empty temp table with
        /// IdDoc, DataDocumento and NumeroDocumento columns, and the base class fills in the table
        /// name for the placeholder.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            string sql = "";

            sql = "SELECT CAST(0 AS INT) AS IdDoc, CAST('' As DateTime) AS DataDocumento, REPLICATE(20, '') AS NumeroDocumento\r\n" +
                    "                    INTO " + base.TempTablePlaceHolder + " WHERE 0 = 1";

            return base.CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", sql, null, true);
        }
        /// <summary>
        /// Adds one row per processed document to the temp table, using a new DataDB instead of the
        /// one from EseguiExecute.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(TempTable esitoPositivo, System.Data.DataRow dr)
        {
            string sql = string.Empty;
            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            // Values are read by column position (0, 5 and 9) from the T.* row, so they depend on
            // the column order of ATTDocTeste. The date goes through a string and DateTime.Parse,
            // which uses the current culture.
            int idDoc = int.Parse(dr[0].ToString());
            string numeroDocumento = dr[9].ToString();
            DateTime dataDocumento = DateTime.Parse(dr[5].ToString());

            parameters.Add(new DataParameter("IdDoc", Pellarex.EstroAF.DataType.Int, idDoc));
            parameters.Add(new DataParameter("NumeroDocumento", Pellarex.EstroAF.DataType.String, numeroDocumento));
            parameters.Add(new DataParameter("DataDocumento", Pellarex.EstroAF.DataType.Date, dataDocumento));

            // Only the table name is concatenated into the SQL. The three values are passed as
            // parameters.
            sql = "INSERT INTO " + esitoPositivo.TableName + " (IdDoc,DataDocumento,NumeroDocumento) VALUES (@IdDoc,@DataDocumento,@NumeroDocumento)";

            db.ExecuteCommand(sql, parameters);
        }

        #endregion
    }
}
