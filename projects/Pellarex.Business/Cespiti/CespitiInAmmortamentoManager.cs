/*
 * Drives two asset cards: one for an asset under depreciation and one for an asset class with its
 * subclass rows. In the depreciation card, OnInit wires grid, list and lookup handlers and creates
 * the server command used for every lookup. OnDataLoaded and OnDataChanged then derive read-only
 * flags, hidden columns and hidden containers from the entity, and edits cascade into dependent
 * fields such as dates, percentages and defaults. The DynamicContainers.HiddenContainers set is
 * shared by several helpers, and GestisciDynamicContainers rebuilds it from scratch. The
 * "QuoteAmmortamento" action packs entity values into parameters for a modal and stores the result
 * back on the entity.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// Card manager for an asset under depreciation; its control descriptors are bound by the base
	/// class, and the handlers below keep them consistent with the entity.
	/// </summary>
	public class CespitiInAmmortamentoManager : UIManagerBase
	{
		#region public properties
		public GridControlDescriptor Matricole{get; protected set;}
		public ListViewControlDescriptor MovimentiCespiti { get; protected set; }

		public CodeControlDescriptor Categoria{get; protected set;}

		public CodeControlDescriptor SottoClasse { get; protected set; }

		public CodeControlDescriptor AnagraficaCespite { get; protected set; }

		public ControlDescriptor AbilitaAmmortamentoCivilistico { get; protected set; }

		public ControlDescriptor TipoAmmortamento { get; protected set; }

		public ControlDescriptor AbilitaAmmortamentoFiscale { get; protected set; }

		public ControlDescriptor AVitaUtile { get; protected set; }

		public ControlDescriptor APercentuale { get; protected set; }

		public ListViewControlDescriptor Ammortamenti { get; protected set; }
		
		#region analitica

		public CodeControlDescriptor ModelloRipartoAnalitico { get; protected set; }

		public CodeControlDescriptor CentroDiCosto { get; protected set; }

		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

		public CodeControlDescriptor ContoAnaliticoCDC { get; protected set; }

		public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }

		public CodeControlDescriptor Sottocommessa { get; protected set; }

		public CodeControlDescriptor Commessa { get; protected set; }
		#endregion

		#region entity
		/// <summary>
		/// Uses an "as" cast, so this is null if the loaded entity is of another type.
		/// </summary>
		public CespitiInAmmortamentoEntity Entity
		{
			get
			{
				return mEntity as CespitiInAmmortamentoEntity;
			}
		}
		#endregion

		#endregion

		#region command
		/// <summary>
		/// Created once in OnInit; its AlbeTor is passed to every category, asset, cost-centre and
		/// job lookup below, so none of them can run before OnInit.
		/// </summary>
		protected CardCommand mServerCommand;
		#endregion

		#region life cycle
		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

			// Serial-number grid edits, movement-list selection and subclass lookups are routed to
			// the handlers in the event handlers region.
			Matricole.BeforeDataEdit = Matricole_BeforeDataEdit;
			MovimentiCespiti.UserSelect = MovimentiCespiti_UserSelect;
			SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;

			Categoria.ViewName = "CategorieCespiti";
			SottoClasse.ViewName = "SottoClasseCespiti";
			AnagraficaCespite.ViewName = "AnagraficaCespiti";

			#region analitica
			ModelloRipartoAnalitico.ViewName = "ModelliRiparto";

			CentroDiCosto.ViewName = "CentriCosto";
			SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
			// The sub-centre lookup is narrowed to the chosen cost centre, just as the subclass
			// lookup is narrowed to the class.
			SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

			ContoAnaliticoCDC.ViewName = "PianoContiAnaliticoSottCDC";
			ContoAnaliticoCDC.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
			ContoAnaliticoCDC.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			// Both analytic-account lookups share one filter, which only adds validity-date
			// conditions when the entity enables them.
			ContoAnaliticoCDC.BrowserFilter = ContoAnaliticoDefault_BrowserFilter;

			ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
			ContoAnaliticoCommessa.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
			ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnaliticoCommessa.BrowserFilter = ContoAnaliticoDefault_BrowserFilter;

			Commessa.ViewName = "Commesse";
			Commessa.BrowserFilter = Commessa_BrowserFilter;
			Sottocommessa.ViewName = "SottoCommesse";
			Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
			#endregion
		}

		/// <summary>
		/// Rebuilds all visual state from a freshly loaded entity; the later steps depend on the
		/// entity already carrying its category and depreciation type.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			VisualizzaMatricole();
			VisualizzaAmmortamentiEffettuati();
			VisualizzaMovimentiCespiti();

			// Once a definitive depreciation exists, category and depreciation type can no longer
			// change.
			Categoria.IsReadOnly = Entity.EsisteAmmortamentoDefinitivo;
			TipoAmmortamento.IsReadOnly = Entity.EsisteAmmortamentoDefinitivo;

			// Dependent codes (subclass, sub-centre, sub-job) are editable only when their parent
			// code is filled.
			SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);

			#region dati analitici
			SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
			#endregion

			AbilitaAmmortamentoCivilistico.IsReadOnly = Entity.EsisteAmmortamentoDefinitivoDoppioBinario;
			// Fiscal depreciation cannot be toggled for the Finanziario type;
			// GestisciDynamicContainers applies the same rule again.
			AbilitaAmmortamentoFiscale.IsReadOnly = Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario;
			// VisualizzaAmmortamentiEffettuati above is overridden here, because
			// GestisciDynamicContainers clears the hidden set and adds back the fiscal/financial
			// container state itself.
			GestisciDynamicContainers();
			AbilitaCivilistico();

			GesticiAbilitazioneRigheAmmortamenti();

			AggiornaTotali();
		}

		/// <summary>
		/// Reacts to a single edited property and cascades into dependent fields; assigning entity
		/// properties here may raise further change events for those properties.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case nameof(Entity.Classe):
					SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
					// The subclass is filtered by class in SottoClasse_BrowserFilter, so a class
					// change invalidates it.
					Entity.Sottoclasse = string.Empty;
					break;
				case nameof(Entity.AnagraficaCespite):
					if (!string.IsNullOrWhiteSpace(Entity.AnagraficaCespite))
					{
						// Loads the chosen asset registry record into the entity, then refreshes
						// everything that depends on its category; after that the registry code is
						// locked.
						Entity.SetAnagraficaCespite(AlbeTorCespiti.GetAnagraficaCespiti(mServerCommand.AlbeTor, Entity.AnagraficaCespite));
						AggiornaInfoCategoria();
						AbilitaCivilistico();
						VisualizzaMatricole();
						GestisciDynamicContainers();

						AnagraficaCespite.IsReadOnly = true;
						SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
					}
					break;
				case nameof(Entity.Categoria):
					AggiornaInfoCategoria();
					VisualizzaMatricole();
					VisualizzaMovimentiCespiti();
					AbilitaCivilistico();
					break;
				// Keeps the statutory percentage following the fiscal one while it is unset or
				// still equal to the previous fiscal value; e.g. fiscal 10 to 12 with statutory 10
				// gives statutory 12, while statutory 8 stays 8. Assets managed by useful life are
				// skipped.
				case nameof(Entity.PercentualeFiscale):
					if (Entity.CategorieCespitiEDI.GestitoAVitaUtile == false && (Entity.PercentualeCivilistica == 0 || Entity.PercentualeCivilistica == ((decimal)e.OldValue)))
					{
						Entity.PercentualeCivilistica = Entity.PercentualeFiscale;
					}
					break;
				case nameof(Entity.AbilitaAmmortamentoCivilistico):
					// Statutory quotas computed earlier no longer apply once the flag changes, so
					// they are dropped before SetDatiCivilistici runs.
					if (Entity.QuoteAmmortamentoCespiti != null)
					{
						Entity.QuoteAmmortamentoCespiti.QuoteCivilistiche = null;
					}
					Entity.SetDatiCivilistici();
					VisualizzaMovimentiCespiti();
					AbilitaCivilistico();
					break;
				case nameof(Entity.TipoAmmortamento):
					// Finanziario zeroes the deductible and fiscal percentages and switches off
					// and locks statutory depreciation; any other type restores both percentages
					// from the category.
					if (Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
					{
						Entity.PercentualeDeducibile = 0;
						Entity.PercentualeFiscale = 0;
						AbilitaAmmortamentoCivilistico.IsReadOnly = true;
						Entity.AbilitaAmmortamentoCivilistico = false;
					}
					else
					{
						AbilitaAmmortamentoCivilistico.IsReadOnly = Entity.EsisteAmmortamentoDefinitivoDoppioBinario;
						Entity.PercentualeDeducibile = Entity.CategorieCespitiEDI.PercentualeDeducibile;
						Entity.PercentualeFiscale = Entity.CategorieCespitiEDI.PercentualeFiscale;
					}
					GestisciDynamicContainers();
					break;
				// The duration counts days inclusively: start 1 January with duration 365 gives 1
				// January plus 364 days, i.e. 31 December in a non-leap year; duration 0 makes the
				// end equal the start.
				case nameof(Entity.DataInizioVitaUtile):
					if (!DBHelper.IsNullDate(Entity.DataInizioVitaUtile))
					{
						if (Entity.DurataVitaUtile == 0)
						{
							Entity.DataFineVitaUtile = Entity.DataInizioVitaUtile;
						}
						else
						{
							Entity.DataFineVitaUtile = Entity.DataInizioVitaUtile.AddDays(Entity.DurataVitaUtile - 1);
						}
						
					}
					break;
				case nameof(Entity.DurataVitaUtile):
					// A zero duration leaves the end date untouched here, unlike a start-date
					// change.
					if (Entity.DurataVitaUtile != 0 && !DBHelper.IsNullDate(Entity.DataInizioVitaUtile))
					{
						Entity.DataFineVitaUtile = Entity.DataInizioVitaUtile.AddDays(Entity.DurataVitaUtile - 1);
					}
					break;
				case nameof(Entity.DataFineVitaUtile):
					if (!DBHelper.IsNullDate(Entity.DataInizioVitaUtile) && !DBHelper.IsNullDate(Entity.DataFineVitaUtile))
					{
						// Inverse of the start-date rule: 1 January to 31 December gives 364 days
						// plus 1, i.e. 365.
						Entity.DurataVitaUtile = (short)(Entity.DataFineVitaUtile.Subtract(Entity.DataInizioVitaUtile).Days + 1);
					}
					break;
				case nameof(Entity.CentroDiCosto):
					OnDataChanged_CentroDiCosto();
					break;
				case nameof(Entity.Commessa):
					OnDataChanged_Commessa();
					break;
				default:
					break;
			}
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "QuoteAmmortamento":
					ApriCalcoloQuote();
					break;
			}	
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "QuoteAmmortamento":
					// The quota calculation needs a card with entity state other than None and a
					// depreciation type other than Nessuno.
					if (Entity.EntityState == CardEntityState.None) return false;
					if (Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Nessuno) return false;
					return true;
				case "AmmortamentoCivilistico":
					// The statutory action follows the entity flag directly.
					return Entity.AbilitaAmmortamentoCivilistico;
				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			switch (action)
			{
				// The asset registry code can be chosen only on insert; on modify it stays locked,
				// matching the lock applied after a registry is picked.
				case "Modify":
					AnagraficaCespite.IsReadOnly = true;
					break;
				case "Insert":
					AnagraficaCespite.IsReadOnly = false;
					break;
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// Delete of an asset entered from the historical asset data returns only a warning
			// message; other actions use the base checks.
			if (action == "Delete")
			{
				MessageList msg = new MessageList();

				if (!Entity.DaPregressoSpeseManutenzione && Entity.MovimentatoInPregressoCespiti)
				{
					msg.Add(new MessageItem("Il cespite è stato inserito dal Pregresso Cespiti. La cancellazione deve essere effettuata dal pregresso", 
						-1, MessageType.Warning));
				}

				return msg;
			}

			return base.OnBeforeAction(action);
		}
		#endregion
		#region private methods
		/// <summary>
		/// The days-in-period column of the depreciation list is shown only for categories managed
		/// by useful life, or when no category is loaded.
		/// </summary>
		private void GesticiAbilitazioneRigheAmmortamenti()
		{
			Ammortamenti.HiddenColumns.Clear();

			if (Entity.CategorieCespitiEDI != null && Entity.CategorieCespitiEDI.GestitoAVitaUtile == false)
			{
				Ammortamenti.HiddenColumns.Add("NumeroGiorniEsercizio");
			}
		}
	
		/// <summary>
		/// Gestisce l'abilitazione dei campi per la parte civilistico dell'ammortamento
		/// </summary>
		private void AbilitaCivilistico()
		{
			// Exactly one of useful life or percentage is editable when statutory depreciation is
			// on, chosen by the category; with it off both are locked.
			if (Entity.AbilitaAmmortamentoCivilistico)
			{
				if (Entity.CategorieCespitiEDI.GestitoAVitaUtile)
				{
					// Useful-life fields lock only when a definitive depreciation exists and both
					// start and end dates are set.
					AVitaUtile.IsReadOnly = Entity.EsisteAmmortamentoDefinitivo == true && !DBHelper.IsNullDate(Entity.DataInizioVitaUtile)
																			  && !DBHelper.IsNullDate(Entity.DataFineVitaUtile) == true;
					APercentuale.IsReadOnly = true;
				}
				else
				{
					AVitaUtile.IsReadOnly = true;
					APercentuale.IsReadOnly = false;
				}

			}
			else
			{
				AVitaUtile.IsReadOnly = true;
				APercentuale.IsReadOnly = true;
			}

			GestisciDynamicContainers();
		}

		private void AggiornaTotali()
		{
			Entity.TotAmmtiCivilisticiEsercizioPrec = Entity.DatiStoriciCespiteEDI.AmmortamentoBilancio;
			// Previous-period statutory fund is depreciation plus fund change minus disposed fund,
			// and the residual is cost minus that fund; e.g. 400 + 50 - 30 = 420, and cost 1000
			// leaves 580.
			Entity.TotFondoCivilisticoEsercizioPrec = Entity.DatiStoriciCespiteEDI.AmmortamentoBilancio + Entity.DatiStoriciCespiteEDI.VariazioneFondoBil - Entity.DatiStoriciCespiteEDI.FondoDismessoBil;
			Entity.CostoStoricoEsercizioPrec = Entity.DatiStoriciCespiteEDI.CostoStorico;
			Entity.TotResiduoCivilisticoEsercizioPrec = Entity.CostoStoricoEsercizioPrec - Entity.TotFondoCivilisticoEsercizioPrec;
		}

		private void GestisciDynamicContainers()
		{
			// Clearing also unhides containers added elsewhere, so the "Matricole" state is
			// applied again. Only the containers added below stay hidden after this call.
			DynamicContainers.HiddenContainers.Clear();
			VisualizzaMatricole();

			// Exactly one of the fiscal and financial depreciation containers stays visible,
			// chosen by the depreciation type.
			if (Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
			{
				AbilitaAmmortamentoFiscale.IsReadOnly = true;
				DynamicContainers.HiddenContainers.Add("AmmortamentiEffettuati");
			}
			else
			{
				AbilitaAmmortamentoFiscale.IsReadOnly = false;
				DynamicContainers.HiddenContainers.Add("AmmortamentiEffettuatiFinanziari");
			}

			if (!Entity.AbilitaAmmortamentoCivilistico)
			{
				DynamicContainers.HiddenContainers.Add("AmmortamentiEffettuatiCivilistici");
			}
		}

		private void AggiornaInfoCategoria()
		{
			// Fetched before the check below, but only applied after it, so the check still sees
			// the previous category.
			CategorieCespiti x = AlbeTorCommon.GetCategorieCespiti(mServerCommand.AlbeTor, Entity.Categoria);

			// Warns only when an already-modified card was on a serial-number category, because
			// existing serial numbers keep the old category.
			if (Entity.CategorieCespitiEDI != null
				&& Entity.EntityState == CardEntityState.Modified
				&& Entity.CategorieCespitiEDI.TipoCespite == TipologiaCespite.ConMatricola)
			{
				ClientCommand.ShowUserMessage(new TextItem("Se al cespite erano collegate delle matricole, queste hanno ancora il riferimento alla categoria precedente.\n " +
					"Si consiglia di utilizzare il Batch di Generazione matricole per aggiornare le informazioni.", -1), UserMessageButton.OK);
			}

			Entity.SetCategoriaCespite(x);
		}

		/// <summary>
		/// The serial-number container is hidden for categories without serial numbers; with no
		/// category loaded it is shown.
		/// </summary>
		private void VisualizzaMatricole()
		{
			if (Entity.CategorieCespitiEDI != null && Entity.CategorieCespitiEDI.TipoCespite != TipologiaCespite.ConMatricola)
			{
				DynamicContainers.HiddenContainers.Add("Matricole");
			}
			else
			{
				DynamicContainers.HiddenContainers.Remove("Matricole");
			}
		}

		/// <summary>
		/// The statutory value column of the movement list follows the statutory depreciation flag.
		/// </summary>
		private void VisualizzaMovimentiCespiti()
		{
			if (Entity.AbilitaAmmortamentoCivilistico)
			{
				MovimentiCespiti.HiddenColumns.Remove(nameof(RigaMovimentiCespite.ValoreCivilistico));
			}
			else
			{
				MovimentiCespiti.HiddenColumns.Add(nameof(RigaMovimentiCespite.ValoreCivilistico));
			}
		}

		/// <summary>
		/// Visualizza per il cespite la scheda relativa per finanziario o fsicale
		/// </summary>
		private void VisualizzaAmmortamentiEffettuati()
		{
			if (Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
			{
				DynamicContainers.HiddenContainers.Add("AmmortamentiEffettuati");
				DynamicContainers.HiddenContainers.Remove("AmmortamentiEffettuatiFinanziari");
			}
			else
			{
				DynamicContainers.HiddenContainers.Add("AmmortamentiEffettuatiFinanziari");
				DynamicContainers.HiddenContainers.Remove("AmmortamentiEffettuati");
			}
		}

		/// <summary>
		/// Apre la scheda del calcolo delle quote ammortamento
		/// </summary>
		private void ApriCalcoloQuote()
		{
			// The modal receives a snapshot of the entity; a null result leaves the entity's
			// quotas untouched.
			ParametriQuoteAmmortamento parametri = RecuperaParametriAmmortamento();

			var result = ClientCommand.ShowModal<QuoteAmmortamentoResult>("CalcoloQuoteAmmortamento",
				null, null, parametri, Entity.EntityState == CardEntityState.None);

			if (result != null)
			{
				Entity.SetQuoteAmmortamentoCespiti(result);
			}
		}

		/// <summary>
		/// Copies dates, percentages and category settings from the entity; the category must
		/// already be loaded, as its fields are read directly.
		/// </summary>
		private ParametriQuoteAmmortamento RecuperaParametriAmmortamento()
		{
			ParametriQuoteAmmortamento parametri = new ParametriQuoteAmmortamento();
			parametri.CodCespite = Entity.CodiceCespite;
			parametri.Esercizio = Entity.Esercizio;
			parametri.PercentualeCivilistica = Entity.PercentualeCivilistica;
			parametri.TipoCespite = Entity.CategorieCespitiEDI.TipoCespite;
			parametri.GestitoAVitaUtile = Entity.CategorieCespitiEDI.GestitoAVitaUtile;
			parametri.DataAcquisto = Entity.DataAcquisto;
			parametri.DateInizioVitaUtile = Entity.DataInizioVitaUtile;
			parametri.DateFineVitaUtile = Entity.DataFineVitaUtile;
			parametri.DurataVitaUtile = Entity.DurataVitaUtile;
			parametri.AbilitaAmmtoCivilistico = Entity.AbilitaAmmortamentoCivilistico;
			parametri.PercentualeFiscale = Entity.PercentualeFiscale;

			// Existing quotas are passed on so the calculation starts from them; without any, the
			// parameter lists keep their defaults.
			if (Entity.QuoteAmmortamentoCespiti != null)
			{
				parametri.quoteFiscali = Entity.QuoteAmmortamentoCespiti.QuoteFiscali;
				parametri.quoteCivilistiche = Entity.QuoteAmmortamentoCespiti.QuoteCivilistiche;
				parametri.quoteFinanziarie = Entity.QuoteAmmortamentoCespiti.QuoteFinanziarie;
			}

			parametri.AmmortamentoDefinitivo = Entity.AmmortamentoEsercizioCorrenteDefinitivo;

			parametri.PercentualePrimoEsercizioFiscale = Entity.CategorieCespitiEDI.PercentualePrimoEsercizio;
			parametri.PercentualePrimoEsercizioCivilistico = Entity.CategorieCespitiEDI.PercentualePrimoEsercizioCivilistica;

			parametri.DaDeterminazioneQuote = false;
			// The fiscal and financial flags are exclusive; for Nessuno both are false, though the
			// action is not allowed then.
			parametri.AbilitaFiscale = Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale;
			parametri.AbilitaFinanziario = Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario;
			parametri.TipoAmmortamento = Entity.TipoAmmortamento;

			return parametri;
		}
		#endregion
		#region event handlers

		/// <summary>
		/// Picks the cost centre's default sub-centre, or clears the sub-centre when the centre is
		/// empty or has no default.
		/// </summary>
		private void OnDataChanged_CentroDiCosto()
		{
			SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				Pellarex.Analitica.CentroDiCosto cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);

				if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
				{
					Entity.Sottocentro = cdc.SottoCentroDefault;
				}
				else
				{
					Entity.Sottocentro = string.Empty;
				}
			}
			else
			{
				Entity.Sottocentro = string.Empty;
			}
		}

		/// <summary>
		/// Same pattern for jobs: the job's default sub-job is copied, otherwise the sub-job is
		/// cleared.
		/// </summary>
		private void OnDataChanged_Commessa()
		{
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				Pellarex.Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);

				if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
				{
					Entity.Sottocommessa = commessa.SottoCommessaDefault;
				}
				else
				{
					Entity.Sottocommessa = string.Empty;
				}
			}
			else
			{
				Entity.Sottocommessa = string.Empty;
			}
		}

		/// <summary>
		/// Gestisce l'editing delle matricole
		/// </summary>
		/// <param name="arg"></param>
		private void Matricole_BeforeDataEdit(BeforeDataEditArg arg)
		{
			var item = arg.CurrentItem;

			switch (arg.Property)
			{
				case "Matricola":
				case "Dismesso":
				case "NumeroSerieGenerale":
					arg.CancelMessage = new TextItem("Impossibile Modificare il valore", -1);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Apre la scheda del movimento specifico relativo al movimento cespiti selezionato
		/// </summary>
		/// <param name="arg"></param>
		private void MovimentiCespiti_UserSelect(UserSelectArg arg)
		{
			// The movement list stays open while the movement card is shown.
			arg.CloseWindow = false;

			var selectedItem = MovimentiCespiti.CurrentItem as RigaMovimentiCespite;
			if (selectedItem == null) return;

			// The card opened is named after the property, i.e. "MovimentiCespiti", keyed by the
			// movement id.
			string uimanageName = nameof(MovimentiCespiti);

			ClientCommand.ShowCard(uimanageName, selectedItem.IdMovCespite);
		}

		private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
		{
			// Restricts subclasses to those of the entity's current class.
			arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
		}

		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				// With no cost centre set, no filter is added here; the field is then read-only
				// anyway.
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
			}
		}

		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
		}

		private void ContoAnaliticoDefault_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				// The where pattern ORs the two named parameters, so accounts whose validity end
				// is on or after the application date or is null pass.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				// Jobs must be valid on the application date or have no end date, be in a state
				// other than "Chiusa" or have no state, and have the closed flag equal to 0.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaVuota) AND (CodStato OR CodStatoVuoto) AND Chiusa";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
				arg.Filters.Add(new DataParameter("CodStato", "CodStato", "ANACommesse", DataType.String, Operator.NotEqual, "Chiusa"));
				arg.Filters.Add(new DataParameter("CodStatoVuoto", "CodStato", "ANACommesse", DataType.String, Operator.Equal, null));
				arg.Filters.Add(new DataParameter("Chiusa", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, 0));
			}
		}
		#endregion
	}

	/// <summary>
	/// Card manager for an asset class whose grid holds its subclass rows.
	/// </summary>
	public class ClasseCespitiManager : UIManagerBase
	{
		#region public properties
		public GridControlDescriptor Righe{get; protected set;}

		#endregion

		#region entity
		public ClasseCespitiEntity Entity
		{
			get
			{
				return (ClasseCespitiEntity)mEntity;
			}
		}
		#endregion

		#region command
		protected CardCommand mServerCommand;
		#endregion

		#region life cycle
		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

			Righe.BeforeDelete = Righe_BeforeDelete;
		}

		/// <summary>
		/// Blocks deleting a subclass row that has already been used in movements; rows of other
		/// types are left to the grid.
		/// </summary>
		private void Righe_BeforeDelete(BeforeDeleteArg arg)
		{
			var item = arg.CurrentItem as SottoClasseCespitiRiga;
			if (item == null) return;

			if (item.CodiceMovimentato)
			{
				arg.CancelMessage = new TextItem("Non è possibile cancellare la riga, in quanto la sottoclasse è già stata movimentata", -1);
				return;
			}
		}

		#endregion
	}


}
