/*
 * Runs the screen logic of a wizard that applies a variation to price lists ("listini"). It reacts
 * to wizard actions and to changes of properties on a VariazioneListiniEntity. It does this by
 * switching control descriptors between read-only and editable, zeroing paired amount and
 * percentage fields, hiding or showing grid columns, and adding filters to lookup browsers. OnInit
 * assigns lookup views, creates the server command and wires the grid and browser callbacks.
 * OnDataLoaded then sets the first read-only layout, and OnDataChanged dispatches each later
 * change by property name. The currency and save-list handlers call the server through
 * mServerCommand, so OnInit must have run before any data change reaches them.
 */
namespace Pellarex.Listini;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System.Collections.Generic;

/// <summary>
/// Descrizione di riepilogo per ValiazioneListiniManager
/// </summary>
public class VariazioneListiniManager : UIManagerBase
{
  /// <summary>
  /// Does no work; the server command and every callback are set up in OnInit instead.
  /// </summary>
  public VariazioneListiniManager()
  {
  }

  /// <summary>
  /// Metodo invocato su un'azione dell'utente.
  /// Serve a bloccare le azioni non abilitate rispetto all'attuale stato del wizard
  /// </summary>
  protected override bool OnAllowAction(string action)
  {
    // Returning false refuses the action. "Select" and "Unselect" are refused in every state.
    // "LastPhase" is refused only while CurrentState is "Filtri" or "Impostazioni". Any other
    // action, and LastPhase in any other state, reaches the final return true.
    switch (action)
    {
      case "Unselect":
      case "Select":
        return false;
      case "LastPhase":
        // Example: in state "Filtri" a LastPhase request returns false; in state "ListaControllo"
        // the case breaks and the method returns true.
        if (Entity.CurrentState == "Filtri" || Entity.CurrentState == "Impostazioni")
        {
          return false;
        }
        break;
    }
    return true;
  }

  /// <summary>
  /// Metodo invocato a seguito di un'azione dell'utente
  /// </summary>
  protected override void OnAfterAction(string action)
  {
    // The base handling runs first, so the state check below reads CurrentState as it stands after
    // the base class has processed the action.
    base.OnAfterAction(action);
    // Only a forward step that lands on "ListaControllo" turns off ShowPositiveResult on the
    // ListaControllo descriptor; going back, or moving to any other state, leaves it unchanged.
    if (action == "NextPhase" && Entity.CurrentState == "ListaControllo")
    {
      ListaControllo.ShowPositiveResult = false;
    }
  }

