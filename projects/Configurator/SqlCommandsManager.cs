/*
 * Runs the edit card for an SQL command definition. After the data loads it runs
 * CheckSCHOperation, then warns when the entry is not SDP. Modify and Delete are allowed only for
 * SDP entries.
 */
using Pellarex.EstroAF;

namespace Configurator
{
	public class SqlCommandsManager : CommonUIManager
	{
		private CardCommand mServerCommand;
		public ControlDescriptor Description { get; protected set; }

        public SqlCommandsEntity Entity
        {
            get { return (SqlCommandsEntity)mEntity; }
        }

        #region type-specific code

        public SqlCommandsManager()
            : base()
        {
        }

        #endregion

        // Alla creazione del manager
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CheckSCHOperation();

            if (!Entity.SDP)
            {
                MessageList messages = new MessageList()
                    {
                        new MessageItem("Questo comando SQL è stato definito incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning)
                    };
                ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), messages);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Modify and Delete follow the SDP flag only; all other actions, including for non-SDP
            // entries, go to the base rules.
            if (action == "Modify" || action == "Delete")
            {
                return Entity.SDP;
            }
            return base.OnAllowAction(action);
        }
	}
}
