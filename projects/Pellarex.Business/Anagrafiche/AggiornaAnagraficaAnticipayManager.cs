/*
 * Drives a modal dialog that runs one of three Anticipay operations for a registry record: credit
 * score, credit check or credit report. After the data loads, ImpostaVisibilitaCampi locks or
 * unlocks the save-path and email fields based on TipoOperazione and on whether a DMS is active.
 * On Ok, OnBeforeAction validates those same fields, and OnAction then dispatches to the matching
 * handler. Each handler sends the entity to mServerCommand under an action name and casts the
 * reply. Server messages are shown to the user; otherwise the reply is kept in Entity.Result, and
 * for a credit check the returned PDF is written to disk and opened.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Diagnostics;
using System.IO;

namespace Pellarex.Anagrafiche
{
    public class AggiornaAnagraficaAnticipayManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; every server request made from OnAction goes through this command.
        /// </summary>
        protected ModalCommand mServerCommand;

        public AggiornaAnagraficaAnticipayEntity Entity => (AggiornaAnagraficaAnticipayEntity)mEntity;

        public AggiornaAnagraficaAnticipayManager()
        {
        }

        /// <summary>
        /// Save-path picker, set up in ImpostaVisibilitaCampi as a save-file dialog that shows the
        /// full path; it is editable only for a credit check with no DMS active.
        /// </summary>
        public SelectFileControlDescriptor CartellaSalvataggio
        {
            get;
            protected set;
        }

        /// <summary>
        /// Recipient address, editable only for a credit report; CheckCampiObbligatori requires it
        /// in that case.
        /// </summary>
        public TextControlDescriptor EmailInvioCreditReport
        {
            get;
            protected set;
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaVisibilitaCampi();
        }

        /// <summary>
        /// With a DMS active the save path is read-only whatever the operation; otherwise only
        /// CreditCheck unlocks it, and a TipoOperazione outside the three listed cases leaves its
        /// IsReadOnly unchanged.
        /// </summary>
        private void ImpostaVisibilitaCampi()
        {
            if (UtilityGestionale.DMSIsActive())
                CartellaSalvataggio.IsReadOnly = true;
            else
            {
                switch (Entity.TipoOperazione)
                {
                    case TipoOperazioneAnticipay.CreditScore:
                    case TipoOperazioneAnticipay.CreditReport:
                        CartellaSalvataggio.IsReadOnly = true;
                        break;
                    case TipoOperazioneAnticipay.CreditCheck:
                        CartellaSalvataggio.IsReadOnly = false;
                        break;
                }
            }

            CartellaSalvataggio.ShowFullPath = true;
            CartellaSalvataggio.DialogType = DialogType.SaveFile;

            if (Entity.TipoOperazione == TipoOperazioneAnticipay.CreditReport)
                EmailInvioCreditReport.IsReadOnly = false;
            else
                EmailInvioCreditReport.IsReadOnly = true;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The base may return null, so an empty list is used and the checks below can append
            // to it.
            var messageList = base.OnBeforeAction(action) ?? new MessageList();

            if (action == UIActions.Command.Ok)
                messageList = CheckCampiObbligatori(messageList);

            return messageList;
        }

        /// <summary>
        /// Appends one error per missing required field and returns the same list. The credit check
        /// path is required only when no DMS is active, which matches the field being editable only
        /// then; credit score has no required fields.
        /// </summary>
        private MessageList CheckCampiObbligatori(MessageList messageList)
        {
            switch (Entity.TipoOperazione)
            {
                case TipoOperazioneAnticipay.CreditCheck:
                    if (!UtilityGestionale.DMSIsActive())
                    {
                        if (string.IsNullOrEmpty(Entity.PathCreditCheck))
                        {
                            messageList.Add(new MessageItem("E' obbligatorio selezionare il percorso di salvataggio del Credit Check", -1, MessageType.Error));
                        }
                    }
                    break;
                case TipoOperazioneAnticipay.CreditReport:
                    if (string.IsNullOrEmpty(Entity.EmailInvioCreditReport))
                    {
                        messageList.Add(new MessageItem("Indicare la mail a cui verrà inviato il Credit Report", -1, MessageType.Error));
                    }
                    break;
            }
            return messageList;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case UIActions.Command.Ok:
                    // Any type other than CreditScore or CreditCheck falls through to the credit
                    // report request.
                    if (Entity.TipoOperazione == TipoOperazioneAnticipay.CreditScore)
                        OnAction_CrediScore();
                    else if (Entity.TipoOperazione == TipoOperazioneAnticipay.CreditCheck)
                        OnAction_CreditCheck();
                    else
                        OnAction_CreditReport();
                    break;
                case UIActions.Command.Cancel:
                    Entity.Result = null;
                    break;
            }
        }

        private void OnAction_CreditReport()
        {
            CreditCheckReportAnticipayResult result = new CreditCheckReportAnticipayResult();
            result = (CreditCheckReportAnticipayResult)mServerCommand.ExecuteAction("RichiediCreditReport", Entity);

            // A null reply leaves Entity.Result untouched; a reply with messages is shown and is
            // not stored as the result.
            if (result != null)
            {
                if (result.MessageList.Count > 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), result.MessageList);
                }
                else
                    Entity.Result = result;
            }
        }

        /// <summary>
        /// Unlike the other two handlers, this one assigns the reply to Entity.Result in every
        /// case, including null or a reply carrying a message.
        /// </summary>
        private void OnAction_CreditCheck()
        {
            CreditCheckReportAnticipayResult result = (CreditCheckReportAnticipayResult)mServerCommand.ExecuteAction("RichiediCreditCheckPDF", Entity);

            if (result != null)
            {
                // A non-empty Messaggio skips saving and shows the reply's message list instead.
                if (!string.IsNullOrEmpty(result.Messaggio))
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), result.MessageList);
                else
                {
                    SaveCreditCheckNoDMS(result);
                }
            }

            Entity.Result = result;
        }

        private void OnAction_CrediScore()
        {
            CreditScoreAnticipayResult result = (CreditScoreAnticipayResult)mServerCommand.ExecuteAction("AggiornaCreditScore", Entity);

            if (result != null)
            {
                if (result.MessageList.Count > 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), result.MessageList);
                }
                else
                    Entity.Result = result;
            }
        }

        /// <summary>
        /// Acts only when no DMS is active. It decodes the Base64 FileCreditCheck, replaces any
        /// file at result.NomeFile with those bytes and opens it with the default handler. Success
        /// is set to false when NomeFile is blank, and with a DMS active Success is left as the
        /// server sent it.
        /// </summary>
        private void SaveCreditCheckNoDMS(CreditCheckReportAnticipayResult result)
        {
            if (Entity.TipoOperazione == TipoOperazioneAnticipay.CreditCheck || Entity.TipoOperazione == TipoOperazioneAnticipay.CreditReport)
            {
                if (UtilityGestionale.DMSIsActive() == false)
                {
                    var pathFile = result.NomeFile;
                    // Decoding runs before the path check, so malformed Base64 throws a
                    // FormatException even when NomeFile is blank.
                    byte[] pdfByteArray = Convert.FromBase64String(result.FileCreditCheck);
                    if (!string.IsNullOrWhiteSpace(pathFile))
                    {
                        // File.Delete does not throw when the file is absent, so a new path works
                        // as well as an existing one.
                        File.Delete(pathFile);

                        File.WriteAllBytes(pathFile, pdfByteArray);  // salva i byte come pdf
                        Process.Start(pathFile); //apre file pdf

                        result.Success = true;
                    }
                    else
                        result.Success = false;
                }
            }
        }
    }
}
