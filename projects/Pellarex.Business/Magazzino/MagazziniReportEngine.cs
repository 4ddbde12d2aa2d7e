/*
 * Builds the record selection and header for the warehouse list report. The CodiceDa and CodiceA
 * code range on the entity becomes a Between filter on CodMag in the warehouse table. Whichever
 * bounds are not blank are also printed in the header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class MagazziniReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Hides the base Entity with a typed view. The as cast yields null if mEntity holds a
        /// different entity type.
        /// </summary>
        protected new MagazziniReportEntity Entity => mEntity as MagazziniReportEntity;

        protected MagazziniReportEngine(string itemName) : base(itemName)
        {
            mItemName = itemName;
        }

        protected override DataParameters GetRecordSelections()
        {
            var dataParameters = base.GetRecordSelections();

            var rangeValori = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.CodiceDa, Entity.CodiceA, Entity.GetStringLenFromAttribute(nameof(Entity.CodiceDa)), false, TablesName.MAGMagazzini, "CodMag");
            // An empty range list adds no filter on CodMag, so the report is not limited by
            // warehouse code.
            if (rangeValori.Count > 0)
            {
                dataParameters.Add(new DataParameter("CodMag", "CodMag", TablesName.MAGMagazzini, DataType.String, Operator.Between, rangeValori));
            }

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
                list.Add(new TextItem("Dal Codice:{0}", Entity.CodiceDa));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
                list.Add(new TextItem("Al Codice:{0}", Entity.CodiceA));
            return list;
        }
    }
}
