/*
 * Prints the VAT rate table. The header lines echo the user's choices, and the record filters on
 * STDIva are built from the report entity. The data layer turns the code range into an explicit
 * list of CodIva values. TipoIVA adds both a header label and an equality filter, and the value 4
 * is left unfiltered.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class AliquoteIvaReportEngine : InvioMailBaseReportEngine
    {
        protected AliquoteIvaReportEngine(string itemName) : base(itemName) { }

        protected AliquoteIvaReportEntity Entity
        {
            // The as cast yields null for an entity of another type, and the member calls below
            // would then fail on it.
            get { return mEntity as AliquoteIvaReportEntity; }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa)) header.Add(new TextItem("Dal Codice: " + Entity.CodiceDa, -1));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA)) header.Add(new TextItem("Al Codice: " + Entity.CodiceA, -1));
            // Values 0 to 3 each get a label; 4 and any other value add no line.
            switch (Entity.TipoIVA)
            {
                case 0:
                    header.Add(new TextItem("Imponibili", -1));
                    break;
                case 1:
                    header.Add(new TextItem("Non imponibili", -1));
                    break;
                case 2:
                    header.Add(new TextItem("Esenti", -1));
                    break;
                case 3:
                    header.Add(new TextItem("Escluse", -1));
                    break;
            }
            return header;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The width passed is read from the attribute on CodiceA, and the codes returned feed
            // an In condition.
            var iva = dataLayer.CodBetween(Entity.CodiceDa, Entity.CodiceA,
                                           EntityHelper.GetStringLenFromAttribute(Entity, "CodiceA"),
                                           false, "STDIva", "CodIva");
            if (iva.Count > 0)
            {
                parameters.Add(new DataParameter("CodIva", "CodIva", "STDIva", DataType.String, Operator.In, iva));
            }
            // With 4 no TipoIVA condition is added, which matches the empty header. Values outside
            // 0 to 4 are still filtered but get no label.
            if (Entity.TipoIVA != 4)
            {
                parameters.Add(new DataParameter("TipoIVA", "TipoIVA", "STDIva", DataType.Int, Operator.Equal, Entity.TipoIVA));
            }
            return parameters;
        }
    }
}
