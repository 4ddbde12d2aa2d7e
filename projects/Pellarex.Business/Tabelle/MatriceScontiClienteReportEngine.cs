/*
 * Filters and labels a customer discount matrix report on the CodCatCliente column of
 * STDScontiClientiArticolo. Read overrides the base so it hands back the shared mEntity.
 * GetRecordSelections adds an IN condition when the data layer returns codes for DalCodice and
 * AlCodice. GetHeaderSelection builds a fresh list holding only the bounds that have text.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class MatriceScontiClienteReportEngine : InvioMailBaseReportEngine
    {
        protected MatriceScontiClienteReportEngine(string itemName) : base(itemName) { }

        protected MatriceScontiClienteReportEntity Entity => mEntity as MatriceScontiClienteReportEntity;

        /// <summary>
        /// The base read runs for its effect on the shared state and its return value is discarded.
        /// Callers receive mEntity, the same object the Entity property casts.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return mEntity;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // The declared length of DalCodice goes with both bounds. An empty list leaves the
            // category column unfiltered.
            List<string> codiciBetween = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice,
                EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDScontiClientiArticolo", "CodCatCliente");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("CodCatCliente", "CodCatCliente", "STDScontiClientiArticolo", DataType.String, Operator.In, codiciBetween));
            return returnValue;
        }
        protected override List<TextItem> GetHeaderSelection()
        {
            // Starts from an empty list, so no base header lines appear in this report.
            var listaStampe = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
                listaStampe.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
                listaStampe.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            return listaStampe;
        }
    }
}
