/*
 * Asks for confirmation before the "Ok" action of a fix dialog, then runs the server action
 * "ApplyFix" on the entity and keeps the messages it returns. OnBeforeAction refuses Ok by
 * returning an error item, and OnAction makes the server call.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class ApplyFixManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public ApplyFixEntity Entity => (ApplyFixEntity)mEntity;
        public ApplyFixManager()
        {

        }

        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msgList = new MessageList();

            if (action == "Ok")
            {
                // Any answer other than Yes adds an error item. Yes returns an empty list.
                if (this.ClientCommand.ShowUserMessage(
                new TextItem("L'operazione richiesta comporta l'esecuzione di uno script di aggiornamento non reversibile.\r\n" +
                "Ai consiglia pertanto di procedere solo dopo aver eseguito un backup della azienda.\r\n" +
                "Si vuole procedere comunque con l'aggiornamento?", -1)
                , UserMessageButton.YesNo) != UserMessageResult.Yes)
                {
                    msgList.Add(new MessageItem("Operazione abortita dall'utente", -1, MessageType.Error));

                    return msgList;
                }
                return msgList;
            }
            // Every action other than Ok gets null, not an empty list.
            return null;
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {

                    // The reply is cast to ResultEntity, and only its MessageList is stored as the
                    // dialog result.
                    ResultEntity result = (ResultEntity)this.mServerCommand.ExecuteAction("ApplyFix", Entity);

                    Entity.Result = result.MessageList;
              

            }
        }
    }
}
