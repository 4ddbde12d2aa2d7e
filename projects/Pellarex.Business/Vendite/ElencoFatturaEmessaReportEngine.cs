/*
 * Extends the issued-documents selections for invoices with two three-state options, accounting
 * registration and warehouse posting, plus a VAT register filter. Read sets both states to a
 * neutral default. The record selections and header lines test the same values, so each applied
 * condition has a matching header line.
 */
using System;
using System.Collections.Generic;
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
  public class ElencoFatturaEmessaReportEngine : ElencoDocumentiEmessiReportEngine
  {
    /// <summary>
    /// Costruttore for a new instance of ElencoFatturaEmessaReportEngine class.
    /// </summary>
    /// <param name="itemName">Name of item.</param>
    protected ElencoFatturaEmessaReportEngine(String itemName) : base(itemName) { }

    protected ElencoFatturaEmessaReportEntity Entity
    {
      get { return mEntity as ElencoFatturaEmessaReportEntity; }
    }

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      // Both defaults are set after base.Read, so they are what the returned entity carries. The
      // value 2 matches no branch below, so neither Registrato nor Magazzino is filtered until
      // changed.
      base.Read(param);
      Entity.StatoMagazzino = 2;
      Entity.StatoRegistrazione = 2;

      return Entity;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters param = base.GetRecordSelections();

      // Registrato and Magazzino follow the same rule: 0 means the column must be false, 1 means
      // it must be true, and any other value adds nothing.
      if (Entity.StatoRegistrazione == 0)
      {
        param.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
      }

      if (Entity.StatoRegistrazione == 1)
      {
        param.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
      }

      if (Entity.StatoMagazzino == 0)
      {
        param.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
      }

      if (Entity.StatoMagazzino == 1)
      {
        param.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
      }

      // For invoices, Numerazione filters the SezionaleIva column and is labelled "Sezionale" in
      // the header, whereas the delivery-note lists use CodBollettario.
      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        param.Add(new DataParameter("SezionaleIva", "SezionaleIva", Entity.TableName, DataType.String, Operator.Equal,
          Entity.Numerazione));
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

      // In the header the registration lines follow the warehouse lines, while the conditions are
      // added in the opposite order.
      if (Entity.StatoRegistrazione == 0)
      {
        lTextItemCollection.Add(new TextItem("Non Registrati", -1));
      }
      if (Entity.StatoRegistrazione == 1)
      {
        lTextItemCollection.Add(new TextItem("Registrati", -1));
      }

      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        lTextItemCollection.Add(new TextItem("Sezionale: {0}", -1, Entity.Numerazione));
      }

      return lTextItemCollection;
    }

  }
}
