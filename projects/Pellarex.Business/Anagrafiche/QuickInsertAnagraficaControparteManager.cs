/*
 * Quick-insert modal for a counterparty record (client, supplier, lead, agent or carrier). Init
 * sets up the two deposit lookups, and load adapts the phone masks, the name label and the
 * editable fields to the entity's type and Terzista flag. Editing the partita IVA or the codice
 * fiscale triggers validation messages, and a search action fills the company data from a lookup
 * by partita IVA. OK sends the entity to the server and, on success, stores the new id and name so
 * the caller can pick them up.
 */
namespace Pellarex.Anagrafiche
{
	using Pellarex.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Core;
	using Pellarex.Enum;

	public class QuickInsertAnagraficaControparteManager : UIManagerBase
	{
		#region View elements 

		public TextControlDescriptor RagioneSociale { get; protected set; }
		public TextControlDescriptor Telefono { get; protected set; }
		public TextControlDescriptor Telefono2 { get; protected set; }
		public TextControlDescriptor Portatile { get; protected set; }
		public TextControlDescriptor Fax { get; protected set; }
		public TextControlDescriptor E_mailPec { get; protected set; }
		public TextControlDescriptor E_mailPecFatturazioneEl { get; protected set; }
		public ControlDescriptor EscludiDaInvioMail { get; protected set; }
		public ControlDescriptor Terzista { get; protected set; }
		public CodeControlDescriptor CodDepTerzista { get; protected set; }
		public CodeControlDescriptor CodDepAzienda { get; protected set; }

		#endregion
		#region Data property

		public QuickInsertAnagraficaControparteEntity Entity => (QuickInsertAnagraficaControparteEntity)this.mEntity;

		protected ModalCommand mServerCommand;
		#endregion

		#region View events

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<ModalCommand>();
			// Both deposit codes browse the "Depositi" view with different type filters, and they
			// start read-only until OnDataLoaded finds a terzista.
			this.CodDepTerzista.ViewName = "Depositi";
			this.CodDepTerzista.BrowserFilter = CodDepTerzista_BrowserFilter;
			this.CodDepTerzista.IsReadOnly = true;

			this.CodDepAzienda.ViewName = "Depositi";
			this.CodDepAzienda.BrowserFilter = CodDepAzienda_BrowserFilter;
			this.CodDepAzienda.IsReadOnly = true;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// The mask is applied to all four phone fields only when the entity's formatting
			// option is on.
			if (Entity.UtilizzaFormattazioneCampiTelefonici)
			{
				this.Telefono.Mask = "#00000000000000";
				this.Telefono2.Mask = "#00000000000000";
				this.Portatile.Mask = "#00000000000000";
				this.Fax.Mask = "#00000000000000";
			}


			// The label depends on the type, and a supplier reads differently when it is a
			// terzista. Any other type keeps its existing description.
			switch (this.Entity.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente:
					this.RagioneSociale.Description = "Ragione Sociale Cliente";
					break;
				case TipoAnagrafica.Fornitore:
					if (this.Entity.Terzista)
						this.RagioneSociale.Description = "Ragione Sociale Terzista";
					else
						this.RagioneSociale.Description = "Ragione Sociale Fornitore";
					break;
				case TipoAnagrafica.Lead:
					this.RagioneSociale.Description = "Ragione Sociale Lead";
					break;
				case TipoAnagrafica.Agente:
					this.RagioneSociale.Description = "Ragione Sociale Agente";
					break;
				case TipoAnagrafica.Vettore:
					this.RagioneSociale.Description = "Ragione Sociale Vettore";
					break;
			}

			// Agents and carriers get both email fields and the mail exclusion flag locked, while
			// a lead loses only the e-invoicing PEC.
			if (this.Entity.TipoAnagrafica == TipoAnagrafica.Agente || this.Entity.TipoAnagrafica == TipoAnagrafica.Vettore)
			{
				this.E_mailPec.IsReadOnly = true;
				this.E_mailPecFatturazioneEl.IsReadOnly = true;
				this.EscludiDaInvioMail.IsReadOnly = true;
			}

			if (this.Entity.TipoAnagrafica == TipoAnagrafica.Lead)
				this.E_mailPecFatturazioneEl.IsReadOnly = true;

			this.Terzista.IsReadOnly = true;

			// A terzista gets editable deposit codes, and every other record has the
			// "Impostazioni" container hidden.
			if (this.Entity.Terzista == true)
			{
				this.CodDepTerzista.IsReadOnly = false;
				this.CodDepAzienda.IsReadOnly = false;
			}
			else
				this.DynamicContainers.HiddenContainers.Add("Impostazioni");
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case nameof(Entity.Terzista):
					// Toggling Terzista clears both deposit codes, so no value chosen under the
					// previous setting survives.
					this.CodDepTerzista.IsReadOnly = !this.Entity.Terzista;
					this.CodDepAzienda.IsReadOnly = !this.Entity.Terzista;
					this.Entity.DepositoTerzista = string.Empty;
					this.Entity.DepositoAzienda = string.Empty;
					break;
				case nameof(Entity.PartitaIva):
					// The duplicate check needs a non-empty value, but the format check in
					// ChangePartitaIva runs even after the field is cleared.
					if (!string.IsNullOrEmpty(this.Entity.PartitaIva))
						this.ControlloPiva();
					this.ChangePartitaIva();
					break;
				case nameof(Entity.CodiceFiscale):
					// The value is uppercased before it is validated, so lowercase input is
					// accepted.
					this.Entity.CodiceFiscale = this.Entity.CodiceFiscale.ToUpper();
					this.ChangeCodiceFiscale();
					break;
			}
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "RicercaPartitaIVA":
					OnAction_RicercaPartitaIva();
					break;
				case UIActions.Command.Ok:
					// When the server returns messages, Result carries them. Otherwise PkValue
					// takes the returned IdAnagrafica, and both the edit and label values take the
					// company name.
					ResultEntity res = this.mServerCommand.ExecuteAction(action, Entity);

