/*
 * Builds the record filter for the price list category report. The base selections are extended
 * with an In condition on CodCatListino of STDCategorieListini. It holds the codes that CodBetween
 * returns for the entity's from/to range, with the code length taken from the attribute of
 * DaCategoriaListino.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Listini
{
    public class CategorieListiniReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieListiniReportEngine(string itemName)
            : base(itemName)
        {
        }

        protected CategorieListiniReportEntity Entity { get { return mEntity as CategorieListiniReportEntity; } }




        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            return mEntity;
        }


        /// <summary>
        /// Override del metodo che determina i filtri di selezione
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters conditions = base.GetRecordSelections();
            List<string> values = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DaCategoriaListino, Entity.ACategoriaListino, EntityHelper.GetStringLenFromAttribute(Entity, "DaCategoriaListino"), false, "STDCategorieListini", "CodCatListino");
            // When CodBetween returns no codes, the base selections go back unchanged and no
            // category filter is applied.
            if (values.Count > 0)
            {
                conditions.Add(new DataParameter("CodCatListino", "CodCatListino", "STDCategorieListini", DataType.String, Operator.In, values));
            }

            return conditions;
        }
    }
}
