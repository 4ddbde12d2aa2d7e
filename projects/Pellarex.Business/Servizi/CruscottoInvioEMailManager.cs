/*
 * Backs an e-mail sending dashboard built on a list view of messages. Refresh is first checked in
 * OnBeforeAction, which rejects an end date earlier than the start date, and is then run by the
 * server command. Viewing, resending and selecting a row all go through OpenComposeMail. It stores
 * the selected key in the entity, asks the server to read the message, deserializes it and shows
 * the compose window. Changes are saved only when the window was editable and confirmed. The
 * detail view opens an error entity only for rows that carry error text.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class CruscottoInvioEMailManager: UIManagerBase
	{
		protected DataViewCommand mServerCommand;

		public CruscottoInvioEMailEntity Entity { get { return (CruscottoInvioEMailEntity)mEntity; } }

		public CruscottoInvioEMailManager() : base()
		{
		}
		
		
		public ListViewControlDescriptor RigheEMail  { get; protected set; }

		#region Implementazione UICommandBase

		public override void OnInit()
		{
			base.OnInit ();
			this.mServerCommand = this.CreateCommand <DataViewCommand>();

			// Impostazioni della list view
			this.RigheEMail.DetailItemName = "ErroreEMail";
			this.RigheEMail.OnDetailGetEntity = RigheEMail_OnDetailGetEntity;
			this.RigheEMail.UserSelect = RigheEMail_UserSelect;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList lMessages = new MessageList();

			if (action == "Refresh")
			{
				// Equal dates pass, so a single-day range is allowed; from day 10 to day 9 of the
				// same month adds the error.
				if( this.Entity.DataInvioA != this.Entity.DataInvioDa && this.Entity.DataInvioA < this.Entity.DataInvioDa)
				{
					lMessages.Add(new MessageItem("'Data Invio Da' deve precedere 'Data Invio A'", -1, MessageType.Error));
				}

				return lMessages;
			}

			return lMessages;
		}

		protected override bool OnAllowAction(string action)
		{
			RigaEMail lRigaEMail = this.RigheEMail.CurrentItem as RigaEMail;
			switch (action)
			{
				case "CMReinvia":
				{
					if (lRigaEMail != null)
					{
						// Resending is allowed in every state except InUscita; with no selected
						// row the switch breaks out and the method returns false.
						return lRigaEMail.StatoEmail != StatoEmail.InUscita;
					}
					break;
				}
				case "CMVisualizzaEMail":
				{
					return lRigaEMail != null;
				}
				case "CMCancellaEMail":
				{
					if (lRigaEMail != null)
					{
						// Deletion is enabled only for messages in state Inviata, and never
						// without a selection.
						return lRigaEMail.StatoEmail == StatoEmail.Inviata;
					}
					return false;
				}
				default:
				{
					return base.OnAllowAction(action);
				}
			}

			return false;
		}

		protected override void OnAction(string action)
		{
			RigaEMail lRigaEMail = this.RigheEMail.CurrentItem as RigaEMail;

			switch (action)
			{
				case "Refresh":
				{
					this.mServerCommand.ExecuteAction("Refresh", this.Entity);
					break;
				}
				case "CMVisualizzaEMail":
				{
					OpenComposeMail(lRigaEMail, true);
					break;
				}
				case "CMReinvia":
				{
					// Messages in state InUscita or Inviata open editable, and all other states
					// open read-only.
					bool lIsReadOnly = lRigaEMail.StatoEmail != StatoEmail.InUscita && lRigaEMail.StatoEmail != StatoEmail.Inviata;
					OpenComposeMail(lRigaEMail, lIsReadOnly);
					break;
				}
				case "CMCancellaEMail":
				{
					// The server deletion identifies the message by the key stored on the entity.
					this.Entity.ChiaveEmailSelezionata = lRigaEMail.ChiaveEmail;

					this.mServerCommand.ExecuteAction("CMCancellaEMail", this.Entity);
					break;
				}

			}
		}

		#endregion



		#region Utility


		/// <summary>
		/// Evento scatenato quando si cerca di accedere al dettaglio
		/// </summary>
		/// <param name="arg">Argomento dell'evento</param>
		private void RigheEMail_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaEMail lRigaEMailCorrente = this.RigheEMail.CurrentItem as RigaEMail;
			// Without error text, the detail is cancelled with a warning that depends on whether
			// the message is still InUscita.
			if (String.IsNullOrEmpty(lRigaEMailCorrente.Errore))
			{
				if (lRigaEMailCorrente.StatoEmail == StatoEmail.InUscita)
				{
					arg.CancelMessage = new MessageItem("La mail non è ancora stata spedita", -1, MessageType.Warning);
				}
				else 
				{
					arg.CancelMessage = new MessageItem("Nessun errore da visualizzare", -1, MessageType.Warning);
				}
			}
			else
			{
				// Otherwise, an error entity is fetched by the detail item name and filled with
				// the row's text before being handed to the detail view.
				ErroreEMailEntity lErroreEMailEntity = this.mServerCommand.GetEntity<ErroreEMailEntity>("ErroreEMail");
				lErroreEMailEntity.Errore = lRigaEMailCorrente.Errore;

				arg.InputEntity = lErroreEMailEntity;
			}
		}

		/// <summary>
		/// Evento lanciato quando viene fatta una user select
		/// </summary>
		/// <param name="arg">Argomento dell'evento</param>
		private void RigheEMail_UserSelect(UserSelectArg arg)
		{
			RigaEMail lRigaEMailCorrente = arg.CurrentItem as RigaEMail;
			// Keeping the window open lets the user go on browsing the list after the message is
			// shown read-only.
			arg.CloseWindow = false;
			OpenComposeMail(lRigaEMailCorrente, true);
		}

		/// <summary>
		/// Metodo che si occupa si aprire la composizione di una e-mail
		/// </summary>
		/// <param name="email">E-mail da aprire</param>
		/// <param name="solaLettura">True per aprire in sola lettura, false per poter manipolare la e-mail</param>
		private void OpenComposeMail(RigaEMail email, bool solaLettura)
		{
			if (email != null)
			{
				this.Entity.ChiaveEmailSelezionata = email.ChiaveEmail;
				// The key set on the line above is what LeggiEmail uses to find the message, so
				// the two lines must stay in this order.
				ResultEntity lResult = this.mServerCommand.ExecuteAction("LeggiEmail", this.Entity);

				// If the server reports errors, nothing is shown and nothing is saved.
				if (!lResult.MessageList.HasErrors)
				{
					// The server returns the message as data-contract XML under the Result key,
					// and it is deserialized back into an EMailEntity. Edits made in the compose
					// window land on this object.
					string lEntityXML = lResult.Data.Get<string>("Result");
					EMailEntity lEMailDaLeggere = lEntityXML.DataContractDeserialize() as EMailEntity;

					UserMessageResult lResultComposeMail = this.ClientCommand.ShowComposeMail(lEMailDaLeggere, solaLettura, null);
					// Se non e' la sola lettura e l'utente ha premuto Ok, salvo la mail.
					if (lResultComposeMail == UserMessageResult.OK && !solaLettura)
					{
						// SalvaEmail then runs with the entity carrying both the edited message
						// and the key set earlier.
						this.Entity.EmailModificata = lEMailDaLeggere;
						this.mServerCommand.ExecuteAction("SalvaEmail", this.Entity);
					}
				}
			}
		}


		#endregion

	}
	
}
