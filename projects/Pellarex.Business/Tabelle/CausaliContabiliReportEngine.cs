/*
 * Prints the CausaliContabili table. The header echoes the code range, and GetRecordSelections
 * builds conditions on COGCausaliContabili from the range and from two flags on the report entity.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;
using System;

namespace Pellarex.Tabelle
{
    public class CausaliContabiliReportEngine : InvioMailBaseReportEngine
    {
        protected CausaliContabiliReportEngine(string itemName) : base(itemName) { }

        protected CausaliContabiliReportEntity Entity
        {
            get { return mEntity as CausaliContabiliReportEntity; }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var header = base.GetHeaderSelection();
            // The code is joined straight into the text instead of passed as a {0} argument, and
            // the lines go after the base header items.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa)) header.Add(new TextItem("Dal Codice: " + Entity.CodiceDa, -1));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA)) header.Add(new TextItem("Al Codice: " + Entity.CodiceA, -1));
            return header;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The width is read from the attribute on CodiceA, and an empty result adds no
            // CodCausale condition.
            var causali = dataLayer.CodBetween(Entity.CodiceDa, Entity.CodiceA,
                                               EntityHelper.GetStringLenFromAttribute(Entity, "CodiceA"),
                                               false, "COGCausaliContabili", "CodCausale");
            if (causali.Count > 0)
            {
                parameters.Add(new DataParameter("CodCausale", "CodCausale", "COGCausaliContabili", DataType.String, Operator.In, causali));
            }

            // Each flag adds its own condition to the same list: VariazioneSoloIva requires
            // Operazione 0, and DocumentoStorno requires SegnoIVA -1. Setting both adds both
            // conditions.
            if (Entity.VariazioneSoloIva)
            {
                parameters.Add(new DataParameter("Operazione", "Operazione", "COGCausaliContabili", DataType.Int, Operator.Equal, 0));
            }

            if (Entity.DocumentoStorno)
            {
                parameters.Add(new DataParameter("SegnoIVA", "SegnoIVA", "COGCausaliContabili", DataType.Int, Operator.Equal, -1));
            }
            return parameters;
        }
    }
}
