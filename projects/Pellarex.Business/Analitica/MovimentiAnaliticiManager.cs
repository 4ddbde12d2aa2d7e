/*
 * Drives the entry form for an analytic movement: a header entity plus a grid of
 * RigaMovimentoAnalitico rows. OnInit creates the server command and sets up the control
 * descriptors: browser filters, view names, masks and read-only flags. OnDataLoaded then sets
 * editability, column visibility and labels from the loaded header. Header edits arrive in
 * OnDataChanged and row edits in OnDataSlaveChanged; both first flag the movement as manual. Row
 * edits then look up master data through mServerCommand.AlbeTor to fill unit of measure and unit
 * cost. Every unit-cost change ends in AggiornaImporto, which writes CostoVB or RicavoVB according
 * to TipoRipartizione and recomputes the header totals.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Tabelle;

using System;
using System.Collections.Generic;

using Enumeratori = Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Everything it does keys off two header values. TipologiaMovimento decides whether a row is
    /// valued by Quantita or by Ore (Ore is scaled by DIVISORE) and which grid columns are shown.
    /// TipoRipartizione decides whether amounts go to CostoVB or RicavoVB, and whether prices come
    /// from the supplier side or the customer side.
    /// </summary>
    public class MovimentiAnaliticiManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Every master-data lookup in this class goes through its AlbeTor
        /// member, so no handler below may run before OnInit has assigned it.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// Combo value that OnInit hides from TipologiaMovimento, so a user cannot pick it while
        /// the hiding lasts.
        /// </summary>
        private const int TIPOLOGIA_MOVIMENTO_NON_DEFINITO = 0;

        public MovimentiAnaliticiManager() { }

        /// <summary>
        /// Typed view of the base entity. The as-cast yields null if mEntity is of another type,
        /// and every handler below dereferences it without checking.
        /// </summary>
        public MovimentoAnaliticoEntity Entity => mEntity as MovimentoAnaliticoEntity;

        /// <summary>
        /// This descriptor and the ones below are never assigned in this class. OnInit dereferences
        /// them, so they must already be set when OnInit runs.
        /// </summary>
        public ComboControlDescriptor TipologiaMovimento { get; protected set; }

        public CodeControlDescriptor Classe { get; protected set; }

        /// <summary>
        /// The row grid; its HiddenColumns set is rebuilt by GestisciVisibilitaColonneRighe
        /// whenever the movement type or the loaded data changes.
        /// </summary>
        public GridControlDescriptor RigheMovimentoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_SottocentroSottocommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_Articolo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_Categoria { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_Operaio { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_CodCausaleAnalitica { get; protected set; }

        /// <summary>
        /// Not configured or read anywhere in this class.
        /// </summary>
        public ControlDescriptor TotaleMovimento { get; protected set; }

        public CodeControlDescriptor CodContoContabile { get; protected set; }

        /// <summary>
        /// Scale between the stored Ore value and the multiplier used for amounts. For example, Ore
        /// = 5400 gives 5400 / 3600 = 1.5, so a unit cost of 20 yields an amount of 30. A default
        /// of one unit is stored as 1 * 3600 = 3600.
        /// </summary>
        protected static readonly decimal DIVISORE = 3600M;

        public override void OnInit()
        {
            // Must come first: the handlers wired below, and all later lookups, use this command's
            // AlbeTor.
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // The hiding is undone by OnDataChanged_TipoRipartizione, which clears HiddenValues.
            // After any change of TipoRipartizione, value 0 becomes selectable again.
            this.TipologiaMovimento.HiddenValues.Add(TIPOLOGIA_MOVIMENTO_NON_DEFINITO);
            this.Classe.BrowserFilter = new Action<BrowserFilterArg>(this.Classe_BrowserFilter);
            // Deleting a row counts as a manual change, just as editing one does.
            this.RigheMovimentoAnalitico.AfterDelete = new Action<AfterDeleteArg>(this.RigheMovimentoAnalitico_AfterDelete);
            // The account mask is taken from the current user's context, so the accepted code
            // format can differ per user.
            this.RigheMovimentoAnalitico_CodContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.RigheMovimentoAnalitico_CodContoAnalitico.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            // Starting view only. AssegnaViewName, called from OnDataLoaded and on every type
            // change, replaces the view and label of this column and the category column.
            this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaArticoliServizi";
            this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieMerceologiche";
            this.RigheMovimentoAnalitico_Operaio.ViewName = "Operai";
            // Restricts the worker browser to active workers; see the filter method.
            this.RigheMovimentoAnalitico_Operaio.BrowserFilter = new Action<BrowserFilterArg>(this.RigheMovimentoAnalitico_Operaio_BrowserFilter);
            this.RigheMovimentoAnalitico_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            // The wired filter method adds no condition.
            this.RigheMovimentoAnalitico_AnagraficaLavorazioni.BrowserFilter = new Action<BrowserFilterArg>(this.RigheMovimentoAnalitico_AnagraficaLavorazioni_BrowserFilter);
            // The accounting account is shown read-only, restricted to sub-accounts and formatted
            // with the user's account mask.
            this.CodContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
            this.CodContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            this.CodContoContabile.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
            this.CodContoContabile.IsReadOnly = true;
            this.RigheMovimentoAnalitico_CodCausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
            // Causali are filtered by the header's current TipoRipartizione, read each time the
            // browser opens.
            this.RigheMovimentoAnalitico_CodCausaleAnalitica.BrowserFilter = new Action<BrowserFilterArg>(this.RigheMovimentoAnalitico_CodCausaleAnalitica_BrowserFilter);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Classe stays editable only while the movement is new (state Added). Once saved, its
            // class, and so the numbering derived from it in OnDataChanged_Classe, is locked.
            this.Classe.IsReadOnly = this.Entity.EntityState == EstroAF.CardEntityState.Added ? false : true;

            // Order matters little here, but all three steps read the freshly loaded entity: lock
            // state, grid columns, then column labels and views.
            this.GestisciEditabilitaCampi();

            this.GestisciVisibilitaColonneRighe();

            this.AssegnaViewName();
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only row items are handled. Any other item, or a null one, ends the method after the
            // base call.
            RigaMovimentoAnalitico currentRow = e.CurrentItem as RigaMovimentoAnalitico;

            if (currentRow == null)
                return;

            // Shared by the two lavorazione cases, which look up the same kind of record with a
            // different TipoArticolo.
            LavorazioniAnalitiche lavorazioniAnalitiche = null;

            // Runs before the property-specific handler. It flags the movement as manual, may fill
            // CodLineaProdotto, and defaults a zero Quantita to 1 or a zero Ore to 3600. The
            // specific handler therefore prices and computes the amount with those defaults in
            // place. For example, picking an Articolo on a fresh row with Quantita 0 looks up the
            // price for quantity 1.
            this.OnDataSlaveChanged_Default(currentRow, e.Property);

            switch (e.Property)
            {
                case nameof(RigaMovimentoAnalitico.CodContoAnalitico):
                    this.OnDataSlaveChanged_CodContoAnalitico(currentRow);
                    break;
                case nameof(RigaMovimentoAnalitico.Articolo):
                    // Servizio rows resolve the code against services; every other movement type
                    // resolves it against articles.
                    if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Servizio)
                    {
                        // The lookup result is passed on even when not found; the handler checks
                        // IsValid itself.
                        ProdottiServizi prodottiServiziEDI = AlbeTorCommon.GetProdottiServizi(this.mServerCommand.AlbeTor, currentRow.Articolo);
                        this.OnDataSlaveChanged_Servizio(currentRow, prodottiServiziEDI);
                    }
                    else
                    {
                        ProdottiArticoli prodottiArticoliEDI = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, currentRow.Articolo);
                        this.OnDataSlaveChanged_Articolo(currentRow, prodottiArticoliEDI);
                    }
                    break;
                // Direct edits of quantity, hours or unit cost only recompute the row amount; they
                // fetch nothing from master data.
                case nameof(RigaMovimentoAnalitico.Quantita):
                    this.OnDataSlaveChanged_Quantita(currentRow);
                    break;
                case nameof(RigaMovimentoAnalitico.Ore):
                    this.OnDataSlaveChanged_Ore(currentRow);
                    break;
                case nameof(RigaMovimentoAnalitico.CostoUnitario):
                    this.OnDataSlaveChanged_CostoUnitario(currentRow);
                    break;
                case nameof(RigaMovimentoAnalitico.Operaio):
                    // Picking a worker also sets the row's Ruolo and, when the worker defines one,
                    // its labour cost or revenue.
                    Personale operaioEDI = AlbeTorAnagrafica.GetPersonale(this.mServerCommand.AlbeTor, currentRow.Operaio);
                    this.OnDataSlaveChanged_Operaio(currentRow, operaioEDI);
                    break;
                case nameof(RigaMovimentoAnalitico.Ruolo):
                    RuoloPersonaleResult ruoloPersonaleResultEDI = AlbeTorTabelle.GetRuoloPersonaleResult(this.mServerCommand.AlbeTor, currentRow.Ruolo);
                    this.OnDataSlaveChanged_Ruolo(currentRow, ruoloPersonaleResultEDI);
                    break;
                case nameof(RigaMovimentoAnalitico.LavorazioneInterna):
                    // The same lookup serves internal and external work, with the TipoArticolo
                    // selecting which one.
                    lavorazioniAnalitiche = AlbeTorAnalitica.GetLavorazioniAnalitiche(this.mServerCommand.AlbeTor, currentRow.LavorazioneInterna, Enumeratori.TipoArticolo.LavorazioneInterna);
                    this.OnDataSlaveChanged_LavorazioneInterna(currentRow, lavorazioniAnalitiche);
                    break;
                case nameof(RigaMovimentoAnalitico.LavorazioneEsterna):
                    lavorazioniAnalitiche = AlbeTorAnalitica.GetLavorazioniAnalitiche(this.mServerCommand.AlbeTor, currentRow.LavorazioneEsterna, Enumeratori.TipoArticolo.LavorazioneEsterna);
                    this.OnDataSlaveChanged_LavorazioneEsterna(currentRow, lavorazioniAnalitiche);
                    break;
                case nameof(RigaMovimentoAnalitico.AnagraficaLavorazioni):
                    this.OnDataSlaveChanged_AnagraficaLavorazioni(currentRow);
                    break;
                case nameof(RigaMovimentoAnalitico.CategoriaMerceologica):
                    CategoriaMerceologica categoriaMerceologicaEDI = Pellarex.Common.AlbeTorCommon.GetCategoriaMerceologica(this.mServerCommand.AlbeTor, currentRow.CategoriaMerceologica);
                    this.OnDataSlaveChanged_CategoriaMerceologica(currentRow, categoriaMerceologicaEDI);
                    break;
                case nameof(RigaMovimentoAnalitico.Macchina):
                    // Picking a machine overwrites the unit cost with the machine's processing
                    // cost, whatever was there before.
                    Macchinario macchinarioEDI = AlbeTorTabelle.GetMacchinario(this.mServerCommand.AlbeTor, currentRow.Macchina);
                    this.OnDataSlaveChanged_Macchina(currentRow, macchinarioEDI);
                    break;
                case nameof(RigaMovimentoAnalitico.CentroLavoro):
                    this.OnDataSlaveChanged_CentroLavoro(currentRow);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Runs for every header property and flags the movement as manual for anything except
            // Commento, before the per-property handling below.
            base.OnDataChanged(e);

            this.OnDataChanged_Default(e.Property);

            switch (e.Property)
            {
                // Changing TipoRipartizione only relocks the type combo here. It does not rebuild
                // the grid columns or recompute row amounts.
                case nameof(MovimentoAnaliticoEntity.TipoRipartizione):
                    this.OnDataChanged_TipoRipartizione();
                    break;
                case nameof(MovimentoAnaliticoEntity.TipologiaMovimento):
                    this.OnDataChanged_TipologiaMovimento();
                    break;
                // Picking a class refreshes the registration number from the document numbering.
                case nameof(MovimentoAnaliticoEntity.Classe):
                    this.OnDataChanged_Classe();
                    break;
                case nameof(MovimentoAnaliticoEntity.DataRegistrazione):
                    this.OnDataChanged_DataRegistrazione();
                    break;
            }
        }

        #region BrowserFilter

        /// <summary>
        /// Requires Disattivo = false on PRDOperai, so deactivated workers do not appear in the
        /// browser.
        /// </summary>
        private void RigheMovimentoAnalitico_Operaio_BrowserFilter(BrowserFilterArg arg)
        {
            // Exlusivo per i movimenti analitici di tipo salario diretto (MOD).
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Intentionally empty hook: no condition is added to the AnagraficaFasi browser.
        /// </summary>
        private void RigheMovimentoAnalitico_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg)
        {
        }

        /// <summary>
        /// Shows only causali whose TipoRipartizione equals the header's. For example, a movement
        /// set to Costo lists only cost-type causali.
        /// </summary>
        private void RigheMovimentoAnalitico_CodCausaleAnalitica_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, this.Entity.TipoRipartizione));
        }

        private void Classe_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits classes to the header's fiscal year. EsercizioEDI must be non-null when the
            // browser opens; OnDataChanged_DataRegistrazione refreshes it when the date changes.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EsercizioEDI.CodiceEsercizio));
        }

        #endregion

        #region OnRowDeleting/OnDeleted

        /// <summary>
        /// Virtual, so derived managers can add behaviour on row deletion; this version only sets
        /// the manual flag.
        /// </summary>
        protected virtual void RigheMovimentoAnalitico_AfterDelete(AfterDeleteArg arg)
        {
            this.Entity.MovimentoManuale = true;
        }

        #endregion

        #region DataChanged Handler

        /// <summary>
        /// Commento is the only header property whose change leaves MovimentoManuale untouched.
        /// </summary>
        private void OnDataChanged_Default(string property)
        {
            if (property != nameof(this.Entity.Commento))
            {
                this.Entity.MovimentoManuale = true;
            }
        }

        protected virtual void OnDataChanged_TipoRipartizione()
        {
            // With no allocation (Nessuno) the movement type cannot be chosen. Unlike
            // GestisciEditabilitaCampi, this check ignores whether rows exist, so a
            // TipoRipartizione change can unlock the combo even when rows are present.
            this.TipologiaMovimento.IsReadOnly = this.Entity.TipoRipartizione == Enumeratori.TipoRipartoAnalitico.Nessuno;
            this.TipologiaMovimento.HiddenValues.Clear();
        }

        protected virtual void OnDataChanged_TipologiaMovimento()
        {
            // Order matters. Columns are hidden for the new type first, then the values behind
            // them are blanked on every row, then labels and views are switched.
            this.GestisciVisibilitaColonneRighe();

            this.PulisciValoriColonneNascoste();

            this.AssegnaViewName();
        }

        /// <summary>
        /// Switches the label and lookup view of the product and category columns. Servizio uses
        /// service views; credit and debit notes use article views labelled Articolo; every other
        /// type, including NonDefinito, uses article views labelled Prodotto.
        /// </summary>
        private void AssegnaViewName()
        {
            switch (this.Entity.TipologiaMovimento)
            {
                case Enumeratori.TipoMovimentoAnalitico.Servizio:
                    this.RigheMovimentoAnalitico_Articolo.Description = "Servizio";
                    this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaServizi";
                    this.RigheMovimentoAnalitico_Categoria.Description = "Cat. Servizi";
                    this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieServizi";
                    break;
                case Enumeratori.TipoMovimentoAnalitico.NotaDiAccredito:
                case Enumeratori.TipoMovimentoAnalitico.NotaDiAddebito:
                    this.RigheMovimentoAnalitico_Articolo.Description = "Articolo";
                    this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaArticoli";
                    this.RigheMovimentoAnalitico_Categoria.Description = "Cat. Merc.";
                    this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieMerceologiche";
                    break;
                default:
                    this.RigheMovimentoAnalitico_Articolo.Description = "Prodotto";
                    this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaArticoli";
                    this.RigheMovimentoAnalitico_Categoria.Description = "Cat. Merc.";
                    this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieMerceologiche";
                    break;
            }
        }

        /// <summary>
        /// Asks the numbering service for the number of this document type, date, family, register
        /// and class.
        /// </summary>
        private void OnDataChanged_Classe()
        {
            //Documento EDI.
            NumerazioneDocumento docNumero = AlbeTorCommon.GetNumerazioneDocumento(this.mServerCommand.AlbeTor,
                this.Entity.TipoDocumento,
                this.Entity.DataRegistrazione,
                this.Entity.TipoFamiglia,
                this.Entity.TipoRegistro,
                this.Entity.Classe);

            // When the numbering is not valid, NumeroRegistrazione keeps its previous value.
            if (docNumero.IsValid)
            {
                this.Entity.NumeroRegistrazione = docNumero.UltimoNumero;
            }
        }

        /// <summary>
        /// Recomputes the fiscal year from the registration date. The Classe browser filter depends
        /// on that fiscal year.
        /// </summary>
        private void OnDataChanged_DataRegistrazione()
        {
            /*Reperisce l'esercizio.*/
            if (!DBHelper.IsNullDate(this.Entity.DataRegistrazione))
            {
                this.Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, this.Entity.DataRegistrazione));
            }
        }

        #endregion

        #region DataSlaveChanged Handler

        /// <summary>
        /// Picking a work-phase code fills its description, then sets the unit cost by movement
        /// type. LavorazioneEsterna prices from purchase or sale lists. LavorazioneInterna and the
        /// labour types read costs from the internal phase record. Other types get only the
        /// description. Every path ends by recomputing the row amount.
        /// </summary>
        protected virtual void OnDataSlaveChanged_AnagraficaLavorazioni(RigaMovimentoAnalitico currentRow)
        {
            ProdottiLavorazioni prodottiLavorazioni = AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, currentRow.AnagraficaLavorazioni);

            if (prodottiLavorazioni.IsValid)
            {
                // The description is filled for any movement type, as long as the lookup is valid.
                currentRow.DescrizioneAnagraficaLavorazioni = prodottiLavorazioni.Descrizione;
            }

            if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.LavorazioneEsterna)
            {
                if (prodottiLavorazioni.IsValid)
                {
                    // A Costo allocation prices from the supplier side; any other allocation
                    // (Ricavo or Nessuno) goes to the else branch and prices from the customer
                    // side.
                    if (this.Entity.TipoRipartizione == Enumeratori.TipoRipartoAnalitico.Costo)
                    {
                        currentRow.CodUnitaMisura = prodottiLavorazioni.UnitaMisuraAcquisto;
                        // The preferred supplier wins; the last supplier is used only when the
                        // preferred one is 0. For example, preferred 0 and last 42 give 42.
                        int idFornitore = prodottiLavorazioni.FornitorePreferenziale != 0 ? prodottiLavorazioni.FornitorePreferenziale : prodottiLavorazioni.FornitoreUltimo;

                        // A unit cost already on the row is kept, so only a zero cost is replaced
                        // by the list price.
                        if (currentRow.CostoUnitario == Decimal.Zero)
                        {
                            /*NB. Il lavoro arriva gia' con il costo unitario associato.*/
                            FattoreConversioneResult fattConv = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiLavorazioni.UnitaMisuraAcquisto);
                            currentRow.CostoUnitario = GetDefaultValoreUnitario(prodottiLavorazioni.CategoriaLavorazione, this.Entity.DataRegistrazione, prodottiLavorazioni.CodiceProdotto, currentRow.Quantita, prodottiLavorazioni.UnitaMisuraAcquisto, fattConv.FattoreConversione, idFornitore, Enumeratori.TipoArticolo.LavorazioneEsterna, this.Entity.TipoRipartizione, this.Entity.TipologiaMovimento, this.Entity.CambioEDI);
                        }
                    }
                    else
                    {
                        // The customer id comes from the virtual GetIdAnagraficaCliente, which
                        // returns 0 unless a derived manager overrides it.
                        int idAnagrafica = GetIdAnagraficaCliente(currentRow);
                        currentRow.CodUnitaMisura = prodottiLavorazioni.UnitaMisuraVendita;

                        if (currentRow.CostoUnitario == Decimal.Zero)
                        {
                            FattoreConversioneResult fattConv = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiLavorazioni.UnitaMisuraVendita);
                            currentRow.CostoUnitario = GetDefaultValoreUnitarioRicavo(prodottiLavorazioni.CategoriaLavorazione, this.Entity.DataRegistrazione, prodottiLavorazioni.CodiceProdotto, currentRow.Quantita, prodottiLavorazioni.UnitaMisuraVendita, fattConv.FattoreConversione, idAnagrafica, Enumeratori.TipoArticolo.LavorazioneEsterna, this.Entity.TipoRipartizione, this.Entity.TipologiaMovimento, this.Entity.CambioEDI);
                        }
                    }

                    // Copies the work category into the LavorazioneEsterna column, but only on
                    // this valid, external path.
                    currentRow.LavorazioneEsterna = prodottiLavorazioni.CategoriaLavorazione;
                }
            }
            else if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.LavorazioneInterna ||
                     this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Manodopera ||
                     this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta)
            {
                // The internal phase record supplies both the labour cost and the machine cost;
                // which one is used depends on the movement type.
                AnagraficaFasiInterne anagraficaFasiInternEDI = AlbeTorAnagrafica.GetAnagraficaFasiInterne(mServerCommand.AlbeTor, currentRow.AnagraficaLavorazioni);

                // As with external work, a non-zero unit cost typed by the user is not
                // overwritten.
                if (currentRow.CostoUnitario == Decimal.Zero)
                {
                    if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Manodopera ||
                        this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta)
                    {
                        // Labour movements (direct or indirect) take the phase's labour cost;
                        // LavorazioneInterna takes its machine-work cost.
                        currentRow.CostoUnitario = anagraficaFasiInternEDI.CostoManodopera;
                    }
                    else
                    {
                        currentRow.CostoUnitario = anagraficaFasiInternEDI.CostoLavoroMacchina;
                    }
                    
                }

                currentRow.LavorazioneInterna = anagraficaFasiInternEDI.LavorazioneInterna;
            }

            // Runs even when nothing was found, so the amount always reflects the row's current
            // unit cost and quantity or hours.
            this.OnDataSlaveChanged_CostoUnitario(currentRow);
        }

        /// <summary>
        /// Virtual hook with no behaviour here; a category change triggers only the default
        /// handling.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CategoriaMerceologica(RigaMovimentoAnalitico currentRow, CategoriaMerceologica categoriaMerceologica)
        {            
        }

        /// <summary>
        /// An unknown machine changes nothing. A valid one overwrites the unit cost unconditionally
        /// and recomputes the amount before the work centre is copied.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Macchina(RigaMovimentoAnalitico currentRow, Macchinario macchinario)
        {
            if (macchinario.IsValid)
            {
                currentRow.CostoUnitario = macchinario.CostoLavorazione;
                this.OnDataSlaveChanged_CostoUnitario(currentRow);
                currentRow.CentroLavoro = macchinario.CentroLavoro;
            }
        }

        /// <summary>
        /// Non-virtual. External and internal work share AssegnaDefaultLavorazioni and differ only
        /// in which column triggered the lookup.
        /// </summary>
        protected void OnDataSlaveChanged_LavorazioneEsterna(RigaMovimentoAnalitico currentRow, LavorazioniAnalitiche lavorazioniAnalitiche)
        {
            if (lavorazioniAnalitiche.IsValid)
            {
                AssegnaDefaultLavorazioni(currentRow, lavorazioniAnalitiche);
            }
        }

        protected void OnDataSlaveChanged_LavorazioneInterna(RigaMovimentoAnalitico currentRow, LavorazioniAnalitiche lavorazioniAnalitiche)
        {
            if (lavorazioniAnalitiche.IsValid)
            {
                AssegnaDefaultLavorazioni(currentRow, lavorazioniAnalitiche);
            }
        }

        /// <summary>
        /// A valid role sets the hourly cost as the unit cost and recomputes the amount. An unknown
        /// role leaves the row as it is.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Ruolo(RigaMovimentoAnalitico currentRow, RuoloPersonaleResult ruoloPersonale)
        {
            if (ruoloPersonale.IsValid)
            {
                currentRow.CostoUnitario = ruoloPersonale.CostoOrario;
                currentRow.Operaio = string.Empty; //Azzero l'operaio selezionato per non sforare con i filtri.
                this.OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// A valid worker always sets the row's Ruolo. The unit cost is replaced only when the
        /// worker's cost (for Costo) or revenue (for any other allocation) is non-zero; otherwise
        /// the current unit cost stays.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Operaio(RigaMovimentoAnalitico currentRow, Personale personale)
        {
            if (personale.IsValid)
            {
                currentRow.Ruolo = personale.Ruolo;

                if (this.Entity.TipoRipartizione == Enumeratori.TipoRipartoAnalitico.Costo)
                {
                    if (personale.CostoManodopera != Decimal.Zero)
                    {
                        currentRow.CostoUnitario = personale.CostoManodopera;
                    }
                }
                else
                {
                    if (personale.RicavoManodopera != Decimal.Zero)
                    {
                        currentRow.CostoUnitario = personale.RicavoManodopera;
                    }
                }

                // Recomputes even when the unit cost was kept, since the worker change may still
                // affect the row.
                this.OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Single entry point for any unit-cost change. Derived managers can override it to change
        /// how amounts follow the unit cost.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CostoUnitario(RigaMovimentoAnalitico currentRow)
        {
            this.AggiornaImportoDaValoreUnitario(currentRow);
        }

        /// <summary>
        /// Common handling for every row edit. Edits other than Commento flag the movement as
        /// manual and may fill the product line. Edits other than Quantita or Ore may also default
        /// the row's quantity or hours.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Default(RigaMovimentoAnalitico currentRow, string property)
        {
            if (currentRow != null)
            {
                if (property != nameof(currentRow.Commento))
                {
                    this.Entity.MovimentoManuale = true;

                    // The line is filled only on new rows of a defined movement type. An edit of
                    // CodLineaProdotto itself is excluded, so a user who clears the line is not
                    // refilled at once; the next edit of another column fills it again.
                    if (currentRow.State == EstroAF.EntityState.Added &&
                        this.Entity.TipologiaMovimento != Enumeratori.TipoMovimentoAnalitico.NonDefinito &&
                        property != nameof(currentRow.CodLineaProdotto))
                    {
                        if (this.Entity.ParametriAnaliticaEDI.GestisciLineaProdotto && string.IsNullOrWhiteSpace(currentRow.CodLineaProdotto))
                        {
                            currentRow.CodLineaProdotto = this.Entity.ParametriAnaliticaEDI.CodLineaProdotto;
                        }
                    }
                }

                // The defaults are written through RunWithoutNotification rather than as ordinary
                // row edits.
                this.RunWithoutNotification(() =>
                {
                    switch (property)
                    {
                        // Editing Quantita or Ore never triggers the defaults, so the user can set
                        // either to zero.
                        case nameof(currentRow.Quantita):
                        case nameof(currentRow.Ore):
                            break;
                        default:
                            // These types are valued by quantity, and a zero Quantita becomes 1.
                            // Every other type is valued by hours, and a zero Ore becomes 1 *
                            // DIVISORE = 3600, one unit after scaling.
                            if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.NotaDiAccredito ||
                                this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.NotaDiAddebito ||
                                this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.LavorazioneEsterna ||
                                this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.MovimentoDiMagazzino ||
                                this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Servizio)
                            {
                                if (currentRow.Quantita == Decimal.Zero)
                                {
                                    currentRow.Quantita = Decimal.One;
                                }
                            }
                            else if (currentRow.Ore == 0)
                            {
                                currentRow.Ore = (int)(Decimal.One * DIVISORE);
                            }
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Hours edits recompute the amount through the hour formula whatever the movement type.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Ore(RigaMovimentoAnalitico currentRow)
        {
            this.AggiornaImportoDaOre(currentRow);
        }

        /// <summary>
        /// Quantity edits recompute the amount through the quantity formula whatever the movement
        /// type.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Quantita(RigaMovimentoAnalitico currentRow)
        {
            this.AggiornaImportoDaQuantita(currentRow);
        }

        /// <summary>
        /// An unknown service leaves the row as it is. A valid one fills line, category and
        /// description, then prices the row according to TipoRipartizione. Unlike the lavorazione
        /// handlers, it overwrites any existing unit cost.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Servizio(RigaMovimentoAnalitico currentRow, ProdottiServizi prodottiServiziEDI)
        {
            if (prodottiServiziEDI.IsValid)
            {
                this.RunWithoutNotification(() =>
                {
                    currentRow.CodLineaProdotto = prodottiServiziEDI.LineaProdotto;
                    currentRow.CategoriaMerceologica = prodottiServiziEDI.CategoriaServizi;
                    currentRow.DescrizioneMatServLav = prodottiServiziEDI.Descrizione;

                    // With TipoRipartizione Nessuno neither case matches. The unit of measure and
                    // unit cost stay as they are, apart from the base-unit fallback below.
                    switch (this.Entity.TipoRipartizione)
                    {
                        case Enumeratori.TipoRipartoAnalitico.Costo:
                            currentRow.CodUnitaMisura = prodottiServiziEDI.UnitaMisuraAcquisto;
                            int idFornitore = prodottiServiziEDI.FornitorePreferenziale != 0 ? prodottiServiziEDI.FornitorePreferenziale : prodottiServiziEDI.FornitoreUltimo;
                            // The conversion factor is looked up for the row's code and the
                            // purchase unit, and is passed to the price lookup.
                            FattoreConversioneResult fattConv = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiServiziEDI.UnitaMisuraAcquisto);
                            // An invalid price gives 0, so picking a service without a matching
                            // price list sets the unit cost to zero.
                            currentRow.CostoUnitario = GetDefaultValoreUnitario(prodottiServiziEDI.CategoriaServizi, this.Entity.DataRegistrazione, prodottiServiziEDI.CodiceProdotto, currentRow.Quantita, prodottiServiziEDI.UnitaMisuraAcquisto, fattConv.FattoreConversione, idFornitore, prodottiServiziEDI.TipoProdotto, this.Entity.TipoRipartizione, this.Entity.TipologiaMovimento, this.Entity.CambioEDI);
                            break;
                        case Enumeratori.TipoRipartoAnalitico.Ricavo:
                            int idAnagrafica = GetIdAnagraficaCliente(currentRow);
                            currentRow.CodUnitaMisura = prodottiServiziEDI.UnitaMisuraVendita;
                            // fattConv was declared in the Costo section. Switch sections share
                            // one scope, so it is visible here and is assigned before use.
                            fattConv = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiServiziEDI.UnitaMisuraVendita);
                            currentRow.CostoUnitario = GetDefaultValoreUnitarioRicavo(prodottiServiziEDI.CategoriaServizi, this.Entity.DataRegistrazione, prodottiServiziEDI.CodiceProdotto, currentRow.Quantita, prodottiServiziEDI.UnitaMisuraVendita, fattConv.FattoreConversione, idAnagrafica, prodottiServiziEDI.TipoProdotto, this.Entity.TipoRipartizione, this.Entity.TipologiaMovimento, this.Entity.CambioEDI);
                            break;
                    }

                    // Falls back to the base unit when the purchase or sale unit is empty, or when
                    // no pricing case ran.
                    if (string.IsNullOrWhiteSpace(currentRow.CodUnitaMisura))
                    {
                        currentRow.CodUnitaMisura = prodottiServiziEDI.UnitaMisuraBase;
                    }
                });

                // Runs outside the wrapper, so the new unit cost flows through the usual
                // recomputation of amount and totals.
                this.OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Mirror of the service handler for articles. It reads CategoriaMerceologica instead of
        /// CategoriaServizi and also overwrites any existing unit cost when the article is valid.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Articolo(RigaMovimentoAnalitico currentRow, ProdottiArticoli prodottiArticoliEDI)
        {
            if (prodottiArticoliEDI.IsValid)
            {
                this.RunWithoutNotification(() =>
                {
                    currentRow.CodLineaProdotto = prodottiArticoliEDI.LineaProdotto;
                    currentRow.CategoriaMerceologica = prodottiArticoliEDI.CategoriaMerceologica;
                    currentRow.DescrizioneMatServLav = prodottiArticoliEDI.Descrizione;

                    switch (this.Entity.TipoRipartizione)
                    {
                        case Enumeratori.TipoRipartoAnalitico.Costo:
                            currentRow.CodUnitaMisura = prodottiArticoliEDI.UnitaMisuraAcquisto;
                            int idFornitore = prodottiArticoliEDI.FornitorePreferenziale != 0 ? prodottiArticoliEDI.FornitorePreferenziale : prodottiArticoliEDI.FornitoreUltimo;
                            FattoreConversioneResult fattConv = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiArticoliEDI.UnitaMisuraAcquisto);
                            currentRow.CostoUnitario = GetDefaultValoreUnitario(prodottiArticoliEDI.CategoriaMerceologica, this.Entity.DataRegistrazione, prodottiArticoliEDI.CodiceProdotto, currentRow.Quantita, prodottiArticoliEDI.UnitaMisuraAcquisto, fattConv.FattoreConversione, idFornitore, prodottiArticoliEDI.TipoProdotto, this.Entity.TipoRipartizione, this.Entity.TipologiaMovimento, this.Entity.CambioEDI);
                            break;
                        case Enumeratori.TipoRipartoAnalitico.Ricavo:
                            int idAnagrafica = GetIdAnagraficaCliente(currentRow);
                            currentRow.CodUnitaMisura = prodottiArticoliEDI.UnitaMisuraVendita;
                            fattConv = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, currentRow.Articolo, prodottiArticoliEDI.UnitaMisuraVendita);
                            currentRow.CostoUnitario = GetDefaultValoreUnitarioRicavo(prodottiArticoliEDI.CategoriaMerceologica, this.Entity.DataRegistrazione, prodottiArticoliEDI.CodiceProdotto, currentRow.Quantita, prodottiArticoliEDI.UnitaMisuraVendita, fattConv.FattoreConversione, idAnagrafica, prodottiArticoliEDI.TipoProdotto, this.Entity.TipoRipartizione, this.Entity.TipologiaMovimento, this.Entity.CambioEDI);
                            break;
                    }

                    if (string.IsNullOrWhiteSpace(currentRow.CodUnitaMisura))
                    {
                        currentRow.CodUnitaMisura = prodottiArticoliEDI.UnitaMisuraBase;
                    }
                });

                this.OnDataSlaveChanged_CostoUnitario(currentRow);
            }
        }

        /// <summary>
        /// Clearing the code clears its description. Otherwise the description comes from the last
        /// browser pick. If there was none, for example because the code was only typed, the old
        /// description stays.
        /// </summary>
        private void OnDataSlaveChanged_CodContoAnalitico(RigaMovimentoAnalitico currentRow)
        {
            if (string.IsNullOrWhiteSpace(currentRow.CodContoAnalitico))
            {
                currentRow.DescrizioneContoAnalitico = string.Empty;
            }
            else if(this.RigheMovimentoAnalitico_CodContoAnalitico.LastBrowserResult != null)
            {
                currentRow.DescrizioneContoAnalitico = this.RigheMovimentoAnalitico_CodContoAnalitico.LastBrowserResult.Description;
            }
        }

        /// <summary>
        /// Virtual hook with no behaviour here.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CentroLavoro(RigaMovimentoAnalitico currentRow)
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reverse of the amount calculation: it derives the unit value from the row amount
        /// (CostoVB + RicavoVB). For example, with hours 45 / (5400 / 3600) = 30, and with quantity
        /// 100 / 4 = 25. An hour-based type with Ore 0 but a non-zero Quantita changes nothing.
        /// </summary>
        protected void AggiornaValoreUnitario(RigaMovimentoAnalitico currentRow)
        {
            if (currentRow.Quantita != Decimal.Zero || currentRow.Ore != 0)
            {
                // Sums both amount columns, so whichever one the row carries counts.
                decimal valore = currentRow.CostoVB + currentRow.RicavoVB;

                if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.LavorazioneInterna ||
                    this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Manodopera ||
                    this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta)
                {
                    if (currentRow.Ore != 0)
                    {
                        currentRow.CostoUnitario = valore / ((Decimal)((Decimal)currentRow.Ore / DIVISORE));
                    }
                }
                else
                {
                    if (currentRow.Quantita != Decimal.Zero)
                    {
                        currentRow.CostoUnitario = valore / currentRow.Quantita;
                    }
                }
            }
            else
            {
                // With neither quantity nor hours, the amount becomes the unit value and the count
                // is set to one unit: Ore = 3600 for hour-based types, Quantita = 1 otherwise.
                currentRow.CostoUnitario = currentRow.CostoVB + currentRow.RicavoVB;
                if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.LavorazioneInterna ||
                    this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Manodopera ||
                    this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta)
                {
                    currentRow.Ore = (int)(Decimal.One * DIVISORE); 
                } 
                else
                {
                    currentRow.Quantita = Decimal.One;
                }
            }
        }

        /// <summary>
        /// Shared by the internal and external work handlers. A zero unit cost takes the record's
        /// cost before the amount is recomputed. Only external work also copies its unit of
        /// measure.
        /// </summary>
        protected virtual void AssegnaDefaultLavorazioni(RigaMovimentoAnalitico currentRow, LavorazioniAnalitiche lavorazioni)
        {
            if (currentRow.CostoUnitario == Decimal.Zero)
            {
                currentRow.CostoUnitario = lavorazioni.CostoUnitario;
            }

            this.OnDataSlaveChanged_CostoUnitario(currentRow);

            if (lavorazioni.TipologiaArticolo == Enumeratori.TipoArticolo.LavorazioneEsterna)
            {
                currentRow.CodUnitaMisura = lavorazioni.UnitaMisura;
            }
        }

        /// <summary>
        /// The movement type is locked when there is no allocation or when the movement already has
        /// rows. For example, with a single row present the user cannot switch from Manodopera to
        /// Servizio.
        /// </summary>
        protected virtual void GestisciEditabilitaCampi()
        {
            this.TipologiaMovimento.IsReadOnly = this.Entity.TipoRipartizione == Enumeratori.TipoRipartoAnalitico.Nessuno ||
                                                 this.Entity.GetRigheMovimentoAnalitico().Count != 0;
        }

        /// <summary>
        /// Rebuilds the hidden-column set from scratch each time: optional feature columns first,
        /// then the columns that do not apply to the movement type, then the amount column of the
        /// unused allocation side.
        /// </summary>
        protected virtual void GestisciVisibilitaColonneRighe()
        {
            //Linea prodotto.
            this.RigheMovimentoAnalitico.HiddenColumns.Clear();

            if (this.Entity.ParametriAnaliticaEDI.GestisciLineaProdotto)
            {
                this.RigheMovimentoAnalitico.HiddenColumns.Remove("CodLineaProdotto");
            }
            else
            {
                this.RigheMovimentoAnalitico.HiddenColumns.Add("CodLineaProdotto");
            }

            //Unita' business.
            if (this.Entity.ParametriAnaliticaEDI.GestisciUnitaBusiness)
            {
                this.RigheMovimentoAnalitico.HiddenColumns.Remove("CodUnitaBusiness");
            }
            else
            {
                this.RigheMovimentoAnalitico.HiddenColumns.Add("CodUnitaBusiness");
            }

            // Articolo has no case here, so for that type only the feature and allocation columns
            // can be hidden.
            switch (this.Entity.TipologiaMovimento)
            {
                case Enumeratori.TipoMovimentoAnalitico.Servizio:
                case Enumeratori.TipoMovimentoAnalitico.NotaDiAccredito:
                case Enumeratori.TipoMovimentoAnalitico.NotaDiAddebito:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneInterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneEsterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ruolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Operaio");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Macchina");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ore");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("AnagraficaLavorazioni");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("DescrizioneAnagraficaLavorazioni");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CentroLavoro");
                    break;
                // Labour rows are hour-based, so the product, quantity, unit and machine columns
                // are hidden.
                case Enumeratori.TipoMovimentoAnalitico.Manodopera:
                case Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Articolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("DescrizioneMatServLav");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Quantita");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CodUnitaMisura");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CategoriaMerceologica");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneEsterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Macchina");
                    break;
                case Enumeratori.TipoMovimentoAnalitico.LavorazioneInterna:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Articolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("DescrizioneMatServLav");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Quantita");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CodUnitaMisura");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CategoriaMerceologica");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneEsterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ruolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Operaio");
                    break;
                // External work keeps Quantita and the unit of measure visible but hides the hours
                // and people columns.
                case Enumeratori.TipoMovimentoAnalitico.LavorazioneEsterna:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Articolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("DescrizioneMatServLav");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CategoriaMerceologica");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneInterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ruolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Operaio");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Macchina");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ore");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CentroLavoro");
                    break;
                case Enumeratori.TipoMovimentoAnalitico.MovimentoDiMagazzino:
                case Enumeratori.TipoMovimentoAnalitico.NonDefinito:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneInterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("LavorazioneEsterna");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ruolo");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Operaio");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Macchina");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("Ore");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("AnagraficaLavorazioni");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("DescrizioneAnagraficaLavorazioni");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CentroLavoro");
                    break;
            }

            // Costo shows only CostoVB, Ricavo shows only RicavoVB, and any other allocation hides
            // both.
            switch (this.Entity.TipoRipartizione)
            {
                case Enumeratori.TipoRipartoAnalitico.Costo:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("RicavoVB");
                    break;
                case Enumeratori.TipoRipartoAnalitico.Ricavo:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CostoVB");
                    break;
                default:
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("RicavoVB");
                    this.RigheMovimentoAnalitico.HiddenColumns.Add("CostoVB");
                    break;
            }
        }

        /// <summary>
        /// Customer id used for revenue pricing. It returns 0 here; derived managers override it to
        /// supply a real customer.
        /// </summary>
        protected virtual int GetIdAnagraficaCliente(RigaMovimentoAnalitico currentRow)
        {
            return 0;
        }

        /// <summary>
        /// Runs on every movement-type change. On each row it blanks the values behind columns that
        /// GestisciVisibilitaColonneRighe hides for the same type, except description columns. For
        /// Articolo it also blanks the labour and work fields, even though that type hides none of
        /// them.
        /// </summary>
        private void PulisciValoriColonneNascoste()
        {
            foreach (RigaMovimentoAnalitico current in this.Entity.GetRigheMovimentoAnalitico<RigaMovimentoAnalitico>())
            {
                switch (this.Entity.TipologiaMovimento)
                {
                    case Enumeratori.TipoMovimentoAnalitico.Articolo:
                    case Enumeratori.TipoMovimentoAnalitico.Servizio:
                    case Enumeratori.TipoMovimentoAnalitico.NotaDiAccredito:
                    case Enumeratori.TipoMovimentoAnalitico.NotaDiAddebito:
                        current.LavorazioneInterna = String.Empty;
                        current.LavorazioneEsterna = String.Empty;
                        current.Ruolo = String.Empty;
                        current.Operaio = String.Empty;
                        current.Macchina = String.Empty;
                        current.Ore = 0;
                        current.AnagraficaLavorazioni = String.Empty;
                        current.CentroLavoro = String.Empty;
                        break;
                    case Enumeratori.TipoMovimentoAnalitico.Manodopera:
                    case Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta:
                        current.Articolo = String.Empty;
                        current.Quantita = Decimal.Zero;
                        current.CodUnitaMisura = String.Empty;
                        current.CategoriaMerceologica = String.Empty;
                        current.LavorazioneEsterna = String.Empty;
                        current.Macchina = String.Empty;
                        break;
                    case Enumeratori.TipoMovimentoAnalitico.LavorazioneInterna:
                        current.Articolo = String.Empty;
                        current.Quantita = Decimal.Zero;
                        current.CodUnitaMisura = String.Empty;
                        current.CategoriaMerceologica = String.Empty;
                        current.LavorazioneEsterna = String.Empty;
                        current.Ruolo = String.Empty;
                        current.Operaio = String.Empty;
                        break;
                    case Enumeratori.TipoMovimentoAnalitico.LavorazioneEsterna:
                        current.Articolo = String.Empty;
                        current.CategoriaMerceologica = String.Empty;
                        current.LavorazioneInterna = String.Empty;
                        current.Ruolo = String.Empty;
                        current.Operaio = String.Empty;
                        current.Macchina = String.Empty;
                        current.Ore = 0;
                        current.CentroLavoro = String.Empty;
                        break;
                    case Enumeratori.TipoMovimentoAnalitico.MovimentoDiMagazzino:
                    case Enumeratori.TipoMovimentoAnalitico.NonDefinito:
                        current.LavorazioneInterna = String.Empty;
                        current.LavorazioneEsterna = String.Empty;
                        current.Ruolo = String.Empty;
                        current.Operaio = String.Empty;
                        current.Macchina = String.Empty;
                        current.Ore = 0;
                        current.AnagraficaLavorazioni = String.Empty;
                        current.CentroLavoro = String.Empty;
                        break;
                }
            }
        }

        /// <summary>
        /// Hour-based types (internal work and both labour types) compute the amount from Ore;
        /// every other type computes it from Quantita.
        /// </summary>
        private void AggiornaImportoDaValoreUnitario(RigaMovimentoAnalitico currentRow)
        {
            if (this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.LavorazioneInterna ||
                this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.Manodopera ||
                this.Entity.TipologiaMovimento == Enumeratori.TipoMovimentoAnalitico.ManodoperaIndiretta)
            {
                this.AggiornaImportoDaOre(currentRow);
            }
            else
            {
                this.AggiornaImportoDaQuantita(currentRow);
            }
        }

        /// <summary>
        /// Amount = unit cost × quantity, rounded by the base currency of the header's exchange.
        /// For example, 12.5 × 3 = 37.5 before rounding.
        /// </summary>
        private void AggiornaImportoDaQuantita(RigaMovimentoAnalitico currentRow)
        {
            decimal importo = this.Entity.CambioEDI.ValutaBase.Arrotonda(currentRow.CostoUnitario * currentRow.Quantita);
            this.AggiornaImporto(currentRow, importo);
        }

        private void AggiornaImportoDaOre(RigaMovimentoAnalitico currentRow)
        {
            // Multiplies before dividing by DIVISORE. For example, 20 × 5400 / 3600 = 30 before
            // rounding in the base currency.
            decimal importo = this.Entity.CambioEDI.ValutaBase.Arrotonda(currentRow.CostoUnitario * currentRow.Ore / DIVISORE);
            this.AggiornaImporto(currentRow, importo);
        }

        /// <summary>
        /// Costo writes CostoVB; any other allocation, Nessuno included, writes RicavoVB. The
        /// header totals are then recalculated.
        /// </summary>
        private void AggiornaImporto(RigaMovimentoAnalitico currentRow, decimal importo)
        {
            if (this.Entity.TipoRipartizione == Enumeratori.TipoRipartoAnalitico.Costo)
            {
                currentRow.CostoVB = importo;
            }
            else
            {
                currentRow.RicavoVB = importo;
            }

            this.RunWithoutNotification(() =>
            {
                this.Entity.CalcolaTotali();
            });
        }

        /// <summary>
        /// Supplier-side price lookup. An invalid result returns 0, so the caller's unit cost
        /// becomes zero rather than keeping a stale value.
        /// </summary>
        private decimal GetDefaultValoreUnitario(string categoriaMerceologica, DateTime dataRegistrazione, string codiceProdotto, decimal quantita, string unitaMisura, decimal fattoreConversione, int idFornitore, Enumeratori.TipoArticolo tipoProdotto, Enumeratori.TipoRipartoAnalitico tipoRiparto, Enumeratori.TipoMovimentoAnalitico tipoMovimentoAnalitico, Cambio cambio)
        {
            PrezziScontiProdottoRigaDocumento prezzo = AlbeTorCommon.GetPrezziScontiProdotto(this.mServerCommand.AlbeTor, categoriaMerceologica, dataRegistrazione, codiceProdotto, quantita, unitaMisura, fattoreConversione, idFornitore, tipoProdotto, tipoRiparto, tipoMovimentoAnalitico, cambio);

            if (!prezzo.IsValid)
            {
                return Decimal.Zero;
            }

            return prezzo.ValoreUnitario;
        }

        /// <summary>
        /// Customer-side price lookup. It passes TipoAnagrafica.Cliente with the given id (0 unless
        /// GetIdAnagraficaCliente is overridden); an invalid result returns 0.
        /// </summary>
        private decimal GetDefaultValoreUnitarioRicavo(string categoriaMerceologica, DateTime dataRegistrazione, string codiceProdotto, decimal quantita, string unitaMisura, decimal fattoreConversione, int idAnagrafica, Enumeratori.TipoArticolo tipoProdotto, Enumeratori.TipoRipartoAnalitico tipoRiparto, Enumeratori.TipoMovimentoAnalitico tipoMovimentoAnalitico, Cambio cambio)
        {
            PrezziScontiProdottoRigaDocumento prezzo = AlbeTorCommon.GetPrezziScontiProdotto(this.mServerCommand.AlbeTor, categoriaMerceologica, dataRegistrazione, codiceProdotto, quantita, unitaMisura, fattoreConversione, Enumeratori.TipoAnagrafica.Cliente, idAnagrafica, tipoProdotto, tipoRiparto, tipoMovimentoAnalitico, cambio);

            if (!prezzo.IsValid)
            {
                return Decimal.Zero;
            }

            return prezzo.ValoreUnitario;
        }

        #endregion
    }
}
