/*
 * Card screen for OData feed definitions, where edit rights follow the entity flags. The feed name
 * is editable only while the card is new. Override or Standard feeds lock the description, SQL and
 * key column, and feeds not flagged SDP cannot be modified and show a warning on load. Before
 * Save, each listed primary key column must be an output column of the SQL. Every action is
 * refused while EstroHelper.CheckOdataOperation returns a value.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class ODataFeedsManager : CommonUIManager
    {
        private CardCommand mServerCommand;
        public TextControlDescriptor FeedName { get; protected set; }
        public TextControlDescriptor Description { get; protected set; }
        public TextControlDescriptor PrimaryKeyColumn { get; protected set; }
        public TextControlDescriptor SQL { get; protected set; }

        /// <summary>
        /// Entity nel contesto del manager
        /// </summary>
        public ODataFeedsEntity Entity => (ODataFeedsEntity)mEntity;

        public ODataFeedsManager()
        {

        }
        /// <summary> 
        /// Inizializzazioni ed eventuali preimpostazioni durante la creazione
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CheckODATAOperation();

            FeedName.IsReadOnly = Entity.EntityState != CardEntityState.Added;
            // Standard feeds are treated like overridden ones, so either flag locks these three
            // fields.
            Description.IsReadOnly = Entity.Override || Entity.Standard;
            SQL.IsReadOnly = Entity.Override || Entity.Standard;
            PrimaryKeyColumn.IsReadOnly = Entity.Override || Entity.Standard;

            if (!Entity.SDP)
            {
                MessageList messageList = new MessageList()
                {
                    new MessageItem("Questo OData Feed è stato definito incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning)
                };
                this.ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), messageList);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Any data change copies Standard into Override. This line can only set Override,
            // never clear it.
            Entity.Override = Entity.Override || Entity.Standard;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList messages = new MessageList();

            if (action == "Save")
            {
                // Keys are comma separated and trimmed, so "Id, Code" checks Id and Code. Each
                // missing key adds its own error, with the key passed as the argument.
                if (!string.IsNullOrEmpty(Entity.PrimaryKeyColumn))
                {
                    foreach (var keyCol in Entity.PrimaryKeyColumn.Split(','))
                    {
                        if (!new SqlSelectHelper(Entity.Sql).IsOutputColumn(keyCol.Trim()))
                        {
                            messages.Add(new MessageItem("La chiave {0} non è presente nella SQL", -1, MessageType.Error, new string[] { keyCol.Trim() }));
                        }
                    }
                }
            }

            return messages;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Reapplies the OnDataLoaded rule after each action, so the feed name stays editable
            // only while the card is new.
            if (Entity.EntityState == CardEntityState.Added)
            {
                FeedName.IsReadOnly = false;
            }
            else
            {
                FeedName.IsReadOnly = true;
            }
        }

        protected override bool OnAllowAction(string action)
        {

            // A non-null result blocks every action, ahead of the checks below.
            if (EstroHelper.CheckOdataOperation() != null)
                return false;

            switch (action)
            {
                case "Modify":
                    return Entity.SDP;
                case "Delete":
                    // Delete needs an SDP feed that is neither overridden nor standard, while
                    // Modify needs only SDP.
                    return Entity.SDP && !Entity.Override && !Entity.Standard;
                default:
                    return base.OnAllowAction(action);
            }
        }
    }
}
