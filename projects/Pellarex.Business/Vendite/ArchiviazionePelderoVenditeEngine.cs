/*
 * Picks the sales documents of one chosen type that have not yet been auto-archived. Each one gets
 * its layout report printed to PDF, the PDF is attached to its document card and the document is
 * flagged. On Execute, SqlComune builds the base query with the filters shared by every type. A
 * type-specific Where method then appends its own conditions, and both add to the same parameter
 * collection. Each resulting row goes through AllegaFincatoDocumento, which renders the report,
 * writes the file to the temp folder, saves the attachment and sets FincatoAllegatoAuto = 1 on
 * that document. Most status filters are tri-state, and the value 2 means that flag is not
 * filtered.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Motore di ArchiviazionePelderoVenditeEngine
    /// </summary>
    public partial class ArchiviazionePelderoVenditeEngine : ActionViewEngineBase
    {
        #region Costruttori
        /// <summary>
        /// Costruttore di ArchiviazionePelderoVenditeEngine
        /// </summary>
        /// <param name="itemName">Nome dell'item</param>
        protected ArchiviazionePelderoVenditeEngine(string itemName) : base(itemName)
        {
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// ArchiviazionePelderoVenditeEntity Entity
        /// </summary>
        protected ArchiviazionePelderoVenditeEntity Entity => mEntity as ArchiviazionePelderoVenditeEntity;
        #endregion
        #region Metodi

        /// <summary>
        /// Check entita
        /// </summary>
        /// <param name="messageList">Lista messaggi ritornata</param>
        /// <param name="action">Nome dell'azione</param>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            if (action == "Execute")
            {
                // Only a missing document type blocks Execute. The other filters can all be left
                // empty.
                if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
                    messageList.Add(new MessageItem("Selezionare un Tipo Documento.", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Metodo di elaborazione 
        /// </summary>
        /// <param name="key">Nome del'azione (Bottone)</param>
        /// <returns></returns>
        protected override ResultEntity Action(string key)
        {
            ResultEntity result = new ResultEntity();

            // Execute is the only action handled. Any other key returns null instead of an empty
            // result.
            if (key == "Execute")
            {
                EseguiExecute(result);
                return result;
            }


            return null;
        }
        /// <summary>
        /// Metodo per l'esecuzione univoca
        /// </summary>
        /// <param name="result"></param>
        private void EseguiExecute(ResultEntity result)
        {
            var parametri = new DataParameters();
            var db = DataDBFactory.DBCreate();
            var commandText = new StringBuilder();
            var tb = new System.Data.DataTable();

            // SqlComune returns the SELECT with its base WHERE clause. Each Where method returns
            // only " AND ..." fragments, which must be appended after it.
            commandText = SqlComune(ref parametri);


            // The Numerazione filter maps to a different column for each document type. DDT and
            // substitute variants share their base type's filter builder.
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    commandText.Append(WhereOffertaDiVendita(ref parametri).ToString());
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    commandText.Append(WhereOrdineDaCliente(ref parametri).ToString());
                    break;

                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.DDTSost:
                    commandText.Append(WhereDDTEmesso(ref parametri).ToString());
                    break;
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.FatturaSost:
                    commandText.Append(WhereFatturaEmessa(ref parametri).ToString());
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.NotaDiCreditoSost:
                    commandText.Append(WhereNotaDiCreditoEmessa(ref parametri).ToString());
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.RicevutaFiscaleSost:
                    commandText.Append(WhereRicevutaFiscale(ref parametri).ToString());
                    break;
                // Types without a case are queried with the common filters only.
                default:
                    break;
            }
            // The read fills a DataTable with every column of ATTDocTeste, so each row carries the
            // IdDoc, IdAnagrafica, NumeroDocumento and DataDocumento that the later steps read.
            db.ExecuteRead(tb, commandText.ToString(), parametri);
            if (tb.Rows.Count > 0)
            {
                // Documents are processed and flagged one at a time with no surrounding
                // transaction. If an exception stops the loop, the documents already handled stay
                // attached and flagged.
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    AllegaFincatoDocumento(db, dr);
                }
                // In the interpolated string the doubled braces produce a literal {0}, and the row
                // count is passed as the message argument.
                result.MessageList.Add(new MessageItem($"Sono stati elaborati {{0}} documenti", -1, MessageType.Info, new[] { tb.Rows.Count.ToString() }));
            }
            else
            {
                result.MessageList.Add(new MessageItem($"Non sono stati trovati documenti", -1, MessageType.Info));
            }
        }


        /// <summary>
        /// Builds the query shared by all document types. Each optional filter adds both its SQL
        /// condition and its parameter, so the text and the collection stay in step.
        /// </summary>
        private StringBuilder SqlComune(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            parametri.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)Entity.TipoDocumento));
            commandText.Clear();
            commandText.Append("SELECT T.*  ");
            commandText.Append("FROM ATTDocTeste T ");
            // FincatoAllegatoAuto = 0 excludes documents already archived, so running Execute
            // again picks up only new ones.
            commandText.Append("WHERE T.FincatoAllegatoAuto = 0 AND T.TipoDocumento = @TipoDocumento ");

            // An IdAnagrafica of 0 means no customer filter. The same value also controls the
            // language choice in AssegnaLingua.
            if (Entity.IdAnagrafica != 0)
            {
                commandText.Append(" AND  T.IdAnagrafica  = @IdAnagrafica ");
                parametri.Add(new DataParameter(nameof(Entity.IdAnagrafica), DataType.Int, Entity.IdAnagrafica));
            }

            // Each date bound is applied only when it is not the null date, so either end of the
            // range can be left open.
            if (!Entity.DataDocumentoDa.IsNullDate())
            {
                commandText.Append(" AND T.DataDocumento >= @DataDocumentoDa ");
                parametri.Add(new DataParameter("@DataDocumentoDa", DataType.Date, Entity.DataDocumentoDa));
            }

            if (!Entity.DataDocumentoA.IsNullDate())
            {
                commandText.Append(" AND T.DataDocumento <= @DataDocumentoA ");
                parametri.Add(new DataParameter("@DataDocumentoA", DataType.Date, Entity.DataDocumentoA));
            }
            // Document numbers are compared as strings, so the range follows string order rather
            // than numeric order.
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
            {
                commandText.Append(" AND T.NumeroDocumento >= @NumeroDocumentoDa ");
                parametri.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, Entity.NumeroDocumentoDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
            {
                commandText.Append(" AND T.NumeroDocumento <= @NumeroDocumentoA ");
                parametri.Add(new DataParameter("@NumeroDocumentoA", DataType.String, Entity.NumeroDocumentoA));
            }
            // The property filter compares CodProprieta against the text exactly as entered.
            if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
            {
                commandText.Append(" AND T.CodProprieta = @Proprieta ");
                parametri.Add(new DataParameter("@Proprieta", DataType.String, Entity.Proprieta));
            }

            return commandText;
        }


        /// <summary>
        /// For offers the numbering filter uses SezionaleIva. Only emission, sending and
        /// open/closed state are filterable for this type.
        /// </summary>
        private StringBuilder WhereOffertaDiVendita(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                commandText.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", DataType.String, Entity.Numerazione));
            }
            // A value of 2 leaves Emesso unfiltered. Any other value is bound as a Boolean against
            // the Emesso flag.
            if (Entity.StatoEmissione != 2)
            {
                commandText.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoInvio != 2)
            {
                commandText.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", DataType.Boolean, Entity.StatoInvio));
            }
            // StatoDocumento 0 keeps documents whose StatoChiusura is not 2, and 1 keeps only
            // those with StatoChiusura = 2. Any other value leaves closure unfiltered.
            switch (Entity.StatoDocumento)
            {
                case 0://APERTO
                    commandText.Append(" AND T.StatoChiusura <> 2 ");
                    break;
                case 1://CHIUSO
                    commandText.Append(" AND T.StatoChiusura = 2 ");
                    break;
                default:
                    break;
            }
            return commandText;
        }

        /// <summary>
        /// Customer orders filter the numbering on CodClasse and add the registration and print
        /// flags to the offer filters.
        /// </summary>
        private StringBuilder WhereOrdineDaCliente(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                commandText.Append(" AND T.CodClasse = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", DataType.String, Entity.Numerazione));
            }
            if (Entity.StatoEmissione != 2)
            {
                commandText.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", DataType.Boolean, Entity.StatoEmissione));
            }
            // As with the other tri-state filters, 2 means no filter on Registrato.
            if (Entity.StatoRegistrazione != 2)
            {
                commandText.Append(" AND T.Registrato = @StatoRegistrazione ");
                parametri.Add(new DataParameter("@StatoRegistrazione", DataType.Boolean, Entity.StatoRegistrazione));
            }
            if (Entity.StatoStampa != 2)
            {
                commandText.Append(" AND T.Stampato = @StatoStampa ");
                parametri.Add(new DataParameter("@StatoStampa", DataType.Boolean, Entity.StatoStampa));
            }
            if(Entity.StatoInvio != 2)
            {
                commandText.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", DataType.Boolean, Entity.StatoInvio));
            }
            switch (Entity.StatoDocumento)
            {
                case 0://APERTO
                    commandText.Append(" AND T.StatoChiusura <> 2 ");
                    break;
                case 1://CHIUSO
                    commandText.Append(" AND T.StatoChiusura = 2 ");
                    break;
                default:
                    break;
            }
            return commandText;
        }

        /// <summary>
        /// DDTs filter the numbering on the CodBollettario column and also filter the warehouse
        /// flag.
        /// </summary>
        private StringBuilder WhereDDTEmesso(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                commandText.Append(" AND T.CodBollettario = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", DataType.String, Entity.Numerazione));
            }
            if (Entity.StatoEmissione != 2)
            {
                commandText.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoStampa != 2)
            {
                commandText.Append(" AND T.Stampato = @StatoStampa ");
                parametri.Add(new DataParameter("@StatoStampa", DataType.Boolean, Entity.StatoStampa));
            }
            // Magazzino is filtered only for DDTs and, through WhereDocumentoVendita, for
            // invoices, credit notes and receipts.
            if (Entity.StatoMagazzino != 2)
            {
                commandText.Append(" AND T.Magazzino = @StatoMagazzino ");
                parametri.Add(new DataParameter("@StatoMagazzino", DataType.Boolean, Entity.StatoMagazzino));
            }
            if (Entity.StatoInvio != 2)
            {
                commandText.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", DataType.Boolean, Entity.StatoInvio));
            }
            switch (Entity.StatoDocumento)
            {
                case 0://APERTO
                    commandText.Append(" AND T.StatoChiusura <> 2 ");
                    break;
                case 1://CHIUSO
                    commandText.Append(" AND T.StatoChiusura = 2 ");
                    break;
                default:
                    break;
            }
            return commandText;
        }

        /// <summary>
        /// Invoices, credit notes and receipts share SezionaleIva numbering and the flag filters in
        /// WhereDocumentoVendita. Unlike the other types, they have no open/closed filter.
        /// </summary>
        private StringBuilder WhereFatturaEmessa(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                commandText.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", DataType.String, Entity.Numerazione));
            }

            // The StringBuilder returned by WhereDocumentoVendita is appended as text, and its
            // parameters land in the same collection through the ref argument.
            commandText.Append(WhereDocumentoVendita(ref parametri));
            return commandText;
        }

        private StringBuilder WhereNotaDiCreditoEmessa(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                commandText.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", DataType.String, Entity.Numerazione));
            }

            commandText.Append(WhereDocumentoVendita(ref parametri));

            return commandText;
        }

        /// <summary>
        /// Receipts use the same filters as invoices and credit notes.
        /// </summary>
        private StringBuilder WhereRicevutaFiscale(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                commandText.Append(" AND T.SezionaleIva = @Numerazione ");
                parametri.Add(new DataParameter("@Numerazione", DataType.String, Entity.Numerazione));
            }

            commandText.Append(WhereDocumentoVendita(ref parametri));
            return commandText;
        }

        /// <summary>
        /// Holds the five tri-state flag filters shared by invoices, credit notes and receipts.
        /// Each flag is added only when its value is not 2.
        /// </summary>
        private StringBuilder WhereDocumentoVendita(ref DataParameters parametri)
        {
            var commandText = new StringBuilder();
            if (Entity.StatoEmissione != 2)
            {
                commandText.Append(" AND T.Emesso = @StatoEmissione ");
                parametri.Add(new DataParameter("@StatoEmissione", DataType.Boolean, Entity.StatoEmissione));
            }
            if (Entity.StatoRegistrazione != 2)
            {
                commandText.Append(" AND T.Registrato = @StatoRegistrazione ");
                parametri.Add(new DataParameter("@StatoRegistrazione", DataType.Boolean, Entity.StatoRegistrazione));
            }
            if (Entity.StatoStampa != 2)
            {
                commandText.Append(" AND T.Stampato = @StatoStampa ");
                parametri.Add(new DataParameter("@StatoStampa", DataType.Boolean, Entity.StatoStampa));
            }
            if (Entity.StatoMagazzino != 2)
            {
                commandText.Append(" AND T.Magazzino = @StatoMagazzino ");
                parametri.Add(new DataParameter("@StatoMagazzino", DataType.Boolean, Entity.StatoMagazzino));
            }
            if (Entity.StatoInvio != 2)
            {
                commandText.Append(" AND T.Inviato = @StatoInvio ");
                parametri.Add(new DataParameter("@StatoInvio", DataType.Boolean, Entity.StatoInvio));
            }
            return commandText;
        }
        /// <summary>
        /// Prints the document's layout (fincato) to PDF, attaches the file to the document's card
        /// in the DMS as its primary attachment and marks the document FincatoAllegatoAuto, so a
        /// later run does not pick it again.
        /// </summary>
        private void AllegaFincatoDocumento(DataDB db, System.Data.DataRow dr)
        {
            // The IdDoc column identifies the document for the report, for the card attachment and
            // for the flag update.
            int idDocumento = dr.GetField<int>("IdDoc");
            // The report engine is chosen by a name derived from the document type, so each type
            // prints with its own layout.
            var engineReport = CreateEngine<FincatoDocumentoVenditaEngine>(UtilityGestionale.GetNomeFincato(Entity.TipoDocumento));
            // The report entity is first read with empty parameters and then narrowed to this
            // single document.
            var reportEntity = (FincatoDocumentiVenditaEntity)engineReport.ExecuteRead(new GenericParamEntity());
            ImpostaReportEntityFincato(reportEntity, idDocumento, dr.GetField<int>("IdAnagrafica"));
            // The PDF has to be written to disk before it is attached, because SaveCardAttachment
            // receives a file path.
            string filePath = EsportoFincatoDocumentoPDF(dr, engineReport, reportEntity);
            // The card is identified by the item name for the document type plus the document id
            // as a string.
            new DMSEngine().SaveCardAttachment(ItemName.GetItemName(Entity.TipoDocumento), idDocumento.ToString(), filePath, true);

            // The flag is set only after the attachment call returns. An exception in the steps
            // above therefore leaves the document unflagged, to be picked up again on the next
            // run.
            var parametri = new DataParameters();
            parametri.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));
            db.ExecuteCommand("UPDATE ATTDocTeste SET FincatoAllegatoAuto = 1 WHERE IdDoc = @IdDoc", parametri);
        }

        /// <summary>
        /// Sets only the fields this engine controls on the report entity: the document id, the
        /// date range and the language.
        /// </summary>
        private void ImpostaReportEntityFincato(FincatoDocumentiVenditaEntity reportEntity, int idDocumento, int idAnagrafica)
        {
            reportEntity.IdDocumento = idDocumento;
            // Both date bounds get the null date value, leaving IdDocumento as the only selector
            // set here.
            reportEntity.DaDataDocumento = DBHelper.NullDateValue;
            reportEntity.ADataDocumento = DBHelper.NullDateValue;
            reportEntity.Lingua = AssegnaLingua(idAnagrafica);
        }

        /// <summary>
        /// Being virtual, this method lets a derived engine change where or how the PDF is
        /// produced. It returns the path that is then attached.
        /// </summary>
        protected virtual string EsportoFincatoDocumentoPDF(System.Data.DataRow dr, FincatoDocumentoVenditaEngine engineReport, FincatoDocumentiVenditaEntity reportEntity)
        {
            // The file goes into the system temp folder under a name built from the document's
            // type, number and date.
            string temp = System.IO.Path.GetTempPath();
            string outpath;
            string fileName = GetFileName(dr);

            outpath = System.IO.Path.Combine(temp, fileName);
            var pdf = GetFilePDF(engineReport, reportEntity);
            pdf.BytesToFile(outpath);
            return outpath;
        }

        private static BinaryResultEntity GetFilePDF(FincatoDocumentoVenditaEngine engineReport, FincatoDocumentiVenditaEntity reportEntity)
        {
            return engineReport.Execute(reportEntity, ReportOuputType.PdfFormat);
        }

        /// <summary>
        /// Builds the file name from the type description, the document number and the formatted
        /// date. Characters that would act as path separators are replaced with dashes.
        /// </summary>
        private string GetFileName(System.Data.DataRow dr)
        {
            // Slashes are replaced here and backslashes further down. For example, number 12/B\1
            // becomes 12-B-1, so Path.Combine cannot read part of the number as a folder.
            string numeroDocumento = dr.GetField<string>("NumeroDocumento").Replace("/", "-");
            var formatInfo = CurrentUserContext.Data(UserContext.Current);
            // The date is formatted with the current user's format data, and any slash it contains
            // is replaced with a dash for the same reason.
            string fileName = UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true) + " N." + numeroDocumento.Replace("\\", "-") + " del " + dr.GetField<DateTime>("DataDocumento").ToString(formatInfo).Replace("/", "-") + ".pdf";

            return fileName;
        }

        /// <summary>
        /// The language defaults to "IT". The customer's own language is used only when the screen
        /// is filtered on a customer, the company parameter PelderoInLingua is on and the
        /// document's customer is found.
        /// </summary>
        private string AssegnaLingua(int idAnagrafica)
        {
            string lingua = "IT";

            // Entity.IdAnagrafica is the customer filter on the screen, while idAnagrafica is the
            // customer on the current document row.
            if (Entity.IdAnagrafica != 0
                && AlbeTorCommon.GetParametriAziendaVendite(AlbeTor).PelderoInLingua)
            {
                if (idAnagrafica != 0)
                {
                    var anaCli = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, idAnagrafica);
                    // When the customer is found, its Lingua value is used as it stands. When it
                    // is not found, the language stays IT.
                    if (anaCli is object)
                    {
                        lingua = anaCli.Lingua;
                    }
                }
            }

            return lingua;
        }
        #endregion
    }
}