  /// <summary>
  /// Metodo invocato a seguito della modifica di un property dentro l'entita'
  /// </summary>
  protected override void OnDataChanged(DataChangedEventArgs e)
  {
    // The switch is on the changed property's name as a string, so each case label must match the
    // entity property name exactly; a name with no case is ignored.
    switch (e.Property)
    {
      case "DescrizioneListinoSalvataggio":
        this.OnDataChanged_DescrizioneListinoSalvataggio();
        break;
      case "Divisa":
        this.OnDataChanged_Divisa();
        break;
      case "TipoListinoSalvataggio":
        this.AbilitaListiniSalvataggio();
        break;
      case "TipoSelezioneDati":
        // Choosing TuttiListini clears the selected list and validity to 0 and locks both lookups.
        // Any other choice unlocks them but keeps whatever values they already hold.
        if (this.Entity.TipoSelezioneDati == TipoListino.TuttiListini)
        {
          this.Entity.ListinoSelezione = 0;
          this.CodListinoSelezione.IsReadOnly = true;
          this.Entity.ValiditaSelezione = 0;
          this.ValiditaSelezione.IsReadOnly = true;
        }
        else
        {
          this.CodListinoSelezione.IsReadOnly = false;
          this.ValiditaSelezione.IsReadOnly = false;
        }
        break;
      case "TipoListinoImportoBase":
        // With a base amount taken from a list value, the list and validity lookups become
        // editable, and the currency lookup is locked once a base list (non-zero id) has been
        // chosen.
        if (this.Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.ValoreListino)
        {
          this.CodListinoImportoBase.IsReadOnly = false;
          this.ValiditaImportoBase.IsReadOnly = false;
          this.CodDivisa.IsReadOnly = this.Entity.DescrizioneListinoImportoBase != 0;
          if (Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.VenditaDeposito
              || Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.AcquistoDeposito)
          {
            this.Magazzino.IsReadOnly = false;
          }
          else
          {
            this.Magazzino.IsReadOnly = true;
          }
        }
        else
        {
          // Any other base-amount kind drops the base list, resets the currency to the current
          // user's base currency, and locks and zeroes the list and validity lookups.
          this.Entity.DescrizioneListinoImportoBase = 0;
          this.Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
          this.CodListinoImportoBase.IsReadOnly = true;
          this.ValiditaImportoBase.IsReadOnly = true;
          this.Entity.ValiditaImportoBase = 0;
          this.Entity.DescrizioneListinoImportoBase = 0;
          // DescrizioneListinoImportoBase has just been set to 0, so this comparison leaves the
          // currency lookup editable in this branch.
          this.CodDivisa.IsReadOnly = this.Entity.DescrizioneListinoImportoBase != 0;
          // The warehouse lookup is editable only for the two deposit kinds (VenditaDeposito,
          // AcquistoDeposito) and is locked for every other base-amount kind.
          if (Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.VenditaDeposito
              || Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.AcquistoDeposito)
          {
            this.Magazzino.IsReadOnly = false;
          }
          else
          {
            this.Magazzino.IsReadOnly = true;
          }
        }
        break;
      case "IncludiArticoli":
        // AbilitaCampiContainer writes its flag straight into IsReadOnly, so the negated Includi
        // flag makes a section editable exactly when it is included. Example: IncludiArticoli true
        // gives false, and the article filter fields become editable.
        this.AbilitaCampiContainer(!this.Entity.IncludiArticoli, NomeAccordium.Articoli);
        break;
      case "IncludiServizi":
        this.AbilitaCampiContainer(!this.Entity.IncludiServizi, NomeAccordium.Servizi);
        break;
      case "IncludiLavorazioni":
        this.AbilitaCampiContainer(!this.Entity.IncludiLavorazioni, NomeAccordium.Lavorazioni);
        break;
      case "ArrotondamentoFisso":
        // Passed without negation: true unlocks the fixed-rounding control and locks the general
        // rounding control, and false does the reverse (see the Arrotondamenti case in
        // AbilitaCampiContainer).
        this.AbilitaCampiContainer(this.Entity.ArrotondamentoFisso, NomeAccordium.Arrotondamenti);
        break;
      case "NumeroDecimaliArrotondamentoFisso":
        // The property name is passed on so the entity can tell which decimal-count field changed
        // and update the matching description.
        Entity.AggiornaDescrizioneDecimali(e.Property);
        break;
      case "NumeroDecimali1":
      case "NumeroDecimali2":
      case "NumeroDecimali3":
      case "NumeroDecimali4":
      case "NumeroDecimali5":
      case "NumeroDecimali6":
      case "NumeroDecimali7":
        // The seven numbered decimal-count fields share the same entity call, each identified by
        // its own property name.
        Entity.AggiornaDescrizioneDecimali(e.Property);
        break;
      case "ArticoloImportoTipoOperazione":
        // Operation type 0 keeps the amount control editable and zeroes the percentage; any
        // non-zero type locks the amount control and zeroes the amount value. The percentage
        // control is unlocked either way. Example: type 0 → ArticoloImportoPercentuale = 0; type 1
        // → ArticoloListinoImporto locked and ArticoloImportoValore = 0.
        this.ArticoloListinoImporto.IsReadOnly = this.Entity.ArticoloImportoTipoOperazione != 0;
        this.ArticoloListinoPercentuale.IsReadOnly = false;
        if (this.Entity.ArticoloImportoTipoOperazione == 0)
        {
          this.Entity.ArticoloImportoPercentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ArticoloImportoValore = decimal.Zero;
        }
        break;
      case "ArticoloImportoScontoTipoOperazione":
        // The same 0 / non-zero rule applies to the article discount amount and, in the next four
        // cases, to article discounts 1 to 4, each pairing its own Importo control with its own
        // Valore and Percentuale fields.
        this.ArticoloScontoImporto.IsReadOnly = this.Entity.ArticoloImportoScontoTipoOperazione != 0;
        this.ArticoloScontoPercentuale.IsReadOnly = false;
        if (this.Entity.ArticoloImportoScontoTipoOperazione == 0)
        {
          this.Entity.ArticoloImportoScontoPercentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ArticoloImportoScontoValore = decimal.Zero;
        }
        break;
      case "ArticoloSconto1TipoOperazione":
        this.ArticoloSconto1Importo.IsReadOnly = this.Entity.ArticoloSconto1TipoOperazione != 0;
        this.ArticoloSconto1Percentuale.IsReadOnly = false;
        if (this.Entity.ArticoloSconto1TipoOperazione == 0)
        {
          this.Entity.ArticoloSconto1Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ArticoloSconto1Valore = decimal.Zero;
        }
        break;
      case "ArticoloSconto2TipoOperazione":
        this.ArticoloSconto2Importo.IsReadOnly = this.Entity.ArticoloSconto2TipoOperazione != 0;
        this.ArticoloSconto2Percentuale.IsReadOnly = false;
        if (this.Entity.ArticoloSconto2TipoOperazione == 0)
        {
          this.Entity.ArticoloSconto2Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ArticoloSconto2Valore = decimal.Zero;
        }
        break;
      case "ArticoloSconto3TipoOperazione":
        this.ArticoloSconto3Importo.IsReadOnly = this.Entity.ArticoloSconto3TipoOperazione != 0;
        this.ArticoloSconto3Percentuale.IsReadOnly = false;
        if (this.Entity.ArticoloSconto3TipoOperazione == 0)
        {
          this.Entity.ArticoloSconto3Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ArticoloSconto3Valore = decimal.Zero;
        }
        break;
      case "ArticoloSconto4TipoOperazione":
        this.ArticoloSconto4Importo.IsReadOnly = this.Entity.ArticoloSconto4TipoOperazione != 0;
        this.ArticoloSconto4Percentuale.IsReadOnly = false;
        if (this.Entity.ArticoloSconto4TipoOperazione == 0)
        {
          this.Entity.ArticoloSconto4Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ArticoloSconto4Valore = decimal.Zero;
        }
        break;
      case "ServizioImportoTipoOperazione":
        // Services repeat the article rule field by field: type 0 clears the percentage, and a
        // non-zero type locks the amount control and clears the amount value.
        this.ServizioListinoImporto.IsReadOnly = this.Entity.ServizioImportoTipoOperazione != 0;
        this.ServizioListinoPercentuale.IsReadOnly = false;
        if (this.Entity.ServizioImportoTipoOperazione == 0)
        {
          this.Entity.ServizioImportoPercentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ServizioImportoValore = decimal.Zero;
        }
        break;
      case "ServizioImportoScontoTipoOperazione":
        this.ServizioScontoImporto.IsReadOnly = this.Entity.ServizioImportoScontoTipoOperazione != 0;
        this.ServizioScontoPercentuale.IsReadOnly = false;
        if (this.Entity.ServizioImportoScontoTipoOperazione == 0)
        {
          this.Entity.ServizioImportoScontoPercentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ServizioImportoScontoValore = decimal.Zero;
        }
        break;
      case "ServizioSconto1TipoOperazione":
        this.ServizioSconto1Importo.IsReadOnly = this.Entity.ServizioSconto1TipoOperazione != 0;
        this.ServizioSconto1Percentuale.IsReadOnly = false;
        if (this.Entity.ServizioSconto1TipoOperazione == 0)
        {
          this.Entity.ServizioSconto1Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ServizioSconto1Valore = decimal.Zero;
        }
        break;
      case "ServizioSconto2TipoOperazione":
        this.ServizioSconto2Importo.IsReadOnly = this.Entity.ServizioSconto2TipoOperazione != 0;
        this.ServizioSconto2Percentuale.IsReadOnly = false;
        if (this.Entity.ServizioSconto2TipoOperazione == 0)
        {
          this.Entity.ServizioSconto2Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ServizioSconto2Valore = decimal.Zero;
        }
        break;
      case "ServizioSconto3TipoOperazione":
        this.ServizioSconto3Importo.IsReadOnly = this.Entity.ServizioSconto3TipoOperazione != 0;
        this.ServizioSconto3Percentuale.IsReadOnly = false;
        if (this.Entity.ServizioSconto3TipoOperazione == 0)
        {
          this.Entity.ServizioSconto3Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ServizioSconto3Valore = decimal.Zero;
        }
        break;
      case "ServizioSconto4TipoOperazione":
        this.ServizioSconto4Importo.IsReadOnly = this.Entity.ServizioSconto4TipoOperazione != 0;
        this.ServizioSconto4Percentuale.IsReadOnly = false;
        if (this.Entity.ServizioSconto4TipoOperazione == 0)
        {
          this.Entity.ServizioSconto4Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.ServizioSconto4Valore = decimal.Zero;
        }
        break;
      case "LavorazioneImportoTipoOperazione":
        // Processing ("Lavorazione") fields follow the same rule; only the type of the changed
        // field is read, and the other sections are untouched.
        this.LavorazioneListinoImporto.IsReadOnly = this.Entity.LavorazioneImportoTipoOperazione != 0;
        this.LavorazioneListinoPercentuale.IsReadOnly = false;
        if (this.Entity.LavorazioneImportoTipoOperazione == 0)
        {
          this.Entity.LavorazioneImportoPercentuale = decimal.Zero;
        }
        else
        {
          this.Entity.LavorazioneImportoValore = decimal.Zero;
        }
        break;
      case "LavorazioneImportoScontoTipoOperazione":
        this.LavorazioneScontoImporto.IsReadOnly = this.Entity.LavorazioneImportoScontoTipoOperazione != 0;
        this.LavorazioneScontoPercentuale.IsReadOnly = false;
        if (this.Entity.LavorazioneImportoScontoTipoOperazione == 0)
        {
          this.Entity.LavorazioneImportoScontoPercentuale = decimal.Zero;
        }
        else
        {
          this.Entity.LavorazioneImportoScontoValore = decimal.Zero;
        }
        break;
      case "LavorazioneSconto1TipoOperazione":
        this.LavorazioneSconto1Importo.IsReadOnly = this.Entity.LavorazioneSconto1TipoOperazione != 0;
        this.LavorazioneSconto1Percentuale.IsReadOnly = false;
        if (this.Entity.LavorazioneSconto1TipoOperazione == 0)
        {
          this.Entity.LavorazioneSconto1Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.LavorazioneSconto1Valore = decimal.Zero;
        }
        break;
      case "LavorazioneSconto2TipoOperazione":
        this.LavorazioneSconto2Importo.IsReadOnly = this.Entity.LavorazioneSconto2TipoOperazione != 0;
        this.LavorazioneSconto2Percentuale.IsReadOnly = false;
        if (this.Entity.LavorazioneSconto2TipoOperazione == 0)
        {
          this.Entity.LavorazioneSconto2Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.LavorazioneSconto2Valore = decimal.Zero;
        }
        break;
      case "LavorazioneSconto3TipoOperazione":
        this.LavorazioneSconto3Importo.IsReadOnly = this.Entity.LavorazioneSconto3TipoOperazione != 0;
        this.LavorazioneSconto3Percentuale.IsReadOnly = false;
        if (this.Entity.LavorazioneSconto3TipoOperazione == 0)
        {
          this.Entity.LavorazioneSconto3Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.LavorazioneSconto3Valore = decimal.Zero;
        }
        break;
      case "LavorazioneSconto4TipoOperazione":
        this.LavorazioneSconto4Importo.IsReadOnly = this.Entity.LavorazioneSconto4TipoOperazione != 0;
        this.LavorazioneSconto4Percentuale.IsReadOnly = false;
        if (this.Entity.LavorazioneSconto4TipoOperazione == 0)
        {
          this.Entity.LavorazioneSconto4Percentuale = decimal.Zero;
        }
        else
        {
          this.Entity.LavorazioneSconto4Valore = decimal.Zero;
        }
        break;
    }
  }

