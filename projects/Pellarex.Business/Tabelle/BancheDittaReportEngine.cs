/*
 * Turns a numeric IdBanca range into an In filter on STDBancheDitta.IdBanca and repeats the range
 * in the report header, both on top of the base results.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class BancheDittaReportEngine : InvioMailBaseReportEngine
    {
        #region Constructor

        protected BancheDittaReportEngine(string itemName) : base(itemName)
        {
        }

        #endregion Constructor

        #region Private Properties

        protected BancheDittaReportEntity Entity
        {
            get
            {
                return mEntity as BancheDittaReportEntity;
            }
        }

        #endregion Private Properties

        #region Protected Method

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> listaFiltriUtente = base.GetHeaderSelection();

            // Zero counts as an unset bound and adds no header line. With both bounds at 0, no
            // range appears in the header.
            if (Entity.DallaBanca != 0)
            {
                listaFiltriUtente.Add(new TextItem("Dalla Banca: " + Entity.DallaBanca.ToString(), -1));
            }

            if (Entity.AllaBanca != 0)
            {
                listaFiltriUtente.Add(new TextItem("Alla Banca: " + Entity.AllaBanca.ToString(), -1));
            }

            return listaFiltriUtente;
        }

        /// <summary>
        /// CodiciDaA builds the id list from the two bounds. When the list comes back empty, no
        /// IdBanca condition is added and the base parameters are returned unchanged.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters listaParam = base.GetRecordSelections();

            var intervallo = UtilityGestionale.CodiciDaA(Entity.DallaBanca, Entity.AllaBanca, false);

            if (intervallo.Count > 0)
            {
                listaParam.Add(new DataParameter("IdBanca", "IdBanca", "STDBancheDitta", DataType.Int, Operator.In, intervallo));
            }
            return listaParam;
        }

        #endregion Protected Method
    }
}
