/*
 * Builds the filters, formulas and header lines for a list of issued delivery notes, adding
 * warehouse-state, open-only and numbering-series options to those of the issued-documents engine.
 * Read sets the defaults. GetRecordSelections, GetFormulas and GetHeaderSelection each start from
 * the base result and append to it.
 */
using System;
using System.Collections.Generic;
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.CRM;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
  public class ElencoDDTEmessoReportEngine : ElencoDocumentiEmessiReportEngine
  {
    /// <summary>
    /// Costruttore for a new instance of ElencoDDTEmessoReportEngine class.
    /// </summary>
    /// <param name="itemName">Name of item.</param>
    protected ElencoDDTEmessoReportEngine(String itemName) : base(itemName) { }

    protected ElencoDDTEmessoReportEntity Entity
    {
      get { return mEntity as ElencoDDTEmessoReportEntity; }
    }

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      base.Read(param);
      // The value 2 falls outside both the 0 and 1 checks, so the warehouse state is not filtered
      // until it is changed.
      Entity.StatoMagazzino = 2;

      return Entity;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters param = base.GetRecordSelections();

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

      // The open-only option adds two conditions together: StatoChiusura must differ from the
      // integer value of StatoChiusuraDocumento.Chiuso, and SegueFattura must be true. The header
      // shows a single "Solo Doc. Aperti" line for both.
      if (Entity.SoloDocumentiAperti)
      {
        param.Add(new DataParameter("StatoChiusura", "StatoChiusura", Entity.TableName,
          DataType.Int, Operator.NotEqual, (int)StatoChiusuraDocumento.Chiuso));

        param.Add(new DataParameter("SegueFattura", "SegueFattura", Entity.TableName, DataType.Boolean, Operator.Equal,
          true));
      }

      // Numerazione filters on CodBollettario, the same column the supplier delivery-note list
      // uses.
      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        param.Add(new DataParameter("CodBollettario", "CodBollettario", Entity.TableName, DataType.String,
                                    Operator.Equal, Entity.Numerazione));
      }

      return param;
    }

    protected override DataParameters GetFormulas()
    {
      DataParameters param = base.GetFormulas();

      // SoloRigheAperte is passed as a formula only for the detailed print. For any other print
      // type no such formula is added and the flag has no effect.
      if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
      {
        param.Add(new DataParameter("SoloRigheAperte", DataType.Boolean, Entity.SoloRigheAperte));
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

      if (Entity.SoloDocumentiAperti)
      {
        lTextItemCollection.Add(new TextItem("Solo Doc. Aperti", -1));
      }

      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        lTextItemCollection.Add(new TextItem("Bollettario: {0}", -1, Entity.Numerazione));
      }

      return lTextItemCollection;
    }

  }
}
