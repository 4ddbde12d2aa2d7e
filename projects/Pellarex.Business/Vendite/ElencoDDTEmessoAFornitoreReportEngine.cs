/*
 * Filters a list of delivery notes issued to suppliers by warehouse-posting state and by numbering
 * series, on top of the issued-documents selections. Read puts the warehouse state at a neutral
 * default. GetRecordSelections and GetHeaderSelection test the same Entity fields, so each applied
 * condition has a matching header line.
 */
using System;
using System.Collections.Generic;
using Pellarex.Acquisti;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
  public class ElencoDDTEmessoAFornitoreReportEngine : ElencoDocumentiEmessiReportEngine
  {
    /// <summary>
    /// Costruttore for a new instance of ElencoDDTEmessoAFornitoreReportEngine class.
    /// </summary>
    /// <param name="itemName">Name of item.</param>
    protected ElencoDDTEmessoAFornitoreReportEngine(String itemName) : base(itemName) { }

    protected ElencoDDTEmessoFornitoreReportEntity Entity
    {
      get { return mEntity as ElencoDDTEmessoFornitoreReportEntity; }
    }

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      // StatoMagazzino is set after base.Read, so this is the value the returned entity carries.
      // The value 2 matches neither the 0 nor the 1 branch, so by default no Magazzino condition
      // or header line is produced.
      base.Read(param);
      Entity.StatoMagazzino = 2;

      return Entity;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters param = base.GetRecordSelections();

      // StatoMagazzino acts as three states: 0 keeps notes with Magazzino false, 1 keeps those
      // with Magazzino true, and any other value, such as the default 2, adds no condition.
      if (Entity.StatoMagazzino == 0)
      {
        param.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal,
                                    false));
      }

      if (Entity.StatoMagazzino == 1)
      {
        param.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal,
                                    true));
      }

      // An empty or whitespace-only Numerazione adds no CodBollettario condition and no header
      // line.
      if (!string.IsNullOrWhiteSpace(Entity.Numerazione)) {
        param.Add(new DataParameter("CodBollettario", "CodBollettario", Entity.TableName, DataType.String,
                                    Operator.Equal, Entity.Numerazione));
      }

      return param;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> lTextItemCollection = base.GetHeaderSelection();

      if (Entity.StatoMagazzino == 0)
      {
        lTextItemCollection.Add(new TextItem("Magazzino non Registrato", -1));
      }
      if (Entity.StatoMagazzino == 1)
      {
        lTextItemCollection.Add(new TextItem("Magazzino Registrato", -1));
      }

      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        lTextItemCollection.Add(new TextItem("Bollettario: {0}", -1, Entity.Numerazione));
      }

      return lTextItemCollection;
    }
  }
}
