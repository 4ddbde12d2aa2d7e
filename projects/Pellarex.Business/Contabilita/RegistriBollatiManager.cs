/*
 * Manages the input form for RegistriBollati printing, extending RegistriBollatiBaseManager. On
 * load it picks the sectional lookup view from the register type and sets which controls are
 * editable. OnDataChanged reacts to each edited property by reloading the entity's register data
 * through ImpostaRegistriBollati and then deciding whether definitive printing is enabled. It also
 * updates mAbilitaAnteprima, which OnAllowAction reads to allow or refuse previews. Before a
 * preview, CheckDati validates the request, may ask the user for confirmation, and after a
 * definitive launch disables further previews. State is shared through the entity,
 * mAbilitaAnteprima, and mServerCommand's AlbeTor.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using System.Windows.Forms;
using System.ComponentModel;

namespace Pellarex.Contabilita
{
	public class RegistriBollatiManager : RegistriBollatiBaseManager
	{
		/// <summary>
		/// Gate for Preview and PreviewNew. It is set true by year, period, processing-type and
		/// similar changes. CheckDati sets it false once a definitive print is launched, so a
		/// second preview waits for one of those changes.
		/// </summary>
		private bool mAbilitaAnteprima = true;

		public RegistriBollatiIvaEntity Entity
		{
			get
			{
				return mEntity as RegistriBollatiIvaEntity;
			}
		}



		public RegistriBollatiManager()
		{

		}

		#region Controlli di input
		public CodeControlDescriptor Sezionale
		{
			get;
			protected set; 
		}

		public ControlDescriptor Ventilazione
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CodAttivita
		{
			get;
			protected set;
		}
		#endregion

		public override void OnInit()
		{
			base.OnInit();
			// This generic view is replaced on load by ImpostaSezionaleIva for purchase, sales and
			// Corrispettivi registers. Other register types keep it.
			Sezionale.ViewName = "SezionaliIva";
			Sezionale.BrowserFilter = Sezionale_BrowserFilter;
			CodAttivita.ViewName = "AttivitaSeparate";
		}



		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			ImpostaSezionaleIva();

			// AbilitazioneControlli only touches CodAttivita when separate activities are managed,
			// so this lock stays in place otherwise.
			if (!Entity.GestioneAttivitaSeparate)
				CodAttivita.IsReadOnly = true;

			// AbilitazioneControlli also clears CodAttivita. With StampaTuttiSezionali set, it
			// clears the row range and the sectional as well.
			AbilitazioneControlli(Entity.StampaTuttiSezionali);

			Entity.RiepilogoIvaDifferita = true;
		}

		protected override MessageList OnBeforeAction(string action)
		{
			switch (action)
			{
				case "Preview":
					// PreviewNew locks ConservazioneSostitutiva before validating, so the lock
					// stays even when CheckDati returns errors.
					return CheckDati();

				case "PreviewNew":
					ConservazioneSostitutiva.IsReadOnly = true;
					return CheckDati();

				default:
					return base.OnBeforeAction(action);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			// Each case runs before the base handler at the end. For Anno the base handler also
			// runs first, so it runs twice.
			switch (e.Property)
			{
				case "SezionaleIvaDaUtilizzare":
					// The register data must be reloaded first, because the following lines read
					// RegistriBollatiEDI from it.
					ImpostaRegistriBollati();
					DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
					// Page numbering continues from the previous period. For example, 120 pages
					// printed before gives a starting page of 121.
					Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDI.PagineRegIVAPeriodoPrec + 1;

					if(!string.IsNullOrWhiteSpace(Entity.SezionaleIvaDaUtilizzare))
						Entity.Descrizione = Sezionale.LastBrowserResult.Description;

					if (Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi)
					{
						var sezIva = AlbeTorCommon.GetSezionaleIva(this.mServerCommand.AlbeTor, Entity.TipoRegistroDaStampare, Entity.Anno, Entity.SezionaleIvaDaUtilizzare);

						// For Corrispettivi, the ventilation type comes from the chosen sectional
						// and is then locked.
						if(sezIva.IsValid)
						{	
							Entity.TipoVentilazione = sezIva.TipoVentilazione;
							Ventilazione.IsReadOnly = true;
						}
					}

					break;

				case "Anno":
					base.OnDataChanged(e);


					if (Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi)
					{
						// If the new year has no IVA parameters, the previous year is restored and
						// the user is told why.
						if (!AlbeTorCommon.GetParametriIva(this.mServerCommand.AlbeTor, Entity.Anno).IsValid)
						{
							Entity.Anno = (short)e.OldValue;
							ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato.",-1));
						}
						else
						{
							CheckLiquidazioneIva();
						}

						// If the restored year is 0, the year of the application date is used
						// instead.
						if (Entity.Anno == 0)
							Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
					}

					mAbilitaAnteprima = true;
					break;

				case "Periodo":
				case "TipoElaborazione":
					mAbilitaAnteprima = true;
					CheckLiquidazioneIva();
					break;

				case "StampaTuttiSezionali":
					ImpostaRegistriBollati();
					AbilitazioneControlli(Entity.StampaTuttiSezionali);
					DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);

					if (Entity.TipoElaborazione == TipoElaborazioneBollati.Simulazione)
						mAbilitaAnteprima = true;

					// In all-sectionals mode, the period flags across every sectional are fetched
					// here and stored for the checks in CheckDati.
					if (string.IsNullOrWhiteSpace(Entity.SezionaleIvaDaUtilizzare))
					{
						var rb = AlbeTorContabilita.GetRegistriBollati(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, null, true);
						if (rb != null && rb.IsValid)
						{
							Entity.PeriodoCorrenteDefinitivoTuttiSezionali =  rb.PeriodoCorrenteDefinitivo;
							Entity.PeriodoPrecedenteDefinitivoTuttiSezionali = rb.PeriodoPrecedenteDefinitivo;
						}
					}

					break;

				case "TipoVentilazione":

					if (Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi && Entity.TipoVentilazione == TipoCorrispettivo.Riepilogativo)
					{
						CheckLiquidazioneIva();
					}

					ImpostaRegistriBollati();
					DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
					// Preview follows the definitive-print permission after a ventilation change.
					mAbilitaAnteprima = Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva;
					break;

				case "CodAttivita":
					// A blank code, such as the one AbilitazioneControlli writes, skips the lookup
					// and reload.
					if (string.IsNullOrWhiteSpace(Entity.CodAttivita))
						break;

					Entity.DescrizioneAttivita = CodAttivita.LastBrowserResult.Description;
					ImpostaRegistriBollati();
					DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);

					if (Entity.TipoElaborazione == TipoElaborazioneBollati.Simulazione)
						mAbilitaAnteprima = true;
					break;

				case "NumberOfPages":

					// Only definitive prints of non-liquidation registers record the final page.
					if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva
						&& Entity.TipoRegistroDaStampare != TipoRegistro.LiquidazioneIva
						&& Entity.TipoRegistroDaStampare != TipoRegistro.LiquidazioneIvaDefinitiva)
					{
						// Example: starting page 121 plus 30 printed pages gives 121 - 1 + 30 =
						// 150.
						int pagFinali = Entity.NumeroPaginaIniziale - 1 + Entity.NumberOfPages;
						string sezIva = "";

						// An empty sectional code is passed in all-sectionals mode.
						if (!Entity.StampaTuttiSezionali)
							sezIva = Entity.RegistriBollatiEDI.SezionaleIVA;

						AlbeTorContabilita.GetRegistriBollati(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, sezIva, pagFinali);
					}
					break;
			}

			base.OnDataChanged(e);
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "Preview":
					return mAbilitaAnteprima;

				case "PreviewNew":
					// PreviewNew needs both the preview gate and substitutive conservation
					// disabled. Otherwise it drops to the false below.
					if (mAbilitaAnteprima)
						return !Entity.AbilitaConservazioneSostitutiva;
					break;

				case "Conservation":
					return Entity.AbilitaConservazioneSostitutiva;

				case "Export":
					// Export is refused for definitive processing.
					return !(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);

				default:
					return base.OnAllowAction(action);
			
			}

			return false;

		}



		/// <summary>
		/// Loads the register array into the entity. In all-sectionals mode the array is queried
		/// with an empty sectional and the flag true, filtered by activity code when one is set, or
		/// else by ventilation type (only for Corrispettivi, Ordine otherwise). In single mode
		/// nothing is loaded until a sectional is chosen, so the previous array stays.
		/// </summary>
		public override void ImpostaRegistriBollati()
		{
			if (Entity.StampaTuttiSezionali)
			{
				if (!string.IsNullOrWhiteSpace(Entity.CodAttivita))
					Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, string.Empty, true, Entity.CodAttivita));
				else
					Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, string.Empty, true,
						Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi? Entity.TipoVentilazione : TipoCorrispettivo.Ordine));	
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(Entity.SezionaleIvaDaUtilizzare))
				{
					if (!string.IsNullOrWhiteSpace(Entity.CodAttivita))
						Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, Entity.SezionaleIvaDaUtilizzare, false, Entity.CodAttivita));
					else
						Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, Entity.SezionaleIvaDaUtilizzare, false));
				}
			}
		}

		/// <summary>
		/// Records whether an IVA liquidation exists for the period, whether it is definitive, and
		/// whether the period closes a liquidation period. For quarterly years the lookup uses the
		/// last month of the quarter containing Periodo.
		/// </summary>
		private void CheckLiquidazioneIva()
		{
			LiquidazioneIva liquidazione;

			var parametriIva = AlbeTorCommon.GetParametriIva(this.mServerCommand.AlbeTor, Entity.Anno);
			
			if (!parametriIva.IvaTrimestrale)
			{
				liquidazione = AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, false);
			}
			else
			{
				int nTrim = DateUtility.PeriodoTrimestre((int)Entity.Periodo);

				liquidazione = AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, Entity.Anno, (short)DateUtility.UltimoMeseTrimestre(nTrim), false);
			}

			Entity.EsisteLiquidazione = liquidazione.IsValid;

			if(Entity.EsisteLiquidazione)
				Entity.LiquidazioneDefinitiva = liquidazione.PeriodoDefinitivo;

			if (liquidazione.IsValid)
			{
				if (liquidazione.Trimestrale)
				{
					// Quarterly periods end only on multiples of 3: Periodo 6 gives true, 5 gives
					// false. Monthly periods always end.
					Entity.FinePeriodo = Entity.Periodo % 3 == 0;
				}
				else
				{
					Entity.FinePeriodo = true;
				}
			}
		}

		/// <summary>
		/// attiva o disattiva i controlli di input 
		/// </summary>
		/// <param name="abilita">se true i controlli di input per i sezionali di iva e le righe vengono disabilitati,
		/// mentre ordini di ventilazione e codice attivita vengono abilitati</param>
		private void AbilitazioneControlli(bool abilita)
		{
			Sezionale.IsReadOnly = abilita;
			Righe.IsReadOnly = abilita;
			Ventilazione.IsReadOnly = !abilita;
			if (Entity.GestioneAttivitaSeparate) CodAttivita.IsReadOnly = !abilita;

			if (abilita)
			{
				// Selecting all sectionals resets the row range and the chosen sectional.
				Entity.DallaRiga = 0;
				Entity.AllaRiga = 0;
				Entity.SezionaleIvaDaUtilizzare = string.Empty;
			}

			// The activity code is cleared whether the controls are being enabled or disabled.
			Entity.CodAttivita = string.Empty;
		}

		private void Sezionale_BrowserFilter(BrowserFilterArg arg)
		{
			// Sectionals offered in the browser are limited to the entity's current year.
			arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.Anno));
		}

		/// <summary>
		/// Register types other than these three keep the view set in OnInit.
		/// </summary>
		private void ImpostaSezionaleIva()
		{
			switch(Entity.TipoRegistroDaStampare)
			{
				case TipoRegistro.Acquisti : Sezionale.ViewName = "SezionaliIvaPassivi"; break;
				case TipoRegistro.Vendite : Sezionale.ViewName = "SezionaliIvaAttivi"; break;
				case TipoRegistro.Corrispettivi : Sezionale.ViewName = "SezionaliIvaCorrispettivi"; break;
			}
		}

		/// <summary>
		/// Builds the message list returned to OnBeforeAction. With no register data it returns a
		/// single error at once. In definitive mode it checks the previous and current periods,
		/// asking Yes/No where continuing is optional. If no errors were added, it informs the
		/// user, locks conservation and disables further previews. Riepilogativo Corrispettivi also
		/// need an existing liquidation.
		/// </summary>
		private MessageList CheckDati()
		{
			MessageList msgAnteprima = new MessageList();

			if (Entity.RegistriBollatiEDIArray.Count == 0)
			{
				msgAnteprima.Add(new MessageItem("Operazione non possibile mancano i sezionali iva", -1, MessageType.Error));
				return msgAnteprima;
			}

			if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
			{
				if (!string.IsNullOrWhiteSpace(Entity.SezionaleIvaDaUtilizzare))
				{
					if (!Entity.RegistriBollatiEDI.PeriodoPrecedenteDefinitivo)
					{
						if (ClientCommand.ShowUserMessage(new TextItem("I bollati per il periodo precedente non sono stati stampati in definitivo. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
						{
							msgAnteprima.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
						}
					}
				}
				else
				{
					// When all sectionals are selected, a current period already printed
					// definitively for any sectional is an error with no option to continue.
					if (Entity.PeriodoCorrenteDefinitivoTuttiSezionali)
					{
						msgAnteprima.Add(new MessageItem("Alcuni bollati per il periodo corrente sono stati stampati in definitivo", -1, MessageType.Error));
					}

					if (!Entity.PeriodoPrecedenteDefinitivoTuttiSezionali)
					{
						if (ClientCommand.ShowUserMessage(new TextItem("Alcuni bollati per il periodo precedente non sono stati stampati in definitivo. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
						{
							msgAnteprima.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
						}
					}					
				}

				if(!msgAnteprima.HasErrors)
				{
					ClientCommand.ShowUserMessage(new TextItem("Si sta lanciando la stampa in modalità definitiva. Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati", -1));
					Elaborazione.ReadonlyValues.Add(1);
					this.ConservazioneSostitutiva.IsReadOnly = true;
					mAbilitaAnteprima = false;
				}
			}

			//controlli aggiuntivi per la stampa dei corrispettivi
			if(Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi && Entity.TipoVentilazione == TipoCorrispettivo.Riepilogativo)
			{
				if(Entity.EsisteLiquidazione)
				{
					if (!Entity.LiquidazioneDefinitiva)
					{
						// A liquidation that is not definitive only produces an informational
						// message and does not block the preview.
						ClientCommand.ShowUserMessage(new MessageItem("Il periodo non è stato liquidato. Il riepilogo non conterrà valori significativi.", -1, MessageType.Info));
					}
				}
				else
				{
					msgAnteprima.Add(new MessageItem("Non esiste una liquidazione iva per il periodo indicato", -1));
				}
			}

			return msgAnteprima;


		}
	}
}
