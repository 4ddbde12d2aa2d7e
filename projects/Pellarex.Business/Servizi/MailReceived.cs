/*
 * Copies received mail into the CRMEmail tables and links tagged mail to opportunity timelines.
 * ExecuteAction dispatches on the Action parameter, and only ReadMail does work. ReadMail reads
 * the mailbox credentials and fetches messages newer than the last stored one over IMAP with
 * OAuth2. It writes the messages and their attachments, adds a timeline event for each message
 * whose subject carries an #Opp tag, then merges tagged sent mail from SysEMail into the same
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.Servizi
{
    public class MailReceived : CommonBusinessBase, IWSCustomEngine
    {
        #region Constructors

        protected MailReceived() : base("MailReceived")
        { }

        #endregion

        #region methods

        /// <summary>
        /// Any Action other than ReadMail returns the empty-string WSResult created first;
        /// exceptions are rethrown unchanged.
        /// </summary>
        public WSResult ExecuteAction(DataParameters parameters)
        {
            WSResult lReturn = new WSResult("");

            string lAction = (string)parameters.FindByName("Action").Value;
            
            try
            {
                if (lAction == ("ReadMail"))
                {
                    lReturn = ReadMail(parameters);
                }

                if (lReturn != null)
                {
                    return lReturn;
                }
                else
                {
                    return new WSResult(Pellarex.EstroAF.JsonHelper.Serialize(lReturn, null));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        
        #region private methods

        private WSResult ReadMail(DataParameters parameters)
        {
            string username = string.Empty;
            string clientId = string.Empty;
            string tenantId = string.Empty;
            string clientSecret = string.Empty;

            // Credentials are taken only when the parameters are valid. Otherwise they stay empty,
            // the check below fails, and the method returns success without touching the mailbox
            // or the database.
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            if (parametriCRM.IsValid)
            {
                username = parametriCRM.IndirizzoEmailRiferimento;
                clientId = parametriCRM.ClientId;
                tenantId = parametriCRM.TenantId;
                clientSecret = parametriCRM.ClientSecret;
            }
            
            if(!String.IsNullOrWhiteSpace(username) && !String.IsNullOrWhiteSpace(clientId) && !String.IsNullOrWhiteSpace(tenantId) && !String.IsNullOrWhiteSpace(clientSecret))
            {
                
                // Port 993 with SSL and OAuth2. The authority address is built from the tenant id,
                // and the client secret passes through Base64Helper.Encrypt before it goes into
                // the settings.
                IMAPSettings settings = new IMAPSettings
                {
                    IMAPServer = "outlook.office365.com",
                    IMAPPort = 993,
                    IMAPEncryptionType = IMAPEncryptionType.SSL,
                    IMAPAuthenticationType = IMAPAuthenticationType.OAuth2,
                    IMAPUser = username,
                    IMAPTimeout = 120,
                    OAuth2Provider = OAuth2Provider.MicrosoftEntraID,
                    OAuth2Authority = "https://login.microsoftonline.com/" + tenantId + "/v2.0",
                    OAuth2ClientId = clientId,
                    OAuth2ClientSecret = Base64Helper.Encrypt(clientSecret)
                };

                EstroAF.Engines.IMAPEngine imapEngine = new EstroAF.Engines.IMAPEngine();

                DataDB dBgenerico = DataDBFactory.DBCreate();
                // Default start is one month before now, used when no earlier mail is stored.
                DateTime dataInizio = DateTime.Now;
                dataInizio = dataInizio.AddMonths(-1);

                // Taken once, so every fetched message and every row inserted by the first merge
                // below share the same modification time.
                DateTime dataUltimaSincronizzazione = DateTime.Now;
                
                //Mi ricavo la data dell'ultimo recupero della posta
                string query = "SELECT TOP 1 SentDate FROM CRMEmail WHERE UserName IS NULL ORDER BY SentDate DESC";

                DataTable dt = new DataTable();
                dBgenerico.ExecuteRead(dt, query);

                // Only rows with a null UserName set the start. Adding one second skips the last
                // stored message: SentDate 10:15:30 gives a start of 10:15:31.
                if (dt.Rows.Count > 0 && !DBHelper.IsNullDate(dt.Rows[0].GetField<DateTime>("SentDate")))
                {
                    dataInizio = dt.Rows[0].GetField<DateTime>("SentDate");
                    dataInizio = dataInizio.AddSeconds(1);
                }
                

                List<IMAPEMailEntity> msgs = imapEngine.ReadMessagesDeliveredAfter(settings, dataInizio);
                
                foreach (IMAPEMailEntity msg in msgs)
                {
                    // Messages and each of their attachments are marked Added so ExecuteUpdate
                    // handles them as new rows.
                    msg.LastModified = dataUltimaSincronizzazione;
                    msg.State = EntityState.Added;
                    foreach (IEMailFile attachment in msg.AttachmentFiles)
                    {
                        ((EMailFile)attachment).State = EntityState.Added;
                    }
                }

                // Messages are written first, then a timeline event is added for each, then each
                // message's attachments are written.
                if (msgs.Count > 0)
                {
                    dBgenerico.ExecuteUpdate(msgs, "SELECT * FROM CRMEmail");
                    foreach (IMAPEMailEntity msg in msgs)
                    {
                        AggiornaTimeLineOpportunita(dBgenerico,msg);
                    }
                    foreach (IMAPEMailEntity msg in msgs)
                    {
                        dBgenerico.ExecuteUpdate(msg.AttachmentFiles, "SELECT * FROM CRMEMailAttachments");
                    }
                }

                DataParameter pDataUltimaSincronizzazione = new DataParameter("@DataUltimaSincronizzazione", DataType.Date, dataUltimaSincronizzazione);

                // Copies into CRMEMail each SysEMail row with State 1 whose subject starts with
                // #Opp, a number and a closing '#', unless its EMailKey is already there. For
                // '#Opp123# offer', CHARINDEX finds '#' at 8, and SUBSTRING(5, 3) gives '123',
                // which is numeric.
                string sql = @";WITH CRMEmailSent AS
                                (
	                                SELECT [EMailKey], [UserName], [DisplayName], [To], [ReplyTo], [Cc], [Bcc], [Subject], [Html], [InsertDate], [SentDate], [DelayDate], [State], [Error], [MailType]
	                                FROM SysEMail  	
	                                WHERE [State] = 1 AND [Subject] like '#Opp%' AND CHARINDEX('#',[Subject],5) > 0 AND ISNUMERIC(SUBSTRING([Subject], 5, CHARINDEX('#',[Subject], 5) - 5)) = 1 	 	
                                ) 

                                MERGE INTO CRMEMail
                                USING CRMEmailSent
                                ON CRMEMail.EMailKey = CRMEmailSent.EMailKey 
                                WHEN NOT MATCHED THEN
                                    INSERT ([EMailKey], [UserName], [DisplayName], [To], [ReplyTo], [Cc], [Bcc], [Subject], [Html], [InsertDate], [SentDate], [DelayDate], [State], [Error], [MailType], [UltimaModifica])
                                    VALUES ([EMailKey], [UserName], [DisplayName], [To], [ReplyTo], [Cc], [Bcc], [Subject], [Html], [InsertDate], [SentDate], [DelayDate], [State], [Error], [MailType], @DataUltimaSincronizzazione );";

                dBgenerico.ExecuteCommand(sql, pDataUltimaSincronizzazione);


                // Same subject filter for attachments. The match is on EMailKey only, so rows are
                // inserted only for emails that have no attachment rows in CRMEMailAttachments
                // yet.
                string sql2 = @";WITH CRMEmailAttachmentsSent AS
                                        (
	                                        SELECT SysEMailAttachments.[EMailKey], [AttachmentKey], [Name], [FileContent]
	                                        FROM SysEMail
	                                        INNER JOIN SysEMailAttachments ON SysEMail.EMailKey = SysEMailAttachments.[EMailKey]
	                                        WHERE [State] = 1 AND [Subject] like '#Opp%' AND CHARINDEX('#',[Subject],5) > 0 AND ISNUMERIC(SUBSTRING([Subject], 5, CHARINDEX('#',[Subject], 5) - 5)) = 1 	 	
                                        ) 

                                        MERGE INTO CRMEMailAttachments
                                        USING CRMEmailAttachmentsSent
                                        ON CRMEMailAttachments.EMailKey = CRMEmailAttachmentsSent.EMailKey 
                                        WHEN NOT MATCHED THEN
                                            INSERT ([EMailKey], [AttachmentKey], [Name], [FileContent])
                                            VALUES ([EMailKey], [AttachmentKey], [Name], [FileContent]);";

                dBgenerico.ExecuteCommand(sql2, pDataUltimaSincronizzazione);

            }

            return new WSResult("{}")
            {
                Success = true
            };
        }

        /// <summary>
        /// Adds a timeline event only when the subject contains #Opp followed by a positive number
        /// and a closing '#'.
        /// </summary>
        private void AggiornaTimeLineOpportunita(DataDB db, IMAPEMailEntity mail)
        {
            if (mail.Subject.Contains("#Opp"))
            {

                StringBuilder sb = new StringBuilder();

                sb.Append("<b>Ricezione Mail</b><br/>");
                // Every mail field is HTML-encoded because the event text is HTML.
                sb.AppendFormat("<b>Data e Ora Ricezione:</b> {0} {1}  <br/>", mail.SentDate.ToShortDateString(), mail.SentDate.ToString("HH:mm"));

                sb.AppendFormat("<b>Da:</b> {0}<br/>", HtmlEncode(mail.From));
                sb.AppendFormat("<b>A:</b> {0}<br/>", HtmlEncode(mail.To));
                sb.AppendFormat("<b>Cc:</b> {0}<br/>", HtmlEncode(mail.Cc));
                sb.AppendFormat("<b>Oggetto:</b> {0}<br/>", HtmlEncode(mail.Subject));

                int IdOpp = 0;

                // For 'Re: #Opp42# offer', IndexOf gives 4, so inizio is 8 and fine is 10, and
                // Substring(8, 2) parses to 42. Without a closing '#', fine is -1 and IdOpp stays
                // 0, as it does when the text is not a number.
                int inizio = mail.Subject.IndexOf("#Opp", 0) + 4;
                int fine = mail.Subject.IndexOf("#", inizio);

                if (fine > inizio)
                    Int32.TryParse(mail.Subject.Substring(inizio, fine - inizio), out IdOpp);

                if (IdOpp > 0)
                {
                    this.AppendTimelineEvent("Opportunita", IdOpp, "Utente di Sistema", sb.ToString(), db);
                }
            }
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string before WebUtility.HtmlEncode escapes
        /// characters such as &lt; and &amp;.
        /// </summary>
        private static string HtmlEncode(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }


        #endregion
    }
}
