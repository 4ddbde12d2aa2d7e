/*
 * Validates and runs the export of planning data to a Microsoft Project .mpp file chosen through a
 * save dialog. OnBeforeAction checks for "Ok" that the path is not blank, that a GanttInteropt can
 * be created and that the target file is not locked. OnAction then passes the path, start date,
 * calendar rows, the row and order lists and the entity's options to EsportaGantt, which builds
 * the file. Entity.Result is the entity after "Ok" and null for any other action.
 */
namespace Pellarex.ProduzioneAvanzata
{
    using Pellarex.EstroAF;
    using Pellarex.Produzione;
    using Microsoft.Office.Interop.MSProject;
    using System.IO;

    /// <summary>
    /// Classe di gestione esporta a gant
    /// </summary>
    /// <remarks>
    /// Estende da <see cref="UIManagerBase"/>
    /// <para>Dichiarata in <c>ProduzioneAvanzataManager.dll</c></para></remarks>
    public class EsportaGanttManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Oggetto che implementa  i metodi di interoperabilità con Microsoft Project
        /// </summary>
        private GanttInteropt ganttInterop;

        /// <summary>
        /// Controllo di selezione del file di gant
        /// </summary>
        public SelectFileControlDescriptor SelezioneFile { get; protected set; }

        /// <summary>
        /// Entity ( dati ) della gestione
        /// </summary>
        public EsportaGanttEntity Entity
        {
            get
            {
                return mEntity as EsportaGanttEntity;
            }
        }

        /// <summary>
        /// Funzione invocata alla creazione del manager
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            SelezioneFile.DialogType = DialogType.SaveFile;
            SelezioneFile.Filter = "File Project (*.mpp)|*.mpp";
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();
            if (action == "Ok")
            {
                if (string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                {
                    messageList.Add(new MessageItem("Introdurre un nome file valido", -1, MessageType.Error));
                }
                else
                {
                    MessageList res = new MessageList();
                    // If the COM application cannot be created, the error comes back in res and
                    // becomes the validation result.
                    ganttInterop = new GanttInteropt(ref res);
                    if (res.Count > 0)
                        messageList.Add(res);
                    else
                    {
                        // The lock check runs only when the application is available. A null
                        // result means the file is free.
                        res = ControlloFile(Entity.PercorsoNomeFile);
                        if (res != null)
                            messageList.Add(res);
                    }
                }
            }
            return messageList;
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                // The constructor arguments are positional, so their order must match
                // EsportaGantt's constructor.
                EsportaGantt esportaGantt = new EsportaGantt(Entity.PercorsoNomeFile, Entity.DataInizioProgetto, Entity.CalendarioFabbricaRigheEccezioni, Entity.CalendarioFabbricaRigheInclusioni, Entity.RigheFabbisogni, Entity.RigheStruttureDistinteBase, Entity.RigheProposte, Entity.OrdiniProduzione, Entity.OrdiniTerzista, Entity.OrdiniFornitore, Entity.AccorpaPropostePFSL, Entity.CollegaTask, Entity.TaskMode);
                esportaGantt.CreaGantt();
                Entity.Result = Entity;
            }
            else
                Entity.Result = null;
        }

        private MessageList ControlloFile(string fileName)
        {
            if (IsFileinUse(fileName))
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, fileName));
                return messageList;
            }
            return null;
        }

        /// <summary>
        /// Opens the file exclusively and closes it. Only an exception of exactly type IOException
        /// returns true, so a missing file counts as free and other exception types propagate.
        /// </summary>
        private bool IsFileinUse(string path)
        {
            FileInfo file = new FileInfo(path);
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException exception)
            {
                if (exception.GetType() == typeof(IOException))
                {
                    return true;
                }
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }
    }
}
