/*
 * Drives a screen that lists documents of one family and deletes the ones the user ticks. Read
 * sets default document-date and registration-date ranges, each computed by DateUtility from the
 * application date in UserContext. The Refresh action fills a temp table from a stored procedure
 * chosen by TipoFamiglia. The Cancella action reads the rows flagged IsSelected from that same
 * table, deletes each document through one DocumentoOperativoEngine, collects per-document
 * messages and then rebuilds the table. Cancella relies on an earlier Refresh having created
 * Entity.Documenti.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Operativi
{
    public class CancellazioneDocumentiEngine : ActionViewEngineBase
    {
        protected CancellazioneDocumentiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Uses an "as" cast, so it yields null rather than throwing when mEntity holds another
        /// entity type.
        /// </summary>
        protected CancellazioneDocumentiEntity Entity
        {
            get { return mEntity as CancellazioneDocumentiEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read must run first so that mEntity exists before the date filters are
            // written to it.
            base.Read(param);
            Entity.DaDataDocumento = Pellarex.Common.DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataDocumento = Pellarex.Common.DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

            Entity.DaDataRegistrazione = Pellarex.Common.DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataRegistrazione = Pellarex.Common.DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            return Entity;
        }

        /// <summary>
        /// Action names other than Refresh and Cancella fall through and return an empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    Refresh(result, false);
                    break;
                case "Cancella":
                    {
                        DataDB db = DataDBFactory.DBCreate();
                        StringBuilder sb = new StringBuilder();
                        // Reads back the current temp table, so only rows the user flagged in the
                        // grid are selected.
                        sb.AppendFormat("SELECT * FROM {0} ", Entity.Documenti.TableName);
                        sb.AppendFormat("WHERE IsSelected = 1 ");

                        List<RigaDocumentoDaCancellare> selezionati = db.ExecuteRead<List<RigaDocumentoDaCancellare>>(sb.ToString());
                        // With no rows selected, the method warns and returns without deleting
                        // anything and without refreshing.
                        if (selezionati.Count == 0)
                        {
                            result.MessageList.Add(new MessageItem("Selezionare almeno una documento da cancellare", -1, MessageType.Warning));
                            return result;
                        }

                        // A single engine for the document type is reused for every selected row,
                        // and each ExecuteRead loads the next document into it.
                        DocumentoOperativoEngine engine = CreateEngine<DocumentoOperativoEngine>(ItemName.GetItemName(Entity.TipoDocumento));
                        foreach (RigaDocumentoDaCancellare riga in selezionati)
                        {
                            DocumentoOperativoEntity DocEntity = engine.ExecuteRead<DocumentoOperativoEntity>(riga.IdDoc, false);
                            // The loaded document is marked Deleted, so the check and update below
                            // run on it as a deletion.
                            DocEntity.EntityState = CardEntityState.Deleted;
                            MessageList bloccante = engine.ExecuteCheckEntity();
                            // Blocking messages skip only this document; the loop goes on with the
                            // remaining rows.
                            if (bloccante.Count == 0)
                            {
                                ResultEntity res = engine.ExecuteUpdate();
                                if (!res.MessageList.IsEmpty)
                                {
                                    foreach (var m in res.MessageList)
                                    {
                                        StringBuilder msgPrefix = new StringBuilder();
                                        // Each message is prefixed so the user can tell which
                                        // document it belongs to, for example "Documento Nr. 12
                                        // del <date> - " followed by the message text.
                                        msgPrefix.AppendFormat("Documento Nr. {0} del {1} - ", DocEntity.NumeroDocumento, DocEntity.DataDocumento.ToShortDateString());
                                        result.MessageList.Add(new MessageItem(msgPrefix.ToString() + m.Text, -1, m.Type));
                                    }
                                }
                            }
                            else
                            {
                                foreach (var m in bloccante)
                                {
                                    StringBuilder msgPrefix = new StringBuilder();
                                    msgPrefix.AppendFormat("Documento Nr. {0} del {1} - ", DocEntity.NumeroDocumento, DocEntity.DataDocumento.ToShortDateString());
                                    result.MessageList.Add(new MessageItem(msgPrefix.ToString() + m.Text, -1, m.Type));
                                }
                            }
                        }
                        // Passing true stops a list emptied by the deletions from raising the "no
                        // documents found" warning.
                        Refresh(result, true);
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the Documenti temp table from scratch, dropping the previous one first, and
        /// fills it sorted by DataDocumento then NumeroDocumento.
        /// </summary>
        protected virtual ResultEntity Refresh(ResultEntity result, bool afterDelete)
        {
            if (Entity.Documenti != null)
            {
                DropTempTable(Entity.Documenti);
            }

            DataParameters parameters = Entity.GetDataParameters("Refresh");
            TempTable temp = null;
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    temp = CreateTempTableSP<RigaDocumentoDaCancellare>("Documenti", "ATTReadCancellazioneDocumenti", parameters, "DataDocumento, NumeroDocumento");
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    temp = CreateTempTableSP<RigaDocumentoDaCancellare>("Documenti", "PASReadCancellazioneDocumenti", parameters, "DataDocumento, NumeroDocumento");
                    break;
            }
            // When the result is empty on a normal refresh, the user gets a warning and no table
            // is returned; after a deletion, even an empty table is returned so the grid is
            // replaced.
            if (temp.IsEmpty && !afterDelete)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
            }
            else
            {
                result.Data.Add(temp);
            }

            return result;
        }
    }
}
