/*
 * Drives the edit screen of a customer or supplier record on top of AnagraficaOperativaManager.
 * OnInit attaches grid hooks, lookup views and browser filters to the control descriptors, and
 * OnDataLoaded then adjusts masks, views, read-only flags and visibility for the loaded record.
 * Field changes, grid edits and toolbar actions each go to their own override, and each override
 * calls the base first. When the history module is licensed and the card is Modified, editing
 * address, name, tax-code or country fields raises Entity.StoricizzazioneDati; on Save,
 * OperazioniAnagrafica asks for a date and appends a history row, which it keeps in
 * mRigaDaAggiungereStoricizzazione. Discount controls are locked after every action, and only
 * Duplicate and three CRM actions unlock them again.
 */
using Pellarex.Agenti;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.TimeSheet;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.Servizi;
using Pellarex.Listini;
using Pellarex.CRM;
using Pellarex.Tabelle;
namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Adds customer/supplier rules to the operational record manager: lookups for accounts, VAT
	/// rates, carriers, banks and price lists, IBAN rebuilding, address deletion checks and record
	/// history.
	/// </summary>
	public class AnagraficaControparteManager : AnagraficaOperativaManager
        {
		#region Controls Descriptions
		/// <summary>
		/// None of these descriptors is assigned in this class, yet OnInit dereferences them right
		/// after base.OnInit. They must therefore already exist by then, or the hook wiring throws
		/// a NullReferenceException.
		/// </summary>
		public ControlDescriptor MessaggioBloccante { get; protected set; }
		/// <summary>
		/// ControlloSconto addresses the four discount controls by number 1 to 4; any other number
		/// touches none of them.
		/// </summary>
		public ControlDescriptor PercSconto1 { get; protected set; }
		public ControlDescriptor PercSconto2 { get; protected set; }
		public ControlDescriptor PercSconto3 { get; protected set; }
		public ControlDescriptor PercSconto4 { get; protected set; }
		public ControlDescriptor Cognome { get; protected set; }
		public ControlDescriptor Nome { get; protected set; }
		/// <summary>
		/// CodConto switches its lookup view between a groups-only chart and a subaccounts-only
		/// chart, depending on ImpostaCodConto and on the last action.
		/// </summary>
		public CodeControlDescriptor CodConto { get; protected set; }
		public CodeControlDescriptor CodCategoria { get; protected set; }
		public CodeControlDescriptor NumeroBlocco { get; protected set; }
		public CodeControlDescriptor SezionaleIva { get; protected set; }
		public CodeControlDescriptor IdVettore { get; protected set; }
		public CodeControlDescriptor IdBanca { get; protected set; }
		public CodeControlDescriptor CodPagamento { get; protected set; }
		public CodeControlDescriptor AliquoteIva { get; protected set; }
		/// <summary>
		/// Address grid; the Indirizzi_ descriptors that follow are its columns, given views in
		/// OnInit and phone masks in OnDataLoaded.
		/// </summary>
		public GridControlDescriptor Indirizzi { get; protected set; }
		public CodeControlDescriptor Indirizzi_Nazione { get; protected set; }
		public CodeControlDescriptor Indirizzi_CausaleIntrastat { get; protected set; }
		public ComboControlDescriptor Indirizzi_TipoIndirizzo { get; protected set; }
		public TextControlDescriptor Indirizzi_Telefono { get; protected set; }
		public TextControlDescriptor Indirizzi_Fax { get; protected set; }
		public GridControlDescriptor Banche { get; protected set; }
		public CodeControlDescriptor Banche_Nazione { get; protected set; }
		/// <summary>
		/// Price-list grid; the lookup view of its Descrizione column follows the list type of the
		/// current row through ImpostaViewNameListino.
		/// </summary>
		public GridControlDescriptor RigheListino { get; protected set; }
		public CodeControlDescriptor RigheListino_Descrizione { get; protected set; }
		/// <summary>
		/// Editable only when the history module is licensed, and forced read-only after an Insert.
		/// </summary>
		public ControlDescriptor AbilitaStoricizzazione { get; protected set; }
		/// <summary>
		/// Hidden together with TipologiaTariffario and Network whenever the Trasporti module is
		/// not licensed.
		/// </summary>
		public ComboControlDescriptor UsaScaglioni { get; protected set; }
        #endregion

        #region Entity
        /// <summary>
        /// Casts the base mEntity on every access; if the base holds an entity of another type, the
        /// cast throws InvalidCastException.
        /// </summary>
        public AnagraficaOperativaEntity Entity { get { return (AnagraficaOperativaEntity)mEntity; } }
        #endregion
        #region property privati
        /// <summary>
        /// History row added on the last Save that asked for a date. This class assigns it but
        /// never clears it, so a later OperazioniAnagrafica call can still remove it when
        /// StoricizzazioneDati is false.
        /// </summary>
        private RigaStoricizzazioneAnagrafica mRigaDaAggiungereStoricizzazione;
        #endregion
        #region Constructors
        public AnagraficaControparteManager() : base()
        { }
        #endregion
        #region DataManager Methods
        /// <summary>
        /// The base setup runs first, then the hooks are attached. The views set here are only
        /// defaults: OnDataLoaded, ImpostaCodConto and the grid events overwrite the views of
        /// CodConto, AliquoteIva and RigheListino_Descrizione later.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

			// Grid hooks: BeforeDataEdit locks read-only columns, BeforeDelete can refuse the
			// delete of a referenced address, and AfterDelete removes the mail rows that point at
			// the deleted address.
			Indirizzi.BeforeDataEdit = Indirizzi_BeforeDataEdit;
			Indirizzi.BeforeDelete = Indirizzi_BeforeDelete;
			Indirizzi.AfterDelete = Indirizzi_AfterDelete;
			Indirizzi_Nazione.ViewName = "Nazioni";
			Indirizzi_CausaleIntrastat.ViewName = "CausaliIntra";

			Banche.BeforeDataEdit = Banche_BeforeDataEdit;
			Banche_Nazione.ViewName = "Nazioni";

			// Subaccounts only by default; for a new record with automatic account creation,
			// ImpostaCodConto swaps in the groups-only view.
			CodConto.ViewName = "PianoDeiContiSoloSottoconti";
			CodConto.BrowserFilter = CodConto_BrowserFilter;
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;

            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;

			IdVettore.ViewName = "AnagraficaVettori";
			IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdVettore.BrowserFilter = IdVettore_BrowserFilter;

			// Placeholder view; OnDataLoaded replaces it with the full rate list for
			// non-customers.
			AliquoteIva.ViewName = "AliquoteIvaNonIndetraibili";
			AliquoteIva.BrowserFilter = AliquoteIva_BrowserFilter;

			CodPagamento.ViewName = "CondizioniPagamento";
			CodPagamento.BrowserFilter = CodPagamento_BrowserFilter;

			IdBanca.ViewName = "BancheDitta";
			IdBanca.BrowserFilter = IdBanca_BrowserFilter;

			// Keeps TipoListino read-only and makes the Descrizione lookup follow whichever
			// price-list row becomes current.
			RigheListino.BeforeDataEdit = RigheListino_BeforeDataEdit;
			RigheListino.CurrentPositionChanged = RigheListino_CurrentPositionChanged;
			RigheListino_Descrizione.ViewName = "ListinoGriglia";
			RigheListino_Descrizione.BrowserFilter = RigheListino_Descrizione_BrowserFilter;
		}

        /// <summary>
        /// Runs after each load, once the base has finished its own loading.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The phone masks are applied only when this setting is on. Nothing here clears them
            // when the setting is off.
            if (Entity.Impostazioni.UtilizzaFormattazioneCampiTelefonici)
            {
                Telefono.Mask = "#00000000000000";
                Telefono2.Mask = "#00000000000000";
                Portatile.Mask = "#00000000000000";
                Fax.Mask = "#00000000000000";

                Indirizzi_Telefono.Mask = "#00000000000000";
                Indirizzi_Fax.Mask = "#00000000000000";
            }

            // Both account masks come from Impostazioni.MaskConto. ImpostaCodConto runs between
            // the two mask assignments and changes only the read-only state and the view, not the
            // mask.
            CodContropartita.Mask = Entity.Impostazioni.MaskConto;
            ImpostaCodConto();
			CodConto.Mask = Entity.Impostazioni.MaskConto;

			// The blocking flag is never typed by the user; RiempiBlocco derives it from the
			// chosen block number.
			MessaggioBloccante.IsReadOnly = true;

            // A Cliente gets the customer categories and only the non-deductible VAT rates. Every
            // other type gets the supplier categories and the full rate view.
            CodCategoria.ViewName = Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "CategorieClienti" : "CategorieFornitori";
            AliquoteIva.ViewName = Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "AliquoteIvaNonIndetraibili" : "AliquoteIva";

            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche))
            {
                AbilitaStoricizzazione.IsReadOnly = false;
            }
            else
            {
                AbilitaStoricizzazione.IsReadOnly = true;
            }
            // At load, the Descrizione lookup follows the first price-list row. With no rows, the
            // view keeps whatever was last set, which is the OnInit default on first load.
            if (Entity.RigheListini.Count > 0) ImpostaViewNameListino(Entity.RigheListini[0] as RigaListinoAnagrafica);

            //Oggetto da nascondere se non ho il modulo del TMS
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
            {
                // These three controls belong to the transport module and are hidden when it is
                // not licensed.
                UsaScaglioni.IsVisible = false;
                TipologiaTariffario.IsVisible = false;
                Network.IsVisible = false;
            }
        }

        #endregion
        #region private methods
        #region azioni Slaves
        /// <summary>
        /// Event before delete riga indirizzi, sviluppo blocchi di controllo
        /// </summary>
        /// <param name="arg"></param>
        protected virtual void Indirizzi_BeforeDelete(BeforeDeleteArg arg)
        {
            // The grid item must be a RigaIndirizzi; if it is not, riga is null and the State
            // check throws.
            RigaIndirizzi riga = arg.CurrentItem as RigaIndirizzi;

			if (riga.State != EntityState.Added)
			{
				CancellaIndirizzoCheck check = AlbeTorAnagrafica.GetCancellaIndirizzoCheck(mServerCommand.AlbeTor, Entity.IdAnagrafica, riga.TipoIndirizzo, (int)riga.IdIndirizzo);
				// When the check is invalid, or the address is not used, no message is set and the
				// delete goes ahead.
				if (check.IsValid && check.Utilizzato)
				{
					// Address types not listed in this switch never receive a message, so they can
					// be deleted even when used.
					switch (riga.TipoIndirizzo)
					{
                        case TipoIndirizzo.Fatturazione:
                        case TipoIndirizzo.SpedizioneMerce:
							break;
                        case TipoIndirizzo.SedeAmministrativa:
                        case TipoIndirizzo.IndUHCantiere:
							arg.CancelMessage = "L'indirizzo che si sta cercando di cancellare è stato utilizzato. Impossibile eseguire l'operazione.";
							break;
                        case TipoIndirizzo.Riba:
							arg.CancelMessage = "Sono state rilevate scadenze che hanno generato effetti. Impossibile eseguire l'operazione.";
							break;
                        case TipoIndirizzo.UbicazioneProdotto:
							arg.CancelMessage = "L'indirizzo che si sta cercando di cancellare è stato utilizzato nei prodotti. Impossibile eseguire l'operazione.";
							break;
					}
				}
			}
        }

        /// <summary>
        /// eseguo l'operazione dopo la cancellazione della riga delll'Indirizzo
        /// </summary>
        /// <param name="arg">la riga</param>
        private void Indirizzi_AfterDelete(AfterDeleteArg arg)
        {
            RigaIndirizzi riga = arg.CurrentItem as RigaIndirizzi;
            if (Entity.RigheInvioMail != null)
            {
                Entity.RigheInvioMail.RemoveAll(a => a.IdAnagrafica == riga.IdAnagrafica && a.IdIndirizzo == riga.IdIndirizzo);
            }
        }

        #endregion

        /// <summary>
        /// Handles a field change made inside a slave; e.DataSlave names the slave and
        /// e.CurrentItem is the changed row.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                // Any slave other than RigheBanche is treated as the address grid. The country
                // description is copied from the LastBrowserResult of the matching column, so it
                // depends on that lookup having produced the code just entered. Clearing the code
                // also clears the description.
                case "Nazione":
                    {
                        if (e.DataSlave == "RigheBanche")
                        {
                            RigaBanche riga = e.CurrentItem as RigaBanche;
                            if (!string.IsNullOrWhiteSpace(riga.Nazione))
                                riga.DescrizioneNazione = Banche_Nazione.LastBrowserResult.Description;
                            else
                                riga.DescrizioneNazione = "";
                        }
                        else
                        {
                            RigaIndirizzi riga = e.CurrentItem as RigaIndirizzi;
                            if (!string.IsNullOrWhiteSpace(riga.Nazione))
                                riga.DescrizioneNazione = Indirizzi_Nazione.LastBrowserResult.Description;
                            else
                                riga.DescrizioneNazione = "";
                        }
                    }
                    break;
                case "BancaDefault":
                    {
                        if (e.DataSlave == "RigheBanche")
                        {
                            // Hands the row whose default flag just changed to
                            // Entity.SistemaBancaDefaultDuplicata, so the entity can reconcile the
                            // default flags of the other bank rows.
                            Entity.SistemaBancaDefaultDuplicata((RigaBanche)e.CurrentItem);
                        }
                    }
                    break;
                // A change to any of these six IBAN parts rebuilds the IBAN for Italian accounts;
                // the country code is compared in upper case, so "it" also counts. For any other
                // country, or a blank one, the IBAN is emptied and must be typed by hand.
                // Banche_BeforeDataEdit unlocks the field in exactly that case.
                case "Abi":
                case "Cab":
                case "CodiceCIN":
                case "CodicePaeseIBAN":
                case "CheckDigitIBAN":
                case "NumeroCc":
                    {
                        if (e.DataSlave == "RigheBanche")
                        {
                            var banca = e.CurrentItem as RigaBanche;
                            if (!string.IsNullOrWhiteSpace(banca.CodicePaeseIBAN) && (banca.CodicePaeseIBAN.ToUpper() == "IT"))
                                banca.Iban = Entity.CreaCodiceIban(banca);
                            else
                                banca.Iban = "";
                        }
                    }
                    break;

                case "SoggettoBlackList":
                    {
                        // Resets the VAT view using the same rule as OnDataLoaded: it reads only
                        // the record type, not the SoggettoBlackList value.
                        AliquoteIva.ViewName = Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "AliquoteIvaNonIndetraibili" : "AliquoteIva";
                    }
                    break;
                case "NumeroBlocco":
                    {
                        // Recomputes Entity.MessaggioBloccante from the new block number.
                        RiempiBlocco();
                    }
                    break;
                case "IdListino":
                    {
                        // Copies the type of the chosen list into the row, because the TipoListino
                        // column is not editable. If the list is not found, the row keeps its
                        // previous type. The Descrizione view is not reset here; it follows on the
                        // next row change.
                        RigaListinoAnagrafica riga = e.CurrentItem as RigaListinoAnagrafica;
                        Listino listino = AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListino);
                        if (listino.IsValid) riga.TipoListino = listino.TipoListino;
                    }
                    break;
                case "Infragruppo":
                    // The group company code can be edited only while Infragruppo is on; turning
                    // the flag off also clears CodAzienda.
                    DittaInfragruppo.IsReadOnly = !Entity.AltriDati.Infragruppo;
                    if (DittaInfragruppo.IsReadOnly)
                        Entity.AltriDati.CodAzienda = string.Empty;
                    break;
                // Applies the same transport-module hiding as OnDataLoaded again whenever this
                // flag changes.
                case "AddebitaSpeseTrasporto":
                    //Oggetto da nascondere se non ho il modulo del TMS
                    if (!LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                    {
                        UsaScaglioni.IsVisible = false;
                        TipologiaTariffario.IsVisible = false;
                        Network.IsVisible = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// After every action, all four discount controls and MessaggioBloccante are locked first.
        /// Only the cases below unlock anything again, so after Insert, Modify or Save the
        /// discounts stay read-only.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            DisabilitaSconti(true);
            MessaggioBloccante.IsReadOnly = true;
            switch (action)
            {
                case UIActions.Command.Insert:
                    {
                        // A new record has no history yet, so the history checkbox is locked
                        // whether or not the module is licensed.
                        AbilitaStoricizzazione.IsReadOnly = true;
                    }
                    break;
                case UIActions.Command.Modify:
                    {
                        if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche))
                        {
                            // Prepares the data to historicize using the next row id. For example,
                            // existing IdRiga values 3 and 7 give 8, and an empty list gives 1.
                            Entity.ImpostaDatiDaStoricizzare(MaxIdRigaStoricizzazione(Entity.RigheStoricizzazioneAnagrafica) + 1);
                        }
                    }
                    break;
                case UIActions.Command.Refresh:
                case UIActions.Command.Save:
                    // Restores the subaccount view that ImpostaCodConto may have swapped for the
                    // groups-only view on a new record.
                    if (CodConto.ViewName != "PianoDeiContiSoloSottoconti")
                        CodConto.ViewName = "PianoDeiContiSoloSottoconti";
                    break;
                case UIActions.Command.Duplicate:
                    {
                        // Unlocks the first NumeroSconti discounts. Answering No also turns
                        // historicization off and removes every copied history row; the ToList
                        // snapshot lets rows be removed while looping.
                        AbilitaSconti();
                        if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche))
                        {
                            if (ClientCommand.ShowUserMessage(new MessageItem("Si vuole procedere alla duplicazione dei dati relativi alla storicizzazione?"), UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                Entity.DatiDaStoricizzare.EffettuaStoricizzazione = false;
                                foreach (RigaStoricizzazioneAnagrafica riga in Entity.RigheStoricizzazioneAnagrafica.Cast<RigaStoricizzazioneAnagrafica>().ToList())
                                {
                                    Entity.RigheStoricizzazioneAnagrafica.Remove(riga);
                                }
                            }
                        }
                    }
                    break;
                // These three CRM actions also reopen the discounts.
                case "ImpostaInvioMail":
                case "VisualizzaAttivita":
                case "InserisciAttivita":
                    AbilitaSconti();
                    break;
            }
        }

        /// <summary>
        /// Returns the highest IdRiga in the list, or 0 when it is empty, because Max on an empty
        /// sequence throws InvalidOperationException.
        /// </summary>
        private int MaxIdRigaStoricizzazione(ObservableSlave1N<RigaStoricizzazioneAnagrafica> list)
        {
            if (list.Count > 0)
            {
                return list.Max(a => a.IdRiga);
            }

            return 0;
        }

        /// <summary>
        /// Runs before Save and Delete take effect, so the answer about the ledger account and the
        /// new history row are already on the entity when it is saved or deleted. The base message
        /// list is passed on by reference.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = base.OnBeforeAction(action);

            if (action == UIActions.Command.Save || action == UIActions.Command.Delete)
            {
                OperazioniAnagrafica(action, ref result);
            }

            return result;
        }

        /// <summary>
        /// Actions not named in this switch get no extra handling here.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                #region Banche (per controparti)
                case "RicercaBancheID":
                    // An empty city opens the bank search with no city filter; the other entry
                    // uses the record's own city. OnAllowAction enables both entries only while
                    // the card is being inserted or modified.
                    RicercaBanche(string.Empty); break;
                case "RicercaBancheCitta": RicercaBanche(Entity.Citta); break;
		        #endregion
		        #region ApriCruscotti
                case "CruscottoFornitore":
                case "CruscottoCliente":

                    // Passes the record id, its currency and a date range that DateUtility
                    // computes from the application date. The action name decides which dashboard
                    // view opens.
                    ParametriAperturaCruscottoAttivitaOpportunita param = new ParametriAperturaCruscottoAttivitaOpportunita();

                    param.IdAnagrafica = Entity.IdAnagrafica;
                    param.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                    param.DataFine = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                    param.Divisa = Entity.Divisa;

                    if (action == "CruscottoCliente")
                    {
                        ClientCommand.ShowDataView("CruscottoCliente", null, param);
                    }
                    else
                    {
                        ClientCommand.ShowDataView("CruscottoFornitore", null, param);
                    }

                    break;
                #endregion
                #region Azioni per l'apertura delle anagrafiche
                // Each entry opens the card of another role for the same IdAnagrafica;
                // OnAllowAction enables each one only when the matching Is* flag is true.
                case "ApriAnagraficaCliente": ApriAnagraficaCliente(Entity.IdAnagrafica); break;
                case "ApriAnagraficaFornitore": ApriAnagraficaFornitore(Entity.IdAnagrafica); break;
                case "ApriAnagraficaAgente": ApriAnagraficaAgente(Entity.IdAnagrafica); break;
                case "ApriAnagraficaVettore": ApriAnagraficaVettore(Entity.IdAnagrafica); break;
		        #endregion
            }
        }

        /// <summary>
        /// The bank country description comes only from the lookup, so it can never be typed. The
        /// IBAN is locked only for Italian accounts, because OnDataSlaveChanged computes it for
        /// them.
        /// </summary>
        private void Banche_BeforeDataEdit(BeforeDataEditArg arg)
        {
            switch (arg.Property)
            {
                case "DescrizioneNazione":
                    arg.CancelMessage = "Campo non editabile";
                    break;
                case "Iban":
                    RigaBanche riga = arg.CurrentItem as RigaBanche;
                    if (!string.IsNullOrWhiteSpace(riga.CodicePaeseIBAN) && riga.CodicePaeseIBAN.ToUpper() == "IT")
                        arg.CancelMessage = "Campo non editabile";
                    break;
            }
        }

		#region Contenitore
		/// <summary>
		/// Inserimento su riga elemento in righe contenitori
		/// </summary>
		protected virtual void Indirizzi_BeforeDataEdit(BeforeDataEditArg arg)
		{
			RigaIndirizzi riga = arg.CurrentItem as RigaIndirizzi;

			switch (arg.Property)
			{
				case "CausaleIntrastat":
					if (riga.TipoIndirizzo != TipoIndirizzo.SedeAmministrativa)
						arg.CancelMessage = "Campo non editabile";
					break;
				case "DescrizioneNazione":
					arg.CancelMessage = "Campo non editabile";
					break;
			}
		}
		#endregion
		/// <summary>
		/// verifica se il comando e' eseguibile
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "RicercaBancheID":
                case "RicercaBancheCitta":
                    return (Entity.EntityState == CardEntityState.Modified ||  Entity.EntityState == CardEntityState.Added);
                case "ApriAnagraficaCliente":
                    return Entity.IsCliente;
                case "ApriAnagraficaFornitore":
                    return Entity.IsFornitore;
                case "ApriAnagraficaAgente":
                    return Entity.IsAgente;
                case "ApriAnagraficaVettore":
                    return Entity.IsVettore;
                default: 
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Reacts to changes of header fields; the base handler runs first.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Switches the "Valuta" display format to the chosen currency, which
                // AlbeTorCommon.GetValuta looks up.
                case "Divisa": 
                    //impostazione dinamica dei formati in lettura solo in fase di visualizzazione
                    Valuta valuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, Entity.Divisa);
                    FormatInfoList["Valuta"] = valuta.FormatInfoValuta;
                    break;
                case "Cap":
                case "Citta":
                case "Indirizzo":
                case "Provincia":
                case "RagioneSociale":
                case "RagioneSociale2":
                case "PartitaIva":
                case "CodiceFiscale":
                    // Raises the history flag only for a stored record being modified; a new
                    // record never raises it. Nothing here lowers the flag again.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche) && Entity.EntityState == CardEntityState.Modified)
                    {
                        Entity.StoricizzazioneDati = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// When the country is set and its lookup is valid, AltriDati takes the blacklist flag, the
        /// foreign-state code and the list exclusion from the country record.
        /// PaeseAFiscalitaPrivilegiata feeds both SoggettoBlackList and EscludiDaElenco. Clearing
        /// the country leaves those values unchanged.
        /// </summary>
        protected override void OnDataChanged_Nazione()
        {
            base.OnDataChanged_Nazione();

            if (!string.IsNullOrWhiteSpace(Entity.Nazione) && Entity.NazioneEDI.IsValid)
            {
                Entity.AltriDati.SoggettoBlackList = Entity.NazioneEDI.PaeseAFiscalitaPrivilegiata;
                Entity.AltriDati.CodiceStatoEstero = Entity.NazioneEDI.CodiceStatoEstero;
                Entity.AltriDati.EscludiDaElenco = Entity.NazioneEDI.PaeseAFiscalitaPrivilegiata;
            }

            // A country change counts toward history under the same conditions as the fields in
            // OnDataChanged.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche) && Entity.EntityState == CardEntityState.Modified)
            {
                Entity.StoricizzazioneDati = true;
            }
        }

        /// <summary>
        /// filtro del browser solo listini
        /// </summary>
        private void RigheListino_Descrizione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "TipoListinoAziendale OR (TipoListinoAnagrafico AND IdAnagrafica )";
            if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AnagraficoFornitore));
                arg.Filters.Add(new DataParameter("TipoListinoAziendale", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AziendaleFornitore));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AnagraficoCliente));
                arg.Filters.Add(new DataParameter("TipoListinoAziendale", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AziendaleCliente));
            }

            // For a new record this compares against its current IdAnagrafica; only
            // record-specific lists need that match.
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
        }

        /// <summary>
        /// A record in suspension may only pick payment terms that do not close their maturities
        /// automatically.
        /// </summary>
        private void CodPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            if ( Entity.AltriDati.IsInSospensione )
            {
                arg.Filters.Add(new DataParameter("ChiusuraAutomaticaScadenze", "ChiusuraAutomaticaScadenze", null, DataType.Boolean, Operator.Equal, false));
            }
        }

        /// <summary>
        /// When validity dates are on, only carriers whose FineValidita is on or after the
        /// application date, or is empty, are offered.
        /// </summary>
        private void IdVettore_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Uses the same validity rule as the carrier lookup, applied to the VAT table.
        /// </summary>
        private void AliquoteIva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Same validity rule for company banks. The pattern names DataFineValiditaNulla, matching
        /// the name of the second parameter, not FineValiditaNulla.
        /// </summary>
        private void IdBanca_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Accounts are always limited to the record's TipoCliFor. When validity dates are on, the
        /// forced pattern has to list TipoCliFor too, next to the two validity conditions, so that
        /// it stays part of the filter.
        /// </summary>
        private void CodConto_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                filter.Filters.ForceWherePattern = "((DataFineValidita OR FineValiditaNulla) AND TipoCliFor)";
                filter.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// TipoListino is copied from the chosen list in OnDataSlaveChanged, so users cannot edit
        /// it.
        /// </summary>
        private void RigheListino_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (arg.Property == "TipoListino")
            {
                arg.CancelMessage = "Campo non editabile";
            }
        }

        /// <summary>
        /// Moving to another price-list row switches the Descrizione lookup to that row's type; no
        /// current row gives the general view.
        /// </summary>
        private void RigheListino_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaListinoAnagrafica current = arg.CurrentItem as RigaListinoAnagrafica;
            ImpostaViewNameListino(current);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Abilita tutti gli sconti
        /// </summary>
        protected void AbilitaSconti()
        {
            for (int i = 1; i <= Entity.Impostazioni.NumeroSconti; i++)
            {
                ControlloSconto(i, false);
            }
        }

        /// <summary>
        /// Abilita/Disabilita i controlli per le persone fisiche
        /// </summary>
        protected void AbilitaControlliPersonaFisica(bool abilita)
        {
            Cognome.IsReadOnly = !abilita;
            Nome.IsReadOnly = !abilita;
            if (!abilita)
            {
                Entity.AltriDati.Cognome = string.Empty;
                Entity.AltriDati.Nome = string.Empty;
            }
        }

        /// <summary>
        /// Limits the VAT sections to those of the application date's year.
        /// </summary>
        protected virtual void SezionaleIva_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }
        #endregion

        #region Azioni
        #region Aperture Anagrafiche
        /// <summary>
        /// Apertura anagrafica cliente
        /// </summary>
        private void ApriAnagraficaCliente(int idAnagrafica)
        {
            // An id of 0 opens nothing.
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
        }

        /// <summary>
        /// Apertura anagrafica fornitore
        /// </summary>
        private void ApriAnagraficaFornitore(int idAnagrafica)
        {
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaFornitori", idAnagrafica);
        }

        /// <summary>
        /// Apertura anagrafica agente
        /// </summary>
        private void ApriAnagraficaAgente(int idAnagrafica)
        {
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaAgenti", idAnagrafica);
        }

        /// <summary>
        /// Apertura anagrafica vettore
        /// </summary>
        private void ApriAnagraficaVettore(int idAnagrafica)
        {
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaVettori", idAnagrafica);
        }
        #endregion
        #region Banche
        #region Ricerca ed aggiunta banche
        /// <summary>
        /// Ricerca Banche
        /// </summary>
        /// <param name="ricerca">ricerca</param>
        private void RicercaBanche(string ricerca)
        {
            RicercaAbicabParamEntity filtroRicerca = new RicercaAbicabParamEntity();
            filtroRicerca.Citta = ricerca;

            var result = ClientCommand.ShowModal<RigaRicercaAbicabEntity>("RicercaBancheKey", null, null, filtroRicerca);
            if (result != null)
            {
                var RigaBanca = Banche.CurrentItem as RigaBanche;

                String nazione = String.Empty; 
                String descrizioneNazione = String.Empty; 
                Nazioni nazioneEDI = AlbeTorCommon.GetNazione(mServerCommand.AlbeTor, TipoNazione.Italia);
                if (nazioneEDI.IsValid)
                {
                    nazione = nazioneEDI.Nazione;
                    descrizioneNazione = nazioneEDI.Descrizione;
                }

                AggiungiBanca(Entity.RigheBanche,
                              Entity.IdAnagrafica,
                              result.Abi,
                              result.Cab,
                              result.Descrizione,
                              result.Agenzia,
                              result.Indirizzo,
                              result.Cap,
                              result.Citta,
                              result.Provincia,
                              nazione,
                              descrizioneNazione,
                              RigaBanca);
            }
        }

        /// <summary>
        /// Aggiunge una riga a righe Banche collegata all'anagrafica
        /// </summary>
        /// <param name="list">lista righe</param>
        /// <param name="idAnagrafica">IN: idAnagrafica</param>
        /// <param name="abi">IN: ABI</param>
        /// <param name="cab">IN: CAB</param>
        /// <param name="descrizione">IN: Descrizione</param>
        /// <param name="filiale">IN: Filiale</param>
        /// <param name="indirizzo">IN: Indirizzo</param>
        /// <param name="cap">IN: CAP</param>
        /// <param name="citta">IN: Citta</param>
        /// <param name="provincia">IN: Provincia</param>
        /// <param name="nazione">IN: Nazione</param>
        /// <param name="descrizioneNazione">IN: Descrizione Nazione</param>
        /// <param name="rigaBanca">IN: Riga banche</param>
        private void AggiungiBanca(ObservableSlave1N<RigaBanche> list,
                                   int idAnagrafica,
                                   String abi,
                                   String cab, 
                                   String descrizione,
                                   String filiale,
                                   String indirizzo, 
                                   String cap,
                                   String citta,
                                   String provincia,
                                   String nazione,
                                   String descrizioneNazione,
                                   RigaBanche rigaBanca)
        {
            // The row is added to the list first and filled afterwards. An address longer than 40
            // characters is cut to its first 40 and trimmed, so a 45-character address becomes at
            // most 40; blank or shorter addresses are kept as they are.
            var newItem = list.CreateRow();
            list.Add(newItem);
            newItem.Abi = abi;
            newItem.Cab = cab;
            newItem.Descrizione = descrizione;
            newItem.Agenzia = filiale;
            newItem.Indirizzo = !string.IsNullOrWhiteSpace(indirizzo) && indirizzo.Length > 40 ? indirizzo.Substring(0, 40).Trim() : indirizzo;
            newItem.Cap = cap;
            newItem.Citta = citta;
            newItem.Provincia = provincia;
            newItem.Nazione = nazione;
            newItem.DescrizioneNazione = descrizioneNazione;
        }

        #endregion

        #endregion

        /// <summary>
        /// Sets CodConto read-only and picks its view. The groups-only view applies only to a new
        /// record when automatic account creation is on; OnAfterAction restores the subaccount view
        /// after Refresh or Save.
        /// </summary>
        private void ImpostaCodConto()
        {
            //Se la riga e' stata movimentata non posso modificare il conto.
            CodConto.IsReadOnly = Entity.Movimentata;

            //Se ho scelto come creazione conto: Genera in automatico, il campo rimarra' editabile.
            //Se ho scelto come creazione conto: Digitazione di un conto da gruppo, al momento del salvataggio
            //verro' creato il sottoconto, il conto che inserirò dovrà essere un conto di gruppo.
            if (Entity.Impostazioni.CreaContoAnagrafiche && Entity.EntityState == CardEntityState.Added)
                CodConto.ViewName = "PianoDeiContiSoloGruppi";
            else
                CodConto.ViewName = "PianoDeiContiSoloSottoconti";
        }

        /// <summary>
        /// imposta se un sconto è editabile o meno
        /// </summary>
        /// <param name="numeroSconto">Numero sconto</param>
        /// <param name="isReadOnly">Bool ReadOnly</param>
        private void ControlloSconto(int numeroSconto, bool isReadOnly)
        {
            switch (numeroSconto)
            {
                case 1: PercSconto1.IsReadOnly = isReadOnly; break;
                case 2: PercSconto2.IsReadOnly = isReadOnly; break;
                case 3: PercSconto3.IsReadOnly = isReadOnly; break;
                case 4: PercSconto4.IsReadOnly = isReadOnly; break;
                default: break;
            }
        }

        /// <summary>
        /// effettua delle operazioni sull'anagrafica
        /// </summary>
        /// <param name="action">IN: Azione</param>
        /// <param name="messages">IN OUT: messaggi</param>
        private void OperazioniAnagrafica(string action, ref MessageList messages)
        {
            //Visualizzo la maschera Operazioni Anagrafica, mi serve per pormi il quesito se devo cancellare o meno il conto dal PDC
            //visualizzo questa maschera solo se ho la voce creaContoAutomatica
            if (Entity.Impostazioni.CreaContoAnagrafiche && action == UIActions.Command.Delete)
            {
                OperazioniAnagraficaParamEntity filter = new OperazioniAnagraficaParamEntity();
                filter.IdAnagrafica = Entity.IdAnagrafica;
                filter.Conto = Entity.AltriDati.Conto;
                filter.Action = action;
                // The modal's answer must be a bool. A null answer, when the dialog is closed,
                // leaves CancellaConto as it was.
                var result = ClientCommand.ShowModal<object>("OperazioniAnagrafica", null, null, filter);
                if (result != null)
                {
                    Entity.CancellaConto = (bool)result;
                }
            }

            // The date is asked for only when the module is licensed, the flag is raised, the card
            // is Modified, and at least one of the nine tracked fields really differs from
            // DatiDaStoricizzare.
            if (action == UIActions.Command.Save && LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche) &&
                Entity.StoricizzazioneDati && Entity.EntityState == CardEntityState.Modified && ControlloDatiModificatiStoricizzazione())
            {
                var esitoData = ClientCommand.ShowModal<object>("StoricoAnagrafiche", null, null, null);
                // A null answer or a null date counts as a refusal and takes the else branch.
                DateTime dataAnagrafica = esitoData != null ? (DateTime)esitoData : default(DateTime);
                if (esitoData != null && !DBHelper.IsNullDate(dataAnagrafica))
                {
                    // Earlier pending rows still in the Added state are removed first, so each
                    // Save leaves at most one new pending row.
                    foreach (RigaStoricizzazioneAnagrafica riga in Entity.RigheStoricizzazioneAnagrafica.Where(r => r.LastInserted).ToList())
                    {
                        if (riga.State == EntityState.Added)
                        {
                            Entity.RigheStoricizzazioneAnagrafica.Remove(riga);
                        }
                    }
                    // The new row is stored in the field so the final step can find it again, and
                    // it takes its values from DatiDaStoricizzare after the chosen date has been
                    // set.
                    mRigaDaAggiungereStoricizzazione = Entity.RigheStoricizzazioneAnagrafica.CreateRow();
                    Entity.RigheStoricizzazioneAnagrafica.Add(mRigaDaAggiungereStoricizzazione);
                    Entity.DatiDaStoricizzare.DataAnagrafica = dataAnagrafica;
                    Entity.DatiDaStoricizzare.EffettuaStoricizzazione = ControlloDatiModificatiStoricizzazione();
                    mRigaDaAggiungereStoricizzazione.ImpostaCampi(Entity.DatiDaStoricizzare);
                }
                else
                {
                    // On refusal, historicization is turned off and every LastInserted row is
                    // removed, whatever its state.
                    Entity.DatiDaStoricizzare.EffettuaStoricizzazione = false;
                    foreach (RigaStoricizzazioneAnagrafica riga in Entity.RigheStoricizzazioneAnagrafica.Where(r => r.LastInserted).ToList())
                    {
                        Entity.RigheStoricizzazioneAnagrafica.Remove(riga);
                    }
                }
            }

            // Removes the stored row only when the flag is off and exactly one LastInserted row
            // exists.
            if ((!Entity.StoricizzazioneDati && StoricizzazioneInserita() && mRigaDaAggiungereStoricizzazione != null))
            {
                Entity.RigheStoricizzazioneAnagrafica.Remove(mRigaDaAggiungereStoricizzazione);
            }
        }

        /// <summary>
        /// True only for exactly one LastInserted row; zero rows, or two or more, give false.
        /// </summary>
        private bool StoricizzazioneInserita()
        {
            if (Entity.RigheStoricizzazioneAnagrafica.Cast<RigaStoricizzazioneAnagrafica>().Where(riga => riga.LastInserted).Count() == 1)
            {
                return true;
            
            }

            return false;
        }

        /// <summary>
        /// True as soon as any one of the nine fields differs; a change of Cap alone is enough.
        /// </summary>
        private bool ControlloDatiModificatiStoricizzazione()
        {
            return (Entity.DatiDaStoricizzare.Cap != Entity.Cap ||
                    Entity.DatiDaStoricizzare.Citta != Entity.Citta ||
                    Entity.DatiDaStoricizzare.Indirizzo != Entity.Indirizzo ||
                    Entity.DatiDaStoricizzare.Nazione != Entity.Nazione ||
                    Entity.DatiDaStoricizzare.Provincia != Entity.Provincia ||
                    Entity.DatiDaStoricizzare.RagioneSociale != Entity.RagioneSociale ||
                    Entity.DatiDaStoricizzare.RagioneSociale2 != Entity.RagioneSociale2 ||
                    Entity.DatiDaStoricizzare.PartitaIva != Entity.PartitaIva ||
                    Entity.DatiDaStoricizzare.CodiceFiscale != Entity.CodiceFiscale);        
        }

        /// <summary>
        /// Disabilita tutti gli sconti in base alle impostazioni
        /// </summary>
        /// <param name="resetAll">true esegue il reset di tutti gli sconti: 1, 2, 3, 4.</param>
        private void DisabilitaSconti(bool resetAll)
        {
            if (resetAll)
            {
                for (int i = 1; i <= 4; i++)
                {
                    ControlloSconto(i, true);
                }
            }
            else
            {
                for (int i = 1; i <= Entity.Impostazioni.NumeroSconti; i++)
                {
                    ControlloSconto(i, true);
                }
            }
        }

        /// <summary>
        /// Imposta il flag "Messaggio Bloccante" dell'anagrafica in base al tipo di blocco selezionato
        /// </summary>
        private void RiempiBlocco()
        {
            var tipoBlocco = AlbeTorCommon.GetTipoBlocco(mServerCommand.AlbeTor, Entity.TipoAnagrafica, Entity.AltriDati.NumeroBlocco);
            if (tipoBlocco.IsValid)
                Entity.MessaggioBloccante = tipoBlocco.Bloccante;
            else
                Entity.MessaggioBloccante = false;
        }

        /// <summary>
        /// A null row, or a list type outside the four known ones, gives the general ListinoGriglia
        /// view.
        /// </summary>
        private void ImpostaViewNameListino(RigaListinoAnagrafica riga)
        {
            if (riga == null)
                RigheListino_Descrizione.ViewName = "ListinoGriglia";
            else
            {
                switch (riga.TipoListino)
                {
                    case TipoListino.AnagraficoCliente:
                        RigheListino_Descrizione.ViewName = "ListinoAnagraficoCliente";
                        break;
                    case TipoListino.AnagraficoFornitore:
                        RigheListino_Descrizione.ViewName = "ListinoAnagraficoFornitore";
                        break;
                    case TipoListino.AziendaleCliente:
                        RigheListino_Descrizione.ViewName = "ListinoAziendaleCliente";
                        break;
                    case TipoListino.AziendaleFornitore:
                        RigheListino_Descrizione.ViewName = "ListinoAziendaleFornitore";
                        break;
                    default:
                        RigheListino_Descrizione.ViewName = "ListinoGriglia";
                        break;
                }
            }
        }
        #endregion
    }
} 
