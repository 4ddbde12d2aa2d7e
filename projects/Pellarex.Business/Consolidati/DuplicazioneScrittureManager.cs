/*
 * Drives a multi-phase wizard that duplicates balance entries, reacting to the UIManagerBase hooks
 * it overrides. OnInit binds each lookup descriptor to its view and filter and wires the grid
 * callbacks. Later hooks read Entity.CurrentState, the name of the current phase ("Selezione",
 * "Simulazione", "ListaControllo" or "Esito"), to decide which phase moves are allowed and how the
 * result grids are shown. The negative-outcome set Entity.EsitoNegativo decides whether LastPhase
 * is allowed from the check list, and whether an info message or the error section appears.
 * Selecting a row in the selection grid or in the positive outcome grid opens the entry card for
 * that row's IdScrittura.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Pellarex.Consolidati;
using System.Data.SqlClient;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
	/// <summary>
	/// The screen binds to the public descriptor properties below. OnInit dereferences them right
	/// after base.OnInit without null checks, so they must already be set by then.
	/// </summary>
	public class DuplicazioneScrittureManager : UIManagerBase
	{
		#region Properties and Fields

		#region PartialServerCommand

            /// <summary>
            /// Command utilizzato quando l'intera gestione è sul server
            /// </summary>
            protected Pellarex.EstroAF.WizardCommand mServerCommand;

		#endregion
        #region CodeControlDescriptor

        /// <summary>
        /// CodeControlDescriptor Causale ( EstroAF )
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor Causale { get; protected set; }

        /// <summary>
        /// CodeControlDescriptor Periodo ( EstroAF )
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor Periodo { get; protected set; }

        /// <summary>
        /// CodeControlDescriptor PeriodoDestinazione ( EstroAF )
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor PeriodoDestinazione { get; protected set; }

        /// <summary>
        /// CodeControlDescriptor Azienda ( EstroAF )
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor Azienda { get; protected set; }

        /// <summary>
        /// CodeControlDescriptor AziendaDestinazione ( EstroAF )
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor AziendaDestinazione { get; protected set; }

        /// <summary>
        /// CodeControlDescriptor Conto ( EstroAF )
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor Conto { get; protected set; }
        #endregion
        #region ListViewControlDescriptor

        /// <summary>
        /// ListViewControlDescriptor
        /// </summary>
        public Pellarex.EstroAF.ListViewControlDescriptor GridSelezioneScrittureTeste { get; set; }

        /// <summary>
        /// ListViewControlDescriptor
        /// </summary>
        public Pellarex.EstroAF.ListViewControlDescriptor GridSelezioneScrittureRighe { get; set; }
        #endregion
        #region GridControlDescriptor

        /// <summary>
        /// GridControlDescriptor
        /// </summary>
        public GridControlDescriptor GridGenerazioneScrittureTeste { get; set; }

        /// <summary>
        /// ListViewControlDescriptor
        /// </summary>
        public ListViewControlDescriptor GridGenerazioneScrittureRighe { get; set; }
        #endregion
        #region OperationResultControlDescriptor

        /// <summary>
        /// OperationResultControlDescriptor
        /// </summary>
        public Pellarex.EstroAF.OperationResultControlDescriptor GridEsito { get; protected set; }

        /// <summary>
        /// OperationResultControlDescriptor
        /// </summary>
        public Pellarex.EstroAF.OperationResultControlDescriptor GridSimulazione { get; protected set; }

        #endregion
        #region Entity

        /// <summary>
        /// Typed view over the base mEntity. The direct cast throws InvalidCastException if the
        /// loaded entity is of another type, so every Entity access relies on the wizard being
        /// bound to a DuplicazioneScrittureEntity.
        /// </summary>
        public DuplicazioneScrittureEntity Entity { get { return (DuplicazioneScrittureEntity)mEntity; } }

        #endregion
        #endregion


        #region constructor

        public DuplicazioneScrittureManager() : base()
        {
        }

        #endregion

        #region Override UIManagerBase

        public override void OnInit()
        {

            // Runs before the descriptor setup below, which dereferences each descriptor property
            // with no null check.
            base.OnInit();

            Causale.ViewName = "CausaliScritture";
            Periodo.ViewName = "PeriodiBilanci";
            // Both period lookups browse PeriodiBilanci, but only the destination gets the Chiuso
            // = false filter. The source period browser can therefore also list closed periods,
            // while the target must be an open one.
            PeriodoDestinazione.ViewName = "PeriodiBilanci";
            PeriodoDestinazione.BrowserFilter = Periodo_BrowserFilter;
            // Source and destination companies are both chosen from the consolidation perimeter
            // view.
            Azienda.ViewName = "PerimetroConsolidamento";
            AziendaDestinazione.ViewName = "PerimetroConsolidamento";

            Conto.ViewName = "PianoDeiContiAggregato";
            // Conto_BrowserFilter limits the account browser to aggregate accounts of type
            // Extraordinario. The start position and the input mask come from shared utilities,
            // and the mask is computed from the current user context.
            Conto.BrowserFilter = Conto_BrowserFilter;
            Conto.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCAggregato;
            Conto.Mask = Pellarex.Common.CurrentUserContext.MaskContoConsolidato(UserContext.Current);

            Causale.ViewName = "CausaliScritture";

            // Selecting a header in the selection grid opens its entry card. Both header grids
            // share one position-changed handler.
            GridSelezioneScrittureTeste.UserSelect = this.GridSelezioneScrittureTeste_UserSelect;
            GridSelezioneScrittureTeste.CurrentPositionChanged = Teste_CurrentPositionChanged;
            GridGenerazioneScrittureTeste.CurrentPositionChanged = Teste_CurrentPositionChanged;

            // Users cannot insert generated headers by hand.
            GridGenerazioneScrittureTeste.AllowAddNew = false;

            GridEsito.PositiveControlDescriptor.UserSelect = GridEsito_PositiveControlDescriptor_UserSelect;
        }

		protected override void OnDataLoaded()
		{
			// The base load runs first, so the grids' current items are already filled when the
			// currency symbol is read below.
			base.OnDataLoaded();

			var currentState = Entity.CurrentState;

			// The grid that supplies the currency symbol depends on the phase: the selection grid
			// in "Selezione", the generation grid in "Simulazione". Any other state leaves the
			// format unchanged. The direct cast throws if CurrentItem has another type, and a null
			// item passes through and is ignored by SetSimboloValuta.
			switch (currentState)
			{
				case "Selezione":
					SetSimboloValuta((ScrittureDaDuplicareTeste)GridSelezioneScrittureTeste.CurrentItem);
					break;
				case "Simulazione":
					SetSimboloValuta((ScrittureDaDuplicareTeste)GridGenerazioneScrittureTeste.CurrentItem);
					break;
			}
		}

		/// <summary>
		/// PreviousPhase is blocked only in "Esito"; in every other state it leaves the switch and
		/// returns true, so base is not consulted. LastPhase is refused in "Esito". In
		/// "ListaControllo" it is allowed only when EsitoNegativo is null or its Master is empty.
		/// NextPhase is always allowed. Example: in "ListaControllo" with two negative master rows,
		/// LastPhase returns false but NextPhase returns true. Any other action is decided by base.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "PreviousPhase":
					if (Entity.CurrentState == "Esito")
					{
						return false;
					}
					break;
				case "LastPhase":
					switch (Entity.CurrentState)
					{
						case "Esito":
							return false;
						case "ListaControllo":
							if (Entity.EsitoNegativo != null)
							{
								return Entity.EsitoNegativo.Master.IsEmpty;
							}
							break;
					}
					return true;
				case "NextPhase":
					return true;
                default:
                    return base.OnAllowAction(action);
            }
			return true;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				// When the destination company changes, the description from the lookup's last
				// browser result is copied into the entity. This case does not call
				// base.OnDataChanged, so base handling is skipped only for this property.
				case "AziendaDestinazione":
					if (AziendaDestinazione != null)
					{
						Entity.DescrizioneAziendaDestinazione = ((CodeControlDescriptor) AziendaDestinazione).LastBrowserResult.Description;
					}
					else
					{
						Entity.DescrizioneAziendaDestinazione = string.Empty;
					}
					break;
				default:
					base.OnDataChanged(e);
					break;
			}
		}

		protected override void OnAfterAction(string action)
		{
			// Base runs first, then the code reacts to the state reached after a forward move
			// (NextPhase or LastPhase). FirstPhase, PreviousPhase and CompensaCliente change
			// nothing here. Messages is built on every call but is shown only in the error-free
			// check-list case.
			base.OnAfterAction(action);
			MessageList Messages = new MessageList();

			switch (action)
			{
				case "FirstPhase":
					break;
				case "LastPhase":
				case "NextPhase":
					switch (Entity.CurrentState)
					{
						case "Selezione":
							break;

						case "ListaControllo":
							// In the check list the simulation grid shows only its negative
							// section, even when it is empty. The info popup appears only when
							// there are no negative rows.
							GridSimulazione.ShowPositiveResult = false;
							GridSimulazione.ShowNegativeResult = true;
							if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
							{
								Messages.Add(new MessageItem("Simulazione eseguita senza errori.", -1, Pellarex.EstroAF.MessageType.Info));
								base.ClientCommand.ShowUserMessage(new TextItem("Duplicazione Scritture", -1), Messages);
							}
							break;
						case "Esito":
							// At the outcome, the simulation grid shows its positive section. The
							// outcome grid's negative section is shown only when EsitoNegativo has
							// master rows.
							GridSimulazione.ShowPositiveResult = true;
							if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
							{
								GridEsito.ShowNegativeResult = true;
							}
							else
							{
								GridEsito.ShowNegativeResult = false;
							}
							break;
					}
					break;
				case "PreviousPhase":
					break;
				case "CompensaCliente":
					break;
			}
		}
		#endregion

		#region Business Methods

		# region Eventi Control Descriptor - User Select

		/// <summary>
		/// The window stays open and the "ScrittureBilanci" card opens for the selected outcome
		/// row's IdScrittura.
		/// </summary>
		private void GridEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			ScrittureDaDuplicareTeste scrittura = arg.CurrentItem as ScrittureDaDuplicareTeste;
			base.ClientCommand.ShowCard("ScrittureBilanci", scrittura.IdScrittura);
        }

        /// <summary>
        /// Same behavior for the selection grid: keeps the window open and opens the card of the
        /// chosen header.
        /// </summary>
        private void GridSelezioneScrittureTeste_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			ScrittureDaDuplicareTeste scrittura = arg.CurrentItem as ScrittureDaDuplicareTeste;
			base.ClientCommand.ShowCard("ScrittureBilanci", scrittura.IdScrittura);
		}

		/// <summary>
		/// Adds TipoConto = Extraordinario on CNSPianoDeiConti to the account browser's filters.
		/// </summary>
		private void Conto_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, TipologiaContoAggregato.Extraordinario));
		}

		#endregion
		#region Eventi Control Descriptor - Current Position Changed

		private void Teste_CurrentPositionChanged(CurrentPositionArg arg)
		{
			var item = arg.CurrentItem as ScrittureDaDuplicareTeste;
		}
		#endregion
		#endregion

		/// <summary>
		/// A null header changes nothing. Otherwise the header's currency symbol is copied onto the
		/// "Valuta" format entry, but only when it differs. For example, a format of "€" with a
		/// header of "$" becomes "$", while matching symbols are left untouched.
		/// </summary>
		private void SetSimboloValuta(ScrittureDaDuplicareTeste scrittureDaDuplicareTeste)
		{
			if (scrittureDaDuplicareTeste == null)
			{
				return;
			}
			if (this.FormatInfoList["Valuta"].Symbol != scrittureDaDuplicareTeste.SimboloValuta)
			{
				this.FormatInfoList["Valuta"].Symbol = scrittureDaDuplicareTeste.SimboloValuta;
			}
		}
		/// <summary>
		/// Restricts the browser to rows of CNSPeriodi with Chiuso = false, i.e. open periods. It
		/// is attached here only to PeriodoDestinazione.
		/// </summary>
		private void Periodo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Chiuso", "Chiuso", "CNSPeriodi", Pellarex.EstroAF.DataType.Boolean, Operator.Equal, false));
        }
    }
}
