/*
 * Drives a wizard that reorders articles below stock level by generating supplier orders, moving
 * through the states Filtri, Impostazioni, Selezione, Simulazione, ListaControllo and Esito.
 * OnInit binds descriptors to views, filters and handlers. OnDataLoaded and OnDataChanged then
 * lock or unlock controls and set Entity.DaRicalcolare whenever a filter value changes, so the
 * next phase recomputes. OnBeforeAction validates or confirms before NextPhase. OnAfterAction
 * loads the per-document editable data once the simulation exists, and the *Input fields are kept
 * in sync with the selected simulation head through the mLeggiDatiModificabili guard. Row details
 * are edited in a detail page: RigheSelezione_OnDetailGetEntity stores the key, parameters and
 * result in fields that RigheSelezione_OnDetailClose reads, so each close must follow the open of
 * the same row.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Enum;


using Pellarex.Magazzino;
namespace Pellarex.Acquisti
{
	/// <summary>
	/// Summary description for RiordinoArticoliDaSottoScortaManager.
	/// </summary>
	public class RiordinoArticoliDaSottoScortaManager : CategorieArticoliWizardManager
	{
		/// <summary>
		/// Created in OnInit and used for every server lookup (AlbeTor helpers, GetEntity), so it
		/// is null until OnInit has run.
		/// </summary>
		protected WizardCommand mServerCommand;
		
		/// <summary>
		/// Dati accessibili nel Manager
		/// </summary>
		#region Dati Manager
		public RiordinoArticoliDaSottoScortaEntity Entity {
			get {
				// Explicit cast of the base entity; it throws InvalidCastException if the wizard
				// is bound to an entity of another type.
				return (RiordinoArticoliDaSottoScortaEntity)mEntity;
			}
		}
		#endregion
		
		// Variabili di istanza di classi di utilita'
		
		/// <summary>
		/// Variabili per la gestione dei dettagli della scheda di riordino
		/// </summary>
		#region Variabili Manager
		private Dictionary<DettagliModificati, DettagliRigaRiordinoArticoliDaSottoScortaResult> mDettagliModificati = new Dictionary<DettagliModificati, DettagliRigaRiordinoArticoliDaSottoScortaResult>();
		/// <summary>
		/// True only while LeggiDatiTrasporto copies stored values into the *Input properties, so
		/// that OnDataChanged does not copy them back into DatiModificabili.
		/// </summary>
		private bool mLeggiDatiModificabili;

		/// <summary>
		/// Existing dictionary key for the row whose detail page is open, or null when that row has
		/// no saved details yet; set on open, used on close to remove the old entry.
		/// </summary>
		private DettagliModificati mKey = null;
		/// <summary>
		/// Fresh key for the row whose detail page is open (IdDoc always 0 here); on close it is
		/// the key under which the new details are stored.
		/// </summary>
		private DettagliModificati mDettagliModificatiKey = null;
		/// <summary>
		/// Parameters built when the detail page opens; on close its
		/// Causale1_MovimentoDaDepositoADeposito decides how the row quantity is summed.
		/// </summary>
		private ParametriDettagli mParametriDettagli;
		/// <summary>
		/// Details holder for the open row: the saved value from mDettagliModificati if one exists,
		/// otherwise a new empty result.
		/// </summary>
		private DettagliRigaRiordinoArticoliDaSottoScortaResult mDettagliRigaRiordinoArticoliDaSottoScortaResult;
		#endregion
		
		/// <summary>
		/// Collection dei control descriptor
		/// </summary>
		#region Control Descriptor
		public CodeControlDescriptor Articoli { get; protected set; }
		public CodeControlDescriptor Deposito { get; protected set; }
		public CodeControlDescriptor Fornitore { get; protected set; }
		public ControlDescriptor RaggruppaPerDeposito { get; protected set; }
		public ControlDescriptor DataPresuntoDisponibile { get; protected set; }
		public ComboControlDescriptor TipoApprovigionamentoSottoscorta { get; protected set; }
		public CodeControlDescriptor ProprietaDestinazione { get; protected set; }
		public CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }
		public CodeControlDescriptor DettagliDisponibili { get; protected set; }
		/// <summary>
		/// Grid of under-stock rows in Selezione; it opens the movement-details page and has edits
		/// of conversion fields checked by RigheSelezione_BeforeDataEdit.
		/// </summary>
		public GridControlDescriptor RigheSelezione { get; protected set; }
		public CodeControlDescriptor RigheSelezione_RagioneSociale { get; protected set; }
		/// <summary>
		/// Heads of the simulated documents; moving between them reloads that document's editable
		/// data into the *Input fields.
		/// </summary>
		public ListViewControlDescriptor TesteSimulazione { get; protected set; }
		public GridControlDescriptor RigheSimulazione { get; protected set; }
		public ControlDescriptor GeneraDocumento { get; protected set; }
		public ControlDescriptor NumeraDocumento { get; protected set; }
		public ControlDescriptor RegistraDocumento { get; protected set; }
		public ControlDescriptor StampaDocumento { get; protected set; }
		public ControlDescriptor StampaSchedaTrasporto { get; protected set; }
		public OperationResultControlDescriptor ListaControllo { get; protected set; }
		public OperationResultControlDescriptor Esito { get; protected set; }
		#endregion
		
		#region OnInit
		/// <summary>
		/// Inizilizzazioni del Manager
		/// </summary>
		public override void OnInit()
		{
			// Base initialization runs before the command is created and the descriptors are
			// configured.
			base.OnInit();
			// The command must exist before any handler below or any data event calls the server.
			this.mServerCommand = CreateCommand<WizardCommand>();
			
			Articoli.ViewName = "AnagraficaArticoli";
			Deposito.ViewName = "Depositi";
            Fornitore.ViewName = "AnagraficaFornitori";
			
			ProprietaDestinazione.ViewName = "ProprietaOrdiniAFornitore";
            ClasseNumerazioneDefault.ViewName = "CodClasseOrdiniPassivi";
            // The numbering-class browser is restricted by ClasseNumerazione_BrowserFilter to the
            // application year and to non-manual classes.
            ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;
			
			// Hiding Nessuno keeps the user from choosing no replenishment criterion in the combo.
			TipoApprovigionamentoSottoscorta.HiddenValues.Add((int)Pellarex.Enum.TipoApprovvigionamentoSottoscorta.Nessuno);
			
			// Default detail page; RigheSelezione_OnDetailGetEntity switches it per row to the
			// deposit-to-deposit variant when the causal requires it.
			RigheSelezione.DetailItemName = "DettagliMovimentazione";
			RigheSelezione.OnDetailGetEntity = RigheSelezione_OnDetailGetEntity;
			RigheSelezione.OnDetailClose = RigheSelezione_OnDetailClose;
			RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;
            // The supplier lookup on a selection row opens the supplier registry, optionally
            // limited by validity dates in its browser filter.
            RigheSelezione_RagioneSociale.ViewName = "AnagraficaFornitori";
            RigheSelezione_RagioneSociale.BrowserFilter = this.RigheSelezione_RagioneSociale_BrowserFilter;
			
			TesteSimulazione.CurrentPositionChanged = TesteSimulazione_CurrentPositionChanged;
			// Simulation rows are produced by the calculation, so the user cannot add or remove
			// them.
			RigheSimulazione.AllowAddNew = false;
			RigheSimulazione.AllowDelete = false;
			
			
			
			
			// Selecting a positive result opens the generated supplier order instead of closing
			// the window.
			Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
		} // OnInit
		#endregion

		#region OnDataLoaded
		/// <summary>
		/// Aggiornamento del manager in base ai valori di base
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// The supplier field starts locked; OnDataChanged unlocks it only once at least one
			// TipoFornitore level is set.
			this.Fornitore.IsReadOnly = true;
			// Applies the deposit rule at load as well, so a saved deposit already locks grouping
			// by deposit.
			this.AbilitaControlliDeposito();
			this.CheckMagazzinoDaAggiornare();
			// Conversion-factor columns are hidden when variable conversion factors are not
			// enabled.
			this.ImpostaVisibilitaColonneFattConv();
			this.DataPresuntoDisponibile.IsReadOnly = true;
			// When the article's own replenishment criterion is used, the global criterion combo
			// is locked.
			this.TipoApprovigionamentoSottoscorta.IsReadOnly = (bool)Entity.ConsideraCriterioApprovigionamentoArticolo;
			this.DettagliDisponibili.IsReadOnly = !Entity.VisualizzaDettagliArticolo;
		} // OnDataLoaded
		#endregion

		#region OnDataChanged
		/// <summary>
		/// Aggiornamento del manager in base ai nuovi valori
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged (e);
			
			
			// IdDocRelationInfo is 1-based while DatiModificabili is 0-based: IdDocRelationInfo 3
			// selects DatiModificabili[2].
			int posCurrentItem = 0;
			// Write-back is skipped with no simulation head selected, or while LeggiDatiTrasporto
			// is filling the inputs from the stored values.
			if(TesteSimulazione.CurrentItem != null && !this.mLeggiDatiModificabili)
			{
                posCurrentItem = ((TestaSimulazioneDocumentoRiordino)(TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoRiordino)).IdDocRelationInfo - 1;

				// Each *Input edit is copied into the stored editable data of the document whose
				// head is currently selected.
				switch(e.Property)
				{
					case "DataDocumentoInput":
                        ((DocumentMorphingDatiModificabili)Entity.DatiModificabili[posCurrentItem]).DataDocumento = Entity.DataDocumentoInput;
						this.mLeggiDatiModificabili = false;
						break;
					
					case "DataRegistrazioneInput":
                        ((DocumentMorphingDatiModificabili)Entity.DatiModificabili[posCurrentItem]).DataRegistrazione = Entity.DataRegistrazioneInput;
						this.mLeggiDatiModificabili = false;
						break;
					
					case "DataPresuntaConsegnaRichiestaInput":
						Entity.DatiModificabili[posCurrentItem].DataPresuntaConsegnaRichiesta = Entity.DataPresuntaConsegnaRichiestaInput;
						this.mLeggiDatiModificabili = false;
						break;
					
					case "DataPresuntaConsegnaConfermataInput":
						Entity.DatiModificabili[posCurrentItem].DataPresuntaConsegnaConfermata = Entity.DataPresuntaConsegnaConfermataInput;
						this.mLeggiDatiModificabili = false;
						break;
						
					case "ProprietaInput":
                        ((DocumentMorphingDatiModificabili)Entity.DatiModificabili[posCurrentItem]).Proprieta = Entity.ProprietaInput;
                        // Changing the property looks up that property's order numbering class;
                        // when one is returned, it replaces both the input and the stored class,
                        // otherwise the current class is kept.
                        string numerazioneProprieta = GetNumerazioneDaProprieta(Entity.ProprietaInput);

                        if (!string.IsNullOrWhiteSpace(numerazioneProprieta))
                        {
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
                            ((DocumentMorphingDatiModificabili)Entity.DatiModificabili[posCurrentItem]).ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        }
						this.mLeggiDatiModificabili = false;
						break;
						
					case "ClasseNumerazioneInput":
                        ((DocumentMorphingDatiModificabili)Entity.DatiModificabili[posCurrentItem]).ClasseNumerazione = Entity.ClasseNumerazioneInput;
						this.mLeggiDatiModificabili = false;
						break;
				} // switch
			}
			
			
			// Runs for every change, whether or not a simulation head is selected; most cases only
			// mark the calculation as stale.
			switch(e.Property)
			{
				case "Deposito":
					// Choosing a specific deposit disables and clears grouping by deposit, so the
					// entity must be recalculated.
					this.AbilitaControlliDeposito();
					Entity.DaRicalcolare = true;
					break;
				
				case "ConsideraPresuntoDisponibile":
					this.DataPresuntoDisponibile.IsReadOnly = !Entity.ConsideraPresuntoDisponibile;
					Entity.DaRicalcolare = true;
					break;
				
				case "ConsideraCriterioApprovigionamentoArticolo":
					this.TipoApprovigionamentoSottoscorta.IsReadOnly = (bool)Entity.ConsideraCriterioApprovigionamentoArticolo;
					// Toggling the article-criterion option always resets the global criterion to
					// Minimo.
					Entity.CriterioApprovigionamento = TipoApprovvigionamentoSottoscorta.Minimo;
					Entity.DaRicalcolare = true;
					break;
				
				case "DataRegistrazione":
				
					// riimposto l'esercizio
					Pellarex.Common.Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, (DateTime)Entity.DataCalcolo);
					Entity.SetEsercizio(esercizio);
					
					this.CheckMagazzinoDaAggiornare();
					
					Entity.DaRicalcolare = true;
					break;
				
				case "ProprietaDestinazione":
					// Loads the purchase document property for the chosen code and applies it to
					// the entity before marking recalculation.
					Entity.ProprietaDocumentoAcquistoEDI = Pellarex.Common.AlbeTorCommon.GetProprietaDocumentoAcquisto(mServerCommand.AlbeTor, Entity.ProprietaDestinazione);
					Entity.SetProprietaDestinazione(Entity.ProprietaDocumentoAcquistoEDI);
					Entity.DaRicalcolare = true;
					break;
				
				case "GeneraDocumento":
				// Enabling generation unlocks numbering, registration and printing and turns off
				// ListaControllo; disabling it locks those options and clears their values, and
				// only locks StampaSchedaTrasporto.
				if((bool)Entity.GeneraDocumento == true)
				{
					this.NumeraDocumento.IsReadOnly = false;
					this.RegistraDocumento.IsReadOnly = false;
					this.StampaDocumento.IsReadOnly = false;
					Entity.ListaControllo = false;
				}
				else
				{
					this.NumeraDocumento.IsReadOnly = true;
					Entity.NumeraDocumento = false;
					this.RegistraDocumento.IsReadOnly = true;
					Entity.RegistraDocumento = false;
					this.StampaDocumento.IsReadOnly = true;
					Entity.StampaDocumento = false;
					this.StampaSchedaTrasporto.IsReadOnly = true;
				}
				break;
				
				case "TipoFornitore1":
				case "TipoFornitore2":
				case "TipoFornitore3":
					Entity.DaRicalcolare = true;
					// With all three supplier levels set to Nessuno there is no supplier ladder,
					// so the chosen supplier is cleared to 0 and the field locked.
					if(Entity.TipoFornitore1 == TipoFornitoreAcquisto.Nessuno && Entity.TipoFornitore2 == TipoFornitoreAcquisto.Nessuno && Entity.TipoFornitore3 == TipoFornitoreAcquisto.Nessuno)
					{
						Entity.IdAnagrafica = 0;
						this.Fornitore.IsReadOnly = true;	
					}
					else
					{
						this.Fornitore.IsReadOnly = false;	
					}
					break;
				
				case "Famiglia":
				case "CategoriaMerceologica":
				case "ArticoloDa":
				case "ArticoloA":
				case "Descrizione":
				case "CategoriaStatistica":
				case "CategoriaProvvigioni":
				case "CategoriaValorizzazione":
				case "DataPresuntoDisponibile":
				case "Reparto":
				case "Modello":
				case "Classe":
				case "Natura":
				case "Marca":
				case "DataPresuntaConsegnaRichiesta":
				case "CriterioApprovigionamento":
					// Any change to these selection filters only invalidates the previous
					// calculation.
					Entity.DaRicalcolare = true;
					break;
					
				case "VisualizzaDettagliArticolo":
					this.DettagliDisponibili.IsReadOnly = !Entity.VisualizzaDettagliArticolo;
					// Hiding article details also switches off DettagliDisponibili, so the flag
					// cannot stay on while the control is locked.
					if(!Entity.VisualizzaDettagliArticolo)
						Entity.DettagliDisponibili = false;
					break;
			} // switch
		} // OnDataChanged
		#endregion

		#region OnDataSlaveChanged
		///	<summary>
		///	Aggiornamento del manager in base ai nuovi valori
		///	</summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged (e);
			// Direct cast of the edited row; only changes in the ArticoliSottoScorta grid are
			// handled below.
			RigaArticoliSottoScorta riga = (RigaArticoliSottoScorta) e.CurrentItem;
			
			MessageList list = new MessageList();
			
			if(e.DataSlave == "ArticoliSottoScorta")
			{
				switch(e.Property)
				{
					case "UnitaMisura":
						// azzero i dettagli
						Entity.CancellaDettagliMovimentazione(riga);
						if(riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
						{
							list.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Info));
							ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), list);
						}
						
						// Base quantity = ordered quantity × the unit's conversion factor,
						// rounded: 12 ordered with factor 2.5 gives 30.
						FattoreConversioneResult fc = Pellarex.Common.AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, riga.Articolo, riga.UnitaMisura);
						riga.FattoreConversione = fc.FattoreConversione;
						riga.QuantitaDaOrdinareBase = ProdottiBase.ArrotondaQuantita((decimal)riga.QuantitaDaOrdinare * fc.FattoreConversione);
						break;
						
					case "FattoreConversione":
						// Same computation with the factor the user typed, e.g. 4 × 6 = 24 in the
						// base unit.
						riga.QuantitaDaOrdinareBase = ProdottiBase.ArrotondaQuantita((decimal)riga.QuantitaDaOrdinare * (decimal)riga.FattoreConversione);
						break;
						
					case "QuantitaDaOrdinare":
						// The old value is passed so the integer check for serial-managed articles
						// can restore it.
						OnDataSlaveChanged_Qta(riga, (decimal)e.OldValue);
						break;
						
					case "QuantitaDaOrdinareBase":

						// Inverse computation: the factor is base ÷ ordered, so base 30 with 12
						// ordered gives 2.5 before rounding; a zero quantity avoids division by
						// zero by setting factor 1 and copying the base quantity.
						if((decimal)riga.QuantitaDaOrdinare != 0)
						{
							riga.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione((decimal)riga.QuantitaDaOrdinareBase / (decimal)riga.QuantitaDaOrdinare);
						}
						else
						{
							riga.FattoreConversione = 1;
							riga.QuantitaDaOrdinare = riga.QuantitaDaOrdinareBase;
						}
						break;
					
					case "IdAnagraficaFornitore":
						AnagraficaFornitore anagraficaFornitore = Pellarex.Common.AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, riga.IdAnagraficaFornitore);
						// The row's VAT code is replaced only when the supplier has a VAT rate;
						// otherwise the existing code stays.
						if(anagraficaFornitore.AliquotaIva != null)
							riga.CodIva = anagraficaFornitore.AliquotaIva;
						break;
						
					default:
						break;
				} // switch
				
			}
		} // OnDataSlaveChanged
		#endregion

		#region OnAllowAction
		///	<summary>
		///	Permesso di alcune politiche
		///	</summary>
		protected override bool OnAllowAction(string action)
		{
			// Phase moves are refused once the wizard reaches Esito; for PreviousPhase a denial by
			// the base falls through to the final return false.
			switch(action)
			{
				case "PreviousPhase":
					 if(base.OnAllowAction(action))
						return Entity.CurrentState != "Esito";
					break;
					
				case "NextPhase":
					if(!base.OnAllowAction(action))
						return false;
					return Entity.CurrentState != "Esito";
					
				case "LastPhase":
					if(!base.OnAllowAction(action))
						return false;
				    // Jumping to the last phase is allowed from Selezione, Simulazione or
				    // ListaControllo, or whenever the entity comes from a template.
				    return Entity.CurrentState == "Selezione" || Entity.CurrentState == "Simulazione" || Entity.CurrentState == "ListaControllo" || Entity.FromTemplate;
					
				default:
					return base.OnAllowAction(action);
			}
			
			return false;
		} // OnAllowAction
		#endregion

		#region OnAction
		///	<summary>
		///	Metodo chiamato quando l'utente cambia stato, in questo è deciso quali politiche
		///	disabilitare
		///	</summary>
		protected override void OnAction(string action)
		{
			// Only the CMCruscottoArticoli context action is handled: it opens the article monitor
			// for the current row's article and deposit at DataRegistrazione, taking the row from
			// the selection grid or the simulation grid depending on the state.
			switch(Entity.CurrentState)
			{
				case "Selezione":
					if(action == "CMCruscottoArticoli" && RigheSelezione.CurrentItem != null)
					{
						var riga = RigheSelezione.CurrentItem as RigaArticoliSottoScorta;
						
						var param = new CruscottoArticoliParamEntity();
						param.Articolo = riga.Articolo;
						param.Deposito = riga.Deposito;
						param.DataCalcolo = Entity.DataRegistrazione;
						
						var data = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
						ClientCommand.ShowDataView("MonitorArticoli", data);
					}
					break;
					
				case "Simulazione":
					if(action == "CMCruscottoArticoli" && RigheSimulazione.CurrentItem != null)
					{
						var riga = RigheSimulazione.CurrentItem as RigaSimulazioneDocumentoRiordino;
						
						var param = new CruscottoArticoliParamEntity();
						param.Articolo = riga.Articolo;
						param.Deposito = riga.Deposito;
						param.DataCalcolo = Entity.DataRegistrazione;
						
						var data = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
						ClientCommand.ShowDataView("MonitorArticoli", data);
					}
					break;
			}
		} // OnAction
		#endregion
		
		/// <summary>
		/// Onafteraction
		/// </summary>
		#region AfterAction
		protected override void OnAfterAction(string action)
		{
			// CurrentState is read after base.OnAfterAction, so the cases name the phase just
			// entered; Esito can only be the target here because NextPhase is refused from Esito.
			base.OnAfterAction(action);
			
			if(action == "NextPhase")
			{
				switch(Entity.CurrentState)
				{
					case "Simulazione":
						if(Entity.MessageListSimulazione.Count > 0)
							ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), new MessageList(Entity.MessageListSimulazione));
						
						// The per-document editable data is deserialized from
						// DatiCreazioneDocumentoRiordino; if the result is not that list type it
						// becomes null and LeggiDatiTrasporto does nothing.
						Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(this.Entity.DatiCreazioneDocumentoRiordino) as List<RiordinoDatiModificabili>;
						// Index 0 loads the first simulated document into the input fields.
						LeggiDatiTrasporto(0);
						break;
						
					case "ListaControllo":
						this.ListaControllo.ShowPositiveResult = false;
						// When the negative result has rows, the success message is skipped and
						// the errors are left to be shown.
						if(Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
							break;
							
						// Reached only when there is no negative result, or it is empty.
						MessageList list = new MessageList();
						list.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
						ClientCommand.ShowUserMessage(new TextItem("Errori"), list);
						break;
					
					case "Esito":
						if(Entity.EsitoPositivo != null)
						{
							this.Esito.PositiveControlDescriptor.AllowFilterBar = true;
						}
						
						// The negative-result panel is shown only when EsitoNegativo has rows.
						if(Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
							this.Esito.ShowNegativeResult = false;
						else
							this.Esito.ShowNegativeResult = true;
						break;
						
					default:
						break;
				}
				
			}
		} // OnAfterAction
		#endregion
		
		#region OnBeforeAction
		///	<summary>
		///	Code eseguito dopo le politiche e prima degli eventi
		///	</summary> 
		protected override MessageList OnBeforeAction(string action)
		{
			// Warnings added to this list are returned to the caller; an empty list adds nothing.
			MessageList list = new MessageList();
			
			switch(action)
			{
				case "NextPhase":
					switch(Entity.CurrentState)
					{
						case "Filtri":
							// With changed data and an existing calculation, the user confirms
							// recalculation: No adds a warning, Yes marks recalculation and drops
							// the temporary details table.
							if(HasDataChanged && Entity.ArticoliSottoScorta != null)
							{
								TextItem answer = new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?");
								UserMessageResult res = ClientCommand.ShowUserMessage(answer, UserMessageButton.YesNo);
								
								if(res == UserMessageResult.No)
								{
									list.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
								}
								else
								{
									Entity.DaRicalcolare = true;
									Entity.TabellaDettagliMovimentazione = null;
								}
							}
							
							// Without a supplier ladder the user is asked whether to go on; No
							// adds a warning, Yes marks recalculation.
							if(Entity.TipoFornitore1 == TipoFornitoreAcquisto.Nessuno && Entity.TipoFornitore2 == TipoFornitoreAcquisto.Nessuno && Entity.TipoFornitore3 == TipoFornitoreAcquisto.Nessuno)
							{
								TextItem answer = new TextItem("Non è stata definita alcuna la scalata per la selezione dei fornitori.\nSi desidera continuare?");
								UserMessageResult res = ClientCommand.ShowUserMessage(answer, UserMessageButton.YesNo);
								
								if(res == UserMessageResult.No)
								{
									list.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
								}
								else
								{
									Entity.DaRicalcolare = true;
								}
							}
							break;
						
						case "Impostazioni":
							// Impostazioni requires a document date, a registration date and a
							// property, and each missing value adds a warning tied to its field
							// name.
							if(DBHelper.IsNullDate((DateTime)Entity.DataDocumento))
								list.Add(new MessageItem("Impostare una data documento per gli Ordini a Fornitore da generare.", -1, "DataDocumento", MessageType.Warning));
							if(DBHelper.IsNullDate((DateTime)Entity.DataRegistrazione))
								list.Add(new MessageItem("Impostare una data registrazione per gli Ordini a Fornitore da generare.", -1, "DataRegistrazione", MessageType.Warning));
							if(string.IsNullOrWhiteSpace(Entity.ProprietaDestinazione))
								list.Add(new MessageItem("Impostare una proprietà per gli Ordini a Fornitore da generare.", -1, "ProprietaDestinazione", MessageType.Warning));
							break;
							
						case "Simulazione":
							// Leaving Simulazione shows the simulation messages again and reloads
							// the first document's inputs.
							if(Entity.MessageListSimulazione.Count > 0)
								ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), new MessageList(Entity.MessageListSimulazione));
							
							LeggiDatiTrasporto(0);
							break;
							
						default:
							break;
					}
					break;
						
				case "OpenState":
					// When a state is opened with a simulation that has rows, the first document's
					// editable data is reloaded.
					if(Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty)
					{
					
						LeggiDatiTrasporto(0);
					}
					break;
				
				default:
					break;
			}
			
			return list;
		} // OnBeforeAction
		#endregion
		
		
		#region Metodi Privati
		/// <summary>
		/// With no deposit the user may group by deposit; with a specific deposit grouping is
		/// forced off and locked.
		/// </summary>
		private void AbilitaControlliDeposito()
		{
			if(string.IsNullOrWhiteSpace(Entity.Deposito))
			{
				this.RaggruppaPerDeposito.IsReadOnly = false;
			}
			else
			{
				this.RaggruppaPerDeposito.IsReadOnly = true;
				Entity.RaggruppaPerDeposito = false;
			}
		} // AbilitaControlliDeposito
		
		/// <summary>
		/// Columns are only ever added to HiddenColumns here, never removed.
		/// </summary>
		private void ImpostaVisibilitaColonneFattConv()
		{
			if(!Entity.AbilitaFattoreConversioneVariabile)
			{
				this.RigheSelezione.HiddenColumns.Add("FattoreConversione");
				this.RigheSelezione.HiddenColumns.Add("DisponibileBase");
				this.RigheSelezione.HiddenColumns.Add("ScortaMinimaBase");
				this.RigheSelezione.HiddenColumns.Add("ScortaMassimaBase");
				this.RigheSelezione.HiddenColumns.Add("LottoRiordinoBase");
				this.RigheSelezione.HiddenColumns.Add("QuantitaDaOrdinareBase");
			}
		} // ImpostaVisibilitaColonneFattConv
		
		/// <summary>
		/// Shows an informational warning when the warehouse has pending updates, since stock
		/// figures may not be consistent.
		/// </summary>
		private void CheckMagazzinoDaAggiornare()
		{
            if (Entity.MagazzinoDaAggiornare)
            {
				MessageList list = new MessageList();
				list.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Info));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), list);
            }
		} // CheckMagazzinoDaAggiornare
		
		/// <summary>
		/// Sets all three supplier levels to Nessuno, the state in which OnBeforeAction asks for
		/// confirmation before leaving Filtri.
		/// </summary>
		private void AzzeraTipoFornitore()
		{
			Entity.TipoFornitore1 = TipoFornitoreAcquisto.Nessuno;
			Entity.TipoFornitore2 = TipoFornitoreAcquisto.Nessuno;
			Entity.TipoFornitore3 = TipoFornitoreAcquisto.Nessuno;
		} // AzzeraTipoFornitore
		
		
		/// <summary>
		/// index is the 0-based position in DatiModificabili; the guard flag wraps the assignments
		/// so each *Input change raised here is not written back by OnDataChanged.
		/// </summary>
		private void LeggiDatiTrasporto(int index)
		{
			if(Entity.DatiModificabili != null)
			{
				this.mLeggiDatiModificabili = true;
				Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
				Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
				Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
				Entity.DataRegistrazioneInput = Entity.DatiModificabili[index].DataRegistrazione;
				Entity.DataPresuntaConsegnaRichiestaInput = Entity.DatiModificabili[index].DataPresuntaConsegnaRichiesta;
				Entity.DataPresuntaConsegnaConfermataInput = Entity.DatiModificabili[index].DataPresuntaConsegnaConfermata;
				this.mLeggiDatiModificabili = false;
			}
		} // LeggiDatiTrasporto
		
		private string ComponiDescrizione()
		{
			return "Riordino Articoli da Sotto Scorta";
		} // ComponiDescrizione

		/// <summary>
		/// Usato per il caricamento delle classi di numerazione
		/// </summary>
		private string GetNumerazioneDaProprieta(string proprieta)
		{
            // Side effect: stores the cycle-passive document property on
            // ProprietaDocumentoAcquistoEDI, then returns its ClasseOrdine as the numbering class.
            Entity.ProprietaDocumentoAcquistoEDI = (ProprietaDocumentoAcquisto)Pellarex.Common.AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, TipoFamigliaDocumento.CicloPassivo, proprieta);
            return Entity.ProprietaDocumentoAcquistoEDI.ClasseOrdine;
		}

		/// <summary>
		/// Controllo se ci sono dettagli sostituiti
		/// </summary>
		void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
		{
			// Every detail that replaces another is checked: if detail 5 replaces detail 2 and
			// detail 2 is still in the list unchanged, an info message names detail 2.
			foreach (RigaDettaglioMovimentazioneBase riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
			{
				if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
				{
					messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Info, riga.DettaglioSostituzione.ToString()));
				}
			}
		}

        /// <summary>
        /// Returns null when the detail page may open, otherwise the first reason it may not; a
        /// null row also yields null. Deposit-to-deposit causals skip the check on a causal that
        /// neither loads nor unloads.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaArticoliSottoScorta riga)
        {
            MessageItem msg = null;

            if (riga != null)
            {
                // Ci troviamo in causale con deposito origine valorizzato
                if (!String.IsNullOrWhiteSpace(riga.Causale) && riga.Causale_MovimentoDaDepositoADeposito == true)
                {
                    if (String.IsNullOrWhiteSpace(riga.Articolo))
                        msg = new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.");
                    else if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                        msg = new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                    else if (String.IsNullOrWhiteSpace(riga.Causale))
                        msg = new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.");
                    else if (String.IsNullOrWhiteSpace(riga.Deposito))
                        msg = new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.");
                }
                // Altre casistiche
                else if (String.IsNullOrWhiteSpace(riga.Articolo))
                    msg = new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.");
                else if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    msg = new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                else if (String.IsNullOrWhiteSpace(riga.Causale))
                    msg = new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.");
                else if (String.IsNullOrWhiteSpace(riga.Deposito))
                    msg = new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.");
				else if (riga.Causale_FlagQtaDisponibile == Enum.Segno.Nessuno)
				{
					if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
					{
						msg = new MessageItem("Impossibile visualizzare i dettagli: la causale non carica e non scarica.");
					}
				}
			}

            // A null result is read by RigheSelezione_OnDetailGetEntity as permission to open the
            // page.
            return msg;
        }

        /// <summary>
        /// Funzioni chiamare all'uscita del detail page
        /// </summary>
        void OnDataSlaveChanged_Qta(RigaArticoliSottoScorta riga, decimal oldValue)
        {
            // Rows without an article are ignored entirely.
            if (!string.IsNullOrWhiteSpace(riga.Articolo)) {
                // Serial-managed articles accept only whole quantities: 2.5 % 1 = 0.5, so the
                // warning is shown and the previous quantity restored.
                if (riga.GestitoMatricole && riga.QuantitaDaOrdinare % 1 != 0) {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem("L'articolo è gestito a matricole, pertanto sono ammesse solo quantità intere", -1, "Quantita", MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a matricole: "), messageList);

                    riga.QuantitaDaOrdinare = oldValue;
                }

                // The base quantity is recomputed in every case, including after a restore, e.g. 3
                // × 2 = 6.
                riga.QuantitaDaOrdinareBase = ProdottiBase.ArrotondaQuantita(riga.QuantitaDaOrdinare * (decimal)riga.FattoreConversione);
            }
        }
		#endregion

		#region Browser Filters

		/// <summary>
		/// Numbering classes are limited to the year of the application date and to automatic
		/// numbering.
		/// </summary>
		private void ClasseNumerazione_BrowserFilter(BrowserFilterArg filters) {
            UserContext ctx = UserContext.Current;
            filters.Filters.Add(new DataParameter(
                            "Anno", "Anno", null, DataType.Int, Operator.Equal, ctx.DataApplicazione.Year));

            filters.Filters.Add(new DataParameter(
                            "NumerazioneManuale", "NumerazioneManuale", null, DataType.Boolean, Operator.Equal, false));
        } // ClasseNumerazione_BrowserFilter

		#endregion
		
		/// <summary>
		/// Ascoltatori di eventi
		/// </summary>
		#region Ascoltatori
		private void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
		{
			// A null current item, e.g. an empty list, leaves the inputs as they are.
			if(arg.CurrentItem != null)
			{
                // Same 1-based to 0-based conversion as in OnDataChanged.
                int posCurrentItem = ((TestaSimulazioneDocumentoRiordino)(arg.CurrentItem as TestaSimulazioneDocumentoRiordino)).IdDocRelationInfo - 1;
				this.LeggiDatiTrasporto(posCurrentItem);
			}
		} // TesteSimulazione_CurrentPositionChanged

		void RigheSelezione_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
		{
			// With validity dates enabled, only suppliers whose FineValidita is on or after the
			// application date, or is null, are offered; the two parameters are joined by the OR
			// pattern.
			if(this.Entity.AbilitaGestioneDateValidita)
			{
				// definisco i campi da usare per filtrare
				arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
			}
		} // RigheSelezione_RagioneSociale_BrowserFilter

		private void RigheSelezione_OnDetailGetEntity(OpenDetailArg arg)
		{
            RigaArticoliSottoScorta riga = RigheSelezione.CurrentItem as RigaArticoliSottoScorta;
			// vedo se lo stato ne consente l'accesso
			arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);
            if (arg.CancelMessage == null)
            {

                mDettagliModificatiKey = new DettagliModificati(0, riga.IdRiga);
                // The saved entry is found by comparing IdDoc and IdRiga, not by dictionary key
                // lookup, so a key object built on a previous opening still matches.
                mKey = this.mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);
                if (mKey != null)
                    mDettagliRigaRiordinoArticoliDaSottoScortaResult = this.mDettagliModificati[mKey];
                else
                    mDettagliRigaRiordinoArticoliDaSottoScortaResult = new DettagliRigaRiordinoArticoliDaSottoScortaResult();

                // Existing saved details are passed in, so reopening a row shows the previous
                // edits.
                mParametriDettagli = Entity.GeneraParametriDettagli(riga, mDettagliRigaRiordinoArticoliDaSottoScortaResult.DettagliMovimentazione);
                // Se tipo causale è MovimentoDaDepositoADeposito dobbiamo far vedere l'evento del detail con il deposito origine
                if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    // Deposit-to-deposit causals need the detail page that also shows the origin
                    // deposit.
                    this.RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
                }
                else
                {
                    this.RigheSelezione.DetailItemName = "DettagliMovimentazione";
                }
                DettagliMovimentazioneModalEntity param = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", mParametriDettagli);
                // The shared temporary details table goes with the page; OnBeforeAction clears it
                // when the user confirms recalculation.
                param.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazione;

                arg.InputEntity = param;
                arg.ClientParam = param.CodiciCategorieVarianti;
            }
		} // RigheSelezione_OnDetailGetEntity

		private void RigheSelezione_OnDetailClose(object result)
		{
			var riga = RigheSelezione.CurrentItem as RigaArticoliSottoScorta;
            var dettagli = result as List<RigaDettaglioMovimentazioneBase>;

            // A null, non-list or empty result leaves both the row and the saved details
            // unchanged.
            if (dettagli != null && dettagli.Count() > 0)
            {
                // Any earlier entry for this row is removed before the new details are stored
                // under the fresh key.
                if (this.mKey != null && this.mDettagliModificati.ContainsKey(this.mKey))
                    this.mDettagliModificati.Remove(this.mKey);

                this.mDettagliRigaRiordinoArticoliDaSottoScortaResult.DettagliMovimentazione = dettagli;

                this.mDettagliModificati.Add(mDettagliModificatiKey, mDettagliRigaRiordinoArticoliDaSottoScortaResult);
                // A row whose details were edited is marked as selected.
                riga.IsSelected = TempTableColumnIsSelected.Selected;
                decimal oldValue = riga.QuantitaDaOrdinare;

                // When quantities follow the details, the row quantity becomes their sum; for
                // deposit-to-deposit only negative-sign details count, so details 3 and 4 both
                // negative plus a positive 7 give 7.
                if (Entity.ModificaQtaRigaQtaDettagli)
                {
                    if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                        riga.QuantitaDaOrdinare = dettagli.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaDettaglio);
                    else
                        riga.QuantitaDaOrdinare = dettagli.Sum(a => a.QtaDettaglio);

                    // Applies the same integer check and base-quantity recomputation as a manual
                    // quantity edit.
                    OnDataSlaveChanged_Qta(riga, oldValue);
                }

                //  Controlli a posteriori
                MessageList messageList = new MessageList();
                // Checks after closing: replaced details whose quantity was left unchanged are
                // reported.
                CheckSostituzione(dettagli, messageList);
                if (messageList.Count > 0)
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
            }
		} // RigheSelezione_OnDetailClose
		
		private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
		{
			var riga = arg.CurrentItem as RigaArticoliSottoScorta;
			
			switch(arg.Property)
			{
				case "FattoreConversione":
				case "QuantitaDaOrdinareBase":
					// The conversion fields are editable only when the row's unit differs from the
					// base unit and the article allows a variable factor.
					if(riga.UnitaMisura == riga.UnitaMisuraBase)
						arg.CancelMessage = new TextItem("Campo non editabile: articolo in unità di misura base");
					else if(!riga.FattoreConversioneVariabile)
						arg.CancelMessage = new TextItem("Campo non editabile: fattore di conversione non variabile per l'articolo");
					break;
			}
		} // RigheSelezione_BeforeDataEdit
		
		void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			// The result list stays open so more orders can be opened from it.
			arg.CloseWindow = false;
            RigaEsitoPositivo result = arg.CurrentItem as RigaEsitoPositivo;

			if(arg.CurrentItem != null)
			{
				// Opens the supplier order card for the selected result's document.
				ClientCommand.ShowCard("OrdiniFornitore", result.IdDocumento);
			}
		} // Esito_PositiveControlDescriptor_UserSelect
		#endregion
	} // RiordinoArticoliDaSottoScortaManager
} // Pellarex.Acquisti
