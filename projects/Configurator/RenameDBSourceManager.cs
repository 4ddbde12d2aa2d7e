/*
 * Renames a database source. OnBeforeAction validates the new name for "ok" in any letter case.
 * OnAction then runs the server action "RenameDBSource" and returns the new name.
 */
using System;
using Pellarex.EstroAF;

namespace Configurator
{
    public class RenameDBSourceManager : CommonUIManager
    {
        ModalCommand mServerCommand;

        public RenameDBSourceEntity Entity => (RenameDBSourceEntity)base.Entity;
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msgList = new MessageList();

            // All three checks run, so several errors can come back together. Only the
            // invalid-character error is tied to the NewDBSource field.
            if (action.ToLower() == "ok")
            {
                if (Entity.DBSource == Entity.NewDBSource)
                {
                    msgList.Add(new MessageItem("Il nuovo e il vecchio nome devono essere diversi", -1, MessageType.Error));
                }
                // Trim is called on NewDBSource, so it must not be null at this point.
                if (String.IsNullOrEmpty(Entity.NewDBSource.Trim()))
                {
                    msgList.Add(new MessageItem("Inserire un nome valido", -1, MessageType.Error));
                }
                if (!IsValidName(Entity.NewDBSource))
                {
                    msgList.Add(new MessageItem("Il nome azienda è composto da caratteri non validi !", -1, "NewDBSource", MessageType.Error));
                }
                return msgList;
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            if (action.ToLower() == "ok")
            {
                mServerCommand.ExecuteAction("RenameDBSource", Entity);
                // The result is the new name. The return value of the server call is not read.
                Entity.Result = Entity.NewDBSource;
                return;
            }
            base.OnAction(action);
        }
    }
}
