/*
 * Drives the import of analytic accounts. OnInit creates the server command and sets the account
 * code field to browse the chart of accounts with the current user's mask. After loading, a flag
 * on the entity decides whether importing is possible at all. The same flag also gates the Refresh
 * action. Refresh, PrepareSetAndSave and Save are passed with the entity to the server command.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public class ImportazioneContiAnaliticiManager : UIManagerBase
    {
        public ImportazioneContiAnaliticiEntity Entity => mEntity as ImportazioneContiAnaliticiEntity;
        public CodeControlDescriptor CodConto { get; protected set; }
        protected ActionViewCommand mServerCommand;

        public override void OnInit()
        {
            base.OnInit();
            // Created once here and reused by OnAction for every server-side action.
            mServerCommand = CreateCommand<ActionViewCommand>();

            CodConto.ViewName = "PianoDeiConti";
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Only an informational notice; loading still completes.
            if (!Entity.PianoDeiContiAnaliticoContenuto)
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Non è possibile importare alcun conto: la gestione dei conti analitici è separata da quella dei conti contabili", -1, MessageType.Info));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "Refresh")
                return Entity.PianoDeiContiAnaliticoContenuto;

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // A null result from the base becomes an empty list, so the check below can always add
            // to it.
            var messageList = base.OnBeforeAction(action) ?? new MessageList();

            // Refresh with both MovAnaCdc and MovAnaCom false gets this error.
            if (action == "Refresh" && !Entity.MovAnaCdc && !Entity.MovAnaCom)
            {
                messageList.Add(new MessageItem("Specificare almeno una gestione analitica", -1, MessageType.Error));
            }

            return messageList;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // Any other action only reaches the base handler.
            if (action == "PrepareSetAndSave" || action == "Refresh" || action == "Save")
                mServerCommand.ExecuteAction(action, Entity);
        }
    }
}
