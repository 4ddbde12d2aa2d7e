/*
 * Drives the promotion edit form and its grid of promotion rows. OnInit creates the server command
 * and hooks delegates on the row grid and on two lookup columns, so those descriptor properties
 * must already be set by then. The manager reacts when data loads, when the current row moves and
 * when a row's TipoAnagrafica, TipoArticolo or TipoListino changes. It switches lookup view names,
 * read-only flags and the hidden TipoListino choices to match, and it clears fields that the new
 * type makes stale. Editing is blocked on cells whose prerequisite type is still Fittizio, and
 * lookups get end-of-validity filters when Entity.AbilitaDateValidita is set.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Listini;

namespace Pellarex.Listini
{
    public class PromozioneManager : UIManagerBase
    {
        protected ActiveCardCommand mServerCommand;	//riferimento al comando iniettato via DI

        public PromozioneManager()
        {
        }

        #region Mappatura SubForm
        /// <summary>
        /// Row grid: its CurrentItem is what the two browser filters read to learn which row is
        /// being edited, since their arguments carry no row.
        /// </summary>
        public GridControlDescriptor RighePromozioni { get; protected set; }
        /// <summary>
        /// The lookup descriptors from here down have their ViewName switched per row by the
        /// ImpostaViewName methods; ListinoCliente and ListinoFornitore are also toggled read-only
        /// by AbilitaColonneListino.
        /// </summary>
        public CodeControlDescriptor RighePromozioni_Anagrafica { get; protected set; }
        public CodeControlDescriptor RighePromozioni_CategoriaAnagrafica { get; protected set; }
        public CodeControlDescriptor RighePromozioni_Articolo { get; protected set; }
        public CodeControlDescriptor RighePromozioni_ListinoCliente { get; protected set; }
        public CodeControlDescriptor RighePromozioni_ListinoFornitore { get; protected set; }
        /// <summary>
        /// Combo whose HiddenValues list is rebuilt by ImpostaVisibilitaColonneTipoListino, so only
        /// the price-list types fitting the row's TipoAnagrafica can be picked.
        /// </summary>
        public ComboControlDescriptor RighePromozioni_TipoListino { get; protected set; }
        public CodeControlDescriptor RighePromozioni_CategoriaScontoArticolo { get; protected set; }
        #endregion

        #region Mappatura Control
        /// <summary>
        /// Both controls get their IsReadOnly flag from AbilitaTipoPromozione, according to
        /// Entity.TipoPromozione.
        /// </summary>
        public ControlDescriptor PrezzoSconto { get; protected set; }
        public ControlDescriptor TrePerDue { get; protected set; }
        #endregion


        #region Proprietà
        /// <summary>
        /// Hides the base Entity with new, so only code holding a PromozioneManager reference gets
        /// the typed entity; the as cast yields null if mEntity is of another type.
        /// </summary>
        public new PromozioneEntity Entity
        {
            get
            {
                return mEntity as PromozioneEntity;
            }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Delegates are assigned with =, so each one replaces whatever handler the descriptor held
        /// before; the four descriptors used here must be non-null at this point.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActiveCardCommand>();
            //Imposto i delegati delle sotto griglie
            RighePromozioni.BeforeDataEdit = new System.Action<BeforeDataEditArg>(RighePromozioni_BeforeDataEdit);
            RighePromozioni_Anagrafica.BrowserFilter = new System.Action<BrowserFilterArg>(RighePromozioni_Anagrafica_BrowserFilter);
            RighePromozioni.CurrentPositionChanged = new System.Action<CurrentPositionArg>(RighePromozioni_CurrentPositionChanged);
            RighePromozioni_Articolo.BrowserFilter = new System.Action<BrowserFilterArg>(RighePromozioni_Articolo_BrowserFilter);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Read-only state for the promotion-type controls is applied first, from the loaded
            // TipoPromozione, before any edit can happen.
            AbilitaTipoPromozione();

            // Passing null selects the default views (AnagraficaArticoliServiziLav,
            // AnagraficaClienti, ListinoGriglia, ListinoGrigliaFornitore); the null path of
            // ImpostaViewNameAnagrafica leaves the TipoListino hidden values untouched.
            ImpostaViewNameProdotto(null);
            ImpostaViewNameAnagrafica(null);
            ImpostaViewNameListinoCliente(null);
            ImpostaViewNameListinoFornitore(null);
        }

        /// <summary>
        /// Vetoes a cell edit by setting arg.CancelMessage, which carries the text to show; leaving
        /// it unset lets the edit go ahead. Example: on a row whose TipoListino is
        /// AnagraficoCliente, editing DescrizioneListinoFornitore is refused with "Tipo listino non
        /// corretto".
        /// </summary>
        private void RighePromozioni_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaPromozione Riga = arg.CurrentItem as RigaPromozione;
            switch (arg.Property)
            {
                // Anagrafica name and category cells stay locked until the row has a real
                // TipoAnagrafica, because the lookup views for them depend on it.
                case nameof(RigaPromozione.RagioneSociale):
                case nameof(RigaPromozione.DescrizioneCategoriaAnagrafica):
                    if (Riga.TipoAnagrafica == TipoAnagrafica.Fittizio)
                    {
                        arg.CancelMessage = new EstroAF.TextItem("Inserire prima il tipo anagrafica");
                        break;
                    }
                    break;
                // The supplier price-list cell refuses Fittizio and the two client types; the
                // supplier types and any other value pass.
                case nameof(RigaPromozione.DescrizioneListinoFornitore):
                    if (Riga.TipoListino == TipoListino.Fittizio)
                    {
                        arg.CancelMessage = new EstroAF.TextItem("Inserire prima il tipo listino");
                        break;
                    }

                    if ((Riga.TipoListino == TipoListino.AnagraficoCliente)
                        || (Riga.TipoListino == TipoListino.AziendaleCliente))
                    {
                        arg.CancelMessage = new EstroAF.TextItem("Tipo listino non corretto");
                        break;
                    }

                    break;
                // Mirror of the supplier case: the client price-list cell refuses Fittizio and the
                // two supplier types.
                case nameof(RigaPromozione.DescrizioneListino):
                    if (Riga.TipoListino == TipoListino.Fittizio)
                    {
                        arg.CancelMessage = new EstroAF.TextItem("Inserire prima il tipo listino");
                        break;
                    }

                    if ((Riga.TipoListino == TipoListino.AnagraficoFornitore) || (Riga.TipoListino == TipoListino.AziendaleFornitore))
                    {
                        arg.CancelMessage = new EstroAF.TextItem("Tipo listino non corretto");
                        break;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only active when date validity is enabled. Customers are filtered on
        /// STDAnagraficaClienti and suppliers on STDAnagraficaFornitori; any other TipoAnagrafica,
        /// Lead included, adds no filter.
        /// </summary>
        private void RighePromozioni_Anagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDateValidita)
            {
                RigaPromozione Riga = RighePromozioni.CurrentItem as RigaPromozione;
                switch (Riga.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        // The pattern is assigned, not appended, so it replaces any earlier
                        // pattern; its two tokens match the first argument of the two
                        // DataParameters below, joining the date test and the null test with OR.
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter(
                            "FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Less, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter(
                            "FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
                        break;
                    case TipoAnagrafica.Fornitore:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter(
                            "FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Less, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter(
                            "FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Unlike the Anagrafica filter, the pattern here is extended with +=. Example: with date
        /// validity on, an empty starting pattern and CurrentKey 3, it ends as "(DataFineValidita
        /// OR FineValiditaNulla) AND IdAnagrafica".
        /// </summary>
        private void RighePromozioni_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDateValidita)
            {
                // The parameter is named DataFineValidita while its column is FineValidita; the
                // pattern token must use the parameter name.
                arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";
                arg.Filters.Add(new DataParameter(
                    "DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Less, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter(
                        "FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }

            // The IdAnagrafica parameter is added only when CurrentKey is 3 or 4, whether or not
            // date validity is on.
            if (arg.CurrentKey == 3 || arg.CurrentKey == 4)
            {
                var Riga = RighePromozioni.CurrentItem as RigaPromozione;

                // "AND IdAnagrafica" is appended only after the date clause has been written; with
                // date validity off, the pattern is left as it was.
                if (Entity.AbilitaDateValidita)
                {
                    arg.Filters.ForceWherePattern += "AND IdAnagrafica";
                }
                // With no anagrafica on the row (IdAnagrafica 0), the same parameter is still
                // added, with TipoAnagrafica.Fittizio as its value.
                if (Riga.IdAnagrafica != 0)
                {
                    arg.Filters.Add(new DataParameter(
                      nameof(RigaPromozione.IdAnagrafica), nameof(RigaPromozione.IdAnagrafica), "STDAnagrafiche", DataType.Int, Operator.Equal, 
                      Riga.IdAnagrafica));
                }
                else
                    arg.Filters.Add(new DataParameter(
                      nameof(RigaPromozione.IdAnagrafica), nameof(RigaPromozione.IdAnagrafica), "STDAnagrafiche", DataType.Int, Operator.Equal, 
                      Pellarex.Enum.TipoAnagrafica.Fittizio));
            }
        }

        /// <summary>
        /// Re-applies every row-dependent setting for the newly current row: the four view methods,
        /// then the listino columns' read-only state. ImpostaViewNameAnagrafica also rebuilds the
        /// hidden TipoListino choices.
        /// </summary>
        private void RighePromozioni_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var Riga = arg.CurrentItem as RigaPromozione;
            ImpostaViewNameProdotto(Riga);
            ImpostaViewNameListinoCliente(Riga);
            ImpostaViewNameListinoFornitore(Riga);
            ImpostaViewNameAnagrafica(Riga);
            AbilitaColonneListino(Riga.TipoListino);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Only a TipoPromozione change is handled. Read-only flags are refreshed first, then
            // the fields the new type does not use are zeroed.
            if (e.Property == nameof(Entity.TipoPromozione))
            {
                AbilitaTipoPromozione();
                switch (Entity.TipoPromozione)
                {
                    // TrePerDue zeroes all eight quantity, value and discount fields.
                    case TipoPromozione.TrePerDue:
                        Entity.QuantitaTotale = 0;
                        Entity.QuantitaPagata = 0;
                        Entity.ValoreUnitario = 0;
                        Entity.ImportoSconto = 0;
                        Entity.Sconto1 = 0;
                        Entity.Sconto2 = 0;
                        Entity.Sconto3 = 0;
                        Entity.Sconto4 = 0;
                        break;
                    // N_2_x_1 keeps both quantities but zeroes the value and discount fields.
                    case TipoPromozione.N_2_x_1:
                        Entity.ValoreUnitario = 0;
                        Entity.ImportoSconto = 0;
                        Entity.Sconto1 = 0;
                        Entity.Sconto2 = 0;
                        Entity.Sconto3 = 0;
                        Entity.Sconto4 = 0;
                        break;
                    // SCONTO_O_VALORE keeps value and discounts and zeroes only the two
                    // quantities.
                    case TipoPromozione.SCONTO_O_VALORE:
                        Entity.QuantitaTotale = 0;
                        Entity.QuantitaPagata = 0;
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Reacts only to changes in the slave named exactly "RighePromozione"; other slaves
            // get just the base handling.
            if (e.DataSlave == "RighePromozione")
            {
                RigaPromozione RigaCorrente = e.CurrentItem as RigaPromozione;  //mi salvo la riga su cui si sta lavorando
                switch (e.Property)
                {
                    // A new TipoAnagrafica invalidates the chosen price list, so TipoListino goes
                    // back to Fittizio and both listino ids to 0 before the views and the allowed
                    // TipoListino values are recomputed.
                    case nameof(RigaPromozione.TipoAnagrafica):
                        //pulisco le colonne per non far rimanere valori sbagliati
                        RigaCorrente.TipoListino = TipoListino.Fittizio;
                        RigaCorrente.IdListino = 0;
                        RigaCorrente.IdListinoAcquisto = 0;
                        ImpostaViewNameAnagrafica(RigaCorrente);
                        break;
                    case nameof(RigaPromozione.TipoArticolo):
                        ImpostaViewNameProdotto(RigaCorrente);
                        break;
                    // Both price-list ids and descriptions are cleared before the columns and
                    // views are switched, so no value picked under the old type survives.
                    // AbilitaColonneListino reads the new TipoListino.
                    case nameof(RigaPromozione.TipoListino):
                        RigaCorrente.IdListino = 0;
                        RigaCorrente.DescrizioneListino = string.Empty;
                        RigaCorrente.IdListinoAcquisto = 0;
                        RigaCorrente.DescrizioneListinoFornitore = string.Empty;
                        AbilitaColonneListino(RigaCorrente.TipoListino);
                        ImpostaViewNameListinoCliente(RigaCorrente);
                        ImpostaViewNameListinoFornitore(RigaCorrente);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Imposta a readonly le colonne sulla base del tipoListino (per il caso del listino non valorizzato non va bene l'if in quanto non gestisce il caso in cui non sia tipolistinoFittizio)
        /// </summary>
        /// <param name="tipoListino"></param>
        private void AbilitaColonneListino(TipoListino tipoListino)
        {
            // Client types unlock only the client column, supplier types only the supplier column,
            // and Fittizio locks both. Any other value leaves both flags as the previous row set
            // them.
            switch (tipoListino)
            {
                case TipoListino.Fittizio:
                    RighePromozioni_ListinoCliente.IsReadOnly = true;
                    RighePromozioni_ListinoFornitore.IsReadOnly = true;
                    break;
                case TipoListino.AziendaleCliente:
                    RighePromozioni_ListinoCliente.IsReadOnly = false;
                    RighePromozioni_ListinoFornitore.IsReadOnly = true;
                    break;
                case TipoListino.AziendaleFornitore:
                    RighePromozioni_ListinoCliente.IsReadOnly = true;
                    RighePromozioni_ListinoFornitore.IsReadOnly = false;
                    break;
                case TipoListino.AnagraficoCliente:
                    RighePromozioni_ListinoCliente.IsReadOnly = false;
                    RighePromozioni_ListinoFornitore.IsReadOnly = true;
                    break;
                case TipoListino.AnagraficoFornitore:
                    RighePromozioni_ListinoCliente.IsReadOnly = true;
                    RighePromozioni_ListinoFornitore.IsReadOnly = false;
                    break;
                default:
                    break;
            }
        }

        private void AbilitaTipoPromozione()
        {
            // TrePerDue locks both controls, N_2_x_1 unlocks only TrePerDue, and SCONTO_O_VALORE
            // unlocks only PrezzoSconto. Any other value keeps the previous flags.
            switch (Entity.TipoPromozione)
            {
                case TipoPromozione.TrePerDue:
                    PrezzoSconto.IsReadOnly = true;
                    TrePerDue.IsReadOnly = true;
                    break;
                case TipoPromozione.N_2_x_1:
                    PrezzoSconto.IsReadOnly = true;
                    TrePerDue.IsReadOnly = false;
                    break;
                case TipoPromozione.SCONTO_O_VALORE:
                    PrezzoSconto.IsReadOnly = false;
                    TrePerDue.IsReadOnly = true;
                    break;
                default:
                    break;
            }
        }

        private void ImpostaViewNameProdotto(RigaPromozione riga)
        {
            // A null row and any unlisted TipoArticolo both fall back to the combined
            // AnagraficaArticoliServiziLav view.
            if (riga == null)
            {
                RighePromozioni_Articolo.ViewName = "AnagraficaArticoliServiziLav";
            }
            else
            {
                switch (riga.TipoArticolo)
                {
                    case TipoArticolo.Servizio:
                        RighePromozioni_Articolo.ViewName = "AnagraficaServizi";
                        break;
                    case TipoArticolo.Articolo:
                        RighePromozioni_Articolo.ViewName = "AnagraficaArticoliNoVarianti";
                        break;
                    case TipoArticolo.LavorazioneInterna:
                        RighePromozioni_Articolo.ViewName = "AnagraficaFasi";
                        break;
                    default:
                        RighePromozioni_Articolo.ViewName = "AnagraficaArticoliServiziLav";
                        break;
                }
            }
        }

        private void ImpostaViewNameAnagrafica(RigaPromozione riga)
        {
            // The three views are always switched together. A null row, Cliente and any unlisted
            // type all get the client views; Lead shares the client category views but uses
            // AnagraficaLeads.
            if (riga == null)
            {
                RighePromozioni_Anagrafica.ViewName = "AnagraficaClienti";
                RighePromozioni_CategoriaAnagrafica.ViewName = "CategorieClientiLinked";
                RighePromozioni_CategoriaScontoArticolo.ViewName = "CategorieScontoArticoloLinked";
            }
            else
            {
                switch (riga.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        RighePromozioni_Anagrafica.ViewName = "AnagraficaClienti";
                        RighePromozioni_CategoriaAnagrafica.ViewName = "CategorieClientiLinked";
                        RighePromozioni_CategoriaScontoArticolo.ViewName = "CategorieScontoArticoloLinked";
                        break;
                    case TipoAnagrafica.Fornitore:
                        RighePromozioni_Anagrafica.ViewName = "AnagraficaFornitori";
                        RighePromozioni_CategoriaAnagrafica.ViewName = "CategorieFornitoriLinked";
                        RighePromozioni_CategoriaScontoArticolo.ViewName = "CategorieScontoArtFornLinked";
                        break;
                    case TipoAnagrafica.Lead:
                        RighePromozioni_Anagrafica.ViewName = "AnagraficaLeads";
                        RighePromozioni_CategoriaAnagrafica.ViewName = "CategorieClientiLinked";
                        RighePromozioni_CategoriaScontoArticolo.ViewName = "CategorieScontoArticoloLinked";
                        break;
                    default:
                        RighePromozioni_Anagrafica.ViewName = "AnagraficaClienti";
                        RighePromozioni_CategoriaAnagrafica.ViewName = "CategorieClientiLinked";
                        RighePromozioni_CategoriaScontoArticolo.ViewName = "CategorieScontoArticoloLinked";
                        break;
                }
                // Runs only for a non-null row, so the null call from OnDataLoaded keeps whatever
                // hidden TipoListino values were already there.
                ImpostaVisibilitaColonneTipoListino(riga.TipoAnagrafica);
            }
        }

        /// <summary>
        /// Sulla base del tipoAnagrafica nelle righe della promozione imposto i tipiListino da rendere visibili nel controllo TipoListino 
        /// </summary>
        /// <param name="tipoAnagrafica"></param>
        private void ImpostaVisibilitaColonneTipoListino(TipoAnagrafica tipoAnagrafica)
        {
            // The list is cleared first so that hidden values from a previous row don't
            // accumulate. An unlisted TipoAnagrafica therefore leaves every type visible.
            RighePromozioni_TipoListino.HiddenValues.Clear();
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AziendaleFornitore);
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AnagraficoFornitore);
                    break;
                case TipoAnagrafica.Fornitore:
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AziendaleCliente);
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AnagraficoCliente);
                    break;
                // Lead hides three types, leaving AziendaleCliente as the only named type still
                // selectable.
                case TipoAnagrafica.Lead:
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AziendaleFornitore);
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AnagraficoCliente);
                    RighePromozioni_TipoListino.HiddenValues.Add((int)TipoListino.AnagraficoFornitore);
                    break;
                default:
                    break;
            }
        }

        private void ImpostaViewNameListinoCliente(RigaPromozione riga)
        {
            // A null row and any non-client TipoListino fall back to the generic ListinoGriglia
            // view.
            if (riga == null)
            {
                RighePromozioni_ListinoCliente.ViewName = "ListinoGriglia";
            }
            else
            {
                switch (riga.TipoListino)
                {
                    case TipoListino.AziendaleCliente:
                        RighePromozioni_ListinoCliente.ViewName = "ListinoAziendaleCliente";
                        break;
                    case TipoListino.AnagraficoCliente:
                        RighePromozioni_ListinoCliente.ViewName = "ListinoAnagraficoCliente";
                        break;
                    default:
                        RighePromozioni_ListinoCliente.ViewName = "ListinoGriglia";
                        break;
                }
            }
        }

        private void ImpostaViewNameListinoFornitore(RigaPromozione riga)
        {
            // Same rule for suppliers: a null row and any non-supplier TipoListino fall back to
            // ListinoGrigliaFornitore.
            if (riga == null)
            {
                RighePromozioni_ListinoFornitore.ViewName = "ListinoGrigliaFornitore";
            }
            else
            {
                switch (riga.TipoListino)
                {
                    case TipoListino.AziendaleFornitore:
                        RighePromozioni_ListinoFornitore.ViewName = "ListinoAziendaleFornitore";
                        break;
                    case TipoListino.AnagraficoFornitore:
                        RighePromozioni_ListinoFornitore.ViewName = "ListinoAnagraficoFornitore";
                        break;
                    default:
                        RighePromozioni_ListinoFornitore.ViewName = "ListinoGrigliaFornitore";
                        break;
                }
            }
        }
        #endregion
    }
}
