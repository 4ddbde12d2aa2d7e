/*
 * Runs a multi-step wizard that emails a price-list report to a chosen set of customer or supplier
 * records. The Filtri step copies the matching records into a Selezione temp table, where the user
 * marks rows. The Selezione step builds one email per marked row from a mail template and stores
 * it, serialized, in a Simulazione temp table. The last two steps read those stored emails back,
 * validate them, and either only list the failures or also send the valid ones. Each step's
 * outcome is written to temp tables held on Entity, so the states must run in order: Filtri,
 * Selezione, Simulazione, ListaControllo.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.IO;

namespace Pellarex.Listini
{
    /// <summary>
    /// Wizard engine for the four named states. Only ToNextState and ToFirstState do any work;
    /// moving to the last or previous state returns an empty result.
    /// </summary>
    public class InvioMailListiniEngine : WizardEngineBase
    {

		#region Fields

        /// <summary>
        /// Result shared by the step methods, which add messages and tables to it directly.
        /// ToNextState replaces it before each step, so data from an earlier step is not returned
        /// again.
        /// </summary>
        protected ResultEntity mResult = new ResultEntity();

		#endregion Fields


		#region Constructors

        /// <summary>
        /// Protected, so only subclasses can create the engine; itemName is passed straight to the
        /// wizard base.
        /// </summary>
        protected InvioMailListiniEngine(string itemName)
            : base(itemName)
        {
        }

		#endregion Constructors

		#region Properties

        /// <summary>
        /// Typed view of the base mEntity. The as-cast yields null if the base holds any other
        /// entity type.
        /// </summary>
        protected InvioMailListiniEntity Entity
        {
            get { return mEntity as InvioMailListiniEntity; }
        }

		#endregion Properties


		#region Public Methods

        /// <summary>
        /// Starts a fresh run: the type is forced to Cliente, a notice is added when mail cannot be
        /// sent, and a template is preselected.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;

            // Gestione dei messaggi del WorkFlow
            Entity.MessageList = new MessageList();
            // The notice is only an Info message, so the wizard can still proceed while warning
            // that no mail will leave. When the service is active, the list is left empty.
            if (!IsEmailServiceActive())
                Entity.MessageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Info));
            else
                Entity.MessageList = new MessageList();


            // Runs after base.Read so the template it finds is the one CheckEntity later requires
            // on Filtri.
            LeggiModelli();

            return Entity;
        }

        /// <summary>
        /// Same message and template handling as Read. TipoAnagrafica is not forced to Cliente
        /// here, so the value loaded from the saved template is kept.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Gestione dei messaggi del WorkFlow
            Entity.MessageList = new MessageList();
            if (!IsEmailServiceActive())
                Entity.MessageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Info));
            else
                Entity.MessageList = new MessageList();

            // Runs after the template has been loaded, so a default template found in
            // SysMailTemplate overwrites any IdTemplate loaded with it.
            LeggiModelli();
            return Entity;

        }

        /// <summary>
        /// Collects validation messages for the state being left. Checks that depend on the
        /// operation apply only to forward moves, so going back never needs a template or a
        /// selection.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            string state = Entity.CurrentState;

            if (state == "Filtri")
            {
                if ((operation == WizardOperation.NextState || operation ==  WizardOperation.LastState))
                {
                    if (Entity.IdTemplate == 0)
                    {
                        messageList.Add(new MessageItem("Impostare il Modello Invio Mail", -1));
                    }
                }

                // OraInvio is optional. When present it must be "hours:minutes" with hours 0 to 24
                // and minutes 0 to 59. For example, "9:30" splits into "9" and "30" and passes,
                // while "930" gives one part and "25:00" fails the hour range. Only the first two
                // parts are read.
                if (!string.IsNullOrWhiteSpace(Entity.OraInvio))
                {
                    string[] oraRaggruppamenti = new string[2];
                    oraRaggruppamenti = Entity.OraInvio.Split(':');
                    int ore;
                    int minuti;
                    if ((oraRaggruppamenti.Length < 2 ||
                         !int.TryParse(oraRaggruppamenti[0], out ore) || !int.TryParse(oraRaggruppamenti[1], out minuti) ||
                         ore > 24 ||
                         minuti > 59 || minuti < 0 ||
                         ore < 0))
                    {
                        messageList.Add(new MessageItem("Il formato dell'Ora Invio risulta errato",
                            -1, nameof(Entity.OraInvio), MessageType.Error));
                    }
                }


                // Checked on every operation from Filtri, not only on forward moves.
                if (!UtilityGestionale.CheckEmail(Entity.IndirizzoReplyTo))
                {
                    messageList.Add(new MessageItem("Indirizzo di invio non corretto",
                        -1, nameof(Entity.IndirizzoReplyTo), MessageType.Error));
                }
            }

            if (state == "Selezione")
            {
                if ((operation == WizardOperation.NextState || operation ==  WizardOperation.LastState))
                {
                    // The Selezione temp table must hold at least one row with IsSelected = 1
                    // before simulation can build any email.
                    if (!AnagraficheSelezionate())
                    {
                        messageList.Add(new MessageItem("Selezionare almeno un anagrafica per proseguire", -1));
                    }
                }
            }
        }

        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Dispatches on the state being left; each branch prepares the data shown by the next
        /// state. An unrecognised state returns an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResult = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    mResult = EseguiRefresh();
                    break;
                case "Selezione":
                    mResult = EseguiSimulazione();
                    break;
                case "Simulazione":
                    // false validates the stored emails without sending them; the ListaControllo
                    // branch passes true to validate and send.
                    mResult = EseguiControlloInvioEMail(false);
                    break;
                case "ListaControllo":
                    mResult = EseguiControlloInvioEMail(true);
                    break;
            }
            return mResult;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Drops both temp tables so a restart rebuilds them from the filters.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            if (Entity.Selezione != null)
                DropTempTable(Entity.Selezione);

            if (Entity.Simulazione != null)
                DropTempTable(Entity.Simulazione);

            return new ResultEntity();
        }

        /// <summary>
        /// Builds the mail provider from the wizard's values. FillInternalMailProvider is virtual
        /// so subclasses can set more fields.
        /// </summary>
        protected override IFillMailProvider GetFillMailProvider()
        {
            CommonMailProvider mailProvider = new CommonMailProvider();
            FillInternalMailProvider(mailProvider);
            return mailProvider;
        }



		#endregion Public Methods


		#region Virtual Methods

        protected virtual void FillInternalMailProvider(CommonMailProvider mailProvider)
        {
            mailProvider.IdAnagrafica = Entity.IdAnagrafica;
            // The enum cast keeps the numeric value, so the two enums must agree on the values
            // used here.
            mailProvider.TipologiaAnagrafica = (TipoAnagrafica)Entity.TipoAnagrafica;
            mailProvider.IndirizzoReplyTo = Entity.IndirizzoReplyTo;
            mailProvider.OraInvio = Entity.OraInvio;

            mailProvider.AlbeTor = AlbeTor;
        }

		#endregion Virtual Methods

		#region Protected Methods

        /// <summary>
        /// Rebuilds the Selezione temp table from SqlMaster, using the parameters of the Filtri
        /// state.
        /// </summary>
        protected virtual ResultEntity EseguiRefresh()
        {
            if (Entity.Selezione != null)
                DropTempTable(Entity.Selezione);

            DataParameters dataParameters = Entity.GetDataParameters("Filtri");
            // SqlMaster's INTO target is TempTablePlaceHolder, so CreateTempTable supplies the
            // real table name.
            TempTable selezione = CreateTempTable<InvioMailListiniRiga>("Selezione", SqlMaster(), dataParameters);

            if (selezione.IsEmpty)
            {
                // An empty result is an error, and the CurrentState entry in the result data
                // points back to Filtri.
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessuna anagrafica per i filtri di ricerca impostati", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", "Filtri");
            }
            else
            {
                mResult.Data.Add(selezione);
            }

            // Refresh and the assignment happen even for an empty table, so Entity.Selezione
            // always refers to the newest one.
            Refresh(selezione);
            Entity.Selezione = selezione;
            return mResult;
        }

        /// <summary>
        /// Drops the previous Simulazione table so repeating the step starts clean, then builds new
        /// emails through the generic Simulazione.
        /// </summary>
        protected virtual ResultEntity EseguiSimulazione()
        {
            if (Entity.Simulazione != null)
                if (Entity.Simulazione != null)
                    DropTempTable(Entity.Simulazione);

            Simulazione<ListinoXArticoloReportEngine, ListinoXArticoloReportEntity, InvioMailListiniRiga>(mResult);

            return mResult;
        }

        protected virtual ResultEntity EseguiControlloInvioEMail(bool esito)
        {
            return ControlloInvioEmail<ListinoXArticoloReportEngine, ListinoXArticoloReportEntity, InvioMailListiniRiga>(esito);
        }


        /// <summary>
        /// Column list, then Filtri (which supplies INTO, FROM, JOIN and WHERE), then GROUP BY and
        /// ORDER BY. This append order yields a valid SELECT INTO. The GROUP BY collapses duplicate
        /// rows produced by the join.
        /// </summary>
        protected virtual string SqlMaster()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            sb.Append("STDAnagrafiche.IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta ");
            sb.Append(Filtri());
            sb.Append("GROUP BY  STDAnagrafiche.IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta ");
            sb.Append("ORDER BY  RagioneSociale, IdAnagrafica ");

            return sb.ToString();
        }

        protected virtual string Filtri()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.AppendFormat("FROM  STDAnagrafiche ");
            sb.AppendFormat("INNER JOIN {0} CAT ", Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente ? "STDAnagraficaClienti" : "STDAnagraficaFornitori");
            sb.Append("ON STDAnagrafiche.IdAnagrafica = CAT.IdAnagrafica ");
            sb.Append("WHERE  ");
            sb.Append("CAT.EscludiDaInvioMail = 0 ");
            sb.Append("AND\t(\t@IdAnagrafica = 0 ");
            sb.Append("OR\t\tSTDAnagrafiche.IdAnagrafica = @IdAnagrafica) ");

            // The type flag on STDAnagrafiche must match the chosen type as well as the join.
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente)
                sb.Append("AND\tSTDAnagrafiche.Cliente = 1 ");
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore)
                sb.Append("AND\tSTDAnagrafiche.Fornitore = 1 ");
            return sb.ToString();
        }


        /// <summary>
        /// Creates an empty Simulazione table, then adds one row per marked record. Each row holds
        /// an email built from the report engine and the template in Entity.IdTemplate, with every
        /// shared attachment added.
        /// </summary>
        protected virtual void Simulazione<TEngine, TEntity, TRiga>(ResultEntity resultEntity)
            where TEngine : ListinoXArticoloReportEngine
            where TEntity : ListinoXArticoloReportEntity
            where TRiga : InvioMailListiniRiga
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(SqlSelectSimulazione());

            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            sb.Append("FROM SysMailTemplate ");

            // The false predicate makes SELECT INTO create the columns typed as in
            // SqlSelectSimulazione without copying any row.
            sb.Append("WHERE 0=1 ");

            sb.Append("ORDER BY Descrizione");

            TempTable simulazione = CreateTempTable<InvioMailListiniSimulazione>("Simulazione", sb.ToString());

            sb.Clear();
            sb.Append(SqlSelectSelezioni());

            sb.AppendFormat("FROM {0} ", Entity.Selezione.TableName);
            sb.Append("WHERE IsSelected = 1 ");

            // Only IdAnagrafica and RagioneSociale are read into each TRiga, and only for marked
            // rows.
            List<TRiga> listaAnagrafiche = DataDBFactory.DBCreate().ExecuteRead<List<TRiga>>(sb.ToString(), new DataParameters());

            // One report engine is created and reused for every record.
            InvioMailBaseReportEngine engine = (InvioMailBaseReportEngine)CreateEngine<TEngine>("RptListinoXArticolo");

            foreach (TRiga riga in listaAnagrafiche)
            {
                // The report entity is read for each row and then filled with that row's id and
                // the wizard's shared settings before the email is built.
                TEntity reportEntity = (TEntity)engine.ExecuteRead(new GenericParamEntity());
                CompilaReportEntity(reportEntity, riga);
                // Builds the email from the chosen template after the report entity has been
                // filled, so the email reflects this record.
                EMailEntity emailEntity = engine.ExecuteGetMail(Entity.IdTemplate, null);

                // The same DMS attachments are added to every email.
                foreach (InvioAllegatoDMS invioAllegatoDMS in Entity.RigheAllegatiDMS)
                {
                    emailEntity.AddAttachment(new DMSEMailFile
                    {
                        IDDoc = invioAllegatoDMS.IDDoc,
                        Name = invioAllegatoDMS.Name,
                        Size = invioAllegatoDMS.Size
                    });
                }

                FileInfo fileInfo = null;
                // Only the file name part of the stored path becomes the attachment name; the
                // content comes from the matching BinaryResultAllegato bytes. Each of the four
                // slots is checked independently.
                if (!string.IsNullOrWhiteSpace(Entity.Allegato1))
                {
                    fileInfo = new FileInfo(Entity.Allegato1);
                    emailEntity.AddAttachment(fileInfo.Name, Entity.BinaryResultAllegato1.Bytes);
                }
                if (!string.IsNullOrWhiteSpace(Entity.Allegato2))
                {
                    fileInfo = new FileInfo(Entity.Allegato2);
                    emailEntity.AddAttachment(fileInfo.Name, Entity.BinaryResultAllegato2.Bytes);
                }
                if (!string.IsNullOrWhiteSpace(Entity.Allegato3))
                {
                    fileInfo = new FileInfo(Entity.Allegato3);
                    emailEntity.AddAttachment(fileInfo.Name, Entity.BinaryResultAllegato3.Bytes);
                }
                if (!string.IsNullOrWhiteSpace(Entity.Allegato4))
                {
                    fileInfo = new FileInfo(Entity.Allegato4);
                    emailEntity.AddAttachment(fileInfo.Name, Entity.BinaryResultAllegato4.Bytes);
                }
                

                InserisciAnagrafica(riga, emailEntity, simulazione);
            }

            // Refreshes the table, returns it to the caller and keeps it on Entity, where the
            // check step reads it later.
            Refresh(simulazione);
            resultEntity.Data.Add(simulazione);
            Entity.Simulazione = simulazione;
        }

        /// <summary>
        /// Builds INSERT ... SELECT from two virtual pieces. An override must keep both column
        /// lists the same in count and order.
        /// </summary>
        private void InserisciAnagrafica(InvioMailListiniRiga riga, EMailEntity mailEntity, TempTable simulazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            sb.Append(SqlInsertAnagrafica(simulazione.TableName));
            sb.Append(SqlSelectAnagrafica());

            db.ExecuteCommand(sb.ToString(), GetParametriAnagrafica(riga, mailEntity));

        }


        protected virtual string SqlInsertAnagrafica(string tableName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} (IdAnagrafica, Descrizione, Entita) ", tableName);
            return sb.ToString();
        }

        protected virtual string SqlSelectAnagrafica()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT @IdAnagrafica, @Descrizione, @Entita ");
            return sb.ToString();
        }

        /// <summary>
        /// Entita holds the DataContract-serialized email that ControlloInvioEmail deserializes
        /// later; Descrizione holds the company name shown in the lists.
        /// </summary>
        protected virtual DataParameters GetParametriAnagrafica(InvioMailListiniRiga riga, EMailEntity mailEntity)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, riga.RagioneSociale));
            dataParameters.Add(new DataParameter("@Entita", DataType.String, SerializeHelper.DataContractSerialize(mailEntity, false)));
            return dataParameters;
        }

        /// <summary>
        /// Used both when building the simulation and when sending, so the report sent matches the
        /// one simulated for the same record and settings.
        /// </summary>
        protected virtual void CompilaReportEntity(ListinoXArticoloReportEntity reportEntity, InvioMailListiniRiga riga)
        {
            reportEntity.IdAnagrafica = riga.IdAnagrafica;
            reportEntity.TipoAnagrafica = (TipoAnagrafica)Entity.TipoAnagrafica;
            reportEntity.IndirizzoReplyTo = Entity.IndirizzoReplyTo;
            reportEntity.OraInvio = Entity.OraInvio;
            reportEntity.DataRiferimento = Entity.DataRiferimento;
            reportEntity.ListinoIvato = Entity.ListinoIvato;
        }

        /// <summary>
        /// Column template for the Simulazione table. The CASTs fix the types: Descrizione takes up
        /// to 1000 characters and Entita is TEXT to hold a long serialized email.
        /// </summary>
        private string SqlSelectSimulazione()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT CAST(0 AS INT) AS TipoAnagrafica,  CAST(0 AS INT) AS IdAnagrafica , CAST('' AS VARCHAR(1000)) AS Descrizione, CAST('' AS TEXT) AS Entita ");
            return sb.ToString();
        }

        private string SqlSelectSelezioni()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT IdAnagrafica, RagioneSociale ");
            return sb.ToString();
        }

        /// <summary>
        /// Recreates the outcome tables on every call, then reads each stored email in Descrizione
        /// order and validates it. Valid emails are either skipped (esito false) or sent (esito
        /// true), and each failure goes into EsitoNegativo.
        /// </summary>
        private ResultEntity ControlloInvioEmail<TEngine, TEntity, TRiga>(bool esito)
            where TEngine : ListinoXArticoloReportEngine
            where TEntity : ListinoXArticoloReportEntity
            where TRiga : InvioMailListiniRiga, new()
        {
            CreaTempTableDocumentiInviati();
            CreaTempTableDocumentiNonInviati();

            // When sending, nothing is updated here, so the table already holds the edits written
            // during the earlier validation pass.
            if (!esito)
            {
                //aggiorno le tmd della simulazione dal dictionary aggiornato, poichè simulazione è già stata fatta in precedenza
                AggiornaSimulazione(Entity.MailModificate);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TipoAnagrafica, IdAnagrafica, Descrizione, Entita ");
            sb.AppendFormat("FROM {0} ", Entity.Simulazione.TableName);
            sb.Append("ORDER BY Descrizione");


            // One number per email, starting at 1 and increased for every email, valid or not. It
            // links a failure's master row to its detail rows; for example, a failing third email
            // gets IdErrore 3.
            int idErrore = 1;

            foreach (InvioMailListiniSimulazione mail in DataDBFactory.DBCreate().ExecuteRead<List<InvioMailListiniSimulazione>>(sb.ToString(), new DataParameters()))
            {
                MessageList messageList = new MessageList();

                EMailEntity mailEntity = (EMailEntity)SerializeHelper.DataContractDeserialize(mail.Entita);

                // An email with no recipient in To, Cc or Bcc is an error. The format checks on Cc
                // and Bcc run only when To is filled.
                if (String.IsNullOrWhiteSpace(mailEntity.To)
                    && String.IsNullOrWhiteSpace(mailEntity.Cc)
                    && String.IsNullOrWhiteSpace(mailEntity.Bcc))
                    messageList.Add(new MessageItem("Non sono presenti indirizzi e-mail", -1, MessageType.Error));
                else
                {
                    // verifico i campi indirizzi
                    if (!String.IsNullOrWhiteSpace(mailEntity.To))
                    {
                        if (!EntityHelper.CheckEMail(mailEntity.To))
                            messageList.Add(new MessageItem("Gli indirizzi e-mail nel campo A non sono nel formato corretto.", -1, MessageType.Error));

                        if (!EntityHelper.CheckEMail(mailEntity.Cc))
                            messageList.Add(new MessageItem("Gli indirizzi e-mail nel campo Cc non sono nel formato corretto.", -1, MessageType.Error));

                        if (!EntityHelper.CheckEMail(mailEntity.Bcc))
                            messageList.Add(new MessageItem("Gli indirizzi e-mail nel campo Ccn non sono nel formato corretto.", -1, MessageType.Error));
                    }
                }

                // A missing subject is only a warning; whether it blocks the email is decided
                // below.
                if (String.IsNullOrWhiteSpace(mailEntity.Subject))
                    messageList.Add(new MessageItem("Il campo Oggetto non è compilato.", -1, MessageType.Warning));



                // Proceeds when there are no errors and either no warnings or WarningBloccanti is
                // off. For example, an email whose only problem is an empty subject goes ahead
                // only when WarningBloccanti is false; otherwise it is listed as not sent.
                if (!messageList.HasErrors && (!messageList.HasWarnings || (messageList.HasWarnings && !Entity.WarningBloccanti)))
                {
                    // In a validation-only pass, valid emails are recorded nowhere and only
                    // failures are listed. The counter is increased here because continue skips
                    // the increment at the end of the loop.
                    if (!esito)
                    {
                        idErrore++;
                        continue;
                    }

                    // Counts as sent when the send returns no messages or none of them is an
                    // error. Otherwise the send's own messages become the failure details.
                    ResultEntity resultEntity = InviaEMail<TEngine, TEntity, TRiga>(mailEntity, mail);

                    if (!resultEntity.HasMessages || !resultEntity.MessageList.HasErrors)
                    {
                        AddDocumentoInviato(mail.Descrizione);
                    }
                    else
                    {
                        AddDocumentoNonInviato(idErrore, mail.Descrizione, resultEntity.MessageList);
                    }
                }
                else
                {
                    AddDocumentoNonInviato(idErrore, mail.Descrizione, messageList);

                }

                idErrore++;
            }


            // Both outcome tables are refreshed and returned, even when one of them is empty.
            Refresh(Entity.EsitoPositivo);
            Refresh(Entity.EsitoNegativo);

            mResult.Data.Add(Entity.EsitoPositivo);
            mResult.Data.Add(Entity.EsitoNegativo);

            return mResult;
        }

        /// <summary>
        /// Returns the address and city joined by a single space, taken from the lead record or the
        /// general record depending on the type.
        /// </summary>
        private string LeggiIndirizzoAnagrafica(TipoAnagrafica tipoAnagrafica, int idAnangrafica)
        {
            if (tipoAnagrafica == TipoAnagrafica.Lead)
            {
                AnagraficaLeads anagraficaLeads = AlbeTorCommon.GetAnagraficaLeads(AlbeTor, idAnangrafica);
                return anagraficaLeads.Indirizzo + " " + anagraficaLeads.Citta;

            }
            else
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, idAnangrafica);
                return anagrafica.Indirizzo + " " + anagrafica.Citta;
            }
        }

        /// <summary>
        /// Records one sent email by its description in the EsitoPositivo table.
        /// </summary>
        private void AddDocumentoInviato(string descrizione)
        {

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));

            var tableName = Entity.EsitoPositivo.TableName;

            string nomi = "@Descrizione";
            string sql = "INSERT INTO " + tableName;
            sql = sql + " (Descrizione) VALUES (" + nomi + ")";
            DataDBFactory.DBCreate().ExecuteCommand(sql, dataParameters);
        }

        /// <summary>
        /// Writes one master row for the failed email, then one detail row per message with its
        /// text and type. The shared IdErrore ties the detail rows to the master row, as the
        /// relation set in CreaTempTableDocumentiNonInviati defines.
        /// </summary>
        private void AddDocumentoNonInviato(int idErrore, string descrizione, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));

            var tableName = Entity.EsitoNegativo.Master.TableName;

            string nomi = "@IdErrore, @Descrizione";
            string sql = "INSERT INTO " + tableName;
            sql = sql + " (IdErrore, Descrizione) VALUES (" + nomi + ")";

            db.ExecuteCommand(sql, dataParameters);
            foreach (MessageItem error in messageList)
            {
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
                dataParameters.Add(new DataParameter("@errore", DataType.String, error.Text));
                dataParameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(error.Type)));

                nomi = "@IdErrore, @errore, @tipoErrore";
                tableName = Entity.EsitoNegativo.Slave.TableName;
                sql = "INSERT INTO " + tableName;
                sql = sql + " (IdErrore, Errore, TipoErrore) VALUES (" + nomi + ")";
                db.ExecuteCommand(sql, dataParameters);
            }
        }

        /// <summary>
        /// Writes each edited serialized email back over the matching row of the Simulazione table,
        /// one UPDATE per dictionary entry. A null or empty dictionary leaves the table as it was.
        /// </summary>
        private void AggiornaSimulazione(Dictionary<KeyMailListinoModificate, string> mailModificate)
        {
            if (mailModificate != null && mailModificate.Count > 0)
            {
                DataDB db = DataDBFactory.DBCreate();
                foreach (var emailEntity in mailModificate)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("UPDATE {0} SET Entita = @Entita ", Entity.Simulazione.TableName);
                    sb.Append("WHERE IdAnagrafica = @IdAnagrafica AND  TipoAnagrafica = @TipoAnagrafica ");

                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, emailEntity.Key.IdAnagrafica));
                    dataParameters.Add(new DataParameter("@Entita", DataType.String, emailEntity.Value));
                    db.ExecuteCommand(sb.ToString(), dataParameters);
                }
            }
        }

        /// <summary>
        /// Creates an empty EsitoPositivo table; WHERE 0 = 1 gives the columns without rows.
        /// </summary>
        private void CreaTempTableDocumentiInviati()
        {
            string sqlMaster = "SELECT REPLICATE(1000, '')  AS Descrizione ";
            sqlMaster += "INTO " + TempTablePlaceHolder;
            sqlMaster += " WHERE 0 = 1 ORDER BY Descrizione";
            Entity.EsitoPositivo = CreateTempTable<InvioMailEsitoPositivo>("EsitoPositivo", sqlMaster);
        }

        /// <summary>
        /// Creates empty master and detail tables for failures, related on IdErrore.
        /// </summary>
        private void CreaTempTableDocumentiNonInviati()
        {
            string sqlMaster = "SELECT CAST(0 As Int) As IdErrore, REPLICATE(1000, '') AS Descrizione ";
            sqlMaster += "INTO " + TempTablePlaceHolder;
            sqlMaster += " WHERE 0 = 1 ORDER BY Descrizione";

            string sqlDettaglio = "SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore ";
            sqlDettaglio += "INTO " + TempTablePlaceHolder;
            sqlDettaglio += " WHERE 0 = 1 ";

            Entity.EsitoNegativo = CreateTempTable1N<InvioMailTestaEsitoNegativo, InvioMailRigaEsitoNegativo>("EsitoNegativo", sqlMaster, sqlDettaglio,
                                    new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
        }

        /// <summary>
        /// Rebuilds the report for one stored email and sends it with that email. The TRiga carries
        /// only IdAnagrafica, which is all CompilaReportEntity reads from the row; that is why
        /// TRiga needs new().
        /// </summary>
        private ResultEntity InviaEMail<TEngine, TEntity, TRiga>(EMailEntity mailEntity, InvioMailListiniSimulazione mail)
            where TEngine : ListinoXArticoloReportEngine
            where TEntity : ListinoXArticoloReportEntity
            where TRiga : InvioMailListiniRiga, new()
        {
            ReportEngineBase engine = (ReportEngineBase)CreateEngine<TEngine>("RptListinoXArticolo");

            var reportEntity = engine.ExecuteRead(new GenericParamEntity());
            TRiga riga = new TRiga
            {
                IdAnagrafica = mail.IdAnagrafica
            };

            CompilaReportEntity((TEntity)reportEntity, riga);

            return engine.ExecuteAndSendByMail((AbstractReportEntity)reportEntity, mailEntity);
        }

        /// <summary>
        /// Inserts one serialized email into a simulation table using the wizard-level type and id,
        /// not those of a selected row.
        /// </summary>
        private void InserisciEMail(EMailEntity mailEntity, TempTable simulazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} (TipoAnagrafica, IdAnagrafica, Descrizione, Entita) ", simulazione.TableName);
            sb.Append("SELECT @TipoAnagrafica, @IdAnagrafica, @Descrizione, @Entita ");

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));
            dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            dataParameters.Add(new DataParameter("@Entita", DataType.String, SerializeHelper.DataContractSerialize(mailEntity, false)));

            db.ExecuteCommand(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// An existence check: TOP 1 stops at the first marked row.
        /// </summary>
        private Boolean AnagraficheSelezionate()
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT TOP 1 * ");
            sb.AppendFormat("FROM {0} ", Entity.Selezione.TableName);
            sb.Append("WHERE IsSelected = 1 ");
            DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString());

            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Looks up the template in three steps: the default template for RptListinoXArticolo, then
        /// any template for that item, then any template for Root. TemplateFound becomes true only
        /// in the first two steps. A Root match sets IdTemplate but leaves TemplateFound false, and
        /// if nothing matches, IdTemplate keeps its previous value.
        /// </summary>
        private void LeggiModelli()
        {
            Entity.TemplateFound = false;
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("ItemName", DataType.String, "RptListinoXArticolo"));

            string sql = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName AND IsDefault = 1";

            db.ExecuteRead(dt, sql, dp);
            if (dt.Rows.Count > 0)
            {
                Entity.IdTemplate = dt.Rows[0].GetField<int>("IdTemplate");
                Entity.TemplateFound = true;
            }
            else
            {
                sql = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName";
                db.ExecuteRead(dt, sql, dp);
                if (dt.Rows.Count > 0)
                {
                    Entity.IdTemplate = dt.Rows[0].GetField<int>("IdTemplate");
                    Entity.TemplateFound = true;
                }
                else
                {

                    // The parameter is replaced rather than added so the query still binds a
                    // single ItemName. The query text from the second step is reused.
                    dp.Remove("ItemName");
                    dp.Add(new DataParameter("ItemName", DataType.String, "Root"));
                    db.ExecuteRead(dt, sql, dp);
                    if (dt.Rows.Count > 0)
                    {
                        Entity.IdTemplate = dt.Rows[0].GetField<int>("IdTemplate");
                    }
                }
            }
        }

		#endregion Protected Methods
    }
}
