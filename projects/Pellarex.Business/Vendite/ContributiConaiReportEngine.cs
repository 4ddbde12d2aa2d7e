/*
 * Narrows a CONAI contributions report to a range of material codes. The from/to codes are turned
 * into a list of codes by a data-layer call, and that list becomes an In condition on
 * MAGContributiCONAI.CodMateriale. Each bound is also echoed into the header, but only when it is
 * filled in.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
  public class ContributiConaiReportEngine : InvioMailBaseReportEngine
  {
    /// <summary>
    /// Costruttore for a new instance of ContributiConaiReportEngine class.
    /// </summary>
    /// <param name="itemName">Name of item.</param>
    protected ContributiConaiReportEngine(String itemName) : base(itemName) { }

    protected ContributiConaiReportEntity Entity
    {
      get { return mEntity as ContributiConaiReportEntity; }
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters param = base.GetRecordSelections();

      // The length argument comes from the attribute on DalCodice, and the call targets the
      // CodMateriale column of MAGContributiCONAI. Its result is counted below and passed as the
      // value list of the In condition.
      var lCodMateriali = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").
        CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
          false, "MAGContributiCONAI", "CodMateriale");

      // An empty list adds no CodMateriale condition, so the selection keeps only what the base
      // class set.
      if (lCodMateriali.Count > 0)
      {
        param.Add(new DataParameter("CodMateriale", "CodMateriale", "MAGContributiCONAI", DataType.String,
          Operator.In, lCodMateriali));
      }

      return param;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> lTextItemCollection = base.GetHeaderSelection();

      if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
      {
        lTextItemCollection.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
      }

      if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
      {
        lTextItemCollection.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
      }

      return lTextItemCollection;
    }

  }
}