  /// <summary>
  /// Inizializzo.
  /// </summary>
  public override void OnInit()
  {
    // The base initialisation runs before the command is created. The command must exist before
    // any currency or save-list change, because both handlers reach the server through its AlbeTor
    // member.
    base.OnInit();
    mServerCommand = CreateCommand<ActionViewCommand>();

    // Listino per la selezione
    CodListinoSelezione.ViewName = "ListinoGriglia";
    // Selection list and base-amount list share the "ListinoGriglia" and "ListinoGrigliaArticoli"
    // views; they differ only in the browser filters wired at the end of this method.
    ValiditaSelezione.ViewName = "ListinoGrigliaArticoli";
    CodCategoriaListino.ViewName = "CategorieListini";
    CodListinoImportoBase.ViewName = "ListinoGriglia";
    ValiditaImportoBase.ViewName = "ListinoGrigliaArticoli";

    // Listino da variare
    ListinoDaVariare.ViewName = "ListinoGriglia";
    // The validity of the list to vary uses the same view as the other validity lookups and is
    // narrowed by ValiditaDaVariare_BrowserFilter.
    ValiditaDaVariare.ViewName = "ListinoGrigliaArticoli";

    //Divise
    CodDivisa.ViewName = "Divise";
    CodDivisaNuovoListino.ViewName = "Divise";

    //Articoli
    DaArticolo.ViewName = "AnagraficaArticoliServizi";
    // The "from" and "to" article lookups open the same view, so both ends of the article range
    // are picked from one catalogue.
    AArticolo.ViewName = "AnagraficaArticoliServizi";
    CodStat.ViewName = "CategorieStatistiche";
    CodFamiglia.ViewName = "Famiglie";
    CodNatura.ViewName = "NaturaArticoli";
    CodMerc.ViewName = "CategorieMerceologiche";
    CodMarca.ViewName = "Marche";
    CodClasse.ViewName = "ClasseArticoli";
    CodProvvigione.ViewName = "CategorieProvvArticolo";
    CodValorizzazione.ViewName = "CategorieValorizzazione";
    CodReparto.ViewName = "Reparti";
    CodModello.ViewName = "Modelli";

    //Servizi
    DaServizio.ViewName = "AnagraficaServizi";
    // Service range bounds share one view, as the article bounds do.
    AServizio.ViewName = "AnagraficaServizi";
    CodStatServizio.ViewName = "CategorieStatistiche";
    CodCatProvvigioneServizio.ViewName = "CategorieProvvigioni";

    //Lavorazioni
    DaLavorazione.ViewName = "AnagraficaFasi";
    // Processing range bounds likewise share one view.
    ALavorazione.ViewName = "AnagraficaFasi";

    //Simulazione
    Magazzino.ViewName = "Magazzini";
    // The warehouse lookup starts locked; OnDataLoaded and the TipoListinoImportoBase handler
    // unlock it only for the two deposit kinds.
    Magazzino.IsReadOnly = true;
    // Rows in the selection and simulation grids come from the process itself, so the user can
    // neither add nor delete them.
    GrigliaSelezione.AllowAddNew = false;
    GrigliaSelezione.AllowDelete = false;
    GrigliaSimulazione.AllowAddNew = false;
    GrigliaSimulazione.AllowDelete = false;
    // The edit guards are registered here; they cancel edits of fixed columns and of scale rows
    // whose product does not use a quantity scale.
    this.GrigliaSimulazione.BeforeDataEdit = this.GrigliaSimulazione_BeforeDataEdit;
    this.GrigliaSimulazioneScalaSconti.BeforeDataEdit = this.GrigliaSimulazioneScalaSconti_BeforeDataEdit;
    // Each browser filter reads the entity when the lookup opens, so it always uses the current
    // list type or chosen list, not the values at initialisation time.
    this.ListinoDaVariare.BrowserFilter = this.ListinoDaVariare_BrowserFilter;
    this.ValiditaDaVariare.BrowserFilter = this.ValiditaDaVariare_BrowserFilter;
    this.CodListinoSelezione.BrowserFilter = this.CodListinoSelezione_BrowserFilter;
    this.ValiditaSelezione.BrowserFilter = this.ValiditaSelezione_BrowserFilter;
    this.ValiditaImportoBase.BrowserFilter = this.ValiditaImportoBase_BrowserFilter;
  }

