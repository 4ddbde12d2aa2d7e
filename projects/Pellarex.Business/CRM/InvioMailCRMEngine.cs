/*
 * Runs a multi-page wizard that finds customer, supplier or lead records, builds one mail per
 * selected record from a mail template, checks the mails and sends them, and can log each send as
 * a calendar activity. The pages go Filtri, Selezione, Simulazione, then ListaControllo. Refresh
 * fills the Anagrafiche temp table from the CRMRicercaAnagrafiche procedure, optionally narrowed
 * by dynamic filters and document filters. Simulazione stores a serialized mail in the Simulazione
 * temp table for each row flagged IsSelected. ControlloInvioEmail reads those mails back, checks
 * them and writes the EsitoPositivo and EsitoNegativo result tables. Every step passes its output
 * through temp-table handles on the wizard entity, so Refresh must run before Simulazione, and
 * Simulazione before ControlloInvioEmail.
 */
namespace Pellarex.CRM
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Pellarex.Common;
    using Pellarex.EstroAF;

    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    

    using Pellarex.Enum;

    /// <summary>
    /// Subclasses can change how the mail provider is filled, which rows get selected and how the
    /// search runs, by overriding the virtual FillInternalMailProvider, SelezionaAnagrafiche and
    /// Refresh.
    /// </summary>
    public class InvioMailCRMEngine : WizardEngineBase, IInvioMailEngine
    {
        protected InvioMailCRMEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base wizard entity. The as-cast yields null if mEntity holds another
        /// type, and every member below reads this property without a null check.
        /// </summary>
        protected InvioMailCRMEntity Entity 
        {
            get { return mEntity as InvioMailCRMEntity; }
        }


        #region WizardEngineBase Members

        /// <summary>
        /// Sets up a new wizard run. It fixes the first-page defaults, preloads the activity label,
        /// warns when mail sending is off, picks a starting template and sets the registration-date
        /// window that the document filters use.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            // The defaults below are written after base.Read returns, so they replace any value it
            // loaded for the same fields.
            base.Read();
            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.ClientiFornitori; // inibisce il combo nella primapagina
            Entity.GeneraAttivitaInvioMail = true;   // l' utente può decidere se registrare l'attività nel calendario

            // The activity label keyed "MAIL" is copied only when the lookup reports it valid.
            // Otherwise LabelID and Etichetta keep whatever the base read left, and
            // GeneraAttivitaInvioMail puts those values on every activity it creates.
            EtichettaAttivita etiAttivita = AlbeTorCRM.GetEtichettaAttivita(AlbeTor, "MAIL");
            if (etiAttivita.IsValid)
            {
                Entity.LabelID = etiAttivita.LabelID;
                Entity.Etichetta = etiAttivita.Etichetta;
            }

            Entity.MessageList = new MessageList();
            // An inactive mail service only adds an Info message. Nothing else in this class
            // checks the service again before SendEMail is called.
            if (!this.IsEmailServiceActive())
            {
                Entity.MessageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Info));
            }
            else
            {
                Entity.MessageList = new MessageList();
            }

            LeggiModelli();

            // The default window runs from 1 January of the application date's year up to the
            // application date itself. ComponiWhereFiltriDocumentiBase turns these two dates into
            // bounds on TDOC.DataRegistrazione.
            Entity.DaDataRegistrazione = new DateTime(UserContext.Current.DataApplicazione.Year, 1, 1);
            Entity.ADataRegistrazione = UserContext.Current.DataApplicazione;

            ParametriAzienda pAz = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.EsculdiAnagraficheNonValide = pAz.AbilitaGestioneDateValidita;

            return Entity;
        }

        /// <summary>
        /// Restores a saved wizard setup. A template saved with no record type falls back to
        /// ClientiFornitori, as a fresh read does, and an empty CodiceUnivoco is rebuilt from the
        /// type and id.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
            {
                Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.ClientiFornitori; // inibisce il combo nella primapagina
            }

            // Rebuilds the code as a one-letter type prefix plus the id: a Fornitore with
            // IdAnagrafica 42 gives "F42". Any other type, including the ClientiFornitori set just
            // above, leaves CodiceUnivoco empty.
            if (Entity.IdAnagrafica != 0 &&
                string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
            {
                switch (Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaClienteFornitoreLeads.Cliente:
                        Entity.CodiceUnivoco = "C" + Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                        Entity.CodiceUnivoco = "F" + Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Lead:
                        Entity.CodiceUnivoco = "L" + Entity.IdAnagrafica.ToString();
                        break;
                }

            }

            // MessageList is always replaced here, so whatever the template load put in it is
            // discarded and only the current state of the mail service is reported.
            Entity.MessageList = new MessageList();
            if (!this.IsEmailServiceActive())
            {
                Entity.MessageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Info));
            }
            else
            {
                Entity.MessageList = new MessageList();
            }


            return Entity;
        }


        /// <summary>
        /// Checks the current page before the wizard moves on. On Filtri it checks the template,
        /// the send time, the reply-to address and the document-filter rows; on Selezione it
        /// requires at least one selected record. The template and selection checks run only for
        /// Simulate and Execute, while the other Filtri checks run for every operation.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (Entity.CurrentState)
            {
                case "Filtri":

                    if (operation == WizardOperation.Simulate ||
                        operation == WizardOperation.Execute)
                    {
                        if (Entity.IdTemplate == 0)
                        {
                            messageList.Add(new MessageItem("Impostare il Modello Invio Mail"));
                        }
                    }
                    // OraInvio is optional, but when filled it must be "hours:minutes" with
                    // integer parts. Hours 0 to 24 and minutes 0 to 59 pass. "9:5" is accepted as
                    // 9 and 5, "9.30" fails because Split gives one part, and "10:30:00" passes
                    // because only the first two parts are read.
                    if (!string.IsNullOrWhiteSpace(Entity.OraInvio))
                    {
                        string[] parts = new string[2];
                        parts = Entity.OraInvio.Split(':');
                        int ore;
                        int minuti;
                        if (parts.Length < 2
                            || !int.TryParse(parts[0], out ore)
                            || !int.TryParse(parts[1], out minuti)
                            || ore > 24
                            || minuti > 59
                            || minuti < 0
                            || ore < 0)
                        {
                            messageList.Add(new MessageItem("Il formato dell'Ora Invio risulta errato", -1, "OraInvio", MessageType.Error));
                        }
                    }
                    // The reply-to address has no emptiness guard, unlike OraInvio. So whether a
                    // blank address is allowed depends on what CheckEmail returns for an empty
                    // value.
                    if (!UtilityGestionale.CheckEmail(Entity.IndirizzoReplyTo))
                    {
                        messageList.Add(new MessageItem("Indirizzo di invio non corretto", -1, "IndirizzoReplyTo", MessageType.Error));
                    }

                    // A row whose AND/OR operator is set must also name a search mode and a
                    // document type. Each row reports its own message, with item numbers -1 to -6,
                    // so the errors stay apart. Refresh and AggiungiWhereFiltriDocumenti treat a
                    // row as active on operator and search mode alone, so the document-type
                    // requirement comes only from this check.
                    if (Entity.UtilizzaFiltriDocumenti)
                    {
                        if (Entity.OperatoreRicerca1 != TipoOperatoreRicercaCRM.Nessuno)
                        {
                            if (Entity.Ricerca1 == TipoRicercaCRM.Nessuno
                                || Entity.TipoDocumento1 == Pellarex.Enum.TipologiaDocumento.Nessuno)
                            {
                                messageList.Add(new MessageItem("Completare l'inserimento dei filtri documento alla riga 1", -1, MessageType.Error));
                            }
                        }
                        if (Entity.OperatoreRicerca2 != TipoOperatoreRicercaCRM.Nessuno)
                        {
                            if (Entity.Ricerca2 == TipoRicercaCRM.Nessuno
                                || Entity.TipoDocumento2 == Pellarex.Enum.TipologiaDocumento.Nessuno)
                            {
                                messageList.Add(new MessageItem("Completare l'inserimento dei filtri documento alla riga 2", -2, MessageType.Error));
                            }
                        }
                        if (Entity.OperatoreRicerca3 != TipoOperatoreRicercaCRM.Nessuno)
                        {
                            if (Entity.Ricerca3 == TipoRicercaCRM.Nessuno
                                || Entity.TipoDocumento3 == Pellarex.Enum.TipologiaDocumento.Nessuno)
                            {
                                messageList.Add(new MessageItem("Completare l'inserimento dei filtri documento alla riga 3", -3, MessageType.Error));
                            }
                        }
                        if (Entity.OperatoreRicerca4 != TipoOperatoreRicercaCRM.Nessuno)
                        {
                            if (Entity.Ricerca4 == TipoRicercaCRM.Nessuno
                                || Entity.TipoDocumento4 == Pellarex.Enum.TipologiaDocumento.Nessuno)
                            {
                                messageList.Add(new MessageItem("Completare l'inserimento dei filtri documento alla riga 4", -4, MessageType.Error));
                            }
                        }
                        if (Entity.OperatoreRicerca5 != TipoOperatoreRicercaCRM.Nessuno)
                        {
                            if (Entity.Ricerca5 == TipoRicercaCRM.Nessuno
                                || Entity.TipoDocumento5 == Pellarex.Enum.TipologiaDocumento.Nessuno)
                            {
                                messageList.Add(new MessageItem("Completare l'inserimento dei filtri documento alla riga 5", -5, MessageType.Error));
                            }
                        }
                        if (Entity.OperatoreRicerca6 != TipoOperatoreRicercaCRM.Nessuno)
                        {
                            if (Entity.Ricerca6 == TipoRicercaCRM.Nessuno
                                || Entity.TipoDocumento6 == Pellarex.Enum.TipologiaDocumento.Nessuno)
                            {
                                messageList.Add(new MessageItem("Completare l'inserimento dei filtri documento alla riga 6", -6, MessageType.Error));
                            }
                        }
                    }
                    break;

                // CheckRigheSelezionate always returns a list, and the list is empty when at least
                // one row is selected, so only a real selection error is added here.
                case "Selezione":
                    if (operation == WizardOperation.Simulate ||
                        operation == WizardOperation.Execute)
                    {
                        MessageList currentMessageList = null;
                        currentMessageList = this.CheckRigheSelezionate();
                        if (currentMessageList != null)
                        {
                            messageList.Add(currentMessageList);
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Jumps to the end from any page by running the remaining steps in order and then sending
        /// for real. The result is that of the last step, so messages from Refresh or Simulazione
        /// are not part of it, except the Refresh errors that stop the Filtri path.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                // From Filtri the search is run again first. If it reports errors, for example
                // when no record is found, the jump stops there. Otherwise every found record is
                // marked selected, because the Selezione page was skipped.
                case "Filtri":               

                    result = this.Refresh(Entity.CurrentState);                    
                    if (result.MessageList.HasErrors)
                    {
                        break;
                    }
                   
                    this.SelezionaAnagrafiche(); 
                    result = this.Simulazione();
                    result = this.ControlloInvioEmail(true);
                    break;
                
                case "Selezione":
                    result = this.Simulazione();
                    result = this.ControlloInvioEmail(true);
                    break;

                case "Simulazione":
                    result = this.ControlloInvioEmail(true);
                    break;
            }

            return result;
        }



        /// <summary>
        /// Moves forward one page. Filtri runs the search, Selezione builds the mails, Simulazione
        /// saves the user's edits and produces a check list without sending, and ListaControllo
        /// sends the mails.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {                
                case "Filtri":
                    result = Refresh(Entity.CurrentState);
                    break;

                case "Selezione":
                    result = this.Simulazione();
                    break;

                case "Simulazione":
                    // false means a dry run: mails are checked and listed as sendable or not, but
                    // SendEMail and activity creation are skipped.
                    result = this.ControlloInvioEmail(false);
                    break;

                case "ListaControllo":
                    result = this.ControlloInvioEmail(true);
                    break;
            }

            return result;
        }


        /// <summary>
        /// Going back drops nothing in this class, so the temp tables built so far stay in place.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }


        /// <summary>
        /// Starting over drops the search and simulation temp tables. The result tables are not
        /// dropped here, and ControlloInvioEmail recreates them every time it runs.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            if (Entity.Anagrafiche != null)
            {
                this.DropTempTable(Entity.Anagrafiche);
            }

            if (Entity.Simulazione != null)
            {
                this.DropTempTable(Entity.Simulazione);
            }

            return new ResultEntity();
        }


        /// <summary>
        /// Builds a CommonMailProvider and lets the virtual FillInternalMailProvider load it, so a
        /// subclass can add fields while keeping this provider type.
        /// </summary>
        protected override IFillMailProvider GetFillMailProvider()
        {
            CommonMailProvider mailProvider = new CommonMailProvider();
            this.FillInternalMailProvider(mailProvider);
            return mailProvider;
        }
        
        #endregion


        /// <summary>
        /// Copies the current record and the send options into the provider. During Simulazione,
        /// Entity.IdAnagrafica and TipoAnagrafica point at each selected row in turn, so a provider
        /// filled then describes that row. The enum cast keeps the numeric value, so the two enums
        /// must give their shared members the same numbers.
        /// </summary>
        protected virtual void FillInternalMailProvider(CommonMailProvider mailProvider)
        {
            mailProvider.IdAnagrafica = Entity.IdAnagrafica;
            mailProvider.TipologiaAnagrafica = (TipoAnagrafica)Entity.TipoAnagrafica;
            mailProvider.IndirizzoReplyTo = Entity.IndirizzoReplyTo;
            mailProvider.OraInvio = Entity.OraInvio;
            mailProvider.AlbeTor = AlbeTor;
        }

        /// <summary>
        /// Marks every row of the search table as selected with a single UPDATE that has no WHERE.
        /// ToLastState calls it when the Selezione page is skipped, and being virtual a subclass
        /// can change which rows end up selected.
        /// </summary>
        protected virtual void SelezionaAnagrafiche()
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE {0} ", Entity.Anagrafiche.TableName);
            sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.Anagrafiche.TableName);           

            dataDB.ExecuteCommand(sql.ToString());
        }


        /// <summary>
        /// Goes through every mail in the Simulazione table in Descrizione order, checks it and
        /// sorts it into EsitoPositivo or EsitoNegativo. With esito true, mails that pass are also
        /// sent and can be logged as activities. Both result tables are recreated on each call, so
        /// a dry run followed by a real send never mixes the two lists.
        /// </summary>
        private ResultEntity ControlloInvioEmail(bool esito)
        {
            ResultEntity retVal = new ResultEntity();
            this.CreaTempTableDocumentiInviati();
            this.CreaTempTableDocumentiNonInviati();

            // Only the dry run writes MailModificate into the simulation. This puts edits made on
            // the check-list page into the stored mails before the ListaControllo step sends them.
            if(esito == false)
            {
                this.AggiornaSimulazione(this.Entity.MailModificate);
            }

            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT TipoAnagrafica, IdAnagrafica, Descrizione, Entita ");
            sql.AppendFormat("FROM {0} ", this.Entity.Simulazione.TableName);
            sql.Append("ORDER BY Descrizione");
            // i is the 1-based position of the mail in Descrizione order. It becomes IdErrore for
            // failed mails and links each master row to its detail rows. It goes up for every
            // mail, so if only the third mail fails, its IdErrore is 3.
            int i = 1;

            // Invio delle mail generate nella simulazione
            foreach (InvioMailCRMSimulazione mail in dataDB.ExecuteRead<List<InvioMailCRMSimulazione>>(sql.ToString(), new DataParameters()))
            {
                MessageList mailList = new MessageList();

                // Entita holds the mail in the DataContract string form written by InserisciEMail
                // or by AggiornaSimulazione.
                EMailEntity mailEntity = (EMailEntity) SerializeHelper.DataContractDeserialize(mail.Entita);

                // It is an error when To, Cc and Bcc are all blank. Address formats are checked
                // only when To is filled, and in that case Cc and Bcc also go through CheckEMail,
                // even when they are blank.
                if (string.IsNullOrWhiteSpace(mailEntity.To) &&
                    string.IsNullOrWhiteSpace(mailEntity.Cc) &&
                    string.IsNullOrWhiteSpace(mailEntity.Bcc))
                {
                    mailList.Add(new MessageItem("Non sono presenti indirizzi e-mail", -1, MessageType.Error));
                }
                else if (!string.IsNullOrWhiteSpace(mailEntity.To))
                {
                    if (!EntityHelper.CheckEMail(mailEntity.To))
                    {
                        mailList.Add(new MessageItem("Gli indirizzi e-mail nel campo A non sono nel formato corretto.", -1, MessageType.Error));
                    }

                    if (!EntityHelper.CheckEMail(mailEntity.Cc))
                    {
                        mailList.Add(new MessageItem("Gli indirizzi e-mail nel campo Cc non sono nel formato corretto.", -1, MessageType.Error));
                    }

                    if (!EntityHelper.CheckEMail(mailEntity.Bcc))
                    {
                        mailList.Add(new MessageItem("Gli indirizzi e-mail nel campo Ccn non sono nel formato corretto.", -1, MessageType.Error));
                    }
                }

                // A missing subject is only a warning. Whether it stops the mail depends on
                // WarningBloccanti in the test below.
                if (string.IsNullOrWhiteSpace(mailEntity.Subject))
                {
                    mailList.Add(new MessageItem("Il campo Oggetto non è compilato.", -1, MessageType.Warning));
                }

                // The test reduces to: no errors, and either no warnings or warnings not set as
                // blocking. A mail whose only problem is the subject warning passes when
                // WarningBloccanti is false and is listed as not sent when it is true.
                if (!mailList.HasErrors && (!mailList.HasWarnings || (mailList.HasWarnings && !Entity.WarningBloccanti)))
                {
                    // In a dry run a passing mail is only recorded as sendable. When sending, the
                    // activity is written after SendEMail, so an exception from
                    // GeneraAttivitaInvioMail leaves this method after the mail went out but
                    // before it is added to EsitoPositivo.
                    if (esito)
                    {
                        this.SendEMail(mailEntity);
                        if (Entity.GeneraAttivitaInvioMail)
                        {
                            this.GeneraAttivitaInvioMail(mailEntity, mail);
                        }
                    }

                    this.AddDocumentoInviato(mail.Descrizione);
                }
                else
                {
                    // Every message for the mail is stored as a detail row, warnings included, not
                    // only the errors that stopped it.
                    this.AddDocumentoNonInviato(i, mail.Descrizione, mailList);
                }
                i++;
            }

            // Both result tables are refreshed before they are returned, positive first, which is
            // the order they appear in Data.
            this.Refresh(Entity.EsitoPositivo);
            this.Refresh(Entity.EsitoNegativo);

            retVal.Data.Add(Entity.EsitoPositivo);
            retVal.Data.Add(Entity.EsitoNegativo);
            
            return retVal;
        }

        /// <summary>
        /// Logs a sent mail as a calendar activity for its record through the GestioneEventi
        /// engine. A fresh activity from ExecuteRead is filled with the record, its address as
        /// location, the MAIL label, the subject and the recipients, then saved in its own
        /// transaction.
        /// </summary>
        private void GeneraAttivitaInvioMail(EMailEntity mailEntity, InvioMailCRMSimulazione mail)
        {
            AttivitaEngine attivitaEngine = this.CreateEngine<AttivitaEngine>("GestioneEventi");
            AttivitaEntity attivitaEntity = attivitaEngine.ExecuteRead<AttivitaEntity>();

            

            // The row's TipoAnagrafica is cast back to the wizard enum by its numeric value.
            attivitaEntity.TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)mail.TipoAnagrafica;
            attivitaEntity.IdAnagrafica = mail.IdAnagrafica;
            attivitaEntity.Location = this.LeggiIndirizzoAnagrafica(mail.TipoAnagrafica, mail.IdAnagrafica);

            attivitaEntity.AttivitaCalendario = true;
            attivitaEntity.LabelID = Entity.LabelID;
            attivitaEntity.Etichetta = Entity.Etichetta;
            attivitaEntity.Subject = mailEntity.Subject;

            StringBuilder descrizione = new StringBuilder();
            // The description lists each non-blank recipient field on its own line after the
            // heading. A mail with To and Bcc filled gets an "A:" line and a "Ccn:" line and no Cc
            // line.
            descrizione.AppendLine("Mail inviata ai seguenti indirizzi:");
            if (!string.IsNullOrWhiteSpace(mailEntity.To))
            {
                descrizione.AppendFormat("A: {0}\n", mailEntity.To);
            }
            if(!string.IsNullOrWhiteSpace(mailEntity.Cc))
            {
                descrizione.AppendFormat("Cc: {0}\n", mailEntity.Cc);
            }
            if (!string.IsNullOrWhiteSpace(mailEntity.Bcc))
            {
                descrizione.AppendFormat("Ccn: {0}\n", mailEntity.Bcc);
            }

            attivitaEntity.Description = descrizione.ToString();
            // EndHour is the current time in seconds since midnight, to the minute: at 14:30 it is
            // 14*3600 + 30*60 = 52200.
            attivitaEntity.EndHour = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60);
            // With non-blocking warnings, the activity engine is told to ignore its own warnings,
            // which matches the rule used for the mail.
            attivitaEntity.WarningOff = !Entity.WarningBloccanti;

            // The activity is saved only if its own check passes under the same error and warning
            // rule as the mail. Otherwise it is dropped with no message, and the mail stays sent.
            MessageList attivitaMessageList = attivitaEngine.ExecuteCheckEntity();
            if (!attivitaMessageList.HasErrors && (!attivitaMessageList.HasWarnings || (attivitaMessageList.HasWarnings && !Entity.WarningBloccanti)))
            {
                // ExecuteUpdate runs inside an explicit transaction on this connection. A failure
                // rolls back and rethrows, and the connection is closed in every case.
                DataDB dataDB = DataDBFactory.DBCreate();
                try
                {
                    dataDB.Open();
                    dataDB.BeginTransaction();
                    attivitaEngine.ExecuteUpdate(dataDB);

                    dataDB.CommitTransaction();
                }
                catch (Exception ex)
                {
                    dataDB.RollbackTransaction();
                    throw ex;
                }
                finally
                {
                    dataDB.Close();
                }
            }
        }

        /// <summary>
        /// Returns street and city joined by one space, for use as the activity location. Lead
        /// records come from the lead registry; every other type comes from the general registry.
        /// </summary>
        private string LeggiIndirizzoAnagrafica(TipoAnagrafica tipoAnagrafica, int idAnangrafica)
        {
            if(tipoAnagrafica == Pellarex.Enum.TipoAnagrafica.Lead)
            {
                AnagraficaLeads anagraficaLead = AlbeTorCommon.GetAnagraficaLeads(this.AlbeTor, idAnangrafica);
                return anagraficaLead.Indirizzo + " " + anagraficaLead.Citta;
            }
            else
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(this.AlbeTor, idAnangrafica);
                return anagrafica.Indirizzo + " " + anagrafica.Citta;
            }
        }

        /// <summary>
        /// Adds one sendable mail's description to EsitoPositivo. The description goes in as a
        /// parameter; only the temp-table name is concatenated into the SQL.
        /// </summary>
        private void AddDocumentoInviato(string descrizione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));

            DataDB dataDB = DataDBFactory.DBCreate();
            string varNames = "@Descrizione";
            string sql = "INSERT INTO " + this.Entity.EsitoPositivo.TableName + " (Descrizione) VALUES (" + varNames + ")";
              

            dataDB.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Writes a failed mail as one master row in EsitoNegativo keyed by idErrore, plus one
        /// detail row per message, with TipoErrore holding the MessageType as a number. All of
        /// these rows share idErrore, which is the relation CreaTempTableDocumentiNonInviati
        /// declares between the two tables.
        /// </summary>
        private void AddDocumentoNonInviato(int idErrore, string descrizione, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));
            string varNames = "@IdErrore, @Descrizione";
            string sql = "INSERT INTO " + this.Entity.EsitoNegativo.Master.TableName + " (IdErrore, Descrizione) VALUES (" + varNames + ")";
                      
            dataDB.ExecuteCommand(sql, parameters);

            foreach (MessageItem messageItem in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
                parameters.Add(new DataParameter("@errore", DataType.String, messageItem.Text));
                parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(messageItem.Type)));
                varNames = "@IdErrore, @errore, @tipoErrore";
                sql = "INSERT INTO " + this.Entity.EsitoNegativo.Slave.TableName + " (IdErrore, Errore, TipoErrore) VALUES (" + varNames + ")";
                
                dataDB.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Writes the user's edited mails back into the simulation, matching rows on IdAnagrafica
        /// plus TipoAnagrafica. The dictionary value replaces Entita whole, so it must be the
        /// serialized EMailEntity form that ControlloInvioEmail deserializes. A null or empty
        /// dictionary changes nothing.
        /// </summary>
        private void AggiornaSimulazione(Dictionary<KeyMailCRMModificate, string> mailModificate)
        {
            if (mailModificate != null && mailModificate.Count > 0)
            {
                DataDB dataDB = DataDBFactory.DBCreate();
                foreach (KeyValuePair<KeyMailCRMModificate, string> modifica in mailModificate)
                {
                    StringBuilder sql = new StringBuilder();
                 
                    sql.AppendFormat("UPDATE {0} SET Entita = @Entita ", Entity.Simulazione.TableName);
                    sql.Append("WHERE IdAnagrafica = @IdAnagrafica AND  TipoAnagrafica = @TipoAnagrafica ");

                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, modifica.Key.IdAnagrafica));
                    parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, modifica.Key.TipoAnagrafica));
                    parameters.Add(new DataParameter("@Entita", DataType.String, modifica.Value));

                    dataDB.ExecuteCommand(sql.ToString(), parameters);
                }
            }
        }

        /// <summary>
        /// WHERE 0 = 1 makes SELECT INTO create the Descrizione column with no rows. The table name
        /// comes from TempTablePlaceHolder.
        /// </summary>
        private void CreaTempTableDocumentiInviati()
        {
            string sql = "SELECT REPLICATE(1000, '')  AS Descrizione INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1 ORDER BY Descrizione";
            this.Entity.EsitoPositivo = this.CreateTempTable<InvioMailEsitoPositivo>("EsitoPositivo", sql);
        }

        /// <summary>
        /// Creates the master and detail tables for failed mails, both empty through WHERE 0 = 1.
        /// They are related on IdErrore, so each master row owns the messages
        /// AddDocumentoNonInviato writes for it.
        /// </summary>
        private void CreaTempTableDocumentiNonInviati()
        {
            string testaSql = "SELECT CAST(0 As Int) As IdErrore, REPLICATE(1000, '') AS Descrizione INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1 ORDER BY Descrizione";
            string righeSql = "SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1 ";
            
            this.Entity.EsitoNegativo = this.CreateTempTable1N<InvioMailTestaEsitoNegativo, InvioMailRigaEsitoNegativo>("EsitoNegativo", testaSql, righeSql, new PropertyRelation("IdErrore", "IdErrore", DataType.Int));
        }

        /// <summary>
        /// Builds the mails. It drops any earlier simulation and creates an empty typed table.
        /// Then, for each selected search row, it makes a mail from template IdTemplate, adds the
        /// shared attachments and stores the mail serialized. The finished table becomes
        /// Entity.Simulazione, which ControlloInvioEmail reads.
        /// </summary>
        private ResultEntity Simulazione()
        {
            ResultEntity retVal = new ResultEntity();

            // Dropping first means that running this step again rebuilds the mails from the
            // current selection, and any edits stored in the old table are lost.
            if (this.Entity.Simulazione != null)
            {
                this.DropTempTable(this.Entity.Simulazione);
            }

            StringBuilder sql = new StringBuilder();        
            // SysMailTemplate only supplies a FROM clause. WHERE 0=1 returns no rows, so SELECT
            // INTO only fixes the four column types, with Entita as TEXT to hold the serialized
            // mail.
            sql.Append("SELECT CAST(0 AS INT) AS TipoAnagrafica, CAST(0 AS INT) AS IdAnagrafica, CAST('' AS VARCHAR(1000)) AS Descrizione, CAST('' AS TEXT) AS Entita ");
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sql.Append("FROM SysMailTemplate ");
            sql.Append("WHERE 0=1 ");
            sql.Append("ORDER BY Descrizione");
            TempTable simulazione = this.CreateTempTable<InvioMailCRMSimulazione>("Simulazione", sql.ToString());
            
            sql.Clear();
            // Only rows with IsSelected = 1 get a mail.
            sql.Append("SELECT TipoAnagrafica, IdAnagrafica, RagioneSociale ");
            sql.AppendFormat("FROM {0} ", this.Entity.Anagrafiche.TableName);
            sql.Append("WHERE IsSelected = 1 ");
            DataDB dataDB = DataDBFactory.DBCreate();
            List<AnagrafichePianificazioneAttivita> elencoAnagrafiche = dataDB.ExecuteRead<List<AnagrafichePianificazioneAttivita>>(sql.ToString(), new DataParameters());

            // The entity's own record filter is saved here because the loop reuses IdAnagrafica
            // and TipoAnagrafica to point mail generation at each row in turn. Both are restored
            // after the loop.
            int idAnagraficaFilter = this.Entity.IdAnagrafica;
            TipoAnagraficaClienteFornitoreLeads TipoAnagraficaFilter = this.Entity.TipoAnagrafica;

            foreach (AnagrafichePianificazioneAttivita riga in elencoAnagrafiche)
            {
                this.Entity.IdAnagrafica = riga.IdAnagrafica;
                this.Entity.TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)riga.TipoAnagrafica;
                // ExecuteGetMail runs while the entity points at this row, so
                // FillInternalMailProvider and ComponiDescrizione see this row's type and id.
                EMailEntity mailEntity = this.ExecuteGetMail(this.Entity.IdTemplate);

                // DMS documents are attached by reference (IDDoc, name and size), and every mail
                // gets the same set.
                foreach (InvioAllegatoDMS allegatoDMS in this.Entity.RigheAllegatiDMS)
                {
                    mailEntity.AddAttachment(new DMSEMailFile()
                    {
                        IDDoc = allegatoDMS.IDDoc,
                        Name = allegatoDMS.Name,
                        Size = allegatoDMS.Size
                    });
                }

                // Aggiunge gli allegati
                FileInfo fileInfo = null;

                // Up to four uploaded files go on every mail. Only the file-name part of the
                // stored path is kept, so a path ending in docs/listino.pdf attaches listino.pdf,
                // with the bytes taken from the matching BinaryResultAllegato.
                if (!string.IsNullOrWhiteSpace(this.Entity.Allegato1))
                {
                    fileInfo = new FileInfo(this.Entity.Allegato1);
                    mailEntity.AddAttachment(fileInfo.Name, this.Entity.BinaryResultAllegato1.Bytes);
                }

                if (!string.IsNullOrWhiteSpace(this.Entity.Allegato2))
                {
                    fileInfo = new FileInfo(this.Entity.Allegato2);
                    mailEntity.AddAttachment(fileInfo.Name, this.Entity.BinaryResultAllegato2.Bytes);
                }

                if (!string.IsNullOrWhiteSpace(this.Entity.Allegato3))
                {
                    fileInfo = new FileInfo(this.Entity.Allegato3);
                    mailEntity.AddAttachment(fileInfo.Name, this.Entity.BinaryResultAllegato3.Bytes);
                }

                if (!string.IsNullOrWhiteSpace(this.Entity.Allegato4))
                {
                    fileInfo = new FileInfo(this.Entity.Allegato4);
                    mailEntity.AddAttachment(fileInfo.Name, this.Entity.BinaryResultAllegato4.Bytes);
                }

                this.InserisciEMail(riga, mailEntity, simulazione);
            }

            this.Entity.IdAnagrafica = idAnagraficaFilter;
            this.Entity.TipoAnagrafica = TipoAnagraficaFilter;
            this.Refresh(simulazione);

            retVal.Data.Add(simulazione);
            this.Entity.Simulazione = simulazione;  

            return retVal;
        }
       
        /// <summary>
        /// Stores one simulated mail. The row's type and id form the key AggiornaSimulazione later
        /// matches on; the row also gets a readable description and the EMailEntity as a
        /// DataContract string.
        /// </summary>
        private void InserisciEMail(AnagrafichePianificazioneAttivita riga, EMailEntity mailEntity, TempTable simulazione)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
                        
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("INSERT INTO {0} (TipoAnagrafica, IdAnagrafica, Descrizione, Entita) ", simulazione.TableName);
            sql.Append("SELECT @TipoAnagrafica, @IdAnagrafica, @Descrizione, @Entita ");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, riga.TipoAnagrafica));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, this.ComponiDescrizione(riga)));
            parameters.Add(new DataParameter("@Entita", DataType.String, SerializeHelper.DataContractSerialize(mailEntity, false)));

            dataDB.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Runs the search. CRMRicercaAnagrafiche fills a first Anagrafiche table from the page
        /// parameters, then one of three paths sets Entity.Anagrafiche. For a single record type
        /// with dynamic filters, it selects again from that table with joins and WHERE clauses.
        /// Otherwise, if document filters are active, it selects again with EXISTS clauses.
        /// Otherwise the procedure's table is used as is. An empty result adds an error and puts
        /// "CurrentState" = "Filtri" into Data.
        /// </summary>
        protected virtual ResultEntity Refresh(string currentSate)
        {
            ResultEntity retVal = new ResultEntity();
            DataParameters parameters = Entity.GetDataParameters(currentSate);
            parameters.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
            // ClientiFornitori is passed to the procedure as Nessuno; the specific types pass
            // through unchanged.
            parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.ClientiFornitori? TipoAnagraficaClienteFornitoreLeads.Nessuno : Entity.TipoAnagrafica));
            TempTable anagrafiche = this.CreateTempTableSP<AnagrafichePianificazioneAttivita>("Anagrafiche", "CRMRicercaAnagrafiche", parameters, "TipoAnagrafica ASC, RagioneSociale ASC");
            // Dynamic filters apply only to a single type, because the registry tables joined
            // below are chosen by type. With Nessuno or ClientiFornitori they are ignored, and
            // only the document filters can narrow the list.
            if (Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Nessuno &&
                Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.ClientiFornitori &&
                Entity.FiltriRicerca != null &&
                Entity.FiltriRicerca.Count > 0
                )
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT T.* ");
                sql.AppendFormat("INTO TBL_NAME ", this.TempTablePlaceHolder);
                sql.AppendFormat("FROM {0} T ", anagrafiche.TableName);
                parameters = new DataParameters();
                string anagraficaTableOrAlias = string.Empty;
                string anagraficaCliForTableOrAlias = string.Empty;
                // Each type maps to a registry table and a type-specific table. These names are
                // joined under their own names, so the TableName of each dynamic filter has to
                // refer to one of them.
                switch (Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaClienteFornitoreLeads.Cliente:
                        anagraficaTableOrAlias = "STDAnagrafiche";
                        anagraficaCliForTableOrAlias = "STDAnagraficaClienti";
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                        anagraficaTableOrAlias = "STDAnagrafiche";
                        anagraficaCliForTableOrAlias = "STDAnagraficaFornitori";
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Lead:
                        anagraficaTableOrAlias = "CRMAnagrafiche";
                        anagraficaCliForTableOrAlias = "CRMAnagraficaClienti";
                        break;
                }

                this.AggiungiJoinFiltriDinamici(Entity.FiltriRicerca, sql, "T", anagraficaTableOrAlias, anagraficaCliForTableOrAlias);
                // Comparing the length before and after is how the code learns whether
                // AggiungiWhereFiltriDinamici wrote a WHERE. It writes nothing when every filter
                // value is blank.
                int lunghezzaSql = sql.Length;
                this.AggiungiWhereFiltriDinamici(Entity.FiltriRicerca, sql);
                // When the dynamic filters wrote a WHERE, true makes the document filters start
                // with AND/OR and be bracketed, so they follow it. Otherwise they open the WHERE.
                StringBuilder sqlDocumenti = new StringBuilder();
                this.AggiungiWhereFiltriDocumenti(sqlDocumenti, parameters, sql.Length != lunghezzaSql);
                if (sql.Length == lunghezzaSql && sqlDocumenti.Length > 0)
                {
                    sql.Append("WHERE ");
                }
                sql.Append(sqlDocumenti.ToString());

                sql.Append("ORDER BY T.TipoAnagrafica ASC, T.RagioneSociale ASC ");
                // Dynamic filter values go into the same collection as the document parameters,
                // added after them. Their names, such as @FiltroText1Par1, must match what the
                // WHERE builder wrote, which holds because both methods walk the list with the
                // same counters.
                this.AggiungiParametriFiltriDinamici(Entity.FiltriRicerca, parameters);
                TempTable anagrafiche1 = CreateTempTable<AnagrafichePianificazioneAttivita>("Anagrafiche", sql.ToString(), parameters);
                retVal.Data.Add(anagrafiche1);
                Entity.Anagrafiche = anagrafiche1;
                if (anagrafiche1.IsEmpty)
                {
                    retVal.MessageList.Add(new MessageItem("Non è stato trovata nessuna anagrafica per i filtri di ricerca impostati", -1, MessageType.Error));
                    retVal.Data.Add("CurrentState", "Filtri");
                    return retVal;
                }
            }
            else
            {
                // This is the same active-row rule AggiungiWhereFiltriDocumenti uses, so whenever
                // it passes, at least one condition follows the WHERE appended below.
                if (this.Entity.UtilizzaFiltriDocumenti)
                {
                    if ((this.Entity.OperatoreRicerca1 != TipoOperatoreRicercaCRM.Nessuno && this.Entity.Ricerca1 != TipoRicercaCRM.Nessuno) ||
                        (this.Entity.OperatoreRicerca2 != TipoOperatoreRicercaCRM.Nessuno && this.Entity.Ricerca2 != TipoRicercaCRM.Nessuno) ||
                        (this.Entity.OperatoreRicerca3 != TipoOperatoreRicercaCRM.Nessuno && this.Entity.Ricerca3 != TipoRicercaCRM.Nessuno) ||
                        (this.Entity.OperatoreRicerca4 != TipoOperatoreRicercaCRM.Nessuno && this.Entity.Ricerca4 != TipoRicercaCRM.Nessuno) ||
                        (this.Entity.OperatoreRicerca5 != TipoOperatoreRicercaCRM.Nessuno && this.Entity.Ricerca5 != TipoRicercaCRM.Nessuno) ||
                        (this.Entity.OperatoreRicerca6 != TipoOperatoreRicercaCRM.Nessuno && this.Entity.Ricerca6 != TipoRicercaCRM.Nessuno))
                    {
                        StringBuilder sql = new StringBuilder();

                        sql.Append("SELECT T.* ");
                        sql.AppendFormat("INTO TBL_NAME ", this.TempTablePlaceHolder);
                        sql.AppendFormat("FROM {0} T ", anagrafiche.TableName);
                        sql.Append("WHERE ");
                        parameters = new DataParameters();                        

                        this.AggiungiWhereFiltriDocumenti(sql, parameters, false);

                        sql.Append("ORDER BY T.TipoAnagrafica ASC, T.RagioneSociale ASC ");
                        TempTable anagrafiche1 = CreateTempTable<AnagrafichePianificazioneAttivita>("Anagrafiche", sql.ToString(), parameters);
                        retVal.Data.Add(anagrafiche1);
                        Entity.Anagrafiche = anagrafiche1;
                        if (anagrafiche1.IsEmpty)
                        {
                            retVal.MessageList.Add(new MessageItem("Non è stato trovata nessuna anagrafica per i filtri di ricerca impostati", -1, MessageType.Error));
                            retVal.Data.Add("CurrentState", "Filtri");
                            return retVal;
                        }

                        // This path returns early, so the fallback below, which uses the
                        // procedure's table directly, is reached only when no document row is
                        // active.
                        return retVal;
                    }
                }

                retVal.Data.Add(anagrafiche);
                Entity.Anagrafiche = anagrafiche;
                if (anagrafiche.IsEmpty)
                {
                    retVal.MessageList.Add(new MessageItem("Non è stato trovata nessuna anagrafica per i filtri di ricerca impostati", -1, MessageType.Error));
                    retVal.Data.Add("CurrentState", "Filtri");
                    return retVal;
                }
            }        

            return retVal;
        }

        /// <summary>
        /// Joins the active document-filter rows, those with both operator and search mode set,
        /// into one condition. With filtriDinamici true, the block opens with the first active
        /// row's AND or OR and is wrapped in parentheses so it can follow an existing WHERE. With
        /// false, the first row has no connector and follows WHERE directly. Example with true, row
        /// 1 (And, Con) and row 3 (Or, another mode): "AND (EXISTS (...) OR NOT EXISTS (...) ) ".
        /// </summary>
        private void AggiungiWhereFiltriDocumenti(StringBuilder sql, DataParameters parameters, bool filtriDinamici)
        {
            StringBuilder sqlfiltroConnettore = new StringBuilder();
            if (this.Entity.UtilizzaFiltriDocumenti)
            {                
                for (int i = 1; i <= 6; i++)
                {
                    if (this.GetTipoOperatoreRicercaCRM(i) != TipoOperatoreRicercaCRM.Nessuno &&
                        this.GetTipoRicercaCRM(i) != TipoRicercaCRM.Nessuno)
                    {                        
                        // The first active row's operator only decides how the whole block
                        // attaches to the dynamic filters, and only when filtriDinamici is true.
                        // Every later active row uses its own operator as the connector to the row
                        // before it.
                        if (i == 1)
                        {
                            if (filtriDinamici)
                            {
                                if (this.GetTipoOperatoreRicercaCRM(i) == TipoOperatoreRicercaCRM.And)
                                {
                                    sqlfiltroConnettore.Append("AND (");
                                }
                                else
                                {
                                    sqlfiltroConnettore.Append("OR (");
                                }
                            }
                        }
                        else if(string.IsNullOrWhiteSpace(sqlfiltroConnettore.ToString()) && i>1) // se precedente filtro non impostato
                        {
                            if (filtriDinamici)
                            {
                                if (this.GetTipoOperatoreRicercaCRM(i) == TipoOperatoreRicercaCRM.And)
                                {
                                    sqlfiltroConnettore.Append("AND (");
                                }
                                else
                                {
                                    sqlfiltroConnettore.Append("OR (");
                                }
                            }
                        }
                        else 
                        {
                            if (this.GetTipoOperatoreRicercaCRM(i) == TipoOperatoreRicercaCRM.And)
                            {
                                sqlfiltroConnettore.Append("AND ");
                            }
                            else
                            {
                                sqlfiltroConnettore.Append("OR ");
                            }
                        }

                        StringBuilder sqlFiltro = new StringBuilder();
                        this.ComponiWhereFiltriDocumenti(sqlFiltro, parameters, i);

                        sqlfiltroConnettore.Append(sqlFiltro);
                    }
                }

                if (!string.IsNullOrWhiteSpace(sqlfiltroConnettore.ToString()))
                {
                    sql.Append(sqlfiltroConnettore.ToString());
                    if (filtriDinamici)
                    {
                        sql.Append(") ");
                    }                    
                }
            }
        }
        
        /// <summary>
        /// Builds the start of a correlated subquery. It joins document heads to their lines and,
        /// optionally, to the article master; ties them to the outer search row through
        /// T.IdAnagrafica and the record type; and bounds them by the registration-date window when
        /// its dates are set. Customers and leads read the ATTDoc tables; every other type reads
        /// the PASDoc tables.
        /// </summary>
        private string ComponiWhereFiltriDocumentiBase(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();

            // This runs once per active row and every row reuses the same type and date values, so
            // each shared parameter is added only when Contains does not already report it.
            if(!parameters.Contains("TipoAnagrafica"))
            {
                parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, this.Entity.TipoAnagrafica));
            }

            sql.Append("SELECT TDOC.IdAnagrafica ");
            sql.AppendFormat("FROM {0} TDOC ", this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente || this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead ? "ATTDocTeste" : "PASDocTeste");
            sql.AppendFormat("INNER JOIN {0} R ON TDOC.IdDoc = R.IdDoc ", this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente || this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead ? "ATTDocRighe" : "PASDocRighe");
            // The LEFT JOIN keeps document lines that have no matching article. The article
            // filters below then exclude those lines whenever a product or category is set.
            sql.Append("LEFT JOIN MAGAnagraficaArticoli A ON R.CodArt = A.CodArt ");
            sql.Append("WHERE TDOC.IdAnagrafica = T.IdAnagrafica AND TDOC.TipoAnagrafica = @TipoAnagrafica ");


            if (!DBHelper.IsNullDate(this.Entity.DaDataRegistrazione))
            {
                if (!parameters.Contains("DaDataRegistrazione"))
                {
                    parameters.Add(new DataParameter("@DaDataRegistrazione", DataType.Date, this.Entity.DaDataRegistrazione));
                }
                sql.Append("AND TDOC.DataRegistrazione >= @DaDataRegistrazione ");
            }


            if (!DBHelper.IsNullDate(this.Entity.ADataRegistrazione))
            {
                if (!parameters.Contains("ADataRegistrazione"))
                {
                    parameters.Add(new DataParameter("@ADataRegistrazione", DataType.Date, this.Entity.ADataRegistrazione));
                }
                sql.Append("AND TDOC.DataRegistrazione <= @ADataRegistrazione ");
            }

            return sql.ToString();
        }

        /// <summary>
        /// This getter and the ones after it map a row number from 1 to 6 onto that row's entity
        /// field. Any other number gives the not-set value (Nessuno, an empty string or zero),
        /// which callers treat as an unused row.
        /// </summary>
        private TipoOperatoreRicercaCRM GetTipoOperatoreRicercaCRM(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.OperatoreRicerca1;
                case 2:
                    return this.Entity.OperatoreRicerca2;
                case 3:
                    return this.Entity.OperatoreRicerca3;
                case 4:
                    return this.Entity.OperatoreRicerca4;
                case 5:
                    return this.Entity.OperatoreRicerca5;
                case 6:
                    return this.Entity.OperatoreRicerca6;
                default:
                    return TipoOperatoreRicercaCRM.Nessuno;
            }           
        }

        private TipoRicercaCRM GetTipoRicercaCRM(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.Ricerca1;
                case 2:
                    return this.Entity.Ricerca2;
                case 3:
                    return this.Entity.Ricerca3;
                case 4:
                    return this.Entity.Ricerca4;
                case 5:
                    return this.Entity.Ricerca5;
                case 6:
                    return this.Entity.Ricerca6;
                default:
                    return TipoRicercaCRM.Nessuno;
            }
        }

        private TipologiaDocumento GetTipoDocumento(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.TipoDocumento1;
                case 2:
                    return this.Entity.TipoDocumento2;
                case 3:
                    return this.Entity.TipoDocumento3;
                case 4:
                    return this.Entity.TipoDocumento4;
                case 5:
                    return this.Entity.TipoDocumento5;
                case 6:
                    return this.Entity.TipoDocumento6;
                default:
                    return TipologiaDocumento.Nessuno;
            }
        }

        private string GetProdotto(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.Prodotto1;
                case 2:
                    return this.Entity.Prodotto2;
                case 3:
                    return this.Entity.Prodotto3;
                case 4:
                    return this.Entity.Prodotto4;
                case 5:
                    return this.Entity.Prodotto5;
                case 6:
                    return this.Entity.Prodotto6;
                default:
                    return string.Empty;
            }
        }

        private string GetCategoriaMerceologica(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.CategoriaMerceologica1;
                case 2:
                    return this.Entity.CategoriaMerceologica2;
                case 3:
                    return this.Entity.CategoriaMerceologica3;
                case 4:
                    return this.Entity.CategoriaMerceologica4;
                case 5:
                    return this.Entity.CategoriaMerceologica5;
                case 6:
                    return this.Entity.CategoriaMerceologica6;
                default:
                    return string.Empty;
            }
        }

        private string GetCategoriaStatistica(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.CategoriaStatistica1;
                case 2:
                    return this.Entity.CategoriaStatistica2;
                case 3:
                    return this.Entity.CategoriaStatistica3;
                case 4:
                    return this.Entity.CategoriaStatistica4;
                case 5:
                    return this.Entity.CategoriaStatistica5;
                case 6:
                    return this.Entity.CategoriaStatistica6;
                default:
                    return string.Empty;
            }
        }

        private string GetCondizionePagamento(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.CondizionePagamento1;
                case 2:
                    return this.Entity.CondizionePagamento2;
                case 3:
                    return this.Entity.CondizionePagamento3;
                case 4:
                    return this.Entity.CondizionePagamento4;
                case 5:
                    return this.Entity.CondizionePagamento5;
                case 6:
                    return this.Entity.CondizionePagamento6;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reads OperatoreFiltroN, the amount comparison for row N, which is separate from the
        /// row's AND/OR operator in OperatoreRicercaN.
        /// </summary>
        private TipoRicercaDocumentoCRM GetTipoRicercaDocumentoCRM(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.OperatoreFiltro1;
                case 2:
                    return this.Entity.OperatoreFiltro2;
                case 3:
                    return this.Entity.OperatoreFiltro3;
                case 4:
                    return this.Entity.OperatoreFiltro4;
                case 5:
                    return this.Entity.OperatoreFiltro5;
                case 6:
                    return this.Entity.OperatoreFiltro6;
                default:
                    return TipoRicercaDocumentoCRM.Nessuno;
            }
        }

        /// <summary>
        /// An amount of 0 is still compared; whether the amount test is used at all depends only on
        /// the row's OperatoreFiltro.
        /// </summary>
        private decimal GetImportoDocumento(int index)
        {
            switch (index)
            {
                case 1:
                    return this.Entity.ImportoDocumento1;
                case 2:
                    return this.Entity.ImportoDocumento2;
                case 3:
                    return this.Entity.ImportoDocumento3;
                case 4:
                    return this.Entity.ImportoDocumento4;
                case 5:
                    return this.Entity.ImportoDocumento5;
                case 6:
                    return this.Entity.ImportoDocumento6;
                default:
                    return decimal.Zero;
            }
        }

        private void ComponiWhereFiltriDocumenti(StringBuilder sqlFiltro1, DataParameters parameters, int index)
        {
            if (this.GetTipoRicercaCRM(index) == TipoRicercaCRM.Con)
            {
                sqlFiltro1.Append("EXISTS (");
            }
            else
            {
                sqlFiltro1.Append("NOT EXISTS (");
            }

            sqlFiltro1.Append(this.ComponiWhereFiltriDocumentiBase(parameters));

            if (this.GetTipoDocumento(index) != TipologiaDocumento.Nessuno)
            {
                parameters.Add(new DataParameter("@TipoDocumento" + index.ToString(), DataType.Int, this.GetTipoDocumento(index)));
                sqlFiltro1.Append("AND TDOC.TipoDocumento = @TipoDocumento" + index.ToString() + " ");
            }
            
            if (!string.IsNullOrWhiteSpace(this.GetProdotto(index)))
            {
                parameters.Add(new DataParameter("@Prodotto" + index.ToString(), DataType.String, this.GetProdotto(index)));
                sqlFiltro1.Append("AND A.CodArt = @Prodotto" + index.ToString() + " ");
            }
            
            if (!string.IsNullOrWhiteSpace(this.GetCategoriaMerceologica(index)))
            {
                parameters.Add(new DataParameter("@CategoriaMerceologica" + index.ToString(), DataType.String, this.GetCategoriaMerceologica(index)));
                sqlFiltro1.Append("AND A.CodMerc = @CategoriaMerceologica" + index.ToString() + " ");
            }
            
            if (!string.IsNullOrWhiteSpace(this.GetCategoriaStatistica(index)))
            {
                parameters.Add(new DataParameter("@CategoriaStatistica" + index.ToString(), DataType.String, this.GetCategoriaStatistica(index)));
                sqlFiltro1.Append("AND A.CodStat = @CategoriaStatistica" + index.ToString() + " ");
            }

            if (!string.IsNullOrWhiteSpace(this.GetCondizionePagamento(index)))
            {
                parameters.Add(new DataParameter("@CondizionePagamento" + index.ToString(), DataType.String, this.GetCondizionePagamento(index)));
                sqlFiltro1.Append("AND TDOC.CodPagamento = @CondizionePagamento" + index.ToString() + " ");
            }

            // Grouping by record lets the optional HAVING test that record's matching documents as
            // a whole.
            sqlFiltro1.Append("GROUP BY TDOC.IdAnagrafica ");

            // The amount test compares SUM(DISTINCT TotDocumentoVB) with the row's amount.
            // DISTINCT folds the head total repeated on each joined line, and it also folds equal
            // totals of different documents. Documents totalling 100, 100 and 50 give 150, so with
            // MaggioreUguale and amount 120 the test is 150 >= 120.
            if (this.GetTipoRicercaDocumentoCRM(index) != TipoRicercaDocumentoCRM.Nessuno)
            {
                parameters.Add(new DataParameter("@ImportoDocumento" + index.ToString(), DataType.Decimal, this.GetImportoDocumento(index)));
                sqlFiltro1.Append("HAVING (SUM (DISTINCT TotDocumentoVB) " + this.OperatoreFiltroCRMToString(this.GetTipoRicercaDocumentoCRM(index)) + " @ImportoDocumento" + index.ToString() + ") ");
            }

            sqlFiltro1.Append(") ");
        }

        /// <summary>
        /// Maps the amount comparison to its SQL operator. ComponiWhereFiltriDocumenti calls it
        /// only for values other than Nessuno.
        /// </summary>
        private string OperatoreFiltroCRMToString(TipoRicercaDocumentoCRM operatoreFiltro)
        {
            switch (operatoreFiltro)
            {
                case TipoRicercaDocumentoCRM.Nessuno:
                    return string.Empty;
                case TipoRicercaDocumentoCRM.Uguale:
                    return "=";
                case TipoRicercaDocumentoCRM.Diverso:
                    return "<>";
                case TipoRicercaDocumentoCRM.Maggiore:
                    return ">";
                case TipoRicercaDocumentoCRM.MaggioreUguale:
                    return ">=";
                case TipoRicercaDocumentoCRM.Minore:
                    return "<";
                case TipoRicercaDocumentoCRM.MinoreUguale:
                    return "<=";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Left-joins the type's registry tables onto the search rows by IdAnagrafica, using the
        /// table names as their own aliases so that filter TableName values can reference them. For
        /// Cliente this adds "LEFT JOIN STDAnagrafiche ON STDAnagrafiche.IdAnagrafica =
        /// T.IdAnagrafica" and the same for STDAnagraficaClienti. Nothing is added when there are
        /// no filters.
        /// </summary>
        private void AggiungiJoinFiltriDinamici(List<FiltroRicercaCRM> filtriRicerca, StringBuilder sql, string fromTableOrAlias, string AnagraficaTableOrAlias, string anagraficaCliForTableOrAlias)
        {
            if (filtriRicerca != null && filtriRicerca.Count > 0)
            {                
                if (!String.IsNullOrEmpty(AnagraficaTableOrAlias))
                {
                    // inserisco clausola LEFT JOIN
                    sql.Append("LEFT JOIN " + AnagraficaTableOrAlias + " ON " + AnagraficaTableOrAlias + ".IdAnagrafica = " + fromTableOrAlias + ".IdAnagrafica ");
                }
                if (!String.IsNullOrEmpty(anagraficaCliForTableOrAlias))
                {
                    // inserisco clausola LEFT JOIN
                    sql.Append("LEFT JOIN " + anagraficaCliForTableOrAlias + " ON " + anagraficaCliForTableOrAlias + ".IdAnagrafica = " + fromTableOrAlias + ".IdAnagrafica ");
                }
            }
        }       

        private void AggiungiWhereFiltriDinamici(List<FiltroRicercaCRM> filtriRicerca, StringBuilder sql)
        {

            if (filtriRicerca != null && filtriRicerca.Count > 0)
            {
                int TextCount = 0;
                int NumberCount = 0;
                int DateCount = 0;
                int BoolCount = 0;
                int ParametroFiltroCount = 0;
                string ParCount = "";
                int iSosalta = 0;

                foreach (FiltroRicercaCRM filtroRicerca in filtriRicerca)
                {
                    switch (filtroRicerca.TipoDato)
                    {
                        case TipoDatoFiltroRicerca.String:
                            ParCount = "Text";
                            // Counters go up before the blank-value test, so a skipped filter
                            // still uses a number. AggiungiParametriFiltriDinamici counts the same
                            // way, which keeps the names aligned: with a blank first text filter,
                            // the second one is still @FiltroText2Par1.
                            TextCount++;
                            ParametroFiltroCount = TextCount;
                            // A blank string, a null date, a zero number or a None three-state
                            // value means the filter is not applied.
                            if (filtroRicerca.Valore1 == null ||
                                string.IsNullOrWhiteSpace((string)filtroRicerca.Valore1))
                            {
                                continue;
                            }
                            break;
                        case TipoDatoFiltroRicerca.Date:
                            ParCount = "Date";
                            DateCount++;
                            ParametroFiltroCount = DateCount;
                            if (filtroRicerca.Valore1 == null ||
                                DBHelper.IsNullDate((DateTime)filtroRicerca.Valore1))
                            {
                                continue;
                            }
                            break;
                        case TipoDatoFiltroRicerca.Numerico:
                        case TipoDatoFiltroRicerca.Decimal:
                        case TipoDatoFiltroRicerca.Int:
                            ParCount = "Num";
                            NumberCount++;
                            ParametroFiltroCount = NumberCount;
                            if (filtroRicerca.Valore1 == null ||
                                Convert.ToDecimal(filtroRicerca.Valore1) == decimal.Zero)
                            {
                                continue;
                            }
                            break;
                        case TipoDatoFiltroRicerca.Boolean:
                            ParCount = "Bool";
                            BoolCount++;
                            ParametroFiltroCount = BoolCount;
                            if (filtroRicerca.Valore1 == null ||
                                (ThreeStateBoolValue)filtroRicerca.Valore1 == ThreeStateBoolValue.None)
                            {
                                continue;
                            }
                            break;
                    }

                    iSosalta++;
                    if (iSosalta > 1)
                    {
                        sql.Append(" AND ");
                    }
                    else
                    {
                        sql.Append("WHERE ");
                    }                   


                    // Filters backed by a view, and all Boolean filters, compare by plain equality
                    // with the raw value.
                    if (!string.IsNullOrWhiteSpace(filtroRicerca.ViewName) || filtroRicerca.TipoDato == TipoDatoFiltroRicerca.Boolean)
                    {
                        if (!String.IsNullOrEmpty(filtroRicerca.TableName))
                        {
                            sql.Append(string.Format("({0}.{1} = @Filtro{2}{3}Par1) ", filtroRicerca.TableName, filtroRicerca.FieldName, ParCount, ParametroFiltroCount));
                        }
                    }
                    else if (filtroRicerca.TipoDato == TipoDatoFiltroRicerca.String)
                    {
                        // Text filters compare on ISNULL(field,'') so a null field acts as empty
                        // text. LIKE and NOT LIKE get their % wildcards from
                        // AggiungiParametriFiltriDinamici, so Contiene with abc becomes LIKE
                        // '%abc%'.
                        string operatore = "";
                        switch (filtroRicerca.TipoOperatoreTesto)
                        {
                            case TipoOperatoreFiltroTesto.Uguale:
                                operatore = " = ";
                                break;
                            case TipoOperatoreFiltroTesto.IniziaCon:
                            case TipoOperatoreFiltroTesto.Contiene:
                                operatore = " LIKE ";
                                break;
                            case TipoOperatoreFiltroTesto.NonIniziaCon:
                            case TipoOperatoreFiltroTesto.NonContiene:
                                operatore = " NOT LIKE ";
                                break;
                            default:
                                break;
                        }
                        if (!String.IsNullOrEmpty(filtroRicerca.TableName))
                        {
                            sql.Append(string.Format("(ISNULL({0}.{1},'') {2} @Filtro{3}{4}Par1) ", filtroRicerca.TableName, filtroRicerca.FieldName, operatore, ParCount, ParametroFiltroCount));
                        }
                    }
                    else if (filtroRicerca.TipoOperatore != TipoOperatoreFiltro.Compreso)
                    {
                        // Other dates and numbers use a single comparison, and Maggiore and Minore
                        // map to the inclusive >= and <=.
                        string operatore = "";
                        switch (filtroRicerca.TipoOperatore)
                        {
                            case TipoOperatoreFiltro.Uguale:
                                operatore = " = ";
                                break;
                            case TipoOperatoreFiltro.NonUguale:
                                operatore = " <> ";
                                break;
                            case TipoOperatoreFiltro.Maggiore:
                                operatore = " >= ";
                                break;
                            case TipoOperatoreFiltro.Minore:
                                operatore = " <= ";
                                break;
                            default:
                                break;
                        }
                        if (!String.IsNullOrEmpty(filtroRicerca.TableName))
                        {
                            sql.Append(string.Format("({0}.{1} {2} @Filtro{3}{4}Par1) ", filtroRicerca.TableName, filtroRicerca.FieldName, operatore, ParCount, ParametroFiltroCount));
                        }
                    }
                    else
                    {
                        // Compreso uses BETWEEN with Par1 and Par2. Par2 is added only when
                        // Valore2 is set, so a Compreso filter needs both values.
                        if (!String.IsNullOrEmpty(filtroRicerca.TableName))
                        {
                            sql.Append(string.Format("({0}.{1} BETWEEN @Filtro{2}{3}Par1 AND @Filtro{4}{5}Par2) ", filtroRicerca.TableName, filtroRicerca.FieldName, ParCount, ParametroFiltroCount, ParCount, ParametroFiltroCount));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the values for the placeholders AggiungiWhereFiltriDinamici wrote, skipping the
        /// same blank filters. Text values get % wildcards by operator unless the filter has a
        /// ViewName: IniziaCon and NonIniziaCon append one (abc gives abc%), while Contiene and
        /// NonContiene wrap the value (abc gives %abc%). Int, Numerico and Decimal share the Num
        /// counter and are all passed as decimals, and Par2 is added whenever Valore2 is set.
        /// </summary>
        public void AggiungiParametriFiltriDinamici(List<FiltroRicercaCRM> filtriRicerca, DataParameters pars)
        {
            int TextCount = 0;
            int NumberCount = 0;
            int DateCount = 0;
            int BoolCount = 0;

            if (filtriRicerca != null && filtriRicerca.Count > 0)
            {
                foreach (FiltroRicercaCRM filtroRicerca in filtriRicerca)
                {
                    switch (filtroRicerca.TipoDato)
                    {
                        case TipoDatoFiltroRicerca.String:
                            TextCount++;
                            if (filtroRicerca.Valore1 != null &&
                                !string.IsNullOrWhiteSpace((string)filtroRicerca.Valore1))
                            {
                                if (!string.IsNullOrWhiteSpace(filtroRicerca.ViewName))
                                {
                                    pars.Add(new DataParameter(string.Format("@FiltroText{0}Par1", TextCount), DataType.String,  (string)filtroRicerca.Valore1));
                                }
                                else
                                {
                                    switch (filtroRicerca.TipoOperatoreTesto)
                                    {
                                        case TipoOperatoreFiltroTesto.IniziaCon:
                                        case TipoOperatoreFiltroTesto.NonIniziaCon:
                                            pars.Add(new DataParameter(string.Format("@FiltroText{0}Par1", TextCount), DataType.String, (string)filtroRicerca.Valore1 + '%'));
                                            break;
                                        case TipoOperatoreFiltroTesto.Contiene:
                                        case TipoOperatoreFiltroTesto.NonContiene:
                                            pars.Add(new DataParameter(string.Format("@FiltroText{0}Par1", TextCount), DataType.String, '%' + (string)filtroRicerca.Valore1 + '%'));
                                            break;
                                        default:
                                            pars.Add(new DataParameter(string.Format("@FiltroText{0}Par1", TextCount), DataType.String, (string)filtroRicerca.Valore1));
                                            break;
                                    }
                                }
                            }
                            break;
                        case TipoDatoFiltroRicerca.Date:                        
                            DateCount++;
                            if (filtroRicerca.Valore1 != null &&
                                 !DBHelper.IsNullDate((DateTime)filtroRicerca.Valore1))
                            {
                                pars.Add(new DataParameter(string.Format("@FiltroDate{0}Par1", DateCount), DataType.Date, (DateTime)filtroRicerca.Valore1));
                                if (filtroRicerca.Valore2 != null)
                                {
                                    pars.Add(new DataParameter(string.Format("@FiltroDate{0}Par2", DateCount), DataType.Date, (DateTime)filtroRicerca.Valore2));
                                }
                            }
                            break;
                        case TipoDatoFiltroRicerca.Boolean:                        
                            BoolCount++;
                            if (filtroRicerca.Valore1 != null &&
                                (ThreeStateBoolValue)filtroRicerca.Valore1 != ThreeStateBoolValue.None)
                            {
                                // ThreeStateBoolValue.True becomes true; any other value that is
                                // not None becomes false.
                                bool boolValue = false;
                                if ((ThreeStateBoolValue)filtroRicerca.Valore1 == ThreeStateBoolValue.True)
                                {
                                    boolValue = true;
                                }
                                pars.Add(new DataParameter(string.Format("@FiltroBool{0}Par1", BoolCount), DataType.Boolean, boolValue));
                            }
                            break;
                        case TipoDatoFiltroRicerca.Numerico:
                        case TipoDatoFiltroRicerca.Decimal:                        
                            NumberCount++;
                            if (filtroRicerca.Valore1 != null &&
                                 Convert.ToDecimal(filtroRicerca.Valore1) != decimal.Zero)
                            {
                                pars.Add(new DataParameter(string.Format("@FiltroNum{0}Par1", NumberCount), DataType.Decimal, Convert.ToDecimal(filtroRicerca.Valore1)));
                                if (filtroRicerca.Valore2 != null)
                                {
                                    pars.Add(new DataParameter(string.Format("@FiltroNum{0}Par2", NumberCount), DataType.Decimal, Convert.ToDecimal(filtroRicerca.Valore2)));
                                }
                            }
                            break;
                        case TipoDatoFiltroRicerca.Int:                        
                            NumberCount++;
                            if (filtroRicerca.Valore1 != null &&
                                 Convert.ToDecimal(filtroRicerca.Valore1) != decimal.Zero)
                            {
                                pars.Add(new DataParameter(string.Format("@FiltroNum{0}Par1", NumberCount), DataType.Decimal, Convert.ToDecimal(filtroRicerca.Valore1)));
                                if (filtroRicerca.Valore2 != null)
                                {
                                    pars.Add(new DataParameter(string.Format("@FiltroNum{0}Par2", NumberCount), DataType.Decimal, Convert.ToDecimal(filtroRicerca.Valore2)));
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Counts rows with a non-zero IsSelected. If none are selected it returns one error, which
        /// CheckEntity reports for the Selezione page.
        /// </summary>
        private MessageList CheckRigheSelezionate()
        {
            MessageList msgList = new MessageList();
            DataDB dataDB = DataDBFactory.DBCreate();

            DataTable dataTable = new DataTable();

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.Anagrafiche.TableName);
            List<AnagrafichePianificazioneAttivita> righe = dataDB.ExecuteRead<List<AnagrafichePianificazioneAttivita>>(sql.ToString());
            if (righe.Count <= 0)
            {
                msgList.Add(new MessageItem("Per proseguire occorre selezionare almeno un'anagrafica", -1, MessageType.Error));
            }
            return msgList;
        }

        /// <summary>
        /// Adds an address to a "; "-separated list. A blank destination, null included, takes the
        /// new value as is; a filled one becomes "old; new"; a blank addition leaves the
        /// destination unchanged.
        /// </summary>
        private string ConcatenaIndirizzi(string destinazione, string daConcatenare)
        {
            if (!string.IsNullOrWhiteSpace(daConcatenare))
            {
                if (string.IsNullOrWhiteSpace(destinazione))
                {
                    if (destinazione == null)
                    {
                        destinazione = string.Empty;
                    }
                    destinazione = daConcatenare;
                }
                else
                {
                    destinazione = destinazione + "; " + daConcatenare; 
                }
            }

            return destinazione;
        }

        /// <summary>
        /// Labels a mail with the entity's current record type and the company name, for example
        /// "Fornitore" followed by a space and RagioneSociale. Simulazione calls it while the
        /// entity points at the row, so the label follows the row's own type. With any other type
        /// the prefix is empty and the text starts with a space.
        /// </summary>
        private string ComponiDescrizione(AnagrafichePianificazioneAttivita riga)
        {
            StringBuilder sql = new StringBuilder();
            string tipoAnagrafica = string.Empty;

            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    tipoAnagrafica = "Cliente";
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    tipoAnagrafica = "Fornitore";
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Lead:
                    tipoAnagrafica = "Lead";
                    break;
            }

            sql.AppendFormat("{0} {1}", tipoAnagrafica, riga.RagioneSociale);

            return sql.ToString();
        }

        /// <summary>
        /// Picks the starting template in three tries: the InvioMailCRM template marked IsDefault,
        /// then any InvioMailCRM template, then any Root template. Only the first two set
        /// TemplateFound, so a Root match gives an IdTemplate with TemplateFound still false. With
        /// no match at all, IdTemplate is left as it was, and CheckEntity asks for a template while
        /// it is 0.
        /// </summary>
        private void LeggiModelli()
        {
            Entity.TemplateFound = false;
            const string ItemName = "ItemName";
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter(ItemName, DataType.String, "InvioMailCRM"));
            string sql = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @" + ItemName + " AND IsDefault = 1";
            dataDB.ExecuteRead(dataTable, sql, parameters);
            if (dataTable.Rows.Count > 0)
            {
                Entity.IdTemplate = dataTable.Rows[0].GetField<int>("IdTemplate");
                Entity.TemplateFound = true;
            }
            else
            {
                sql = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @" + ItemName;
                dataDB.ExecuteRead(dataTable, sql, parameters);
                if (dataTable.Rows.Count > 0)
                {
                    Entity.IdTemplate = dataTable.Rows[0].GetField<int>("IdTemplate");
                    Entity.TemplateFound = true;
                }
                else
                {
                    // The second query is reused with the ItemName parameter swapped to "Root".
                    parameters.Remove(ItemName);
                    parameters.Add(new DataParameter(ItemName, DataType.String, "Root"));
                    dataDB.ExecuteRead(dataTable, sql, parameters);
                    if (dataTable.Rows.Count > 0)
                    {
                        Entity.IdTemplate = dataTable.Rows[0].GetField<int>("IdTemplate");
                    }
                }
            }
        }

        #region IInvioMailEngine Members

        /// <summary>
        /// Explicit interface member. The as-cast returns null if the read produced another entity
        /// type.
        /// </summary>
        IInvioMailEntity IInvioMailEngine.ExecuteRead()
        {
            return this.ExecuteRead() as InvioMailCRMEntity;
        }
        
        #endregion
    }
}
