/*
 * Runs the production-close dialog. OnInit creates the modal command, and "Ok" sends the entity to
 * the server and stores the whole server response as the dialog result. "Cancel" leaves Result
 * untouched.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Tabelle;

namespace Pellarex.Produzione
{
    public class ChiudiProduzioneManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ChiudiProduzioneEntity Entity
        {
            get
            {
                return (ChiudiProduzioneEntity)mEntity;
            }
        }
        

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
            // Action names other than "Ok" and "Cancel" match no case, and base.OnAction is never
            // called here.
            switch (action)
            {
                case "Ok":
                    ResultEntity response = mServerCommand.ExecuteAction("Ok", Entity);
                    Entity.Result = response;
                    break;
                case "Cancel":
                    break;
            }
        }        
    }
}
