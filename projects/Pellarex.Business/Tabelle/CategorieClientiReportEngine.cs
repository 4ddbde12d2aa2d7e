/*
 * Prints the customer categories table filtered by a code range. GetRecordSelections asks the data
 * layer for the CodCatCliente values between DalCodice and AlCodice and turns them into an In
 * condition on STDCategorieClienti. GetHeaderSelection echoes the two bounds.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    public class CategorieClientiReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieClientiReportEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Returns the mEntity field rather than the base result, so callers get the same object
        /// the Entity property casts.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return mEntity;
        }

        protected CategorieClientiReportEntity Entity
        {
            get { return mEntity as CategorieClientiReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            UtilityGestionaleDataLayer dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The width passed is taken from the attribute on DalCodice.
            List<string> codCatCliente = dataLayer.CodBetween(Entity.DalCodice,
                                                              Entity.AlCodice,
                                                              EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                              false,
                                                              "STDCategorieClienti",
                                                              "CodCatCliente");

            // An empty list adds no code condition, so the report is then not restricted by
            // CodCatCliente.
            if (codCatCliente.Count > 0)
            {
                parameters.Add(new DataParameter("CodCatCliente", "CodCatCliente", "STDCategorieClienti", DataType.String, Operator.In, codCatCliente));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Starts from an empty list instead of base.GetHeaderSelection, so any header lines
            // the base supplies are not included here.
            List<TextItem> result = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                // The code goes in as the argument for the {0} placeholder, and blank bounds are
                // skipped.
                result.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                result.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }

            return result;
        }

    }
}
