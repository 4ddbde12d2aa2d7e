/*
 * Drives the application-parameters card. OnInit configures the control descriptors and creates
 * the card command. OnDataLoaded and OnDataChanged keep read-only states in step with tenant,
 * security and entity flags. The mServerCommand created in OnInit is shared by two methods.
 * OnDataSlaveChanged uses it to warn before a report's viewer type changes when customized report
 * files exist. OnAction uses it to send a test mail built from the unsaved SMTP fields. Tenant 1
 * keeps the update, logging and template features that other tenants find hidden, read-only or
 * refused.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Configurator
{
    public class ApplicationParametersManager: CommonUIManager
    {
        /// <summary>
        /// Created in OnInit and null until then; OnDataSlaveChanged and OnAction both reach the
        /// server through its AlbeTor member.
        /// </summary>
        CardCommand mServerCommand;
        public ControlDescriptor LeggeSicurezza { get; protected set; }
        public ControlDescriptor EnableSMTPAuthDescriptor { get; protected set; }
        public CodeControlDescriptor TargetDBSourceDescriptor { get; protected set; }
        public TextControlDescriptor SMTPUserDescriptor { get; protected set; }
        public TextControlDescriptor SMTPPasswordDescriptor { get; protected set; }
        public NumericControlDescriptor PortDescriptor { get; protected set; }
        public ControlDescriptor ExplicitSslDescriptor { get; protected set; }
        public ControlDescriptor AutomaticUpdate { get; protected set; }
        public TextControlDescriptor AgentErrorMailControlDescriptor { get; protected set; }
        public ControlDescriptor EnableAutoInstallUpdate { get; protected set; }
        public ControlDescriptor InstallUpdateStartTime { get; protected set; }
        public ControlDescriptor EnableFrequencyUpdate { get; protected set; }
        public ControlDescriptor EnableLogUsers { get; protected set; }
        public ControlDescriptor EnableOperationLog { get; protected set; }
        public CodeControlDescriptor ReportItem { get; protected set; }

        public ComboControlDescriptor ReportViewerType { get; protected set; }

        public ApplicationParametersEntity Entity => (ApplicationParametersEntity)mEntity;

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            // This only ever sets read-only: with security disabled the LeggeSicurezza control
            // cannot be edited, and nothing in this class turns it back on.
            if  (!Pellarex.EstroAF.Core.UserContextCore.Current.SecurityEnabled) LeggeSicurezza.IsReadOnly = true;
            TargetDBSourceDescriptor.ViewName = "DBSources";
            // ReportItem is read-only; its browser opens on the named view and
            // ReportItem_BrowserFilter narrows it to report items.
            ReportItem.IsReadOnly = true;
            ReportItem.ViewName = "ESCodeSDPMenuNoItemType";
            ReportItem.BrowserFilter += ReportItem_BrowserFilter;
            // Keeps the viewer-type value 0 out of the combo's choices.
            ReportViewerType.HiddenValues.Add(0);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Runs after base.OnDataLoaded so the checks read the freshly loaded Entity; the agent
            // error mail field starts read-only whenever EnableAgentErrorMail is false.
            CheckSecurityOperation();
            EnsureEnableAgentErrorMail();
            // Tenants other than 1 do not see the AutomaticUpdate container at all.
            if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1)
            {
                DynamicContainers.HiddenContainers.Add("AutomaticUpdate");
            }
            // Same rule as the EnableAutoInstallUpdate case in OnDataChanged: with auto-install
            // off, the start time and frequency controls are read-only, so the loaded state and
            // later edits agree.
            if (!Entity.EnableAutoInstallUpdate)
            {
                SetEnableAutoUpdateReadOnly(true);
            }
            else
            {
                SetEnableAutoUpdateReadOnly(false);
            }

            // For a tenant other than 1, the update flag and both logging flags are read-only. For
            // tenant 1 without the security module, only the two logging flags are. These branches
            // only ever set read-only, never clear it.
            if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1)
            {
                AutomaticUpdate.IsReadOnly = true;
                EnableLogUsers.IsReadOnly = true;
                EnableOperationLog.IsReadOnly = true;
            }
            else if (!Entity.SecurityModuleEnabled)
            {
                EnableLogUsers.IsReadOnly = true;
                EnableOperationLog.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Toggles the two schedule controls together; called from OnDataLoaded and when
        /// EnableAutoInstallUpdate changes.
        /// </summary>
        private void SetEnableAutoUpdateReadOnly(bool readOnly)
        {
            InstallUpdateStartTime.IsReadOnly = readOnly;
            EnableFrequencyUpdate.IsReadOnly = readOnly;
        }

        private void EnsureEnableAgentErrorMail()
        {
            // The address field is editable exactly while EnableAgentErrorMail is true.
            AgentErrorMailControlDescriptor.IsReadOnly = !Entity.EnableAgentErrorMail;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "SMTPUser":
                    // Fills From from SMTPUser only while From is still empty. For example, From
                    // empty and SMTPUser "mailer" gives From "mailer"; once From holds a value,
                    // later user changes leave it alone.
                    if (string.IsNullOrEmpty(Entity.From) && !string.IsNullOrEmpty(Entity.SMTPUser))
                    {
                        Entity.From = Entity.SMTPUser;
                    }
                    break;

                case "AgentErrorMail":
                    // An invalid address is reported with the rejected text in the message and
                    // then cleared to null, which IsAgentErrorMailValid accepts.
                    if (!IsAgentErrorMailValid())
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Dato non valido"), new MessageList(new[] { new MessageItem("'{0}' non è un indirizzo email valido", -1, MessageType.Error, new string[] { Entity.AgentErrorMail }) }));
                        Entity.AgentErrorMail = null;
                    }
                    break;
                case "EnableAgentErrorMail":
                    EnsureEnableAgentErrorMail();
                    break;
                case "EnableAutoInstallUpdate":
                    if (!Entity.EnableAutoInstallUpdate)
                    {
                        SetEnableAutoUpdateReadOnly(true);
                    }
                    else
                    {
                        SetEnableAutoUpdateReadOnly(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reacts only to a ViewerType edit in the ReportViewerTypes slave rows; every other slave
        /// change is ignored here.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == "ReportViewerTypes" && e.Property == "ViewerType")
            {
                ReportViewerTypeEntity reportViewerTypeEntity = (ReportViewerTypeEntity)e.CurrentItem;
                DataParameter param = new DataParameter("Item", DataType.String, reportViewerTypeEntity.Item);
                // Reads the stored default for the same Item; the prompt is skipped when the new
                // viewer type equals the stored one.
                ReportDefaultEDI reportDefaultEDI = mServerCommand.AlbeTor.GetEntityDataInfo<ReportDefaultEDI>("ReportDefault", param);
                if(reportDefaultEDI.ViewerType != reportViewerTypeEntity.ViewerType)
                {
                    XmlReportFileEDI[] reportFilesEDI = mServerCommand.AlbeTor.GetEntityDataInfoArray<XmlReportFileEDI>("XmlReportFiles", new DataParameters { param });
                    // Asks only when at least one customized XML report file exists for the item.
                    // Answering No restores e.OldValue on the row; any other result keeps the new
                    // type. For example, stored viewer A, row changed to B and two files found: No
                    // puts the row back to A.
                    if(reportFilesEDI.Length > 0)
                    {
                        MessageItem message = new MessageItem("La stampa " + reportViewerTypeEntity.Item + " è stata personalizzata. " +
                            "Il cambio di visualizzatore renderà non utilizzabili i report personalizzati (stampa o schedulazioni). " +
                            "I file personalizzati dovranno essere sostituiti da file compatibili con il visualizzatore selezionato. " +
                            "Vuoi proseguire?", -1, MessageType.Warning);
                        UserMessageResult result = ClientCommand.ShowUserMessage(message, UserMessageButton.YesNo);
                        if(result == UserMessageResult.No)
                            reportViewerTypeEntity.ViewerType = (ReportViewerType)e.OldValue;
                    }                    
                }
            }
        }

        /// <summary>
        /// Empty or null counts as valid, so a cleared field passes; otherwise Entity.IsValidMail
        /// decides.
        /// </summary>
        private bool IsAgentErrorMailValid()
        {
            if (string.IsNullOrEmpty(Entity.AgentErrorMail))
            {
                return true;
            }
            else
            {
                return !string.IsNullOrEmpty(Entity.AgentErrorMail) && Entity.IsValidMail(Entity.AgentErrorMail);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // OpenMemo is always allowed; the three template actions are refused for tenants other
            // than 1 and otherwise left to the base rules.
            switch (action)
            {
                case "OpenMemo":
                    return true;
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1) return false;
                    else return base.OnAllowAction(action);
                default: return base.OnAllowAction(action);
            }
        }


        protected override void OnAction(string action)
        {
            // Only SendTestAgentErrorMail is handled here; all other actions go to base.OnAction.
            if (action == "SendTestAgentErrorMail")
            {
                // Without a destination address nothing is sent and a missing-information error is
                // shown instead.
                if (!string.IsNullOrEmpty(Entity.AgentErrorMail))
                {
                    TestMailParamEntity entity = new TestMailParamEntity()
                    {
                        Receiver = Entity.AgentErrorMail,
                        MailSettings = null
                    };

                    // The mail settings come from the current, possibly unsaved, Entity values
                    // under the AppConfig source, and the object is then marked Unchanged before
                    // the test is sent.
                    entity.MailSettings = new DBSourceMailConfig()
                    {
                        IDTenant = Entity.IdTenant,
                        DBSource = "AppConfig",
                        SmtpServer = Entity.SMTP,
                        SmtpPort = Entity.Port,
                        SmtpTimeout = Entity.SMTPTimeout,
                        SmtpEncryptionType = Entity.SMTPEncryptionType,
                        SmtpUser = Entity.SMTPUser,
                        SmtpPassword = Entity.SMTPPassword,
                        SenderEmail = Entity.From,
                        SenderDisplayName = Entity.FromDisplayName,
                        EmailType = MailType.Normal
                    };
                    ((AbstractUpdatableEntity)entity.MailSettings).State = EntityState.Unchanged;
                    // Runs the test through the shared server command and shows whatever messages
                    // the result carries.
                    EmailTest task = AlbeTorConfigurator.GetTestEmailResult(mServerCommand.AlbeTor, entity);
                    ClientCommand.ShowUserMessage(new TextItem("Invio mail di prova"), task.Messages);
                }
                else
                {
                    MessageList msgList = new MessageList();
                    msgList.Add(new MessageItem("Specificare indirizzo di destinazione", -1, MessageType.Error));
                    ClientCommand.ShowUserMessage(new TextItem("Informazione mancante"), msgList);
                }
            }
            else
            {
                base.OnAction(action);
            }
        }

        private void ReportItem_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds an equality filter so the browser lists only rows whose ItemType is
            // ItemType.Report.
            arg.Filters.Add(new DataParameter("ItemType", "ItemType", string.Empty, DataType.Int, Operator.Equal, ItemType.Report));
        }
    }
}
