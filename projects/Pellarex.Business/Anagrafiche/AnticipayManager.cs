/*
 * Drives a card whose grid of users can be edited only by the SuperUser account and whose actions
 * open gateway services. OnInit creates the card command and sets up the grid, including a
 * BeforeDelete hook that stops the SuperUser row from being removed. The three service actions go
 * to two handlers that fill a parameter object with the entity's VAT number and credentials and
 * post it as JSON to the gateway. When Esito comes back as "OK" they launch the returned Url; any
 * exception or other result shows the same login-failure message.
 */
using System.Web;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    public class AnticipayManager : DigitalHubServicesManager
    {
		/// <summary>
		/// Redeclaring this field hides the inherited mServerCommand, so the OnInit below assigns
		/// this class's copy.
		/// </summary>
		protected CardCommand mServerCommand;

		/// <summary>
		/// Matched exactly and case-sensitively against both the current user and the user of each
		/// grid row.
		/// </summary>
		public const string SUPERUSER = "SuperUser";
		public AnticipayManager()
        {
        }
		
		/// <summary>
		/// The cast uses as, so this returns null when the loaded entity is not an AnticipayEntity.
		/// </summary>
		public AnticipayEntity Entity {
			get{ return this.mEntity as AnticipayEntity; }
		}
		public GridControlDescriptor UtentiAnticipay { get; protected set; }


		public override void OnInit()
		{
			// The grid is configured after the command is created, and AbilitaGrigliaUtenti
			// expects the UtentiAnticipay descriptor to be assigned already.
			this.mServerCommand = this.CreateCommand<CardCommand>();
			this.AbilitaGrigliaUtenti();
		}

		private void AbilitaGrigliaUtenti()
		{
			if( UserContext.Current.User == SUPERUSER)
			{
				this.UtentiAnticipay.IsReadOnly = false;
			}
			else
			{
				this.UtentiAnticipay.IsReadOnly = true;
			}
			// The delete hook is attached whether or not the grid is read-only, so the SuperUser
			// row stays protected in every case.
			this.UtentiAnticipay.BeforeDelete = this.UtentiAnticipay_BeforeDelete;
		}

		protected override void OnAction(string action)
		{
			DataParameters dp = new DataParameters();

			// ApriTryAndBuy sends Servizio 2 and ApriCreditScore sends Servizio 3; ApriAnticipay
			// leaves Servizio at its default. Any other action is ignored.
			switch (action)
			{
				case "ApriAnticipay":
					this.ApriServizioDH();
				break;
				case "ApriTryAndBuy":
					this.ApriServizioAnticipay(true);
				break;
				case "ApriCreditScore":
					this.ApriServizioAnticipay(false);
					break;
			}
		}
		/// <summary>
		/// Setting CancelMessage cancels the delete. Rows of another type, or rows of any other
		/// user, pass through untouched.
		/// </summary>
		protected void UtentiAnticipay_BeforeDelete(BeforeDeleteArg arg)
		{
			AnticipayEntity.RigaUtenteAnticipay current = arg.CurrentItem as AnticipayEntity.RigaUtenteAnticipay;
			if (current != null)
			{
				if (current.UtenteAnticipay == AnticipayManager.SUPERUSER)
				{
					arg.CancelMessage = new TextItem("Non è possibile cancellare le autorizzazioni dell'utente SuperUser", -1);
				}
			}
		}

		/// <summary>
		/// Because the method is async void, OnAction returns before the post completes, and the
		/// result or message shows up later.
		/// </summary>
		private async void ApriServizioDH()
		{
			string link = "https://gateway.example/DHGateway";
			string decriptedPassword = string.Empty;
			
			// For a digital-hub account the visible password goes through Encrypt. Otherwise the
			// stored Password is sent as it is.
			if (this.Entity.IsDigitalHub)
			{
				decriptedPassword = EstroAF.Base64Helper.Encrypt(this.Entity.PasswordVisualizzata);
			}
			else
			{
				decriptedPassword = this.Entity.Password;
			}

			AnticipayEntity.AnticipayParam dhp = new AnticipayEntity.AnticipayParam();
			dhp.PartitaIva = this.Entity.PartitaIva;
			dhp.User = EstroAF.Base64Helper.Encrypt(this.Entity.UserNameVisualizzato);
			dhp.Password = decriptedPassword;

			System.Net.Http.HttpClient httpclient = new System.Net.Http.HttpClient();
			System.Net.Http.HttpContent content = HttpClientHelper.CreateJsonContent(dhp);

			AnticipayEntity.AnticipayResult result = null;
			try
			{
				// Any exception, whether it comes from the request or from reading the response,
				// is turned into a null result.
				result = HttpClientHelper.Get<AnticipayEntity.AnticipayResult>(await httpclient.PostAsync(link + "/api/DHGateway/Anticipay", content));
			}
			catch
			{
				result = null;
			}

			// Success needs a non-null result whose Esito is exactly "OK"; every other outcome
			// shows the failure message.
			if (result != null && result.Esito == "OK")
			{
				ProcessHelper.RunProcess(result.Url);
			}
			else
			{
				this.ClientCommand.ShowUserMessage(new TextItem("Accesso non Riuscito. E' possibile che il Nome Utente e/o la Password indicati non siano corretti, o che il servizio sia momentaneamente non disponibile. ", -1));
			}
		}

		/// <summary>
		/// Follows the same flow as ApriServizioDH but also sets Servizio, for example isTryAndBuy
		/// true gives 2 and false gives 3.
		/// </summary>
		private async void ApriServizioAnticipay(bool isTryAndBuy)
		{
			string link = "https://gateway.example/DHGateway";
				
			
				string decriptedPassword = string.Empty;
				
				if (this.Entity.IsDigitalHub)
				{
					decriptedPassword = EstroAF.Base64Helper.Encrypt(this.Entity.PasswordVisualizzata);
				}
				else
				{
					decriptedPassword = this.Entity.Password;
				}
				
				AnticipayEntity.AnticipayParam dhp = new AnticipayEntity.AnticipayParam {
					PartitaIva = this.Entity.PartitaIva,
					User = EstroAF.Base64Helper.Encrypt(this.Entity.UserNameVisualizzato),
					Password = decriptedPassword,
					Servizio = isTryAndBuy ? 2 : 3
				};
			
				System.Net.Http.HttpClient httpclient = new System.Net.Http.HttpClient();
				System.Net.Http.HttpContent content =HttpClientHelper.CreateJsonContent(dhp);
				
				AnticipayEntity.AnticipayResult result = null;
				try
				{
					result = HttpClientHelper.Get<AnticipayEntity.AnticipayResult>(await httpclient.PostAsync(link+"/api/DHGateway/Anticipay", content));
				}
				catch
				{
					result = null;
				}
				
				if (result != null && result.Esito == "OK")
				{
					ProcessHelper.RunProcess(result.Url);
				}
				else
				{
					this.ClientCommand.ShowUserMessage(new TextItem("Accesso non Riuscito. E' possibile che il Nome Utente e/o la Password indicati non siano corretti, o che il servizio sia momentaneamente non disponibile. ", -1));
				}
					
		}
	}
}
