/*
 * Drives a multi-phase wizard that previews and sends template-based emails to customers or
 * suppliers, with file and DMS attachments. OnInit sets up the bound controls and browsers. The
 * Before and After action hooks react to phase changes. Leaving "Selezione" loads up to four
 * attachment files. Reaching "Simulazione", "ListaControllo" or "Esito" resets edits or adjusts
 * how results are shown. Mails the user edits during simulation are stored serialized in
 * Entity.MailModificate, keyed by anagrafica id, and LeggiMailEntity prefers that edited copy over
 * the row's own serialized mail. Changing TipoAnagrafica resets the chosen anagrafica and switches
 * the browser view between customers and suppliers.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Listini
{
    /// <summary>
    /// UI manager for the mail wizard; it reads and writes all state through the
    /// InvioMailListiniEntity exposed by Entity.
    /// </summary>
    public class InvioMailListiniManager : UIManagerBase
    {
        /// <summary>
        /// Typed view of the base mEntity; the cast fails if the base holds an entity of another
        /// type.
        /// </summary>
        public InvioMailListiniEntity Entity
        {
            get { return (InvioMailListiniEntity)mEntity; }
        }

        public InvioMailListiniManager() { }

        // Wizard Commands
        protected WizardCommand mServerCommand;

        // Dichiarazione dei Controls
        [BindCode("IdMail")]
        public CodeControlDescriptor IdMail { get; protected set; }
        [BindControl("Allegati")]
        public ControlDescriptor Allegati { get; protected set; }

        [BindControl("ReadOnly")]
        public ControlDescriptor ReadOnly { get; protected set; }

        [BindControl("InvioRitardato")]
        public ControlDescriptor InvioRitardato { get; protected set; }

        [BindList("Simulazione")]
        public ListViewControlDescriptor Simulazione { get; protected set; }

        [BindControl("OraInvio")]
        public TextControlDescriptor OraInvio { get; protected set; }

        [BindCode("IdAnagrafica")]
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        [BindControl("TipoAnagrafica")]
        public ComboControlDescriptor TipoAnagrafica { get; protected set; }

        [BindControl("Esito")]
        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        [BindControl("ListaControllo")]
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }

        [BindList("AllegatiDMS")]
        public ListBoxControlDescriptor AllegatiDMS { get; protected set; }

        // Overriden methods
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<WizardCommand>();

            // Input mask for an hours:minutes time, used for the delayed send time.
            OraInvio.Mask = "00:00";

            IdMail.ViewName = "ModelliInvioMail";
            // The template browser filter depends on Entity.TemplateFound, so it is evaluated each
            // time the browser opens.
            IdMail.BrowserFilter = IdMail_BrowserFilter;

            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

            // These three types are removed from the combo; ImpostaClientiFornitori and
            // IdAnagrafica_BrowserFilter react only to Cliente and Fornitore.
            TipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Tutti);
            TipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Generica);
            TipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Lead);

            Simulazione.CurrentPositionChanged = Simulazione_CurrentPositionChanged;
            Simulazione.UserSelect = Simulazione_UserSelect;
            // Controlnodi IsReadOnly:
            Allegati.IsReadOnly = true;
            ReadOnly.IsReadOnly = true;
            InvioRitardato.IsReadOnly = false;
            // DMS attachments can be edited only when the CRM module is licensed.
            AllegatiDMS.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.CRM);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs on every load, so IdAnagrafica is reset to 0 and the browser view matches the
            // loaded TipoAnagrafica.
            ImpostaClientiFornitori();

            // Shows any messages the entity collected while loading, under an "Attenzione"
            // caption.
            if (Entity.MessageList.Count > 0)
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), this.Entity.MessageList);
            }
        }

        protected override bool OnAllowAction(String action)
        {
            switch (action)
            {
                // Going back is blocked once the wizard is on the result page, and jumping to the
                // last phase is never allowed.
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    return false;
                default:
                    return true;
            }
        }

        protected override MessageList OnBeforeAction(String action)
        {
            // Only the attachment warnings gathered below are returned, and a non-empty list is
            // what reaches the caller.
            MessageList messageList = new MessageList();
            base.OnBeforeAction(action);
            if (action == "NextPhase")
            {
                // Attachments are loaded only when advancing from the selection phase.
                if (Entity.CurrentState == "Selezione")
                {
                    // Each filled path is loaded into a BinaryResultEntity. If CreaBinaryResult
                    // returns null because the file is locked, the path is cleared so later phases
                    // see no attachment, and a warning is added to messageList. For example, a
                    // locked Allegato2 ends up as an empty string with one warning.
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato1))
                    {
                        Entity.BinaryResultAllegato1 = CreaBinaryResult(Entity.Allegato1, ref messageList, true);
                        if (Entity.BinaryResultAllegato1 == null)
                        {
                            Entity.Allegato1 = string.Empty;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato2))
                    {
                        Entity.BinaryResultAllegato2 = CreaBinaryResult(Entity.Allegato2, ref messageList, true);
                        if (Entity.BinaryResultAllegato2 == null)
                        {
                            Entity.Allegato2 = string.Empty;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato3))
                    {
                        Entity.BinaryResultAllegato3 = CreaBinaryResult(Entity.Allegato3, ref messageList, true);
                        if (Entity.BinaryResultAllegato3 == null)
                        {
                            Entity.Allegato3 = string.Empty;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato4))
                    {
                        Entity.BinaryResultAllegato4 = CreaBinaryResult(Entity.Allegato4, ref messageList, true);
                        if (Entity.BinaryResultAllegato4 == null)
                        {
                            Entity.Allegato4 = string.Empty;
                        }
                    }
                }
            }

            return messageList;
        }

        protected override void OnAfterAction(String action)
        {
            base.OnAfterAction(action);
            if (action == "NextPhase")
            {
                // CurrentState here is the phase just entered after NextPhase.
                switch (Entity.CurrentState)
                {
                    case "Simulazione":
                        // Entering simulation discards earlier edits, so previews come from the
                        // freshly built simulation rows.
                        Entity.MailModificate.Clear();
                        return;
                    case "ListaControllo":
                        {
                            // Only the negative list matters at this step. If it is null or empty,
                            // an info message confirms the check found no errors.
                            this.ListaControlloResult.ShowPositiveResult = false;

                            if (this.Entity.EsitoNegativo == null || this.Entity.EsitoNegativo.Master.IsEmpty == true)
                            {
                                var messageList = new MessageList();

                                messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));

                                this.ClientCommand.ShowUserMessage(new TextItem("Pianificazione Attività", -1), messageList);
                            }
                        }
                        return;
                    case "Esito":
                        {
                            // The filter bar is enabled on the positive result only when there is
                            // one.
                            if (this.Entity.EsitoPositivo != null)
                            {
                                this.EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                            }

                            // The negative result panel is shown only when the negative master has
                            // data.
                            if (this.Entity.EsitoNegativo == null || this.Entity.EsitoNegativo.Master.IsEmpty == true)
                            {
                                this.EsitoResult.ShowNegativeResult = false;
                            }
                            else
                            {
                                this.EsitoResult.ShowNegativeResult = true;
                            }
                        }
                        return;
                }
            }
            if (action == "FirstPhase")
            {
                // Going back to the first phase drops the selection and the simulation so they are
                // rebuilt on the next run.
                Entity.Selezione = null;

                Entity.Simulazione = null;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // A change of type resets the selected anagrafica and switches the browser view.
            if (e.Property == "TipoAnagrafica")
            {
                ImpostaClientiFornitori();
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "SelezionaAllegatiDMS":
                    // Documents already in the list, matched by IDDoc, are skipped. The name gets
                    // the lowercased extension, e.g. Name "Offerta" with extension "PDF" becomes
                    // "Offerta.pdf".
                    foreach (DMSDocInfo dmsDocInfo in ClientCommand.ShowDMSDocumentPicker())
                    {
                        if (!Entity.RigheAllegatiDMS.Any(a => a.IDDoc == dmsDocInfo.IDDoc))
                        {
                            Entity.RigheAllegatiDMS.Add(new InvioAllegatoDMS { IDDoc = dmsDocInfo.IDDoc, Name = dmsDocInfo.Name + "." + dmsDocInfo.FileExtension.ToLower(), Size = dmsDocInfo.Size });
                        }
                    }
                    break;
                case "DeselezionaAllegatiDMS":
                    // Removes the row currently selected in the DMS list box.
                    Entity.RigheAllegatiDMS.Remove((InvioAllegatoDMS)AllegatiDMS.CurrentItem);
                    break;
            }
        }

        private void Simulazione_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // Keeps the list window open so several rows can be edited in turn. Only an OK
                // from the compose dialog stores the edited mail.
                arg.CloseWindow = false;
                InvioMailListiniSimulazione invioMailListiniSimulazione = arg.CurrentItem as InvioMailListiniSimulazione;
                EMailEntity mailEntity = LeggiMailEntity(invioMailListiniSimulazione);
                if (ClientCommand.ShowComposeMail(mailEntity, false, null) == UserMessageResult.OK)
                {
                    AggiungiMailModificata(mailEntity, invioMailListiniSimulazione.IdAnagrafica);
                }
            }
        }

        private void Simulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            if (arg.CurrentItem != null)
            {
                InvioMailListiniSimulazione invioMailListiniSimulazione = arg.CurrentItem as InvioMailListiniSimulazione;
                // The preview follows the current row and shows the edited version when one
                // exists.
                Entity.MailEntitySimulazione = LeggiMailEntity(invioMailListiniSimulazione);
            }
        }

        // Filter methods sui browser
        protected virtual void IdMail_BrowserFilter(BrowserFilterArg arg)
        {
            // Browses templates named "RptListinoXArticolo", or "Root" when the entity reports no
            // template was found.
            string name = "RptListinoXArticolo";
            if (!Entity.TemplateFound)
            {
                name = "Root";
            }
            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, name));
        }

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // For customers or suppliers, records flagged EscludiDaInvioMail are hidden. Other
            // types add no filter.
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    arg.Filters.Add(new DataParameter("EscludiDaInvioMail", "EscludiDaInvioMail", "STDAnagraficaClienti", DataType.Boolean, Operator.Equal, false));
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    arg.Filters.Add(new DataParameter("EscludiDaInvioMail", "EscludiDaInvioMail", "STDAnagraficaFornitori", DataType.Boolean, Operator.Equal, false));
                    break;
            }
        }

        private EMailEntity LeggiMailEntity(InvioMailListiniSimulazione invioMailListiniSimulazione)
        {
            // Keys are matched by IdAnagrafica rather than by dictionary lookup with the new key
            // instance. An edited mail wins over the row's own serialized Entita.
            KeyMailListinoModificate keymail = new KeyMailListinoModificate(invioMailListiniSimulazione.IdAnagrafica);
            var retKey = Entity.MailModificate.Keys.FirstOrDefault(a => a.IdAnagrafica == keymail.IdAnagrafica);
            EMailEntity retVal = null;
            if (retKey != null)
                retVal = (EMailEntity)SerializeHelper.DataContractDeserialize(Entity.MailModificate[retKey]);
            else
                retVal = (EMailEntity)SerializeHelper.DataContractDeserialize(invioMailListiniSimulazione.Entita);
            return retVal;
        }

        protected void ImpostaClientiFornitori()
        {
            // Clears the previous selection first. For types other than Cliente and Fornitore, the
            // view and read-only state stay as they were.
            Entity.IdAnagrafica = 0;
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    IdAnagrafica.IsReadOnly = false;
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    IdAnagrafica.IsReadOnly = false;
                    break;
            }
        }

        private void AggiungiMailModificata(EMailEntity mailEntity, int idAnagrafica)
        {
            // Any entry with the same IdAnagrafica is removed before adding, so each anagrafica
            // keeps a single edited mail and Add does not meet a duplicate key.
            KeyMailListinoModificate keymail = new KeyMailListinoModificate(idAnagrafica);
            var retKey = Entity.MailModificate.Keys.FirstOrDefault(a => a.IdAnagrafica == keymail.IdAnagrafica);
            if (retKey != null)
                if (Entity.MailModificate.ContainsKey(retKey))
                    Entity.MailModificate.Remove(retKey);

            Entity.MailModificate.Add(keymail, SerializeHelper.DataContractSerialize(mailEntity, false));
        }

        /// <summary>
        /// With esito true, a lock warning is only appended to messageList for the caller. With
        /// false, it is also shown at once. The type comparison is exact, so only a plain
        /// IOException is handled, while subclasses and other exceptions are rethrown.
        /// </summary>
        private BinaryResultEntity CreaBinaryResult(string nomeFile, ref MessageList messageList, bool esito)
        {
            BinaryResultEntity retVal = null;

            try
            {
                retVal = new BinaryResultEntity(nomeFile);
            }
            catch (Exception e)
            {
                if (e.GetType() == typeof(System.IO.IOException))
                {
                    messageList.Add(new MessageItem("Impossibile accedere al file {0} perché è in uso da un altro processo", -1, MessageType.Warning, nomeFile));
                    if (!esito)
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                }

                else
                    throw e;
            }
            return retVal;
        }
    }
}
