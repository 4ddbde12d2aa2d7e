/*
 * Drives a wizard that generates depreciation entries for a period. OnInit binds the cause and
 * period lookups and creates the wizard command in mServerCommand. It also sets up the
 * generated-quota rows grid to open an entry-detail window, whose entity is fetched through that
 * command. In "Simulazione", LastPhase and NextPhase are allowed only when there are no negative
 * outcomes. After a move, the simulation and outcome grids show their negative sections only when
 * errors exist; otherwise the simulation phase shows an info message.
 */
using System;
using System.Windows.Controls;
using Pellarex.Consolidati;
using System.Data.SqlClient;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Consolidati
{
	/// <summary>
	/// The public descriptors are dereferenced in OnInit right after base.OnInit, so they must be
	/// set by then.
	/// </summary>
	public class ScrittureAmmortamentiManager : UIManagerBase
	{
		#region Properties and Fields

		#region PartialServerCommand

		/// <summary>
		/// Command utilizzato quando l'intera gestione è sul server
		/// </summary>
		protected Pellarex.EstroAF.WizardCommand mServerCommand;

		#endregion
		#region ListViewControlDescriptor

		/// <summary>
		/// ListViewControlDescriptor GridSelezioneAziende ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.ListViewControlDescriptor GridSelezioneAziende { get; set; }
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

		#endregion
		#region GridControlDescriptor

		/// <summary>
		/// ListViewControlDescriptor
		/// </summary>
		public ListViewControlDescriptor GridGenerazioneQuoteTeste { get; set; }

		/// <summary>
		/// ListViewControlDescriptor
		/// </summary>
		public ListViewControlDescriptor GridGenerazioneQuoteRighe { get; set; }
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
		/// Typed view over mEntity. The direct cast throws if the bound entity is not a
		/// ScrittureAmmortamentiEntity.
		/// </summary>
		public ScrittureAmmortamentiEntity Entity { get { return (ScrittureAmmortamentiEntity)mEntity; } }

		#endregion
		#endregion


		#region constructor

		public ScrittureAmmortamentiManager() : base()
		{
		}

		#endregion

		#region Override UIManagerBase

		public override void OnInit()
		{

			base.OnInit();

			// Must be assigned before a detail window opens, because
			// GridGenerazioneQuoteRighe_OnDetailGetEntity fetches the detail entity through this
			// command.
			mServerCommand = CreateCommand<WizardCommand>();

			Causale.ViewName = "CausaliScritture";
			Periodo.ViewName = "PeriodiBilanci";
			Periodo.BrowserFilter = Periodo_BrowserFilter;


			GridEsito.PositiveControlDescriptor.UserSelect = GridEsito_PositiveControlDescriptor_UserSelect;

			// Opening a quota row shows the "DettaglioScrittureBilanci" detail. Its input entity
			// is supplied by the callback instead of being loaded by the grid.
			GridGenerazioneQuoteRighe.DetailItemName = "DettaglioScrittureBilanci";
			GridGenerazioneQuoteRighe.OnDetailGetEntity = GridGenerazioneQuoteRighe_OnDetailGetEntity;

			// The cause is displayed read-only.
			Causale.IsReadOnly = true;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		/// <summary>
		/// PreviousPhase is blocked only in "Esito". LastPhase is refused in "Esito". In
		/// "Simulazione", LastPhase and NextPhase both return true only if EsitoNegativo is null or
		/// its Master is empty; for example, one negative master row blocks both. Other actions go
		/// to base.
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
						case "Simulazione":
							if (Entity.EsitoNegativo != null)
							{
								return Entity.EsitoNegativo.Master.IsEmpty;
							}
							break;
					}
					return true;

				case "NextPhase":
					switch (Entity.CurrentState)
					{
						case "Simulazione":
							if (Entity.EsitoNegativo != null)
							{
								return Entity.EsitoNegativo.Master.IsEmpty;
							}
							break;
					}
					return true;
				default:
					return base.OnAllowAction(action);
			}
			return true;
		}

		/// <summary>
		/// After a forward move into "Simulazione", the negative section is shown when there are
		/// errors; otherwise the "Ammortamenti" info message is shown and the section is hidden. In
		/// "Esito" only the outcome grid's negative section is toggled.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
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

						case "Simulazione":
							if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
							{
								GridSimulazione.ShowNegativeResult = true;
							}
							else
							{

								Messages.Add(new MessageItem("Simulazione eseguita senza errori.", -1, Pellarex.EstroAF.MessageType.Info));
								base.ClientCommand.ShowUserMessage(new TextItem("Ammortamenti", -1), Messages);
								GridSimulazione.ShowNegativeResult = false;
							}
							break;
						case "Esito":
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
		/// Keeps the window open and opens the entry card for the selected outcome row's
		/// IdScrittura.
		/// </summary>
		private void GridEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			RigaEsitoGenerazioneScrittura scrittura = arg.CurrentItem as RigaEsitoGenerazioneScrittura;
			base.ClientCommand.ShowCard("ScrittureBilanci", scrittura.IdScrittura);
		}
		#endregion

		/// <summary>
		/// The parameters carry the selected row's IdCespite and the table name of
		/// Entity.DeterminazioneQuoteScrittureRighe. The command returns a
		/// DettaglioScrittureBilanciEntity, which becomes the detail window's input.
		/// </summary>
		private void GridGenerazioneQuoteRighe_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaQuotaAmmortamento quotaAmmortamento = arg.CurrentItem as RigaQuotaAmmortamento;

			ParametriDettagliScritture parametriOpenDetail = new ParametriDettagliScritture();
			parametriOpenDetail.IdCespite = quotaAmmortamento.IdCespite;
			parametriOpenDetail.Tabella = Entity.DeterminazioneQuoteScrittureRighe.TableName;

			var dettScritture = ((ServerCommandBase)mServerCommand).GetEntity<DettaglioScrittureBilanciEntity>("DettaglioScrittureBilanci", parametriOpenDetail);

			arg.InputEntity = dettScritture;
		}

		/// <summary>
		/// Only open periods (Chiuso = false on CNSPeriodi) can be chosen.
		/// </summary>
		private void Periodo_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Chiuso", "Chiuso", "CNSPeriodi", Pellarex.EstroAF.DataType.Boolean, Operator.Equal, false));
		}
		#endregion
	}
}
