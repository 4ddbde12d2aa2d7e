/*
 * Drives the card for a customer, supplier or other party record. It wires lookup views, grid
 * filters and edit handlers at init, then sets field masks, read-only state and risk-score display
 * once data has loaded. Edits to the profiling grid cascade resets down a Tipologia, Famiglia,
 * Profilazione, Valutazione chain, and tax-code or VAT edits run format checks and a server
 * duplicate check that report errors without blocking. Menu actions open dashboards, activity and
 * mail dialogs, and Anticipay or registry-update modals whose results are copied back into the
 * entity. All server lookups go through mServerCommand, which OnInit creates.
 */
using Pellarex.Anagrafiche;
using Pellarex.CRM;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Screen logic over an AnagraficaEntity; the base class supplies mEntity, ClientCommand,
    /// DynamicContainers and the action and data-change hooks overridden here.
    /// </summary>
    public class AnagraficaManager : UIManagerBase
    {
		#region Campi

		/// <summary>
		/// Server command created in OnInit; every AlbeTor lookup in this class goes through it, so
		/// none of them work before OnInit has run.
		/// </summary>
		protected CardCommand mServerCommand;
        
		#endregion

		#region Proprietà
		/// <summary>
		/// Descriptors for the four phone fields; OnDataLoaded gives them all the same input mask
		/// when phone formatting is enabled in the settings.
		/// </summary>
		public TextControlDescriptor Telefono { get; protected set; }
		public TextControlDescriptor Telefono2 { get; protected set; }
		public TextControlDescriptor Portatile { get; protected set; }
		public TextControlDescriptor Fax { get; protected set; }
		/// <summary>
		/// Reference-contacts grid; its description column is locked by Riferimenti_BeforeDataEdit
		/// and filled from the reference-type lookup in OnDataSlaveChanged.
		/// </summary>
		public GridControlDescriptor Riferimenti { get; protected set; }
		public CodeControlDescriptor Riferimenti_TipoRiferimento { get; protected set; }
		public ControlDescriptor IdAnagrafica { get; protected set; }
		public AutoCompleteControlDescriptor PartitaIVA { get; protected set; }

		/// <summary>
		/// Profiling grid and its four lookup columns; the lookups are filtered by the values
		/// already on the current row, so each choice narrows the next.
		/// </summary>
		public GridControlDescriptor RigheProfilazione { get; protected set; }
		public CodeControlDescriptor RigheProfilazione_Profilazione { get; protected set; }
		public CodeControlDescriptor RigheProfilazione_Famiglia { get; protected set; }
		public CodeControlDescriptor RigheProfilazione_Tipologia { get; protected set; }
		public CodeControlDescriptor RigheProfilazione_Valutazione { get; protected set; }
		/// <summary>
		/// Risk-score field and the Anticipay data block; ImpostaDatiAnticipay decides whether they
		/// are shown and ImpostaPunteggioRischio colours the score.
		/// </summary>
		public TextControlDescriptor PunteggioRischio { get; protected set; }
		public ControlDescriptor DatiAnticipay { get; protected set; }

		/// <summary>
		/// Typed view of the base mEntity; the cast assumes the card is always bound to an
		/// AnagraficaEntity.
		/// </summary>
		public AnagraficaEntity Entity
		{
			get { return (AnagraficaEntity)mEntity; }
		}
		#endregion

		#region Metodi
		/// <summary>
		/// base.OnInit runs first, then the server command is created and handlers and lookup views
		/// are attached, so they are in place before any data event reaches this class.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<CardCommand>();

			// Inizializziamo gli eventi
			Riferimenti.BeforeDataEdit = Riferimenti_BeforeDataEdit;
			Riferimenti.AfterDelete = Riferimenti_AfterDelete;

			Riferimenti_TipoRiferimento.ViewName = "TipiRiferimenti";
			RigheProfilazione_Profilazione.ViewName = "Profilazione";
			RigheProfilazione_Famiglia.ViewName = "FamiglieProfilazione";
			RigheProfilazione_Tipologia.ViewName = "TipologieProfilazione";
			RigheProfilazione_Valutazione.ViewName = "ValoriProfilazione";

			// Only three lookups get a browser filter; Tipologia is the top of the chain and is
			// browsed unfiltered.
			RigheProfilazione_Profilazione.BrowserFilter = RigheProfilazione_Profilazione_BrowserFilter;
			RigheProfilazione_Famiglia.BrowserFilter = RigheProfilazione_Famiglia_BrowserFilter;
			RigheProfilazione_Valutazione.BrowserFilter = RigheProfilazione_Valutazione_BrowserFilter;
		}

		/// <summary>
		/// Runs after each load, so masks and read-only flags follow the settings of the record
		/// just loaded; nothing here clears a mask once it has been set.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

            // The mask is only applied when the setting is on; with it off the fields keep
            // whatever mask they already had.
            if (Entity.Impostazioni.UtilizzaFormattazioneCampiTelefonici)
            {
                Telefono.Mask = "#00000000000000";
                Telefono2.Mask = "#00000000000000";
                Portatile.Mask = "#00000000000000";
                Fax.Mask = "#00000000000000";
            }

            //Se è attiva l'impostazione dell'ID Anagrafica manuale allora non devo modificare l'ID con l'Automatismo
            IdAnagrafica.IsReadOnly = !Entity.Impostazioni.IdAnagraficaManuale;

            // Only customers, suppliers and operators get the Anticipay block set up; for any
            // other type the container is left as it already was.
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                case TipoAnagrafica.Fornitore:
                case TipoAnagrafica.OperatoreGestionale:
                    {
                        ImpostaDatiAnticipay(Entity.UtenteAnticipay, this.PunteggioRischio, Entity.DatiAnticipay.PunteggioRischio, this.DatiAnticipay, Entity.ParametriAnticipay.DataFineTryAndBuy);
                        break;
                    }
            }

        }
		/// <summary>
		/// Enables or disables each action by the card's editing state. VerificaAnagrafica needs
		/// unsaved changes; InserisciAttivita needs an unmodified or new card plus the
		/// operator-activity flag; the Anticipay search needs a new or modified card; the credit
		/// check and report need an unmodified card. All four Anticipay-style cases also defer to
		/// AutorizzazioniAnticipay with the user's three permission flags.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "VerificaAnagrafica":
					return Entity.EntityState == CardEntityState.Modified;
                case "InserisciAttivita":
                    {
                        if (Entity.EntityState != CardEntityState.None && Entity.EntityState != CardEntityState.Added)
                        {
                            return false;
                        }
                        return Entity.GestioneAttivitaOperatore;
                    }
				case "RicercaAnagraficaAnticipay":
					{
                        if (Entity.EntityState != CardEntityState.Added && Entity.EntityState != CardEntityState.Modified)
                        {
                            return false;
                        }
                        return UtilityGestionale.AutorizzazioniAnticipay(TipoOperazioneAnticipay.AggiornaAnagrafica,Entity.CodiceFiscale, Entity.PartitaIva,Entity.UtenteAnticipay.AutorizzatoVisualizzazione, Entity.UtenteAnticipay.AutorizzatoCreditCheck, Entity.UtenteAnticipay.AutorizzatoCreditReport);
                    }
				case "RichiediCreditCheck":
					{
                        if (Entity.EntityState != CardEntityState.None)
                        {
                            return false;
                        }
                        return UtilityGestionale.AutorizzazioniAnticipay(TipoOperazioneAnticipay.CreditCheck, Entity.CodiceFiscale, Entity.PartitaIva, Entity.UtenteAnticipay.AutorizzatoVisualizzazione, Entity.UtenteAnticipay.AutorizzatoCreditCheck, Entity.UtenteAnticipay.AutorizzatoCreditReport);
					}
				case "RichiediCreditReport":
					{
                        if (Entity.EntityState != CardEntityState.None)
                        {
                            return false;
                        }
                        return UtilityGestionale.AutorizzazioniAnticipay(TipoOperazioneAnticipay.CreditReport, Entity.CodiceFiscale, Entity.PartitaIva, Entity.UtenteAnticipay.AutorizzatoVisualizzazione, Entity.UtenteAnticipay.AutorizzatoCreditCheck, Entity.UtenteAnticipay.AutorizzatoCreditReport);
					}
				default:
					return base.OnAllowAction(action);
			}
		}
		/// <summary>
		/// Dispatches the actions this class handles and then always calls base.OnAction, even for
		/// those handled here; actions not listed here reach only the base.
		/// </summary>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "VerificaAnagrafica":
                    {
                        VerificaEsistenzaAnagrafica();
                        break;
                    }
                case "VisualizzaAttivita":
                    {
                        VisualizzaAttivita();
                        break;
                    }
				case "InserisciAttivita":
                    {
                        InserisciAttivita();
						break;
                    }
                case "ImpostaInvioMail":
                    {
                        VisualizzaInvioMail();
						break;
                    }
                // Both dashboards share one parameter block; the date range covers the whole month
                // of the application date, from its first to its last day.
                case "CruscottoAttivita":
                case "CruscottoOpportunita":
                    {
                        ParametriAperturaCruscottoAttivitaOpportunita par = new ParametriAperturaCruscottoAttivitaOpportunita();
                        par.TipoAnagrafica = Entity.TipoAnagrafica;
                        par.IdAnagrafica = Entity.IdAnagrafica;
                        par.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                        par.DataFine = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

                        if (action == "CruscottoAttivita")
                        {
                          ClientCommand.ShowDataView("CruscottoCRMAttivita", null, par, null);
                        }
                        else
                        {
                          ClientCommand.ShowDataView("CruscottoCRMOpportunita", null, par, null);
                        }
                        break;
                    }
                case "CruscottoGestioneAssistenza":
                    {
                        ParametriAperturaCruscottoGestioneAssistenza par = new ParametriAperturaCruscottoGestioneAssistenza();
                        par.IdAnagrafica = Entity.IdAnagrafica;
                        par.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                        par.DataFine = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                        ClientCommand.ShowDataView("CruscottoGestioneAssistenza", null, par, null);
                        break;
                    }
            }
            base.OnAction(action);
		}
		/// <summary>
		/// After the Anticipay search has run, the risk score and data block are rebuilt, since
		/// that search can change the authorisation and score shown.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			if (action == "RicercaAnagraficaAnticipay")
			{
                ImpostaDatiAnticipay(Entity.UtenteAnticipay, this.PunteggioRischio, Entity.DatiAnticipay.PunteggioRischio, this.DatiAnticipay, Entity.ParametriAnticipay.DataFineTryAndBuy);
            }
		}
		/// <summary>
		/// Opens the mail-sending setup for this record. Rows are read from the server only the
		/// first time, while RigheInvioMail is still null; after that the cached rows are merged
		/// into the master list with Create1N so earlier edits survive. A null result from the
		/// modal leaves the cached rows unchanged; otherwise they are replaced with a fresh list.
		/// </summary>
		void VisualizzaInvioMail()
		{
			var entity = mServerCommand.GetEntity<AnagraficheInvioMailEntity>("AnagraficheInvioMail", new AnagraficheInvioMailParam { IdAnagrafica = Entity.IdAnagrafica, ReadData = Entity.RigheInvioMail == null, TipoAnagrafica = Entity.TipoAnagrafica });
			if (Entity.RigheInvioMail != null)
			{
				entity.Create1N(entity.Mail1N.Master.ToList(), Entity.RigheInvioMail.ToList());
			}
			// The last argument is true only while the card has no pending changes.
			var result = ClientCommand.ShowModal<List<RigaAnagraficheInvioMail>>("AnagraficheInvioMail", entity, null, null, Entity.EntityState == CardEntityState.None);
			if (result != null)
				Entity.RigheInvioMail = new List<RigaAnagraficheInvioMail>(result);
		}

		/// <summary>
		/// Reacts to edits in the two grids. For profiling rows the four columns form a chain:
		/// changing a higher level clears the levels below it, and every change stamps
		/// DataProfilazione with the application date.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			switch (e.DataSlave)
			{
				case "RigheRiferimenti":
                    {
                        if (e.Property == "TipoRiferimento")
                        {
                            var riga = e.CurrentItem as RigaRiferimenti;
                            if (riga == null)
                                return;

                            // The description is taken from the lookup's last browser result, so
                            // it matches the reference type the user just picked; clearing the
                            // type clears the description.
                            if (!string.IsNullOrWhiteSpace(riga.TipoRiferimento))
                            {
                                riga.DescrizioneRiferimento = Riferimenti_TipoRiferimento.LastBrowserResult.Description;
                            }
                            else
                            {
                                riga.DescrizioneRiferimento = string.Empty;
                            }
                        }
                        break;
                    }
				case "RigheProfilazione":
                    {
                        RigaProfilazione riga = e.CurrentItem as RigaProfilazione;
                        switch (e.Property)
                        {
                            case "Profilazione":
                                {
                                    if (riga == null)
                                        return;

                                    
                                    // A valid profilazione fills in its Tipologia and Famiglia and
                                    // resets Valutazione, because a previous rating belongs to the
                                    // old profilazione. If the lookup is not valid the row is left
                                    // as is apart from the date stamp.
                                    if (!string.IsNullOrWhiteSpace(riga.Profilazione))
                                    {
                                        var parity = AlbeTorCRM.GetProfilazione(mServerCommand.AlbeTor, riga.Profilazione);
                                        if (parity.IsValid)
                                        {
                                            riga.DescrizioneProfilazione = parity.Descrizione;
                                            riga.Tipologia = parity.Tipologia;
                                            riga.Famiglia = parity.Famiglia;
                                            riga.Valutazione = 0;
                                            riga.DescrizioneValutazione = string.Empty;
                                            riga.ValoreProfilazione = parity.ValoreProfilazione;
                                        }
                                    }
                                    else
                                    {
                                        riga.DescrizioneProfilazione = string.Empty;
                                        riga.Valutazione = 0;
                                        riga.DescrizioneValutazione = string.Empty;
                                        riga.ValoreProfilazione = 0;
                                    }
                                    riga.DataProfilazione = UserContext.Current.DataApplicazione;
                                    break;
                                }
                            case "Famiglia":
                                {
                                    if (riga == null)
                                        return;

                                    
                                    // Choosing a Famiglia sets its Tipologia and clears the
                                    // profilazione and rating below it; clearing the Famiglia also
                                    // clears those lower fields but leaves Tipologia unchanged.
                                    if (!string.IsNullOrWhiteSpace(riga.Famiglia))
                                    {
                                        var parity = AlbeTorCRM.GetFamigliaProfilazione(mServerCommand.AlbeTor, riga.Famiglia);
                                        if (parity.IsValid)
                                        {
                                            riga.Tipologia = parity.Tipologia;
                                            riga.Profilazione = string.Empty;
                                            riga.DescrizioneProfilazione = string.Empty;
                                            riga.Valutazione = 0;
                                            riga.DescrizioneValutazione = string.Empty;
                                            riga.ValoreProfilazione = 0;
                                        }
                                    }
                                    //Resetto tutti i campi
                                    else
                                    {
                                        riga.Profilazione = string.Empty;
                                        riga.DescrizioneProfilazione = string.Empty;
                                        riga.Valutazione = 0;
                                        riga.DescrizioneValutazione = string.Empty;
                                        riga.ValoreProfilazione = 0;
                                    }
                                    riga.DataProfilazione = UserContext.Current.DataApplicazione;
                                    break;
                                }
                            case "Tipologia":
                                {
                                    if (riga == null)
                                        return;

                                    // A new Tipologia invalidates everything beneath it, so
                                    // Famiglia, Profilazione and the rating are all cleared.
                                    riga.Famiglia = string.Empty;
                                    riga.Profilazione = string.Empty;
                                    riga.DescrizioneProfilazione = string.Empty;
                                    riga.Valutazione = 0;
                                    riga.DescrizioneValutazione = string.Empty;
                                    riga.ValoreProfilazione = 0;
                                    riga.DataProfilazione = UserContext.Current.DataApplicazione;
                                    break;
                                }
                            case "Valutazione":
                                {
                                    if (riga != null)
                                    {
                                        // A rating of 0 counts as no rating and clears the
                                        // description; otherwise the description comes from the
                                        // rating lookup's last result.
                                        if (riga.Valutazione != 0)
                                        {
                                            riga.DescrizioneValutazione = RigheProfilazione_Valutazione.LastBrowserResult.Description;
                                        }
                                        else
                                        {
                                            riga.DescrizioneValutazione = string.Empty;
                                        }

                                        riga.DataProfilazione = UserContext.Current.DataApplicazione;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
			}
		}
		/// <summary>
		/// Field-level validation after an edit. A VAT number change runs the server duplicate
		/// check only when the field is non-empty, and the format check always; the tax code is
		/// upper-cased before it is checked.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			
            switch (e.Property)
            {
                case "Nazione":
                    OnDataChanged_Nazione();
                    break;
                case "PartitaIva":
                    if (!String.IsNullOrEmpty(Entity.PartitaIva))
                        ControlloPiva();
                    ChangePartitaIva();
                    break;
                case "CodiceFiscale":
                    Entity.CodiceFiscale = Entity.CodiceFiscale.ToUpper();
                    ChangeCodiceFiscale();
                    break;
			}
		}
		/// <summary>
		/// Used when the trial has expired, so the five warning flags from the last Anticipay data
		/// are not left set on the record.
		/// </summary>
		void Set_FlagAnticipayDisabilitati()
		{
			Entity.DatiAnticipay.Protesti = false;
			Entity.DatiAnticipay.ProcedureConcorsuali = false;
			Entity.DatiAnticipay.Scioglimenti = false;
			Entity.DatiAnticipay.PunteggioInRevisione = false;
			Entity.DatiAnticipay.AppartieneaGruppo = false;
		}
		void Set_DatiAnticipayVisibili(TextControlDescriptor cdPunteggioRischio, string punteggioRischio, ControlDescriptor cdDatiAnticipay)
		{
			ImpostaPunteggioRischio(cdPunteggioRischio, punteggioRischio);
			cdDatiAnticipay.IsVisible = true;
			cdPunteggioRischio.IsVisible = true;
		}
        /// <summary>
        /// Makes the score read-only and colours it from the score text, lower-cased before
        /// decoding. A decoded value not starting with "#" leaves both colours unchanged. Back and
        /// fore colours are set to the same value, so the field shows as a block of colour. An
        /// empty score resets only the background colour.
        /// </summary>
        protected void ImpostaPunteggioRischio(TextControlDescriptor cdPunteggioRischio, string punteggioRischio)
        {
            cdPunteggioRischio.IsReadOnly = true;
            if (!string.IsNullOrEmpty(punteggioRischio))
            {
                string clr = UtilityGestionale.DecodificaColoreRischioAnticipay(punteggioRischio.ToLower());
                if (clr.StartsWith("#"))
                {
                    cdPunteggioRischio.BackColor = clr;
                    cdPunteggioRischio.ForeColor = clr;
                }
            }
            else
            {
                cdPunteggioRischio.BackColor = "#FFFFFF";
            }
        }

		/// <summary>
		/// Shows the Anticipay block only when the Tesoreria module is licensed and the user is
		/// valid and allowed to view; otherwise the container is hidden. With no trial end date, or
		/// with the application date on or before it, the data is shown. After that date the fields
		/// are hidden, the warning flags are cleared and the expiry message is put in the label.
		/// The label defaults to a single space, so a previous warning is overwritten on each call.
		/// </summary>
		protected void ImpostaDatiAnticipay(UtenteAutorizzatoAnticipay utenteAnticipay, TextControlDescriptor cdPunteggioRischio, string punteggioRischio, ControlDescriptor cdDatiAnticipay, DateTime dataFineTryAndBuy)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria))
			{

                cdPunteggioRischio.IsReadOnly = true;
                cdDatiAnticipay.IsReadOnly = true;
				if (utenteAnticipay.IsValid && utenteAnticipay.AutorizzatoVisualizzazione)
				{
					var labelAvvertimentoTryAndBuy = new TextItem(" ");
					DynamicContainers.HiddenContainers.Remove("DatiAnticipay");
                    if (DBHelper.IsNullDate(dataFineTryAndBuy))
                        Set_DatiAnticipayVisibili(cdPunteggioRischio, punteggioRischio, cdDatiAnticipay);
                    else
                    {
                        if (UserContext.Current.DataApplicazione > dataFineTryAndBuy)
                        {
                            labelAvvertimentoTryAndBuy = new TextItem("Periodo di Try & Buy Scaduto. E' possibile acquistare una licenza dalla maschera Anticipay. ");
                            cdDatiAnticipay.IsVisible = false;
                            cdPunteggioRischio.IsVisible = false;
                            Set_FlagAnticipayDisabilitati();
                        }
                        else
                        {
                            Set_DatiAnticipayVisibili(cdPunteggioRischio, punteggioRischio, cdDatiAnticipay);
                        }
                    }
                    Entity.DatiAnticipay.LabelAvvertimentoTryAndBuy = labelAvvertimentoTryAndBuy;
				}
				else
				{
					DynamicContainers.HiddenContainers.Add("DatiAnticipay");
				}
			}
			else
			{
				DynamicContainers.HiddenContainers.Add("DatiAnticipay");
			}
		}
		/// <summary>
		/// Copies every field of a successful credit-score result into the given Anticipay data and
		/// recolours the score. The legal-form description is decoded only when a legal form is
		/// present; otherwise the previous description stays.
		/// </summary>
		void AggiornaDatiAnagraficiAnticipay(CreditScoreAnticipayResult result, DatiAnticipay datiAnticipay, TextControlDescriptor cdPunteggioRischio)
		{
			datiAnticipay.IdAnagrafica = Entity.IdAnagrafica;
			datiAnticipay.UltimoAnnoBilancio = result.UltimoAnnoBilancio;
			datiAnticipay.AppartieneaGruppo = result.AppartieneaGruppo;
			datiAnticipay.Scioglimenti = result.Scioglimenti;
			datiAnticipay.ProcedureConcorsuali = result.ProcedureConcorsuali;
			datiAnticipay.Protesti = result.Protesti;
			datiAnticipay.PunteggioInRevisione = result.PunteggioInRevisione;
			datiAnticipay.DescrizioneRating = result.DescrizioneRating;
			datiAnticipay.ValoreRating = result.ValoreRating;
			datiAnticipay.UltimoAggiornamento = result.UltimoAggiornamento;
			datiAnticipay.NaturaGiuridica = result.NaturaGiuridica;
			datiAnticipay.PatrimonioNetto = result.PatrimonioNetto;
			datiAnticipay.ProfittoNetto = result.ProfittoNetto;
			datiAnticipay.Fatturato = result.Fatturato;
			datiAnticipay.PunteggioRischio = result.PunteggioRischio;
			datiAnticipay.DescrizionePunteggioRischio = result.DescrizionePunteggioRischio;
			datiAnticipay.IndirizzoAzienda = result.IndirizzoAzienda;
			datiAnticipay.NomeAzienda = result.NomeAzienda;
			datiAnticipay.StatoAzienda = result.StatoAzienda;
			datiAnticipay.EmailPec = result.EmailPec;
			datiAnticipay.DataInizioSplitPayment = result.DataInizioSP;
			datiAnticipay.DenominazioneSplitPayment = result.DenominazioneSP;
			datiAnticipay.FidoCommerciale = result.FidoCommerciale;
			datiAnticipay.SeveritaRating = result.SeveritaRating;
			datiAnticipay.SeveritaRischio = result.SeveritaRischio;

			if (!string.IsNullOrEmpty(datiAnticipay.NaturaGiuridica))
			{
				datiAnticipay.DescrizioneNaturaGiuridicaAnticipay = Common.UtilityGestionale.DecodificaNaturaGiuridicaAnticipay(datiAnticipay.NaturaGiuridica);
			}
			ImpostaPunteggioRischio(cdPunteggioRischio, datiAnticipay.PunteggioRischio);
		}
		/// <summary>
		/// Runs a credit check or report through the Anticipay modal. A null cast result, from
		/// cancelling or from a different result type, shows the cancelled message. A failure shows
		/// the service message when there is one, or a generic error. Nothing is written to the
		/// entity here.
		/// </summary>
		void RichiediCreditCheck_Or_Report(bool isCreditReport)
		{
			var par = GetParametri(isCreditReport ? TipoOperazioneAnticipay.CreditReport : TipoOperazioneAnticipay.CreditCheck);
			var result = ClientCommand.ShowModal("AggiornaAnagraficaAnticipay", null, null, par) as
						 CreditCheckReportAnticipayResult;
			if (result != null)
			{
				if (result.Success)
				{
					ClientCommand.ShowUserMessage(new TextItem("Operazione completata con successo"));
				}
				else
				{
					if (!string.IsNullOrEmpty(result.Messaggio))
						ClientCommand.ShowUserMessage(new TextItem(result.Messaggio));
					else
						ClientCommand.ShowUserMessage(new TextItem("Operazione annullata a causa di Errori "));
				}
			}
			else
				ClientCommand.ShowUserMessage(new TextItem("Operazione annullata "));
		}

		/// <summary>
		/// Refreshes the registry data from Anticipay and applies it only on success. Whatever the
		/// outcome, if a trial end date is set the Anticipay parameters are reloaded from the
		/// server, so a changed trial state is picked up.
		/// </summary>
		protected void OnAction_AggiornaCreditScore(DatiAnticipay datiAnticipay, TextControlDescriptor cdPunteggioRischio)
		{
			var par = GetParametri(TipoOperazioneAnticipay.AggiornaAnagrafica);
			var result = ClientCommand.ShowModal("AggiornaAnagraficaAnticipay", null, null, par) as
						 CreditScoreAnticipayResult;
			if (result != null)
			{
				if (result.Success)
				{
					AggiornaDatiAnagraficiAnticipay(result, datiAnticipay, cdPunteggioRischio);
					ClientCommand.ShowUserMessage(new TextItem("Aggiornamento Anagrafica eseguito con successo"));
				}
				else if (!String.IsNullOrEmpty(result.Messaggio))
				{
					ClientCommand.ShowUserMessage(new TextItem(result.Messaggio));
				}
				else
				{
					ClientCommand.ShowUserMessage(new TextItem("Operazione annullata a causa di Errori "));
				}

			}
			else
				ClientCommand.ShowUserMessage(new TextItem("Aggiornamento Anagrafica Annullato "));
			if (!DBHelper.IsNullDate(Entity.ParametriAnticipay.DataFineTryAndBuy))
			{
				Entity.ParametriAnticipay = AlbeTorCommon.GetParametriAnticipay(mServerCommand.AlbeTor);
			}

		}
		/// <summary>
		/// Asks for confirmation before the request when the last due-date export is more than 30
		/// days before the application date. TotalDays must exceed 30, so a gap of exactly 30.0
		/// days skips the prompt, while 30.5 days asks. A No answer cancels silently.
		/// </summary>
		protected void OnAction_CreditCheck_Report(bool isCreditReport, ParametriAnticipay parametriAnticipay)
		{
			string meg = string.Empty;
			if ((UserContext.Current.DataApplicazione - parametriAnticipay.DataUltimaEsportazione).TotalDays > 30)
			{
				meg =
					"Attenzione: la data dell'ultima esportazione scadenze risale ad oltre 30 giorni fa";
				if (ClientCommand.ShowUserMessage(new TextItem(meg), UserMessageButton.YesNo) == UserMessageResult.Yes)
				{
					RichiediCreditCheck_Or_Report(isCreditReport);
				}

			}
			else
            {
				RichiediCreditCheck_Or_Report(isCreditReport);
			}
		}
		/// <summary>
		/// Snapshot of the identifying fields sent to the Anticipay modals; later edits to the
		/// entity are not reflected in a parameter already built.
		/// </summary>
		ParametriAnagraficaAnticipay GetParametri(TipoOperazioneAnticipay tipoOperazione)
		{
			return new ParametriAnagraficaAnticipay
			{
				CodiceFiscale = Entity.CodiceFiscale,
				PartitaIva = Entity.PartitaIva,
				RagioneSociale = Entity.RagioneSociale,
				IdAnagrafica = Entity.IdAnagrafica,
				TipoAnagrafica = Entity.TipoAnagrafica,
				TipoOperazione = tipoOperazione
			};
		}
		/// <summary>
		/// Used by the VAT search. It returns false at once, without a message, when PIErrata is
		/// already set; otherwise it re-validates and shows the error itself. PIErrata is only
		/// updated by the CheckPartitaIva(MessageList) overload.
		/// </summary>
		protected bool CheckPartitaIva()
		{
            if (Entity.PIErrata)
                return false;
            var errorList = new MessageList();
            if (!UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva))
            {
                errorList.Add(new MessageItem("Partita Iva Errata", -1, "PartitaIva", MessageType.Error));
                this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), errorList);                
                return false;
            }
            return true;
        }
        /// <summary>
        /// Asks the server whether another record already uses this VAT number, passing this
        /// record's id and type. It only shows a message and does not stop the edit.
        /// </summary>
        void ControlloPiva()
        {
            var errorList = new MessageList();
            var result = AlbeTorAnagrafica.GetControlloPartitaIva(mServerCommand.AlbeTor, Entity.IdAnagrafica, Entity.PartitaIva, Entity.TipoAnagrafica);
            if (result.EsistePartitaIva)
            {
                errorList.Add(new MessageItem("Esiste già un'anagrafica con la stessa Partita Iva : " + Entity.PartitaIva, -1, "PartitaIva", MessageType.Error));
            }
            if (!errorList.IsEmpty)
                this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), errorList);
        }
		/// <summary>
		/// The tax-code format check applies only to Italian nations; for others any value is
		/// accepted.
		/// </summary>
		void ChangeCodiceFiscale()
		{
			if (Entity.NazioneEDI.TipoNazione == TipoNazione.Italia)
			{
				var errorList = new MessageList();
				CheckCodiceFiscale(errorList);

				if (!errorList.IsEmpty)
				{
					this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), errorList);
				
				}
			}
		}

		private void CheckCodiceFiscale(MessageList errorList)
		{
			if (!UtilityGestionale.IsCodiceFiscaleOk(Entity.CodiceFiscale))
			{
				errorList.Add(new MessageItem("Codice Fiscale errato", -1,
					"CodiceFiscale", MessageType.Error));
			}
		}

		/// <summary>
		/// Same rule as ChangeCodiceFiscale: the VAT format check runs only for Italian nations.
		/// </summary>
		void ChangePartitaIva()
		{
			if (Entity.NazioneEDI.TipoNazione == TipoNazione.Italia)
			{
				var errorList = new MessageList();
				CheckPartitaIva(errorList);

				if (!errorList.IsEmpty)
				{
					this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), errorList);
				}
			}
		}

		/// <summary>
		/// The only place here that sets PIErrata, true or false, which CheckPartitaIva() later
		/// reads as a shortcut.
		/// </summary>
		private void CheckPartitaIva(MessageList errorList)
		{
			if (!UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva))
			{
				errorList.Add(new MessageItem("Partita Iva Errata", -1, "PartitaIva", MessageType.Error));
                Entity.PIErrata = true;
			}
            else
                Entity.PIErrata = false;
        }
        /// <summary>
        /// Opens linked activities for this record; a new, unsaved card always passes false for
        /// operator activity management.
        /// </summary>
        void VisualizzaAttivita()
        {
            // The cast assumes TipoAnagrafica's values line up with those of
            // TipoAnagraficaClienteFornitoreLeads.
            var param = new AttivitaCollegateParamEntity((TipoAnagraficaClienteFornitoreLeads)Entity.TipoAnagrafica, Entity.IdAnagrafica, TipologiaDocumento.Nessuno, 0, Entity.EntityState == CardEntityState.Added ? false : Entity.GestioneAttivitaOperatore);
            this.ClientCommand.ShowModal("AttivitaCollegate", null, null, param);
        }

		/// <summary>
		/// Sends the current field values as the "old" values for the registry-update modal to
		/// compare against; IdAnagrafica is passed as 0, not this record's id.
		/// </summary>
		AggiornaAnagraficaDigitalHubParamEntity SetParamRicercaPartitaIvaDH(TipoAnagrafica tipoAnagrafica)
		{
			var parameter = new AggiornaAnagraficaDigitalHubParamEntity()
			{
				RagioneSocialeOld = Entity.RagioneSociale,
				PartitaIvaOld = Entity.PartitaIva,
				CodiceFiscaleOld = Entity.CodiceFiscale,
				IndirizzoOld = Entity.Indirizzo,
				CapOld = Entity.Cap,
				LocalitaOld = Entity.Citta,
				ProvinciaOld = Entity.Provincia,
				PecOld = Entity.E_mailPec,
				IdAnagrafica = 0,
				TipoAnagrafica = tipoAnagrafica
			};
			return parameter;
		}

		/// <summary>
		/// Overwrites eight address and identity fields with the values returned by the
		/// registry-update modal, including the VAT number and tax code.
		/// </summary>
		void CompilaCampiPartitaIvaDH(AggiornaAnagraficaDigitalHubEntity result)
			{
			Entity.RagioneSociale = result.RagioneSociale;
			Entity.Cap = result.Cap;
			Entity.Provincia = result.Provincia;
			Entity.PartitaIva = result.PartitaIva;
			Entity.CodiceFiscale = result.CodiceFiscale;
			Entity.Indirizzo = result.Indirizzo;
			Entity.Citta = result.Localita;
			Entity.E_mailPec = result.Pec;
			}

        /// <summary>
        /// Opens a new event card pre-filled with this record and its address as the location.
        /// </summary>
        void InserisciAttivita()
        {
            ParametriAperturaAttivita par = new ParametriAperturaAttivita();
            par.IdAnagrafica = Entity.IdAnagrafica;
            par.TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)Entity.TipoAnagrafica;
            par.Location = Entity.Indirizzo;
            ClientCommand.ShowCard("GestioneEventi", null, par);
        }

        /// <summary>
        /// Needs a VAT number or tax code. When both are present the search is by VAT number; the
        /// tax code is used only when the VAT number is blank. A cancelled modal changes nothing; a
        /// chosen record is imported with the flag that leaves goods-delivery sites untouched.
        /// </summary>
        protected void VerificaEsistenzaAnagrafica()
        {
            if (String.IsNullOrWhiteSpace(Entity.PartitaIva) && String.IsNullOrWhiteSpace(Entity.CodiceFiscale))
            {
                ClientCommand.ShowUserMessage(new TextItem("Per effettuare la verifica è necessario valorizzare la Partita Iva o il Codice Fiscale"));
                return;
            }

            var param = new VerificaEsistenzaAnagraficaParamEntity(Entity.TipoAnagrafica,
                                                                   Entity.IdAnagrafica,
                                                                   Entity.CodiceFiscale,
                                                                   Entity.PartitaIva,
                                                                   String.IsNullOrWhiteSpace(Entity.PartitaIva) ? CheckControlloEsistenzaAnagrafica.ControlloSoloCF : CheckControlloEsistenzaAnagrafica.ControlloSoloPIva,                                                                   
                                                                   CheckAnagraficaKey.Anagrafica);
            var result = ClientCommand.ShowModal<AnagraficaEntity>("VerificaEsistenzaAnagraficaKey", null, null, param);
            if (result == null)
                return;

            bool notUpdateSediMerceOnCustomer = true;
            Entity.ImportAnagrafica(result, notUpdateSediMerceOnCustomer);
        }

        /// <summary>
        /// Loads the new nation and applies it before validating, so NazioneEDI already reflects
        /// the change. Both checks share one list, so any errors appear in a single message, and
        /// PIErrata is refreshed as a side effect. It is virtual so derived cards can replace it.
        /// </summary>
        protected virtual void OnDataChanged_Nazione()
        {
            var nazione = AlbeTorCommon.GetNazione(mServerCommand.AlbeTor, Entity.Nazione);
            Entity.SetNazione(nazione);
            if (Entity.NazioneEDI.TipoNazione == TipoNazione.Italia)
            {
                var errorList = new MessageList();
                CheckCodiceFiscale(errorList);
                CheckPartitaIva(errorList);

                if (!errorList.IsEmpty)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), errorList);

                }
            }
        }

		/// <summary>
		/// Wrapper that discards whether any field changed.
		/// </summary>
		protected void OnAction_RicercaPartitaIVA(TipoAnagrafica tipoAnagrafica)
		{
			OnAction_RicercaPartitaIVAStoricizzazione(tipoAnagrafica);
		}

		/// <summary>
		/// Returns true only when the VAT number is valid and present, the modal returns a result
		/// and that result reports a changed field. Each other path shows its own message and
		/// returns false.
		/// </summary>
		protected bool OnAction_RicercaPartitaIVAStoricizzazione(TipoAnagrafica tipoAnagrafica)
		{
			bool campiModificati = false;
			if (CheckPartitaIva())
			{
				if (!String.IsNullOrWhiteSpace(Entity.PartitaIva))
				{
					var param = SetParamRicercaPartitaIvaDH(tipoAnagrafica);
					AggiornaAnagraficaDigitalHubEntity result = this.ClientCommand.ShowModal<AggiornaAnagraficaDigitalHubEntity>("AggiornaAnagraficaDigitalHub", null, null, param);
					if (result != null)
					{
						CompilaCampiPartitaIvaDH(result);
						campiModificati = result.CampoCambiato;
						ClientCommand.ShowUserMessage(new TextItem("Aggiornamento Anagrafica eseguito con successo"));
					}
					else
					{
						this.ClientCommand.ShowUserMessage(new TextItem("L'Aggiornamento dell'Anagrafica è stato annullato"));
					}
				}
				else
				{
					this.ClientCommand.ShowUserMessage(new TextItem("Partita Iva assente"));
				}
			}
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Partita Iva errata"));
            }

			return campiModificati;
		}

        /// <summary>
        /// Every profilazione browse is limited to registry-type profiling. Tipologia and Famiglia
        /// filters are added only when the row has them, so a row without them browses all registry
        /// profilazioni.
        /// </summary>
        protected void RigheProfilazione_Profilazione_BrowserFilter(BrowserFilterArg arg)
        {
            RigaProfilazione riga = RigheProfilazione.CurrentItem as RigaProfilazione;
            //Task 262349 - Filtro per mostrare solamente le profilazioni per le anagrafiche, è possibile inserire le profilazioni tipo lavoro da altre maschere
            arg.Filters.Add(new DataParameter("TipoProfilazione", "TipoProfilazione", "CRMProfilazione", DataType.Int, Operator.Equal, TipoProfilazione.Anagrafiche));

            //Task 262349 - bisogna visualizzare le profilazioni senza Tipologia e Famiglia
            if(!String.IsNullOrWhiteSpace(riga.Tipologia))
            arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "CRMProfilazione", DataType.String, Operator.Like, riga.Tipologia));
            if(!String.IsNullOrWhiteSpace(riga.Famiglia))
            arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "CRMProfilazione", DataType.String, Operator.Like, riga.Famiglia));
            
        }

        /// <summary>
        /// Restricts Famiglia choices to the row's Tipologia when one is set; otherwise all
        /// families are listed.
        /// </summary>
        protected void RigheProfilazione_Famiglia_BrowserFilter(BrowserFilterArg arg)
        {
            RigaProfilazione riga = RigheProfilazione.CurrentItem as RigaProfilazione;
            if (!String.IsNullOrWhiteSpace(riga.Tipologia))
                arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "CRMFamiglia", DataType.String, Operator.Like, riga.Tipologia));
        }

        /// <summary>
        /// With a profilazione chosen, ratings are filtered by the row's ValoreProfilazione;
        /// without one the fixed value -1 is passed instead of the row's value.
        /// </summary>
        protected void RigheProfilazione_Valutazione_BrowserFilter(BrowserFilterArg arg)
        {
            RigaProfilazione riga = RigheProfilazione.CurrentItem as RigaProfilazione;
            if (!String.IsNullOrWhiteSpace(riga.Profilazione))
                arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Like, riga.ValoreProfilazione));
            else
                arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Like, -1));
        }

		/// <summary>
		/// Blocks manual edits to the description column, which OnDataSlaveChanged fills from the
		/// reference-type lookup.
		/// </summary>
		protected void Riferimenti_BeforeDataEdit(BeforeDataEditArg arg)
		{
			if (arg.Property == "DescrizioneRiferimento")
			{
				arg.CancelMessage = new TextItem("Campo non editabile");
			}
		}

        /// <summary>
        /// When a reference row is deleted, mail rows that point to the same IdAnagrafica and
        /// IdRiferimento are removed too. If mail rows were never loaded there is nothing to
        /// remove.
        /// </summary>
        protected void Riferimenti_AfterDelete(AfterDeleteArg arg)
        {
            RigaRiferimenti riga = arg.CurrentItem as RigaRiferimenti;
            if (Entity.RigheInvioMail != null)
            {
                Entity.RigheInvioMail.RemoveAll(a => a.IdAnagrafica == riga.IdAnagrafica && a.IdRiferimento == riga.IdRiferimento);
            }
        }
#endregion Metodi
    }
}
