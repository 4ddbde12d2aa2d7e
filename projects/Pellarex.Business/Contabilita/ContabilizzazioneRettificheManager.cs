/*
 * Drives a wizard that posts adjustment entries for a closing fiscal year, with an opening side in
 * the next year. Picking the closing year enables the intra-year option and makes the entity
 * derive its related years through SetEsercizi. In intra-year mode, the opening inputs are locked
 * and emptied, and the closing dates are set to the last day of the chosen month. The lookups for
 * causali and sezionali are restricted to one movement type and to the matching year. Intragroup
 * options appear only when licensed and enabled on the entity. Simulation rows open their source
 * entry, and any edit marks a row as manual.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using Pellarex.Tabelle;

namespace Pellarex.Contabilita
{
	public class ContabilizzazioneRettificheManager : UIManagerBase
	{
		protected WizardCommand mServerCommand;

		/// <summary>
		/// Both causale lookups list only causali whose IdTipoMovimento equals this value.
		/// </summary>
		private const Int16 TIPO_MOVIMENTO_RR = 5;

		public ContabilizzazioneRettificheManager()
		{
		}

		public ContabilizzazioneRettificheEntity Entity
		{
			// Direct cast, so a mismatched mEntity throws InvalidCastException instead of yielding
			// null.
			get { return (ContabilizzazioneRettificheEntity)mEntity; }
		}

		public CodeControlDescriptor CodEsercizioChiusura { get; protected set; }

		public CodeControlDescriptor CodContoE { get; protected set; }

		public CodeControlDescriptor CodCausaleApertura { get; protected set; }

		public CodeControlDescriptor CodCausaleChiusura { get; protected set; }

		public CodeControlDescriptor SezionaleChiusura { get; protected set; }

		public CodeControlDescriptor SezionaleApertura { get; protected set; }

		public ListViewControlDescriptor Simulazione { get; protected set; }

		public OperationResultControlDescriptor ListaControllo { get; protected set; }

		public OperationResultControlDescriptor Esito { get; protected set; }

		public RadiolistControlDescriptor TipoContabilizzazione { get; protected set; }

		public RadiolistControlDescriptor TipoContabilizzazioneInfragruppo { get; protected set; }

		public ControlDescriptor Infrannuale { get; protected set; }

		public ComboControlDescriptor PeriodoElaborazione { get; protected set; }

		public ControlDescriptor CommentoApertura { get; protected set; }

		public ControlDescriptor DateApertura { get; protected set; }

		public ControlDescriptor DateChiusura { get; protected set; }

		public override void OnInit()
		{
			this.mServerCommand = CreateCommand<WizardCommand>();

			this.CodEsercizioChiusura.ViewName = "Esercizi";
			this.CodEsercizioChiusura.BrowserFilter = this.CodEsercizioChiusura_BrowserFilter;

			this.CodContoE.ViewName = "PianoDeiContiSoloSottocontiE";
			this.CodContoE.BrowserStart = UIUtility.BrowserStartPDC;
			// The account code mask comes from the current user's context.
			this.CodContoE.Mask = CurrentUserContext.MaskConto(UserContext.Current);

			this.CodCausaleApertura.ViewName = "CausaliContabili";
			this.CodCausaleApertura.BrowserFilter = this.CodCausale_BrowserFilter;
			this.CodCausaleChiusura.ViewName = "CausaliContabili";
			this.CodCausaleChiusura.BrowserFilter = this.CodCausale_BrowserFilter;

			this.SezionaleChiusura.ViewName = "SezionaliContabili";
			this.SezionaleChiusura.BrowserFilter = this.SezionaleChiusura_BrowserFilter;
			this.SezionaleApertura.ViewName = "SezionaliContabili";
			this.SezionaleApertura.BrowserFilter = this.SezionaleApertura_BrowserFilter;

			this.Simulazione.AllowFilterBar = true;
			
			this.Simulazione.UserSelect = this.GridSimulazione_UserSelect;
			
			this.Esito.PositiveControlDescriptor.UserSelect = this.GridPNContabilizzate_UserSelect;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Order matters: comments are set and analytics forced on first. Infrannuale is then
			// enabled only once a closing year is chosen. ImpostaInfrannuali runs last, adjusting
			// the dependent fields and refreshing the comments again.
			Entity.SetCommenti();
			ImpostaAnalitica();
			Infrannuale.IsReadOnly = Entity.CodEsercizioChiusura == 0;
			ImpostaInfrannuali();

			// Intragroup choice and columns require both the Infragruppo module licence and the
			// entity's GestisciPrimeNoteInfragruppo flag. Otherwise they are removed from hidden
			// columns, so a load where both hold shows them again.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) == false || Entity.GestisciPrimeNoteInfragruppo == false)
			{
				this.TipoContabilizzazioneInfragruppo.IsReadOnly = true;
				this.Simulazione.HiddenColumns.Add("Infragruppo");
				this.Simulazione.HiddenColumns.Add("CodAzienda");
			}
			else
			{
				this.TipoContabilizzazioneInfragruppo.IsReadOnly = false;
				this.Simulazione.HiddenColumns.Remove("Infragruppo");
				this.Simulazione.HiddenColumns.Remove("CodAzienda");
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "CodEsercizioChiusura":
					this.Infrannuale.IsReadOnly = Entity.CodEsercizioChiusura == 0;
					// A new closing year re-enables or disables Infrannuale and recomputes the
					// entity's years from the year record read through the command.
					Entity.SetEsercizi(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.CodEsercizioChiusura));
					break;
				case "Infrannuali":
					ImpostaInfrannuali();
					break;
				case "TipoContabilizzazione":
					Entity.SetCommenti();
					break;
				case "Periodo":
					// Without a closing year the user is warned, pointing at the Esercizio field.
					// The new Periodo is left on the entity, but no dates are computed.
					if (Entity.CodEsercizioChiusura == 0)
					{
						ClientCommand.ShowUserMessage(new TextItem("Impostare l'Esercizio di elaborazione", (int)Pellarex.Enum.EDIFeedbackLevel.Warning, new string[] { "Esercizio" }));
						return;
					}
					else
						ImpostaInfrannuali();
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			var dataSlaveChanged = e.CurrentItem as RigaRateoRiscontoContabilizzazione;
			if (dataSlaveChanged == null)
				return;

			// Any edit of a simulation row marks it RigaManuale.
			dataSlaveChanged.RigaManuale = true;
		}

		#region Eventi

		void CodEsercizioChiusura_BrowserFilter(BrowserFilterArg arg)
		{
			// Only fiscal years not yet closed are offered.
			arg.Filters.Add(new DataParameter("EsercizioChiuso", "EsercizioChiuso", null, DataType.Boolean, Operator.Equal, false));
		}

		void SezionaleChiusura_BrowserFilter(BrowserFilterArg arg)
		{
			// Sezionali for closing are filtered by the closing year; those for opening are
			// filtered by CodEsercizioApertura, which ImpostaInfrannuali zeroes in intra-year
			// mode.
			arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.CodEsercizioChiusura));
		}

		void SezionaleApertura_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.CodEsercizioApertura));
		}

		void CodCausale_BrowserFilter(BrowserFilterArg arg)
		{
			// The parameter is qualified with the view name COGViewCausaliContabili.
			arg.Filters.Add(new DataParameter("IdTipoMovimento", "IdTipoMovimento", "COGViewCausaliContabili", DataType.Int, Operator.Equal, TIPO_MOVIMENTO_RR));
		}

		void GridPNContabilizzate_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			var currentSlave = arg.CurrentItem as RigaEsitoPositivo;
			if (currentSlave == null)
				return;
			// In intra-year mode posted entries open a fixed card name; otherwise they open the
			// card for the definitive document type.
			if (Entity.Infrannuali)
			{
				base.ClientCommand.ShowCard("PrimeNoteContabiliRett", currentSlave.IdPrimaNota);
			}
			else
			{
				base.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.TemporaneaDefinitiva), currentSlave.IdPrimaNota);
			}
		}

		void GridSimulazione_UserSelect(UserSelectArg args)
		{
			args.CloseWindow = false;

			var slave1N = args.CurrentItem as RigaRateoRiscontoContabilizzazione;
			if (slave1N == null)
				return;

			// Rows without an IVA register open the accounting-entry card; rows with one open the
			// document-entry card, both keyed by IdDoc.
			if (slave1N.TipoRegistroIva == TipoRegistro.Nessuno)
				base.ClientCommand.ShowCard("PrimeNoteContabili", slave1N.IdDoc);
			else
				base.ClientCommand.ShowCard("PrimeNoteDocumenti", slave1N.IdDoc);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Intra-year mode locks the opening inputs and unlocks the period. Switching it off resets
		/// Periodo to 0 and lets SetEsercizi rebuild the years from the closing-year record.
		/// Comments are refreshed in both cases.
		/// </summary>
		private void ImpostaInfrannuali()
		{
			this.PeriodoElaborazione.IsReadOnly = !Entity.Infrannuali;

			this.DateApertura.IsReadOnly = Entity.Infrannuali;
			this.DateChiusura.IsReadOnly = Entity.Infrannuali;

			SezionaleApertura.IsReadOnly = Entity.Infrannuali;
			this.CodCausaleApertura.IsReadOnly = Entity.Infrannuali;

			this.CommentoApertura.IsReadOnly = Entity.Infrannuali;

			if (Entity.Infrannuali)
			{
				this.SezionaleChiusura.ViewName = "SezionaliContabiliProvv";

				// Dates are computed only when both a period (month) and a closing year are set.
				if (Entity.Periodo != 0 && Entity.CodEsercizioChiusura != 0)
				{
					// A closing year inside one calendar year passes CodEsercizioChiusura itself
					// as the year, so period 6 yields the last day of month 6 of that year.
					if (Entity.EsercizioChiusuraEDI.DataInizio.Year == Entity.EsercizioChiusuraEDI.DataFine.Year)
					{
						Entity.DataCompetenzaChiusura = DateUtility.UltimoGiornoMese((int)Entity.Periodo, (int)Entity.CodEsercizioChiusura);
						Entity.DataRegistrazioneChiusura = DateUtility.UltimoGiornoMese((int)Entity.Periodo, (int)Entity.CodEsercizioChiusura);
					}
					else
					{
						// For a closing year running from month 7 of year Y to month 6 of Y+1,
						// period 3 is not after month 6 and falls in Y+1. Period 9 falls in Y.
						if (Entity.Periodo <= Entity.EsercizioChiusuraEDI.DataFine.Month)
						{
							Entity.DataCompetenzaChiusura = DateUtility.UltimoGiornoMese((int)Entity.Periodo, (int)Entity.EsercizioChiusuraEDI.DataFine.Year);
							Entity.DataRegistrazioneChiusura = DateUtility.UltimoGiornoMese((int)Entity.Periodo, (int)Entity.EsercizioChiusuraEDI.DataFine.Year);
						}
						else
						{
							Entity.DataCompetenzaChiusura = DateUtility.UltimoGiornoMese((int)Entity.Periodo, (int)Entity.EsercizioChiusuraEDI.DataInizio.Year);
							Entity.DataRegistrazioneChiusura = DateUtility.UltimoGiornoMese((int)Entity.Periodo, (int)Entity.EsercizioChiusuraEDI.DataInizio.Year);
						}
					}
				}
				// The opening fields, made read-only above, are emptied so that no earlier values
				// remain on the entity.
				Entity.CodEsercizioApertura = 0;
				Entity.CausaleApertura = String.Empty;
				Entity.SezionaleApertura = String.Empty;
				Entity.DataRegistrazioneApertura = DBHelper.NullDateValue;
				Entity.DataCompetenzaApertura = DBHelper.NullDateValue;
			}
			else
			{
				this.SezionaleChiusura.ViewName = "SezionaliContabili";
				Entity.Periodo = (short)0;
				Entity.SetEsercizi(Entity.EsercizioChiusuraEDI);
			}

			Entity.SetCommenti();
		}

		private void ImpostaAnalitica()
		{
			// Analytics generation is always switched on when data loads.
			Entity.GeneraAnalitica = true;
		}
		#endregion
	}
}