					if (res.HasMessages)
						Entity.Result = res;
					else
					{
						Entity.PkValue = res.Data.Get<int>("IdAnagrafica");
						Entity.EditValue = Entity.RagioneSociale;
						Entity.LabelValue = Entity.RagioneSociale;
					}

					break;
			}

			Entity.Result = this.Entity;
		}


		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "RicercaPartitaIVA":
					// Searching needs a non-empty partita IVA and a writable entity, and OK needs
					// only the latter.
					return !string.IsNullOrEmpty(this.Entity.PartitaIva) && this.Entity.IsReadOnly == false;
				case UIActions.Command.Ok:
					return this.Entity.IsReadOnly == false;
				default:
					return base.OnAllowAction(action);
			}
		}

		#endregion
		#region private methods

		private void CodDepTerzista_BrowserFilter(BrowserFilterArg filter)
		{
			// The terzista deposit lookup lists only PressoTerzi deposits, while the company one
			// below lists only ContoTerzi deposits.
			filter.Filters.Add(new DataParameter("Tipologia", "Tipologia", null, DataType.Int, Operator.Equal, (int)TipoDeposito.PressoTerzi));
		}
		private void CodDepAzienda_BrowserFilter(BrowserFilterArg filter)
		{
			filter.Filters.Add(new DataParameter("Tipologia", "Tipologia", null, DataType.Int, Operator.Equal, (int)TipoDeposito.ContoTerzi));
		}

		private void OnAction_RicercaPartitaIva()
		{
			// On success, six address and identity fields are overwritten. On failure, the
			// service's own message is shown if it has one, otherwise a generic text.
			RicercaPartitaIvaDH DHRes = AlbeTorCommon.GetAnagraficaDigitalHub(this.mServerCommand.AlbeTor, this.Entity.PartitaIva);
			if (DHRes.Success)
			{
				this.Entity.RagioneSociale = DHRes.RagioneSociale;
				this.Entity.CodiceFiscale = DHRes.CodiceFiscale;
				this.Entity.Indirizzo = DHRes.Indirizzo;
				this.Entity.Cap = DHRes.Cap;
				this.Entity.Citta = DHRes.Localita;
				this.Entity.Provincia = DHRes.Provincia;
			}
			else if (!string.IsNullOrEmpty(DHRes.Messaggio))
				this.ClientCommand.ShowUserMessage(new TextItem(DHRes.Messaggio, -1));
			else
				this.ClientCommand.ShowUserMessage(new TextItem("Non è possibile recuperare le informazioni dell'anagrafica richiesta", -1));
		}

		private void ControlloPiva()
		{
			MessageList msgList = new MessageList();

			// The server is given the record's id, partita IVA and type. A match becomes an error
			// bound to the PartitaIva field.
			var retVal = AlbeTorAnagrafica.GetControlloPartitaIva(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica, this.Entity.PartitaIva, this.Entity.TipoAnagrafica);

			if (retVal.EsistePartitaIva)
				msgList.Add(new MessageItem("Esiste già un'anagrafica con la stessa Partita Iva : " + Entity.PartitaIva, -1, nameof(QuickInsertAnagraficaControparteEntity.PartitaIva), MessageType.Error));

			if (!msgList.IsEmpty)
				base.ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), msgList);
		}

		private void ChangeCodiceFiscale()
		{
			MessageList list = new MessageList();

			CheckCodiceFiscale(list);

			if (!list.IsEmpty)
				this.ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), list);

		}

		/// <summary>
		/// Check methods only add to the list, and the Change wrappers show the dialog only when
		/// something was added.
		/// </summary>
		private void CheckCodiceFiscale(MessageList errorList)
		{
			if (!Common.UtilityGestionale.IsCodiceFiscaleOk(this.Entity.CodiceFiscale))
				errorList.Add(new MessageItem("Codice Fiscale errato", -1, nameof(this.Entity.CodiceFiscale), MessageType.Error));
		}

		private void ChangePartitaIva()
		{
			MessageList list = new MessageList();

			CheckPartitaIva(list);

			if (!list.IsEmpty)
				this.ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), list);

		}

		private void CheckPartitaIva(MessageList errorList)
		{
			if (!Common.UtilityGestionale.IsPartitaIVAOk(this.Entity.PartitaIva))
			{
				errorList.Add(new MessageItem("Partita Iva Errata", -1, nameof(this.Entity.PartitaIva), MessageType.Error));
			}
		}
		#endregion

	}
}
