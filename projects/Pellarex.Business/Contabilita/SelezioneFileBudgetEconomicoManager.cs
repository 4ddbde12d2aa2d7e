/*
 * Handles import and export of an economic budget as an Excel file. Loading sets the file filter,
 * a default folder and the account browser. By operation type it also picks the dialog kind and
 * whether operation and fiscal year can be changed. Before Ok the chosen file is probed for locks.
 * Ok then sends the entity to the server, first wrapping the file in a binary result on import. On
 * an export without errors it writes the returned workbook to the chosen path and opens it. The
 * server result always becomes the dialog result.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.IO;

namespace Pellarex.Contabilita
{
    public class SelezioneFileBudgetEconomicoManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
         
        public SelezioneFileBudgetEconomicoEntity Entity
        {
            get { return (SelezioneFileBudgetEconomicoEntity)mEntity; }
        }

        public SelezioneFileBudgetEconomicoManager()
            :base()
        { }

        #region Controlli

        public SelectFileControlDescriptor SelezioneFile
        {
            get;
            protected set;
        }

        public ControlDescriptor TipoOperazione
        {
            get;
            protected set;
        }

        public CodeControlDescriptor Esercizio
        {
            get;
            protected set;
        }

        public CodeControlDescriptor ContoContabile
        {
            get;
            protected set;
        }

        #endregion

        #region Metodi Manager
        public override void OnInit()
        {
            base.OnInit();
            
            // Inizializzazione del comando di chiamata
            mServerCommand = CreateCommand<ModalCommand>();

            SelezioneFile.ShowFullPath = true;
            Esercizio.ViewName = "Esercizi";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SelezioneFile.Filter = "File excel (*.xlsx) | *.xlsx";
            Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + "\\";
            // The account code browses only sub-accounts, starting from the shared
            // chart-of-accounts position in UIUtility.
            ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
            ContoContabile.BrowserStart = Common.UIUtility.BrowserStartPDC;
            if (Entity.TipoOperazione == Enum.TipoOperazioneBudgetCdc.Importazione)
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
            // Messages from the base are kept, and a null from the base is replaced by an empty
            // list so the Ok check can add to it.
            MessageList msgList = base.OnBeforeAction(action) ?? new MessageList();

            if (action == "Ok")
            {
                if (IsFileinUse(Entity.NomeFile))
                {
                    msgList.Add(new MessageItem("Impossibile accedere al file perchè è in uso da un altro processo", -1, MessageType.Error));
                }
            }
            
            return msgList;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            ResultEntity result = new ResultEntity();
            MessageList msg = new MessageList();

            switch (action)
            {
                
                case "Ok":
                    if (Entity.TipoOperazione == Enum.TipoOperazioneBudgetCdc.Importazione)
                    {
                        // On import the file is packed into a BinaryResultEntity built from its
                        // path before the server call, so it travels with the entity.
                        Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                    }
                    result = mServerCommand.ExecuteAction("Ok", Entity);
                        // Only when the server reports no errors does an export write and open the
                        // file; the result is stored either way.
                        if (!result.MessageList.HasErrors)
                    {
                        if (Entity.TipoOperazione == Enum.TipoOperazioneBudgetCdc.Esportazione)
                        {
                            //recupero binary
                            EseguiSalvataggio();
                            System.Diagnostics.Process.Start(this.Entity.NomeFile);
                        }
                    }
                    Entity.Result = result;
                    break;
            }
        }
        #endregion

        #region Metodi Privati
        /// <summary>
        /// Returns true only when opening the file for exclusive read-write throws exactly
        /// IOException. A missing file or folder raises a subclass, which is caught and counts as
        /// not in use. The probe stream is closed in finally so the check leaves no lock.
        /// </summary>
        private bool IsFileinUse(string path)
        {
            FileInfo file = new FileInfo(path);
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException e)
            {
                if(e.GetType() == typeof(System.IO.IOException))
                {
                    return true;
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            
            return false;
        }

        private void EseguiSalvataggio()
        {
            // FileExcelExport is read as a data-contract serialized object; only a
            // BinaryResultEntity has its bytes written to NomeFile.
            object obj = SerializeHelper.DataContractDeserialize(Entity.FileExcelExport);
            BinaryResultEntity resultVendite = obj as BinaryResultEntity;
            if (resultVendite != null)
                resultVendite.BytesToFile(Entity.NomeFile);
        }
        #endregion
    }
}
