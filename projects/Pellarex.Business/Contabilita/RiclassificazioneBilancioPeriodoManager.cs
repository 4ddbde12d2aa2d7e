/*
 * Produces a reclassified balance sheet for a period. Ok needs a file path and calls the server.
 * When a binary result comes back without messages, it is written to that path and opened. Before
 * writing, the file is probed for exclusive access, so a file held elsewhere is reported rather
 * than written.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Diagnostics;
using System.IO;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioPeriodoManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public RiclassificazioneBilancioPeriodoEntity Entity
        {
            get { return (RiclassificazioneBilancioPeriodoEntity)mEntity; }
        }

        public RiclassificazioneBilancioPeriodoManager()
            : base()
        { }

        public override void OnInit()
        {  
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                ResultEntity result = mServerCommand.ExecuteAction(action, Entity);
                // A null result, or one carrying messages, ends the action without writing
                // anything.
                if (result != null && !result.HasMessages)
                {
                    BinaryResultEntity b = result as BinaryResultEntity;
                    MessageList msg = new MessageList();

                    if (b != null && !string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                    {
                        // If another process holds the file, the user is told and the method
                        // returns, leaving the file untouched.
                        if (this.IsFileinUse(this.Entity.PercorsoFile))
                        {
                            base.ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo o già aperto", -1, new string[1] { Entity.PercorsoFile }));
                            return;
                        }

                        b.BytesToFile(Entity.PercorsoFile);
                        Process.Start(Entity.PercorsoFile);
                    }
                }
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msgList = new MessageList();

            if (action == "Ok")
            {
                // An empty or blank path is refused before the server is ever called.
                if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                {
                    msgList.Add(new MessageItem("Nome file non valido", -1));
                }
            }

            return msgList;
        }

        /// <summary>
        /// Returns true only when opening the file for exclusive read-write throws exactly
        /// IOException. Subclasses such as FileNotFoundException are caught but fall through to
        /// false, so a file that does not exist yet counts as free. The probe stream is closed in
        /// finally, so the check itself leaves no lock.
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {
            FileInfo file = new FileInfo(path);
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException e)
            {
                if (e.GetType() == typeof(System.IO.IOException))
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
    }
}
