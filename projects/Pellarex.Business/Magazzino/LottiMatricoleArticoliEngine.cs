/*
 * Builds a report of lots or serial numbers per article on top of the article-category report
 * engine. Read picks lot or serial mode from the engine's item name. GetRecordSelections adds an
 * article range filter on the report table. GetLocations turns the article bounds and the lot or
 * serial bounds into stored-procedure parameters and registers a location that fills
 * _RPTTMPLottiMatricoleArticoli by running MAGRPTLottiMatricoleArticoli. GetHeaderSelection turns
 * the non-blank filters into header text, and the mode chosen in Read steers both of these later
 * methods.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
  public class LottiMatricoleArticoliEngine : CategorieArticoliRptEngine
  {
    /// <summary>
    /// Typed view of the base entity: it is null when mEntity is of another type, and every member
    /// below dereferences it without checking.
    /// </summary>
    protected LottiMatricoleArticoliEntity Entity { get { return mEntity as LottiMatricoleArticoliEntity; } }

    protected LottiMatricoleArticoliEngine(string itemName) : base(itemName) 
    { 
      // Read compares this stored name against the two report names to choose lot or serial mode.
      mItemName = itemName;
    }

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      // The base read fills the entity first, so the mode assigned below overrides whatever
      // TipoDettaglio it loaded.
      base.Read(param);

      // Only these two exact names set the mode; any other name leaves TipoDettaglio as the base
      // read produced it. For example, "RptMatricoleArticoli" makes GetLocations and
      // GetHeaderSelection take their serial-number branches.
      if (mItemName == "RptLottiArticoli") Entity.TipoDettaglio = Pellarex.Enum.TipoDettaglio.Lotti;
      if (mItemName == "RptMatricoleArticoli") Entity.TipoDettaglio = Pellarex.Enum.TipoDettaglio.Matricole;

      return Entity;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters parameters = base.GetRecordSelections();

      //Valori del between relativi all'articolo letti da GetRecordSelections.
      var codArticoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), false, /*daTabSys*/"MAGAnagraficaArticoli", "CodArt");

      // With the false flag CodBetween may return an empty list; in that case no article filter is
      // added and the report table is not restricted by article.
      if (codArticoli.Count > 0) parameters.Add(new DataParameter("CodArt", "CodArt", "_RPTTMPLottiMatricoleArticoli", DataType.String, Operator.Between, codArticoli));


      return parameters;
    }

    protected override List<Location> GetLocations(DataParameters parameters)
    {
      var locations = base.GetLocations(parameters);

      //Parametri per aggiornamento tabella di sistema.
      //Valori del between relativi all'articolo letti da GetRecordSelections.
      var codArticoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, /*daTabSys*/"MAGAnagraficaArticoli", "CodArt");
      // With the true flag the result is read by position, so it must hold at least two entries:
      // index 0 is the lower article bound and index 1 the upper.
      parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArticoli[0]));
      parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArticoli[1]));

      //------------ Inizio lato " Matricola/Lotto Inizio"-------------------------
      List<string> codDettagli = null;
      // Any mode other than Lotti, Matricole included, takes the else branch and looks up
      // serial-number records for the same two ids; the looked-up records are dereferenced without
      // a null check.
      if (Entity.TipoDettaglio == Pellarex.Enum.TipoDettaglio.Lotti)
      {
        var lottoDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioDa);
        var lottoA = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioA);
        // The list from CodiciDaA is also read by position below: index 0 becomes @DettaglioDa and
        // index 1 becomes @DettaglioA.
        codDettagli = UtilityGestionale.CodiciDaA(lottoDa.Lotto, lottoA.Lotto, 50, true);
      }
      else
      {
        var matricolaDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioDa);
        var matricolaA = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioA);
        codDettagli = UtilityGestionale.CodiciDaA(matricolaDa.Matricola, matricolaA.Matricola, 50, true);
      }

      parameters.Add(new DataParameter("@DettaglioDa", DataType.String, codDettagli[0]));
      parameters.Add(new DataParameter("@DettaglioA", DataType.String, codDettagli[1]));
      //------------ Fine lato " Matricola/Lotto"-------------------------

      //Tabella riepilogo lotti-matricole
      locations.Add(new Location()
      {
        ReportTable = "_RPTTMPLottiMatricoleArticoli",
        FillReportTable = () =>
        {
          // This runs only when the location's FillReportTable is invoked. The lambda captures the
          // parameters collection itself, so it passes every entry added above, plus any added to
          // the same collection before it runs.
          DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTLottiMatricoleArticoli", parameters);
        }
      });

      return locations;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> selections = new List<TextItem>();

      // fornitore stays null unless IdAnagrafica is non-zero, and the header line that prints its
      // RagioneSociale is guarded by the same test.
      AnagraficaFornitore fornitore = null;
      string daLottoMatricola = string.Empty;
      string aLottoMatricola = string.Empty;

      // The bounds are resolved again from the ids, as in GetLocations, so the header shows the
      // lot or serial codes rather than the ids.
      if (Entity.TipoDettaglio == Pellarex.Enum.TipoDettaglio.Lotti)
      {
        var daLL = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioDa);
        var aLL = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioA);
        daLottoMatricola = daLL.Lotto;
        aLottoMatricola = aLL.Lotto;
      }
      else
      {
        var daMM = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioDa);
        var aMM = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioA);
        daLottoMatricola = daMM.Matricola;
        aLottoMatricola = aMM.Matricola;
      }

      if (Entity.IdAnagrafica != 0)
      {
        fornitore = Pellarex.Common.AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);
      }

      // Each filter appears in the header only when its value is not blank, and the order of these
      // Add calls is the order of the header lines.
      if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa)) selections.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
      if (!string.IsNullOrWhiteSpace(Entity.ArticoloA)) selections.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
      // The lot or serial labels follow the same mode test as the lookup above, so the label
      // always matches the kind of code printed.
      if (Entity.TipoDettaglio == Pellarex.Enum.TipoDettaglio.Lotti)
      {
        if (!string.IsNullOrWhiteSpace(daLottoMatricola)) selections.Add(new TextItem("Dal Lotto:{0}", -1, daLottoMatricola));
        if (!string.IsNullOrWhiteSpace(aLottoMatricola)) selections.Add(new TextItem("Al Lotto:{0}", -1, aLottoMatricola));
      }
      else
      {
        if (!string.IsNullOrWhiteSpace(daLottoMatricola)) selections.Add(new TextItem("Dalla Matricola:{0}", -1, daLottoMatricola));
        if (!string.IsNullOrWhiteSpace(aLottoMatricola)) selections.Add(new TextItem("Alla Matricola:{0}", -1, aLottoMatricola));
      }
      if (!string.IsNullOrWhiteSpace(Entity.Descrizione)) selections.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
      if (Entity.IdAnagrafica != 0) selections.Add(new TextItem("Fornitore:{0}", -1, fornitore.RagioneSociale));
      if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica)) selections.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
      if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica)) selections.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
      if (!string.IsNullOrWhiteSpace(Entity.Famiglia)) selections.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
      if (!string.IsNullOrWhiteSpace(Entity.Classe)) selections.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
      if (!string.IsNullOrWhiteSpace(Entity.Natura)) selections.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
      if (!string.IsNullOrWhiteSpace(Entity.Marca)) selections.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
      if (!string.IsNullOrWhiteSpace(Entity.Modello)) selections.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
      if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni)) selections.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
      if (!string.IsNullOrWhiteSpace(Entity.Reparto)) selections.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

      return selections;
    }
  }
}
