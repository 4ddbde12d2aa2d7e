/*
 * Specializes the provisional-posting wizard for standard entries. Users choose a counterparty,
 * and its lookup switches with the counterparty type. Causali are filtered by the kind of journal
 * entry. The sezionale lookup follows the IVA register of the row that currently has focus. Edits
 * are blocked on the registration, plafond and IVA dates according to the global date flag or the
 * row's register type.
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
	public class ContabilizzazioneProvvisorieStandardManager : ContabilizzazioneProvvisorieManager
	{
		public new ContabilizzazioneProvvisorieStandardEntity Entity
		{
			get { return mEntity as ContabilizzazioneProvvisorieStandardEntity; }
		}

		public ContabilizzazioneProvvisorieStandardManager()
		{
		}

		public ControlDescriptor DataContabilizzazione { get; protected set; }

		public CodeControlDescriptor Controparte { get; protected set; }

		public CodeControlDescriptor Causali { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();

			// Changing rows in the grid rebinds the sezionale lookup view, so the view always
			// matches the row being edited.
			this.GridPNDaContabilizzare.CurrentPositionChanged = this.GridPNDaContabilizzare_CurrentPositionChanged;

			this.Causali.BrowserFilter = this.Causali_BrowserFilter;

			// These are starting views; AbilitaControparte replaces the Controparte view once data
			// is loaded, and the position handler replaces the sezionale view.
			this.Controparte.ViewName = "AnagraficaClienti";
			this.Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			this.GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliContabili";

			this.Causali.ViewName = "CausaliContabili";
		}

		protected override void GridPNDaContabilizzare_BeforeDataEdit(BeforeDataEditArg arg)
		{
			base.GridPNDaContabilizzare_BeforeDataEdit(arg);

			var currSlave = arg.CurrentItem as RigaTemporaneoProvvisorieDaContabilizzare;
			switch (arg.Property)
			{
				// When CambiaDataReg is on, the per-row date is locked. After the flag changes,
				// OnDataChanged makes DataContabilizzazione editable only while the flag is on, so
				// only one of the two dates can be changed at a time.
				case "DataRegistrazione":
					if (Entity.CambiaDataReg)
					{
						arg.CancelMessage = new TextItem("Non è possibile modificare la data registrazione se nelle impostazioni si ha il flag Cambia Data Registrazione", (int)EDIFeedbackLevel.Warning);
						break;
					}
					break;
				case "DataPlafond":
					// With no current row the method returns without cancelling, so the edit goes
					// ahead.
					if (currSlave == null)
						return;
					// DataPlafond can be changed only on purchase rows.
					if (currSlave.TipoRegIva != TipoRegistro.Acquisti)
					{
						arg.CancelMessage = new TextItem("Non è possibile modificare la data plafond sulle registrazioni diverse da acquisti", (int)EDIFeedbackLevel.Warning);
						break;
					}
					break;
				case "DataIva":
					if (currSlave == null)
						return;
					// DataIva stays editable on any row that has an IVA register, whether
					// purchases, sales or receipts.
					if (currSlave.TipoRegIva == TipoRegistro.Nessuno)
					{
						arg.CancelMessage = new TextItem("Non è possibile modificare la data competenza iva sulle registrazioni il cui tipo registro Iva è nessuno", (int)EDIFeedbackLevel.Warning);
						break;
					}
					break;
			}
		}

		#region Eventi

		/// <summary>
		/// With no row, or a row without a register, the accounting sezionali are used. Each
		/// register type maps to its own IVA sezionale view. Any other value leaves the previous
		/// view in place.
		/// </summary>
		void GridPNDaContabilizzare_CurrentPositionChanged(CurrentPositionArg arg)
		{
			var currSlave = arg.CurrentItem as RigaTemporaneoProvvisorieDaContabilizzare;
			if (currSlave == null)
			{
				GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliContabili";
				return;
			}

			switch (currSlave.TipoRegIva)
			{
				case TipoRegistro.Nessuno:
					GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliContabili";
					break;
				case TipoRegistro.Acquisti:
					GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliIvaPassivi";
					break;
				case TipoRegistro.Vendite:
					GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliIvaAttivi";
					break;
				case TipoRegistro.Corrispettivi:
					GridPNDaContabilizzare_SezionaleIva.ViewName = "SezionaliIvaCorrispettivi";
					break;
			}
		}

		void Causali_BrowserFilter(BrowserFilterArg arg)
		{
			// Contabile entries list only causali without an IVA register, and Documento entries
			// only causali with one; any other type adds no filter.
			switch (Entity.TipoPrimaNota)
			{
				case TipoPrimaNotaContabileDoc.Contabile:
					arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, TipoRegistro.Nessuno));
					break;
				case TipoPrimaNotaContabileDoc.Documento:
					arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.NotEqual, TipoRegistro.Nessuno));
					break;
			}
		}

		#endregion


		#region Desing/Data

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Applies the counterparty's read-only state and lookup view for the loaded type.
			AbilitaControparte();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "CambiaDataReg":
					DataContabilizzazione.IsReadOnly = !Entity.CambiaDataReg;
					break;
				case "TipoControparte":
					// Changing the counterparty type resets the chosen counterparty to 0, so a
					// code from a different registry is not kept, before the lookup is rebound.
					Entity.Controparte = 0;
					AbilitaControparte();
					break;
			}
		}

		private void AbilitaControparte()
		{
			// Read-only when the type is Nessuna; in that case the switch sets no view, and the
			// last view is kept.
			this.Controparte.IsReadOnly = Entity.TipoControparte == TipoAnagraficaOperativa.Nessuna;
			switch (Entity.TipoControparte)
			{
				case TipoAnagraficaOperativa.Cliente:
					this.Controparte.ViewName = "AnagraficaClienti";
					break;
				case TipoAnagraficaOperativa.Fornitore:
					this.Controparte.ViewName = "AnagraficaFornitori";
					break;
				case TipoAnagraficaOperativa.CassaCorrispettivi:
					this.Controparte.ViewName = "CasseCorrispettivi";
					break;
			}
		}
		#endregion

	}
}
