/*
 * Drives a screen that exports security data to an XML file chosen through a save dialog. Refresh
 * and Cancel are passed to the server. Save asks the server's Export action for XML text and
 * writes it to the chosen path.
 */
using System.IO;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class ExportSecurityManager : UIManagerBase
    {
        private ActionViewCommand mServerCommand;

		public SelectFileControlDescriptor PercorsoFileControlDescriptor { get; protected set; }

        /// <summary>
        /// Entity nel contesto del manager
        /// </summary>
        public ExportSecurityEntity Entity => (ExportSecurityEntity)mEntity;

        public ExportSecurityManager()
        {

        }

        /// <summary> 
        /// Inizializzazioni ed eventuali preimpostazioni durante la creazione
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
        }

        /// <summary>
        /// Gestione del caricamento dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Set after the base load so the file picker opens as a save dialog limited to XML
            // files.
            PercorsoFileControlDescriptor.Filter = "XML | *.xml";
            PercorsoFileControlDescriptor.DialogType = DialogType.SaveFile;
        }

        /// <summary>
        /// Gestione delle azioni
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {
            // The base handler runs first for every action, before any server call.
            base.OnAction(action);
            if (action == "Refresh")
            {
                mServerCommand.ExecuteAction("Refresh", Entity);
                return;
            }

            if (action == "Cancel")
            {
                mServerCommand.ExecuteAction("Cancel", Entity);
                return;
            }

            if (action == "Save")
            {
                var res = mServerCommand.ExecuteAction("Export", Entity);
				if (res != null && !res.MessageList.HasErrors)
                {
					// The XML comes back as a string in the reply data and is written on this
					// side, so an existing file at the path is overwritten. Nothing is written or
					// shown when the reply is null or has errors.
					var xmlContent = res.Data.Get<string>("XmlContent");
                    File.WriteAllText(Entity.PercorsoFile, xmlContent);
                    this.ClientCommand.ShowUserMessage(new TextItem("Esportazione terminata, file creato correttamente"));
                }                                               
                return;
            }
        }
    }
}
