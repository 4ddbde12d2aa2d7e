/*
 * Runs a multi-phase wizard that sends e-mails for documents or counterparties. OnInit creates the
 * WizardCommand and wires the lookups, lists and the time mask. The phase actions prepare or reset
 * state: leaving ListaControllo turns the four file attachment paths into binary results, and
 * going back to the first phase drops the selection and simulation. In the simulation list,
 * selecting a row deserializes its stored mail. The first time, it also adds the document's DMS
 * attachments, the file attachments and the DMS files picked by the user. It then opens a compose
 * window and, on OK, stores the edited mail back and marks it modified. Template defaults fall
 * back to the "Root" entry when no template is registered for the report item name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.IO;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;


namespace Pellarex.Common
{
    public class InvioMailManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; its AlbeTor is used to fetch a document's DMS attachments.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Hard cast: an entity of another type throws InvalidCastException on access.
        /// </summary>
        public new InvioMailEntity Entity { get { return (InvioMailEntity)mEntity; } }

        public InvioMailManager()
            : base()
        {
        }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor IdTemplate { get; protected set; }
        public CodeControlDescriptor TipoDocumento { get; protected set; }
        public CodeControlDescriptor CategoriaControparte { get; protected set; }
        public ListViewControlDescriptor Simulazione { get; protected set; }
        public ControlDescriptor ReadOnly { get; protected set; }
        public ControlDescriptor InvioRitardato { get; protected set; }
        public ListViewControlDescriptor Anagrafiche { get; protected set; }
        public ListViewControlDescriptor Documenti { get; protected set; }
        public TextControlDescriptor OraInvio { get; protected set; }
        public ListBoxControlDescriptor AllegatiDMS { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<WizardCommand>();
            // Time entry as two digits, a colon, and two digits.
            OraInvio.Mask = "00:00";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            TipoDocumento.ViewName = "TipologieDocumento";
            IdTemplate.ViewName = "ModelliInvioMail";
            IdTemplate.BrowserFilter = IdTemplate_BrowserFilter;
            Simulazione.CurrentPositionChanged = Simulazione_CurrentPositionChanged;
            Simulazione.UserSelect = Simulazione_UserSelect;
            Anagrafiche.UserSelect = Anagrafiche_UserSelect;
            Documenti.CurrentPositionChanged = Documenti_CurrentPositionChanged;
            InvioRitardato.IsReadOnly = false;
            // The DMS attachment list is editable only when the document management module is
            // licensed.
            AllegatiDMS.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale);
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Messages gathered while loading are shown together in one dialog before the fields
            // are enabled.
            if (Entity.MessageList.Count > 0)
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), Entity.MessageList);
            }
            AbilitaCampi();
        }
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Once NextPhase lands the wizard in Simulazione, the list of edited mails is emptied.
            if (action == "NextPhase" && Entity.CurrentState == "Simulazione")
            {
                Entity.MailModificate.Clear();
            }
            // Going back to the first phase discards selection and simulation so they are rebuilt
            // on the next pass.
            if (action == "FirstPhase")
            {
                Entity.Selezione = null;
                Entity.Simulazione = null;
            }
        }
        protected override MessageList OnBeforeAction(string action)
        {
            // The returned list carries the file access errors collected by CreaBinaryResult
            // below.
            MessageList messagelist = new MessageList();
            base.OnBeforeAction(action);
            // Leaving ListaControllo reads each non-blank attachment path into memory; a file that
            // cannot be read has its path emptied, so it is dropped and only an error message is
            // left.
            if (action == "NextPhase" && Entity.CurrentState == "ListaControllo")
            {
                if (!string.IsNullOrWhiteSpace(Entity.Allegato1))
                {
                    Entity.BinaryResultAllegato1 = CreaBinaryResult(Entity.Allegato1, ref messagelist, true);
                    if (Entity.BinaryResultAllegato1 == null) Entity.Allegato1 = string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(Entity.Allegato2))
                {
                    Entity.BinaryResultAllegato2 = CreaBinaryResult(Entity.Allegato2, ref messagelist, true);
                    if (Entity.BinaryResultAllegato2 == null) Entity.Allegato2 = string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(Entity.Allegato3))
                {
                    Entity.BinaryResultAllegato3 = CreaBinaryResult(Entity.Allegato3, ref messagelist, true);
                    if (Entity.BinaryResultAllegato3 == null) Entity.Allegato3 = string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(Entity.Allegato4))
                {
                    Entity.BinaryResultAllegato4 = CreaBinaryResult(Entity.Allegato4, ref messagelist, true);
                    if (Entity.BinaryResultAllegato4 == null) Entity.Allegato4 = string.Empty;
                }
            }

            return messagelist;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "SelezionaAllegatiDMS":
                    {
                        // Picked documents are merged by IDDoc, so repeats are skipped; the name
                        // adds the lowercased extension, e.g. "Offerta" and "PDF" give
                        // "Offerta.pdf".
                        var test = ClientCommand.ShowDMSDocumentPicker();
                        foreach (var dmsDocInfo in test)
                        {
                            if (!Entity.RigheAllegatiDMS.Any(a => a.IDDoc == dmsDocInfo.IDDoc))
                            {
                                Entity.RigheAllegatiDMS.Add(new InvioAllegatoDMS()
                                {
                                    IDDoc = dmsDocInfo.IDDoc,
                                    Name = dmsDocInfo.Name + "." + dmsDocInfo.FileExtension.ToLower(),
                                    Size = dmsDocInfo.Size,
                                });
                            }
                        }
                    }
                    break;
                case "DeselezionaAllegatiDMS":
                    {
                        // Removes the row currently selected in the DMS list box.
                        Entity.RigheAllegatiDMS.Remove((InvioAllegatoDMS)AllegatiDMS.CurrentItem);
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // A new document type changes which fields are editable and resets the template to
            // that type's default.
            if (e.Property == "TipoDocumento")
            {
                AbilitaCampi();
                LeggiModelloDefault();
            }
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Going back is blocked once the wizard shows the outcome, and jumping to the last
                // phase is never allowed.
                case "PreviousPhase": return Entity.CurrentState != "Esito";
                case "LastPhase": return false;
                default: return true;
            }
        }
        private void VisualizzaAnagrafica(int idAnagrafica)
        {
            // Cliente opens the customer card; any other type opens the supplier card.
            ClientCommand.ShowCard((Entity.TipoAnagrafica == Enum.TipoAnagrafica.Cliente) ? "AnagraficaClienti" : "AnagraficaFornitori", idAnagrafica);
        }
        private void Simulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Moving through the simulation list previews that row's stored mail; a null item
            // leaves the previous preview in place.
            if (arg.CurrentItem != null)
            {
                InvioMailSimulazione simulazione = arg.CurrentItem as InvioMailSimulazione;
                Entity.MailEntitySimulazione = (EMailEntity)SerializeHelper.DataContractDeserialize(simulazione.Entita);
            }
        }

        protected virtual void Documenti_CurrentPositionChanged(CurrentPositionArg arg)
        { 

        }

        private void Simulazione_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // Keeps the list window open while the mail is composed.
                arg.CloseWindow = false;
                
                InvioMailSimulazione simulazione = arg.CurrentItem as InvioMailSimulazione;
                List<AllegatiDocumento> Allegati = new List<AllegatiDocumento>();

                EMailEntity MailEntity = (EMailEntity)SerializeHelper.DataContractDeserialize(simulazione.Entita);

                string descrDataSet = ItemName.GetItemName(Entity.TipoDocumento);

                // Attachments are added only while the row is unmodified; after an OK the stored
                // mail already holds them, so selecting the row again does not add them twice.
                if (!simulazione.Modificato)
                {
                    // Document attachments are fetched only with the module licensed and an item
                    // name known; otherwise an empty list is still handed to
                    // SetAllegatiDocumentoEDI.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale) && !string.IsNullOrWhiteSpace(descrDataSet))
                    {
                        Allegati = AlbeTorCommon.GetAllegatiDocumento(mServerCommand.AlbeTor, simulazione.IdDocumento.ToString(), descrDataSet);
                    }
                    
                    simulazione.SetAllegatiDocumentoEDI(Allegati);

                    foreach (AllegatiDocumento allegato in Allegati)
                    {
                        MailEntity.AddAttachment(new DMSEMailFile(allegato.Attachment));
                    }

                    // File attachments are added by path, shown under their file name only.
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato1))
                    {
                        MailEntity.AddAttachment(Path.GetFileName(Entity.Allegato1), Entity.Allegato1);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato2))
                    {
                        MailEntity.AddAttachment(Path.GetFileName(Entity.Allegato2), Entity.Allegato2);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato3))
                    {
                        MailEntity.AddAttachment(Path.GetFileName(Entity.Allegato3), Entity.Allegato3);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.Allegato4))
                    {
                        MailEntity.AddAttachment(Path.GetFileName(Entity.Allegato4), Entity.Allegato4);
                    }

                    foreach (var allegatoDMS in Entity.RigheAllegatiDMS)
                    {
                        MailEntity.AddAttachment(new DMSEMailFile()
                        {
                            IDDoc = allegatoDMS.IDDoc,
                            Name = allegatoDMS.Name,
                            Size = allegatoDMS.Size,
                        });
                    }
                }
                
                // The DmsReportAttachment ties the composed mail to the document id and item name.
                UserMessageResult response = ClientCommand.ShowComposeMail(MailEntity, false, new DmsReportAttachment() { PkLink = simulazione.IdDocumento.ToString(), ItemName = descrDataSet });
                // Only OK saves; any other answer leaves the stored mail and the Modificato flag
                // unchanged.
                if (response == UserMessageResult.OK)
                {
                    simulazione.Entita = SerializeHelper.DataContractSerialize(MailEntity, false);
                    simulazione.Modificato = true;
                }
            }
        }
        protected virtual void IdTemplate_BrowserFilter(BrowserFilterArg arg)
        {
            // TryGetValue sets 0 on a miss, so 0 means not found: predefined templates are tried,
            // then Modelli, and if both miss the filter uses the "Root" item name.
            string sNomeModello = Entity.ItemNameReport();
            int idmodello = 0;
            Entity.ModelliPredefiniti.TryGetValue(sNomeModello, out idmodello);
            if (idmodello == 0)
            {
                Entity.Modelli.TryGetValue(sNomeModello, out idmodello);
                if (idmodello == 0)
                {
                    sNomeModello = "Root";
                }
            }
            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, sNomeModello));
        }

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // Only counterparties not flagged to be excluded from mailing are listed; any other
            // TipoAnagrafica adds no filter.
            switch (Entity.TipoAnagrafica)
            {
                case Enum.TipoAnagrafica.Cliente:
                    arg.Filters.Add(new DataParameter("EscludiDaInvioMail", "EscludiDaInvioMail", "STDAnagraficaClienti", DataType.Boolean, Operator.Equal, false));
                    break;
                case Enum.TipoAnagrafica.Fornitore:
                    arg.Filters.Add(new DataParameter("EscludiDaInvioMail", "EscludiDaInvioMail", "STDAnagraficaFornitori", DataType.Boolean, Operator.Equal, false));
                    break;
            }
        }

        private void Anagrafiche_UserSelect(UserSelectArg arg)
        {
            if (arg != null)
            {
                arg.CloseWindow = false;

                // The clicked row opens its counterparty card, and the list window stays open.
                InvioMailTestaControparte testaControparte = arg.CurrentItem as InvioMailTestaControparte;
                VisualizzaAnagrafica(testaControparte.IdAnagrafica);
            }
        }
        protected void LeggiModelloDefault()
        {
            // Default template: the entry for the report item name, else "Root", else 0 when
            // neither is registered.
            int defaultTemplateId = 0;
            Entity.Modelli.TryGetValue(Entity.ItemNameReport(), out defaultTemplateId);
            if (defaultTemplateId == 0) Entity.Modelli.TryGetValue("Root", out defaultTemplateId);

            Entity.IdTemplate = defaultTemplateId;
        }

        protected virtual void AbilitaCampi()
        {
            // With no document type chosen, counterparty and category cannot be edited.
            IdAnagrafica.IsReadOnly = (Entity.TipoDocumento == TipologiaDocumento.Nessuno);
            CategoriaControparte.IsReadOnly = (Entity.TipoDocumento == TipologiaDocumento.Nessuno);
        }

        /// <summary>
        /// Returns null when the file is in use, after adding an error; with esito false that
        /// message is shown at once, but both callers here pass true and return the list instead.
        /// The check matches IOException exactly, so derived exception types and any other error
        /// are rethrown.
        /// </summary>
        private BinaryResultEntity CreaBinaryResult(string nomeFile, ref MessageList messageList, bool esito)
        {
            BinaryResultEntity binRes = null;

            try
            {
                binRes = new BinaryResultEntity(nomeFile);
            }
            catch (Exception ex)
            {
                if (ex.GetType() == typeof(IOException))
                {
                    messageList.Add(new MessageItem("Impossibile accedere al file {0} perché è in uso da un altro processo", -1, MessageType.Error, nomeFile));
                    if (!esito) ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                }
                else throw ex;
            }

            return binRes;
        }
    }
}
