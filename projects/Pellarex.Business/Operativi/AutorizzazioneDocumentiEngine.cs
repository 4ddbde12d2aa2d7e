/*
 * Lets an operator approve, withdraw approval, or approve on behalf of someone else for
 * operational documents, each of which carries one approval row per approving user in the ATT or
 * PAS approval table chosen by Entity.TipoFamiglia. Read and ReadFromTemplate seed the filters,
 * the operator taken from the login, and the mail template; Refresh then builds the "Documenti"
 * temp table that the grid shows. CheckEntity and Action both read the rows of that temp table
 * with IsSelected = 1. Action rewrites the operator's approval row and recomputes the document's
 * state and flags, saves the document through DocumentoOperativoEngine, optionally mails the user
 * who inserted it, and finally calls Refresh to reload the grid. The mail step relies on the Mail*
 * fields of Entity, which must be set before InvioMail so that FillInternalMailProvider can read
 * them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.CRM;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Operativi
{
    /// <summary>
    /// View engine behind the document approval screen; every query branches on Entity.TipoFamiglia
    /// between the ATT tables for CicloAttivo and the PAS tables otherwise.
    /// </summary>
    public class AutorizzazioneDocumentiEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Protected, so only derived engines can be created; the item name is passed to the base
        /// unchanged.
        /// </summary>
        protected AutorizzazioneDocumentiEngine(string itemName) : base(itemName)
        {
        }
        /// <summary>
        /// Typed view of mEntity; it yields null when mEntity holds an entity of another type, so
        /// every member below assumes the base has already loaded an AutorizzazioneDocumentiEntity.
        /// </summary>
        protected AutorizzazioneDocumentiEntity Entity
        {
            get { return mEntity as AutorizzazioneDocumentiEntity; }
        }

        /// <summary>
        /// Initial load: after the base read it sets the default filters, the current operator and
        /// the template used for approval mails.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The default range covers the whole month of the application date; a mid-month
            // application date gives the range from the 1st to the last day of that month.
            Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.TipoDocumento = 0;
            // Can be null when the login user has no valid calendar operator, and in that case no
            // approval row will match this operator later.
            Entity.Operatore = this.ImpostaOperatoredaLogin(UserContext.Current.User);
            var par = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            // IdTemplate is only overwritten when the company parameters are valid; otherwise it
            // keeps whatever the base read left there.
            if (par.IsValid)
            {
                Entity.IdTemplate = par.IdTemplateAutorizzazione;
            }
            return Entity;
        }

        /// <summary>
        /// Loads from a saved template but always replaces the operator with the logged-in one, so
        /// a template can't carry another user's identity; it returns mEntity, the same object as
        /// Entity.
        /// </summary>
        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.Operatore = this.ImpostaOperatoredaLogin(UserContext.Current.User);
            var par = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            if (par.IsValid)
            {
                Entity.IdTemplate = par.IdTemplateAutorizzazione;
            }
            return mEntity;
        }

        /// <summary>
        /// Validation runs before the actions: every action needs a selection, per-conto-di needs
        /// exactly one, approval checks earlier approvers and deapproval checks later ones.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // Guarantees a list to add messages to below even when the caller passed null.
            if (messageList == null) messageList = new MessageList();
            if (action == "Autorizzazione" || action == "Autorizzazionepercontodi")
            {
                if (Entity.Documenti != null)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    StringBuilder sb = new StringBuilder();
                    // The selection lives in the temp table backing Entity.Documenti, so the
                    // grid's checkboxes are read from the database rather than from memory.
                    sb.AppendFormat("SELECT * FROM {0} ", this.Entity.Documenti.TableName);
                    sb.AppendFormat("WHERE IsSelected = 1 ");
                    List<RigaDocumentoDaAutorizzare> righeSelezionate = db.ExecuteRead<List<RigaDocumentoDaAutorizzare>>(sb.ToString());

                    if (righeSelezionate.Count == 0)
                    {
                        messageList.Add(new MessageItem("Selezionare un documento da autorizzare", -1, MessageType.Error));
                    }
                    // With two or more rows selected only this error is added; with none, only the
                    // one above.
                    if (righeSelezionate.Count > 1 && action == "Autorizzazionepercontodi")
                    {
                        messageList.Add(new MessageItem("Per l'autorizzazione per conto di... occorre selezionare un solo documento", -1, MessageType.Error));
                    }
                    // The ordering check applies to plain approval only; approving on behalf of
                    // someone else skips it.
                    if (action == "Autorizzazione")
                    {
                        foreach (RigaDocumentoDaAutorizzare rigaDaAutorizzare in righeSelezionate)
                        {
                            // UtentePrecedenteNonAutorizzato returns false both when an earlier
                            // row is still pending and when the operator has no row on the
                            // document, so either case produces this error.
                            if (!this.UtentePrecedenteNonAutorizzato(rigaDaAutorizzare))
                            {
                                messageList.Add(new MessageItem("L' utente {0}, non può ancora autorizzare il documento perchè almeno un utente precedente non ha ancora autorizzato", -1, MessageType.Error, this.Entity.Operatore));
                            }
                        }
                    }
                }
            }

            // Deapproval mirrors approval: at least one selected row, and for each document no
            // later approver may still hold the state checked by UtenteSuccessivoAutorizzato.
            if (action == "Deautorizzazione")
            {
                if (Entity.Documenti != null)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("SELECT * FROM {0} ", this.Entity.Documenti.TableName);
                    sb.AppendFormat("WHERE IsSelected = 1 ");
                    List<RigaDocumentoDaAutorizzare> righeSelezionate = db.ExecuteRead<List<RigaDocumentoDaAutorizzare>>(sb.ToString());

                    if (righeSelezionate.Count == 0)
                    {
                        messageList.Add(new MessageItem("Selezionare un documento da deautorizzare", -1, MessageType.Error));
                    }
                    foreach (RigaDocumentoDaAutorizzare rigaDaAutorizzare in righeSelezionate)
                    {
                        // False also when the operator has no approval row on the document.
                        if (!this.UtenteSuccessivoAutorizzato(rigaDaAutorizzare))
                        {
                            messageList.Add(new MessageItem("L' utente {0}, non può ancora disautorizzare il documento perchè almeno un utente successivo non ha ancora disautorizzato", -1, MessageType.Error, this.Entity.Operatore));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refresh only reloads the grid; the three approval actions process every selected
        /// document and then refresh with afterAutorizzaione true; any other action name returns an
        /// empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity re = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            // DocumentiSelezionati returns null when no grid has been loaded yet; an empty list is used then.
            List<RigaDocumentoDaAutorizzare> righeSelezionate = this.DocumentiSelezionati(db) ?? new List<RigaDocumentoDaAutorizzare>();
            switch (actionName)
            {
                case "Refresh":
                    this.Refresh(re, false);
                    break;
                case "Autorizzazione":
                case "Deautorizzazione":
                    foreach (RigaDocumentoDaAutorizzare rigaDaAutorizzare in righeSelezionate)
                    { 
                        // All approval rows for this document; they are updated in place by
                        // AggiornamentoAutorizzazioni, so the loop below sees the new state
                        // without a second read.
                        List<RigaAutorizzazione> listaAutorizzazioni = this.RigheAutorizzazioneDoc(db, rigaDaAutorizzare);
                        // Starts true, so a document without any approval row is treated as fully
                        // approved and gets its emitted or posting flags set.
                        bool tutteAutorizzate = true;
                        if (listaAutorizzazioni.Count > 0)
                        {
                            // If the operator has no row on this document, processing stops here
                            // and returns; documents earlier in the loop stay saved, later ones
                            // are left untouched.
                            if (!this.AggiornamentoAutorizzazioni(db, listaAutorizzazioni, this.Entity.Operatore, actionName))
                            {
                                re.MessageList.Add(new MessageItem("Documento numero {0} non {1} per l'utente: {2}", -1, MessageType.Error, rigaDaAutorizzare.NumeroDocumento, actionName == "Autorizzazione" ? "autorizzabile" : "deautorizzabile", this.Entity.Operatore));
                                return re;
                            }
                            // Worked case: three rows, two already Autorizzato, and the operator
                            // approves the third, so all three are Autorizzato and
                            // tutteAutorizzate stays true.
                            foreach (RigaAutorizzazione autorizzazione in listaAutorizzazioni)
                            {
                                if (autorizzazione.StatoAutorizzazione != StatoAutorizzazione.Autorizzato)
                                {
                                    tutteAutorizzate = false; break;
                                }
                            }
                        }

                        // The document engine is chosen from the screen's TipoDocumento filter,
                        // not from the row, so all selected rows are read as that document type.
                        DocumentoOperativoEngine docOperativoEngine = this.CreateEngine<DocumentoOperativoEngine>(ItemName.GetItemName(this.Entity.TipoDocumento));
                        DocumentoOperativoEntity docOperativo = docOperativoEngine.ExecuteRead<DocumentoOperativoEntity>(rigaDaAutorizzare.IdDoc, false);
                        // Marking the entity Modified is what lets ExecuteUpdate below write it
                        // back.
                        docOperativo.EntityState = CardEntityState.Modified;
                        docOperativo.StatoAutorizzazione = tutteAutorizzate ? StatoAutorizzazione.Autorizzato : StatoAutorizzazione.DaAutorizzare;
                        string numeroDocumento = string.Empty;
                        if (actionName == "Deautorizzazione")
                        {
                            bool nessunaautorizzata = true;
                            foreach (RigaAutorizzazione autorizzazione in listaAutorizzazioni)
                            {
                                if (autorizzazione.StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
                                {
                                    nessunaautorizzata = false; break;
                                }
                            }
                            // When the withdrawal leaves no row approved, the state becomes Vuoto
                            // instead of the DaAutorizzare set above; for example, a single
                            // approver withdrawing ends with Vuoto.
                            if (nessunaautorizzata)
                            {
                                docOperativo.StatoAutorizzazione = StatoAutorizzazione.Vuoto;
                            }
                            // A partly approved customer order loses its emitted flag; other
                            // document types lose their posting and stock flags together with the
                            // matching options.
                            if (!tutteAutorizzate)
                            {
                                if (docOperativo.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                                {
                                    docOperativo.Emesso = false;
                                }
                                else
                                {
                                    docOperativo.Registrato = false;
                                    docOperativo.Magazzino = false;
                                    docOperativo.OpzioniDocumento.RegistraMagazzino = false;
                                    docOperativo.OpzioniDocumento.RegistraDocumento = false;
                                }
                            }
                        }
                        // Full approval issues a customer order, while other types are marked as
                        // posted and moved to stock.
                        if (tutteAutorizzate)
                        {
                            if (docOperativo.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                            {
                                docOperativo.Emesso = true;
                            }
                            else
                            {
                                docOperativo.Registrato = true;
                                docOperativo.Magazzino = true;
                            }
                        } else {
                            // The number read before the check is kept so it can be put back after
                            // ExecuteCheckEntity.
                            numeroDocumento = docOperativo.NumeroDocumento;
                        }

                        docOperativo.WarningOff = true;
                        MessageList msgList = docOperativoEngine.ExecuteCheckEntity();
                        // When not fully approved, the number captured before the check is
                        // restored; when fully approved, the value left after the check is kept.
                        docOperativo.NumeroDocumento = tutteAutorizzate ? docOperativo.NumeroDocumento : numeroDocumento;
                        // The approval row has already been written at this point, so a failed
                        // document check still leaves the new approval state in the approval
                        // table.
                        if (docOperativo.IsValidated)
                        {
                            docOperativoEngine.ExecuteUpdate();
                        }
                        else
                        {
                            // Each check message is prefixed with the document number and date so
                            // that errors from several documents can be told apart.
                            foreach (MessageItem item in msgList)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("Documento Nr. {0} del {1} - ", docOperativo.NumeroDocumento, docOperativo.DataDocumento.ToShortDateString());
                                re.MessageList.Add(new MessageItem(sb.ToString() + item.Text, -1, item.Type));
                            }
                        }

                        // Mail goes out only on full approval; the Mail* fields must be set before
                        // InvioMail because the mail provider reads them from Entity while the
                        // message is built.
                        if (Entity.InvioMail && tutteAutorizzate)
                        {
                            Entity.MailNumeroDocumento = rigaDaAutorizzare.NumeroDocumento;
                            Entity.MailIdAnagrafica = rigaDaAutorizzare.IdAnagrafica;
                            Entity.MailDataDoc = rigaDaAutorizzare.DataDocumento;
                            MessageList listaMessaggi = this.InvioMail(rigaDaAutorizzare.IdDoc);
                            foreach (MessageItem item in listaMessaggi)
                            {
                                re.MessageList.Add(new MessageItem(item.Text, -1, item.Type));
                            }
                        }
                    }
                    this.Refresh(re, true);
                    break;
                // Approval on behalf of OperatoreAutorizzato by the current operator, who must be
                // that person's department head.
                case "Autorizzazionepercontodi":
                    foreach (RigaDocumentoDaAutorizzare rigaDaAutorizzare in righeSelezionate)
                    {
                        // The check only applies when both the document property and its approval
                        // class are valid; otherwise it is skipped and the document goes on.
                        ProprietaDocumentoOperativo proprietaDocOp = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, Entity.TipoFamiglia, rigaDaAutorizzare.Proprieta);
                        if (proprietaDocOp.IsValid)
                        {
                            Pellarex.Tabelle.ClasseAutorizzazione classe = Pellarex.Tabelle.AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, proprietaDocOp.ClasseAutorizzazione);
                            if (classe.IsValid && !classe.ScalatasuPersonale)
                            {
                                re.MessageList.Add(new MessageItem("Documento numero {0} non autorizzabile per conto di... La classe autorizzativa {1} non prevede la scalata sul personale", -1,
                                                                                                  MessageType.Error, rigaDaAutorizzare.NumeroDocumento, rigaDaAutorizzare.ProprietaDescrizione));
                                return re;
                            }
                        }

                        // If the person or the department can't be found, the responsibility check
                        // is skipped.
                        Personale autorizzato = AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.OperatoreAutorizzato);
                        if (autorizzato.IsValid)
                        {
                            Pellarex.Tabelle.RepartoAziendale reparto = Pellarex.Tabelle.AlbeTorTabelle.GetRepartoAziendale(AlbeTor, autorizzato.Reparto);
                            if (reparto.IsValid && reparto.Responsabile != Entity.Operatore)
                            {
                                re.MessageList.Add(new MessageItem("Documento numero {0} non autorizzabile per conto di... L'operatore {1} non é il responsabile dell'utente {2} che si vuole autorizzare.", -1,
                                MessageType.Error, rigaDaAutorizzare.NumeroDocumento, Entity.Operatore, Entity.OperatoreAutorizzato));
                                return re;
                            }
                        }

                        List<RigaAutorizzazione> listaAutorizzazioni = this.RigheAutorizzazioneDoc(db, rigaDaAutorizzare);
                        bool tutteAutorizzate = true;
                        if (listaAutorizzazioni.Count > 0)
                        {
                            // The row updated is the one belonging to OperatoreAutorizzato, not to
                            // the current operator, and AggiornamentoAutorizzazioni sets
                            // AutorizzatoDaResponsabile on it.
                            if (!this.AggiornamentoAutorizzazioni(db, listaAutorizzazioni, this.Entity.OperatoreAutorizzato, actionName))
                            {
                                re.MessageList.Add(new MessageItem("Documento numero {0} non autorizzabile o già autorizzato dall'utente: {1}", -1,
                                                                                                  MessageType.Error, rigaDaAutorizzare.NumeroDocumento, Entity.Operatore));
                                return re;
                            }
                            foreach (RigaAutorizzazione autorizzazione in listaAutorizzazioni)
                            {
                                if (autorizzazione.StatoAutorizzazione != StatoAutorizzazione.Autorizzato)
                                {
                                    tutteAutorizzate = false; break;
                                }
                            }
                        }

                        DocumentoOperativoEngine docOperativoEngine = this.CreateEngine<DocumentoOperativoEngine>(ItemName.GetItemName(this.Entity.TipoDocumento));
                        DocumentoOperativoEntity docOperativo = docOperativoEngine.ExecuteRead<DocumentoOperativoEntity>(rigaDaAutorizzare.IdDoc, false);
                        docOperativo.EntityState = CardEntityState.Modified;
                        docOperativo.StatoAutorizzazione = tutteAutorizzate ? StatoAutorizzazione.Autorizzato : StatoAutorizzazione.DaAutorizzare;
                        // Unlike plain approval, Registrato and Magazzino are set for every type,
                        // customer orders included, with Emesso added on top; the number isn't
                        // restored and there is no withdrawal branch.
                        if (tutteAutorizzate)
                        {
                            docOperativo.Registrato = true;
                            docOperativo.Magazzino = true;
                            if (docOperativo.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                            {
                                docOperativo.Emesso = true;
                            }
                        }

                        docOperativo.WarningOff = true;
                        MessageList msgList = docOperativoEngine.ExecuteCheckEntity();
                        if (docOperativo.IsValidated)
                        {
                            docOperativoEngine.ExecuteUpdate();
                        }
                        else
                        {
                            foreach (MessageItem item in msgList)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("Documento Nr. {0} del {1} - ", docOperativo.NumeroDocumento, docOperativo.DataDocumento.ToShortDateString());
                                re.MessageList.Add(new MessageItem(sb.ToString() + item.Text, -1, item.Type));
                            }
                        }

                        if (Entity.InvioMail && tutteAutorizzate)
                        {
                            Entity.MailNumeroDocumento = rigaDaAutorizzare.NumeroDocumento;
                            Entity.MailIdAnagrafica = rigaDaAutorizzare.IdAnagrafica;
                            Entity.MailDataDoc = rigaDaAutorizzare.DataDocumento;
                            MessageList listaMessaggi = this.InvioMail(rigaDaAutorizzare.IdDoc);
                            foreach (MessageItem item in listaMessaggi)
                            {
                                re.MessageList.Add(new MessageItem(item.Text, -1, item.Type));
                            }
                        }
                    }
                    this.Refresh(re, true);
                    break;
            }
            
            return re;
        }

        /// <summary>
        /// Builds the mail from the template in Entity.IdTemplate and sends it to the user who
        /// inserted the document; the address is empty when the document head isn't found.
        /// </summary>
        protected virtual MessageList InvioMail(int iddoc)
        {
            EMailEntity ernail = this.ExecuteGetMail(this.Entity.IdTemplate, null);
            ernail.To = this.IndirizzoMailUtenteInserimento(iddoc);
            return SendEMail(ernail).MessageList;
        }

        /// <summary>
        /// A new provider is built on each call and filled from the current Entity, so the Mail*
        /// values must already be set.
        /// </summary>
        protected override IFillMailProvider GetFillMailProvider()
        {
            CommonMailProvider rmp = new CommonMailProvider();
            this.FillInternalMailProvider(rmp);
            return rmp;
        }

        /// <summary>
        /// Replaces the {NumeroDocumento} and {DataDocumento} placeholders; the date is written
        /// day/month/year, so the 5th of March becomes 05/03 followed by the four-digit year.
        /// </summary>
        protected virtual void FillInternalMailProvider(CommonMailProvider mailProvider)
        {
            mailProvider.AlbeTor = this.AlbeTor;
            mailProvider.IdAnagrafica = this.Entity.MailIdAnagrafica;
            mailProvider.SubstituteList.Add("{NumeroDocumento}", this.Entity.MailNumeroDocumento);
            mailProvider.SubstituteList.Add("{DataDocumento}", this.Entity.MailDataDoc.ToString("dd/MM/yyyy"));
        }

        /// <summary>
        /// Reads UtenteInserimento from the document head table with a bound parameter, then looks
        /// up that CRM operator's mail address.
        /// </summary>
        protected virtual string IndirizzoMailUtenteInserimento(int iddoc)
        {
            string mail = string.Empty;
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pams = new DataParameters();
            pams.Add(new DataParameter("IdDoc", DataType.Int, iddoc));
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT UtenteInserimento FROM {0} ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            sb.Append("WHERE iddoc = @IdDoc");
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), pams);
            if (dt.Rows.Count > 0)
            {
                mail = AlbeTorCRM.GetOperatore(AlbeTor, dt.Rows[0].GetField<string>("UtenteInserimento"), true, false).Mail;
            }
            return mail;
        }

        /// <summary>
        /// Updates only the first row whose user equals the operator and returns true, even when
        /// the state was already the target one; it returns false when no row belongs to the
        /// operator.
        /// </summary>
        protected virtual bool AggiornamentoAutorizzazioni(DataDB db, List<RigaAutorizzazione> righe, string operatore, string actionname)
        {
            foreach (RigaAutorizzazione riga in righe)
            {
                if (riga.UtenteAutorizzazione == operatore)
                {
                    // Any action other than Deautorizzazione approves, which includes
                    // Autorizzazionepercontodi.
                    if (actionname != "Deautorizzazione" && riga.StatoAutorizzazione != StatoAutorizzazione.Autorizzato)
                    {
                        riga.StatoAutorizzazione = StatoAutorizzazione.Autorizzato;
                        riga.DataAutorizzazione = DateTime.Now;
                    }
                    if (actionname == "Deautorizzazione" && riga.StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
                    {
                        riga.StatoAutorizzazione = StatoAutorizzazione.NonAutorizzato;
                        riga.DataAutorizzazione = DBHelper.NullDateValue;
                    }
                    // Note and on-behalf flag are overwritten on every call, so approving an
                    // already approved row still replaces its note.
                    riga.NotaAutorizzazione = this.Entity.NotaAutorizzazione;
                    riga.AutorizzatoDaResponsabile = actionname == "Autorizzazionepercontodi";
                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        // The row is written back through an update whose select names the table
                        // for the document family.
                        db.ExecuteUpdate(riga, "SELECT * FROM ATTDOCAutorizzazioni");
                    }
                    else
                    {
                        db.ExecuteUpdate(riga, "SELECT * FROM PASDOCAutorizzazioni");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null means no grid has been built yet; otherwise it returns the selected rows of the
        /// temp table, which may be an empty list.
        /// </summary>
        protected virtual List<RigaDocumentoDaAutorizzare> DocumentiSelezionati(DataDB db)
        {
            if (Entity.Documenti != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Clear();
                sb.AppendFormat("SELECT * FROM {0} ", this.Entity.Documenti.TableName);
                sb.AppendFormat("WHERE IsSelected = 1 ");
                return db.ExecuteRead<List<RigaDocumentoDaAutorizzare>>(sb.ToString());
            }
            return null;
        }

        /// <summary>
        /// All approval rows of the document from the table for its family; the result is copied
        /// into a new list that the caller can change freely.
        /// </summary>
        protected virtual List<RigaAutorizzazione> RigheAutorizzazioneDoc(DataDB db, RigaDocumentoDaAutorizzare rigaDaAutorizzare)
        {
            StringBuilder sb = new StringBuilder();
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                sb.Append("SELECT * FROM ATTDOCAutorizzazioni ");
            }
            else
            {
                sb.Append("SELECT * FROM PASDOCAutorizzazioni ");
            }
            sb.AppendFormat("WHERE IDDoc = {0}", rigaDaAutorizzare.IdDoc);
            return new List<RigaAutorizzazione>(db.ExecuteRead<List<RigaAutorizzazione>>(sb.ToString()));
        }

        /// <summary>
        /// Drops the previous temp table first so that a new one named "Documenti" can be created
        /// from the stored procedure of the current document family.
        /// </summary>
        protected virtual ResultEntity Refresh(ResultEntity result, bool afterAutorizzaione)
        {
            // ricarica la griglia
            if (Entity.Documenti != null)
            {
                this.DropTempTable(Entity.Documenti);
            }

            // Filter parameters come from the entity, plus the operator and the operation type,
            // which the stored procedure uses to choose the documents to list.
            DataParameters pams = Entity.GetDataParameters("Refresh");
            pams.Add(new DataParameter("@UserName", DataType.String, Entity.Operatore));
            pams.Add(new DataParameter("@TipoOperazione", DataType.Int, (int)Entity.TipoOperazioneAutorizzazione));

            TempTable tempTable = null;
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    // Rows are ordered by document date, then number.
                    tempTable = CreateTempTableSP<RigaDocumentoDaAutorizzare>("Documenti", "ATTReadAutorizzazioneDocumenti", pams, "DataDocumento, NumeroDocumento");
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    tempTable = CreateTempTableSP<RigaDocumentoDaAutorizzare>("Documenti", "PASReadAutorizzazioneDocumenti", pams, "DataDocumento, NumeroDocumento");
                    break;
            }

            // When the new table has rows, Entity.DocumentiSelezionatidaAutorizzare is written
            // into it.
            if (!tempTable.IsEmpty)
            {
                DataDBFactory.DBCreate().ExecuteUpdate(Entity.DocumentiSelezionatidaAutorizzare, "SELECT * FROM " + tempTable.TableName);
            }
            // The "nothing found" error only appears on an explicit refresh; after an action an
            // empty grid gets no message.
            if (tempTable.IsEmpty && !afterAutorizzaione)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
            }

            // The temp table goes back to the client in the result data so the grid can rebind to
            // it.
            result.Data.Add(tempTable);
            return result;
        }

        /// <summary>
        /// Maps a login name to its CRM calendar operator code; it returns null when no valid
        /// operator is found.
        /// </summary>
        protected virtual string ImpostaOperatoredaLogin(string utente)
        {
            string opcal = null;
            OperatoreCalendario opcalendario = AlbeTorCRM.GetOperatore(this.AlbeTor, utente, true, false);
            if (opcalendario.IsValid)
            {
                opcal = opcalendario.Operatore;
            }
            return opcal;
        }

        /// <summary>
        /// True only when the operator has an approval row and no row with a lower IdRiga has
        /// StatoAutorizzazione 0; for example, IdRiga 1 in state 0 and IdRiga 2 for the operator
        /// gives false.
        /// </summary>
        protected virtual bool UtentePrecedenteNonAutorizzato(RigaDocumentoDaAutorizzare rigaDaAutorizzare)
        {
            bool Autorizzato = false;
            int idriga = 0;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // The ATT table is used for CicloAttivo and the PAS table for every other family, the
            // same split used by the other queries.
            sb.AppendFormat("SELECT * FROM {0} ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocAutorizzazioni" : "PASDocAutorizzazioni");
            sb.AppendFormat("WHERE iddoc = {0} ", rigaDaAutorizzare.IdDoc);
            sb.Append("ORDER BY idriga ");
            DataTable dtAut = new DataTable();
            db.ExecuteRead(dtAut, sb.ToString());
            if (dtAut.Rows.Count > 0)
            {
                foreach (DataRow rw in dtAut.Rows)
                {
                    // Only the operator's first row in IdRiga order is taken as the reference
                    // point.
                    if (rw.GetField<string>("UtenteAutorizzazione") == this.Entity.Operatore)
                    {
                        idriga = rw.GetField<int>("IdRiga");
                        Autorizzato = true;
                        break;
                    }
                }
            }
            if (Autorizzato)
            {
                sb.Clear();
                sb.AppendFormat("SELECT * FROM {0} ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocAutorizzazioni" : "PASDocAutorizzazioni");
                sb.AppendFormat("WHERE iddoc = {0} ", rigaDaAutorizzare.IdDoc);
                sb.AppendFormat("AND idriga < {0} ", idriga);
                sb.Append("AND StatoAutorizzazione = 0 ");
                DataTable dtAutPrecedenti = new DataTable();
                db.ExecuteRead(dtAutPrecedenti, sb.ToString());
                if (dtAutPrecedenti.Rows.Count > 0)
                {
                    Autorizzato = false;
                }
            }

            return Autorizzato;
        }

        /// <summary>
        /// True only when the operator has an approval row and no row with a higher IdRiga has
        /// StatoAutorizzazione 3; for example, the operator at IdRiga 1 and IdRiga 2 in state 3
        /// gives false.
        /// </summary>
        protected virtual bool UtenteSuccessivoAutorizzato(RigaDocumentoDaAutorizzare rigaDaAutorizzare)
        {
            bool Autorizzato = false;
            int idriga = 0;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM {0} ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocAutorizzazioni" : "PASDocAutorizzazioni");
            sb.AppendFormat("WHERE iddoc = {0} ", rigaDaAutorizzare.IdDoc);
            sb.Append("ORDER BY idriga ");
            DataTable dtAut = new DataTable();
            db.ExecuteRead(dtAut, sb.ToString());
            if (dtAut.Rows.Count > 0)
            {
                foreach (DataRow rw in dtAut.Rows)
                {
                    if (rw.GetField<string>("UtenteAutorizzazione") == this.Entity.Operatore)
                    {
                        idriga = rw.GetField<int>("IdRiga");
                        Autorizzato = true;
                        break;
                    }
                }
            }

            if (Autorizzato)
            {
                sb.Clear();
                sb.AppendFormat("SELECT * FROM {0} ", this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocAutorizzazioni" : "PASDocAutorizzazioni");
                sb.AppendFormat("WHERE iddoc = {0} ", rigaDaAutorizzare.IdDoc);
                // The reference point is again the operator's first row, so later rows are
                // compared against that row's IdRiga.
                sb.AppendFormat("AND idriga > {0} ", idriga);
                sb.Append("AND StatoAutorizzazione = 3 ");
                DataTable dtAutSuccessive = new DataTable();
                db.ExecuteRead(dtAutSuccessive, sb.ToString());
                if (dtAutSuccessive.Rows.Count > 0)
                {
                    Autorizzato = false;
                }
            }

            return Autorizzato;
        }

    }
}
