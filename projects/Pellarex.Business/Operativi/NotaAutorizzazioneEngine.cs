/*
 * Modal engine that collects an authorization note and operator for one or more documents, and
 * handles a linked SignBook signing case when one document is selected. Read copies the parameters
 * and, for a single document, works out the user's signer role from the authorization table and
 * looks in DMSDocInfo for a signing case and an attachment. On Ok without SignBook, a first or
 * second signer with an attachment must have a case. Its state is then refreshed through
 * SignBookDataLayer and, once completed, each signed file is downloaded as Base64 and written over
 * its DMS attachment. The Firma action returns the signing URL for the user's role.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using System.Data;

namespace Pellarex.Operativi
{

    public class NotaAutorizzazioneEngine : ModalEngineBase
    {
        /// <summary>
        /// Filled by RecuperaInfoPraticaURL and read by the Firma action straight after.
        /// </summary>
        private string mUrl=string.Empty;
        /// <summary>
        /// Case id read from DMSDocInfo, shared between the Ok path, RecuperaInfoPraticaURL and the
        /// SignBook data layer calls.
        /// </summary>
        private string mIdPratica = string.Empty;
        protected NotaAutorizzazioneEngine(string itemName) : base(itemName)
        {
        }

        protected NotaAutorizzazioneEntity Entity => mEntity as NotaAutorizzazioneEntity;


        /// <summary> Legge la entity</summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            var parametri = param as NotaAutorizzazioneParamEntity;
            Entity.TipoOperazione = parametri.TipoOperazione;
            Entity.TipoFamiglia = parametri.TipoFamiglia;
            Entity.InserimentoNota = parametri.InserimentoNota;
            Entity.Utente = parametri.Operatore;
            Entity.DocumentiSelezionati = parametri.DocumentiSelezionatiDaAutorizzare;
            Entity.RigaDocdaAutorizzare = parametri.RigaDocdaAutorizzare;

            // With more than one selected document no role, case or attachment is looked up, and
            // EsistePratica is forced to false.
            if (Entity.DocumentiSelezionati.Count > 1)
            {
                 Entity.EsistePratica = false; 
            }
            else
            {
                // With one document but no row to authorize, role, case and attachment are left as
                // they are.
                if (Entity.RigaDocdaAutorizzare != null)
                {
                    // The role is read after Utente is copied, because it matches rows on that
                    // user.
                    Entity.TipoFirmatarioSignBook = LeggiTipoFimatario();
                    // A case exists when DMSDocInfo gives a non-empty case id for the document.
                    Entity.EsistePratica = !string.IsNullOrEmpty(LeggoIdPratica(Entity.RigaDocdaAutorizzare.IdDoc)) ? true : false;
                    // True when any DMS record is linked to the document, with none of the state
                    // filters used for the case id.
                    Entity.EsisteAllegato = LeggoIdDoc(Entity.RigaDocdaAutorizzare.IdDoc);
                }
            }
            return mEntity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            // After the base checks, only the authorization with SignBook requires a user; a
            // missing one adds an Error message.
            base.CheckEntity(messageList);

            if (messageList == null)
                messageList = new MessageList();

            if (Entity.TipoOperazione == TipoOperazioneAutorizzazione.AutorizzaConSB)
            {
                if (string.IsNullOrEmpty(Entity.Utente))
                    messageList.Add(new MessageItem("Inserire un utente/operatore", -1, MessageType.Error));
            
                return;
            }
        }

        /// <summary> Azione Ok/Annulla</summary>
        protected override ResultEntity Action(string actionName)
        {
            NotaAutorizzazioneResult result = new NotaAutorizzazioneResult();
            switch (actionName)
            {
                case "Ok":
                    // Only the authorization without SignBook goes through the case checks; other
                    // operations, users without a first or second signer role, and documents
                    // without an attachment fall through to returning the note and operator.
                    if (Entity.TipoOperazione == TipoOperazioneAutorizzazione.AutorizzaSenzaSB)
                    {
                        if (Entity.EsisteAllegato && (Entity.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Primo || Entity.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Secondo))
                        {
                            if (!Entity.EsistePratica)
                            {
                                // A signer whose document has an attachment but no case gets this
                                // error and no note.
                                result.MessageList.Add(new MessageItem("Non è possibile autorizzare, occorre prima creare la pratica ", -1, MessageType.Error));
                                return result;

                            }
                            else 
                            {
                                if (Entity.EsistePratica)
                                {
                                    // The case id is read again from DMSDocInfo because Read keeps
                                    // only whether it exists.
                                    mIdPratica = LeggoIdPratica(Entity.RigaDocdaAutorizzare.IdDoc);
                                }

                                var dl = CreateDataLayer<SignBookDataLayer>("SignBookDataLayer");
                                // Refreshes the case from SignBook; the result carries the errors,
                                // the case state and the service response.
                                var risultatoDL = dl.AggiornaStatoPratica(mIdPratica);
                                if (risultatoDL.HasErrors)
                                {
                                    foreach (var item in risultatoDL.MsgList)
                                    {
                                        string errore = string.Empty;
                                        // Each error adds one message; its text names the case
                                        // only when the state is InErrore and is empty otherwise.
                                        if (risultatoDL.StatoPratica == StatoPraticaSignBook.InErrore)
                                        {
                                            errore = "Errore segnalato per la pratica " + mIdPratica;
                                        }
                                        var res = new MessageItem(errore);
                                        result.MessageList.Add(res);
                                    }
                                }
                                else
                                {
                                    // Signed files are downloaded only for a completed case; any
                                    // other state adds the error below.
                                    if (risultatoDL.StatoPratica == StatoPraticaSignBook.Completata)
                                    {

                                        // Every DMS record bound to the case is processed, so a
                                        // case with several documents updates each attachment.
                                        var listaDocumenti = GetFilesSignBook(mIdPratica);
                                        foreach (var doc in listaDocumenti)
                                        {
                                            risultatoDL = dl.GetDocumentoPratica(mIdPratica, doc.IdFileSignBook);
                                            if (risultatoDL.HasErrors)
                                            {
                                                foreach (var item in risultatoDL.MsgList)
                                                {
                                                    var res = new MessageItem("Errore aggiornamento pratica " + mIdPratica + ": " + item.Text);
                                                    result.MessageList.Add(res);
                                               }
                                                // A failed download adds its messages and moves on,
                                                // so the remaining files are still updated.
                                                continue;
                                            }
                                            
                                                // The signed file arrives Base64-encoded in the
                                                // response and replaces the DMS attachment with the
                                                // record's IdDoc.
                                                byte[] fileInByte = Convert.FromBase64String(risultatoDL.ServiceResponse.MSG.FILEB64);
                                                DMSEngine DmsMotore = new DMSEngine();
                                                DmsMotore.UpdateAttachment(doc.IdDoc, fileInByte);
                                        
                                        
                                        }
                                    }
                                    else
                                    {
                                        result.MessageList.Add(new MessageItem("Non è possibile autorizzare, occorre prima completare la pratica ", -1, MessageType.Error));
                                    }
                                }
                                // After the SignBook work the result is returned without the note
                                // and operator.
                                return result;
                            }
                        }
                    }
                    result.Nota = Entity.NotaAutorizzazione;
                    result.Operatore = Entity.Utente;
                    return result;

                case "Firma":
             
                    // Without a case or URL the result carries an error instead of the Url entry.
                    RecuperaInfoPraticaURL();
                    if (!string.IsNullOrEmpty(mUrl))
                        result.Data.Add("Url",mUrl);
                    else
                        result.MessageList.Add(new MessageItem("Impossibile recuperare la pratica", -1, MessageType.Error));

                    return result;

            }

            return result;
        }


        private void RecuperaInfoPraticaURL()
        {
            DataDB db = EstroAF.DataDBFactory.DBCreate();
            
            // Only a positive document id is looked up, so mIdPratica and mUrl keep their values
            // otherwise.
            if (Entity.RigaDocdaAutorizzare.IdDoc > 0)
            {
                mIdPratica = LeggoIdPratica(Entity.RigaDocdaAutorizzare.IdDoc);
                if (!string.IsNullOrEmpty(mIdPratica))
                {
                    // Which URL column is read depends on the role found in Read.
                    mUrl = LeggoURL(mIdPratica, Entity.TipoFirmatarioSignBook);
                }
            }
            
        }

        private Enum.TipoFirmatarioSignBook LeggiTipoFimatario()
        {
            DataDB db = EstroAF.DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            // Active-cycle documents read ATTDocAutorizzazioni; every other family reads
            // PASDocAutorizzazioni.
            sql.AppendFormat("SELECT * FROM {0} ", Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocAutorizzazioni" : "PASDocAutorizzazioni");
            sql.AppendFormat("WHERE iddoc = {0} ", Entity.RigaDocdaAutorizzare.IdDoc);

            DataTable tabella = new DataTable();
            db.ExecuteRead(tabella, sql.ToString());

            if (tabella.Rows.Count > 0)
            {
                foreach (DataRow dr in tabella.Rows)
                {
                    // The first row of the current user with SignBook signing decides the role:
                    // TipoFirmatarioSignBook 1 gives Primo, 2 gives Secondo. Rows of other users,
                    // without signing, or with another value are skipped, and Nessuno is returned
                    // when nothing matches.
                    if (DataTableHelper.GetField<string>(dr, "UtenteAutorizzazione") == Entity.Utente)
                    {
                        if (DataTableHelper.GetField<bool>(dr, "FirmaSignBook") && DataTableHelper.GetField<int>(dr, "TipoFirmatarioSignBook") == 1)
                        {
                            return TipoFirmatarioSignBook.Primo;
                        }
                        else if (DataTableHelper.GetField<bool>(dr, "FirmaSignBook") && DataTableHelper.GetField<int>(dr, "TipoFirmatarioSignBook") == 2)
                        {
                            return TipoFirmatarioSignBook.Secondo;
                        }
                    }

                }
            }
            return TipoFirmatarioSignBook.Nessuno;
        }


        private string LeggoURL(string idPratica, TipoFirmatarioSignBook primoFirmatario)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdPratica", DataType.String, idPratica));

            string sql = string.Empty;
            // Primo and Nessuno read the Url column, Secondo reads Url2.
            if (primoFirmatario == TipoFirmatarioSignBook.Primo || primoFirmatario == TipoFirmatarioSignBook.Nessuno)
            {
                sql = "SELECT Url FROM DMSPraticheSignBook WHERE IdPratica = @IdPratica ";
            }
            if (primoFirmatario == TipoFirmatarioSignBook.Secondo)
            {
                sql = "SELECT Url2 FROM DMSPraticheSignBook WHERE IdPratica = @IdPratica ";
            }
            DataTable tabella = new DataTable();
            db.ExecuteRead(tabella, sql.ToString(), parameters);

            // With no row for the case an empty string is returned, which Firma reports as an
            // error.
            if (tabella.Rows.Count > 0)
            {
                if (primoFirmatario == TipoFirmatarioSignBook.Primo || primoFirmatario == TipoFirmatarioSignBook.Nessuno)
                {
                    return DataTableHelper.GetField<string>(tabella.Rows[0], "Url");
                }
                else 
                {
                    return DataTableHelper.GetField<string>(tabella.Rows[0], "Url2"); 
                }

            }

            return string.Empty;
        }
        private string LeggoIdPratica(int idDoc)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("Idlink", DataType.String, idDoc.ToString()));

            // Records with Stato 1 and those without a case code are skipped; with several matches
            // the first row's case id is used.
            string sql = "SELECT IdPraticaFirmaSignBook FROM DMSDocInfo WHERE IdLink = @IdLink AND Stato <> 1 AND isnull(CodicePraticaFirmaSignBook,'') <> ''";

            DataTable tabella = new DataTable();
            db.ExecuteRead(tabella, sql.ToString(), parameters);

            if (tabella.Rows.Count > 0)
            {
                return DataTableHelper.GetField<string>(tabella.Rows[0], "IdPraticaFirmaSignBook");
            }

            return string.Empty;
        }

        private Boolean LeggoIdDoc(int idDoc)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("Idlink", DataType.String, idDoc.ToString()));

            // Any linked record counts, whatever its state or case code.
            string sql = "SELECT iddoc FROM DMSDocInfo WHERE IdLink = @IdLink ";

            DataTable tabella = new DataTable();
            db.ExecuteRead(tabella, sql.ToString(), parameters);

            if (tabella.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads Entity.IdDoc, not the id of the row to authorize, and returns true at the first
        /// row whose user equals Entity.Utente.
        /// </summary>
        protected Boolean UtenteAutorizzato()
        {
        
            bool isUtenteAutorizzato = false;
                
            DataDB db = EstroAF.DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM {0} ", Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocAutorizzazioni" : "PASDocAutorizzazioni");
            sql.AppendFormat("WHERE iddoc = {0} ", Entity.IdDoc);


            DataTable tabella = new DataTable();
            db.ExecuteRead(tabella, sql.ToString());

            if (tabella.Rows.Count > 0)
            {
                foreach (DataRow dr in tabella.Rows)
                {
                    if (DataTableHelper.GetField<string>(dr, "UtenteAutorizzazione") == Entity.Utente)
                    {
                        isUtenteAutorizzato = true;
                        break;
                    }
                }
            }
            return isUtenteAutorizzato;
        }

        private List<RigaDocumentoSignBook> GetFilesSignBook(string idPratica)
        {
            DataDB db = EstroAF.DataDBFactory.DBCreate();
            // Lists each DMS document bound to the case with its SignBook file id; Ok downloads
            // each of them.
            string sql = @"SELECT IDDoc, IdFileSignBook
                           FROM DMSDocInfo
                           WHERE IdPraticaFirmaSignBook = @IdPraticaSignBook";
            DataParameter parIdPratica = new DataParameter("IdPraticaSignBook", DataType.String, idPratica);
            return db.ExecuteRead<List<RigaDocumentoSignBook>>(sql, parIdPratica);
        }

    }
}
