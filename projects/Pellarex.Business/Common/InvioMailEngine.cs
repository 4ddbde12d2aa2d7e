/*
 * Runs a multi-step wizard that mails documents to counterparts in bulk. Read or ReadFromTemplate
 * starts the wizard: it sets defaults on the shared InvioMailEntity and loads the mail templates.
 * On each NextState, CheckEntity validates the current step, then ToNextState runs its action:
 * Filtri resets the selection, Selezione resets and builds the simulation, Simulazione checks
 * every simulated mail, and ListaControllo sends them. Derived modules supply their own tables
 * through Filtri, SqlSlave, EseguiControlloInvioEMail and AggiornaDocumento. Steps share state
 * only through Entity and mResult: temp tables are stored on Entity so that later steps can read
 * them and ToFirstState can drop them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.IO;
using Newtonsoft.Json;
using Pellarex.EstroAF.Core;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Pellarex.Common
{
    public abstract partial class InvioMailEngine : WizardEngineBase
    {
        #region Dichiarazioni

        /// <summary>
        /// Result shared by the current step. ToNextState replaces it before dispatching,
        /// EseguiRefresh and EseguiSimulazione return it unchanged, and ControlloInvioEmail appends
        /// the two outcome tables to its Data.
        /// </summary>
        protected ResultEntity mResult = new ResultEntity();

        #endregion

        #region Costruttori

        protected InvioMailEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of mEntity through an "as" cast, so it is null until base.Read or
        /// base.ReadFromTemplate has stored an InvioMailEntity in mEntity.
        /// </summary>
        protected InvioMailEntity Entity
        {
            get { return mEntity as InvioMailEntity; }
        }

        #endregion Properties

        #region Metodi

        /// <summary>
        /// Fills the new wizard entity with defaults. mEntity must be assigned first because every
        /// later step reads and writes it through Entity.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();

            // The default date range is the whole month of the application date. For example, a
            // date in the middle of a month gives DaData as the 1st of that month and AData as its
            // last day.
            Entity.DaData = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.AData = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

            Entity.AbilitaGestioneDateValidita = (AlbeTorCommon.GetParametriAziendaAnagrafiche(AlbeTor) as ParametriAzienda).AbilitaGestioneDateValidita;

            // Starts an empty message list, which gets a single informational item only when the
            // mail service check fails. When the service is active, the list is replaced by a new
            // empty one.
            Entity.MessageList = new MessageList();

            if (!IsEmailServiceActive())
            {
                Entity.MessageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Info));
            }
            else
            {
                Entity.MessageList = new MessageList();
            }

            // Loads templates last, because it fills dictionaries on the entity just built.
            LeggiModelli();

            return Entity;
        }

        /// <summary>
        /// Same set-up as Read for an entity restored from a saved template, except that the date
        /// range and date-validity flag are not reset, so the saved values stay.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            mEntity = base.ReadFromTemplate(templateName);

            Entity.MessageList = new MessageList();

            if (!IsEmailServiceActive())
            {
                Entity.MessageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Info));
            }
            else
            {
                Entity.MessageList = new MessageList();
            }

            LeggiModelli();

            return mEntity;
        }

        /// <summary>
        /// Fills two dictionaries keyed by ItemName with IdTemplate values: ModelliPredefiniti from
        /// templates flagged IsDefault = 1, and Modelli from every template. When an ItemName
        /// appears more than once, the first row read wins.
        /// </summary>
        protected virtual void LeggiModelli()
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();

            string sql = "SELECT ItemName, IdTemplate FROM SysMailTemplate WHERE IsDefault = 1";


            dataDB.ExecuteRead(dt, sql);


            // The ContainsKey guard also means that keys already in a dictionary are kept rather
            // than overwritten.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (!Entity.ModelliPredefiniti.ContainsKey(row.GetField<string>("ItemName")))
                        Entity.ModelliPredefiniti.Add(row.GetField<string>("ItemName"), row.GetField<int>("IdTemplate"));
                }
            }

            sql = "SELECT ItemName, IdTemplate FROM SysMailTemplate";

            // The same DataTable is passed to the second read. The ContainsKey guard keeps each
            // ItemName only once, whatever rows the table ends up holding.
            dataDB.ExecuteRead(dt, sql);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (!Entity.Modelli.ContainsKey(row.GetField<string>("ItemName")))
                        Entity.Modelli.Add(row.GetField<string>("ItemName"), row.GetField<int>("IdTemplate"));
                }
            }

        }

        /// <summary>
        /// Validates only when moving forward. Backward, first-state and last-state moves are never
        /// blocked here. Any message added to messageList is reported for the step being left.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (operation == WizardOperation.NextState)
            {
                switch (Entity.CurrentState)
                {
                    case "Filtri":
                        {
                            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                            {
                                if (Entity.IdTemplate == 0)
                                    messageList.Add(new MessageItem("Impostare il Modello Invio Mail", -1));
                            }

                            // OraInvio is optional, but when it is filled in it must read as hours
                            // and minutes separated by a colon.
                            if (!string.IsNullOrWhiteSpace(Entity.OraInvio))
                            {
                                string[] words;

                                words = Entity.OraInvio.Split(':');
                                int ore;
                                int minuti;

                                // Accepts hours 0 to 24 and minutes 0 to 59. For example, "9:5"
                                // and "24:30" pass, "25:00" and "12" fail, and "10:30:15" passes
                                // because only the first two parts are checked.
                                if (words.Length < 2 || !int.TryParse(words[0], out ore) || !int.TryParse(words[1], out minuti) || (ore > 24) || (minuti > 59) || (minuti < 0) || (ore < 0))         
                                    messageList.Add(new MessageItem("Il formato dell'Ora Invio risulta errato", -1, nameof(Entity.OraInvio), MessageType.Error));
                            }

                            // The reply-to address is checked every time the Filtri step advances,
                            // whether or not it was filled in, so how an empty value is treated
                            // depends on CheckEmail.
                            if (!UtilityGestionale.CheckEmail(Entity.IndirizzoReplyTo))
                                messageList.Add(new MessageItem("Indirizzo di invio non corretto", -1, nameof(Entity.IndirizzoReplyTo), MessageType.Error));
                                                       
                            break;
                        }
                    case "Selezione":
                        {
                            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                            {
                                // Advancing from Selezione needs at least one row of the selection
                                // master flagged as selected.
                                if (!DocumentiSelezionati())
                                    messageList.Add(new MessageItem("Selezionare almeno un documento per proseguire", -1));
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returning to the first step drops the selection and simulation temp tables, so a
        /// restarted wizard rebuilds them from scratch.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            if (Entity.Selezione != null)
                DropTempTable(Entity.Selezione);

            if (Entity.Simulazione != null)
                DropTempTable(Entity.Simulazione);

            return new ResultEntity();
        }

        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Maps the step being left to its action. Leaving Simulazione runs ControlloInvioEmail in
        /// check mode (false), and leaving ListaControllo runs it in send mode (true), so mail is
        /// sent only from the last of these steps.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            this.mResult = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        this.mResult = EseguiRefresh();
                        break;
                    }
                case "Selezione":
                    this.mResult = EseguiSimulazione();
                    break;
                case "Simulazione":
                    this.mResult = EseguiControlloInvioEMail(false);
                    break;
                case "ListaControllo":
                    this.mResult = EseguiControlloInvioEMail(true);
                    break;

            }
            return mResult;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Builds the master query with one row per counterpart. GROUP BY collapses counterparts
        /// that own several matching documents, and Filtri supplies everything between the column
        /// list and GROUP BY.
        /// </summary>
        protected virtual string SqlMaster()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ");
            sb.Append("STDAnagrafiche.IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Telefono ");
            sb.Append(Filtri());
            sb.Append("GROUP BY  STDAnagrafiche.IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Telefono ");
            sb.Append("ORDER BY  RagioneSociale, IdAnagrafica ");

            return sb.ToString();
        }

        /// <summary>
        /// FROM, joins and WHERE of the documents to mail, after an INTO of the temp table. Each
        /// module reads its own tables.
        /// </summary>
        protected abstract string Filtri();

        /// <summary>
        /// Query of the documents of each counterpart, the slave of the selection. It ends with
        /// Filtri().
        /// </summary>
        protected abstract string SqlSlave();

        /// <summary>
        /// Columns read from the selection slave into TRiga objects in Simulazione. An override
        /// that adds columns must match properties of its row type.
        /// </summary>
        protected virtual string SqlSelectSelezioni()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT Inviato, IdAnagrafica, IdDocumento, RagioneSociale, DataDocumento ");

            return sb.ToString();
        }

        /// <summary>
        /// The constant casts fix the column types of the simulation temp table, because
        /// Simulazione uses this list in a SELECT INTO with WHERE 0=1, which creates the columns
        /// and copies no rows.
        /// </summary>
        protected virtual string SqlSelectSimulazione()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT CAST(0 AS INT) AS IdAnagrafica, CAST(0 AS INT) AS IdDocumento, CAST('' AS VARCHAR(1000)) AS Descrizione, CAST('' AS TEXT) AS Entita, CAST(0 AS BIT) AS Modificato  ");

            return sb.ToString();
        }

        /// <summary>
        /// Pairs with SqlSelectDocumento to form INSERT ... SELECT. The four columns here must stay
        /// in step with the four parameters selected there and supplied by GetParametriDocumento.
        /// Modificato is not in this list.
        /// </summary>
        protected virtual string SqlInsertDocumento(string tableName)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("INSERT INTO {0} (IdAnagrafica, IdDocumento, Descrizione, Entita) ", tableName);
            return sb.ToString();
        }

        protected virtual string SqlSelectDocumento()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT @IdAnagrafica, @IdDocumento, @Descrizione, @Entita ");

            return sb.ToString();
        }

        protected virtual string SqlSelectControlloInvioMail()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT IdAnagrafica, IdDocumento, Descrizione, Entita, Modificato ");

            return sb.ToString();
        }

        /// <summary>
        /// Values for the simulation row. Entita holds the whole mail serialized with DataContract,
        /// which ControlloInvioEmail deserializes back into an EMailEntity.
        /// </summary>
        protected virtual DataParameters GetParametriDocumento(InvioMailRiga riga, EMailEntity mailEntity)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, riga.IdDocumento));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ComponiDescrizione(riga)));
            parameters.Add(new DataParameter("@Entita", DataType.String, mailEntity.DataContractSerialize()));

            return parameters;
        }

        /// <summary>
        /// Builds the row label, for example "Cliente &lt;RagioneSociale&gt; %TipoDocumento " for
        /// customers or "Fornitore ..." otherwise. The %TipoDocumento token is written literally,
        /// and the label also orders the simulation rows and appears in the outcome tables.
        /// </summary>
        protected virtual string ComponiDescrizione(InvioMailRiga riga)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0} {1} %TipoDocumento ", Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "Cliente" : "Fornitore", riga.RagioneSociale);

            return sb.ToString();
        }

        /// <summary>
        /// The base step only drops the master and slave tables of any earlier selection, so a new
        /// refresh does not reuse stale rows. It returns the mResult that ToNextState has just
        /// reset.
        /// </summary>
        protected virtual ResultEntity EseguiRefresh()
        {
            if (Entity.Selezione != null)
            {
                if (Entity.Selezione.Master != null)
                    DropTempTable(Entity.Selezione.Master);

                if (Entity.Selezione.Slave != null)
                    DropTempTable(Entity.Selezione.Slave);
            }
            
            return mResult;
        }

        /// <summary>
        /// The base step only drops an earlier simulation table before a new one is built.
        /// </summary>
        protected virtual ResultEntity EseguiSimulazione()
        {
            if (Entity.Simulazione != null)
            {
                if (Entity.Simulazione != null)
                    DropTempTable(Entity.Simulazione);
            }

            return mResult;
        }

        /// <summary>
        /// Checks (esito false) or sends (esito true) the simulated mails through
        /// ControlloInvioEmail with the module's report engine, report entity and row types.
        /// </summary>
        protected abstract ResultEntity EseguiControlloInvioEMail(bool esito);

        /// <summary>
        /// Marks the document of a mail sent without errors as sent, on the caller's connection.
        /// The table is the module's own.
        /// </summary>
        protected abstract void AggiornaDocumento(InvioMailSimulazione mail, DataDB db);

        /// <summary>
        /// Checks the simulated mails (esito false) or sends them (esito true), writing each mail's
        /// outcome to EsitoPositivo or EsitoNegativo. TRiga needs a parameterless constructor
        /// because InviaEMail creates one per mail.
        /// </summary>
        protected virtual ResultEntity ControlloInvioEmail<TEngine, TEntity, TRiga>(bool esito) where TEngine : InvioMailBaseReportEngine
                                                                                                 where TEntity : InvioMailBaseReportEntity
                                                                                                 where TRiga : InvioMailRiga, new()   
        {
            // Both outcome tables are created anew on each call, so results from an earlier check
            // or send are replaced, not merged.
            CreaTempTableDocumentiInviati();

            CreaTempTableDocumentiNonInviati();

            // Only the check step writes the user's edited mails back into the simulation table,
            // so they are validated and later sent in their edited form.
            if (!esito)
                AggiornaSimulazione();

            StringBuilder sbMail = new StringBuilder();

            sbMail.Append(SqlSelectControlloInvioMail());
            sbMail.AppendFormat("FROM {0} ", Entity.Simulazione.TableName);
            sbMail.Append("ORDER BY Descrizione");

            // Running row counter. It becomes the IdErrore that links a failed mail's master row
            // to its message rows in EsitoNegativo.
            int n = 1;

            var dataDB = DataDBFactory.DBCreate();

            foreach (InvioMailSimulazione mail in dataDB.ExecuteRead<List<InvioMailSimulazione>>(sbMail.ToString(), new DataParameters()))
            {
                MessageList lstMessage = new MessageList();

                EMailEntity mailEntity = mail.Entita.DataContractDeserialize() as EMailEntity;

                // Address rules: with no recipient at all, one error. With To present, To, Cc and
                // Bcc are each passed to CheckEmail. With To empty but Cc or Bcc present, an
                // error, so To is always required.
                if (string.IsNullOrWhiteSpace(mailEntity.To) && string.IsNullOrWhiteSpace(mailEntity.Cc) && string.IsNullOrWhiteSpace(mailEntity.Bcc))
                    lstMessage.Add(new MessageItem("Non sono presenti indirizzi e-mail", -1, MessageType.Error));
                else if (!string.IsNullOrWhiteSpace(mailEntity.To))
                {
                    if (!UtilityGestionale.CheckEmail(mailEntity.To))
                        lstMessage.Add(new MessageItem("Gli indirizzi e-mail nel campo A non sono nel formato corretto.", -1, MessageType.Error));

                    if (!UtilityGestionale.CheckEmail(mailEntity.Cc))
                        lstMessage.Add(new MessageItem("Gli indirizzi e-mail nel campo Cc non sono nel formato corretto.", -1, MessageType.Error));

                    if (!UtilityGestionale.CheckEmail(mailEntity.Bcc))
                        lstMessage.Add(new MessageItem("Gli indirizzi e-mail nel campo Ccn non sono nel formato corretto.", -1, MessageType.Error));
                }
                else if (string.IsNullOrWhiteSpace(mailEntity.To))
                    lstMessage.Add(new MessageItem("Nel campo A non sono presenti indirizzi e-mail", -1, MessageType.Error));

                // A missing subject is only a warning, so it blocks the mail just when
                // WarningBloccanti is set.
                if (string.IsNullOrWhiteSpace(mailEntity.Subject))
                    lstMessage.Add(new MessageItem("Il campo Oggetto non è compilato.", -1, MessageType.Warning));

                // A mail passes when it has no errors and either no warnings or non-blocking
                // warnings. For example, a mail whose only problem is an empty subject passes if
                // WarningBloccanti is false, and goes to EsitoNegativo if it is true.
                if (!lstMessage.HasErrors && (!lstMessage.HasWarnings || (lstMessage.HasWarnings && !Entity.WarningBloccanti)))
                {
                    // In check mode, a passing mail is only listed as sendable. Nothing is sent
                    // and no document is updated.
                    if (!esito)
                    {
                        AddDocumentoInviato(mail.Descrizione);
                    }
                    else
                    {
                        DMSEngine dmsEngine = new DMSEngine();
                        FileInfo fi = null;

                        List<DMSDocInfo> lstDMSDocInfo = new List<DMSDocInfo>();
                        // The DMS attachments are looked up by the item name of the document type
                        // and the document id as a string.
                        string itemName = ItemName.GetItemName(Entity.TipoDocumento);

                        ResultEntity result = new ResultEntity();

                        // Attachments are added only to mails not flagged Modificato: the
                        // document's DMS files marked AttachToEmailByDefault, then each of the up
                        // to four shared files Allegato1 to Allegato4. The shared files are named
                        // from the path's file name and read from the bytes already held on the
                        // entity.
                        if (!mail.Modificato)
                        {
                            foreach (var item in dmsEngine.ReadAttachmentList(itemName, mail.IdDocumento.ToString()).Where(i => i.AttachToEmailByDefault).ToList())
                            {
                                DMSEMailFile dmsEMailFile = new DMSEMailFile(item);

                                mailEntity.AddAttachment(dmsEMailFile);
                            }

                            if (!string.IsNullOrWhiteSpace(Entity.Allegato1))
                            {
                                fi = new FileInfo(Entity.Allegato1);
                                mailEntity.AddAttachment(fi.Name, Entity.BinaryResultAllegato1.Bytes);
                            }
                            if (!string.IsNullOrWhiteSpace(Entity.Allegato2))
                            {
                                fi = new FileInfo(Entity.Allegato2);
                                mailEntity.AddAttachment(fi.Name, Entity.BinaryResultAllegato2.Bytes);
                            }
                            if (!string.IsNullOrWhiteSpace(Entity.Allegato3))
                            {
                                fi = new FileInfo(Entity.Allegato3);
                                mailEntity.AddAttachment(fi.Name, Entity.BinaryResultAllegato3.Bytes);
                            }
                            if (!string.IsNullOrWhiteSpace(Entity.Allegato4))
                            {
                                fi = new FileInfo(Entity.Allegato4);
                                mailEntity.AddAttachment(fi.Name, Entity.BinaryResultAllegato4.Bytes);
                            }
                        }

                        result = InviaEMail<TEngine, TEntity, TRiga>(mailEntity, mail);

                        // Sending counts as successful unless the result carries error messages.
                        // Only then is the document marked through the module's AggiornaDocumento,
                        // on the same DataDB used for reading.
                        if (!result.HasMessages || !result.MessageList.HasErrors)
                        {
                            AddDocumentoInviato(mail.Descrizione);
                            AggiornaDocumento(mail, dataDB);
                        }
                        else
                        {
                            AddDocumentoNonInviato(n, mail.Descrizione, result.MessageList);
                        }
                    }
                }
                else
                {
                    AddDocumentoNonInviato(n, mail.Descrizione, lstMessage);
                }
                // Incremented for every mail, whether it passed or failed, so IdErrore values are
                // row positions with gaps. For example, if mails 1 and 3 fail, their IdErrore
                // values are 1 and 3.
                n++;
            }

            // The outcome tables are refreshed and added to the result, the positive one first and
            // then the negative one.
            Refresh(Entity.EsitoPositivo);
            Refresh(Entity.EsitoNegativo);

            mResult.Data.Add(Entity.EsitoPositivo);
            mResult.Data.Add(Entity.EsitoNegativo);


            // In check mode, the simulation table is refreshed too, because AggiornaSimulazione
            // may have rewritten its Entita values.
            if (!esito)
                Refresh(Entity.Simulazione);

            return mResult;
        }

        /// <summary>
        /// Builds the simulation: one row per selected slave row, holding the serialized mail
        /// produced by the report engine from the chosen template.
        /// </summary>
        protected virtual void Simulazione<TEngine, TEntity, TRiga>(ResultEntity resultEntity)
            where TEngine : InvioMailBaseReportEngine
            where TEntity : InvioMailBaseReportEntity
            where TRiga : InvioMailRiga
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SqlSelectSimulazione());
            // SELECT INTO with WHERE 0=1 creates an empty table whose columns come from
            // SqlSelectSimulazione.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM SysMailTemplate ");
            sb.Append("WHERE 0=1 ");
            sb.Append("ORDER BY Descrizione");

            TempTable tempTable = CreateTempTable<InvioMailSimulazione>("Simulazione", sb.ToString());

            sb.Clear();

            sb.Append(SqlSelectSelezioni());
            sb.AppendFormat("FROM {0} ", Entity.Selezione.Slave.TableName);
            // Only slave rows with IsSelected = 1 are read here, while DocumentiSelezionati also
            // accepts the value 2 on the master.
            sb.Append("WHERE IsSelected = 1 ");

            var dataDB = DataDBFactory.DBCreate();

            List<TRiga> lstTRiga = dataDB.ExecuteRead<List<TRiga>>(sb.ToString(), new DataParameters());

            // One report engine is created for the whole loop. Each row reads a new report entity
            // from it before the mail is built from Entity.IdTemplate.
            InvioMailBaseReportEngine reportEngine = this.CreateEngine<TEngine>(Entity.ItemNameReport());

            foreach (TRiga riga in lstTRiga)
            {
                InvioMailBaseReportEntity reportEntity = reportEngine.ExecuteRead(new GenericParamEntity()) as InvioMailBaseReportEntity;
                CompilaReportEntity(reportEntity, riga);
                EMailEntity mailEntity = reportEngine.ExecuteGetMail(Entity.IdTemplate, null);
                InserisciDocumento(riga, mailEntity, tempTable);
            }
            
            Refresh(tempTable);

            resultEntity.Data.Add(tempTable);
            // Storing the table on Entity lets the check, send and ToFirstState steps find it.
            Entity.Simulazione = tempTable;

        }

        /// <summary>
        /// Copies the counterpart and the wizard's reply-to, send time and counterpart type into
        /// the report entity, with the language chosen by AssegnaLingua.
        /// </summary>
        protected virtual void CompilaReportEntity(InvioMailBaseReportEntity reportEntity, InvioMailRiga riga)
        {

            reportEntity.IdAnagrafica = riga.IdAnagrafica;
            reportEntity.TipologiaAnagrafica = Entity.TipoAnagrafica;
            reportEntity.IndirizzoReplyTo = Entity.IndirizzoReplyTo;
            reportEntity.OraInvio = Entity.OraInvio;
            reportEntity.Lingua = AssegnaLingua(riga.IdAnagrafica, riga.IdDocumento, Entity.TipoDocumento);
        }

        /// <summary>
        /// Rebuilds the report entity for a simulated mail from its stored ids alone, then has the
        /// report engine run it and send it with the given mail entity.
        /// </summary>
        private ResultEntity InviaEMail<TEngine, TEntity, TRiga>(EMailEntity mailEntity, InvioMailSimulazione mail) where TEngine : InvioMailBaseReportEngine
                                                                                                                   where TEntity : InvioMailBaseReportEntity
                                                                                                                   where TRiga : InvioMailRiga, new()
        {
            ReportEngineBase reportEngine = this.CreateEngine<TEngine>(Entity.ItemNameReport());

            InvioMailBaseReportEntity reportEntity = reportEngine.ExecuteRead(new GenericParamEntity()) as TEntity;
            TRiga riga = new TRiga();
            AggiornaDatiRiga(riga, mail);
            CompilaReportEntity(reportEntity, riga);

            return reportEngine.ExecuteAndSendByMail(reportEntity, mailEntity);
        }

        /// <summary>
        /// Only the two ids are copied, so every other TRiga property keeps its default unless an
        /// override fills it.
        /// </summary>
        protected virtual void AggiornaDatiRiga(InvioMailRiga riga, InvioMailSimulazione mail)
        {
            riga.IdAnagrafica = mail.IdAnagrafica;
            riga.IdDocumento = mail.IdDocumento;
        }

        /// <summary>
        /// Adds one row per sendable or sent mail, holding only its label.
        /// </summary>
        private void AddDocumentoInviato(string descrizione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));

            DataDB dataDB = DataDBFactory.DBCreate();

            string spClause = "@Descrizione";
            string textClause = string.Format("INSERT INTO {0} (Descrizione) VALUES ({1})", Entity.EsitoPositivo.TableName, spClause);

            dataDB.ExecuteCommand(textClause, parameters);
        }

        /// <summary>
        /// Writes a master row keyed by idErrore, then one slave row per message with its text and
        /// MessageType as a number. For example, a mail with two errors gives one master row and
        /// two slave rows that share the same IdErrore.
        /// </summary>
        private void AddDocumentoNonInviato(int idErrore, string descrizione, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));

            string spClause = "@IdErrore, @Descrizione";
            string textClause = string.Format("INSERT INTO {0} (IdErrore, Descrizione) VALUES ({1})", Entity.EsitoNegativo.Master.TableName, spClause);

            dataDB.ExecuteCommand(textClause, parameters);

            foreach (var message in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
                parameters.Add(new DataParameter("@errore", DataType.String, message.Text));
                parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(message.Type)));

                spClause = "@IdErrore, @errore, @tipoErrore";
                textClause = string.Format("INSERT INTO {0} (IdErrore, Errore, TipoErrore) VALUES ({1})", Entity.EsitoNegativo.Slave.TableName, spClause);

                dataDB.ExecuteCommand(textClause, parameters);
            }
        }

        /// <summary>
        /// Creates the empty table of positive outcomes and replaces Entity.EsitoPositivo with it.
        /// </summary>
        private void CreaTempTableDocumentiInviati()
        {
            string textClause = string.Format("SELECT REPLICATE(1000, '') AS Descrizione INTO {0} WHERE 0 = 1 ORDER BY Descrizione", TempTablePlaceHolder);

            Entity.EsitoPositivo = CreateTempTable<InvioMailEsitoPositivo>("EsitoPositivo", textClause);
        }

        /// <summary>
        /// Creates the master and slave tables of negative outcomes, related through IdErrore, and
        /// replaces Entity.EsitoNegativo with them.
        /// </summary>
        private void CreaTempTableDocumentiNonInviati()
        {
            string textClause = string.Format("SELECT CAST(0 As Int) As IdErrore, REPLICATE(1000, '') AS Descrizione INTO {0} WHERE 0 = 1 ORDER BY Descrizione", TempTablePlaceHolder);

            string textClauseSlave = string.Format("SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            Entity.EsitoNegativo = CreateTempTable1N<InvioMailTestaEsitoNegativo, InvioMailRigaEsitoNegativo>("EsitoNegativo", textClause, textClauseSlave, new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
        }

        /// <summary>
        /// Writes each edited mail back to the simulation table. The key of each MailModificate
        /// entry carries the counterpart and document ids, and its value becomes the new Entita.
        /// Only Entita changes here.
        /// </summary>
        protected virtual void AggiornaSimulazione()
        {
            if (Entity.MailModificate != null && Entity.MailModificate.Count > 0)
            {
                DataDB dataDB = DataDBFactory.DBCreate();

                foreach (var entry in Entity.MailModificate)
                {
                    StringBuilder sb = new StringBuilder();

                    sb.AppendFormat("UPDATE {0} SET Entita = @Entita ", Entity.Simulazione.TableName);
                    sb.Append("WHERE IdAnagrafica = @IdAnagrafica AND  IdDocumento = @IdDocumento ");

                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, entry.Key.IdAnagrafica));
                    parameters.Add(new DataParameter("@IdDocumento", DataType.Int, entry.Key.IdDocumento));
                    parameters.Add(new DataParameter("@Entita", DataType.String, entry.Value));

                    dataDB.ExecuteCommand(sb.ToString(), parameters);
                }
            }
        }

        /// <summary>
        /// Chooses the mail language, or an empty string when the company parameter PelderoInLingua
        /// is off, the counterpart id is 0, or no counterpart is found. Orders, DDTs and
        /// accompanying invoices use the shipping address language. Invoices and credit or debit
        /// notes use the billing address language. Any other case, or an address with no language,
        /// falls back to the counterpart's own language.
        /// </summary>
        private string AssegnaLingua(int idAnagrafica, int idDocumento, TipologiaDocumento tipologiaDocumento)
        {
            string lingua = string.Empty;

            if ((AlbeTorCommon.GetParametriAziendaVendite(AlbeTor) as ParametriAzienda).PelderoInLingua && idAnagrafica != 0)
            {
                AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, idAnagrafica);

                if (anagrafica != null)
                {
                    DocumentoGenerico doc = AlbeTorCommon.GetDocumentoGenerico(AlbeTor, tipologiaDocumento, idDocumento);

                    if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumento == TipologiaDocumento.DDTEmesso || Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria)
                    {
                        // A shipping address id of 0 means the document has none, so the
                        // counterpart's language is used.
                        if (doc.IdIndirizzoSpedizione != 0)
                        {
                            AnagraficaIndirizzo indirizzo = null;

                            indirizzo = AlbeTorCommon.GetAnagraficaIndirizzo(AlbeTor, anagrafica.IdAnagrafica, doc.IdIndirizzoSpedizione);

                            if (indirizzo.IsValid && !String.IsNullOrEmpty(indirizzo.Lingua))
                            {
                                lingua = indirizzo.Lingua;
                            }
                        }
                    }
                    if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || Entity.TipoDocumento == TipologiaDocumento.NotaDiDebito ||
                        Entity.TipoDocumento == TipologiaDocumento.FatturaImmediata || Entity.TipoDocumento == TipologiaDocumento.NotaDiAccredito_Immediata_Cliente || Entity.TipoDocumento == TipologiaDocumento.NotaDiAddebito_Immediata_Cliente)
                    {
                        // A billing address id of 0 means the document has none, so the
                        // counterpart's language is used. For example, an issued invoice whose
                        // billing address has a language uses that language, and otherwise
                        // anagrafica.Lingua.
                        if (doc.IdIndirizzoFatturazione != 0)
                        {
                            AnagraficaIndirizzo indirizzo = null;

                            indirizzo = AlbeTorCommon.GetAnagraficaIndirizzo(AlbeTor, anagrafica.IdAnagrafica, doc.IdIndirizzoFatturazione);

                            if (indirizzo.IsValid && !String.IsNullOrEmpty(indirizzo.Lingua))
                            {
                                lingua = indirizzo.Lingua;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(lingua))
                    {
                        lingua = anagrafica.Lingua;
                    }
                }
            }

            return lingua;
        }

        /// <summary>
        /// Runs the INSERT ... SELECT made of the two overridable fragments, with the row's
        /// parameters, against the given simulation table.
        /// </summary>
        private void InserisciDocumento(InvioMailRiga riga, EMailEntity mailEntity, TempTable simulazione)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();

            sb.Append(SqlInsertDocumento(simulazione.TableName));
            sb.Append(SqlSelectDocumento());

            dataDB.ExecuteCommand(sb.ToString(), this.GetParametriDocumento(riga, mailEntity));
        }

        /// <summary>
        /// Checks whether any row of the selection master is flagged as selected, with IsSelected 1
        /// or 2. TOP 1 is enough because only whether a row exists matters.
        /// </summary>
        private bool DocumentiSelezionati()
        {
            DataTable dataTable = new DataTable();

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 * ");
            sb.AppendFormat("FROM {0} ", Entity.Selezione.Master.TableName);
            sb.Append("WHERE IsSelected = 1 OR IsSelected = 2 ");

            var dataDB = DataDBFactory.DBCreate();

            dataDB.ExecuteRead(dataTable, sb.ToString());

            if (dataTable.Rows.Count > 0)
                return true;
            else
                return false;
        }

        #endregion

    }
}
