/*
 * Drives a filter form that prints barcode labels from documents and lets the user open the
 * document behind a grid row. The selected document type decides which filter controls are
 * editable, which registry type is forced, and which lookup views feed the code fields.
 * OnDataLoaded and changes to the document type run OnDataChanged_TipologiaDocumento, which ends
 * by calling OnDataChanged_TipoAnagrafica and then ImpostaProprietaDocumento, so the later calls
 * can override earlier read-only flags. Refresh is checked in OnBeforeAction, sent to the server
 * command with the entity, and followed by column hiding and showing the results container. The
 * two copy-mode flags exclude each other, and either one locks the copy count.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using MessageItem = Pellarex.EstroAF.MessageItem;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Sits on the shared barcode-label manager and adds document filters, document-type rules and
	/// opening of the source document.
	/// </summary>
	public class StampaEtichetteBarCodeDocumentiManager : StampaEtichetteBarCodeManager
	{
		/// <summary>
		/// Casts the base mEntity to the document-specific entity; the cast throws if the base
		/// holds another entity type.
		/// </summary>
		public StampaEtichetteBarCodeDocumentiEntity Entity
		{
			get
			{
				return (StampaEtichetteBarCodeDocumentiEntity)this.mEntity;
			}
		}
		
		/// <summary>
		/// Control descriptors for the filter fields; this class changes only their IsReadOnly,
		/// ViewName and HiddenValues, and OnDataLoaded dereferences them, so they must be assigned
		/// before data is loaded.
		/// </summary>
		public NumericControlDescriptor NumeroCopie { get; protected set; }
		public ComboControlDescriptor TipoDocumento { get; protected set; }
		public NumericControlDescriptor NumeroRegistrazione { get; protected set; }
		public ControlDescriptor CopiePerColli { get; protected set; }

		public ComboControlDescriptor TipoAnagrafica { get; protected set; }
		public CodeControlDescriptor Anagrafica { get; protected set; }
		public CodeControlDescriptor CategoriaAnagrafica { get; protected set; }
		public DateControlDescriptor DatePresuntaConsegna { get; protected set; }
		public CodeControlDescriptor ProprietaDocumento { get; protected set; }
		public CodeControlDescriptor ClasseOrdine { get; protected set; }
		public CodeControlDescriptor StatoOrdine { get; protected set; }
		public CodeControlDescriptor Area { get; protected set; }
		public ControlDescriptor StatoDocumento { get; protected set; }
		public ControlDescriptor Priorita { get; protected set; }

		/// <summary>
		/// The two packing-list filters are made editable only when the document type is
		/// PackingList and are locked in every other branch.
		/// </summary>
		public ControlDescriptor StatoPackingList { get; protected set; }
		public ControlDescriptor TipoColloPackingList { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
		}

		/// <summary>
		/// Sets default lookup views before reapplying the type rules, so that types for which
		/// ImpostaProprietaDocumento sets no class or state view (e.g. DDTEmesso) keep
		/// CodClasseOrdiniAttivi and StatoOrdineATT.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			this.ClasseOrdine.ViewName = "CodClasseOrdiniAttivi";
			this.StatoOrdine.ViewName = "StatoOrdineATT";
			this.Area.ViewName = "Aree";

			// Reapplies the type-dependent state and the copy-count lock from the values loaded
			// into the entity.
			this.OnDataChanged_TipologiaDocumento();
			this.OnDataChanged_CopiePerQuantitaColli();
		}

		/// <summary>
		/// For Refresh, adds an error message bound to the TipologiaDocumento field when no
		/// document type is chosen.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messageList = base.OnBeforeAction(action);

			if (action == "Refresh")
			{
				if (this.Entity.TipologiaDocumento == TipologiaDocumento.Nessuno)
				{
					messageList.Add(new MessageItem("Impostare il Tipo Documento", -1, "TipologiaDocumento", MessageType.Error));
				}
			}

			return messageList;
		}

		/// <summary>
		/// CMVisualizzaDocumento is allowed with no current row, or when the row has a type and a
		/// non-zero id; a row of type DDTEmesso with IdDocumento 0 gives false. With no row the
		/// action runs but VisualizzaDocumento does nothing.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			RigaEtichetteBarCode rigaEtichetteBarCode = (RigaEtichetteBarCode)this.RigheEtichetteBarCode.CurrentItem;

			if (action == "CMVisualizzaDocumento")
			{
				return rigaEtichetteBarCode == null || ((rigaEtichetteBarCode.TipoDocumento != TipologiaDocumento.Nessuno) && (rigaEtichetteBarCode.IdDocumento != 0));
			}
			else
			{
				return base.OnAllowAction(action);
			}
		}

		/// <summary>
		/// Refresh runs the server action on the entity, then recomputes column visibility for the
		/// current type before showing the Risultati container. Cancel sets the entity's rows to
		/// null.
		/// </summary>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Refresh":
					
					mServerCommand.ExecuteAction("Refresh", this.Entity);
					this.ImpostaVisibilitaColonne();
					
					this.DynamicContainers.Show("Risultati");
					break;

				case "Cancel":
					this.Entity.RigheEtichetteBarCode = null;
					break;

				case "CMStampaEtichette":
					this.StampaEtichette();
					break;

				case "CMVisualizzaDocumento":
					this.VisualizzaDocumento();
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// The base handler runs first, and then only the copy flags, the document type and the
		/// registry type get extra handling here.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// The copy-count lock is computed before the other flag is cleared; this stays
				// correct because the flag just set to true already makes the OR in
				// OnDataChanged_CopiePerQuantitaColli true.
				case "CopiePerQuantita":
					this.OnDataChanged_CopiePerQuantitaColli();

					if (this.Entity.CopiePerQuantita)
					{
						this.Entity.CopiePerColli = false;
					}
					break;

				case "CopiePerColli":
					this.OnDataChanged_CopiePerQuantitaColli();

					if (this.Entity.CopiePerColli)
					{
						this.Entity.CopiePerQuantita = false;
					}
					break;

				// After the new type rules are applied, the registry id, registration number range
				// and category are reset, so filters chosen for the old type do not carry over.
				case "TipologiaDocumento":
					this.OnDataChanged_TipologiaDocumento();

					this.Entity.IdAnagrafica = 0;
					this.Entity.NumeroRegistrazioneDa = 0;
					this.Entity.NumeroRegistrazioneA = 0;
					this.Entity.CategoriaAnagrafica = null;
					break;

				// Switching registry type changes the Anagrafica lookup view, so the previously
				// chosen registry and category are reset.
				case "TipoAnagrafica":
					this.OnDataChanged_TipoAnagrafica();

					this.Entity.IdAnagrafica = 0;
					this.Entity.CategoriaAnagrafica = null;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Hides the package code column unless the type is PackingList. Here it is called only
		/// from Refresh, after the server action.
		/// </summary>
		protected override void ImpostaVisibilitaColonne()
		{
			base.ImpostaVisibilitaColonne();

			// occulto nella griglia i dati del collo se non richiesti
			if(this.Entity.TipologiaDocumento != TipologiaDocumento.PackingList)
			{
				this.RigheEtichetteBarCode.HiddenColumns.Add("CodiceCollo");
			}
		}

		/// <summary>
		/// Clears the hidden combo values first, so each branch builds the set of selectable
		/// registry types from empty.
		/// </summary>
		protected void OnDataChanged_TipologiaDocumento()
		{
			this.TipoAnagrafica.HiddenValues.Clear();

			switch (this.Entity.TipologiaDocumento)
			{
				// Offers leave Cliente, Lead and Terzista selectable with the combo editable;
				// Cliente is set as the default and the family as active cycle.
				case TipologiaDocumento.OffertaDiVendita:
					this.TipoAnagrafica.IsReadOnly = false;
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore);

					this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Cliente;
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;

					this.NumeroRegistrazione.IsReadOnly = true;
					this.CopiePerColli.IsReadOnly = false;

					this.DatePresuntaConsegna.IsReadOnly = false;
					this.ProprietaDocumento.IsReadOnly = false;
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					
					this.Area.IsReadOnly = false;
					
					this.StatoDocumento.IsReadOnly = false;
					this.Priorita.IsReadOnly = false;

					this.StatoPackingList.IsReadOnly = true;
					this.TipoColloPackingList.IsReadOnly = true;
					break;

				// Active-cycle documents hide every registry type except Cliente and lock the
				// combo on it.
				case TipologiaDocumento.OrdineDaCliente:
				case TipologiaDocumento.DDTEmesso:
				case TipologiaDocumento.FatturaEmessa:
				case TipologiaDocumento.NotaDiCreditoEmessa:
				case TipologiaDocumento.RicevutaFiscale:
				case TipologiaDocumento.Corrispettivo:
					this.TipoAnagrafica.IsReadOnly = true;
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Terzista);

					this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Cliente;
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;

					this.NumeroRegistrazione.IsReadOnly = true;
					this.CopiePerColli.IsReadOnly = false;

					this.DatePresuntaConsegna.IsReadOnly = false;
					this.ProprietaDocumento.IsReadOnly = false;
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					
					this.Area.IsReadOnly = false;

					this.StatoDocumento.IsReadOnly = false;
					this.Priorita.IsReadOnly = false;

					this.StatoPackingList.IsReadOnly = true;
					this.TipoColloPackingList.IsReadOnly = true;
					break;

				// A DDT issued to a supplier leaves only Fornitore selectable and sets the passive
				// family.
				case TipologiaDocumento.DDTEmessoAFornitore:
					this.TipoAnagrafica.IsReadOnly = true;
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Cliente);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Terzista);

					this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore;
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;

					this.NumeroRegistrazione.IsReadOnly = true;
					this.CopiePerColli.IsReadOnly = false;

					this.DatePresuntaConsegna.IsReadOnly = false;
					this.ProprietaDocumento.IsReadOnly = false;
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					
					this.Area.IsReadOnly = false;

					this.StatoDocumento.IsReadOnly = false;
					this.Priorita.IsReadOnly = false;

					this.StatoPackingList.IsReadOnly = true;
					this.TipoColloPackingList.IsReadOnly = true;
					break;

				// With the Terzisti module licensed, the combo is editable and Fornitore stays
				// selectable (listed as subcontractors by OnDataChanged_TipoAnagrafica); otherwise
				// only Cliente remains. Dates, order state, area, status and priority are locked,
				// and the packing-list filters are unlocked. CopiePerColli is locked, but its
				// value is not changed here.
				case TipologiaDocumento.PackingList:
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno);
									
					if(Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
					{
						this.TipoAnagrafica.IsReadOnly = false;
					}
					else
					{
						this.TipoAnagrafica.IsReadOnly = true;
						this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore);
					}
					
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Terzista);

					this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Cliente;
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;

					this.NumeroRegistrazione.IsReadOnly = true;
					this.CopiePerColli.IsReadOnly = true;

					this.DatePresuntaConsegna.IsReadOnly = true;
					this.ProprietaDocumento.IsReadOnly = false;
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = true;
					
					this.Area.IsReadOnly = true;

					this.StatoDocumento.IsReadOnly = true;
					this.Priorita.IsReadOnly = true;

					this.StatoPackingList.IsReadOnly = false;
					this.TipoColloPackingList.IsReadOnly = false;
					break;
					
				// Only Lead is hidden. An existing registry type is kept, and only Nessuno is
				// replaced by Terzista. This is the one branch that makes the registration number
				// editable, and it clears both delivery dates to the null date.
				case TipologiaDocumento.ChiusuraCarico:
					this.TipoAnagrafica.IsReadOnly = false;
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
				
					if(this.Entity.TipoAnagrafica == Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno)
					{
						this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Terzista;
					}
					
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.Terzismo;

					this.NumeroRegistrazione.IsReadOnly = false;
					this.CopiePerColli.IsReadOnly = true;

					this.DatePresuntaConsegna.IsReadOnly = true;
					this.Entity.DataPresuntaConsegnaDa = DBHelper.NullDateValue;
					this.Entity.DataPresuntaConsegnaA = DBHelper.NullDateValue;
					this.ProprietaDocumento.IsReadOnly = true;
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					
					this.Area.IsReadOnly = true;

					this.StatoDocumento.IsReadOnly = true;
					this.Priorita.IsReadOnly = true;

					this.StatoPackingList.IsReadOnly = true;
					this.TipoColloPackingList.IsReadOnly = true;
					break;

				// Passive documents allow only Fornitore. Unlike DDTEmessoAFornitore, Priorita is
				// locked here.
				case TipologiaDocumento.FatturaRicevuta:
				case TipologiaDocumento.NotaDiCreditoRicevuta:
				case TipologiaDocumento.OrdineAFornitore:
				case TipologiaDocumento.DDTRicevuto:
					this.TipoAnagrafica.IsReadOnly = true;
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Cliente);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
					this.TipoAnagrafica.HiddenValues.Add((int)Enum.TipoAnagraficaClienteFornitoreLeads.Terzista);

					this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore;
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;

					this.NumeroRegistrazione.IsReadOnly = true;
					this.CopiePerColli.IsReadOnly = false;

					this.DatePresuntaConsegna.IsReadOnly = false;
					this.ProprietaDocumento.IsReadOnly = false;
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					
					this.Area.IsReadOnly = false;

					this.StatoDocumento.IsReadOnly = false;
					this.Priorita.IsReadOnly = true;

					this.StatoPackingList.IsReadOnly = true;
					this.TipoColloPackingList.IsReadOnly = true;
					break;

				// Handles Nessuno and any type not listed above, such as FatturaEmessaProvvisoria.
				// Every filter is locked, the registry type and family are set to Nessuno, and
				// HiddenValues stays empty.
				default:
					this.TipoAnagrafica.IsReadOnly = true;
					this.Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Nessuno;
					this.Entity.TipoFamiglia = TipoFamigliaDocumento.Nessuno;

					this.CopiePerColli.IsReadOnly = true;

					this.DatePresuntaConsegna.IsReadOnly = true;
					this.Entity.DataPresuntaConsegnaDa = DBHelper.NullDateValue;
					this.Entity.DataPresuntaConsegnaA = DBHelper.NullDateValue;
					this.NumeroRegistrazione.IsReadOnly = true;
					this.ProprietaDocumento.IsReadOnly = true;
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					
					this.Area.IsReadOnly = true;


					this.StatoDocumento.IsReadOnly = true;
					this.Priorita.IsReadOnly = true;

					this.StatoPackingList.IsReadOnly = true;
					this.TipoColloPackingList.IsReadOnly = true;
					break;
			}

			// Runs after Entity.TipoAnagrafica is set, so the lookups follow the forced value.
			// ImpostaProprietaDocumento runs last and overrides the class and state flags:
			// DDTEmesso unlocks ClasseOrdine in its branch above, but ends up with it read-only.
			this.OnDataChanged_TipoAnagrafica();
			this.ImpostaProprietaDocumento();
		}

		/// <summary>
		/// Chooses the registry and category lookup views and their editability from the registry
		/// type. Terzista and Nessuno both fall into the default branch, which locks Anagrafica, so
		/// under ChiusuraCarico's default of Terzista the registry field is read-only.
		/// </summary>
		protected void OnDataChanged_TipoAnagrafica()
		{
			switch (this.Entity.TipoAnagrafica)
			{
				case Enum.TipoAnagraficaClienteFornitoreLeads.Cliente:
					this.Anagrafica.ViewName = "AnagraficaClienti";
					this.Anagrafica.IsReadOnly = false;

					this.CategoriaAnagrafica.ViewName = "CategorieClienti";
					this.CategoriaAnagrafica.IsReadOnly = false;
					break;

				case Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore:
					// For packing lists, the supplier type searches the subcontractor view instead
					// of the supplier view.
					if(this.Entity.TipologiaDocumento == TipologiaDocumento.PackingList)
					{
						this.Anagrafica.ViewName = "AnagraficaTerzisti";
					}
					else
					{
						this.Anagrafica.ViewName = "AnagraficaFornitori";
					}

					this.Anagrafica.IsReadOnly = false;

					this.CategoriaAnagrafica.ViewName = "CategorieFornitori";
					this.CategoriaAnagrafica.IsReadOnly = false;
					break;

				// Leads have no category filter, so the category is emptied and locked.
				case Enum.TipoAnagraficaClienteFornitoreLeads.Lead:
					this.Anagrafica.ViewName = "AnagraficaLeads";
					this.Anagrafica.IsReadOnly = false;

					this.Entity.CategoriaAnagrafica = string.Empty;
					this.CategoriaAnagrafica.ViewName = "CategorieClienti";
					this.CategoriaAnagrafica.IsReadOnly = true;
					break;

				default:
					this.Anagrafica.ViewName = "AnagraficaClienti";
					this.Anagrafica.IsReadOnly = true;

					this.CategoriaAnagrafica.ViewName = "CategorieClienti";
					this.CategoriaAnagrafica.IsReadOnly = true;
					break;
			}
		}

		/// <summary>
		/// Locks the manual copy count when copies come from quantities or from packages; when both
		/// flags are false it is editable.
		/// </summary>
		protected void OnDataChanged_CopiePerQuantitaColli()
		{
			this.NumeroCopie.IsReadOnly = this.Entity.CopiePerQuantita || this.Entity.CopiePerColli;
		}

		/// <summary>
		/// Maps the document type to its property lookup view and, for offers, orders and packing
		/// lists, to class and state views as well. Types that set no class view keep whatever view
		/// was set earlier, from OnDataLoaded or a previous type.
		/// </summary>
		protected void ImpostaProprietaDocumento()
		{
			switch (this.Entity.TipologiaDocumento)
			{
				case TipologiaDocumento.OffertaDiVendita:
					this.ProprietaDocumento.ViewName = "ProprietaOfferteDiVendita";
					this.ClasseOrdine.ViewName = "CodClasseOfferteVendita";
					this.StatoOrdine.ViewName = "StatoOfferta";
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					break;

				case TipologiaDocumento.OrdineDaCliente:
					this.ProprietaDocumento.ViewName = "ProprietaOrdineDaCliente";
					this.ClasseOrdine.ViewName = "CodClasseOrdiniAttivi";
					this.StatoOrdine.ViewName = "StatoOrdineATT";
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					break;

				case TipologiaDocumento.DDTEmesso:
					this.ProprietaDocumento.ViewName = "ProprietaDdtEmessi";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.DDTEmessoAFornitore:
					this.ProprietaDocumento.ViewName = "ProprietaDdtEmessiAFornitore";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;
					
				case TipologiaDocumento.FatturaEmessa:
					this.ProprietaDocumento.ViewName = "ProprietaFattureEmesse";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.FatturaEmessaProvvisoria:
					this.ProprietaDocumento.ViewName = "ProprietaFattureEmesseProvv";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;
					
				// The packing list gets a class view and an editable class filter, but no state
				// view; its state filter stays locked.
				case TipologiaDocumento.PackingList:
					this.ProprietaDocumento.ViewName = "ProprietaPackingList";
					this.ClasseOrdine.ViewName = "CodClassePackingList";
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = true;
					break;
				
				case TipologiaDocumento.NotaDiCreditoEmessa:
					this.ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoEmesse";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;
					
				case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
					this.ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoEmeProvv";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.RicevutaFiscale:
					this.ProprietaDocumento.ViewName = "ProprietaRicevuteFiscali";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.RicevutaFiscaleProvvisoria:
					this.ProprietaDocumento.ViewName = "ProprietaRicevuteFiscaliProvv";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.OrdineAFornitore:
					this.ProprietaDocumento.ViewName = "ProprietaOrdiniAFornitore";
					this.ClasseOrdine.ViewName = "CodClasseOrdiniPassivi";
					this.StatoOrdine.ViewName = "StatoOrdinePAS";
					this.ClasseOrdine.IsReadOnly = false;
					this.StatoOrdine.IsReadOnly = false;
					break;

				case TipologiaDocumento.DDTRicevuto:
					this.ProprietaDocumento.ViewName = "ProprietaDdtRicevuti";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.FatturaRicevuta:
					this.ProprietaDocumento.ViewName = "ProprietaFattureRicevute";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				case TipologiaDocumento.NotaDiCreditoRicevuta:
					this.ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicevute";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;

				// Types without a branch, including Nessuno and ChiusuraCarico, fall back to the
				// customer-order property view with class and state locked.
				default:
					this.ProprietaDocumento.ViewName = "ProprietaOrdineDaCliente";
					this.ClasseOrdine.IsReadOnly = true;
					this.StatoOrdine.IsReadOnly = true;
					break;
			}
		}

		/// <summary>
		/// Opens the card of the current grid row's document through the client command, keyed by
		/// IdDocumento; it does nothing when there is no current row.
		/// </summary>
		private void VisualizzaDocumento()
		{
			RigaEtichetteBarCode rigaEtichetteBarCode = (RigaEtichetteBarCode)this.RigheEtichetteBarCode.CurrentItem;

			if (rigaEtichetteBarCode != null)
			{
				switch (rigaEtichetteBarCode.TipoDocumento)
				{
					// The three stock-movement types open no card, the same as the default branch.
					case TipologiaDocumento.MovimentiMagazzinoM:
					case TipologiaDocumento.MovimentiMagazzinoP:
					case TipologiaDocumento.MovimentiMagazzinoC:
						break;

					// A load closure is shown through the stock-movements card.
					case TipologiaDocumento.ChiusuraCarico:
						this.ClientCommand.ShowCard("MovimentiMagazzino", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.OffertaDiVendita:
						this.ClientCommand.ShowCard("OfferteVendita", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.OrdineDaCliente:
						this.ClientCommand.ShowCard("OrdiniCliente", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.DDTEmesso:
						this.ClientCommand.ShowCard("DdtEmessi", rigaEtichetteBarCode.IdDocumento);
						break;
						
					case TipologiaDocumento.DDTEmessoAFornitore:
						this.ClientCommand.ShowCard("DdtEmessiAFornitore", rigaEtichetteBarCode.IdDocumento);
						break;
					
					case TipologiaDocumento.FatturaEmessa:
						this.ClientCommand.ShowCard("FattureEmesse", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.FatturaEmessaProvvisoria:
						this.ClientCommand.ShowCard("FattureEmesseProvvisorie", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.NotaDiCreditoEmessa:
						this.ClientCommand.ShowCard("NoteAccreditoEmesse", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
						this.ClientCommand.ShowCard("NoteAccreditoEmesseProvvisorie", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.RicevutaFiscale:
						this.ClientCommand.ShowCard("RicevuteFiscali", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.RicevutaFiscaleProvvisoria:
						this.ClientCommand.ShowCard("RicevuteFiscaliProvvisorie", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.OrdineAFornitore:
						this.ClientCommand.ShowCard("OrdiniFornitore", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.DDTRicevuto:
						this.ClientCommand.ShowCard("DdtRicevuti", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.FatturaRicevuta:
						this.ClientCommand.ShowCard("FattureRicevute", rigaEtichetteBarCode.IdDocumento);
						break;

					case TipologiaDocumento.NotaDiCreditoRicevuta:
						this.ClientCommand.ShowCard("NoteAccreditoRicevute", rigaEtichetteBarCode.IdDocumento);
						break;
					
					case TipologiaDocumento.PackingList:
						this.ClientCommand.ShowCard("PackingList", rigaEtichetteBarCode.IdDocumento);
						break;

					default:
						break;
				}
			}
		}
	}
}
