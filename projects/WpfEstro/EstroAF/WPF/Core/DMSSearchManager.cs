/*
 * Search manager that creates its server command in OnInit and handles the
 * "ResetConservationState" action for the item currently selected in the list view. That handler
 * sends the document's IDDoc to the server. On success it sets StatoConservazione to 0; if the
 * server returns error text, it shows that text to the user. Every other action goes to the base
 * class. OnInit therefore has to run before any action arrives.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DMSSearchManager : UIManagerBase
    {
        public ChecklistControlDescriptor Classes { get; set; }
        public ChecklistControlDescriptor MetadataList { get; set; }
        public ListViewControlDescriptor listViewControl { get; set; }

        public EstroAF.Core.DMSSearchEntity Entity => mEntity as EstroAF.Core.DMSSearchEntity;


        private DMSCommand mServerCommand;

        public override void OnInit()
        {
            base.OnInit();
            // The command is created only here, so the reset path in OnAction relies on OnInit
            // having run first.
            mServerCommand = CreateCommand<DMSCommand>();
        }

        protected override void OnAction(string action)
        {
            var docInfo = listViewControl.CurrentItem as DMSDocInfo;
            if (action == "ResetConservationState")
            {
                string error = mServerCommand.ReadDMSSearchEntityAsync(docInfo.IDDoc);
                // A null or empty string from the command means success; any other text is the
                // error message shown to the user.
                if (!string.IsNullOrEmpty(error))
                    ClientCommand.ShowUserMessage(new TextItem(error));
                else
                    docInfo.StatoConservazione = 0;
            }
            else
                base.OnAction(action);
        }
    }
}
