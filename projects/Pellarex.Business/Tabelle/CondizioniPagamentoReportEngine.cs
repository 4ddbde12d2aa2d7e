/*
 * Prints the payment terms table. The data layer turns the range CodiceDa to CodiceA into the
 * CodPagamento values of STDCondizioniPagamentoTeste for an In condition, and the header echoes
 * the non-blank bounds after the base items.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CondizioniPagamentoReportEngine : InvioMailBaseReportEngine
    {
        protected CondizioniPagamentoReportEngine(string itemName) : base(itemName) { }

        protected CondizioniPagamentoReportEntity Entity
        {
            get { return mEntity as CondizioniPagamentoReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The width is read from the attribute on CodiceDa, and an empty list adds no
            // CodPagamento condition.
            var lista = dataLayer.CodBetween(Entity.CodiceDa, Entity.CodiceA,
                                             EntityHelper.GetStringLenFromAttribute(Entity, "CodiceDa"),
                                             false, "STDCondizioniPagamentoTeste", "CodPagamento");
            if (lista.Count > 0)
            {
                parameters.Add(new DataParameter("CodPagamento", "CodPagamento", "STDCondizioniPagamentoTeste", DataType.String, Operator.In, lista));
            }
            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var header = base.GetHeaderSelection();
            // The code is concatenated into the text rather than passed as a {0} argument.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa)) header.Add(new TextItem("Dal Codice: " + Entity.CodiceDa, -1));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA)) header.Add(new TextItem("Al Codice: " + Entity.CodiceA, -1));
            return header;
        }

    }
}
