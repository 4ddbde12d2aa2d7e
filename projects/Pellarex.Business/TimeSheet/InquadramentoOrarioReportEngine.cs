//assemblies aggiunti
using System.Collections.Generic;
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.TimeSheet
{
   /// <summary>
   /// Adds a code-range filter and matching header lines to what the inherited report selection
   /// already holds.
   /// </summary>
   public class InquadramentoOrarioReportEngine : InvioMailBaseReportEngine
   {
      protected InquadramentoOrarioReportEngine(string itemName)
         : base(itemName)
      {
      }

      protected InquadramentoOrarioReportEntity Entity
      {
         // The as-cast yields null when mEntity is of another type, and both overrides below would
         // then throw NullReferenceException on their first access to Entity.
         get { return mEntity as InquadramentoOrarioReportEntity; }
      }

      protected override DataParameters GetRecordSelections()
      {
         DataParameters sels = base.GetRecordSelections();

         // CodiciDaA receives both bounds and false; when the list it returns is empty, no
         // IdInquadramento filter is added and the base selection stands unchanged.
         List<int> ids = UtilityGestionale.CodiciDaA(Entity.DalCodice, Entity.AlCodice, false);

         if (ids.Count > 0)
         {
            sels.Add(new DataParameter("IdInquadramento", "IdInquadramento", "TSHInquadramentoTeste", DataType.Int, Operator.In, ids));
         }

         return sels;
      }

      protected override List<TextItem> GetHeaderSelection()
      {
         List<TextItem> texts = base.GetHeaderSelection();

         // A bound of zero or less counts as unset and adds no header line; each bound is tested
         // on its own, so a one-sided range shows a single line.
         if (Entity.DalCodice > 0)
         {
            texts.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice.ToString()));
         }

         if (Entity.AlCodice > 0)
         {
            texts.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice.ToString()));
         }
         return texts;
      }
   }
}
