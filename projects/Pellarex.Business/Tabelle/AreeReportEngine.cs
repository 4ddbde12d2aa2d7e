/*
 * Builds the record filter and header text for an areas report. The user's code range becomes an
 * In condition on STDAree.CodArea, and the same bounds are shown as header lines. Both overrides
 * add to what the base returns rather than replacing it. Both read the typed Entity, which is null
 * when the base entity is of another type.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Tabelle
{
    public class AreeReportEngine : InvioMailBaseReportEngine
    {
		#region Constructor

		protected AreeReportEngine(string itemName) : base(itemName)
        {             
        }

        #endregion Constructor

        #region Private Properties
        protected AreeReportEntity Entity
        {
            get
            {
                return mEntity as AreeReportEntity;
            }
        }

		#endregion Private Properties

		#region Protected Method
        
        /// <summary>
        /// Asks the utility data layer for the codes between DalCodice and AlCodice, with the code
        /// length taken from the attribute on DalCodice. When that list is empty, no CodArea
        /// condition is added and the base selection is returned as it came.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters listaParam = base.GetRecordSelections();

            var intervallo = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
                .CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDAree", "CodArea");

            if (intervallo.Count > 0)
            {
                listaParam.Add(new DataParameter("CodArea", "CodArea", "STDAree", DataType.String, Operator.In, intervallo));
            }
            return listaParam;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> listaFiltriUtente = base.GetHeaderSelection();

            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                listaFiltriUtente.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                listaFiltriUtente.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }

            return listaFiltriUtente;
        }

        #endregion Protected Method
    }
}