  /// <summary>
  /// Dopo il caricamento dei dati in entita'
  /// </summary>
  protected override void OnDataLoaded()
  {
    base.OnDataLoaded();
    // Value 0 of the list-type combo is hidden so it cannot be picked.
    TipoListinoCD.HiddenValues.Add(0);

    // Locks the list category, the new-list settings, the new-list currency and the list-type
    // combo; AbilitaCampi inverts its argument.
    this.AbilitaCampi(false);
    // Each section is editable only if the loaded entity includes it, using the same negation as
    // the Includi cases in OnDataChanged.
    this.AbilitaCampiContainer(!this.Entity.IncludiArticoli, NomeAccordium.Articoli);
    this.AbilitaCampiContainer(!this.Entity.IncludiServizi, NomeAccordium.Servizi);
    this.AbilitaCampiContainer(!this.Entity.IncludiLavorazioni, NomeAccordium.Lavorazioni);
    // Passing false writes IsReadOnly = false, so both simulation grids start editable.
    this.AbilitaCampiContainer(false, NomeAccordium.Simulazione);
    this.AbilitaCampiContainer(this.Entity.ArrotondamentoFisso, NomeAccordium.Arrotondamenti);

    // The selection and base-amount lookups start locked whatever the loaded values are; they open
    // only when TipoSelezioneDati or TipoListinoImportoBase change later.
    this.AbilitazioneDescrizioni.IsReadOnly = true;
    this.CodListinoSelezione.IsReadOnly = true;
    this.ValiditaSelezione.IsReadOnly = true;
    this.CodListinoImportoBase.IsReadOnly = true;
    this.ValiditaImportoBase.IsReadOnly = true;

    this.AbilitaCampiImpostazioniVariazioni();
    // Applies the save-list lock rules to the loaded data; for a specific list type this also sets
    // the grid column visibility.
    AbilitaListiniSalvataggio();

    // Only the deposit kinds unlock the warehouse; for other kinds it keeps the read-only state
    // set in OnInit.
    if (Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.VenditaDeposito
        || Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.AcquistoDeposito)
    {
      this.Magazzino.IsReadOnly = false;
    }
  }

