/*
 * Lets the user pick a path. After data loads, Entity.Mode decides whether the path control opens
 * a file dialog, a folder dialog or one that accepts either, and the full path is always shown. Ok
 * is refused with an error while Path is empty. Otherwise Ok returns Path as the result.
 */
using System;
using Pellarex.EstroAF;

namespace Configurator
{
    public class SelectFileOrFolderManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public SelectFileControlDescriptor PathControlDescriptor { get; protected set; }
        public SelectFileOrFolderEntity Entity => (SelectFileOrFolderEntity)mEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();

            PathControlDescriptor.ShowFullPath = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Any Mode other than SelectFile or SelectFolder falls back to FileOrDirectory.
            switch (Entity.Mode)
            {
                case SelectionMode.SelectFile:
                    PathControlDescriptor.DialogType = DialogType.OpenFile;
                    break;

                case SelectionMode.SelectFolder:
                    PathControlDescriptor.DialogType = DialogType.SelectDirectory;
                    break;

                default:
                    PathControlDescriptor.DialogType = DialogType.FileOrDirectory;
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Only a null or empty Path is refused. A path made only of spaces passes.
            if (action == "Ok" && String.IsNullOrEmpty(Entity.Path))
            {
                return new MessageList()
                {
                    new MessageItem("Selezioanare un percorso", -1, MessageType.Error)
                };
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            // Ok skips base.OnAction. Every other action goes only to the base.
            if (action == "Ok")
            {
                Entity.Result = Entity.Path;
            }
            else
                base.OnAction(action);
        }
    }
}
