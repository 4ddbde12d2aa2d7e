/*
 * Handles import and export of a cost-centre budget through an Excel file. On load the picker
 * starts in the Excel repository. Import leaves the operation and fiscal-year fields editable,
 * while export locks them. Before Ok, the action is blocked with an error if the file is locked by
 * another process. On Ok an import sends the file to the server through ModalCommand, while an
 * export gets its workbook from the server, writes it to disk and opens it. The server's
 * ResultEntity is then returned as Result.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using System.IO;
using System.Diagnostics;

namespace Pellarex.Analitica
{
    public class SelezioneFileBudgetCdcManager : UIManagerBase
    {

        #region Descrittori

        public SelectFileControlDescriptor SelezioneFile { get; protected set; }
        public ControlDescriptor TipoOperazione { get; protected set; }
        public CodeControlDescriptor Esercizio { get; protected set; }
        #endregion

        #region Entita

        public SelezioneFileBudgetCdcEntity Entity
        {
            get { return (SelezioneFileBudgetCdcEntity)mEntity; }
        }

        #endregion

        #region Membri di UIManagerBase

        protected ModalCommand mServerCommand;


        public override void OnInit()
        {
            base.OnInit();
            // This command carries the Ok action to the server in OnAction.
            mServerCommand = CreateCommand<ModalCommand>();
            SelezioneFile.ShowFullPath = true;
            // The fiscal-year lookup uses the shared Esercizi view.
            Esercizio.ViewName = Common.ItemName.Esercizi;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            SelezioneFile.Filter = "File excel (*.xlsx) | *.xlsx";
            // Overwrites any incoming NomeFile with the repository folder plus a backslash, so the
            // user starts there and only adds a file name.
            Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\";

            // Import opens an existing file and leaves the operation and fiscal year editable.
            // Export writes a new file and locks both fields.
            if (Entity.TipoOperazione == TipoOperazioneBudgetCdc.Importazione)
            {
                SelezioneFile.DialogType = DialogType.OpenFile;
                TipoOperazione.IsReadOnly = false;
                Esercizio.IsReadOnly = false;
            }
            else
            {
                SelezioneFile.DialogType = DialogType.SaveFile;
                TipoOperazione.IsReadOnly = true;
                Esercizio.IsReadOnly = true;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The base class may return null, so a new list is used to make Add safe. The action
            // proceeds only when this list has no errors.
            MessageList msgList = base.OnBeforeAction(action) ?? new MessageList();

            if (action == ActionAF.Ok)
            {
                // The check runs only for Ok, so cancelling is never blocked by a locked file.
                if (IsFileinUse(Entity.NomeFile))
                    msgList.Add(new MessageItem("Impossibile accedere al file perchè è in uso da un altro processo", -1, MessageType.Error));
            }

            return msgList;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            ResultEntity entityRes = new ResultEntity();
            MessageList msgValidation = new MessageList();

            if (action == ActionAF.Ok)
            {
                // For an import, the file at NomeFile is wrapped in a BinaryResultEntity before
                // the call, so its content travels to the server with the entity.
                if (Entity.TipoOperazione == TipoOperazioneBudgetCdc.Importazione)
                    Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);

                entityRes = mServerCommand.ExecuteAction(ActionAF.Ok, Entity);

                // For an export with no server errors, the returned workbook is saved and then
                // opened with its associated program. An import ends after the call.
                if (!entityRes.MessageList.HasErrors && Entity.TipoOperazione == TipoOperazioneBudgetCdc.Esportazione)
                {
                    EseguiSalvataggio();
                    Process.Start(Entity.NomeFile);
                }

                // Result is set even when the server reported errors, so the caller can show the
                // message list.
                Entity.Result = entityRes;
            }
        }

        /// <summary>
        /// Tries to open the file for read and write with FileShare.None. Only an exception of
        /// exactly type IOException counts as in use. Derived types such as FileNotFoundException
        /// fall through and give false, and other exception types are not caught here.
        /// </summary>
        private bool IsFileinUse(string path)
        {
            FileInfo file = new FileInfo(path);

            FileStream stream = null;

            //il file non deve essere aperto da nessun altro processo
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException ioEx)
            {
                if (ioEx.GetType() == typeof(IOException))
                { return true; }
            }
            finally
            {
                // The probe stream is closed at once, so the check does not itself keep the file
                // locked.
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        /// <summary>
        /// Deserializes FileExcelExport. If the result is not a BinaryResultEntity, nothing is
        /// written.
        /// </summary>
        private void EseguiSalvataggio()
        {
            BinaryResultEntity res = SerializeHelper.DataContractDeserialize(Entity.FileExcelExport) as BinaryResultEntity;

            if (res != null)
                res.BytesToFile(Entity.NomeFile);
        }

        #endregion
    }
}
