/*
 * Drives the client master-data card: it configures lookup controls, decides which actions are
 * allowed and runs them, and keeps the read-only state of many controls in step with the loaded
 * client. OnInit sets view names and browser filters. OnDataLoaded and OnAfterAction recompute
 * control states through the private helpers (ControllaConai, ChangePersonaFisica, AbilitaDestini,
 * AbilitaControlliRID, AbilitaControlliDocFinance). OnDataChanged and OnDataSlaveChanged react to
 * single field edits by clearing or deriving dependent values, then call the same helpers. All of
 * them share the Entity and its AltriDati together with the control descriptors, and
 * ClienteDestinoSincronizzato locks most fields through AbilitaDestini and ControlliDestino.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Trasporti;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Card manager for client records, built on the counterpart manager; it only adds
	/// client-specific control rules on top of the base hooks it overrides.
	/// </summary>
	public class AnagraficaClientiManager : AnagraficaControparteManager  
	{
		/// <summary>
		/// None of these descriptors is assigned in this class; they are configured in OnInit, and
		/// their IsReadOnly flags are toggled by the enabling helpers below.
		/// </summary>
		public ControlDescriptor TipoSequenza { get; protected set; }
		public ControlDescriptor CodClienteDebitore { get; protected set; }
		public ControlDescriptor ClienteEsente { get; protected set; }
		public ControlDescriptor Conai { get; protected set; }
		public CodeControlDescriptor BloccoSollecito { get; protected set; }
		public ControlDescriptor DatiNascita { get; protected set; }
		public ControlDescriptor CodiceDestinatario { get; protected set; }
		/// <summary>
		/// Forced read-only once in OnInit and never re-enabled anywhere in this class.
		/// </summary>
		public ControlDescriptor ReadOnly { get; protected set; }
		public ControlDescriptor RitenutaAccontoAttiva { get; protected set; }
		public ControlDescriptor SoggettoRitenutaAccontoAttiva { get; protected set; }
		public ControlDescriptor GiorniRitardoDF { get; protected set; }
		public CodeControlDescriptor IdAgente { get; protected set; }
		public CodeControlDescriptor IdAgente2 { get; protected set; }
		public CodeControlDescriptor RatingDF { get; protected set; }
		public CodeControlDescriptor VoceFinanziariaDF { get; protected set; }
		public GridControlDescriptor Destini { get; protected set; }
		public ChecklistControlDescriptor Parametri { get; protected set; }
		public CodeControlDescriptor CondizioniGeneraliFornitura { get; protected set; }
		public CodeControlDescriptor RigheDestini_RagioneSociale { get; protected set; }
		public CodeControlDescriptor CodDepContoTerzi { get; protected set; }
		public ComboControlDescriptor TipoIncasso { get; protected set; }
		public ControlDescriptor FlagFluida { get; protected set; }
		public CodeControlDescriptor CategoriaClassificazioniClientiMacro { get; protected set; }
		public CodeControlDescriptor CategoriaClassificazioniClienti { get; protected set; }
		public CodeControlDescriptor CategoriaClassificazioniClientiSotto { get; protected set; }
		public GridControlDescriptor RigheServiziSpedizione { get; protected set; }
		public ControlDescriptor AutorizzaRID { get; protected set; }
		public DateControlDescriptor DataSottoscrizione { get; protected set; }
		public ComboControlDescriptor PosizioniRiferimento { get; protected set; }
		public ComboControlDescriptor GiornoDa1 { get; protected set; }
		public ComboControlDescriptor MeseDa1 { get; protected set; }
		public ComboControlDescriptor GiornoA1 { get; protected set; }
		public ComboControlDescriptor MeseA1 { get; protected set; }
		public ComboControlDescriptor GiornoDa2 { get; protected set; }
		public ComboControlDescriptor MeseDa2 { get; protected set; }
		public ComboControlDescriptor GiornoA2 { get; protected set; }
		public ComboControlDescriptor MeseA2 { get; protected set; }
		public ComboControlDescriptor GiornoScadenza { get; protected set; }
		public ControlDescriptor SoggettoConai { get; protected set; }
		public DateControlDescriptor GiornoScadenzaFisso { get; protected set; }
		public ControlDescriptor ForzaRateAvanti { get; protected set; }
		public ControlDescriptor SoggettoInfragruppo { get; protected set; }
		public ControlDescriptor PersonaFisica { get; protected set; }
		/// <summary>
		/// These foreign-address, permanent-establishment and fiscal-representative fields are only
		/// ever locked or unlocked together, through ControlliDestino.
		/// </summary>
		public TextControlDescriptor StatoEstero { get; protected set; }
		public TextControlDescriptor ProvinciaEstera { get; protected set; }
		public TextControlDescriptor LocalitaEstera { get; protected set; }
		public TextControlDescriptor IndirizzoEstero { get; protected set; }
		public TextControlDescriptor IndirizzoStabileOrg { get; protected set; }
		public TextControlDescriptor NumeroCivicoStabileOrg { get; protected set; }
		public TextControlDescriptor CAPStabileOrg { get; protected set; }
		public TextControlDescriptor ComuneStabileOrg { get; protected set; }
		public TextControlDescriptor ProvinciaStabileOrg { get; protected set; }
		public TextControlDescriptor NazioneStabileOrg { get; protected set; }
		public TextControlDescriptor NazioneRappFiscale { get; protected set; }
		public TextControlDescriptor CodiceRappFiscale { get; protected set; }
		public TextControlDescriptor DenominazioneRappFiscale { get; protected set; }
		public TextControlDescriptor CognomeRappFiscale { get; protected set; }
		public TextControlDescriptor NomeRappFiscale { get; protected set; }

		/// <summary>
		/// Casts the base entity on every access, so the card must hold an AnagraficaClientiEntity
		/// or the cast throws InvalidCastException.
		/// </summary>
		public AnagraficaClientiEntity Entity
		{
			get { return (AnagraficaClientiEntity)mEntity; }
		}

		public override void OnInit()
		{
			base.OnInit(); // in testa perchè la Descriptor Scheda applica le i metadati dopo l'init

			// The manual block number and the solicitation block read the same list, so both show
			// the same block codes.
			NumeroBlocco.ViewName = ListNames.TipologieBloccoClienti; 
			BloccoSollecito.ViewName = ListNames.TipologieBloccoClienti;
			SezionaleIva.ViewName = ListNames.SezionaliIvaAttivi;
			RatingDF.ViewName = ListNames.Rating;
			VoceFinanziariaDF.ViewName = ListNames.VociFinanziarie;

			IdAgente.ViewName = ItemName.AnagraficaAgenti;
			IdAgente.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche; 
			// Both agent lookups share one filter, so the validity-date restriction applies to the
			// first and the second agent alike.
			IdAgente.BrowserFilter = Agenti_BrowserFilter;
			IdAgente2.ViewName = ItemName.AnagraficaAgenti;
			IdAgente2.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche; 
			IdAgente2.BrowserFilter = Agenti_BrowserFilter;
			
			CodDepContoTerzi.ViewName = ItemName.Depositi;
			// The deposit lookup is narrowed by CodDepContoTerzi_BrowserFilter to third-party
			// deposits only.
			CodDepContoTerzi.BrowserFilter = CodDepContoTerzi_BrowserFilter;	
			CondizioniGeneraliFornitura.ViewName = nameof(CondizioniGeneraliFornitura);
			// Each of the three classification levels gets its own filter, so the lower levels can
			// be narrowed by the level chosen above them.
			CategoriaClassificazioniClientiMacro.ViewName = ListNames.CatClassificazioniClientiMacro;
			CategoriaClassificazioniClientiMacro.BrowserFilter = CategoriaClassificazioniClientiMacro_BrowserFilter;
			CategoriaClassificazioniClienti.ViewName = ListNames.CatClassificazioniClienti;
			CategoriaClassificazioniClienti.BrowserFilter = CategoriaClassificazioniClienti_BrowserFilter;
			CategoriaClassificazioniClientiSotto.ViewName = ListNames.CatClassificazioniClientiSotto;
			CategoriaClassificazioniClientiSotto.BrowserFilter = CategoriaClassificazioniClientiSotto_BrowserFilter;
			ReadOnly.IsReadOnly = true;
			RigheDestini_RagioneSociale.ViewName= ViewNames.AnagraficaClienti;
			// Destination rows look up other client records, filtered by
			// RigheDestini_RagioneSociale_BrowserFilter.
			RigheDestini_RagioneSociale.BrowserFilter = RigheDestini_RagioneSociale_BrowserFilter;
		}

		/// <summary>
		/// Adds client-specific rules for four actions; any other action is decided by the base
		/// class alone.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				// A new card always allows the VAT lookup, while a modified card allows it only
				// when a VAT number is filled in. A card that is neither added nor modified never
				// allows it.
				case            "RicercaPartitaIVA": return (Entity.EntityState == CardEntityState.Added) || (Entity.EntityState == CardEntityState.Modified && !string.IsNullOrEmpty(Entity.PartitaIva));
				// Bank lookups need the card in edit mode and a client that is not synchronized
				// with a billing client.
				case          "RicercaBancheID"  : return (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && !Entity.ClienteDestinoSincronizzato;
				case          "RicercaBancheCitta"  : return (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && !Entity.ClienteDestinoSincronizzato;
				// If the base denies the action, the break falls through to return false; if the
				// base allows it, the Trasporti license decides.
				case           "CMServiziSpedizione": if (base.OnAllowAction(action)) { return LicenseHelper.IsEnabled(ModuliGestionali.Trasporti); }  break;
				default: return base.OnAllowAction(action);
			}
			return false;
		}

		/// <summary>
		/// The base action runs first; only the listed actions get extra handling here.
		/// </summary>
		protected override void OnAction(String action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "ApriFido":
					// With a managed credit line, the credit card opens on this client; otherwise
					// it opens without a key.
					if (Entity.AltriDati.FidoGestito) 
						ClientCommand.ShowCard("FidoClienti", Entity.IdAnagrafica);
					else
						ClientCommand.ShowCard("FidoClienti");
					break;
				case        "RicercaPartitaIVA": OnAction_RicercaPartitaIVA(); break;
				case "RicercaAnagraficaAnticipay": OnAction_AggiornaAnagraficaAnticipay(); break;
				case "RichiediCreditCheck": OnAction_CreditCheck_Report(false); break;
				case "RichiediCreditReport": OnAction_CreditCheck_Report(true); break;
				case "CMServiziSpedizione": VisualizzaSpeseSpedizioniIndirizzo();break;
			}
		}

		/// <summary>
		/// Control states are rebuilt on every load from the entity's flags and the licenses.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			ControllaConai();
			MessaggioBloccante.IsReadOnly = true; 		//sempre modificabile dal sollecito - necessario papraticamente sull’inserimento, se no il valore non viene mandato in EDIToClient
			this.BloccoSollecito.IsReadOnly = true;	

			// If the company applies withholding tax, the rate is editable only for clients
			// subject to it. Otherwise both the subject flag and the rate are locked.
			if (Entity.AltriDati.AziendaSoggettoRitenutaAccontoAttiva)
			{
				if (Entity.AltriDati.SoggettoARitenutaAccontoAttiva)
					RitenutaAccontoAttiva.IsReadOnly = false;
				else
					RitenutaAccontoAttiva.IsReadOnly = true;
			}
			else
			{
				SoggettoRitenutaAccontoAttiva.IsReadOnly = true;
				RitenutaAccontoAttiva.IsReadOnly = true;
			}
			
			// The second agent is editable only when a first agent is set and head-agent
			// management is on. For example, Agente = 0 locks it whatever the other flag says.
			IdAgente2.IsReadOnly = (Entity.AltriDati.Agente == 0 || !Entity.AltriDati.GestioneAgentiinTesta);
			// A client that has a Fluida id gets a locked Fluida flag.
			FlagFluida.IsReadOnly = !String.IsNullOrWhiteSpace(Entity.AltriDati.IdFluida); //quando il cliente è di un fluida non viene fatto il salvataggio. 

			AbilitaMargineGlobale();
			
			// AbilitaDestini runs after ControllaConai and overwrites Conai.IsReadOnly, adding the
			// synchronization lock.
			AbilitaDestini();
			AbilitaControlliDocFinance();
			// Must follow AbilitaDestini, because it reads AutorizzaRID.IsReadOnly, which
			// ControlliDestino has just set from the synchronization flag.
			AbilitaControlliRID();
			if (!LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
				RigheServiziSpedizione.IsReadOnly = true;
		}

		/// <summary>
		/// Re-applies control states after an action, because the base action may have changed the
		/// entity or the edit mode.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			switch (action)
			{
				case "Insert":
					ChangePersonaFisica();
					AbilitaControlli();
					// On insert the debtor code depends only on the RID authorization, since the
					// synchronization lock is not applied on this path.
					CodClienteDebitore.IsReadOnly = !Entity.AltriDati.AutorizzaRID;
					ControllaConai();
					this.BloccoSollecito.IsReadOnly = true;	
					break;
				// Modify, VerificaAnagrafica and ApriFido share one path. AbilitaDestini comes
				// last so that its synchronization locks win over the states set just before it.
				case "Modify":
				case "VerificaAnagrafica":
				case "ApriFido":
						ChangePersonaFisica();
						AbilitaSconti();
						ControllaConai();
						CodClienteDebitore.IsReadOnly = !Entity.AltriDati.AutorizzaRID || Entity.ClienteDestinoSincronizzato;
						BloccoSollecito.IsReadOnly = true;
						AbilitaDestini();
					break;
				// After saving, only the solicitation block is locked again.
				case "Save":
					this.BloccoSollecito.IsReadOnly = true;	
					break;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case nameof(Entity.BloccoSollecito):
					// Clearing the solicitation block also clears its blocking-message flag, and
					// the handler ends here.
					if (Entity.BloccoSollecito == 0)
					{
						Entity.MessaggioBloccanteSollecito = false;
						return;
					}
					break;
				case "Nazione":
					// With the IvaMargine license and no separate activities, the flag follows the
					// nation type: an EEC nation sets EscludiMargineGlobale to true, and any other
					// nation sets it to false.
					if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !Entity.AltriDati.AttivitaSeparate)
						Entity.AltriDati.EscludiMargineGlobale = (Entity.NazioneEDI.TipoNazione == TipoNazione.Cee);
					break;
			}
			
		}

		/// <summary>
		/// Dispatches first on the detail collection that changed and then, in the default branch,
		/// on the property name.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			switch (e.DataSlave)
			{
				case "RigheRiferimenti":
				{
					// Only an e-mail change on the current reference row is checked, and the check
					// applies only to non-supplier records enabled for online services.
					if (e.Property == nameof(RigaRiferimenti.Mail) && this.Riferimenti.CurrentItem != null)
					{
						RigaRiferimenti indirizzo = this.Riferimenti.CurrentItem as RigaRiferimenti;
						if (indirizzo.AbilitatoSOL && !Entity.IsFornitore)
						{
							// Yes disables online-services access for the row. No restores the
							// previous e-mail from e.OldValue.
							if (ClientCommand.ShowUserMessage(new TextItem("Cambiando l'indirizzo email l'utente verrà disabilitato dall'accesso ai Servizi Online. Continuare?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
								indirizzo.AbilitatoSOL = false;
							else
								indirizzo.Mail = e.OldValue.ToString();
						}
					}
					break;
				}
				case nameof(RigheServiziSpedizione):
				{
					// Picking a shipping service copies its description and Accorpabile flag into
					// the row.
					RigaServiziSpedizione riga = (RigaServiziSpedizione)e.CurrentItem;
					if (e.Property == nameof(RigaServiziSpedizione.IdServizio))
					{
						// A blank service code, or a code that does not resolve to a valid
						// service, clears the description and sets Accorpabile to false.
						if (!string.IsNullOrWhiteSpace(riga.CodServizio))
						{
							ServiziSpedizione ss = AlbeTorTrasporti.GetServiziSpedizione(mServerCommand.AlbeTor, riga.CodServizio);
							if (ss.IsValid)
							{
								riga.Descrizione    = ss.Descrizione;
								riga.Accorpabile    = ss.Accorpabile;
							} 
							else
							{
								riga.Descrizione = string.Empty;
								riga.Accorpabile    = false;
							}
						}
						else
						{
							riga.Descrizione = string.Empty;
							riga.Accorpabile    = false;
						}
					}
					break;
				}
				// Property changes from every other source are matched by name here, whichever
				// collection raised them.
				default:
				{
					switch (e.Property)
					{
						case nameof(Entity.AltriDati.SoggettoConai):
							ControllaConai();
							break;
						case nameof(Entity.AltriDati.PersonaFisica):
							ChangePersonaFisica();
							break;
						case nameof(Entity.AltriDati.AutorizzaRID):
							OnDataSlaveChanged_AutorizzaRID();
							break;
						// Choosing the last solicitation type fills the block number and blocking
						// flag from that type.
						case nameof(Entity.AltriDati.TipoUltimoSollecito):
							//Riempimento dei blocchi all'inserimento del tipo sollecito
							RiempiBlocchiClienteDaSollecito(); 
							break;
					    // Unchecking the subject flag also zeroes the withholding percentage, so
					    // no stale rate remains behind a locked field.
					    case nameof(Entity.AltriDati.SoggettoARitenutaAccontoAttiva):
						    if (Entity.AltriDati.SoggettoARitenutaAccontoAttiva) { RitenutaAccontoAttiva.IsReadOnly = false; }
						    else
						    {
							    RitenutaAccontoAttiva.IsReadOnly = true;
							    Entity.AltriDati.PercentualeRitenutaAccontoAttiva = 0;
						    }
						    break;
						// The warning is shown only on a card being modified; new clients change
						// the flag silently.
						case nameof(Entity.AltriDati.SoggettoSplitPayment):
							if (Entity.EntityState == CardEntityState.Modified)
								ClientCommand.ShowUserMessage(new TextItem("Attenzione! Se esistono già documenti sull'anagrafica, modificando il parametro potrebbero rilevarsi delle incongruenze"));
							break;
						case nameof(Entity.AltriDati.AnagraficaDestino):
							AbilitaDestini();
							break;
						// SincronizzaDestino is true exactly when the current destination row
						// points to a record, that is, when IdAnagraficaDestino is not 0.
						case nameof(RigaDestino.IdAnagraficaDestino):
							RigaDestino riga = this.Destini.CurrentItem as RigaDestino; 
							if(riga != null)
							{
								if (riga.IdAnagraficaDestino != 0)
									riga.SincronizzaDestino = true;
								else
									riga.SincronizzaDestino = false;
							} 
							break;
					    case nameof(Entity.AltriDati.EscludiDF):
						    GestisciCampiDocFinance();
						    break;
					    // Clearing the first agent also clears the second and locks it.
					    case nameof(Entity.AltriDati.Agente):
						    IdAgente2.IsReadOnly = (Entity.AltriDati.Agente == 0 || !Entity.AltriDati.GestioneAgentiinTesta);
						    if(Entity.AltriDati.Agente == 0)
							    Entity.AltriDati.Agente2 = 0;
						    break;
                        // With the hierarchy on, a new macro category clears the two lower levels
                        // so they cannot point to another branch.
                        case nameof(Entity.AltriDati.CategoriaClassificazioniClientiMacro): //Primo livello
                        {
                            if (Entity.AltriDati.GerarchiaCategorieClassificazioniClienti)
                            {
                                Entity.AltriDati.CategoriaClassificazioniClienti = string.Empty;
                                Entity.AltriDati.CategoriaClassificazioniClientiSotto = string.Empty;
                            }
                            break;
                        }
                        // With the hierarchy on, a new category clears the sub-category and takes
                        // its macro category from the category lookup.
                        case nameof(Entity.AltriDati.CategoriaClassificazioniClienti):
						{
							if (Entity.AltriDati.GerarchiaCategorieClassificazioniClienti)
							{ 
								Entity.AltriDati.CategoriaClassificazioniClientiSotto = string.Empty;
								if (!string.IsNullOrWhiteSpace(Entity.AltriDati.CategoriaClassificazioniClienti))
								{
									CategoriaClassificazioniClienti cc = AlbeTorAnagrafica.GetCategoriaClassificazioniClienti(mServerCommand.AlbeTor, Entity.AltriDati.CategoriaClassificazioniClienti);
									Entity.AltriDati.CategoriaClassificazioniClientiMacro = cc.MacroCategoria;
								}
							}
							break;
						}
						// With the hierarchy on, a sub-category sets both upper levels from its
						// lookup. For example, picking a sub-category fills in the matching
						// category and macro category at once.
						case nameof(Entity.AltriDati.CategoriaClassificazioniClientiSotto):
							if (Entity.AltriDati.GerarchiaCategorieClassificazioniClienti && !string.IsNullOrWhiteSpace(Entity.AltriDati.CategoriaClassificazioniClientiSotto))
							{
								CategoriaClassificazioniClientiSotto ccd = AlbeTorAnagrafica.GetCategoriaClassificazioniClientiSotto(mServerCommand.AlbeTor, Entity.AltriDati.CategoriaClassificazioniClientiSotto);
								Entity.AltriDati.CategoriaClassificazioniClientiMacro = ccd.MacroCategoria;
								Entity.AltriDati.CategoriaClassificazioniClienti = ccd.Categoria;
							}
							break;
						
					}
					break;
                }
			}
			
		}

		/// <summary>
		/// Restricts VAT sections to those whose SplitPayment value matches the client's
		/// split-payment flag.
		/// </summary>
		protected override void SezionaleIva_BrowserFilter(BrowserFilterArg filter)
		{
			base.SezionaleIva_BrowserFilter(filter);
			if (Entity.AltriDati.SoggettoSplitPayment)
				filter.Filters.Add(new DataParameter("SplitPayment", nameof(SezionaliIVA.SplitPayment), null, DataType.Boolean, Operator.Equal, true)); 
			else
				filter.Filters.Add(new DataParameter("SplitPayment", nameof(SezionaliIVA.SplitPayment), null, DataType.Boolean, Operator.Equal, false)); 
		}

		#region BrowserFilter

		/// <summary>
		/// When validity dates are on, the two parameters are joined by the forced OR pattern.
		/// Agents whose end date is after the application date, or who have no end date, are
		/// listed; others are excluded.
		/// </summary>
		void Agenti_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.Impostazioni.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = $"({nameof(AnagraficheBase.FineValidita)} OR {nameof(AnagraficheBase.FineValiditaNulla)})";
				arg.Filters.Add(new DataParameter(nameof(AnagraficheBase.FineValidita), nameof(AnagraficheBase.FineValidita), "STDAnagraficaAgenti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter(nameof(AnagraficheBase.FineValiditaNulla), nameof(AnagraficheBase.FineValidita), "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// Lists only deposits whose Tipologia equals the ContoTerzi enum value, compared as a
		/// decimal.
		/// </summary>
		void CodDepContoTerzi_BrowserFilter(BrowserFilterArg filter)
		{
			filter.Filters.Add(new DataParameter("Tipologia", nameof(Deposito.Tipologia), null, DataType.Decimal, Operator.Equal, (int)TipoDeposito.ContoTerzi));
		}

		void CategoriaClassificazioniClientiMacro_BrowserFilter(BrowserFilterArg arg)
		{

		}

		/// <summary>
		/// With the hierarchy on and a macro category chosen, categories are limited to that macro
		/// category; otherwise the lookup is unfiltered.
		/// </summary>
		void CategoriaClassificazioniClienti_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AltriDati.GerarchiaCategorieClassificazioniClienti && !string.IsNullOrWhiteSpace(Entity.AltriDati.CategoriaClassificazioniClientiMacro))
			{
				arg.Filters.Add(new DataParameter(nameof(STDCategorieClassificazioniClienti.CodMacroCategoria), nameof(STDCategorieClassificazioniClienti.CodMacroCategoria), "STDCategorieClassificazioniClienti", DataType.String, Operator.Equal, Entity.AltriDati.CategoriaClassificazioniClientiMacro));
			}
		}

		/// <summary>
		/// With the hierarchy on, sub-categories are filtered by the chosen category. Without it
		/// they are filtered by the macro category, and with nothing chosen they are unfiltered.
		/// </summary>
		void CategoriaClassificazioniClientiSotto_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AltriDati.GerarchiaCategorieClassificazioniClienti)
			{
				if (!string.IsNullOrWhiteSpace(Entity.AltriDati.CategoriaClassificazioniClienti))
					arg.Filters.Add(new DataParameter(nameof(STDCategorieClassificazioniClientiSotto.CodCategoria), nameof(STDCategorieClassificazioniClientiSotto.CodCategoria), "STDCategorieClassificazioniClientiSotto", DataType.String, Operator.Equal, Entity.AltriDati.CategoriaClassificazioniClienti));
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(Entity.AltriDati.CategoriaClassificazioniClientiMacro))
					arg.Filters.Add(new DataParameter(nameof(STDCategorieClassificazioniClientiMacro.CodMacroCategoria), nameof(STDCategorieClassificazioniClientiMacro.CodMacroCategoria), "STDCategorieClassificazioniClientiMacro", DataType.String, Operator.Equal, Entity.AltriDati.CategoriaClassificazioniClientiMacro));
			}			
		}
		/// <summary>
		/// Offers other client records flagged as destinations, excluding this record through the
		/// NotEqual test on IdAnagrafica.
		/// </summary>
		void RigheDestini_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
		{
			// The trailing space keeps the optional validity clause separate when it is appended.
			// The full pattern then reads "IdAnagrafica AND AnagraficaDestino AND (FineValidita OR
			// FineValiditaNulla)".
			arg.Filters.ForceWherePattern =  $"{nameof(AnagraficheBase.IdAnagrafica)} AND {nameof(AnagraficheBase.AnagraficaDestino)} ";
			arg.Filters.Add(new DataParameter(nameof(AnagraficheBase.IdAnagrafica), nameof(AnagraficheBase.IdAnagrafica), "STDAnagrafiche", DataType.Decimal, Operator.NotEqual, Entity.IdAnagrafica));
			arg.Filters.Add(new DataParameter(nameof(AnagraficheBase.AnagraficaDestino), nameof(AnagraficheBase.AnagraficaDestino), "STDAnagraficaClienti", DataType.Decimal, Operator.Equal, true));

			if (Entity.Impostazioni.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern += $"AND ({nameof(AnagraficheBase.FineValidita)} OR {nameof(AnagraficheBase.FineValiditaNulla)})";
				arg.Filters.Add(new DataParameter(nameof(AnagraficheBase.FineValidita), nameof(AnagraficheBase.FineValidita), "STDAnagraficaClienti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter(nameof(AnagraficheBase.FineValiditaNulla), nameof(AnagraficheBase.FineValidita), "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
			}
		}
		
		#endregion
		
		/// <summary>
		/// For a synchronized client, saved principal and registered-office rows cannot be edited,
		/// and other rows are allowed without the base check. An unsynchronized client defers
		/// entirely to the base rule.
		/// </summary>
		protected override void Indirizzi_BeforeDataEdit(BeforeDataEditArg arg)
		{
			if (Entity.ClienteDestinoSincronizzato == true)
			{
				RigaIndirizzi riga = arg.CurrentItem as RigaIndirizzi;
				if (riga.IdAnagrafica != 0 && 
					(riga.TipoIndirizzo == TipoIndirizzo.Principale || riga.TipoIndirizzo == TipoIndirizzo.SedeLegale))
				{
					arg.CancelMessage = new TextItem("Riga non editabile in quanto l'indiirizzo è sincronizzata con il cliente di fatturazione");
				}
			}
			else
				base.Indirizzi_BeforeDataEdit(arg);
		}

		/// <summary>
		/// Always returns a non-null list: a null from the base is replaced by an empty one before
		/// checks are added.
		/// </summary>
		protected override Pellarex.EstroAF.MessageList OnBeforeAction(string action)
		{
			Pellarex.EstroAF.MessageList messages = base.OnBeforeAction(action);
			if (messages == null)
				messages = new MessageList();
			// Shipping services can be opened only from an address row of type SpedizioneMerce;
			// otherwise a message is added to the list.
			if (action == "CMServiziSpedizione")
			{
				RigaIndirizzi riga = (RigaIndirizzi)this.Indirizzi.CurrentItem;
				if(riga.TipoIndirizzo != TipoIndirizzo.SpedizioneMerce)
					messages.Add(new MessageItem("Impostare il tipo indirizzo Spedizione Merce "));
			}
			return messages;
		}

		#region RID
		/// <summary>
		/// Withdrawing the RID authorization resets the collection data to defaults: single
		/// collection, OOFF sequence, empty date and no debtor code.
		/// </summary>
		private void OnDataSlaveChanged_AutorizzaRID()
		{
			if (!Entity.AltriDati.AutorizzaRID)
			{
				Entity.AltriDati.TipoIncasso = TipoIncassoRID.Singolo;
				Entity.AltriDati.TipoSequenza = TipoSequenzaIncasso.OOFF;
				Entity.AltriDati.DataSottoscrizione = DBHelper.NullDateValue;
				Entity.AltriDati.ClienteDebitore = string.Empty;
			}
			AbilitaControlliRID();
		}
		/// <summary>
		/// Each RID field is editable only when RID is authorized and the AutorizzaRID control
		/// itself is editable, so the synchronization lock also blocks them.
		/// </summary>
		private void AbilitaControlliRID()
		{
			CodClienteDebitore.IsReadOnly = !Entity.AltriDati.AutorizzaRID || AutorizzaRID.IsReadOnly;	//in insermineto.
            TipoIncasso.IsReadOnly = !Entity.AltriDati.AutorizzaRID || AutorizzaRID.IsReadOnly;
            TipoSequenza.IsReadOnly = !Entity.AltriDati.AutorizzaRID || AutorizzaRID.IsReadOnly;
			DataSottoscrizione.IsReadOnly = !Entity.AltriDati.AutorizzaRID || AutorizzaRID.IsReadOnly;
		}
		#endregion
		#region Anagrafica Anticapati
		/// <summary>
		/// With a valid VAT number, refreshes the credit score from the Anticipay data into the
		/// risk-score control.
		/// </summary>
		private void OnAction_AggiornaAnagraficaAnticipay()
		{
			MessageList list = new MessageList();
			if (CheckPartitaIva())
			{
				OnAction_AggiornaCreditScore(Entity.DatiAnticipay, this.PunteggioRischio);
			}
			else
			{
				ClientCommand.ShowUserMessage(new TextItem("Errore: "), list);
			}
		}

		/// <summary>
		/// The flag picks between credit report (true) and credit check (false); both use the
		/// entity's Anticipay parameters.
		/// </summary>
		private void OnAction_CreditCheck_Report(bool isCreditReport)
		{
			MessageList messages = new MessageList();
			if (CheckPartitaIva())
			{
				OnAction_CreditCheck_Report(isCreditReport, Entity.ParametriAnticipay);
			}
			else
			{
				ClientCommand.ShowUserMessage(new TextItem("Errore: "), messages);
			}
		}
		#endregion

		/// <summary>
		/// Only when the base VAT search returns true, the history module is licensed and the card
		/// is being modified, the entity is flagged to keep history of its data.
		/// </summary>
		private void OnAction_RicercaPartitaIVA()
		{
			if (OnAction_RicercaPartitaIVAStoricizzazione(TipoAnagrafica.Cliente) == true)
				// Gestione Storicizzazione Dati
				if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche) == true
					&& Entity.EntityState == CardEntityState.Modified) // forzo la storicizazzione dei dati
					Entity.StoricizzazioneDati = true;
		}

		/// <summary>
		/// Copies the block number and blocking flag from the solicitation type's block. If either
		/// the type or its block is invalid, both are reset to 0 and false.
		/// </summary>
		protected void RiempiBlocchiClienteDaSollecito() 
		{
			TipologiaSollecito tipologia = AlbeTorCommon.GetTipoBloccoSollecito(mServerCommand.AlbeTor, Entity.AltriDati.TipoUltimoSollecito);
			if (tipologia.IsValid == true)
			{
				if (tipologia.TipoBlocco.IsValid == true)
				{
					Entity.MessaggioBloccanteSollecito = tipologia.TipoBlocco.Bloccante;
					Entity.BloccoSollecito = tipologia.TipoBlocco.NumeroBlocco; 
				}	
				else
				{
					Entity.MessaggioBloccanteSollecito = false;
					Entity.BloccoSollecito = 0;
				}
			}
			else
			{
				Entity.MessaggioBloccanteSollecito = false;
				Entity.BloccoSollecito = 0;
			}
		}

		/// <summary>
		/// Used on insert to set the initial CONAI and discount states.
		/// </summary>
		private void AbilitaControlli()
		{
			ControllaConai();
			AbilitaSconti();
		}
		/// <summary>
		/// The CONAI field is editable only for clients subject to CONAI.
		/// </summary>
		private void ControllaConai()
		{
			Conai.IsReadOnly = !Entity.AltriDati.SoggettoConai;
		}

		#region GestioneControlli
		/// <summary>
		/// Toggles the natural-person fields. Turning the flag off also clears the birth date,
		/// birthplace and province of birth.
		/// </summary>
		private void ChangePersonaFisica()
		{
			this.AbilitaControlliPersonaFisica(Entity.AltriDati.PersonaFisica);
			DatiNascita.IsReadOnly = !Entity.AltriDati.PersonaFisica;
			if (!Entity.AltriDati.PersonaFisica)
			{
				Entity.AltriDati.DataDiNascita = Pellarex.EstroAF.DBHelper.NullDateValue;
				Entity.AltriDati.LuogoNascita = string.Empty;
				Entity.AltriDati.ProvinciaNascita = string.Empty;
			}
		}
		#endregion

		#region Gestione Documenti Finance
		/// <summary>
		/// Excluding the client from DocFinance locks its delay, rating and financial-item fields.
		/// </summary>
		private void AbilitaControlliDocFinance()
		{
			GiorniRitardoDF.IsReadOnly = Entity.AltriDati.EscludiDF;
			RatingDF.IsReadOnly = Entity.AltriDati.EscludiDF;
			VoceFinanziariaDF.IsReadOnly = Entity.AltriDati.EscludiDF;
		}

		/// <summary>
		/// On exclusion the DocFinance values are cleared before the fields are locked, so no
		/// hidden values remain.
		/// </summary>
		private void GestisciCampiDocFinance()
		{
			if (Entity.AltriDati.EscludiDF)
			{
				Entity.AltriDati.GiorniRitardoDF = 0;
				Entity.AltriDati.VoceFinanziariaDF = string.Empty;
				Entity.AltriDati.RatingDF = string.Empty;
			}
			AbilitaControlliDocFinance();
		}
		#endregion

		/// <summary>
		/// Without the IvaMargine license, or with separate activities, the option
		/// AltriDati.EscludiMargineGlobale is made read-only and forced to false. Otherwise the
		/// read-only entry is removed again.
		/// </summary>
		private void AbilitaMargineGlobale()
		{
			if (!LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) || Entity.AltriDati.AttivitaSeparate)
			{
				this.Opzioni.ReadonlyValues.Add(nameof(Entity.AltriDati) + "." + nameof(Entity.AltriDati.EscludiMargineGlobale));
				Entity.AltriDati.EscludiMargineGlobale = false;
			}
			else
			{
				this.Opzioni.ReadonlyValues.Remove(nameof(Entity.AltriDati) + "." + nameof(Entity.AltriDati.EscludiMargineGlobale));
			}
		}

		/// <summary>
		/// Shows or hides the Destini container and applies the synchronization lock to most
		/// fields.
		/// </summary>
		private void AbilitaDestini()
		{
			if (Entity.AbilitaGestioneDestini)
			{
				this.DynamicContainers.HiddenContainers.Remove("Destini");
			}
			else
			{
				this.DynamicContainers.HiddenContainers.Add("Destini");
			}
			
			// The destinations grid is locked when this client is itself flagged as a destination.
			Destini.IsReadOnly = Entity.AltriDati.AnagraficaDestino; //Se il cliente è un cliente di fatturazione ceh ha anche gleo indirizzi destino deve essere abilitato 
			Banche.IsReadOnly = Entity.ClienteDestinoSincronizzato;
            Opzioni.IsReadOnly = Entity.ClienteDestinoSincronizzato;
            Parametri.IsReadOnly = Entity.ClienteDestinoSincronizzato;
            ControlliDestino(Entity.ClienteDestinoSincronizzato);
			// Fields that already have their own rule combine it with the synchronization lock.
			// For example, Conai stays locked for a synchronized client even if it is subject to
			// CONAI.
			Conai.IsReadOnly = !Entity.AltriDati.SoggettoConai || Entity.ClienteDestinoSincronizzato;
			CodiceDestinatario.IsReadOnly = Entity.ClienteDestinoSincronizzato;
			CondizioniGeneraliFornitura.IsReadOnly = Entity.ClienteDestinoSincronizzato;
			DittaInfragruppo.IsReadOnly = !Entity.AltriDati.Infragruppo || Entity.ClienteDestinoSincronizzato;
			Cognome.IsReadOnly = ! Entity.AltriDati.PersonaFisica || Entity.ClienteDestinoSincronizzato ;
			Nome.IsReadOnly = ! Entity.AltriDati.PersonaFisica || Entity.ClienteDestinoSincronizzato;
			DatiNascita.IsReadOnly = ! Entity.AltriDati.PersonaFisica || Entity.ClienteDestinoSincronizzato;
			SezionaleIva.IsReadOnly = Entity.ClienteDestinoSincronizzato;
			AliquoteIva.IsReadOnly = Entity.ClienteDestinoSincronizzato;
			CodPagamento.IsReadOnly = Entity.ClienteDestinoSincronizzato;
			IdBanca.IsReadOnly = Entity.ClienteDestinoSincronizzato;
			CodClienteDebitore.IsReadOnly = !Entity.AltriDati.AutorizzaRID || Entity.ClienteDestinoSincronizzato;
		}

		/// <summary>
		/// Applies a single read-only flag to every payment-period, tax and foreign-address
		/// control; AbilitaDestini passes the synchronization flag.
		/// </summary>
		public void ControlliDestino(bool isReadOnly)
		{
			AutorizzaRID.IsReadOnly = isReadOnly;
			PosizioniRiferimento.IsReadOnly = isReadOnly;
			GiornoDa1.IsReadOnly = isReadOnly;
			MeseDa1.IsReadOnly = isReadOnly;
			GiornoA1.IsReadOnly = isReadOnly;
			MeseA1.IsReadOnly = isReadOnly;
			GiornoDa2.IsReadOnly = isReadOnly;
			MeseDa2.IsReadOnly = isReadOnly;
			GiornoA2.IsReadOnly = isReadOnly;
			MeseA2.IsReadOnly = isReadOnly;
			GiornoScadenza.IsReadOnly = isReadOnly;
			SoggettoConai.IsReadOnly = isReadOnly;
			GiornoScadenzaFisso.IsReadOnly = isReadOnly;
			ForzaRateAvanti.IsReadOnly = isReadOnly;
			SoggettoInfragruppo.IsReadOnly = isReadOnly;
			PersonaFisica.IsReadOnly = isReadOnly;
			StatoEstero.IsReadOnly = isReadOnly;
			ProvinciaEstera.IsReadOnly = isReadOnly;
			LocalitaEstera.IsReadOnly = isReadOnly;
			IndirizzoEstero.IsReadOnly = isReadOnly;
			IndirizzoStabileOrg.IsReadOnly = isReadOnly;
			NumeroCivicoStabileOrg.IsReadOnly = isReadOnly;
			CAPStabileOrg.IsReadOnly = isReadOnly;
			ComuneStabileOrg.IsReadOnly = isReadOnly;
			ProvinciaStabileOrg.IsReadOnly = isReadOnly;
			NazioneStabileOrg.IsReadOnly = isReadOnly;
			NazioneRappFiscale.IsReadOnly = isReadOnly;
			CodiceRappFiscale.IsReadOnly = isReadOnly;
			DenominazioneRappFiscale.IsReadOnly = isReadOnly;
			CognomeRappFiscale.IsReadOnly = isReadOnly;
			NomeRappFiscale.IsReadOnly = isReadOnly;

		}

		/// <summary>
		/// Loads the shipping services of the current address keyed by client and address id, and
		/// presets the carrier from the first carrier. The modal opens read-only when the card is
		/// not being edited, and a non-null result is written back to the address row.
		/// </summary>
		private void VisualizzaSpeseSpedizioniIndirizzo()
		{
			RigaIndirizzi riga = (RigaIndirizzi)this.Indirizzi.CurrentItem;

			DataParameters loadParams = new DataParameters();
			loadParams.Add(new DataParameter("IdAnagrafica", DataType.Decimal, Entity.IdAnagrafica));
			loadParams.Add(new DataParameter("IdIndirizzo", DataType.Decimal, riga.IdIndirizzo));

			Anagrafiche.ServiziSpedizioneIndirizzoClienteEntity entity = mServerCommand.GetEntity<Anagrafiche.ServiziSpedizioneIndirizzoClienteEntity>("ServiziSpedizioneIndirizzoCliente", loadParams);
			entity.IdVettore = Entity.AltriDati.Vettore1;
			Anagrafiche.ServiziSpedizioneIndirizzoClienteEntity ne = ClientCommand.ShowModal<Anagrafiche.ServiziSpedizioneIndirizzoClienteEntity>("ServiziSpedizioneIndirizzoCliente", entity, null, null, Entity.EntityState == CardEntityState.None);
			if(ne != null)
				Entity.SetServiziIndirizzi(riga, ne);
		}
	}
}
