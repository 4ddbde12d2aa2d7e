/*
 * Drives a credit score dashboard. After data loads it warns when the stored trial end date is
 * before the application date, and when the current user is not valid or not authorised. The same
 * user check gates Refresh. The selected registry type decides which category lookup is editable,
 * and the other category is cleared. The open-record command picks the card view from the current
 * row's type. ApriAnticipay posts the VAT number and stored credentials as JSON to a remote
 * gateway and, on an "OK" reply, launches the returned URL as a process.
 */
using System;

using Pellarex.Enum;

using Pellarex.EstroAF;
using System.Net.Http;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
	public class CruscottoCreditScoreManager : UIManagerBase
	{
		/// <summary>
		/// Used only for Refresh, which reloads the dashboard data into Entity on the server side.
		/// </summary>
		protected DataViewCommand mServerCommand;

		public ListViewControlDescriptor RigheAnagrafiche { get; protected set; }

		public CodeControlDescriptor CategoriaClienti { get; protected set; }

		public CodeControlDescriptor CategoriaFornitori { get; protected set; }
		
		public new CruscottoCreditScoreEntity Entity { get { return (CruscottoCreditScoreEntity)this.mEntity; } }

		public CruscottoCreditScoreManager()
		{

		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<DataViewCommand>();
			CategoriaClienti.ViewName = "CategorieClienti";
			CategoriaFornitori.ViewName = "CategorieFornitori";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			CheckAperturaMaschera();

			ImpostaVisibilitaCategorieAnagrafiche();
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				// Refresh needs both a valid user and the view permission, the same pair
				// CheckAperturaMaschera warns about.
				case UIActions.Command.Refresh: return Entity.UtenteAnticipay.IsValid && Entity.UtenteAnticipay.AutorizzatoVisualizzazione;
				// OnAction_ApriAnagrafica reads the current row directly, so it is enabled only
				// when a row is selected.
				case UIActions.Command.CMApriAnagrafica: return RigheAnagrafiche.CurrentItem != null;
				default: return base.OnAllowAction(action);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			if (e.Property == nameof(Entity.TipoAnagrafica))
				ImpostaVisibilitaCategorieAnagrafiche();
		}

		protected override void OnAction(string action)
		{
			ResultEntity res = new ResultEntity();
			switch (action)
			{
				case UIActions.Command.Refresh: 
					mServerCommand.ExecuteAction(UIActions.Command.Refresh, Entity); break;
				case UIActions.Command.ApriAnticipay:
					ApriAnticipay(); break;
				case UIActions.Command.CMApriAnagrafica:
					OnAction_ApriAnagrafica(); break;
			}
		}

		private void CheckAperturaMaschera()
		{
			// A null date is skipped. For example, an end date one day before DataApplicazione
			// shows the notice, but the form still opens.
			if (!DBHelper.IsNullDate(Entity.ParametriAnticipay.DataFineTryAndBuy) && Entity.ParametriAnticipay.DataFineTryAndBuy < UserContext.Current.DataApplicazione)
				ClientCommand.ShowUserMessage(new TextItem("La licenza Try & Buy risulta scaduta. In caso sia già stata acquistata una licenza, per forzare l'aggiornamento aggiornare uno o più Credit Score dall'anagrafica o dall'apposito wizard"));

			// This check is independent of the date check, so both messages can appear on the same
			// load.
			if (!Entity.UtenteAnticipay.IsValid || !Entity.UtenteAnticipay.AutorizzatoVisualizzazione)
			{
				MessageList ml = new MessageList(new MessageItem[] { new MessageItem("Utente non abilitato alla visualizzazione dei Credit Score") });
				ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
			}
		}

		/// <summary>
		/// The request body carries the entity's VAT number plus the user name and password from
		/// ParametriAnticipay.
		/// </summary>
		private async void ApriAnticipay()
		{
			String gateway_url = @"https://gateway.example/DHGateway";
			AnticipayEntity.AnticipayParam anticipayParam = new AnticipayEntity.AnticipayParam();
			anticipayParam.PartitaIva = Entity.PartitaIva;
			anticipayParam.User = Entity.ParametriAnticipay.UserName;
			anticipayParam.Password = Entity.ParametriAnticipay.Password;
			HttpClient client = new HttpClient();
			HttpContent content = HttpClientHelper.CreateJsonContent(anticipayParam);
			HttpResponseMessage resultMessage;
			try
			{
				// Any exception from the post is reported with the same text as a non-OK reply,
				// and the method stops there.
				resultMessage = await client.PostAsync(gateway_url + "/api/DHGateway/Anticipay", content);
			}
			catch (Exception)
			{
				ClientCommand.ShowUserMessage(new TextItem("Accesso non riuscito. E' possibile che il Nome Utente e/o la Password indicati non siano corretti o che il servizio sia momentaneamente non disponibile"));
				return;
			}
			var result = HttpClientHelper.Get<AnticipayEntity.AnticipayResult>(resultMessage);
			// Only the exact string "OK" counts as success; the returned URL is then started
			// through ProcessHelper.RunProcess.
			if (result.Esito == "OK")
			{
				ProcessHelper.RunProcess(result.Url);
			}
			else
				ClientCommand.ShowUserMessage(new TextItem("Accesso non riuscito. E' possibile che il Nome Utente e/o la Password indicati non siano corretti o che il servizio sia momentaneamente non disponibile"));
		}

		/// <summary>
		/// Each type enables only its own category lookup and blanks the other category value, so a
		/// filter left from a different type is never kept. Tutti locks and blanks both. Values not
		/// listed leave both lookups as they are.
		/// </summary>
		private void ImpostaVisibilitaCategorieAnagrafiche()
		{
			switch (Entity.TipoAnagrafica)
			{
				case TipoAnagrafica.Tutti:
					CategoriaClienti.IsReadOnly = true;
					CategoriaFornitori.IsReadOnly = true;
					Entity.CategoriaClienti = String.Empty;
					Entity.CategoriaFornitori = String.Empty;
					break;
				case TipoAnagrafica.Cliente:
					CategoriaClienti.IsReadOnly = false;
					CategoriaFornitori.IsReadOnly = true;
					Entity.CategoriaFornitori = String.Empty;
					break;
				case TipoAnagrafica.Fornitore:
					CategoriaClienti.IsReadOnly = true;
					CategoriaFornitori.IsReadOnly = false;
					Entity.CategoriaClienti = String.Empty;
					break;
			}
		}

		private void OnAction_ApriAnagrafica()
		{
			RigaAnagraficaAnticipay rigaCorrente = RigheAnagrafiche.CurrentItem as RigaAnagraficaAnticipay;
			// Lead rows open the leads card. Any other type opens nothing.
			switch(rigaCorrente.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente: 
					ClientCommand.ShowCard("AnagraficaClienti", rigaCorrente.IdAnagrafica); break;
				case TipoAnagrafica.Fornitore: 
					ClientCommand.ShowCard("AnagraficaFornitori", rigaCorrente.IdAnagrafica); break;
				case TipoAnagrafica.Lead: 
					ClientCommand.ShowCard("AnagraficaLeads", rigaCorrente.IdAnagrafica); break;
			}
		}
	}
}
