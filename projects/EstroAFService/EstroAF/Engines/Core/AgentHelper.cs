/*
 * Sends alerts about agent and job failures. SendAgentError records a system notification for a
 * job, built from either an exception or a message list, and mails the same content only when
 * InsertNotification returns true. SendEstroAFAgentError mails a fixed generic message. Both mail
 * paths read parameter record 1 and send only when agent error mail is enabled there. The HTML
 * body holds the HTML-encoded title and messages.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Linq;
using System.Security;
using System.Text;

namespace Pellarex.EstroAF.Engines.Core
{
    public static class AgentHelper
    {
        public static void SendEstroAFAgentError()
        {
            var title = new TextItem("EstroAF Agent ha verificato un errore", -1);
            var messages = new MessageList();
            messages.Add(new MessageItem("Si è verificato un errore inaspettato. Consultare il registro degli eventi.", -1));
            SendErrorMail(title, messages);
        }

        public static void SendAgentError(JobEntity job, MessageList messages, Exception ex = null)
        {
            // The title is built even when job is null, but in that case nothing is recorded or
            // sent.
            TextItem messageTitle = new TextItem("Il {0} è andato in errore", -1, new string[] { job?.Description });

            if (job != null)
            {
                try
                {
                    if (ex != null)
                    {
                        if (AppConfig.InsertNotification(NotificationCategory.System, messageTitle, ex))
                            SendErrorMail(messageTitle, ExceptionHelper.ToString(ex));
                    }
                    else
                    {
                        TextItem details = null;
                        // messages must be non-null here; callers pass null only together with an
                        // exception.
                        if (messages.Count > 0)
                        {
                            var sb = new StringBuilder();
                            foreach (var msg in messages)
                                sb.AppendLine(msg.Text);
                            // Every message text, Info included, goes into the notification
                            // detail, while the mail path keeps only errors.
                            details = new TextItem("{0}", -1, new string[] { sb.ToString() });
                        }

                        if (AppConfig.InsertNotification(NotificationType.Error, NotificationCategory.System, messageTitle, details))
                            SendErrorMail(messageTitle, messages);
                    }
                }
                catch (Exception aex)
                {
                    Pellarex.Agent.Schedule.ServiceUtil.LogError(aex);
                }
            }
        }

        /// <summary>
        /// Joins the texts of Error-type messages, one per line.
        /// </summary>
        private static void SendErrorMail(TextItem title, MessageList messages)
        {
            var sb = new StringBuilder();
            messages.Where(a => a.Type == MessageType.Error).ToList().ForEach(b => { sb.AppendLine(b.Text); });
            SendErrorMail(title, sb.ToString());
        }

        private static void SendErrorMail(TextItem title, String messages)
        {
            try
            {
                // Mail settings come from parameter record 1 and are used for tenant 1.
                ParameterEntity parameter = AppConfig.GetParameter(1);
                if (parameter.EnableAgentErrorMail)
                {
                    var body = CreateAgentErrorMailBody(title.Text, messages);
                    EMailEntity email = new EMailEntity();
                    email.To = parameter.AgentErrorMail;
                    email.Html = body;
                    email.Subject = title.Text; ;
                    email.EMailKey = Guid.NewGuid().ToString();
                    var settings = new MailSettingsEDI();
                    settings.IDTenant = 1;
                    settings.DBSource = "AppConfig";
                    settings.SmtpServer = parameter.SMTP;
                    settings.SmtpPort = parameter.Port;
                    settings.SmtpTimeout = parameter.SMTPTimeout;
                    settings.SmtpUser = parameter.SMTPUser;
                    settings.SmtpPassword = parameter.SMTPPassword;
                    settings.SmtpEncryptionType = parameter.SMTPEncryptionType;
                    settings.SenderEmail = parameter.From;
                    settings.SenderDisplayName = parameter.FromDisplayName;
                    settings.EmailType = MailType.Normal;

                    SMTPClientFacade.SendMessage(email, settings);
                }
            }
            catch (Exception)
            {

            }
        }

        private static string CreateAgentErrorMailBody(String title, string messages)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<b>{0}</b><br/><br/>", System.Net.WebUtility.HtmlEncode(title));
            // Encoding keeps message text literal, and its line breaks are not turned into <br/>
            // tags.
            sb.AppendFormat("<div>{0}</div>", System.Net.WebUtility.HtmlEncode(messages));

            return sb.ToString();
        }
    }
}
