/*
 * Shows a company's REST security settings. After load the DBSource code field looks up the
 * DBSources view and is read-only. When SDP is false, a warning is shown and Modify is refused.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	public class RESTSecurityManager : CommonUIManager
	{
		private CardCommand mServerCommand;

		#region Properties
		
		public CodeControlDescriptor DBSource { get; protected set; }
		
		public RESTSecurityEntity Entity
		{
			get	{ return (RESTSecurityEntity)mEntity; }
		}
		
		#endregion
		
		#region Overrides

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
		}		

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			DBSource.ViewName = "DBSources";
			// The field stays read-only whatever the SDP flag is.
			DBSource.IsReadOnly = true;

			if (!Entity.SDP)
			{
				MessageList mess = new MessageList();
				mess.Add(new MessageItem("La sicurezza REST per questa azienda è stata definita incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning));
				ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), mess);
			}
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "Modify":
					// Mirrors the load-time warning: a non-SDP entry cannot enter edit mode.
					return Entity.SDP;

				default:
					return base.OnAllowAction(action);
			}
		}

		#endregion
	}
}