  /// <summary>
  /// Sets which columns show in the two selection grids and the two simulation grids. All four
  /// discount columns are hidden first; a markup-based list also hides the unit value and discount
  /// amount columns. Otherwise those two columns are shown again, together with the first N
  /// discount columns, where N is the sales or the purchase discount count.
  /// </summary>
  private void ImpostaVisibilitaColonne()
  {
    for (int k = 1; k <= 4; k++)
    {
      GrigliaSimulazione.HiddenColumns.Add("Sconto" + k.ToString());
      GrigliaSimulazioneScalaSconti.HiddenColumns.Add("PercSconto" + k.ToString());
      GrigliaSelezione.HiddenColumns.Add("Sconto" + k.ToString());
      GrigliaSelezioneScalaSconti.HiddenColumns.Add("PercSconto" + k.ToString());
    }
    if (Entity.ListinoARicarico)
    {
      GrigliaSimulazione.HiddenColumns.Add("ValoreUnitario");
      GrigliaSimulazione.HiddenColumns.Add("ImportoSconto");
      GrigliaSimulazioneScalaSconti.HiddenColumns.Add("ValoreUnitario");
      GrigliaSimulazioneScalaSconti.HiddenColumns.Add("ImportoSconto");
      GrigliaSelezione.HiddenColumns.Add("ValoreUnitario");
      GrigliaSelezione.HiddenColumns.Add("ImportoSconto");
      GrigliaSelezioneScalaSconti.HiddenColumns.Add("ValoreUnitario");
      GrigliaSelezioneScalaSconti.HiddenColumns.Add("ImportoSconto");
    }
    else
    {
      // The purchase discount count is the default; a Ricavo or Default list type uses the sales
      // count instead.
      int numeroSconti = Entity.NumeroScontiAcquisto;
      if (Entity.TipoListinoSalvataggio == TipoListino.Ricavo || Entity.TipoListinoSalvataggio == TipoListino.Default)
      {
        numeroSconti = Entity.NumeroScontiVendita;
      }
      GrigliaSimulazione.HiddenColumns.Remove("ValoreUnitario");
      GrigliaSimulazione.HiddenColumns.Remove("ImportoSconto");
      GrigliaSimulazioneScalaSconti.HiddenColumns.Remove("ValoreUnitario");
      GrigliaSimulazioneScalaSconti.HiddenColumns.Remove("ImportoSconto");
      GrigliaSelezione.HiddenColumns.Remove("ValoreUnitario");
      GrigliaSelezione.HiddenColumns.Remove("ImportoSconto");
      GrigliaSelezioneScalaSconti.HiddenColumns.Remove("ValoreUnitario");
      GrigliaSelezioneScalaSconti.HiddenColumns.Remove("ImportoSconto");
      // Example: Ricavo with NumeroScontiVendita = 2 shows Sconto1, Sconto2, PercSconto1 and
      // PercSconto2, while 3 and 4 stay hidden; a count of 0 leaves all four hidden.
      for (int k = 1; k <= numeroSconti; k++)
      {
        GrigliaSimulazione.HiddenColumns.Remove("Sconto" + k.ToString());
        GrigliaSimulazioneScalaSconti.HiddenColumns.Remove("PercSconto" + k.ToString());
        GrigliaSelezione.HiddenColumns.Remove("Sconto" + k.ToString());
        GrigliaSelezioneScalaSconti.HiddenColumns.Remove("PercSconto" + k.ToString());
      }
    }
  }

  /// <summary>
  /// Locks or unlocks the target list and validity lookups according to the save-list type. Column
  /// visibility is refreshed only when a specific list type is chosen.
  /// </summary>
  private void AbilitaListiniSalvataggio()
  {
    // For TuttiListini there is no single target, so both ids are reset to 0 and both lookups are
    // locked.
    if (Entity.TipoListinoSalvataggio == TipoListino.TuttiListini)
    {
      this.ListinoDaVariare.IsReadOnly = true;
      this.ValiditaDaVariare.IsReadOnly = true;
      Entity.DescrizioneListinoSalvataggio = 0;
      Entity.ValiditaListinoSalvataggio = 0;
    }
    else
    {
      this.ListinoDaVariare.IsReadOnly = false;
      this.ValiditaDaVariare.IsReadOnly = false;
      ImpostaVisibilitaColonne();
    }
  }

  private void AbilitaCampiImpostazioniVariazioni()
  {
  }

  /// <summary>
  /// When a row changes in the "SimulazioneSlave" scale-of-discounts data, a row without an article
  /// code is linked to the product row currently selected in GrigliaSimulazione. Article, list,
  /// validity and row ids are copied from that product. The code expects the current item to be a
  /// RigaScalaSconti.
  /// </summary>
  protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
  {
    if (e.DataSlave == "SimulazioneSlave")
    {
      RigaScalaSconti riga = e.CurrentItem as RigaScalaSconti;
      if (string.IsNullOrWhiteSpace(riga.CodArt))
      {
        RigaSelezioneProdottoListino prodotto = GrigliaSimulazione.CurrentItem as RigaSelezioneProdottoListino;
        // If no product row is selected, the scale row keeps its empty code.
        if (prodotto is object)
        {
          riga.CodArt = prodotto.Prodotto;
          riga.IdListino = prodotto.IdListino;
          riga.IdValidita = prodotto.IdValidita;
          riga.IdRiga = prodotto.IdRiga;
        }
      }
    }
    // The base handling runs last, so it sees the scale row with the copied keys already in place.
    base.OnDataSlaveChanged(e);
  }

  /// <summary>
  /// Abilita campi su pagina selezione
  /// </summary>
  private void AbilitaCampi(bool abilita)
  {
    // The argument is inverted here: true makes these four controls editable.
    // AbilitaCampiContainer uses the opposite convention.
    this.CodCategoriaListino.IsReadOnly = !abilita;
    this.AbilitazioneNuovoListino.IsReadOnly = !abilita;
    this.CodDivisaNuovoListino.IsReadOnly = !abilita;
    TipoListinoCD.IsReadOnly = !abilita;
  }

  /// <summary>
  /// Abilita campi su pagine container
  /// </summary>
  private void AbilitaCampiContainer(bool abilita, int container)
  {
    // The flag is written as given into IsReadOnly, so true locks the section's fields. The
    // container must be one of the NomeAccordium constants; any other value changes nothing.
    switch (container)
    {
      case NomeAccordium.Articoli:
        DaArticolo.IsReadOnly = abilita;
        AArticolo.IsReadOnly = abilita;
        CodStat.IsReadOnly = abilita;
        CodFamiglia.IsReadOnly = abilita;
        CodNatura.IsReadOnly = abilita;
        CodMerc.IsReadOnly = abilita;
        CodMarca.IsReadOnly = abilita;
        CodClasse.IsReadOnly = abilita;
        CodProvvigione.IsReadOnly = abilita;
        CodValorizzazione.IsReadOnly = abilita;
        CodReparto.IsReadOnly = abilita;
        CodModello.IsReadOnly = abilita;
        AbilitazioneArticoli.IsReadOnly = abilita;
        break;
      case NomeAccordium.Servizi:
        this.DaServizio.IsReadOnly = abilita;
        this.AServizio.IsReadOnly = abilita;
        this.CodStatServizio.IsReadOnly = abilita;
        this.CodCatProvvigioneServizio.IsReadOnly = abilita;
        AbilitazioneServizi.IsReadOnly = abilita;
        break;
      case NomeAccordium.Lavorazioni:
        DaLavorazione.IsReadOnly = abilita;
        ALavorazione.IsReadOnly = abilita;
        AbilitazioneLavorazioni.IsReadOnly = abilita;
        break;
      case NomeAccordium.Arrotondamenti:
        // The two rounding controls always end in opposite states. Example: true makes the
        // fixed-rounding control editable and locks the general one.
        AbilitazioneArrotondamentiFisso.IsReadOnly = !abilita;
        this.AbilitazioneArrotondamenti.IsReadOnly = abilita;
        break;
      case NomeAccordium.Simulazione:
        // Both simulation grids share one read-only state.
        GrigliaSimulazione.IsReadOnly = abilita;
        GrigliaSimulazioneScalaSconti.IsReadOnly = abilita;
        break;

    }
  }

