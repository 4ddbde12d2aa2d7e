/*
 * Drives the product configurator dialog. The user picks an article or a base-variant article and
 * a customer, then ticks variant and option values for each category; the manager works out a
 * concrete article code and its sale price from those choices. Loading sets which fields are
 * read-only and refreshes the summary. A change to an article field reloads the configuration from
 * the server, preselects values from the article's parameters and reprices. Moving to a category
 * row rebuilds the visible values grid from the full values list, and ticking a value resolves the
 * article and reprices. Ok sends the entity through the modal server command and stores its
 * result; Cancel clears the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
namespace Pellarex.Vendite
{
    /// <summary>
    /// OnInit dereferences every control descriptor declared below, so each must already be
    /// assigned when OnInit runs.
    /// </summary>
    public class ConfiguratoreProdottoManager : UIManagerBase
	{
		// Controlli
		public CodeControlDescriptor Articolo { get; protected set; }
		/// <summary>
		/// Read-only from OnInit onward; AbilitaArticolo unlocks it only while
		/// Entity.ArticoloBaseVariante is blank.
		/// </summary>
		public CodeControlDescriptor ArticoloBaseVariante { get; protected set; }
		/// <summary>
		/// Read-only in OnInit; OnDataLoaded recomputes the flag, so it stays locked only for
		/// configurations opened from an active-cycle document.
		/// </summary>
		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		
		/// <summary>
		/// Grid of variant/option categories. Its current row drives the values grid and is read by
		/// the BeforeDataEdit handler and the variant browser filter.
		/// </summary>
		public GridControlDescriptor RigheVariantiOpzioni { get; protected set; }
		public CodeControlDescriptor RigheVariantiOpzioni_Codice { get; protected set; }

		/// <summary>
		/// Shows only the values of the current category.
		/// RigheVariantiOpzioni_CurrentPositionChanged fills it with rows taken from
		/// Entity.RigheValoriTotaliVariantiOpzioniList.
		/// </summary>
		public GridControlDescriptor RigheValoriVarianteOpzione { get; protected set; }
		public CodeControlDescriptor RigheValoriVarianteOpzione_Variante { get; protected set; }
        
        /// <summary>
        /// Summary of the chosen values. Its content is rebuilt by Entity.AggiornaRiepilogo after
        /// loading and after each tick.
        /// </summary>
        public ListViewControlDescriptor RigheRiepilogoValoriVarianteOpzione { get; protected set; }
		public CodeControlDescriptor RigheRiepilogoValoriVarianteOpzione_CategoriaVariante { get; protected set; }
        public CodeControlDescriptor RigheRiepilogoValoriVarianteOpzione_Variante { get; protected set; }
        
        /// <summary>
        /// Created in OnInit and null before it. It supplies AlbeTor to every server lookup here
        /// and runs the "Ok" action.
        /// </summary>
        private ModalCommand mServerCommand;
        /// <summary>
        /// Set in OnDataLoaded by an `as` cast of ClientParam, so it is null when ClientParam is
        /// null or of another type. The document branch of DeterminaPrezzoVenditaArticolo reads its
        /// DocumentoEntity and RigaDocumento.
        /// </summary>
        protected ConfiguratoreProdottoParamEntity configuratoreProdottoParamEntity;

        /// <summary>
        /// Typed view of mEntity. The direct cast throws InvalidCastException if the loaded entity
        /// is of another type.
        /// </summary>
        public ConfiguratoreProdottoEntity Entity
		{
			get
			{
				return (ConfiguratoreProdottoEntity)mEntity;
			}
		}

		public override void OnInit()
		{
			base.OnInit();
			// The command must exist before any handler wired below can run, since they all reach
			// the server through it.
			mServerCommand = CreateCommand<ModalCommand>();

			Articolo.ViewName = "AnagraficaArticoli";
			// The article browser is narrowed by the current base variant; see
			// Articolo_BrowserFilter.
			Articolo.BrowserFilter = Articolo_BrowserFilter;

            ArticoloBaseVariante.ViewName = "AnagraficaArticoli";
			ArticoloBaseVariante.BrowserFilter = ArticoloBaseVariante_BrowserFilter;
			// Starts locked; AbilitaArticolo reopens it after data is loaded if no base variant is
			// set yet.
			ArticoloBaseVariante.IsReadOnly = true;

            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
			IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
			IdAnagrafica.IsReadOnly = true;
			
			// Each move to another category row repopulates the values grid for that category.
			RigheVariantiOpzioni.CurrentPositionChanged = RigheVariantiOpzioni_CurrentPositionChanged;
			RigheVariantiOpzioni_Codice.ViewName = "CategorieVarianti";

            // Enforces at most one ticked value per category while the user edits the values grid.
            RigheValoriVarianteOpzione.BeforeDataEdit = RigheValoriVarianteOpzione_BeforeDataEdit;
            RigheValoriVarianteOpzione_Variante.ViewName = "AnagraficaVarianti2";
            // The variant browser lists only variants of the category row that is current in
            // RigheVariantiOpzioni.
            RigheValoriVarianteOpzione_Variante.BrowserFilter = RigheValoriVarianteOpzione_Variante_BrowserFilter;

            RigheRiepilogoValoriVarianteOpzione_CategoriaVariante.ViewName = "CategorieVarianti";
            RigheRiepilogoValoriVarianteOpzione_Variante.ViewName = "AnagraficaVarianti2";
        }

        #region Overrides

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Unlocks whichever of the two article fields is still empty in the loaded data.
            AbilitaArticolo();
            // For example, with FromDocumento true and TipoFamiglia CicloAttivo, the customer
            // comes from the document and cannot be changed; in every other case it is editable.
            IdAnagrafica.IsReadOnly = Entity.FromDocumento && Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo;
            if (ClientParam != null)
			{
				// Must be set before any repricing on the document path, which reads this field.
				configuratoreProdottoParamEntity = ClientParam as ConfiguratoreProdottoParamEntity;

			}

			// Builds the summary list from the selections as loaded.
			Entity.AggiornaRiepilogo();
		}
        

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "Ok":
                    // The server's answer to "Ok" becomes the dialog result; Cancel leaves null so
                    // the caller can tell the two outcomes apart.
                    Entity.Result = mServerCommand.ExecuteAction("Ok", Entity);
					break;
				case "Cancel":
					Entity.Result = null;
					break;
			}
		}
        /// <summary>
        /// Overriden to allow derived manager to override the behaviour in case there is some entity validation to manage.
        /// </summary>
        /// <param name="action">Action that will be executed.</param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action)
        {

            base.OnBeforeAction(action);
            // The returned list is always empty, so this override never blocks the action itself.
            MessageList ml = new MessageList();

            if (action == "Ok")
            {
                // Se è stato modificato il contenuto della configurazione e manca l'id (per cui non è stata
                // salvata su database) allora viene generata in automatico.
                Entity.GeneraNuovaConfigurazione = (Entity.IdConfigurazione == 0 || Entity.ConfigurazioneMovimentata) && HasDataChanged;

                // Only an existing, not yet movimentata configuration that was edited reaches the
                // prompt. Answering Yes leaves the flag false so the existing configuration is
                // modified; answering No forces a new one.
                if (Entity.IdConfigurazione != 0 && !Entity.ConfigurazioneMovimentata && HasDataChanged)
                {
                    // Se non è accettabile la modifica di una configurazione da codice eccezzione
                    if (ClientCommand.ShowUserMessage(new TextItem(string.Format("Si desidera modificare l'attuale configurazione {0}? \n In alternativa verrà creata una nuova configurazione.", Entity.IdConfigurazione.ToString()), -1), UserMessageButton.YesNo) == UserMessageResult.No)
                        Entity.GeneraNuovaConfigurazione = true;
                }

            }
            return ml;

        }
        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// Placeholder instance; each article branch overwrites it with the server result
			// before use.
			ConfiguratoreProdotto totale = new ConfiguratoreProdotto();

			switch (e.Property)
			{
				case "Articolo":
					#region Articolo

					// Rebuilds the whole configuration from the server for the article and base
					// variant now on the entity. A null result leaves the current configuration
					// unchanged.
					totale = AlbeTorVendite.GetConfiguratoreProdottoArticolo(mServerCommand.AlbeTor,  0 , Entity.Articolo, Entity.ArticoloBaseVariante, Entity.DocumentoEntityState, null);

					if (totale != null)
						Entity.SetConfiguratoreProdotto(totale);

                    // Runs after the reload so that the parameter-driven preselection applies to
                    // the freshly loaded values rows; pricing follows so the price matches the
                    // chosen article.
                    SelezionaVariarntiDaArticoloReale();

					DeterminaPrezzoVenditaArticolo();

					// Locks the article field now that it holds a value, or keeps it open if it
					// was cleared.
					AbilitaArticolo();

					#endregion
					break;
                case "ArticoloBaseVariante":
                    #region Articolo Base Variante
                    // Clearing the base variant does not reload anything, but AbilitaArticolo
                    // still runs so the field becomes editable again.
                    if (!string.IsNullOrWhiteSpace(Entity.ArticoloBaseVariante))
                    {
                        totale = AlbeTorVendite.GetConfiguratoreProdottoArticolo(mServerCommand.AlbeTor, 0, Entity.Articolo, Entity.ArticoloBaseVariante, Entity.DocumentoEntityState, null);

                        if (totale != null)
                            Entity.SetConfiguratoreProdotto(totale);
                    }
                    AbilitaArticolo();
                    #endregion
                    break;
                case "IdAnagrafica":

                    // The customer feeds the price-list lookup, so a new customer reprices.
                    // Without an article there is nothing to price.
                    if (!string.IsNullOrWhiteSpace(Entity.Articolo))
                        DeterminaPrezzoVenditaArticolo();

                    break;
            }
		}
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // The category comes from the grid's current row, while the value row comes from the
            // event.
            RigaVariantiOpzioni rigaVariantiOpzioni = RigheVariantiOpzioni.CurrentItem as RigaVariantiOpzioni;
            RigaValoriVarianteOpzione rigaValoriVarianteOpzione = e.CurrentItem as RigaValoriVarianteOpzione;

            // Only tick changes on the values list react here; other property edits on slave lists
            // are ignored.
            if (e.DataSlave == "RigheValoriVarianteOpzioneList" && e.Property == "IsSelected")
            {
                // Entity.Articolo is reassigned inside this block. If that raised a change
                // notification, the "Articolo" case of OnDataChanged would reload the
                // configuration from the server and reset the selections just made.
                RunWithoutNotification(() =>
                    {
                        DeterminaArticoloDaValoreVarianti(rigaVariantiOpzioni, rigaValoriVarianteOpzione);
                        Entity.AggiornaRiepilogo();
                    });

            }


        }
        #endregion

        #region Browser filters
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            
        }
        /// <summary>
        /// With a base variant set, the browser shows only articles generated from it. Otherwise it
        /// applies a NotEqual filter on the same CodArtBaseVariante column.
        /// </summary>
        private void Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloBaseVariante))
                arg.Filters.Add(new DataParameter("CodArtBaseVariante", "CodArtBaseVariante", "MAGArticoliDefinizioneVariante", DataType.String, Operator.Equal, Entity.ArticoloBaseVariante));
            else
                arg.Filters.Add(new DataParameter("ArticoloGeneratoDaBaseVariante", "CodArtBaseVariante", "MAGArticoliDefinizioneVariante", DataType.String, Operator.NotEqual, "%"));
        }
        private void ArticoloBaseVariante_BrowserFilter(BrowserFilterArg arg)
        {
            // Only articles flagged as base variants can be picked here.
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, true));
        }
        private void RigheVariantiOpzioni_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // The category whose values are about to be shown.
            RigaVariantiOpzioni rigaVariantiOpzioni = arg.CurrentItem as RigaVariantiOpzioni;

            // Rules whose second side is the current category; righeVarianti2 collects those whose
            // first side is.
            List<RigaRegoleConfigurazione> righeVarianti1 = Entity.RigheRegoleConfigurazioneList.Where(a => a.CategoriaVariante2 == rigaVariantiOpzioni.Codice).ToList();
            List<RigaRegoleConfigurazione> righeVarianti2 = Entity.RigheRegoleConfigurazioneList.Where(a => a.CategoriaVariante1 == rigaVariantiOpzioni.Codice).ToList();

            // Keeps rules whose other side is a value already ticked in a different category. The
            // join key is category, then a NUL char, then id; the separator stops "A"+"BC" and
            // "AB"+"C" from matching. Example: rule (COL,3)-(TAG,7) with current category TAG
            // survives only if COL value 3 is ticked.
            List<RigaRegoleConfigurazione> righeVariantiFiltrati1 = (from c in righeVarianti1 join r in Entity.RigheValoriTotaliVariantiOpzioniList on c.CategoriaVariante1 + Convert.ToChar(0) + c.IdVariante1 equals r.CategoriaVariante + Convert.ToChar(0) + r.IdVariante where r.IsSelected == true && r.CategoriaVariante != rigaVariantiOpzioni.Codice select new RigaRegoleConfigurazione() { ArticoloBaseVariante = c.ArticoloBaseVariante, CategoriaVariante1 = c.CategoriaVariante1, CategoriaVariante2 = c.CategoriaVariante2, IdVincolo = c.IdVincolo, IdRiga = c.IdRiga, IdVariante1 = c.IdVariante1, IdVariante2 = c.IdVariante2 }).ToList();
            // Mirror of the previous query for rules stored the other way round. Sides are swapped
            // in the projection so that IdVariante2 always refers to the current category and the
            // check below treats both lists alike.
            List<RigaRegoleConfigurazione> righeVariantiFiltrati2 = (from c in righeVarianti2 join r in Entity.RigheValoriTotaliVariantiOpzioniList on c.CategoriaVariante2 + Convert.ToChar(0) + c.IdVariante2 equals r.CategoriaVariante + Convert.ToChar(0) + r.IdVariante where r.IsSelected == true && r.CategoriaVariante != rigaVariantiOpzioni.Codice select new RigaRegoleConfigurazione() { ArticoloBaseVariante = c.ArticoloBaseVariante, CategoriaVariante1 = c.CategoriaVariante2, CategoriaVariante2 = c.CategoriaVariante1, IdVincolo = c.IdVincolo, IdRiga = c.IdRiga, IdVariante1 = c.IdVariante2, IdVariante2 = c.IdVariante1 }).ToList();

            List<RigaRegoleConfigurazione> righeVarianti = righeVariantiFiltrati1.ToList();
            righeVarianti.AddRange(righeVariantiFiltrati2);

            // The grid list is rebuilt from scratch. The rows added are the same objects held in
            // the totals list, so ticks made in the grid are stored on the totals rows that other
            // methods read.
            Entity.RigheValoriVarianteOpzioneList.Clear();
            // Values of the current category and of the same variant/option type, sorted by
            // Variante so the grid order is stable.
            List<RigaValoriVarianteOpzione> righeTotaliFiltrate = (from r in Entity.RigheValoriTotaliVariantiOpzioniList where r.CategoriaVariante == rigaVariantiOpzioni.Codice && r.TipoVarianteOpzione == rigaVariantiOpzioni.TipoVarianteOpzione select r).OrderBy(a => a.Variante).ToList();
            foreach (RigaValoriVarianteOpzione rigaValoriVariantiOpzioni in righeTotaliFiltrate)
            {
                

                // A value that is already ticked is always shown, bypassing the validity-date and
                // rule checks, so a selection never disappears from view.
                if (rigaValoriVariantiOpzioni.IsSelected != true)
                {
                    if (Entity.AbilitaGestioneDateValidita == true)
                    {
                        if (Entity.AbilitaGestioneDateValidita == false)
                            continue;

                        if (!DBHelper.IsNullDate(rigaValoriVariantiOpzioni.DataFineValidita))
                        {
                            // An expired value is hidden when its end date is on or before the
                            // reference date: the registration date when set, else the application
                            // date. An end date equal to the reference date already counts as
                            // expired because the test is <=.
                            if (rigaValoriVariantiOpzioni.DataFineValidita <= (!DBHelper.IsNullDate(Entity.DataRegistrazione) ? Entity.DataRegistrazione : UserContext.Current.DataApplicazione))
                                continue;
                        }

                    }

                    // With no applicable rules every remaining value is shown. Otherwise a value
                    // is shown only if some rule allows it as IdVariante2; for example, if rules
                    // allow ids 7 and 9, the value with id 8 is skipped.
                    if (!(righeVarianti.Count == 0 || (righeVarianti.Count > 0 &&  righeVarianti.Where(a => a.IdVariante2 == rigaValoriVariantiOpzioni.IdVariante).ToList().Count > 0)))
                        continue;
                }

                Entity.RigheValoriVarianteOpzioneList.Add(rigaValoriVariantiOpzioni);
                   
            }

        }
        private void RigheValoriVarianteOpzione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Needed to know which category the edited value belongs to.
            RigaVariantiOpzioni rigaVariantiOpzioni = RigheVariantiOpzioni.CurrentItem as RigaVariantiOpzioni;


            RigaValoriVarianteOpzione rigaValoriVarianteOpzione = arg.CurrentItem as RigaValoriVarianteOpzione;

            if (rigaValoriVarianteOpzione != null)
            {
                TextItem message = new TextItem("Riga non editabile", -1);
                if (arg.Property == "IsSelected")
                {
                    // Unticking is always allowed; only ticking a currently unticked value is
                    // checked.
                    if (rigaValoriVarianteOpzione.IsSelected == false)
                    {
                        // True when another value of the same category is already ticked. Setting
                        // CancelMessage rejects the edit, so the user must untick the old value
                        // before choosing a new one.
                        bool unaSolaScelta = Entity.RigheValoriVarianteOpzioneList.Where(a => a.CategoriaVariante == rigaVariantiOpzioni.Codice && a.IsSelected == true).FirstOrDefault() != null;
                        if (unaSolaScelta)
                            arg.CancelMessage = new TextItem("Una scelta possibile", -1);
                    }

                }

            }

        }
        private void RigheValoriVarianteOpzione_Variante_BrowserFilter(BrowserFilterArg arg)
        {
            var rigaVariantiOpzioni = RigheVariantiOpzioni.CurrentItem as RigaVariantiOpzioni;
            
            // With no current category row, no filter is added and the browser is unrestricted.
            if (rigaVariantiOpzioni != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe", DataType.String, Operator.Equal, rigaVariantiOpzioni.Codice));

            }
        }



        #endregion

        #region Methods
        /// <summary>
        /// Abilità e disflita i campi articolo
        /// </summary>
        protected virtual void AbilitaArticolo()
        {
            // A field is locked once it holds a value and open while blank. For example, Articolo
            // "ABC" makes Articolo read-only, while an empty ArticoloBaseVariante stays editable.
            Articolo.IsReadOnly = !(string.IsNullOrWhiteSpace(Entity.Articolo));
            ArticoloBaseVariante.IsReadOnly = !(string.IsNullOrWhiteSpace(Entity.ArticoloBaseVariante));
        }
        protected virtual void DeterminaArticoloDaValoreVarianti(RigaVariantiOpzioni rigaVariantiOpzioni, RigaValoriVarianteOpzione rigaValoriVarianteOpzione)
        {
            // Only variant categories change the article; ticking an option skips straight to
            // repricing.
            if (rigaVariantiOpzioni.TipoVarianteOpzione == TipoVarianteOpzione.Variante)
            {
                // Rows that need a value, compared below with the values ticked so far.
                List<RigaVariantiOpzioni> righeVariantiSelezionate = Entity.GetRigheVariantiObbligatorie();
                List<RigaValoriVarianteOpzione> righeValoriVariantiOpzioniSelezionate = Entity.GetRigheValoreVariantiSelezionate();

                // The article is resolved only when every mandatory category has a ticked value
                // and this event was a tick. For example, with 3 mandatory rows and 3 ticks it
                // resolves; with 2 ticks, or on an untick, the article is cleared.
                if (righeVariantiSelezionate.Count == righeValoriVariantiOpzioniSelezionate.Count && rigaValoriVarianteOpzione.IsSelected == true)
                {
                    // Variants are passed by position in the order
                    // GetRigheValoreVariantiSelezionate returns them. Unused slots get an empty
                    // string, and any sixth or later selection is not passed.
                    string variante1 = righeValoriVariantiOpzioniSelezionate.Count >= 1 ? righeValoriVariantiOpzioniSelezionate[0].Variante : string.Empty;
                    string variante2 = righeValoriVariantiOpzioniSelezionate.Count >= 2 ? righeValoriVariantiOpzioniSelezionate[1].Variante : string.Empty;
                    string variante3 = righeValoriVariantiOpzioniSelezionate.Count >= 3 ? righeValoriVariantiOpzioniSelezionate[2].Variante : string.Empty;
                    string variante4 = righeValoriVariantiOpzioniSelezionate.Count >= 4 ? righeValoriVariantiOpzioniSelezionate[3].Variante : string.Empty;
                    string variante5 = righeValoriVariantiOpzioniSelezionate.Count >= 5 ? righeValoriVariantiOpzioniSelezionate[4].Variante : string.Empty;

                    // Looks up the concrete product matching the base variant and up to five
                    // variant codes.
                    var prodottoArticolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.ArticoloBaseVariante, variante1, variante2, variante3, variante4, variante5);
                    
                    // The code is taken only when Articolo is currently empty and the server
                    // returned a non-blank product code. In every other case, including an article
                    // that is already set, the else branch empties Articolo.
                    if (string.IsNullOrWhiteSpace(Entity.Articolo) && prodottoArticolo != null && !string.IsNullOrWhiteSpace(prodottoArticolo.CodiceProdotto))
                    {
                        Entity.Articolo = prodottoArticolo.CodiceProdotto;
                    }
                    else
                    {
                        Entity.Articolo = string.Empty;
                    }
                }
                else
                {
                    Entity.Articolo = string.Empty;
                }
            }

            // Runs for options too, so the price always reflects the current article.
            DeterminaPrezzoVenditaArticolo();

            AbilitaArticolo();

        }

        protected virtual void DeterminaPrezzoVenditaArticolo()
        {
            // The price starts at zero, so an empty article ends with zero before the surcharge
            // step.
            Entity.PrezzoVendita = decimal.Zero;
            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                // Prices for configurations opened from an active-cycle document come from that
                // document's pricing; all others come from the customer's price list.
                if (Entity.FromDocumento && Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    // The document row already carries this article, so its own prices and
                    // discounts give the unit value.
                    if (!string.IsNullOrWhiteSpace(configuratoreProdottoParamEntity.RigaDocumento.Articolo) && configuratoreProdottoParamEntity.RigaDocumento.Articolo == Entity.Articolo)
                    {
                        // RIga esistente sul documento;
                        var pr = Operativi.AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, (Operativi.DocumentoOperativoEntity)configuratoreProdottoParamEntity.DocumentoEntity, (Operativi.RigaDocumentoOperativo)configuratoreProdottoParamEntity.RigaDocumento);
                        Entity.PrezzoVendita = pr.ValoreUnitario;

                    }
                    else
                    {
                        //// riga non esistente cerco i prezzi per quel prodotto
                        Operativi.RigaDocumentoOperativo rigaLogistica = (Operativi.RigaDocumentoOperativo)RigheDocumentoExt.CreateRow(configuratoreProdottoParamEntity.DocumentoEntity.GetRigheDocumento<Operativi.RigaDocumentoOperativo>());
                        // A fresh row for the document is filled with the article and zero price
                        // and quantity, leaving the unit value to the server's row calculation.
                        rigaLogistica.Articolo = Entity.Articolo;
                        rigaLogistica.ValoreUnitario = 0;
                        rigaLogistica.Quantita = 0;
                        // Il prezzo lo definirà un articolo del configuratore
                        
                        RigaDocumentoVenditaResult pr = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, rigaLogistica, (DocumentoVenditaEntity)configuratoreProdottoParamEntity.DocumentoEntity,false);
                        // Only the unit value of the computed row is kept; the temporary row is
                        // not stored anywhere here.
                        Entity.PrezzoVendita = pr.PrezziProdotto.ValoreUnitario;
                    }
                }
                else
                {
                    // Supplies the base unit of measure for the price lookup.
                    var prodottoArticolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Articolo);

                    // Price-list lookup for one unit in the base unit and base currency, at the
                    // application date, for the chosen customer as an active-cycle client.
                    var pr = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, UserContext.Current.DataApplicazione, "PORD", Entity.Articolo, 1, prodottoArticolo.UnitaMisuraBase, Pellarex.Common.CurrentUserContext.DivisaBase(UserContext.Current), TipoAnagrafica.Cliente, Entity.IdAnagrafica, TipoFamigliaDocumento.CicloAttivo, 1, false);
                    Entity.PrezzoVendita = pr.ValoreUnitario;
                }


            }

            // Called on every path, including an empty article with zero price.
            Entity.SetMaggiorazionePrezzoVendita();
        }

        /// <summary>
        /// Ticks values from the article's own parameters after a reload. For N from 1 to 5,
        /// ParametroN names which CodVarianteParametroK to use for the category row with IdRiga N.
        /// Example: Parametro2 == 4 and CodVarianteParametro4 "X" tick the first value "X" in the
        /// category of row 2, unless one is already ticked.
        /// </summary>
        protected virtual void SelezionaVariarntiDaArticoloReale()
        {
            if (Entity.Parametro1 == 1)
            {
                // The category is taken from the row with IdRiga 1; if there is none, ?. yields
                // null and only values with a null category can match. Take(1) ticks at most one
                // matching value, and existing ticks are never cleared.
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro1) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a=> a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice  && a.Variante == Entity.CodVarianteParametro1 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice  && a.Variante == Entity.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            // Each check compares against the same Parametro1 value, so at most one of the five
            // blocks for a row runs.
            if (Entity.Parametro1 == 2)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro2) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro1 == 3)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro3) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro1 == 4)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro4) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro1 == 5)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro5) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }

            // Same five cases for the category row with IdRiga 2, driven by Parametro2.
            if (Entity.Parametro2 == 1)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro1) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro2 == 2)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro2) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro2 == 3)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro3) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro2 == 4)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro4) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro2 == 5)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro5) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }

            // Same five cases for the category row with IdRiga 3, driven by Parametro3.
            if (Entity.Parametro3 == 1)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro1) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro3 == 2)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro2) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro3 == 3)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro3) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro3 == 4)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro4) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro3 == 5)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro5) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            // Same five cases for the category row with IdRiga 4, driven by Parametro4.
            if (Entity.Parametro4 == 1)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro1) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro4 == 2)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro2) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro4 == 3)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro3) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro4 == 4)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro4) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro4 == 5)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro5) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            // Same five cases for the category row with IdRiga 5, driven by Parametro5. A
            // Parametro value outside 1 to 5 ticks nothing for its row.
            if (Entity.Parametro5 == 1)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro1) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro5 == 2)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro2) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro5 == 3)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro3) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro5 == 4)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro4) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
            if (Entity.Parametro5 == 5)
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodVarianteParametro5) && Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5 && (bool)a.IsSelected).Count() == 0)
                    Entity.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == Entity.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice && a.Variante == Entity.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true);
            }
        }
        #endregion
    }
}
