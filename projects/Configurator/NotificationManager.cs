/*
 * Edits one notification definition. On load it sets three help texts and locks the description,
 * condition SQL, message and detail SQL when the notification is Override or Standard. It warns
 * when SDP is false. Delete, VerifySql and Modify are allowed only under the entity's flags.
 * VerifySql fetches a DatalistPreview entity from the server with both SQL texts and shows it in a
 * modal dialog.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Online;

namespace Configurator
{
	public class NotificationManager : CommonUIManager
	{
		private CardCommand mServerCommand;

		#region Properties
		
		public TextControlDescriptor Description { get; protected set; }
		public TextControlDescriptor ConditionSql { get; protected set; }
		public TextControlDescriptor NotificationMessage { get; protected set; }
		public TextControlDescriptor DetailSql { get; protected set; }

		public NotificationEntity Entity
		{
			get { return (NotificationEntity)mEntity; }
		}
		
		#endregion
		
		#region Overrides

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
		}		

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// Override can only turn on here. Once true it stays true, and a Standard notification
			// forces it true on any data change.
			Entity.Override = Entity.Override || Entity.Standard;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			Entity.HelpMessageSql = new TextItem("La notifica viene generata quando la query SQL estrae almeno un record (utilizzare sempre TOP 1)");
			Entity.HelpMessageDetailSql = new TextItem("la SQL di dettaglio consente di recuperare informazioni da inserire nel messaggio. Utilizzare @nomecampo per sostiture il valore corrispondente");
			Entity.HelpMessageMailAddress = new TextItem("Inserendo un indirizzo mail il sistema al verificarsi delle condizioni invia una mail oltra che a generare una notifica. E' possibile inserire più indirizzi mail separati da ;");

			// For example Standard true and Override false gives true, so all four text fields are
			// locked. They are editable only when both flags are false.
			Description.IsReadOnly = Entity.Override || Entity.Standard;
			ConditionSql.IsReadOnly = Entity.Override || Entity.Standard;
			NotificationMessage.IsReadOnly = Entity.Override || Entity.Standard;
			DetailSql.IsReadOnly = Entity.Override || Entity.Standard;

			// The warning appears on every load of a non-SDP notification, and OnAllowAction also
			// refuses Modify in that case.
			if (!Entity.SDP)
			{
				MessageList mess = new MessageList();
				mess.Add(new MessageItem("Questa notifica è stata definita incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning));
				ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita"), mess);
			}

			CheckSCHOperation();
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "Delete":
					// Deleting needs an SDP notification that is neither Override nor Standard.
					return Entity.SDP && !Entity.Override && !Entity.Standard;

				case "VerifySql":
					// For example "EXEC dbo.Check" lowercases to "exec dbo.check", which starts
					// with "exec ", so it is refused. "SELECT TOP 1 Id FROM T" is allowed.
					return !string.IsNullOrEmpty(Entity.ConditionSql) && !Entity.ConditionSql.ToLower().StartsWith("exec ");

				case "Modify":
					return Entity.SDP;

				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnAction(string action)
		{
			if (action == "VerifySql")
			{
				// A condition made only of spaces passes the allow check, which uses
				// IsNullOrEmpty, but does nothing here.
				if (!string.IsNullOrWhiteSpace(Entity.ConditionSql))
				{
					GenericParamEntity par = new GenericParamEntity();
					// The condition goes in as parameter "Sql" and the detail query as
					// "SqlDetail". DetailSql may be empty.
					par.Parameters.Add(new DataParameter("Sql", DataType.String, Entity.ConditionSql));
					par.Parameters.Add(new DataParameter("SqlDetail", DataType.String, Entity.DetailSql));

					// The server builds the preview entity, and the client only shows it. The
					// modal is given no callbacks.
					DatalistPreviewEntity datalistPreviewEntity = mServerCommand.GetEntity<DatalistPreviewEntity>("DatalistPreview", par);
					ClientCommand.ShowModal("DatalistPreview", datalistPreviewEntity, null, null);
				}
			}
			else
			{
				base.OnAction(action);
			}
		}

		#endregion
	}
}