  /// <summary>
  /// Notto la variazione della divisa
  /// </summary>
  private void OnDataChanged_Divisa()
  {
    // Fetches the chosen currency through the server command's connection and replaces the
    // "Valuta" and "ValoreUnitario" format entries, so amounts and unit values use that currency's
    // formatting.
    Valuta valuta = AlbeTorCommon.GetValuta(this.mServerCommand.AlbeTor, Entity.Divisa);
    this.FormatInfoList["Valuta"] = valuta.FormatInfoValuta;
    this.FormatInfoList["ValoreUnitario"] = valuta.FormatInfoValoreUnitario;
  }

  /// <summary>
  /// Metodo invocato quando cambia il valore del combo Listino.
  /// </summary>
  private void OnDataChanged_DescrizioneListinoSalvataggio()
  {
    // Loads the chosen target list by id, and copies it into the entity only when the result is
    // valid. Column visibility and the field locks below still run in every case, based on the
    // entity's current ListinoARicarico.
    Listino listino = AlbeTorListini.GetListino(this.mServerCommand.AlbeTor, Entity.DescrizioneListinoSalvataggio);
    if (listino.IsValid)
    {
      Entity.SetListino(listino);
    }
    ImpostaVisibilitaColonne();

    // A markup-based list forces every article and service operation type to Percentuale and
    // zeroes their amounts and percentages. Processing operation types and values are not reset;
    // only their controls are locked below.
    if (Entity.ListinoARicarico)
    {
      Entity.ArticoloImportoTipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ArticoloSconto1TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ArticoloSconto2TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ArticoloSconto3TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ArticoloSconto4TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ArticoloImportoScontoTipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ArticoloImportoValore = decimal.Zero;
      Entity.ArticoloImportoPercentuale = decimal.Zero;
      Entity.ArticoloSconto1Valore = decimal.Zero;
      Entity.ArticoloSconto2Valore = decimal.Zero;
      Entity.ArticoloSconto3Valore = decimal.Zero;
      Entity.ArticoloSconto4Valore = decimal.Zero;
      Entity.ArticoloSconto1Percentuale = decimal.Zero;
      Entity.ArticoloSconto2Percentuale = decimal.Zero;
      Entity.ArticoloSconto3Percentuale = decimal.Zero;
      Entity.ArticoloSconto4Percentuale = decimal.Zero;
      Entity.ArticoloImportoScontoValore = decimal.Zero;
      Entity.ArticoloImportoScontoPercentuale = decimal.Zero;
      Entity.ServizioImportoTipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ServizioSconto1TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ServizioSconto2TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ServizioSconto3TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ServizioSconto4TipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ServizioImportoScontoTipoOperazione = VariazioneListiniEntity.TipoOperazione.Percentuale;
      Entity.ServizioImportoValore = decimal.Zero;
      Entity.ServizioSconto1Valore = decimal.Zero;
      Entity.ServizioSconto2Valore = decimal.Zero;
      Entity.ServizioSconto3Valore = decimal.Zero;
      Entity.ServizioSconto4Valore = decimal.Zero;
      Entity.ServizioSconto1Percentuale = decimal.Zero;
      Entity.ServizioSconto2Percentuale = decimal.Zero;
      Entity.ServizioSconto3Percentuale = decimal.Zero;
      Entity.ServizioSconto4Percentuale = decimal.Zero;
      Entity.ServizioImportoScontoValore = decimal.Zero;
      Entity.ServizioImportoScontoPercentuale = decimal.Zero;
      // These locks come after the assignments above, so they are the read-only state left at the
      // end of the method.
      AbilitazioneArticoli.IsReadOnly = true;
      AbilitazioneLavorazioni.IsReadOnly = true;
      AbilitazioneServizi.IsReadOnly = true;

      ArticoloListinoPercentuale.IsReadOnly = true;
      ArticoloListinoImporto.IsReadOnly = true;
      ArticoloSconto1Importo.IsReadOnly = true;
      ArticoloSconto2Importo.IsReadOnly = true;
      ArticoloSconto3Importo.IsReadOnly = true;
      ArticoloSconto4Importo.IsReadOnly = true;
      ArticoloScontoImporto.IsReadOnly = true;
      LavorazioneListinoPercentuale.IsReadOnly = true;
      LavorazioneListinoImporto.IsReadOnly = true;
      LavorazioneSconto1Importo.IsReadOnly = true;
      LavorazioneSconto2Importo.IsReadOnly = true;
      LavorazioneSconto3Importo.IsReadOnly = true;
      LavorazioneSconto4Importo.IsReadOnly = true;
      LavorazioneScontoImporto.IsReadOnly = true;
      ServizioListinoPercentuale.IsReadOnly = true;
      ServizioListinoImporto.IsReadOnly = true;
      ServizioSconto1Importo.IsReadOnly = true;
      ServizioSconto2Importo.IsReadOnly = true;
      ServizioSconto3Importo.IsReadOnly = true;
      ServizioSconto4Importo.IsReadOnly = true;
      ServizioScontoImporto.IsReadOnly = true;
    }
    else
    {
      // A non-markup list unlocks the same controls but does not restore any operation type or
      // value cleared earlier.
      AbilitazioneArticoli.IsReadOnly = false;
      AbilitazioneLavorazioni.IsReadOnly = false;
      AbilitazioneServizi.IsReadOnly = false;
      this.ArticoloListinoPercentuale.IsReadOnly = false;
      this.ArticoloListinoImporto.IsReadOnly = false;
      this.ArticoloSconto1Importo.IsReadOnly = false;
      this.ArticoloSconto2Importo.IsReadOnly = false;
      this.ArticoloSconto3Importo.IsReadOnly = false;
      this.ArticoloSconto4Importo.IsReadOnly = false;
      this.ArticoloScontoImporto.IsReadOnly = false;
      this.LavorazioneListinoPercentuale.IsReadOnly = false;
      this.LavorazioneListinoImporto.IsReadOnly = false;
      this.LavorazioneSconto1Importo.IsReadOnly = false;
      this.LavorazioneSconto2Importo.IsReadOnly = false;
      this.LavorazioneSconto3Importo.IsReadOnly = false;
      this.LavorazioneSconto4Importo.IsReadOnly = false;
      this.LavorazioneScontoImporto.IsReadOnly = false;
      this.ServizioListinoPercentuale.IsReadOnly = false;
      this.ServizioListinoImporto.IsReadOnly = false;
      this.ServizioSconto1Importo.IsReadOnly = false;
      this.ServizioSconto2Importo.IsReadOnly = false;
      this.ServizioSconto3Importo.IsReadOnly = false;
      this.ServizioSconto4Importo.IsReadOnly = false;
      this.ServizioScontoImporto.IsReadOnly = false;
    }
  }

