using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Factories;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Base di tutti i comandi del client.
    /// </summary>
    public class ClientCommand : IDisposable
    {

        /// <summary>
        /// Dispose sets this field to null. Any command sent after that throws
        /// NullReferenceException.
        /// </summary>
        protected UICommandInvoker mCommandInvoker;

        internal ClientCommand(UICommandInvoker invoker)
        {
            this.mCommandInvoker = invoker;
            this.AlbeTor = new ObreRaFactory(invoker);
        }

        /// <summary>
        /// Factory delle EntityDataInfo, costruita sullo stesso invoker.
        /// </summary>
        public ObreRaFactory AlbeTor { get; set; }

        /// <summary>
        /// Comando di risultato: non ha invoker e descrive solo un esito (Key, Priority, Aspect,
        /// Params), consegnato al ricevente con Process del comando che lo ha richiesto.
        /// </summary>
        public ClientCommand()
        {
        }

        public string Key { get; set; }

        public CommandPriority Priority { get; set; }

        public OperationAspect Aspect { get; set; }

        public object[] Params { get; set; }

        /// <summary>
        /// Consegna al ricevente di questo comando il comando di risultato, con la sua Key e come
        /// Params [result, value].
        /// </summary>
        public object Process(ClientCommand result, object value)
        {
            return CommandInvoker.Execute(new UICommand() { Key = result.Key, Params = new object[] { result, value } });
        }

        /// <summary>
        /// Legge dal server l'entity indicata. The cast throws InvalidCastException when the
        /// returned object is not a T.
        /// </summary>
        public T GetEntity<T>(string itemName, GenericParamEntity param) where T : AbstractBindableEntity
        {
            return (T)CommandInvoker.Execute(new UICommand() { Key = "GetEntity", Params = new object[] { itemName, param } });
        }

        /// <summary>
        /// eseguzione di comandi
        /// </summary>
        internal UICommandInvoker CommandInvoker
        {
            get { return mCommandInvoker; }
        }


        /// <summary>
        /// The ShowUserMessage overloads differ only by the numbered suffix of their Key. Each key
        /// must keep matching its own parameter layout.
        /// </summary>
        public void ShowUserMessage(Exception exception)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowUserMessage1",
                    Params = new object[] { exception }
                }
            );
        }

        public void ShowUserMessage(TextItem message)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowUserMessage4",
                    Params = new object[] { message }
                }
            );
        }

        /// <summary>
        /// Only this overload returns the handler's result, cast to UserMessageResult.
        /// </summary>
        public UserMessageResult ShowUserMessage(TextItem message, UserMessageButton btn)
        {
            return (UserMessageResult)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowUserMessage5",
                    Params = new object[] { message, btn }
                }
            );
        }

        public void ShowUserMessage(TextItem caption, MessageList messageList)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowUserMessage6",
                    Params = new object[] { caption, messageList }
                }
            );
        }


        /// <summary>
        /// Mostra una Modal usando il formato Json modernizzato
        /// </summary>
        /// <param name="itemName">Modal da agganciare</param>
        /// <param name="modalEntity">Risultato della modal</param>
        /// <param name="clientParam">Parametro client</param>
        /// <param name="serverParam">Parametro server</param>
        /// <param name="isReadonly">Proprietà readonly</param>
        /// <returns>Valore restituito dalla modal. Attenzione di base se il risultato è boolean, è true se premo ok, false se premoo annulla
        /// se voglio un tipo di ritorno diverso, devo specificare una changeset nella modal nell'evento onCompletingModal
        /// </returns>
        public object ShowModal(string itemName, AbstractModalEntity modalEntity = null, object clientParam = null, GenericParamEntity serverParam = null, bool isReadonly = false)
        {
            // Returns the handler's value without a cast. isReadonly goes in the fifth slot.
            return CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowModal",
                    Params = new object[] { itemName, modalEntity, clientParam, serverParam, isReadonly }
                }
            );
        }

        /// <summary>
        /// Mostra una Modal usando il formato Json modernizzato
        /// </summary>
        /// <param name="itemName">Modal da agganciare</param>
        /// <param name="modalEntity">Risultato della modal</param>
        /// <param name="clientParam">Parametro client</param>
        /// <param name="serverParam">Parametro server</param>
        /// <param name="isReadonly">Proprietà readonly</param>
        /// <returns>Valore restituito dalla modal. Attenzione di base se il risultato è boolean, è true se premo ok, false se premoo annulla
        /// se voglio un tipo di ritorno diverso, devo specificare una changeset nella modal nell'evento onCompletingModal
        /// </returns>
        public T ShowModal<T>(string itemName, AbstractModalEntity modalEntity = null, object clientParam = null, GenericParamEntity serverParam = null, bool isReadonly = false)
        {
            // This is a direct cast, so the type must match exactly. A boxed int asked for as long
            // throws InvalidCastException, and null asked for as a value type throws
            // NullReferenceException.
            return (T)ShowModal(itemName, modalEntity, clientParam, serverParam, isReadonly);
        }

        /// <summary>
        /// The shorter overloads pass null for the missing pkValue and clientParam, so Params
        /// always has three slots.
        /// </summary>
        public void ShowCard(string itemName, object pkValue, object clientParam)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowCard",
                    Params = new object[] { itemName, pkValue, clientParam }
                }
            );
        }
        public void ShowCard(string itemName, object pkValue)
        {
            ShowCard(itemName, pkValue, null);
        }

        public void ShowCard(string itemName)
        {
            ShowCard(itemName, null, null);
        }

        public void ShowActiveCard(string itemName, object pkValue, object clientParam)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowActiveCard",
                    Params = new object[] { itemName, pkValue, clientParam }
                }
            );
        }

        public void ShowActiveCard(string itemName, object pkValue)
        {
            ShowActiveCard(itemName, pkValue, null);
        }

        public void ShowActiveCard(string itemName)
        {
            ShowActiveCard(itemName, null, null);
        }

        public void ShowActionView(string itemName, AbstractActionViewEntity actionViewEntity = null, object clientParam = null, GenericParamEntity serverParam = null)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowActionView",
                    Params = new object[] { itemName, actionViewEntity, clientParam, serverParam }
                }
            );
        }

        public void ShowReport(string itemName, AbstractReportEntity reportEntity = null, object clientParam = null, GenericParamEntity serverParam = null, PrintAction action = PrintAction.Preview)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowReport",
                    Params = new object[] { itemName, reportEntity, clientParam, serverParam, action }
                }
            );
        }

        public void ShowDataView(string itemName, AbstractDataViewEntity dataViewEntity = null, object clientParam = null, GenericParamEntity serverParam = null)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowDataView",
                    Params = new object[] { itemName, dataViewEntity, clientParam, serverParam }
                }
            );
        }



        public void ShowWizard(string itemName, AbstractWizardEntity wizardEntity = null, object clientParam = null)
        {
            // Null fills the fourth slot so that the layout matches ShowActionView and
            // ShowDataView: itemName, entity, clientParam, serverParam.
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowWizard",
                    Params = new object[] { itemName, wizardEntity, clientParam, null/*serverParam*/ }
                }
            );
        }

        internal void SelectDynamicContainer(String name)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "SelectDynamicContainer",
                    Params = new object[] { name }
                }
            );
        }

        /// <summary>
        /// Serve per ODerOffer, necessario esecuzione di una Custom command solo in fase di dbResponse quando si è ancora in modalità Esecutiva in change changed, ma prima di aver triggherato lo stop rena
        /// </summary>
        /// <param name="key">key del comando</param>
        /// <param name="par">Parametri del comando</param>
        /// <returns>Valore restituito dalla custom command</returns>
        public object CustomCommand(String key, params object[] par)
        {
            // Any key can be sent, and the params array is handed on unchanged. With no extra
            // arguments it is an empty array. An explicit null gives a null array, and a single
            // object[] argument becomes the whole array, not one element.
            return this.mCommandInvoker.Execute(
                new UICommand()
                {
                    Key = key,
                    Params = par
                }
            );
        }

        public TResult CustomCommand<TResult>(String key, params object[] par)
        {
            // The cast follows the same rules as ShowModal<T>. par is passed as the array itself,
            // so it is not wrapped again.
            return (TResult)CustomCommand(key, par);

        }

        /// <summary>
        /// Obsolete with error set to true, so any call is rejected at compile time.
        /// </summary>
        [Obsolete("Non più utilizzata dalla versione 2.0. Utilizzare controllo ESSelectFile con DialogType = SaveFile", true)]
        public string SaveFileDialog()
        {
            return (string)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "SaveFileDialog",
                    Params = new object[] { null }
                }
            );
        }

        [Obsolete("Non più utilizzata dalla versione 2.0. Utilizzare controllo ESSelectFile con DialogType = SaveFile", true)]
        /// <summary>
        /// Apre una finestra di dialogo per salvare un file
        /// 
        /// </summary>
        /// <param name="filter">Filtro per l'estensione da usare esempio "Rapportini xml (*.xml)|*.xml||"</param>
        public string SaveFileDialog(string filter)
        {
            return (string)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "SaveFileDialog",
                    Params = new object[] { filter }
                }
            );
        }

        /// <summary>
        /// Passes a null encoding in the third slot.
        /// </summary>
        public bool CreateFile(string fileName, string content)
        {
            return CreateFile(fileName, content, null);
        }

        public bool CreateFile(string fileName, string content, System.Text.Encoding encoding)
        {
            // Unboxing to bool throws NullReferenceException if the handler returns null.
            return (bool)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "CreateFile",
                    Params = new object[] { fileName, content, encoding }
                }
            );
        }

        public string GetClipboardText()
        {
            // Sends an empty Params array, not null.
            return (string)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "GetClipboardText",
                    Params = new object[] { }
                }
            );
        }

        /// <summary>
        /// Clear della cache di dati, utili per ODerOffer col nuovo fuso orario
        /// In versione client non serve fare nulla
        /// </summary>
        [Obsolete("Non più utilizzata dalla versione 2.0. Utilizzare controllo", true)]
        public void ClearCachedEDIWithParameters()
        {
            // Unlike the other commands, Params here is null and not an empty array.
            this.mCommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ClearCachedEDIWithParameters",
                    Params = null
                }
            );
        }

        /// <summary>
        /// Mostra una Modal per la compilazione delle email.
        /// </summary>
        /// <param name="emailEntity">EMailEntity.</param>
        /// <param name="isReadonly">Definisce se la modale è da utilizzare in locure o meno.</param>
        /// <returns></returns>
        public UserMessageResult ShowComposeMail(EMailEntity emailEntity, bool isReadonly = false, DmsReportAttachment dmsReportAttachment = null)
        {
            // dmsReportAttachment is always sent in the third slot, even when it is null.
            return (UserMessageResult)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowComposeMail",
                    Params = new object[] { emailEntity, isReadonly, dmsReportAttachment }
                }
            );
        }

        /// <summary>
        /// Mostra una Modal per la ricerca di un documento presente su DMS.
        /// </summary>
        /// <returns></returns>
        public List<Pellarex.EstroAF.Core.DMSDocInfo> ShowDMSDocumentPicker()
        {
            // A null result comes back as null. Any other type throws InvalidCastException.
            return (List<Pellarex.EstroAF.Core.DMSDocInfo>)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowDMSDocumentPicker",
                    Params = new object[] { }
                }
            );
        }

        /// <summary>
        /// Verifico se una finestra è in edit
        /// </summary>
        /// <param name="itemName">Nome della finestra</param>
        /// <returns></returns>
        public bool IsEditingCard(string itemName)
        {
            // Unboxing to bool throws NullReferenceException if the handler returns null.
            return (bool)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "IsEditingCard",
                    Params = new object[] { itemName }
                }
            );
        }

        /// <summary>
        /// Visualizza una modal di input di testo
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <returns></returns>
        public string ShowInputBox(TextItem message)
        {
            return (string)CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowInputBox",
                    Params = new object[] { message }
                }
            );
        }

        /// <summary>
        /// Apre la finestra di configurazione di Telerik Report passando un file e la card che eseguirà poi un allineamento dei nomi dei campi con i parametri.
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="reportFile"></param>
        /// /// <returns></returns>
        public ResultEntity ShowReportDesigner(string itemName, string reportFile)
        {
            return (ResultEntity)CommandInvoker.Execute(
            new UICommand()
            {
                Key = "ShowReportDesigner",
                Params = new object[] { itemName, reportFile }
            });
        }

        #region IDisposable Members

        /// <summary>
        /// Only clears the invoker. After this, CommandInvoker returns null.
        /// </summary>
        void IDisposable.Dispose()
        {
            mCommandInvoker = null;
        }

        #endregion
    }
}
