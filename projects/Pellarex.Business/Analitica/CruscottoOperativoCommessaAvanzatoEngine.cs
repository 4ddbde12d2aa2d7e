/*
 * Builds the analytic-report data for a dashboard view. On each read it copies company analytic
 * settings into the view entity. On a "Refresh" action it adds sixteen lazy, named placeholders to
 * the result. Each placeholder is filled later by OnLoadLazyPagedData: that method takes the
 * entity's "Refresh" parameters, adds a movement-type and/or cost-versus-revenue filter, creates
 * typed paged rows and sets two total columns. Action must run before Action_Refresh, because the
 * two share mResult.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
  /// <summary>
  /// Data view engine for the report. The constructor is protected, so instances come only through
  /// derived types or code with protected access.
  /// </summary>
  public class CruscottoOperativoCommessaAvanzatoEngine : 
    DataViewEngineBase
  {
    /// <summary>
    /// Result of the current action. Action assigns it before calling Action_Refresh, which appends
    /// to it. Before the first Action call it is null, so Action_Refresh must not be called
    /// directly at that point.
    /// </summary>
    protected ResultEntity mResult;

    /// <summary>
    /// Passes the item name unchanged to DataViewEngineBase; no other setup happens here.
    /// </summary>
    protected CruscottoOperativoCommessaAvanzatoEngine(string itemName) : base(itemName)
    {
    }

    /// <summary>
    /// Typed view of mEntity. The "as" cast gives null when mEntity holds another type, and the
    /// property assignments in Read and ReadFromTemplate would then throw NullReferenceException.
    /// </summary>
    protected CruscottoOperativoCommessaAvanzatoEntity Entity => this.mEntity as CruscottoOperativoCommessaAvanzatoEntity;

    /// <summary>
    /// Lets the base populate mEntity first, then overwrites selected fields. So the company
    /// settings and the defaults below always win over anything the base loaded.
    /// </summary>
    protected override AbstractDataViewEntity Read(GenericParamEntity param)
    {
      base.Read(param);
      // Company analytic parameters are fetched again on every read and are not cached here, so
      // changes to them apply on the next read.
      ParametriAziendaAnalitica analiticaAzienda = AlbeTorCommon.GetParametriAziendaAnalitica((EDIAbstractFactoryBase) this.AlbeTor);
      this.Entity.GestioneLineaProdotto = analiticaAzienda.GestisciLineaProdotto;
      this.Entity.GestioneLineaBusiness = analiticaAzienda.GestisciUnitaBusiness;
      // Every fresh read resets the analytic split type to Nessuno, whatever value the base read
      // produced.
      this.Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
      this.Entity.VisualizzaProvvisorie = analiticaAzienda.VisualizzaProvvisorieCruscottoOpCommessa;
      // All three state flags are set to true, so a fresh read starts with open, closed and
      // partial items all selected.
      this.Entity.Aperti = true;
      this.Entity.Chiusi = true;
      this.Entity.Parziali = true;
      return this.mEntity;
    }

    /// <summary>
    /// Unlike Read, this keeps the template's split type and its Aperti, Chiusi and Parziali flags.
    /// Only the three company-driven flags are overwritten after the base has applied the template.
    /// </summary>
    protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);
      ParametriAziendaAnalitica analiticaAzienda = AlbeTorCommon.GetParametriAziendaAnalitica((EDIAbstractFactoryBase) this.AlbeTor);
      this.Entity.GestioneLineaProdotto = analiticaAzienda.GestisciLineaProdotto;
      this.Entity.GestioneLineaBusiness = analiticaAzienda.GestisciUnitaBusiness;
      this.Entity.VisualizzaProvvisorie = analiticaAzienda.VisualizzaProvvisorieCruscottoOpCommessa;
      return this.mEntity;
    }

    /// <summary>
    /// Keeps the base result when there is one, so anything the base added stays and Refresh
    /// appends to it. A null base result is replaced with an empty ResultEntity, so the return
    /// value is never null.
    /// </summary>
    protected override ResultEntity Action(string actionName)
    {
      this.mResult = base.Action(actionName) ?? new ResultEntity();
      // Plain string equality is ordinal and case-sensitive: "refresh" would not add the
      // placeholders. Any other action name returns the base result unchanged.
      if (actionName == "Refresh")
        this.Action_Refresh();
      return this.mResult;
    }

    /// <summary>
    /// Runs when a placeholder added by Action_Refresh is requested by name. Parameters are rebuilt
    /// from the entity on each call, so the filters reflect the entity's state at load time, not at
    /// refresh time.
    /// </summary>
    protected override AbstractPagedData OnLoadLazyPagedData(string name)
    {
      DataParameters queryParameters = this.Entity.GetDataParameters("Refresh");
      switch (name)
      {
        // The Generici cases add only @TipoRipartizione, with no @TipoMovimentazione. The query
        // therefore gets just the cost or revenue split filter.
        case "DettaglioMovimentiGenericiCosto":
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          // The placeholder name is reused as the data name, and the generic argument sets the row
          // type that is materialized.
          PagedData genericiCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaGenerici>("DettaglioMovimentiGenericiCosto", queryParameters);
          // Takes a single comma-separated string naming two columns. Cost cases total CostoVB and
          // CostoVBPrev; revenue cases total the matching Ricavo columns.
          genericiCosto.SetTotal("CostoVB, CostoVBPrev");
          return genericiCosto;
        case "DettaglioMovimentiGenericiRicavo":
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData genericiRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaGenerici>("DettaglioMovimentiGenericiRicavo", queryParameters);
          genericiRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return genericiRicavo;
        // From here on, most pairs add both parameters. Within a pair the movement type is the
        // same and only the split changes: for example, ManodoperaCosto sends Manodopera plus
        // Costo, and ManodoperaRicavo sends Manodopera plus Ricavo.
        case "DettaglioMovimentiManodoperaCosto":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.Manodopera));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData manodoperaCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaManodopera>("DettaglioMovimentiManodoperaCosto", queryParameters);
          manodoperaCosto.SetTotal("CostoVB, CostoVBPrev");
          return manodoperaCosto;
        case "DettaglioMovimentiManodoperaRicavo":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.Manodopera));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData manodoperaRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaManodopera>("DettaglioMovimentiManodoperaRicavo", queryParameters);
          manodoperaRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return manodoperaRicavo;
        // These cases send the CostoEsterno movement type but reuse the Manodopera row type.
        case "DettaglioMovimentiManodoperaEsternaCosto":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.CostoEsterno));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData esternaManodoperaCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaManodopera>("DettaglioMovimentiManodoperaEsternaCosto", queryParameters);
          esternaManodoperaCosto.SetTotal("CostoVB, CostoVBPrev");
          return esternaManodoperaCosto;
        case "DettaglioMovimentiManodoperaEsternaRicavo":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.CostoEsterno));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData esternaManodoperaRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaManodopera>("DettaglioMovimentiManodoperaEsternaRicavo", queryParameters);
          esternaManodoperaRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return esternaManodoperaRicavo;
        // Both material pairs use the MaterialiServizi row type, as do the Servizi cases below.
        case "DettaglioMovimentiMatAcquistatiCosto":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.AcquistoMaterialiDaSpecificareCosto));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData matAcquistatiCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi>("DettaglioMovimentiMatAcquistatiCosto", queryParameters);
          matAcquistatiCosto.SetTotal("CostoVB, CostoVBPrev");
          return matAcquistatiCosto;
        case "DettaglioMovimentiMatAcquistatiRicavo":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.AcquistoMaterialiDaSpecificareCosto));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData matAcquistatiRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi>("DettaglioMovimentiMatAcquistatiRicavo", queryParameters);
          matAcquistatiRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return matAcquistatiRicavo;
        case "DettaglioMovimentiMatRilevatiCosto":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.RilevazioneMaterialiService));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData rilevatiCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi>("DettaglioMovimentiMatRilevatiCosto", queryParameters);
          rilevatiCosto.SetTotal("CostoVB, CostoVBPrev");
          return rilevatiCosto;
        case "DettaglioMovimentiMatRilevatiRicavo":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.RilevazioneMaterialiService));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData rilevatiRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi>("DettaglioMovimentiMatRilevatiRicavo", queryParameters);
          rilevatiRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return rilevatiRicavo;
        // Like the Generici cases, the Servizi pair sends only the split filter, but its rows are
        // typed as MaterialiServizi.
        case "DettaglioMovimentiServiziCosto":
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData serviziCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi>("DettaglioMovimentiServiziCosto", queryParameters);
          serviziCosto.SetTotal("CostoVB, CostoVBPrev");
          return serviziCosto;
        case "DettaglioMovimentiServiziRicavo":
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData serviziRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi>("DettaglioMovimentiServiziRicavo", queryParameters);
          serviziRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return serviziRicavo;
        // The internal and external processing pairs share the Lavorazioni row type and differ
        // only in their movement type.
        case "DettaglioMovimentiLavEsterneCosto":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.LavorazioniEsterneCommessa));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData esterneCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaLavorazioni>("DettaglioMovimentiLavEsterneCosto", queryParameters);
          esterneCosto.SetTotal("CostoVB, CostoVBPrev");
          return esterneCosto;
        case "DettaglioMovimentiLavEsterneRicavo":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.LavorazioniEsterneCommessa));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData esterneRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaLavorazioni>("DettaglioMovimentiLavEsterneRicavo", queryParameters);
          esterneRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return esterneRicavo;
        case "DettaglioMovimentiLavInterneCosto":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.LavorazioniInterneCommessa));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Costo));
          PagedData interneCosto = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaLavorazioni>("DettaglioMovimentiLavInterneCosto", queryParameters);
          interneCosto.SetTotal("CostoVB, CostoVBPrev");
          return interneCosto;
        case "DettaglioMovimentiLavInterneRicavo":
          queryParameters.Add(new DataParameter("@TipoMovimentazione", DataType.Int, (object) TipoMovimentoAnalitico.LavorazioniInterneCommessa));
          queryParameters.Add(new DataParameter("@TipoRipartizione", DataType.Int, (object) TipoRipartoAnalitico.Ricavo));
          PagedData interneRicavo = this.CreatePagedData<RigaCruscottoOperativoAvanzatoCommessaLavorazioni>("DettaglioMovimentiLavInterneRicavo", queryParameters);
          interneRicavo.SetTotal("RicavoVB, RicavoVBPrev");
          return interneRicavo;
        // Names not listed above go to the base implementation. A placeholder whose name matches
        // no case is therefore handled, or not, by DataViewEngineBase.
        default:
          return base.OnLoadLazyPagedData(name);
      }
    }

    /// <summary>
    /// Runs no query. It only appends sixteen named placeholders, and each is resolved later
    /// through OnLoadLazyPagedData using the exact same string. Renaming one here without renaming
    /// its case sends it to the default branch. The method is virtual, so subclasses may add or
    /// replace placeholders.
    /// </summary>
    protected virtual void Action_Refresh()
    {
      // Entries are added in pairs, cost first and then revenue, and Data keeps them in this
      // order.
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiGenericiCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiGenericiRicavo"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiManodoperaCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiManodoperaRicavo"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiManodoperaEsternaCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiManodoperaEsternaRicavo"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiMatAcquistatiCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiMatAcquistatiRicavo"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiMatRilevatiCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiMatRilevatiRicavo"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiServiziCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiServiziRicavo"));
      // In this list the internal processing pair comes before the external one, the reverse of
      // the switch order. The switch order has no effect, because lookup is by name.
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiLavInterneCosto"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiLavInterneRicavo"));
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiLavEsterneCosto"));
      // Last placeholder. The list has one entry for each case in OnLoadLazyPagedData, and none
      // falls through to the default branch.
      this.mResult.Data.Add((AbstractPagedData) new LazyPagedData("DettaglioMovimentiLavEsterneRicavo"));
    }
  }
}