  private void ListinoDaVariare_BrowserFilter(BrowserFilterArg arg)
  {
    // The lookup for the list to vary shows only lists whose TipoListino equals the save-list type
    // currently on the entity.
    arg.Filters.Add(new DataParameter("TipoListino", "TipoListino", null, DataType.Int, Operator.Equal, Entity.TipoListinoSalvataggio));
  }

  private void CodListinoSelezione_BrowserFilter(BrowserFilterArg arg)
  {
    // The selection list lookup is narrowed to the type chosen in TipoSelezioneDati.
    arg.Filters.Add(new DataParameter("TipoListino", "TipoListino", null, DataType.Int, Operator.Equal, Entity.TipoSelezioneDati));
  }

  private void ValiditaImportoBase_BrowserFilter(BrowserFilterArg arg)
  {
    // An id of 0 means no base list is chosen, so no filter is added and every validity is
    // offered.
    if (Entity.DescrizioneListinoImportoBase != 0)
    {
      arg.Filters.Add(new DataParameter("IdListino", "IdListino", null, DataType.Int, Operator.Equal, Entity.DescrizioneListinoImportoBase));
    }
  }

  /// <summary>
  /// Restricts validities to the list being varied, once one has been chosen (non-zero id).
  /// </summary>
  private void ValiditaDaVariare_BrowserFilter(BrowserFilterArg arg)
  {
    if (Entity.DescrizioneListinoSalvataggio != 0)
    {
      arg.Filters.Add(new DataParameter("IdListino", "IdListino", null, DataType.Int, Operator.Equal, Entity.DescrizioneListinoSalvataggio));
    }
  }

  /// <summary>
  /// Same rule for the selection list: with id 0 the lookup is unfiltered.
  /// </summary>
  private void ValiditaSelezione_BrowserFilter(BrowserFilterArg arg)
  {
    if (Entity.ListinoSelezione != 0)
    {
      arg.Filters.Add(new DataParameter("IdListino", "IdListino", null, DataType.Int, Operator.Equal, Entity.ListinoSelezione));
    }
  }

  private void GrigliaSimulazione_BeforeDataEdit(BeforeDataEditArg args)
  {
    // Edits to the row type, article code, description and scale-use columns of the simulation
    // grid are cancelled with this message; every other column stays editable.
    TextItem msg = new TextItem("Campo non editabile", -1);
    switch (args.Property)
    {
      case "TipoRiga":
      case "CodArt":
      case "Descrizione":
      case "UsaScalaSconti":
        args.CancelMessage = msg;
        break;
    }
  }

  private void GrigliaSimulazioneScalaSconti_BeforeDataEdit(BeforeDataEditArg args)
  {
    // An edit of the scale-of-discounts grid is cancelled when the selected product does not use a
    // quantity scale. With no product selected, the edit is allowed.
    TextItem msg = new TextItem("Non è possibile aggiungere nuove righe", -1);
    RigaSelezioneProdottoListino currentRiga = GrigliaSimulazione.CurrentItem as RigaSelezioneProdottoListino;
    if (currentRiga is object && !currentRiga.UtilizzaScalaQuantita)
    {
      args.CancelMessage = msg;
    }
  }

  /// <summary>
  /// Typed view of the base entity; the as-cast yields null if the entity is of another type, and
  /// every handler here reads through it.
  /// </summary>
  public VariazioneListiniEntity Entity => this.mEntity as VariazioneListiniEntity;
  /// <summary>
  /// Created in OnInit; its AlbeTor member is the connection used for the currency and list
  /// lookups.
  /// </summary>
  protected ActionViewCommand mServerCommand;
  /// <summary>
  /// Section identifiers accepted by AbilitaCampiContainer; each value selects one case there.
  /// </summary>
  private struct NomeAccordium
  {
    public const int Articoli = 0;
    public const int Servizi = 1;
    public const int Lavorazioni = 2;
    public const int Arrotondamenti = 3;
    public const int Simulazione = 4;
  }

