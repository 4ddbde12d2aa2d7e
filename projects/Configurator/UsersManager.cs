/*
 * Manages a user-editing card: it keeps the group lists, the rights checklist, the password
 * confirmation and the per-company email rows of a UsersEntity in step with each other. The
 * account named superuser (compared case-insensitively) is treated specially: it cannot be
 * duplicated or deleted, its permission container is hidden, and changing its password triggers a
 * restart. The server command created in OnInit loads helper entities for the signature modal and
 * the test-mail flow. That flow checks the mail configuration, asks for a receiver in a modal, and
 * hands the settings to DoTestMail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Configurator
{
    public class UsersManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used by the signature modal, the test-mail action and DoTestMail,
        /// so none of these can run before OnInit has completed.
        /// </summary>
        CardCommand mServerCommand;

        public TextControlDescriptor PasswordConfirmDescriptor { get; protected set; }
        public ListViewControlDescriptor GruppiAssegnatiDescriptor { get; protected set; }
        public ListViewControlDescriptor GruppiResiduiDescriptor { get; protected set; }
        public ChecklistControlDescriptor RightsControlDescriptor { get; protected set; }
        public ModalControlDescriptor ModalSignatureControlDescriptor { get; protected set; }
        public GridControlDescriptor UsersEmailsControlDescriptor { get; protected set; }

        /// <summary>
        /// Casts the base entity on each access; the cast throws if the loaded entity is not a
        /// UsersEntity.
        /// </summary>
        public UsersEntity Entity => (UsersEntity)mEntity;

        public UsersManager()
        {

        }

        /// <summary>
        /// The descriptor properties are dereferenced right after base.OnInit, so they must already
        /// be assigned by the time this runs.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<CardCommand>();
            this.ModalSignatureControlDescriptor.ItemName = "UserSegnatureEMail";
            this.ModalSignatureControlDescriptor.BeforeOpen = ModalSignatureControlDescriptor_BeforeOpen;
        }

        /// <summary>
        /// Supplies the signature modal with a fresh UserSegnatureEMail entity. If the row has no
        /// signature, the same placeholder paragraph is used that OnDataSlaveChanged later treats
        /// as empty.
        /// </summary>
        private void ModalSignatureControlDescriptor_BeforeOpen(BeforeOpenArg arg)
        {
            UserSegnatureEMailEntity userSegnatureEMailEntity = this.mServerCommand.GetEntity<UserSegnatureEMailEntity>("UserSegnatureEMail");

            // When the current item is not a UserEmail, the entity is passed on without setting
            // the signature.
            UserEmail currentUserEmail = arg.CurrentItem as UserEmail;

            if (currentUserEmail != null)
            {
                if (string.IsNullOrEmpty(currentUserEmail.Signature)) userSegnatureEMailEntity.Segnature = "<p>Inserire la firma</p>";
                else userSegnatureEMailEntity.Segnature = currentUserEmail.Signature;
            }

            arg.InputEntity = userSegnatureEMailEntity;
        }

        /// <summary>
        /// Runs after each load. It resets the hidden containers before deciding whether to hide
        /// Permission, so a previous superuser load does not leave the container hidden for another
        /// user.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (!string.IsNullOrEmpty(Entity.UserName))
            {
                RightsControlDescriptor.IsReadOnly = (Entity.UserName.ToLower() == "superuser");
                DynamicContainers.HiddenContainers.Clear();

                if (Entity.UserName.ToLower() == "superuser")
                {
                    DynamicContainers.HiddenContainers.Add("Permission");
                }
            }
            else
            {
                RightsControlDescriptor.IsReadOnly = false;
                DynamicContainers.HiddenContainers.Clear();
            }

            // Runs for every load, including a new user with no name yet.
            EnsureUserRights();
        }

        /// <summary>
        /// Recomputes which rights entries are locked. CompanyTemplateAllow is read-only while
        /// TemplateDeny is set. AllowDEReportDesigner is both locked and hidden unless the
        /// logged-in user, not the edited one, is SuperUser; that comparison ignores case.
        /// </summary>
        private void EnsureUserRights()
        {
            if (Entity.UserSecurity.TemplateDeny)
            {
                RightsControlDescriptor.ReadonlyValues.Add("UserSecurity.CompanyTemplateAllow");
            }
            else
            {
                RightsControlDescriptor.ReadonlyValues.Remove("UserSecurity.CompanyTemplateAllow");
            }

            if (!string.Equals(UserContext.Current.User, "SuperUser", StringComparison.OrdinalIgnoreCase))
            {
                this.RightsControlDescriptor.ReadonlyValues.Add("UserSecurity.AllowDEReportDesigner");
                this.RightsControlDescriptor.HiddenValues.Add("UserSecurity.AllowDEReportDesigner");
            }
            else
            {
                this.RightsControlDescriptor.ReadonlyValues.Remove("UserSecurity.AllowDEReportDesigner");
                this.RightsControlDescriptor.HiddenValues.Remove("UserSecurity.AllowDEReportDesigner");
            }
        }

        /// <summary>
        /// Returns an error list to veto actions on the superuser account. Otherwise it defers to
        /// the base class.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Duplicate" && (this.Entity.UserName.ToLower() == "SuperUser".ToLower()))
            {
                return new MessageList
                {
                    new MessageItem(string.Format("Impossibile duplicare l'utente {0}", Entity.UserName), -1, MessageType.Error)
                };
            }

            if (action == "Delete" && (this.Entity.UserName.ToLower() == "SuperUser".ToLower()))
            {
                return new MessageList
                {
                    new MessageItem(string.Format("Impossibile cancellare l'utente {0}", Entity.UserName), -1, MessageType.Error)
                };
            }

            if (action == "Save")
            {
                // On Save, an empty description is filled from the user name. For example, a user
                // "mrossi" with no description is saved with the description "mrossi".
                if (string.IsNullOrEmpty(Entity.Description))
                {
                    this.Entity.Description = Entity.UserName;
                }
            }

            return base.OnBeforeAction(action);
        }

        /// <summary>
        /// PasswordChanged is set by OnDataChanged whenever either password field is edited. Saving
        /// such a change to the superuser account shows a notice and sends a Restart command to the
        /// client before the base handler runs.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            if (action == "Save" && this.Entity.PasswordChanged && this.Entity.UserName.ToLower() == "superuser")
            {
                this.ClientCommand.ShowUserMessage(new TextItem("La password dell'utente SuperUser è stata modificata. Eseguire nuovamente il login per utilizzare l'applicazione.", -1), (UserMessageButton)0);
                this.ClientCommand.CustomCommand("Restart");
            }

            base.OnAfterAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Aggiungi":
                    // Moves the selected vacant group to the assigned list. The copy is a new
                    // RowGroup marked Added, carrying only UserName, CodGroup and Description.
                    Entity.RowsVacantGroups.Remove((RowGroup)this.GruppiResiduiDescriptor.CurrentItem);
                    var rg = new RowGroup();
                    rg.UserName = ((RowGroup)this.GruppiResiduiDescriptor.CurrentItem).UserName;
                    rg.CodGroup = ((RowGroup)this.GruppiResiduiDescriptor.CurrentItem).CodGroup;
                    rg.Description = ((RowGroup)this.GruppiResiduiDescriptor.CurrentItem).Description;
                    rg.State = EntityState.Added;

                    this.Entity.RowGroups.Add(rg);

                    break;
                case "Rimuovi":
                    // The reverse move: the assigned row is removed, and a clone of it goes back
                    // to the vacant list.
                    this.Entity.RowGroups.Remove((RowGroup)this.GruppiAssegnatiDescriptor.CurrentItem);
                    this.Entity.RowsVacantGroups.Add(((AbstractBindableEntity)((RowGroup)this.GruppiAssegnatiDescriptor.CurrentItem)).Clone() as RowGroup);
                    break;


                case "TestInvioMail":
                    {
                        // Validates the mail settings for the selected company row before asking
                        // for a receiver. Each failed check shows a message and returns without
                        // sending.
                        var currentEmail = (UserEmail)this.UsersEmailsControlDescriptor.CurrentItem;

                        var param = new DataParameters();
                        param.Add(new DataParameter("IDTenant", DataType.Int, currentEmail.IDTenant));
                        param.Add(new DataParameter("DBSource", DataType.String, currentEmail.DBSource));
                        // The server entity is requested with the row's tenant, its DBSource and
                        // the normal mail type. It returns the company's stored mail
                        // configuration.
                        param.Add(new DataParameter("EmailType", DataType.Int, MailType.Normal));

                        var testMailEntity = this.mServerCommand.GetEntity<TestSendMailWithParamEntity>("TestSendMailWithParam", param);

                        // With no configuration, or no SMTP server in it, there is nothing to
                        // test, whatever the row holds.
                        if (testMailEntity.MailConfig == null || string.IsNullOrEmpty(testMailEntity.MailConfig.SmtpServer))
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione per spedire la mail impostare i parametri di posta nel menù Aziende nel pannello Posta Elettronica", -1));
                            return;
                        }

                        // If the row supplies either an SMTP user or a password, its credentials
                        // replace the company's, and both must then be present. The encrypted
                        // password form is copied here; DoTestMail decrypts it.
                        if (!string.IsNullOrEmpty(currentEmail.SmtpUser) || !string.IsNullOrEmpty(currentEmail.SmtpPassword))
                        {
                            testMailEntity.MailConfig.SmtpUser = currentEmail.SmtpUser;
                            testMailEntity.MailConfig.SmtpPassword = currentEmail.SmtpPasswordCrypted;
                            if (string.IsNullOrEmpty(testMailEntity.MailConfig.SmtpUser) || string.IsNullOrEmpty(testMailEntity.MailConfig.SmtpPassword))
                            {
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione per spedire la mail impostare sia Utente che Password per la ditta {0}", -1, new string[] { testMailEntity.MailConfig.DBSource }));
                                return;
                            }

                            // The row's sender wins over the company's. A sender is required from
                            // one of the two.
                            if (!string.IsNullOrEmpty(currentEmail.SenderEmail))
                            {
                                testMailEntity.MailConfig.SenderEmail = currentEmail.SenderEmail;
                            }
                            else if (string.IsNullOrEmpty(testMailEntity.MailConfig.SenderEmail))
                            {
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione per spedire la mail impostare il mittente della mail per la ditta {0}", -1, new string[] { testMailEntity.MailConfig.DBSource }));
                                return;
                            }



                        }
                        else
                        {
                            // With no row credentials, OAuth2 configurations only need a sender.
                            // Other authentication types need both user and password in the
                            // company configuration.
                            if (testMailEntity.MailConfig.SmtpAuthenticationType == SmtpAuthenticationType.OAuth2)
                            {
                                if (!string.IsNullOrEmpty(currentEmail.SenderEmail))
                                {
                                    testMailEntity.MailConfig.SenderEmail = currentEmail.SenderEmail;
                                }
                                else if (string.IsNullOrEmpty(testMailEntity.MailConfig.SenderEmail))
                                {
                                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione per spedire la mail impostare il mittente della mail per la ditta {0}", -1, new string[] { testMailEntity.MailConfig.DBSource }));
                                    return;
                                }

                            }
                            else
                            {
                                if (string.IsNullOrEmpty(testMailEntity.MailConfig.SmtpUser) || string.IsNullOrEmpty(testMailEntity.MailConfig.SmtpPassword))
                                {
                                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione per spedire la mail impostare i parametri di posta nel menù Aziende nel pannello Posta Elettronica", -1));
                                    return;
                                }
                            } 
                        }


                        // The modal returns the receiver typed by the user. A null result or an
                        // empty receiver is reported as a cancelled operation.
                        var testEmailEntity = (TestSendMailResultEntity)this.ClientCommand.ShowModal("TestSendMailWithParam", testMailEntity);

                        if (testEmailEntity != null && !string.IsNullOrEmpty(testEmailEntity.Receiver))
                        {
                            // The row's own SMTP user and signature are passed along, even when
                            // the company credentials were used.
                            DoTestMail(testMailEntity.MailConfig, testEmailEntity.Receiver, currentEmail.DBSource, currentEmail.SmtpUser, currentEmail.Signature);
                        }
                        else
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Test invio mail", -1), new MessageList
                        {
                            new MessageItem("Operazione annullata", -1, MessageType.Info)
                        });
                        }
                    }

                    break;

                case "RemoveTFA":
                    // Reads the "Removed" entry of the modal's result data. Only a boxed true
                    // clears the flag locally; any other value leaves TFAEnabled unchanged and
                    // shows nothing.
                    var obj = ClientCommand.ShowModal<ResultEntity>("RemoveTwoFactorAuthentication", new RemoveTwoFactorAuthenticationEntity
                    {
                        UserName = Entity.UserName
                    }).Data["Removed"];


                    if (obj is bool isRemoved && isRemoved)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Autenticazione a due fattori rimossa con successo", -1));
                        Entity.TFAEnabled = false;
                    }
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Aggiungi":
                case "Rimuovi":
                    return this.Entity.EntityState == CardEntityState.None || this.Entity.EntityState == CardEntityState.None;
                case "OpenMemo":

                    return true;

                // Template actions are refused for every tenant except id 1. For tenant 1 the base
                // class decides.
                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                    {
                        if (UserContextCore.Current.IdTenant != 1)
                        {
                            return false;
                        }

                        return base.OnAllowAction(action);
                    }

                case "RemoveTFA":
                    // Offered only for an unmodified card whose user currently has two-factor
                    // authentication enabled.
                    return this.Entity.EntityState == CardEntityState.None && this.Entity.TFAEnabled == true;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // Editing the password always clears the confirmation. The confirmation field
                // becomes editable only when a password is present, so an empty password cannot be
                // confirmed.
                case "Password":
                    {
                        this.Entity.PasswordConfirm = string.Empty;

                        if (string.IsNullOrEmpty(this.Entity.Password))
                        {
                            this.PasswordConfirmDescriptor.IsReadOnly = true;
                        }
                        else
                        {
                            this.PasswordConfirmDescriptor.IsReadOnly = false;
                        }

                        this.Entity.PasswordChanged = true;
                        break;
                    }

                case "PasswordConfirm":
                    {
                        // On a mismatch the confirmation is wiped and stays editable for another
                        // try. On a match it is locked until the password changes again. Both
                        // branches mark the password as changed for OnAfterAction.
                        if (!this.Entity.PasswordConfirm.Equals(this.Entity.Password))
                        {
                            this.Entity.PasswordConfirm = string.Empty;
                            this.PasswordConfirmDescriptor.IsReadOnly = false;
                        }
                        else
                        {
                            this.PasswordConfirmDescriptor.IsReadOnly = true;
                        }

                        this.Entity.PasswordChanged = true;
                        break;
                    }
            }
        }


        /// <summary>
        /// The UserSecurity and UserEmails cases handle their events fully and do not call the base
        /// method; only other slaves reach it.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                case "UserSecurity":
                    if (e.Property == "TemplateDeny")
                    {
                        // Any change to TemplateDeny, in either direction, resets
                        // CompanyTemplateAllow to false before the read-only state is recomputed.
                        Entity.UserSecurity.CompanyTemplateAllow = false;
                        EnsureUserRights();
                    }
                    break;

                case "UserEmails":
                    var currentUserEmail = e.CurrentItem as UserEmail;

                    switch (e.Property)
                    {
                        case "DBSource":
                            {
                                // Groups the email rows by DBSource and looks for a group that
                                // matches the current row's DBSource and contains more than one
                                // row. On a match only an information message is shown; the
                                // duplicate row is kept.
                                if ((from a in this.Entity.UserEmails
                                     group a by a.DBSource into b
                                     select new g<string, int>(b.Key, b.Count())
                                     into c
                                     where c.Value == currentUserEmail.DBSource && c.Cnt > 1
                                     select c).Any())
                                {
                                    var msgs = new MessageList();
                                    msgs.Add(new MessageItem("Attenzione azienda già inserita", -1, MessageType.Info));

                                    this.ClientCommand.ShowUserMessage(new TextItem("Email", -1), msgs);
                                }
                                else if (currentUserEmail.State == EntityState.Added)
                                {
                                    currentUserEmail.IDTenant = UserContextCore.Current.IdTenant;
                                }

                                break;
                            }

                        case "SmtpUser":
                            {
                                if (string.IsNullOrEmpty(currentUserEmail.SenderEmail) && !string.IsNullOrEmpty(currentUserEmail.SmtpUser))
                                {
                                    currentUserEmail.SenderEmail = currentUserEmail.SmtpUser;
                                }
                                break;
                            }

                        case "SignatureOnDisplay":
                            {
                                // The placeholder paragraph, an empty non-breaking paragraph or
                                // blank text all count as no signature, and both fields are
                                // cleared.
                                if (String.Equals(currentUserEmail.SignatureOnDisplay, "<p>Inserire la firma</p>", StringComparison.OrdinalIgnoreCase) ||
                                    String.Equals(currentUserEmail.SignatureOnDisplay, "<p>&nbsp;</p>", StringComparison.OrdinalIgnoreCase) ||
                                    String.IsNullOrWhiteSpace(currentUserEmail.SignatureOnDisplay))
                                {
                                    currentUserEmail.Signature = string.Empty;
                                    currentUserEmail.SignatureOnDisplay = string.Empty;
                                }
                                else
                                {
                                    // The visible field holds the marker "Firma presente" once a
                                    // signature exists. Without this check, re-committing the
                                    // marker would overwrite the real signature with the marker
                                    // text. Example: editing the display to "<p>Ciao</p>" stores
                                    // that in Signature and shows the marker.
                                    if (currentUserEmail.SignatureOnDisplay != "Firma presente")
                                        currentUserEmail.Signature = currentUserEmail.SignatureOnDisplay;
                                    currentUserEmail.SignatureOnDisplay = "Firma presente";
                                }
                                break;
                            }
                    }
                    break;

                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Sends the test mail using the validated configuration and shows the messages in the
        /// returned result. If the result is null, nothing is shown.
        /// </summary>
        private void DoTestMail(DBSourceMailConfig mailConfig, string receiverMail, string dbSource, string username, string signature)
        {
            EmailTest eTest = null;

            var param = new TestMailParamEntity()
            {
                Receiver = receiverMail,
                MailSettings = null,
                EmailLayout = string.Empty
            };

            // Stored secrets are encrypted. The password and the OAuth2 client secret are replaced
            // on the configuration object with their decrypted values before it becomes the mail
            // settings. Empty values are left untouched.
            if (!string.IsNullOrEmpty(mailConfig.SmtpPassword))
            {
                mailConfig.SmtpPassword = Base64Helper.Decrypt(mailConfig.SmtpPassword);
            }

            if (!string.IsNullOrEmpty(mailConfig.OAuth2ClientSecret))
            {
                mailConfig.OAuth2ClientSecret = Base64Helper.Decrypt(mailConfig.OAuth2ClientSecret);
            }


            param.MailSettings = mailConfig;
            param.DBSource = dbSource;
            param.UserName = username;
            param.Signature = signature;

            eTest = AlbeTorConfigurator.GetTestEmailResult(mServerCommand.AlbeTor, param);

            if (eTest != null)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Invio mail di prova", -1), eTest.Messages);
            }
        }
    }
}
