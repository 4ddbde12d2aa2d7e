/*
 * Drives a multi-phase wizard that generates agent proforma documents from a
 * GeneraProformaAgentiEntity. OnInit wires lookups, browser filters and grid rules, and
 * OnDataLoaded then aligns the sezionale view, the period combo and the row-type combo with the
 * loaded data. OnDataChanged and OnDataSlaveChanged keep dependent values in step: competence
 * date, allowed periods, sezionale view, hidden columns and each row's calculation base.
 * OnAllowAction, OnBeforeAction and OnAfterAction guard phase navigation, and reaching the Esito
 * state can open the proforma report. mServerCommand is created in OnInit, and OnAction and
 * OnAfterAction use it, so OnInit must run first.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Percipienti;
using System.Text;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Agenti
{
    public class GeneraProformaAgentiManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit. It refreshes the entity collections after the parcel-data modal
		/// closes and supplies the report entity in OnAfterAction.
		/// </summary>
		protected WizardCommand mServerCommand;

		/// <summary>
		/// These descriptors are dereferenced in OnInit without checks, so they must already be
		/// assigned when OnInit runs.
		/// </summary>
		public CodeControlDescriptor Agenti { get; protected set; }
		public DateControlDescriptor DataCompetenza { get; set; }
		public CodeControlDescriptor CategoriaAgente { get; protected set; }
		public CodeControlDescriptor CausaleContabile { get; protected set; }
		public CodeControlDescriptor ProprietaPrimaNota { get; protected set; }
		public CodeControlDescriptor ProprietaNotaDiCredito { get; protected set; }
		public CodeControlDescriptor SezionaleContabile { get; protected set; }
		public ComboControlDescriptor Periodo { get; protected set; }
		public OperationResultControlDescriptor GrigliaEsito { get; protected set; }
		public GridControlDescriptor GridProformaDatiParcella { get; protected set; }
		public CodeControlDescriptor RigheParcella_Conto { get; protected set; }
		public ComboControlDescriptor RigheParcella_TipoRiga { get; protected set; }
		public GridControlDescriptor GridProformaDatiParcellaSimulazione { get; protected set; }
		public ControlDescriptor Valore { get; protected set; }

		/// <summary>
		/// Casts mEntity on every access, so it throws InvalidCastException if the underlying
		/// entity is of another type.
		/// </summary>
		public GeneraProformaAgentiEntity Entity => (GeneraProformaAgentiEntity)mEntity;

        #region Override Wizard
        public override void OnInit()
		{
			// The base initialisation runs before anything here so that the descriptors it sets up
			// can be configured afterwards.
			base.OnInit();

			mServerCommand = CreateCommand<WizardCommand>();

			Agenti.ViewName = "AnagraficaAgenti";
			Agenti.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			Agenti.BrowserFilter = Agenti_BrowserFilter;

			CategoriaAgente.ViewName = "CategorieAgenti";
			// Read-only because its value comes from Entity.SetDataCompetenza whenever Anno,
			// Periodicita or Periodo change.
			DataCompetenza.IsReadOnly = true;
			// Clicking a row of the positive outcome grid opens the generated accounting entry.
			GrigliaEsito.PositiveControlDescriptor.UserSelect = GrigliaEsito_PositiveControlDescriptor_UserSelect;

			ProprietaPrimaNota.ViewName = "ProprietaPrimeNoteDoc";
			ProprietaPrimaNota.BrowserFilter = Proprieta_BrowserFilter;
			CausaleContabile.ViewName = "CausaliContabili";
			CausaleContabile.BrowserFilter = CausaleContabile_BrowserFilter;
			SezionaleContabile.ViewName = "SezionaliIvaPassivi";
			SezionaleContabile.BrowserFilter = SezionaleContabile_BrowserFilter;			

			// Rows come from the entity, so the user can only edit them. BeforeDataEdit blocks
			// account entry on a row whose type is not set.
			GridProformaDatiParcella.AllowAddNew = false;
			GridProformaDatiParcella.AllowDelete = false;
			GridProformaDatiParcella.BeforeDataEdit = GridProformaDatiParcella_BeforeDataEdit;

			// The account mask depends on the current user context and is read once at
			// initialisation.
			RigheParcella_Conto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			RigheParcella_Conto.BrowserStart = UIUtility.BrowserStartPDC;
			RigheParcella_Conto.ViewName = "PianoDeiContiSoloSottoconti";

			GridProformaDatiParcellaSimulazione.AllowAddNew = false;
			GridProformaDatiParcellaSimulazione.AllowDelete = false;
		}

		protected override void OnDataLoaded()
        {
			// SetPeriodo and ImpostaViewNameSezionale read entity values, so they must run after
			// the data is loaded.
			base.OnDataLoaded();
			ImpostaViewNameSezionale();
			SetPeriodo();
			HideControlTipoRiga();
        }

        protected override bool OnAllowAction(string action)
        {
			// LastPhase is refused while still in Filtri or Impostazioni, so the user cannot skip
			// the simulation. In every other state the base class decides.
			if(Entity.CurrentState == "Filtri" ||
				Entity.CurrentState == "Impostazioni")
			{
				if (action == "LastPhase")
					return false;
			}
			// FirstPhase is refused in every state.
			if(action == "FirstPhase")
            {
				return false;
            }
			return base.OnAllowAction(action);
        }
        protected override void OnAction(string action)
        {
            // Only "DatiParcella" is handled. It takes the current row of the simulation grid,
            // builds the parcel parameters for it and opens the modal.
            if (action == "DatiParcella")
			{
				var result = GridProformaDatiParcellaSimulazione.CurrentItem as RigaSelezioneProformaAgentiDatiParcella;
				var parParcella = Entity.GetParametriParcella(result);
				ClientCommand.ShowModal<DatiParcellaResult>("DefinizioneDatiParcella", null, null, parParcella);
				// Both collections are refreshed after the modal closes so that the grids show the
				// values it changed.
				mServerCommand.Refresh(Entity.ProformaDatiParcella);
				mServerCommand.Refresh(Entity.RigheParcellaSelezione);
			}
		}

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
			base.OnDataChanged(e);

			// Each case recomputes only what depends on the changed property.
			switch (e.Property)
			{
				case nameof(GeneraProformaAgentiEntity.Anno):
					Entity.SetDataCompetenza();
					break;
				case nameof(GeneraProformaAgentiEntity.Periodicita):
					// The combo is refreshed before the period is reset. A period kept from the
					// other periodicity, such as a month after switching to quarterly, would
					// otherwise stay selected.
					SetPeriodo();
					Entity.ResetPeriodo();
					Entity.SetDataCompetenza();
					break;
				case nameof(GeneraProformaAgentiEntity.Periodo):
					SetPeriodo();
					Entity.SetDataCompetenza();
					break;
				case nameof(GeneraProformaAgentiEntity.TipologiaPrimaNota):
					// Cleared because a code chosen from one sezionale view need not exist in the
					// other view selected just below.
					Entity.SezionaleContabile = string.Empty;
					ImpostaViewNameSezionale();
					break;
				case nameof(GeneraProformaAgentiEntity.GeneraDistintaTrimestrale):
					HideColumnDistintaTrimestrale();
					break;
			}
        }
        /// <summary>
        /// Default entries look up passive VAT sezionali. Every other entry type looks up the
        /// SezionaliContabiliProvv view. The SezionaleContabile browser filter uses the matching
        /// column for each view.
        /// </summary>
        private void ImpostaViewNameSezionale()
        {
			if (Entity.TipologiaPrimaNota == TipoPrimaNota.Default)
				SezionaleContabile.ViewName = "SezionaliIvaPassivi";
			else
				SezionaleContabile.ViewName = "SezionaliContabiliProvv";
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

			if (e.DataSlave == nameof(GeneraProformaAgentiEntity.ProformaDatiParcella))
			{
				var row = e.CurrentItem as RigaSelezioneProformaAgentiDatiParcella;
				// The entity is told which row is current before any value on that row is
				// adjusted.
				Entity.SetCurrentRigaDatiParcella(row);

				// Any edit other than the selection flag itself marks the row as partially
				// selected.
				if (e.Property != nameof(RigaSelezioneProformaAgentiDatiParcella.IsSelected))
				{
					row.IsSelected = TempTableColumnIsSelected.PartiallySelected;
				}

				// For a Valore column whose matching TipoRiga is Contributo or Ritenuta,
				// BaseDiCalcolo moves by the difference between the new and old value. For
				// example, a base of 1000 with Valore1 going from 50 to 80 becomes 1000 - 50 + 80
				// = 1030. Other row types leave the base unchanged. e.OldValue is unboxed as
				// decimal, so it must hold a boxed decimal.
				switch (e.Property)
                {
					case nameof(RigaSelezioneProformaAgentiDatiParcella.Valore1):
						if (row.TipoRiga1 == TipoRigaParcella.Contributo ||
							row.TipoRiga1 == TipoRigaParcella.Ritenuta)
						{
							row.BaseDiCalcolo = (row.BaseDiCalcolo - (decimal)e.OldValue) + row.Valore1;
						}
						break;
					case nameof(RigaSelezioneProformaAgentiDatiParcella.Valore2):
						if (row.TipoRiga2 == TipoRigaParcella.Contributo ||
							row.TipoRiga2 == TipoRigaParcella.Ritenuta)
						{
							row.BaseDiCalcolo = (row.BaseDiCalcolo - (decimal)e.OldValue) + row.Valore2;
						}
						break;
					case nameof(RigaSelezioneProformaAgentiDatiParcella.Valore3):
						if (row.TipoRiga3 == TipoRigaParcella.Contributo ||
							row.TipoRiga3 == TipoRigaParcella.Ritenuta)
						{
							row.BaseDiCalcolo = (row.BaseDiCalcolo - (decimal)e.OldValue) + row.Valore3;
						}
						break;
					case nameof(RigaSelezioneProformaAgentiDatiParcella.Valore4):
						if (row.TipoRiga4 == TipoRigaParcella.Contributo ||
							row.TipoRiga4 == TipoRigaParcella.Ritenuta)
						{
							row.BaseDiCalcolo = (row.BaseDiCalcolo - (decimal)e.OldValue) + row.Valore4;
						}
						break;
					case nameof(RigaSelezioneProformaAgentiDatiParcella.Valore5):
						if (row.TipoRiga5 == TipoRigaParcella.Contributo ||
							row.TipoRiga5 == TipoRigaParcella.Ritenuta)
						{
							row.BaseDiCalcolo = (row.BaseDiCalcolo - (decimal)e.OldValue) + row.Valore5;
						}
						break;
					case nameof(RigaSelezioneProformaAgentiDatiParcella.Valore6):
						if (row.TipoRiga6 == TipoRigaParcella.Contributo ||
							row.TipoRiga6 == TipoRigaParcella.Ritenuta)
						{
							row.BaseDiCalcolo = (row.BaseDiCalcolo - (decimal)e.OldValue) + row.Valore6;
						}
						break;
				}
			}
		}
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

			// Actions that are not phase moves return null instead of a list.
			if (action != "FirstPhase" && action != "NextPhase" &&
				action != "PreviousPhase" && action != "LastPhase")
				return null;

			// Going back from Simulazione asks for confirmation. A message is added only when the
			// answer is not Yes, and otherwise the returned list is empty.
			if(action == "PreviousPhase")
            {
				if (Entity.CurrentState == "Simulazione")
					if (ClientCommand.ShowUserMessage(new TextItem("Attenzione! I dati verranno azzerati. Si vuole procedere?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
						messageList.Add(new MessageItem("Operazione annullata dall'utente"));
			}
            return messageList;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

			// FirstPhase needs no follow-up here, but the base handler above still runs.
			if (action == "FirstPhase")
			{
				return;
			}
			else if(action == "NextPhase" || 
				action == "LastPhase")
            {
				// Valore is locked whenever the quarterly distinta is generated, matching the
				// amount columns hidden by HideColumnDistintaTrimestrale.
				Valore.IsReadOnly = Entity.GeneraDistintaTrimestrale;

				// The report opens only after a move that lands in Esito, with StampaProforma set
				// and at least one positive outcome.
				if(Entity.CurrentState == "Esito" &&
					Entity.StampaProforma &&
					!Entity.EsitoPositivo.IsEmpty)
                {
					var report = mServerCommand.GetEntity<ProformaPercipientiReportEntity>("ProformaPercipienti");

					// The document-date bounds are set to the null date. Both registration bounds
					// are set to the same DataRegistrazione, which gives a one-day range.
					report.DallaDataDocumento = DBHelper.NullDateValue;
					report.AllaDataDocumento = DBHelper.NullDateValue;
					report.DallaDataRegistrazione = Entity.DataRegistrazione;
					report.AllaDataRegistrazione = Entity.DataRegistrazione;
					report.TipoPrimaNota = Entity.TipologiaPrimaNota;
					report.ProformaDatiParcella = Entity.ProformaDatiParcella;
					ClientCommand.ShowReport("ProformaPercipienti", report);
				}
            }
        }

		#endregion
		#region UserEvent
		private void GrigliaEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
			// The outcome window stays open so that several entries can be opened one after
			// another.
			arg.CloseWindow = false;
			var row = arg.CurrentItem as RigaEsitoPositivoProformaAgenti;
			// The card type comes from the row's document type and register, and the card opens on
			// the row's IdPrimaNota.
			ClientCommand.ShowCard(ItemName.GetItemName(row.TipoDocumento, row.TipoRegistro), row.IdPrimaNota);
		}

		private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
		{
			// Only accounting causali tied to the purchases VAT register are offered.
			arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, (int)TipoRegistro.Acquisti));
		}

		private void Proprieta_BrowserFilter(BrowserFilterArg arg)
		{
			// Only prima nota properties with PNDocumento set to true are offered.
			arg.Filters.Add(new DataParameter("PNDocumento", "PNDocumento", null, DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
		}

		/// <summary>
		/// Filters the sezionale lookup by the registration year. The Anno column is used for
		/// Default entries and CodEsercizio for the others, matching the views chosen in
		/// ImpostaViewNameSezionale.
		/// </summary>
		private void SezionaleContabile_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.TipologiaPrimaNota == TipoPrimaNota.Default)
			{
				var anno = !Entity.DataRegistrazione.IsNullDate() ? Entity.DataRegistrazione.Year :
							Entity.DataRegistrazione.Year;
				arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, anno));
			}
			else
			{
				var anno = !Entity.DataRegistrazione.IsNullDate() ? Entity.DataRegistrazione.Year :
							Entity.DataRegistrazione.Year;
				arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, anno));
			}
		}

		/// <summary>
		/// Stops an account code from being entered on a slot whose row type is still Nessuno.
		/// Because arg.Property equals one name at most, at most one message is appended, for
		/// example "Impostare il tipo riga 3". The edit is rejected through CancelMessage only when
		/// the builder is not empty.
		/// </summary>
		private void GridProformaDatiParcella_BeforeDataEdit(BeforeDataEditArg arg)
        {
			var row = arg.CurrentItem as RigaSelezioneProformaAgentiDatiParcella;
			StringBuilder sb = new StringBuilder();
			string message = "Impostare il tipo riga {0}";
			if(arg.Property == nameof(RigaSelezioneProformaAgentiDatiParcella.CodConto1) &&
				row.TipoRiga1 == TipoRigaParcella.Nessuno)
            {
				sb.AppendFormat(message, 1);
            }
			if (arg.Property == nameof(RigaSelezioneProformaAgentiDatiParcella.CodConto2) &&
				row.TipoRiga2 == TipoRigaParcella.Nessuno)
			{
				sb.AppendFormat(message, 2);
			}
			if (arg.Property == nameof(RigaSelezioneProformaAgentiDatiParcella.CodConto3) &&
				row.TipoRiga3 == TipoRigaParcella.Nessuno)
			{
				sb.AppendFormat(message, 3);
			}
			if (arg.Property == nameof(RigaSelezioneProformaAgentiDatiParcella.CodConto4) &&
				row.TipoRiga4 == TipoRigaParcella.Nessuno)
			{
				sb.AppendFormat(message, 4);
			}
			if (arg.Property == nameof(RigaSelezioneProformaAgentiDatiParcella.CodConto5) &&
				row.TipoRiga5 == TipoRigaParcella.Nessuno)
			{
				sb.AppendFormat(message, 5);
			}
			if (arg.Property == nameof(RigaSelezioneProformaAgentiDatiParcella.CodConto6) &&
				row.TipoRiga6 == TipoRigaParcella.Nessuno)
			{
				sb.AppendFormat(message, 6);
			}
			if(sb.Length != 0)
            {
				arg.CancelMessage = new TextItem(sb.ToString());
			}
		}

		private void Agenti_BrowserFilter(BrowserFilterArg arg)
		{
            // Agents are filtered on the Periodicita column of STDAnagraficaAgenti. Mensile
            // filters for monthly agents, and every other value of the entity's periodicity
            // filters for quarterly agents.
            if (Entity.Periodicita == TipoPeriodicitaBlackList.Mensile)
                arg.Filters.Add(new DataParameter("Periodicita", "Periodicita",
                    "STDAnagraficaAgenti",
                    DataType.Int, Pellarex.EstroAF.Operator.Equal, (int)TipoPeriodicitaBlackList.Mensile));
            else
                arg.Filters.Add(new DataParameter("Periodicita", "Periodicita",
    "STDAnagraficaAgenti",
    DataType.Int, Pellarex.EstroAF.Operator.Equal, (int)TipoPeriodicitaBlackList.Trimestrale));
		}

		private void SetPeriodo()
		{
			// The hidden list is rebuilt from scratch on each call, so values hidden for the
			// previous periodicity come back.
			Periodo.HiddenValues.Clear();
			Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.NonValido);
			// Mensile hides the four quarters, leaving the months. Trimestrale hides the twelve
			// months, leaving the quarters. Any other periodicity hides only NonValido.
			switch (Entity.Periodicita)
			{
				case TipoPeriodicitaBlackList.Mensile:
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.PrimoTrimestre);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.SecondoTrimestre);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.TerzoTrimestre);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.QuartoTrimestre);
					break;
				case TipoPeriodicitaBlackList.Trimestrale:
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Gennaio);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Febbraio);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Marzo);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Aprile);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Maggio);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Giugno);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Luglio);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Agosto);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Settembre);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Ottobre);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Novembre);
					Periodo.HiddenValues.Add((int)TipoDecodificaPeriodo.Dicembre);
					break;
			}
		}

		private void HideControlTipoRiga()
        {
			// The adjustment row types are removed from the row-type combo so they cannot be
			// chosen by hand.
			RigheParcella_TipoRiga.HiddenValues.Add((int)TipoRigaParcella.RettificaContributo);            
			RigheParcella_TipoRiga.HiddenValues.Add((int)TipoRigaParcella.RettificaRitenuta);            
		}

		private void HideColumnDistintaTrimestrale()
        {
			// Both grids are cleared first, so turning GeneraDistintaTrimestrale off shows every
			// column again.
			GridProformaDatiParcella.HiddenColumns.Clear();
			GridProformaDatiParcellaSimulazione.HiddenColumns.Clear();
			// With the quarterly distinta on, both grids hide the taxable amount, the calculation
			// base, the six value columns and MassimaleRaggiunto.
			if (Entity.GeneraDistintaTrimestrale)
			{
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Imponibile));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.BaseDiCalcolo));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore1));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore2));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore3));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore4));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore5));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore6));
				GridProformaDatiParcella.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.MassimaleRaggiunto));

				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Imponibile));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.BaseDiCalcolo));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore1));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore2));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore3));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore4));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore5));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.Valore6));
				GridProformaDatiParcellaSimulazione.HiddenColumns.Add(nameof(RigaSelezioneProformaAgentiDatiParcella.MassimaleRaggiunto));
			}
		}
        #endregion
    }
}