  /// <summary>
  /// The handlers above change these descriptors' settings (read-only state, lookup view, browser
  /// filter, edit callbacks, hidden columns) rather than entity data.
  /// </summary>
  public CodeControlDescriptor CodListinoSelezione { get; protected set; }
  public CodeControlDescriptor ValiditaSelezione { get; protected set; }
  public CodeControlDescriptor ListinoDaVariare { get; protected set; }
  public CodeControlDescriptor ValiditaDaVariare { get; protected set; }
  public CodeControlDescriptor Magazzino { get; protected set; }
  public CodeControlDescriptor CodDivisa { get; protected set; }
  public CodeControlDescriptor CodDivisaNuovoListino { get; protected set; }
  public CodeControlDescriptor CodCategoriaListino { get; protected set; }
  public CodeControlDescriptor CodListinoImportoBase { get; protected set; }
  public CodeControlDescriptor ValiditaImportoBase { get; protected set; }
  public ControlDescriptor AbilitazioneNuovoListino { get; protected set; }
  public ComboControlDescriptor TipoListinoCD { get; protected set; }
  public ControlDescriptor IncludiArticoli { get; protected set; }
  public CodeControlDescriptor DaArticolo { get; protected set; }
  public CodeControlDescriptor AArticolo { get; protected set; }
  public CodeControlDescriptor CodStat { get; protected set; }
  public CodeControlDescriptor CodFamiglia { get; protected set; }
  public CodeControlDescriptor CodNatura { get; protected set; }
  public CodeControlDescriptor CodMerc { get; protected set; }
  public CodeControlDescriptor CodMarca { get; protected set; }
  public CodeControlDescriptor CodClasse { get; protected set; }
  public CodeControlDescriptor CodProvvigione { get; protected set; }
  public CodeControlDescriptor CodValorizzazione { get; protected set; }
  public CodeControlDescriptor CodReparto { get; protected set; }
  public CodeControlDescriptor CodModello { get; protected set; }
  public ControlDescriptor AbilitazioneArticoli { get; protected set; }
  public ControlDescriptor ArticoloListinoImporto { get; protected set; }
  public ControlDescriptor ArticoloListinoPercentuale { get; protected set; }
  public ControlDescriptor ArticoloSconto1Importo { get; protected set; }
  public ControlDescriptor ArticoloSconto1Percentuale { get; protected set; }
  public ControlDescriptor ArticoloSconto2Importo { get; protected set; }
  public ControlDescriptor ArticoloSconto2Percentuale { get; protected set; }
  public ControlDescriptor ArticoloSconto3Importo { get; protected set; }
  public ControlDescriptor ArticoloSconto3Percentuale { get; protected set; }
  public ControlDescriptor ArticoloSconto4Importo { get; protected set; }
  public ControlDescriptor ArticoloSconto4Percentuale { get; protected set; }
  public ControlDescriptor ArticoloScontoImporto { get; protected set; }
  public ControlDescriptor ArticoloScontoPercentuale { get; protected set; }
  public ControlDescriptor IncludiServizi { get; protected set; }
  public CodeControlDescriptor DaServizio { get; protected set; }
  public CodeControlDescriptor AServizio { get; protected set; }
  public CodeControlDescriptor CodStatServizio { get; protected set; }
  public CodeControlDescriptor CodCatProvvigioneServizio { get; protected set; }
  public ControlDescriptor AbilitazioneServizi { get; protected set; }
  public ControlDescriptor ServizioListinoImporto { get; protected set; }
  public ControlDescriptor ServizioListinoPercentuale { get; protected set; }
  public ControlDescriptor ServizioSconto1Importo { get; protected set; }
  public ControlDescriptor ServizioSconto1Percentuale { get; protected set; }
  public ControlDescriptor ServizioSconto2Importo { get; protected set; }
  public ControlDescriptor ServizioSconto2Percentuale { get; protected set; }
  public ControlDescriptor ServizioSconto3Importo { get; protected set; }
  public ControlDescriptor ServizioSconto3Percentuale { get; protected set; }
  public ControlDescriptor ServizioSconto4Importo { get; protected set; }
  public ControlDescriptor ServizioSconto4Percentuale { get; protected set; }
  public ControlDescriptor ServizioScontoImporto { get; protected set; }
  public ControlDescriptor ServizioScontoPercentuale { get; protected set; }
  public ControlDescriptor IncludiLavorazioni { get; protected set; }
  public CodeControlDescriptor DaLavorazione { get; protected set; }
  public CodeControlDescriptor ALavorazione { get; protected set; }
  public ControlDescriptor AbilitazioneLavorazioni { get; protected set; }
  public ControlDescriptor LavorazioneListinoImporto { get; protected set; }
  public ControlDescriptor LavorazioneListinoPercentuale { get; protected set; }
  public ControlDescriptor LavorazioneSconto1Importo { get; protected set; }
  public ControlDescriptor LavorazioneSconto1Percentuale { get; protected set; }
  public ControlDescriptor LavorazioneSconto2Importo { get; protected set; }
  public ControlDescriptor LavorazioneSconto2Percentuale { get; protected set; }
  public ControlDescriptor LavorazioneSconto3Importo { get; protected set; }
  public ControlDescriptor LavorazioneSconto3Percentuale { get; protected set; }
  public ControlDescriptor LavorazioneSconto4Importo { get; protected set; }
  public ControlDescriptor LavorazioneSconto4Percentuale { get; protected set; }
  public ControlDescriptor LavorazioneScontoImporto { get; protected set; }
  public ControlDescriptor LavorazioneScontoPercentuale { get; protected set; }
  public ControlDescriptor AbilitazioneArrotondamentiFisso { get; protected set; }
  public ControlDescriptor AbilitazioneArrotondamenti { get; protected set; }
  public ControlDescriptor AbilitazioneDescrizioni { get; protected set; }
  /// <summary>
  /// The two simulation grids get edit guards in OnInit. The two selection grids and the simulation
  /// grids all get column visibility from ImpostaVisibilitaColonne.
  /// </summary>
  public GridControlDescriptor GrigliaSimulazione { get; protected set; }
  public GridControlDescriptor GrigliaSimulazioneScalaSconti { get; protected set; }
  public GridControlDescriptor GrigliaSelezione { get; protected set; }
  public GridControlDescriptor GrigliaSelezioneScalaSconti { get; protected set; }
  /// <summary>
  /// OnAfterAction turns off ShowPositiveResult on this descriptor when the wizard steps forward
  /// into "ListaControllo".
  /// </summary>
  public OperationResultControlDescriptor ListaControllo { get; protected set; }
}
