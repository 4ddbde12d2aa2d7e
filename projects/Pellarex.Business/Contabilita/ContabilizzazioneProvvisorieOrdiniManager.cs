/*
 * Specializes the provisional-posting wizard for order-derived entries. Registration dates cannot
 * be edited, sezionale lookups always use the accounting sezionali, and an extra grid of
 * definitive entries opens their definitive cards. The IVA-date and plafond-date columns are
 * hidden in every grid, and the company name is hidden in the pending grid. The base OnInit runs
 * first so these settings are applied on top of the shared wiring.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Tabelle;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
	public class ContabilizzazioneProvvisorieOrdiniManager : ContabilizzazioneProvvisorieManager
	{
		/// <summary>
		/// Hides the base Entity with the derived entity type; code in the base class still reads
		/// the base property.
		/// </summary>
		public new ContabilizzazioneProvvisorieOrdiniEntity Entity
		{
			get { return mEntity as ContabilizzazioneProvvisorieOrdiniEntity; }
		}

		public ContabilizzazioneProvvisorieOrdiniManager()
		{
		}

		public ListViewControlDescriptor GridPNDefinitive { get; protected set; }

		/// <summary>
		/// Every attempt to edit DataRegistrazione is cancelled with a warning; other columns pass
		/// through the empty base hook unchanged.
		/// </summary>
		protected override void GridPNDaContabilizzare_BeforeDataEdit(BeforeDataEditArg arg)
		{
			base.GridPNDaContabilizzare_BeforeDataEdit(arg);

			switch (arg.Property)
			{
				case "DataRegistrazione":
					arg.CancelMessage = new TextItem("Non è possibile modificare la data registrazione", (int)EDIFeedbackLevel.Warning);
					break;
			}
		}

		public override void OnInit()
		{
			// Must run first: it creates the command and wires the shared handlers that the lines
			// below rely on or override.
			base.OnInit();

			// Fixed for every row, whatever its IVA register type.
			this.GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliContabili";
			this.GridPNDefinitive.UserSelect = this.GridPNDefinitive_UserSelect;

			NascondiColonneSimulazioneListaControllo();
		}

		#region Eventi

		void GridPNDefinitive_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;

			// Reads the grid's CurrentItem rather than arg.CurrentItem, unlike the base selection
			// handlers.
			var slave1N = this.GridPNDefinitive.CurrentItem as RigaTemporaneoProvvisorieDaContabilizzare;
			if (slave1N == null)
				return;

			base.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.TemporaneaDefinitiva, slave1N.TipoRegIva), slave1N.IdPrimaNota);
		}

		#endregion

		/// <summary>
		/// DataIva and DataPlafond are hidden in the pending grid and on both sides of the control
		/// list and the outcome; RagioneSociale is hidden only in the pending grid.
		/// </summary>
		private void NascondiColonneSimulazioneListaControllo()
		{
			GridPNDaContabilizzare.HiddenColumns.Add("RagioneSociale");
			GridPNDaContabilizzare.HiddenColumns.Add("DataIva");
			GridPNDaContabilizzare.HiddenColumns.Add("DataPlafond");

			this.ListaControllo.PositiveControlDescriptor.HiddenColumns.Add("DataIva");
			this.ListaControllo.PositiveControlDescriptor.HiddenColumns.Add("DataPlafond");
			this.ListaControllo.NegativeControlDescriptor.HiddenColumns.Add("DataIva");
			this.ListaControllo.NegativeControlDescriptor.HiddenColumns.Add("DataPlafond");

			this.EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Add("DataIva");
			this.EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Add("DataPlafond");
			this.EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Add("DataIva");
			this.EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Add("DataPlafond");
		}
	}
}
