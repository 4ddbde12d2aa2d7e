/*
 * Imports security settings from an XML file. The file picker is filtered to .xml. Before Execute,
 * the chosen path is checked and the file's whole text is loaded into XmlContent. Execute then
 * sends the entity to the server with Import and confirms to the user when the server reports
 * ImportOk.
 */
using System.IO;
using System.IO.Compression;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class ImportSecurityManager : UIManagerBase
    {
        #region Fields
        ActionViewCommand mServerCommand;
        #endregion

        #region Properties
        public SelectFileControlDescriptor PercorsoFileControlDescriptor { get; protected set; }

        public ImportSecurityEntity Entity
        {
            get
            {
                return (ImportSecurityEntity)mEntity;
            }
        }
        #endregion

        #region Overrides
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The filter pairs a label with a pattern, so only *.xml files are offered.
            PercorsoFileControlDescriptor.Filter = "XML | *.xml";
        }

        protected override MessageList OnBeforeAction(string action)
        {
            var mex = new MessageList();

            // XmlContent is cleared before every action. It holds text only after Execute has
            // passed both path checks.
            Entity.XmlContent = string.Empty;
            
            switch (action)
            {
                case "Execute":
                    // A missing or blank path stops here with an error message, before the file
                    // system is touched.
                    if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                    {
                        mex.Add(new MessageItem("Impossibile continuare, selezionare un file da importare", -1, MessageType.Error));
                        return mex;
                    }

                    else if (!File.Exists(Entity.PercorsoFile))
                    {
                        // Covers a file that was selected earlier but deleted or moved before
                        // Execute.
                        mex.Add(new MessageItem("Impossibile continuare: il file selezionato non esiste più", -1, MessageType.Error));
                        return mex;
                    }

                    // The whole file is read as text into memory and sent as a string, not as a
                    // path.
                    Entity.XmlContent = File.ReadAllText(Entity.PercorsoFile);
                    break;
            }
            return mex;
        }

        protected override void OnAction(string action)
        {
            // The base action runs first, then the server import.
            base.OnAction(action);

            switch (action)
            {
                case "Execute":
                    var res = mServerCommand.ExecuteAction("Import", Entity);
                    // With no result, or ImportOk false or absent, nothing is shown here.
                    if (res != null && res.Data.Get<bool>("ImportOk"))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Importazione terminata correttamente"));
                    }
                    break;
            }
        }

      
        #endregion
    }
}
