/*
 * Runs the edit card for an executable definition. The User lookup is filtered by the chosen
 * DBSource, and a change of DBSource clears the user unless it is SuperUser. Override and Standard
 * entries keep server path, description and arguments read-only, and they cannot be deleted.
 * Entries that are not SDP show a warning and cannot be modified.
 */
using System;
using Pellarex.EstroAF;

namespace Configurator
{
	public class ExecutablesManager : CommonUIManager
	{
		private CardCommand mServerCommand;
		public ControlDescriptor Description { get; protected set; }
		public ControlDescriptor ServerPath { get; protected set; }
		public ControlDescriptor Arguments { get; protected set; }
		public CodeControlDescriptor User { get; protected set; }
		public CodeControlDescriptor DBSource { get; protected set; }
        public ExecutableEntity Entity
        {
            get { return (ExecutableEntity)mEntity; }
        }

		#region type-specific code

		public ExecutablesManager()
			: base()
		{
		}

		#endregion

		// Alla creazione del manager
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<CardCommand>();

			DBSource.ViewName = "DBSources";
			User.ViewName = "UserDBSources";
			User.BrowserFilter = UserBrowserFilter;
		}

		/// <summary>
		/// Lists users whose DBSource equals the entity's one or is an empty string, so users not
		/// bound to a source are offered too.
		/// </summary>
		void UserBrowserFilter(BrowserFilterArg arg)
		{
			string[] dbnames = new string[] { Entity.DBSource, string.Empty };
            arg.Filters.Add(new DataParameter("DBSource", "DBSource", "", DataType.String, Operator.In, dbnames));
		}
        
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Drops a user chosen for the previous data source; "SuperUser" is kept across every
            // change of source.
            if (e.Property == "DBSource" && Entity.User != "SuperUser")
            {
                Entity.User = "";
            }
            // Runs on every property change: Standard forces Override to true, and nothing here
            // sets it back to false.
            Entity.Override = Entity.Override || Entity.Standard;
        }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			CheckSCHOperation();

			ServerPath.IsReadOnly = Entity.Override || Entity.Standard;
            Description.IsReadOnly = Entity.Override || Entity.Standard;
			Arguments.IsReadOnly = Entity.Override || Entity.Standard;

			if (!Entity.SDP)
			{
				MessageList messages = new MessageList()
				{
					new MessageItem("Questo eseguibile è stato definito incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning)
				};
				ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), messages);
			}
		}

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Modify":
                    return Entity.SDP;
                case "Delete":
                    // Delete needs SDP and neither Override nor Standard, which is stricter than
                    // Modify.
                    return Entity.SDP && !Entity.Override && !Entity.Standard;
                default:
                    return base.OnAllowAction(action);
            }
        }
	}
}
