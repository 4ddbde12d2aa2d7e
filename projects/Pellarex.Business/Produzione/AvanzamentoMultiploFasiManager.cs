/*
 * Drives a wizard that records progress on many production phases in one pass. The user picks one
 * of three source groups: production orders (_OP), customer commitments (_IC) or MPS plans (_MPS).
 * Turning one group on turns the other two off and clears their filters. Any filter change sets
 * Entity.DaRicalcolare, so that leaving the Filtri step asks before a loaded selection is thrown
 * away. In the selection grid, the causale chosen on each row decides which of that row's
 * quantity, time, work centre, machine and operator cells can be edited. After each NextPhase the
 * code sets which result panes (control list and outcome) are shown.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.DistintaBase;
using Pellarex.Analitica;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Gets its data from AvanzamentoMultiploFasiEntity through the Entity property, and reacts to
	/// framework hooks: OnInit sets up the lookups, OnDataLoaded sets enablement, OnDataChanged and
	/// OnDataSlaveChanged handle edits, and the action hooks run around wizard steps.
	/// </summary>
	public class AvanzamentoMultiploFasiManager : UIManagerBase
	{
		/// <summary>
		/// Typed view of the base mEntity. The cast throws if the manager is bound to any other
		/// entity type.
		/// </summary>
		public AvanzamentoMultiploFasiEntity Entity
		{
			get
			{
				return (AvanzamentoMultiploFasiEntity)mEntity;
			}
		}

		/// <summary>
		/// Assigned in OnInit. OnDataChanged and OnDataSlaveChanged read it, so they depend on
		/// OnInit having run first.
		/// </summary>
		private WizardCommand mServerCommand;

		/// <summary>
		/// Filter controls for the production-order group. AbilitaControlli_OP makes them editable
		/// only while Entity.OrdiniProduzioneFiltro is true.
		/// </summary>
		public ControlDescriptor OrdiniProduzione { get; protected set; }
		public CodeControlDescriptor ArticoloDa_OP { get; protected set; }
		public CodeControlDescriptor ArticoloA_OP { get; protected set; }
		public CodeControlDescriptor Deposito { get; protected set; }
		public CodeControlDescriptor ClasseOrdine_OP { get; protected set; }
		public ControlDescriptor ConsideraRevisioni_OP { get; protected set; }
		public CodeControlDescriptor IdRevisioneProdottoFinito_OP { get; protected set; }

		/// <summary>
		/// Filter controls for the customer-commitment group, gated by Entity.ImpegniCliente in
		/// AbilitaControlli_IC.
		/// </summary>
		public ControlDescriptor ImpegniCliente { get; protected set; }
		public CodeControlDescriptor ArticoloDa_IC { get; protected set; }
		public CodeControlDescriptor ArticoloA_IC { get; protected set; }
		public ControlDescriptor ConsideraRevisioni_IC { get; protected set; }
		public CodeControlDescriptor IdRevisioneProdottoFinito_IC { get; protected set; }
		public CodeControlDescriptor Deposito_IC { get; protected set; }
		public CodeControlDescriptor ClasseOrdine_IC { get; protected set; }
		public CodeControlDescriptor Cliente_IC { get; protected set; }
		public CodeControlDescriptor CategoriaCliente_IC { get; protected set; }

		/// <summary>
		/// Filter controls for the MPS group, gated by Entity.PianiMPS in AbilitaControlli_MPS.
		/// </summary>
		public ControlDescriptor PianiMPS { get; protected set; }
		public CodeControlDescriptor ArticoloDa_MPS { get; protected set; }
		public CodeControlDescriptor ArticoloA_MPS { get; protected set; }
		public ControlDescriptor ConsideraRevisioni_MPS { get; protected set; }
		public CodeControlDescriptor IdRevisioneProdottoFinito_MPS { get; protected set; }
		public CodeControlDescriptor Classe_MPS { get; protected set; }

		/// <summary>
		/// Phase range and resource filters apply whichever source group is active. CheckFiltri
		/// counts them as filters too.
		/// </summary>
		public CodeControlDescriptor FaseDa { get; protected set; }
		public CodeControlDescriptor FaseA { get; protected set; }
		public CodeControlDescriptor Centro { get; protected set; }
		public CodeControlDescriptor Macchinario { get; protected set; }
		public CodeControlDescriptor Personale { get; protected set; }
		public OperationResultControlDescriptor ListaControllo { get; protected set; }
		public OperationResultControlDescriptor Esito { get; protected set; }
		public CodeControlDescriptor CausaleAnaliticaCommessa { get; protected set; }
		public CodeControlDescriptor Commessa { get; protected set; }
		public CodeControlDescriptor Sottocommessa { get; protected set; }

		/// <summary>
		/// Default causali and resources, one causale for each phase type. Their lookups filter by
		/// TipoFase, or by the default work centre.
		/// </summary>
		public CodeControlDescriptor CausaleDefaultFasiEsterne { get; protected set; }
		public CodeControlDescriptor CausaleDefaultFasiInterne { get; protected set; }
		public CodeControlDescriptor CausaleDefaultFasiAttrezzaggio { get; protected set; }
		public CodeControlDescriptor CentroDiLavoroDefault { get; protected set; }
		public CodeControlDescriptor MacchinaDefault { get; protected set; }
		public CodeControlDescriptor OperaioDefault { get; protected set; }

		/// <summary>
		/// Grid of candidate phases. The column descriptors below are shared by all rows, so their
		/// IsReadOnly state always reflects the current row only.
		/// </summary>
		public GridControlDescriptor RigheSelezione { get; protected set; }
		public CodeControlDescriptor RigheSelezione_Fase { get; protected set; }
		public ControlDescriptor RigheSelezione_QtaDaAvanzare { get; protected set; }
		public ControlDescriptor RigheSelezione_TempoLavorazione { get; protected set; }
		public CodeControlDescriptor RigheSelezione_CodCausaleAvanzamento { get; protected set; }
		public CodeControlDescriptor RigheSelezione_CentroDiLavoro { get; protected set; }
		public CodeControlDescriptor RigheSelezione_Macchina { get; protected set; }
		public CodeControlDescriptor RigheSelezione_Operaio { get; protected set; }

		#region Avvio e overload

		/// <summary>
		/// Binds every lookup control to its view and browser filter. It also hooks the grid's
		/// row-change and outcome-select handlers, which must be in place before the user
		/// interacts.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			// Every lookup of bills, causali and commesse in this class goes through this
			// command's AlbeTor.
			mServerCommand = CreateCommand<WizardCommand>();

			// All article lookups in the three groups share Articoli_BrowserFilter, which limits
			// them to finished products.
			ArticoloDa_OP.ViewName = "AnagraficaArticoli";
			ArticoloDa_OP.BrowserFilter = Articoli_BrowserFilter;
			ArticoloA_OP.ViewName = "AnagraficaArticoli";
			ArticoloA_OP.BrowserFilter = Articoli_BrowserFilter;
			ClasseOrdine_OP.ViewName = "CodClasseOrdiniProduzione";
			IdRevisioneProdottoFinito_OP.ViewName = "RevisioneDistintaBase";
			Deposito.ViewName = "Depositi";

			ArticoloDa_IC.ViewName = "AnagraficaArticoli";
			ArticoloDa_IC.BrowserFilter = Articoli_BrowserFilter;
			ArticoloA_IC.ViewName = "AnagraficaArticoli";
			ArticoloA_IC.BrowserFilter = Articoli_BrowserFilter;
			IdRevisioneProdottoFinito_IC.ViewName = "RevisioneDistintaBase";
			Deposito_IC.ViewName = "Depositi";
			ClasseOrdine_IC.ViewName = "CodClasseOrdiniAttivi";
			Cliente_IC.ViewName = "AnagraficaClienti";
			CategoriaCliente_IC.ViewName = "CategorieClienti";

			ArticoloDa_MPS.ViewName = "AnagraficaArticoli";
			ArticoloDa_MPS.BrowserFilter = Articoli_BrowserFilter;
			ArticoloA_MPS.ViewName = "AnagraficaArticoli";
			ArticoloA_MPS.BrowserFilter = Articoli_BrowserFilter;
			IdRevisioneProdottoFinito_MPS.ViewName = "RevisioneDistintaBase";
			Classe_MPS.ViewName = "CodClassePianiMPS";

			FaseDa.ViewName = "AnagraficaFasi";
			FaseA.ViewName = "AnagraficaFasi";
			Centro.ViewName = "CentriLavoro";
			Macchinario.ViewName = "Macchinari";
			Macchinario.BrowserFilter = Macchinario_BrowserFilter;
			Personale.ViewName = "Operai";
			Personale.BrowserFilter = Personale_BrowserFilter;

			CausaleAnaliticaCommessa.ViewName = "CausaliAnaMovCommesse";
			Commessa.ViewName = "Commesse";
			Commessa.BrowserFilter = Commessa_BrowserFilter;
			Sottocommessa.ViewName = "SottoCommesse";
			Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

			CausaleDefaultFasiEsterne.ViewName = "CausaliAvanzamentoFasi";
			CausaleDefaultFasiEsterne.BrowserFilter = CausaleDefaultFasiEsterne_BrowserFilter;
			CausaleDefaultFasiInterne.ViewName = "CausaliAvanzamentoFasi";
			CausaleDefaultFasiInterne.BrowserFilter = CausaleDefaultFasiInterne_BrowserFilter;
			CausaleDefaultFasiAttrezzaggio.ViewName = "CausaliAvanzamentoFasi";
			CausaleDefaultFasiAttrezzaggio.BrowserFilter = CausaleDefaultFasiAttrezzaggio_BrowserFilter;
			CentroDiLavoroDefault.ViewName = "CentriLavoro";
			MacchinaDefault.ViewName = "Macchinari";
			MacchinaDefault.BrowserFilter = MacchinaDefault_BrowserFilter;
			OperaioDefault.ViewName = "Operai";
			OperaioDefault.BrowserFilter = OperaioDefault_BrowserFilter;

			// Rows come only from the wizard's own loading, so the user can neither add nor delete
			// them.
			RigheSelezione.AllowAddNew = false;
			RigheSelezione.AllowDelete = false;
			// Needed because column read-only flags are global to the grid. Without this, moving
			// to a row with a different causale would keep the previous row's editability.
			RigheSelezione.CurrentPositionChanged = RigheSelezione_CurrentPositionChanged;

			RigheSelezione_Fase.ViewName = "AnagraficaFasi";
			RigheSelezione_CodCausaleAvanzamento.ViewName = "CausaliAvanzamentoFasi";
			RigheSelezione_CodCausaleAvanzamento.BrowserFilter = RigheSelezione_CodCausaleAvanzamento_BrowserFilter;
			RigheSelezione_CentroDiLavoro.ViewName = "CentriLavoro";
			RigheSelezione_Macchina.ViewName = "Macchinari";
			RigheSelezione_Macchina.BrowserFilter = RigheSelezione_Macchina_BrowserFilter;
			RigheSelezione_Operaio.ViewName = "Operai";
			RigheSelezione_Operaio.BrowserFilter = RigheSelezione_Operaio_BrowserFilter;

			// Opens the progress record behind a row of the positive outcome list.
			Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
		}

		/// <summary>
		/// Brings control enablement in line with the loaded entity's group flags, then decides
		/// whether the loaded selection must be rebuilt.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			AbilitaControlli_OP();
			AbilitaControlli_IC();
			AbilitaControlli_MPS();

			// These filters read ArticoloDa, ArticoloDa_IC or ArticoloDa_MPS when the lookup
			// opens, so they always use the article current at that moment.
			IdRevisioneProdottoFinito_OP.BrowserFilter = IdRevisioneProdottoFinito_OP_BrowserFilter;
			IdRevisioneProdottoFinito_IC.BrowserFilter = IdRevisioneProdottoFinito_IC_BrowserFilter;
			IdRevisioneProdottoFinito_MPS.BrowserFilter = IdRevisioneProdottoFinito_MPS_BrowserFilter;

			// Runs after AbilitaControlli_OP, so it overrides the read-only state that method gave
			// Sottocommessa. A sub-project is editable only once a project is set.
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

			// Forces a recalculation when there is no phase table or the table has an empty name.
			// A DaRicalcolare that is already true is kept, never reset to false here.
			if (Entity.FasiDaAvanzare != null)
				Entity.DaRicalcolare = Entity.DaRicalcolare || Entity.FasiDaAvanzare.TableName == "";
			else
				Entity.DaRicalcolare = true;
		}

		/// <summary>
		/// Reacts to edits of header fields. Almost every branch ends by setting DaRicalcolare, so
		/// the next NextPhase from Filtri knows the loaded selection is stale.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// The three group flags are mutually exclusive: turning this one on clears the
				// other two flags and their filters and re-applies enablement for all three.
				// Turning it off only blanks this group's date range.
				case "OrdiniProduzioneFiltro":
					if (Entity.OrdiniProduzioneFiltro)
					{
						Entity.ImpegniCliente = false;
						Entity.PianiMPS = false;

						AbilitaControlli_OP();
						AbilitaControlli_IC();
						AbilitaControlli_MPS();

						PulisciFiltri_IC();
						PulisciFiltri_MPS();

						// Defaults the registration range to the whole month of the application
						// date. For example, an application date in the middle of a month gives
						// the first through the last day of that month.
						Entity.DataRegistrazioneDa = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
						Entity.DataRegistrazioneA = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
					}
					else
					{
						// DBHelper.NullDateValue is the value CheckFiltri tests with IsNullDate,
						// so a cleared range no longer counts as a filter.
						Entity.DataRegistrazioneDa = DBHelper.NullDateValue;
						Entity.DataRegistrazioneA = DBHelper.NullDateValue;
					}
					Entity.DaRicalcolare = true;
					break;
				case "ImpegniCliente":
					if (Entity.ImpegniCliente)
					{
						Entity.OrdiniProduzioneFiltro = false;
						Entity.PianiMPS = false;

						AbilitaControlli_OP();
						AbilitaControlli_IC();
						AbilitaControlli_MPS();

						PulisciFiltri_OP();
						PulisciFiltri_MPS();

						Entity.DataRegistrazioneDa_IC = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
						Entity.DataRegistrazioneA_IC = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
					}
					else
					{
						Entity.DataRegistrazioneDa_IC = DBHelper.NullDateValue;
						Entity.DataRegistrazioneA_IC = DBHelper.NullDateValue;
					}
					Entity.DaRicalcolare = true;
					break;
				case "PianiMPS":
					if (Entity.PianiMPS)
					{
						Entity.OrdiniProduzioneFiltro = false;
						Entity.ImpegniCliente = false;

						AbilitaControlli_OP();
						AbilitaControlli_IC();
						AbilitaControlli_MPS();

						PulisciFiltri_OP();
						PulisciFiltri_IC();

						Entity.DataRegistrazioneDa_MPS = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
						Entity.DataRegistrazioneA_MPS = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
					}
					else
					{
						Entity.DataRegistrazioneDa_MPS = DBHelper.NullDateValue;
						Entity.DataRegistrazioneA_MPS = DBHelper.NullDateValue;
					}
					Entity.DaRicalcolare = true;
					break;
				// With revisions on and a start article set, the revision lookup opens and is
				// prefilled from that article's bill: its IdRevisione if the bill info is valid,
				// otherwise 0. In any other case the lookup is locked, and any revision id already
				// set is left in place.
				case "ArticoloDa":
					if (Entity.ConsideraRevisioni_OP && !string.IsNullOrWhiteSpace(Entity.ArticoloDa))
					{
						IdRevisioneProdottoFinito_OP.IsReadOnly = false;
						DistintaBaseInfo dbInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa);
						if (dbInfo.IsValid)
							Entity.IdRevisioneProdottoFinito_OP = dbInfo.IdRevisione;
						else
							Entity.IdRevisioneProdottoFinito_OP = 0;
					}
					else
						IdRevisioneProdottoFinito_OP.IsReadOnly = true;

					Entity.DaRicalcolare = true;
					break;
				// GestisciAbilitazioneRevisione_OP may clear ArticoloA or the revision id as a
				// side effect.
				case "ConsideraRevisioni_OP":
					GestisciAbilitazioneRevisione_OP();
					Entity.DaRicalcolare = true;
					break;
				case "ArticoloDa_IC":
					if (Entity.ConsideraRevisioni_IC && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
					{
						IdRevisioneProdottoFinito_IC.IsReadOnly = false;
						DistintaBaseInfo dbInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa_IC);
						if (dbInfo.IsValid)
							Entity.IdRevisioneProdottoFinito_IC = dbInfo.IdRevisione;
						else
							Entity.IdRevisioneProdottoFinito_IC = 0;
					}
					else
						IdRevisioneProdottoFinito_IC.IsReadOnly = true;

					Entity.DaRicalcolare = true;
					break;
				case "ConsideraRevisioni_IC":
					GestisciAbilitazioneRevisione_IC();
					Entity.DaRicalcolare = true;
					break;
				case "ArticoloDa_MPS":
					if (Entity.ConsideraRevisioni_MPS && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
					{
						IdRevisioneProdottoFinito_MPS.IsReadOnly = false;
						DistintaBaseInfo dbInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa_MPS);
						if (dbInfo.IsValid)
							Entity.IdRevisioneProdottoFinito_MPS = dbInfo.IdRevisione;
						else
							Entity.IdRevisioneProdottoFinito_MPS = 0;
					}
					else
						IdRevisioneProdottoFinito_MPS.IsReadOnly = true;

					Entity.DaRicalcolare = true;
					break;
				case "ConsideraRevisioni_MPS":
					GestisciAbilitazioneRevisione_MPS();
					Entity.DaRicalcolare = true;
					break;

				// These properties only mark the selection as stale. CausaleAnaliticaCommessa and
				// Commessa also run the checks below, after DaRicalcolare is set.
				case "NumeroDocumentoDa":
				case "NumeroDocumentoA":
				case "ArticoloA":
				case "IdRevisioneProdottoFinito_OP":
				case "DataRegistrazione":
				case "DataRegistrazioneDa":
				case "DataRegistrazioneA":
				case "Descrizione":
				case "StatoDocumento":
				case "Deposito":
				case "Priorita_IC":
				case "NumeroDocumentoDa_IC":
				case "NumeroDocumentoA_IC":
				case "DataRegistrazioneDa_IC":
				case "DataRegistrazioneA_IC":
				case "Famiglia":
				case "CategoriaStatistica":
				case "CategoriaValorizzazione":
				case "CategoriaProvvigioni":
				case "CategoriaMerceologica":
				case "IdAnagrafica_IC":
				case "DataDocumentoDa_IC":
				case "DataDocumentoA_IC":
				case "ClasseOrdine_OP":
				case "ClasseOrdine_IC":
				case "StatoDocumento_IC":
				case "Descrizione_IC":
				case "DepositoWIP":
				case "Deposito_IC":
				case "CategoriaCliente_IC":
				case "IdRevisioneProdottoFinito_IC":
				case "ArticoloA_IC":
				case "Descrizione_MPS":
				case "DataRegistrazioneDa_MPS":
				case "DataRegistrazioneA_MPS":
				case "NumeroDocumentoDa_MPS":
				case "NumeroDocumentoA_MPS":
				case "Classe_MPS":
				case "Priorita_MPS":
				case "IdRevisioneProdottoFinito_MPS":
				case "ArticoloA_MPS":
				case "DataPresuntaConsegnaDa_IC":
				case "DataPresuntaConsegnaA_IC":
				case "DataPresuntaConsegnaDa_MPS":
				case "DataPresuntaConsegnaA_MPS":
				case "FaseDa":
				case "FaseA":
				case "CentroDiLavoro":
				case "Macchina":
				case "Operaio":
				case "CausaleAnaliticaCommessa":
				case "Commessa":
				case "SottoCommessa":
				case "DeltaQtaLavorata":
				case "CausaleDefaultFasiInterne":
				case "CausaleDefaultFasiEsterne":
				case "CausaleDefaultFasiAttrezzaggio":
				case "CentroDiLavoroDefault":
				case "MacchinaDefault":
				case "OperaioDefault":
				case "Natura":
				case "Marca":
				case "Modello":
				case "TipoFase":
				case "Reparto":
				case "TipoValorizzazione":
					Entity.DaRicalcolare = true;

					// Keeps the project only if its TipoRipartoCommessa fits the causale: Entrambi
					// always fits, Costi fits a Costo causale, and Ricavi fits a Ricavo causale.
					// For example, a Costi project with a Ricavo causale fails both inner tests,
					// so project and sub-project are cleared. If the causale lookup is not valid,
					// the previous TipoRipartoCausaleAnalitica is still used.
					if (e.Property == "CausaleAnaliticaCommessa" && !string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
					{
						CausaleMovimentoAnalitico causAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleAnaliticaCommessa);
						if (causAnalitico.IsValid)
							Entity.TipoRipartoCausaleAnalitica = causAnalitico.TipoRipartizione;

						if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi)
						{
							if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi || Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo)
							{

								if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi || Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo)
								{
									Entity.Commessa = string.Empty;
									Entity.SottoCommessa = string.Empty;
								}
							}
						}
					}

					// Choosing a project enables the sub-project lookup, prefills the project's
					// default sub-project (or empty), and stores its TipoRiparto for later checks.
					if (e.Property == "Commessa")
					{
						Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

						if (!string.IsNullOrWhiteSpace(Entity.Commessa))
						{
							Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
							if (commessa.IsValid)
							{
								if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
									Entity.SottoCommessa = commessa.SottoCommessaDefault;
								else
									Entity.SottoCommessa = string.Empty;

								Entity.TipoRipartoCommessa = commessa.TipoRiparto;

								// Same fit rule as for the causale, but skipped when the causale's
								// type is Nessuno. So with no causale type, any project is kept;
								// with a Costo causale, a Ricavi project is cleared again.
								if (
									Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno
									&& Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi
									&&
									(
										Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi
										|| Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo
									)
									&&
									(
										Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi
										|| Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo
									)
								)
								{
									Entity.Commessa = string.Empty;
									Entity.SottoCommessa = string.Empty;
								}
							}
						}
						else
							Entity.SottoCommessa = string.Empty;
					}

					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Handles edits made inside a grid row. Every handled edit marks the row as Selected, so
		/// changed rows are included without the user ticking them.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			switch (e.Property)
			{
				// Looks up the chosen causale and lets the entity apply it to the row. Only then
				// are the columns re-evaluated, because AbilitaColonne reads the row flags that
				// SetCausaleAvanzamento may change.
				case "CodCausaleAvanzamento":

					var ri = e.CurrentItem as RigaSelezioneFasi;
					CausaleAvanzamento ca = AlbeTorProduzione.GetCausaleAvanzamento(mServerCommand.AlbeTor, ri.CodCausaleAvanzamento);
					Entity.SetCausaleAvanzamento(ri, ca);
					AbilitaColonne(ri);
					ri.IsSelected = Pellarex.EstroAF.TempTableColumnIsSelected.Selected;
					break;

				case "QtaDaAvanzare":
				case "TempoLavorazione":
				case "CentroDiLavoro":
				case "Macchina":
				case "Operaio":

					var rs = e.CurrentItem as RigaSelezioneFasi;
					rs.IsSelected = Pellarex.EstroAF.TempTableColumnIsSelected.Selected;

					// Machine and operator lookups filter by the row's work centre, so a new
					// centre blanks both to avoid a mismatched pair.
					if (e.Property == "CentroDiLavoro")
					{
						rs.Macchina = "";
						rs.Operaio = "";
					}
					break;
			}
		}

		/// <summary>
		/// Confirms before leaving the Filtri step, and only when a registration date is set. A
		/// user's "No" comes back as a Warning in the returned list. Any other action returns an
		/// empty list.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			base.OnBeforeAction(action);
			MessageList messages = new MessageList();

			if (action == "NextPhase" && Entity.CurrentState == NomeFase.Filtri && !EstroAF.DBHelper.IsNullDate(Entity.DataRegistrazione))
			{
				// When phases are already loaded, the prompts run only if the data changed and
				// DaRicalcolare is set: first whether to discard the earlier work, then a warning
				// if no filter is set. With nothing loaded, only the no-filter warning is shown.
				if (Entity.FasiDaAvanzare != null && !Entity.FasiDaAvanzare.IsEmpty)
				{
					if (HasDataChanged && Entity.DaRicalcolare)
					{
						if (ClientCommand.ShowUserMessage("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", UserMessageButton.YesNo) == UserMessageResult.No)
							messages.Add("Operazione interrotta dall'utente", MessageType.Warning);
						else if (!CheckFiltri() && ClientCommand.ShowUserMessage("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", UserMessageButton.YesNo) == UserMessageResult.No)
							messages.Add("Operazione interrotta dall'utente", MessageType.Warning);
					}
				}
				else if (!CheckFiltri() && ClientCommand.ShowUserMessage("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", UserMessageButton.YesNo) == UserMessageResult.No)
					messages.Add("Operazione interrotta dall'utente", MessageType.Warning);
			}

			return messages;
		}

		/// <summary>
		/// Context-menu action that opens the production order card of the current grid row, using
		/// its IdDocumentoLink.
		/// </summary>
		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "CMVisualizzaOrdine":
					var row = RigheSelezione.CurrentItem as RigaSelezioneFasi;
					ClientCommand.ShowCard("OrdineProduzione", row.IdDocumentoLink);
					break;
			}
		}

		/// <summary>
		/// After a wizard step moves forward, sets which result panes are visible for the new
		/// state.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			if (action == "NextPhase")
			{
				switch (Entity.CurrentState)
				{
					// A control list with no negative entries gets an explicit info message,
					// because its positive pane is hidden.
					case NomeFase.ListaControllo:
						ListaControllo.ShowPositiveResult = false;
						if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
						{
							MessageList msgResult = new MessageList();
							msgResult.Add("Lista di Controllo eseguita senza errori.", MessageType.Info);
							ClientCommand.ShowUserMessage("Errori", msgResult);
						}
						break;

					// Shows either the positive or the negative outcome pane, depending on whether
					// EsitoNegativo has any master rows. A null EsitoNegativo counts as success.
					case NomeFase.Esito:
						if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
						{
							Esito.ShowPositiveResult = true;
							Esito.ShowNegativeResult = false;
						}
						else
						{
							Esito.ShowPositiveResult = false;
							Esito.ShowNegativeResult = true;
						}
						break;
				}
			}
		}

		#endregion

		#region struct
		/// <summary>
		/// Step names compared with Entity.CurrentState. Selezione and Simulazione are defined but
		/// not tested in this class.
		/// </summary>
		private struct NomeFase
		{
			public const string Filtri = "Filtri";
			public const string Selezione = "Selezione";
			public const string Simulazione = "Simulazione";
			public const string ListaControllo = "ListaControllo";
			public const string Esito = "Esito";
		}
		#endregion

		#region Eventi sui controlli
		/// <summary>
		/// ForceWherePattern joins the named filters below. When validity dates are managed, the
		/// result is: (end of validity after the application date OR no end of validity) AND
		/// finished product. Otherwise only the finished-product filter applies.
		/// </summary>
		private void Articoli_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
				arg.Filters.Add("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione);
				arg.Filters.Add("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null);
			}

			arg.Filters.Add("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.ProdottoFinito);
		}

		/// <summary>
		/// Limits projects to those whose TipoRiparto matches the causale, or is Entrambi. For
		/// example, a Costo causale allows Costi or Entrambi projects. With a Nessuno causale there
		/// is no restriction.
		/// </summary>
		private void Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
				arg.Filters.Add("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal,
					Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi);
				arg.Filters.Add("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi);
			}
		}

		/// <summary>
		/// Lists only the sub-projects of the chosen project. With no project set, all are listed,
		/// although the control is then read-only.
		/// </summary>
		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
				arg.Filters.Add("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa);
		}

		/// <summary>
		/// Machines of the header work centre, or all machines when no centre is set.
		/// </summary>
		private void Macchinario_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiLavoro))
				arg.Filters.Add("CodCentro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, Entity.CentroDiLavoro);
		}

		/// <summary>
		/// Same as the header machine filter, but uses the current grid row's work centre.
		/// </summary>
		private void RigheSelezione_Macchina_BrowserFilter(BrowserFilterArg arg)
		{
			RigaSelezioneFasi row = RigheSelezione.CurrentItem as RigaSelezioneFasi;

			if (row != null && !string.IsNullOrWhiteSpace(row.CentroDiLavoro))
				arg.Filters.Add("CodCentro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, row.CentroDiLavoro);
		}

		/// <summary>
		/// Always excludes deactivated operators, and also narrows them to the current row's work
		/// centre when one is set.
		/// </summary>
		private void RigheSelezione_Operaio_BrowserFilter(BrowserFilterArg arg)
		{
			RigaSelezioneFasi row = RigheSelezione.CurrentItem as RigaSelezioneFasi;
			arg.Filters.Add("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false);

			if (row != null && !string.IsNullOrWhiteSpace(row.CentroDiLavoro))
				arg.Filters.Add("CodCentro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, row.CentroDiLavoro);
		}

		private void MacchinaDefault_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiLavoroDefault))
				arg.Filters.Add("CodCentro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, Entity.CentroDiLavoroDefault);
		}

		/// <summary>
		/// Header operator lookup: active operators, narrowed to the header work centre when one is
		/// set.
		/// </summary>
		private void Personale_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false);
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiLavoro))
				arg.Filters.Add("CodCentro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, Entity.CentroDiLavoro);
		}

		/// <summary>
		/// Active operators, narrowed to the default work centre when one is set.
		/// </summary>
		private void OperaioDefault_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false);
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiLavoroDefault))
				arg.Filters.Add("CodCentro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, Entity.CentroDiLavoroDefault);
		}

		/// <summary>
		/// Each of the three default causali is limited to causali of its own phase type.
		/// </summary>
		private void CausaleDefaultFasiEsterne_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, TipoFaseProduzione.Esterna);
		}

		private void CausaleDefaultFasiInterne_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, TipoFaseProduzione.Interna);
		}

		private void CausaleDefaultFasiAttrezzaggio_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, TipoFaseProduzione.Attrezzaggio);
		}

		/// <summary>
		/// Revisions of the start article's bill, limited to TipoDistintaBase.DistintaBase. An
		/// empty article applies no filter.
		/// </summary>
		private void IdRevisioneProdottoFinito_OP_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
			{
				arg.Filters.Add("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa);
				arg.Filters.Add("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase);
			}
		}

		private void IdRevisioneProdottoFinito_IC_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
			{
				arg.Filters.Add("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_IC);
				arg.Filters.Add("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase);
			}
		}

		private void IdRevisioneProdottoFinito_MPS_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
			{
				arg.Filters.Add("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_MPS);
				arg.Filters.Add("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase);
			}
		}

		/// <summary>
		/// Re-applies column editability for the newly current row. Positions that are not a
		/// RigaSelezioneFasi are ignored.
		/// </summary>
		private void RigheSelezione_CurrentPositionChanged(CurrentPositionArg arg)
		{
			var riga = arg.CurrentItem as RigaSelezioneFasi;
			if (riga != null)
				AbilitaColonne(riga);
		}

		/// <summary>
		/// Lets a row use only causali whose TipoFase matches the row's phase type, which is
		/// compared as an int.
		/// </summary>
		private void RigheSelezione_CodCausaleAvanzamento_BrowserFilter(BrowserFilterArg arg)
		{
			var riga = RigheSelezione.CurrentItem as RigaSelezioneFasi;

			arg.Filters.Add("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, (int)riga.TipoRiga);
		}

		/// <summary>
		/// Keeps the outcome window open, so that several progress records can be opened in turn.
		/// </summary>
		private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;

			var riga = arg.CurrentItem as RigaEsitoPositivoAvanzamentoFasi;
			if (arg.CurrentItem != null)
				ClientCommand.ShowCard("AvanzamentoFasi", riga.IdFeedback);
		}
		#endregion

		#region Gestione abilitazioni
		/// <summary>
		/// Every OP control follows OrdiniProduzioneFiltro. The revision checkbox also needs
		/// GestioneRevisioni, and the revision id also needs ConsideraRevisioni_OP. The project
		/// controls belong to this group.
		/// </summary>
		private void AbilitaControlli_OP()
		{
			OrdiniProduzione.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			ArticoloDa_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			ArticoloA_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			ConsideraRevisioni_OP.IsReadOnly = (!Entity.OrdiniProduzioneFiltro) || !Entity.GestioneRevisioni;
			IdRevisioneProdottoFinito_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro || !Entity.ConsideraRevisioni_OP;
			Deposito.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			ClasseOrdine_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			CausaleAnaliticaCommessa.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			Commessa.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
			Sottocommessa.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
		}

		/// <summary>
		/// Same pattern for the customer-commitment group, gated by ImpegniCliente.
		/// </summary>
		private void AbilitaControlli_IC()
		{
			ImpegniCliente.IsReadOnly = !Entity.ImpegniCliente;
			ArticoloDa_IC.IsReadOnly = !Entity.ImpegniCliente;
			ArticoloA_IC.IsReadOnly = !Entity.ImpegniCliente;
			ConsideraRevisioni_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.GestioneRevisioni;
			IdRevisioneProdottoFinito_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.ConsideraRevisioni_IC;
			Deposito_IC.IsReadOnly = !Entity.ImpegniCliente;
			ClasseOrdine_IC.IsReadOnly = !Entity.ImpegniCliente;
			Cliente_IC.IsReadOnly = !Entity.ImpegniCliente;
			CategoriaCliente_IC.IsReadOnly = !Entity.ImpegniCliente;
		}

		/// <summary>
		/// Same pattern for the MPS group, gated by PianiMPS.
		/// </summary>
		private void AbilitaControlli_MPS()
		{
			PianiMPS.IsReadOnly = !Entity.PianiMPS;
			ArticoloDa_MPS.IsReadOnly = !Entity.PianiMPS;
			ArticoloA_MPS.IsReadOnly = !Entity.PianiMPS;
			ConsideraRevisioni_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.GestioneRevisioni;
			IdRevisioneProdottoFinito_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.ConsideraRevisioni_MPS;
			Classe_MPS.IsReadOnly = !Entity.PianiMPS;
		}

		/// <summary>
		/// Resets every OP filter to its empty value, including the project fields. It is called
		/// when another group is turned on, so that no hidden OP filter stays active.
		/// </summary>
		private void PulisciFiltri_OP()
		{
			Entity.NumeroDocumentoDa = string.Empty;
			Entity.NumeroDocumentoA = string.Empty;
			Entity.ClasseOrdine_OP = string.Empty;
			Entity.StatoDocumento = 0;
			Entity.ArticoloDa = string.Empty;
			Entity.ArticoloA = string.Empty;
			Entity.ConsideraRevisioni_OP = false;
			Entity.IdRevisioneProdottoFinito_OP = 0;
			Entity.Descrizione = string.Empty;
			Entity.DataRegistrazioneDa = DBHelper.NullDateValue;
			Entity.DataRegistrazioneA = DBHelper.NullDateValue;
			Entity.Deposito = string.Empty;
			Entity.DepositoWIP = string.Empty;
			Entity.CausaleAnaliticaCommessa = string.Empty;
			Entity.Commessa = string.Empty;
			Entity.SottoCommessa = string.Empty;
		}

		/// <summary>
		/// Resets every customer-commitment filter, including document and delivery date ranges, to
		/// empty values.
		/// </summary>
		private void PulisciFiltri_IC()
		{
			Entity.NumeroDocumentoDa_IC = string.Empty;
			Entity.NumeroDocumentoA_IC = string.Empty;
			Entity.ClasseOrdine_IC = string.Empty;
			Entity.StatoDocumento_IC = 0;
			Entity.Priorita_IC = 0;
			Entity.IdAnagrafica_IC = 0;
			Entity.CategoriaCliente_IC = string.Empty;
			Entity.ArticoloDa_IC = string.Empty;
			Entity.ArticoloA_IC = string.Empty;
			Entity.ConsideraRevisioni_IC = false;
			Entity.IdRevisioneProdottoFinito_IC = 0;
			Entity.Descrizione_IC = string.Empty;
			Entity.DataRegistrazioneDa_IC = DBHelper.NullDateValue;
			Entity.DataRegistrazioneA_IC = DBHelper.NullDateValue;
			Entity.DataDocumentoDa_IC = DBHelper.NullDateValue;
			Entity.DataDocumentoA_IC = DBHelper.NullDateValue;
			Entity.DataPresuntaConsegnaDa_IC = DBHelper.NullDateValue;
			Entity.DataPresuntaConsegnaA_IC = DBHelper.NullDateValue;
			Entity.Deposito_IC = string.Empty;
		}

		/// <summary>
		/// Resets every MPS filter to empty values.
		/// </summary>
		private void PulisciFiltri_MPS()
		{
			Entity.NumeroDocumentoDa_MPS = string.Empty;
			Entity.NumeroDocumentoA_MPS = string.Empty;
			Entity.Classe_MPS = string.Empty;
			Entity.Priorita_MPS = 0;
			Entity.ArticoloDa_MPS = string.Empty;
			Entity.ArticoloA_MPS = string.Empty;
			Entity.ConsideraRevisioni_MPS = false;
			Entity.IdRevisioneProdottoFinito_MPS = 0;
			Entity.Descrizione_MPS = string.Empty;
			Entity.DataRegistrazioneDa_MPS = DBHelper.NullDateValue;
			Entity.DataRegistrazioneA_MPS = DBHelper.NullDateValue;
			Entity.DataPresuntaConsegnaDa_MPS = DBHelper.NullDateValue;
			Entity.DataPresuntaConsegnaA_MPS = DBHelper.NullDateValue;
		}

		/// <summary>
		/// With revisions on, the article range collapses to the single start article: ArticoloA is
		/// cleared and locked, and the revision id opens. Turning revisions off does the reverse
		/// and zeroes the revision id.
		/// </summary>
		private void GestisciAbilitazioneRevisione_OP()
		{
			if (Entity.ConsideraRevisioni_OP)
			{
				ArticoloA_OP.IsReadOnly = true;
				Entity.ArticoloA = string.Empty;
				IdRevisioneProdottoFinito_OP.IsReadOnly = false;
			}
			else
			{
				ArticoloA_OP.IsReadOnly = false;
				IdRevisioneProdottoFinito_OP.IsReadOnly = true;
				Entity.IdRevisioneProdottoFinito_OP = 0;
			}
		}

		/// <summary>
		/// Same revision toggle for the customer-commitment group.
		/// </summary>
		private void GestisciAbilitazioneRevisione_IC()
		{
			if (Entity.ConsideraRevisioni_IC)
			{
				ArticoloA_IC.IsReadOnly = true;
				Entity.ArticoloA_IC = string.Empty;
				IdRevisioneProdottoFinito_IC.IsReadOnly = false;
			}
			else
			{
				ArticoloA_IC.IsReadOnly = false;
				IdRevisioneProdottoFinito_IC.IsReadOnly = true;
				Entity.IdRevisioneProdottoFinito_IC = 0;
			}
		}

		/// <summary>
		/// Same revision toggle for the MPS group.
		/// </summary>
		private void GestisciAbilitazioneRevisione_MPS()
		{
			if (Entity.ConsideraRevisioni_MPS)
			{
				ArticoloA_MPS.IsReadOnly = true;
				Entity.ArticoloA_MPS = string.Empty;
				IdRevisioneProdottoFinito_MPS.IsReadOnly = false;
			}
			else
			{
				ArticoloA_MPS.IsReadOnly = false;
				IdRevisioneProdottoFinito_MPS.IsReadOnly = true;
				Entity.IdRevisioneProdottoFinito_MPS = 0;
			}
		}

		/// <summary>
		/// Returns true when at least one of the listed filters has a value. Only the fields named
		/// here count, so a filter set only on, for example, the OP Deposito or Classe_MPS is still
		/// treated as no filter.
		/// </summary>
		private bool CheckFiltri()
		{
			if (   string.IsNullOrWhiteSpace(Entity.ArticoloDa)
				   && string.IsNullOrWhiteSpace(Entity.ArticoloA)
				   && string.IsNullOrWhiteSpace(Entity.Descrizione)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneDa)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneA)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA)
				   && string.IsNullOrWhiteSpace(Entity.ArticoloDa)
				   && string.IsNullOrWhiteSpace(Entity.ArticoloA)
				   && string.IsNullOrWhiteSpace(Entity.Descrizione)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneDa_IC)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneA_IC)
				   && DBHelper.IsNullDate(Entity.DataDocumentoDa_IC)
				   && DBHelper.IsNullDate(Entity.DataDocumentoA_IC)
				   && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_IC)
				   && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_IC)
				   && Entity.IdAnagrafica_IC == 0
				   && Entity.StatoDocumento_IC == 0
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_IC)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_IC)
				   && Entity.Priorita_IC == 0
				   && string.IsNullOrWhiteSpace(Entity.ClasseOrdine_IC)
				   && string.IsNullOrWhiteSpace(Entity.ClasseOrdine_OP)
				   && string.IsNullOrWhiteSpace(Entity.CategoriaCliente_IC)
				   && string.IsNullOrWhiteSpace(Entity.Deposito_IC)
				   && string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC)
				   && string.IsNullOrWhiteSpace(Entity.ArticoloA_IC)
				   && string.IsNullOrWhiteSpace(Entity.Descrizione_IC)
				   //MPS
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneDa_MPS)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneA_MPS)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_MPS)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_MPS)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneDa_MPS)
				   && DBHelper.IsNullDate(Entity.DataRegistrazioneA_MPS)
				   && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_MPS)
				   && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_MPS)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_MPS)
				   && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_MPS)
				   && Entity.Priorita_MPS == 0
				   && string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS)
				   && string.IsNullOrWhiteSpace(Entity.ArticoloA_MPS)
				   && string.IsNullOrWhiteSpace(Entity.Descrizione_MPS)
				   && string.IsNullOrWhiteSpace(Entity.FaseDa)
				   && string.IsNullOrWhiteSpace(Entity.FaseA)
				   && string.IsNullOrWhiteSpace(Entity.CentroDiLavoro)
				   && string.IsNullOrWhiteSpace(Entity.Macchina)
				   && string.IsNullOrWhiteSpace(Entity.Operaio))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Sets the shared column descriptors and blanks the values the current row can no longer
		/// edit. With no causale, every editable cell is locked and zeroed. An Esterna row keeps
		/// only the quantity editable. Other rows open each cell according to their own flags, and
		/// the work centre is always editable.
		/// </summary>
		private void AbilitaColonne(RigaSelezioneFasi riga)
		{
			if (string.IsNullOrWhiteSpace(riga.CodCausaleAvanzamento))
			{
				RigheSelezione_QtaDaAvanzare.IsReadOnly = true;
				riga.QtaDaAvanzare = 0;
				RigheSelezione_TempoLavorazione.IsReadOnly = true;
				riga.TempoLavorazione = 0;
				RigheSelezione_CentroDiLavoro.IsReadOnly = true;
				riga.CentroDiLavoro = "";
				RigheSelezione_Macchina.IsReadOnly = true;
				riga.Macchina = "";
				RigheSelezione_Operaio.IsReadOnly = true;
				riga.Operaio = "";
			}
			else
			{
				if (riga.TipoRiga == TipoFaseProduzione.Esterna)
				{
					RigheSelezione_CentroDiLavoro.IsReadOnly = true;
					riga.CentroDiLavoro = "";
					RigheSelezione_Macchina.IsReadOnly = true;
					riga.Macchina = "";
					RigheSelezione_Operaio.IsReadOnly = true;
					riga.Operaio = "";
					RigheSelezione_TempoLavorazione.IsReadOnly = true;
					riga.TempoLavorazione = 0;
					RigheSelezione_QtaDaAvanzare.IsReadOnly = false;
				}
				else
				{
					// Quantity is editable only for phases that use the worked quantity. Otherwise
					// it is zeroed.
					if (riga.UtilizzaQtaLavorata)
						RigheSelezione_QtaDaAvanzare.IsReadOnly = false;
					else
					{
						RigheSelezione_QtaDaAvanzare.IsReadOnly = true;
						riga.QtaDaAvanzare = 0;
					}

					// Time opens when either machine or labour times are tracked. For example, a
					// row with only CostiMan leaves time locked, locks and clears the machine, and
					// opens the operator.
					if (riga.TempiLav || riga.TempiMan)
						RigheSelezione_TempoLavorazione.IsReadOnly = false;
					else
					{
						RigheSelezione_TempoLavorazione.IsReadOnly = true;
					}

					// A machine is needed only for machine time or machine cost, and an operator
					// only for labour time or labour cost.
					if (riga.TempiLav || riga.CostiLav)
						RigheSelezione_Macchina.IsReadOnly = false;
					else
					{
						RigheSelezione_Macchina.IsReadOnly = true;
						riga.Macchina = "";
					}

					if (riga.TempiMan || riga.CostiMan)
						RigheSelezione_Operaio.IsReadOnly = false;
					else
					{
						RigheSelezione_Operaio.IsReadOnly = true;
						riga.Operaio = "";
					}

					RigheSelezione_CentroDiLavoro.IsReadOnly = false;
				}
			}
		}
		#endregion
	}
}
