/*
 * Opens the credit-risk service through the gateway from a services card. OnInit only creates the
 * card command. The ApriCentraleRischi action builds a CFOParam with the VAT number, tax code and
 * credentials, posts it as JSON to the CFO endpoint and launches the returned Url when Esito is
 * "OK". An exception shows the login-failure message and returns early, and a result other than
 * "OK" shows the same message.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Anagrafiche
{
	public class CentraleRischiManager : DigitalHubServicesManager
	{

		protected CardCommand mServerCommand;

		public CentraleRischiManager()
		{
		}

		public CentraleRischiEntity Entity
		{
			get
			{
				return this.mEntity as CentraleRischiEntity;
			}
		}

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<CardCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			DataParameters dp = new DataParameters();

			switch (action)
			{
				// ApriServizioDH is async void, so this case returns before the gateway replies.
				case "ApriCentraleRischi":
					this.ApriServizioDH();
					break;

				// Save is matched here but does no work in this class.
				case "Save":
					break;
			}
		}

		private async void ApriServizioDH()
		{
			string link = "https://gateway.example/DHGateway";
			string decriptedPassword = string.Empty;

			// A digital-hub account sends its visible password through Encrypt, while any other
			// account sends the stored Password unchanged.
			if (this.Entity.IsDigitalHub)
			{
				decriptedPassword = EstroAF.Base64Helper.Encrypt(this.Entity.PasswordVisualizzata);
			}
			else
			{
				decriptedPassword = this.Entity.Password;
			}
			CentraleRischiEntity.CFOParam dhp = new CentraleRischiEntity.CFOParam();
			dhp.PartitaIva = this.Entity.PartitaIva;
			dhp.CodiceFiscale = this.Entity.CodiceFiscale;
			// The user name goes through Encrypt in every case, unlike the password, which depends
			// on IsDigitalHub.
			dhp.User = EstroAF.Base64Helper.Encrypt(this.Entity.UserNameVisualizzato);
			dhp.Password = decriptedPassword;

			System.Net.Http.HttpClient httpclient = new System.Net.Http.HttpClient();
			System.Net.Http.HttpContent content = HttpClientHelper.CreateJsonContent(dhp);

			DigitalHubServicesEntity.DHResult result;
			try
			{
				result = HttpClientHelper.Get<DigitalHubServicesEntity.DHResult>(await httpclient.PostAsync(link + "/api/DHGateway/CFO", content));
			}
			catch (Exception)
			{
				this.ClientCommand.ShowUserMessage(new TextItem("Accesso non Riuscito. E' possibile che il Nome Utente e/o la Password indicati non siano corretti, o che il servizio sia momentaneamente non disponibile. ", -1));
				return;
			}

			// Only an Esito that is exactly "OK" launches the Url.
			if (result.Esito == "OK")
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
