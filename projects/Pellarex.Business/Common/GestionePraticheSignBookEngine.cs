/*
 * Drives a data view that manages SignBook signing practices for PDF documents tracked in
 * DMSDocInfo. Read runs a chain of checks: portal connection, licenses, document management and
 * operator type. The first check that fails sets a blocking flag on the entity. Each grid is a
 * temp table built by CaricaDati, one per StatoPraticaSignBook state, and stored on the entity.
 * Refresh fills the DaProcessare grid at once and registers the other three as lazy grids, which
 * OnLoadLazyPagedData builds by name. Row actions first call CheckSelezione, then read the
 * selected rows from the temp tables and call SignBookDataLayer for each practice, gathering
 * errors into the MessageList. Finally PulisciGriglie recreates all four grids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Servizi;

namespace Pellarex.Common
{
    public class GestionePraticheSignBookEngine : DataViewEngineBase
    {
        protected GestionePraticheSignBookEngine(string itemName) : base(itemName)
        {

        }
        public GestionePraticheSignBookEntity Entity
        {
            get {
                return mEntity as GestionePraticheSignBookEntity;
            }
        }

        /// <summary>
        /// The checks run in a fixed order and each failure returns at once, so at most one
        /// blocking flag is set here. For example, a portal connection error sets only
        /// BloccaMascheraCredenzialiErrate, and the license checks never run.
        /// </summary>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var sbDataLayer = CreateDataLayer<SignBookDataLayer>("SignBookDataLayer");

            var resultEntity = sbDataLayer.CheckConnessionePortale();

            if (resultEntity.HasErrors)
            {
                Entity.BloccaMascheraCredenzialiErrate = true;
                return Entity;
            }

            if (!LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
            {
                Entity.BloccaMascheraLicenza = true;
                return Entity;
            }
            // This blocks only when both hold: the GestioneDocumentale module is not licensed and
            // the database has DMSType.None. Either a licensed module or a configured DMS lets the
            // view open.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale)
                && UserContext.Current.DatabaseInfo.DMSType == DMSType.None)
            {
                Entity.BloccaMascheraNoDMS = true;
                return Entity;
            }

            var operatoreSignBook = AlbeTorCommon.GetOperatoreSignBook(AlbeTor, UserContext.Current.User);

            // The current user must map to a valid SignBook operator of type Backoffice. An
            // invalid operator or any other operator type blocks the view.
            if (!operatoreSignBook.IsValid || (operatoreSignBook.IsValid && operatoreSignBook.TipoUtenteSignBook != TipoUtenteSignBook.Backoffice))
            {
                Entity.BloccaMascheraOperatoreSignBook = true;
                return Entity;
            }

            return Entity;
        }

        /// <summary>
        /// Action names that match no case return an empty ResultEntity with no data and no
        /// messages.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();
            switch (actionName)
            {
                case "Refresh":
                    // Only the DaProcessare grid is built now. The three LazyPagedData entries
                    // carry names that OnLoadLazyPagedData later resolves into their temp tables.
                    CaricaDati(StatoPraticaSignBook.DaProcessare, false, resultEntity);
                    resultEntity.Data.Add(new LazyPagedData("TemporaneoPraticheInEsecuzione"));
                    resultEntity.Data.Add(new LazyPagedData("TemporaneoPraticheCompletate"));
                    resultEntity.Data.Add(new LazyPagedData("TemporaneoPraticheInErrore"));
                    break;
                case "AggiornaStato":
                    CheckSelezione(actionName, resultEntity.MessageList);
                    if (!resultEntity.MessageList.IsEmpty) return resultEntity;
                    AggiornaDati(resultEntity);
                    // The success message is added only when AggiornaDati reported no errors. The
                    // grids are then recreated in either case.
                    if (resultEntity.MessageList.IsEmpty) resultEntity.MessageList.Add(new MessageItem("Aggiornamento eseguito con successo", -1, MessageType.Info));
                    PulisciGriglie(resultEntity);
                    break;
                case "GeneraPratica":
                    // This case returns only the messages from the selection check and performs no
                    // further step.
                    CheckSelezione(actionName, resultEntity.MessageList);
                    return resultEntity;
                case "CancellaPratiche":
                    CheckSelezione(actionName, resultEntity.MessageList);
                    if (!resultEntity.MessageList.IsEmpty) return resultEntity;
                    CancellaPratiche(resultEntity);
                    if (resultEntity.MessageList.IsEmpty) resultEntity.MessageList.Add(new MessageItem("Eliminazione pratiche eseguita con successo", -1, MessageType.Info));
                    PulisciGriglie(resultEntity);
                    break;
                case "PulisciGriglie":
                    PulisciGriglie(resultEntity);
                    break;
            }

            return resultEntity;
        }

        /// <summary>
        /// Names must match those registered in Refresh. Any other name returns the current
        /// DaProcessare grid without building it again.
        /// </summary>
        protected override AbstractPagedData OnLoadLazyPagedData(string name) 
        {
            switch (name)
            {
                case "TemporaneoPraticheInEsecuzione":
                    CaricaDati(StatoPraticaSignBook.InEsecuzione, false);
                    return Entity.TemporaneoPraticheInEsecuzione;
                case "TemporaneoPraticheCompletate":
                    CaricaDati(StatoPraticaSignBook.Completata, false);
                    return Entity.TemporaneoPraticheCompletate;
                case "TemporaneoPraticheInErrore":
                    CaricaDati(StatoPraticaSignBook.InErrore, false);
                    return Entity.TemporaneoPraticheInErrore;
            }

            return Entity.TemporaneoPraticheDaProcessare;
        }

        /// <summary>
        /// Lists the DMS documents linked to a practice through IdPraticaFirmaSignBook. The
        /// practice id is passed as a parameter, not concatenated into the SQL.
        /// </summary>
        private List<RigaDocumentoSignBook> GetFilesSignBook(string idPratica)
        {
            DataDB db = DataDBFactory.DBCreate();
            string query = @"SELECT IDDoc, IdFileSignBook
                           FROM DMSDocInfo
                           WHERE IdPraticaFirmaSignBook = @IdPraticaSignBook";

            DataParameter dataParameters = new DataParameter("IdPraticaSignBook", DataType.String, idPratica);

            return db.ExecuteRead<List<RigaDocumentoSignBook>>(query, dataParameters);
        }

        /// <summary>
        /// With pulisciGriglie set to true, CaricaDati appends "AND 0 = 1". That makes every WHERE
        /// false, so each of the four temp tables is recreated with its columns but no rows, and
        /// each is added to resultEntity.Data.
        /// </summary>
        private void PulisciGriglie(ResultEntity resultEntity)
        {
            CaricaDati(StatoPraticaSignBook.DaProcessare, true, resultEntity);
            CaricaDati(StatoPraticaSignBook.InEsecuzione, true, resultEntity);
            CaricaDati(StatoPraticaSignBook.Completata, true, resultEntity);
            CaricaDati(StatoPraticaSignBook.InErrore, true, resultEntity);
        }

        /// <summary>
        /// Reads the rows selected in the InEsecuzione grid and asks the portal for the status of
        /// each practice. A practice that returns errors gets one message per error and is skipped.
        /// For a practice now Completata, each linked document is downloaded and written back as
        /// its DMS attachment.
        /// </summary>
        private void AggiornaDati(ResultEntity resultEntity)
        {
            var sbDataLayer = CreateDataLayer<SignBookDataLayer>("SignBookDataLayer");
            DataDB db = DataDBFactory.DBCreate();

            string query = @"SELECT IdPraticaFirmaSignBook FROM " + Entity.TemporaneoPraticheInEsecuzione.TableName + " WHERE IsSelected = 1";

            var praticheInEsecuzione = db.ExecuteRead<List<RigaPraticheSignBook>>(query);

            foreach (RigaPraticheSignBook riga in praticheInEsecuzione)
            {
                var risultatoPratica = sbDataLayer.AggiornaStatoPratica(riga.IdPratica);

                if (risultatoPratica.HasErrors)
                {
                    foreach (var err in risultatoPratica.MsgList)
                    {
                        string messaggio = string.Format("Errore aggiornamento per la riga {0}: {1}", riga.NrRigaTemporaneo, err.Text);

                        // When the returned status is InErrore, the message names the practice
                        // code instead of carrying the row number and error text. One such message
                        // is still added for each error item.
                        if (risultatoPratica.StatoPratica == StatoPraticaSignBook.InErrore)
                            messaggio = "Errore segnalato per la pratica " + riga.CodicePraticaFirma;

                        MessageItem msg = new MessageItem(messaggio, -1);

                        resultEntity.MessageList.Add(msg);
                    }

                    continue; //se si sono presentati errori in precedenza, passa alla pratica successiva
                }

                // Files are fetched only for Completata practices. Practices that report another
                // status without errors produce no message and no file change.
                if (risultatoPratica.StatoPratica == StatoPraticaSignBook.Completata) //aggiorna i file se la pratica è conclusa con successo
                {
                    var files = GetFilesSignBook(riga.IdPratica);

                    foreach (var file in files)
                    {
                        var risultatoFile = sbDataLayer.GetDocumentoPratica(riga.IdPratica, file.IdFileSignBook);

                        if (risultatoFile.HasErrors)
                        {
                            foreach (var err in risultatoFile.MsgList)
                            {
                                MessageItem msg = new MessageItem(string.Format("Errore aggiornamento per la riga {0}: {1}", riga.NrRigaTemporaneo, err.Text), -1);
                                resultEntity.MessageList.Add(msg);
                            }

                            // A failing file does not stop the others: its errors are recorded and
                            // the loop moves to the next document of the same practice.
                            continue; //se ci sono problemi con un file passa al successivo
                        }

                        // The payload arrives as Base64 text. Convert.FromBase64String throws
                        // FormatException on malformed input, and nothing in this loop catches it.
                        byte[] contenutoFile = Convert.FromBase64String(risultatoFile.ServiceResponse.MSG.FILEB64);  //scrivo il buffer del contenuto

                        DMSEngine dmsEngine = new DMSEngine();
                        dmsEngine.UpdateAttachment(file.IdDoc, contenutoFile);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the selected practices from the grid currently shown (DynamicVisualizzato). It
        /// cancels each one on the portal with the operator's CodiceFiscaleSignBook and records any
        /// errors without stopping the loop.
        /// </summary>
        private void CancellaPratiche(ResultEntity resultEntity)
        {
            var sbDataLayer = CreateDataLayer<SignBookDataLayer>("SignBookDataLayer");
            DataDB db = DataDBFactory.DBCreate();
            string query = string.Empty;

            var praticheInEsecuzione = new List<RigaPraticheSignBook>();
            var praticheInErrore = new List<RigaPraticheSignBook>();

            // Both lists start empty and each is filled only when DynamicVisualizzato matches its
            // grid. With any other view value, nothing is cancelled.
            if (Entity.DynamicVisualizzato == TipoDynamicSignBook.InEsecuzione
                && Entity.TemporaneoPraticheInEsecuzione != null && !string.IsNullOrWhiteSpace(Entity.TemporaneoPraticheInEsecuzione.TableName))
            {
                query = @"SELECT IdPraticaFirmaSignBook FROM " + Entity.TemporaneoPraticheInEsecuzione.TableName + " WHERE IsSelected = 1";

                praticheInEsecuzione = db.ExecuteRead<List<RigaPraticheSignBook>>(query);
            }

            if (Entity.DynamicVisualizzato == TipoDynamicSignBook.InErrore
                && Entity.TemporaneoPraticheInErrore != null && !string.IsNullOrWhiteSpace(Entity.TemporaneoPraticheInErrore.TableName))
            {
                query = @"SELECT IdPraticaFirmaSignBook FROM " + Entity.TemporaneoPraticheInErrore.TableName + " WHERE IsSelected = 1";

                praticheInErrore = db.ExecuteRead<List<RigaPraticheSignBook>>(query);
            }

            var praticheDaCancellare = new List<RigaPraticheSignBook>(praticheInEsecuzione);
            praticheDaCancellare.AddRange(praticheInErrore);

            SignBookServiceResult risultatoPratica;

            // The operator is looked up once, and its CodiceFiscaleSignBook is reused for every
            // cancellation.
            var operatoreSignBook = AlbeTorCommon.GetOperatoreSignBook(AlbeTor, UserContext.Current.User);

            foreach (var riga in praticheDaCancellare)
            {
                risultatoPratica = sbDataLayer.CancellaPratica(riga.IdPratica, operatoreSignBook.CodiceFiscaleSignBook);

                if (risultatoPratica.HasErrors)
                {
                    foreach (var err in risultatoPratica.MsgList)
                    {
                        string messaggio = string.Format("Errore eliminazione riga {0}: {1}", riga.NrRigaTemporaneo, err.Text);

                        MessageItem msg = new MessageItem(messaggio, -1);

                        resultEntity.MessageList.Add(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Passes a throwaway ResultEntity, so the new grid is stored only on Entity.
        /// OnLoadLazyPagedData uses this overload and returns the entity property itself.
        /// </summary>
        private void CaricaDati(StatoPraticaSignBook statoPratica, bool pulisciGriglie)
        {
            CaricaDati(statoPratica, pulisciGriglie, new ResultEntity());
        }

        /// <summary>
        /// Builds a SELECT INTO TempTablePlaceHolder for the requested state, restricted to PDF
        /// documents whose class has AbilitaSignBook = 1. CreateTempTable then materializes it
        /// under the grid name that belongs to that state.
        /// </summary>
        private void CaricaDati(StatoPraticaSignBook statoPratica, bool pulisciGriglie, ResultEntity resultEntity)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("StatoFirmaSignBook", DataType.Int, statoPratica));

            string query = string.Empty;
            // An empty clause keeps the normal filter. "AND 0 = 1" keeps the table shape but
            // returns zero rows.
            string clausolaPuliziaGriglie = pulisciGriglie ? "AND 0 = 1" : string.Empty;

            if (statoPratica == StatoPraticaSignBook.DaProcessare)
            {
                // The DaProcessare grid holds one row per document. NrRigaTemporaneo runs from 1
                // upward in IdDoc order, so documents 7, 12 and 30 get numbers 1, 2 and 3.
                query = @"SELECT NrRigaTemporaneo = ROW_NUMBER() OVER(ORDER BY DI.IdDoc), DI.IdDoc, 
	                            DI.Nome, DI.Descrizione, DC.Descrizione AS DescrizioneClasse
                         INTO " + TempTablePlaceHolder + @" 
                         FROM DMSDocInfo DI
                         INNER JOIN DMSClassi DC
	                         ON DI.IDClasse = DC.IDClasse
                         WHERE DI.StatoFirmaSignBook = @StatoFirmaSignBook AND DC.AbilitaSignBook = 1 AND DI.Estensione = 'PDF' " + clausolaPuliziaGriglie + @" 
                         ORDER BY DI.IdDoc";
            }
            else //aggiorna le altre griglie
            {
                // The other grids hold one row per distinct combination of the grouped columns.
                // For example, three PDFs sharing a practice code, state and IdPratica, matched to
                // one DMSPraticheSignBook row, collapse into a single numbered row. The LEFT JOIN
                // keeps documents with no practice record, showing null details.
                query = @"SELECT NrRigaTemporaneo = ROW_NUMBER() OVER(ORDER BY DI.CodicePraticaFirmaSignBook), 
                                DI.CodicePraticaFirmaSignBook, DI.StatoFirmaSignBook, DI.IdPraticaFirmaSignBook, 
	                            DP.Url, DP.Descrizione, DataInvioDescrizione = FORMAT(DP.DataInvio, 'dd/MM/yyyy hh:mm'), DP.PrimoFirmatario, DP.DescrizioneTipoFirma, DP.NumeroDocumenti, DP.Errore
                        INTO " + TempTablePlaceHolder + @" 
                        FROM DMSDocInfo DI
                        INNER JOIN DMSClassi DC
	                        ON DI.IDClasse = DC.IDClasse
                        LEFT JOIN DMSPraticheSignBook DP
	                        ON DI.IdPraticaFirmaSignBook = DP.IdPratica
                        WHERE DI.StatoFirmaSignBook = @StatoFirmaSignBook AND DC.AbilitaSignBook = 1 AND DI.Estensione = 'PDF' " + clausolaPuliziaGriglie + @" 
                        GROUP BY DI.CodicePraticaFirmaSignBook, DI.StatoFirmaSignBook, DI.IdPraticaFirmaSignBook,  
                                DP.Url, DP.Descrizione, DP.DataInvio, DP.PrimoFirmatario, DP.DescrizioneTipoFirma, DP.NumeroDocumenti, DP.Errore
                        ORDER BY DI.CodicePraticaFirmaSignBook, DI.StatoFirmaSignBook, DI.IdPraticaFirmaSignBook, 
                                DP.Url, DP.Descrizione, DP.DataInvio, DP.PrimoFirmatario, DP.DescrizioneTipoFirma, DP.NumeroDocumenti, DP.Errore";
            }

            // Each state replaces its own entity property and adds that table to
            // resultEntity.Data. The table names here are the same ones OnLoadLazyPagedData
            // matches.
            switch (statoPratica)
            {
                case StatoPraticaSignBook.DaProcessare:
                    Entity.TemporaneoPraticheDaProcessare = CreateTempTable<RigaFileDaProcessareSignBook>("TemporaneoPraticheDaProcessare", query, dataParameters);
                    resultEntity.Data.Add(Entity.TemporaneoPraticheDaProcessare);
                    break;
                case StatoPraticaSignBook.Completata:
                    Entity.TemporaneoPraticheCompletate = CreateTempTable<RigaPraticheSignBook>("TemporaneoPraticheCompletate", query, dataParameters);
                    resultEntity.Data.Add(Entity.TemporaneoPraticheCompletate);
                    break;
                case StatoPraticaSignBook.InEsecuzione:
                    Entity.TemporaneoPraticheInEsecuzione = CreateTempTable<RigaPraticheSignBook>("TemporaneoPraticheInEsecuzione", query, dataParameters);
                    resultEntity.Data.Add(Entity.TemporaneoPraticheInEsecuzione);
                    break;
                case StatoPraticaSignBook.InErrore:
                    Entity.TemporaneoPraticheInErrore = CreateTempTable<RigaPraticheSignBook>("TemporaneoPraticheInErrore", query, dataParameters);
                    resultEntity.Data.Add(Entity.TemporaneoPraticheInErrore);
                    break;
            }
        }

        /// <summary>
        /// Adds a warning when the relevant grid has no row with IsSelected = 1. A missing temp
        /// table, or one with no name, counts as no selection.
        /// </summary>
        private void CheckSelezione(string actionName, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            string tableName = string.Empty;
            string query = string.Empty;
            DataTable dt = new DataTable();

            switch (actionName)
            {
                case "GeneraPratica":
                    if (Entity.TemporaneoPraticheDaProcessare != null && !string.IsNullOrWhiteSpace(Entity.TemporaneoPraticheDaProcessare.TableName))
                    {
                        tableName = Entity.TemporaneoPraticheDaProcessare.TableName;
                        query = @"SELECT IsSelected
                             FROM " + tableName + @"                            
                             WHERE IsSelected = 1";

                        db.ExecuteRead(dt, query);
                        // break leaves the switch with no message once at least one row is
                        // selected.
                        if (dt.Rows.Count > 0) break;
                        messageList.Add(new MessageItem("Selezionare almeno una riga da allegare alla pratica", -1, MessageType.Warning));
                        return;
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Selezionare almeno una riga da allegare alla pratica", -1, MessageType.Warning));
                        return;
                    }
                case "AggiornaStato":
                    if (Entity.TemporaneoPraticheInEsecuzione != null && !string.IsNullOrWhiteSpace(Entity.TemporaneoPraticheInEsecuzione.TableName))
                    {
                        tableName = Entity.TemporaneoPraticheInEsecuzione.TableName;
                        query = @"SELECT IsSelected
                             FROM " + tableName + @"                            
                             WHERE IsSelected = 1";

                        db.ExecuteRead(dt, query);
                        if (dt.Rows.Count > 0) break;
                        messageList.Add(new MessageItem("Selezionare almeno una riga da aggiornare", -1, MessageType.Warning));
                        return;
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Selezionare almeno una riga da aggiornare", -1, MessageType.Warning));
                        return;
                    }
                // Only the grid matching DynamicVisualizzato is counted. If the view shows neither
                // grid, countRighe stays 0 and the warning is raised.
                case "CancellaPratiche":

                    int countRighe = 0;

                    if (Entity.DynamicVisualizzato == TipoDynamicSignBook.InEsecuzione
                        && Entity.TemporaneoPraticheInEsecuzione != null && !string.IsNullOrWhiteSpace(Entity.TemporaneoPraticheInEsecuzione.TableName))
                    {
                        tableName = Entity.TemporaneoPraticheInEsecuzione.TableName;
                        query = @"SELECT IsSelected
                             FROM " + tableName + @"                            
                             WHERE IsSelected = 1";

                        db.ExecuteRead(dt, query);
                        countRighe = dt.Rows.Count;
                    }
                    if (Entity.DynamicVisualizzato == TipoDynamicSignBook.InErrore
                    && Entity.TemporaneoPraticheInErrore != null && !string.IsNullOrWhiteSpace(Entity.TemporaneoPraticheInErrore.TableName))
                    {
                        // A fresh DataTable makes the count reflect only this query, not rows left
                        // over from an earlier read into dt.
                        dt = new DataTable();

                        tableName = Entity.TemporaneoPraticheInErrore.TableName;
                        query = @"SELECT IsSelected
                             FROM " + tableName + @"                            
                             WHERE IsSelected = 1";

                        db.ExecuteRead(dt, query);
                        countRighe = dt.Rows.Count;
                    }

                    if (countRighe == 0) messageList.Add(new MessageItem("Selezionare almeno una riga da eliminare", -1, MessageType.Warning));
                    break;
            }
        }
    }
}
