/*
 * Drives a screen that sends its entity to the server through one action command on Refresh and on
 * Save. Before a Save, if the entity reports company codes still linked to records, the user is
 * asked to confirm. After saving, the screen shows either the server's messages or a success note.
 * OnInit creates the command that OnAction uses, so it must run first.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
	public class AggiornaPerimetroAziendaleManager : UIManagerBase
	{
		#region Constructor

		public AggiornaPerimetroAziendaleManager()
		{
		}

		#endregion

		#region Public Properties

		public AggiornaPerimetroAziendaleEntity Entity
		{
			get { return mEntity as AggiornaPerimetroAziendaleEntity; }
		}


		#endregion


		#region Public Methods & Override Methods

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ActionViewCommand>();

		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		/// <summary>
		/// A No answer adds an error item, which is how the refusal is reported back to the caller.
		/// A null list from the base is replaced, so this method never returns null.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList list = base.OnBeforeAction(action);

			if (list == null)
				list = new MessageList();

			if (action == Actions.Save)
			{
				if (Entity.AziendaMovimentata)
				{
					UserMessageResult uresult = ClientCommand.ShowUserMessage(new TextItem("Esistono dei codici Azienda non più previsti collegati ad Anagrafiche o Prime Note, proseguire?"), UserMessageButton.YesNo);
					if (uresult == UserMessageResult.No)
						list.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
				}
			}

			return list;
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			ResultEntity result;

			switch (action)
			{
				case Actions.Refresh:
					// Refresh ignores the result, so any messages it carries are not shown here.
					result = mServerCommand.ExecuteAction(action, Entity);
					break;
				case Actions.Save:
					result = mServerCommand.ExecuteAction(action, Entity);
					var message = new MessageList();

					// Server messages replace the success text. A Save that returns any message
					// therefore shows only those messages, whatever their type.
					if (result.HasMessages)
						message = result.MessageList;
					else
						message.Add(new MessageItem("Importazione avvenuta con successo", -1, MessageType.Info));

					ClientCommand.ShowUserMessage(new TextItem("Attenzione"), message);
					break;
			}
		}

		#endregion

		#region Private Variables

		protected ActionViewCommand mServerCommand;
		#endregion
	}
}
