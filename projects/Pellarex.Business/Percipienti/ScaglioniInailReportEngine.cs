/*
 * Prints the report over PRCScaglioniInail: the header shows the requested code bounds and the
 * record selection limits PRCScaglioniInail.CodScaglione to that range. It derives directly from
 * ReportEngineBase rather than InvioMailBaseReportEngine, and both overrides extend the base
 * results.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Percipienti
{
  public class ScaglioniInailReportEngine : ReportEngineBase
  {
    #region Constructors

    protected ScaglioniInailReportEngine(string itemName) : base(itemName)
    { }

    #endregion

    #region Internal Properties

    protected ScaglioniInailReportEntity Entity
    {
      get { return mEntity as ScaglioniInailReportEntity; }
    }

    #endregion

    #region Protected Methods

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> listaSelezioni = base.GetHeaderSelection();

      // A blank bound adds no header line, so an open side of the range is simply not shown.
      if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
        listaSelezioni.Add(new TextItem("Dallo Scaglione: " + Entity.DalCodice));

      if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
        listaSelezioni.Add(new TextItem("Allo Scaglione: " + Entity.AlCodice));

      return listaSelezioni;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters parameters = base.GetRecordSelections();

      UtilityGestionaleDataLayer dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
      // The code length comes from the size attribute on AlCodice; a non-empty result becomes a
      // Between filter, and an empty one leaves every code selected.
      List<string> listaCodici = dataLayer.CodBetween(this.Entity.DalCodice, 
                                                      this.Entity.AlCodice, 
                                                      EntityHelper.GetStringLenFromAttribute(this.Entity, "AlCodice"), 
                                                      false, 
                                                      "PRCScaglioniInail", 
                                                      "CodScaglione");

      if (listaCodici.Count > 0)
        parameters.Add(new DataParameter("CodScaglione", "CodScaglione", "PRCScaglioniInail", DataType.String, Operator.Between, listaCodici));

      return parameters;
    }
    #endregion
  }
}
