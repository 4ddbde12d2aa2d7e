/*
 * Drives a screen that imports data from one database source into another through the server's
 * Execute action. The destination must be chosen first: picking it clears the source and unlocks
 * the source picker. Each picker's browser result supplies the matching database name. After
 * Execute, if the reply has errors and carries data, the user may open a modal with the error
 * detail.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class DataImportManager : UIManagerBase
    {
        protected ActionViewCommand mServerCommand;
        public CodeControlDescriptor SourceDescriptor { get; protected set; }
        public CodeControlDescriptor DestinationDescriptor { get; protected set; }

        public DataImportEntity Entity => this.mEntity as DataImportEntity;

        /// <summary>
        /// Holds the message list of the last Execute reply and starts empty.
        /// </summary>
        MessageList messages = new MessageList();

        public DataImportManager()
        {

        }
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            SourceDescriptor.ViewName = "DBSources";
            SourceDescriptor.IsReadOnly = true;
            DestinationDescriptor.ViewName = "DBSources";
        }

        protected override void OnAction(string action)
        {
            if (action == "Execute")
            {

                var res = mServerCommand.ExecuteAction("Execute", Entity);
                messages = res.MessageList;

                if (messages.HasErrors)
                {
                    // The detail dialog is offered only when the reply has errors and a non-empty
                    // data set. The Detail entry becomes the modal's message.
                    if (!res.Data.IsEmpty)
                    {
                        var userRes = ClientCommand.ShowUserMessage(new TextItem("Si desidera visualizzare il dettaglio dell'errore ?"), UserMessageButton.YesNo);
                        if (userRes == UserMessageResult.Yes)
                        {
                            var errorDetailEntity = mServerCommand.GetEntity<ErrorDetailEntity>("ErrorDetail");
                            errorDetailEntity.Title = new TextItem("Dettaglio errore d'Importazione");
                            errorDetailEntity.Message =  res.Data["Detail"].ToString();
                            ClientCommand.ShowModal("ErrorDetail",errorDetailEntity);
                        }
                    }
                }



            }

            // Runs for every action, including Execute after its own handling.
            base.OnAction(action);
        }
        protected override bool OnAllowAction(string action)
        {
            if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
                return false;

            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {           
            // Here the base handler runs before the entity is updated, not after.
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Source":
                    if (SourceDescriptor.LastBrowserResult != null)
                    {
                        // The DB column of the picked row gives the database name. Clearing the
                        // picker leaves no browser result, so the name is emptied.
                        Entity.SourceDatabase = SourceDescriptor.LastBrowserResult["DB"].ToString();
                    }
                    else
                    {
                        Entity.SourceDatabase = string.Empty;
                    }
                    break;
               
                case "Destination":
                    if (DestinationDescriptor.LastBrowserResult != null)
                    {
                        Entity.DestinationDatabase = DestinationDescriptor.LastBrowserResult["DB"].ToString();
                    }
                    else
                    {
                        Entity.DestinationDatabase = string.Empty;
                    }

                    // A new destination clears any chosen source, so the source must be picked
                    // again after the destination.
                    Entity.Source = string.Empty;
                    Entity.SourceDatabase = string.Empty;
                    // A blank or whitespace destination keeps the source picker read-only,
                    // matching its initial state from OnInit.
                    if (string.IsNullOrWhiteSpace(Entity.Destination))
                    {
                        SourceDescriptor.IsReadOnly = true;
                        Entity.SourceDatabase = string.Empty;
                    }
                    else
                    {
                        SourceDescriptor.IsReadOnly = false;
                    }
                    break;
            }
        }
    }
}
